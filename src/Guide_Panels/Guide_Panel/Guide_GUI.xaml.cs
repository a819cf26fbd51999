/*
 * A setup wizard window that shows one step at a time in the ccSwitcher host. The steps are
 * start-up mode, then interfaces, then groups, and the group step is reached only when single mode
 * is not chosen. The constructor makes sure the two address collections in user settings exist and
 * builds the three step controls from them and from the loaded group config. The Next and Back
 * handlers find the current step by the runtime type of the host's content, switch the content,
 * and swap Next and Ok so that Ok appears on the last step. Ok writes the interface list to user
 * settings, writes the group config, and closes the window.
 */
using GrowLight_SW_Multi.Guide_Panels.Guide_Group;
using GrowLight_SW_Multi.Guide_Panels.Guide_Interfaces;
using GrowLight_SW_Multi.Guide_Panels.Guide_Mode;
using GrowLight_SW_Multi.Groups.File_Control;
using GrowLight_SW_Multi.Lights.Files.GroupLastSetting_File;
using GrowLight_SW_Multi.Lights.Light_Data;
using GrowLight_SW_Multi.Menu_Items.Ethernet_Settings;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using GrowLight_SW_Multi.Guide_Panels.Guide_Panel.Guide_Data;
using System.Collections.Specialized;
using GrowLight_SW_Multi.Utils.enums;

namespace GrowLight_SW_Multi.Guide_Panels.Guide_Panel
{
    /// <summary>
    /// Interaction logic for Guide_GUI.xaml
    /// </summary>
    public partial class Guide_GUI : Window
    {
        UserControl_Guide_Interfaces guide_Interfaces;
        Guide_Group.UserControl_Guide_Group guide_Group;
        UserControl_Guide_StartUpMode guide_StartUpMode;
        Guide_Data_Setting settingData;
        public Guide_GUI(string basicLang, MainWindow main)
        {
            InitializeComponent();
            settingData = new Guide_Data_Setting();
            #region initSetting

            // Check Option
            if (Properties.Settings.Default.Ethernet_Address == null)
            {
                // Creates empty collections here because both are passed to the interfaces control
                // a few lines below, so the control is never given null for these settings.
                Properties.Settings.Default.Ethernet_Address = new System.Collections.Specialized.StringCollection();
            }

            if (Properties.Settings.Default.Ethernet_Address_Find == null)
            {
                Properties.Settings.Default.Ethernet_Address_Find = new System.Collections.Specialized.StringCollection();
            }
            #endregion

            #region startView

            this.guide_Interfaces = new UserControl_Guide_Interfaces(basicLang, Properties.Settings.Default.Ethernet_Address, Properties.Settings.Default.Ethernet_Address_Find);

            // One config object is loaded and shared by the start-up mode control and the group
            // control.
            GroupLastSetting_Config config = Groups.File_Control.Group_FileControl.LoadGroupSettings();

            this.guide_StartUpMode = new UserControl_Guide_StartUpMode(basicLang, config);
            this.guide_Group = new UserControl_Guide_Group(basicLang, config, main);

            // The wizard opens on the start-up mode step, and Back is disabled because no step
            // comes before it.
            this.ccSwitcher.Content = this.guide_StartUpMode;
            this.btnBack.IsEnabled = false;

            #endregion
        }

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            // Steps are told apart only by the content's runtime type, so each step has to be its
            // own control type.
            if (this.ccSwitcher.Content.GetType() == typeof(UserControl_Guide_StartUpMode))
            {
                this.ccSwitcher.Content = this.guide_Interfaces;
                // In single mode the interfaces step is the last one, so Next is disabled and Ok
                // is shown in its place.
                if (this.guide_StartUpMode.rbtnSingleMode.IsChecked == true)
                {
                    this.btnNext.IsEnabled = false;
                    if (btnOk.Visibility == Visibility.Collapsed)
                    {
                        this.btnNext.Visibility = Visibility.Collapsed;
                        this.btnOk.Visibility = Visibility.Visible;
                    }
                }
                else
                {
                    // In multi mode the group step still follows, so Next stays enabled and
                    // visible.
                    this.btnNext.IsEnabled = true;
                    if (btnOk.Visibility == Visibility.Visible)
                    {
                        this.btnNext.Visibility = Visibility.Visible;
                        this.btnOk.Visibility = Visibility.Collapsed;
                    }
                }
                this.btnBack.IsEnabled = true;
            }
            else if (this.ccSwitcher.Content.GetType() == typeof(UserControl_Guide_Interfaces))
            {
                // In single mode the content stays on the interfaces step, and only the Ok/Next
                // swap is reversed if Ok is showing.
                if (this.guide_StartUpMode.rbtnSingleMode.IsChecked == true)
                {
                    if (btnOk.Visibility == Visibility.Visible)
                    {
                        this.btnNext.Visibility = Visibility.Visible;
                        this.btnOk.Visibility = Visibility.Collapsed;
                    }
                }
                else
                {
                    // Multi mode moves on to the group step, which is the last one, so Ok replaces
                    // Next.
                    this.ccSwitcher.Content = this.guide_Group;
                    this.btnBack.IsEnabled = true;
                    if (btnOk.Visibility == Visibility.Collapsed)
                    {
                        this.btnNext.Visibility = Visibility.Collapsed;
                        this.btnOk.Visibility = Visibility.Visible;
                    }
                }
            }
        }

        private void btnBack_Click(object sender, RoutedEventArgs e)
        {
            // Going back to the first step re-enables Next, because single mode may have disabled
            // it on the interfaces step.
            if (this.ccSwitcher.Content.GetType() == typeof(UserControl_Guide_Interfaces))
            {
                this.ccSwitcher.Content = this.guide_StartUpMode;
                this.btnBack.IsEnabled = false;
                this.btnNext.IsEnabled = true;
                if (btnOk.Visibility == Visibility.Visible)
                {
                    this.btnNext.Visibility = Visibility.Visible;
                    this.btnOk.Visibility = Visibility.Collapsed;
                }
            }
            else if (this.ccSwitcher.Content.GetType() == typeof(UserControl_Guide_Group))
            {
                // Back stays enabled here because the start-up mode step still comes before the
                // interfaces step.
                this.ccSwitcher.Content = this.guide_Interfaces;
                this.btnBack.IsEnabled = true;

                if (btnOk.Visibility == Visibility.Visible)
                {
                    this.btnNext.Visibility = Visibility.Visible;
                    this.btnOk.Visibility = Visibility.Collapsed;
                }
            }
        }
        /// <summary>
        /// save default interfaces
        /// </summary>
        public void SaveInterfaces()
        {
            // Every exception in this block is caught and ignored, so btnOk_Click still goes on to
            // SaveConfigFile and Close.
            try
            {
                Ethernet_Setting_Data settingItems = new Ethernet_Setting_Data();
                // OfType keeps only Ethernet_Setting_Item_Info entries from the list view and
                // skips items of any other type.
                settingItems.Setting_Info = this.guide_Interfaces.lvFindEthernetAddress.Items.OfType<Ethernet_Setting_Item_Info>().ToList();

                if (settingItems.Setting_Info == null)
                    return;

                List<Ethernet_Setting_Item_Info> tempAdresses = settingItems.Setting_Info;
                if (Properties.Settings.Default.Ethernet_Address == null)
                {
                    Properties.Settings.Default.Ethernet_Address = new StringCollection();
                }
                else
                {
                    // Both collections are cleared and then refilled in the same loop, so entry i
                    // of Ethernet_Address always pairs with entry i of Ethernet_Address_Find.
                    Properties.Settings.Default.Ethernet_Address.Clear();
                }

                if (Properties.Settings.Default.Ethernet_Address_Find == null)
                {
                    Properties.Settings.Default.Ethernet_Address_Find = new StringCollection();
                }
                else
                {
                    Properties.Settings.Default.Ethernet_Address_Find.Clear();
                }

                if (tempAdresses != null)
                {
                    for (int index = 0; index < tempAdresses.Count; index++)
                    {
                        Ethernet_Setting_Item_Info tempAddress = tempAdresses[index];
                        if (tempAddress != null)
                        {
                            Properties.Settings.Default.Ethernet_Address.Add(tempAddress.Name);
                            // Find is stored as its string form, because the setting is a string
                            // collection.
                            Properties.Settings.Default.Ethernet_Address_Find.Add(tempAddress.Find.ToString());
                        }
                    }

                    // Nothing is persisted until the whole list has been copied into both
                    // collections.
                    Properties.Settings.Default.Save();
                }
            }
            catch { }
        }
        /// <summary>
        /// save group settings
        /// </summary>
        public void SaveConfigFile()
        {
            try
            {
                // The method returns without writing anything when the group control has no config
                // file.
                if (this.guide_Group._configFile == null)
                    return;

                // Cast throws if any list item is not a MasterLight, and the catch below then
                // stops the save.
                List<MasterLight> allGroups = this.guide_Group.lvGroupSettingView.Items.Cast<MasterLight>().ToList();
                StartMode mode = StartMode.SINGLE;
                // Mode comes from the start-up radio button: checked means SINGLE, and anything
                // else, including an unset state, means MULTI.
                if (this.guide_StartUpMode.rbtnSingleMode.IsChecked == true)
                    mode = StartMode.SINGLE;
                else
                    mode = StartMode.MULTI;

                GroupLastSetting_Config config = null;

                if (allGroups == null)
                    allGroups = new List<MasterLight>();

                if (allGroups != null)
                {
                    // The config is built from the mode, the directory text and every group in the
                    // list, and it is saved only when creation returns a config.
                    config = Group_FileControl.CreateConfigFile(mode, this.guide_Group.tbDirectoryPath.Text, allGroups);
                    if (config != null)
                        Group_FileControl.SafeGroupSettings(config);
                }
            }
            catch { }
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            // Both branches do the same thing in the same order: interfaces first, then the group
            // config, then close.
            if (this.guide_StartUpMode.rbtnSingleMode.IsChecked == true)
            {
                SaveInterfaces();
                SaveConfigFile();
                this.Close();
            }
            else
            {
                SaveInterfaces();
                SaveConfigFile();
                this.Close();
            }
        }
    }
}
