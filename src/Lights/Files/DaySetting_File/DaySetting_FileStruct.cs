/*
 * Saves day schedule settings as XML through XmlSerializer. DaySetting_FileStruct and
 * DaySetting_FileStruct_v2 each hold a light GUID string, a mode string and a list of items, and
 * v2 adds a channel type. Each item holds a state, a timestamp string and per-output PWM and DAC
 * values kept as text.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace GrowLight_SW_Multi.Lights.Files.DaySetting_File
{
    public class DaySetting_FileStruct
    {
        public List<DaySetting_SaveItem_Data> Item;
        public string LightHwGUIDst = "";
        public string LightMode = "";

        /// <summary>
        /// XmlSerializer builds objects through this parameterless constructor, and creating Item
        /// here gives deserialized items a list to fill.
        /// </summary>
        public DaySetting_FileStruct()
        {
            Item = new List<DaySetting_SaveItem_Data>();
        }

        /// <summary>
        /// Writes the object's public fields into an XML string; FromXML parses such a string and
        /// casts the result back to this type.
        /// </summary>
        public static string ToXml(DaySetting_FileStruct obj)
        {
            using (StringWriter textWriter = new StringWriter())
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(DaySetting_FileStruct));
                xmlSerializer.Serialize(textWriter, obj);
                return textWriter.ToString();
            }
        }

        public static DaySetting_FileStruct FromXML(string xml)
        {
            using (StringReader textReader = new StringReader(xml))
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(DaySetting_FileStruct));
                return (DaySetting_FileStruct)xmlSerializer.Deserialize(textReader);
            }
        }
    }

    public class DaySetting_FileStruct_v2
    {
        /// <summary>
        /// This is the only field v2 adds. The versions are separate classes, so each FromXML
        /// expects the root element its own class writes.
        /// </summary>
        public Groups.Config.LightChannelTypes_t Type;
        public List<DaySetting_SaveItem_Data> Item;
        public string LightHwGUIDst = "";
        public string LightMode = "";

        public DaySetting_FileStruct_v2()
        {
            Item = new List<DaySetting_SaveItem_Data>();
        }

        public static string ToXml(DaySetting_FileStruct_v2 obj)
        {
            using (StringWriter textWriter = new StringWriter())
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(DaySetting_FileStruct_v2));
                xmlSerializer.Serialize(textWriter, obj);
                return textWriter.ToString();
            }
        }

        public static DaySetting_FileStruct_v2 FromXML(string xml)
        {
            using (StringReader textReader = new StringReader(xml))
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(DaySetting_FileStruct_v2));
                return (DaySetting_FileStruct_v2)xmlSerializer.Deserialize(textReader);
            }
        }
    }


    public class DaySetting_SaveItem_Data
    {
        public string ItemState = "";
        public string TimeStamp;
        public List<DaySetting_Item_Channel_Data> Channel;


        public DaySetting_SaveItem_Data()
        {
            Channel = new List<DaySetting_Item_Channel_Data>();
        }

    }

    public class DaySetting_Item_Channel_Data
    {
        public byte OutputIndex;
        /// <summary>
        /// PWM and DAC values are kept as text, starting at "0".
        /// </summary>
        public string ValuePwm = "0";
        public string ValueDac = "0";

        public DaySetting_Item_Channel_Data()
        {

        }
    }
}
