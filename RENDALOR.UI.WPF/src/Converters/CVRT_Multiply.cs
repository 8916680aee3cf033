using System;
using System.Globalization;
using System.Windows.Data;
using RENDALOR.Helpers;

namespace RENDALOR.UI.WPF.Converters
{
    /// <summary>
    ///     CVRT_Multiply - Multiplies the input value by the specified parameter().
    /// Can accept any primitive type including predefined Measurements and PressureMeasurements from the RENDALOR.Units namespace.
    /// Other types of values cannot be accepted at present.
    /// </summary>
    public class CVRT_Multiply : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Both value and parameter must convert to double; if either fails, the input comes
            // back unmultiplied, so a missing parameter is a no-op rather than zero.
            if (PrimitiveTypesHelpers.TryConvertToDouble(value, out var valueToDouble)
                && PrimitiveTypesHelpers.TryConvertToDouble(parameter, out var parameterToDouble))
                return valueToDouble * parameterToDouble;

            return value;
        } // Convert

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => throw new NotSupportedException();

    } // CVRT_Multiply
} // RENDALOR.UI.WPF.Converters
