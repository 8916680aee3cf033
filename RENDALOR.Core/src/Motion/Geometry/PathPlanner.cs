using System.Collections.Generic;
using System.Linq;
using System.Threading;
using RENDALOR.Alerts;
using RENDALOR.Kinematics;
using RENDALOR.Kinematics.Solvers.Forward;
using RENDALOR.Kinematics.Solvers.Inverse;
using RENDALOR.Motion.Discretization;
using RENDALOR.Motion.Planning;
using RENDALOR.Motion.Planning.Settings;
using RENDALOR.Motion.Settings;
using RENDALOR.Motion.Settings.Kinematics;
using RENDALOR.Numerics;
using RENDALOR.Objects;
using RENDALOR.Procedures.Actions;
using RENDALOR.Spatial;
using RENDALOR.Spatial.Curves;

namespace RENDALOR.Motion.Geometry
{
    /// <summary>
    /// Plans the paths of motion sequences: solves the target of every motion by inverse
    /// kinematics and lays out the primitive geometry leading to it.
    /// </summary>
    public static class PathPlanner
    {
        /// <summary>
        /// Solves the targets of coordinated motion sequences and creates the primitive geometry
        /// of each motion, from the state the preceding motion ends at to its solved target.
        /// </summary>
        /// <param name="initialStates">The state each sequence starts at.</param>
        /// <param name="sequences">The coordinated sequences.</param>
        /// <param name="kinematicGraph">The kinematic graph of the coordinated group.</param>
        /// <param name="settings">The settings of the target solving.</param>
        /// <param name="token">Cancels the planning.</param>
        /// <param name="progress">Receives the progress of the planning.</param>
        /// <param name="resolvePathDiscontinuityFromSolvedTimeline">Whether targets are solved from the joint positions the solved timeline reaches them with, to keep the configuration of the path.</param>
        public static void PlanTargetCoordinatedSequences(List<CompositeFrame> initialStates, List<Sequence> sequences,
            KinematicGraph kinematicGraph, TargetSolvingSettings settings, CancellationToken token,
            ProcedureSolvingProgress progress, bool resolvePathDiscontinuityFromSolvedTimeline = false)
        {
            if (sequences.Count(s => s.IsMotion) > 1)
            {
                PlanTargetsTogether(initialStates, sequences, kinematicGraph, token, progress);
                return;
            }

            for (var i = 0; i < sequences.Count; i++)
            {
                var sequence = sequences[i];

                if (!sequence.IsMotion)
                    continue;

                var previous = initialStates[i];

                foreach (var motion in sequence.Motions)
                {
                    token.ThrowIfCancellationRequested();

                    var seed = resolvePathDiscontinuityFromSolvedTimeline
                        ? motion.Timeline?.KeySamples?.LastOrDefault()?.JointPositions ?? previous.JointFrame
                        : previous.JointFrame;

                    previous = PlanTarget(motion, kinematicGraph, previous, seed);
                }

                progress?.ReportPreliminarySolvingCompletion(sequence.Motions.Count);
                progress?.ReportPrimitiveMotionGeometryCreation(sequence.Motions.Count);
            }
        }

        /// <summary>
        /// Lays out the blends of coordinated motion sequences: where a Cartesian motion blends
        /// into the following one in the same reference, both primitives are cut back by the blend
        /// settings of the first motion and joined by a blend section, whose first half ends the
        /// first motion and whose second half starts the following one. Other motions keep their
        /// primitive whole.
        /// </summary>
        /// <param name="sequences">The coordinated sequences.</param>
        /// <param name="kinematicGraph">The kinematic graph of the coordinated group.</param>
        /// <param name="token">Cancels the planning.</param>
        /// <param name="progress">Receives the progress of the planning.</param>
        public static void PlanBlendedCoordinatedSequences(List<Sequence> sequences, KinematicGraph kinematicGraph,
            CancellationToken token, ProcedureSolvingProgress progress)
        {
            foreach (var sequence in sequences.Where(s => s.IsMotion))
            {
                foreach (var motion in sequence.Motions.Where(m => m.Geometry != null))
                    motion.Geometry.ClearBlends();

                for (var i = 0; i < sequence.Motions.Count - 1; i++)
                {
                    token.ThrowIfCancellationRequested();

                    var current = sequence.Motions[i].Geometry;
                    var next = sequence.Motions[i + 1].Geometry;
                    var blend = sequence.Motions[i].SolvedSettings?.BlendSettings;

                    if (blend == null || blend.IsZeroed || current == null || next == null || !Equals(current.Reference, next.Reference))
                        continue;

                    if (!(current.Primitive is ICurve currentCurve) || !(next.Primitive is ICurve nextCurve))
                        continue;

                    // A position blend cuts by distance; the orientation blend only acts
                    // without one.
                    current.Primitive.Trim(blend, blend, out _, out var exit);
                    next.Primitive.Trim(blend, blend, out var entry, out _);

                    // Without room on either primitive the motions meet at the target.
                    if (exit <= current.EntryStraightSectionPositionParameter || entry >= 1d)
                        continue;

                    var section = new Line(currentCurve.PositionAt(exit), nextCurve.PositionAt(entry),
                        currentCurve.RotationAt(exit), nextCurve.RotationAt(entry));

                    current.SetExitBlend(section, exit);
                    next.SetEntryBlend(section, entry);
                }
            }
        }

        /// <summary>
        /// The target of a kinematic graph in world coordinates, among the targets of a
        /// coordinated group.
        /// </summary>
        /// <param name="kinematicGraph">The kinematic graph whose target is wanted.</param>
        /// <param name="targets">The targets of the graphs of the group.</param>
        /// <param name="actorBasePosition">The position of the base of the graph.</param>
        /// <param name="reference">The reference the target is programmed in, if any.</param>
        /// <param name="referencePosition">The position of the reference in world coordinates.</param>
        /// <param name="relativePosition">The position of the target in its reference.</param>
        /// <param name="jointPositions">The joint positions of the target, if any.</param>
        /// <param name="neutral">Whether the reference is taken at its neutral location rather than its current one.</param>
        public static Target GetTargetInWorld(KinematicGraph kinematicGraph, Dictionary<KinematicGraph, Target> targets,
            out MatrixFrame actorBasePosition, out Reference reference, out MatrixFrame referencePosition,
            out MatrixFrame relativePosition, out JointPositions jointPositions, bool neutral = false)
        {
            actorBasePosition = kinematicGraph.BaseLocation;
            reference = null;
            referencePosition = null;
            relativePosition = null;
            jointPositions = null;

            if (!targets.TryGetValue(kinematicGraph, out var target) || target?.Frame == null)
                return null;

            jointPositions = target.Frame.JointFrame;
            var cartesian = target.Frame.CartesianFrame;

            if (cartesian?.Frame == null)
            {
                // A joint target reaches the end point the joint positions give.
                kinematicGraph.ForwardSolver.Solve<MatrixFrame>(new ForwardSolverSettings(kinematicGraph, jointPositions, null, false), out var results);
                var endPoint = GetEndPoint(kinematicGraph, results);
                relativePosition = endPoint;
                return new Target(new CompositeFrame(new ReferencedFrame(endPoint), jointPositions));
            }

            reference = cartesian.Host;
            relativePosition = cartesian.Frame;
            referencePosition = reference?.LocationInWorld(neutral);

            var world = referencePosition == null ? cartesian.Frame : referencePosition.Multiply(cartesian.Frame);
            var waypoints = target.Waypoints?
                .Select(w => new CompositeFrame(new ReferencedFrame(w.CartesianFrame?.LocationInWorld(neutral)), w.JointFrame))
                .ToList();

            return new Target(waypoints, new CompositeFrame(new ReferencedFrame(world), jointPositions));
        }

        /// <summary>
        /// Solves the targets of coordinated sequences step by step: the n-th motions of all
        /// sequences are solved together under the kinematic settings coordinating them, after
        /// their target resolvers are resolved against the targets of the others.
        /// </summary>
        private static void PlanTargetsTogether(List<CompositeFrame> initialStates, List<Sequence> sequences,
            KinematicGraph kinematicGraph, CancellationToken token, ProcedureSolvingProgress progress)
        {
            var previous = initialStates.ToList();
            var count = sequences.Where(s => s.IsMotion).Min(s => s.Motions.Count);

            for (var j = 0; j < count; j++)
            {
                token.ThrowIfCancellationRequested();

                var motions = sequences.Select(s => s.IsMotion ? s.Motions[j] : null).ToList();
                foreach (var motion in motions.Where(m => m != null))
                    motion.SolvedSettings = motion.Settings.Clone(true);

                var inverseSettings = motions.First(m => m != null).SolvedSettings.KinematicSettings.ToInverseSolverSettings(kinematicGraph);
                for (var i = 0; i < motions.Count; i++)
                {
                    if (motions[i] != null)
                        inverseSettings.AssignTarget(motions[i].KinematicActor.Identity, previous[i].JointFrame, motions[i].SolvedSettings.Target);
                }

                inverseSettings.ResolveTargets();
                var startJointPositions = inverseSettings.InitialJointPositions;
                kinematicGraph.SolveInverseKinematics(inverseSettings, out var inverseResults);

                for (var i = 0; i < motions.Count; i++)
                {
                    if (motions[i] != null)
                        previous[i] = PlanTarget(motions[i], kinematicGraph, previous[i], null, inverseResults, p => LocateInGroup(kinematicGraph, startJointPositions, inverseResults.JointPositions, motions, p));
                }
            }

            var motionCount = count * sequences.Count(s => s.IsMotion);
            progress?.ReportPreliminarySolvingCompletion(motionCount);
            progress?.ReportPrimitiveMotionGeometryCreation(motionCount);
        }

        /// <summary>
        /// The forward solution of a coordinated group at a parameter of its motions: at the start
        /// and the end as solved, in between with joint motions taken along their splines and the
        /// other mechanisms where they start.
        /// </summary>
        private static ForwardSolverResults LocateInGroup(KinematicGraph kinematicGraph, JointPositions start, JointPositions end, List<MotionAction> motions, double parameter)
        {
            var jointPositions = parameter >= 1d ? end.Clone() : start.Clone();

            if (parameter > 0d && parameter < 1d)
            {
                foreach (var motion in motions.Where(m => m?.Geometry?.Primitive is JointSpline))
                    jointPositions = kinematicGraph.UpdateJointPosition(jointPositions, ((JointSpline)motion.Geometry.Primitive).PositionAt(parameter), motion.KinematicActor);
            }

            kinematicGraph.ForwardSolver.Solve<MatrixFrame>(new ForwardSolverSettings(kinematicGraph, jointPositions, null, true), out var results);
            return results;
        }

        /// <summary>
        /// Solves the target of a motion and lays out its primitive. Given the results of a
        /// coordinated solve, the target is taken as solved there, and a reference moved by the
        /// group is taken where the group puts it.
        /// </summary>
        private static CompositeFrame PlanTarget(MotionAction motion, KinematicGraph kinematicGraph, CompositeFrame previous,
            JointPositions seed, InverseSolverResults groupInverseResults = null, System.Func<double, ForwardSolverResults> groupForwardResults = null)
        {
            var solvedSettings = groupInverseResults == null ? motion.Settings.Clone(true) : motion.SolvedSettings;
            motion.SolvedSettings = solvedSettings;

            var actor = motion.KinematicActor ?? kinematicGraph;
            var target = solvedSettings.Target;
            var kinematicSettings = solvedSettings.KinematicSettings ?? new KinematicSettings(null, motion.Actor);

            var worldTarget = GetTargetInWorld(actor, new Dictionary<KinematicGraph, Target> { [actor] = target },
                out var basePosition, out var reference, out var referencePosition, out _, out _);

            var inverseResults = groupInverseResults;
            var startReferencePosition = referencePosition;
            System.Func<double, MatrixFrame> referenceLocator = null;

            if (inverseResults == null)
            {
                // The target is solved under the kinematic constraints, from the joint positions
                // the preceding motion ends at.
                var inverseSettings = kinematicSettings.ToInverseSolverSettings(kinematicGraph).GetInverseSolverSettings(actor);
                inverseSettings.AssignTarget(actor.Identity, seed, worldTarget);
                actor.SolveInverseKinematics(inverseSettings, out inverseResults);
            }
            else if (reference != null && kinematicGraph.IsReferenceMovable(reference))
            {
                // The reference moves with the group: the path is laid out in it from where it
                // starts to where the solved group puts it.
                referenceLocator = p => kinematicGraph.LocationFromForwardSolver(reference, groupForwardResults(p));
                startReferencePosition = referenceLocator(0d);
                referencePosition = referenceLocator(1d);
                worldTarget = new Target(new CompositeFrame(new ReferencedFrame(referencePosition.Multiply(target.Frame.CartesianFrame.Frame)), target.Frame.JointFrame));
            }

            var jointPositions = inverseResults.GetJointPositions(actor);
            var alerts = inverseResults.GetAlertsFor(actor) ?? new List<Alert>();

            actor.ForwardSolver.Solve<MatrixFrame>(new ForwardSolverSettings(actor, jointPositions, null, false), out var forwardResults);
            var endPoint = GetEndPoint(actor, forwardResults);
            var space = target.Frame.CartesianFrame?.Frame == null ? MotionSpace.Joint : solvedSettings.Space;

            var programmed = new KinematicState(actor, space, target.Frame.JointFrame ?? jointPositions,
                worldTarget.Frame.CartesianFrame?.Frame ?? endPoint, reference, referencePosition, basePosition);
            var validated = new KinematicState(actor, space, jointPositions, endPoint, reference, referencePosition, basePosition, alerts);

            motion.SolvedState = new TargetState(programmed, validated, validated, null, null, alerts);

            IPrimitiveSectionGeometry primitive;

            if (space == MotionSpace.Joint)
            {
                primitive = new JointSpline(actor, previous.JointFrame, jointPositions);
            }
            else
            {
                // The path is laid out in the reference of the target, from where the preceding
                // motion ends.
                // A start given by joint positions only begins at the end point they reach.
                var start = previous.CartesianFrame?.Frame;
                if (start == null)
                {
                    actor.ForwardSolver.Solve<MatrixFrame>(new ForwardSolverSettings(actor, previous.JointFrame, null, false), out var startResults);
                    start = GetEndPoint(actor, startResults);
                }

                if (referencePosition != null)
                {
                    start = start.RelativeTo(startReferencePosition);
                    endPoint = endPoint.RelativeTo(referencePosition);
                }

                var via = target.Waypoints?.FirstOrDefault()?.CartesianFrame;

                if (via?.Frame != null && target.Waypoints.Count == 1)
                {
                    var through = via.LocationInWorld(false);
                    if (referencePosition != null)
                        through = through.RelativeTo(referencePosition);

                    primitive = new Arc(start.Position, through.Position, endPoint.Position,
                        new Quaternion(start.Rotation), new Quaternion(endPoint.Rotation));
                }
                else
                {
                    primitive = new Line(new QuaternionFrame(start), new QuaternionFrame(endPoint));
                }
            }

            motion.Geometry = new MotionGeometry(primitive, reference) { ReferenceLocator = referenceLocator };

            return new CompositeFrame(new ReferencedFrame(GetEndPoint(actor, forwardResults)), jointPositions);
        }

        private static MatrixFrame GetEndPoint(KinematicGraph kinematicGraph, ForwardSolverResults results)
        {
            // With a stationary tool the end point is that of the first active mechanical group.
            return kinematicGraph.HasStationaryTool
                ? results.GetEndPoint<MatrixFrame>(results.KinematicGraph.MechanicalGroups.FirstOrDefault(m => m.IsActive))
                : results.GetEndPoint<MatrixFrame>(kinematicGraph);
        }
    }
}
