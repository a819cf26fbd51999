/*
 * Checks DaySetting_Convert in two directions: a day schedule to the day file model and back
 * through its XML, and the used items of a binary light config file into schedule steps. Step
 * fills one step with a time, a ramp and per-channel levels. Seen reduces a step to its time of
 * day, ramp, channel count and raw levels, so steps from different sources can be compared
 * directly.
 */
using System;
using System.Linq;
using CommunicationLibrary.Communication.PacketLayer.Commands.CommandSet.LightSource;
using GrowLight_SW_Multi.Groups.Config;
using GrowLight_SW_Multi.Lights.Files.Config_File;
using GrowLight_SW_Multi.Lights.Files.DaySetting_File;
using GrowLight_SW_Multi.Lights.ListAutomation_Data;
using Xunit;

public class DaySettingConvertTests
{
    static DaySetting_Item_Data Step(DaySetting_Item_Data step, int h, int m, int s, byte ramp, int level)
    {
        // The date is always 2000-01-01; Seen compares only the time of day.
        step.TimeStamp = new DateTime(2000, 1, 1, h, m, s);
        step.Ramp = ramp;
        for (int i = 0; i < 8; i++)
        {
            // The percent rises by 7.25 per channel, so each channel differs. For example, level
            // 40 gives 40, 47.25, … up to 40 + 7 × 7.25 = 90.75.
            step.ChannelDataSetting[i].PWM_Percent = (level + 7.25 * i).ToString();
            // Raw DAC text is 1000 × level + channel. For example, level 40 on channel 3 gives
            // 40003, which stays below 65535 for the levels used here.
            step.ChannelDataSetting[i].DAC = (1000 * level + i).ToString();
        }
        return step;
    }

    /// <summary>
    /// Raw PWM and DAC numbers are compared rather than percent text, because the percent is
    /// rounded when it is set.
    /// </summary>
    static object Seen(DaySetting_Item_Data s, int channels) =>
        (s.TimeStamp.Value.TimeOfDay, s.Ramp, s.Channels, string.Join(",", s.ChannelDataSetting.Take(channels).Select(c => c.PWM_UNumber + "/" + c.DAC_UNumber)));

    [Fact]
    public void DayFile_RoundTripsTimesRampsAndRawLevels()
    {
        var schedule = new DaySetting_Data();
        schedule.DaySetting_Setting.Add(Step(new DaySetting_Item_Data(LightChannelTypes_t.G_R04), 18, 5, 9, 0, 40));
        schedule.DaySetting_Setting.Add(Step(new DaySetting_Item_Data(LightChannelTypes_t.G_R04), 6, 30, 0, 1, 12));
        schedule.DaySetting_Setting.Add(Step(new DaySetting_Item_Data(LightChannelTypes_t.G_R04), 0, 0, 59, 1, 0));
        var file = DaySetting_FileStruct_v2.FromXML(DaySetting_FileStruct_v2.ToXml(
            DaySetting_Convert.ToDayFile(schedule, LightChannelTypes_t.G_R04, LightMode.Automatic)));
        Assert.Equal((LightChannelTypes_t.G_R04, "Automatic"), (file.Type, file.LightMode));
        // Ramp 0 is written as Skip and ramp 1 as Linear. Items keep the given order rather than
        // being sorted by time, times are HH:mm:ss text, and each G_R04 item carries 5 channels.
        Assert.Equal(new[] { "Skip 18:05:09 5", "Linear 06:30:00 5", "Linear 00:00:59 5" }, file.Item.Select(i => i.ItemState + " " + i.TimeStamp + " " + i.Channel.Count));
        Assert.Equal(schedule.DaySetting_Setting.Select(s => Seen(s, 5)), DaySetting_Convert.FromDayFile(file).Select(s => Seen(s, 5)));

        // A light type without channels: the steps get the count given.
        var three = new DaySetting_Data();
        three.DaySetting_Setting.Add(Step(new DaySetting_Item_Data(3), 7, 0, 0, 0, 50));
        // G_UNKNOW alone would give no channels, so the 3 passed in decides how many levels each
        // step gets back.
        var back = DaySetting_Convert.FromDayFile(DaySetting_Convert.ToDayFile(three, LightChannelTypes_t.G_UNKNOW, LightMode.Manual), 3);
        Assert.Equal(three.DaySetting_Setting.Select(s => Seen(s, 3)), back.Select(s => Seen(s, 3)));
    }

    [Fact]
    public void LightFile_GivesTheUsedItemsAsSteps()
    {
        var steps = new[] { Step(new DaySetting_Item_Data(8), 6, 30, 15, 1, 25), Step(new DaySetting_Item_Data(8), 21, 0, 0, 0, 3) };
        var f = new file_lcf_v1_t { Mode = 1 };
        for (int i = 0; i < 2; i++)
        {
            // Items 0 and 2 are used, item 1 and the rest stay Not_used; the stored seconds carry a date.
            var h = f.ChannelHeader[2 * i];
            h.ItemFlag = (byte)file_lcf_v1_itemHeader_t.Item_Flag_Uses.Periodic_daily_event;
            // The seconds count from DaySetting_Convert.UnixEpoch to the step's time on
            // 2024-05-01. FromLightFile must keep only the time of day for Seen to match.
            h.TimeStamp = (uint)(new DateTime(2024, 5, 1) + steps[i].TimeStamp.Value.TimeOfDay - DaySetting_Convert.UnixEpoch).TotalSeconds;
            h.Ramp = steps[i].Ramp;
            for (int j = 0; j < 8; j++)
            {
                h.ChannelData[j].PWM = steps[i].ChannelDataSetting[j].PWM_UNumber;
                h.ChannelData[j].DAC = steps[i].ChannelDataSetting[j].DAC_UNumber;
            }
        }
        // Header 1 gets a time and a PWM level but keeps its Not_used flag. FromLightFile must
        // therefore skip items by flag, not by empty data.
        f.ChannelHeader[1].TimeStamp = 3600;
        f.ChannelHeader[1].ChannelData[0].PWM = 999;

        var read = DaySetting_Convert.FromLightFile(Config_file_struct.FromBinary(Config_file_struct.ToBinary(f)), LightChannelTypes_t.G_DEFAULT);
        Assert.Equal(steps.Select(s => Seen(s, 8)), read.Select(s => Seen(s, 8)));
        // Every step read back carries ItemFlag 1.
        Assert.All(read, s => Assert.Equal(1, s.ItemFlag));
    }
}
