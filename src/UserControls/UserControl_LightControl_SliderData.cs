/*
 * Holds a light channel's level both as a percentage and as a 16-bit number, converting between
 * them against 65535. Setting Percent parses text with a comma or period, clamps it to 0..100 and
 * rounds it to two places. The result is stored only when the write flag was set just before, and
 * the flag is cleared after every set. Edits are reported through ValueChanged or, when that event
 * has no subscribers, through the owning slider's UserValueChanged. ValueChangedEventArgs carries
 * either this object or a Channel_Data, together with the value.
 */
using GrowLight_SW_Multi.Lights.Light_Data;
using System;
using System.Globalization;
using System.Linq;

namespace GrowLight_SW_Multi.UserControls
{
    public class UserControl_DataView
    {
        public UserControl_LightControl_Slider content;

        public double Percent_Number { get; private set; }
        public ushort Light_Slider_TextBox_Data_Number { get; private set; }

        /// <summary>
        /// Set by the Percent setter when the text ends in ".0" and cleared by the next Percent
        /// read. That read returns the number with ".0" appended: "10.0" is stored as 10 and reads
        /// back as "10.0".
        /// </summary>
        public bool isZero = false;

        /// <summary>
        /// One-shot permission: the Percent setter stores the parsed value only while this is true,
        /// then resets it to false whether or not the text parsed.
        /// </summary>
        public bool write = false;

        public string Percent
        {
            get
            {
                lock (locker)
                {
                    // Keeps a typed trailing ".0" visible; without this, 12 would read back as
                    // "12".
                    if (isZero)
                    {
                        var str = Percent_Number.ToString().Replace(',', '.'); 
                        str += ".0";
                        string result = string.Format("{0:0.00}", str);
                        isZero = false;
                        return result;
                    }
                    else
                    {
                        return Percent_Number.ToString().Replace(',', '.');
                    }
                }
            }
            set
            {
                lock(locker)
                {
                    double datapercent = 0;

                    string data = value;
                    if (data == string.Empty)
                    {
                        data = "0";
                    }

                    // Both "45,5" and "45.5" then parse as 45.5 with the invariant culture.
                    data = data.Replace(',', '.');

                    if (data.Contains(".") && data.Split('.').Last() == "0")
                    {
                        isZero = true;
                    }

                    if (double.TryParse(data, NumberStyles.Any, CultureInfo.InvariantCulture, out datapercent))
                    {

                        if (datapercent < 0)
                        {
                            datapercent = 0;
                        }

                        if (datapercent > 100)
                        {
                            datapercent = 100;
                        }

                        // The event fires with the clamped and rounded value even when write is
                        // false: "150" reports 100 and "-3" reports 0.
                        OnValueChanged(new ValueChangedEventArgs(this, Math.Round(datapercent, 2 ,MidpointRounding.ToEven)));
                        if (write)
                        {
                            Percent_Number = Math.Round(datapercent, 2, MidpointRounding.ToEven);
                            // The 16-bit value follows the stored percent: 50 gives 32767.
                            Light_Slider_TextBox_Data_Number = GetRealValue();
                        }
                        
                    }
                    write = false;
                }
            }
        }

        public string Light_Slider_TextBox_Data
        {
            get
            {
                lock (locker)
                {
                    // Recomputed from Percent_Number on each read, so it follows the latest stored
                    // percent.
                    Light_Slider_TextBox_Data_Number = GetRealValue();
                    return Light_Slider_TextBox_Data_Number.ToString();
                }
            }
            set
            {
                lock (locker)
                {
                    ushort datareal = 0;

                    string data_string = value;
                    if (data_string == string.Empty)
                    {
                        data_string = "0";
                    }

                    // Text that is not a whole number from 0 to 65535 is ignored.
                    if (ushort.TryParse(data_string, out datareal))
                    {
                        Light_Slider_TextBox_Data_Number = datareal;
                        // SetRealValue turns the number into a rounded percent: 32768 gives
                        // 50.00076, rounded to 50. That percent is then written into the slider's
                        // text box.
                        SetRealValue(Light_Slider_TextBox_Data_Number);
                        content.Light_slider_textbox.Text = Percent_Number.ToString();
                    }
                }
            }
        }

        /// <summary>
        /// Shared by both string properties and by OnValueChanged. Monitor locks are re-entrant, so
        /// the nested lock taken in OnValueChanged from inside the Percent setter does not block.
        /// </summary>
        public object locker = new object();

        [System.ComponentModel.Category("Action")]
        [System.ComponentModel.Description("Fires when the value is changed")]
        public event EventHandler<ValueChangedEventArgs> ValueChanged;

        protected virtual void OnValueChanged(ValueChangedEventArgs e)
        {
            if(ValueChanged != null)
            {
                // With subscribers present, the event is raised only when the delegate's Method is
                // named TextBoxData_ValueChanged, and the owning control's UserValueChanged is
                // never raised. Otherwise nothing is raised.
                if (ValueChanged.Method.Name == "TextBoxData_ValueChanged")
                {
                    lock(locker)
                    {
                        ValueChanged?.Invoke(this, e);
                    }
                }
                return;
            }

            // No subscribers: the value goes to the owning control instead.
            content.OnUserValueChanged(e);
        }
        //Search value parametrs
        private ushort MAX_value_change = 0xFFFF;

        private ushort MAX_value;

        public ushort GetMaxValue()
        {
            return MAX_value;
        }

        //Get real value
        public ushort GetRealValue()
        {
            // The cast truncates: 33.33 percent gives 21842.8, which becomes 21842.
            return (ushort)((Percent_Number / 100.0) * MAX_value_change);
        }

        //Indexer
        public string PWMindexer;
        public string DACindexer;

        //Set parametrs


        public void SetMaxValue(ushort value)
        {
            MAX_value = value;
        }

        void SetRealValue(ushort data)
        {
            double data_percent = (((double)data / MAX_value_change) * 100);

            Percent_Number = Math.Round(data_percent, 2);
        }

        /// <summary>
        /// Only one indexer is set at a time; choosing PWM clears DAC, and SetDACIndexer does the
        /// reverse.
        /// </summary>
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
    }

    //Value changed EventArgs
    public class ValueChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Only one of the two source fields is set, depending on which constructor ran; the other
        /// stays null.
        /// </summary>
        private readonly UserControl_DataView _businessObject;

        private readonly Channel_Data _ch_businessObject;

        private readonly double _businessObject_value;

        public ValueChangedEventArgs(UserControl_DataView businessObject, double businessObject_value)
        {
            _businessObject = businessObject;
            _businessObject_value = businessObject_value;
        }

        public ValueChangedEventArgs(Channel_Data businessObject, double businessObject_value)
        {
            _ch_businessObject = businessObject;
            _businessObject_value = businessObject_value;
        }

        public UserControl_DataView BusinessObject
        {
            get
            {
                return _businessObject;
            }
        }

        public Channel_Data ch_BusinessObject
        {
            get
            {
                return _ch_businessObject;
            }
        }

        public double BusinessObject_value
        {
            get
            {
                return _businessObject_value;
            }
        }
    }
}
