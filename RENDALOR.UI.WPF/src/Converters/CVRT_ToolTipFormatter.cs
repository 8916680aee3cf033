/*
 * Tidies tooltip text by upper-casing the first character and removing a trailing period, so "save
 * the file." becomes "Save the file". Non-strings and empty strings pass through unchanged, and
 * ConvertBack returns null.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using System.Windows.Markup;

namespace RENDALOR.UI.WPF.Converters
{
    public class CVRT_ToolTipFormatter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is not string str || string.IsNullOrEmpty(str)) return value;

            var fl = char.ToUpperInvariant(str.First());
            str = string.Concat(fl.ToString(), str.Remove(0, 1));

            // Only one period is removed: "Wait..." becomes "Wait..".
            if (str.EndsWith(".")) str = str.Remove(str.Length - 1, 1);

            return str;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
