/*
 * Plain data classes for the last-used settings of each group. They hold a default path and start
 * mode, and for each group its name, light type, mode, connection flag, manual channel data and
 * automatic day settings. The constructors create the lists, so a new object starts with empty
 * rather than null collections.
 */
using System.Collections.Generic;
using GrowLight_SW_Multi.Groups.Config;
using CommunicationLibrary.Communication.PacketLayer.Commands.CommandSet.LightSource;
using GrowLight_SW_Multi.Lights.Light_Data;
using GrowLight_SW_Multi.Lights.ListAutomation_Data;
using GrowLight_SW_Multi.Utils.enums;

namespace GrowLight_SW_Multi.Lights.Files.GroupLastSetting_File
{
    public class GroupLastSetting_Config
    {
        public string DefaultPath = "";
        public StartMode ConfigStartMode;
        public List<GroupSetting> Groups_Settings;

        public GroupLastSetting_Config()
        {
            Groups_Settings = new List<GroupSetting>();
        }
    }

    public class GroupSetting
    {
        public string Name = "";
        public LightChannelTypes_t LightType;

        public LightMode Mode;
        public bool Connect;
        public List<Channel_Data> ManualData;
        public List<DaySetting_Data> AutomaticData;

        public GroupSetting()
        {
            ManualData = new List<Channel_Data>();
            AutomaticData = new List<DaySetting_Data>();
        }
    }
}
