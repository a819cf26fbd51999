// Stand-in for the maker's CommunicationLibrary (light device library): the device and
// control-group descriptions and the light's output and file types.
using System.Collections.Generic;

namespace CommunicationLibrary.Communication.MultiDeviceControl
{
    /// <summary>A light as a member of a control group (saved in .group files by XmlSerializer).</summary>
    public class MControlDeviceBase
    {
        public MControlDeviceBase() { }

        public string Name { get; set; } = "";
        public string Identificator { get; set; } = "";
    }

    /// <summary>A group member that answers on the group's interface.</summary>
    public class MControlDeviceTargets
    {
        public string Identificator { get; set; } = "";
    }

    public enum MControlDeviceState_t
    {
        Active
    }
}

namespace CommunicationLibrary.Communication.General.Devices
{
    public class DeviceBase
    {
        public string Name { get; set; } = "";
        public string Identificator { get; set; } = "";
    }
}

namespace CommunicationLibrary.Communication.PacketLayer.Commands.CommandSet.LightSource
{
    public enum LightMode
    {
        FullPower,
        DimmMode,
        Automatic,
        Manual
    }

    /// <summary>One output channel of a light: its index and its PWM and DAC levels.</summary>
    public class LightOutputChannel
    {
        public byte OutputIndex { get; set; }
        public ushort PWM { get; set; }
        public ushort DAC { get; set; }
    }
}

namespace CommunicationLibrary.Communication.APIextensions.FSIO_Client.FSIOitems
{
    /// <summary>A file on the light.</summary>
    public class FSIOfileItem
    {
        public FSIOfileItem() { }

        public string FileName { get; set; } = "";
        public List<byte> Data { get; set; } = new List<byte>();
    }
}
