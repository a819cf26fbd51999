/*
 * Holds one step of a daily lighting schedule: a flag, a ramp mode, a time of day and a list of
 * per-channel values, plus the channel count and type that MyTemplateSelector reads to choose a
 * layout. The time lives only in a Time_HOD_MIN_SEC, which keeps hour, minute and second as
 * clamped integers behind string properties. TimeStamp converts between those fields and a
 * DateTime on 1 January 2000. Assigning ChannelDataSetting always installs a fresh default list
 * instead of the given one.
 */
using GrowLight_SW_Multi.Groups.Config;
using GrowLight_SW_Multi.Lights.Files.Config_File;
using GrowLight_SW_Multi.Lights.Light_Data;
using System;
using System.Collections.Generic;

namespace GrowLight_SW_Multi.Lights.ListAutomation_Data
{
    public class DaySetting_Item_Data
    {
        public enum Ramp_State_t : System.Int32
        {
            Ramp_Skip = 0,
            Ramp_Lin,
        }

        public static System.String String_Ramp_Skip_t = "Skip";
        public static System.String String_Ramp_Lin_t = "Linear";

        /// <summary>
        /// Every constructor assigns ChannelDataSetting, which through the setter installs
        /// Number_Of_Channels default channels. Each also sets TimeStamp to midnight, which zeroes
        /// Time's hour, minute and second.
        /// </summary>
        public DaySetting_Item_Data()
        {
            this.ChannelDataSetting = new List<Channel_Data>();
            this.ItemFlag = (byte)file_lcf_v1_itemHeader_t.Item_Flag_Uses.Periodic_daily_event;
            this.TimeStamp = new System.DateTime(2000, 1, 1, 0, 0, 0);
        }

        public DaySetting_Item_Data(int number)
        {
            this.ChannelDataSetting = new List<Channel_Data>();
            this.ItemFlag = (byte)file_lcf_v1_itemHeader_t.Item_Flag_Uses.Periodic_daily_event;
            this.TimeStamp = new System.DateTime(2000, 1, 1, 0, 0, 0);
            this.Channels = number;
        }

        public DaySetting_Item_Data(LightChannelTypes_t type)
        {
            this.ChannelDataSetting = new List<Channel_Data>();
            this.ItemFlag = (byte)file_lcf_v1_itemHeader_t.Item_Flag_Uses.Periodic_daily_event;
            this.TimeStamp = new System.DateTime(2000, 1, 1, 0, 0, 0);
            this.Type = type;
            // Channels follows the channel type through GroupType.GetGroupValues; the other
            // constructors leave it 0 unless a number is given.
            this.Channels = GroupType.GetGroupValues(type);
        }

        public int Channels;
        public LightChannelTypes_t Type;

        public System.Int32 listIndex
        {
            get;
            set;
        }

        public byte ItemFlag { get; set; }

        /// <summary>
        /// Defaults to Ramp_Lin, which is 1, when not set.
        /// </summary>
        public byte Ramp { get; set; } = (byte)Ramp_State_t.Ramp_Lin;

        public Time_HOD_MIN_SEC Time { get; set; } = new Time_HOD_MIN_SEC();

        public bool usePower;

        private List<Channel_Data> _ChannelDataSetting = new List<Channel_Data>();

        public List<Channel_Data> ChannelDataSetting
        {
            get { return _ChannelDataSetting; }
            // The assigned value is ignored: any set, including a deserializer's, replaces the
            // list with channels indexed 0 to Number_Of_Channels-1, built by Channel_Data(byte).
            set
            {
                List<Channel_Data> defaultChannels = new List<Channel_Data>();
                for (int i = 0; i < Constants_Data.Int_Numbers.Number_Of_Channels; i++)
                {
                    defaultChannels.Add(new Channel_Data((byte)i));
                }

                _ChannelDataSetting = defaultChannels;
            }
        }

        private DateTime? _TimeStamp;

        public DateTime? TimeStamp
        {
            // Computed from Time on every read, so it reflects the latest Hod, Min and Sec and is
            // never null.
            get
            {
                _TimeStamp = Time.GetTimeStamp();
                return _TimeStamp;
            }
            // Only the time of day is kept, because SetTimeStamp copies just the hour, minute and
            // second; assigning null throws from value.Value.
            set
            {
                _TimeStamp = value.Value;
                Time.SetTimeStamp(_TimeStamp.Value);
            }
        }
    }

    public class Time_HOD_MIN_SEC
    {
        public System.Int32 _Sec;
        public System.Int32 _Min;
        public System.Int32 _Hod;

        /// <summary>
        /// Examples: "" becomes 0, "30" is clamped to 23, "-4" is raised to 0, and text that does
        /// not parse, or null, leaves the hour unchanged.
        /// </summary>
        public System.String Hod
        {
            get => this._Hod.ToString();
            set
            {
                System.Int32 res = 0;

                if (value == System.String.Empty)
                {
                    value = "0";
                }

                if (System.Int32.TryParse(value, out res))
                {
                    if (res > 23)
                    {
                        res = 23;
                    }

                    if (res < 0)
                    {
                        res = 0;
                    }

                    this._Hod = res;
                }
            }
        }

        /// <summary>
        /// Same rules as Hod, with 59 as the upper bound.
        /// </summary>
        public System.String Min
        {
            get => this._Min.ToString();
            set
            {
                System.Int32 res = 0;

                if (value == System.String.Empty)
                {
                    value = "0";
                }

                if (System.Int32.TryParse(value, out res))
                {
                    if (res > 59)
                    {
                        res = 59;
                    }

                    if (res < 0)
                    {
                        res = 0;
                    }

                    this._Min = res;
                }
            }
        }

        public System.String Sec
        {
            get => this._Sec.ToString();
            set
            {
                System.Int32 res = 0;

                if (value == System.String.Empty)
                {
                    value = "0";
                }

                if (System.Int32.TryParse(value, out res))
                {
                    if (res > 59)
                    {
                        res = 59;
                    }

                    if (res < 0)
                    {
                        res = 0;
                    }

                    this._Sec = res;
                }
            }
        }

        /// <summary>
        /// Example: hour 7, minute 5 and second 3 give "01.01.2000 7:5:3", parsed as 07:05:03 on 1
        /// January 2000. Day and month are both 1, so either day-month order reads the same date.
        /// </summary>
        public System.DateTime GetTimeStamp()
        {
            System.DateTime res = new System.DateTime(2000, 1, 1, 0, 0, 0);

            System.DateTime.TryParse("01.01.2000 " + this._Hod.ToString() + ":" + this._Min.ToString() + ":" + this._Sec.ToString(), out res);
            return res;
        }

        /// <summary>
        /// Goes through the string setters, so the clamping applies, although DateTime parts are
        /// already in range.
        /// </summary>
        public void SetTimeStamp(DateTime date)
        {
            Hod = date.Hour.ToString();
            Min = date.Minute.ToString();
            Sec = date.Second.ToString();
        }

    }
}
