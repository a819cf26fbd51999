// Stand-in for the maker's CommunicationLibrary (light device library): the communication
// interfaces. They only carry a name; nothing is opened. In this stand-in each interface stands
// for one light that answers on it (see MultiLightControlEngine.SimulatedLights).
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace CommunicationLibrary.Communication.Interface
{
    public interface ICommInterface
    {
        string Name { get; }
    }

    /// <summary>The serial port of the USB dongle.</summary>
    public class SerialPortInterface : ICommInterface
    {
        public SerialPortInterface(string portName)
        {
            Name = portName;
        }

        public string Name { get; }
    }

    /// <summary>An Ethernet adapter, named by its local address.</summary>
    public class EthernetInterface : ICommInterface
    {
        public EthernetInterface(IPAddress localAddress)
        {
            Name = localAddress.ToString();
        }

        public string Name { get; }
    }

    /// <summary>Several interfaces used as one.</summary>
    public class UniversalAPIpacketInterface : ICommInterface
    {
        public UniversalAPIpacketInterface(List<ICommInterface> interfaces)
        {
            Interfaces = interfaces;
        }

        public List<ICommInterface> Interfaces { get; }

        public string Name => string.Join(", ", Interfaces.Select(i => i.Name));
    }
}
