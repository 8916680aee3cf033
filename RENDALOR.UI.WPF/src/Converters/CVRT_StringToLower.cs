/*
 * Lower-cases a non-empty string with invariant-culture rules, ignoring the binding's culture.
 * Null, empty or non-string values become an empty string, and ConvertBack returns null.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

namespace RENDALOR.UI.WPF.Converters
{
    public class CVRT_StringToLower : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is string str && !string.IsNullOrEmpty(str)) return str.ToLowerInvariant();

            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
