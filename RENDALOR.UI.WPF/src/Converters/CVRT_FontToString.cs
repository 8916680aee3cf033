/*
 * Turns a FontFamily into a display name for binding, and back. Convert keeps the first family in
 * the Source list and drops any location before '#'. ConvertBack builds a FontFamily from the
 * name.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace RENDALOR.UI.WPF.Converters
{
    public class CVRT_FontToString : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Example: "Arial, Segoe UI" gives "Arial".
            String font_name = ((FontFamily) value).Source
                .Split(new[] {','}).First();

            // "./Fonts/#My Font" becomes "My Font".
            if (font_name.Contains("#"))
                font_name = font_name.Split(new[] {'#'})[1];

            return font_name;
        } // Convert

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => new FontFamily((String) value);
    } // CVRT_FontToString
} // RENDALOR.UI.WPF.Converters
