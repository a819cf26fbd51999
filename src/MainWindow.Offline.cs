using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.Win32;
using Syncfusion.UI.Xaml.Charts;
using CommunicationLibrary.Communication.PacketLayer.Commands.CommandSet.LightSource;
using GrowLight_SW_Multi.Constants_Data;
using GrowLight_SW_Multi.Groups.Config;
using GrowLight_SW_Multi.License.Application_Spectrums;
using GrowLight_SW_Multi.License.License_Utils;
using GrowLight_SW_Multi.Lights.Files.DaySetting_File;
using GrowLight_SW_Multi.Lights.Files.GrowLightSet_File;
using GrowLight_SW_Multi.Lights.Graph_Data;
using GrowLight_SW_Multi.Lights.Light_Data;
using GrowLight_SW_Multi.Lights.ListAutomation_Data;
using GrowLight_SW_Multi.UserControls;
using GrowLight_SW_Multi.Utils.Report;

namespace GrowLight_SW_Multi
{
    /// <summary>
    /// Offline tab: settings and schedules edited without a light.
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// How many channels the Offline tab edits (cbNumberOfChannels).
        /// </summary>
        private int channelsOff = Int_Numbers.Number_Of_Channels;
        /// <summary>
        /// Light type of the last file loaded offline; written back while its channel count is the one edited.
        /// </summary>
        private LightChannelTypes_t offLightType = LightChannelTypes_t.G_DEFAULT;
        /// <summary>
        /// Offline power figures (LED names, power per channel, total): all zero, names from a content file.
        /// </summary>
        private SlaveLight_File_Configuration offConfig =
            new SlaveLight_File_Configuration(Int_Numbers.Number_Of_Channels);
        private SlaveLight_Channels offChannels = new SlaveLight_Channels(Int_Numbers.Number_Of_Channels);
        private DaySetting_Data offSchedule = new DaySetting_Data();
        private Graph_Control offGraphs = new Graph_Control(Int_Numbers.Number_Of_Channels);
        private bool allChannelPwmOff = false;
        private bool allChannelDacOff = false;

        /// <summary>
        /// The eight _off channel controls, by channel index.
        /// </summary>
        private UserControl_LightControl_Slider[] pwmOff;
        private UserControl_LightControl_Slider[] dacOff;
        private Label[] ledOff;
        private Label[] ledDefOff;
        private Label[] powerOff;

        /// <summary>
        /// Subscribes what ConnectNamedElements does not wire; called once by the constructor.
        /// </summary>
        private void Connect_Offline()
        {
            pwmOff = new[] { PWM_control_0_off, PWM_control_1_off, PWM_control_2_off, PWM_control_3_off,
                PWM_control_4_off, PWM_control_5_off, PWM_control_6_off, PWM_control_7_off };
            dacOff = new[] { DAC_control_0_off, DAC_control_1_off, DAC_control_2_off, DAC_control_3_off,
                DAC_control_4_off, DAC_control_5_off, DAC_control_6_off, DAC_control_7_off };
            ledOff = new[] { LightChannel_0_off, LightChannel_1_off, LightChannel_2_off, LightChannel_3_off,
                LightChannel_4_off, LightChannel_5_off, LightChannel_6_off, LightChannel_7_off };
            ledDefOff = new[] { LightChannel_0_def_off, LightChannel_1_def_off, LightChannel_2_def_off,
                LightChannel_3_def_off, LightChannel_4_def_off, LightChannel_5_def_off, LightChannel_6_def_off,
                LightChannel_7_def_off };
            powerOff = new[] { lbPowerChannel_0_off, lbPowerChannel_1_off, lbPowerChannel_2_off, lbPowerChannel_3_off,
                lbPowerChannel_4_off, lbPowerChannel_5_off, lbPowerChannel_6_off, lbPowerChannel_7_off };
            foreach (UserControl_LightControl_Slider slider in pwmOff.Concat(dacOff))
                slider.UserValueChanged += Offline_Slider_UserValueChanged;
            PWM_Offset_off.OnValueChanged += Offline_Offset_OnValueChanged;
            DAC_Offset_off.OnValueChanged += Offline_Offset_OnValueChanged;
            // The PWM_i / DAC_i cells of the schedule rows commit only here (UpdateSourceTrigger=Explicit).
            Channels_List_View_off.AddHandler(LostFocusEvent, new RoutedEventHandler(Channels_List_View_off_LostFocus));
            Channels_List_View_off.ItemsSource = offSchedule.DaySetting_Setting;
            cbNumberOfChannels.SelectedIndex = Int_Numbers.Number_Of_Channels - 1;
        }

        /// <summary>
        /// Shows the first N channels' controls and gives the schedule's steps N channels.
        /// </summary>
        private void CbNumberOfChannels_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                channelsOff = cbNumberOfChannels.SelectedIndex + 1;
                for (int i = 0; i < pwmOff.Length; i++)
                {
                    Visibility shown = i < channelsOff ? Visibility.Visible : Visibility.Collapsed;
                    foreach (UIElement element in new UIElement[] { pwmOff[i], dacOff[i], ledOff[i], ledDefOff[i],
                        powerOff[i] })
                        element.Visibility = shown;
                }
                // SetChannels sets the count shared by every DaySetting_Data.
                offSchedule.SetChannels(channelsOff);
                foreach (DaySetting_Item_Data step in offSchedule.DaySetting_Setting)
                    step.Channels = channelsOff;
                Channels_List_View_off.Items.Refresh();
                ShowOfflinePower();
            }
            catch (Exception ex)
            {
                ReportBugControl.WriteBug(new Error() { Time = DateTime.Now, Ex = ex.ToString() });
            }
        }

        /// <summary>
        /// A PWM / DAC slider of the tab: kept within the power budget, else refused and the slider goes back.
        /// </summary>
        private void Offline_Slider_UserValueChanged(object sender, LoginCompletedEventArgs e)
        {
            try
            {
                bool pwm = pwmOff.Contains(sender);
                int index = Array.IndexOf(pwm ? pwmOff : dacOff, sender);
                double value = e.BusinessObject_value;
                if (Check_GUI_Data_and_Sum(index.ToString(), channelsOff, value, value, offConfig.TotalPower,
                    out float current, offConfig.Power, pwm, false))
                {
                    MessageBox.Show(string.Format((string)Resources["__Msg_Over_Power"], -current));
                    return;
                }
                // The slider stores the value only when write is set while it reports the change.
                ((UserControl_LightControl_Slider)sender).TextBoxData.write = true;
                string text = value.ToString(CultureInfo.InvariantCulture);
                if (pwm)
                    offChannels.Channel[index].PWM_Percent = text;
                else
                    offChannels.Channel[index].DAC_Percent = text;
                ShowOfflinePower();
            }
            catch (Exception ex)
            {
                ReportBugControl.WriteBug(new Error() { Time = DateTime.Now, Ex = ex.ToString() });
            }
        }

        /// <summary>
        /// The offset sets the PWM (or DAC) of every channel shown, channel by channel, up to the first one
        /// the power budget refuses.
        /// </summary>
        private void Offline_Offset_OnValueChanged(object sender, double d_value, string s_value, ushort u_value)
        {
            try
            {
                UserControl_LightControl_Slider[] sliders = sender == PWM_Offset_off ? pwmOff : dacOff;
                for (int i = 0; i < channelsOff; i++)
                {
                    if (!SetOfflineSlider(sliders[i], d_value))
                        break;
                }
            }
            catch (Exception ex)
            {
                ReportBugControl.WriteBug(new Error() { Time = DateTime.Now, Ex = ex.ToString() });
            }
        }

        private void tabLightControl_visual_off_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (e.OriginalSource != tabLightControl_visual_off)
                    return;
                // Page 1 is the offset chart.
                if (tabLightControl_visual_off.SelectedItem == tab_spectrum_off)
                    FillSpectrumChart(Chart_LightSetting_spec_off);
                else if (tabLightControl_visual_off.SelectedIndex == 1)
                    FillOffsetChart(Chart_LightSetting_vis_off, offGraphs.Offset_graph, offChannels.Channel,
                        offConfig.Power, channelsOff);
            }
            catch (Exception ex)
            {
                ReportBugControl.WriteBug(new Error() { Time = DateTime.Now, Ex = ex.ToString() });
            }
        }

        /// <summary>
        /// Saves the channels shown (PWM, DAC and LED name) as a channel settings file.
        /// </summary>
        private void btnSaveContent_off_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                GrowLightSetFile_Channel file = new GrowLightSetFile_Channel() { LightType = OfflineLightType() };
                for (int i = 0; i < channelsOff; i++)
                {
                    file.LightOuputs.Add(new LightChannelSettingsOutputT()
                    {
                        OutputIndex = (byte)i,
                        ValuePwm = offChannels.Channel[i].PWM_UNumber,
                        ValueDac = offChannels.Channel[i].DAC_UNumber,
                        Name = offConfig.LED_Configuration[i]
                    });
                }
                SaveOfflineFile("__Filter_Content", Enum_String_File_Suffix.Item_Content_Suffix,
                    GrowLightSetFile_Channel.ToXml(file));
            }
            catch (Exception ex)
            {
                ReportBugControl.WriteBug(new Error() { Time = DateTime.Now, Ex = ex.ToString() });
            }
        }

        /// <summary>
        /// Loads a channel settings file: its channel count, the sliders (each checked against the power
        /// budget) and the LED names.
        /// </summary>
        private void btnLoadContent_off_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                GrowLightSetFile_Channel file = OpenOfflineFile("__Filter_Content",
                    Enum_String_File_Suffix.Item_Content_Suffix, GrowLightSetFile_Channel.FromXML);
                if (file == null)
                    return;
                TakeOfflineType(file.LightType, file.LightOuputs.Count);
                foreach (LightChannelSettingsOutputT output in file.LightOuputs)
                {
                    Channel_Data loaded = new Channel_Data()
                    {
                        PWM = output.ValuePwm.ToString(),
                        DAC = output.ValueDac.ToString()
                    };
                    SetOfflineSlider(pwmOff[output.OutputIndex], loaded.PWM_Percent_number);
                    SetOfflineSlider(dacOff[output.OutputIndex], loaded.DAC_Percent_number);
                    offConfig.LED_Configuration[output.OutputIndex] = output.Name;
                    ledOff[output.OutputIndex].Content = output.Name;
                }
            }
            catch (Exception ex)
            {
                ReportBugControl.WriteBug(new Error() { Time = DateTime.Now, Ex = ex.ToString() });
            }
        }

        private void tabVisualization_off_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Page 1 is the chart of the schedule.
                if (e.OriginalSource == tabVisualization_off && tabVisualization_off.SelectedIndex == 1)
                    FillDayChart(Chart_LightSetting_off, offGraphs.DaySetting_graph, offSchedule, channelsOff);
            }
            catch (Exception ex)
            {
                ReportBugControl.WriteBug(new Error() { Time = DateTime.Now, Ex = ex.ToString() });
            }
        }

        private void btnAdd_off_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                AddStep(offSchedule, Channels_List_View_off, channelsOff);
            }
            catch (Exception ex)
            {
                ReportBugControl.WriteBug(new Error() { Time = DateTime.Now, Ex = ex.ToString() });
            }
        }

        private void btnRemove_off_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                RemoveStepsSelectedIn(offSchedule, Channels_List_View_off, Channels_List_View_off);
            }
            catch (Exception ex)
            {
                ReportBugControl.WriteBug(new Error() { Time = DateTime.Now, Ex = ex.ToString() });
            }
        }

        /// <summary>
        /// Saves the offline schedule, with the mode of cbSettingMode_off, as a day settings file.
        /// </summary>
        private void btnSaveToDisk_off_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                LightMode mode = cbSettingMode_off.SelectedIndex == 1 ? LightMode.Automatic : LightMode.Manual;
                SaveOfflineFile("__Filter_DaySetting", Enum_String_File_Suffix.Day_Content_Suffix,
                    DaySetting_FileStruct_v2.ToXml(ScheduleToFile(offSchedule, OfflineLightType(), mode)));
            }
            catch (Exception ex)
            {
                ReportBugControl.WriteBug(new Error() { Time = DateTime.Now, Ex = ex.ToString() });
            }
        }

        /// <summary>
        /// Loads a day settings file as the offline schedule; its channel count and mode go to the combos.
        /// </summary>
        private void btnLoadFromDisk_off_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                DaySetting_FileStruct_v2 file = OpenOfflineFile("__Filter_DaySetting",
                    Enum_String_File_Suffix.Day_Content_Suffix, DaySetting_FileStruct_v2.FromXML);
                if (file == null)
                    return;
                int channels = TakeOfflineType(file.Type,
                    file.Item.Count > 0 ? file.Item[0].Channel.Count : channelsOff);
                offSchedule = ScheduleFromFile(file, channels);
                Channels_List_View_off.ItemsSource = offSchedule.DaySetting_Setting;
                if (!string.IsNullOrEmpty(file.LightMode))
                    cbSettingMode_off.SelectedIndex = file.LightMode == LightMode.Automatic.ToString() ? 1 : 0;
            }
            catch (Exception ex)
            {
                ReportBugControl.WriteBug(new Error() { Time = DateTime.Now, Ex = ex.ToString() });
            }
        }

        private void btnSortList_off_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                offSchedule.DaySetting_Setting.Sort((a, b) => StepTimeOfDay(a).CompareTo(StepTimeOfDay(b)));
                Channels_List_View_off.Items.Refresh();
            }
            catch (Exception ex)
            {
                ReportBugControl.WriteBug(new Error() { Time = DateTime.Now, Ex = ex.ToString() });
            }
        }

        /// <summary>
        /// Delete removes the selected steps. lvUpdateLog shares this handler: its rows are no steps, so
        /// nothing is removed there.
        /// </summary>
        private void Channels_List_View_off_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Delete)
                    RemoveStepsSelectedIn(offSchedule, (ListView)sender, Channels_List_View_off);
            }
            catch (Exception ex)
            {
                ReportBugControl.WriteBug(new Error() { Time = DateTime.Now, Ex = ex.ToString() });
            }
        }

        /// <summary>
        /// While on, a PWM value edited in one channel of a step is set in every channel of that step.
        /// </summary>
        private void btnAllChannel_PWM_off_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                allChannelPwmOff = btnAllChannel_PWM_off.IsChecked == true;
            }
            catch (Exception ex)
            {
                ReportBugControl.WriteBug(new Error() { Time = DateTime.Now, Ex = ex.ToString() });
            }
        }

        /// <summary>
        /// While on, a DAC value edited in one channel of a step is set in every channel of that step.
        /// </summary>
        private void btnAllChannel_DAC_off_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                allChannelDacOff = btnAllChannel_DAC_off.IsChecked == true;
            }
            catch (Exception ex)
            {
                ReportBugControl.WriteBug(new Error() { Time = DateTime.Now, Ex = ex.ToString() });
            }
        }

        private void Channels_List_View_off_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                if (e.OriginalSource is TextBox edited && IsStepChannelBox(edited))
                {
                    bool all = ((string)edited.Tag).StartsWith("PWM_") ? allChannelPwmOff : allChannelDacOff;
                    EditStepChannel(Channels_List_View_off, edited, all, offConfig.Power, offConfig.TotalPower);
                }
            }
            catch (Exception ex)
            {
                ReportBugControl.WriteBug(new Error() { Time = DateTime.Now, Ex = ex.ToString() });
            }
        }

        #region -Offline helpers
        /// <summary>
        /// Puts a value on an _off slider as the user would: Offline_Slider_UserValueChanged checks it
        /// against the power budget. True when the slider kept it.
        /// </summary>
        private bool SetOfflineSlider(UserControl_LightControl_Slider slider, double percent)
        {
            slider.TextBoxData.Percent = percent.ToString(CultureInfo.InvariantCulture);
            slider.Light_slider.GetBindingExpression(RangeBase.ValueProperty).UpdateTarget();
            slider.Light_slider_textbox.GetBindingExpression(TextBox.TextProperty).UpdateTarget();
            return slider.TextBoxData.Percent_Number == percent;
        }

        /// <summary>
        /// Power labels of the channels and their total over the channels shown; the offset chart follows.
        /// </summary>
        private void ShowOfflinePower()
        {
            double total = 0;
            for (int i = 0; i < powerOff.Length; i++)
            {
                double power = ChannelPower(offChannels.Channel[i], offConfig.Power[i]);
                powerOff[i].Content = power.ToString("0.##");
                total += i < channelsOff ? power : 0;
            }
            lbTotalPower_off.Content = total.ToString("0.##");
            FillOffsetChart(Chart_LightSetting_vis_off, offGraphs.Offset_graph, offChannels.Channel, offConfig.Power,
                channelsOff);
        }

        /// <summary>
        /// Takes the light type of a file loaded offline and its channel count: the type's, else the count
        /// in the file. The channel combo shows the count, which is returned.
        /// </summary>
        private int TakeOfflineType(LightChannelTypes_t type, int countInFile)
        {
            offLightType = type;
            int channels = GroupType.GetGroupValues(type) > 0 ? GroupType.GetGroupValues(type) : countInFile;
            cbNumberOfChannels.SelectedIndex = channels - 1;
            return channels;
        }

        /// <summary>
        /// The light type written into offline files: the type last loaded while it has the channel count
        /// edited, else the first type with that count, else G_UNKNOW.
        /// </summary>
        private LightChannelTypes_t OfflineLightType()
        {
            return Enum.GetValues(typeof(LightChannelTypes_t)).Cast<LightChannelTypes_t>().Prepend(offLightType)
                .Where(type => GroupType.GetGroupValues(type) == channelsOff)
                .DefaultIfEmpty(LightChannelTypes_t.G_UNKNOW).First();
        }

        /// <summary>
        /// Asks for a file and reads it with fromXml; null when cancelled, or unreadable (then it says so).
        /// </summary>
        private T OpenOfflineFile<T>(string filterKey, string suffix, Func<string, T> fromXml) where T : class
        {
            OpenFileDialog dialog = new OpenFileDialog() { Filter = (string)Resources[filterKey], DefaultExt = suffix };
            if (dialog.ShowDialog(this) != true)
                return null;
            try
            {
                return fromXml(File.ReadAllText(dialog.FileName));
            }
            catch (InvalidOperationException)
            {
                MessageBox.Show((string)Resources["__Msg_File_Error"]);
                return null;
            }
        }

        private void SaveOfflineFile(string filterKey, string suffix, string xml)
        {
            SaveFileDialog dialog = new SaveFileDialog() { Filter = (string)Resources[filterKey], DefaultExt = suffix };
            if (dialog.ShowDialog(this) == true)
                File.WriteAllText(dialog.FileName, xml);
        }
        #endregion

        #region -Schedule and chart routines (data, list and chart as parameters)
        private static double ChannelPower(Channel_Data channel, double power)
        {
            return channel.PWM_Percent_number * channel.DAC_Percent_number * power / 10000;
        }

        private static TimeSpan StepTimeOfDay(DaySetting_Item_Data step)
        {
            return new TimeSpan(step.Time._Hod, step.Time._Min, step.Time._Sec);
        }

        /// <summary>
        /// Adds a step of the given channel count, up to Max_Count_of_List steps.
        /// </summary>
        private void AddStep(DaySetting_Data schedule, ListView list, int channels)
        {
            if (schedule.DaySetting_Setting.Count >= Int_Numbers.Max_Count_of_List)
            {
                MessageBox.Show(string.Format((string)Resources["__Msg_Max_Steps"], Int_Numbers.Max_Count_of_List));
                return;
            }
            schedule.DaySetting_Setting.Add(new DaySetting_Item_Data(channels));
            list.Items.Refresh();
        }

        /// <summary>
        /// Removes from the schedule the steps selected in source; list shows the schedule.
        /// </summary>
        private static void RemoveStepsSelectedIn(DaySetting_Data schedule, ListView source, ListView list)
        {
            foreach (DaySetting_Item_Data step in source.SelectedItems.OfType<DaySetting_Item_Data>().ToList())
                schedule.DaySetting_Setting.Remove(step);
            list.Items.Refresh();
        }

        private static bool IsStepChannelBox(TextBox box)
        {
            return box.Tag is string tag && (tag.StartsWith("PWM_") || tag.StartsWith("DAC_"));
        }

        /// <summary>
        /// The PWM_i / DAC_i TextBoxes below parent in the visual tree (a schedule row), in channel order.
        /// </summary>
        private static IEnumerable<TextBox> StepChannelBoxes(DependencyObject parent)
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                if (child is TextBox box && IsStepChannelBox(box))
                    yield return box;
                foreach (TextBox inner in StepChannelBoxes(child))
                    yield return inner;
            }
        }

        /// <summary>
        /// Commits an edited PWM_i / DAC_i cell of a schedule row when the step stays within the power
        /// budget, else reverts it and tells by how much it is over. With all, the value goes to that kind
        /// of cell in every channel of the step, channel by channel up to the first one refused.
        /// </summary>
        private void EditStepChannel(ListView list, TextBox edited, bool all, List<double> power, float totalPower)
        {
            string kind = ((string)edited.Tag).Substring(0, 4);
            bool pwm = kind == "PWM_";
            DaySetting_Item_Data step = (DaySetting_Item_Data)edited.DataContext;
            // Read as Channel_Data reads it: comma or dot, clamped to 0..100.
            double value = new Channel_Data() { PWM_Percent = edited.Text }.PWM_Percent_number;
            IEnumerable<TextBox> boxes = all
                ? StepChannelBoxes(list.ItemContainerGenerator.ContainerFromItem(step))
                    .Where(b => ((string)b.Tag).StartsWith(kind))
                : new[] { edited };
            foreach (TextBox box in boxes.ToList())
            {
                int index = int.Parse(((string)box.Tag).Substring(4));
                if (Check_GUI_Data_and_Sum_automatic(index, step.Channels, value, value, totalPower, out float current,
                    power, pwm, step.ChannelDataSetting))
                {
                    edited.GetBindingExpression(TextBox.TextProperty).UpdateTarget();
                    MessageBox.Show(string.Format((string)Resources["__Msg_Over_Power"], -current));
                    return;
                }
                box.Text = edited.Text;
                box.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            }
        }

        /// <summary>
        /// A schedule as a day settings file: per step its time (hh:mm:ss), its ramp as ItemState
        /// ("Skip" / "Linear") and the raw PWM / DAC of its channels.
        /// </summary>
        private static DaySetting_FileStruct_v2 ScheduleToFile(DaySetting_Data schedule, LightChannelTypes_t type,
            LightMode mode)
        {
            DaySetting_FileStruct_v2 file = new DaySetting_FileStruct_v2() { Type = type, LightMode = mode.ToString() };
            foreach (DaySetting_Item_Data step in schedule.DaySetting_Setting)
            {
                DaySetting_SaveItem_Data saved = new DaySetting_SaveItem_Data()
                {
                    ItemState = step.Ramp == (byte)DaySetting_Item_Data.Ramp_State_t.Ramp_Skip
                        ? DaySetting_Item_Data.String_Ramp_Skip_t : DaySetting_Item_Data.String_Ramp_Lin_t,
                    TimeStamp = StepTimeOfDay(step).ToString()
                };
                for (int i = 0; i < step.Channels; i++)
                {
                    saved.Channel.Add(new DaySetting_Item_Channel_Data()
                    {
                        OutputIndex = (byte)i,
                        ValuePwm = step.ChannelDataSetting[i].PWM,
                        ValueDac = step.ChannelDataSetting[i].DAC
                    });
                }
                file.Item.Add(saved);
            }
            return file;
        }

        /// <summary>
        /// The schedule a day settings file holds (the reverse of ScheduleToFile), its steps of the given
        /// channel count.
        /// </summary>
        private static DaySetting_Data ScheduleFromFile(DaySetting_FileStruct_v2 file, int channels)
        {
            DaySetting_Data schedule = new DaySetting_Data();
            foreach (DaySetting_SaveItem_Data saved in file.Item)
            {
                DaySetting_Item_Data step = new DaySetting_Item_Data(channels)
                {
                    Ramp = (byte)(saved.ItemState == DaySetting_Item_Data.String_Ramp_Skip_t
                        ? DaySetting_Item_Data.Ramp_State_t.Ramp_Skip : DaySetting_Item_Data.Ramp_State_t.Ramp_Lin),
                    TimeStamp = new DateTime(2000, 1, 1)
                        .Add(TimeSpan.Parse(saved.TimeStamp, CultureInfo.InvariantCulture))
                };
                foreach (DaySetting_Item_Channel_Data channel in saved.Channel)
                {
                    step.ChannelDataSetting[channel.OutputIndex].PWM = channel.ValuePwm;
                    step.ChannelDataSetting[channel.OutputIndex].DAC = channel.ValueDac;
                }
                schedule.DaySetting_Setting.Add(step);
            }
            return schedule;
        }

        /// <summary>
        /// Offset chart: per channel shown, a PWM [%], DAC [%] and POWER [W] column.
        /// </summary>
        private static void FillOffsetChart(SfChart chart, Graph_Offset graph, List<Channel_Data> channels,
            List<double> power, int count)
        {
            graph.PWM.Points.Clear();
            graph.DAC.Points.Clear();
            graph.POWER.Points.Clear();
            for (int i = 0; i < count; i++)
            {
                string name = (i + 1).ToString();
                graph.PWM.Points.Add(new NAME_VALUE(name, channels[i].PWM_Percent_number));
                graph.DAC.Points.Add(new NAME_VALUE(name, channels[i].DAC_Percent_number));
                graph.POWER.Points.Add(new NAME_VALUE(name, ChannelPower(channels[i], power[i])));
            }
            graph.PWM_serie = ColumnSeries(graph.PWM, Enum_String_Graph_Series_Type.PWM);
            graph.DAC_serie = ColumnSeries(graph.DAC, Enum_String_Graph_Series_Type.DAC);
            graph.POWER_serie = ColumnSeries(graph.POWER, Enum_String_Graph_Series_Type.Power);
            chart.SuspendSeriesNotification();
            chart.Series.Clear();
            foreach (ChartSeries series in new ChartSeries[] { graph.PWM_serie, graph.DAC_serie, graph.POWER_serie })
                chart.Series.Add(series);
            chart.ResumeSeriesNotification();
        }

        private static FastColumnBitmapSeries ColumnSeries(Graph_Serie<NAME_VALUE> serie, string label)
        {
            return new FastColumnBitmapSeries()
            {
                ItemsSource = serie.Points,
                XBindingPath = "Name",
                YBindingPath = "Value",
                Label = label,
                EnableAnimation = false,
                LegendIcon = ChartLegendIcon.Rectangle
            };
        }

        /// <summary>
        /// Spectrum chart: the spectrums the licence enables, drawn with License_Control's helper.
        /// </summary>
        private void FillSpectrumChart(SfChart chart)
        {
            chart.Series.Clear();
            foreach (Spectrums spectrum in spectrums.Where(s => s.Activeted))
                License_Control.Put_DataToGraph_Spec(spectrum.Spectrum.Spectrum, ref chart);
        }

        /// <summary>
        /// Schedule chart: per channel shown, a PWM and a DAC line [%] over the time of day.
        /// </summary>
        private static void FillDayChart(SfChart chart, Graph_DaySetting graph, DaySetting_Data schedule, int count)
        {
            List<DaySetting_Item_Data> steps = schedule.DaySetting_Setting.OrderBy(StepTimeOfDay).ToList();
            chart.SuspendSeriesNotification();
            chart.Series.Clear();
            for (int i = 0; i < count; i++)
            {
                int channel = i;
                Graph_DaySetting_Channel_info line = graph.DaySetting_Channel[i];
                line.PWM_serie = ScheduleLine(line.PWM, steps, s => s.ChannelDataSetting[channel].PWM_Percent_number,
                    Enum_String_Graph_Series_Type.PWM + " " + (i + 1));
                line.DAC_serie = ScheduleLine(line.DAC, steps, s => s.ChannelDataSetting[channel].DAC_Percent_number,
                    Enum_String_Graph_Series_Type.DAC + " " + (i + 1));
                chart.Series.Add(line.PWM_serie);
                chart.Series.Add(line.DAC_serie);
            }
            chart.ResumeSeriesNotification();
        }

        private static FastLineSeries ScheduleLine(Graph_Serie<TIMESPAN_Y> serie, List<DaySetting_Item_Data> steps,
            Func<DaySetting_Item_Data, double> value, string label)
        {
            serie.Points = new ObservableCollection<TIMESPAN_Y>(
                steps.Select(s => new TIMESPAN_Y(StepTimeOfDay(s), value(s))));
            return new FastLineSeries()
            {
                ItemsSource = serie.Points,
                XBindingPath = "x",
                YBindingPath = "y",
                Label = label,
                EnableAnimation = false,
                LegendIcon = ChartLegendIcon.Rectangle
            };
        }
        #endregion
    }
}
