/*
 * WPF validation rules and a converter for number and time text boxes. CheckDouble accepts text
 * that parses as a number with a comma or period separator, but not a trailing separator.
 * CheckDate accepts whatever Convert.ToDateTime can read, and CheckDateSeparator requires exactly
 * two colons. CheckDateRange checks the text length against optional bounds. DateConverter turns a
 * bound value into a DateTime and parses fixed-position "HH:mm:ss" text back into a time.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Data;
using System.Text.RegularExpressions;
using System.Globalization;

namespace GrowLight_SW_Multi.Utils
{
    class ValidationRules
    {
    }

    /// <summary>
    /// Checks On Number
    /// </summary>
    public class CheckDouble : ValidationRule
    {
        public string ErrorMessage { get; set; }

        public override ValidationResult Validate(Object value, CultureInfo cultureInfo)
        {
            try
            {
                //test value on empty
                if (value.ToString() == string.Empty)
                {
                    value = "0";
                }

                //Change , on .
                value = value.ToString().Replace(',', '.');

                // A trailing period, as in "12.", leaves nothing after it and is refused. Text
                // with no period passes this check, since LastIndexOf gives -1 and the whole
                // string is measured.
                if (value.ToString().Substring(value.ToString().LastIndexOf('.') + 1).Length == 0 ||
                    value.ToString().Substring(value.ToString().LastIndexOf(',') + 1).Length == 0)
                {
                    // The catch below turns this into the failure result with the __ErrorNumber
                    // message.
                    throw new Exception();
                }

                double double_test;

                if (double.TryParse(value.ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out double_test))
                {
                    return new ValidationResult(true, "Valid number");
                }
                else
                {
                    throw new Exception();
                }
            }
            catch
            {
                return new ValidationResult(false, (string)Application.Current.Resources["__ErrorNumber"]);
            }
        }

    }
    
    /// <summary>
    /// Checks On Time
    /// </summary>
    public class CheckDate : ValidationRule
    {
        public string ErrorMessage { get; set; }

        public override ValidationResult Validate(Object value, CultureInfo cultureInfo)
        {
            try
            {
                // Parsed with the current culture's date and time formats; the result is
                // discarded, since only whether it throws matters.
                Convert.ToDateTime(value.ToString());
                return new ValidationResult(true, "Valid Time");
            }
            catch
            {
                return new ValidationResult(false, (string)Application.Current.Resources["__ErrorTime"]);
            }
        }
    }

    /// <summary>
    /// Checks On Separator
    /// </summary>
    class CheckDateSeparator : ValidationRule
    {
        public string ErrorMessage { get; set; } = "Invalid Separator";

        public override ValidationResult Validate(Object value, CultureInfo cultureInfo)
        {
            var validationResult = new ValidationResult(true, null);
            // Counts colons, so "12:30:00" passes and "12:30" fails; Regex.Escape leaves colons
            // unchanged.
            if (Regex.Matches(Regex.Escape(value.ToString()), ":").Count != 2)
            {
                validationResult = new ValidationResult(false, ErrorMessage);
            }
            return validationResult;
        }
    }

    /// <summary>
    /// Checks Symbol On Format
    /// </summary>
    class CheckDateRange : ValidationRule
    {
        /// <summary>
        /// -1 disables both bounds: no length is below -1, and MaximumLength applies only when
        /// above zero.
        /// </summary>
        public int MinimumLength { get; set; } = -1;
        public int MaximumLength { get; set; } = -1;
        private string _errorMessage;
        public string ErrorMessage
        {
            get { return _errorMessage; }
            set
            {
                // A literal backslash-n in the XAML text becomes a real line break.
                _errorMessage = value.Replace("\\n", Environment.NewLine);
            }
        }

        public override ValidationResult Validate(Object value, CultureInfo cultureInfo)
        {
            var validationResult = new ValidationResult(true, null);
            // Null is checked as empty text, so with MinimumLength 8 both null and "12:30" fail.
            var valueAsString = (value ?? string.Empty).ToString();
            if ((valueAsString.Length < MinimumLength) || ((MaximumLength > 0) && (valueAsString.Length > MaximumLength)))
            {
                // The failure text is the __ErrorFormat resource, with literal \n turned into line
                // breaks.
                validationResult = new ValidationResult(false, ((string)Application.Current.Resources["__ErrorFormat"]).Replace("\\n", Environment.NewLine));
            }
            return validationResult;
        }
    }

    class DateConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }

            // A DateTime passes through; a string is parsed with the current culture.
            return System.Convert.ToDateTime(value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {

            if (value == null)
            {
                // Null throws to the binding rather than returning UnsetValue.
                throw new Exception("Please Enter Date in DD/MM/YYYY format");
            }

            // Expects fixed positions "HH:mm:ss"; text shorter than 8 characters makes Substring
            // throw, and a part that is not a number throws too, which the catch handles.
            int hours = 0, minutes = 0, seconds = 0;
            string strValue = value.ToString();

            try
            {
                // Reads two characters at each of positions 0, 3 and 6, so "07:45:30" gives 7, 45
                // and 30. The separator positions are not checked, so "07.45.30" gives the same
                // result.
                if (!int.TryParse(strValue.Substring(0, 2), out hours) ||
                    !int.TryParse(strValue.Substring(3, 2), out minutes) ||
                    !int.TryParse(strValue.Substring(6, 2), out seconds))
                {
                    throw new FormatException();
                }

                // An out-of-range part, such as hour 25, already throws in the DateTime
                // constructor and ends in the catch.
                System.Convert.ToDateTime(new DateTime(2000, 1, 1, hours, minutes, seconds).ToString("HH:mm:ss"));

                // The date part is a fixed constant; only the time of day carries meaning.
                return new DateTime(2000, 1, 1, hours, minutes, seconds);

            }
            catch
            {
                // UnsetValue tells the binding that the text could not be converted.
                return DependencyProperty.UnsetValue;
            }
        }
    }
}
