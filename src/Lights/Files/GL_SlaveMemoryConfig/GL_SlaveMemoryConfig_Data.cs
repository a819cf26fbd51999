/*
 * Holds a slave's channel configuration: a set name plus, for each channel, a name and maximum and
 * initial current and PWM values. It converts this to and from a length-prefixed, CRC-protected
 * binary image and to and from XML. ToBinary writes a 4-byte length, then the version, channel
 * count, set name, one fixed-size record per channel and a CRC32 of everything after the length.
 * FromBinary trims the input to that length and strips the prefix. It then checks CRC, size,
 * version and record count in turn and reads the records back at fixed offsets. Both methods must
 * keep the same field order and name width.
 */
using CommunicationLibrary.Communication.Utils.CRC;
using CommunicationLibrary.Communication.Utils.Variables;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace GrowLight_SW_Multi.Lights.Files.GL_SlaveMemoryConfig
{
    public class GL_SlaveMemoryConfig_Data
    {
        public const UInt16 Version_const = 1;
        //Data for SlaveMemoryConfig
        public const int maxNameLength = 32;
        /// <summary>
        /// Set only by FromBinary; ToBinary writes ChannelData.Count instead.
        /// </summary>
        public UInt16 numberOfChannels;
        public UInt16 Version = Version_const;
        public string Name = "";
        public List<GL_SlaveMemoryConfig_DataItem> ChannelData = new List<GL_SlaveMemoryConfig_DataItem>();

        public GL_SlaveMemoryConfig_Data()
        {
            ChannelData = new List<GL_SlaveMemoryConfig_DataItem>();
        }

        /// <summary>
        /// Fills ChannelData with that many zeroed items.
        /// </summary>
        public GL_SlaveMemoryConfig_Data(UInt32 numberOfChannels)
        {
            ChannelData = new List<GL_SlaveMemoryConfig_DataItem>();
            for (int i = 0; i < numberOfChannels; i++)
            {
                ChannelData.Add(new GL_SlaveMemoryConfig_DataItem());
            }
        }

        /// <summary>
        /// The length prefix counts the content plus the 4 CRC bytes but not itself. With two
        /// channels the content is 4 + 32 + 2 × 40 = 116 bytes, the prefix says 120, and the result
        /// is 124 bytes.
        /// </summary>
        public static List<byte> ToBinary(GL_SlaveMemoryConfig_Data GL_SlaveMemoryConfig_Data_Obj)
        {
            List<byte> result = new List<byte>();
            List<byte> content = new List<byte>();
            CRC_32 crc = new CRC_32();
            PutVariable.PutUint16(ref content, GL_SlaveMemoryConfig_Data_Obj.Version);
            PutVariable.PutUint16(ref content, (UInt16)GL_SlaveMemoryConfig_Data_Obj.ChannelData.Count);
            PutVariable.PutString(ref content, GL_SlaveMemoryConfig_Data_Obj.Name, GL_SlaveMemoryConfig_Data.maxNameLength);
            foreach (GL_SlaveMemoryConfig_DataItem item in GL_SlaveMemoryConfig_Data_Obj.ChannelData)
            {
                PutVariable.PutString(ref content, item.Name, GL_SlaveMemoryConfig_Data.maxNameLength);
                PutVariable.PutUint16(ref content, item.MaxCurrent_value);
                PutVariable.PutUint16(ref content, item.MaxPWM_value);
                PutVariable.PutUint16(ref content, item.InitialCurrent_value);
                PutVariable.PutUint16(ref content, item.InitialPWM_value);
            }
            PutVariable.PutUint32(ref result, (UInt32)(content.Count + 4));
            // The CRC is taken before it is appended, so it covers only version, count, name and
            // records.
            UInt32 crc_result = crc.GetCrc_FromByteList(content);
            PutVariable.PutCrc32(ref content, crc_result);
            result.AddRange(content);
            return result;
        }

        /// <summary>
        /// Reads the layout that ToBinary writes. The passed list is changed in place: bytes past
        /// the stated length are removed, and so is the prefix.
        /// </summary>
        public static GL_SlaveMemoryConfig_Data FromBinary(List<byte> binaryData)
        {
            // Each record is a 32-byte name and four 2-byte values. The header figure counts
            // version, count, name and the trailing CRC, so a valid payload is 40 + n × 40 bytes.
            int OneRecordLength = GL_SlaveMemoryConfig_Data.maxNameLength + 4 * 2;
            int HeaderLength = 8 + GL_SlaveMemoryConfig_Data.maxNameLength;
            int OffsetVersion = 0;
            int OffsetItemCount = 2;
            int OffsetName = 4;
            int OffsetDataPosition = OffsetName + GL_SlaveMemoryConfig_Data.maxNameLength;
            UInt32 fileLength = GetVariable.GetUint32(binaryData, 0);
            // Trailing bytes are dropped before the CRC is computed, so they do not affect the
            // check.
            if (binaryData.Count > (fileLength + 4))
            {
                binaryData.RemoveRange((int)fileLength + 4, (int)(binaryData.Count - (fileLength + 4)));
            }
            if (binaryData.Count > 4)
            {
                binaryData.RemoveRange(0, 4);
            }
            CRC_32 crc = new CRC_32();
            UInt32 crc_result = crc.GetCrc_FromByteList(binaryData);
            // The CRC runs over the payload including its stored CRC, and the check expects that
            // to give zero. A payload whose stored CRC does not match fails here, before any size
            // checks.
            if (crc_result != 0)
            {
                throw new Exception("Bad CRC");
            }
            if (binaryData.Count < HeaderLength)
            {
                throw new Exception("Bad size");
            }
            if (((binaryData.Count - HeaderLength) % OneRecordLength) != 0)
            {
                throw new Exception("Bad size");
            }
            if (GetVariable.GetUint16(binaryData, OffsetVersion) != Version_const)
            {
                throw new Exception("Invalid data version");
            }
            // For a 120-byte payload, (120 − 40) / 40 = 2, which must equal the stored channel
            // count.
            if (((binaryData.Count - HeaderLength) / OneRecordLength) != GetVariable.GetUint16(binaryData, OffsetItemCount))
            {
                throw new Exception("Invalid data in file");
            }
            GL_SlaveMemoryConfig_Data GL_SlaveMemoryConfig_Data_Obj = new GL_SlaveMemoryConfig_Data();
            GL_SlaveMemoryConfig_Data_Obj.numberOfChannels = GetVariable.GetUint16(binaryData, OffsetItemCount);
            GL_SlaveMemoryConfig_Data_Obj.Name = GetVariable.GetString(binaryData, OffsetName, GL_SlaveMemoryConfig_Data.maxNameLength);
            // Record i starts at byte 36 + i × 40. The trailing CRC bytes are never read as data.
            for (int i = 0; i < GL_SlaveMemoryConfig_Data_Obj.numberOfChannels; i++)
            {
                string iName = GetVariable.GetString(binaryData, OffsetDataPosition + (i * OneRecordLength), GL_SlaveMemoryConfig_Data.maxNameLength);
                UInt16 iMaxCurrent_value = GetVariable.GetUint16(binaryData, OffsetDataPosition + (i * OneRecordLength) + GL_SlaveMemoryConfig_Data.maxNameLength);
                UInt16 iMaxPWM_value = GetVariable.GetUint16(binaryData, OffsetDataPosition + (i * OneRecordLength) + GL_SlaveMemoryConfig_Data.maxNameLength + 2);
                UInt16 iInitialCurrent_value = GetVariable.GetUint16(binaryData, OffsetDataPosition + (i * OneRecordLength) + GL_SlaveMemoryConfig_Data.maxNameLength + 4);
                UInt16 iInitialPWM_value = GetVariable.GetUint16(binaryData, OffsetDataPosition + (i * OneRecordLength) + GL_SlaveMemoryConfig_Data.maxNameLength + 6);
                GL_SlaveMemoryConfig_Data_Obj.ChannelData.Add(new GL_SlaveMemoryConfig_DataItem(iName, iMaxCurrent_value, iMaxPWM_value, iInitialCurrent_value, iInitialPWM_value));
            }
            return GL_SlaveMemoryConfig_Data_Obj;
        }

        /// <summary>
        /// Serializes the public fields with XmlSerializer. FromXML reverses this, which needs the
        /// parameterless constructor.
        /// </summary>
        public static string ToXml(GL_SlaveMemoryConfig_Data obj)
        {
            using (StringWriter textWriter = new StringWriter())
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(GL_SlaveMemoryConfig_Data));
                xmlSerializer.Serialize(textWriter, obj);
                return textWriter.ToString();
            }
        }

        public static GL_SlaveMemoryConfig_Data FromXML(string xml)
        {
            using (StringReader textReader = new StringReader(xml))
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(GL_SlaveMemoryConfig_Data));
                return (GL_SlaveMemoryConfig_Data)xmlSerializer.Deserialize(textReader);
            }
        }
    }

    /// <summary>
    /// One channel record. The binary format takes the name width from the container's
    /// maxNameLength, not from this class's MaxNameLength.
    /// </summary>
    public class GL_SlaveMemoryConfig_DataItem
    {
        public const int MaxNameLength = 32;
        public string Name = "";
        public UInt16 MaxCurrent_value;
        public UInt16 MaxPWM_value;
        public UInt16 InitialCurrent_value;
        public UInt16 InitialPWM_value;

        public GL_SlaveMemoryConfig_DataItem()
        {
            Name = "";
            MaxCurrent_value = 0;
            MaxPWM_value = 0;
            InitialCurrent_value = 0;
            InitialPWM_value = 0;
        }

        public GL_SlaveMemoryConfig_DataItem(string Name, UInt16 MaxCurrent_value, UInt16 MaxPWM_value, UInt16 InitialCurrent_value, UInt16 InitialPWM_value)
        {
            this.Name = Name;
            this.MaxCurrent_value = MaxCurrent_value;
            this.MaxPWM_value = MaxPWM_value;
            this.InitialCurrent_value = InitialCurrent_value;
            this.InitialPWM_value = InitialPWM_value;
        }
    }

}
