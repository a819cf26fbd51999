/*
 * Plain data holders for grouped lights: a group's channel type with its member devices, a group's
 * type with validity flags, and a channel count and type with a list of power values.
 */
using System.Collections.Generic;
using CommunicationLibrary.Communication.MultiDeviceControl;

namespace GrowLight_SW_Multi.Groups.Config
{
    public class GroupConfig
    {
        public GroupConfig()
        {
            // Starts empty, so members can be added without a null check.
            GroupLights = new List<MControlDeviceBase>();
        }

        public LightChannelTypes_t GroupConfigType;
        public List<MControlDeviceBase> GroupLights;


    }

    public class GroupDefine
    {
        public GroupDefine()
        {

        }

        public LightChannelTypes_t GroupType;
        public bool IsValid;
        public bool IsBadGroup;
    }

    public class GroupPowerConfig
    {
        public GroupPowerConfig()
        {

        }

        public int channels;
        public LightChannelTypes_t type;
        public List<double> Power = new List<double>();
    }
}
