using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO.Ports;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using CommunicationLibrary.Communication.APIextensions.FSIO_Client.FSIOitems;
using CommunicationLibrary.Communication.Interface;
using CommunicationLibrary.Communication.MultiDeviceControl;
using CommunicationLibrary.Communication.PacketLayer.Commands.CommandSet.LightSource;
using GrowLight_SW_Multi.Constants_Data;
using GrowLight_SW_Multi.Groups.Config;
using GrowLight_SW_Multi.License.License_Utils;
using GrowLight_SW_Multi.Lights.Files.GL_SlaveMemoryConfig;
using GrowLight_SW_Multi.Lights.Files.GrowLightSet_File;
using GrowLight_SW_Multi.Lights.Light_Data;
using GrowLight_SW_Multi.Properties;
using GrowLight_SW_Multi.UserControls;
using GrowLight_SW_Multi.Utils.enums;
using GrowLight_SW_Multi.Utils.Report;

namespace GrowLight_SW_Multi
{
    /// <summary>
    /// Connecting to lights and the Manual tab.
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// The group and the light the Manual tab works on (trvFamilies); null when none is selected.
        /// </summary>
        private MasterLight selectedGroup = null;
        private SlaveLight selectedLight = null;
        /// <summary>
        /// True between Connect and Disconnect of btnConnect_Disconnect.
        /// </summary>
        private bool lightsConnected = false;
        /// <summary>
        /// The controls of channels 0..7 of the Manual tab and its three on/off toggles.
        /// </summary>
        private UserControl_LightControl_Slider[] pwmControls;
        private UserControl_LightControl_Slider[] dacControls;
        private Label[] channelNumbers;
        private Label[] channelNames;
        private Label[] channelPowers;
        private ToggleButton[] onOffToggles;

        /// <summary>
        /// Subscribes what ConnectNamedElements does not wire; called once by the constructor.
        /// </summary>
        private void Connect_Manual()
        {
            pwmControls = new[] { PWM_control_0, PWM_control_1, PWM_control_2, PWM_control_3,
                PWM_control_4, PWM_control_5, PWM_control_6, PWM_control_7 };
            dacControls = new[] { DAC_control_0, DAC_control_1, DAC_control_2, DAC_control_3,
                DAC_control_4, DAC_control_5, DAC_control_6, DAC_control_7 };
            channelNumbers = new[] { LightChannel_0_def, LightChannel_1_def, LightChannel_2_def, LightChannel_3_def,
                LightChannel_4_def, LightChannel_5_def, LightChannel_6_def, LightChannel_7_def };
            channelNames = new[] { LightChannel_0, LightChannel_1, LightChannel_2, LightChannel_3,
                LightChannel_4, LightChannel_5, LightChannel_6, LightChannel_7 };
            channelPowers = new[] { lbPowerChannel_0, lbPowerChannel_1, lbPowerChannel_2, lbPowerChannel_3,
                lbPowerChannel_4, lbPowerChannel_5, lbPowerChannel_6, lbPowerChannel_7 };
            onOffToggles = new[] { btnOnOff, btnOnOff_vizual, btnOnOff_spec };
            foreach (UserControl_LightControl_Slider slider in pwmControls.Concat(dacControls))
                slider.UserValueChanged += Manual_Slider_UserValueChanged;
            PWM_Offset.OnValueChanged += Manual_Offset_OnValueChanged;
            DAC_Offset.OnValueChanged += Manual_Offset_OnValueChanged;
            FillDeviceSelection();
        }

        /// <summary>
        /// The packet interface over the interfaces chosen for reaching the lights: the saved serial port
        /// of the USB dongle and the Ethernet adapters (by IPv4 address; one not present is skipped), in
        /// single mode the saved one (cbDeviceSelection saves a port or an adapter), in multi mode each
        /// one searched on.
        /// </summary>
        public UniversalAPIpacketInterface MakeNewApi()
        {
            List<ICommInterface> interfaces = new List<ICommInterface>();
            if (!string.IsNullOrEmpty(Settings.Default.Default_USB_device))
                interfaces.Add(new SerialPortInterface(Settings.Default.Default_USB_device));
            NetworkInterface[] adapters = NetworkInterface.GetAllNetworkInterfaces();
            IEnumerable<string> names = License_Control.OperationMode == StartMode.SINGLE
                ? new[] { Settings.Default.Default_EthernetAddress } : SearchedAdapters();
            foreach (string name in names)
            {
                IPAddress address = adapters.Where(adapter => adapter.Description == name)
                    .SelectMany(adapter => adapter.GetIPProperties().UnicastAddresses).Select(info => info.Address)
                    .FirstOrDefault(ip => ip.AddressFamily == AddressFamily.InterNetwork);
                if (address != null)
                    interfaces.Add(new EthernetInterface(address));
            }
            return new UniversalAPIpacketInterface(interfaces);
        }

        private void cbDeviceSelection_DropDownOpened(object sender, EventArgs e)
        {
            try
            {
                FillDeviceSelection();
            }
            catch (Exception ex)
            {
                ReportBugControl.WriteBug(new Error() { Time = DateTime.Now, Ex = ex.ToString() });
            }
        }

        /// <summary>
        /// Keeps the serial port chosen as the USB dongle and no adapter, or the Ethernet adapter chosen and
        /// no dongle (multi mode uses the adapters searched on anyway).
        /// </summary>
        private void cbDeviceSelection_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Refilling the list clears the selection first.
                if (!(cbDeviceSelection.SelectedItem is string device))
                    return;
                bool port = SerialPort.GetPortNames().Contains(device);
                Settings.Default.Default_USB_device = port ? device : string.Empty;
                Settings.Default.Default_EthernetAddress = port ? string.Empty : device;
                Settings.Default.Save();
            }
            catch (Exception ex)
            {
                ReportBugControl.WriteBug(new Error() { Time = DateTime.Now, Ex = ex.ToString() });
            }
        }

        /// <summary>
        /// Connect: in single mode one group of the lights answering on the chosen interfaces, in multi mode
        /// every group; a group whose light type the licence does not enable stays disconnected. Disconnect:
        /// every engine stops and the tab is cleared.
        /// </summary>
        private void btnConnect_Disconnect_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lightsConnected)
                {
                    foreach (MasterLight group in GroupControl)
                    {
                        group.StopEngine();
                        group.isConnected = false;
                    }
                    trvFamilies.ItemsSource = null;
                    selectedGroup = null;
                    selectedLight = null;
                    ShowSelectedLight();
                }
                else
                {
                    if (License_Control.OperationMode == StartMode.SINGLE)
                    {
                        UniversalAPIpacketInterface api = MakeNewApi();
                        List<MControlDeviceBase> lights = new MultiLightControlEngine.SimpleMultiLightControl(api,
                            new List<MControlDeviceBase>()).GetAllAvailableDeviceControlUnits();
                        if (lights.Count == 0)
                        {
                            ShowMessage("__Msg_Not_Connected");
                            return;
                        }
                        // The lights do not tell their type: the first type the licence enables is taken.
                        LightChannelTypes_t type = devices.Select(d => d.Type)
                            .DefaultIfEmpty(LightChannelTypes_t.G_DEFAULT).First();
                        GroupControl.Clear();
                        GroupControl.Add(new MasterLight(api.Name, string.Empty, 0, api, lights, type));
                    }
                    List<string> refused = new List<string>();
                    foreach (MasterLight group in GroupControl)
                    {
                        if (!ConnectGroup(group))
                            refused.Add(group.Name);
                    }
                    RefreshGroupViews();
                    if (refused.Count > 0)
                        ShowMessage("__Msg_Type_Not_Licensed", string.Join(", ", refused));
                }
                lightsConnected = !lightsConnected;
                btnConnect_Disconnect.SetResourceReference(ContentControl.ContentProperty,
                    lightsConnected ? "__Disconnect" : "__Connect");
            }
            catch (Exception ex)
            {
                ReportBugControl.WriteBug(new Error() { Time = DateTime.Now, Ex = ex.ToString() });
            }
        }

        /// <summary>
        /// The offset page shows the light's PWM, DAC and power per channel, the spectrum page the spectrums.
        /// </summary>
        private void tabLightControl_visual_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (e.OriginalSource != tabLightControl_visual)
                    return;
                // Page 1 is the offset chart.
                if (tabLightControl_visual.SelectedItem == tab_spectrum)
                    FillSpectrumChart(Chart_LightSetting_spec);
                else if (tabLightControl_visual.SelectedIndex == 1)
                    ShowOffsetChart();
            }
            catch (Exception ex)
            {
                ReportBugControl.WriteBug(new Error() { Time = DateTime.Now, Ex = ex.ToString() });
            }
        }

        /// <summary>
        /// The selected group goes to manual mode, or from manual to automatic mode.
        /// </summary>
        private void btnAutomaticManual_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (NoManualLightSelected())
                    return;
                SetMode(selectedGroup, selectedGroup.Mode == LightMode.Manual ? LightMode.Automatic : LightMode.Manual);
            }
            catch (Exception ex)
            {
                ReportBugControl.WriteBug(new Error() { Time = DateTime.Now, Ex = ex.ToString() });
            }
        }

        private void btnMasterManual_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                foreach (MasterLight group in GroupControl)
                    SetMode(group, LightMode.Manual);
            }
            catch (Exception ex)
            {
                ReportBugControl.WriteBug(new Error() { Time = DateTime.Now, Ex = ex.ToString() });
            }
        }

        /// <summary>
        /// Saves the light type and the channels of the selected light (PWM, DAC and LED name).
        /// </summary>
        private void btnSaveContent_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (NoManualLightSelected())
                    return;
                List<string> leds = ManualConfiguration.LED_Configuration;
                GrowLightSetFile_Channel file = new GrowLightSetFile_Channel()
                {
                    LightType = selectedLight.SlaveType,
                    LightOuputs = selectedLight.Control_Channels.Channel.Select(c => new LightChannelSettingsOutputT()
                    {
                        OutputIndex = c.ChannelIndex,
                        ValuePwm = c.PWM_UNumber,
                        ValueDac = c.DAC_UNumber,
                        Name = leds[c.ChannelIndex],
                    }).ToList(),
                };
                SaveXmlFile("__Filter_Content", Enum_String_File_Suffix.Item_Content_Suffix,
                    GrowLightSetFile_Channel.ToXml(file));
            }
            catch (Exception ex)
            {
                ReportBugControl.WriteBug(new Error() { Time = DateTime.Now, Ex = ex.ToString() });
            }
        }

        /// <summary>
        /// Sends the channels of a channel settings file of the light's type to the selected light, channel by
        /// channel, up to the first one the power budget refuses.
        /// </summary>
        private void btnLoadContent_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (NoManualLightSelected())
                    return;
                GrowLightSetFile_Channel file = OpenXmlFile("__Filter_Content",
                    Enum_String_File_Suffix.Item_Content_Suffix, GrowLightSetFile_Channel.FromXML);
                if (file == null)
                    return;
                if (file.LightType != selectedLight.SlaveType)
                {
                    ShowMessage("__Msg_Wrong_Light_Type");
                    return;
                }
                foreach (LightChannelSettingsOutputT output in file.LightOuputs)
                {
                    Channel_Data level = new Channel_Data()
                    {
                        PWM = output.ValuePwm.ToString(),
                        DAC = output.ValueDac.ToString(),
                    };
                    bool kept = SetLevel(output.OutputIndex, true, level.PWM_Percent_number);
                    // The budget check reads the sliders: the DAC is checked with the new PWM, as by hand.
                    ShowChannel(output.OutputIndex);
                    kept = kept && SetLevel(output.OutputIndex, false, level.DAC_Percent_number);
                    ShowChannel(output.OutputIndex);
                    if (!kept)
                        break;
                }
                ShowOffsets();
                ShowOffsetChart();
            }
            catch (Exception ex)
            {
                ReportBugControl.WriteBug(new Error() { Time = DateTime.Now, Ex = ex.ToString() });
            }
        }

        /// <summary>
        /// Off: the outputs are kept in OffData and zeros are sent. On: OffData is sent back.
        /// </summary>
        private void btnOnOff_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!NoManualLightSelected())
                {
                    if (selectedGroup.isOnMode)
                    {
                        selectedGroup.OffData = selectedGroup.GroupControl.LightOutputData_Manual;
                        selectedGroup.GroupControl.LightOutputData_Manual = selectedGroup.OffData
                            .Select(o => new LightOutputChannel() { OutputIndex = o.OutputIndex }).ToList();
                    }
                    else
                    {
                        selectedGroup.GroupControl.LightOutputData_Manual = selectedGroup.OffData;
                    }
                    selectedGroup.isOnMode = !selectedGroup.isOnMode;
                }
                ShowOnOff();
            }
            catch (Exception ex)
            {
                ReportBugControl.WriteBug(new Error() { Time = DateTime.Now, Ex = ex.ToString() });
            }
        }

        /// <summary>
        /// The group selected in trvFamilies (with its first light), or the light selected with its group,
        /// becomes the one the tab works on.
        /// </summary>
        private void EventLightGroupMemberItemSelected(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            try
            {
                selectedLight = e.NewValue as SlaveLight;
                selectedGroup = e.NewValue as MasterLight
                    ?? GroupControl.FirstOrDefault(g => g.SlaveLights.Contains(selectedLight));
                if (selectedGroup != null && !selectedGroup.isConnected)
                {
                    ShowMessage("__Msg_Not_Connected");
                    selectedGroup = null;
                }
                selectedLight = selectedGroup == null
                    ? null : selectedLight ?? selectedGroup.SlaveLights.FirstOrDefault();
                ShowSelectedLight();
            }
            catch (Exception ex)
            {
                ReportBugControl.WriteBug(new Error() { Time = DateTime.Now, Ex = ex.ToString() });
            }
        }

        /// <summary>
        /// A PWM / DAC slider of the tab: the level goes to the light within the power budget, else it is
        /// refused and the slider goes back.
        /// </summary>
        private void Manual_Slider_UserValueChanged(object sender, ValueChangedEventArgs e)
        {
            try
            {
                UserControl_LightControl_Slider slider = (UserControl_LightControl_Slider)sender;
                // A level shown from code comes back here unchanged.
                if (e.BusinessObject_value == slider.TextBoxData.Percent_Number)
                    return;
                bool pwm = pwmControls.Contains(slider);
                int index = Array.IndexOf(pwm ? pwmControls : dacControls, slider);
                // The slider stores the value only when write is set while it reports the change.
                slider.TextBoxData.write = !NoManualLightSelected() && SetLevel(index, pwm, e.BusinessObject_value);
                if (!slider.TextBoxData.write)
                    Dispatcher.BeginInvoke(new Action(() => ShowChannel(index)));
                else
                    ShowOffsets();
            }
            catch (Exception ex)
            {
                ReportBugControl.WriteBug(new Error() { Time = DateTime.Now, Ex = ex.ToString() });
            }
        }

        /// <summary>
        /// The offset shows the highest PWM (DAC) of the light's channels; moved, it scales every channel so
        /// the highest gets its value (from all zero, every channel gets it), up to the first channel the power
        /// budget refuses.
        /// </summary>
        private void Manual_Offset_OnValueChanged(object sender, double d_value, string s_value, ushort u_value)
        {
            try
            {
                UserControl_Offset_Slider offset = (UserControl_Offset_Slider)sender;
                if (d_value == offset.GetMaxValue_percent() || NoManualLightSelected())
                    return;
                bool pwm = offset == PWM_Offset;
                ScaleChannels(selectedLight.Control_Channels.Channel, pwm, offset.GetMaxValue_percent(), d_value,
                    (index, level) =>
                    {
                        bool kept = SetLevel(index, pwm, level);
                        ShowChannel(index);
                        return kept;
                    });
                ShowOffsets();
                ShowOffsetChart();
            }
            catch (Exception ex)
            {
                ReportBugControl.WriteBug(new Error() { Time = DateTime.Now, Ex = ex.ToString() });
            }
        }

        #region -Manual helpers
        /// <summary>
        /// Gives every light of the group its LED names and power per channel: from the light's slave
        /// configuration file when it has one, else a configuration of its type's channel count.
        /// </summary>
        private void FillLightConfiguration(SlaveLight light, MasterLight group)
        {
            GL_SlaveMemoryConfig_Data_v2 file = ReadLightConfiguration(group);
            int count = file == null ? GroupType.GetGroupValues(light.SlaveType) : file.ChannelData.Count;
            SlaveLight_File_Configuration config = new SlaveLight_File_Configuration(count);
            if (file != null)
            {
                config.Name_Configuration = file.Name;
                config.UsePowerControl = file.UsePowerControlFlag != 0;
                config.TotalPower = file.TotalMaxPower;
                config.LED_Configuration = file.ChannelData.Select(channel => channel.Name).ToList();
                config.Power = file.ChannelData.Select(channel => (double)channel.MaxChannelPower).ToList();
            }
            light.LightInfo.LightFileConfiguration = config;
            light.NumberOfChannels = count;
            light.Control_Channels = new SlaveLight_Channels(count);
        }

        /// <summary>
        /// The slave configuration among the files of the group's (first) light, or null.
        /// </summary>
        private static GL_SlaveMemoryConfig_Data_v2 ReadLightConfiguration(MasterLight group)
        {
            foreach (FSIOfileItem file in group.GroupControl.ReadFiles())
            {
                try
                {
                    return GL_SlaveMemoryConfig_Data_v2.FromBinary(file.Data);
                }
                catch (Exception)
                {
                    // Another file (a schedule): FromBinary checks the size, the CRC and the version.
                }
            }
            return null;
        }

        /// <summary>
        /// Starts the group's engine and reads its lights' configurations when the licence enables its
        /// light type; else the group stays stopped. True when connected.
        /// </summary>
        private bool ConnectGroup(MasterLight group)
        {
            group.isConnected = devices.Any(device => device.Type == group.MasterType);
            if (!group.isConnected)
            {
                group.StopEngine();
                return false;
            }
            group.StartEngine();
            foreach (SlaveLight light in group.SlaveLights)
                FillLightConfiguration(light, group);
            return true;
        }

        /// <summary>
        /// Lists the serial ports (the USB dongle) and the Ethernet adapters searched on; the saved port, or
        /// else the saved adapter, is selected.
        /// </summary>
        private void FillDeviceSelection()
        {
            cbDeviceSelection.ItemsSource = SerialPort.GetPortNames().Concat(SearchedAdapters()).ToList();
            cbDeviceSelection.SelectedItem = string.IsNullOrEmpty(Settings.Default.Default_USB_device)
                ? Settings.Default.Default_EthernetAddress : Settings.Default.Default_USB_device;
        }

        /// <summary>
        /// The Ethernet adapters (NetworkInterface descriptions) saved with searching on.
        /// </summary>
        private static IEnumerable<string> SearchedAdapters()
        {
            StringCollection names = Settings.Default.Ethernet_Address ?? new StringCollection();
            StringCollection find = Settings.Default.Ethernet_Address_Find ?? new StringCollection();
            return names.Cast<string>().Where((name, i) => i < find.Count && find[i] == Strings.Searching_On_Adress).ToList();
        }

        private static void SetMode(MasterLight group, LightMode mode)
        {
            group.Mode = mode;
            group.GroupControl.Lightmode = mode;
            foreach (SlaveLight light in group.SlaveLights)
                light.Mode = mode;
        }

        /// <summary>
        /// True, and told to the user, when the tab has no light to work on.
        /// </summary>
        private bool NoManualLightSelected()
        {
            if (selectedLight == null)
                ShowMessage("__Msg_No_Light_Selected");
            return selectedLight == null;
        }

        /// <summary>
        /// Checks a new PWM (or DAC) percent of one channel of the selected light against its power budget
        /// and, within it, sends it to the light. False, and told to the user, when it is over the budget.
        /// </summary>
        private bool SetLevel(int index, bool pwm, double percent)
        {
            if (!SetChannelLevel(selectedLight.Control_Channels.Channel, index, selectedLight.NumberOfChannels, pwm,
                percent, ManualConfiguration, true))
                return false;
            Channel_Data channel = selectedLight.Control_Channels.Channel[index];
            List<LightOutputChannel> outputs = ManualOutputs(selectedGroup);
            outputs.RemoveAll(output => output.OutputIndex == index);
            outputs.Add(new LightOutputChannel() { OutputIndex = channel.ChannelIndex, PWM = channel.PWM_UNumber,
                DAC = channel.DAC_UNumber });
            outputs = outputs.OrderBy(output => output.OutputIndex).ToList();
            // While switched off the levels are kept for switching on.
            if (selectedGroup.isOnMode)
                selectedGroup.GroupControl.LightOutputData_Manual = outputs;
            else
                selectedGroup.OffData = outputs;
            ShowPower();
            return true;
        }

        /// <summary>
        /// The group's manual outputs: what the light outputs, or while switched off what it will output.
        /// </summary>
        private static List<LightOutputChannel> ManualOutputs(MasterLight group)
        {
            return group.isOnMode ? group.GroupControl.LightOutputData_Manual : group.OffData;
        }

        /// <summary>
        /// Shows the selected light: its outputs, LED names and power in the channels it has (the others
        /// hidden), the offsets, the on/off toggles and the offset chart. Without a light all is cleared.
        /// </summary>
        private void ShowSelectedLight()
        {
            if (selectedLight != null)
            {
                if (selectedLight.LightInfo.LightFileConfiguration == null)
                    FillLightConfiguration(selectedLight, selectedGroup);
                foreach (LightOutputChannel output in ManualOutputs(selectedGroup)
                    .Where(o => o.OutputIndex < selectedLight.NumberOfChannels))
                {
                    selectedLight.Control_Channels.Channel[output.OutputIndex].PWM = output.PWM.ToString();
                    selectedLight.Control_Channels.Channel[output.OutputIndex].DAC = output.DAC.ToString();
                }
            }
            for (int i = 0; i < pwmControls.Length; i++)
            {
                bool used = ManualChannel(i) != null;
                Visibility shown = used || selectedLight == null ? Visibility.Visible : Visibility.Collapsed;
                foreach (UIElement element in new UIElement[] { channelNumbers[i], channelNames[i], pwmControls[i],
                    dacControls[i], channelPowers[i] })
                    element.Visibility = shown;
                channelNames[i].Content = used ? ManualConfiguration.LED_Configuration[i].Trim() : "-";
                ShowChannel(i);
            }
            ShowPower();
            ShowOffsets();
            ShowOnOff();
            ShowOffsetChart();
        }

        /// <summary>
        /// LED names and power per channel of the selected light.
        /// </summary>
        private SlaveLight_File_Configuration ManualConfiguration => selectedLight.LightInfo.LightFileConfiguration;

        /// <summary>
        /// The channel of the selected light, or null when there is no light or it has no such channel.
        /// </summary>
        private Channel_Data ManualChannel(int index)
        {
            return selectedLight != null && index < selectedLight.NumberOfChannels
                ? selectedLight.Control_Channels.Channel[index] : null;
        }

        /// <summary>
        /// Puts the channel's PWM and DAC on its sliders (0 without a light).
        /// </summary>
        private void ShowChannel(int index)
        {
            Channel_Data channel = ManualChannel(index) ?? new Channel_Data();
            ShowLevel(pwmControls[index], channel.PWM_UNumber);
            ShowLevel(dacControls[index], channel.DAC_UNumber);
        }

        /// <summary>
        /// Sets the slider's stored value from code (no budget check) and moves its thumb to it.
        /// </summary>
        private static void ShowLevel(UserControl_LightControl_Slider slider, ushort value)
        {
            slider.TextBoxData.Light_Slider_TextBox_Data = value.ToString();
            slider.Light_slider.GetBindingExpression(RangeBase.ValueProperty).UpdateTarget();
        }

        private void ShowPower()
        {
            if (selectedLight == null)
                ShowPower(channelPowers, lbTotalPower, null, null, 0);
            else
                ShowPower(channelPowers, lbTotalPower, selectedLight.Control_Channels.Channel, ManualConfiguration.Power,
                    selectedLight.NumberOfChannels);
        }

        /// <summary>
        /// The tab's offsets show the highest levels of the selected light's channels.
        /// </summary>
        private void ShowOffsets()
        {
            ShowOffsets(PWM_Offset, DAC_Offset, selectedLight == null
                ? new List<Channel_Data>() : selectedLight.Control_Channels.Channel);
        }

        /// <summary>
        /// The three on/off toggles are checked while the selected group is switched on.
        /// </summary>
        private void ShowOnOff()
        {
            foreach (ToggleButton toggle in onOffToggles)
                toggle.IsChecked = selectedGroup != null && selectedGroup.isOnMode;
        }

        private void ShowOffsetChart()
        {
            if (selectedLight == null)
                Chart_LightSetting_vis.Series.Clear();
            else
                FillOffsetChart(Chart_LightSetting_vis, selectedLight.Graphs.Offset_graph,
                    selectedLight.Control_Channels.Channel, ManualConfiguration.Power, selectedLight.NumberOfChannels);
        }
        #endregion
    }
}
