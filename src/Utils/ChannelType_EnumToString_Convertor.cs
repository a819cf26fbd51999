/*
 * Two WPF value converters for LightChannelTypes_t. EnumConverter matches a value's text against
 * the member names exactly and case-sensitively. It falls back to G_UNKNOW when converting for
 * display and to G_DEFAULT when converting back. EnumConverterAdd supplies the list of member
 * names without G_UNKNOW and converts in one direction only.
 */
using GrowLight_SW_Multi.Groups.Config;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;

namespace GrowLight_SW_Multi.Utils
{
    public class EnumConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            LightChannelTypes_t myType = LightChannelTypes_t.G_UNKNOW;

            var names = Enum.GetNames(typeof(LightChannelTypes_t));

            foreach (var item in names)
            {
                // The comparison is exact, so "g_default" matches nothing and the result stays
                // G_UNKNOW.
                if (item == value.ToString())
                {
                    myType = (LightChannelTypes_t)Enum.Parse(typeof(LightChannelTypes_t), item, true);
                    break;
                }
            }

            return myType.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null maps to G_DEFAULT, as does any text that matches no member name.
            if (value == null)
            {
                return LightChannelTypes_t.G_DEFAULT;
            }

            var names = Enum.GetNames(typeof(LightChannelTypes_t));

            LightChannelTypes_t myType = LightChannelTypes_t.G_DEFAULT;

            foreach (var item in names)
            {
                if (item == value.ToString())
                {
                    myType = (LightChannelTypes_t)Enum.Parse(typeof(LightChannelTypes_t), item);
                    break;
                }
            }

            return myType;
        }
    }

    public class EnumConverterAdd : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var names = Enum.GetNames(typeof(LightChannelTypes_t));
            List<string> strings = new List<string>();

            foreach (var item in names)
            {
                // G_UNKNOW is left out, so the list offers only the other members.
                if(item != "G_UNKNOW")
                {
                    strings.Add(item);
                }
            }

            return strings;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }



}
