/*
 * Inverts a Visibility: Visible maps to the parameter when it is a Visibility and to Collapsed
 * otherwise, while Hidden and Collapsed both map to Visible.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace RENDALOR.UI.WPF.Converters
{
    public class CVRT_VisibilityToInverseVisibility : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any non-Visibility value, including null, throws NotSupportedException, and
            // ConvertBack always throws it too.
            if (value is not Visibility) throw new NotSupportedException();

            var visibility = (Visibility)value;

            var choice = Visibility.Collapsed;

            // Passing Hidden as the parameter makes the inverted element keep its layout space.
            if (parameter is Visibility) choice = (Visibility)parameter;

            if (visibility == Visibility.Visible) return choice;

            return Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
