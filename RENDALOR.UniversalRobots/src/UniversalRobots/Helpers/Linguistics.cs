using System;
using RENDALOR.Linguistics;
using RENDALOR.Motion.Settings;
using RENDALOR.Procedures;
using RENDALOR.Procedures.Actions;
using RENDALOR.Spatial;
using RENDALOR.Spatial.Curves;
using RENDALOR.Units.Angle;
using RENDALOR.Units.Force;
using RENDALOR.Units.Length;
using RENDALOR.Units.Speed;
using s = RENDALOR.Units.Time.s;
using Voltage = RENDALOR.Units.Electrical.Voltage;

namespace RENDALOR.UniversalRobots.Helpers
{
    /// <summary>
    /// Provides u-script linguistic constants.
    /// </summary>
    public static class Linguistics
    {
        /// <summary>
        /// Deprecated
        /// </summary>
        public const string UseProcessMove = "UseProcessMove";

        /// <summary>
        /// Minimum length in metres for a blend's entry and exit sections, set in the static
        /// constructor as 0.22 mm.
        /// </summary>
        private static m MinimumBlendEntryExitDistance;
        /// <summary>
        /// Radius in metres below which GetBlendRadius gives zero; set in the static constructor as
        /// 0.9 mm.
        /// </summary>
        private static m MinimumBlend;

        #region Mapping
        /// <summary>
        /// Gets the target of the motion action in the robot base frame.
        /// </summary>
        /// <param name="motionAction">The motion action.</param>
        /// <returns>A matrix frame.</returns>
        public static MatrixFrame TargetInBase(MotionAction motionAction) => motionAction.Settings.Target.Frame.CartesianFrame.LocationInWorld().RelativeTo(motionAction.Actor.Base.LocationInWorld());

        /// <summary>
        /// Gets the middle sample position in
        /// </summary>
        /// <param name="motionAction">The motion action.</param>
        /// <returns>A matrix frame</returns>
        public static MatrixFrame MidSampleInBase(MotionAction motionAction)
        {
            // The mid sample's programmed position is expressed relative to the actor's base, like
            // TargetInBase.
            return new MatrixFrame(RENDALOR.Linguistics.Helpers.MidSample(motionAction).ProgrammedPosition).RelativeTo(motionAction.Actor.Base.LocationInWorld());
        }

        /// <summary>
        /// Gets the blend radius of the motion.
        /// </summary>
        /// <param name="motionAction">The motion action.</param>
        /// <remarks>This value must be obtained from the motion geometry</remarks>
        public static Length GetBlendRadius(MotionAction motionAction)
        {
            // With no position blend set, whether from null settings, null blend settings or no
            // Length, the result is zero.
            if (motionAction.Settings?.BlendSettings?.PositionBlend is Length radius)
            {
                // Operational-space motions use the requested radius as is, with no corner check.
                if (motionAction.Settings.Space == MotionSpace.Cartesian)
                    return radius;
                Line l1 = motionAction.Geometry.EntryBlendSection as Line;
                Line l2 = motionAction.Geometry.ExitBlendSection as Line;
                // The corner check needs straight entry and exit sections; any other section type
                // keeps the requested radius.
                if (l1 == null || l2 == null)
                    return radius;
                Vector3D dir1 = l1.Direction;
                Vector3D dir2 = l2.Direction;
                // The entry direction is reversed, so a straight continuation gives π and a full
                // reversal gives 0. The smaller the angle, the sharper the corner.
                rad angle = (-dir1).Angle(dir2);
                var degDev = Math.Abs(angle.Value);
                // Folds the angle into 0..π, so 3π/2 becomes π/2.
                if (degDev > Math.PI)
                    degDev = 2 * Math.PI - degDev;
                // Radii under 0.9 mm are dropped to zero before the corner limit is checked.
                if (radius.Value < Linguistics.MinimumBlend)
                    return (Length)(m)0;
                var radiusMin = GetMinBlendRadius(degDev);
                // The radius is kept only if it is strictly greater than the corner's minimum;
                // otherwise a default Length is returned.
                if (radius.Value > (m)radiusMin)
                    return radius;
                return new Length();
            }
            return (Length)(m)0;
        }

        /// <summary>
        /// Takes the angle in radians and returns a minimum radius in metres. The polynomial works
        /// in degrees and gives millimetres, so the sum is divided by 1000.
        /// </summary>
        private static double GetMinBlendRadius(double angle)
        {
            var degrees = (deg)(rad)angle;
            angle = degrees.Value;
            // Under one degree the corner counts as a reversal. MaxValue means no radius can pass
            // the check in GetBlendRadius.
            if (angle < 1)
                return double.MaxValue;
            if (angle <= 12)
                return (-0.00114536 * (angle * angle * angle * angle * angle) +
                + 0.0435289 * (angle * angle * angle * angle) +
                + -0.636766 * (angle * angle * angle) +
                + 4.4874 * (angle * angle) +
                + -15.5294 * angle + 23.6182 + 0.2) / 1000;
            // Above 12 degrees there is no extra limit, so any radius that passed the 0.9 mm floor
            // is kept.
            return 0;
        }

        #endregion

        static Linguistics()
        {
            MinimumBlendEntryExitDistance = (m)(mm)0.22;
            MinimumBlend = (m)(mm)0.9;
        }
    }
}
