/*
 * XML-stored settings for a light's outputs, where each output entry carries its index, a PWM
 * value, a DAC value and a name. GrowLightSetFile holds just the output list, while
 * GrowLightSetFile_Channel adds the light channel type. Both start with an empty output list. Both
 * pass conversion straight to XML_WriterReader for their own type.
 */
using GrowLight_SW_Multi.Groups.Config;
using System;
using System.Collections.Generic;
using GrowLight_SW_Multi.Utils;


namespace GrowLight_SW_Multi.Lights.Files.GrowLightSet_File
{
    public class LightChannelSettingsOutputT
    {
        /// <summary>
        /// A single byte, so indices range from 0 to 255.
        /// </summary>
        public byte OutputIndex;
        public UInt16 ValuePwm;
        public UInt16 ValueDac;
        public string Name = "";
    }


    public class GrowLightSetFile
    {
        
        public List<LightChannelSettingsOutputT> LightOuputs;

        public GrowLightSetFile()
        {
            LightOuputs = new List<LightChannelSettingsOutputT>();
        }

        public static string ToXml(GrowLightSetFile obj)
        {
            return XML_WriterReader<GrowLightSetFile>.ToXml(obj);
        }

        public static GrowLightSetFile FromXML(string xml)
        {
            return XML_WriterReader<GrowLightSetFile>.FromXml(xml);
        }

    }

    public class GrowLightSetFile_Channel
    {
        public LightChannelTypes_t LightType;
        public List<LightChannelSettingsOutputT> LightOuputs;

        public GrowLightSetFile_Channel()
        {
            LightOuputs = new List<LightChannelSettingsOutputT>();
        }

        public static string ToXml(GrowLightSetFile_Channel obj)
        {
            return XML_WriterReader<GrowLightSetFile_Channel>.ToXml(obj);
        }

        public static GrowLightSetFile_Channel FromXML(string xml)
        {
            return XML_WriterReader<GrowLightSetFile_Channel>.FromXml(xml);
        }
    }
}
