/*
 * Static helpers for text files given as a directory plus a file name. FileExist, CreateDirectory
 * and CreateFile report failure as false instead of throwing. WriteFile overwrites an existing
 * file; otherwise it first creates the directory and an empty file, then writes. ReadFile returns
 * the file's text, null when the file is missing, or an empty string when reading fails. Write and
 * read exceptions are logged through ReportBugControl.WriteBug instead of being rethrown.
 */
using GrowLight_SW_Multi.Utils.Report;
using System;
using System.IO;


namespace GrowLight_SW_Multi.Utils.Files
{ /// <summary>
  /// Store file function
  /// </summary>
    public static class File_Controls
    {
        /// <summary>
        /// Test if file exist
        /// </summary>
        /// <param name="pathToDirectory">Directory Path Where File Schould Be</param>
        /// <param name="pathToFile">File name</param>
        /// <returns></returns>
        public static bool FileExist(string pathToDirectory, string pathToFile)
        {
            bool rv = false;
            try
            {
                if (Directory.Exists(pathToDirectory))
                {
                    // The full path is the directory and the name joined by one backslash, so
                    // "C:\data" and "cfg.txt" give "C:\data\cfg.txt".
                    if (File.Exists(pathToDirectory + "\\" + pathToFile))
                    {
                        rv = true;
                    }
                    else
                    {
                        rv = false;
                    }
                }
                else
                {
                    rv = false;
                }
            }
            catch
            {
                // Any exception gives false, the same result as a missing file.
                rv = false;
            }
            return rv;
        }
        /// <summary>
        /// Create One or More Directories 
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static bool CreateDirectory(string path)
        {
            try
            {
                // An existing directory also counts as success, and Directory.CreateDirectory also
                // creates any missing parent directories.
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                    return true;
                }
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Create File
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static bool CreateFile(string path)
        {
            try
            {
                if (!File.Exists(path))
                {
                    // Writes an empty file only when none exists, so an existing file is left as
                    // it is and still returns true.
                    File.WriteAllText(path, "");
                    return true;
                }
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Write File Function
        /// </summary>
        /// <param name="pathToDirectory"></param>
        /// <param name="pathToFile"></param>
        /// <param name="writeData"></param>
        public static void WriteFile(string pathToDirectory, string pathToFile, string writeData)
        {
            try
            {
                if (FileExist(pathToDirectory, pathToFile))
                {
                    // FileMode.Create truncates the existing file, so the old content is replaced,
                    // not appended to.
                    using (StreamWriter writer = new StreamWriter(new FileStream(pathToDirectory + "\\" + pathToFile, System.IO.FileMode.Create, System.IO.FileAccess.Write)))
                    {
                        writer.Write(writeData);
                    }
                }
                else
                {
                    // Because && short-circuits, the file is created only after the directory step
                    // returns true, and the text is written only when both steps succeed.
                    if (CreateDirectory(pathToDirectory) && CreateFile(pathToDirectory + "\\" + pathToFile))
                    {
                        File.WriteAllText(pathToDirectory + "\\" + pathToFile, writeData);
                    }
                }
            }
            catch (Exception e)
            {
                // The caller gets no return value or exception, so a failed write shows up only in
                // the bug report.
                ReportBugControl.WriteBug(new GrowLight_SW_Multi.Utils.Report.Error() { Time = DateTime.Now, Ex = e.ToString() });
            }
        }
        /// <summary>
        /// Read File Data
        /// </summary>
        /// <param name="pathToDirectory">Path to Directory</param>
        /// <param name="pathToFile">Path to File</param>
        /// <returns></returns>
        public static string ReadFile(string pathToDirectory, string pathToFile)
        {
            string rv = "";
            try
            {
                //test if exist
                if (FileExist(pathToDirectory, pathToFile))
                {
                    using (StreamReader reader = new StreamReader(new FileStream(pathToDirectory + "\\" + pathToFile, FileMode.Open, FileAccess.Read)))
                    {
                        rv = reader.ReadToEnd();
                    }
                    return rv;
                }
                else
                {
                    // A missing file gives null but a failed read gives "", and an existing empty
                    // file also gives "", so callers must check for null to detect absence.
                    return null;
                }
            }
            catch (Exception e)
            {
                ReportBugControl.WriteBug(new GrowLight_SW_Multi.Utils.Report.Error()
                {
                    Time = DateTime.Now,
                    Ex = e.ToString()
                });
                return "";
            }

        }
    }
}
