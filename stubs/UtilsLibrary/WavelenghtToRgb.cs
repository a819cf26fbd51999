// Stand-in for the maker's UtilsLibrary (helpers): the colour of visible light of a given
// wavelength, for the spectrum gradient. Namespace UtilsLibrary.Utils as the program calls it
// (UtilsLibrary.Utils.WavelenghtToRgb.GetSpectralColor).
using System;
using System.Windows.Media;

namespace UtilsLibrary.Utils
{
    public static class WavelenghtToRgb
    {
        /// <summary>
        /// Colour of light of wavelength nm (visible 380-780 nm; black outside), by a piecewise
        /// linear approximation of the spectrum whose intensity falls off towards both ends.
        /// gamma is the gamma exponent in steps of 1/160: 128 gives 0.8; 0 means no correction (1).
        /// </summary>
        public static Color GetSpectralColor(double nm, byte gamma)
        {
            double r, g, b;
            if (nm >= 380 && nm < 440) { r = (440 - nm) / 60; g = 0; b = 1; }
            else if (nm >= 440 && nm < 490) { r = 0; g = (nm - 440) / 50; b = 1; }
            else if (nm >= 490 && nm < 510) { r = 0; g = 1; b = (510 - nm) / 20; }
            else if (nm >= 510 && nm < 580) { r = (nm - 510) / 70; g = 1; b = 0; }
            else if (nm >= 580 && nm < 645) { r = 1; g = (645 - nm) / 65; b = 0; }
            else if (nm >= 645 && nm <= 780) { r = 1; g = 0; b = 0; }
            else { return Color.FromRgb(0, 0, 0); }

            // The eye sees less at the ends of the range: fade in from 380 to 420 nm and out from
            // 700 to 780 nm.
            double intensity = 1;
            if (nm < 420) { intensity = 0.3 + 0.7 * (nm - 380) / 40; }
            else if (nm > 700) { intensity = 0.3 + 0.7 * (780 - nm) / 80; }

            double exponent = gamma == 0 ? 1 : gamma / 160.0;
            return Color.FromRgb(Channel(r, intensity, exponent), Channel(g, intensity, exponent), Channel(b, intensity, exponent));
        }

        private static byte Channel(double value, double intensity, double exponent)
        {
            if (value <= 0)
            {
                return 0;
            }
            return (byte)Math.Round(255 * Math.Pow(value * intensity, exponent));
        }
    }
}
