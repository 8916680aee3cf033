using RENDALOR.Alerts;
using RENDALOR.Kinematics.Solvers.Inverse.Constraints;
using RENDALOR.Motion;
using RENDALOR.Motion.Settings;
using RENDALOR.Numerics;
using RENDALOR.Objects;
using RENDALOR.Spatial;
using RENDALOR.Spatial.Curves;
using RENDALOR.Units;
using RENDALOR.Units.Angle;
using RENDALOR.Units.Length;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RENDALOR.Kinematics.Workspace
{
    /// <summary>
    /// Contains the material to analyse the inverse workspace of a mechanism: the region a target
    /// may move in under its constraints, and the reach of the prismatic joints of a track.
    /// </summary>
    public static class InverseWorkspaceAnalysis
    {
        /// <summary>
        /// Samples the region a target may take under the additional freedom of the constraints.
        /// Each free axis is stepped from its minimum to its maximum by the division (both ends
        /// only without a division); the offsets are applied in the target frame. With axis
        /// combination every combination of the axis steps is returned, otherwise each axis is
        /// stepped alone.
        /// </summary>
        public static List<MatrixFrame> GetRegionFrames(Target targetGoal, TargetConstraints regionConstraints,
            Length regionLengthDivision, Angle regionAngleDivision, bool axisCombination)
        {
            var cartesianFrame = targetGoal?.Frame?.CartesianFrame;
            if (cartesianFrame == null)
                throw new ArgumentInvalidAlert("Region computing failed.", nameof(targetGoal));

            MatrixFrame goal = cartesianFrame.LocationInWorld();
            CartesianConstraints freedom = regionConstraints?.AdditionalFreedom;
            double? lengthStep = regionLengthDivision?.Value.InSystemUnits();
            double? angleStep = regionAngleDivision?.Value.InSystemUnits();

            var axes = new List<double[]>
            {
                GetSteps(freedom?.XTranslation, lengthStep),
                GetSteps(freedom?.YTranslation, lengthStep),
                GetSteps(freedom?.ZTranslation, lengthStep),
                GetSteps(freedom?.XRotation, angleStep),
                GetSteps(freedom?.YRotation, angleStep),
                GetSteps(freedom?.ZRotation, angleStep)
            };

            var offsets = new List<double[]>();
            if (axisCombination)
            {
                offsets.AddRange(Helpers.CartesianProduct(axes.Select(a => (IEnumerable<double>)a)).Select(c => c.ToArray()));
            }
            else
            {
                offsets.Add(new double[6]);
                for (int axis = 0; axis < axes.Count; axis++)
                {
                    foreach (double value in axes[axis].Where(v => v != 0d))
                    {
                        var offset = new double[6];
                        offset[axis] = value;
                        offsets.Add(offset);
                    }
                }
            }

            return offsets.Select(o => goal.Multiply(new MatrixFrame(new Vector3D(o[0], o[1], o[2]),
                new RotationMatrix().RotateAroundX((rad)o[3]).RotateAroundY((rad)o[4]).RotateAroundZ((rad)o[5])))).ToList();
        }

        /// <summary>
        /// Values of one axis: zero for a locked axis, otherwise the interval stepped by the
        /// division, ends included.
        /// </summary>
        private static double[] GetSteps(IInterval interval, double? division)
        {
            if (interval == null)
                return new[] { 0d };

            double min = interval.Min.Value;
            double max = interval.Max.Value;
            if (division == null || division.Value <= 0d || max - min <= division.Value)
                return min == max ? new[] { min } : new[] { min, max };

            var steps = new List<double>();
            for (double value = min; value < max; value += division.Value)
                steps.Add(value);
            steps.Add(max);
            return steps.ToArray();
        }

        /// <summary>
        /// The line the end of the active prismatic joint at the index travels on, in the world,
        /// from its minimum to its maximum position.
        /// </summary>
        public static Line GetPrismaticAxisWorkspace(KinematicGraph kinematicGraph, int jointIndex)
        {
            Joint joint = kinematicGraph.ActiveJoints[jointIndex];
            if (joint.Type != JointType.Prismatic)
                throw new ArgumentInvalidAlert("Prismatic axis workspace computing failed.", nameof(jointIndex));

            var limits = new JointPositions(kinematicGraph.ActiveJoints);
            MatrixFrame axis = kinematicGraph.LocateInWorld(joint.Source).Multiply(joint.LocationOnSource);
            Vector3D direction = axis.Rotation.Z;
            return new Line(axis.Position + direction * limits.Minimum[jointIndex],
                axis.Position + direction * limits.Maximum[jointIndex]);
        }

        /// <summary>
        /// The joint positions of a track that bring its end point closest to the position, its
        /// base placed at the base frame. The prismatic joints are solved by least squares and
        /// clamped to their ranges; other joints stay at zero. The distance left between the
        /// reached and the asked position is returned.
        /// </summary>
        public static JointPositions GetTrackJointPositions(KinematicGraph track, Vector3D position, out double remainingDistance, MatrixFrame baseFrame = null)
        {
            int count = track.ActiveJoints.Count;
            var limits = new JointPositions(track.ActiveJoints);
            double[] zero = new double[count];
            Vector3D origin = ForwardWorkspaceAnalysis.ComputeCartesianFrame(track, zero, out _, baseFrame).Position;

            var prismatic = Enumerable.Range(0, count).Where(i => track.ActiveJoints[i].Type == JointType.Prismatic).ToList();
            var directions = MathNet.Numerics.LinearAlgebra.Matrix<double>.Build.Dense(3, prismatic.Count);
            for (int k = 0; k < prismatic.Count; k++)
            {
                double[] unit = new double[count];
                unit[prismatic[k]] = 1d;
                Vector3D moved = ForwardWorkspaceAnalysis.ComputeCartesianFrame(track, unit, out _, baseFrame).Position;
                directions[0, k] = moved.X - origin.X;
                directions[1, k] = moved.Y - origin.Y;
                directions[2, k] = moved.Z - origin.Z;
            }

            double[] values = new double[count];
            if (prismatic.Count > 0)
            {
                var wanted = MathNet.Numerics.LinearAlgebra.Vector<double>.Build.DenseOfArray(new[] { position.X - origin.X, position.Y - origin.Y, position.Z - origin.Z });
                var solution = directions.PseudoInverse().Multiply(wanted);
                for (int k = 0; k < prismatic.Count; k++)
                {
                    int i = prismatic[k];
                    values[i] = Math.Min(Math.Max(solution[k], limits.Minimum[i]), limits.Maximum[i]);
                }
            }

            var result = new JointPositions(track.ActiveJoints, values, true);
            remainingDistance = (ForwardWorkspaceAnalysis.ComputeCartesianFrame(track, values, out _, baseFrame).Position - position).EuclideanNorm;
            return result;
        }

        /// <summary>
        /// The translation freedom a track gives from its present end frame: along each world axis,
        /// the span its prismatic joints can still travel within their ranges. An axis the track
        /// does not move along stays locked. The rotation freedom of the additional freedom is kept.
        /// </summary>
        public static CartesianConstraints GetCartesianConstraintsFromTrack(KinematicGraph track, MatrixFrame baseFrame, MatrixFrame endFrame, CartesianConstraints additionalFreedom)
        {
            int count = track.ActiveJoints.Count;
            var limits = new JointPositions(track.ActiveJoints);
            double[] current = GetTrackJointPositions(track, endFrame.Position, out _, baseFrame).Values.ToArray();
            Vector3D origin = ForwardWorkspaceAnalysis.ComputeCartesianFrame(track, current, out _, baseFrame).Position;

            double[] low = new double[3];
            double[] high = new double[3];
            for (int i = 0; i < count; i++)
            {
                if (track.ActiveJoints[i].Type != JointType.Prismatic)
                    continue;

                double[] unit = (double[])current.Clone();
                unit[i] += 1d;
                Vector3D direction = ForwardWorkspaceAnalysis.ComputeCartesianFrame(track, unit, out _, baseFrame).Position - origin;
                double[] components = { direction.X, direction.Y, direction.Z };
                double backward = limits.Minimum[i] - current[i];
                double forward = limits.Maximum[i] - current[i];
                for (int axis = 0; axis < 3; axis++)
                {
                    low[axis] += Math.Min(components[axis] * backward, components[axis] * forward);
                    high[axis] += Math.Max(components[axis] * backward, components[axis] * forward);
                }
            }

            UnitizedInterval<Metre> Span(int axis) => high[axis] - low[axis] > 1e-9
                ? new UnitizedInterval<Metre>(new Metre(low[axis]), new Metre(high[axis]))
                : null;

            var constraints = new CartesianConstraints(Span(0), Span(1), Span(2),
                additionalFreedom?.XRotation, additionalFreedom?.YRotation, additionalFreedom?.ZRotation);
            if (additionalFreedom != null)
                constraints.Identity = additionalFreedom.Identity;
            return constraints;
        }
    }
}
