/*
 * Defines license mode and license type enumerations, each starting with NO at zero.
 */
namespace GrowLight_SW_Multi.License.License_Utils
{
    public enum LicenseModes
    {
        NO = 0,
        MANUAL,
        AUTOMATIC,
        BOTH
    }

    public enum LicenseTypes
    {
        NO = 0,
        SINGLE,
        MULTI,
        BOTH
    }
}
