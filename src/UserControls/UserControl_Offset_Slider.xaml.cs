/*
 * A percent slider with a text box; the control is its own DataContext and binding source. Percent
 * holds a value from 0 to 100, rounded to two places, and raises PropertyChanged.
 * Light_Slider_TextBox_Data exposes the same level as a 16-bit number scaled by 65535.
 * OnValueChanged carries the percent, its text and the 16-bit value. It is raised from the
 * drag-completed and left-mouse-up handlers and after accepted typing or pasting. A pasting
 * handler and TextChanged share the paste, badPaste and beforeChangedValue fields to cancel pastes
 * that are not numbers and to undo their text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace GrowLight_SW_Multi.UserControls
{
    /// <summary>
    /// Interaction logic for UserControl_Offset_Slider.xaml
    /// </summary>
    public partial class UserControl_Offset_Slider : UserControl, INotifyPropertyChanged
    {
        //MAX 65535
        private ushort MAX_value;
        //Max value percent
        private double MAX_value_percent;

        //Index
        public string PWMindexer;
        public string DACindexer;

        /// <summary>
        /// Subscribers receive the sender, the percent, its text and GetRealValue's 16-bit value.
        /// </summary>
        public event DlgValueChanged OnValueChanged;
        public event PropertyChangedEventHandler PropertyChanged;

        private void RaiseOnValueChanged()
        {
            OnValueChanged?.Invoke(this, _Percent, _Percent.ToString(), GetRealValue());
        }

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Divisor of all percent conversions in this class; MAX_value is only stored and returned.
        /// </summary>
        private ushort MAX_value_change = 0xFFFF;

        public UserControl_Offset_Slider()
        {
            InitializeComponent();

            DataObject.AddPastingHandler(Light_slider_textbox, OnPaste);

            DataContext = this;
        }
        //Search value parametrs

        public void SetMaxValue(ushort value)
        {
            MAX_value = value;
        }

        public ushort GetMaxValue()
        {
            return MAX_value;
        }

        /// <summary>
        /// Turns a 16-bit limit into a percent rounded to two places: 32768 gives 50.
        /// </summary>
        public void SetMaxValue_percent(ushort value)
        {
            double data_percent = (((double)value / MAX_value_change) * 100);

            MAX_value_percent = Math.Round(data_percent, 2);
        }

        public double GetMaxValue_percent()
        {
            return MAX_value_percent;
        }

        //Get real value
        public ushort GetRealValue()
        {
            // Truncates: 100 percent gives 65535, and 0.01 percent gives 6.5535, which becomes 6.
            return (ushort) ((_Percent / 100.00) * MAX_value_change);
        }

        void SetRealValue(ushort data)
        {
            double data_percent = (((double)data / MAX_value_change) * 100);

            _Percent = Math.Round(data_percent, 2);
        }

        /// <summary>
        /// Same conversion as SetRealValue but public. It writes _Percent directly, so no
        /// PropertyChanged is raised.
        /// </summary>
        public void SetValue(ushort data)
        {
            double data_percent = (((double)data / MAX_value_change) * 100);

            _Percent = Math.Round(data_percent, 2);
        }

        //Set Indexer

        public void SetPWMIndexer(string Name)
        {
            PWMindexer = Name;
            DACindexer = null;
        }

        public void SetDACIndexer(string Name)
        {
            DACindexer = Name;
            PWMindexer = null;
        }

        //Percent property
        private double _Percent;

        public string Percent
        {
            get
            {
                // Text in the current culture with any comma turned into a period, so 12,5 on a
                // comma culture reads "12.5".
                return (_Percent.ToString().Replace(',', '.'));
            }
            set
            {
                double buffer = 0;

                string data = value;
                if (data == string.Empty)
                {
                    data = "0";
                }

                data = data.Replace(',', '.');

                // Text that does not parse leaves _Percent as it was and raises nothing.
                if (double.TryParse(data, NumberStyles.Any, CultureInfo.InvariantCulture, out buffer))
                {

                    if (buffer < 0)
                    {
                        buffer = 0;
                    }

                    if (buffer > 100)
                    {
                        buffer = 100;
                    }

                    // Values are clamped, then rounded: "150" becomes 100 and "-2" becomes 0.
                    _Percent = Math.Round(buffer, 2, MidpointRounding.ToEven);

                    // Only Percent is announced. Light_Slider_TextBox_Data is recomputed from
                    // _Percent when read, but gets no change notice here.
                    OnPropertyChanged("Percent");
                }
            }
        }

        public ushort Light_Slider_TextBox_Data_number { get; private set; }

        public string Light_Slider_TextBox_Data
        {
            get
            {
                // Recomputed from _Percent on each read.
                Light_Slider_TextBox_Data_number = GetRealValue();
                return Light_Slider_TextBox_Data_number.ToString();
            }
            set
            {
                ushort buffer = 0;



                string data = value;
                if (data == string.Empty)
                {
                    data = "0";
                }



                // Accepts only 0..65535. SetRealValue updates _Percent without raising
                // PropertyChanged.
                if (ushort.TryParse(data, out buffer))
                {
                    Light_Slider_TextBox_Data_number = buffer;
                    SetRealValue(Light_Slider_TextBox_Data_number);
                }
            }
        }

        private void Event_KeyDown_Number(object sender, KeyEventArgs e)
        {
            // Keys other than these are marked handled and do not reach the text box; top-row
            // digits pass only with Shift held.
            if (e.Key == Key.Enter ||
                e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9 ||
                (Keyboard.IsKeyDown(Key.RightShift) || Keyboard.IsKeyDown(Key.LeftShift)) && (e.Key >= Key.D0 && e.Key <= Key.D9) ||
                e.Key == Key.OemComma ||
                e.Key == Key.OemPeriod)
            {
                return;
            }

            e.Handled = true;
        }

        private void Light_slider_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            RaiseOnValueChanged();
        }


        bool paste = false;
        bool badPaste = false;
        string beforeChangedValue = "";
        private void Light_slider_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            RaiseOnValueChanged();
        }

        void OnPaste(object sender, DataObjectPastingEventArgs e)
        {
            // Saved first, so the text can be rolled back if a cancelled paste is followed by a
            // change.
            beforeChangedValue = Light_slider_textbox.Text;

            if (e.SourceDataObject.GetDataPresent(DataFormats.UnicodeText, true))
            {
                paste = true;
                var text = (e.SourceDataObject.GetData(DataFormats.UnicodeText) as string).Replace(',', '.');

                // Only text that does not parse is refused here; separators already in the box are
                // not checked.
                if (!double.TryParse(text, NumberStyles.Any, CultureInfo.InvariantCulture, out double result))
                {
                    e.Handled = true;
                    badPaste = true;
                }
            }
        }

        private void Light_slider_textbox_TextChanged(object sender, TextChangedEventArgs e)
        {
            List<TextChange> changes = e.Changes.ToList<TextChange>();
            // One character typed or deleted counts as an edit; larger changes, such as replacing
            // the whole text, skip this branch.
            if ((changes[0].AddedLength == 1 || changes[0].RemovedLength == 1) && !paste && !badPaste)
            {
                // Nothing is reported while the binding holds a validation error or before the
                // control is loaded.
                if (Validation.GetHasError(Light_slider_textbox) || !IsLoaded)
                {
                    return;
                }

                RaiseOnValueChanged();
            }
            else if (paste && !badPaste)
            {
                // A good paste is reported once, after its text is in.
                paste = false;
                RaiseOnValueChanged();
            }
            else if (paste && badPaste)
            {
                paste = false;
                // Restores the text from before the paste. This assignment raises TextChanged
                // again, which reaches the last branch and clears badPaste.
                Light_slider_textbox.Text = beforeChangedValue;
            }
            else if (badPaste)
            {
                badPaste = false;
            }

        }
    }
}
