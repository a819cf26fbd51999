using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using CommunicationLibrary.Communication.APIextensions.FSIO_Client.FSIOitems;
using CommunicationLibrary.Communication.PacketLayer.Commands.CommandSet.LightSource;
using GrowLight_SW_Multi.Constants_Data;
using GrowLight_SW_Multi.Groups.Config;
using GrowLight_SW_Multi.Groups.File_Control;
using GrowLight_SW_Multi.License.License_Utils;
using GrowLight_SW_Multi.Lights.File_Data.TreeView_Data;
using GrowLight_SW_Multi.Lights.Files.Config_File;
using GrowLight_SW_Multi.Lights.Files.DaySetting_File;
using GrowLight_SW_Multi.Lights.Files.GroupLastSetting_File;
using GrowLight_SW_Multi.Lights.Graph_Data;
using GrowLight_SW_Multi.Lights.Light_Data;
using GrowLight_SW_Multi.Lights.ListAutomation_Data;
using GrowLight_SW_Multi.Utils.enums;
using GrowLight_SW_Multi.Utils.Report;
using Microsoft.Win32;
using Syncfusion.UI.Xaml.Charts;

namespace GrowLight_SW_Multi
{
    /// <summary>
    /// Automatic tab: daily schedules on disk and on the lights.
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Suffix of the schedule file written to the lights.
        /// </summary>
        private const string LightFileSuffix = ".lcf";
        /// <summary>
        /// Time of day of a step in a day-setting file.
        /// </summary>
        private const string DayFileTimeFormat = "HH:mm:ss";
        private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0);

        /// <summary>
        /// The group and the light whose schedule (DaySetting_Items) the Automatic tab edits.
        /// </summary>
        private MasterLight automaticGroup = null;
        private SlaveLight automaticLight = null;
        /// <summary>
        /// While on, a PWM (DAC) value edited in one channel of a step is set in all its channels.
        /// </summary>
        private bool allChannelsPwm = false;
        private bool allChannelsDac = false;

        /// <summary>
        /// Subscribes what ConnectNamedElements does not wire; called once by the constructor.
        /// </summary>
        private void Connect_Automatic()
        {
            tab.SelectionChanged += tab_Automatic_Selected;
            // The channel cells commit explicitly, once the value is checked against the budget.
            Channels_List_View.AddHandler(UIElement.LostFocusEvent,
                new RoutedEventHandler(Channels_List_View_LostFocus));
        }

        /// <summary>
        /// Entering the tab shows the groups; in single mode the one group's lights are shown at once.
        /// </summary>
        private void tab_Automatic_Selected(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Selection changes of the lists and tabs inside bubble up here too.
                if (e.OriginalSource != tab || tab.SelectedItem != tab_Automatic)
                    return;
                Show(lvGroupsFile, GroupControl);
                if (License_Control.OperationMode == StartMode.SINGLE && GroupControl.Count > 0)
                {
                    ShowGroup(GroupControl[0]);
                }
            }
            catch (Exception ex)
            {
                ReportBugControl.WriteBug(new Error() { Time = DateTime.Now, Ex = ex.ToString() });
            }
        }

        private void lvGroupsFile_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (lvGroupsFile.SelectedItem is MasterLight group)
                {
                    ShowGroup(group);
                }
            }
            catch (Exception ex)
            {
                ReportBugControl.WriteBug(new Error() { Time = DateTime.Now, Ex = ex.ToString() });
            }
        }

        /// <summary>
        /// A schedule file of the group offers the lights whose schedules it holds.
        /// </summary>
        private void fileTreeView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (fileTreeView.SelectedItem is Files files)
                {
                    ShowLights(files.File.Select(item => item.lightData).ToList());
                }
            }
            catch (Exception ex)
            {
                ReportBugControl.WriteBug(new Error() { Time = DateTime.Now, Ex = ex.ToString() });
            }
        }

        /// <summary>
        /// The chart page draws the PWM and DAC of every channel of the schedule over the day.
        /// </summary>
        private void tabVisualization_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Page 1 is the chart; selection changes of the lists inside bubble up here too.
                if (e.OriginalSource != tabVisualization || tabVisualization.SelectedIndex != 1
                    || automaticLight == null)
                    return;
                int count = GroupType.GetGroupValues(automaticLight.SlaveType);
                Graph_DaySetting graph = new Graph_DaySetting(count);
                List<DaySetting_Item_Data> steps = automaticLight.DaySetting_Items.DaySetting_Setting
                    .OrderBy(step => step.TimeStamp.Value.TimeOfDay).ToList();
                Chart_LightSetting.SuspendSeriesNotification();
                Chart_LightSetting.Series.Clear();
                for (int i = 0; i < count; i++)
                {
                    Graph_DaySetting_Channel_info channel = graph.DaySetting_Channel[i];
                    channel.Name = (i + 1).ToString();
                    channel.PWM_serie = DayLine(channel.PWM, Enum_String_Graph_Series_Type.PWM + " " + channel.Name,
                        steps, step => step.ChannelDataSetting[i].PWM_Percent_number);
                    channel.DAC_serie = DayLine(channel.DAC, Enum_String_Graph_Series_Type.DAC + " " + channel.Name,
                        steps, step => step.ChannelDataSetting[i].DAC_Percent_number);
                    Chart_LightSetting.Series.Add(channel.PWM_serie);
                    Chart_LightSetting.Series.Add(channel.DAC_serie);
                }
                Chart_LightSetting.ResumeSeriesNotification();
                automaticLight.Graphs.DaySetting_graph = graph;
            }
            catch (Exception ex)
            {
                ReportBugControl.WriteBug(new Error() { Time = DateTime.Now, Ex = ex.ToString() });
            }
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (NoLightSelected())
                    return;
                List<DaySetting_Item_Data> steps = automaticLight.DaySetting_Items.DaySetting_Setting;
                if (steps.Count >= Int_Numbers.Max_Count_of_List)
                {
                    ShowMessage("__Msg_Max_Steps", Int_Numbers.Max_Count_of_List);
                    return;
                }
                steps.Add(new DaySetting_Item_Data(automaticLight.SlaveType));
                ShowSchedule(automaticLight);
            }
            catch (Exception ex)
            {
                ReportBugControl.WriteBug(new Error() { Time = DateTime.Now, Ex = ex.ToString() });
            }
        }

        private void btnRemove_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                RemoveSelectedSteps();
            }
            catch (Exception ex)
            {
                ReportBugControl.WriteBug(new Error() { Time = DateTime.Now, Ex = ex.ToString() });
            }
        }

        /// <summary>
        /// Builds the binary schedule file of the light's schedule with the chosen mode, writes it to
        /// every light of the group and keeps it as the group's file.
        /// </summary>
        private void btnSaveToMaster_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (NoLightSelected() || NotConnected())
                    return;
                // Index 0 is ManualMode, 1 AutomaticMode.
                LightMode mode = cbSettingMode.SelectedIndex == 1 ? LightMode.Automatic : LightMode.Manual;
                GroupSetting setting = ToGroupSetting(automaticGroup.Name, automaticLight.SlaveType, mode,
                    automaticLight.DaySetting_Items);
                Files files = Group_FileControl.CreateGroupAutomaticFile(setting);
                foreach (fileItem item in files.File)
                {
                    item.FileName = automaticGroup.Name + LightFileSuffix;
                    item.lightData = automaticLight;
                    automaticGroup.GroupControl.WriteFile(item.FileName, item.BFileData);
                }
                automaticGroup.Mode = mode;
                automaticGroup.GroupControl.Lightmode = mode;
                KeepFiles(files);
            }
            catch (Exception ex)
            {
                ReportBugControl.WriteBug(new Error() { Time = DateTime.Now, Ex = ex.ToString() });
            }
        }

        /// <summary>
        /// Reads the schedule files of the group's lights back into the light's schedule.
        /// </summary>
        private void btnLoadFromMaster_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (NoLightSelected() || NotConnected())
                    return;
                Files files = new Files();
                foreach (FSIOfileItem file in automaticGroup.GroupControl.ReadFiles())
                {
                    file_lcf_v1_t data;
                    try
                    {
                        // FromBinary cuts the list it gets, so it reads a copy.
                        data = Config_file_struct.FromBinary(new List<byte>(file.Data));
                    }
                    catch (Exception)
                    {
                        ShowMessage("__Msg_File_Error");
                        continue;
                    }
                    automaticLight.DaySetting_Items.DaySetting_Setting = FromLightFile(data, automaticLight.SlaveType);
                    cbSettingMode.SelectedIndex = data.Mode == (byte)file_lcf_v1_t.LightMode.Automatic ? 1 : 0;
                    files.File.Add(new fileItem(file)
                    {
                        FileName = file.FileName,
                        BFileData = file.Data,
                        FileData = data,
                        lightData = automaticLight
                    });
                }
                if (files.File.Count > 0)
                {
                    KeepFiles(files);
                }
                ShowSchedule(automaticLight);
            }
            catch (Exception ex)
            {
                ReportBugControl.WriteBug(new Error() { Time = DateTime.Now, Ex = ex.ToString() });
            }
        }

        private void btnSaveToDisk_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (NoLightSelected())
                    return;
                SaveFileDialog dialog = new SaveFileDialog()
                {
                    Filter = (string)Resources["__Filter_DaySetting"],
                    DefaultExt = Enum_String_File_Suffix.Day_Content_Suffix
                };
                if (dialog.ShowDialog(this) != true)
                    return;
                DaySetting_FileStruct_v2 file = ToDayFile(automaticLight.DaySetting_Items, automaticLight.SlaveType);
                System.IO.File.WriteAllText(dialog.FileName, DaySetting_FileStruct_v2.ToXml(file));
            }
            catch (Exception ex)
            {
                ReportBugControl.WriteBug(new Error() { Time = DateTime.Now, Ex = ex.ToString() });
            }
        }

        /// <summary>
        /// Loads a day-setting file as the light's schedule; a file of another light type is refused.
        /// </summary>
        private void btnLoadFromDisk_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (NoLightSelected())
                    return;
                OpenFileDialog dialog = new OpenFileDialog()
                {
                    Filter = (string)Resources["__Filter_DaySetting"],
                    DefaultExt = Enum_String_File_Suffix.Day_Content_Suffix
                };
                if (dialog.ShowDialog(this) != true)
                    return;
                string xml = System.IO.File.ReadAllText(dialog.FileName);
                DaySetting_FileStruct_v2 file = DaySetting_FileStruct_v2.FromXML(xml);
                if (file.Type != automaticLight.SlaveType)
                {
                    ShowMessage("__Msg_Wrong_Light_Type");
                    return;
                }
                automaticLight.DaySetting_Items.DaySetting_Setting = FromDayFile(file);
                ShowSchedule(automaticLight);
            }
            catch (Exception ex)
            {
                ReportBugControl.WriteBug(new Error() { Time = DateTime.Now, Ex = ex.ToString() });
            }
        }

        /// <summary>
        /// Orders the steps by their time of day.
        /// </summary>
        private void btnSortList_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (NoLightSelected())
                    return;
                automaticLight.DaySetting_Items.DaySetting_Setting
                    .Sort((a, b) => a.TimeStamp.Value.TimeOfDay.CompareTo(b.TimeStamp.Value.TimeOfDay));
                ShowSchedule(automaticLight);
            }
            catch (Exception ex)
            {
                ReportBugControl.WriteBug(new Error() { Time = DateTime.Now, Ex = ex.ToString() });
            }
        }

        private void cbLightsSelection_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                ShowSchedule(cbLightsSelection.SelectedItem as SlaveLight);
            }
            catch (Exception ex)
            {
                ReportBugControl.WriteBug(new Error() { Time = DateTime.Now, Ex = ex.ToString() });
            }
        }

        private void Channels_List_View_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Delete)
                {
                    RemoveSelectedSteps();
                }
            }
            catch (Exception ex)
            {
                ReportBugControl.WriteBug(new Error() { Time = DateTime.Now, Ex = ex.ToString() });
            }
        }

        private void btnAllChannel_PWM_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                allChannelsPwm = btnAllChannel_PWM.IsChecked == true;
            }
            catch (Exception ex)
            {
                ReportBugControl.WriteBug(new Error() { Time = DateTime.Now, Ex = ex.ToString() });
            }
        }

        private void btnAllChannel_DAC_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                allChannelsDac = btnAllChannel_DAC.IsChecked == true;
            }
            catch (Exception ex)
            {
                ReportBugControl.WriteBug(new Error() { Time = DateTime.Now, Ex = ex.ToString() });
            }
        }

        /// <summary>
        /// A PWM or DAC cell (Tag "PWM_i" / "DAC_i") left: the value is committed when the light's
        /// power budget allows it, else the cell shows the old value again.
        /// </summary>
        private void Channels_List_View_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!(e.OriginalSource is TextBox box) || !(box.Tag is string tag)
                    || !(box.DataContext is DaySetting_Item_Data step))
                    return;
                string[] cell = tag.Split('_');
                bool pwm = cell[0] == Enum_String_Graph_Series_Type.PWM;
                if (cell.Length != 2 || !(pwm || cell[0] == Enum_String_Graph_Series_Type.DAC))
                    return;
                int index = int.Parse(cell[1]);
                BindingExpression binding = box.GetBindingExpression(TextBox.TextProperty);
                string text = box.Text.Replace(',', '.');
                if (!double.TryParse(text, NumberStyles.Any, CultureInfo.InvariantCulture, out double value))
                {
                    binding.UpdateTarget();
                    return;
                }
                // The cell keeps 0 to 100 %, so that is what is checked.
                value = Math.Max(0, Math.Min(100, value));
                SlaveLight_File_Configuration config = automaticLight.LightInfo.LightFileConfiguration;
                if (Check_GUI_Data_and_Sum_automatic(index, step.Channels, value, value,
                    config == null ? 0 : config.TotalPower, out float current, config == null ? null : config.Power,
                    pwm, step.ChannelDataSetting))
                {
                    binding.UpdateTarget();
                    ShowMessage("__Msg_Over_Power", -current);
                    return;
                }
                binding.UpdateSource();
                if (pwm ? allChannelsPwm : allChannelsDac)
                {
                    Channel_Data edited = step.ChannelDataSetting[index];
                    foreach (Channel_Data channel in step.ChannelDataSetting.Take(step.Channels))
                    {
                        if (pwm)
                            channel.PWM_Percent = edited.PWM_Percent;
                        else
                            channel.DAC_Percent = edited.DAC_Percent;
                    }
                    Channels_List_View.Items.Refresh();
                }
            }
            catch (Exception ex)
            {
                ReportBugControl.WriteBug(new Error() { Time = DateTime.Now, Ex = ex.ToString() });
            }
        }

        #region -Automatic helpers
        /// <summary>
        /// Shows items in a list and redraws it, as the lists shown are plain lists.
        /// </summary>
        private static void Show(ItemsControl control, IEnumerable items)
        {
            control.ItemsSource = items;
            control.Items.Refresh();
        }

        /// <summary>
        /// Shows the group's schedule files and its lights, the first light's schedule chosen.
        /// </summary>
        private void ShowGroup(MasterLight group)
        {
            automaticGroup = group;
            Show(fileTreeView, group.Files.Files_Data);
            ShowLights(group.SlaveLights);
        }

        private void ShowLights(List<SlaveLight> lights)
        {
            Show(cbLightsSelection, lights);
            cbLightsSelection.SelectedIndex = 0;
        }

        /// <summary>
        /// Makes the light's schedule the one edited and shows its steps (none for no light).
        /// </summary>
        private void ShowSchedule(SlaveLight light)
        {
            automaticLight = light;
            if (light != null && light.LightInfo.LightFileConfiguration == null)
            {
                FillLightConfiguration(light, automaticGroup);
            }
            Show(Channels_List_View, light == null ? null : light.DaySetting_Items.DaySetting_Setting);
        }

        private void RemoveSelectedSteps()
        {
            if (NoLightSelected())
                return;
            foreach (DaySetting_Item_Data step in Channels_List_View.SelectedItems.Cast<DaySetting_Item_Data>()
                .ToList())
            {
                automaticLight.DaySetting_Items.DaySetting_Setting.Remove(step);
            }
            ShowSchedule(automaticLight);
        }

        /// <summary>
        /// Keeps the files as the group's schedule files, where Group_FileControl's saving finds them.
        /// </summary>
        private void KeepFiles(Files files)
        {
            files.Name = automaticGroup.Name + LightFileSuffix;
            automaticGroup.Files.Files_Data = new List<Files>() { files };
            Show(fileTreeView, automaticGroup.Files.Files_Data);
        }

        /// <summary>
        /// True, and told to the user, when no light's schedule is being edited.
        /// </summary>
        private bool NoLightSelected()
        {
            if (automaticLight == null)
            {
                ShowMessage("__Msg_No_Light_Selected");
            }
            return automaticLight == null;
        }

        /// <summary>
        /// True, and told to the user, when the group being edited is not connected.
        /// </summary>
        private bool NotConnected()
        {
            if (!automaticGroup.isConnected)
            {
                ShowMessage("__Msg_Not_Connected");
            }
            return !automaticGroup.isConnected;
        }

        private void ShowMessage(string key, params object[] args)
        {
            MessageBox.Show(string.Format((string)Resources[key], args));
        }

        /// <summary>
        /// A line through one level of every step at its time of day; the points are kept in serie.
        /// </summary>
        private static FastLineSeries DayLine(Graph_Serie<TIMESPAN_Y> serie, string name,
            List<DaySetting_Item_Data> steps, Func<DaySetting_Item_Data, double> level)
        {
            serie.Name = name;
            foreach (DaySetting_Item_Data step in steps)
            {
                serie.Points.Add(new TIMESPAN_Y(step.TimeStamp.Value.TimeOfDay, level(step)));
            }
            return new FastLineSeries()
            {
                ItemsSource = serie.Points,
                XBindingPath = "x",
                YBindingPath = "y",
                Label = name,
                EnableAnimation = false,
                AnimationDuration = new TimeSpan(0, 0, 0),
                LegendIcon = ChartLegendIcon.Rectangle,
                ListenPropertyChange = true
            };
        }
        #endregion

        #region -Schedule data
        /// <summary>
        /// The group setting a light's schedule file is built from: one schedule, its type and mode.
        /// </summary>
        private static GroupSetting ToGroupSetting(string name, LightChannelTypes_t type, LightMode mode,
            DaySetting_Data schedule)
        {
            return new GroupSetting()
            {
                Name = name,
                LightType = type,
                Mode = mode,
                AutomaticData = new List<DaySetting_Data>() { schedule }
            };
        }

        /// <summary>
        /// The steps of a schedule file read from a light; items flagged Not_used are no steps.
        /// </summary>
        private static List<DaySetting_Item_Data> FromLightFile(file_lcf_v1_t file, LightChannelTypes_t type)
        {
            return file.ChannelHeader
                .Where(header => header.ItemFlag != (byte)file_lcf_v1_itemHeader_t.Item_Flag_Uses.Not_used)
                .Select(header => NewStep(type, UnixEpoch.AddSeconds(header.TimeStamp), header.Ramp, header.ItemFlag,
                    header.ChannelData.Select(channel => new DaySetting_Item_Channel_Data()
                    {
                        OutputIndex = channel.ChannelIndex,
                        ValuePwm = channel.PWM.ToString(),
                        ValueDac = channel.DAC.ToString()
                    })))
                .ToList();
        }

        /// <summary>
        /// A day-setting file of the schedule: per step its ramp (as ItemState), time of day and the
        /// raw PWM and DAC of every channel.
        /// </summary>
        private static DaySetting_FileStruct_v2 ToDayFile(DaySetting_Data schedule, LightChannelTypes_t type)
        {
            return new DaySetting_FileStruct_v2()
            {
                Type = type,
                Item = schedule.DaySetting_Setting.Select(step => new DaySetting_SaveItem_Data()
                {
                    ItemState = step.Ramp == (byte)DaySetting_Item_Data.Ramp_State_t.Ramp_Lin
                        ? DaySetting_Item_Data.String_Ramp_Lin_t : DaySetting_Item_Data.String_Ramp_Skip_t,
                    TimeStamp = step.TimeStamp.Value.ToString(DayFileTimeFormat, CultureInfo.InvariantCulture),
                    Channel = step.ChannelDataSetting.Select(channel => new DaySetting_Item_Channel_Data()
                    {
                        OutputIndex = channel.ChannelIndex,
                        ValuePwm = channel.PWM,
                        ValueDac = channel.DAC
                    }).ToList()
                }).ToList()
            };
        }

        /// <summary>
        /// The steps of a day-setting file, as steps of the file's light type.
        /// </summary>
        private static List<DaySetting_Item_Data> FromDayFile(DaySetting_FileStruct_v2 file)
        {
            return file.Item.Select(item => NewStep(file.Type,
                    DateTime.ParseExact(item.TimeStamp, DayFileTimeFormat, CultureInfo.InvariantCulture),
                    (byte)(item.ItemState == DaySetting_Item_Data.String_Ramp_Lin_t
                        ? DaySetting_Item_Data.Ramp_State_t.Ramp_Lin : DaySetting_Item_Data.Ramp_State_t.Ramp_Skip),
                    (byte)file_lcf_v1_itemHeader_t.Item_Flag_Uses.Periodic_daily_event, item.Channel))
                .ToList();
        }

        /// <summary>
        /// A step of the light type at the time of day, its channels set from raw PWM and DAC values.
        /// </summary>
        private static DaySetting_Item_Data NewStep(LightChannelTypes_t type, DateTime time, byte ramp, byte flag,
            IEnumerable<DaySetting_Item_Channel_Data> channels)
        {
            DaySetting_Item_Data step = new DaySetting_Item_Data(type)
            {
                TimeStamp = time,
                Ramp = ramp,
                ItemFlag = flag
            };
            foreach (DaySetting_Item_Channel_Data channel in channels)
            {
                step.ChannelDataSetting[channel.OutputIndex].PWM = channel.ValuePwm;
                step.ChannelDataSetting[channel.OutputIndex].DAC = channel.ValueDac;
            }
            return step;
        }
        #endregion
    }
}
