/*
 * Defines the in-memory model for a light group and its member lights, and binds that group to a
 * `SimpleMultiLightControl` engine that drives the devices. Each `MasterLight` constructor builds
 * the engine from a communication interface and a list of device templates, creates one
 * `SlaveLight` per template, and starts the engine. Each `SlaveLight` carries its own identity
 * (`SlaveLight_Info`), UI/state flags (`SlaveLight_Modifications`), per-channel output values
 * (`SlaveLight_Channels` of `Channel_Data`), graphs and a day schedule, sized from a channel
 * count. `Channel_Data` keeps each output as a 0–100 percentage and as a raw 16-bit number,
 * converting between them whenever either string form is set. Several classes raise
 * `PropertyChanged` so bindings refresh on name, mode and selection changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GrowLight_SW_Multi.Groups.Config;
using GrowLight_SW_Multi.Lights.File_Data.TreeView_Data;
using GrowLight_SW_Multi.Lights.Graph_Data;
using GrowLight_SW_Multi.Lights.ListAutomation_Data;
using CommunicationLibrary.Communication.MultiDeviceControl;
using CommunicationLibrary.Communication.Interface;
using CommunicationLibrary.Communication.PacketLayer.Commands.CommandSet.LightSource;
using CommunicationLibrary.Communication.General.Devices;

namespace GrowLight_SW_Multi.Lights.Light_Data
{
    /// <summary>
    /// A group of lights driven together through `GroupControl`; inherits mode, file path, group
    /// number and change notification from `MasterLight_Multi`.
    /// </summary>
    public class MasterLight : MasterLight_Multi, ICloneable
    {
        private string _Name = "";
        /// <summary>
        /// Setting the name raises `PropertyChanged("Name")` through the base class, so bound views
        /// update.
        /// </summary>
        public string Name { get => _Name;
            set
            {
                _Name = value;
                OnPropertyChanged("Name");
            }
        }
        /// <summary>
        /// One entry per device template passed to a constructor, in template order; the
        /// parameterless constructor leaves it empty.
        /// </summary>
        public List<SlaveLight> SlaveLights { get; set; }
        /// <summary>
        /// Every parameterized constructor sets this to the same value as `Name`.
        /// </summary>
        public string BackUpName { get; set; } = "";
        public bool AutomaticAllMode = false;
        public FileTree_Data Files { get; set; } = new FileTree_Data();
        /// <summary>
        /// Set only by constructors that receive a communication interface and do not take a start
        /// flag; otherwise it stays null.
        /// </summary>
        public ICommInterface CommInterface = null;
        public List<MControlDeviceBase> devicesTemplate = null;
        private LightChannelTypes_t _MasterType;
        /// <summary>
        /// A plain stored value with no change notification; assigned by the constructors that take
        /// a `LightChannelTypes_t`.
        /// </summary>
        public LightChannelTypes_t MasterType
        {
            get
            {
                return _MasterType;
            }
            set
            {
                _MasterType = value;
            }
        }
        //GroupData for group devices from MultiBurn
        public MasterLight(string name, string path, int groupIndex, ICommInterface commInterface, List<MControlDeviceBase> DevicesTemplate)
        {
            // The engine is built first because `Mode` is copied from it on the next line, and the
            // slaves below copy `Mode` in turn.
            GroupControl = new MultiLightControlEngine.SimpleMultiLightControl(commInterface, DevicesTemplate);
            // `Mode` is read once here; the slaves get this value, not a live link to the engine.
            Mode = GroupControl.Lightmode;
            CommInterface = commInterface;
            SlaveLights = new List<SlaveLight>();
            foreach (var item in DevicesTemplate)
            {
                // Only this constructor and the typed variant below fill `LightInfo` with the
                // template's name and identificator; the other constructors leave each slave with
                // an empty `SlaveLight_Info`.
                SlaveLights.Add(new SlaveLight() { Name = item.Name, Identificator = item.Identificator, treeViewIndex = groupIndex,Mode = Mode, LightInfo = new SlaveLight_Info() { LightName = item.Name, LightsGUIDMy = item.Identificator } }) ;
            }
            Name = name;
            BackUpName = name;
            FilePath = path;
            GroupNumber = groupIndex;
            devicesTemplate = DevicesTemplate;
            isGroup = true;
            // The engine is started only after names, paths and slaves are set, and the group is
            // then marked connected.
            GroupControl.StartControlEngine();
            isConnected = true;
        }
        //GroupData for group devices from MultiBurn
        public MasterLight(string name, string path, int groupIndex, ICommInterface commInterface, List<MControlDeviceBase> DevicesTemplate, List<LightOutputChannel> data)
        {
            // Same sequence as the constructor above, except that the slaves keep a default
            // `LightInfo` and manual output data is handed to the engine before it starts.
            GroupControl = new MultiLightControlEngine.SimpleMultiLightControl(commInterface, DevicesTemplate);
            Mode = GroupControl.Lightmode;
            CommInterface = commInterface;
            SlaveLights = new List<SlaveLight>();
            foreach (var item in DevicesTemplate)
            {
                SlaveLights.Add(new SlaveLight() { Name = item.Name, Identificator = item.Identificator, treeViewIndex = groupIndex,Mode = Mode });
            }
            Name = name;
            BackUpName = name;
            FilePath = path;
            GroupNumber = groupIndex;
            devicesTemplate = DevicesTemplate;
            isGroup = true;
            // Must come before `StartControlEngine` so the engine starts from this manual channel
            // data.
            GroupControl.LightOutputData_Manual = data;
            GroupControl.StartControlEngine();
            isConnected =true;
        }
        //Like it for calibration
        public MasterLight(string name, string path, int groupIndex, List<MControlDeviceBase> DevicesTemplate, bool start)
        {
            // No interface is supplied here, so the engine is given a
            // `UniversalAPIpacketInterface` over an empty interface list; `CommInterface` stays
            // null.
            GroupControl = new MultiLightControlEngine.SimpleMultiLightControl(new UniversalAPIpacketInterface(new List<ICommInterface>()), DevicesTemplate);
            Mode = GroupControl.Lightmode;
            SlaveLights = new List<SlaveLight>();
            foreach (var item in DevicesTemplate)
            {
                SlaveLights.Add(new SlaveLight() { Name = item.Name, Identificator = item.Identificator, treeViewIndex = groupIndex, Mode = Mode });
            }
            Name = name;
            BackUpName = name;
            FilePath = path;
            GroupNumber = groupIndex;
            devicesTemplate = DevicesTemplate;
            isGroup = true;
            // The engine is started in both branches; `start` only decides whether the group is
            // recorded as connected.
            if (start)
            {
                GroupControl.StartControlEngine();
                isConnected = true;
            }
            else
            {
                GroupControl.StartControlEngine();
                isConnected = false;
            }
        }
        //Like it for calibration
        public MasterLight(string name, string path, int groupIndex, ICommInterface commInterface, List<MControlDeviceBase> DevicesTemplate, bool start)
        {
            // Uses the given interface for the engine but does not store it in `CommInterface`; as
            // above, `start` only controls `isConnected`.
            GroupControl = new MultiLightControlEngine.SimpleMultiLightControl(commInterface, DevicesTemplate);
            Mode = GroupControl.Lightmode;
            SlaveLights = new List<SlaveLight>();
            foreach (var item in DevicesTemplate)
            {
                SlaveLights.Add(new SlaveLight() { Name = item.Name, Identificator = item.Identificator, treeViewIndex = groupIndex, Mode = Mode });
            }
            Name = name;
            BackUpName = name;
            FilePath = path;
            GroupNumber = groupIndex;
            devicesTemplate = DevicesTemplate;
            isGroup = true;
            if (start)
            {
                GroupControl.StartControlEngine();
                isConnected = true;
            }
            else
            {
                GroupControl.StartControlEngine();
                isConnected = false;
            }
        }
        //Like now
        public MasterLight(string name, string path, int groupIndex, ICommInterface commInterface, List<MControlDeviceBase> DevicesTemplate, LightChannelTypes_t type)
        {
            GroupControl = new MultiLightControlEngine.SimpleMultiLightControl(commInterface, DevicesTemplate);
            Mode = GroupControl.Lightmode;
            CommInterface = commInterface;
            // The type is kept on the master and copied to every slave below.
            MasterType = type;
            SlaveLights = new List<SlaveLight>();
            foreach (var item in DevicesTemplate)
            {
                // Slaves come from the parameterless constructor with `SlaveType` set afterwards,
                // so their channels, graphs and day settings keep the default sizes rather than
                // the count for `type`.
                SlaveLights.Add(new SlaveLight() { Name = item.Name, Identificator = item.Identificator, treeViewIndex = groupIndex,Mode = Mode, LightInfo = new SlaveLight_Info() { LightName = item.Name, LightsGUIDMy = item.Identificator }, SlaveType = type });
            }
            Name = name;
            BackUpName = name;
            FilePath = path;
            GroupNumber = groupIndex;
            devicesTemplate = DevicesTemplate;
            isGroup = true; 
            GroupControl.StartControlEngine();
            isConnected =true;
        }
        //Like now
        public MasterLight(string name, string path, int groupIndex, ICommInterface commInterface, List<MControlDeviceBase> DevicesTemplate, List<LightOutputChannel> data, LightChannelTypes_t type)
        {
            GroupControl = new MultiLightControlEngine.SimpleMultiLightControl(commInterface, DevicesTemplate);
            Mode = GroupControl.Lightmode;
            CommInterface = commInterface;
            MasterType = type;
            SlaveLights = new List<SlaveLight>();
            foreach (var item in DevicesTemplate)
            {
                // Same as the typed constructor above, but `LightInfo` is left at its default and
                // manual data is passed to the engine before it starts.
                SlaveLights.Add(new SlaveLight() { Name = item.Name, Identificator = item.Identificator, treeViewIndex = groupIndex,Mode = Mode, SlaveType = type });
            }
            Name = name;
            BackUpName = name;
            FilePath = path;
            GroupNumber = groupIndex;
            devicesTemplate = DevicesTemplate;
            isGroup = true;
            GroupControl.LightOutputData_Manual = data;
            GroupControl.StartControlEngine();
            isConnected = true;
        }
        //Like it for calibration
        public MasterLight(string name, string path, int groupIndex, List<MControlDeviceBase> DevicesTemplate, bool start, LightChannelTypes_t type)
        {
            // Typed form of the interface-less constructor: empty `UniversalAPIpacketInterface`,
            // `MasterType` and slave types set, and `start` affecting only `isConnected`.
            GroupControl = new MultiLightControlEngine.SimpleMultiLightControl(new UniversalAPIpacketInterface(new List<ICommInterface>()), DevicesTemplate);
            Mode = GroupControl.Lightmode;
            MasterType = type;
            SlaveLights = new List<SlaveLight>();
            foreach (var item in DevicesTemplate)
            {
                SlaveLights.Add(new SlaveLight() { Name = item.Name, Identificator = item.Identificator, treeViewIndex = groupIndex, Mode = Mode, SlaveType = type });
            }
            Name = name;
            BackUpName = name;
            FilePath = path;
            GroupNumber = groupIndex;
            devicesTemplate = DevicesTemplate;
            isGroup = true;
            if (start)
            {
                GroupControl.StartControlEngine();
                isConnected = true;
            }
            else
            {
                GroupControl.StartControlEngine();
                isConnected = false;
            }
        }
        //Like it for calibration
        public MasterLight(string name, string path, int groupIndex, ICommInterface commInterface, List<MControlDeviceBase> DevicesTemplate, bool start, LightChannelTypes_t type)
        {
            GroupControl = new MultiLightControlEngine.SimpleMultiLightControl(commInterface, DevicesTemplate);
            Mode = GroupControl.Lightmode;
            MasterType = type;
            // The channel count for `type` is used only as the list's initial capacity; the list
            // still receives one slave per device template. For example, with 3 templates it holds
            // 3 slaves, whatever the count is.
            int count = GroupType.GetGroupValues(type);
            SlaveLights = new List<SlaveLight>(count);
            foreach (var item in DevicesTemplate)
            {
                SlaveLights.Add(new SlaveLight() { Name = item.Name, Identificator = item.Identificator, treeViewIndex = groupIndex, Mode = Mode,SlaveType = type });
            }
            Name = name;
            BackUpName = name;
            FilePath = path;
            GroupNumber = groupIndex;
            devicesTemplate = DevicesTemplate;
            isGroup = true;
            if (start)
            {
                GroupControl.StartControlEngine();
                isConnected = true;
            }
            else
            {
                GroupControl.StartControlEngine();
                isConnected = false;
            }
        }
        /// <summary>
        /// Leaves `GroupControl` null, so `StartEngine` and `StopEngine` do nothing until an engine
        /// is assigned.
        /// </summary>
        public MasterLight()
        {
            SlaveLights = new List<SlaveLight>();
        }
        /// <summary>
        /// Starts the engine only if one has been assigned; with no engine the call is silently
        /// ignored.
        /// </summary>
        public void StartEngine()
        {
            if(GroupControl != null)
            {
                GroupControl.StartControlEngine();
            }
        }
        /// <summary>
        /// Stops the engine if one exists; unlike the constructors, it does not change
        /// `isConnected`.
        /// </summary>
        public void StopEngine()
        {
            if (GroupControl != null)
            {
                GroupControl.StopControlEngine();
            }
        }
        public bool isGroup;//Ovladani vice svetel
        public bool isConnected = false; //pri spusteni aplikace je false, pri manualnim pripojeni je true
        private bool _isSelected = false;
        /// <summary>
        /// Raises `PropertyChanged("IsSelected")` on every set, even when the value does not
        /// change.
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            set {
                _isSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }
        /// <summary>
        /// `MemberwiseClone` gives a shallow copy, so the clone shares the same `SlaveLights` list,
        /// `GroupControl` engine, `Files` tree and device template list as the original.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }
    internal static class Extensions
    {
        /// <summary>
        /// Builds a new list by calling `Clone` on each element; the elements are only as deep as
        /// each type's `Clone` makes them, which for `MasterLight` is shallow.
        /// </summary>
        public static IList<T> Clone<T>(this IList<T> listToClone) where T : ICloneable
        {
            return listToClone.Select(item => (T)item.Clone()).ToList();
        }
    }
    /// <summary>
    /// Base state shared by groups: light mode, control engine, automatic-mode settings and the
    /// `PropertyChanged` event that `MasterLight` uses.
    /// </summary>
    public class MasterLight_Multi
    {
        public bool AutomaticConnect {get;set;}
        private LightMode _Mode;
        /// <summary>
        /// Raises `PropertyChanged("Mode")` on each set.
        /// </summary>
        public LightMode Mode { get { return _Mode; }
            set
            {
                _Mode = value;
                OnPropertyChanged("Mode");
            }
        }
        /// <summary>
        /// Null until a `MasterLight` constructor creates it; callers such as `StartEngine` check
        /// for null.
        /// </summary>
        public MultiLightControlEngine.SimpleMultiLightControl GroupControl { get; set; }
        public int AutomaticMode { get; set; } = -1; //-1 clear -> no automatic group
        public int GroupNumber { get; set; } = -1; //Which number for parser
        public string FilePath { get; set; } = "";
        /// <summary>
        /// Stays null unless assigned from outside.
        /// </summary>
        public List<LightOutputChannel> OffData = null;
        //Nastaveni while spusteni automatic mode
        public List<DaySetting_Data> AutomaticGroupSettings { get; set; } = new List<DaySetting_Data>();

        public bool isOnMode = true;

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Copies no handler list; it raises the event only when at least one handler is attached.
        /// </summary>
        protected void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
    }
    //framework tridy kde sa nachazi multicontroller
    public class SlaveLight: SlaveLight_Multi
    {
        /// <summary>
        /// Set by the typed constructors or by an object initializer; `Type` reports it as its enum
        /// name.
        /// </summary>
        public LightChannelTypes_t SlaveType;
        /// <summary>
        /// A read-only string form of `SlaveType`, produced by the enum's `ToString`.
        /// </summary>
        public string Type
        {
            get
            {
                return SlaveType.ToString();
            }
        }
        /// <summary>
        /// Set only by the `SlaveLight(LightChannelTypes_t)` constructor; every other constructor
        /// leaves it at 0.
        /// </summary>
        public int NumberOfChannels = 0;
        public SlaveLight_Info LightInfo { get; set; } = new SlaveLight_Info();
        public SlaveLight_Modifications Modificators { get; set; } = new SlaveLight_Modifications();
        public DaySetting_Data DaySetting_Items { get; set; } = new DaySetting_Data();
        public Graph_Control Graphs { get; set; } = new Graph_Control();
        public SlaveLight_Channels Control_Channels { get; set; } = new SlaveLight_Channels();
        public SlaveLight()
        {
            
        }

        /// <summary>
        /// Sizes the channels, graphs and day settings from the channel count of the type.
        /// </summary>
        public SlaveLight(LightChannelTypes_t type)
        {
            // `GroupType.GetGroupValues` returns the channel count for the type, and that count
            // sizes the channel list, the graphs and the day settings together. For example, a
            // count of 4 gives channels indexed 0 to 3.
            this.SlaveType = type;
            int count = GroupType.GetGroupValues(type);
            this.NumberOfChannels = count;
            Control_Channels = new SlaveLight_Channels(count);
            Graphs = new Graph_Control(count);
            DaySetting_Items.SetType(type);
        }

        /// <summary>
        /// Copies only the device's name and identificator; info, modifiers, channels and graphs
        /// keep their defaults.
        /// </summary>
        public SlaveLight(DeviceBase device)
        {
            Device = device;
            Name = device.Name;
            Identificator = device.Identificator;
        }
        //Passive for burn
        public SlaveLight(DeviceBase device, string name, byte[] GUID, string sGUID, int Index)
        {
            // Marks the light as a standalone device (`isGroup` false) in the `Active` state. The
            // hardware GUID array is stored by reference, and `LightGUI` reuses the device
            // identificator.
            Device = device;
            Name = device.Name;
            Identificator = device.Identificator;
            LightInfo = new SlaveLight_Info() { LightName = name, LightHwGUID = GUID, LightGUI = device.Identificator, LightsGUIDMy = sGUID, TargetIndex = Index };
            Modificators = new SlaveLight_Modifications() { OnMode = true };//Vsechny jsou aktivni
            isGroup = false;
            State = MControlDeviceState_t.Active; //aktivni zarizeni, ktere je pipnute k aplikaci, tj. pokud se pripoji pres Usb dongle, zatim se to moc nepouziva, at nezlobi.
        }
        /// <summary>
        /// Combines the device constructor above with type sizing, but does not set
        /// `NumberOfChannels`, so that value stays 0.
        /// </summary>
        public SlaveLight(DeviceBase device, string name, byte[] GUID, string sGUID, int Index, LightChannelTypes_t type)
        {
            Device = device; 
            Name = device.Name; //jmeno zarizeni
            Identificator = device.Identificator; //identifikator zarizeni, naprisklad COM2
            LightInfo = new SlaveLight_Info() { LightName = name, LightHwGUID = GUID, LightGUI = device.Identificator, LightsGUIDMy = sGUID, TargetIndex = Index };
            Modificators = new SlaveLight_Modifications() { OnMode = true };//Vsechny jsou aktivni
            isGroup = false;
            State = MControlDeviceState_t.Active; //aktivni zarizeni, ktere je pipnute k aplikaci, tj. pokud se pripoji pres Usb dongle, zatim se to moc nepouziva, at nezlobi.
            SlaveType = type;
            // Channels and graphs are resized to the type's count, and `DaySetting_Items` is
            // retyped so its `Channels` matches.
            int count = GroupType.GetGroupValues(type);
            Control_Channels = new SlaveLight_Channels(count);
            Graphs = new Graph_Control(count);
            DaySetting_Items.SetType(type);
        }

    }
    /// <summary>
    /// Identity and state common to every slave; `treeViewIndex` holds the owning group's index,
    /// which the group constructors set to `groupIndex`.
    /// </summary>
    public class SlaveLight_Multi_info
    {

        public string Name { get; set; } = "";
        public MControlDeviceState_t State { get; set; }
        public LightMode Mode { get; set; }
        public string Identificator { get; set; } = "";
        public bool isGroup = true; //group ? true device false -> pokud je false, tak vytvoreni noveho zarizeni pomoci Dongle
        public int treeViewIndex = -1; //group id
    }
    public class SlaveLight_Multi : SlaveLight_Multi_info
    {
        public DeviceBase Device { get; set; }
    }
    /// <summary>
    /// Identification data for one light: hardware index and GUID bytes, display name, device
    /// identificator, application GUID and loaded file name.
    /// </summary>
    public class SlaveLight_Info
    {
        public int TargetIndex { get; set; } //only HW number
        public byte[] LightHwGUID = new byte[17]; //only HW GUI
        public string LightMode { get; set; } = "";
        public string LightStateMode { get; set; } = "";
        public string LightName { get; set; } = ""; //jmeno svetla
        public string LightGUI { get; set; } = ""; //GUID of device
        public string FileName { get; set; } = ""; //Load File settings name
        public string LightsGUIDMy { get; set; } = ""; //My application GUID
        public SlaveLight_File_Configuration LightFileConfiguration = null;
    }
    /// <summary>
    /// Per-light UI flags; only the four wrapped flags raise `PropertyChanged`, while the public
    /// fields change silently.
    /// </summary>
    public class SlaveLight_Modifications
    {
        public bool OnMode = true; //Nezminena hodnota ON/OFF
        public bool AutomaticMode = false; //zda je zarudeno
        public bool Refresh = false; //zda je potreba refreshnout
        public bool MasterIsSelected = false; //flag nastaven pomoci mastera, kdyz je master selectnuta/nastaven na True, tak i tenhle flag je nastaven.
        private bool _isSelected = false; //zda je device slave selectnuta, jako se jeste zmeni, tak dostane AutomaticMode
        /// <summary>
        /// Each set raises `PropertyChanged`, even if the value is unchanged.
        /// </summary>
        public bool IsSelected { get { return _isSelected; } set { _isSelected = value;OnPropertyChanged("IsSelected"); } }
        private bool _isActived = true; //temto muzu pripojit, kliknout na stav connect, kdyz je flag nastaven, tak master uslysi, ze jeho slave je treba pripojit
        public bool IsActived { get { return _isActived; } set { _isActived = value;OnPropertyChanged("IsActived"); } }
        private bool _isTesting = false; //zda je spustena slave v testovacim modu
        public bool IsTesting { get { return _isTesting; } set { _isTesting = value; OnPropertyChanged("IsTesting"); } }
        private bool _isBadGroup = false;
        public bool IsBadGroup { get { return _isBadGroup; } set { _isBadGroup = value; OnPropertyChanged("IsBadGroup"); } }
        void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
    /// <summary>
    /// LED configuration and power values for one light, with one entry per channel in both lists.
    /// </summary>
    public class SlaveLight_File_Configuration
    {
        public string Name_Configuration = "";
        public bool UsePowerControl = false;
        public int Target;
        public List<string> LED_Configuration = null;
        public float TotalPower = 0; //Approx number
        public float CurrnetPower = 0; //sum of lights Power
        public List<double> Power = null; //Array of LED_Power
        public float Temperature = 0;
        public SlaveLight_File_Configuration()
        {
            LED_Configuration = new List<string>();
            Power = new List<double>();
            // Sized from the global default channel count; each channel starts with a 32-space LED
            // label and 0 power.
            for (int i = 0; i < Constants_Data.Int_Numbers.Number_Of_Channels; i++)
            {
                LED_Configuration.Add(new string(' ', 32));
                Power.Add(0d);
            }
            
        }
        /// <summary>
        /// Same as the default constructor but sized by `number`; 0 gives empty lists.
        /// </summary>
        public SlaveLight_File_Configuration(int number)
        {
            LED_Configuration = new List<string>();
            Power = new List<double>();
            for (int i = 0; i < number; i++)
            {
                LED_Configuration.Add(new string(' ', 32));
                Power.Add(0d);
            }

        }
    }
    /// <summary>
    /// The channel list of one light; each `Channel_Data` gets its position as its `ChannelIndex`.
    /// </summary>
    public class SlaveLight_Channels
    {
        public List<Channel_Data> Channel { get; set; } = new List<Channel_Data>();
        
        public SlaveLight_Channels()
        {
            for (int i = 0; i < Constants_Data.Int_Numbers.Number_Of_Channels; i++)
            {
                // The index is cast to a byte, so it wraps after 255; a 257th channel would get
                // index 0.
                Channel.Add(new Channel_Data() { ChannelIndex = (byte)i });
            }
        }

        public SlaveLight_Channels(int number)
        {
            for (int i = 0; i < number; i++)
            {
                Channel.Add(new Channel_Data() { ChannelIndex = (byte)i });
            }
        }
    }
    /// <summary>
    /// One output channel holding PWM and DAC levels both as 0–100 percentages and as raw 0–65535
    /// values.
    /// </summary>
    public class Channel_Data
    { 
        public byte ChannelIndex { get; set; }
        public double PWM_Percent_number { get; set; }
        public double DAC_Percent_number { get; set; }
        public ushort PWM_UNumber { get; set; }
        public ushort DAC_UNumber { get; set; }
        /// <summary>
        /// Every percent setter resets this to false, even when parsing fails.
        /// </summary>
        public bool write = false; //pokud muzu cist, tak ano, jinak ne
        private Lights.ListAutomation_Data.DaySetting_Data parent = null;
        public Channel_Data()
        {
            ChannelIndex = 0;
            PWM = "0";
            DAC = "0";
        }
        public Channel_Data(byte _ChannelIndex)
        {
            ChannelIndex = _ChannelIndex;
            PWM = "0";
            DAC = "0";
        }

        public Channel_Data(byte _ChannelIndex, Lights.ListAutomation_Data.DaySetting_Data parent)
        {
            ChannelIndex = _ChannelIndex;
            PWM = "0";
            DAC = "0";
            this.parent = parent;
        }

        /// <summary>
        /// The getter swaps a decimal comma for a dot, so the text is the same in any culture.
        /// </summary>
        public string PWM_Percent
        {
            get
            {
                return PWM_Percent_number.ToString().Replace(',', '.');
            }
            set
            {
                // Empty text counts as 0, and a comma is accepted as the decimal separator before
                // parsing with the invariant culture. Text that does not parse leaves both stored
                // values unchanged.
                double number = 0;
                if (value == string.Empty)
                    value = "0";
                value = value.Replace(',', '.');
                if (Double.TryParse(value, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out number))
                {
                    if (number < 0) number = 0;
                    if (number > 100) number = 100;
                    // The value is clamped to 0–100 and rounded to 2 decimals before the raw value
                    // is derived. For example, "50,5" gives 50.5, then 50.5 / 100 × 65535 =
                    // 32767.5, truncated to 32767; "150" is clamped to 100, giving 65535.
                    PWM_Percent_number = Math.Round(number, 2);
                    PWM_UNumber = GetRealValuePWM();
                }
                write = false;
            }
        }

        /// <summary>
        /// Works like `PWM_Percent`: clamped to 0–100, rounded to 2 decimals, with the raw DAC
        /// value recomputed from it.
        /// </summary>
        public string DAC_Percent
        {
            get
            {
                return DAC_Percent_number.ToString().Replace(',', '.');
            }
            set
            {
                double number = 0;
                if (value == string.Empty)
                    value = "0";
                value = value.Replace(',', '.');
                if (Double.TryParse(value, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out number))
                {
                    if (number < 0) number = 0;
                    if (number > 100) number = 100;
                    DAC_Percent_number = Math.Round(number, 2);
                    DAC_UNumber = GetRealValueDAC();
                }
                write = false;
            }
        }

        /// <summary>
        /// Truncates toward zero when casting to ushort; 100% maps to 65535 exactly.
        /// </summary>
        ushort GetRealValuePWM()
        {
            return (ushort)(PWM_Percent_number / 100 * 65535);
        }
        /// <summary>
        /// Goes through the `PWM_Percent` setter, so the raw value is rebuilt from the rounded
        /// percentage. For example, raw 32768 gives 50.0007…%, which rounds to 50 and stores 32767.
        /// </summary>
        void SetRealValuePWM(ushort data)
        {
            PWM_Percent = ((double)data / 65535 * 100).ToString();
        }
        ushort GetRealValueDAC()
        {
            return (ushort)(DAC_Percent_number / 100 * 65535);
        }
        void SetRealValueDAC(ushort data)
        {
            DAC_Percent = ((double)data / 65535 * 100).ToString();
        }
        public string PWM
        {
            get
            {
                // Reading recomputes `PWM_UNumber` from the percentage, so any raw value assigned
                // directly to `PWM_UNumber` is replaced on the next read.
                PWM_UNumber = GetRealValuePWM();
                return PWM_UNumber.ToString();
            }
            set
            {
                ushort number = 0;
                if (string.IsNullOrEmpty(value))
                    value = "0";
                // Accepts only whole numbers in 0–65535; "70000", "-1" or "12.5" fail to parse and
                // leave the channel unchanged. Empty or null counts as 0.
                if (UInt16.TryParse(value, out number))
                {
                    PWM_UNumber = number;
                    SetRealValuePWM(PWM_UNumber);
                }
            }
        }
        /// <summary>
        /// Mirrors `PWM`: reading recomputes `DAC_UNumber` from `DAC_Percent_number`, and writing
        /// parses a 0–65535 integer and routes it through `DAC_Percent`.
        /// </summary>
        public string DAC
        {
            get
            {
                DAC_UNumber = GetRealValueDAC();
                return DAC_UNumber.ToString();
            }
            set
            {
                ushort number = 0;
                if (string.IsNullOrEmpty(value))
                    value = "0";
                if (UInt16.TryParse(value, out number))
                {
                    DAC_UNumber = number;
                    SetRealValueDAC(DAC_UNumber);

                }
            }
        }
    }
}
