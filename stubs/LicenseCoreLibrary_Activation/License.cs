// Stand-in for the maker's LicenseCoreLibrary_Activation (licence server): no licence server is
// available here, so every licence is refused and nothing is ever activated.
using System;
using System.Collections.Generic;
using System.Windows;

namespace LicenseCoreLibrary_Activation
{
    public enum LicenseStatus
    {
        NOT_LOADED,
        LOADED,
        VERIFIED,
        OK
    }

    public enum LicenseTypes
    {
        NOT_FOUND
    }

    public enum Type_t
    {
        Functionallity,
        Spectrum,
        Device
    }

    public class License_Options
    {
        public bool Enable { get; set; }
        public string Name { get; set; } = "";
        public Type_t Type { get; set; }
    }

    public class LicenseBasic
    {
        public List<License_Options> Feature { get; set; } = new List<License_Options>();
        public LicenseTypes Type { get; set; } = LicenseTypes.NOT_FOUND;
        public int LicenseSpan { get; set; }
    }

    public static class LicenseVerify
    {
        private const string NoServerMessage = "No licence server is available: the licence cannot be verified.";

        /// <summary>Always refuses: status NOT_LOADED, a message saying why, and no licence (null).</summary>
        public static object ShowLicense(string appName, Type licenseType, Type extraType, string licenseText,
            string secure, byte[] publicKey, out LicenseStatus status, out string message)
        {
            status = LicenseStatus.NOT_LOADED;
            message = NoServerMessage;
            return null;
        }

        /// <summary>Always false: no licence can be valid without the licence server.</summary>
        public static bool Valid(string appName, Type extraType, string secure)
        {
            return false;
        }
    }

    /// <summary>The activation window: it activates nothing, as there is no licence server.</summary>
    public class LicenseActivator_GUI : Window
    {
        public LicenseActivator_GUI(string appName, Type licenseType, byte[] publicKey, string lang, string secure, Type extraType)
        {
        }
    }
}
