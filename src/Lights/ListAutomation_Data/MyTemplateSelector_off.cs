/*
 * Picks the "off" display template for a schedule row by its channel count, offers a static
 * `ValueChanged` event hub, and defines `DaySetting_Data`, a day schedule whose channel count and
 * type come from a `LightChannelTypes_t`. The template selector looks up resources named
 * `NumberChannels_<n>_off` on the container, where n is 0 to 8. `DaySetting_Data.SetType` keeps
 * `Type` and `Channels` consistent by deriving the count from `GroupType.GetGroupValues`.
 */
using GrowLight_SW_Multi.Groups.Config;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace GrowLight_SW_Multi.Lights.ListAutomation_Data
{
    public class MyTemplateSelector_off : DataTemplateSelector
    {
        public DataTemplate NumberChannels_0_off { get; set; }
        public DataTemplate NumberChannels_1_off { get; set; }
        public DataTemplate NumberChannels_2_off { get; set; }
        public DataTemplate NumberChannels_3_off { get; set; }
        public DataTemplate NumberChannels_4_off { get; set; }
        public DataTemplate NumberChannels_5_off { get; set; }
        public DataTemplate NumberChannels_6_off { get; set; }
        public DataTemplate NumberChannels_7_off { get; set; }
        public DataTemplate NumberChannels_8_off { get; set; }
        /// <summary>
        /// The item is cast directly to `DaySetting_Item_Data`, so an item of any other type
        /// throws. A container that is not a `FrameworkElement` yields null. Counts above 8 or
        /// below 0 fall to the 8-channel template. Each call looks the resource up again and
        /// overwrites the matching property, so values set on these properties beforehand are not
        /// kept. `FindResource` throws if the key is missing.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item == null) return null;

            FrameworkElement element = container as FrameworkElement;
            if (element != null)
            {
                switch (((DaySetting_Item_Data)item).Channels)
                {
                    case 0:
                        NumberChannels_0_off = element.FindResource("NumberChannels_0_off") as DataTemplate;
                        return NumberChannels_0_off;
                    case 1:
                        NumberChannels_1_off = element.FindResource("NumberChannels_1_off") as DataTemplate;
                        return NumberChannels_1_off;
                    case 2:
                        NumberChannels_2_off = element.FindResource("NumberChannels_2_off") as DataTemplate;
                        return NumberChannels_2_off;
                    case 3:
                        NumberChannels_3_off = element.FindResource("NumberChannels_3_off") as DataTemplate;
                        return NumberChannels_3_off;
                    case 4:
                        NumberChannels_4_off = element.FindResource("NumberChannels_4_off") as DataTemplate;
                        return NumberChannels_4_off;
                    case 5:
                        NumberChannels_5_off = element.FindResource("NumberChannels_5_off") as DataTemplate;
                        return NumberChannels_5_off;
                    case 6:
                        NumberChannels_6_off = element.FindResource("NumberChannels_6_off") as DataTemplate;
                        return NumberChannels_6_off;
                    case 7:
                        NumberChannels_7_off = element.FindResource("NumberChannels_7_off") as DataTemplate;
                        return NumberChannels_7_off;
                    case 8:
                        NumberChannels_8_off = element.FindResource("NumberChannels_8_off") as DataTemplate;
                        return NumberChannels_8_off;
                    default:
                        NumberChannels_8_off = element.FindResource("NumberChannels_8_off") as DataTemplate;
                        return NumberChannels_8_off;
                }
            }

            return null;
        }
    }
    public static class FireEvents
    {
        [System.ComponentModel.Category("Action")]
        [System.ComponentModel.Description("Fires when the value is changed")]
        public static event EventHandler<UserControls.ValueChangedEventArgs> ValueChanged;
        /// <summary>
        /// The event is raised, with a null sender, only when the delegate's `Method` (the method
        /// of the last handler in its invocation list) is named `FireEvents_ValueChanged`;
        /// otherwise subscribed handlers are not called.
        /// </summary>
        public static void OnValueChanged(UserControls.ValueChangedEventArgs e)
        {

            if (ValueChanged != null && ValueChanged.Method.Name == "FireEvents_ValueChanged")
                ValueChanged(null, e);
        }
        /// <summary>
        /// True when any handler is subscribed, whatever its method name, so this can be true while
        /// `OnValueChanged` still raises nothing.
        /// </summary>
        public static bool IsRegistered
        {
            get
            {
                if (ValueChanged != null)
                    return true;
                return false;
            }
        }
    }
    /// <summary>
    /// Holds a day's schedule rows, with the channel count and type of its own light.
    /// </summary>
    public class DaySetting_Data
    {
        /// <summary>
        /// Replaces the list created by the field initializer with a new empty one.
        /// </summary>
        public DaySetting_Data()
        {
            _DaySetting_Setting = new List<DaySetting_Item_Data>();
        }
        private List<DaySetting_Item_Data> _DaySetting_Setting = new List<DaySetting_Item_Data>();
        /// <summary>
        /// 24hour fixed
        /// </summary>
        public List<DaySetting_Item_Data> DaySetting_Setting { get => _DaySetting_Setting;
            // Stores the caller's list itself, not a copy, so later changes to that list show up
            // here.
            set
            {
                _DaySetting_Setting = value;

                foreach (var item in value)
                {
                }
            }
        }
        /// <summary>
        /// Sets the number of channels
        /// </summary>
        /// <param name="number">number of channels</param>
        public void SetChannels(int number)
        {
           Channels = number;
        }
        /// <summary>
        /// GroupType
        /// </summary>
        /// <param name="type">Set type</param>
        public void SetType(LightChannelTypes_t type)
        {
            Type = type;
            Channels = GroupType.GetGroupValues(type);
        }
        /// <summary>
        /// Defaults to the global channel constant and `G_DEFAULT` until `SetType` or `SetChannels`
        /// is called.
        /// </summary>
        public int Channels { get; set; } = Constants_Data.Int_Numbers.Number_Of_Channels;
        public LightChannelTypes_t Type { get; set; } = LightChannelTypes_t.G_DEFAULT;
    }
}
