using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using CommunicationLibrary.Communication.PacketLayer.Commands.CommandSet.LightSource;
using GrowLight_SW_Multi.Constants_Data;
using GrowLight_SW_Multi.Groups.Config;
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
        private Label[] channelNumbersOff;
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
            channelNumbersOff = new[] { LightChannel_0_def_off, LightChannel_1_def_off, LightChannel_2_def_off,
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
                    foreach (UIElement element in new UIElement[] { pwmOff[i], dacOff[i], ledOff[i], channelNumbersOff[i],
                        powerOff[i] })
                        element.Visibility = shown;
                }
                foreach (DaySetting_Item_Data step in offSchedule.DaySetting_Setting)
                    step.Channels = channelsOff;
                Channels_List_View_off.Items.Refresh();
                ShowOfflinePower();
                ShowOfflineOffsets();
            }
            catch (Exception ex)
            {
                ReportBugControl.WriteBug(new Error() { Time = DateTime.Now, Ex = ex.ToString() });
            }
        }

        /// <summary>
        /// A PWM / DAC slider of the tab: kept within the power budget, else refused and the slider goes back.
        /// </summary>
        private void Offline_Slider_UserValueChanged(object sender, ValueChangedEventArgs e)
        {
            try
            {
                UserControl_LightControl_Slider slider = (UserControl_LightControl_Slider)sender;
                bool pwm = pwmOff.Contains(slider);
                // The slider stores the value only when write is set while it reports the change.
                slider.TextBoxData.write = SetChannelLevel(offChannels.Channel, Array.IndexOf(pwm ? pwmOff : dacOff,
                    slider), channelsOff, pwm, e.BusinessObject_value, offConfig, false);
                if (slider.TextBoxData.write)
                {
                    ShowOfflinePower();
                    ShowOfflineOffsets();
                }
            }
            catch (Exception ex)
            {
                ReportBugControl.WriteBug(new Error() { Time = DateTime.Now, Ex = ex.ToString() });
            }
        }

        /// <summary>
        /// As the Manual tab's offset: it shows the highest PWM (DAC) of the channels shown; moved, it scales
        /// them so the highest gets its value, up to the first channel the power budget refuses.
        /// </summary>
        private void Offline_Offset_OnValueChanged(object sender, double d_value, string s_value, ushort u_value)
        {
            try
            {
                UserControl_Offset_Slider offset = (UserControl_Offset_Slider)sender;
                if (d_value == offset.GetMaxValue_percent())
                    return;
                bool pwm = offset == PWM_Offset_off;
                ScaleChannels(offChannels.Channel.Take(channelsOff), pwm, offset.GetMaxValue_percent(), d_value,
                    (index, level) => SetOfflineSlider((pwm ? pwmOff : dacOff)[index], level));
                ShowOfflineOffsets();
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
                SaveXmlFile("__Filter_Content", Enum_String_File_Suffix.Item_Content_Suffix,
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
                GrowLightSetFile_Channel file = OpenXmlFile("__Filter_Content",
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
                ShowOfflineOffsets();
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
                AddStep(offSchedule, Channels_List_View_off, new DaySetting_Item_Data(channelsOff));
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
                SaveXmlFile("__Filter_DaySetting", Enum_String_File_Suffix.Day_Content_Suffix,
                    DaySetting_FileStruct_v2.ToXml(DaySetting_Convert.ToDayFile(offSchedule, OfflineLightType(),
                        SelectedMode(cbSettingMode_off))));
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
                DaySetting_FileStruct_v2 file = OpenXmlFile("__Filter_DaySetting",
                    Enum_String_File_Suffix.Day_Content_Suffix, DaySetting_FileStruct_v2.FromXML);
                if (file == null)
                    return;
                int channels = TakeOfflineType(file.Type,
                    file.Item.Count > 0 ? file.Item[0].Channel.Count : channelsOff);
                offSchedule = new DaySetting_Data()
                {
                    DaySetting_Setting = DaySetting_Convert.FromDayFile(file, channels)
                };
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
                SortSteps(offSchedule, Channels_List_View_off);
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
        /// Puts a value (to 2 decimals, as the slider keeps it) on an _off slider as the user would:
        /// Offline_Slider_UserValueChanged checks it against the power budget. True when the slider kept it.
        /// </summary>
        private bool SetOfflineSlider(UserControl_LightControl_Slider slider, double percent)
        {
            percent = Math.Round(percent, 2);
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
            ShowPower(powerOff, lbTotalPower_off, offChannels.Channel, offConfig.Power, channelsOff);
            FillOffsetChart(Chart_LightSetting_vis_off, offGraphs.Offset_graph, offChannels.Channel, offConfig.Power,
                channelsOff);
        }

        private void ShowOfflineOffsets()
        {
            ShowOffsets(PWM_Offset_off, DAC_Offset_off, offChannels.Channel.Take(channelsOff));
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
        #endregion
    }
}
