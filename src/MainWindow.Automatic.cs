using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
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
            // The channel cells commit explicitly, once the value is checked against the budget.
            Channels_List_View.AddHandler(UIElement.LostFocusEvent,
                new RoutedEventHandler(Channels_List_View_LostFocus));
        }

        /// <summary>
        /// Entering the tab (tab_SelectionChanged) shows the groups; in single mode the one group's lights
        /// are shown at once.
        /// </summary>
        private void ShowAutomaticGroups()
        {
            try
            {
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
                automaticLight.Graphs.DaySetting_graph = new Graph_DaySetting(count);
                FillDayChart(Chart_LightSetting, automaticLight.Graphs.DaySetting_graph,
                    automaticLight.DaySetting_Items, count);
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
                if (!NoLightSelected())
                    AddStep(automaticLight.DaySetting_Items, Channels_List_View,
                        new DaySetting_Item_Data(automaticLight.SlaveType));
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
                if (!NoLightSelected())
                    RemoveStepsSelectedIn(automaticLight.DaySetting_Items, Channels_List_View, Channels_List_View);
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
                LightMode mode = SelectedMode(cbSettingMode);
                GroupSetting setting = new GroupSetting() { Name = automaticGroup.Name,
                    LightType = automaticLight.SlaveType, Mode = mode,
                    AutomaticData = new List<DaySetting_Data>() { automaticLight.DaySetting_Items } };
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
        /// Reads the schedule files (LightFileSuffix) of the group's lights back into the light's schedule.
        /// </summary>
        private void btnLoadFromMaster_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (NoLightSelected() || NotConnected())
                    return;
                Files files = new Files();
                foreach (FSIOfileItem file in automaticGroup.GroupControl.ReadFiles()
                    .Where(file => file.FileName.EndsWith(LightFileSuffix)))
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
                    automaticLight.DaySetting_Items.DaySetting_Setting =
                        DaySetting_Convert.FromLightFile(data, automaticLight.SlaveType);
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
                if (!NoLightSelected())
                    SaveXmlFile("__Filter_DaySetting", Enum_String_File_Suffix.Day_Content_Suffix,
                        DaySetting_FileStruct_v2.ToXml(DaySetting_Convert.ToDayFile(automaticLight.DaySetting_Items,
                            automaticLight.SlaveType, SelectedMode(cbSettingMode))));
            }
            catch (Exception ex)
            {
                ReportBugControl.WriteBug(new Error() { Time = DateTime.Now, Ex = ex.ToString() });
            }
        }

        /// <summary>
        /// Loads a day-setting file as the light's schedule and its mode into cbSettingMode; a file of another
        /// light type is refused.
        /// </summary>
        private void btnLoadFromDisk_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (NoLightSelected())
                    return;
                DaySetting_FileStruct_v2 file = OpenXmlFile("__Filter_DaySetting",
                    Enum_String_File_Suffix.Day_Content_Suffix, DaySetting_FileStruct_v2.FromXML);
                if (file == null)
                    return;
                if (file.Type != automaticLight.SlaveType)
                {
                    ShowMessage("__Msg_Wrong_Light_Type");
                    return;
                }
                automaticLight.DaySetting_Items.DaySetting_Setting = DaySetting_Convert.FromDayFile(file);
                if (!string.IsNullOrEmpty(file.LightMode))
                    cbSettingMode.SelectedIndex = file.LightMode == LightMode.Automatic.ToString() ? 1 : 0;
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
                if (!NoLightSelected())
                    SortSteps(automaticLight.DaySetting_Items, Channels_List_View);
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
                if (e.Key == Key.Delete && !NoLightSelected())
                    RemoveStepsSelectedIn(automaticLight.DaySetting_Items, Channels_List_View, Channels_List_View);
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
        /// A PWM_i / DAC_i cell of a step left: checked against the light's power figures (no budget
        /// without its configuration).
        /// </summary>
        private void Channels_List_View_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                if (e.OriginalSource is TextBox edited && IsStepChannelBox(edited))
                {
                    SlaveLight_File_Configuration config = automaticLight.LightInfo.LightFileConfiguration;
                    EditStepChannel(Channels_List_View, edited,
                        ((string)edited.Tag).StartsWith("PWM_") ? allChannelsPwm : allChannelsDac,
                        config == null ? null : config.Power, config == null ? 0 : config.TotalPower);
                }
            }
            catch (Exception ex)
            {
                ReportBugControl.WriteBug(new Error() { Time = DateTime.Now, Ex = ex.ToString() });
            }
        }

        #region -Automatic helpers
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
        #endregion
    }
}
