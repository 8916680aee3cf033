/*
 * Resolves a target frame for a kinematic group by locating a referenced target in the world and
 * relocating the group's active endpoint against it through a static frame. If no target is
 * referenced, the average of the coordinated targets is used instead. An optional offset is then
 * applied, either relative to the aligned frame or from identity, to the main frame and to any
 * waypoint frames. How the result is stored in Frame and Waypoints depends on the positioner type.
 * For rotary groups the result comes from an inverse solve followed by a forward solve.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using RENDALOR.Alerts;
using RENDALOR.Kinematics;
using RENDALOR.Kinematics.Solvers.Forward;
using RENDALOR.Kinematics.Solvers.Inverse;
using RENDALOR.Kinematics.Solvers.Inverse.Constraints;
using RENDALOR.Kinematics.SolverManagers;
using RENDALOR.Numerics;
using RENDALOR.Spatial;
using RENDALOR.Units.Length;
using Newtonsoft.Json;

namespace RENDALOR.Motion.Settings.Kinematics
{
    /// <summary>
    /// The four settings are serialized as data members, and the JSON constructor takes them by
    /// parameter name alongside the alias passed to the base class.
    /// </summary>
    [DataContract]
    public class FrameAlignedTargetResolver : TargetResolver, IEquatable<FrameAlignedTargetResolver>, ITargetReferencedResolver
    {
        /// <summary>
        /// Original target reference frame
        /// </summary>
        private Target referencedTarget;
        /// <summary>
        /// Passed as the second argument to Relocate for the endpoint and for every waypoint frame.
        /// </summary>
        private MatrixFrame staticFrame;
        /// <summary>
        /// Applied only when it is non-null and IsValid; otherwise the aligned frames are used
        /// unchanged.
        /// </summary>
        private MatrixFrame offset;
        /// <summary>
        /// Selects how Offset is composed: true relocates it into each aligned frame first, false
        /// applies it from identity.
        /// </summary>
        private bool isOffsetRelative;

        [JsonConstructor]
        public FrameAlignedTargetResolver(string alias, MatrixFrame staticFrame, Target referencedTarget,
            MatrixFrame offset, bool isOffsetRelative) : base(alias)
        {
            this.referencedTarget = referencedTarget;
            this.staticFrame = staticFrame;
            this.offset = offset;
            this.isOffsetRelative = isOffsetRelative;
        }

        /// <summary>
        /// Deep-copies the three reference members with Clone, so the copy shares no frames or
        /// target with the source; nulls stay null.
        /// </summary>
        protected FrameAlignedTargetResolver(FrameAlignedTargetResolver clonee) : base(clonee)
        {
            referencedTarget = clonee.ReferencedTarget?.Clone();
            staticFrame = clonee.StaticFrame?.Clone();
            offset = clonee.Offset?.Clone();
            isOffsetRelative = clonee.IsOffsetRelative;
        }

        [DataMember]
        public Target ReferencedTarget
        {
            get => referencedTarget;
            set
            {
                // The early return keeps OnPropertyChanged from firing when an equal value is
                // assigned; the other setters follow the same pattern.
                if (referencedTarget == value) return;
                referencedTarget = value;
                OnPropertyChanged();
            }
        }

        [DataMember]
        public MatrixFrame StaticFrame
        {
            get => staticFrame;
            set
            {
                if (staticFrame == value) return;
                staticFrame = value;
                OnPropertyChanged();
            }
        }

        [DataMember]
        public MatrixFrame Offset
        {
            get => offset;
            set
            {
                if (offset == value) return;
                offset = value;
                OnPropertyChanged();
            }
        }

        [DataMember]
        public bool IsOffsetRelative
        {
            get => isOffsetRelative;
            set
            {
                if (isOffsetRelative == value) return;
                isOffsetRelative = value;
                OnPropertyChanged();
            }
        }

        public override bool Resolve(InverseSolverSettings resolvedInverseSolverSettings,
            InverseSolverSettings groupInverseSolverSettings)
        {
            // The averaged target is written through the property, so it raises a change
            // notification and persists, and later calls reuse it instead of averaging again.
            if (ReferencedTarget == null)
            {
                // Throws when the group settings hold no coordinated settings for this group's
                // graph, since there is then nothing to average.
                if (!groupInverseSolverSettings.TryGetCoordinatedSettings(resolvedInverseSolverSettings.KinematicGraph, out var coordinatedSettings))
                    throw new ArgumentInvalidAlert("Target resolver solving failed.", "Missing coordinated target.");

                //Assign average target value;
                ReferencedTarget = Target.GetAverage(coordinatedSettings.Select(r => r.Target).ToArray());
            }

            // Forward kinematics runs on the group settings' graph at their initial joint
            // positions; the resulting state feeds the world-frame lookup, the endpoint lookup and
            // the root location below.
            var group = resolvedInverseSolverSettings.KinematicGraph;
            groupInverseSolverSettings.KinematicGraph
                .SolveForwardKinematics<MatrixFrame>(groupInverseSolverSettings.InitialJointPositions, out var solvedRobotState);
            // frames is null when the target has no extra frames, and then all waypoint work below
            // is skipped.
            var frame = ReferencedFrameInWorld(ReferencedTarget, solvedRobotState, out var frames);

            var initialActiveEndpointLocation =
                solvedRobotState.GetEndPoint<MatrixFrame>(group);

            var originalFrame = initialActiveEndpointLocation.Relocate(frame, StaticFrame);

            //If the original target was defined by other frames, align each of them as well
            var waypointFrames = frames != null
                ? frames.Select(f => initialActiveEndpointLocation.Relocate(f, StaticFrame)).ToList()
                : null;

            //If target valid solve offset frame
            if (Offset != null && Offset.IsValid)
            {
                // Relative case: the offset is first relocated from identity into originalFrame,
                // then applied against originalFrame itself.
                if (IsOffsetRelative)
                {
                    originalFrame = originalFrame.Relocate(originalFrame,
                        Offset.Relocate(MatrixFrame.Identity, originalFrame));
                }
                else
                {
                    originalFrame = originalFrame.Relocate(MatrixFrame.Identity, Offset);
                }

                // Each waypoint frame is offset the same way as the main frame, using the same
                // IsOffsetRelative choice.
                if (frames != null)
                {
                    if (IsOffsetRelative)
                    {
                        waypointFrames = waypointFrames
                            .Select(f => f.Relocate(f, Offset.Relocate(MatrixFrame.Identity, f))).ToList();
                    }
                    else
                    {
                        waypointFrames = waypointFrames
                            .Select(f => f.Relocate(MatrixFrame.Identity, Offset)).ToList();
                    }
                }
            }

            // Builds a one-off inverse problem whose target is the aligned frame, starting from
            // the resolved settings' initial joints.
            if (group.PositionerType == PositionerType.Rotary)
            {
                // Obtain the convergent solution.
                var inverseSolverSettings = new InverseSolverSettings(group,
                    resolvedInverseSolverSettings.InitialJointPositions, new Target(new CompositeFrame(new ReferencedFrame(originalFrame)), null));

                // The root's location comes from the same forward state; if it is null, RootFrame
                // keeps whatever the settings default to.
                var origin = solvedRobotState.KinematicGraph.LocationFromForwardSolver(group.Root, solvedRobotState);

                // As the group is explicitly constrained position wise we set the root at it's current
                // position. 
                if (origin != null)
                    inverseSolverSettings.RootFrame = new DualQuaternion(origin);

                //Not ideal
                inverseSolverSettings.TargetConstraints.IsPositionFree = true;

                // Because IsPositionFree is set, the solver may move the position to reach the
                // frame, so the stored endpoint can differ from originalFrame.
                group.SolveInverseKinematics(inverseSolverSettings, out var inverseSolverResults);

                //The offset is defined relative to the outcome of the multiarm Fk/Ik
                var forwardSolverSettings = new ForwardSolverSettings(group,
                    inverseSolverResults.JointPositions, origin, true);

                // The inverse solution's joints are fed back into forward kinematics from the same
                // origin to obtain the actual reached endpoint.
                group.ForwardSolver.Solve<MatrixFrame>(forwardSolverSettings, out var fkResults);

                var joints = inverseSolverResults.GetJointPositions(group);
                var endPoint = fkResults.GetEndPoint<MatrixFrame>(group);
                // Unlike the other branches, this Frame also carries the solved joint positions.
                Frame = new CompositeFrame(new ReferencedFrame(endPoint), joints);
            }
            else if (group.PositionerType == PositionerType.Prismatic)
            {
                // The prismatic path passes the aligned frame and every waypoint through
                // OffsetTargetResolver with a zero-metre offset.
                Frame = OffsetTargetResolver.OffsetFrameResolver(resolvedInverseSolverSettings,
                    new CompositeFrame(new ReferencedFrame(originalFrame)), (m)0d);

                if (frames != null)
                {
                    Waypoints = waypointFrames.Select(f =>
                        OffsetTargetResolver.OffsetFrameResolver(resolvedInverseSolverSettings,
                            new CompositeFrame(new ReferencedFrame(f)), (m)0d)).ToList();
                }
            }
            else
            {
                //Define it as the new, frame aligned target:
                Frame = new CompositeFrame(new ReferencedFrame(originalFrame));

                if (frames != null)
                {
                    // Without a positioner, each aligned waypoint is wrapped directly, with no
                    // further solving.
                    Waypoints = waypointFrames.Select(f => new CompositeFrame(new ReferencedFrame(f))).ToList();
                }
            }

            // Every path that does not throw marks the resolver as solved and returns true.
            IsSolved = true;

            return true;
        }

        public override Target Clone()
        {
            return new FrameAlignedTargetResolver(this);
        }

        private static ArgumentInvalidAlert NoTargetFoundAlert(Identifier primaryIdentity) =>
            new ArgumentInvalidAlert("No Target Found",
                $"No target found, primary mechanism {primaryIdentity?.Alias} " +
                $"need either explicitly defined target or a secondary group of mechanism to define it");

        public override bool Equals(TargetResolver other)
        {
            // A non-matching resolver type becomes null here and is handled by the typed overload.
            return Equals(other as FrameAlignedTargetResolver);
        }

        public bool Equals(FrameAlignedTargetResolver other)
        {
            // Static Equals on the reference members treats two nulls as equal; the base
            // comparison runs first.
            return base.Equals(other) && Equals(ReferencedTarget, other.ReferencedTarget)
                                      && Equals(StaticFrame, other.StaticFrame)
                                      && Equals(Offset, other.Offset)
                                      && IsOffsetRelative.Equals(other.IsOffsetRelative);
        }
    }
}
