using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using RENDALOR.Helpers;

namespace RENDALOR.UI.WPF.Converters
{
    /// <summary>
    ///     CVRT_NestingLevelToMargin - Computes Left margin given the Nesting Level multiplied by a parameter(Blanks Per Level).
    /// Can accept any primitive type including predefined Measurements and PressureMeasurements from the RENDALOR.Units namespace.
    /// Other types of values cannot be accepted at present.
    /// </summary>
    public class CVRT_NestingLevelToMargin : IValueConverter
    {
        /// <summary>
        /// Left margin = level × spacing, e.g. level 3 with parameter 10 gives 30; a non-numeric
        /// value passes through unchanged.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (PrimitiveTypesHelpers.TryConvertToDouble(value, out var nestingLevel))
            {
                double blanksPerLevel;

                // With no usable parameter each level indents 18 units, so level 2 gives a left
                // margin of 36.
                if (!PrimitiveTypesHelpers.TryConvertToDouble(parameter, out blanksPerLevel))
                    blanksPerLevel = 18;

                return new Thickness(left: nestingLevel * blanksPerLevel, top: 0.0D, right: 0.0D, bottom: 0.0D);
            } // if

            return value;
        } // Convert

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => throw new NotSupportedException();

    } // CVRT_NestingLevelToMargin
} // RENDALOR.UI.WPF.Converters
