/*
 * Generic helpers that turn an object of type T into XML text with XmlSerializer and back,
 * building a new serializer on each call. FromXml reads through an XmlReader with DTD processing
 * prohibited and no resolver, so a document containing a DTD raises an exception instead of being
 * processed. ToXml writes into a StringWriter, so the XML declaration names UTF-16 as the
 * encoding.
 */
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace GrowLight_SW_Multi.Utils
{
    public static class XML_WriterReader<T>
    {

        public static T FromXml(string xml)
        {
            using (StringReader stringReader = new StringReader(xml))
            {
                var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
                using (XmlReader xmlReader = XmlReader.Create(stringReader, settings))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(T));
                    return (T)serializer.Deserialize(xmlReader);
                }
            }
        }

        public static string ToXml(T obj)
        {
            using (var stringwriter = new System.IO.StringWriter(new System.Text.StringBuilder()))
            {
                var serializer = new XmlSerializer(typeof(T));
                serializer.Serialize(stringwriter, obj);
                return stringwriter.ToString();
            }
        }
    }
}
