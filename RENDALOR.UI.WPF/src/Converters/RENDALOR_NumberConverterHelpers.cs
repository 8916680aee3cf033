/*
 * Turns a bound value and a converter parameter into doubles. Returns Visible only when both are
 * present and comparer(value, parameter) holds, and Collapsed otherwise.
 */
using System;
using System.Globalization;
using System.Windows;

namespace RENDALOR.UI.WPF.Converters
{
    internal static class RENDALOR_NumberConverterHelpers
    {
        public static Visibility Convert(object value, object parameter, Func<double, double, bool> comparer)
        {
            double? valueNumber = null;
            double? parameterNumber = null;

            if (value != null)
            {
                // Strings parse with the invariant culture and NumberStyles.Any, so "1,000.5"
                // reads as 1000.5. A value string that fails to parse leaves valueNumber unset,
                // giving Collapsed.
                if ((value is String valuestr)
                    && double.TryParse(valuestr, NumberStyles.Any, CultureInfo.InvariantCulture, out double parsedValue))
                {
                    valueNumber = parsedValue;
                } // if
                else if (!(value is String))
                    valueNumber = System.Convert.ToDouble(value);
            } // if

            if (parameter != null)
            {
                if ((parameter is String parameterstr) && (parameterstr != null)
                    && double.TryParse(parameterstr, NumberStyles.Any, CultureInfo.InvariantCulture, out double parsedParameter))
                {
                    parameterNumber = parsedParameter;
                } // if
                else
                    parameterNumber = System.Convert.ToDouble(parameter);
            } // if

            if (valueNumber.HasValue && parameterNumber.HasValue && comparer(valueNumber.Value, parameterNumber.Value))
                return Visibility.Visible;

            return Visibility.Collapsed;
        } // Convert

    } // RENDALOR_NumberConverterHelpers
} // RENDALOR.UI.WPF.Converters
