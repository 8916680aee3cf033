/*
 * Subtracts the binding parameter from the value once both convert to double, so a value of 100
 * with a parameter of 20 gives 80.0. If either conversion fails, the original value is returned
 * unchanged, and ConvertBack throws NotSupportedException.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;
using RENDALOR.Helpers;

namespace RENDALOR.UI.WPF.Converters
{
    public class CVRT_Subtract : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!PrimitiveTypesHelpers.TryConvertToDouble(value, out double d1)) return value;

            bool success = PrimitiveTypesHelpers.TryConvertToDouble(parameter, out double d2);

            return success ? d1 - d2 : value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
