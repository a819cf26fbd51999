// Stand-in for the paid Syncfusion chart package (a chart renderer): the chart control, its
// legend and the series types the program builds. They hold what the program sets and draw
// nothing.
using System;
using System.Collections.ObjectModel;
using System.Windows.Controls;

namespace Syncfusion.UI.Xaml.Charts
{
    public class SfChart : Control
    {
        public SfChart() { }

        public ObservableCollection<ChartSeries> Series { get; } = new ObservableCollection<ChartSeries>();

        /// <summary>Nothing to hold back: this stand-in draws nothing.</summary>
        public void SuspendSeriesNotification() { }

        public void ResumeSeriesNotification() { }
    }

    public class ChartLegend : Control
    {
        public ChartLegend() { }
    }

    public enum ChartLegendIcon
    {
        Rectangle
    }

    public abstract class ChartSeries
    {
        public object ItemsSource { get; set; }
        public string XBindingPath { get; set; } = "";
        public string YBindingPath { get; set; } = "";
        public string Label { get; set; } = "";
        public bool EnableAnimation { get; set; }
        public TimeSpan AnimationDuration { get; set; }
        public ChartLegendIcon LegendIcon { get; set; }
        public bool ListenPropertyChange { get; set; }
    }

    public class FastLineSeries : ChartSeries { }

    public class FastColumnBitmapSeries : ChartSeries { }

    public class SplineAreaSeries : ChartSeries { }

    public class LineSeries : ChartSeries { }

    public class SplineSeries : ChartSeries { }
}
