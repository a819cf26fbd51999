/*
 * Data models behind the charts: day-setting curves per channel, per-channel offset bars and a
 * spectrum curve. Graph_Control bundles one of each. Its numbered constructor sizes the
 * day-setting and offset models to a given channel count, while the parameterless path uses
 * Int_Numbers.Number_Of_Channels. Points live in ObservableCollections, so a bound chart sees
 * added and removed points. The Syncfusion series properties start null and are not assigned in
 * these classes. Graph_Colors supplies a fixed palette.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Windows.Media;
using Syncfusion.UI.Xaml.Charts;

namespace GrowLight_SW_Multi.Lights.Graph_Data
{
    public class Graph_Control
    {
        /// <summary>
        /// Property initializers build default-sized models. The numbered constructor replaces two
        /// of them, and Spectrum_graph keeps its default in both constructors.
        /// </summary>
        public Graph_DaySetting DaySetting_graph { get; set; } = new Graph_DaySetting();
        public Graph_Offset Offset_graph { get; set; } = new Graph_Offset();
        public Graph_Spectrum Spectrum_graph { get; set; } = new Graph_Spectrum();

        public Graph_Control()
        {
        }

        public Graph_Control(int number)
        {
            DaySetting_graph = new Graph_DaySetting(number);
            Offset_graph = new Graph_Offset(number);
        }
    }

    public class Graph_DaySetting
    {
        public List<Graph_DaySetting_Channel_info> DaySetting_Channel { get; set; }

        /// <summary>
        /// Adds one channel entry, with empty PWM and DAC series, for each configured channel.
        /// </summary>
        public Graph_DaySetting()
        {
            DaySetting_Channel = new List<Graph_DaySetting_Channel_info>();
            for (int i = 0; i < Constants_Data.Int_Numbers.Number_Of_Channels; i++)
            {
                DaySetting_Channel.Add(new Graph_DaySetting_Channel_info
                {
                    PWM = new Graph_Serie<TIMESPAN_Y>(),
                    DAC = new Graph_Serie<TIMESPAN_Y>()
                });
            }
        }
        public Graph_DaySetting(int number)
        {
            DaySetting_Channel = new List<Graph_DaySetting_Channel_info>();
            for (int i = 0; i < number; i++)
            {
                DaySetting_Channel.Add(new Graph_DaySetting_Channel_info
                {
                    PWM = new Graph_Serie<TIMESPAN_Y>(),
                    DAC = new Graph_Serie<TIMESPAN_Y>()
                });
            }
        }
    }

    /// <summary>
    /// PWM and DAC hold points keyed by time of day. The FastLineSeries properties are left null
    /// here.
    /// </summary>
    public class Graph_DaySetting_Channel_info
    {
        public string Name { get; set; } = "";
        public Graph_Colors Color { get; set; } = new Graph_Colors();
        public Graph_Serie<TIMESPAN_Y> PWM { get; set; } = new Graph_Serie<TIMESPAN_Y>();
        public Graph_Serie<TIMESPAN_Y> DAC { get; set; } = new Graph_Serie<TIMESPAN_Y>();

        public FastLineSeries PWM_serie { get; set; }
        public FastLineSeries DAC_serie { get; set; }

    }

    /// <summary>
    /// An offset is a single value per channel, so each series holds one NAME_VALUE per channel.
    /// </summary>
    public class Graph_Offset : Graph_Offset_Channel_info
    {
        public FastColumnBitmapSeries PWM_serie { get; set; }
        public FastColumnBitmapSeries DAC_serie { get; set; }
        public FastColumnBitmapSeries POWER_serie { get; set; }

        public Graph_Offset() : base() { }

        /// <summary>
        /// No base constructor is named, so the base parameterless one runs first and fills
        /// Number_Of_Channels points per series. The clears remove those points before the
        /// requested count is added. With number = 3, each of PWM, DAC and POWER ends with exactly
        /// 3 points; without the clears it would hold Number_Of_Channels + 3.
        /// </summary>
        public Graph_Offset(int number)
        {
            if (PWM.Points != null)
            {
                PWM.Points.Clear();
            }
            if (DAC.Points != null)
            {
                DAC.Points.Clear();
            }
            if (POWER.Points != null)
            {
                POWER.Points.Clear();
            }
            for (int i = 0; i < number; i++)
            {
                PWM.Points.Add(new NAME_VALUE());
                DAC.Points.Add(new NAME_VALUE());
                POWER.Points.Add(new NAME_VALUE());
            }
        }

    }

    public class Graph_Offset_Channel_info
    {
        public string Name { get; set; } = "";
        public Graph_Colors Color { get; set; } = new Graph_Colors();
        public Graph_Serie<NAME_VALUE> PWM { get; set; } = new Graph_Serie<NAME_VALUE>();
        public Graph_Serie<NAME_VALUE> DAC { get; set; } = new Graph_Serie<NAME_VALUE>();
        public Graph_Serie<NAME_VALUE> POWER { get; set; } = new Graph_Serie<NAME_VALUE>();


        /// <summary>
        /// The default size is Int_Numbers.Number_Of_Channels empty points per series.
        /// </summary>
        public Graph_Offset_Channel_info()
        {
            for (int i = 0; i < Constants_Data.Int_Numbers.Number_Of_Channels; i++)
            {
                PWM.Points.Add(new NAME_VALUE());
                DAC.Points.Add(new NAME_VALUE());
                POWER.Points.Add(new NAME_VALUE());
            }
        }
        public Graph_Offset_Channel_info(int number)
        {
            for (int i = 0; i < number; i++)
            {
                PWM.Points.Add(new NAME_VALUE());
                DAC.Points.Add(new NAME_VALUE());
                POWER.Points.Add(new NAME_VALUE());
            }
        }

    }

    /// <summary>
    /// Starts with an empty spectrum series; no point count is set up front.
    /// </summary>
    public class Graph_Spectrum : Graph_Spectrum_Channel_info
    {
        public SplineAreaSeries Spectrum_serie { get; set; }
        public LineSeries Spectrum_line_serie { get; set; }
        public SplineSeries Spectrum_Spline_serie { get; set; }
        public Graph_Spectrum() : base() { }
    }

    public class Graph_Spectrum_Channel_info
    {
        public string Name = "";
        public Graph_Colors Graph_Color { get; set; } = new Graph_Colors();
        public Graph_Serie<XY> Spectrum { get; set; } = new Graph_Serie<XY>();

        public Graph_Spectrum_Channel_info()
        {
            Spectrum = new Graph_Serie<XY>();
        }
    }

    /// <summary>
    /// Each instance gets a new list holding the same eight brushes in the same order.
    /// </summary>
    public class Graph_Colors
    {
        public List<Brush> Colors;
        public Graph_Colors()
        {
            Colors = new List<Brush>();

            Colors.Add(Brushes.Blue);
            Colors.Add(Brushes.Red);
            Colors.Add(Brushes.Yellow);
            Colors.Add(Brushes.Green);
            Colors.Add(Brushes.Black);
            Colors.Add(Brushes.Brown);
            Colors.Add(Brushes.Violet);
            Colors.Add(Brushes.Pink);
        }
    }

    /// <summary>
    /// Only the Points collection reports changes. Replacing Points itself or changing Name raises
    /// no notification.
    /// </summary>
    public class Graph_Serie<T>
    {
        public ObservableCollection<T> Points { get; set; }
        public string Name = "";
        public Graph_Serie()
        {
            Points = new ObservableCollection<T>();
        }
    }

    /// <summary>
    /// Only y raises PropertyChanged, so a chart bound to a point refreshes when y changes but not
    /// when x changes.
    /// </summary>
    public class XY : INotifyPropertyChanged
    {
        public double x { get; set; }
        private double _py;
        public double y
        {
            get { return _py; }
            set
            {
                _py = value;
                NotifyPropertyChanged("y");
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName supplies the caller's name when no name is passed; the y setter passes
        /// "y" explicitly.
        /// </summary>
        private void NotifyPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        public XY()
        {
        }
        public XY(double _x, double _y)
        {
            x = _x;
            y = _y;
        }
    }

    public class NAME_VALUE
    {
        public string Name { get; set; } = "";
        public double Value { get; set; }

        public NAME_VALUE(string _name, double _value)
        {
            Name = _name;
            Value = _value;
        }

        public NAME_VALUE() { }

    }

    /// <summary>
    /// x starts at the current time, but the only constructor sets both values.
    /// </summary>
    public class DATETIME_Y
    {
        public DateTime x { get; set; } = DateTime.Now;
        public double y { get; set; }
        public DATETIME_Y(DateTime _x, double _y)
        {
            x = _x;
            y = _y;
        }
    }

    /// <summary>
    /// A point with a time-of-day x, used by the day-setting PWM and DAC series.
    /// </summary>
    public class TIMESPAN_Y
    {
        public TimeSpan x { get; set; } = new TimeSpan(0, 0, 0);
        public double y { get; set; }
        public TIMESPAN_Y(TimeSpan _x, double _y)
        {
            x = _x;
            y = _y;
        }
    }
}
