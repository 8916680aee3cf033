/*
 * Captures a compact snapshot of a solved motion timeline, namely its entry, middle and exit
 * samples and its solved duration, for serialization and for comparing one solution against
 * another. The internal timeline constructor takes clones of the samples, while the JSON
 * constructor stores the given samples as they are. Validate checks each sample and the duration
 * against an expected snapshot and collects every mismatch.
 */
using RENDALOR.Motion.Planning;
using RENDALOR.Motion.Settings;
using RENDALOR.Motion.Validation;
using RENDALOR.Units.Time;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RENDALOR.Motion.Discretization
{
    [DataContract]
    public class TrajectoryState
    {
        internal TrajectoryState(MotionTimeline motionTimeline, MotionSettings programmedMotionSettings)
        {
            // KeySamples must hold at least one element: entry is index 0 and exit is Length - 1,
            // so with 5 key samples exit is index 4, and with a single key sample both come from
            // index 0.
            EntrySample = motionTimeline.KeySamples[0].Clone();
            ExitSample = motionTimeline.KeySamples[motionTimeline.KeySamples.Length - 1].Clone();
            // The middle sample is the one GetInterpolatedSampleAt returns for 0.5 with the flag
            // false, and like entry and exit it is cloned rather than shared with the timeline.
            MiddleSample = motionTimeline.GetInterpolatedSampleAt(0.5, false).Clone();
            SolvedDuration = motionTimeline.Duration;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TrajectoryState"/> class.
        /// </summary>
        /// <param name="entrySample">The entry sample.</param>
        /// <param name="exitSample">The exit sample.</param>
        /// <param name="middleSample">The middle sample.</param>
        /// <param name="programmedDuration">The programmed duration.</param>
        /// <param name="solvedDuration">The solved duration.</param>
        [JsonConstructor]
        internal TrajectoryState(
            Sample entrySample,
            Sample exitSample,
            Sample middleSample,
            s programmedDuration,
            s solvedDuration,
            List<Sample> keySamples)
        {
            // Deserialized samples are stored as passed, without cloning.
            EntrySample = entrySample;
            ExitSample = exitSample;
            MiddleSample = middleSample;
            SolvedDuration = solvedDuration;
        }

        /// <summary>
        /// The entry <see cref="Sample"/> of the trajectory.
        /// </summary>
        [DataMember]
        public Sample EntrySample { get; }

        /// <summary>
        /// The exit <see cref="Sample"/> of the trajectory.
        /// </summary>
        [DataMember]
        public Sample ExitSample { get; }

        /// <summary>
        /// The middle <see cref="Sample"/> of the trajectory.
        /// </summary>
        [DataMember]
        public Sample MiddleSample { get; }

        /// <summary>
        /// The solved duration.
        /// </summary>
        [DataMember]
        public s SolvedDuration { get; }

        /// <summary>
        /// This instance is the expected snapshot and other the result; each sample comparison is
        /// called directly on this instance's samples, so all three must be set, and every failure
        /// is appended before returning true only when the list is empty.
        /// </summary>
        public bool Validate(
            string parentIdentifier,
            TrajectoryState other,
            TestTolerances testTolerances,
            out List<Exception> exceptions)
        {
            exceptions = new List<Exception>();

            if (!EntrySample.Validate(
                parentIdentifier: $"{parentIdentifier}.{nameof(EntrySample)}",
                other: other.EntrySample,
                testTolerances: testTolerances,
                exceptions: out var currentExceptions))
                exceptions.AddRange(currentExceptions);
            if (!ExitSample.Validate(
                parentIdentifier: $"{parentIdentifier}.{nameof(ExitSample)}",
                other: other.ExitSample,
                testTolerances: testTolerances,
                exceptions: out currentExceptions))
                exceptions.AddRange(currentExceptions);
            if (!MiddleSample.Validate(
                parentIdentifier: $"{parentIdentifier}.{nameof(MiddleSample)}",
                other: other.MiddleSample,
                testTolerances: testTolerances,
                exceptions: out currentExceptions))
                exceptions.AddRange(currentExceptions);
            // Durations are compared with testTolerances.TimeTolerance, the only tolerance this
            // method reads itself; the sample checks receive the whole tolerance set.
            if (!Validation.Helpers.ValidateDuration(
                parentIdentifier: $"{parentIdentifier}.{nameof(SolvedDuration)}",
                expectedDuration: SolvedDuration,
                resultingDuration: other.SolvedDuration,
                tolerance: testTolerances.TimeTolerance,
                errors: out currentExceptions))
                exceptions.AddRange(currentExceptions);

            return exceptions.Count == 0;
        }
    }
}
