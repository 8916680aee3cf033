/*
 * Helper routines for LANDALIA language translation: bit-array encoding, mechanism checks on
 * motion actions, blend mode selection, and clamping of TCP speeds and accelerations. The
 * motion-action helpers read blend settings, geometry and kinematic actors directly from the
 * action. RoboTeamIndex names the extension property that ProcedureExportSettings writes.
 */
using RENDALOR.Graphs;
using RENDALOR.Kinematics;
using RENDALOR.Linguistics.Definition;
using RENDALOR.Objects;
using RENDALOR.Objects.Mechanisms;
using RENDALOR.Procedures;
using RENDALOR.Procedures.Actions;
using RENDALOR.Motion.Settings;
using RENDALOR.Spatial;
using RENDALOR.Units;
using RENDALOR.Units.Acceleration;
using RENDALOR.Units.Speed;
using System;
using System.Linq;
using System.Text;

namespace RENDALOR.LANDALIA.Helpers
{
    #region Structures and Classes
    public static class Linguistics
    {
        #region Fields
        public const string RoboTeamIndex = "RoboTeamIndex";
        #endregion

        #region Methods: Internal

        /// <summary>
        /// Element 0 is the least significant bit, so {true, false, true} gives 1 + 4 = 5.
        /// </summary>
        internal static int BitsToInt(bool[] values)
        {
            int number = 0;
            for (int i = 0; i < values.Length; i++)
                if (values[i])
                    number += (int) Math.Pow(2, i);
            return number;
        }

        /// <summary>
        /// Writes the bits most significant first after a "B" prefix, so {true, false, false} gives
        /// "B001".
        /// </summary>
        internal static string BitsToString(bool[] values)
        {
            StringBuilder builder = new StringBuilder("B");
            foreach (bool value in Enumerable.Reverse(values))
                builder.Append(Convert.ToInt32(value));
            return builder.ToString();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Checks whether the kinematic graph acting in the motion action holds another active mechanical group
        /// besides the kinematic actor of the motion.
        /// </summary>
        /// <param name="motionAction"></param>
        public static bool ActorHasExternalAxes(this MotionAction motionAction)
        {
            // A null motion, or an actor that is not a KinematicGraph, yields false.
            if (! (motionAction?.Actor is KinematicGraph kg)) return false;

            // Groups are compared by identity, so any active group other than the kinematic actor
            // makes this true.
            return kg.MechanicalGroups.Any( mG => 
                mG.IsActive && 
                !Equals(mG.Identity, motionAction.KinematicActor.Identity)
            );
        }

        /// <summary>
        /// Checks if the robot moving using the target of the motion action is on the end effector.
        /// </summary>
        /// <param name="motionAction"></param>
        public static bool IsEndEffectorOnRobot(MotionAction motionAction)
        {
            return IsEndEffectorOnRobot(motionAction?.KinematicActor);
        }

        /// <summary>
        /// Checks if the mechanism is on the end effector.
        /// </summary>
        /// <param name="mechanism"> KinematicGraph of where is going to be checked </param>
        /// <library> Landalia </library>
        public static bool IsEndEffectorOnRobot(KinematicGraph mechanism)
        {
            global::RENDALOR.Linguistics.Helpers.ExtractMechanicalConfiguration(mechanism, null, null,
                out var robot, out var endEffector, out var endEffectorMount, out _, out _);

            // With no end effector the check passes; otherwise the end effector must be mounted on
            // the extracted robot itself.
            if (endEffector == null) return true;
            return robot != null && robot == endEffectorMount;
        }

        public static double JointBlend(MotionAction motionAction)
        {
            // Scales the position blend value by 1000, so 0.05 becomes 50.
            return motionAction.Settings.BlendSettings.PositionBlend.Value.Value * 1000;
        }

        public enum BlendMode
        {
            C_DIS,
            C_ORI,
            C_VEL,
            C_PTP
        }

        /// <summary>
        /// Velocity blending is checked first. Otherwise C_ORI is chosen when the exit
        /// straight-section position parameter exceeds the rotation parameter, and ties fall to
        /// C_DIS. C_PTP is never returned here.
        /// </summary>
        public static BlendMode GetBlendMode(MotionAction motionAction)
        {
            if (IsVelocityBlend(motionAction.Settings.BlendSettings))
                return BlendMode.C_VEL;
            return (motionAction.Geometry.ExitStraightSectionPositionParameter >
                    motionAction.Geometry.ExitStraightSectionRotationParameter
                ? BlendMode.C_ORI
                : BlendMode.C_DIS
            );
        }

        static readonly rad_s _maxVelOri = 400d.deg_s();
        static readonly m_s _maxVelCp = 3.0;
        static readonly rad_s2 _maxAccOri = 1000d.deg_s2();
        static readonly m_s2 _maxAccCp = 10d;

        /// <summary>
        /// Values above a limit, compared in system units, are replaced by the limit constant
        /// itself. Values at or below their limit, and other kinds of value, are returned
        /// unchanged. For example, an angular speed of 500 deg/s becomes the 400 deg/s limit.
        /// </summary>
        public static IUnitizedValue ClampTCPMotionRates(IUnitizedValue value)
        {
            switch (value)
            {
                case IAngularSpeed i when i.InSystemUnits() > _maxVelOri:
                    value = _maxVelOri;
                    break;

                case ILinearSpeed i when i.InSystemUnits() > _maxVelCp:
                    value = _maxVelCp;
                    break;

                case IAngularAcceleration i when i.InSystemUnits() > _maxAccOri:
                    value = _maxAccOri;
                    break;

                case ILinearAcceleration i when i.InSystemUnits() > _maxAccCp:
                    value = _maxAccCp;
                    break;
            }

            return value;
        }
        #endregion


        /// <summary>
        /// A position blend of 1000000 or more marks a velocity blend, which GetBlendMode checks
        /// before anything else.
        /// </summary>
        public static bool IsVelocityBlend(BlendSettings blendSettings)
        {
            return blendSettings.PositionBlend.Value >= 1000000;
        }
    }
    #endregion
}
