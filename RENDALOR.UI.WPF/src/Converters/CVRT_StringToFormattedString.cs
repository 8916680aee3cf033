/*
 * Applies a StringConvention to a non-empty string, using the binding parameter when it is a
 * StringConvention and Lower otherwise. Null, empty or non-string values give an empty string.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;
using RENDALOR.Helpers;

namespace RENDALOR.UI.WPF.Converters
{
    public class CVRT_StringToFormattedString : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var convention = StringConvention.Lower;

            if (value is string str && !string.IsNullOrEmpty(str))
            {
                // A parameter of any other type, including a string naming a convention, is
                // ignored and Lower is used.
                if (parameter is StringConvention c) convention = c;

                return StringHelpers.ApplyStringConvention(str, convention);
            }

            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
