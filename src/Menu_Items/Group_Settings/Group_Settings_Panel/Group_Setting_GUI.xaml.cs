/*
 * Edits what is restored after start-up: a single or multi start mode, a folder of group files,
 * and for each group a light mode and an auto-connect flag. The constructors set the start mode
 * from the licence or the last-setting config. They then load the folder through OpenPath and
 * CheckGroupsAndAdd into GroupControl, and lay the saved per-group values over the groups whose
 * names match. GroupControl is a plain list bound to the ListView, so every change is followed by
 * Items.Refresh. Saving hands this list, the main window's groups and the previous config to
 * Group_FileControl, which builds and writes the new config.
 */
using GrowLight_SW_Multi.Constants_Data;
using GrowLight_SW_Multi.Group_Settings.Group_Control_Setting;
using GrowLight_SW_Multi.Groups.Config;
using GrowLight_SW_Multi.Groups.File_Control;
using GrowLight_SW_Multi.License.License_Utils;
using GrowLight_SW_Multi.Lights.Files.GroupLastSetting_File;
using GrowLight_SW_Multi.Lights.Light_Data;
using GrowLight_SW_Multi.Utils.enums;
using GrowLight_SW_Multi.Utils.Report;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using LightMode = CommunicationLibrary.Communication.PacketLayer.Commands.CommandSet.LightSource.LightMode;

namespace GrowLight_SW_Multi.Menu_Items.Group_Settings.Group_Settings_Panel
{
    /// <summary>
    /// Interaction logic for Group_Setting_GUI.xaml
    /// </summary>
    public partial class Group_Setting_GUI : Window
    {
        /// <summary>
        /// Groups loaded from the chosen folder; the ListView shows this list directly, and the
        /// per-row handlers change its items in place.
        /// </summary>
        List<MasterLight> GroupControl;
        /// <summary>
        /// Previous last-setting config, passed on to the save call; null when none was given.
        /// </summary>
        GroupLastSetting_Config _configFile = null;
        /// <summary>
        /// Main window whose GroupControl is passed to the save call; it is set only by the
        /// constructors that take it.
        /// </summary>
        MainWindow _main = null;

        /// <summary>
        /// Loads the folder stored in the application settings; the start mode stays at the combo
        /// box's XAML default.
        /// </summary>
        public Group_Setting_GUI()
        {
            InitializeComponent();

            GroupControl = new List<MasterLight>();
            this.lvGroupSettingView.ItemsSource = GroupControl;

            if (Properties.Settings.Default.Default_DirectoryPath != null && Properties.Settings.Default.Default_DirectoryPath != string.Empty)
            {
                this.tbDirectoryPath.Text = Properties.Settings.Default.Default_DirectoryPath;

                if (this.tbDirectoryPath.Text != string.Empty)
                {
                    OpenPath(this.tbDirectoryPath.Text);
                }

                this.lvGroupSettingView.ItemsSource = GroupControl;
                this.lvGroupSettingView.Items.Refresh();
            }

            // The combo's SelectionChanged handler ignores changes made before the window is
            // loaded, so the folder controls are set here directly.
            if (this.cbSelectAfterStartMode.SelectedIndex == 0)
            {
                SetGUIToSingle();
            }
            else
            {
                SetGUIToMulti();
            }
        }

        /// <summary>
        /// Takes the start mode and folder from the last-setting config, or keeps the combo box
        /// default when there is none.
        /// </summary>
        public Group_Setting_GUI(string lang, GroupLastSetting_Config configFile, MainWindow main)
        {
            InitializeComponent();

            SetLanguageDictionary(lang);

            _configFile = configFile;
            _main = main;

            GroupControl = new List<MasterLight>();
            this.lvGroupSettingView.ItemsSource = GroupControl;

            // Without a config no folder is loaded, and only the controls for the start mode are
            // set.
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

                // The folder is loaded first, because the saved values below can only be applied
                // to groups already in GroupControl.
                if (configFile.DefaultPath != string.Empty)
                {
                    this.tbDirectoryPath.Text = configFile.DefaultPath;

                    if (this.tbDirectoryPath.Text != string.Empty)
                    {
                        OpenPath(this.tbDirectoryPath.Text);
                    }

                    // Saved values are matched by group name, and the break stops at the first
                    // loaded group with that name. AutomaticMode mirrors the mode: 0 for FullPower
                    // and 1 for any other mode, the same mapping the per-row combo uses.
                    foreach (var groupSettings in configFile.Groups_Settings)
                    {
                        foreach (var masterLight in GroupControl)
                        {
                            if (groupSettings.Name == masterLight.Name)
                            {
                                if (groupSettings.Mode == LightMode.FullPower)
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
                                    break;
                                }
                                else
                                {
                                    masterLight.AutomaticConnect = false;
                                    break;
                                }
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
        /// Works like the config constructor, but the licence decides the start mode. SINGLE or
        /// MULTI fix it and keep the combo box disabled; BOTH enables it and uses the config's
        /// start mode. Any other licence value leaves the combo disabled and the controls as the
        /// XAML sets them.
        /// </summary>
        public Group_Setting_GUI(string lang, LicenseTypes operationMode, GroupLastSetting_Config configFile, MainWindow main)
        {
            InitializeComponent();

            SetLanguageDictionary(lang);

            this.cbSelectAfterStartMode.IsEnabled = false;

            _configFile = configFile;
            _main = main;

            GroupControl = new List<MasterLight>();
            this.lvGroupSettingView.ItemsSource = GroupControl;

            if (configFile != null)
            {
                if (operationMode == LicenseTypes.SINGLE)
                {
                    this.cbSelectAfterStartMode.SelectedIndex = 0;
                    this.SetGUIToSingle();
                }
                else if (operationMode == LicenseTypes.MULTI)
                {
                    this.cbSelectAfterStartMode.SelectedIndex = 1;
                    this.SetGUIToMulti();
                }
                else if (operationMode == LicenseTypes.BOTH)
                {
                    this.cbSelectAfterStartMode.IsEnabled = true;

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
                }

                // Same order as in the other constructor: load the folder, then apply each saved
                // mode and connect flag by name.
                if (configFile.DefaultPath != string.Empty)
                {
                    this.tbDirectoryPath.Text = configFile.DefaultPath;

                    if (this.tbDirectoryPath.Text != string.Empty)
                    {
                        OpenPath(this.tbDirectoryPath.Text);
                    }

                    foreach (var groupSettings in configFile.Groups_Settings)
                    {
                        foreach (var masterLight in GroupControl)
                        {
                            if (groupSettings.Name == masterLight.Name)
                            {
                                if (groupSettings.Mode == LightMode.FullPower)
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
                                    break;
                                }
                                else
                                {
                                    masterLight.AutomaticConnect = false;
                                    break;
                                }
                            }
                        }
                    }

                    this.lvGroupSettingView.ItemsSource = GroupControl;
                    this.lvGroupSettingView.Items.Refresh();
                }
            }
            else
            {
                if (operationMode == LicenseTypes.SINGLE)
                {
                    this.cbSelectAfterStartMode.SelectedIndex = 0;
                    this.SetGUIToSingle();
                }
                else if (operationMode == LicenseTypes.MULTI)
                {
                    this.cbSelectAfterStartMode.SelectedIndex = 1;
                    this.SetGUIToMulti();
                }
                else if (operationMode == LicenseTypes.BOTH)
                {
                    // With no config and a BOTH licence, the XAML default index 0 (Single) stays
                    // selected, and the folder controls follow it.
                    this.cbSelectAfterStartMode.IsEnabled = true;
                    this.SetGUIToSingle();
                }
            }
        }

        /// <summary>
        /// Unknown language codes fall back to English; among merged dictionaries, the one added
        /// later wins for duplicate keys.
        /// </summary>
        public virtual void SetLanguageDictionary(string lang)
        {
            ResourceDictionary setLg = new ResourceDictionary();
            switch (lang)
            {
                case Enum_String_Languages.en_US:
                    setLg.Source = new Uri("Menu_Items/Group_Settings/Group_Settings_Panel/Group_Settings_Language_Resources/Group_Settings_Resource_dictionary_en-US.xaml", UriKind.Relative);
                    break;
                case Enum_String_Languages.cs_CZ:
                    setLg.Source = new Uri("Menu_Items/Group_Settings/Group_Settings_Panel/Group_Settings_Language_Resources/Group_Settings_Resource_dictionary_cs-CZ.xaml", UriKind.Relative);
                    break;
                default:
                    setLg.Source = new Uri("Menu_Items/Group_Settings/Group_Settings_Panel/Group_Settings_Language_Resources/Group_Settings_Resource_dictionary_en-US.xaml", UriKind.Relative);
                    break;
            }
            this.Resources.MergedDictionaries.Add(setLg);
        }

        /// <summary>
        /// Reloading clears the list only if the folder exists, so a missing folder leaves the
        /// current groups. An exception is reported, and the list shows what was loaded.
        /// </summary>
        private void OpenPath(string folderPath)
        {
            try
            {

                if (System.IO.Directory.Exists(folderPath))
                {
                    // Keeps the text box in step when the folder comes from the dialog.
                    tbDirectoryPath.Text = folderPath;
                    // Clearing first makes a reload replace the groups instead of appending to
                    // them.
                    GroupControl.Clear();

                    CheckGroupsAndAdd(Directory.GetFiles(folderPath));
                }

                // A plain List raises no change notifications, so the ListView has to be refreshed
                // by hand.
                this.lvGroupSettingView.Items.Refresh();
            }
            catch (Exception ex)
            {
                this.lvGroupSettingView.Items.Refresh();
                ReportBugControl.WriteBug(new Error() { Time = DateTime.Now, Ex = ex.ToString() });
            }
        }

        /// <summary>
        /// Single start mode greys out the folder box, the folder button and the group list; they
        /// keep their values, and the folder text is still saved.
        /// </summary>
        private void SetGUIToSingle()
        {
            this.tbDirectoryPath.IsEnabled = false;
            this.btnOpenDirectoryPath.IsEnabled = false;
            this.lvGroupSettingView.IsEnabled = false;
        }

        /// <summary>
        /// Multi start mode enables the folder box, the folder button and the group list again.
        /// </summary>
        private void SetGUIToMulti()
        {
            this.tbDirectoryPath.IsEnabled = true;
            this.btnOpenDirectoryPath.IsEnabled = true;
            this.lvGroupSettingView.IsEnabled = true;
        }

        /// <summary>
        /// Turns each file with the group suffix in a folder listing into a MasterLight in
        /// GroupControl, keeping only the lights that Group_Control_Setting.CheckGroup accepts. Any
        /// exception ends the scan silently, and groups added before it stay in the list.
        /// </summary>
        private void CheckGroupsAndAdd(string[] paths)
        {
            try
            {
                foreach (var item in paths)
                {
                    // The suffix runs from the last splitter to the end, splitter included; when
                    // the splitter is not found at or past Int_Numbers.Has_Suffix, the suffix
                    // keeps Strings.Init_Suffix.
                    string suff = Strings.Init_Suffix;

                    int index = item.LastIndexOf(Strings.Suffix_Spliter);
                    if (index >= Int_Numbers.Has_Suffix)
                    {
                        suff = item.Substring(index, item.Length - index);
                    }

                    if (suff == Enum_String_File_Suffix.Group_Suffix)
                    {
                        GroupConfig config = Group_Control_Setting.LoadGroups(new List<MasterLight>(), item);
                        if (config != null)
                        {
                            // The group name is the last backslash-separated part, cut at its
                            // first dot: C:\Groups\Room1.v2.x gives Room1.
                            string fileName = item.Split(new char[] { '\\' }).Last().Split(new char[] { '.' }).First();

                            GroupConfig checkedGroup = new GroupConfig();
                            // The group type is copied as it is; the lights are copied only when
                            // CheckGroup accepts them.
                            checkedGroup.GroupConfigType = config.GroupConfigType;

                            foreach (var light in config.GroupLights)
                            {
                                if (Group_Control_Setting.CheckGroup(light, new List<MasterLight>(), fileName, item))
                                {
                                    checkedGroup.GroupLights.Add(light);
                                }
                            }

                            if (checkedGroup != null)
                            {
                                // The position is the group's index in GroupControl when it is
                                // added, so the first group gets 0.
                                int pos = GroupControl.Count;
                                MasterLight group = new MasterLight(fileName, item, pos, checkedGroup.GroupLights, false, checkedGroup.GroupConfigType);

                                if (group != null)
                                {
                                    // The name goes through CheckGroupName against the groups
                                    // already loaded before the group is added.
                                    group.Name = Group_Control_Setting.CheckGroupName(GroupControl, group);
                                }

                                GroupControl.Add(group);
                            }
                        }
                    }

                    // Runs after each file and sets AutomaticMode for every group loaded so far
                    // from its Mode: 0 for FullPower, 1 otherwise. The saved config values applied
                    // later by the constructors override it.
                    foreach (var group in GroupControl)
                    {
                        if (group.Mode == LightMode.FullPower)
                        {
                            group.AutomaticMode = 0;
                        }
                        else
                        {
                            group.AutomaticMode = 1;
                        }
                    }
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// The dialog opens at Strings.PathToGroupFolder; cancelling leaves the current folder and
        /// groups as they are.
        /// </summary>
        private void btnOpenDirectoryPath_Click(object sender, RoutedEventArgs e)
        {
            FolderBrowserDialog folderShow = new FolderBrowserDialog();
            folderShow.ShowNewFolderButton = false;
            folderShow.SelectedPath = Strings.PathToGroupFolder;

            if (folderShow.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                OpenPath(folderShow.SelectedPath);
            }
        }

        private void cbSelectAfterStartMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Setting SelectedIndex in the constructors also raises this event; the IsLoaded check
            // skips those calls, since the constructors apply the mode themselves.
            if (this.IsLoaded)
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
        /// Closes without saving anything.
        /// </summary>
        private void btnCloseSetting_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Saves the start mode, the group folder and each group's mode and connect flag into the
        /// last-setting config, with the manual data and schedules of the main window's group of the same
        /// name and file, then closes the window.
        /// </summary>
        private void btnSaveSetting_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Index 0 means single start; any other index means multi.
                StartMode mode = this.cbSelectAfterStartMode.SelectedIndex == 0 ? StartMode.SINGLE : StartMode.MULTI;

                // The folder goes into the application settings before the config is built, so it
                // is kept even if building or writing the config fails.
                Properties.Settings.Default.Default_DirectoryPath = this.tbDirectoryPath.Text;
                Properties.Settings.Default.Save();

                GroupLastSetting_Config config = Group_FileControl.CreateModifyGroupControlConfigFile(mode, this.tbDirectoryPath.Text, GroupControl, _main.GroupControl, _configFile);
                // A null config writes nothing; in every case the window closes, and errors are
                // only logged.
                if (config != null)
                {
                    Group_FileControl.SafeGroupSettings(config);
                }
            }
            catch (Exception ex)
            {
                ReportBugControl.WriteBug(new Error() { Time = DateTime.Now, Ex = ex.ToString() });
            }
            this.Close();
        }

        /// <summary>
        /// Shows or hides row 1 of the Grid that directly contains the button; that Grid needs at
        /// least two row definitions.
        /// </summary>
        private void btnShowGroupDetail_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.Button _sender = sender as System.Windows.Controls.Button;
            if (_sender == null)
                return;

            Grid _grd = LogicalTreeHelper.GetParent(_sender) as Grid;
            if (_grd == null)
                return;

            RowDefinitionCollection rdefs = _grd.RowDefinitions;

            // A height of 0 means collapsed. The row expands to Auto only when the group has slave
            // lights, so an empty group stays collapsed; any other height collapses it.
            if (rdefs[1].Height == new GridLength(0))
            {
                MasterLight mDataCon = _sender.DataContext as MasterLight;
                if (mDataCon == null)
                    return;

                if (mDataCon.SlaveLights.Count != 0)
                {
                    rdefs[1].Height = GridLength.Auto;
                }        
            }
            else
            {
                rdefs[1].Height = new GridLength(0);
            }
        }

        /// <summary>
        /// Per-row mode combo: index 0 sets FullPower and any other index sets DimmMode, with
        /// AutomaticMode 0 or 1 to match. The MasterLight is changed in place, so saving picks up
        /// the change without a refresh.
        /// </summary>
        private void cbStartMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            System.Windows.Controls.ComboBox _sender = sender as System.Windows.Controls.ComboBox;
            if (_sender == null)
                return;

            MasterLight mDataCon = _sender.DataContext as MasterLight;
            if (mDataCon == null)
                return;

            if (_sender.SelectedIndex == 0)
            {
                mDataCon.Mode = LightMode.FullPower;
                mDataCon.AutomaticMode = 0;
            }
            else
            {
                mDataCon.Mode = LightMode.DimmMode;
                mDataCon.AutomaticMode = 1;
            }
        }
    }
}
