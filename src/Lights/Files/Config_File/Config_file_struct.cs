/*
 * Converts light configuration files between file_lcf_v1_t objects and a length-prefixed binary
 * form. ToBinary writes a 4-byte length, then the version, mode, flag and light index bytes, the
 * 17-byte GUID, each item header with its channel settings, and a CRC-32. FromBinary trims the
 * buffer to that length, strips the prefix, checks the CRC, the size and the version, and then
 * fills a default-built file_lcf_v1_t from fixed offsets. It writes into headers the default
 * constructor has already created, so that constructor must make enough of them to index into.
 */
using CommunicationLibrary.Communication.Utils.CRC;
using CommunicationLibrary.Communication.Utils.Variables;
using System;
using System.Collections.Generic;

namespace GrowLight_SW_Multi.Lights.Files.Config_File
{
    public class Config_file_struct
    {
        /// <summary>
        /// Every entry in ChannelHeader is written, default ones included, so an object from the
        /// default constructor always yields Max_Count_of_List items.
        /// </summary>
        public static List<byte> ToBinary(file_lcf_v1_t file_lcf_v1_t_Obj)

        {
            List<byte> data = new List<byte>();
            List<byte> fileBuild = new List<byte>();
            CRC_32 CRC32 = new CRC_32();

            fileBuild.Add(file_lcf_v1_t_Obj.FileVersion);
            fileBuild.Add(file_lcf_v1_t_Obj.Mode);
            fileBuild.Add(file_lcf_v1_t_Obj.Flag);
            fileBuild.Add(file_lcf_v1_t_Obj.LightIndex);

            fileBuild.AddRange(file_lcf_v1_t_Obj.LightGuid);

            foreach (var header in file_lcf_v1_t_Obj.ChannelHeader)
            {
                fileBuild.Add(header.ItemFlag);
                PutVariable.PutUint32(ref fileBuild, header.TimeStamp);                 
                fileBuild.Add(header.Ramp);

                for (int i = 0; i < header.ChannelData.Count; i++)
                {
                    fileBuild.Add(header.ChannelData[i].ChannelIndex);
                    PutVariable.PutUint16(ref fileBuild, header.ChannelData[i].PWM);                
                    PutVariable.PutUint16(ref fileBuild, header.ChannelData[i].DAC);                
                }
            }

            // The length prefix counts the payload plus the 4-byte CRC appended next, not the
            // prefix itself. For one item of 8 channels the payload is 4 + 17 + 46 = 67 bytes, so
            // the prefix holds 71. The CRC is taken over the payload alone, before its own bytes
            // are added.
            PutVariable.PutUint32(ref data, ((uint)fileBuild.Count + 4));
            uint crc = CRC32.GetCrc_FromByteList(fileBuild);
            PutVariable.PutCrc32(ref fileBuild, crc);
            data.AddRange(fileBuild);
            return data;
        }

        /// <summary>
        /// Modifies the caller's list in place, dropping trailing bytes past the stated length and
        /// the 4-byte prefix. Throws on a CRC mismatch, on a payload shorter than the fixed part,
        /// on a payload that is not the fixed part plus whole items, and on a version byte other
        /// than First.
        /// </summary>
        public static file_lcf_v1_t FromBinary(List<byte> binaryData)

        {

            // Fixed part of the payload without the length prefix: 4 + 17 + 4 = 25 bytes.
            int dataMinLen = 0
                + 1              //file version
                + 1              //Mode
                + 1              //Flag
                + 1              //Light Index

                + 17             //Light GUID value
                + 4;             //CRC size

            // Each item is 46 bytes, and its 40 channel bytes hold 8 channel records of 5 bytes
            // each (index, PWM, DAC), as ToBinary writes them.
            int itemLen = 0
                + 1             //ItemFlag
                + 4             //TimeStamp
                + 1             //Ramp
                + 40            //channel Settings
                ;

            // Byte offsets within the payload once the prefix is removed. Item fields start at 21,
            // right after the 4 header bytes and the 17 GUID bytes, and later items shift by i *
            // itemLen.
            int FileVersion = 0;
            int Mode = 1;
            int Flag = 2;
            int LightIndex = 3;
            int LightGUID = 4;

            int ItemFlag = 21;
            int TimeStamp = 22;
            int Ramp = 26;
            int channel_index = 27;
            int channel_PWM = 28;
            int channel_DAC = 30;

            file_lcf_v1_t fileStructure = new file_lcf_v1_t();
            uint dataSize = GetVariable.GetUint32(binaryData, 0);

            //Remove extra character
            if (binaryData.Count > (dataSize + 4))
            {
                // Bytes past the prefix plus dataSize are dropped. For example, with a 71-byte
                // payload in an 80-byte buffer, the 5 bytes from index 75 onward are removed.
                var extra = (int)dataSize + 4;
                var rangeToRemove = (int)(binaryData.Count - (dataSize + 4));
                binaryData.RemoveRange(extra, rangeToRemove);
            }

            //Remove first 4 character
            if (binaryData.Count > 4)
            {
                // The prefix is stripped only when more than 4 bytes remain, so a buffer of 4
                // bytes or fewer reaches the CRC check unchanged.
                binaryData.RemoveRange(0, 4);
            }


            CRC_32 CRC32 = new CRC_32();
            // The payload, including its trailing CRC, must give a CRC of zero. This runs before
            // the size checks.
            if (CRC32.GetCrc_FromByteList(binaryData) != 0)
            { throw new Exception("Bad CRC"); }

            if (binaryData.Count < dataMinLen)
            { throw new Exception("Bad size"); }

            // Example: a 117-byte payload gives (117 - 25) % 46 = 0, which is two items, while 118
            // bytes fails.
            if (((binaryData.Count - dataMinLen) % itemLen) != 0)
            { throw new Exception("Bad size"); }

            // Single-byte fields are read through GetUint16 and cast to byte. FileVersion is not
            // assigned from the data, so the result keeps the constructor's First.
            if ((byte)GetVariable.GetUint16(binaryData, FileVersion) /*headerFormatVersion*/ != (byte)file_lcf_v1_t.LightFileVersion.First)
            { throw new Exception("Invalid data version"); }


            fileStructure.Mode = (byte)GetVariable.GetUint16(binaryData, Mode);
            fileStructure.Flag = (byte)GetVariable.GetUint16(binaryData, Flag);
            fileStructure.LightIndex = (byte)GetVariable.GetUint16(binaryData, LightIndex);

            for (int i = 0; i < 17; i++)
            {
                fileStructure.LightGuid[i] = binaryData[LightGUID + i];
            }
            // Reads the items the file holds, 20 at most, each of 8 channels; the headers after a
            // shorter file's items stay unused.
            for (int i = 0; i < GrowLight_SW_Multi.Constants_Data.Int_Numbers.Max_Count_of_List && i < (binaryData.Count - dataMinLen) / itemLen; i++)
            {
                fileStructure.ChannelHeader[i].ItemFlag = (byte)GetVariable.GetUint16(binaryData, ItemFlag + (i * itemLen));
                fileStructure.ChannelHeader[i].TimeStamp = GetVariable.GetUint32(binaryData, TimeStamp + (i * itemLen));
                fileStructure.ChannelHeader[i].Ramp = (byte)GetVariable.GetUint16(binaryData, Ramp + (i * itemLen));

                for (int j = 0; j < GrowLight_SW_Multi.Constants_Data.Int_Numbers.Number_Of_Channels; j++)
                {
                    // Example: in item 1, channel 2 has its index at 27 + 46 + 10 = 83, its PWM at
                    // 84 and its DAC at 86.
                    fileStructure.ChannelHeader[i].ChannelData[j].ChannelIndex = (byte)GetVariable.GetUint16(binaryData, channel_index + (i * itemLen) + (j * 5));
                    fileStructure.ChannelHeader[i].ChannelData[j].PWM = GetVariable.GetUint16(binaryData, channel_PWM + (i * itemLen) + (j * 5));
                    fileStructure.ChannelHeader[i].ChannelData[j].DAC = GetVariable.GetUint16(binaryData, channel_DAC + (i * itemLen) + (j * 5));
                }

            }

            return fileStructure;

        }
    }

    /// <summary>
    /// In-memory form of one light configuration file. Mode and Flag hold the raw byte values of
    /// LightMode and LightFlag, and ChannelHeader holds the timed items in write order.
    /// </summary>
    public class file_lcf_v1_t
    {
        public uint CRCOffset;
        public byte FileVersion = (byte)LightFileVersion.First;
        public byte Mode;
        public byte Flag;
        public byte LightIndex;
        public byte[] LightGuid = new byte[17];
        public List<file_lcf_v1_itemHeader_t> ChannelHeader = new List<file_lcf_v1_itemHeader_t>();

        public uint CRC;

        //File version
        public enum LightFileVersion : byte
        {
            First = 0x01,
            Second = 0x02
        }

        //Flags
        public enum LightFlag : byte
        {
            Light_Index = 0x00,
            Light_GUID = 0x01
        }

        //Mode
        public enum LightMode : byte
        {
            Manual = 0x00,
            Automatic = 0x01
        }

        //CTor
        public file_lcf_v1_t()
        {
            CRCOffset = 0;
            FileVersion = (byte)LightFileVersion.First;
            Mode = 0;
            Flag = 0;
            LightIndex = 0;
            // Pre-creates default headers, each with its full set of channel records; FromBinary
            // assigns into these by index instead of adding new ones.
            for (int i = 0; i < GrowLight_SW_Multi.Constants_Data.Int_Numbers.Max_Count_of_List; i++)
            {
                ChannelHeader.Add(new file_lcf_v1_itemHeader_t());
            }
        }

        /// <summary>
        /// Builds exactly header default items, and ToBinary writes that many; zero gives a file
        /// with no items.
        /// </summary>
        public file_lcf_v1_t(int header)
        {
            CRCOffset = 0;
            FileVersion = (byte)LightFileVersion.First;
            Mode = 0;
            Flag = 0;
            LightIndex = 0;
            for (int i = 0; i < header; i++)
            {
                ChannelHeader.Add(new file_lcf_v1_itemHeader_t());
            }
        }

        /// <summary>
        /// Keeps the caller's GUID array itself, not a copy, and ToBinary writes its full length.
        /// </summary>
        public file_lcf_v1_t(uint _CRCOffset, byte _FileVersion, byte _Mode, byte _Flag, byte _LightIndex, byte[] _LightGUID)
        {
            CRCOffset = _CRCOffset;
            FileVersion = _FileVersion;
            Mode = _Mode;
            Flag = _Flag;
            LightIndex = _LightIndex;
            LightGuid = _LightGUID;
            for (int i = 0; i < GrowLight_SW_Multi.Constants_Data.Int_Numbers.Max_Count_of_List; i++)
            {
                ChannelHeader.Add(new file_lcf_v1_itemHeader_t());
            }
        }

        /// <summary>
        /// Holds only the given header, so ToBinary writes a single item.
        /// </summary>
        public file_lcf_v1_t(uint _CRCOffset, byte _FileVersion, byte _Mode, byte _Flag, byte _LightIndex, byte[] _LightGUID, file_lcf_v1_itemHeader_t _header)
        {
            CRCOffset = _CRCOffset;
            FileVersion = _FileVersion;
            Mode = _Mode;
            Flag = _Flag;
            LightIndex = _LightIndex;
            LightGuid = _LightGUID;
            ChannelHeader.Add(_header);
        }


    }




    /// <summary>
    /// One timed item. ItemFlag takes Item_Flag_Uses values, TimeStamp is written as 4 bytes and
    /// Ramp as 1, and the channel records follow.
    /// </summary>
    public class file_lcf_v1_itemHeader_t
    {
        //Item Flags
        public enum Item_Flag_Uses : byte
        {
            Not_used = 0,
            Periodic_daily_event = 1
        }

        public byte ItemFlag;
        public uint TimeStamp;
        public byte Ramp;
        public List<file_lcf_v1_ChannelSettings_t> ChannelData = new List<file_lcf_v1_ChannelSettings_t>();

        public file_lcf_v1_itemHeader_t()
        {
            ItemFlag = 0;
            TimeStamp = 0;
            Ramp = 0;
            // Channel records get indexes from 0 upward, with zero PWM and DAC.
            for (int i = 0; i < GrowLight_SW_Multi.Constants_Data.Int_Numbers.Number_Of_Channels; i++)
            {
                ChannelData.Add(new file_lcf_v1_ChannelSettings_t((byte)i));
            }

        }

        public file_lcf_v1_itemHeader_t(byte _ItemFlag, uint _TimeStamp, byte _Ramp)
        {
            ItemFlag = _ItemFlag;
            TimeStamp = _TimeStamp;
            Ramp = _Ramp;
            for (int i = 0; i < GrowLight_SW_Multi.Constants_Data.Int_Numbers.Number_Of_Channels; i++)
            {
                ChannelData.Add(new file_lcf_v1_ChannelSettings_t((byte)i));
            }
        }

        /// <summary>
        /// Holds one channel record only, so ToBinary writes this item as 1 + 4 + 1 + 5 = 11 bytes;
        /// the same holds for the constructor below.
        /// </summary>
        public file_lcf_v1_itemHeader_t(byte _ItemFlag, uint _TimeStamp, byte _Ramp, byte _ChannelIndex, ushort _PWM, ushort _DAC)
        {
            ItemFlag = _ItemFlag;
            TimeStamp = _TimeStamp;
            Ramp = _Ramp;
            ChannelData.Add(new file_lcf_v1_ChannelSettings_t(_ChannelIndex, _PWM, _DAC));
        }

        public file_lcf_v1_itemHeader_t(byte _ItemFlag, uint _TimeStamp, byte _Ramp, file_lcf_v1_ChannelSettings_t _setting)
        {
            ItemFlag = _ItemFlag;
            TimeStamp = _TimeStamp;
            Ramp = _Ramp;
            ChannelData.Add(_setting);
        }

    }

    /// <summary>
    /// One channel setting, written as 5 bytes: the index byte, then PWM and DAC as 16-bit values.
    /// </summary>
    public class file_lcf_v1_ChannelSettings_t
    {
        public byte ChannelIndex;
        public ushort PWM;
        public ushort DAC;

        public file_lcf_v1_ChannelSettings_t(byte _ChannelIndex)
        {
            ChannelIndex = _ChannelIndex;
            PWM = 0;
            DAC = 0;
        }

        public file_lcf_v1_ChannelSettings_t(byte _ChannelIndex, ushort _PWM, ushort _DAC)
        {
            ChannelIndex = _ChannelIndex;
            PWM = _PWM;
            DAC = _DAC;
        }

    }

}
