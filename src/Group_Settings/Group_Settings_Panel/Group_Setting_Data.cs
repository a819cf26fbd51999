/*
 * Holds one group's light data and two flags, automatic connect and automatic mode; the group
 * starts as a fresh MasterLight rather than null.
 */
using GrowLight_SW_Multi.Lights.Light_Data;

namespace GrowLight_SW_Multi.Group_Settings.Group_Settings_Panel
{
    public class Group_Setting_Data
    {
        public MasterLight Group { get; set; } = new MasterLight();
        public bool AutomaticConnect { get; set; }
        public bool AutomaticMode { get; set; }
    }
}
