// Stand-in for the maker's CommunicationLibrary (light device library): the control engine of a
// group of lights. The lights are plain in-memory records (SimulatedLights); no device is
// reached and no network connection is opened. Every interface wrapped by a
// UniversalAPIpacketInterface (or a single interface given directly) stands for one light that
// answers on it: Identificator = the interface's Name, Name = "Light " + that name. What is
// written is kept and read back; nothing is invented.
using System.Collections.Generic;
using System.Linq;
using CommunicationLibrary.Communication.APIextensions.FSIO_Client.FSIOitems;
using CommunicationLibrary.Communication.Interface;
using CommunicationLibrary.Communication.MultiDeviceControl;
using CommunicationLibrary.Communication.PacketLayer.Commands.CommandSet.LightSource;

namespace MultiLightControlEngine
{
    /// <summary>The stored state of one light.</summary>
    public class SimulatedLight
    {
        public LightMode Mode { get; set; } = LightMode.FullPower;
        public List<LightOutputChannel> Outputs { get; set; } = new List<LightOutputChannel>();
        public Dictionary<string, List<byte>> Files { get; } = new Dictionary<string, List<byte>>();
    }

    /// <summary>One in-memory light state per Identificator, shared by all control engines.</summary>
    public static class SimulatedLights
    {
        private static readonly Dictionary<string, SimulatedLight> lights = new Dictionary<string, SimulatedLight>();
        internal static readonly object Sync = new object();

        /// <summary>The state of the light with this Identificator (made empty on first use).</summary>
        public static SimulatedLight Get(string identificator)
        {
            lock (Sync)
            {
                if (!lights.TryGetValue(identificator, out SimulatedLight light))
                {
                    light = new SimulatedLight();
                    lights[identificator] = light;
                }
                return light;
            }
        }

        /// <summary>The Identificators of the lights that answer on an interface.</summary>
        public static List<string> Answering(ICommInterface commInterface)
        {
            var result = new List<string>();
            Collect(commInterface, result);
            return result;
        }

        private static void Collect(ICommInterface commInterface, List<string> result)
        {
            if (commInterface is UniversalAPIpacketInterface universal)
            {
                foreach (ICommInterface inner in universal.Interfaces)
                {
                    Collect(inner, result);
                }
            }
            else if (!result.Contains(commInterface.Name))
            {
                result.Add(commInterface.Name);
            }
        }
    }

    public class SimpleMultiLightControl
    {
        private readonly ICommInterface commInterface;
        private readonly List<MControlDeviceBase> members;
        private LightMode lastMode = LightMode.FullPower;
        private List<LightOutputChannel> lastOutputs = new List<LightOutputChannel>();

        /// <param name="commInterface">The interface the group's lights answer on.</param>
        /// <param name="devices">The group's members (the list is copied).</param>
        public SimpleMultiLightControl(ICommInterface commInterface, List<MControlDeviceBase> devices)
        {
            this.commInterface = commInterface;
            members = devices.ToList();
        }

        /// <summary>Get: the first member's stored mode (with no member, the last value set, at first FullPower). Set: stored on every member.</summary>
        public LightMode Lightmode
        {
            get
            {
                lock (SimulatedLights.Sync)
                {
                    return members.Count > 0 ? SimulatedLights.Get(members[0].Identificator).Mode : lastMode;
                }
            }
            set
            {
                lock (SimulatedLights.Sync)
                {
                    lastMode = value;
                    foreach (MControlDeviceBase member in members)
                    {
                        SimulatedLights.Get(member.Identificator).Mode = value;
                    }
                }
            }
        }

        /// <summary>Get: a copy of the first member's outputs (with no member, of the last value set). Set: a copy stored as the outputs of every member.</summary>
        public List<LightOutputChannel> LightOutputData_Manual
        {
            get
            {
                lock (SimulatedLights.Sync)
                {
                    return Copy(members.Count > 0 ? SimulatedLights.Get(members[0].Identificator).Outputs : lastOutputs);
                }
            }
            set
            {
                lock (SimulatedLights.Sync)
                {
                    lastOutputs = Copy(value);
                    foreach (MControlDeviceBase member in members)
                    {
                        SimulatedLights.Get(member.Identificator).Outputs = Copy(value);
                    }
                }
            }
        }

        public void StartControlEngine()
        {
        }

        public void StopControlEngine()
        {
        }

        /// <summary>The members that answer on the interface.</summary>
        public List<MControlDeviceTargets> GetConnectedTargets()
        {
            List<string> answering = SimulatedLights.Answering(commInterface);
            lock (SimulatedLights.Sync)
            {
                return members.Where(m => answering.Contains(m.Identificator))
                              .Select(m => new MControlDeviceTargets { Identificator = m.Identificator })
                              .ToList();
            }
        }

        public void RemoveDeviceFromControlGroup(MControlDeviceTargets target)
        {
            lock (SimulatedLights.Sync)
            {
                members.RemoveAll(m => m.Identificator == target.Identificator);
            }
        }

        /// <summary>Every light that answers on the interface.</summary>
        public List<MControlDeviceBase> GetAllAvailableDeviceControlUnits()
        {
            return SimulatedLights.Answering(commInterface)
                                  .Select(id => new MControlDeviceBase { Name = "Light " + id, Identificator = id })
                                  .ToList();
        }

        /// <summary>Adds the device to the group when it answers on the interface and is not a member yet.</summary>
        public void FilterAndAddRemoteDeviceToControlGroup(MControlDeviceBase device)
        {
            if (!SimulatedLights.Answering(commInterface).Contains(device.Identificator))
            {
                return;
            }
            lock (SimulatedLights.Sync)
            {
                if (!members.Any(m => m.Identificator == device.Identificator))
                {
                    members.Add(new MControlDeviceBase { Name = device.Name, Identificator = device.Identificator });
                }
            }
        }

        /// <summary>Stores the file (a copy of data) on every member, replacing one of the same name.</summary>
        public void WriteFile(string fileName, List<byte> data)
        {
            lock (SimulatedLights.Sync)
            {
                foreach (MControlDeviceBase member in members)
                {
                    SimulatedLights.Get(member.Identificator).Files[fileName] = new List<byte>(data);
                }
            }
        }

        /// <summary>Copies of the files of the first member (none when the group is empty).</summary>
        public List<FSIOfileItem> ReadFiles()
        {
            lock (SimulatedLights.Sync)
            {
                if (members.Count == 0)
                {
                    return new List<FSIOfileItem>();
                }
                return SimulatedLights.Get(members[0].Identificator).Files
                    .Select(f => new FSIOfileItem { FileName = f.Key, Data = new List<byte>(f.Value) })
                    .ToList();
            }
        }

        private static List<LightOutputChannel> Copy(List<LightOutputChannel> source)
        {
            return source.Select(c => new LightOutputChannel { OutputIndex = c.OutputIndex, PWM = c.PWM, DAC = c.DAC })
                .ToList();
        }
    }
}
