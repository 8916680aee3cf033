/*
 * Works out a timed speed and acceleration profile for several coordinated axes, each a sequence
 * of samples that must all pass their key points at the same moments. LeadingDurations first gives
 * each interval a duration from the joint speed, joint acceleration and Cartesian speed limits,
 * taking the slowest axis. Mean speeds over those intervals feed a backward pass, which caps each
 * sample's joint speed so that the following interval can still be braked. A forward pass then
 * signs those caps and sets the final interval durations, unless durations are imposed.
 * Accelerations and Cartesian speeds come from finite differences over the final durations and are
 * packed into one MotionState per sample. SolveCoordinatedSamples produces these states and
 * ApplyResults writes them back onto the samples, so it runs afterwards on the same collection.
 */
using RENDALOR.Helpers;
using RENDALOR.Motion.Discretization;
using RENDALOR.Numerics;
using RENDALOR.Objects;
using RENDALOR.Units;
using MathNet.Numerics;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace RENDALOR.Motion.Planning
{
    public static class TrajectorySolver
    {
        /// <summary>
        /// Every collection is indexed by axis first and then by sample, with joint arrays inside.
        /// The admissible states give the limits per axis and sample. initialMotionStates, when
        /// given, seeds the joint speeds of sample 0, and imposedIntervalDurations, when given,
        /// replaces the computed durations in the forward pass. The loop body runs through once and
        /// ends at its break. Cancellation is checked between phases and surfaces as an
        /// OperationCanceledException.
        /// </summary>
        internal static void SolveCoordinatedSamples(
            List<IReadOnlyList<Sample>> coordinatedSampleCollection, List<MotionState[]> admissibleMotionStateCollection,
            out List<MotionState[]> solvedMotionStateCollection, out double[] solvedIntervalDurations,
            List<MotionState> initialMotionStates = null, double[] imposedIntervalDurations = null, CancellationToken? token = null)
        {
            // These limit-based durations drive only the mean speeds and the backward pass. The
            // durations returned through the out parameter come from the forward pass.
            var leadingIntervalDurations = LeadingDurations(coordinatedSampleCollection, admissibleMotionStateCollection);

            while (true)
            {
                var meanJointSpeeds = MeanJointSpeedSequenceSet(coordinatedSampleCollection, leadingIntervalDurations);
                var backwardJointSpeeds = BackwardJointSpeedSequenceSet(coordinatedSampleCollection, meanJointSpeeds, leadingIntervalDurations, admissibleMotionStateCollection);

                // The forward pass needs the backward limits for every sample at once, so it can
                // only start after BackwardJointSpeedSequenceSet has finished.
                var forwardJointSpeeds = ForwardJointSpeedSequenceSet(
                    coordinatedSampleCollection, initialMotionStates, admissibleMotionStateCollection, backwardJointSpeeds,
                    meanJointSpeeds, out solvedIntervalDurations, imposedIntervalDurations);
                token?.ThrowIfCancellationRequested();

                // The extended array has one slot per sample. Slot 0 stays 0, and slot k holds the
                // duration of the interval that ends at sample k. With durations {0.6, 1.0}, for
                // example, it becomes {0, 0.6, 1.0}. The difference helpers and the per-sample
                // deltaTimes rely on this layout.
                var solvedIntervalDurationsExtended = new double[leadingIntervalDurations.Length + 1];
                Array.Copy(solvedIntervalDurations, 0, solvedIntervalDurationsExtended, 1, solvedIntervalDurations.Length);

                var jointAccelerations = JointAccelerationSequenceSet(coordinatedSampleCollection, forwardJointSpeeds, solvedIntervalDurationsExtended);

                // Each sample's position displacement is taken as a scalar, giving one array per
                // axis that lines up with the sample indices.
                var cartesianPositionDisplacements = coordinatedSampleCollection.Select(sequence => sequence.Select(sample => sample.PositionDisplacement.Value).ToArray()).ToList();
                var cartesianPositionSpeeds = CartesianSpeedSequenceSet(coordinatedSampleCollection, cartesianPositionDisplacements, solvedIntervalDurationsExtended);
                var cartesianPositionAccelerations = CartesianAccelerationSequenceSet(coordinatedSampleCollection, cartesianPositionSpeeds, solvedIntervalDurationsExtended);

                var cartesianOrientationDisplacements = coordinatedSampleCollection.Select(sequence => sequence.Select(sample => sample.OrientationDisplacement.Value).ToArray()).ToList();
                // Orientation displacements go through the same speed and acceleration steps as
                // positions, without slope averaging.
                var cartesianOrientationSpeeds = CartesianSpeedSequenceSet(coordinatedSampleCollection, cartesianOrientationDisplacements, solvedIntervalDurationsExtended,
                    false);
                var cartesianOrientationAccelerations = CartesianAccelerationSequenceSet(coordinatedSampleCollection, cartesianOrientationSpeeds, solvedIntervalDurationsExtended);

                token?.ThrowIfCancellationRequested();

                solvedMotionStateCollection = GetSolvedMotionStateCollection(
                    coordinatedSampleCollection, forwardJointSpeeds, jointAccelerations,
                    cartesianPositionSpeeds, cartesianPositionAccelerations, cartesianOrientationSpeeds, cartesianOrientationAccelerations, 
                    solvedIntervalDurationsExtended, token);
                token?.ThrowIfCancellationRequested();
                break;
            }
        }

        /// <summary>
        /// Assumes solvedMotionStateCollection has one array per axis, each at least as long as
        /// that axis's sample sequence. It mutates the samples in place, assigning the j-th solved
        /// state to the j-th sample.
        /// </summary>
        internal static void ApplyResults(List<IReadOnlyList<Sample>> coordinatedSampleCollection, List<MotionState[]> solvedMotionStateCollection)
        {
            for (var i = 0; i < coordinatedSampleCollection.Count; i++)
            {
                var sampleSequence = coordinatedSampleCollection[i];
                var solvedMotionStates = solvedMotionStateCollection[i];
                var j = 0;
                foreach (var sample in sampleSequence)
                {
                    sample.SolvedMotionState = solvedMotionStates[j];
                    j++;
                }
            }
        }

        /// <summary>
        /// Each interval between consecutive samples gets the largest duration any axis needs. For
        /// one axis this is the largest of three times, each capped by the limits of the sample
        /// that ends the interval. Example: a 0.5 rad joint move at 1 rad/s needs 0.5 s, a second
        /// difference of 0.2 rad at 2 rad/s² needs sqrt(0.2) ≈ 0.447 s, and 0.3 m at 0.5 m/s needs
        /// 0.6 s, so the interval gets 0.6 s. The array is sized from the first axis, so every axis
        /// is expected to have the same sample count.
        /// </summary>
        public static double[] LeadingDurations(List<IReadOnlyList<Sample>> coordinatedSampleCollection, List<MotionState[]> admissibleMotionStateCollection)
        {
            var axesCount = coordinatedSampleCollection.Count;

            var intervalDurations = new double[coordinatedSampleCollection[0].Count - 1];

            var sampleSetEnumerator = new MultiSequenceSampleEnumerator(coordinatedSampleCollection);
            var index = 0;
            // The last key point has no next one and so opens no interval.
            while (sampleSetEnumerator.MoveNext(out var previousKeyPoints, out var keyPoints, out var nextKeyPoints) && nextKeyPoints != null)
            {
                var durations = new double[axesCount];
                for (var i = 0; i < axesCount; i++)
                {
                    Sample previousKeyPoint = previousKeyPoints?[i];
                    var keyPoint = keyPoints[i];
                    var nextKeyPoint = nextKeyPoints?[i];

                    // The admissible state at index + 1 belongs to the sample that closes the
                    // interval being timed.
                    var admissibleKeyPointMaxMotionState = admissibleMotionStateCollection[i][index + 1];

                    var jointSpeedDuration = KeyPointDurationFromJointSpeed(keyPoint, nextKeyPoint, admissibleKeyPointMaxMotionState);
                    // The first sample has no predecessor, so it has no second difference and no
                    // acceleration bound.
                    var jointAccelerationDuration = previousKeyPoint == null 
                        ? 0d
                        : KeyPointDurationFromJointAcceleration(previousKeyPoint, keyPoint, nextKeyPoint, admissibleKeyPointMaxMotionState);
                    var cartesianSpeedDuration = KeyPointDurationFromCartesianSpeed(keyPoint, nextKeyPoint, admissibleKeyPointMaxMotionState);

                    durations[i] = new[] { jointSpeedDuration, jointAccelerationDuration, cartesianSpeedDuration }.Max();
                }

                // Taking the maximum over axes is what keeps the axes in step, since the slowest
                // axis sets the shared interval length.
                intervalDurations[index] = durations.Max();
                index++;
            }

            return intervalDurations;
        }

        /// <summary>
        /// Returns the longest time any joint needs to cover its displacement into the next sample
        /// at its admissible speed. A next sample without displacement gives 0 for all joints.
        /// </summary>
        private static double KeyPointDurationFromJointSpeed(Sample keypoint, Sample nextKeyPoint, MotionState keyPointMaxMotionState)
        {
            var jointCount = keypoint.JointPositions.Count;
            var results = new double[jointCount];
            for (var i = 0; i < jointCount; i++)
            {
                results[i] = nextKeyPoint.HasDisplacement
                    ? System.Math.Abs(nextKeyPoint.JointDisplacements[i]) / keyPointMaxMotionState.JointSpeeds.Values[i]
                    : 0d; //nothing to see, no displacement
            }

            return results.Max();
        }

        /// <summary>
        /// Uses the second difference of joint positions over three consecutive samples, which is
        /// the change between the two successive displacements. The result is the duration T at
        /// which |2x| / T² equals the joint's admissible acceleration. Example: x = 0.2 rad and a =
        /// 2 rad/s² give sqrt(0.4 / 2) ≈ 0.447 s.
        /// </summary>
        private static double KeyPointDurationFromJointAcceleration(Sample precedingKeyPoint, Sample keypoint, Sample nextKeyPoint, MotionState keyPointMaxMotionState)
        {
            var jointCount = keypoint.JointPositions.Count;
            var results = new double[jointCount];
            for (var i = 0; i < jointCount; i++)
            {
                if (!nextKeyPoint.HasDisplacement)
                {
                    results[i] = 0d;
                    continue;
                }

                var x = nextKeyPoint.JointPositions.Values[i] - 2 * keypoint.JointPositions.Values[i] + precedingKeyPoint.JointPositions.Values[i];
                results[i] = System.Math.Sqrt(System.Math.Abs(2 * x) / keyPointMaxMotionState.JointAccelerations.Values[i]);
            }

            return results.Max();
        }

        /// <summary>
        /// Times the translation and the rotation separately against their Cartesian speed limits
        /// and keeps the longer one.
        /// </summary>
        private static double KeyPointDurationFromCartesianSpeed(Sample keypoint, Sample nextKeyPoint, MotionState keyPointMaxMotionState)
        {
            if (!nextKeyPoint.HasDisplacement)
                return 0d;

            // A limit that is zero or below is skipped and contributes 0, rather than being used
            // as a divisor.
            var translationOnly = keyPointMaxMotionState.PositionSpeed > (RENDALOR.Units.Speed.m_s) 0d
                ? nextKeyPoint.PositionDisplacement.Value / keyPointMaxMotionState.PositionSpeed.Value
                : 0d;
            var rotationOnly = keyPointMaxMotionState.OrientationSpeed > (RENDALOR.Units.Speed.rad_s) 0d
                ? nextKeyPoint.OrientationDisplacement.Value / keyPointMaxMotionState.OrientationSpeed.Value
                : 0d;

            return System.Math.Max(translationOnly, rotationOnly);
        }

        /// <summary>
        /// Produces, for each axis, the mean joint speeds over the given interval durations, one
        /// array per interval.
        /// </summary>
        public static List<List<double[]>> MeanJointSpeedSequenceSet(List<IReadOnlyList<Sample>> coordinatedSampleCollection, double[] intervalDurations)
        {
            var meanJointSpeedSequenceSet = new List<List<double[]>>(coordinatedSampleCollection.Count);
            foreach (var sampleCollection in coordinatedSampleCollection)
                meanJointSpeedSequenceSet.Add(MeanJointSpeedSequence(sampleCollection, intervalDurations));

            return meanJointSpeedSequenceSet;
        }

        /// <summary>
        /// Entry k is the mean speed over the interval from sample k to sample k + 1, so the list
        /// has one entry fewer than the samples.
        /// </summary>
        public static List<double[]> MeanJointSpeedSequence(IReadOnlyList<Sample> sampleCollection, double[] intervalDurations)
        {
            var meanSpeedSequence = new List<double[]>();

            var durationIndex = 0;
            Sample previous = null;
            foreach (var sample in sampleCollection)
            {
                if (previous != null)
                {
                    meanSpeedSequence.Add(LocalJointSpeedLimitSample(previous, sample, intervalDurations[durationIndex]));
                    durationIndex++;
                }

                previous = sample;
            }

            return meanSpeedSequence;
        }

        /// <summary>
        /// Mean speed is the signed displacement into the next sample divided by the interval
        /// duration. With a displacement of 0.4 rad over 0.8 s, for example, the mean speed is 0.5
        /// rad/s.
        /// </summary>
        private static double[] LocalJointSpeedLimitSample(Sample keypoint, Sample nextKeyPoint, double duration)
        {
            double[] result;
            var jointCount = keypoint.JointPositions.Count;
            if (nextKeyPoint.HasDisplacement)
            {
                result = new double[jointCount];
                for (var i = 0; i < jointCount; i++)
                    result[i] = nextKeyPoint.JointDisplacements[i] / duration;
            }

            else
                result = CollectionHelpers.FillArray(0d, jointCount);

            return result;
        }

        /// <summary>
        /// Runs the backward pass for each axis independently, on the shared interval durations.
        /// </summary>
        public static List<List<double[]>> BackwardJointSpeedSequenceSet(List<IReadOnlyList<Sample>> coordinatedSampleCollection,
            List<List<double[]>> meanJointSpeedSequenceSet, double[] intervalDurations, List<MotionState[]> admissibleMotionStateCollection)
        {
            var backwardSpeedSequenceSet = new List<List<double[]>>(coordinatedSampleCollection.Count);
            for (var i = 0; i < coordinatedSampleCollection.Count; i++)
                backwardSpeedSequenceSet.Add(
                    JointSpeedBackwardSequence(coordinatedSampleCollection[i], meanJointSpeedSequenceSet[i], intervalDurations, admissibleMotionStateCollection[i]));

            return backwardSpeedSequenceSet;
        }

        /// <summary>
        /// Walks the samples from last to first, so that each sample's cap can use the cap already
        /// found for the sample after it. Only indices 1 through count − 2 get computed, and the
        /// first and last entries stay zero. With 4 samples, for example, index 2 is computed first
        /// from a zero cap at index 3, then index 1 from the cap at index 2.
        /// </summary>
        public static List<double[]> JointSpeedBackwardSequence(IReadOnlyList<Sample> sampleCollection,
            List<double[]> meanJointSpeedSequence, double[] intervalDurations, MotionState[] admissibleMotionStates)
        {
            var sampleCount = sampleCollection.Count;
            var jointSpeedLimitSequence = sampleCollection.Select(s => new double[s.JointPositions.Count]).ToList();

            // durationIndex is the index of the sample being capped. The interval before it is
            // durationIndex − 1 and the interval after it is durationIndex.
            var durationIndex = sampleCount - 1;
            Sample nextKeyPoint = null;
            foreach (var keyPoint in sampleCollection.Reverse())
            {
                if (nextKeyPoint != null)
                {
                    var precedingLocalSpeed = meanJointSpeedSequence[durationIndex - 1];
                    var currentLocalSpeed = meanJointSpeedSequence[durationIndex];
                    var nextLocalSpeed = jointSpeedLimitSequence[durationIndex + 1];

                    double precedingIntervalDuration = intervalDurations[durationIndex - 1];
                    double currentIntervalDuration = intervalDurations[durationIndex];
                    // Braking into the next sample uses that sample's admissible acceleration,
                    // passed as keyPointMaxMotionState.
                    var nextKeyPointMaxMotionState = admissibleMotionStates[durationIndex + 1];

                    var limitSpeed = JointSpeedBackwardSample(keyPoint, nextKeyPoint, nextKeyPointMaxMotionState, precedingLocalSpeed, currentLocalSpeed, nextLocalSpeed,
                        precedingIntervalDuration, currentIntervalDuration);
                    jointSpeedLimitSequence[durationIndex] = limitSpeed;
                }

                nextKeyPoint = keyPoint;
                durationIndex--;
                // Stopping when the index reaches 0 leaves sample 0 untouched and avoids reading
                // meanJointSpeedSequence[-1].
                if (durationIndex == 0)
                    break;
            }

            return jointSpeedLimitSequence;
        }

        /// <summary>
        /// For each joint, the speed at this sample is the smaller in magnitude of two candidates.
        /// One is the braking-constrained speed, from which the following displacement can still be
        /// decelerated to the next sample's cap. The other is a local limit taken from the mean
        /// speeds around this sample. Both carry the direction of the next interval's displacement.
        /// </summary>
        public static double[] JointSpeedBackwardSample(Sample keypoint, Sample nextKeyPoint, MotionState keyPointMaxMotionState, 
            double[] precedingLocalSpeed, double[] currentLocalSpeed, double[] nextLocalSpeed, double precedingIntervalDuration, double currentIntervalDuration)
        {
            var jointCount = keypoint.JointPositions.Count;
            var result = new double[jointCount];
            for (var i = 0; i < jointCount; i++)
            {
                // A joint with no motion in the next interval must be at rest at this sample, and
                // the braking calculation is skipped.
                if (nextKeyPoint.JointDisplacements[i].Equals(0d))
                {
                    result[i] = 0d;
                    continue;
                }

                // Dj is the admissible acceleration of the next sample, used here as the
                // deceleration limit.
                var Dj = keyPointMaxMotionState.JointAccelerations.Values[i];
                var nextJointDisplacement = nextKeyPoint.JointDisplacements[i];
                var nextLocalJointSpeed = nextLocalSpeed[i];

                var qSign = System.Math.Sign(keypoint.JointDisplacements[i]);
                var nSign = System.Math.Sign(nextKeyPoint.JointDisplacements[i]);
                var nextSpeedSign = System.Math.Sign(nextLocalSpeed[i]);

                // From v² = v_next² + 2·Dj·|Δ|. Example: v_next = 1, Dj = 2 and |Δ| = 1 give
                // sqrt(1 + 4) ≈ 2.236.
                var aux = System.Math.Sqrt(nextLocalJointSpeed * nextLocalJointSpeed + 2 * Dj * System.Math.Abs(nextJointDisplacement));
                // If the next cap runs against this interval's direction, or is zero, it is added
                // to the signed braking speed. Example: nSign = +1, v_next = −3, Dj = 2 and |Δ| =
                // 1 give sqrt(13) − 3 ≈ 0.606.
                var currentConstrainedSpeed = nSign.Equals(nextSpeedSign) ? nSign * aux : nSign * aux + nextLocalJointSpeed;
                // A braking candidate that ends up opposite to the motion direction is replaced by
                // rest.
                if (!System.Math.Sign(currentConstrainedSpeed).Equals(nSign))
                    currentConstrainedSpeed = 0d;

                var localSpeedLimit = currentLocalSpeed[i];
                // When both neighbouring intervals move the same way, the mean speeds are
                // interpolated, weighted by the share of the preceding duration. Example: v_prev =
                // 1, v_cur = 2, T_prev = 1 and T_cur = 3 give 1 + 1 · 0.25 = 1.25. Otherwise the
                // current mean speed is used unchanged.
                if (qSign.Equals(nSign))
                {
                    var totalDuration = precedingIntervalDuration + currentIntervalDuration;
                    localSpeedLimit = totalDuration.Equals(0d)
                        ? 0d
                        : precedingLocalSpeed[i] + (currentLocalSpeed[i] - precedingLocalSpeed[i]) * (precedingIntervalDuration / totalDuration);
                }

                // A local limit pointing against the next interval's direction means this joint
                // turns around here, so it is set to 0.
                if (!System.Math.Sign(localSpeedLimit).Equals(nSign))
                    localSpeedLimit = 0d;

                // The local limit never exceeds the current mean speed in magnitude. In the
                // interpolation example, min(1.25, 2) keeps 1.25.
                localSpeedLimit = nSign * System.Math.Min(System.Math.Abs(localSpeedLimit), System.Math.Abs(currentLocalSpeed[i]));
                if (double.IsNaN(localSpeedLimit))
                    throw new NumericalBreakdownException($"{i} Local speed limit is NaN: {precedingIntervalDuration} + {currentIntervalDuration}");

                // On equal magnitudes the local limit is kept.
                result[i] = System.Math.Abs(currentConstrainedSpeed) < System.Math.Abs(localSpeedLimit) ? currentConstrainedSpeed : localSpeedLimit;
            }

            return result;
        }

        /// <summary>
        /// Fills in joint speeds sample by sample in time order and sets one duration per interval.
        /// Sample 0 keeps zero speeds unless initial motion states are supplied, and each later
        /// sample takes its speed from the backward cap. The returned lists hold one speed array
        /// per sample for each axis.
        /// </summary>
        public static List<List<double[]>> ForwardJointSpeedSequenceSet(List<IReadOnlyList<Sample>> coordinatedSampleCollection,
            List<MotionState> firstMotionState, List<MotionState[]> admissibleMotionStateCollection, List<List<double[]>> backwardSpeedSequenceSet,
            List<List<double[]>> meanJointSpeedSequenceSet, out double[] intervalDurations, double[] imposedIntervalDurations = null)
        {
            var axesCount = coordinatedSampleCollection.Count;

            var jointSpeedSequenceSet = new List<List<double[]>>();
            var sampleCount = coordinatedSampleCollection[0].Count;
            // One duration per interval, indexed so that intervalDurations[k − 1] belongs to the
            // interval ending at sample k.
            intervalDurations = new double[sampleCount - 1];

            foreach (var axisSampleCollection in coordinatedSampleCollection)
                jointSpeedSequenceSet.Add(CollectionHelpers.FillList(new double[axisSampleCollection[0].JointPositions.Count], sampleCount));


            // firstMotionState is indexed by axis and so needs an entry for every axis.
            if (firstMotionState != null)
            {
                for (var i = 0; i < axesCount; i++)
                    jointSpeedSequenceSet[i][0] = firstMotionState[i].JointSpeeds.Values.ToArray();
            }

            var sampleSetEnumerator = new MultiSequenceSampleEnumerator(coordinatedSampleCollection);
            var sampleIndex = 0;

            while (sampleSetEnumerator.MoveNext())
            {
                // Sample 0 opens no interval, so it is skipped here and its speed stays as seeded
                // above.
                if (sampleIndex == 0)
                {
                    sampleIndex++;
                    continue;
                }

                var keypointSet = sampleSetEnumerator.Current;
                var precedingComputedSpeedSet = new List<double[]>();
                var backwardSpeedLimitSet = new List<double[]>();
                var meanJointSpeedSet = new List<double[]>();
                var keyPointMaxMotionStates = new List<MotionState>();
                // Gathers, across all axes, the values that belong to sample k: the previous
                // speed, the backward cap, the mean speed of the interval ending at k, and the
                // admissible state at k.
                for (var i = 0; i < axesCount; i++)
                {
                    precedingComputedSpeedSet.Add(jointSpeedSequenceSet[i][sampleIndex - 1]);
                    backwardSpeedLimitSet.Add(backwardSpeedSequenceSet[i][sampleIndex]);
                    meanJointSpeedSet.Add(meanJointSpeedSequenceSet[i][sampleIndex - 1]);
                    keyPointMaxMotionStates.Add(admissibleMotionStateCollection[i][sampleIndex]);
                }

                // NaN marks the absence of an imposed duration, and JointSpeedForwardSampleSet
                // tests for exactly that value.
                var duration = double.NaN;
                if (imposedIntervalDurations != null)
                    duration = imposedIntervalDurations[sampleIndex - 1];

                var jointSpeedSample = JointSpeedForwardSampleSet(keypointSet, keyPointMaxMotionStates, precedingComputedSpeedSet, backwardSpeedLimitSet, meanJointSpeedSet,
                    duration, out var d);
                intervalDurations[sampleIndex - 1] = d;

                for (var i = 0; i < axesCount; i++)
                {
                    jointSpeedSequenceSet[i][sampleIndex] = jointSpeedSample[i];
                }

                sampleIndex++;
            }

            return jointSpeedSequenceSet;
        }

        /// <summary>
        /// For each axis and joint, the speed is the magnitude of the backward cap with the sign of
        /// the displacement into this sample. The interval time per joint is 2·sqrt(q/a), the
        /// rest-to-rest time to cover distance q while accelerating and then decelerating at a.
        /// Example: q = 0.5 and a = 2 give 2 · sqrt(0.25) = 1.0 s. The largest time over all joints
        /// and axes is used unless an imposed value is given.
        /// </summary>
        public static List<double[]> JointSpeedForwardSampleSet(List<Sample> sampleSet, List<MotionState> keyPointMaxMotionStates, 
            List<double[]> precedingComputedSpeedSet, List<double[]> backwardSpeedLimitSet, List<double[]> meanJointSpeedSet, double imposedLeadingTime, out double leadingTime)
        {
            var sampleCount = sampleSet.Count;
            var result = new List<double[]>(sampleCount);
            var leadingTimes = new double[sampleCount];

            for (var i = 0; i < sampleCount; i++)
            {
                var keyPoint = sampleSet[i];
                var keyPointMaxMotionState = keyPointMaxMotionStates[i];
                var backwardSpeedLimit = backwardSpeedLimitSet[i];

                var jointCount = keyPoint.JointPositions.Count;
                var speedResult = new double[jointCount];
                var jointLeadingTimes = new double[jointCount];

                for (var j = 0; j < jointCount; j++)
                {
                    // A NaN displacement would otherwise turn into a NaN speed and a NaN duration
                    // without any error being raised.
                    if (double.IsNaN(keyPoint.JointDisplacements[j]))
                        throw new NumericalBreakdownException($"{j} Displacement is NaN: {i}");

                    var sign = System.Math.Sign(keyPoint.JointDisplacements[j]);
                    var a = keyPointMaxMotionState.JointAccelerations.Values[j];
                    var q = System.Math.Abs(keyPoint.JointDisplacements[j]);
                    var n = backwardSpeedLimit[j];

                    var leadingSpeed = sign * System.Math.Abs(n);
                    speedResult[j] = leadingSpeed;

                    // A zero acceleration limit adds no time instead of dividing by zero.
                    jointLeadingTimes[j] = keyPointMaxMotionState.JointAccelerations.Values[j].Equals(0)
                        ? 0.0
                        : 2 * System.Math.Sqrt(q / a);
                }

                result.Add(speedResult);
                leadingTimes[i] = jointLeadingTimes.Max();
            }

            // Any imposed value other than NaN is taken as it is, even if it is shorter than the
            // computed times.
            leadingTime = !double.IsNaN(imposedLeadingTime) ? imposedLeadingTime : leadingTimes.Max();
            return result;
        }

        /// <summary>
        /// Expects the extended durations, where slot k is the time from sample k − 1 to sample k.
        /// The first half of the samples use a forward difference and the rest a backward
        /// difference, so the endpoints never read outside the speed list. With 5 samples, for
        /// example, split = 2: indices 0 and 1 look ahead and indices 2 to 4 look back. Index 0
        /// therefore reads slot 1 and never the zero slot 0.
        /// </summary>
        private static List<List<double[]>> JointAccelerationSequenceSet(List<IReadOnlyList<Sample>> coordinatedSampleCollection,
            List<List<double[]>> jointSpeedSequenceSet, double[] intervalDurations)
        {
            var axesCount = coordinatedSampleCollection.Count;
            var jointAccelerationSequenceSet = new List<List<double[]>>(axesCount);

            var sampleCount = coordinatedSampleCollection[0].Count;
            for (var i = 0; i < axesCount; i++)
            {
                var speedSequence = jointSpeedSequenceSet[i];
                var accelerationSequence = new List<double[]>(sampleCount);

                var jointCount = coordinatedSampleCollection[i][0].JointPositions.Count;
                var split = sampleCount / 2;
                for (var index = 0; index < sampleCount; index++)
                {
                    accelerationSequence.Add(new double[jointCount]);
                    for (var j = 0; j < jointCount; j++)
                    {
                        double trailingSpeed;
                        double leadingSpeed;
                        double dT;
                        if (index < split)
                        {
                            trailingSpeed = speedSequence[index][j];
                            leadingSpeed = speedSequence[index + 1][j];
                            dT = intervalDurations[index + 1];
                        }
                        else
                        {
                            trailingSpeed = speedSequence[index - 1][j];
                            leadingSpeed = speedSequence[index][j];
                            dT = intervalDurations[index];
                        }

                        var dV = leadingSpeed - trailingSpeed;
                        // Returns (v[k+1] − v[k]) / dt[k+1] in the first half and (v[k] − v[k−1])
                        // / dt[k] in the second.
                        accelerationSequence[index][j] = RENDALOR.Numerics.Helpers.DivideBy0Safe(dV, dT);
                    }
                }

                // Interior accelerations become the mean of the raw values at k − 1 and k, and the
                // endpoints are copied. If the two signs differ, or one value is zero and the
                // other is not, the result is 0. Example: 2 and 4 give 3, while 2 and −1 give 0.
                var smoothedAccelerationSequence = new List<double[]>(sampleCount);
                for (var index = 0; index < sampleCount; index++)
                {
                    smoothedAccelerationSequence.Add(new double[jointCount]);
                    for (var j = 0; j < jointCount; j++)
                    {
                        if (index == 0)
                            smoothedAccelerationSequence[index][j] = accelerationSequence[0][j];
                        else if (index == sampleCount - 1)
                            smoothedAccelerationSequence[index][j] = accelerationSequence[sampleCount - 1][j];
                        else if (!System.Math.Sign(accelerationSequence[index - 1][j]).Equals(System.Math.Sign(accelerationSequence[index][j])))
                            smoothedAccelerationSequence[index][j] = 0d;
                        else
                            smoothedAccelerationSequence[index][j] = (accelerationSequence[index - 1][j] + accelerationSequence[index][j]) / 2;
                    }
                }

                jointAccelerationSequenceSet.Add(smoothedAccelerationSequence);
            }

            return jointAccelerationSequenceSet;
        }

        /// <summary>
        /// Speed at sample j is its displacement divided by the duration of the interval ending at
        /// j. Only indices 1 to count − 2 are filled, so the first and last samples keep zero
        /// speed. When useSlope is set, each interior value is instead averaged with the one before
        /// it. For example, speeds 0, 2 and 4 at indices 0 to 2 become 1 and 3 at indices 1 and 2.
        /// </summary>
        private static List<double[]> CartesianSpeedSequenceSet(List<IReadOnlyList<Sample>> coordinatedSampleCollection, 
            List<double[]> cartesianDisplacementSequenceSet, double[] intervalDurations, bool useSlope = false)
        {
            var axesCount = coordinatedSampleCollection.Count;
            var sampleCount = coordinatedSampleCollection[0].Count;
            var cartesianSpeedSequenceSet = new List<double[]>(axesCount);

            for (var i = 0; i < axesCount; i++)
            {
                var cartesianSpeedSequence = new double[sampleCount];

                for (var j = 1; j < sampleCount - 1; j++)
                    cartesianSpeedSequence[j] = RENDALOR.Numerics.Helpers.DivideBy0Safe(cartesianDisplacementSequenceSet[i][j], intervalDurations[j]);

                if (!useSlope)
                {
                    cartesianSpeedSequenceSet.Add(cartesianSpeedSequence);
                    continue;
                }

                var cartesianSequence = new double[sampleCount];
                for (var j = 0; j <= sampleCount - 1; j++)
                {
                    if (j == 0)
                        cartesianSequence[j] = cartesianSpeedSequence[0];
                    else if (j == sampleCount - 1)
                        cartesianSequence[j] = cartesianSpeedSequence[sampleCount - 1];
                    else
                        cartesianSequence[j] = (cartesianSpeedSequence[j - 1] + cartesianSpeedSequence[j]) / 2;
                }

                cartesianSpeedSequenceSet.Add(cartesianSequence);
            }

            return cartesianSpeedSequenceSet;
        }

        /// <summary>
        /// Uses the same forward-then-backward difference split and the same sign-aware smoothing
        /// as JointAccelerationSequenceSet, applied to one scalar Cartesian speed per sample.
        /// </summary>
        private static List<double[]> CartesianAccelerationSequenceSet(List<IReadOnlyList<Sample>> coordinatedSampleCollection, 
            List<double[]> cartesianSpeedSequenceSet, double[] intervalDurations)
        {
            var axesCount = coordinatedSampleCollection.Count;
            var countAxisSamples = coordinatedSampleCollection[0].Count;
            var cartesianAccelerationSequenceSet = new List<double[]>(axesCount);

            for (var i = 0; i < axesCount; i++)
            {
                var cartesianSpeedSequence = cartesianSpeedSequenceSet[i];
                var cartesianAccelerationSequence = new double[countAxisSamples];

                for (var k = 0; k <= countAxisSamples - 1; k++)
                {
                    double leadingSpeed, trailingSpeed, currentInterval;
                    // Integer division puts the middle sample of an odd count into the
                    // backward-difference half.
                    if (k < countAxisSamples / 2)
                    {
                        leadingSpeed = cartesianSpeedSequence[k + 1];
                        trailingSpeed = cartesianSpeedSequence[k];
                        currentInterval = intervalDurations[k + 1];
                    }
                    else
                    {
                        leadingSpeed = cartesianSpeedSequence[k];
                        trailingSpeed = cartesianSpeedSequence[k - 1];
                        currentInterval = intervalDurations[k];
                    }

                    cartesianAccelerationSequence[k] = RENDALOR.Numerics.Helpers.DivideBy0Safe(leadingSpeed - trailingSpeed, currentInterval);
                }

                var smoothedAccelerationSequence = new double[countAxisSamples];
                for (var k = 0; k <= countAxisSamples - 1; k++)
                {
                    if (k.Equals(0))
                        smoothedAccelerationSequence[k] = cartesianAccelerationSequence[0];
                    else if (k.Equals(countAxisSamples - 1))
                        smoothedAccelerationSequence[k] = cartesianAccelerationSequence[countAxisSamples - 1];
                    else if (!System.Math.Sign(cartesianAccelerationSequence[k - 1]).Equals(System.Math.Sign(cartesianAccelerationSequence[k])))
                        smoothedAccelerationSequence[k] = 0d;
                    else
                        smoothedAccelerationSequence[k] = (cartesianAccelerationSequence[k - 1] + cartesianAccelerationSequence[k]) / 2;
                }

                cartesianAccelerationSequenceSet.Add(smoothedAccelerationSequence);
            }

            return cartesianAccelerationSequenceSet;
        }

        /// <summary>
        /// Combines the per-sample joint and Cartesian speeds and accelerations with the time of
        /// the interval ending at each sample. The first sample gets time 0. It returns one
        /// MotionState array per axis, sized to the first axis's sample count, and ApplyResults
        /// expects this layout. The enclosing loop runs once.
        /// </summary>
        private static List<MotionState[]> GetSolvedMotionStateCollection(List<IReadOnlyList<Sample>> coordinatedSampleCollection,
            List<List<double[]>> jointSpeedSequenceSet, List<List<double[]>> jointAccelerationSequenceSet,
            List<double[]> cartesianPositionSpeedSequenceSet, List<double[]> cartesianPositionAccelerationSequenceSet,
            List<double[]> cartesianOrientationSpeedSequenceSet, List<double[]> cartesianOrientationAccelerationSequenceSet,
            double[] deltaTimes, CancellationToken? token)
        {
            var axesCount = coordinatedSampleCollection.Count;
            var sampleCount = coordinatedSampleCollection[0].Count;
            var solvedMotionStateCollection = new List<MotionState[]>(axesCount);

            while (true) {
                for (var i = 0; i < axesCount; i++)
                {
                    // Cancellation is checked once per axis, so a cancelled token stops the build
                    // between axes.
                    token?.ThrowIfCancellationRequested();
                    var solvedMotionStates = new MotionState[sampleCount];

                    var sampleCollection = coordinatedSampleCollection[i];
                    var jointSpeeds = jointSpeedSequenceSet[i];
                    var jointAccelerations = jointAccelerationSequenceSet[i];
                    var cartesianPositionSpeeds = cartesianPositionSpeedSequenceSet[i];
                    var cartesianPositionAccelerations = cartesianPositionAccelerationSequenceSet[i];
                    var cartesianOrientationSpeeds = cartesianOrientationSpeedSequenceSet[i];
                    var cartesianOrientationAccelerations = cartesianOrientationAccelerationSequenceSet[i];

                    var pointerIndex = 0;
                    foreach (var sample in sampleCollection)
                    {
                        // The joint speeds and accelerations are bound to the sample's kinematic
                        // actor's active joints, so each array must match that joint count.
                        var activeJoints = sample.KinematicActor.ActiveJoints;
                        solvedMotionStates[pointerIndex] = new MotionState(new JointSpeeds(activeJoints, jointSpeeds[pointerIndex], false),
                            new JointAccelerations(activeJoints, jointAccelerations[pointerIndex], false),
                            (RENDALOR.Units.Speed.m_s) cartesianPositionSpeeds[pointerIndex], (RENDALOR.Units.Acceleration.m_s2) cartesianPositionAccelerations[pointerIndex],
                            (RENDALOR.Units.Speed.rad_s) cartesianOrientationSpeeds[pointerIndex], (RENDALOR.Units.Acceleration.rad_s2) cartesianOrientationAccelerations[pointerIndex],
                            (RENDALOR.Units.Time.s) deltaTimes[pointerIndex]);

                        pointerIndex++;
                    }

                    solvedMotionStateCollection.Add(solvedMotionStates);
                }

                break;
            }

            return solvedMotionStateCollection;
        }
    }
}
