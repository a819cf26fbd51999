/*
 * Converts the version 2 slave memory configuration to and from a length-prefixed binary form with
 * a CRC-32, and to and from XML. ToBinary writes the version, the channel count, a 32-byte name,
 * the power control flag, the total power and one 44-byte record per channel. FromBinary trims and
 * strips the prefix, validates the CRC, size, version and count, then reads fields at fixed
 * offsets. The count written comes from ChannelData, while the count read back sets
 * numberOfChannels and drives the record loop.
 */
using CommunicationLibrary.Communication.Utils.CRC;
using CommunicationLibrary.Communication.Utils.Variables;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace GrowLight_SW_Multi.Lights.Files.GL_SlaveMemoryConfig
{
    public class GL_SlaveMemoryConfig_Data_v2
    {
        public const ushort Version_const = 2;
        public const int maxNameLength = 32;

        public ushort Version = Version_const;
        public ushort numberOfChannels;
        public string Name = "";
        public byte UsePowerControlFlag;
        public float TotalMaxPower;

        public List<GL_SlaveMemoryConfig_DataItem_v2> ChannelData = new List<GL_SlaveMemoryConfig_DataItem_v2>();

        public GL_SlaveMemoryConfig_Data_v2()
        {
            //use from file
            ChannelData = new List<GL_SlaveMemoryConfig_DataItem_v2>();

        }
        /// <summary>
        /// Pre-fills ChannelData with that many default records; the numberOfChannels field itself
        /// stays zero here.
        /// </summary>
        public GL_SlaveMemoryConfig_Data_v2(uint numberOfChannels)
        {
            //Create new struct for file or Device backup
            ChannelData = new List<GL_SlaveMemoryConfig_DataItem_v2>();

            for (int i = 0; i < numberOfChannels; i++)
            {
                ChannelData.Add(new GL_SlaveMemoryConfig_DataItem_v2());
            }
        }

        public static List<byte> ToBinary(GL_SlaveMemoryConfig_Data_v2 GL_SlaveMemoryConfig_Data_Obj)

        {
            List<byte> data = new List<byte>();
            List<byte> fileBuild = new List<byte>();
            CRC_32 CRC32 = new CRC_32();

            PutVariable.PutUint16(ref fileBuild, GL_SlaveMemoryConfig_Data_Obj.Version);
            // The count comes from ChannelData.Count, not numberOfChannels, so the list decides
            // how many records follow.
            PutVariable.PutUint16(ref fileBuild, (ushort)GL_SlaveMemoryConfig_Data_Obj.ChannelData.Count);
            // The name fills a field of maxNameLength bytes; the read offsets assume exactly 32
            // bytes here.
            PutVariable.PutString(ref fileBuild, GL_SlaveMemoryConfig_Data_Obj.Name, maxNameLength);
            fileBuild.Add(GL_SlaveMemoryConfig_Data_Obj.UsePowerControlFlag);
            PutVariable.PutFloat(ref fileBuild, GL_SlaveMemoryConfig_Data_Obj.TotalMaxPower);

            //Add Channel data
            foreach (var item in GL_SlaveMemoryConfig_Data_Obj.ChannelData)
            {
                PutVariable.PutString(ref fileBuild, item.Name, maxNameLength);
                PutVariable.PutUint16(ref fileBuild, item.MaxCurrent_value);
                PutVariable.PutUint16(ref fileBuild, item.MaxPWM_value);
                PutVariable.PutUint16(ref fileBuild, item.InitialCurrent_value);
                PutVariable.PutUint16(ref fileBuild, item.InitialPWM_value);
                PutVariable.PutFloat(ref fileBuild, item.MaxChannelPower);
            }

            // Example: three channels give 41 + 3 * 44 = 173 bytes before the CRC, so the prefix
            // holds 177.
            PutVariable.PutUint32(ref data, (uint)fileBuild.Count + 4);
            uint crc = CRC32.GetCrc_FromByteList(fileBuild);
            PutVariable.PutCrc32(ref fileBuild, crc);
            data.AddRange(fileBuild);


            return data;
        }

        /// <summary>
        /// Modifies the caller's list in place, dropping bytes past the stated length and the
        /// 4-byte prefix. Throws on a CRC mismatch, on a payload under 45 bytes or not 45 plus
        /// whole 44-byte records, on a version other than 2, and when the record count disagrees
        /// with the stored channel count.
        /// </summary>
        public static GL_SlaveMemoryConfig_Data_v2 FromBinary(List<byte> binaryData)
        {

            int itemLen = maxNameLength + 8 + 4;   //name, four uint16 values, max channel power

            // Fixed part without the prefix: 32 + 2 + 2 + 1 + 4 + 4 = 45 bytes, which is the
            // 41-byte header plus the CRC.
            int dataMinLen = 0
              + maxNameLength   // state chaaracters
              + 2              //version uint16
              + 2              //displayChannels uint16_t
              + 1              //Control Light by Power boolean
              + 4              //Total Max Power
              + 4;             //CRC size

            // Payload offsets once the prefix is removed: the name spans 4 to 35, the flag byte
            // sits at 36, the total power float spans 37 to 40, and channel records begin at 41.
            int versionOffset = 0;
            int numberOfChannelsOffset = 2;
            int nameOffset = 4;
            int usePowerControlOffset = 36;
            int totalMaxPowerOffset = 37;
            int channelDataOffset = 41;


            uint dataSize = GetVariable.GetUint32(binaryData, 0);

            //Remove extra character
            if (binaryData.Count > dataSize + 4)
            {
                var extra = (int)dataSize + 4;
                var rangeToRemove = binaryData.Count - (dataSize + 4);
                binaryData.RemoveRange(extra, (int)rangeToRemove);
            }

            //Remove first 4 character
            if (binaryData.Count > 4)
            {
                binaryData.RemoveRange(0, 4);
            }


            CRC_32 CRC32 = new CRC_32();
            // The payload, including its trailing CRC, must check to zero.
            if (CRC32.GetCrc_FromByteList(binaryData) != 0)
            { throw new Exception("Bad CRC"); }

            if (binaryData.Count < dataMinLen)
            { throw new Exception("Bad size"); }

            if (((binaryData.Count - dataMinLen) % itemLen) != 0)
            { throw new Exception("Bad size"); }

            if (GetVariable.GetUint16(binaryData, versionOffset) /*headerFormatVersion*/ != Version_const)
            { throw new Exception("Invalid data version"); }

            // Example: a 177-byte payload gives (177 - 45) / 44 = 3 records, so the stored count
            // must be 3.
            if (((binaryData.Count - dataMinLen) / itemLen) != GetVariable.GetUint16(binaryData, numberOfChannelsOffset))
            { throw new Exception("Invalid data in file"); }

            // Version is not read into the object; it keeps its default Version_const, which the
            // check above has already matched.
            GL_SlaveMemoryConfig_Data_v2 fileStructure = new GL_SlaveMemoryConfig_Data_v2
            {
                numberOfChannels = GetVariable.GetUint16(binaryData, numberOfChannelsOffset),
                Name = GetVariable.GetString(binaryData, nameOffset, maxNameLength),       
                UsePowerControlFlag = binaryData[usePowerControlOffset],
                TotalMaxPower = GetVariable.GetFloat(binaryData, totalMaxPowerOffset)
            };

            for (int i = 0; i < fileStructure.numberOfChannels; i++)
            {
                // Record i starts at 41 + i * 44. The name comes first, then the four 16-bit
                // values at +32, +34, +36 and +38, then the channel power float at +40.
                var Name = GetVariable.GetString(binaryData, channelDataOffset + i * itemLen, maxNameLength);
                var MaxCurrent_value = GetVariable.GetUint16(binaryData, channelDataOffset + i * itemLen + maxNameLength);
                var MaxPWM_value = GetVariable.GetUint16(binaryData, channelDataOffset + i * itemLen + maxNameLength + 2);
                var InitialCurrent_value = GetVariable.GetUint16(binaryData, channelDataOffset + i * itemLen + maxNameLength + 4);
                var InitialPWM_value = GetVariable.GetUint16(binaryData, channelDataOffset + i * itemLen + maxNameLength + 6);
                var MaxChannelPower = GetVariable.GetFloat(binaryData, channelDataOffset + i * itemLen + maxNameLength + 8);
                fileStructure.ChannelData.Add(new GL_SlaveMemoryConfig_DataItem_v2(Name, MaxCurrent_value, MaxPWM_value, InitialCurrent_value, InitialPWM_value, MaxChannelPower));
            }

            return fileStructure;
        }

        /// <summary>
        /// The XML holds the public fields, including Version and numberOfChannels; FromXML builds
        /// through the parameterless constructor and fills ChannelData from the XML.
        /// </summary>
        public static string ToXml(GL_SlaveMemoryConfig_Data_v2 obj)
        {
            using (var textWriter = new StringWriter())
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(GL_SlaveMemoryConfig_Data_v2));
                xmlSerializer.Serialize(textWriter, obj);
                return textWriter.ToString();
            }
        }

        public static GL_SlaveMemoryConfig_Data_v2 FromXML(string xml)
        {
            using (var textReader = new StringReader(xml))
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(GL_SlaveMemoryConfig_Data_v2));
                return (GL_SlaveMemoryConfig_Data_v2)xmlSerializer.Deserialize(textReader);
            }
        }
    }
}
