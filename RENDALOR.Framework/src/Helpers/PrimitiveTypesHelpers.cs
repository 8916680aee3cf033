using System;
using System.Globalization;

namespace RENDALOR.Helpers
{
    public static class PrimitiveTypesHelpers
    {
        public static bool TryConvertToDouble(this object value, out double number)
        {
            number = double.NaN;
            if (value == null)
            {
                return false;
            }

            if (value is double)
            {
                number = (double)value;
                return true;
            }

            if (value is string str)
            {
                // With invariant culture and NumberStyles.Any, "1,234.5" gives 1234.5; a failed
                // parse sets number to 0, not NaN.
                return double.TryParse(str, NumberStyles.Any, CultureInfo.InvariantCulture, out number);
            }

            try
            {
                // This covers types like int, decimal or bool; a conversion exception leaves
                // number as NaN.
                number = Convert.ToDouble(value);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

    }

}
