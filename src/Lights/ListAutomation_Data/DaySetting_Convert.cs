using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using CommunicationLibrary.Communication.PacketLayer.Commands.CommandSet.LightSource;
using GrowLight_SW_Multi.Groups.Config;
using GrowLight_SW_Multi.Lights.Files.Config_File;
using GrowLight_SW_Multi.Lights.Files.DaySetting_File;

namespace GrowLight_SW_Multi.Lights.ListAutomation_Data
{
    /// <summary>
    /// Daily schedules to and from the day-setting files (of the Automatic and Offline tabs alike) and the
    /// lights' schedule files.
    /// </summary>
    public static class DaySetting_Convert
    {
        /// <summary>
        /// Time of day of a step in a day-setting file.
        /// </summary>
        public const string DayFileTimeFormat = "HH:mm:ss";
        /// <summary>
        /// A light's schedule file holds a step's time as seconds since this.
        /// </summary>
        public static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0);

        /// <summary>
        /// The steps of a schedule file read from a light; items flagged Not_used are no steps.
        /// </summary>
        public static List<DaySetting_Item_Data> FromLightFile(file_lcf_v1_t file, LightChannelTypes_t type)
        {
            return file.ChannelHeader
                .Where(header => header.ItemFlag != (byte)file_lcf_v1_itemHeader_t.Item_Flag_Uses.Not_used)
                .Select(header => NewStep(type, 0, UnixEpoch.AddSeconds(header.TimeStamp), header.Ramp,
                    header.ItemFlag, header.ChannelData.Select(channel => new DaySetting_Item_Channel_Data()
                    {
                        OutputIndex = channel.ChannelIndex,
                        ValuePwm = channel.PWM.ToString(),
                        ValueDac = channel.DAC.ToString()
                    })))
                .ToList();
        }

        /// <summary>
        /// A day-setting file of the schedule: the light type and mode, per step its ramp as ItemState
        /// ("Skip" / "Linear"), its time of day and the raw PWM and DAC of its channels.
        /// </summary>
        public static DaySetting_FileStruct_v2 ToDayFile(DaySetting_Data schedule, LightChannelTypes_t type,
            LightMode mode)
        {
            return new DaySetting_FileStruct_v2()
            {
                Type = type,
                LightMode = mode.ToString(),
                Item = schedule.DaySetting_Setting.Select(step => new DaySetting_SaveItem_Data()
                {
                    ItemState = step.Ramp == (byte)DaySetting_Item_Data.Ramp_State_t.Ramp_Skip
                        ? DaySetting_Item_Data.String_Ramp_Skip_t : DaySetting_Item_Data.String_Ramp_Lin_t,
                    TimeStamp = step.TimeStamp.Value.ToString(DayFileTimeFormat, CultureInfo.InvariantCulture),
                    Channel = step.ChannelDataSetting.Take(step.Channels).Select(channel =>
                        new DaySetting_Item_Channel_Data()
                        {
                            OutputIndex = channel.ChannelIndex,
                            ValuePwm = channel.PWM,
                            ValueDac = channel.DAC
                        }).ToList()
                }).ToList()
            };
        }

        /// <summary>
        /// The steps of a day-setting file (the reverse of ToDayFile): steps of the file's light type, or of
        /// channels when the type has none.
        /// </summary>
        public static List<DaySetting_Item_Data> FromDayFile(DaySetting_FileStruct_v2 file, int channels = 0)
        {
            return file.Item.Select(item => NewStep(file.Type, channels,
                    DateTime.ParseExact(item.TimeStamp, DayFileTimeFormat, CultureInfo.InvariantCulture),
                    (byte)(item.ItemState == DaySetting_Item_Data.String_Ramp_Skip_t
                        ? DaySetting_Item_Data.Ramp_State_t.Ramp_Skip : DaySetting_Item_Data.Ramp_State_t.Ramp_Lin),
                    (byte)file_lcf_v1_itemHeader_t.Item_Flag_Uses.Periodic_daily_event, item.Channel))
                .ToList();
        }

        /// <summary>
        /// A step of the light type (of channels when the type has none) at the time of day, its channels
        /// set from raw PWM and DAC values.
        /// </summary>
        public static DaySetting_Item_Data NewStep(LightChannelTypes_t type, int channels, DateTime time, byte ramp,
            byte flag, IEnumerable<DaySetting_Item_Channel_Data> values)
        {
            DaySetting_Item_Data step = GroupType.GetGroupValues(type) > 0
                ? new DaySetting_Item_Data(type) : new DaySetting_Item_Data(channels);
            step.TimeStamp = time;
            step.Ramp = ramp;
            step.ItemFlag = flag;
            foreach (DaySetting_Item_Channel_Data value in values)
            {
                step.ChannelDataSetting[value.OutputIndex].PWM = value.ValuePwm;
                step.ChannelDataSetting[value.OutputIndex].DAC = value.ValueDac;
            }
            return step;
        }
    }
}
