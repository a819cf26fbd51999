/*
 * Loads the program's change log, a list of version and change-log pairs, by deserialising the XML
 * text held in the Report_Update resource. A missing resource or any parse error gives null.
 */
using System.Collections.Generic;

using GrowLight_SW_Multi.Properties;
namespace GrowLight_SW_Multi.Utils.Update
{
    public static class Update_Control
    {
        public static List<Update> ReadUpdate()
        {
            List<Update> updatesRead = null;
            try
            {
                //Read resources
                if (Resources.Report_Update != null)
                {
                    updatesRead = XML_WriterReader<List<Update>>.FromXml(Resources.Report_Update);
                }
                return updatesRead;
            }
            catch
            {
                return null;
            }
        }
    }

    /// <summary>
    /// The parameterless constructor and public setters let XmlSerializer fill each entry.
    /// </summary>
    public class Update
    {
        public Update() { }
        public Update(string version, string changeLog)
        {
            Version = version;
            ChangeLog = changeLog;
        }
        public string Version { get; set; }
        public string ChangeLog { get; set; }
    }
}
