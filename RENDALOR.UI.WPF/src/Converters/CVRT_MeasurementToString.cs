/*
 * Unwraps a bound value for display. An IUnitizedValue is used as is, an IMeasurement is replaced
 * by its Value, and anything else is returned unchanged. ConvertBack throws NotSupportedException,
 * so bindings must be one-way.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using RENDALOR.Units;

namespace RENDALOR.UI.WPF.Converters
{
    public class CVRT_MeasurementToString : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            IUnitizedValue measurement = value as IUnitizedValue;

            if (measurement == null)
            {
                IMeasurement rendalor_measurement = value as IMeasurement;

                if (rendalor_measurement == null)
                    return value;

                measurement = rendalor_measurement.Value;
            } // if

            // For the abs type, only the raw Value is returned rather than the unitized object.
            if (measurement is Units.Absolute.abs)
                return measurement.Value;

            return measurement;
        } // Convert

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();

    } // CVRT_MeasurementToString
} // RENDALOR.UI.WPF.Converters
