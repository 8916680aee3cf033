/*
 * Converts text into a boxed number of a requested primitive type. The text is first offered to
 * the expression parser; if an expression comes back, its evaluated value is written out as text
 * and used in place of the input. The matching Parse method then converts that text using the
 * current culture. Target types outside the eleven listed numeric types end in an
 * ArgumentInvalidAlert.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Globalization;
using System.Windows;
using RENDALOR.Alerts;
using RENDALOR.Numerics.Expressions;

namespace RENDALOR.UI.WPF.Helpers
{
    public static class ParsingHelpers
    {
        [SuppressMessage("ReSharper", "SuggestBaseTypeForParameter")]
        public static object ParseNumericExpression(this string toParse, Type targetType)
        {
            // When no expression is returned, the original text goes to the Parse calls unchanged.
            var expression = ExpressionContainer.SafelyParse(toParse, out _, false);
            if (expression != null)
            {
                var val = expression.Evaluate().Value;
                // Written in the current culture, matching the parses below, so the decimal
                // separator agrees.
                toParse = val.ToString(CultureInfo.CurrentCulture);
            }

            #region Type Evaluation

            // Exceptions from Parse are not caught here and reach the caller; for example, "300"
            // requested as byte throws OverflowException, and non-numeric text throws
            // FormatException.
            if (targetType == typeof(int))
                return int.Parse(toParse);

            if (targetType == typeof(long))
                return long.Parse(toParse);

            if (targetType == typeof(ulong))
                return ulong.Parse(toParse);

            if (targetType == typeof(double))
                return double.Parse(toParse);

            if (targetType == typeof(float))
                return float.Parse(toParse);

            if (targetType == typeof(decimal))
                return decimal.Parse(toParse);

            if (targetType == typeof(uint))
                return uint.Parse(toParse);

            if (targetType == typeof(short))
                return short.Parse(toParse);

            if (targetType == typeof(ushort))
                return ushort.Parse(toParse);

            if (targetType == typeof(byte))
                return byte.Parse(toParse);

            if (targetType == typeof(sbyte))
                return sbyte.Parse(toParse);

            #endregion

            // Reached for any type not matched above, including bool and nullable types such as
            // int?.
            throw new ArgumentInvalidAlert("Number parsing failed.", "input");
        }
    }
}
