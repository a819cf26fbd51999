/*
 * Keeps a log of errors in an XML report file. WriteBug gets the existing list through ReadBug,
 * appends the new Error, serialises the whole list and writes it back. ReadBug returns the
 * deserialised list, or null when there is nothing to read or any step fails. Every exception on
 * these paths is caught.
 */
using GrowLight_SW_Multi.Utils.Files;
using System;
using System.Collections.Generic;
using GrowLight_SW_Multi.Constants_Data;

namespace GrowLight_SW_Multi.Utils.Report
{
    public static class ReportBugControl
    {
        /// <summary>
        /// A read failure is treated like an empty file, so the list restarts with only this error.
        /// A serialisation failure returns an empty string, which WriteBug still writes.
        /// </summary>
        private static string CreateReport(Error bug)
        {

            try
            {

                List<Error> bugsRead = ReadBug();

                if(bugsRead == null)
                {
                    bugsRead = new List<Error>();
                }

                bugsRead.Add(bug);

               return  XML_WriterReader<List<Error>>.ToXml(bugsRead);

            }
            catch
            {
                return "";
            }

        }

        /// <summary>
        /// ThreadStatic gives each thread its own flag, so only re-entry on the same thread is
        /// blocked; calls on other threads are not.
        /// </summary>
        [ThreadStatic]
        private static bool writing;

        /// <summary>
        /// Never throws; write failures are swallowed. A failure to read or write the report file
        /// itself calls WriteBug again, and that call returns at once.
        /// </summary>
        public static void WriteBug(Error bug)
        {
            if (writing)
            {
                return;
            }
            writing = true;
            try
            {
                File_Controls.WriteFile(Strings.LightDrop_Report_Directory, Strings.Light_ReportBug_file, CreateReport(bug));
            }
            catch
            {

            }
            finally
            {
                writing = false;
            }
           
        }

        public static List<Error> ReadBug()
        {
            try
            {
                string readString = File_Controls.ReadFile(Strings.LightDrop_Report_Directory, Strings.Light_ReportBug_file);

                List<Error> bugsRead = null;



                // Empty or missing content gives null rather than an empty list.
                if (readString != string.Empty && readString != null)
                {
                    bugsRead = XML_WriterReader<List<Error>>.FromXml(readString);
                }

                return bugsRead;

            }
            catch
            {
                return null;
            }

        }
    }

    /// <summary>
    /// The parameterless constructor and public setters let XmlSerializer rebuild each entry.
    /// </summary>
    public class Error
    {
        public Error() { }
        public Error(DateTime time, string ex)
        {
            Time = time;
            Ex = ex;
        }

        public DateTime Time { get; set; }
        public string Ex { get; set; }
    }    
}
