/*
 * Shows the group files found in a chosen folder as a list of MasterLight entries and lets the
 * user set each group's start mode and whether it connects automatically. The constructors that
 * take a last-setting config choose single or multi start mode, which disables or enables the
 * panel. When the config has a default path, they load the groups from it and lay the saved Mode
 * and Connect values over them by group name. OpenPath clears the shared GroupControl list, and
 * CheckGroupsAndAdd refills it from files with the group suffix. The list view is bound to that
 * same list, so every change is followed by Items.Refresh. The add and remove buttons create or
 * delete group files and update the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using GrowLight_SW_Multi.Lights.Light_Data;
using System.IO;
using GrowLight_SW_Multi.Constants_Data;
using CommunicationLibrary.Communication.MultiDeviceControl;
using GrowLight_SW_Multi.Group_Settings.Group_Control_Setting;
using LightSource = CommunicationLibrary.Communication.PacketLayer.Commands.CommandSet.LightSource;
using CommunicationLibrary.Communication.Interface;

namespace GrowLight_SW_Multi.Guide_Panels.Guide_Group
{
    /// <summary>
    /// Interaction logic for UserControl_Guide_Group.xaml
    /// </summary>
    public partial class UserControl_Guide_Group : UserControl
    {
        /// <summary>
        /// List of groups which has connected devices.
        /// </summary>
        private List<MasterLight> GroupControl;

        /// <summary>
        /// Our config file.
        /// </summary>
        public Lights.Files.GroupLastSetting_File.GroupLastSetting_Config _configFile;

        /// <summary>
        /// Access to main window.
        /// </summary>
        private MainWindow _main;

        /// <summary>
        /// Constructor for create group settings.
        /// </summary>
        public UserControl_Guide_Group()
        {
            // InitializeComponent has to run first, because the following lines use the named
            // controls from the XAML.
            InitializeComponent();

            // GroupControl is a plain List, so the list view is not told about changes; each
            // method that changes it calls lvGroupSettingView.Items.Refresh afterwards.
            GroupControl = new List<MasterLight>();
            _configFile = new Lights.Files.GroupLastSetting_File.GroupLastSetting_Config();


            this.lvGroupSettingView.ItemsSource = GroupControl;
        }


        /// <summary>
        /// Constructor for set control screen by settings.
        /// </summary>
        /// <param name="lang">Control screen language.</param>
        public UserControl_Guide_Group(string lang, Lights.Files.GroupLastSetting_File.GroupLastSetting_Config configFile)
        {
            InitializeComponent();
            // The language dictionary is merged before anything else, so the resources in the XAML
            // resolve to the chosen language.
            SetLanguageDictionary(lang);

            _configFile = configFile;
            GroupControl = new List<MasterLight>();
            // The list is bound before OpenPath fills it, so the view and GroupControl share one
            // instance.
            this.lvGroupSettingView.ItemsSource = GroupControl;
            if (configFile != null)
            {
                // Setting SelectedIndex raises SelectionChanged, but that handler does nothing
                // until the control is loaded, so the constructor applies SetGUIToSingle or
                // SetGUIToMulti itself. SINGLE maps to index 0, and every other start mode maps to
                // index 1.
                if (configFile.ConfigStartMode == Utils.enums.StartMode.SINGLE)
                {
                    this.cbSelectAfterStartMode.SelectedIndex = 0;
                    this.SetGUIToSingle();
                }
                else
                {
                    this.cbSelectAfterStartMode.SelectedIndex = 1;
                    this.SetGUIToMulti();
                }
                // An empty DefaultPath skips loading, so the list stays empty and no saved group
                // settings are applied.
                if (configFile.DefaultPath != string.Empty)
                {
                    this.tbDirectoryPath.Text = configFile.DefaultPath;
                    if (this.tbDirectoryPath.Text != string.Empty)
                    {
                        // OpenPath fills GroupControl only if the folder exists. Otherwise the
                        // list stays empty and the matching loop below finds nothing.
                        OpenPath(this.tbDirectoryPath.Text);
                    }
                    // Each saved setting is matched to a loaded group by Name. For example, a
                    // saved group named group_1 with DimmMode and Connect true sets that group's
                    // Mode to DimmMode, AutomaticMode to 1 and AutomaticConnect to true. FullPower
                    // gives AutomaticMode 0, which matches the combo box indices used by
                    // cbStartMode_SelectionChanged.
                    foreach (Lights.Files.GroupLastSetting_File.GroupSetting groupSettings in configFile.Groups_Settings)
                    {
                        foreach (MasterLight masterLight in GroupControl)
                        {
                            if (groupSettings.Name == masterLight.Name)
                            {
                                if (groupSettings.Mode == LightSource.LightMode.FullPower)
                                {
                                    masterLight.Mode = groupSettings.Mode;
                                    masterLight.AutomaticMode = 0;
                                }
                                else
                                {
                                    masterLight.Mode = groupSettings.Mode;
                                    masterLight.AutomaticMode = 1;
                                }
                                if (groupSettings.Connect)
                                {
                                    masterLight.AutomaticConnect = true;
                                }
                                else
                                {
                                    masterLight.AutomaticConnect = false;
                                }
                                // The search stops at the first group with that name, so only one
                                // list entry takes each saved setting.
                                break;
                            }
                        }
                    }
                    this.lvGroupSettingView.ItemsSource = GroupControl;
                    // The refresh makes the list show the Mode and AutomaticConnect values that
                    // were just overlaid.
                    this.lvGroupSettingView.Items.Refresh();
                }
            }
            else
            {
                // Without a config, the combo box's initial index from the XAML decides whether
                // the panel starts enabled or disabled.
                if (this.cbSelectAfterStartMode.SelectedIndex == 0)
                {
                    this.SetGUIToSingle();
                }
                else
                {
                    this.SetGUIToMulti();
                }
            }
        }

        /// <summary>
        /// Constructor for set control screen by settings.
        /// </summary>
        /// <param name="lang">Control screen language.</param>
        /// <param name="configFile">Config file.</param>
        /// <param name="main">Handle to main window.</param>
        public UserControl_Guide_Group(string lang, Lights.Files.GroupLastSetting_File.GroupLastSetting_Config configFile, MainWindow main)
        {
            InitializeComponent();
            SetLanguageDictionary(lang);

            _configFile = configFile;
            // This constructor behaves like the two-argument one and also stores the main window.
            // btnAddGroup_Click needs the main window to create a communication API for each new
            // group.
            _main = main;
            GroupControl = new List<MasterLight>();
            this.lvGroupSettingView.ItemsSource = GroupControl;
            if (configFile != null)
            {
                if (configFile.ConfigStartMode == Utils.enums.StartMode.SINGLE)
                {
                    this.cbSelectAfterStartMode.SelectedIndex = 0;
                    this.SetGUIToSingle();
                }
                else
                {
                    this.cbSelectAfterStartMode.SelectedIndex = 1;
                    this.SetGUIToMulti();
                }
                if (configFile.DefaultPath != string.Empty)
                {
                    this.tbDirectoryPath.Text = configFile.DefaultPath;
                    if (this.tbDirectoryPath.Text != string.Empty)
                    {
                        OpenPath(this.tbDirectoryPath.Text);
                    }
                    foreach (Lights.Files.GroupLastSetting_File.GroupSetting groupSettings in configFile.Groups_Settings)
                    {
                        foreach (MasterLight masterLight in GroupControl)
                        {
                            if (groupSettings.Name == masterLight.Name)
                            {
                                if (groupSettings.Mode == LightSource.LightMode.FullPower)
                                {
                                    masterLight.Mode = groupSettings.Mode;
                                    masterLight.AutomaticMode = 0;
                                }
                                else
                                {
                                    masterLight.Mode = groupSettings.Mode;
                                    masterLight.AutomaticMode = 1;
                                }
                                if (groupSettings.Connect)
                                {
                                    masterLight.AutomaticConnect = true;
                                }
                                else
                                {
                                    masterLight.AutomaticConnect = false;
                                }
                                break;
                            }
                        }
                    }
                    this.lvGroupSettingView.ItemsSource = GroupControl;
                    this.lvGroupSettingView.Items.Refresh();
                }
            }
            else
            {
                if (this.cbSelectAfterStartMode.SelectedIndex == 0)
                {
                    this.SetGUIToSingle();
                }
                else
                {
                    this.SetGUIToMulti();
                }
            }
        }

        /// <summary>
        /// Event handler for select group folder.
        /// </summary>
        private void btnOpenDirectoryPath_Click(object sender, RoutedEventArgs e)
        {
            // The folder dialog starts at Strings.PathToGroupFolder. Cancelling it leaves the
            // current path and list unchanged.
            System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog();
            dialog.ShowNewFolderButton = false;
            dialog.SelectedPath = Strings.PathToGroupFolder;
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                OpenPath(dialog.SelectedPath);
            }
        }

        /// <summary>
        /// Hide panel whin cliked on show button.
        /// </summary>
        private void btnShowGroupDetail_Click(object sender, RoutedEventArgs e)
        {
            // Check button.
            Button btn = sender as Button;
            if (btn is null)
            {
                return;
            }
            // Check parent.
            Grid parent = LogicalTreeHelper.GetParent(btn) as Grid;
            if (parent is null)
            {
                return;
            }
            // Get definitions and set actual height.
            RowDefinitionCollection rows = parent.RowDefinitions;
            // Row 1 of the button's parent grid toggles between height 0 and Auto. It expands only
            // when the group has at least one slave light, so a group without slaves stays
            // collapsed. The parent grid must define at least two rows.
            if (rows[1].Height == new GridLength(0))
            {
                MasterLight dataContext = btn.DataContext as MasterLight;
                if (dataContext is null)
                {
                    return;
                }
                if (dataContext.SlaveLights.Count != 0)
                {
                    rows[1].Height = GridLength.Auto;
                    return;
                }
            }
            else
            {
                rows[1].Height = new GridLength(0);
                return;
            }
        }

        /// <summary>
        /// Select mode for one maste lihgt configuration.
        /// </summary>
        private void cbSelectAfterStartMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The IsLoaded check ignores the selection changes that the constructors make while
            // setting SelectedIndex.
            if (this.IsLoaded)
            {
                if (cbSelectAfterStartMode.SelectedIndex == 0)
                {
                    this.SetGUIToSingle();
                }
                else
                {
                    this.SetGUIToMulti();
                }
            }
        }

        /// <summary>
        /// Select mode for one maste lihgt configuration.
        /// </summary>
        private void cbStartMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Check sender.
            ComboBox cbo = sender as ComboBox;
            if (cbo is null)
            {
                return;
            }
            // Check sender content.
            MasterLight dataContext = cbo.DataContext as MasterLight;
            if (dataContext is null)
            {
                return;
            }
            // Index 0 writes FullPower with AutomaticMode 0 to the bound MasterLight. Any other
            // index writes DimmMode with AutomaticMode 1.
            if (cbo.SelectedIndex == 0)
            {
                dataContext.Mode = LightSource.LightMode.FullPower;
                dataContext.AutomaticMode = 0;

            }
            else
            {
                dataContext.Mode = LightSource.LightMode.DimmMode;
                dataContext.AutomaticMode = 1;
            }
        }

        /// <summary>
        /// Function for open folder path for find groups.
        /// </summary>
        /// <param name="folderPath"> Path to group folder.</param>
        private void OpenPath(string folderPath)
        {
            try
            {
                // A folder that does not exist leaves the path text and the current list
                // unchanged. The view is still refreshed.
                if (Directory.Exists(folderPath))
                {
                    this.tbDirectoryPath.Text = folderPath;
                    // The list is cleared first, so opening a folder replaces the groups instead
                    // of appending to them. Directory.GetFiles below lists only the top-level
                    // files of the folder.
                    GroupControl.Clear();
                    // Add settings to group directory if exists.
                    // First low is for find groups settings file.
                    // Second low is for add this file by group settings. 
                    string[] paths = Directory.GetFiles(folderPath);
                    
                    CheckGroupsAndAdd(paths);
                }
                lvGroupSettingView.Items.Refresh();
            }
            catch (Exception ex)
            {
                // If reading the folder throws, the error is logged through ReportBugControl. The
                // view is refreshed so that any groups added before the failure are shown.
                lvGroupSettingView.Items.Refresh();
                Utils.Report.ReportBugControl.WriteBug(new Utils.Report.Error() { Time = DateTime.Now, Ex = ex.ToString() });
            }
        }

        /// <summary>
        /// Function for set group in single mode and disable panel.
        /// </summary>
        private void SetGUIToSingle()
        {
            // Single mode disables the path box, the browse button and the group list but keeps
            // their contents. SetGUIToMulti enables the same three controls again.
            this.tbDirectoryPath.IsEnabled = false;
            this.btnOpenDirectoryPath.IsEnabled = false;
            this.lvGroupSettingView.IsEnabled = false;
        }

        /// <summary>
        /// Function for set group in multi mode and enable panel.
        /// </summary>
        private void SetGUIToMulti()
        {
            this.tbDirectoryPath.IsEnabled = true;
            this.btnOpenDirectoryPath.IsEnabled = true;
            this.lvGroupSettingView.IsEnabled = true;
        }
        /// <summary>
        /// Find used path ni folder and add to list.
        /// </summary>
        /// <param name="paths">List of paths to fiiles in folder.</param>
        private void CheckGroupsAndAdd(string[] paths)
        {
            // Files whose suffix equals Group_Suffix are loaded through Group_Control_Setting and
            // each becomes one MasterLight appended to GroupControl. Any exception ends the scan
            // silently, and the groups added before it stay in the list.
            try
            {
                foreach (string path in paths)
                {
                    string suffix = Strings.Init_Suffix;
                    // LastIndexOf returns -1 when the path has no Suffix_Spliter. The suffix then
                    // keeps Init_Suffix unless the position reaches Int_Numbers.Has_Suffix.
                    int suffixPosition = path.LastIndexOf(Strings.Suffix_Spliter);

                    if (suffixPosition >= Int_Numbers.Has_Suffix)
                    {
                        // The suffix runs from the last Suffix_Spliter to the end of the path and
                        // includes the splitter itself.
                        suffix = path.Substring(suffixPosition, path.Length - suffixPosition);
                    }

                    if (suffix == Enum_String_File_Suffix.Group_Suffix)
                    {
                        // Check file and find device.
                        List<MControlDeviceBase> containingDevices = Group_Control_Setting.LoadGroup(new List<MasterLight>(), path);
                        // Chek if file exist.
                        if (containingDevices != null)
                        {
                            // The group name is the text after the last backslash and before the
                            // first dot. For example, D:\cfg\group_1.grp gives group_1, and
                            // a.b.grp gives only a.
                            string fileName = path.Split('\\').Last().Split('.')[0];
                            List<MControlDeviceBase> acceptedDevices = new List<MControlDeviceBase>();

                            // Check if it has the right format.
                            foreach (MControlDeviceBase actualDevice in containingDevices)
                            {
                                // A device is kept only if CheckGroup accepts it for this file
                                // name and path. An empty MasterLight list is passed as the set of
                                // existing groups.
                                if (Group_Control_Setting.CheckGroup(actualDevice, new List<MasterLight>(), fileName, path))
                                {
                                    acceptedDevices.Add(actualDevice);
                                }
                            }
                            // acceptedDevices was created just above, so this branch always runs.
                            // A loaded file therefore becomes a group even when no device passed
                            // CheckGroup.
                            if (acceptedDevices != null)
                            {
                                // The index is the current list count, so groups are numbered 0,
                                // 1, 2 and so on in the order their files are read.
                                int index = GroupControl.Count;
                                var newGroup = new MasterLight(fileName, path, index, acceptedDevices, false);
                                if (newGroup != null)
                                {
                                    // The name is replaced by whatever CheckGroupName returns when
                                    // given the groups already in the list. This happens before
                                    // the new group is added.
                                    newGroup.Name = Group_Control_Setting.CheckGroupName(this.GroupControl, newGroup);
                                }
                                GroupControl.Add(newGroup);
                            }
                        }
                    }
                }
                // AutomaticMode is derived from each loaded group's Mode: 0 for FullPower and 1
                // for any other mode, so each row's combo box shows that mode.
                foreach (MasterLight item in GroupControl)
                {
                    if (item.Mode == LightSource.LightMode.FullPower)
                    {
                        item.AutomaticMode = 0;
                    }
                    else
                    {
                        item.AutomaticMode = 1;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Method for set language settings.
        /// </summary>
        /// <param name="lang">Control screen language.</param>
        public virtual void SetLanguageDictionary(string lang)
        {
            // en_US and cs_CZ select their own Group_Settings dictionaries; null or any other
            // value falls back to en-US. Each call merges one more dictionary into Resources, and
            // for a duplicate key the later merged dictionary takes precedence.
            ResourceDictionary dict = new ResourceDictionary();

            if (lang != null)
            {
                switch (lang)
                {
                    case Enum_String_Languages.en_US:
                        dict.Source = new Uri("Menu_Items/Group_Settings/Group_Settings_Panel/Group_Settings_Language_Resources/Group_Settings_Resource_dictionary_en-US.xaml", UriKind.Relative);
                        break;
                    case Enum_String_Languages.cs_CZ:
                        dict.Source = new Uri("Menu_Items/Group_Settings/Group_Settings_Panel/Group_Settings_Language_Resources/Group_Settings_Resource_dictionary_cs-CZ.xaml", UriKind.Relative);
                        break;
                    default:
                        dict.Source = new Uri("Menu_Items/Group_Settings/Group_Settings_Panel/Group_Settings_Language_Resources/Group_Settings_Resource_dictionary_en-US.xaml", UriKind.Relative);
                        break;
                }
            }
            else
            {
                dict.Source = new Uri("Menu_Items/Group_Settings/Group_Settings_Panel/Group_Settings_Language_Resources/Group_Settings_Resource_dictionary_en-US.xaml", UriKind.Relative);
            }
            this.Resources.MergedDictionaries.Add(dict);
        }

        /// <summary>
        /// Event hanler for creating group files.
        /// </summary>
        private void btnAddGroup_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string filesPath = this.tbDirectoryPath.Text;
                if (Directory.Exists(filesPath))
                {
                    // The search starts at group_0 and counts up until the name matches neither an
                    // existing file in the folder nor a listed group. For example, if the file
                    // group_0 exists and group_1 is already listed, the new group is group_2.
                    int groupNumber = 0;
                    string fileName;
                    string filePath;
                    do
                    {
                        fileName = "group_" + groupNumber;
                        filePath = filesPath + "\\" + fileName + Enum_String_File_Suffix.Group_Suffix;
                        if (File.Exists(filePath) || GroupControl.Any(item => item.Name == fileName))
                        {
                            groupNumber++;
                        }
                    } while (File.Exists(filePath) || GroupControl.Any(item => item.Name == fileName));

                    // File.Create opens the new empty file, and the handle is closed before the
                    // group is added.
                    if (!File.Exists(filePath))
                    {
                        var file = File.Create(filePath);
                        if (File.Exists(filePath))
                        {
                            file.Close();
                            // Only the three-argument constructor sets _main, which this call
                            // needs.
                            UniversalAPIpacketInterface api = _main.MakeNewApi();
                            // The new group gets groupNumber as its index, a fresh API and no
                            // devices.
                            var newItem = new MasterLight(fileName, filePath, groupNumber, api, new List<MControlDeviceBase>());
                            GroupControl.Add(newItem);
                            lvGroupSettingView.Items.Refresh();
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Event hanler for remove group files.
        /// </summary>
        private void btnRemoveGroup_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Nothing happens without a selected MasterLight. Any exception in this handler is
                // swallowed.
                if (lvGroupSettingView.SelectedItem == null)
                {
                    return;
                }
                MasterLight item = lvGroupSettingView.SelectedItem as MasterLight;
                if (item is null)
                {
                    return;
                }
                // Answering Yes deletes the group file from disk. Either answer removes the group
                // from the list.
                if (MessageBox.Show("Delete file from Config Folder?", "Load groups", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    if (File.Exists(item.FilePath))
                    {
                        File.Delete(item.FilePath);
                    }
                }
                GroupControl.Remove(item);
                lvGroupSettingView.Items.Refresh();
            }
            catch
            {
            }
        }
    }
}
