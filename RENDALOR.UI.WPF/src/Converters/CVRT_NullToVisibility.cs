/*
 * Shows an element when its bound value carries something. A non-empty string or any non-null
 * object gives Visible, and null or an empty string gives Collapsed. ConvertBack returns null.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace RENDALOR.UI.WPF.Converters
{
    public class CVRT_NullToVisibility : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            String str = value as String;

            if (str != null)
            {
                if (!String.IsNullOrEmpty(str))
                    return Visibility.Visible;
                else
                    return Visibility.Collapsed;
            } // if

            // Non-string values are only tested for null, so 0 or false still give Visible.
            if (value != null)
                return Visibility.Visible;

            return Visibility.Collapsed;
        } // Convert

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => null;
    } // CVRT_NullToVisibility
} // RENDALOR.UI.WPF.Converters
