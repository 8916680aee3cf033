using RENDALOR.Communications;
using RENDALOR.Events;
using RENDALOR.Units.Electrical;

using Newtonsoft.Json;
using System;
using System.Linq;
using System.Runtime.Serialization;

namespace RENDALOR.Procedures.Actions
{
    #region Nested Types

    #region Settings

    /// <summary>
    /// Defines current procedure <see cref="Action"/> settings.
    /// </summary>
    [DataContract]
    public class SignalActionSettings : SettingsBase, IEquatable<SignalActionSettings>
    {
        private SignalEffect _signalEffect;
        private ElectricSignal _signal;
        /// <summary>
        /// Every instance, including one built by the parameterless constructor, starts with this
        /// tension, so Tension stays non-null unless null is assigned later.
        /// </summary>
        private ElectricTension _tension = new ElectricTension((Voltage)0d, (Voltage)0d, (Voltage)24d);

        #region Constructors

        /// <summary>
        /// Newtonsoft.Json uses this to create the object before filling data members. The field
        /// initializer still runs, so JSON without a Tension keeps the default.
        /// </summary>
        [JsonConstructor]
        protected SignalActionSettings() { }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        protected SignalActionSettings(SignalActionSettings clonee)
            : base(clonee)
        {
            // Tension is cloned while Signal is assigned as is. The source must have a non-null
            // Tension for the clone call below.
            _signal = clonee.Signal;
            _signalEffect = clonee.SignalEffect;
            _tension = clonee.Tension.Clone();
        }

        public SignalActionSettings(ElectricSignal signal, SignalEffect effect, ElectricTension tension = default)
        {
            _signal = signal;
            _signalEffect = effect;
            // A null or omitted tension keeps the field's default instead of leaving Tension null.
            if (tension != null)
                _tension = tension;
        }

        #endregion

        /// <summary>
        /// The effect applied to the signal.
        /// <para>
        /// If set to
        /// <see cref="SignalEffect.On"/>, signal will be turn on.
        /// <para>
        /// If set to
        /// <see cref="SignalEffect.Off"/>, signal will be turn off.
        /// </para>
        /// </para>
        /// </summary>
        [DataMember]
        public SignalEffect SignalEffect
        {
            get { return _signalEffect; }
            set
            {
                // Returning on an equal value keeps PropertyChanged from firing when nothing
                // changed.
                if (_signalEffect == value)
                    return;
                _signalEffect = value;
                OnPropertyChanged();
            }
        }

        [DataMember]
        public ElectricSignal Signal
        {
            get { return _signal; }
            set
            {
                // Static Equals accepts null on either side. IsValid is raised too, because
                // validity depends on Signal.
                if (Equals(_signal, value))
                    return;
                _signal = value;
                OnPropertyChanged(nameof(IsValid));
                OnPropertyChanged();
            }
        }

        [DataMember]
        public ElectricTension Tension
        {
            get { return _tension; }
            set
            {
                if (_tension == value)
                    return;
                _tension = value;
                OnPropertyChanged(nameof(IsValid));
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// SignalEffect plays no part in validity; only the two references are checked.
        /// </summary>
        public override bool IsValid =>
            Signal != null &&
            Tension != null;

        #region Methods

        public override SettingsBase Clone() => new SignalActionSettings(this);

        /// <summary>
        /// Determines whether the specified instance of <see cref="T:SignalActionSettings" /> is the same as current object.
        /// </summary>
        /// <param name="other">The <see cref="T:SignalActionSettings" /> to compare to the current object.</param>
        /// <returns>
        /// <see langword="true" /> if this object is the same as <paramref name="other" />; otherwise, <see langword="false" />.
        /// </returns>
        public bool Equals(SignalActionSettings other)
        {
            if (other is null)
                return false;
            if (ReferenceEquals(this, other))
                return true;
            // Identity takes part, so two settings with the same signal, effect and tension but
            // different identities are not equal.
            return
                       Identity.Equals(other.Identity) &&
                       SignalEffect == other.SignalEffect &&
                       Equals(Signal, other.Signal) &&
                       Equals(Tension, other.Tension);
        }

        /// <summary>
        /// Determines whether the specified <see cref="object"/> is the same as this instance.
        /// </summary>
        /// <param name="other">The object to compare to this instance.</param>
        /// <returns>
        /// <see langword="true"/> if this object is the same as <paramref name="other"/>; otherwise, <see langword="false"/>.
        /// </returns>
        public override bool Equals(object other) => Equals(other as SignalActionSettings);

        /// <summary>
        /// Each step multiplies the running hash by 397 and XORs in the next field, wrapping on
        /// overflow in the default unchecked context. For a base hash of 1 and an effect of 1, the
        /// first step gives 1 * 397 ^ 1 = 396.
        /// </summary>
        public override int GetHashCode()
        {
            int hashCode = base.GetHashCode();
            hashCode = hashCode * 397 ^ (int)SignalEffect;
            hashCode = hashCode * 397 ^ (Signal != null ? Signal.GetHashCode() : 0);
            hashCode = hashCode * 397 ^ (Tension != null ? Tension.GetHashCode() : 0);
            return hashCode;
        }

        /// <summary>
        /// Returns <see langword="true" /> if left is the same as right; otherwise, <see langword="false" />.
        /// </summary>
        /// <param name="left"> The first <see cref="SignalActionSettings" /> to compare.</param>
        /// <param name="right">The second <see cref="SignalActionSettings" /> to compare.</param>
        /// <returns>
        /// <see langword="true" /> if left is the same as right, <see langword="false" /> if not.
        /// </returns>
        public static bool operator ==(SignalActionSettings left, SignalActionSettings right) => Equals(left, right);

        /// <summary>
        /// Returns <see langword="true" /> if left differs from right; otherwise, <see langword="false" />.
        /// </summary>
        /// <param name="left"> The first <see cref="SignalActionSettings" /> to compare.</param>
        /// <param name="right">The second <see cref="SignalActionSettings" /> to compare.</param>
        /// <returns>
        /// <see langword="true" /> if left and right are not equal, <see langword="false" /> if they are.
        /// </returns>
        public static bool operator !=(SignalActionSettings left, SignalActionSettings right) => !Equals(left, right);

        #endregion //Methods
    }

    #endregion

    #endregion
}
