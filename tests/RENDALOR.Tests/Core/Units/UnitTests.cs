using System;
using RENDALOR.Alerts;
using RENDALOR.Units;
using RENDALOR.Units.Angle;
using RENDALOR.Units.Length;
using RENDALOR.Units.Mass;
using RENDALOR.Units.Speed;
using RENDALOR.Units.Temperature;
using RENDALOR.Tests.Core.Objects;
using Xunit;

namespace RENDALOR.Tests.Core.Units
{
    [Collection("Core session")]
    public class UnitTests
    {
        // Measurements read their tolerances from the session settings the client sets up.
        public UnitTests() => CoreSession.Start();

        [Fact]
        public void Lengths_convert_and_add_across_units()
        {
            // The way a component reads "250 mm" typed into a length input.
            Assert.True(RENDALOR.Units.Helpers.TryParseUnitizedValue("250 mm", true, out var unitless, out var parsed));
            Assert.False(unitless);
            Assert.IsType<mm>(parsed);
            Assert.Equal(0.25, ((m)(mm)parsed).Value, 9);

            var sum = ((IUnitizedValue)(m)1).Add(parsed);
            Assert.IsType<m>(sum);
            Assert.Equal(1.25, sum.Value, 9);
            var length = new Length((m)1) + (m)(mm)parsed;
            Assert.Equal(1250, ((mm)length.Value).Value, 9);
            Assert.Equal(750, ((IUnitizedValue)(mm)1000).Subtract(parsed).Value, 9);
            Assert.Equal(Math.PI, ((rad)(deg)180).Value, 9);
        }

        [Fact]
        public void Length_typed_in_millimetres_is_read_as_metres()
        {
            Assert.Equal(0.25, RENDALOR.Units.Helpers.MeasurementFromString<m>("250 mm").Value, 9);
            Assert.Equal(0, RENDALOR.Units.Helpers.MeasurementFromString<m>("90 deg").Value, 9);
        }

        [Fact]
        public void Quadrants_convert_as_right_angles()
        {
            Assert.Equal(90, ((deg)(quad)1).Value, 9);
            Assert.Equal(Math.PI, ((rad)(quad)2).Value, 9);
            Assert.Equal(4, ((IUnitizedValue)(quad)2).Add((deg)180).Value, 9);
        }

        [Fact]
        public void Rotations_convert_as_full_turns()
        {
            Assert.Equal(360, ((deg)(Rotation)1).Value, 9);
            Assert.Equal(Math.PI, ((rad)(Rotation)0.5).Value, 9);
        }

        [Fact]
        public void Degrees_per_minute_convert_to_rotations_per_second()
        {
            // One turn per second is 360 degrees per second, or 21600 degrees per minute.
            Assert.Equal(1, ((rot_s)(deg_min)21600).Value, 9);
        }

        [Fact]
        public void Radians_per_minute_convert_to_radians_per_second()
        {
            Assert.Equal(1, ((rad_s)(rad_min)60).Value, 9);
            Assert.Equal(120, ((IUnitizedValue)(rad_min)60).Add((rad_s)1).Value, 9);
        }

        [Fact]
        public void Linear_speeds_add_and_subtract_across_units()
        {
            var sum = ((IUnitizedValue)new MillimetrePerSecond(500)).Add(new CentimetrePerSecond(25));
            Assert.IsType<MillimetrePerSecond>(sum);
            Assert.Equal(750, sum.Value, 9);
            Assert.Equal(50, ((IUnitizedValue)new CentimetrePerSecond(100)).Subtract(new MillimetrePerSecond(500)).Value, 9);
        }

        [Fact]
        public void Celsius_values_add_and_subtract_as_plain_degrees()
        {
            Assert.Equal(20, ((IUnitizedValue)(Celsius)10).Add((Celsius)10).Value, 9);
            Assert.Equal(20, ((IUnitizedValue)(Celsius)30).Subtract((Celsius)10).Value, 9);
        }

        [Fact]
        public void Interval_given_high_end_first_keeps_values_between_its_ends()
        {
            var range = new UnitizedInterval<rad>(new rad(1), new rad(-1));
            Assert.True(range.Contains(new rad(0.5)));
            Assert.Equal(0.5, range.Clamp(new rad(0.5)).Value, 9);
            Assert.Equal(1, range.Clamp(new rad(2)).Value, 9);
        }

        [Fact]
        public void Units_of_another_kind_are_refused()
        {
            Assert.Throws<ArgumentInvalidAlert>(() => ((IUnitizedValue)(m)1).Add((kg)2));
        }
    }
}
