/*
 * Checks the file side of the program: plain text files, the appended bug report, XML round trips
 * of light, group and last-setting files, and the update change log. It also checks how group
 * settings are built from MasterLight lists. Tests that touch the disk run inside TempCwd. The
 * config-file tests follow the program's own path: Group_FileControl builds a
 * GroupLastSetting_Config, SafeGroupSettings writes it, File_Controls reads the text back and
 * XML_WriterReader parses it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommunicationLibrary.Communication.Interface;
using CommunicationLibrary.Communication.MultiDeviceControl;
using CommunicationLibrary.Communication.PacketLayer.Commands.CommandSet.LightSource;
using GrowLight_SW_Multi.Constants_Data;
using GrowLight_SW_Multi.Group_Settings.Group_Control_Setting;
using GrowLight_SW_Multi.Groups.Config;
using GrowLight_SW_Multi.Groups.File_Control;
using GrowLight_SW_Multi.Lights.Files.GroupLastSetting_File;
using GrowLight_SW_Multi.Lights.Files.GrowLightSet_File;
using GrowLight_SW_Multi.Lights.Light_Data;
using GrowLight_SW_Multi.Lights.ListAutomation_Data;
using GrowLight_SW_Multi.Utils;
using GrowLight_SW_Multi.Utils.Files;
using GrowLight_SW_Multi.Utils.Report;
using GrowLight_SW_Multi.Utils.Update;
using GrowLight_SW_Multi.Utils.enums;
using Xunit;

public class FileTests
{
    [Fact]
    public void FileControls_WriteReplacesAndReadsBack_MissingIsNull()
    {
        using (new TempCwd())
        {
            var dir = Strings.LightDrop_Configuration_Directory;
            // A file that is not there gives null, not an exception.
            Assert.Null(File_Controls.ReadFile(dir, "a.txt"));
            File_Controls.WriteFile(dir, "a.txt", "first line\nsecond");
            Assert.Equal("first line\nsecond", File_Controls.ReadFile(dir, "a.txt"));
            // A second write replaces the content rather than appending to it.
            File_Controls.WriteFile(dir, "a.txt", "x");
            Assert.Equal("x", File_Controls.ReadFile(dir, "a.txt"));
        }
    }

    [Fact]
    public void ReportBug_AppendsEachBug()
    {
        using (new TempCwd())
        {
            // With no report file yet, ReadBug gives null, not an empty list.
            Assert.Null(ReportBugControl.ReadBug());
            var t = new DateTime(2024, 3, 1, 12, 0, 0);
            ReportBugControl.WriteBug(new Error(t, "first"));
            // Each WriteBug adds to the list kept in the file, so both bugs come back in write
            // order with their times.
            ReportBugControl.WriteBug(new Error(t.AddMinutes(1), "second"));
            Assert.Equal(new[] { (t, "first"), (t.AddMinutes(1), "second") }, ReportBugControl.ReadBug().Select(e => (e.Time, e.Ex)));

            // A report file held open by another handle can be neither read nor written: the bug is dropped.
            using (new System.IO.FileStream(Strings.LightDrop_Report_Directory + "\\" + Strings.Light_ReportBug_file, System.IO.FileMode.Open, System.IO.FileAccess.ReadWrite, System.IO.FileShare.None))
            {
                // While the handle is held, WriteBug throws nothing to the caller.
                ReportBugControl.WriteBug(new Error(t, "third"));
            }
            ReportBugControl.WriteBug(new Error(t, "fourth"));
            // Once the handle is closed, writing works again: the last entry is fourth, and third
            // never appears.
            Assert.Equal("fourth", ReportBugControl.ReadBug().Last().Ex);
        }
    }

    [Fact]
    public void GrowLightSetFileChannel_XmlKeepsLightTypeAndOutputs()
    {
        // Extreme levels (65535, 1, 2, 40000) and a gap in OutputIndex (0, then 3) show that the
        // XML keeps indices as given instead of renumbering them.
        var f = new GrowLightSetFile_Channel { LightType = LightChannelTypes_t.GR_4 };
        f.LightOuputs.Add(new LightChannelSettingsOutputT { OutputIndex = 0, ValuePwm = 65535, ValueDac = 1, Name = "Red" });
        f.LightOuputs.Add(new LightChannelSettingsOutputT { OutputIndex = 3, ValuePwm = 2, ValueDac = 40000, Name = "Blue" });
        var back = GrowLightSetFile_Channel.FromXML(GrowLightSetFile_Channel.ToXml(f));
        Assert.Equal(LightChannelTypes_t.GR_4, back.LightType);
        Assert.Equal(f.LightOuputs.Select(o => (o.OutputIndex, o.ValuePwm, o.ValueDac, o.Name)), back.LightOuputs.Select(o => (o.OutputIndex, o.ValuePwm, o.ValueDac, o.Name)));
    }

    [Fact]
    public void SafeGroupSettings_WritesConfigFileThatReadsBack()
    {
        var day = new DaySetting_Data();
        day.DaySetting_Setting.Add(new DaySetting_Item_Data { TimeStamp = new DateTime(2000, 1, 1, 6, 30, 0), Ramp = 0 });
        day.DaySetting_Setting.Add(new DaySetting_Item_Data { TimeStamp = new DateTime(2024, 5, 6, 20, 0, 15), ItemFlag = 0 });
        day.DaySetting_Setting[0].ChannelDataSetting[3].PWM_Percent = "50";
        day.DaySetting_Setting[1].ChannelDataSetting[7].DAC = "65535";
        var room = new GroupSetting { Name = "Room", LightType = LightChannelTypes_t.G_R04, Mode = LightMode.Automatic, Connect = true };
        // Channel 0 is set through raw PWM text and channel 1 through DAC percent. Comparing raw
        // numbers after reading therefore covers both ways of setting a level.
        room.ManualData.Add(new Channel_Data(0) { PWM = "65535" });
        room.ManualData.Add(new Channel_Data(1) { DAC_Percent = "10" });
        room.AutomaticData.Add(day);
        var config = new GroupLastSetting_Config { DefaultPath = "groups", ConfigStartMode = StartMode.MULTI };
        config.Groups_Settings.Add(room);
        // Hall has no manual or automatic data, so the round trip must also keep empty lists, with
        // AutomaticData.Count 0.
        config.Groups_Settings.Add(new GroupSetting { Name = "Hall", Mode = LightMode.DimmMode });

        GroupLastSetting_Config back;
        using (new TempCwd())
        {
            Group_FileControl.SafeGroupSettings(config);
            back = XML_WriterReader<GroupLastSetting_Config>.FromXml(File_Controls.ReadFile(Strings.LightDrop_Configuration_Directory, Strings.Light_Config_file));
        }
        Assert.Equal(("groups", StartMode.MULTI), (back.DefaultPath, back.ConfigStartMode));
        Assert.Equal(config.Groups_Settings.Select(g => (g.Name, g.LightType, g.Mode, g.Connect, g.AutomaticData.Count)),
                     back.Groups_Settings.Select(g => (g.Name, g.LightType, g.Mode, g.Connect, g.AutomaticData.Count)));
        Assert.Equal(room.ManualData.Select(c => (c.ChannelIndex, c.PWM_UNumber, c.DAC_UNumber)), back.Groups_Settings[0].ManualData.Select(c => (c.ChannelIndex, c.PWM_UNumber, c.DAC_UNumber)));
        var steps = back.Groups_Settings[0].AutomaticData[0].DaySetting_Setting;
        // The step set with a 2024 date reads back as 2000-01-01 20:00:15. The next assert also
        // passes on the original list, so by then the in-memory step holds the 2000 date as well.
        Assert.Equal(new DateTime(2000, 1, 1, 20, 0, 15), steps[1].TimeStamp);
        Assert.Equal(day.DaySetting_Setting.Select(s => (s.TimeStamp, s.Ramp, s.ItemFlag)), steps.Select(s => (s.TimeStamp, s.Ramp, s.ItemFlag)));
        // reading adds the saved channels after 8 defaults: LoadGroupSettings drops the first 8
        Assert.All(steps, s => Assert.Equal(16, s.ChannelDataSetting.Count));
        // After Skip(8), the saved channels match the originals in index and raw levels, step
        // after step.
        Assert.Equal(day.DaySetting_Setting.SelectMany(s => s.ChannelDataSetting).Select(c => (c.ChannelIndex, c.PWM_UNumber, c.DAC_UNumber)),
                     steps.SelectMany(s => s.ChannelDataSetting.Skip(8)).Select(c => (c.ChannelIndex, c.PWM_UNumber, c.DAC_UNumber)));
    }

    [Fact]
    public void ReadUpdate_GivesChangeLogFromResources()
    {
        // Only one update entry exists, version 1.0.0.0. It is read without any file on disk, so
        // no TempCwd is needed.
        var update = Assert.Single(Update_Control.ReadUpdate());
        Assert.Equal("1.0.0.0", update.Version);
        Assert.False(string.IsNullOrWhiteSpace(update.ChangeLog));
    }

    [Fact]
    public void CheckGroupName_AppendsFirstFreeSuffix()
    {
        var groups = new List<MasterLight> { new MasterLight { Name = "Room" }, new MasterLight { Name = "Room_0" } };
        var g = new MasterLight { Name = "Room" };
        // Room and Room_0 are both taken, so the first free suffix is _1. The group passed in is
        // renamed as well as the new name being returned.
        Assert.Equal("Room_1", Group_Control_Setting.CheckGroupName(groups, g));
        Assert.Equal("Room_1", g.Name);
        // A name not yet in the list is returned unchanged.
        Assert.Equal("Hall", Group_Control_Setting.CheckGroupName(groups, new MasterLight { Name = "Hall" }));
    }

    [Fact]
    public void GroupConfig_GroupFileXmlRoundTrip()
    {
        var cfg = new GroupConfig { GroupConfigType = LightChannelTypes_t.G_R02 };
        cfg.GroupLights.Add(new MControlDeviceBase { Name = "Light A", Identificator = "10.0.0.5" });
        cfg.GroupLights.Add(new MControlDeviceBase { Name = "Light B", Identificator = "10.0.0.6" });
        using (new TempCwd())
        {
            // The group file is plain XML text, so writing and reading the string directly checks
            // its format.
            System.IO.File.WriteAllText("room.group", XML_WriterReader<GroupConfig>.ToXml(cfg));
            var back = XML_WriterReader<GroupConfig>.FromXml(System.IO.File.ReadAllText("room.group"));
            Assert.Equal(LightChannelTypes_t.G_R02, back.GroupConfigType);
            Assert.Equal(cfg.GroupLights.Select(d => (d.Name, d.Identificator)), back.GroupLights.Select(d => (d.Name, d.Identificator)));
        }
    }

    [Fact]
    public void CreateConfigFile_OneSettingPerGroupWithManualLevels()
    {
        // The engine has no interfaces and no devices; only its manual output list is used. Each
        // level's OutputIndex is its position, so (0, 65535) becomes output 0.
        MasterLight Group(string name, LightMode mode, bool connect, params (ushort pwm, ushort dac)[] levels)
        {
            var engine = new MultiLightControlEngine.SimpleMultiLightControl(new UniversalAPIpacketInterface(new List<ICommInterface>()), new List<MControlDeviceBase>())
            {
                LightOutputData_Manual = levels.Select((l, i) => new LightOutputChannel { OutputIndex = (byte)i, PWM = l.pwm, DAC = l.dac }).ToList()
            };
            return new MasterLight { Name = name, Mode = mode, AutomaticConnect = connect, isGroup = true, GroupControl = engine };
        }
        // The plain MasterLight "single" has isGroup unset and no engine, and it gets no setting.
        // The two groups keep their list order.
        var groups = new List<MasterLight> { Group("Room", LightMode.Automatic, true, (0, 65535), (32767, 6553), (65535, 0)), new MasterLight { Name = "single" }, Group("Hall", LightMode.DimmMode, false, (6553, 32767)) };
        var cfg = Group_FileControl.CreateConfigFile(StartMode.MULTI, "groups", groups);
        Assert.Equal(("groups", StartMode.MULTI), (cfg.DefaultPath, cfg.ConfigStartMode));
        Assert.Equal(new[] { ("Room", LightMode.Automatic, true), ("Hall", LightMode.DimmMode, false) }, cfg.Groups_Settings.Select(g => (g.Name, g.Mode, g.Connect)));
        // Manual levels come from the engine's LightOutputData_Manual: OutputIndex becomes
        // ChannelIndex, and raw PWM and DAC values are copied unchanged.
        Assert.Equal(new[] { (0, 0, 65535), (1, 32767, 6553), (2, 65535, 0) }, cfg.Groups_Settings[0].ManualData.Select(c => ((int)c.ChannelIndex, (int)c.PWM_UNumber, (int)c.DAC_UNumber)));
        Assert.Equal(new[] { (0, 6553, 32767) }, cfg.Groups_Settings[1].ManualData.Select(c => ((int)c.ChannelIndex, (int)c.PWM_UNumber, (int)c.DAC_UNumber)));
        // CreateConfigFile fills no automatic data for any group.
        Assert.All(cfg.Groups_Settings, g => Assert.Empty(g.AutomaticData));
    }

    [Fact]
    public void CreateLastSettingConfigFile_KeepsSavedChoicesWithGroupLevels()
    {
        var engine = new MultiLightControlEngine.SimpleMultiLightControl(new UniversalAPIpacketInterface(new List<ICommInterface>()), new List<MControlDeviceBase>());
        engine.LightOutputData_Manual = new List<LightOutputChannel> { new LightOutputChannel { OutputIndex = 2, PWM = 65535, DAC = 6553 } };
        var room = new MasterLight { Name = "Room", Mode = LightMode.Manual, isGroup = true, GroupControl = engine };
        // Both groups share one engine, so each gets the same single manual level.
        var hall = new MasterLight { Name = "Hall", Mode = LightMode.DimmMode, isConnected = true, isGroup = true, GroupControl = engine };
        var saved = new GroupLastSetting_Config { DefaultPath = "chosen", ConfigStartMode = StartMode.MULTI };
        saved.Groups_Settings.Add(new GroupSetting { Name = "Room", Mode = LightMode.FullPower, Connect = true });
        saved.Groups_Settings.Add(new GroupSetting { Name = "Porch", Mode = LightMode.DimmMode });

        GroupLastSetting_Config back;
        using (new TempCwd())
        {
            Group_FileControl.SafeGroupSettings(Group_FileControl.CreateLastSettingConfigFile(saved, StartMode.SINGLE, "", new List<MasterLight> { room, hall }));
            back = XML_WriterReader<GroupLastSetting_Config>.FromXml(File_Controls.ReadFile(Strings.LightDrop_Configuration_Directory, Strings.Light_Config_file));
        }
        // The SINGLE start mode and empty path passed in are not used; both come from the saved
        // config.
        Assert.Equal(("chosen", StartMode.MULTI), (back.DefaultPath, back.ConfigStartMode));
        // Room keeps its saved mode and connect flag but takes the live manual level. Porch is not
        // a live group and keeps no levels. Hall is new, so it is appended with its own mode and
        // with Connect taken from isConnected.
        Assert.Equal(new[] { ("Room", LightMode.FullPower, true, 1), ("Porch", LightMode.DimmMode, false, 0), ("Hall", LightMode.DimmMode, true, 1) },
                     back.Groups_Settings.Select(g => (g.Name, g.Mode, g.Connect, g.ManualData.Count)));
        Assert.Equal((2, 65535, 6553), (back.Groups_Settings[0].ManualData[0].ChannelIndex, back.Groups_Settings[0].ManualData[0].PWM_UNumber, back.Groups_Settings[0].ManualData[0].DAC_UNumber));
    }

    [Fact]
    public void CreateModifyGroupControlConfigFile_WithoutWindowGroups_KeepsEachDialogGroup()
    {
        var saved = new GroupLastSetting_Config { DefaultPath = "old", ConfigStartMode = StartMode.SINGLE };
        saved.Groups_Settings.Add(new GroupSetting { Name = "Room", Mode = LightMode.FullPower });
        saved.Groups_Settings[0].ManualData.Add(new Channel_Data(1) { PWM = "65535" });
        var dialog = new List<MasterLight>
        {
            new MasterLight { Name = "Room", Mode = LightMode.DimmMode, AutomaticConnect = true, isGroup = true },
            new MasterLight { Name = "Hall", Mode = LightMode.FullPower, isGroup = true },
        };

        // With no window groups, each dialog group gives one setting. Mode and Connect come from
        // the dialog (AutomaticConnect), and path and start mode come from the arguments.
        var cfg = Group_FileControl.CreateModifyGroupControlConfigFile(StartMode.MULTI, "groups", dialog, new List<MasterLight>(), saved);
        Assert.Equal(("groups", StartMode.MULTI), (cfg.DefaultPath, cfg.ConfigStartMode));
        // Room takes the one-channel ManualData of the saved setting with the same name. Hall has
        // no saved entry and gets no levels.
        Assert.Equal(new[] { ("Room", LightMode.DimmMode, true, 1), ("Hall", LightMode.FullPower, false, 0) },
                     cfg.Groups_Settings.Select(g => (g.Name, g.Mode, g.Connect, g.ManualData.Count)));
        // The saved config passed in is left as it was.
        Assert.Equal(("old", StartMode.SINGLE, 1), (saved.DefaultPath, saved.ConfigStartMode, saved.Groups_Settings.Count));
    }
}
