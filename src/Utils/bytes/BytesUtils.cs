/*
 * Converts between byte arrays and hex text and compares byte arrays. The parse methods never
 * throw: on any failure they return a new 17-byte array of zeros instead of the parsed bytes.
 */
using System;
using System.Linq;

namespace GrowLight_SW_Multi.Utils.bytes
{
    public static class BytesUtils
    {
        public static bool CompareBinary(byte[] lightHwGUID1, byte[] lightHwGUID2)
        {
            int same = 0;
            // The loop runs over the first array's length, so a shorter second array throws
            // IndexOutOfRangeException, and extra bytes in the second array are ignored: {1,2}
            // compared with {1,2,3} returns true.
            for (int i = 0; i < lightHwGUID1.Length; i++)
            {
                if (lightHwGUID1[i] == lightHwGUID2[i])
                    same++;
            }
            if (same == lightHwGUID1.Length)
                return true;
            return false;
        }

        public static string ParseByteArrayToString(byte[] gUID)
        {
            string rw = "";
            try
            {
                rw += BitConverter.ToString(gUID);
            }
            catch { }
            return rw;
        }

        public static byte[] ParseStringToByteArray(string lightHwGUIDst)
        {
            try
            {
                // Expects dash-separated hex pairs in the form BitConverter.ToString produces, so
                // "0A-FF" gives {0x0A, 0xFF}.
                return lightHwGUIDst.Split('-').Select(b => Convert.ToByte(b, 16)).ToArray();
            }
            catch { return new byte[17]; }
        }

        public static byte[] ParseStringToByteArrayGUID(string lightHwGUIDst)
        {
            try
            {
                // Expects hex pairs with no separators, so "0AFF" gives {0x0A, 0xFF}; an odd
                // length makes the last Substring throw, and the fallback array is returned.
                int NumberChars = lightHwGUIDst.Length;
                byte[] bytes = new byte[NumberChars / 2];
                for (int i = 0; i < NumberChars; i += 2)
                {
                    bytes[i / 2] = Convert.ToByte(lightHwGUIDst.Substring(i, 2), 16);
                }
                return bytes;
            }
            catch (Exception) { return new byte[17]; }
        }
    }

}
