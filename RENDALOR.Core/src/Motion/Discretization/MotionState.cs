using RENDALOR.Motion.Validation;
using RENDALOR.Numerics;
using RENDALOR.Units.Acceleration;
using RENDALOR.Units.Speed;
using RENDALOR.Units.Time;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace RENDALOR.Motion.Discretization
{
    /// <summary>
    /// This wraps motion data required to determine toolpath and visualization results in the UI
    /// </summary>
    [DataContract()]
    public partial class MotionState
    {
        /// <summary>
        /// Joint Speeds of each joint
        /// </summary>
        [DataMember()]
        public JointSpeeds JointSpeeds { get; internal set; }

        /// <summary>
        /// Joint Accelerations of each joint
        /// </summary>
        [DataMember()]
        public JointAccelerations JointAccelerations { get; internal set; }

        /// <summary>
        /// Translational speed
        /// </summary>
        [DataMember()]
        public m_s PositionSpeed { get; internal set; }

        /// <summary>
        /// Translation acceleration
        /// </summary>
        [DataMember()]
        public m_s2 PositionAcceleration { get; internal set; }

        /// <summary>
        /// Rotation speed
        /// </summary>
        [DataMember()]
        public rad_s OrientationSpeed { get; internal set; }

        /// <summary>
        /// Rotation acceleration
        /// </summary>
        [DataMember()]
        public rad_s2 OrientationAcceleration { get; internal set; }

        /// <summary>
        /// Current deltaT used for this state.
        /// </summary>
        [DataMember()]
        public s DeltaTime { get; internal set; }

        #region Public

        /// <summary>
        /// Clones this motion instance
        /// </summary>
        /// <param name="skipDeltaTime">
        /// When true, the <see cref="DeltaTime"/> property will be skipped
        /// and will return 0. The default is false.
        /// </param>
        /// <returns>A new <see cref="MotionState"/>, which is a clone of this instance.</returns>
        public MotionState Clone(bool skipDeltaTime = false)
        {
            // With skipDeltaTime set, the copy gets a DeltaTime of zero.
            return new MotionState(this, skipDeltaTime);
        }

        #endregion

        #region Static Memebers

        /// <summary>
        /// Returns an object containing all interpolated kinetic state parameters
        /// at the given progress parameter between two states
        /// </summary>
        /// <param name="parameter">
        /// Progress towards the end of the interpolated movement, [0, 1].
        /// </param>
        /// <param name="from">
        /// Starting state
        /// </param>
        /// <param name="to">
        /// Ending state
        /// </param>
        public static MotionState Interpolate(double parameter, MotionState from, MotionState to)
        {
            // Cloning from the starting state gives a result with the same joint layout;
            // InterpolateValues then fills in the blended values, so the inputs stay unchanged.
            var jointSpeeds = from.JointSpeeds.Clone();
            var jointAccelerations = from.JointAccelerations.Clone();
            jointSpeeds.InterpolateValues(parameter, from.JointSpeeds, to.JointSpeeds, false);
            jointAccelerations.InterpolateValues(parameter, from.JointAccelerations, to.JointAccelerations, false);
            // Each scalar is blended on its own from the two raw values, e.g. a parameter of 0.25
            // between 2 and 6 m/s gives 3 m/s, assuming a linear Helpers.Interpolate.
            var positionSpeed = (m_s)RENDALOR.Numerics.Helpers.Interpolate(parameter, from.PositionSpeed.Value, to.PositionSpeed.Value);
            var positionAcceleration = (m_s2)RENDALOR.Numerics.Helpers.Interpolate(parameter, from.PositionAcceleration.Value, to.PositionAcceleration.Value);
            var orientationSpeed = (rad_s)RENDALOR.Numerics.Helpers.Interpolate(parameter, from.OrientationSpeed.Value, to.OrientationSpeed.Value);
            var orientationAcceleration = (rad_s2)RENDALOR.Numerics.Helpers.Interpolate(parameter, from.OrientationAcceleration.Value, to.OrientationAcceleration.Value);

            // The blended state has no time step of its own, so DeltaTime is zero here.
            return new MotionState(jointSpeeds, jointAccelerations, positionSpeed, positionAcceleration, orientationSpeed, orientationAcceleration, (s)0d);
        }

        /// <summary>
        /// Returns a MotionState composed of the maximum value for each field over all
        /// provided states
        /// </summary>
        /// <param name="states">
        /// Collection of states for which the maximum value
        /// will be returned for the members of the resultant state
        /// </param>
        public static MotionState GetMaximum(IEnumerable<MotionState> states)
        {
            m_s maxPositionSpeed = (m_s)0d;
            m_s2 maxPositionAcceleration = (m_s2)0d;
            rad_s maxOrientationSpeed = (rad_s)0d;
            rad_s2 maxOrientationAcceleration = (rad_s2)0d;
            // On an empty sequence the joint fields stay null and the scalar maxima stay zero, so
            // the result has null JointSpeeds and JointAccelerations.
            JointSpeeds jointSpeeds = null;
            double[] maxJointSpeeds = null;
            JointAccelerations jointAccelerations = null;
            double[] maxJointAccelerations = null;

            bool first = true;

            foreach (var state in states)
            {
                // The first state seeds every maximum, so a sequence whose values are all negative
                // still returns its true maxima rather than zero.
                if (first)
                {
                    maxPositionSpeed = state.PositionSpeed;
                    maxPositionAcceleration = state.PositionAcceleration;
                    maxOrientationSpeed = state.OrientationSpeed;
                    maxOrientationAcceleration = state.OrientationAcceleration;
                    // The first state's joint data is cloned so that merging the maxima into it
                    // never changes the caller's state.
                    jointSpeeds = state.JointSpeeds.Clone();
                    jointAccelerations = state.JointAccelerations.Clone();
                    // Holds the Values arrays of the clones, so MergeMax writes its maxima
                    // straight into jointSpeeds and jointAccelerations, and the returned state
                    // carries them without a copy-back.
                    maxJointSpeeds = jointSpeeds.Values;
                    maxJointAccelerations = jointAccelerations.Values;

                    first = false;

                    continue;
                }

                if (state.PositionSpeed > maxPositionSpeed)
                    maxPositionSpeed = state.PositionSpeed;

                if (state.PositionAcceleration > maxPositionAcceleration)
                    maxPositionAcceleration = state.PositionAcceleration;

                if (state.OrientationSpeed > maxOrientationSpeed)
                    maxOrientationSpeed = state.OrientationSpeed;

                if (state.OrientationAcceleration > maxOrientationAcceleration)
                    maxOrientationAcceleration = state.OrientationAcceleration;

                MergeMax(ref maxJointSpeeds, state.JointSpeeds.Values);
                MergeMax(ref maxJointAccelerations, state.JointAccelerations.Values);
            }

            // DeltaTime is set to zero because a maximum taken over several states has no single
            // time step.
            return new MotionState(jointSpeeds, jointAccelerations, maxPositionSpeed, maxPositionAcceleration,
                maxOrientationSpeed, maxOrientationAcceleration, (s)0d);
        }

        /// <summary>
        /// Raises each element of original in place to the larger of the two values at that index.
        /// Arrays of different lengths are left as they are without an error, so a state with
        /// another joint count adds nothing to the joint maxima.
        /// </summary>
        private static void MergeMax(ref double[] original, double[] other)
        {
            if (original.Length != other.Length)
                return;

            for (int i = 0; i < original.Length; i++)
            {
                if (other[i] > original[i])
                    original[i] = other[i];
            }
        }

        #endregion

        #region Validation

        /// <summary>
        /// Compares this state with other within the given tolerances and collects one or more
        /// exceptions per field that differs. Only joint speeds, position speed and orientation
        /// speed are checked; accelerations and DeltaTime take no part. Returns true when nothing
        /// is reported.
        /// </summary>
        public bool Validate(string parentIdentifier, MotionState other, TestTolerances testTolerances,
            out List<Exception> exceptions)
        {
            exceptions = new List<Exception>();

            // Each field is checked even after an earlier one fails, so the list holds every
            // mismatch, not only the first.
            if (!Validation.Helpers.ValidateJointSpeeds($"{parentIdentifier}.JointSpeeds", JointSpeeds,
                other.JointSpeeds, testTolerances.JointSpeedsTolerance, out var jointSpeedExceptions))
                exceptions.AddRange(jointSpeedExceptions);

            if (!Validation.Helpers.ValidateValue($"{parentIdentifier}.PositionSpeed", PositionSpeed.Value,
                other.PositionSpeed.Value, testTolerances.PositionSpeedTolerance.Value, out var positionSpeedExceptions))
                exceptions.AddRange(positionSpeedExceptions);

            if (!Validation.Helpers.ValidateValue($"{parentIdentifier}.OrientationSpeed", OrientationSpeed.Value,
                other.OrientationSpeed.Value, testTolerances.OrientationSpeedTolerance.Value, out var orientationSpeedExceptions))
                exceptions.AddRange(orientationSpeedExceptions);

            return exceptions.Count == 0;
        }

        #endregion
    }
}
