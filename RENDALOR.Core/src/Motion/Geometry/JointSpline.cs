/*
 * Represents a joint-space move between two joint positions, with optional joint speeds, over a
 * parameter running from 0 to 1. Positions are a linear interpolation between the endpoints, and
 * ParameterAt turns a travelled length or rotation into that parameter as a plain ratio of the
 * total. The Trim methods use those conversions to cut blend zones off one or both ends. They
 * return a new JointSpline over what remains and report the cut parameters through out arguments.
 * The static methods wrap construction and base-class queries behind out parameters.
 */
using RENDALOR.Alerts;
using RENDALOR.Units.Angle;
using RENDALOR.Units.Length;
using MathNet.Numerics;
using RENDALOR.Motion.Discretization;
using RENDALOR.Motion.Settings;
using System;
using System.Collections.Generic;
using System.Linq;
using RENDALOR.Kinematics;
using RENDALOR.Spatial;
using RENDALOR.Objects;
using JetBrains.Annotations;
using static System.Math;

namespace RENDALOR.Motion.Geometry
{
    public class JointSpline : JointSplineBase, IPrimitiveSectionGeometry
    {
        /// <summary>
        /// Returns the parameter at which the distance between spline start and current position equals the supplied distance.
        /// </summary>
        public double ParameterAt(m distance)
        {
            // Distances out of range clamp to the ends, and a zero Length gives 0 instead of
            // dividing by zero. For example, with Length 2 m a distance of 0.5 m gives 0.25.
            if (distance > Length.Value) return 1;
            if (distance < 0) return 0;
            return MathNet.Numerics.Precision.AlmostEqual(Length.Value, 0) ? 0 : distance.Value / Length.Value;
        }

        /// <summary>
        /// Returns the parameter at which the angle between spline start and current position equals the supplied distance.
        /// </summary>
        public double ParameterAt(rad distance)
        {
            // Uses the same clamping and ratio as the length overload, applied to Rotation. With
            // Rotation 1 rad, an angle of 0.25 rad gives 0.25.
            if (distance > Rotation.Value) return 1;
            if (distance < 0) return 0;
            return MathNet.Numerics.Precision.AlmostEqual(Rotation.Value, 0) ? 0 : distance.Value / Rotation.Value;
        }
        
        /// <summary>
        /// Returns the joint frame at the given spline parameter.
        /// </summary>
        public override JointPositions PositionAt(double parameter)
        {
            // Parameters are clamped so the result never leaves the segment between the two
            // endpoints.
            if (parameter > 1) parameter = 1;
            if (parameter < 0) parameter = 0;

            var position = new double[PositionAtStart.Count];

            for (var j = 0; j < PositionAtStart.Count; j++)
            {
                var zero = PositionAtStart.Values[j];
                var one = PositionAtEnd.Values[j];

                // Interpolates linearly per joint: start 10, end 30 and parameter 0.25 give 15.
                // The result keeps the joint types and limits of the start position.
                position[j] = zero + (one - zero) * parameter;
            }
            
            return new JointPositions(PositionAtStart.JointTypes, position, PositionAtStart.Minimum, PositionAtStart.Maximum);
        }
        
        private static double At(double startPosition, double endPosition, double startSpeed, double endSpeed, double s)
        {
            // This is a cubic Hermite form over a unit interval. It returns startPosition at s = 0
            // and endPosition at s = 1, with slopes startSpeed and endSpeed there. With positions
            // 0 and 1 and zero speeds, a = 3 and b = -2, so s = 0.5 gives 0.5.
            const double l = 1;

            var p0 = startPosition;
            var v0 = startSpeed;
            var delta = startPosition - endPosition;
            var sum = startSpeed + endSpeed;

            var a = -(3 * delta + l * (2 * startSpeed + endSpeed)) / (l * l);
            var b = (2 * delta + l * sum) / (l * l * l);

            return p0 + v0 * s + a * (s * s) + b * (s * s * s);
        }

        /// <summary>
        /// Trims the division at the supplied parameters.
        /// </summary>
        public IPrimitiveSectionGeometry Trim(BlendSettings startBlend, BlendSettings endBlend, out double previousExitParameter, out double entryParameter)
        {
            var positionFromStart = ParameterAt(startBlend.PositionBlend);
            var positionToEnd = ParameterAt(Length - endBlend.PositionBlend);
            var angleFromStart = 0d;
            var angleToEnd = 1d;
            
            if (PositionAtStart.Equals(PositionAtEnd))
            {
                if (positionFromStart.Equals(0d)) positionFromStart = 0; if (positionToEnd.Equals(0d)) positionToEnd = 0;
                if (positionFromStart.Equals(0d)) positionToEnd = 1; if (positionToEnd.Equals(0d)) positionFromStart = 1;
            }

            angleFromStart = ParameterAt(startBlend.OrientationBlend);
            angleToEnd = ParameterAt(Rotation - endBlend.OrientationBlend);

            // The exit is the later of the two start cuts and the entry is the earlier of the two
            // end cuts, so both the position and orientation blend zones are removed. With Length
            // 4 m and 1 m blends, this gives 0.25 and 0.75 when the rotation cuts lie inside them.
            previousExitParameter = Max(positionFromStart, angleFromStart);
            entryParameter = Min(positionToEnd, angleToEnd);

            
            // The trimmed spline is built without speeds, so its speed properties are null.
            return new JointSpline(Actor, PositionAt(previousExitParameter), PositionAt(entryParameter));
        }

        /// <summary>
        /// Trims the division at the supplied parameters.
        /// </summary>
        public IPrimitiveSectionGeometry Trim(BlendSettings settings, bool atEnd, out double parameter)
        {
            var from = 0.0;
            var to = 1.0;

            if (atEnd)
            {
                // A blend measured from the end becomes a parameter counted back from 1. If the
                // blend covers the whole length, the result 0 is reset to 1 and that end is left
                // untrimmed.
                from = 1d - ParameterAt(settings.PositionBlend);
                if (from.Equals(0d)) from = 1;

                to = 1d - ParameterAt(settings.OrientationBlend);
                if (to.Equals(0d)) to = 1;

                // Taking the smaller value trims back to whichever blend reaches further from the
                // end.
                parameter = Min(from, to);
                return new JointSpline(Actor, PositionAtStart, PositionAt(parameter));
            }
            else
            {
                if (PositionAtStart.Equals(PositionAtEnd)) to = 0;

                from = ParameterAt(settings.PositionBlend);
                // A start blend covering the whole length gives 1, which is reset to 0 so that
                // this cut removes nothing.
                if (from.Equals(1d)) from = 0;

                to = ParameterAt(settings.OrientationBlend);
                if (from.Equals(0d)) from = 0;

                parameter = Max(from, to);
                return new JointSpline(Actor, PositionAt(parameter), PositionAtEnd);
            }
        }

        private const string JointSplineComponent = "{C6CC75F0-3814-42BE-B2FE-2A72308F7DA4}";
        private const string JointSplineAnalysisComponent = "{691177CC-ACDF-46AC-875D-D46C4848B59B}";
        private const string JointSplineSamplingComponent = "{E189338C-3026-4D64-8437-3F33572C550A}";

        public static void Create(KinematicGraph actor, List<double> from, List<double> to, out JointSpline spline, out List<double> atStart, out List<double> atEnd)
        {
            JointPositions start;

            var joints = actor.ActiveJoints;
            // Both lists must have the same count and must match the number of active joints. Any
            // mismatch falls through to the ArgumentInvalidAlert below.
            if (from.Count == to.Count)
            {
                if (from.Count == joints.Count)
                {
                    start = new JointPositions(actor.ActiveJoints, from.ToArray(), true);
                    var end = new JointPositions(actor.ActiveJoints, to.ToArray(), true);
                    spline = new JointSpline(actor, start, end);

                    // The returned lists are read back from the constructed spline's stored
                    // positions.
                    atStart = spline.PositionAtStart.Values.ToList();
                    atEnd = spline.PositionAtEnd.Values.ToList();
                    return;
                }
            }

            throw new ArgumentInvalidAlert(
                "Joint spline creation failed.", "position");
        }

        public static void Evaluate(JointSplineBase jointSpline, double parameter, out List<double> position)
        {
            position = jointSpline.PositionAt(parameter).Values.ToList();
        }

        public static void Sample(JointSplineBase jointSpline, RENDALOR.Units.Angle.Angle angularThreshold, RENDALOR.Units.Length.Length linearThreshold, out RENDALOR.Spatial.MatrixFrame[] samples)
        {
            // Thresholds are converted to rad and m before the base Sample call, and each returned
            // frame is wrapped in a new MatrixFrame.
            samples = jointSpline.Sample((rad)angularThreshold, (m)linearThreshold, true).Select(f => new MatrixFrame(f)).ToArray();
        }

        public static void ClosestParameter(JointSplineBase jointSpline, Vector3D point, out double[] pointOnSpline, out double parameter)
        {
            // The parameter comes from the base class search, and the joint positions are then
            // evaluated at it.
            parameter = jointSpline.ClosestParameter(point);
            pointOnSpline = jointSpline.PositionAt(parameter).Values;
        }

        public JointSpline([NotNull] KinematicGraph actor, [NotNull] JointPositions startJointFrame, [NotNull] JointPositions endJointFrame, JointSpeeds startJointSpeed = null, JointSpeeds endJointSpeed = null) : base(actor)
        {
            PositionAtStart = startJointFrame;
            PositionAtEnd = endJointFrame;

            SpeedAtStart = startJointSpeed;
            SpeedAtEnd = endJointSpeed;
        }

        /// <summary>
        /// The endpoint and speed properties are get-only, so a spline is fixed once constructed
        /// and trimming always builds a new instance.
        /// </summary>
        public override JointPositions PositionAtStart { get; }

        public override JointPositions PositionAtEnd { get; }

        public override JointSpeeds SpeedAtStart { get; }

        public override JointSpeeds SpeedAtEnd { get; }
    }
}
