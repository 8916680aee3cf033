/*
 * Maps a bound value to Visibility, the reverse of CVRT_NullToVisibility. Null or an empty string
 * gives Visible, and any other value gives Collapsed, including a whitespace-only string, 0 or
 * false.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace RENDALOR.UI.WPF.Converters
{
    public class CVRT_InverseNullToVisibility : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is String str)
            {
                if (String.IsNullOrEmpty(str))
                    return Visibility.Visible;
                else
                    return Visibility.Collapsed;
            } // if
            else if (value == null)
                return Visibility.Visible;

            return Visibility.Collapsed;
        } // Convert

        /// <summary>
        /// One-way only, since a two-way binding gets null back.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => null;
    } // CVRT_InverseNullToVisibility
} // RENDALOR.UI.WPF.Converters
