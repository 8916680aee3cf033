using RENDALOR.Motion.Settings;
using RENDALOR.Units.Acceleration;
using RENDALOR.Units.Speed;
using RENDALOR.Units.Time;

namespace RENDALOR.Motion.Discretization
{
    public partial class MotionState
    {
        /// <summary>
        /// Creates a motion state.
        /// </summary>
        public MotionState(JointSpeeds jointSpeeds, JointAccelerations jointAccelerations, m_s positionSpeed, m_s2 positionAcceleration,
            rad_s orientationSpeed, rad_s2 orientationAcceleration, s deltaTime)
        {
            JointSpeeds = jointSpeeds;
            JointAccelerations = jointAccelerations;
            PositionSpeed = positionSpeed;
            PositionAcceleration = positionAcceleration;
            OrientationSpeed = orientationSpeed;
            OrientationAcceleration = orientationAcceleration;
            DeltaTime = deltaTime;
        }

        /// <summary>
        /// Creates the admissible motion state of motion settings: their speed and acceleration
        /// limits. Missing limits are zero.
        /// </summary>
        public MotionState(MotionSettings settings)
        {
            var speeds = settings?.SpeedSettings;
            var accelerations = settings?.AccelerationSettings;

            JointSpeeds = speeds?.JointSpeeds?.Clone();
            JointAccelerations = accelerations?.JointAccelerations?.Clone();
            PositionSpeed = (m_s)(speeds?.PositionSpeed?.Value.InSystemUnits() ?? 0d);
            OrientationSpeed = (rad_s)(speeds?.OrientationSpeed?.Value.InSystemUnits() ?? 0d);
            PositionAcceleration = (m_s2)(accelerations?.PositionAcceleration?.Value.InSystemUnits() ?? 0d);
            OrientationAcceleration = (rad_s2)(accelerations?.OrientationAcceleration?.Value.InSystemUnits() ?? 0d);
            DeltaTime = (s)0d;
        }

        /// <summary>
        /// Copies a motion state; the joint speeds and accelerations are cloned.
        /// </summary>
        /// <param name="clonee">The state to copy.</param>
        /// <param name="skipDeltaTime">Whether the copy's time step is zero rather than the clonee's.</param>
        protected MotionState(MotionState clonee, bool skipDeltaTime)
        {
            JointSpeeds = clonee.JointSpeeds?.Clone();
            JointAccelerations = clonee.JointAccelerations?.Clone();
            PositionSpeed = clonee.PositionSpeed;
            PositionAcceleration = clonee.PositionAcceleration;
            OrientationSpeed = clonee.OrientationSpeed;
            OrientationAcceleration = clonee.OrientationAcceleration;
            DeltaTime = skipDeltaTime ? (s)0d : clonee.DeltaTime;
        }
    }
}
