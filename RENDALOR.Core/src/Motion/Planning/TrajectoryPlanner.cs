/*
 * Plans and solves trajectories for a set of sequences, working only on those flagged as motion.
 * Each motion sequence gets a fresh timeline and its admissible settings are applied. The samples
 * of all non-static sequences are then solved together, and static sequences take their states
 * from the last solved trajectory state. Time is then computed and the solved states are
 * dispatched. If imposed durations are found, the whole solve is run again with them.
 * Displacements and splines are built last, so they always use the final states.
 */
using System.Linq;
using RENDALOR.Motion.Geometry;
using System;
using System.Collections.Generic;
using System.Threading;
using RENDALOR.Motion.Discretization;

namespace RENDALOR.Motion.Planning
{
    /// <summary>
    ///     A trajectory planner for a sequence. Given a single motion, it will first pre-process admissible data. Then, once all
    ///     motions of the sequence will be solved, it will solve proper settings for the trajectory generation.
    /// </summary>
    public class TrajectoryPlanner
    {
        #region Methods

        internal static void PlanCoordinatedSequences(List<Sequence> sequences, CancellationToken? token, ProcedureSolvingProgress progress, bool trajectory,
            bool firstMotionSolved = false)
        {
            // Sequences without IsMotion are skipped here, but the full list still goes to
            // ComputeImposedDurations.
            var motionSequences = sequences.Where(s => s.IsMotion).ToList();

            foreach (var motionSequence in motionSequences)
            {
                // Every later step reads sequence.Timeline, so the timelines must be rebuilt
                // before anything else runs.
                motionSequence.Timeline = new MotionSequenceTimeline(motionSequence, trajectory);
            }

            // Cancellation is only checked between these setup phases; once solving starts, the
            // token is not checked again.
            token?.ThrowIfCancellationRequested();

            foreach (var sequence in motionSequences)
            {
                sequence.Timeline.ApplyAdmissibleMotionSettings(trajectory);
            }

            token?.ThrowIfCancellationRequested();

            // Static sequences are kept out of the coordinated solve and are filled in from
            // lastTrajState afterwards.
            var nonStaticSequences = motionSequences.Where(s => !s.IsStatic).ToList();

            var staticSequences = motionSequences.Where(s => s.IsStatic).ToList();

            var allSequencesSamples = nonStaticSequences.Select(s => s.Timeline).Select(t => t.SequenceSamples).ToList<IReadOnlyList<Sample>>();
            // Holds one array per non-static sequence, one entry per sample, in the same order as
            // allSequencesSamples.
            var allSamplesStates =
                allSequencesSamples.Select(cs => cs.Select(s => s.AdmissibleMotionState).ToArray()).ToList();


            // initStates is built from the non-static sequences only, so it matches the solver's
            // sample lists by index.
            var initStates = firstMotionSolved
                ? nonStaticSequences.Select(ms => ms.Motions[0].Timeline.TrajectorySamples[0].SolvedMotionState)
                    .ToList()
                : null;
            // When firstMotionSolved is false, initStates is null.
            TrajectorySolver.SolveCoordinatedSamples(allSequencesSamples, allSamplesStates, out var allSolvedStates,
                out var lastTrajState, initStates);

            TrajectorySolver.ApplyResults(allSequencesSamples, allSolvedStates);

            foreach (var sequence in staticSequences)
            {
                // This needs lastTrajState, so it must run after the solve.
                sequence.Timeline.ApplyDummyMotionStates(lastTrajState);
                progress?.ReportTrajectorySolvingCompletion(sequence.Motions.Count);
            }

            foreach (var sequence in motionSequences)
            {
                // Time is computed before the states are dispatched and the samples are updated.
                sequence.Timeline.ComputeTime(trajectory);
                progress?.ReportTrajectorySolvingCompletion(sequence.Motions.Count);
                sequence.Timeline.DispatchSolvedMotionStates(trajectory);
                sequence.Timeline.OnSamplesUpdated(trajectory);
            }

            // A second solve runs only when imposed durations are found; it reuses the same
            // samples, starting states and initial states.
            if (MotionSequenceTimeline.ComputeImposedDurations(sequences, lastTrajState, out var imposedDurations, trajectory))
            {
                TrajectorySolver.SolveCoordinatedSamples(allSequencesSamples, allSamplesStates, out allSolvedStates,
                    out lastTrajState, initStates, imposedDurations);

                TrajectorySolver.ApplyResults(allSequencesSamples, allSolvedStates);
                foreach (var sequence in staticSequences)
                {
                    sequence.Timeline.ApplyDummyMotionStates(lastTrajState);
                }

                foreach (var sequence in motionSequences)
                {
                    sequence.Timeline.ComputeTime(trajectory);
                    sequence.Timeline.DispatchSolvedMotionStates(trajectory);
                    sequence.Timeline.OnSamplesUpdated(trajectory);
                }
            }

            // This runs after either one or two solves, so displacements and splines see the final
            // results.
            foreach (var sequence in motionSequences)
            {
                sequence.Timeline.UpdateMotionDisplacements(trajectory);

                // The splines are solved for each sequence first and then dispatched through its
                // timeline.
                MotionSequenceSplines.SolvesMotionSequenceSplines(sequence,trajectory);
                sequence.Timeline.DispatchSolvedMotionSplines(trajectory);
            }
        }

        #endregion
    }
}
