/*
 * Static helpers that build measurements and intervals when only the measurement type is known, as
 * a generic parameter. They also express a measurement's place in its range as a ratio or
 * percentage, and turn plain numbers of degrees into radian quantities. Each generic helper makes
 * a throwaway default instance and calls through IMeasurement.
 */
using RENDALOR.Numerics;
using MathNet.Numerics;
using System;
using System.Linq;

namespace RENDALOR.Units
{
    public static class MeasurementHelpers
    {
        /// <summary>
        /// Same number as the upper bound of Measurement's default range; nothing in this class
        /// reads it.
        /// </summary>
        public const double DefaultMax = 1_000_000_000.0;

        /// <summary>
        /// The new instance's default range clamps the value, and the as cast yields null if
        /// ReassignClone returns another type.
        /// </summary>
        public static TMeasurement FromDouble<TMeasurement>(double value) 
            where TMeasurement : class, IMeasurement, new() =>
            new TMeasurement().ReassignClone(value) as TMeasurement;

        /// <summary>
        /// The instance exists only to reach the interface's CreateRange for that unit type; the
        /// unit-value overloads return null for ends of another unit.
        /// </summary>
        public static IInterval CreateRange<TMeasurement>()
            where TMeasurement : class, IMeasurement, new() =>
            (new TMeasurement() as IMeasurement).CreateRange();
        public static IInterval CreateRange<TMeasurement>(IUnitizedValue end)
            where TMeasurement : class, IMeasurement, new() =>
            (new TMeasurement() as IMeasurement).CreateRange(end);
        public static IInterval CreateRange<TMeasurement>(IUnitizedValue start, IUnitizedValue end)
            where TMeasurement : class, IMeasurement, new() =>
            (new TMeasurement() as IMeasurement).CreateRange(start, end);
        public static IInterval CreateRange<TMeasurement>(double start, double end)
            where TMeasurement : class, IMeasurement, new() =>
            (new TMeasurement() as IMeasurement).CreateRange(start, end);

        public static double AsPercentage(IMeasurement measurement) =>
            AsRatio(measurement) * 100;
        public static double AsPercentageOfMax(IMeasurement measurement) =>
            AsRatioOfMax(measurement) * 100;
        /// <summary>
        /// Value's position in Range, 0 at Min and 1 at Max: 25 in [0, 100] gives 0.25, so
        /// AsPercentage gives 25. A length that MathNet's AlmostEqual finds equal to zero gives 1.0
        /// instead of a division by zero.
        /// </summary>
        public static double AsRatio(IMeasurement measurement) =>
            measurement.Range.Length.Value.AlmostEqual(0.0) ? 
                1.0 : 
                measurement.Value.Subtract(measurement.Range.Min).Value / measurement.Range.Length.Value;
        /// <summary>
        /// Divides by Range.Max and ignores Min: 50 with max 200 gives 0.25; a max near zero gives
        /// 1.0.
        /// </summary>
        public static double AsRatioOfMax(IMeasurement measurement) =>
            measurement.Range.Max.Value.AlmostEqual(0.0) ?
                1.0 :
                measurement.Value.Value / measurement.Range.Max.Value;

        /// <summary>
        /// A number of degrees, as an angle in radians.
        /// </summary>
        public static Angle.rad deg(this double value) => (Angle.rad)new Angle.deg(value);

        /// <summary>
        /// A number of degrees per second, as an angular speed in radians per second.
        /// </summary>
        public static Speed.rad_s deg_s(this double value) => (Speed.rad_s)new Speed.deg_s(value);

        /// <summary>
        /// A number of degrees per second squared, as an angular acceleration in radians per
        /// second squared.
        /// </summary>
        public static Acceleration.rad_s2 deg_s2(this double value) => (Acceleration.rad_s2)new Acceleration.deg_s2(value);
    }
}
