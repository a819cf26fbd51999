/*
 * Bundles a network interface setting and a group setting for the setup guide; the constructor
 * creates both as new objects, so neither property starts out null.
 */
using GrowLight_SW_Multi.Lights.Files.GroupLastSetting_File;
using GrowLight_SW_Multi.Menu_Items.Ethernet_Settings;

namespace GrowLight_SW_Multi.Guide_Panels.Guide_Panel.Guide_Data
{
    public class Guide_Data_Setting
    {
        public Ethernet_Setting_Data interfaceSetting { get; set; }
        public GroupLastSetting_Config groupSetting { get; set; }

        public Guide_Data_Setting()
        {
            this.interfaceSetting = new Ethernet_Setting_Data();
            this.groupSetting = new GroupLastSetting_Config();
        }
    }
}
