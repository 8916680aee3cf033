using RENDALOR.Reflection.Attributes;

namespace RENDALOR.Motion.Settings
{
    /// <summary>
    /// Method of interpolation between sequential path targets by
    /// the motion controller
    /// </summary>
    public enum Interpolation
    {
        /// <summary>
        /// No specified interpolation--use the machine default
        /// </summary>
        [EnumDescription("unpredictably")]
        Unset = -1,
        /// <summary>
        /// Cartesian linear interpolation along a straight line segment between targets (source-to-target)
        /// </summary>
        [EnumDescription("linearly")]
        Linear = 0,
        /// <summary>
        /// (motion control) circular interpolation between targets, defined in either spatial coordinates
        /// of the world frame or angular coordinates of the machine itself, dependent on machine type
        /// </summary>
        [EnumDescription("circularly")]
        Circular = 1,
        /// <summary>
        /// (motion control) interpolation along a spline between untangent targets defined in either spatial coordinates
        /// of the world frame or angular coordinates of the machine itself, dependent on machine type
        /// </summary>
        [EnumDescription("along a spline")]
        Spline = 2,
        /// <summary>
        /// (motion control, Cartesian machines) straight, fixed-orientation joint offset between targets
        /// </summary>
        [EnumDescription("joints")]
        Joint = 3
    }
}
