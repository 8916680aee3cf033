/*
 * Converts lengths and length-based rates between Rhino doubles in model units and the toolkit's
 * metre-based types. Values are multiplied by RhinoConverters.LengthFactor on the way in and
 * divided by it on the way out. In a millimetre document the factor is 0.001, so 1500 becomes 1.5
 * m, and 1.5 / 0.001 gives back 1500. Length and interval conversions reuse the metre converter.
 * Speed and acceleration apply the factor directly, leaving their time part unscaled.
 */
using RENDALOR.Units;
using Rhino.Geometry;

namespace RENDALOR.TelteRa.RhinoCommon5.Compatibility.Units
{
    using RENDALOR.Runtime.Converters;
    using JetBrains.Annotations;
    using RENDALOR.Runtime;
    using RENDALOR.Units.Length;
    using RENDALOR.Units.Speed;
    using RENDALOR.Units.Acceleration;

    public class MeterConverter : Converter<m, double>
    {
        public override m ToRENDALOR(
            [NotNull] double length
        )
        {
            // The factor is read on every call, so a unit change picked up by a cache reset
            // affects all later conversions.
            return (m)(length * RhinoConverters.LengthFactor);
        }
        public override double FromRENDALOR(
            [NotNull] m length
        )
        {
            return length.Value / RhinoConverters.LengthFactor;
        }
    }
    public class LengthConverter : Converter<Length, double>
    {
        public override Length ToRENDALOR(
            [NotNull] double length
        ) => Converter<m, double>.To(length);
        public override double FromRENDALOR(
            [NotNull] Length length
        ) => Converter<m, double>.From(((Measurement<m, Length>)length).Value);
    }
    public class LengthRangeConverter : Converter<Length, Interval>
    {
        public override Length ToRENDALOR(Interval range)
        {
            // The first argument is fixed at zero metres. The interval's ends become the Length's
            // range bounds, each scaled through the metre converter.
            Length output = new Length(
                (m)0.0
                , Converter<m, double>.To(range.T0)
                , Converter<m, double>.To(range.T1)
                );
            return output;
        }
        public override Interval FromRENDALOR(Length length)
        {
            // Only the range bounds go out to Rhino, and the Length's own value is not carried
            // over.
            var range = new Interval(
                Converter<m, double>.From(((Measurement<m, Length>)length).Range.T0)
                , Converter<m, double>.From(((Measurement<m, Length>)length).Range.T1)
            );
            return range;
        }
    }
    public class LinearSpeedConverter : Converter<m_s, double>
    {
        public override m_s ToRENDALOR(
            [NotNull] double speed
        ) => (m_s)(speed * RhinoConverters.LengthFactor);
        public override double FromRENDALOR(
            [NotNull] m_s speed
        ) => speed.Value / RhinoConverters.LengthFactor;
    }
    public class LinearAccelerationConverter : Converter<m_s2, double>
    {
        public override m_s2 ToRENDALOR(
            [NotNull] double acceleration
        ) => (m_s2)(acceleration * RhinoConverters.LengthFactor);
        public override double FromRENDALOR(
            [NotNull] m_s2 acceleration
        ) => acceleration.Value / RhinoConverters.LengthFactor;
    }
}
