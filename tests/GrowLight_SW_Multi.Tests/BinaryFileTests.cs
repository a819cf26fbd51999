/*
 * Checks that the light config file and the slave memory config records survive a binary round
 * trip. It also checks that the config file reader rejects altered bytes, wrong lengths and other
 * file versions. Each test builds a record in memory, turns it into bytes with ToBinary, parses
 * them with FromBinary and compares the result field by field. The asserted byte counts pin down
 * the layout: a four-byte length prefix, then the payload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrowLight_SW_Multi.Lights.Files.Config_File;
using GrowLight_SW_Multi.Lights.Files.GL_SlaveMemoryConfig;
using Xunit;

public class BinaryFileTests
{
    [Fact]
    public void ConfigFile_RoundTripsHeaderAndItems()
    {
        var f = new file_lcf_v1_t { Mode = 1, Flag = 1, LightIndex = 3, LightGuid = Enumerable.Range(1, 17).Select(i => (byte)i).ToArray() };
        // Only the first and last of the 20 headers get data (i = 0, then 19), so the round trip
        // also covers headers left at their defaults.
        for (int i = 0; i < 20; i += 19)
        {
            var h = f.ChannelHeader[i];
            h.ItemFlag = 1;
            // Adding i gives the two filled headers different stamps, so a swapped header would
            // fail the comparison.
            h.TimeStamp = 946708200u + (uint)i;
            h.Ramp = (byte)(i == 0 ? 1 : 0);
            for (int j = 0; j < 8; j++)
            {
                // Every channel of every header gets distinct levels, so a misplaced field fails.
                // For example, header 19, channel 7 gets PWM 7019 and DAC 65535 - 7 - 19 = 65509.
                h.ChannelData[j].PWM = (ushort)(1000 * j + i);
                h.ChannelData[j].DAC = (ushort)(65535 - j - i);
            }
        }
        var bin = Config_file_struct.ToBinary(f);
        // The size is 4 prefix bytes, 25 header bytes and 46 bytes for each of the 20 items: 4 +
        // 25 + 920 = 949.
        Assert.Equal(4 + 25 + 20 * 46, bin.Count);
        // The prefix holds the length of what follows, 945, not the total size.
        Assert.Equal(bin.Count - 4, BitConverter.ToInt32(bin.ToArray(), 0));

        var back = Config_file_struct.FromBinary(bin);
        // FileVersion was never set, yet it reads back as 1, so a new file object already carries
        // version 1.
        Assert.Equal(new byte[] { 1, 1, 1, 3 }, new[] { back.FileVersion, back.Mode, back.Flag, back.LightIndex });
        Assert.Equal(f.LightGuid, back.LightGuid);
        for (int i = 0; i < 20; i++)
        {
            Assert.Equal((f.ChannelHeader[i].ItemFlag, f.ChannelHeader[i].TimeStamp, f.ChannelHeader[i].Ramp), (back.ChannelHeader[i].ItemFlag, back.ChannelHeader[i].TimeStamp, back.ChannelHeader[i].Ramp));
            for (int j = 0; j < 8; j++)
            {
                var a = f.ChannelHeader[i].ChannelData[j];
                var b = back.ChannelHeader[i].ChannelData[j];
                Assert.Equal((a.ChannelIndex, a.PWM, a.DAC), (b.ChannelIndex, b.PWM, b.DAC));
            }
        }

        // A file of one item gives that item; the other headers stay unused.
        var single = new file_lcf_v1_t(0, 1, 1, 1, 3, new byte[17], new file_lcf_v1_itemHeader_t(1, 5, 1));
        single.ChannelHeader[0].ChannelData[7].PWM = 300;
        var one = Config_file_struct.FromBinary(Config_file_struct.ToBinary(single));
        Assert.Equal(((byte)1, 5u, (byte)1, (ushort)300), (one.ChannelHeader[0].ItemFlag, one.ChannelHeader[0].TimeStamp, one.ChannelHeader[0].Ramp, one.ChannelHeader[0].ChannelData[7].PWM));
        Assert.All(one.ChannelHeader.Skip(1), h => Assert.Equal((0, 0u), (h.ItemFlag, h.TimeStamp)));
    }

    [Fact]
    public void ConfigFile_RejectsCorruptMisshapedAndForeignVersion()
    {
        // Assert.Throws needs the exact type Exception, not a subclass, so FromBinary must throw a
        // plain Exception carrying these messages.
        string Err(List<byte> b) => Assert.Throws<Exception>(() => Config_file_struct.FromBinary(b)).Message;
        var flipped = Config_file_struct.ToBinary(new file_lcf_v1_t());
        // Flipping one bit inside the item data keeps the length intact, so only the CRC check can
        // catch it.
        flipped[100] ^= 0x10;
        Assert.Equal("Bad CRC", Err(flipped));
        // A 16-byte guid in place of 17 makes the payload one byte short of the fixed layout.
        Assert.Equal("Bad size", Err(Config_file_struct.ToBinary(new file_lcf_v1_t(0) { LightGuid = new byte[16] })));
        Assert.Equal("Bad size", Err(Config_file_struct.ToBinary(new file_lcf_v1_t(0, 1, 0, 0, 0, new byte[17], new file_lcf_v1_itemHeader_t(1, 5, 1, 0, 7, 7)))));
        // A file written with version 2 is refused on reading with its own message.
        Assert.Equal("Invalid data version", Err(Config_file_struct.ToBinary(new file_lcf_v1_t { FileVersion = 2 })));
    }

    [Fact]
    public void SlaveMemoryConfigV1_RoundTripsChannels()
    {
        var d = new GL_SlaveMemoryConfig_Data { Name = "Light A" };
        d.ChannelData.Add(new GL_SlaveMemoryConfig_DataItem("Red 660", 700, 65535, 350, 1000));
        d.ChannelData.Add(new GL_SlaveMemoryConfig_DataItem("Far red", 500, 40000, 0, 12));
        var bin = GL_SlaveMemoryConfig_Data.ToBinary(d);
        // The length prefix of the v1 record with a name and two channels is 120.
        Assert.Equal(120, BitConverter.ToInt32(bin.ToArray(), 0));

        var back = GL_SlaveMemoryConfig_Data.FromBinary(bin);
        // numberOfChannels was never set here, yet it reads back as 2, so it follows the
        // ChannelData count.
        Assert.Equal(("Light A", 2), (back.Name, (int)back.numberOfChannels));
        Assert.Equal(d.ChannelData.Select(c => (c.Name, c.MaxCurrent_value, c.MaxPWM_value, c.InitialCurrent_value, c.InitialPWM_value)),
                     back.ChannelData.Select(c => (c.Name, c.MaxCurrent_value, c.MaxPWM_value, c.InitialCurrent_value, c.InitialPWM_value)));
    }

    [Fact]
    public void SlaveMemoryConfigV2_RoundTripsChannelsAndPower()
    {
        // The v2 record adds a power control flag, a total power and a per-channel power. Values
        // such as 120.5, 60.25 and 0.5 are exact in binary floating point, so exact equality after
        // the round trip is valid.
        var d = new GL_SlaveMemoryConfig_Data_v2 { Name = "Light B", UsePowerControlFlag = 1, TotalMaxPower = 120.5f };
        d.ChannelData.Add(new GL_SlaveMemoryConfig_DataItem_v2("Blue 450", 700, 65535, 350, 1000, 60.25f));
        d.ChannelData.Add(new GL_SlaveMemoryConfig_DataItem_v2("White", 350, 30000, 1, 2, 0.5f));
        var back = GL_SlaveMemoryConfig_Data_v2.FromBinary(GL_SlaveMemoryConfig_Data_v2.ToBinary(d));
        Assert.Equal(("Light B", 2, (byte)1, 120.5f), (back.Name, (int)back.numberOfChannels, back.UsePowerControlFlag, back.TotalMaxPower));
        Assert.Equal(d.ChannelData.Select(c => (c.Name, c.MaxCurrent_value, c.MaxPWM_value, c.InitialCurrent_value, c.InitialPWM_value, c.MaxChannelPower)),
                     back.ChannelData.Select(c => (c.Name, c.MaxCurrent_value, c.MaxPWM_value, c.InitialCurrent_value, c.InitialPWM_value, c.MaxChannelPower)));
    }
}
