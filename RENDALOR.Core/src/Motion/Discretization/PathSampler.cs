/*
 * Samples the motions of parallel sequences into timelines, working through one motion index at a
 * time so that the motion at that index in every sequence is handled as a set. Cartesian sampling
 * evaluates each motion geometry at evenly spaced parameters and uses forward kinematics for joint
 * targets. Joint sampling walks an existing timeline's key samples, solving inverse kinematics
 * from the previous sample's joints and then forward kinematics for the reached end point.
 * GetCommonInterval gives every motion in a set the same interval count. Joint sampling passes
 * each set's last samples on as the starting state for the next set. The trajectory methods then
 * fill the trajectory samples, either by interpolating and re-solving positions or by copying the
 * key samples.
 */
using RENDALOR.Alerts.PathPlanning;
using RENDALOR.Helpers;
using RENDALOR.Kinematics;
using RENDALOR.Kinematics.Solvers.Forward;
using RENDALOR.Kinematics.Solvers.Inverse;
using RENDALOR.Motion.Geometry;
using RENDALOR.Motion.Planning;
using RENDALOR.Motion.Planning.Settings;
using RENDALOR.Motion.Settings;
using RENDALOR.Motion.Settings.Kinematics;
using RENDALOR.Numerics;
using RENDALOR.Objects;
using RENDALOR.Procedures.Actions;
using RENDALOR.Runtime;
using RENDALOR.Spatial;
using RENDALOR.Spatial.Curves;
using RENDALOR.Units.Angle;
using RENDALOR.Units.Length;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace RENDALOR.Motion.Discretization
{
    /// <summary>
    /// Represents the method used to sample <see cref="MotionTimeline"/> and <see cref="Sequence"/> objects.
    /// </summary>
    public static class PathSampler
    {
        private const double largeRevoluteMovement = Math.PI / 2d;
        private const double largePrismaticMovement = 1;

        /// <summary>
        /// Samples the provided <see cref="MotionAction"/> objects in Cartesian space. Required for linear, circular and spline synchronous motions.
        /// </summary>
        /// <param name="sequences">The list of sequences to be sampled.</param>
        /// <param name="samplingResolution">The sampling resolution to use.</param>
        /// <param name="token">The cancellation token to use.</param>
        /// <param name="progress">The procedure solving progress object.</param>
        /// <param name="firstMotionSolved">Specifies whether nor not the first motion of all sequences has already been solved.</param>
        /// <param name="onPrimitive">Specifies whether or not samples will be created on geometric primitives.</param>
        public static void SampleSynchronousSequencesInCartesianSpace(List<Sequence> sequences, SamplingSettings samplingResolution, CancellationToken? token, ProcedureSolvingProgress progress, bool firstMotionSolved = false, bool onPrimitive = false)
        {
            // The motion count is read from the first sequence, and every sequence is indexed at
            // the same motion index, so each sequence needs at least as many motions as
            // sequences[0].
            var sequenceCount = sequences.Count;
            var motionIndex = 0;
            // An entry of 0 and an exit of 1 cover a geometry's whole parameter range; these
            // defaults apply to every motion set except a first motion that is already solved.
            var exitDefaultParameters = RENDALOR.Helpers.CollectionHelpers.FillArray(1d, sequenceCount);
            var entryDefaultParameters = RENDALOR.Helpers.CollectionHelpers.FillArray(0d, sequenceCount);
            var currentEntryParameters = new double[sequenceCount];

            // When the first motion is already solved, its resampling starts partway along, at a
            // parameter taken from the existing timeline.
            if (firstMotionSolved)
            {
                var solvedMotionSet = sequences.Select(s => s.Motions[0]).ToList();
                // Despite its name, maxExit holds the smallest
                // ExitStraightSectionPositionParameter across the sequences, so all of them
                // restart from the earliest exit point.
                var maxExit = solvedMotionSet.Select(m => m.Geometry.ExitStraightSectionPositionParameter).Min();

                for (var i = 0; i < sequenceCount; i++)
                {
                    token?.ThrowIfCancellationRequested();

                    // The first bounding sample around maxExit gives the parameter at which new
                    // sampling begins, so the new samples continue from a point the old timeline
                    // already holds.
                    solvedMotionSet[i].Timeline.GetBoundingSamples(maxExit, false, out var minSample, out _);
                    currentEntryParameters[i] = minSample.Parameter;
                }
            }

            // Without a token, CancellationToken.None is used, so Parallel.For can only be
            // cancelled when a token was supplied.
            var parallelOptions = new ParallelOptions() { MaxDegreeOfParallelism = DefaultSettings.Current.ParallelOptions.MaxDegreeOfParallelism, CancellationToken = token ?? CancellationToken.None };

            var motionCount = sequences[0].Motions.Count;

            while (motionIndex < motionCount)
            {
                token?.ThrowIfCancellationRequested();

                var synchronousMotionSet = sequences.Select(s => s.Motions[motionIndex]).ToList();
                // The solved entry parameters apply only to motion index 0 when firstMotionSolved
                // is set; all other motions sample from 0 to 1.
                var entryParameters = motionIndex == 0 & firstMotionSolved ? currentEntryParameters : entryDefaultParameters;
                var motionGeometries = synchronousMotionSet.Select(m => m.Geometry).ToList();

                // One interval count for the whole set keeps every sequence's timeline at the same
                // number of samples, so samples at the same index line up across sequences.
                var intervalCount = GetCommonInterval(motionGeometries, entryParameters, exitDefaultParameters, samplingResolution);

                // At least 3 intervals (4 samples) are produced, including when GetCommonInterval
                // returns 0 because nothing in the set moves.
                if (intervalCount < 3) { intervalCount = 3; }

                var motionTimelines = new MotionTimeline[sequenceCount];

                // Each parallel call writes only its own slot of motionTimelines, so the writes do
                // not overlap.
                void SampleSequenceMotion(int nSequence) => motionTimelines[nSequence] = SampleCartesian(synchronousMotionSet[nSequence], intervalCount, entryParameters[nSequence], exitDefaultParameters[nSequence], onPrimitive, null, token);
                Parallel.For(0, sequenceCount, parallelOptions, SampleSequenceMotion);

                for (var nSequence = 0; nSequence < sequenceCount; nSequence++)
                {
                    // A first motion that is already solved is spliced rather than replaced, so
                    // the solved part before the entry parameter is kept.
                    if (motionIndex == 0 & firstMotionSolved)
                    {
                        // Keep the already solved samples up to the entry parameter and append the new ones.
                        var timeline = synchronousMotionSet[nSequence].Timeline;
                        // The first key sample is always kept, followed by the old samples after
                        // it up to and including the entry parameter, then the new samples minus
                        // their first. For example, with old parameters 0, 0.25, 0.5, 0.75, 1 and
                        // an entry of 0.5, the result is 0, 0.25, 0.5, then the new samples after
                        // 0.5. Skipping the new first sample avoids repeating the 0.5 sample.
                        timeline.UpdateKeySamples(
                            new List<Sample> { timeline.KeySamples[0] }
                                .Concat(timeline.KeySamples.Skip(1)
                                    .TakeWhile(s => s.Parameter <= entryParameters[nSequence]))
                                .Concat(motionTimelines[nSequence].KeySamples.Skip(1)).ToArray());
                    }
                    else
                    {
                        // Every other motion's timeline is replaced outright by the freshly
                        // sampled one.
                        synchronousMotionSet[nSequence].Timeline = motionTimelines[nSequence];
                    }
                }

                // Progress advances by one count per sequence for each motion set.
                progress?.ReportForwardKinematicsSamplingCompletion(synchronousMotionSet.Count);
                motionIndex++;
            }
        }

        /// <summary>
        /// Samples an unsampled <see cref="MotionTimeline"/> in Cartesian space.
        /// </summary>
        /// <param name="motion">The motion action to sample.</param>
        /// <param name="intervalCount">The interval count to use in the sampling.</param>
        /// <param name="entryParameter">The parameter at which the sampling will begin.</param>
        /// <param name="exitParameter">The parameter at which the sampling will stop.</param>
        /// <param name="onPrimitive">Specifies whether or not samples will be created on geometric primitives.</param>
        /// <param name="motionGeometryOverride">The motion geometry to use.</param>
        /// <param name="token">The cancellation token to use.</param>
        internal static MotionTimeline SampleCartesian(MotionAction motion, int intervalCount, double entryParameter = 0, double exitParameter = 1, bool onPrimitive = false, MotionGeometry motionGeometryOverride = null, CancellationToken? token = null)
        {
            // A supplied override geometry is sampled in place of the motion's own geometry.
            var geometry = motionGeometryOverride ?? motion.Geometry;

            var kinematicActor = motion.KinematicActor;

            // The timeline holds intervalCount + 1 key samples, one for each interval boundary.
            var motionTimeline = new MotionTimeline(motion, intervalCount + 1, -1);

            // For example, an entry of 0.2, an exit of 1 and 4 intervals give a step of 0.2 and
            // samples at 0.2, 0.4, 0.6, 0.8 and 1.
            var stepParameter = (exitParameter - entryParameter) / intervalCount;

            for (var intervalIndex = 0; intervalIndex <= intervalCount; intervalIndex++)
            {
                token?.ThrowIfCancellationRequested();

                // The last sample takes exitParameter directly rather than entry + step × count,
                // so rounding in the step can never leave the final sample short of the exit.
                var sampleParameter = intervalIndex == intervalCount ? exitParameter : entryParameter + stepParameter * intervalIndex;

                var currentTarget = geometry.GetTargetInWorld(sampleParameter, out var targetBasePosition, out var targetReference, out var programmedReferencePosition, false, onPrimitive);
                MatrixFrame solvedPosition = null;

                // A target with a Cartesian frame already states the world position; only joint
                // targets need forward kinematics.
                if (currentTarget.Frame.CartesianFrame != null)
                {
                    // Cartesian target
                    solvedPosition = currentTarget.Frame.CartesianFrame.Frame;
                }
                else
                {
                    // Joint target, the position is obtained through forward kinematics
                    var jointPositions = currentTarget.Frame.JointFrame;

                    var forwardSolverSettings = new ForwardSolverSettings(kinematicActor, jointPositions, null, false);

                    // When the geometry reports an actor base position, the forward solver is
                    // rooted there instead of at the actor's own base.
                    if (targetBasePosition != null)
                    {
                        forwardSolverSettings.RootFrame = new DualQuaternion(targetBasePosition);
                    }

                    kinematicActor.ForwardSolver.Solve<MatrixFrame>(forwardSolverSettings, out var forwardSolverResults);

                    // For actors with a stationary tool, the end point comes from the first active
                    // mechanical group instead of from the actor as a whole.
                    if (kinematicActor.HasStationaryTool)
                    {
                        solvedPosition = forwardSolverResults.GetEndPoint<MatrixFrame>(forwardSolverResults.KinematicGraph.MechanicalGroups.FirstOrDefault(m => m.IsActive));
                    }
                    else
                    {
                        solvedPosition = forwardSolverResults.GetEndPoint<MatrixFrame>(kinematicActor);
                    }
                }

                // Without a target reference, the relative position is the world position itself.
                var solvedReferencePosition = solvedPosition;

                if (targetReference != null)
                {
                    // With a stationary tool and a movable reference, the relative position comes
                    // from the static group's base multiplied by its active end point, not from
                    // solvedPosition. It is then expressed relative to the programmed reference
                    // position.
                    if (motion.KinematicActor.HasStationaryTool && motion.KinematicActor.IsReferenceMovable(targetReference))
                    {
                        var staticMechanicalGroup = motion.KinematicActor.MechanicalGroups.FirstOrDefault(m => m.IsStatic);
                        solvedReferencePosition = staticMechanicalGroup.BaseLocation.Multiply(staticMechanicalGroup.GetActiveEndPointLocation(false, false)).RelativeTo(programmedReferencePosition);
                    }
                    else
                    {
                        solvedReferencePosition = solvedPosition.RelativeTo(programmedReferencePosition);
                    }
                }

                // The motion space follows the target kind, and DetectPathDiscontinuity later
                // tests only joint-space samples.
                var motionSpace = currentTarget.Frame.CartesianFrame != null ? MotionSpace.Cartesian : MotionSpace.Joint;

                motionTimeline.KeySamples[intervalIndex] = new Sample(kinematicActor, sampleParameter, motionSpace, currentTarget, solvedPosition, targetReference, programmedReferencePosition, solvedReferencePosition, targetBasePosition);
            }

            return motionTimeline;
        }

        /// <summary>
        /// Samples the provided <see cref="MotionAction"/> objects in joint space. Required for coordinated motions.
        /// </summary>
        /// <param name="initialMechanismStates">The top-level mechanism states in the provided motions.</param>
        /// <param name="sequences">The list of motions to be sampled.</param>
        /// <param name="globalKinematicGraph">The kinematic graph of the execution universe.</param>
        /// <param name="samplingResolution">The sampling resolution to use.</param>
        /// <param name="targetSolvingSettings">The settings of the motion target solver.</param>
        /// <param name="token">The cancellation token to use.</param>
        /// <param name="progress">The procedure solving progress object.</param>
        /// <param name="firstMotionSolved">Specifies whether nor not the first motion of all sequences has already been solved.</param>
        public static void SampleCoordinatedSequencesInJointSpace(List<CompositeFrame> initialMechanismStates, List<Sequence> sequences, KinematicGraph globalKinematicGraph, SamplingSettings samplingResolution, TargetSolvingSettings targetSolvingSettings, CancellationToken? token, ProcedureSolvingProgress progress, bool firstMotionSolved = false)
        {
            // The timelines are expected to hold key samples already, because SampleJoint solves
            // those existing samples in place rather than creating new ones.
            var sequenceCount = sequences.Count;

            // When the first motion is already solved, each sequence's starting state is taken
            // from the solved sample at the smallest exit parameter across the sequences, which
            // overwrites entries of the caller's initialMechanismStates list.
            if (firstMotionSolved)
            {
                var solvedMotionSet = sequences.Select(s => s.Motions[0]).ToList();
                var minExit = solvedMotionSet.Select(m => m.Geometry.ExitStraightSectionPositionParameter).Min();

                for (var i = 0; i < sequenceCount; i++)
                {
                    token?.ThrowIfCancellationRequested();

                    solvedMotionSet[i].Timeline.GetBoundingSamples(minExit, false, out var minSample, out _);
                    // The sample's solved position and joint positions become the seed that the
                    // first inverse solve of motion 0 starts from.
                    initialMechanismStates[i] = new CompositeFrame(new ReferencedFrame(minSample.SolvedPosition), minSample.JointPositions, null);
                }
            }

            var parallelOptions = new ParallelOptions() { MaxDegreeOfParallelism = DefaultSettings.Current.ParallelOptions.MaxDegreeOfParallelism, CancellationToken = token ?? CancellationToken.None };
            var motionIndex = 0;
            // As in Cartesian sampling, every sequence must hold at least as many motions as the
            // first.
            var motionCount = sequences[0].Motions.Count;

            while (motionIndex < motionCount)
            {
                token?.ThrowIfCancellationRequested();

                var coordinatedMotionSet = sequences.Select(s => s.Motions[motionIndex]).ToList();
                var motionTimelines = coordinatedMotionSet.Select(s => s.Timeline).ToList();

                // Constraints are skipped unless ApplyKinematicConstraintsOnPath is set. Solved
                // settings are always used, and passing the sampling resolution turns on
                // discontinuity alerts.
                void SampleSequenceMotion(int nSequence) => motionTimelines[nSequence] = SampleJoint(initialMechanismStates[nSequence], coordinatedMotionSet[nSequence], motionTimelines[nSequence], globalKinematicGraph, !targetSolvingSettings.ApplyKinematicConstraintsOnPath, true, samplingResolution, token);
                Parallel.For(0, sequenceCount, parallelOptions, SampleSequenceMotion);

                for (var i = 0; i < sequenceCount; i++)
                {
                    // SampleJoint returns the timeline it was given, so this assignment keeps the
                    // same object that now holds solved samples.
                    coordinatedMotionSet[i].Timeline = motionTimelines[i];
                }

                // Each motion's last solved sample seeds the next motion in its sequence, which is
                // why motion sets are processed one after another and only the sequences within a
                // set run in parallel.
                initialMechanismStates = coordinatedMotionSet.Select(m => m.Timeline.KeySamples.Last().GetPositionAsCompositeFrame()).ToList();
                progress?.ReportInverseKinematicsSamplingCompletion(coordinatedMotionSet.Count);
                motionIndex++;
            }
        }

        /// <summary>
        /// Samples an unsampled <see cref="MotionTimeline"/> in Joint space.
        /// </summary>
        /// <param name="initialMechanismState">The top-level mechanism state preceding the sampling is to begin.</param>
        /// <param name="motion">The motion action to sample.</param>
        /// <param name="motionTimeline">The motion timeline obtained during super sampling. Motion geometry parameters are expected to be evenly spaced between samples.</param>
        /// <param name="globalKinematicGraph">The kinematic graph of the execution universe.</param>
        /// <param name="skipKinematicsConstrains">Specifies whether or not kinematic system constrains will be taken into account while solving the motion.</param>
        /// <param name="useSolvedSettings">Uses the solved variations of the motion settings instead of the provided ones.</param>
        /// <param name="samplingResolution">The sampling resolution to use.</param>
        /// <param name="token">The cancellation token to use.</param>
        internal static MotionTimeline SampleJoint(CompositeFrame initialMechanismState, MotionAction motion, MotionTimeline motionTimeline, KinematicGraph globalKinematicGraph, bool skipKinematicsConstrains = true, bool useSolvedSettings = true, SamplingSettings samplingResolution = null, CancellationToken? token = null)
        {
            // Key samples are solved strictly in order, because each inverse solve starts from the
            // joints solved for the sample before it.
            var sampleIndex = 0;

            // The key samples are updated in place, and the timeline passed in is the one
            // returned.
            var keySamples = motionTimeline.KeySamples;
            Sample currentSample;
            JointPositions priorJointPositions;
            Target target;
            MatrixFrame baseLocation;
            KinematicGraph kinematicGraph;
            KinematicSettings kinematicSettings;
            InverseSolverSettings inverseSolverSettings;
            InverseSolverResults inverseSolverResults;
            ForwardSolverSettings forwardSolverSettings;
            ForwardSolverResults forwardSolverResults;
            MatrixFrame endPoint;
            JointPositions jointPositions;
            List<Alerts.Alert> initializationAlerts;
            MatrixFrame solvedRelativePosition;

            while (sampleIndex < keySamples.Length)
            {
                currentSample = keySamples[sampleIndex];

                if (sampleIndex == 0)
                {
                    // The first sample is seeded from the state passed in, which is either the end
                    // of the previous motion or the solved point of an already solved first
                    // motion.
                    priorJointPositions = initialMechanismState.JointFrame;
                }
                else
                {
                    // The previous sample was solved in the previous iteration, so its joints are
                    // the seed that keeps neighbouring solutions close together.
                    priorJointPositions = keySamples[sampleIndex - 1].JointPositions;
                }

                target = currentSample.KinematicTarget;
                baseLocation = currentSample.ActorBasePosition;
                kinematicGraph = motion.KinematicActor;

                // useSolvedSettings selects the settings produced by solving over the settings as
                // provided.
                if (useSolvedSettings)
                {
                    kinematicSettings = motion.SolvedSettings.KinematicSettings;
                }
                else
                {
                    kinematicSettings = motion.Settings.KinematicSettings;
                }

                // The settings are built against the global graph, then narrowed to this actor's
                // graph.
                inverseSolverSettings = kinematicSettings.ToInverseSolverSettings(globalKinematicGraph, skipKinematicsConstrains, skipKinematicsConstrains).GetInverseSolverSettings(kinematicGraph);
                // The prior joint positions act as the seed for the inverse solve of the sample's
                // target.
                inverseSolverSettings.AssignTarget(kinematicGraph.Identity, priorJointPositions, target);

                // The sample's actor base position, when present, roots both the inverse and the
                // forward solve, so both are made from the same base.
                if (baseLocation != null)
                {
                    inverseSolverSettings.RootFrame = new DualQuaternion(baseLocation);
                }

                kinematicGraph.SolveInverseKinematics(inverseSolverSettings, out inverseSolverResults);

                // Forward kinematics on the inverse result gives the pose the solved joints
                // actually produce, and that pose is stored as the end point rather than the
                // requested target.
                forwardSolverSettings = new ForwardSolverSettings(kinematicGraph, inverseSolverResults.JointPositions, null, false);

                if (baseLocation != null)
                {
                    forwardSolverSettings.RootFrame = new DualQuaternion(baseLocation);
                }

                kinematicGraph.ForwardSolver.Solve<MatrixFrame>(forwardSolverSettings, out forwardSolverResults);

                // The end point is chosen as in SampleCartesian: from the first active group for a
                // stationary tool, otherwise from the actor.
                if (kinematicGraph.HasStationaryTool)
                {
                    endPoint = forwardSolverResults.GetEndPoint<MatrixFrame>(forwardSolverResults.KinematicGraph.MechanicalGroups.FirstOrDefault(m => m.IsActive));
                }
                else
                {
                    endPoint = forwardSolverResults.GetEndPoint<MatrixFrame>(kinematicGraph);
                }

                jointPositions = inverseSolverResults.GetJointPositions(kinematicGraph);
                initializationAlerts = inverseSolverResults.GetAlertsFor(kinematicGraph);

                // Cancellation is checked once per sample, after its solves.
                token?.ThrowIfCancellationRequested();

                // Discontinuity alerts are produced only when a sampling resolution is given; they
                // join the solver's alerts for this sample.
                if (samplingResolution != null)
                {
                    if (DetectPathDiscontinuity(priorJointPositions, jointPositions, samplingResolution, currentSample.MotionSpace))
                    {
                        initializationAlerts.Add(new PathDiscontinuityAlert());
                    }
                }

                solvedRelativePosition = endPoint;

                // Relative positions follow the same rule as in SampleCartesian, so both sampling
                // modes give the same result for the same reference.
                if (currentSample.Reference != null)
                {
                    if (motion.KinematicActor.HasStationaryTool && motion.KinematicActor.IsReferenceMovable(currentSample.Reference))
                    {
                        var staticMechanicalGroup = motion.KinematicActor.MechanicalGroups.FirstOrDefault(m => m.IsStatic);
                        solvedRelativePosition = staticMechanicalGroup.BaseLocation.Multiply(staticMechanicalGroup.GetActiveEndPointLocation(false, false)).RelativeTo(currentSample.ProgrammedReferencePosition);
                    }
                    else
                    {
                        solvedRelativePosition = endPoint.RelativeTo(currentSample.ProgrammedReferencePosition);
                    }
                }

                // The update writes into the array, so the next iteration reads these joints as
                // its seed.
                keySamples[sampleIndex].UpdateFromInverseKinematics(jointPositions, endPoint, solvedRelativePosition, initializationAlerts);

                sampleIndex++;
            }

            return motionTimeline;
        }

        /// <summary>
        /// Samples the provided <see cref="MotionAction"/> objects in task-space using parameterized interpolated trajectory mode.
        /// </summary>
        /// <param name="sequences">The list of motions to be sampled.</param>
        /// <param name="globalKinematicGraph">The kinematic graph of the execution universe.</param>
        /// <param name="samplingResolution">The sampling resolution to use.</param>
        /// <param name="token">The cancellation token to use.</param>
        /// <param name="progress">The procedure solving progress object.</param>
        /// <param name="firstMotionSolved">Specifies whether nor not the first motion of all sequences has already been solved.</param>
        public static void SampleCoordinatedSequencesInterpolatedTrajectory(List<Sequence> sequences, KinematicGraph globalKinematicGraph, SamplingSettings samplingResolution, CancellationToken? token, ProcedureSolvingProgress progress, bool firstMotionSolved = false)
        {
            var motionSetIndex = 0;
            var motionSetCount = sequences[0].Motions.Count;

            while (motionSetIndex < motionSetCount)
            {
                token?.ThrowIfCancellationRequested();

                var coordinatedMotionSet = sequences.Select(s => s.Motions[motionSetIndex]).ToList();

                var coordinatedGeometrySet = coordinatedMotionSet.Select(m => m.Geometry).ToList();
                var entryTrajectoryParameters = RENDALOR.Helpers.CollectionHelpers.FillArray(0d, coordinatedMotionSet.Count);
                var exitTrajectoryParameters = RENDALOR.Helpers.CollectionHelpers.FillArray(1d, coordinatedMotionSet.Count);
                // The interval count is computed over each geometry's full 0 to 1 range, with the
                // same minimum of 3 intervals as in Cartesian sampling.
                var intervalCount = GetCommonInterval(coordinatedGeometrySet, entryTrajectoryParameters, exitTrajectoryParameters, samplingResolution);

                if (intervalCount < 3)
                {
                    intervalCount = 3;
                }

                var trajectorySampleCount = intervalCount + 1;
                // For example, 4 intervals give a step of 0.25 and samples at 0, 0.25, 0.5, 0.75
                // and 1.
                var parameterStep = 1d / intervalCount;

                var motionTimelines = coordinatedMotionSet.Select(m => m.Timeline).ToArray();

                // When the first motion set was already solved, the first trajectory sample's
                // solved motion state is saved before the samples are reinitialized and restored
                // afterwards.
                var addDecelerationStep = motionSetIndex == 0 & firstMotionSolved;

                MotionState[] motionStates = null;

                if (addDecelerationStep)
                {
                    // This reads the existing trajectory samples, so they must be present when
                    // firstMotionSolved is set.
                    motionStates = motionTimelines.Select(t => t.TrajectorySamples[0].SolvedMotionState).ToArray();
                }

                foreach (var motionTimeline in motionTimelines)
                {
                    token?.ThrowIfCancellationRequested();

                    // Each timeline gets one trajectory sample per interval boundary, the same
                    // count for every sequence in the set.
                    motionTimeline.InitializeTrajectorySamples(trajectorySampleCount);
                }

                for (var motionIndex = 0; motionIndex <= intervalCount; motionIndex++)
                {
                    token?.ThrowIfCancellationRequested();

                    // The last step takes 1 directly, so the final sample lands exactly on the end
                    // of the geometry.
                    var trajectoryParameterStep = motionIndex == intervalCount ? 1d : parameterStep * motionIndex;

                    var trajectorySamples = new Sample[coordinatedMotionSet.Count];

                    for (var nSequence = 0; nSequence < coordinatedMotionSet.Count; nSequence++)
                    {
                        token?.ThrowIfCancellationRequested();

                        // The joint positions come from interpolating the timeline at the
                        // parameter; the Cartesian positions below are then recomputed for them.
                        var sample = motionTimelines[nSequence].GetInterpolatedSampleAt(trajectoryParameterStep, false);

                        var motionAction = coordinatedMotionSet[nSequence];

                        // The target at the same parameter supplies the programmed position, the
                        // base position and the reference frame for this sample.
                        var target = motionAction.Geometry.GetTargetInWorld(trajectoryParameterStep, out var actorBasePosition, out var reference, out var programmedReferencePosition, true, false);

                        // Forward kinematics on the interpolated joints gives the solved position,
                        // rooted at the target's base position when one is given.
                        var solverSettings = new ForwardSolverSettings(motionAction.KinematicActor, sample.JointPositions, null, false);

                        if (actorBasePosition != null)
                        {
                            solverSettings.RootFrame = new DualQuaternion(actorBasePosition);
                        }

                        motionAction.KinematicActor.ForwardSolver.Solve<MatrixFrame>(solverSettings, out var solverResults);

                        var solvedPosition = motionAction.KinematicActor.HasStationaryTool
                            ? solverResults.GetEndPoint<MatrixFrame>(solverResults.KinematicGraph.MechanicalGroups.FirstOrDefault(m => m.IsActive))
                            : solverResults.GetEndPoint<MatrixFrame>(motionAction.KinematicActor);
                        var programmedPosition = target.Frame.CartesianFrame.Frame;

                        // Both the solved and the programmed positions are expressed relative to
                        // the programmed reference position only when the target has a reference.
                        var relativeSolvedPosition = reference == null ? solvedPosition : solvedPosition.RelativeTo(programmedReferencePosition);

                        var relativePosition = reference == null ? programmedPosition : programmedPosition.RelativeTo(programmedReferencePosition);

                        sample.ProgrammedReferencePosition = programmedReferencePosition;
                        sample.SolvedRelativePosition = relativeSolvedPosition;
                        sample.ProgrammedPosition = programmedPosition;
                        sample.SolvedPosition = solvedPosition;
                        sample.ProgrammedRelativePosition = relativePosition;
                        trajectorySamples[nSequence] = sample;

                        // The sample is stored at the same index in every sequence's trajectory,
                        // keeping the sequences in step.
                        motionTimelines[nSequence].TrajectorySamples[motionIndex] = trajectorySamples[nSequence];
                    }
                }

                if (addDecelerationStep)
                {
                    for (var nSequence = 0; nSequence < coordinatedMotionSet.Count; nSequence++)
                    {
                        // This restores the motion states saved before reinitialization, so the
                        // already solved first motion keeps its state at its first sample.
                        motionTimelines[nSequence].TrajectorySamples[0].SolvedMotionState = motionStates[nSequence];
                    }
                }

                progress?.ReportTrajectoryInterpolationCompletion(coordinatedMotionSet.Count);
                motionSetIndex++;
            }

            // Once every motion set has trajectory samples, each sequence timeline is
            // post-processed with these calls in this fixed order.
            foreach (var sequence in sequences)
            {
                token?.ThrowIfCancellationRequested();

                sequence.Timeline.DispatchSolvedMotionStates(true);
                sequence.Timeline.UpdateDeltaTimes(true);
                sequence.Timeline.UpdateDisplacement(true);
                sequence.Timeline.UpdateMotionDisplacements(true);
                MotionSequenceSplines.SolvesMotionSequenceSplines(sequence, true);
                sequence.Timeline.DispatchSolvedMotionSplines(true);
                sequence.Timeline.OnSamplesUpdated(true);
            }
        }

        /// <summary>
        /// Samples the provided <see cref="MotionAction"/> objects in task-space using parameterized trajectory mode.
        /// </summary>
        /// <param name="sequences">The list of motions to be sampled.</param>
        /// <param name="token">The cancellation token to use.</param>
        /// <param name="progress">The procedure solving progress object.</param>
        public static void SampleCoordinatedSequencesTrajectory(List<Sequence> sequences, CancellationToken? token, ProcedureSolvingProgress progress)
        {
            // Unlike the interpolated mode, this mode does not interpolate, run kinematics or
            // post-process; each motion's key samples become its trajectory samples one to one.
            var motionSetIndex = 0;
            var motionSetCount = sequences[0].Motions.Count;

            while (motionSetIndex < motionSetCount)
            {
                token?.ThrowIfCancellationRequested();

                var coordinatedMotionSet = sequences.Select(s => s.Motions[motionSetIndex]).ToList();

                foreach (var motion in coordinatedMotionSet)
                {
                    var keySamples = motion.Timeline;

                    token?.ThrowIfCancellationRequested();

                    // The trajectory array is sized to the key sample count, so the copy below
                    // fills every slot.
                    keySamples.InitializeTrajectorySamples(keySamples.KeySamples.Length);

                    for (var sampleIndex = 0; sampleIndex < keySamples.KeySamples.Length; sampleIndex++)
                    {
                        keySamples.TrajectorySamples[sampleIndex] = keySamples.KeySamples[sampleIndex];
                    }
                }

                progress?.ReportTrajectoryInterpolationCompletion(coordinatedMotionSet.Count);
                motionSetIndex++;
            }
        }

        internal static int GetCommonInterval(List<MotionGeometry> coordinatedGeometrySet, double[] entryParameters, double[] exitParameters, SamplingSettings samplingSettings)
        {
            // Each geometry adds one entry to each list, with zeros for what it cannot measure:
            // curves add length and rotation, joint splines add their largest revolute and
            // prismatic joint movement, and other primitives add only zeros.
            int primitiveInterval = 0;
            int kinematicInterval = 0;
            var displacements = new List<m>();
            var angles = new List<rad>();
            var revoluteJointMovements = new List<rad>();
            var prismaticJointMovements = new List<m>();

            for (var g = 0; g < coordinatedGeometrySet.Count; g++)
            {
                var primitive = coordinatedGeometrySet[g].Primitive;

                if (primitive is ICurve curve)
                {
                    displacements.Add(curve.LengthFrom(entryParameters[g], exitParameters[g], 6));
                    angles.Add(curve.RotationFrom(entryParameters[g], exitParameters[g], 6));
                    revoluteJointMovements.Add((rad)0d);
                    prismaticJointMovements.Add((m)0d);
                }
                else if (primitive is JointSpline spline)
                {
                    displacements.Add((m)0d);
                    angles.Add((rad)0d);
                    revoluteJointMovements.Add(spline.RevoluteJointMaxDisplacementFrom(entryParameters[g], exitParameters[g]));
                    prismaticJointMovements.Add(spline.PrismaticJointMaxDisplacementFrom(entryParameters[g], exitParameters[g]));
                }
                else
                {
                    displacements.Add((m)0d);
                    angles.Add((rad)0d);
                    revoluteJointMovements.Add((rad)0d);
                    prismaticJointMovements.Add((m)0d);
                }
            }

            // The primitive count is the ceiling of the largest ratio of movement to tolerance.
            // For example, 0.5 m at a position tolerance of 0.01 m gives 50, and 1 rad at an
            // orientation tolerance of 0.05 rad gives 20, so the count is 50. The count stays 0
            // when no curve moves.
            if (displacements.Any(l => l > (m)0d) || angles.Any(l => l > (rad)0d)) // Primitive movements
            {
                primitiveInterval = (int)Math.Ceiling(Math.Max(displacements.Max().Value / samplingSettings.PositionTolerance.Value, angles.Max().Value / samplingSettings.OrientationTolerance.Value));
            }
            // Joint splines are counted the same way against the joint tolerances. For example,
            // 1.2 rad at 0.1 rad gives 12.
            if (prismaticJointMovements.Any(l => l > (m)0d) || revoluteJointMovements.Any(l => l > (rad)0d)) // Joint movements
            {
                kinematicInterval = (int)Math.Ceiling(Math.Max(revoluteJointMovements.Max().Value / samplingSettings.RevoluteJointTolerance.Value, prismaticJointMovements.Max().Value / samplingSettings.PrismaticJointTolerance.Value));
            }
            // The larger of the two counts wins, so a set that mixes curves and joint splines is
            // sampled finely enough for both; 0 means nothing in the set moves.
            return Math.Max(primitiveInterval, kinematicInterval);
        }

        internal static bool DetectPathDiscontinuity(JointPositions initialJointPositions, JointPositions currentJointPositions, SamplingSettings samplingResolution, MotionSpace motionSpace, double tolerance = 5.0)
        {
            // A discontinuity is any single joint whose change reaches tolerance times its joint
            // tolerance. For example, with a revolute tolerance of 0.01 rad and the default factor
            // of 5, a jump of 0.05 rad or more is flagged.
            var jointIndex = 0;
            var pathDiscontinuity = false;

            while (jointIndex < initialJointPositions.Count)
            {
                // Only joint-space samples are tested; for Cartesian samples the result is always
                // false.
                if (motionSpace == MotionSpace.Joint)
                {
                    if (initialJointPositions.JointTypes[jointIndex] == JointType.Revolute)
                    {
                        if (Math.Abs(currentJointPositions.Values[jointIndex] - initialJointPositions.Values[jointIndex]) >= tolerance * samplingResolution.RevoluteJointTolerance.Value)
                        {
                            pathDiscontinuity = true;
                            break;
                        }
                    }

                    // Joints that are neither revolute nor prismatic are never flagged.
                    if (initialJointPositions.JointTypes[jointIndex] == JointType.Prismatic)
                    {
                        if (Math.Abs(currentJointPositions.Values[jointIndex] - initialJointPositions.Values[jointIndex]) >= tolerance * samplingResolution.PrismaticJointTolerance.Value)
                        {
                            pathDiscontinuity = true;
                            break;
                        }
                    }
                }
                // The scan runs over the initial positions' joint count and reads the current
                // positions at the same index, so both must list joints in the same order.
                jointIndex++;
            }

            // The scan stops at the first joint that reaches its threshold.
            return pathDiscontinuity;
        }
    }
}
