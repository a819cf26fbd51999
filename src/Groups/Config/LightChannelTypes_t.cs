/*
 * Enumerates light channel types, each carrying a Description string readable through reflection.
 */
namespace GrowLight_SW_Multi.Groups.Config
{
    using System.ComponentModel;

    public enum LightChannelTypes_t
    {
        /// <summary>
        /// Description text need not match the member name.
        /// </summary>
        [Description("G_DEFAULT_8")]
        G_DEFAULT,
        [Description("G_UNKNOW_0")]
        G_UNKNOW,
        [Description("G_R02_2")]
        G_R02,
        [Description("G_R03_8")]
        G_R03,
        [Description("G_R04_5")]
        G_R04,
        [Description("GR_4_4")]
        GR_4,
    }
}
