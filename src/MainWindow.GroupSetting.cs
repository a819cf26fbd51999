using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using CommunicationLibrary.Communication.MultiDeviceControl;
using CommunicationLibrary.Communication.PacketLayer.Commands.CommandSet.LightSource;
using GrowLight_SW_Multi.Constants_Data;
using GrowLight_SW_Multi.Group_Settings.Group_Control_Setting;
using GrowLight_SW_Multi.Groups.Config;
using GrowLight_SW_Multi.Groups.File_Control;
using GrowLight_SW_Multi.Lights.File_Data.TreeView_Data;
using GrowLight_SW_Multi.Lights.Files.GroupLastSetting_File;
using GrowLight_SW_Multi.Lights.Light_Data;
using GrowLight_SW_Multi.Properties;
using GrowLight_SW_Multi.Utils;
using GrowLight_SW_Multi.Utils.Report;

namespace GrowLight_SW_Multi
{
    /// <summary>
    /// Group setting tab, group files, and groups restored at start.
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Lights that answer and are in no group; lvAllDevices shows this list.
        /// </summary>
        private List<MControlDeviceBase> notGroupedDevices = new List<MControlDeviceBase>();

        /// <summary>
        /// Every light the last Find reached, grouped or not.
        /// </summary>
        private List<MControlDeviceBase> foundDevices = new List<MControlDeviceBase>();

        /// <summary>
        /// Where the left button went down, for starting a drag from the device list or the group tree.
        /// </summary>
        private Point dragStartPoint;

        /// <summary>
        /// Subscribes what ConnectNamedElements does not wire; called once by the constructor.
        /// </summary>
        private void Connect_GroupSetting()
        {
            lvAllDevices.ItemsSource = notGroupedDevices;
            trvDevicesGroup.DataContext = GroupControl;
            // A device from lvAllDevices is dropped on a group; a light of a group is dragged back to
            // lvAllDevices. The press only notes the start point, as on the device list.
            trvDevicesGroup.Drop += trvDevicesGroup_Drop;
            trvDevicesGroup.PreviewMouseLeftButtonDown += lvAllDevices_PreviewMouseLeftButtonDown;
            trvDevicesGroup.MouseMove += trvDevicesGroup_MouseMove;
            trvDevicesGroup.ValueChanged += trvDevicesGroup_ValueChanged;
        }

        /// <summary>
        /// Restores the groups of the saved configuration at start in multi mode.
        /// </summary>
        private void RestoreGroups()
        {
            try
            {
                GroupLastSetting_Config config = Group_FileControl.LoadGroupSettings();
                // Groups load from the folder "Save groups" writes to, when it exists.
                string folder = GroupFolder();
                if (config != null && Directory.Exists(folder))
                {
                    // Saved settings apply by group name; a group without one is connected as loaded.
                    foreach (MasterLight group in LoadGroupFiles(Directory.GetFiles(folder,
                        "*" + Enum_String_File_Suffix.Group_Suffix)))
                    {
                        GroupSetting setting = config.Groups_Settings.FirstOrDefault(s => s.Name == group.Name);
                        if (setting == null)
                            ConnectGroup(group);
                        else
                            RestoreGroupSetting(group, setting);
                    }
                }
                RefreshGroupViews();
            }
            catch (Exception ex)
            {
                ReportBugControl.WriteBug(new Error() { Time = DateTime.Now, Ex = ex.ToString() });
            }
        }

        /// <summary>
        /// Lists in lvAllDevices every light that answers on the chosen interfaces and is in no group.
        /// </summary>
        private void btnFindNotConnectDevices_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var engine = new MultiLightControlEngine.SimpleMultiLightControl(MakeNewApi(),
                    new List<MControlDeviceBase>());
                foundDevices = engine.GetAllAvailableDeviceControlUnits();
                ListUngroupedDevices();
                RefreshGroupViews();
            }
            catch (Exception ex)
            {
                ReportBugControl.WriteBug(new Error() { Time = DateTime.Now, Ex = ex.ToString() });
            }
        }

        /// <summary>
        /// Adds an empty group with a unique name, of the first light type the licence enables.
        /// </summary>
        private void btnCreateGroup_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                LightChannelTypes_t type = devices.Select(d => d.Type)
                    .DefaultIfEmpty(LightChannelTypes_t.G_DEFAULT).First();
                MasterLight group = new MasterLight((string)Resources["__Group_New"], string.Empty, GroupControl.Count,
                    MakeNewApi(), new List<MControlDeviceBase>(), type);
                group.Name = Group_Control_Setting.CheckGroupName(GroupControl, group);
                GroupControl.Add(group);
                RefreshGroupViews();
            }
            catch (Exception ex)
            {
                ReportBugControl.WriteBug(new Error() { Time = DateTime.Now, Ex = ex.ToString() });
            }
        }

        /// <summary>
        /// Stops and removes the group selected in the group tree; its file stays on disk.
        /// </summary>
        private void btnRemoveGroup_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                MasterLight group = trvDevicesGroup.treeView.SelectedItem as MasterLight;
                if (group == null)
                {
                    return;
                }
                group.StopEngine();
                GroupControl.Remove(group);
                ListUngroupedDevices();
                RefreshGroupViews();
                // As the tree's own delete does: every group is numbered by its place in the tree,
                // and its lights follow it.
                foreach (MasterLight otherGroup in GroupControl)
                {
                    otherGroup.GroupNumber = trvDevicesGroup.treeView.Items.IndexOf(otherGroup);
                    foreach (SlaveLight slave in otherGroup.SlaveLights)
                    {
                        slave.treeViewIndex = otherGroup.GroupNumber;
                    }
                }
            }
            catch (Exception ex)
            {
                ReportBugControl.WriteBug(new Error() { Time = DateTime.Now, Ex = ex.ToString() });
            }
        }

        /// <summary>
        /// Writes each group to its .group file; a group without one gets a file named after it in
        /// the group folder.
        /// </summary>
        private void btnSaveGroups_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string folder = GroupFolder();
                Directory.CreateDirectory(folder);
                foreach (MasterLight group in GroupControl)
                {
                    if (group.FilePath == string.Empty)
                    {
                        group.FilePath = Path.Combine(folder, group.Name + Enum_String_File_Suffix.Group_Suffix);
                    }
                    File.WriteAllText(group.FilePath, XML_WriterReader<GroupConfig>.ToXml(ToGroupConfig(group)));
                }
            }
            catch (Exception ex)
            {
                ReportBugControl.WriteBug(new Error() { Time = DateTime.Now, Ex = ex.ToString() });
            }
        }

        /// <summary>
        /// Adds the groups of the .group files the user picks.
        /// </summary>
        private void btnLoadGroup_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog()
                {
                    Multiselect = true,
                    Filter = (string)Resources["__Filter_Group"],
                    DefaultExt = Enum_String_File_Suffix.Group_Suffix,
                };
                if (dialog.ShowDialog() == true)
                {
                    List<string> refused = LoadGroupFiles(dialog.FileNames).Where(group => !ConnectGroup(group))
                        .Select(group => group.Name).ToList();
                    ListUngroupedDevices();
                    RefreshGroupViews();
                    if (refused.Count > 0)
                        ShowMessage("__Msg_Type_Not_Licensed", string.Join(", ", refused));
                }
            }
            catch (Exception ex)
            {
                ReportBugControl.WriteBug(new Error() { Time = DateTime.Now, Ex = ex.ToString() });
            }
        }

        /// <summary>
        /// A light dragged from the group tree leaves its group and comes back to the device list.
        /// </summary>
        private void lvAllDevices_Drop(object sender, DragEventArgs e)
        {
            try
            {
                SlaveLight light = e.Data.GetData(typeof(SlaveLight)) as SlaveLight;
                if (light == null)
                {
                    return;
                }
                foreach (MasterLight group in GroupControl.Where(g => g.SlaveLights.Contains(light)))
                {
                    group.SlaveLights.Remove(light);
                    group.devicesTemplate.RemoveAll(d => d.Identificator == light.Identificator);
                    foreach (MControlDeviceTargets target in group.GroupControl.GetConnectedTargets()
                        .Where(t => t.Identificator == light.Identificator).ToArray())
                    {
                        group.GroupControl.RemoveDeviceFromControlGroup(target);
                    }
                }
                notGroupedDevices.Add(new MControlDeviceBase()
                {
                    Name = light.Name,
                    Identificator = light.Identificator,
                });
                RefreshGroupViews();
            }
            catch (Exception ex)
            {
                ReportBugControl.WriteBug(new Error() { Time = DateTime.Now, Ex = ex.ToString() });
            }
        }

        private void lvAllDevices_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                StartDrag<MControlDeviceBase>(sender, e);
            }
            catch (Exception ex)
            {
                ReportBugControl.WriteBug(new Error() { Time = DateTime.Now, Ex = ex.ToString() });
            }
        }

        private void lvAllDevices_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                dragStartPoint = e.GetPosition(null);
            }
            catch (Exception ex)
            {
                ReportBugControl.WriteBug(new Error() { Time = DateTime.Now, Ex = ex.ToString() });
            }
        }

        /// <summary>
        /// Adds the device under the mouse to the group selected in the group tree.
        /// </summary>
        private void lvAllDevices_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                MControlDeviceBase device = DataContextAt<MControlDeviceBase>(e.OriginalSource as DependencyObject);
                MasterLight group = trvDevicesGroup.treeView.SelectedItem as MasterLight;
                if (device != null && group != null)
                {
                    AddDeviceToGroup(group, device);
                }
            }
            catch (Exception ex)
            {
                ReportBugControl.WriteBug(new Error() { Time = DateTime.Now, Ex = ex.ToString() });
            }
        }

        /// <summary>
        /// A device from lvAllDevices dropped on a group (or on one of its lights) joins that group.
        /// </summary>
        private void trvDevicesGroup_Drop(object sender, DragEventArgs e)
        {
            try
            {
                MControlDeviceBase device = e.Data.GetData(typeof(MControlDeviceBase)) as MControlDeviceBase;
                MasterLight group = DataContextAt<MasterLight>(e.OriginalSource as DependencyObject);
                if (device != null && group != null)
                {
                    AddDeviceToGroup(group, device);
                }
            }
            catch (Exception ex)
            {
                ReportBugControl.WriteBug(new Error() { Time = DateTime.Now, Ex = ex.ToString() });
            }
        }

        /// <summary>
        /// A group renamed in the tree is renamed in the other lists too, and its .group file takes the new
        /// name (BackUpName keeps the name of the file), so the group comes back under it with its settings;
        /// the lights of a group deleted there come back to the device list.
        /// </summary>
        private void trvDevicesGroup_ValueChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            try
            {
                foreach (MasterLight group in GroupControl.Where(g => g.Name != g.BackUpName && File.Exists(g.FilePath)))
                {
                    string path = Path.Combine(Path.GetDirectoryName(group.FilePath),
                        group.Name + Enum_String_File_Suffix.Group_Suffix);
                    File.Move(group.FilePath, path);
                    group.FilePath = path;
                    group.BackUpName = group.Name;
                }
                ListUngroupedDevices();
                RefreshGroupViews();
            }
            catch (Exception ex)
            {
                ReportBugControl.WriteBug(new Error() { Time = DateTime.Now, Ex = ex.ToString() });
            }
        }

        private void trvDevicesGroup_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                StartDrag<SlaveLight>(sender, e);
            }
            catch (Exception ex)
            {
                ReportBugControl.WriteBug(new Error() { Time = DateTime.Now, Ex = ex.ToString() });
            }
        }

        /// <summary>
        /// Makes the device a light of the group: in the tree, in the group's device list and in its
        /// engine; it leaves the device list.
        /// </summary>
        private void AddDeviceToGroup(MasterLight group, MControlDeviceBase device)
        {
            group.SlaveLights.Add(new SlaveLight()
            {
                Name = device.Name,
                Identificator = device.Identificator,
                treeViewIndex = group.GroupNumber,
                Mode = group.Mode,
                LightInfo = new SlaveLight_Info() { LightName = device.Name, LightsGUIDMy = device.Identificator },
                SlaveType = group.MasterType,
            });
            group.devicesTemplate.Add(device);
            group.GroupControl.FilterAndAddRemoteDeviceToControlGroup(device);
            notGroupedDevices.Remove(device);
            RefreshGroupViews();
        }

        /// <summary>
        /// Drags the T under the mouse once the pressed mouse has moved past the system drag distance.
        /// </summary>
        private void StartDrag<T>(object sender, MouseEventArgs e) where T : class
        {
            Vector move = dragStartPoint - e.GetPosition(null);
            T item = DataContextAt<T>(e.OriginalSource as DependencyObject);
            if (e.LeftButton == MouseButtonState.Pressed && item != null
                && (Math.Abs(move.X) > SystemParameters.MinimumHorizontalDragDistance
                    || Math.Abs(move.Y) > SystemParameters.MinimumVerticalDragDistance))
            {
                DragDrop.DoDragDrop((DependencyObject)sender, item, DragDropEffects.Move);
            }
        }

        /// <summary>
        /// The nearest DataContext of type T up the visual tree from the element, or null.
        /// </summary>
        private static T DataContextAt<T>(DependencyObject source) where T : class
        {
            while (source != null && !((source as FrameworkElement)?.DataContext is T))
            {
                source = VisualTreeHelper.GetParent(source);
            }
            return (source as FrameworkElement)?.DataContext as T;
        }

        /// <summary>
        /// Shows GroupControl again in the group tree, the Automatic tab's group list and the Manual
        /// tab's tree, and the device list again.
        /// </summary>
        private void RefreshGroupViews()
        {
            trvDevicesGroup.DataContext = GroupControl;
            lvGroupsFile.ItemsSource = GroupControl;
            trvFamilies.ItemsSource = GroupControl;
            foreach (ItemsControl view in new ItemsControl[]
                { trvDevicesGroup.treeView, lvGroupsFile, trvFamilies, lvAllDevices })
            {
                view.Items.Refresh();
            }
        }

        /// <summary>
        /// Adds a group for each .group file: Group_Control_Setting skips a file already loaded unless
        /// the user reloads it, CheckGroup decides about lights already in a group, and CheckGroupName
        /// makes the name (the file name) unique. The groups added are handed back for ConnectGroup.
        /// </summary>
        private List<MasterLight> LoadGroupFiles(IEnumerable<string> paths)
        {
            List<MasterLight> added = new List<MasterLight>();
            foreach (string path in paths)
            {
                GroupConfig config = Group_Control_Setting.LoadGroups(GroupControl, path);
                if (config == null)
                {
                    continue;
                }
                string fileName = path.Split('\\').Last().Split('.').First();
                List<MControlDeviceBase> lights = config.GroupLights
                    .Where(light => Group_Control_Setting.CheckGroup(light, GroupControl, fileName, path)).ToList();
                MasterLight group = new MasterLight(fileName, path, GroupControl.Count, MakeNewApi(), lights,
                    config.GroupConfigType);
                group.Name = Group_Control_Setting.CheckGroupName(GroupControl, group);
                GroupControl.Add(group);
                added.Add(group);
            }
            return added;
        }

        /// <summary>
        /// The folder of the saved configuration, else the default folder of the settings, else the
        /// program's group folder.
        /// </summary>
        private static string GroupFolder()
        {
            string[] folders =
            {
                Group_FileControl.LoadGroupSettings()?.DefaultPath,
                Settings.Default.Default_DirectoryPath,
                Strings.PathToGroupFolder,
            };
            return folders.First(folder => !string.IsNullOrEmpty(folder));
        }

        /// <summary>
        /// What a .group file holds: the group's light type and its lights.
        /// </summary>
        private static GroupConfig ToGroupConfig(MasterLight group)
        {
            return new GroupConfig()
            {
                GroupConfigType = group.MasterType,
                GroupLights = group.SlaveLights
                    .Select(light => new MControlDeviceBase() { Name = light.Name, Identificator = light.Identificator })
                    .ToList(),
            };
        }

        /// <summary>
        /// Puts in notGroupedDevices the lights the last Find reached that are in no group.
        /// </summary>
        private void ListUngroupedDevices()
        {
            notGroupedDevices.Clear();
            notGroupedDevices.AddRange(UngroupedDevices(foundDevices, GroupControl));
        }

        /// <summary>
        /// The devices whose Identificator is the light of no group.
        /// </summary>
        private static List<MControlDeviceBase> UngroupedDevices(List<MControlDeviceBase> all, List<MasterLight> groups)
        {
            return all.Where(device => !groups.Any(g => g.SlaveLights.Any(l => l.Identificator == device.Identificator)))
                .ToList();
        }

        /// <summary>
        /// Gives a loaded group its saved mode, manual output (set while its engine is stopped) and schedules,
        /// named as btnSaveToMaster names them, and connects it through ConnectGroup when saved connected.
        /// </summary>
        private void RestoreGroupSetting(MasterLight group, GroupSetting setting)
        {
            group.StopEngine();
            group.isConnected = false;
            group.Mode = setting.Mode;
            group.GroupControl.Lightmode = setting.Mode;
            // The mode combo index, as the guide keeps it: 0 full power, 1 any other mode.
            group.AutomaticMode = setting.Mode == LightMode.FullPower ? 0 : 1;
            group.AutomaticConnect = setting.Connect;
            group.GroupControl.LightOutputData_Manual = setting.ManualData.Select(channel => new LightOutputChannel()
            {
                OutputIndex = channel.ChannelIndex,
                PWM = channel.PWM_UNumber,
                DAC = channel.DAC_UNumber,
            }).ToList();
            if (setting.AutomaticData.Count > 0)
            {
                Files files = Group_FileControl.CreateGroupAutomaticFile(setting);
                files.Name = group.Name + LightFileSuffix;
                // The schedule goes back to the light the Automatic tab shows first, the group's first.
                SlaveLight light = group.SlaveLights.FirstOrDefault();
                foreach (fileItem item in files.File)
                {
                    item.FileName = files.Name;
                    if (light != null)
                    {
                        light.DaySetting_Items = item.lightData.DaySetting_Items;
                        item.lightData = light;
                    }
                }
                group.Files.Files_Data.Add(files);
            }
            if (setting.Connect)
                ConnectGroup(group);
        }
    }
}
