using MathNet.Numerics;
using System;
using RENDALOR.Units.Angle;

namespace RENDALOR.Numerics
{
    /// <summary>
    /// Common mathematical helpers
    /// </summary>
    public static class Helpers
    {
        /// <summary>
        /// Interpolates between two values given a parameter
        /// </summary>
        public static double Interpolate(double parameter, double from, double to) => (1 - parameter) * from + parameter * to;

        /// <summary>
        /// Interpolates with third-order behavior at the interval ends
        /// </summary>
        public static double InterpolateBlend(double start, double end, double parameter)
        {
            // The polynomial 10x³ − 15x⁴ + 6x⁵ is 0 at x = 0 and 1 at x = 1, and its first and
            // second derivatives are zero at both ends.
            var blendFunction = BlendPolynomialAt(parameter);
            // For example, start 2, end 4 and parameter 0.5 give a blend of 1.25 − 0.9375 + 0.1875
            // = 0.5, so the result is 3. The parameter is not clamped, so values outside [0, 1]
            // give results outside the range.
            return start + (end - start) * blendFunction;
        }

        /// <summary>
        /// Returns the mathematically valid value between min and max.
        /// </summary>
        /// <param name="value">The value to be clamped, if not between min and max then return min or max accordingly.</param>
        /// <param name="min">The minimum value.</param>
        /// <param name="max">The maximum value.</param>
        public static double Clamp(this double value, double min, double max)
        {
            // The upper bound is tested first. So if min > max, any value above max returns max.
            if (value > max) return max;
            // A NaN value fails both comparisons and falls through to min.
            if (value >= min) return value;
            return min;
        }

        /// <summary>
        /// Indicates whether a value is between 0 and 1 (inclusive)
        /// </summary>
        public static bool IsBetween0And1(this double value) => value >= 0 && value <= 1;

        /// <summary>
        /// Divides a value by another value, guarding against division by 0 if necessary
        /// </summary>
        /// <param name="value">The value being divided</param>
        /// <param name="divisor">The divisor</param>
        public static double DivideBy0Safe(double value, double divisor) => double.IsNaN(divisor) || Precision.AlmostEqual(divisor, 0, 9) ? 0 : value / divisor;

        /// <summary>
        /// Computes the evaluation of the blend polynomial polynomial at a point
        /// </summary>
        public static double BlendPolynomialAt(double x) => 10 * x.Cube() - 15 * Math.Pow(x, 4) + 6 * Math.Pow(x, 5);

        /// <summary>
        /// The value to the third power.
        /// </summary>
        public static double Cube(this double value) => value * value * value;

        /// <summary>
        /// The value as an angle in radians.
        /// </summary>
        public static rad Radian(this double value) => new rad(value);
    }
}
