/*
 * String constants grouped in static classes: culture codes for the two supported languages, keys
 * naming graph series kinds, and file-name suffixes for saved content, groups and XML.
 */
namespace GrowLight_SW_Multi.Constants_Data
{
    public static class Enum_String_Languages
    {
        public const string cs_CZ = "cs-CZ";
        public const string en_US = "en-US";
    }

    public static class Enum_String_Graph_Series_Type
    {
        public const string PWM = "PWM";
        public const string DAC = "DAC";
        public const string Power = "POWER";
        public const string ALL = "ALL";
        public const string Spectrum= "Spectrum";

    }
    public static class Enum_String_File_Suffix
    {
        /// <summary>
        /// Each suffix includes its leading dot, so it can be appended directly to a base file
        /// name.
        /// </summary>
        public const string XML_Suffix = ".xml";
        public const string Item_Content_Suffix = ".itemContent";
        public const string Day_Content_Suffix = ".daySetting";
        public const string Group_Suffix = ".group";

    }
}
