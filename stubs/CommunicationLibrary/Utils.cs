// Stand-in for the maker's CommunicationLibrary (light device library): small helpers. Nothing
// here opens a network connection.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace CommunicationLibrary.Communication.Utils
{
    public static class NetworkingUtils
    {
        /// <summary>
        /// This machine's own IPv4 unicast addresses, of the network adapters that are up
        /// (loopback left out). Only reads the adapter list.
        /// </summary>
        public static List<IPAddress> GetLocalIPv4()
        {
            var result = new List<IPAddress>();
            NetworkInterface[] adapters;
            try
            {
                adapters = NetworkInterface.GetAllNetworkInterfaces();
            }
            catch (NetworkInformationException)
            {
                return result;
            }
            foreach (NetworkInterface adapter in adapters)
            {
                if (adapter.OperationalStatus != OperationalStatus.Up
                    || adapter.NetworkInterfaceType == NetworkInterfaceType.Loopback)
                {
                    continue;
                }
                foreach (UnicastIPAddressInformation info in adapter.GetIPProperties().UnicastAddresses)
                {
                    if (info.Address.AddressFamily == AddressFamily.InterNetwork && !result.Contains(info.Address))
                    {
                        result.Add(info.Address);
                    }
                }
            }
            return result;
        }
    }

    public static class DateTimeExtensions
    {
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0);

        /// <summary>
        /// Whole seconds from 1970-01-01 00:00 to the given date and time, taken as it stands
        /// (no time-zone conversion).
        /// </summary>
        public static uint ToSecondsSinceUnixEpoch(this DateTime value)
        {
            long seconds = (long)Math.Floor((value - Epoch).TotalSeconds);
            if (seconds < 0 || seconds > uint.MaxValue)
            {
                throw new ArgumentOutOfRangeException(nameof(value), "The date is outside the range of a 32-bit Unix time.");
            }
            return (uint)seconds;
        }
    }
}
