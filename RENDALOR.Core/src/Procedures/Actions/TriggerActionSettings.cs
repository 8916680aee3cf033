using RENDALOR.Events;

using Newtonsoft.Json;
using System;
using System.Linq;
using System.Runtime.Serialization;

namespace RENDALOR.Procedures.Actions
{
    #region Nested Types

    #region Settings

    /// <summary>
    /// Defines current procedure trigger action wrapping the <see cref="RENDALOR.Events.Trigger"/>.
    /// </summary>
    /// <seealso cref="Event"/>
    [DataContract]
    public class TriggerActionSettings : SettingsBase, IEquatable<TriggerActionSettings>
    {
        /// <summary>
        /// Neither field is exposed through a [DataMember]. Under the class's [DataContract] both
        /// are left out of serialized data and are null after deserialization.
        /// </summary>
        private EventBuilder _eventBuilder;
        private Trigger.Handler _triggerTarget;

        #region Constructors

        /// <summary>
        /// Both fields start null here, so an object made through this constructor is invalid until
        /// EventBuilder is set.
        /// </summary>
        [JsonConstructor]
        protected TriggerActionSettings() { }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        protected TriggerActionSettings(TriggerActionSettings clonee)
            : base(clonee)
        {
            // EventBuilder and TriggerTarget of the source may be null; the null-conditionals
            // cover a null source as well as null members. The Clone result is cast back to
            // Trigger.Handler.
            _eventBuilder = clonee?.EventBuilder?.Clone();
            _triggerTarget = (Trigger.Handler)clonee?.TriggerTarget?.Clone();
        }

        /// <summary>
        /// TriggerTarget may be omitted; only EventBuilder counts toward IsValid.
        /// </summary>
        public TriggerActionSettings(EventBuilder eventBuilder, Trigger.Handler triggerTarget = default)
        {
            _eventBuilder = eventBuilder;
            _triggerTarget = triggerTarget;
        }

        #endregion

        /// <summary>
        /// The event instance that is represented by the action.
        /// </summary>
        internal EventBuilder EventBuilder
        {
            get { return _eventBuilder; }
            set
            {
                // Static Equals accepts null on either side. IsValid is raised because it depends
                // on EventBuilder.
                if (Equals(_eventBuilder, value))
                    return;
                _eventBuilder = value;
                OnPropertyChanged(nameof(IsValid));
                OnPropertyChanged();
            }
        }

        internal Trigger.Handler TriggerTarget
        {
            get { return _triggerTarget; }
            set
            {
                // No IsValid notification here, since validity ignores TriggerTarget.
                if (Equals(_triggerTarget, value))
                    return;
                _triggerTarget = value;
                OnPropertyChanged();
            }
        }

        public override bool IsValid =>
            EventBuilder != null;

        /// <summary>
        /// Initializes a new instance of the <see cref="TriggerActionSettings"/> class as a copy of the existing one.
        /// </summary>
        public override SettingsBase Clone() => new TriggerActionSettings(this);

        #region Methods

        /// <summary>
        /// Determines whether the specified instance of <see cref="T:TriggerActionSettings" /> is equal to the current object.
        /// </summary>
        /// <param name="other">The <see cref="T:TriggerActionSettings" /> to compare to the current object.</param>
        /// <returns>
        /// <see langword="true" /> if this object is the same as <paramref name="other" />; otherwise, <see langword="false" />.
        /// </returns>
        public bool Equals(TriggerActionSettings other)
        {
            if (other is null)
                return false;
            if (ReferenceEquals(this, other))
                return true;
            // Identity takes part, so equal builders and targets under different identities do not
            // make equal settings.
            return
                   Identity.Equals(other.Identity) &&
                   Equals(EventBuilder, other.EventBuilder) &&
                   Equals(TriggerTarget, other.TriggerTarget);
        }

        /// <summary>
        /// Determines whether the specified <see cref="object"/> is the same as this instance.
        /// </summary>
        /// <param name="other">The object to compare to this instance.</param>
        /// <returns>
        /// <see langword="true"/> if this object is the same as <paramref name="other"/>; otherwise, <see langword="false"/>.
        /// </returns>
        public override bool Equals(object other) => Equals(other as TriggerActionSettings);

        /// <summary>
        /// Same multiply-by-397 and XOR scheme. A null member contributes 0, so that step only
        /// scales the running value, as in hashCode * 397 ^ 0.
        /// </summary>
        public override int GetHashCode()
        {
            int hashCode = base.GetHashCode();
            hashCode = hashCode * 397 ^ (EventBuilder != null ? EventBuilder.GetHashCode() : 0);
            hashCode = hashCode * 397 ^ (TriggerTarget != null ? TriggerTarget.GetHashCode() : 0);
            return hashCode;
        }

        /// <summary>
        /// Returns <see langword="true" /> if left is the same as right; otherwise, <see langword="false" />.
        /// </summary>
        /// <param name="left"> The first <see cref="TriggerActionSettings" /> to compare.</param>
        /// <param name="right">The second <see cref="TriggerActionSettings" /> to compare.</param>
        /// <returns>
        /// <see langword="true" /> if left is the same as right, <see langword="false" /> if not.
        /// </returns>
        public static bool operator ==(TriggerActionSettings left, TriggerActionSettings right) => Equals(left, right);

        /// <summary>
        /// Returns <see langword="true" /> if left differs from right; otherwise, <see langword="false" />.
        /// </summary>
        /// <param name="left"> The first <see cref="TriggerActionSettings" /> to compare.</param>
        /// <param name="right">The second <see cref="TriggerActionSettings" /> to compare.</param>
        /// <returns>
        /// <see langword="true" /> if left and right are not equal, <see langword="false" /> if they are.
        /// </returns>
        public static bool operator !=(TriggerActionSettings left, TriggerActionSettings right) => !Equals(left, right);

        #endregion
    }

    #endregion

    #endregion
}
