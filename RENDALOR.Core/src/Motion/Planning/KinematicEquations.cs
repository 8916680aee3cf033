/*
 * Converts between displacement, velocity, acceleration and time with the constant-acceleration
 * motion formulas, both for single scalars and per joint between two trajectory samples. The
 * per-joint methods walk the joints of the target sample, combine its values with those of the
 * earlier sample, and snap results that are near zero to exactly zero. The scalar helpers call one
 * another, so the multi-limit GetDuration is built from GetLimitedFinalVelocity,
 * GetAverageVelocity and the two-argument GetDuration.
 */
using System;
using RENDALOR.Motion.Discretization;
using RENDALOR.Units;
using RENDALOR.Objects;
using MathNet.Numerics;

namespace RENDALOR.Motion.Planning
{
    public static class KinematicEquations
    {
        /// <summary>
        /// Absolute tolerance below which a joint displacement counts as zero in
        /// GetJointDisplacements.
        /// </summary>
        static double _minimalDisplacement = 1e-8;

        /// <summary>
        /// The loop runs over the joint count of to, so from needs at least that many joint
        /// positions. With from 0.2 and to 0.5 the result for that joint is 0.3, or its absolute
        /// value when keepSign is false.
        /// </summary>
        internal static double[] GetJointDisplacements(Sample from, Sample to, bool keepSign = true)
        {
            double displacement;
            double[] displacements = new double[to.JointPositions.Count];
            for (int i = 0; i < to.JointPositions.Count; i++)
            {
                displacement = to.JointPositions.Values[i] - from.JointPositions.Values[i];
                if (!keepSign) displacement = Math.Abs(displacement);
                if (Precision.AlmostEqual(displacement, 0, _minimalDisplacement)) displacement = 0;
                displacements[i] = displacement;
            }
            return displacements;
        }

        internal static double GetDisplacement(double velocity, double time)
        {
            return velocity * time;
        }

        internal static double GetDisplacement(double initialVelocity, double finalVelocity, double time)
        {
            return GetAverageVelocity(initialVelocity, finalVelocity) * time;
        }

        /// <summary>
        /// The constant-acceleration position formula d = v0*t + a*t²/2; v0 = 1, a = 2, t = 3 gives
        /// 3 + 9 = 12.
        /// </summary>
        internal static double GetDisplacementFromAcceleration(double initialVelocity, double acceleration, double time)
        {
            return (initialVelocity * time) + (0.5 * acceleration * (time * time));
        }

        /// <summary>
        /// Divides the displacements already stored on to by the time between the samples, rather
        /// than recomputing them from positions.
        /// </summary>
        internal static double[] GetJointVelocities(Sample from, Sample to, bool keepSign = true)
        {
            double timeDifference = to.Time.Value - from.Time.Value;
            double[] velocities = new double[to.AdmissibleMotionState.JointSpeeds.Count];
            double velocity;
            for (int i = 0; (i < to.AdmissibleMotionState.JointSpeeds.Count); i++)
            {
                velocity = GetVelocity(to.JointDisplacements[i], timeDifference);
                if (!keepSign) velocity = Math.Abs(velocity);
                // Revolute joints are snapped to zero with the angular tolerance, and all other
                // joint types with the linear one.
                if (Precision.AlmostEqual(velocity, 0, to.AdmissibleMotionState.JointSpeeds.JointTypes[i] == JointType.Revolute ? to.AdmissibleMotionState.JointSpeeds.AngularTolerance : to.AdmissibleMotionState.JointSpeeds.LinearTolerance)) velocity = 0;
                velocities[i] = velocity;
            }
            return velocities;
        }

        internal static double GetVelocity(double displacement, double time)
        {
            return displacement / time;
        }

        internal static double GetAverageVelocity(double initialVelocity, double finalVelocity)
        {
            return 0.5 * (finalVelocity + initialVelocity);
        }

        internal static double GetFinalVelocity(double initialVelocity, double acceleration, double time)
        {
            return initialVelocity + (acceleration * time);
        }

        /// <summary>
        /// Speed reached after accelerating over the displacement, from v² = v0² + 2|a·d|, with the
        /// sign of the displacement. With v0 = 1, a = 2 and d = 2 this gives sqrt(1 + 8) = 3, and d
        /// = 0 gives 0.
        /// </summary>
        internal static double GetLimitedFinalVelocity(double initialVelocity, double acceleration, double displacement)
        {
            return Math.Sign(displacement) * Math.Sqrt((initialVelocity * initialVelocity) + 2 * Math.Abs(acceleration * displacement));
        }

        internal static double[] GetJointAccelerations(Sample from, Sample to, bool keepSign = true)
        {
            double timeDifference = to.Time.Value - from.Time.Value;
            double[] accelerations = new double[to.AdmissibleMotionState.JointAccelerations.Count];
            double acceleration;
            for (int i = 0; (i < to.AdmissibleMotionState.JointAccelerations.Count); i++)
            {
                // Change in speed between the two samples over their time gap; speeds going from 0
                // to 1 over 0.5 s give 2.
                acceleration = GetAccelerationFromTime(from.AdmissibleMotionState.JointSpeeds.Values[i], to.AdmissibleMotionState.JointSpeeds.Values[i], timeDifference);
                if (!keepSign) acceleration = Math.Abs(acceleration);
                if (Precision.AlmostEqual(acceleration, 0, to.AdmissibleMotionState.JointAccelerations.JointTypes[i] == JointType.Revolute ? to.AdmissibleMotionState.JointAccelerations.AngularTolerance : to.AdmissibleMotionState.JointAccelerations.LinearTolerance)) acceleration = 0;
                accelerations[i] = acceleration;
            }
            return accelerations;
        }

        internal static double GetAccelerationFromTime(double initialVelocity, double finalVelocity, double time)
        {
            return (finalVelocity - initialVelocity) / time;
        }

        internal static double GetAccelerationFromSpeed(double initialVelocity, double finalVelocity, double displacement)
        {
            return ((finalVelocity * finalVelocity) - (initialVelocity * initialVelocity)) / (2 * displacement);
        }

        internal static double GetDuration(double displacement, double velocity)
        {
            // Zero velocity yields a duration of zero instead of a division by zero.
            if (velocity.Equals(0)) return 0;
            return Math.Abs(displacement / velocity);
        }

        internal static double GetAccelerationDuration(double initialVelocity, double finalVelocity, double acceleration)
        {
            return Math.Abs(finalVelocity - initialVelocity) / Math.Abs(acceleration);
        }

        /// <summary>
        /// Uses the larger of the acceleration and deceleration limits and caps the reachable speed
        /// at maximumSpeed. With d = 2, v0 = 1, limits 2 and 1 and maximum speed 2, the reachable
        /// speed is 3, capped to 2, the average is 1.5 and the duration is 2 / 1.5 ≈ 1.33.
        /// limitingVelocity returns the capped speed with the sign of the displacement.
        /// </summary>
        internal static double GetDuration(double displacement, double initialVelocity, double maximumAcceleration, double maximumDeceleration, double maximumSpeed, out double limitingVelocity)
        {
            int displacementSign = Math.Sign(displacement);
            double acceleration = Math.Max(Math.Abs(maximumAcceleration), Math.Abs(maximumDeceleration));
            double velocity = GetLimitedFinalVelocity(initialVelocity, displacementSign * acceleration, displacement);
            limitingVelocity = displacementSign * Math.Min(Math.Abs(velocity), maximumSpeed);
            return GetDuration(displacement, GetAverageVelocity(initialVelocity, limitingVelocity));
        }
    }
}
