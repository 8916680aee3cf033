/*
 * Base for states captured from an identifiable source. It records the source, the source's
 * identity, a timestamp that defaults to the current UTC time, and a copied list of alerts.
 * Validity and source identity raise property-change notifications only when their value actually
 * changes. Equality combines the base identity comparison with a match on source identity and
 * timestamp, and the hash code mixes the same three parts. Derived classes supply TryAssign(T),
 * and the object overload forwards to it only for items of type T.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using RENDALOR.Alerts;
using RENDALOR.Helpers;

namespace RENDALOR.Objects
{
    [DataContract]
    public abstract class StateBase<T> : Identified, IState<T> where T : IIdentifiable
    {
        private   AlertLevel _severity = AlertLevel.Unknown;
        private   Identifier _sourceIdentity;
        private   bool       _valid;

        protected StateBase(T source, Identifier identity = null, IEnumerable<Alert> notifications = null, DateTime? timestamp = null) : base(identity)
        {
            // ToList copies the caller's sequence, so later changes to it do not reach this state;
            // a null sequence becomes an empty list.
            Notifications  = notifications != null ? notifications.ToList() : new List<Alert>();
            Timestamp      = timestamp.GetValueOrDefault(DateTime.UtcNow);
            Source = source;
            // A null source leaves the source identity null.
            SourceIdentity = Source?.Identity;
        }

        public T Source { get; }

        [DataMember]
        public Identifier SourceIdentity
        {
            get => _sourceIdentity;
            private set
            {
                // Assigning an equal value returns early, so no change notification is raised.
                if (_sourceIdentity == value)
                    return;


                _sourceIdentity = value;
                OnPropertyChanged(nameof(SourceIdentity));
            }
        }

        [DataMember]
        public DateTime Timestamp { get; }
        
        [DataMember]
        public List<Alert> Notifications { get; }

        public AlertLevel NotificationLevel
        {
            get
            {
                // A cached level whose integer value is not -1 is returned as is; otherwise the
                // level is computed from the notifications and stored.
                if ((int) _severity != -1)
                    return _severity;

                if (Notifications != null)
                    _severity = AlertHelpers.GetHighestNotificationSeverity(this);
                return _severity;
            }
        }

        public abstract bool TryAssign(T item);

        public virtual bool IsValid
        {
            get => _valid;
            protected set
            {
                if (_valid == value)
                    return;
                _valid = value;
                OnPropertyChanged(nameof(IsValid));
            }
        }

        public override string ToString()
        {
            // The type name is converted to Pascal convention and followed by the timestamp in
            // brackets.
            var typeName = GetType().Name.ApplyStringConvention(StringConvention.Pascal);
            return $"{typeName} [{Timestamp}]";
        }

        public bool TryAssign(object item)
        {
            // Items that are not of type T, and any item offered while the state is invalid,
            // return false without calling the derived TryAssign.
            if (item is T casted)
                return IsValid && TryAssign(casted);

            return false;
        }

        public override bool Equals(object other)
        {
            switch (other)
            {
                case null:
                    return false;
                default:
                    // The runtime types must match exactly, so a derived state never equals an
                    // instance of its base type.
                    return ReferenceEquals(this, other) || other.GetType() == GetType() && Equals((IState) other);
            }
        }
        
        public virtual bool Equals(IState other)
        {
            switch (other)
            {
                case null:
                    return false;
                default:
                    // Both the inherited identity check and the source-and-timestamp match must
                    // hold.
                    return ReferenceEquals(this, other) || base.Equals(other) && IsSimilarTo(other);
            }
        }
        
        /// <summary>
        /// The base identity is ignored here, so two states with different identities still count
        /// as similar when source identity and timestamp match.
        /// </summary>
        public virtual bool IsSimilarTo(IState other) => other != null && Equals(SourceIdentity, other.SourceIdentity) && Equals(Timestamp, other.Timestamp);
        
        public override int GetHashCode()
        {
            unchecked
            {
                // Unchecked arithmetic lets the multiply by 397 wrap on overflow instead of
                // throwing.
                var hashCode = base.GetHashCode();
                hashCode = (hashCode * 397) ^ (SourceIdentity?.GetHashCode()  ?? 0);
                hashCode = (hashCode * 397) ^  Timestamp.GetHashCode();
                return hashCode;
            }
        }
    }
}
