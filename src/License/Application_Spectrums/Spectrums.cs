/*
 * A licensed spectrum entry that pairs a name and a Graph_Spectrum with chart points and a legend
 * icon; Activeted starts false, and the points collection notifies bindings when items change.
 */
using System.Collections.ObjectModel;
using Syncfusion.UI.Xaml.Charts;
using GrowLight_SW_Multi.Lights.Graph_Data;

namespace GrowLight_SW_Multi.License.Application_Spectrums
{
    public class Spectrums
    {
        public string Name { get; set; } = "";
        public Graph_Spectrum Spectrum { get; set; } = new Graph_Spectrum();
        public ObservableCollection<XY> PointsData { get; set; } = new ObservableCollection<XY>();

        public bool Activeted { get; set; } = false;
        public ChartLegendIcon GraphIcon { get; set; }

    }
}
