using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using RENDALOR.Alerts;
using RENDALOR.Kinematics;
using RENDALOR.Motion.Settings;
using RENDALOR.Motion.Validation;
using RENDALOR.Objects;
using RENDALOR.Spatial;
using Newtonsoft.Json;

namespace RENDALOR.Motion.Discretization
{
    /// <summary>
    /// The state of a kinematic actor at a target: its joint positions, the positions of its
    /// active end point, flange and base, and the reference the target is programmed in.
    /// </summary>
    [DataContract]
    public class KinematicState : IEquatable<KinematicState>
    {
        /// <summary>
        /// Creates a kinematic state.
        /// </summary>
        /// <param name="kinematicActor">The kinematic graph in that state.</param>
        /// <param name="motionSpace">The space of the motion reaching the state.</param>
        /// <param name="jointPositions">The joint positions of the actor.</param>
        /// <param name="activeEndpointPosition">The position of the active end point, in world coordinates.</param>
        /// <param name="reference">The reference of the target, if any.</param>
        /// <param name="referencePosition">The position of the reference, in world coordinates.</param>
        /// <param name="baseLocation">The position of the base of the actor, in world coordinates.</param>
        /// <param name="notifications">The alerts raised while solving the state.</param>
        [JsonConstructor]
        public KinematicState(KinematicGraph kinematicActor, MotionSpace motionSpace, JointPositions jointPositions,
            MatrixFrame activeEndpointPosition, Reference reference = null, MatrixFrame referencePosition = null,
            MatrixFrame baseLocation = null, List<Alert> notifications = null)
        {
            KinematicActor = kinematicActor;
            MotionSpace = motionSpace;
            JointPositions = jointPositions;
            ActiveEndpointPosition = activeEndpointPosition;
            Reference = reference;
            ReferencePosition = referencePosition;
            ActorBasePosition = baseLocation ?? kinematicActor?.BaseLocation;
            Notifications = notifications ?? new List<Alert>();

            RelativeActiveEndpointPosition = referencePosition == null || activeEndpointPosition == null
                ? activeEndpointPosition
                : activeEndpointPosition.RelativeTo(referencePosition);

        }

        /// <summary>
        /// The kinematic graph in that state.
        /// </summary>
        public KinematicGraph KinematicActor { get; }

        /// <summary>
        /// The space of the motion reaching the state.
        /// </summary>
        [DataMember]
        public MotionSpace MotionSpace { get; }

        /// <summary>
        /// The joint positions of the actor.
        /// </summary>
        [DataMember]
        public JointPositions JointPositions { get; }

        /// <summary>
        /// The position of the active end point, in world coordinates.
        /// </summary>
        [DataMember]
        public MatrixFrame ActiveEndpointPosition { get; }

        /// <summary>
        /// The position of the flange of the actor, in world coordinates.
        /// </summary>
        public MatrixFrame FlangePosition => _flangePosition ??= KinematicActor?.GetFlangePositionFromActiveEndPointLocation(ActiveEndpointPosition);

        private MatrixFrame _flangePosition;

        /// <summary>
        /// The reference of the target, if any.
        /// </summary>
        [DataMember]
        public Reference Reference { get; }

        /// <summary>
        /// The position of the reference, in world coordinates.
        /// </summary>
        [DataMember]
        public MatrixFrame ReferencePosition { get; }

        /// <summary>
        /// The position of the active end point relative to the reference.
        /// </summary>
        public MatrixFrame RelativeActiveEndpointPosition { get; }

        /// <summary>
        /// The position of the base of the actor, in world coordinates.
        /// </summary>
        [DataMember]
        public MatrixFrame ActorBasePosition { get; }

        /// <summary>
        /// The alerts raised while solving the state.
        /// </summary>
        [DataMember]
        public List<Alert> Notifications { get; }

        /// <summary>
        /// A target reaching this state: the end point position in its reference, with the joint
        /// positions.
        /// </summary>
        public Target ToTarget()
        {
            var frame = Reference != null
                ? new ReferencedFrame(Reference, RelativeActiveEndpointPosition)
                : new ReferencedFrame(ActiveEndpointPosition);

            return new Target(new CompositeFrame(frame, JointPositions));
        }

        /// <summary>
        /// Compares the state with another and gathers all mismatches; returns true only when
        /// none were found.
        /// </summary>
        public bool Validate(string parentIdentifier, KinematicState other, TestTolerances testTolerances, out List<Exception> exceptions)
        {
            exceptions = new List<Exception>();

            if (other == null)
            {
                exceptions.Add(new Exception($"{parentIdentifier}, expected a kinematic state but found null."));
                return false;
            }

            if (!Validation.Helpers.ValidateSpace(parentIdentifier + ".MotionSpace", MotionSpace, other.MotionSpace, out var currentExceptions))
                exceptions.AddRange(currentExceptions);

            if (!Validation.Helpers.ValidateReference(parentIdentifier + ".Reference", Reference, other.Reference, out currentExceptions))
                exceptions.AddRange(currentExceptions);

            if (!Validation.Helpers.ValidateJointPositions(parentIdentifier + ".JointPositions", JointPositions, other.JointPositions, testTolerances.JointPositionsTolerance, out currentExceptions))
                exceptions.AddRange(currentExceptions);

            if (!Validation.Helpers.ValidateMatrixFrame(parentIdentifier + ".ActiveEndpointPosition", ActiveEndpointPosition, other.ActiveEndpointPosition, testTolerances.PositionTolerance, testTolerances.RotationTolerance, out currentExceptions))
                exceptions.AddRange(currentExceptions);

            if (!Validation.Helpers.ValidateMatrixFrame(parentIdentifier + ".RelativeActiveEndpointPosition", RelativeActiveEndpointPosition, other.RelativeActiveEndpointPosition, testTolerances.PositionTolerance, testTolerances.RotationTolerance, out currentExceptions))
                exceptions.AddRange(currentExceptions);

            if (!Validation.Helpers.ValidateAlerts(parentIdentifier + ".Notifications", Notifications, other.Notifications, out currentExceptions))
                exceptions.AddRange(currentExceptions);

            return exceptions.Count == 0;
        }

        public bool Equals(KinematicState other)
        {
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;

            return MotionSpace == other.MotionSpace
                   && Equals(Reference, other.Reference)
                   && Equals(JointPositions, other.JointPositions)
                   && Equals(ActiveEndpointPosition, other.ActiveEndpointPosition)
                   && Equals(ReferencePosition, other.ReferencePosition)
                   && Equals(ActorBasePosition, other.ActorBasePosition);
        }

        public override bool Equals(object obj) => Equals(obj as KinematicState);

        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = (int)MotionSpace;
                hashCode = (hashCode * 397) ^ (JointPositions != null ? JointPositions.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (ActiveEndpointPosition != null ? ActiveEndpointPosition.GetHashCode() : 0);
                return hashCode;
            }
        }
    }
}
