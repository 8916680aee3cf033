/*
 * Converts angles, angular speeds and angular accelerations between Rhino's plain doubles and the
 * toolkit's radian-based types. No scaling is applied: a double is cast to the radian type as it
 * is, and the way back reads Value. AngleConverter routes through the radian converter and reads
 * an Angle through its Measurement<rad, Angle> view.
 */
using System;
using RENDALOR.Units;
using Rhino.Geometry;

namespace RENDALOR.TelteRa.RhinoCommon5.Compatibility.Units
{
    using RENDALOR.Runtime.Converters;
    using JetBrains.Annotations;
    using RENDALOR.Runtime;
    using RENDALOR.Units.Angle;
    using RENDALOR.Units.Speed;
    using RENDALOR.Units.Acceleration;

    public class RadianConverter : Converter<rad, double>
    {
        public override rad ToRENDALOR(
            [NotNull] double angle
        ) => (rad)angle;
        public override double FromRENDALOR(
            [NotNull] rad angle
        ) => angle.Value;
    }
    public class AngleConverter : Converter<Angle, double>
    {
        public override Angle ToRENDALOR(
            [NotNull] double angle
        ) => Converter<rad, double>.To(angle);
        public override double FromRENDALOR(
            [NotNull] Angle angle
        ) => Converter<rad, double>.From(((Measurement<rad, Angle>)angle).Value);
    }
    /// <summary>
    /// Speed and acceleration follow the same cast-and-Value pattern, and no document length factor
    /// applies because radians carry no length unit.
    /// </summary>
    public class AngularSpeedConverter : Converter<rad_s, double>
    {
        public override rad_s ToRENDALOR(
            [NotNull] double speed
        ) => (rad_s)speed;
        public override double FromRENDALOR(
            [NotNull] rad_s speed
        ) => speed.Value;
    }
    public class AngularAccelerationConverter : Converter<rad_s2, double>
    {
        public override rad_s2 ToRENDALOR(
            [NotNull] double acceleration
        ) => (rad_s2)acceleration;
        public override double FromRENDALOR(
            [NotNull] rad_s2 acceleration
        ) => acceleration.Value;
    }
}
