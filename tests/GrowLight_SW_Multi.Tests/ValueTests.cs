/*
 * Checks how typed level and time text is parsed, clamped and mirrored between percent and raw
 * form. It also checks that CompareObject matches list properties in any order, and how many
 * channels each light type gives. The theories pair input text with the expected raw value and
 * shown text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrowLight_SW_Multi.Groups.Config;
using GrowLight_SW_Multi.Lights.Light_Data;
using GrowLight_SW_Multi.Lights.ListAutomation_Data;
using GrowLight_SW_Multi.Utils;
using Xunit;

public class ValueTests
{
    /// <summary>
    /// Percent is clamped to 0..100 and rounded to two decimals, then raw = 65535 × percent / 100
    /// with the fraction cut off. For example, 33.333 becomes 33.33 and 21842.8 becomes 21842; 12,5
    /// becomes 12.5 and 8191.875 becomes 8191. A comma is accepted as the decimal point.
    /// </summary>
    [Theory]
    [InlineData("50", 32767, "50")]
    [InlineData("12,5", 8191, "12.5")]
    [InlineData("33.333", 21842, "33.33")]
    [InlineData("-5", 0, "0")]
    [InlineData("150", 65535, "100")]
    public void ChannelPercentText_ClampsRoundsAndSetsRaw(string text, int raw, string shown)
    {
        var c = new Channel_Data { PWM_Percent = text, DAC_Percent = text };
        Assert.Equal((raw, raw, raw.ToString(), raw.ToString()), ((int)c.PWM_UNumber, (int)c.DAC_UNumber, c.PWM, c.DAC));
        Assert.Equal((shown, shown), (c.PWM_Percent, c.DAC_Percent));
    }

    [Fact]
    public void ChannelRawText_GoesThroughTwoDecimalPercent()
    {
        // Raw 32768 is 50.0008 percent, shown as 50. The raw value is then recomputed from that
        // percent as 32767, so raw text is not kept as typed.
        var c = new Channel_Data { PWM = "32768", DAC = "32768" };
        Assert.Equal((32767, 32767, "50", "50"), ((int)c.PWM_UNumber, (int)c.DAC_UNumber, c.PWM_Percent, c.DAC_Percent));
    }

    [Fact]
    public void ChannelText_ThatDoesNotParseKeepsOldValue_EmptyIsZero()
    {
        var c = new Channel_Data { PWM_Percent = "40", DAC = "20000" };
        var (pwm, dac) = (c.PWM_UNumber, c.DAC_UNumber);
        // Unlike the negative percent in the theory, which is clamped to 0, these are rejected
        // outright: text that is not a number, raw above 65535 and raw below 0.
        c.PWM_Percent = "abc";
        c.PWM = "70000";
        c.DAC = "-1";
        c.DAC_Percent = "x";
        Assert.Equal(("40", pwm, dac), (c.PWM_Percent, c.PWM_UNumber, c.DAC_UNumber));
        // Empty text is not rejected as bad input; it sets the level to zero.
        c.PWM = "";
        c.DAC_Percent = "";
        Assert.Equal((0, 0), ((int)c.PWM_UNumber, (int)c.DAC_UNumber));
    }

    [Theory]
    [InlineData("7", "5", "9", 7, 5, 9)]
    [InlineData("30", "75", "60", 23, 59, 59)]
    [InlineData("-5", "-1", "-9", 0, 0, 0)]
    [InlineData("", "", "", 0, 0, 0)]
    [InlineData("x", "1.5", "a", 1, 2, 3)]
    public void TimeParts_AreClampedAndBadTextIgnored(string h, string m, string s, int eh, int em, int es)
    {
        // Starting from 1:2:3 shows which parts keep their old value. Text that is not an integer
        // (x, 1.5, a) is ignored, numbers are clamped to 0..23 or 0..59, and empty gives 0.
        var t = new Time_HOD_MIN_SEC { Hod = "1", Min = "2", Sec = "3" };
        t.Hod = h;
        t.Min = m;
        t.Sec = s;
        Assert.Equal((eh.ToString(), em.ToString(), es.ToString()), (t.Hod, t.Min, t.Sec));
        Assert.Equal(new DateTime(2000, 1, 1, eh, em, es), t.GetTimeStamp());
    }

    public class Levels
    {
        public List<int> Values { get; set; }
        public List<string> Names { get; set; }
    }

    [Fact]
    public void CompareObject_ListsMatchInAnyOrderAndStayAsTheyWere()
    {
        var a = new Levels { Values = new List<int> { 1, 2 }, Names = new List<string> { "Red", "Blue" } };
        var b = new Levels { Values = new List<int> { 2, 1 }, Names = new List<string> { "Blue", "Red" } };
        Assert.True(TwoObjectCompare.CompareObject.Compare(a, b));
        // The counts are still 2, so the comparison does not remove the elements it has matched.
        Assert.Equal((2, 2), (b.Values.Count, b.Names.Count));
        Assert.False(TwoObjectCompare.CompareObject.Compare(a, new Levels { Values = new List<int> { 3, 4 }, Names = b.Names }));
        Assert.False(TwoObjectCompare.CompareObject.Compare(a, new Levels { Values = b.Values, Names = new List<string> { "Red", "Green" } }));
    }

    [Fact]
    public void GroupType_GivesChannelsOfEachType()
    {
        // In declaration order the enum values give 8, 0, 2, 8, 5 and 4 channels; a value outside
        // the enum gives 0.
        Assert.Equal(new[] { 8, 0, 2, 8, 5, 4 }, Enum.GetValues(typeof(LightChannelTypes_t)).Cast<LightChannelTypes_t>().Select(GroupType.GetGroupValues));
        Assert.Equal(0, GroupType.GetGroupValues((LightChannelTypes_t)99));

        // Each day setting keeps the type and channel count of its own light.
        var two = new DaySetting_Data();
        var four = new DaySetting_Data();
        two.SetType(LightChannelTypes_t.G_R02);
        four.SetType(LightChannelTypes_t.G_R04);
        // SetType also sets Channels to what GetGroupValues gives: 2 for G_R02 and 5 for G_R04.
        Assert.Equal((LightChannelTypes_t.G_R02, 2, LightChannelTypes_t.G_R04, 5), (two.Type, two.Channels, four.Type, four.Channels));
    }
}
