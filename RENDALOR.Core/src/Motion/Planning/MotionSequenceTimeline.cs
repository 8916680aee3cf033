using RENDALOR.Motion.Discretization;
using RENDALOR.Procedures.Actions;
using RENDALOR.Units.Angle;
using RENDALOR.Units.Time;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RENDALOR.Motion.Planning
{
    /// <summary>
    /// Represents the displacement of a device over time defined by motion liaisons.
    /// Used to update a device displacement from the current time to a solved motion state.
    /// </summary>
    public class MotionSequenceTimeline : Timeline, IDisposable
    {
        /// <summary>
        /// Motion sequence associated to the timeline.
        /// </summary>
        public Sequence Sequence { get; private set; }
        /// <summary>
        /// Samples of the context of the timeline.
        /// </summary>
        public SequenceSampleCollection SequenceSamples { get; private set; }
        /// <summary>
        /// Total duration of the timeline.
        /// </summary>
        public override s Duration => this.Sequence.Duration;

        /// <summary>
        /// Creates the timeline of a motion sequence over its key or trajectory samples, with the
        /// displacements between consecutive samples computed.
        /// </summary>
        /// <param name="sequence">The motion sequence.</param>
        /// <param name="trajectory">Whether the trajectory samples are used rather than the key samples.</param>
        public MotionSequenceTimeline(Sequence sequence, bool trajectory) : base(0)
        {
            this.Sequence = sequence;
            this.SequenceSamples = new SequenceSampleCollection(sequence, trajectory);
            UpdateDisplacement(trajectory);
        }

        #region IDisposable Support
        private bool disposedValue = false; // Pour détecter les appels redondants

        /// <summary>
        /// Only drops the references to the sequence and samples; later calls do nothing once
        /// disposedValue is set.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    this.Sequence = null;
                    this.SequenceSamples = null;
                }

                disposedValue = true;
            }
        }

        // Ce code est ajouté pour implémenter correctement le modèle supprimable.
        public void Dispose()
        {
            // Ne modifiez pas ce code. Placez le code de nettoyage dans Dispose(bool disposing) ci-dessus.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        /// <summary>
        /// The per-motion steps below all forward to each motion in sequence order with the same
        /// trajectory flag.
        /// </summary>
        internal void UpdateDisplacement(bool trajectory)
        {
            foreach (var motion in this.Sequence.Motions)
            {
                motion.Timeline.UpdateDisplacements(trajectory);
            }
        }

        internal void UpdateMotionDisplacements(bool trajectory)
        {
            foreach (var motion in this.Sequence.Motions)
            {
                motion.Timeline.UpdateMotionDisplacements(trajectory);
            }
        }

        internal void UpdateDeltaTimes(bool trajectory)
        {
            foreach (var motion in this.Sequence.Motions)
            {
                motion.Timeline.UpdateDeltaTimes(trajectory);
            }
        }

        internal void OnSamplesUpdated(bool trajectory)
        {
            foreach (var motion in this.Sequence.Motions)
            {
                motion.Timeline.OnSamplesUpdated(trajectory);
            }
        }

        internal void ApplyAdmissibleMotionSettings(bool trajectory)
        {
            foreach (var motion in this.Sequence.Motions)
            {
                motion.Timeline.ApplyAdmissibleMotionSettings(trajectory);
            }
        }

        internal void ComputeTime(bool trajectory)
        {
            foreach (var motion in this.Sequence.Motions)
            {
                motion.Timeline.ComputeTime(trajectory);
            }
        }

        /// <summary>
        /// Must run after every motion has its own solved samples, since each reads its
        /// predecessor's last sample.
        /// </summary>
        internal void DispatchSolvedMotionStates(bool trajectory)
        {
            for (int i = 1; i < this.Sequence.Motions.Count; i++)
            {
                var samples = trajectory ? this.Sequence.Motions[i].Timeline.TrajectorySamples : this.Sequence.Motions[i].Timeline.KeySamples;
                var previousSolvedMotionSamples = trajectory ? this.Sequence.Motions[i - 1].Timeline.TrajectorySamples : this.Sequence.Motions[i - 1].Timeline.KeySamples;
                // Motion i starts from a clone of the last solved state of motion i - 1, so
                // consecutive moves join on the same state; the loop starts at 1 because the first
                // motion has no predecessor.
                samples[0].SolvedMotionState = previousSolvedMotionSamples[previousSolvedMotionSamples.Length - 1].SolvedMotionState.Clone(true);
            }
        }

        internal void DispatchSolvedMotionSplines(bool trajectory)
        {
            for (int i = 1; i < this.Sequence.Motions.Count; i++)
            {
                var samples = trajectory ? this.Sequence.Motions[i].Timeline.TrajectorySamples : this.Sequence.Motions[i].Timeline.KeySamples;
                var previousSolvedMotionSamples = trajectory ? this.Sequence.Motions[i - 1].Timeline.TrajectorySamples : this.Sequence.Motions[i - 1].Timeline.KeySamples;
                // Splines are assigned as they are, without the Clone used for solved states, so
                // the two motions hold the same spline object.
                samples[0].MotionSplines = previousSolvedMotionSamples[previousSolvedMotionSamples.Length - 1].MotionSplines;
            }
        }

        /// <summary>
        /// Sample i takes intervalDurations[i - 1], so the array needs one entry fewer than
        /// SequenceSamples; the first sample keeps the delta time cloned from its admissible state.
        /// </summary>
        internal void ApplyDummyMotionStates(double[] intervalDurations)
        {
            Sample sample = default(Sample);
            int i = 0;
            foreach (var solvedSample in this.SequenceSamples)
            {
                sample = solvedSample;
                // The solved state is replaced by a clone of the admissible state, discarding any
                // solver result.
                sample.SolvedMotionState = sample.AdmissibleMotionState.Clone(true);
                if (i > 0)
                    sample.SolvedMotionState.DeltaTime = (s)intervalDurations[i - 1];

                i++;
            }
        }

        /// <summary>
        /// Computes the durations of the intervals of a motion sequence according to the solver.
        /// </summary>
        /// <param name="sequences">The collection of the motion sequences.</param>
        /// <param name="solvedIntervalDurations">The durations of the intervals of a motion sequence calculated by the solver.</param>
        /// <param name="imposedIntervalDurations">The durations of the intervals with activated imposed duration motions.</param>
        /// <param name="trajectory">Indicates if the settings have to be computed for the trajectory.</param>
        /// <returns>The durations of the intervals of a motion sequence according to the solver.</returns>
        internal static bool ComputeImposedDurations(List<Sequence> sequences, double[] solvedIntervalDurations, out double[] imposedIntervalDurations, bool trajectory)
        {
            //Collection of the motion sequences.
            var motions = sequences.Where(s => s.IsMotion).ToList();
            //Number of the of its motions of the device with the highest number of motions.
            var nCoordinatedMotions = motions[0].Motions.Count;
            //Initialize the duration of imposed motions.
            var imposedDuration = 0.0;
            //Initialize a counter of the impoded durations.
            int n = 0;
            //Array of the movements of the sequences.
            Sample[] motionSamples;
            //Durations of the intervals of a motion sequence calculated by the solver.
            double[] intervalDurations;
            //Duration of the motion computed by the solver.
            double motionSolvedDuration;
            //Collection of the durations of the intervals of a motion sequence imposed by imposedDuration[n].
            double[] imposedIntervalDurationsArray;
            //Sequence duration computed by the solver.
            double sequenceSolvedDuration;
            ///Sequences not imposed by a imposedDuration.
            List<Sequence> notImposedSequence;

            var imposedDurationsOn = false;

            // Same length as the solved intervals, so callers can index both arrays alike.
            imposedIntervalDurations = new double[solvedIntervalDurations.Length];

            //For the number of its motions of the device with the highest number of motions.
            for (int i = 0; i < nCoordinatedMotions; i++)
            {
                // The first motion sequence sets the sample layout; every motion sequence must
                // have at least nCoordinatedMotions motions, since s.Motions[i] is read for each
                // of them.
                motionSamples = trajectory ? motions[0].Motions[i].Timeline.TrajectorySamples : motions[0].Motions[i].Timeline.KeySamples;

                //Initialize the durations of the intervals of a motion sequence calculated by the solver.
                intervalDurations = motionSamples.Select(s => s.SolvedMotionState.DeltaTime.Value).ToArray();

                //Motion duration computed by the solver.
                motionSolvedDuration = motions[0].Motions[i].Timeline.Duration.Value;

                //Initialize the durations of the intervals of a motion sequence imposed by imposedDuration[n].
                imposedIntervalDurationsArray = new double[intervalDurations.Length - 1];
                //List of the motions imposed in time.
                List<MotionAction> motionsImposedInTimeList = motions.Select(s => s.Motions[i]).ToList().Where(m => m.IsTimeConstrained).ToList();
                //List of the motions actually imposed in time.
                List<MotionAction> motionsImposedInTimeEffectiveList = motionsImposedInTimeList.Where(m => m.Settings.Duration.Value >= m.Timeline.Duration.Value).ToList();

                // Only motions whose imposed duration is at least their own solved duration count;
                // a shorter imposed duration is ignored for this interval group.
                if (motionsImposedInTimeEffectiveList.Count > 0)
                {
                    if (!imposedDurationsOn)
                        imposedDurationsOn = true;

                    //For the numbers of motions actually imposed.
                    if (motionsImposedInTimeEffectiveList.Count > 1)
                    {
                        //motion with the highest activated durationImposed.
                        imposedDuration = motionsImposedInTimeEffectiveList.Max(m => m.Settings.Duration.Value);
                    }
                    else
                        //Store imposedDuration.
                        imposedDuration = motionsImposedInTimeEffectiveList[0].Settings.Duration.Value;

                    //Calculate the ratio between the movements that have imposed durations over their sequence and the movements whose sequence is in conflit.
                    var modifierDuration = imposedDuration / motionSolvedDuration;

                    //Calculate the delta time for each intervals.
                    for (int j = 0; j < intervalDurations.Length - 1; j++)
                    {
                        // Index j + 1 skips the first sample's delta time, so interval j ends at
                        // sample j + 1. Example: solved 2 s, imposed 3 s, factor 1.5, so a 0.4 s
                        // interval becomes 0.6 s.
                        imposedIntervalDurationsArray[j] = intervalDurations[j + 1] * modifierDuration;
                    }
                }
                else
                    for (int j = 0; j < intervalDurations.Length - 1; j++)
                        imposedIntervalDurationsArray[j] = double.NaN;

                // Per-motion results are packed one after another in motion order. The total must
                // fit in the array sized from solvedIntervalDurations, or Array.Copy throws.
                Array.Copy(imposedIntervalDurationsArray, 0, imposedIntervalDurations, n, imposedIntervalDurationsArray.Length);
                n += imposedIntervalDurationsArray.Length;
            }

            //Sequence solved duration.
            sequenceSolvedDuration = motions[0].Timeline.Duration.Value;

            //Sequences that are not imposed.
            notImposedSequence = sequences.Where(s => s.IsWait).ToList();

            // Wait sequences are considered only when no motion imposed a duration, so imposed
            // motion durations take precedence.
            if (!imposedDurationsOn)
            {
                var notImposedSequenceListoutput = notImposedSequence.Where(s => s.Duration.Value >= sequenceSolvedDuration).ToList();
                // Reset so the value left from the motion loop does not leak into the wait
                // stretch.
                imposedDuration = 0.0;

                if (notImposedSequenceListoutput.Count > 0)
                {
                    imposedDurationsOn = true;
                    if (notImposedSequenceListoutput.Count > 1)
                    {
                        imposedDuration = notImposedSequenceListoutput.Max(s => s.Duration.Value);
                    }
                    else
                        imposedDuration = notImposedSequenceListoutput[0].Duration.Value;

                    // A zero solved sequence duration makes this factor infinite or NaN.
                    var modifierSequence = imposedDuration / sequenceSolvedDuration;

                    for (int z = 0; z < solvedIntervalDurations.Length; z++)
                    {
                        // This overwrites the whole array, including the NaN entries written
                        // above. Example: sequence solved in 4 s, longest wait 5 s, factor 1.25.
                        imposedIntervalDurations[z] = solvedIntervalDurations[z] * modifierSequence;
                    }
                }
            }
            // True when either the motion or the wait stretch was applied; when false the array
            // holds only NaN or zero entries.
            return imposedDurationsOn;
        }
    }
}
