/*
 * Holds the tolerances that validation uses when it compares joint values, Cartesian speeds,
 * accelerations, lengths, angles, blend and sample parameters, and times. The protected
 * constructor keeps outside code from creating instances directly, so they come from Default or
 * from a subclass.
 */
using RENDALOR.Motion.Planning;
using RENDALOR.Units;
using Speed = RENDALOR.Units.Speed;
using Acceleration = RENDALOR.Units.Acceleration;
using Length = RENDALOR.Units.Length;
using Angle = RENDALOR.Units.Angle;
using Time = RENDALOR.Units.Time;

namespace RENDALOR.Motion.Validation
{
    public class TestTolerances
    {
        /// <summary>
        /// Backing field for Default, created on first access.
        /// </summary>
        private static TestTolerances _default;

        public double JointPositionsTolerance { get; set; } = 1e-3;
        public double JointSpeedsTolerance { get; set; } = 1e-2;
        public double JointAccelerationsTolerance { get; set; } = 1e-2;

        public Speed.m_s PositionSpeedTolerance { get; set; } = 1e-2;
        public Speed.rad_s OrientationSpeedTolerance { get; set; } = 1e-2;

        public Acceleration.m_s2 PositionAccelerationTolerance { get; set; } = 1e-2;
        public Acceleration.rad_s2 OrientationAccelerationTolerance { get; set; } = 1e-2;

        public Length.m PositionTolerance { get; set; } = 1e-4;
        public double RotationTolerance { get; set; } = 1e-4;

        public Length.m LengthTolerance { get; set; } = 1e-4;
        public Angle.rad AngleTolerance { get; set; } = 1e-4;
        public Length.m LengthDisplacementTolerance { get; set; } = 1e-3;
        public Angle.rad AngleDisplacementTolerance { get; set; } = 1e-3;

        public double BlendParameterPrecision { get; set; } = 1e-4;
        public double SampleParameterPrecision { get; set; } = 1e-4;

        public Time.s TimeTolerance { get; set; } = 1e-3;

        protected TestTolerances()
        {}

        /// <summary>
        /// Returns one shared instance that is created lazily. Changing a property on it changes
        /// the tolerances for every caller that reads Default afterwards.
        /// </summary>
        public static TestTolerances Default
        {
            get
            {
                return _default ?? (_default = new TestTolerances());
            }
        }
    }
}
