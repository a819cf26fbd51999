/*
 * Picks the WPF DataTemplate for a schedule step from its Channels count, so a step with N
 * channels is shown with the resource keyed "NumberChannels_N". Counts 0 to 8 map to their own
 * key, and any other count uses the 8-channel template. Each lookup goes through the container's
 * FindResource and stores the result in the matching property before returning it.
 */
using System.Windows;
using System.Windows.Controls;

namespace GrowLight_SW_Multi.Lights.ListAutomation_Data
{
    public class MyTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// A template set on any of these properties is overwritten by the resource lookup the next
        /// time that count is selected, so they hold only the result of the last lookup.
        /// </summary>
        public DataTemplate NumberChannels_0 { get; set; }
        public DataTemplate NumberChannels_1 { get; set; }
        public DataTemplate NumberChannels_2 { get; set; }
        public DataTemplate NumberChannels_3 { get; set; }
        public DataTemplate NumberChannels_4 { get; set; }
        public DataTemplate NumberChannels_5 { get; set; }
        public DataTemplate NumberChannels_6 { get; set; }
        public DataTemplate NumberChannels_7 { get; set; }
        public DataTemplate NumberChannels_8 { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // A null item gets no template. A container that is not a FrameworkElement also gets
            // null, because FindResource is called on a FrameworkElement.
            if (item == null)
            {
                return null;
            }

            var element = container as FrameworkElement;
            if (element != null)
            {
                // The cast assumes the item is a DaySetting_Item_Data, and any other type throws
                // InvalidCastException. FindResource searches upward from the container and throws
                // if no resource has the key.
                switch (((DaySetting_Item_Data)item).Channels)
                {
                    case 0:
                        {
                            this.NumberChannels_0 = element.FindResource("NumberChannels_0") as DataTemplate;
                            return this.NumberChannels_0;
                        }
                    case 1:
                        {
                            this.NumberChannels_1 = element.FindResource("NumberChannels_1") as DataTemplate;
                            return this.NumberChannels_1;
                        }
                    case 2:
                        {
                            this.NumberChannels_2 = element.FindResource("NumberChannels_2") as DataTemplate;
                            return this.NumberChannels_2;
                        }
                    case 3:
                        {
                            this.NumberChannels_3 = element.FindResource("NumberChannels_3") as DataTemplate;
                            return this.NumberChannels_3;
                        }
                    case 4:
                        {
                            this.NumberChannels_4 = element.FindResource("NumberChannels_4") as DataTemplate;
                            return this.NumberChannels_4;
                        }
                    case 5:
                        {
                            this.NumberChannels_5 = element.FindResource("NumberChannels_5") as DataTemplate;
                            return this.NumberChannels_5;
                        }
                    case 6:
                        {
                            this.NumberChannels_6 = element.FindResource("NumberChannels_6") as DataTemplate;
                            return this.NumberChannels_6;
                        }
                    case 7:
                        {
                            this.NumberChannels_7 = element.FindResource("NumberChannels_7") as DataTemplate;
                            return this.NumberChannels_7;
                        }
                    case 8:
                        {
                            this.NumberChannels_8 = element.FindResource("NumberChannels_8") as DataTemplate;
                            return this.NumberChannels_8;
                        }
                    // Negative counts and counts above 8, such as 12, fall back to the 8-channel
                    // template.
                    default:
                        this.NumberChannels_8 = element.FindResource("NumberChannels_8") as DataTemplate;
                        return this.NumberChannels_8;
                }
            }

            return null;
        }

    }
}
