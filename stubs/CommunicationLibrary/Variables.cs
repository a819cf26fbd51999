// Stand-in for the maker's CommunicationLibrary (light device library): little-endian field
// writers and readers used by the program's binary file formats.
using System;
using System.Collections.Generic;
using System.Text;

namespace CommunicationLibrary.Communication.Utils.Variables
{
    public static class PutVariable
    {
        public static void PutUint16(ref List<byte> data, ushort value)
        {
            data.Add((byte)value);
            data.Add((byte)(value >> 8));
        }

        public static void PutUint32(ref List<byte> data, uint value)
        {
            data.Add((byte)value);
            data.Add((byte)(value >> 8));
            data.Add((byte)(value >> 16));
            data.Add((byte)(value >> 24));
        }

        /// <summary>
        /// Appends a CRC from CRC_32 so that CRC_32 over the data plus these four bytes is 0:
        /// most significant byte first, as the CRC is not reflected.
        /// </summary>
        public static void PutCrc32(ref List<byte> data, uint crc)
        {
            data.Add((byte)(crc >> 24));
            data.Add((byte)(crc >> 16));
            data.Add((byte)(crc >> 8));
            data.Add((byte)crc);
        }

        /// <summary>
        /// Fixed-length field of len bytes: the UTF-8 bytes of the text, cut at len or padded with 0.
        /// </summary>
        public static void PutString(ref List<byte> data, string value, int len)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(value ?? "");
            for (int i = 0; i < len; i++)
            {
                data.Add(i < bytes.Length ? bytes[i] : (byte)0);
            }
        }

        public static void PutFloat(ref List<byte> data, float value)
        {
            byte[] bytes = BitConverter.GetBytes(value);
            if (!BitConverter.IsLittleEndian)
            {
                Array.Reverse(bytes);
            }
            data.AddRange(bytes);
        }
    }

    public static class GetVariable
    {
        public static ushort GetUint16(List<byte> data, int offset)
        {
            return (ushort)(data[offset] | (data[offset + 1] << 8));
        }

        public static uint GetUint32(List<byte> data, int offset)
        {
            return (uint)data[offset]
                | ((uint)data[offset + 1] << 8)
                | ((uint)data[offset + 2] << 16)
                | ((uint)data[offset + 3] << 24);
        }

        /// <summary>
        /// Reads a fixed-length field of len bytes as UTF-8, ending at the first 0 byte.
        /// </summary>
        public static string GetString(List<byte> data, int offset, int len)
        {
            int count = 0;
            while (count < len && data[offset + count] != 0)
            {
                count++;
            }
            return Encoding.UTF8.GetString(data.GetRange(offset, count).ToArray());
        }

        public static float GetFloat(List<byte> data, int offset)
        {
            byte[] bytes = data.GetRange(offset, 4).ToArray();
            if (!BitConverter.IsLittleEndian)
            {
                Array.Reverse(bytes);
            }
            return BitConverter.ToSingle(bytes, 0);
        }
    }
}
