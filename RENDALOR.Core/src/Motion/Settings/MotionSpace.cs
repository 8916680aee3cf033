using RENDALOR.Reflection.Attributes;

namespace RENDALOR.Motion.Settings
{
    /// <summary>
    /// Defines the "space" of motion to which settings in the motion execution cascade
    /// belong.
    /// </summary>
    public enum MotionSpace
    {
        /// <summary>
        /// The motion is defined with respect to cartesian space.  That is, settings
        /// must have descriptive semantics to position, velocity, acceleration, etc.
        /// along a trajectory.
        /// </summary>
        [EnumDescription("Cartesian space")]
        Cartesian = 0,
        /// <summary>
        /// The motion is defined with respect to joint space.  That is, settings
        /// must have descriptive semantics to joint position, joint velocity, joint 
        /// acceleration, etc. along a trajectory.
        /// </summary>
        [EnumDescription("Joint space")]
        Joint = 1
    }
}
