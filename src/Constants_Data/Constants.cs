/*
 * Shared constants: the folders and file names the program keeps its data in, list and channel
 * limits, the default spectrum range, the master index and named boolean flags. The Report,
 * Configuration and Groups folders are all built on the license directory, so changing that one
 * string moves all three.
 */
namespace GrowLight_SW_Multi.Constants_Data
{
    /// <summary>
    /// Folders and file names the program keeps its own data in. Directories carry no trailing
    /// separator, because File_Controls joins directory and file name with "\".
    /// </summary>
    public static class Strings
    {
        public const string Init_Suffix = "";
        public const string Suffix_Spliter = ".";
        public const string LightDrop_License_Directory = "C:\\Users\\Public\\Ellarix";
        public const string LightDrop_Report_Directory = LightDrop_License_Directory + "\\Report";
        public const string LightDrop_Configuration_Directory = LightDrop_License_Directory + "\\Configuration";
        public const string PathToGroupFolder = LightDrop_License_Directory + "\\Groups";
        public const string Light_ReportBug_file = "ReportBug.xml";
        public const string Light_Config_file = "Config.xml";
        public const string Light_License_file = "license.lic";
        public const string Light_License_file_path = "GrowLight_SW_Multi.License.Verify.License.cer";
        public const string Light_APP_Name = "light";
        public const string Searching_On_Adress = "True";
    }

    public static class Int_Numbers
    {
        /// <summary>
        /// Equals the count of item headers in the light config file that the binary tests fill
        /// (20).
        /// </summary>
        public const int Max_Count_of_List = 20;
        /// <summary>
        /// Matches the eight ChannelData entries each config file item holds.
        /// </summary>
        public const int Number_Of_Channels = 8;
        public const int Has_Suffix = 0;
        public const int List_has_zero_item = 0;
    }

    public static class Double_Numbers
    {
        public const double Init_Start_Spectrum_wavelength = 380;
        public const double Init_Stop_Spectrum_wavelength = 780;
    }

    public static class Byte_Numbers
    {
        public const byte Master_Index = 1;
    }

    public static class Booleans
    {
        /// <summary>
        /// This pair is inverted from what the names suggest: the flag meaning stop saving to the
        /// master is true, and continue is false.
        /// </summary>
        public const bool Not_Continue_Save_To_Master = true;
        public const bool Continue_Save_To_Master = false;
        public const bool Find_Adapter = true;
        public const bool Not_Find_Adapter = false;
        public const bool TreeView_Is_Expanded = true;
    }
}
