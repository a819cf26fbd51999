/*
 * Shows a percent text box whose DataContext is a UserControl_DataView built in the constructor,
 * so the XAML bindings reach that object's properties. Key filtering lets through only number-pad
 * digits, shifted top-row digits, comma, period and Enter. A pasting handler and the TextChanged
 * handler share the paste, badPaste and beforeChangedValue fields. OnPaste runs first, marks the
 * paste and cancels text that is not a number. TextChanged then accepts the paste, restores the
 * saved text, or clears the flag. When a single typed character leaves two decimal separators,
 * that character is removed again.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GrowLight_SW_Multi.UserControls
{
    /// <summary>
    /// Interaction logic for UserControl_LightControl_Slider.xaml
    /// </summary>
    public partial class UserControl_LightControl_Slider : UserControl
    {

        /// <summary>
        /// Bound object; it keeps a back reference to this control in its content field, so it can
        /// raise UserValueChanged and write into the text box.
        /// </summary>
        public UserControl_DataView TextBoxData { get; set; }

        [System.ComponentModel.Category("Action")]
        [System.ComponentModel.Description("Fires when the value is changed")]
        public event EventHandler<ValueChangedEventArgs> UserValueChanged;

        /// <summary>
        /// UserControl_DataView calls this when its own ValueChanged has no subscribers, so
        /// listeners of this control receive the clamped, rounded percent.
        /// </summary>
        public virtual void OnUserValueChanged(ValueChangedEventArgs e)
        {
            UserValueChanged?.Invoke(this, e);
        }

        /// <summary>
        /// paste is set by OnPaste and read by the next TextChanged. badPaste marks a cancelled
        /// paste. beforeChangedValue is the text before the paste and is put back when a cancelled
        /// paste is followed by a change.
        /// </summary>
        bool paste = false;
        bool badPaste = false;
        string beforeChangedValue = "";

        public UserControl_LightControl_Slider()
        {
            InitializeComponent();

            // content is assigned before Percent, so the setter's OnValueChanged call can reach
            // this control. write is still false, so Percent_Number stays at its default of zero.
            TextBoxData = new UserControl_DataView()
            {
                content = this,
                Percent = "0",
            };

            // Lets pasted text be checked before the text box inserts it.
            DataObject.AddPastingHandler(Light_slider_textbox, OnPaste);

            DataContext = TextBoxData;
        }       
       
        /// <summary>
        /// Scales a percentage to the 16-bit range: 50 gives 0.5 * 65535 = 32767.5, and the cast
        /// truncates it to 32767.
        /// </summary>
        public ushort GetRealValue(double percent)
        {
            return (ushort)(((percent) / 100) * 0xFFFF);
        }

        void Event_KeyDown_Number(object sender, KeyEventArgs e)
        {
            // Returning leaves the key to the text box; every other key is marked handled and does
            // not type.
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

        void OnPaste(object sender, DataObjectPastingEventArgs e)
        {
            if (e.OriginalSource is TextBox textBox)
            {
                beforeChangedValue = textBox.Text;
            }
            else
            {
                return;
            }

            if (e.SourceDataObject.GetDataPresent(DataFormats.UnicodeText, true))
            {
                paste = true;
                // Commas become periods so the text parses with the invariant culture: "12,5"
                // parses as 12.5.
                var text = (e.SourceDataObject.GetData(DataFormats.UnicodeText) as string).Replace(',', '.');

                // The paste is cancelled when the clipboard text does not parse or when the box
                // already contains a comma or period. badPaste records this for TextChanged.
                if (!double.TryParse(text, NumberStyles.Any, CultureInfo.InvariantCulture, out double result) || textBox.Text.Contains(',') || textBox.Text.Contains('.'))
                {
                    e.Handled = true;
                    badPaste = true;
                }
            }
        }

        private void Light_slider_textbox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!(sender is TextBox txt))
            {
                return;
            }

            List <TextChange> changes = e.Changes.ToList<TextChange>();
            // Only single typed characters take this branch; pastes and cancelled pastes go to the
            // branches below.
            if (changes[0].AddedLength == 1 && !paste && !badPaste)
            {


                // A comma typed as the first character is removed at once.
                if (txt.Text.IndexOf(',') == 0)
                {
                    txt.Text = txt.Text.Remove(0, 1);
                }

                // Two separators of any mix mean the typed character duplicated one. All commas
                // become periods and the character left of the caret, the one just typed, is
                // removed. Example: "1.5" with "," typed at the end gives "1.5," with the caret at
                // 4, and the result is "1.5".
                if (txt.Text.ToCharArray().Count(c => c == '.') == 2 || txt.Text.ToCharArray().Count(c => c == ',') == 2
                    || (txt.Text.ToCharArray().Count(c => c == '.') == 1 && txt.Text.ToCharArray().Count(c => c == ',') == 1))
                {
                    string result = txt.Text.Replace(',', '.');
                    int selectionStart = txt.SelectionStart;
                    int selectionLength = txt.SelectionLength;
                    if (selectionStart > 0)
                    {
                        txt.Text = result.Remove(selectionStart - 1, 1);
                        // Assigning Text moves the caret, so it is put back one place left, where
                        // the removed character was.
                        txt.Select(selectionStart - 1, selectionLength);
                    }
                    else
                    {
                        txt.Select(selectionStart, selectionLength);
                    }

                }
            }
            else if (paste && !badPaste)
            {
                // A good paste is done once its text is in.
                paste = false;
            }
            else if (paste && badPaste)
            {
                // Puts back the text saved by OnPaste and keeps the caret where it was.
                int selectionStart = txt.SelectionStart;
                int selectionLength = txt.SelectionLength;
                paste = false;
                txt.Text = beforeChangedValue;
                txt.Select(selectionStart, selectionLength);
            }
            else if (badPaste)
            {
                // Assigning the restored text above raises TextChanged again with paste already
                // false. That call lands here and clears badPaste, so the first branch applies
                // again.
                badPaste = false;
            }
        }
    }
}
