/*
 * Kinds of alert that solving can raise, each given an explicit integer from 0 to 14 so a name
 * keeps a fixed value.
 */
using RENDALOR.Alerts;

namespace RENDALOR.Motion.Planning
{
    public enum SolvingAlertType
    {
        /// <summary>
        /// Explicit numbers keep cast or stored values stable if members are reordered.
        /// </summary>
        SpaceConversionAlert = 0,
        KinematicConversionAlert = 1,
        ConfigurationResolutionAlert = 2,
        ConfigurationChangeAlert = 3,
        OrientationResolutionAlert = 4,
        OrientationChangeAlert = 5,
        SingularPositionAlert = 6,
        TargetCollisionAlert = 7,
        TargetOutOfReachAlert = 8,
        MechanismConstraintsAlert = 9,
        TargetConstraintsAlert = 10,
        ConfigurationAlert = 11,
        JointLimitAlert = 12,
        SingularityAlert = 13,
        PositionOutOfReachAlert = 14
    }
}
