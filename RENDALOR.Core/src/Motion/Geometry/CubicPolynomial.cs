/*
 * Evaluates a cubic in time that starts and ends at given positions with given slopes over a fixed
 * duration. The internal constructor stores these end conditions and then derives the four
 * power-basis coefficients A0 to A3. All later evaluation reads only those coefficients, and
 * nothing else in the class changes them. GetPositionAt, GetSlopeAt and GetDerivativeSlopeAt
 * return the value, first derivative and second derivative at a time clamped into [0, Duration],
 * and a normalized overload maps a 0 to 1 parameter onto that time.
 */
using System;
using System.Runtime.Serialization;
using RENDALOR.Units;
using Time = RENDALOR.Units.Time;

namespace RENDALOR.Motion.Geometry
{
    /// <summary>
    ///     Cubic polynomial(s).
    /// </summary>
    [DataContract]
    public class CubicPolynomial
    {
        internal CubicPolynomial(double startPosition, double endPosition, Time.s duration,
            double startSlope, double endSlope)
        {
            this.StartPosition = startPosition;
            this.EndPosition = endPosition;
            this.Duration = duration;
            this.StartSpeed = startSlope;
            this.EndSpeed = endSlope;
            // This call must come after all five inputs are set because it reads them. For
            // example, positions 0 to 1 over 1 s with zero slopes give A0 = 0, A1 = 0, A2 = 3 and
            // A3 = -2, so the value at 0.5 s is 0.75 - 0.25 = 0.5.
            this.ComputesCoefficients(false);
        }

        [DataMember]
        private double StartPosition { get; set; }

        [DataMember]
        private double EndPosition { get; set; }

        [DataMember]
        internal Time.s Duration { get; private set; }

        [DataMember]
        private double StartSpeed { get; set; }

        [DataMember]
        private double EndSpeed { get; set; }

        /// <summary>
        ///     Gets the polynomial interpolation coefficients.
        /// </summary>
        [DataMember]
        private double A0 { get; set; }

        /// <summary>
        /// Like A0, these are serialized together with the inputs, and only the constructor
        /// computes them.
        /// </summary>
        [DataMember] private double A1 { get; set; }
        [DataMember] private double A2 { get; set; }
        [DataMember] private double A3 { get; set; }

        private void ComputesCoefficients(bool naturalCoefficients = false)
        {
            // Each branch builds the cubic whose value and slope match the given ones at t = 0 and
            // at t = Duration. A zero duration sets A2 and A3 to zero so nothing divides by it,
            // and the default branch also zeroes A1.
            if (naturalCoefficients)
            {
                var Vi = this.StartPosition;
                var Vt = this.StartSpeed;
                var Vf = this.EndPosition;
                var Vft = this.EndSpeed;

                var T = this.Duration.Value;

                A0 = Vi;
                A1 = Vt;
                A2 = T.Equals(0.0) ? 0.0 : 3.0 * (Vf - Vi) / (T * T) - 2.0 * Vt / T - Vft / T;
                A3 = T.Equals(0.0) ? 0.0 : -2.0 * (Vf - Vi) / (T * T * T) + (Vt + Vft) / (T * T);
            }
            else
            {
                // Starting point
                A0 = StartPosition;

                if (Duration.Value.Equals(0))
                {
                    A1 = 0.0;
                    A2 = 0.0;
                    A3 = 0.0;
                }
                else
                {
                    var s = Duration.Value;

                    // Second derivatives at both ends of the segment.
                    var startAcceleration = -2.0 * (EndSpeed + 2.0 * StartSpeed) / s +
                                            6.0 * (EndPosition - StartPosition) / (s * s);
                    var endAcceleration = 2.0 * (2.0 * EndSpeed + StartSpeed) / s -
                                          6.0 * (EndPosition - StartPosition) / (s * s);

                    A3 = (endAcceleration - startAcceleration) / (6.0 * s);
                    A2 = s * startAcceleration / (2.0 * s);
                    // A1 is solved from the end condition p(Duration) = EndPosition, and
                    // algebraically it works out to StartSpeed.
                    A1 = (EndPosition - StartPosition - A2 * (s * s) - A3 * (s * s * s)) / s;
                }
            }
        }

        public double GetPositionAt(Double parameter)
        {
            // The parameter is clamped to [0, 1] and scaled by Duration, so 0.5 over 4 s evaluates
            // at 2 s.
            if(parameter > 1.0)
            {
                parameter = 1.0;
            }

            if(parameter < 0.0)
            {
                parameter = 0.0;
            }

            var time = (Time.s)(parameter * this.Duration.Value);

            return GetPositionAt(time);
        }

        public double GetPositionAt(Time.s time)
        {
            var t = time.Value;
            // Times outside the segment are clamped, so the curve holds its end values instead of
            // extrapolating.
            if (t < 0)
            {
                t = 0;
            }

            if (t > this.Duration.Value)
            {
                t = this.Duration.Value;
            }

            // Equal end positions with zero end slopes return a constant.
            if (StartPosition.Equals(EndPosition) && StartSpeed.Equals(0.0) && EndSpeed.Equals(0.0))
            {
                return this.StartPosition;
            }

            return A0 + A1 * t + A2 * t * t + A3 * t * t * t;
        }


        internal double GetSlopeAt(Time.s time)
        {
            // This uses the same clamping as GetPositionAt. With a non-zero Duration it returns
            // StartSpeed at 0 and EndSpeed at Duration.
            var t = time.Value;
            if (t < 0)
            {
                t = 0;
            }
            else if (t > this.Duration.Value)
            {
                t = this.Duration.Value;
            }

            return A1 + 2 * A2 * t + 3 * A3 * t * t;
        }

        internal double GetDerivativeSlopeAt(Time.s time)
        {
            var t = time.Value;
            if (t < 0)
            {
                t = 0;
            }
            else if (t > this.Duration.Value)
            {
                t = this.Duration.Value;
            }

            // This is the second derivative, which is linear in t.
            return 2 * A2 + 6 * A3 * t;
        }
    }
}
