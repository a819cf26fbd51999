// Stand-in for the maker's CommunicationLibrary (light device library): the CRC-32 of its
// binary files. Variant: polynomial 0x04C11DB7, initial value 0xFFFFFFFF, no reflection,
// no final XOR (CRC-32/MPEG-2). PutVariable.PutCrc32 appends it most significant byte first,
// so the CRC over data plus its appended CRC is 0.
using System.Collections.Generic;

namespace CommunicationLibrary.Communication.Utils.CRC
{
    public class CRC_32
    {
        private const uint Polynomial = 0x04C11DB7;

        public uint GetCrc_FromByteList(List<byte> data)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in data)
            {
                crc ^= (uint)b << 24;
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 0x80000000) != 0 ? (crc << 1) ^ Polynomial : crc << 1;
                }
            }
            return crc;
        }
    }
}
