/*
 * Captures the export data of one solved motion action's target: the frames in the reference, the
 * world and the actor base, plus joint positions mapped to the actor. One path reads the single
 * waypoint of an arc motion. It prefers the solved waypoint, can force the arc midpoint, and
 * samples the timeline at the waypoint's parameter for the world and base frames. The other path
 * reads the solved, validated kinematic state and falls back for joint positions. Equality
 * compares every field, and the hash combines the same fields.
 */
using System.Collections.Generic;
using System.Linq;

using JetBrains.Annotations;

namespace RENDALOR.Linguistics.DataExtraction
{
    using JointPositions        = RENDALOR.Motion.JointPositions;
    using MatrixFrame           = RENDALOR.Spatial.MatrixFrame;
    using ExtendedObjects       = Objects.Reference;
    using ReferencedFrame       = RENDALOR.Spatial.ReferencedFrame;
    using Motion;
    using RENDALOR.Spatial.Curves;

    public class Target : Identified,
                          System.IEquatable<Target>
    {
        /// <summary>
        /// On the arc path this holds the waypoint; otherwise it holds the target settings, or the
        /// solved target when a resolver had no Cartesian frame.
        /// </summary>
        public readonly object Creator;
        public MatrixFrame FrameInReference { get; }
        public MatrixFrame FrameInWorld { get; }
        public MatrixFrame FrameInBase { get; }
        public RENDALOR.Units.IJointPosition[] MappedJointPositions { get; }

        #region Instantiate
        public Target(RENDALOR.Procedures.Actions.MotionAction action,
                      bool arcWaypoint,
                      bool ensureArcMiddle = false)
            : base(action.Settings.Target.Identity.Alias)
        {
            // Both paths depend on solved data, so unsolved actions are rejected before anything
            // is read.
            if (action.SolvedState == null)
                throw new System.NotSupportedException("Cannot extract export data from unsolved actions.");

            if (arcWaypoint)
            {
                if (!Helpers.IsArc(action.Settings?.Target))
                    throw new System.NotSupportedException($"Cannot extract an arc waypoint from a non-arc motion {action}.");

                // SingleOrDefault gives null for no waypoint, which leads to the exception below;
                // more than one waypoint throws InvalidOperationException.
                var waypoint    = action.Settings?.Target?.Waypoints?.SingleOrDefault();
                if (waypoint?.CartesianFrame is null) throw new System.NotSupportedException($"No waypoint frame found in motion {action}.");

                Creator         = waypoint;
                // Replaces the motion target's alias given to the base constructor with the
                // waypoint's own alias.
                Identity.Alias          = waypoint.Identity.Alias;
                var extractedWaypoint   = waypoint.Clone();
                var waypointQuery   = action.SolvedSettings?.Target?.Waypoints?.SingleOrDefault();
                // The solved waypoint is used only when it carries both a Cartesian and a joint
                // frame.
                if (waypointQuery?.CartesianFrame != null && waypointQuery.JointFrame != null)
                    extractedWaypoint = waypointQuery.Clone();

                // The cast throws InvalidCastException if the geometry primitive is not an Arc.
                var arc             = (Arc) action.Geometry.Primitive;
                // The parameter is 0.5 when the midpoint is forced; otherwise the arc
                // reparametrizes at the waypoint position, and the timeline is sampled at that
                // same value.
                var mu              = ensureArcMiddle 
                    ? 0.5 
                    : arc.Reparametrize(extractedWaypoint.CartesianFrame.Frame.Position);
                var toSample = action.Timeline.GetInterpolatedSampleAt(mu, false);
                // A forced midpoint rebuilds the waypoint frame from the arc's position and
                // rotation at 0.5, keeping the original host.
                if (ensureArcMiddle)
                    extractedWaypoint.CartesianFrame = new ReferencedFrame(extractedWaypoint.CartesianFrame.Host,
                                                                           new MatrixFrame(arc.PositionAt(mu), new RENDALOR.Spatial.RotationMatrix(arc.RotationAt(mu))),
                                                                           false);
                // Sampled joints are needed when the midpoint is forced, because the stored joints
                // belong to the waypoint, or when no joint frame exists.
                if (ensureArcMiddle || extractedWaypoint.JointFrame == null)
                    extractedWaypoint.JointFrame = toSample.JointPositions;

                FrameInReference = extractedWaypoint.CartesianFrame.Frame;
                FrameInWorld    = toSample.ProgrammedPosition;
                FrameInBase     = FrameInWorld.RelativeTo(toSample.ActorBasePosition);
                MappedJointPositions        = Helpers.GetMappedJointPositions(action.Actor, extractedWaypoint.JointFrame);
            }
            else
            {
                var target = action.Settings.Target;
                // A TargetResolver with no Cartesian frame has nothing to export, so the solved
                // target stands in for it and becomes Creator.
                if (target is Motion.Settings.Kinematics.TargetResolver && target.Frame?.CartesianFrame == null)
                    target = action.SolvedSettings.Target;

                var fullSolutionState               = action.SolvedState.ValidatedKinematicState;
                FrameInReference = fullSolutionState.RelativeActiveEndpointPosition;
                FrameInWorld    = fullSolutionState.ActiveEndpointPosition;
                FrameInBase     = fullSolutionState.ActiveEndpointPosition.RelativeTo(fullSolutionState.ActorBasePosition);

                // Joint positions fall back from the validated state to the transitional state. If
                // the count then differs from the actor's degrees of freedom, as with 7 values on
                // a 6-axis actor, the solved target's joint frame is used instead.
                JointPositions waypointTargetState = fullSolutionState.JointPositions;
                if (waypointTargetState == null)
                    waypointTargetState = action.SolvedState.TransitionalKinematicState.JointPositions;
                if (waypointTargetState.Count != action.Actor.DegreesOfFreedom)
                    waypointTargetState = action.SolvedSettings.Target.Frame?.JointFrame;
                MappedJointPositions        = Helpers.GetMappedJointPositions(action.Actor, waypointTargetState);

                Creator                     = target;
            }
        }
        public Target([NotNull] RENDALOR.Procedures.Actions.MotionAction action)
            : this(action, false)
        {
        }
        #endregion
        #region Instance Methods
            public bool Equals(Target other)
            {
                if (other == null) return false;
                if (ReferenceEquals(this, other)) return true;

                return Equals(FrameInReference, other.FrameInReference)
                       && Creator == other.Creator
                       && Equals(Identity.Alias, other.Identity.Alias)
                       && Equals(FrameInWorld, other.FrameInWorld)
                       && Equals(FrameInBase, other.FrameInBase)
                       && Enumerable.SequenceEqual(MappedJointPositions, other.MappedJointPositions);
            }

            public override bool Equals(object other)
            {
                // As in Reference, the record also equals its own Creator object.
                if (ReferenceEquals(Creator, other))
                    return true;
                else
                    return Equals(other as Target);
            }

            public override int GetHashCode()
            {
                unchecked
                {
                    // Each field is folded in by multiplying and adding; unchecked lets the
                    // arithmetic wrap instead of throwing on overflow.
                    int hashCode = 1728857777;

                    hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(this.Identity.Alias);

                    hashCode = hashCode * -1521134295 + EqualityComparer<object>.Default.GetHashCode(this.Creator);
                    hashCode = hashCode * -1521134295 + EqualityComparer<MatrixFrame>.Default.GetHashCode(this.FrameInReference);
                    hashCode = hashCode * -1521134295 + EqualityComparer<MatrixFrame>.Default.GetHashCode(this.FrameInWorld);
                    hashCode = hashCode * -1521134295 + EqualityComparer<MatrixFrame>.Default.GetHashCode(this.FrameInBase);
                    // Joint positions are hashed element by element, matching the element
                    // comparison in Equals.
                    if (this.MappedJointPositions != null)
                        foreach (var jointPosition in this.MappedJointPositions)
                            hashCode = hashCode * -1521134295 + EqualityComparer<RENDALOR.Units.IJointPosition>.Default.GetHashCode(jointPosition);
                    return hashCode;
                }
            }
        #endregion
    }
}
