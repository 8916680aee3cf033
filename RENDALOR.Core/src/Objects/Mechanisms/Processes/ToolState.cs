/*
 * Captures a tool's motion snapshot: which end point is active, where it sits, and its linear and
 * angular speeds and accelerations. The public constructor takes the end point position from the
 * mechanism when none is given, then passes everything to a private JSON constructor that also
 * settles the active end point. Properties raise change notifications only when a value differs.
 * TryAssign writes only the active end point back onto a tool, and GetProperties unpacks a state
 * through null-conditional reads.
 */
using RENDALOR.Alerts;
using RENDALOR.Spatial;
using RENDALOR.Units.Acceleration;
using RENDALOR.Units.Speed;
using Newtonsoft.Json;
using QuikGraph;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RENDALOR.Objects.Mechanisms.Processes
{
    [DataContract]
    public class ToolState : StateBase<Tool>, IIdentifiable, RENDALOR.Alerts.INotificationSource, System.IEquatable<IIdentifiable>, System.IEquatable<Identifier>, IState<Tool>, System.IEquatable<ToolState>, IState, IToolState
    {

        /// <summary>
        /// Each output is read through the null-conditional operator, so a null state or a state
        /// without an end point position gives empty outputs instead of throwing; the absolute
        /// position comes from LocationInWorld, the relative one from the frame, and the reference
        /// from the frame's host.
        /// </summary>
        public static void GetProperties([Reflection.Attributes.Default] ToolState state, out Spatial.MatrixFrame absolutePosition, out Spatial.MatrixFrame relativePosition, out Reference reference, out LinearSpeed positionSpeed, out LinearAcceleration positionAcceleration, out AngularSpeed orientationVelocity, out AngularAcceleration orientationAcceleration, out List<Alert> notification)
        {
            absolutePosition = state?.EndPointPosition?.LocationInWorld(false);
            relativePosition = state?.EndPointPosition?.Frame;
            reference = state?.EndPointPosition?.Host;

            positionSpeed = state?.PositionSpeed;
            positionAcceleration = state?.LinearAcceleration;
            orientationVelocity = state?.OrientationVelocity;
            orientationAcceleration = state?.OrientationAcceleration;
            notification = state?.Notifications;
        }


        /// <summary>
        /// The source is cast to Tool with as, so a mechanism that is not a Tool reaches the base
        /// as null; in that case the active end point stays null even when an activeEndPoint
        /// argument was given. Fields are set directly here, so no change notification fires during
        /// construction.
        /// </summary>
        [JsonConstructor]
        private ToolState(Mechanism source, Connection activeEndPoint, ReferencedFrame endPointPosition = default, MeterPerSecond positionSpeed = default, RadiansPerSecond orientationVelocity = default, MeterPerSecondSquared linearAcceleration = default, RadianPerSecondSquared orientationAcceleration = default, IEnumerable<Alert> notifications = null, DateTime? timestamp = null) : base(source as Tool, null, notifications, timestamp)
        {
            // The active end point is taken from the activeEndPoint argument, or read from the
            // source tool when that argument is null.
            this.activeEndPoint = Source is null ? null : activeEndPoint ?? Source.ActiveEndPoint;
            this.endPointPosition = endPointPosition;
            this.positionSpeed = positionSpeed;
            this.orientationVelocity = orientationVelocity;
            this.linearAcceleration = linearAcceleration;
            this.orientationAcceleration = orientationAcceleration;
        }

        /// <summary>
        /// State of the mechanism's tool. Without an end point position given, the present world
        /// location of the mechanism's active end point is taken, in its neutral pose when asked.
        /// </summary>
        public ToolState(Mechanism source, bool neutral = false, ReferencedFrame endPointPosition = null, MeterPerSecond positionSpeed = default, RadiansPerSecond orientationVelocity = default, MeterPerSecondSquared linearAcceleration = default, RadianPerSecondSquared orientationAcceleration = default)
            : this(source, null, endPointPosition ?? GetEndPointPosition(source, neutral), positionSpeed, orientationVelocity, linearAcceleration, orientationAcceleration)
        {
        }

        /// <summary>
        /// Returns null when the source is null or reports no active end point location, leaving
        /// the state without an end point position; otherwise the location is wrapped in a new
        /// ReferencedFrame.
        /// </summary>
        private static ReferencedFrame GetEndPointPosition(Mechanism source, bool neutral)
        {
            var location = source?.GetActiveEndPointLocation(neutral, true);
            return location != null ? new ReferencedFrame(location) : null;
        }

        /// <summary>
        /// This setter and the ones below raise OnPropertyChanged only when the new value differs;
        /// this one compares with Object.Equals, the others with the != operator.
        /// </summary>
        [DataMember]
        public Connection ActiveEndPoint { get => activeEndPoint; protected set { if (!System.Object.Equals(this.activeEndPoint, value)) { { this.activeEndPoint = value; OnPropertyChanged(); } } } }

        [DataMember]
        public ReferencedFrame EndPointPosition { get => endPointPosition; protected set { if (this.endPointPosition != value) { { this.endPointPosition = value; OnPropertyChanged(); } } } }

        [DataMember]
        public MeterPerSecond PositionSpeed { get => positionSpeed; protected set { if (this.positionSpeed != value) { { this.positionSpeed = value; OnPropertyChanged(); } } } }

        [DataMember]
        public RadiansPerSecond OrientationVelocity { get => orientationVelocity; protected set { if (this.orientationVelocity != value) { { this.orientationVelocity = value; OnPropertyChanged(); } } } }

        [DataMember]
        public MeterPerSecondSquared LinearAcceleration { get => linearAcceleration; protected set { if (this.linearAcceleration != value) { { this.linearAcceleration = value; OnPropertyChanged(); } } } }

        [DataMember]
        public RadianPerSecondSquared OrientationAcceleration { get => orientationAcceleration; protected set { if (this.orientationAcceleration != value) { { this.orientationAcceleration = value; OnPropertyChanged(); } } } }

        /// <summary>
        /// A state is valid only while its Source is not null; for example, one built from a
        /// mechanism that is not a Tool is invalid.
        /// </summary>
        public override bool IsValid => !(this.Source is null);

        /// <summary>
        /// A null tool returns false and changes nothing. Only the active end point is applied,
        /// with permanent persistence; position, speeds and accelerations are not written back to
        /// the tool.
        /// </summary>
        public override bool TryAssign(Tool item)
        {
            if (item is null)
                return false;
            item.SetActiveEndPoint(ActiveEndPoint, Graphs.Persistence.Permanent);
            return true;
        }

        public override bool Equals(object other) => this.Equals(other as ToolState);

        /// <summary>
        /// After a reference-equality shortcut, two states are equal only when the base state and
        /// all six fields match; end point and position are compared with Object.Equals, so two
        /// nulls count as equal.
        /// </summary>
        public bool Equals(ToolState other)
            => (!(other is null)) && (object.ReferenceEquals(this, other) || (base.Equals(other) && object.Equals(this.ActiveEndPoint, other.ActiveEndPoint) && Object.Equals(this.EndPointPosition, other.EndPointPosition) && this.PositionSpeed.Equals(other.PositionSpeed) && this.OrientationVelocity.Equals(other.OrientationVelocity) && this.LinearAcceleration.Equals(other.LinearAcceleration) && this.OrientationAcceleration.Equals(other.OrientationAcceleration)));

        /// <summary>
        /// Backing fields for the properties above; the constructor writes them directly, bypassing
        /// the setters' change notifications.
        /// </summary>
        private Connection activeEndPoint;
        private ReferencedFrame endPointPosition;
        private MeterPerSecond positionSpeed;
        private RadiansPerSecond orientationVelocity;
        private MeterPerSecondSquared linearAcceleration;
        private RadianPerSecondSquared orientationAcceleration;
    }
}
