/*
 * Holds the kinematic states a motion target passes through while being planned, from programmed
 * through transitional and validated to tool-orientation-resolved and configuration-resolved,
 * together with alerts from target solving and path solving. The two alert lists are merged into a
 * grouped Notifications list and a highest NotificationLevel, both computed lazily on first read
 * and cached in private fields. UpdatePathSolvingNotificationsFromTimeline replaces the path
 * alerts from a motion timeline and clears both caches so the next read recomputes them. Validate
 * compares this instance, as the expected state, against another field by field and gathers every
 * mismatch instead of stopping at the first.
 */
using RENDALOR.Alerts;
using RENDALOR.Motion.Planning;
using RENDALOR.Motion.Validation;
using RENDALOR.Reflection.Attributes;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace RENDALOR.Motion.Discretization
{
    [DataContract]
    public partial class TargetState : INotificationSource, ICloneable<TargetState>, IEquatable<TargetState>
    {
        /// <summary>
        /// Cache for Notifications; null means not yet built, and it is reset to default whenever
        /// the path alerts are replaced.
        /// </summary>
        private List<Alert> _notifications;

        /// <summary>
        /// Splits a target state into its seven parts as out values, giving null for every output
        /// when targetState is null, since each read goes through the null-conditional operator.
        /// </summary>
        public static void GetProperties(
            [DefaultAttribute(null)] TargetState targetState,
            out KinematicState programmedKinematicState,
            out KinematicState transitionalKinematicState,
            out KinematicState validatedKinematicState,
            out KinematicState resolvedToolOrientation,
            out KinematicState resolvedConfiguration,
            out List<Alert> targetSolvingNotifications,
            out List<Alert> pathSolvingNotifications)
        {
            programmedKinematicState = targetState?.ProgrammedKinematicState;
            transitionalKinematicState = targetState?.TransitionalKinematicState;
            validatedKinematicState = targetState?.ValidatedKinematicState;
            resolvedToolOrientation = targetState?.ResolvedToolOrientation;
            resolvedConfiguration = targetState?.ResolvedConfiguration;
            targetSolvingNotifications = targetState?.TargetSolvingNotifications;
            pathSolvingNotifications = targetState?.PathSolvingNotifications;
        }

        /// <summary>
        /// The programmed kinematic state of the motion, which has to be planned.
        /// </summary>
        [DataMember]
        public KinematicState ProgrammedKinematicState { get; internal set; }

        /// <summary>
        /// The transitional kinematic state of the motion, which satisfies the constraints and formulation to be planned.
        /// </summary>
        [DataMember]
        public KinematicState TransitionalKinematicState { get; internal set; }

        /// <summary>
        /// The validated kinematic state of the motion, which is verified by solving motion, but tool orientation and device configuration are not resolved.
        /// </summary>
        [DataMember]
        public KinematicState ValidatedKinematicState { get; internal set; }

        /// <summary>
        /// The solved kinematic state of the motion, which is verified by solving motion including tool orientation resolving, but device configuration is not resolved.
        /// </summary>
        [DataMember]
        public KinematicState ResolvedToolOrientation { get; internal set; }

        /// <summary>
        /// The final kinematic state of the motion, which is verified by solving motion including tool orientation and device configuration resolving.
        /// </summary>
        [DataMember]
        public KinematicState ResolvedConfiguration { get; internal set; }

        /// <summary>
        /// The target solving notifications.
        /// </summary>
        [DataMember]
        public List<Alert> TargetSolvingNotifications { get; private set; }

        /// <summary>
        /// The path solving notifications.
        /// </summary>
        [DataMember]
        public List<Alert> PathSolvingNotifications { get; private set; }

        /// <inheritdoc cref="INotificationSource.Notifications"/>
        public List<Alert> Notifications
            => _notifications ??= GetAllNotifications();

        /// <summary>
        /// (AlertLevel)(-1) marks the cached severity as not yet computed; NotificationLevel fills
        /// it from Notifications on first read and returns the stored value afterwards, and
        /// UpdatePathSolvingNotificationsFromTimeline puts the marker back.
        /// </summary>
        private AlertLevel _severity = (AlertLevel)(-1);
        /// <inheritdoc cref="INotificationSource.NotificationLevel"/>
        public AlertLevel NotificationLevel
            => _severity == (AlertLevel)(-1) && Notifications != null
                ? (_severity = Notifications.GetHighestNotificationSeverity())
                : _severity;

        /// <summary>
        /// Delegates to the constructor that takes another TargetState.
        /// </summary>
        public TargetState Clone()
            => new TargetState(this);

        /// <summary>
        /// Updates the <see cref="PathSolvingNotifications"/> based on errors comming from timeline.
        /// </summary>
        /// <param name="motionTimeline">The motion timeline.</param>
        internal void UpdatePathSolvingNotificationsFromTimeline(MotionTimeline motionTimeline)
        {
            // Both caches are cleared before the path alerts change, otherwise Notifications and
            // NotificationLevel would keep returning values built from the old lists.
            _notifications = default;
            _severity = (AlertLevel)(-1);

            IEnumerable<Alert> errors = default;

            // With a null timeline, or null TrajectorySamples, errors stays null; otherwise every
            // sample's alerts are flattened and only those whose integer severity is above Warning
            // are kept, so warnings and lower levels never reach PathSolvingNotifications.
            if (motionTimeline is not null)
                errors
                    = motionTimeline.TrajectorySamples?
                    .SelectMany(s => s.Notifications)
                    .Where(n => ((int)n.Severity) > ((int)AlertLevel.Warning));

            // The filtered alerts are grouped before being stored.
            PathSolvingNotifications
                = errors
                .GroupNotifications();
        }

        /// <summary>
        /// Builds a fresh list so neither stored alert list is modified; target alerts come before
        /// path alerts, a null list is skipped, and with both null an empty list is grouped.
        /// </summary>
        private List<Alert> GetAllNotifications()
        {
            var notifications
                = new List<Alert>();

            if (TargetSolvingNotifications is not null)
                notifications.AddRange(TargetSolvingNotifications);
            if (PathSolvingNotifications is not null)
                notifications.AddRange(PathSolvingNotifications);

            return AlertHelpers.GroupNotifications(notifications);
        }

        /// <summary>
        /// Reference-equal instances are equal at once; otherwise all seven members must match
        /// through object.Equals. For the two List&lt;Alert&gt; members that means reference
        /// equality, because List&lt;T&gt; does not override Equals, so separately built lists with
        /// the same alerts compare unequal unless both are null.
        /// </summary>
        public bool Equals(
            TargetState other)
            => other != null &&
               (ReferenceEquals(this, other) ||
                object.Equals(TransitionalKinematicState, other.TransitionalKinematicState)
               && object.Equals(ProgrammedKinematicState, other.ProgrammedKinematicState)
               && object.Equals(ResolvedConfiguration, other.ResolvedConfiguration)
               && object.Equals(ValidatedKinematicState, other.ValidatedKinematicState)
               && object.Equals(ResolvedToolOrientation, other.ResolvedToolOrientation)
               && object.Equals(TargetSolvingNotifications, other.TargetSolvingNotifications)
               && object.Equals(PathSolvingNotifications, other.PathSolvingNotifications));

        /// <summary>
        /// Treats this instance as the expected state and other as the result, runs every check and
        /// appends each failure to exceptions, returning true only when none were found;
        /// identifiers are dotted paths, so parentIdentifier "Target" yields
        /// "Target.ProgrammedKinematicState".
        /// </summary>
        public bool Validate(
            string parentIdentifier,
            TargetState other,
            TestTolerances testTolerances,
            out List<Exception> exceptions)
        {
            exceptions = new List<Exception>();

            // The first three states are validated with no null check, so this instance needs all
            // of them set before calling.
            if (!ProgrammedKinematicState.Validate(
                parentIdentifier: $"{parentIdentifier}.{nameof(ProgrammedKinematicState)}",
                other: other.ProgrammedKinematicState,
                testTolerances: testTolerances,
                exceptions: out var currentExceptions))
                exceptions.AddRange(currentExceptions);

            if (!TransitionalKinematicState.Validate(
                parentIdentifier: $"{parentIdentifier}.{nameof(TransitionalKinematicState)}",
                other: other.TransitionalKinematicState,
                testTolerances: testTolerances,
                exceptions: out currentExceptions))
                exceptions.AddRange(currentExceptions);

            if (!ValidatedKinematicState.Validate(
                parentIdentifier: $"{parentIdentifier}.{nameof(ValidatedKinematicState)}",
                other: other.ValidatedKinematicState,
                testTolerances: testTolerances,
                exceptions: out currentExceptions))
                exceptions.AddRange(currentExceptions);

            // Tool orientation may be unresolved: both null passes, a null on only one side adds a
            // descriptive exception, and the nested comparison runs only when this side is set.
            if (ResolvedToolOrientation == null && other.ResolvedToolOrientation != null)
                exceptions.Add(new Exception($"{parentIdentifier}.{nameof(ResolvedToolOrientation)}, " +
                    $"expecting null but found resolved tool orientation."));
            if (ResolvedToolOrientation != null && other.ResolvedToolOrientation == null)
                exceptions.Add(new Exception($"{parentIdentifier}.{nameof(ResolvedToolOrientation)}, " +
                    $"expecting resolved tool orientation but found null."));
            if (ResolvedToolOrientation is not null && !ResolvedToolOrientation.Validate(
                parentIdentifier: $"{parentIdentifier}.{nameof(ResolvedToolOrientation)}",
                other: other.ResolvedToolOrientation,
                testTolerances: testTolerances,
                exceptions: out currentExceptions))
                exceptions.AddRange(currentExceptions);

            // Same null handling as for tool orientation, applied to the resolved configuration.
            if (ResolvedConfiguration == null && other.ResolvedConfiguration != null)
                exceptions.Add(new Exception($"{parentIdentifier}.{nameof(ResolvedConfiguration)}, " +
                    $"expecting null but found resolved configuration."));
            if (ResolvedConfiguration != null && other.ResolvedConfiguration == null)
                exceptions.Add(new Exception($"{parentIdentifier}.{nameof(ResolvedConfiguration)}, " +
                    $"expecting resolved configuration but found null."));
            if (ResolvedConfiguration is not null && !ResolvedConfiguration.Validate(
                parentIdentifier: $"{parentIdentifier}.{nameof(ResolvedConfiguration)}",
                other: other.ResolvedConfiguration,
                testTolerances: testTolerances,
                exceptions: out currentExceptions))
                exceptions.AddRange(currentExceptions);

            // Alert lists are compared through the shared helper, this instance's list passed as
            // expected and other's as resulting.
            if (!Validation.Helpers.ValidateAlerts(
                parentIdentifier: $"{parentIdentifier}.{nameof(TargetSolvingNotifications)}",
                expectedAlerts: TargetSolvingNotifications,
                resultingAlerts: other.TargetSolvingNotifications,
                errors: out currentExceptions))
                exceptions.AddRange(currentExceptions);

            if (!Validation.Helpers.ValidateAlerts(
                parentIdentifier: $"{parentIdentifier}.{nameof(PathSolvingNotifications)}",
                expectedAlerts: PathSolvingNotifications,
                resultingAlerts: other.PathSolvingNotifications,
                errors: out currentExceptions))
                exceptions.AddRange(currentExceptions);

            return exceptions.Count == 0;
        }
    }
}
