/*
 * Holds references to the main window's named controls, grouped by the tab they sit on, and
 * subscribes the window's event handlers to them. ConnectNamedElements is the only method here. It
 * points Main at the window itself, hooks the window's size, load and closing events, then
 * attaches handlers tab by tab. Every control it touches must already be assigned when it runs;
 * otherwise the first null one throws a NullReferenceException and no handler after it is
 * attached. Buttons that repeat the same action on several sub-views share one handler, so a
 * handler can serve several senders.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

using Syncfusion.UI.Xaml.Charts;
using GrowLight_SW_Multi.UserControls;



namespace GrowLight_SW_Multi
{
    /// <summary>
    /// Interakční logika pro MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Refers to the window itself once ConnectNamedElements has run and is null before that,
        /// so any code that reads Main must run after that call.
        /// </summary>
        internal MainWindow Main;

        // Menu and status bar
        internal Menu menu;
        internal MenuItem Menu_Interfaces;
        internal MenuItem Menu_Interfaces_Ethernet_Setting;
        internal MenuItem Menu_file;
        internal MenuItem Menu_English;
        internal MenuItem Menu_Czech;
        internal MenuItem Menu_GroupSettings;
        internal MenuItem Menu_setting;
        internal StatusBar STATUS;
        internal TextBlock StatusBar_Status;
        internal ComboBox cbDeviceSelection;
        internal Button btnConnect_Disconnect;
        internal TabControl tab;

        // Manual tab
        internal TabItem tab_Manual;
        internal Grid LightControl_Grip;
        internal ColumnDefinition gridMaster;
        internal TabControl tabLightControl_visual;
        internal Grid gMain;
        internal Button btnAutomaticManual;
        internal Button btnMasterManual;
        internal Button btnSaveContent;
        internal Button btnLoadContent;
        internal ToggleButton btnOnOff;
        internal Label Light_time;
        internal Label Light_Temperature;
        internal Label Light_name_def;
        /// <summary>
        /// Channels are indexed 0 to 7. Each index has a name label, a value label, a power label
        /// and a PWM and a DAC slider, and the shared suffix is what ties one channel's controls
        /// together across these groups.
        /// </summary>
        internal Label LightChannel_0_def;
        internal Label LightChannel_1_def;
        internal Label LightChannel_2_def;
        internal Label LightChannel_3_def;
        internal Label LightChannel_4_def;
        internal Label LightChannel_5_def;
        internal Label LightChannel_6_def;
        internal Label LightChannel_7_def;
        internal Border Powerdefinition;
        internal Label lbTotalPower;
        internal Label lbPowerChannel_0;
        internal Label lbPowerChannel_1;
        internal Label lbPowerChannel_2;
        internal Label lbPowerChannel_3;
        internal Label lbPowerChannel_4;
        internal Label lbPowerChannel_5;
        internal Label lbPowerChannel_6;
        internal Label lbPowerChannel_7;
        internal Label LightChannel_0;
        internal Label LightChannel_1;
        internal Label LightChannel_2;
        internal Label LightChannel_3;
        internal Label LightChannel_4;
        internal Label LightChannel_5;
        internal Label LightChannel_6;
        internal Label LightChannel_7;
        internal Label ControlDefinition_PWM;
        internal Label ControlDefinition_Current;
        internal UserControl_LightControl_Slider PWM_control_0;
        internal UserControl_LightControl_Slider PWM_control_1;
        internal UserControl_LightControl_Slider PWM_control_2;
        internal UserControl_LightControl_Slider PWM_control_3;
        internal UserControl_LightControl_Slider PWM_control_4;
        internal UserControl_LightControl_Slider PWM_control_5;
        internal UserControl_LightControl_Slider PWM_control_6;
        internal UserControl_LightControl_Slider PWM_control_7;
        internal UserControl_LightControl_Slider DAC_control_0;
        internal UserControl_LightControl_Slider DAC_control_1;
        internal UserControl_LightControl_Slider DAC_control_2;
        internal UserControl_LightControl_Slider DAC_control_3;
        internal UserControl_LightControl_Slider DAC_control_4;
        internal UserControl_LightControl_Slider DAC_control_5;
        internal UserControl_LightControl_Slider DAC_control_6;
        internal UserControl_LightControl_Slider DAC_control_7;
        /// <summary>
        /// The _vizual and _spec buttons repeat the Manual tab's main buttons on its other
        /// sub-tabs. ConnectNamedElements gives each trio a single handler, so all three copies act
        /// the same.
        /// </summary>
        internal Button btnAutomaticManual_vizual;
        internal Button btnMasterManual_vizual;
        internal Button btnSaveContent_vizual;
        internal Button btnLoadContent_vizual;
        internal ToggleButton btnOnOff_vizual;
        internal UserControl_Offset_Slider PWM_Offset;
        internal UserControl_Offset_Slider DAC_Offset;
        internal SfChart Chart_LightSetting_vis;
        internal TabItem tab_spectrum;
        internal Button btnAutomaticManual_spec;
        internal Button btnMasterManual_spec;
        internal Button btnSaveContent_spec;
        internal Button btnLoadContent_spec;
        internal ToggleButton btnOnOff_spec;
        internal SfChart Chart_LightSetting_spec;
        internal TreeView trvFamilies;

        // Automatic tab
        internal TabItem tab_Automatic;
        internal Grid tabitemLightsetting;
        internal ColumnDefinition tabItemGridColumn0;
        internal ListView lvGroupsFile;
        internal ListView fileTreeView;
        internal TabControl tabVisualization;
        internal Button btnAdd;
        internal Button btnRemove;
        internal Button btnSaveToMaster;
        internal Button btnLoadFromMaster;
        internal Button btnSaveToDisk;
        internal Button btnLoadFromDisk;
        internal Button btnSortList;
        internal ComboBox cbSettingMode;
        internal ComboBoxItem ManualMode;
        internal TextBlock ManualMode_text;
        internal ComboBoxItem AutomaticMode;
        internal TextBlock AutomaticMode_text;
        internal ComboBox cbLightsSelection;
        internal ListView Channels_List_View;
        internal ToggleButton btnAllChannel_PWM;
        internal ToggleButton btnAllChannel_DAC;
        internal SfChart Chart_LightSetting;
        internal ChartLegend SfChartLegend_off;

        // Group setting tab
        internal TabItem tabGroupSetting;
        internal Button btnFindNotConnectDevices;
        internal Button btnCreateGroup;
        internal Button btnRemoveGroup;
        internal Button btnSaveGroups;
        internal Button btnLoadGroup;
        internal ListView lvAllDevices;
        internal UserControl_GroupTree trvDevicesGroup;

        // Offline tab
        internal TabItem tab_Offline;
        /// <summary>
        /// The Offline tab copies the Manual and Automatic controls with an _off suffix. Its
        /// controls are wired to their own _off handlers and never to the online ones.
        /// </summary>
        internal ComboBox cbNumberOfChannels;
        internal TabControl tabSetting_Visualization_off;
        internal TabControl tabLightControl_visual_off;
        internal Grid Light_Control_Grip_new_off;
        internal Button btnSaveContent_off;
        internal Button btnLoadContent_off;
        internal Label Light_name_def_off;
        internal Label LightChannel_0_off;
        internal Label LightChannel_1_off;
        internal Label LightChannel_2_off;
        internal Label LightChannel_3_off;
        internal Label LightChannel_4_off;
        internal Label LightChannel_5_off;
        internal Label LightChannel_6_off;
        internal Label LightChannel_7_off;
        internal Label LightChannel_0_def_off;
        internal Label LightChannel_1_def_off;
        internal Label LightChannel_2_def_off;
        internal Label LightChannel_3_def_off;
        internal Label LightChannel_4_def_off;
        internal Label LightChannel_5_def_off;
        internal Label LightChannel_6_def_off;
        internal Label LightChannel_7_def_off;
        internal Label lbTotalPower_off;
        internal Label lbPowerChannel_0_off;
        internal Label lbPowerChannel_1_off;
        internal Label lbPowerChannel_2_off;
        internal Label lbPowerChannel_3_off;
        internal Label lbPowerChannel_4_off;
        internal Label lbPowerChannel_5_off;
        internal Label lbPowerChannel_6_off;
        internal Label lbPowerChannel_7_off;
        internal Label ControlDefinition_PWM_off;
        internal Label ControlDefinition_Current_off;
        /// <summary>
        /// The offline sliders follow the same 0 to 7 channel indexing as the online PWM and DAC
        /// sliders.
        /// </summary>
        internal UserControl_LightControl_Slider PWM_control_0_off;
        internal UserControl_LightControl_Slider PWM_control_1_off;
        internal UserControl_LightControl_Slider PWM_control_2_off;
        internal UserControl_LightControl_Slider PWM_control_3_off;
        internal UserControl_LightControl_Slider PWM_control_4_off;
        internal UserControl_LightControl_Slider PWM_control_5_off;
        internal UserControl_LightControl_Slider PWM_control_6_off;
        internal UserControl_LightControl_Slider PWM_control_7_off;
        internal UserControl_LightControl_Slider DAC_control_0_off;
        internal UserControl_LightControl_Slider DAC_control_1_off;
        internal UserControl_LightControl_Slider DAC_control_2_off;
        internal UserControl_LightControl_Slider DAC_control_3_off;
        internal UserControl_LightControl_Slider DAC_control_4_off;
        internal UserControl_LightControl_Slider DAC_control_5_off;
        internal UserControl_LightControl_Slider DAC_control_6_off;
        internal UserControl_LightControl_Slider DAC_control_7_off;
        internal Button btnSaveContent_vis_off;
        internal Button btnLoadContent_vis_off;
        internal UserControl_Offset_Slider PWM_Offset_off;
        internal UserControl_Offset_Slider DAC_Offset_off;
        internal SfChart Chart_LightSetting_vis_off;
        internal TabItem tab_spectrum_off;
        internal Button btnSaveContent_spec_off;
        internal Button btnLoadContent_spec_off;
        internal SfChart Chart_LightSetting_spec_off;
        internal ListView lvGraphProcess;
        internal TabControl tabVisualization_off;
        internal Grid tabitemLightsetting_off;
        internal Button btnAdd_off;
        internal Button btnRemove_off;
        internal Button btnSaveToDisk_off;
        internal Button btnLoadFromDisk_off;
        internal Button btnSortList_off;
        internal ComboBox cbSettingMode_off;
        internal ComboBoxItem ManualMode_off;
        internal TextBlock ManualMode_text_off;
        internal ComboBoxItem AutomaticMode_off;
        internal TextBlock AutomaticMode_text_off;
        internal ListView Channels_List_View_off;
        internal ToggleButton btnAllChannel_PWM_off;
        internal ToggleButton btnAllChannel_DAC_off;
        internal SfChart Chart_LightSetting_off;

        // Software update tab
        internal TabItem tab_web;
        internal ProgressBar pbUpdater;
        internal TextBlock tbStatus;
        /// <summary>
        /// The update log list is wired to the same KeyDown handler as the offline channel list, as
        /// the last subscription in ConnectNamedElements shows.
        /// </summary>
        internal ListView lvUpdateLog;

        /// <summary>
        /// Call this once, after every field above is assigned and before the user can interact
        /// with the window. A second call would add every handler again, because += does not check
        /// for duplicates, and each event would then run its handler twice.
        /// </summary>
        private void ConnectNamedElements()
        {
            // Main aliases this, so the next three subscriptions attach to the window's own
            // events.
            Main = this;
            Main.SizeChanged += Main_SizeChanged;
            Main.Loaded += Main_Loaded;
            // Closing is raised before the window closes and carries a CancelEventArgs, so its
            // handler can still stop the close, which the later Closed event cannot.
            Main.Closing += Main_Closing;

            // Menu and status bar
            Menu_Interfaces_Ethernet_Setting.Click += Menu_Interfaces_Ethernet_Setting_Click;
            // Both language items feed one handler, which therefore has to inspect the sender to
            // tell which language was chosen.
            Menu_English.Click += Menu_Language_Click;
            Menu_Czech.Click += Menu_Language_Click;
            Menu_setting.Click += Menu_setting_Click;
            // DropDownOpened fires each time the list opens, before the user picks an entry.
            // SelectionChanged fires afterwards, and also when the selection is changed from code.
            cbDeviceSelection.DropDownOpened += cbDeviceSelection_DropDownOpened;
            cbDeviceSelection.SelectionChanged += cbDeviceSelection_SelectionChanged;
            btnConnect_Disconnect.Click += btnConnect_Disconnect_Click;
            // Selector.SelectionChanged is a bubbling routed event. A ComboBox, ListView or nested
            // TabControl inside this TabControl's pages that changes its selection also reaches
            // this handler unless the event was marked handled first.
            tab.SelectionChanged += tab_SelectionChanged;

            // Manual tab
            tabLightControl_visual.SelectionChanged += tabLightControl_visual_SelectionChanged;
            // new[] infers Button[] from the three elements, so each trio is a throwaway array
            // used only to attach one handler to all three. A null entry stops the loop with a
            // NullReferenceException.
            foreach (Button button in new[] { btnAutomaticManual, btnAutomaticManual_vizual, btnAutomaticManual_spec })
                button.Click += btnAutomaticManual_Click;
            foreach (Button button in new[] { btnMasterManual, btnMasterManual_vizual, btnMasterManual_spec })
                button.Click += btnMasterManual_Click;
            foreach (Button button in new[] { btnSaveContent, btnSaveContent_vizual, btnSaveContent_spec })
                button.Click += btnSaveContent_Click;
            foreach (Button button in new[] { btnLoadContent, btnLoadContent_vizual, btnLoadContent_spec })
                button.Click += btnLoadContent_Click;
            // ToggleButton gets Click from ButtonBase and flips IsChecked before raising Click, so
            // btnOnOff_Click already sees the new checked state.
            foreach (ToggleButton button in new[] { btnOnOff, btnOnOff_vizual, btnOnOff_spec })
                button.Click += btnOnOff_Click;
            // TreeView raises SelectedItemChanged rather than SelectionChanged. Its handler
            // receives RoutedPropertyChangedEventArgs<object> with the old and new selected items.
            trvFamilies.SelectedItemChanged += EventLightGroupMemberItemSelected;

            // Automatic tab
            lvGroupsFile.SelectionChanged += lvGroupsFile_SelectionChanged;
            // Both lists here are Selectors, so their SelectionChanged also bubbles up to the
            // outer tab control's handler, besides calling the handlers subscribed on this and the
            // previous line.
            fileTreeView.SelectionChanged += fileTreeView_SelectionChanged;
            tabVisualization.SelectionChanged += tabVisualization_SelectionChanged;
            btnAdd.Click += btnAdd_Click;
            btnRemove.Click += btnRemove_Click;
            btnSaveToMaster.Click += btnSaveToMaster_Click;
            btnLoadFromMaster.Click += btnLoadFromMaster_Click;
            btnSaveToDisk.Click += btnSaveToDisk_Click;
            btnLoadFromDisk.Click += btnLoadFromDisk_Click;
            btnSortList.Click += btnSortList_Click;
            cbLightsSelection.SelectionChanged += cbLightsSelection_SelectionChanged;
            // KeyDown bubbles, so keys the ListView consumes itself for navigation, such as the
            // arrow keys, can be marked handled and never reach this handler.
            Channels_List_View.KeyDown += Channels_List_View_KeyDown;
            // btnAllChannel_PWM and btnAllChannel_DAC are ToggleButtons, so each click flips their
            // checked state before the handler runs.
            btnAllChannel_PWM.Click += btnAllChannel_PWM_Click;
            btnAllChannel_DAC.Click += btnAllChannel_DAC_Click;

            // Group setting tab
            btnFindNotConnectDevices.Click += btnFindNotConnectDevices_Click;
            btnCreateGroup.Click += btnCreateGroup_Click;
            btnRemoveGroup.Click += btnRemoveGroup_Click;
            btnSaveGroups.Click += btnSaveGroups_Click;
            btnLoadGroup.Click += btnLoadGroup_Click;
            // WPF raises Drop on the list only when its AllowDrop is true. Without that, this
            // subscription is never called.
            lvAllDevices.Drop += lvAllDevices_Drop;
            lvAllDevices.MouseMove += lvAllDevices_MouseMove;
            // PreviewMouseLeftButtonDown tunnels down from the window before the bubbling
            // MouseLeftButtonDown. Its handler sees the press even when a list item later marks
            // the bubbling event handled.
            lvAllDevices.PreviewMouseLeftButtonDown += lvAllDevices_PreviewMouseLeftButtonDown;
            // MouseRightButtonUp bubbles from the item under the pointer, so the handler receives
            // releases over any part of the list.
            lvAllDevices.MouseRightButtonUp += lvAllDevices_MouseRightButtonUp;

            // Offline tab
            cbNumberOfChannels.SelectionChanged += CbNumberOfChannels_SelectionChanged;
            tabLightControl_visual_off.SelectionChanged += tabLightControl_visual_off_SelectionChanged;
            // The same one-handler-per-trio pattern as on the Manual tab, but bound to the offline
            // save and load handlers.
            foreach (Button button in new[] { btnSaveContent_off, btnSaveContent_vis_off, btnSaveContent_spec_off })
                button.Click += btnSaveContent_off_Click;
            foreach (Button button in new[] { btnLoadContent_off, btnLoadContent_vis_off, btnLoadContent_spec_off })
                button.Click += btnLoadContent_off_Click;
            // This nested TabControl's SelectionChanged bubbles like the others, so the outer tab
            // handler can also be reached from here.
            tabVisualization_off.SelectionChanged += tabVisualization_off_SelectionChanged;
            btnAdd_off.Click += btnAdd_off_Click;
            btnRemove_off.Click += btnRemove_off_Click;
            btnSaveToDisk_off.Click += btnSaveToDisk_off_Click;
            btnLoadFromDisk_off.Click += btnLoadFromDisk_off_Click;
            btnSortList_off.Click += btnSortList_off_Click;
            // This offline list's key handler is also the one attached to the update log list
            // below.
            Channels_List_View_off.KeyDown += Channels_List_View_off_KeyDown;
            btnAllChannel_PWM_off.Click += btnAllChannel_PWM_off_Click;
            btnAllChannel_DAC_off.Click += btnAllChannel_DAC_off_Click;

            // Software update tab
            lvUpdateLog.KeyDown += Channels_List_View_off_KeyDown;
        }
    }
}
