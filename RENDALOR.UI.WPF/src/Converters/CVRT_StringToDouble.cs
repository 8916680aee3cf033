/*
 * Converts a value to a double when PrimitiveTypesHelpers.TryConvertToDouble accepts it and
 * otherwise passes it through unchanged. ConvertBack returns the value's ToString, or null for
 * null.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;
using RENDALOR.Helpers;

namespace RENDALOR.UI.WPF.Converters
{
    public class CVRT_StringToDouble : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (PrimitiveTypesHelpers.TryConvertToDouble(value, out double res)) return res;

            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null) return null;

            return value.ToString();
        }
    }
}
