/*
 * Stores how long a wait action lasts and treats it as valid only when the duration is positive.
 * Changing Time raises change notifications for both Time and IsValid. Equality needs the same
 * Identity and an equal Time.
 */
using RENDALOR;
using RENDALOR.Units.Time;
using Newtonsoft.Json;
using System;
using System.Runtime.Serialization;

namespace RENDALOR.Procedures.Actions
{
    [DataContract]
    public class WaitTimeSettings : WaitActionSettings, IEquatable<WaitTimeSettings>
    {
        private Time _time;

        /// <summary>
        /// Starts at zero seconds, which IsValid reports as invalid until a positive time is set.
        /// </summary>
        public WaitTimeSettings() : this((Time)(Seconds)0d)
        {
        }

        public WaitTimeSettings(Time time) : base()
        {
            // Assigns the field directly, so construction raises no change notifications.
            _time =  time;
        }
        
        public WaitTimeSettings(WaitTimeSettings clonee) : base(clonee)
        {
            // The clonee's Time must not be null, because its Clone method is called here.
            _time = clonee.Time.Clone();
        }
        
        [DataMember]
        public Time Time
        {
            get { return _time; }
            set
            {
                // Setting an equal value returns early and raises no notifications.
                if (value == _time) return;
                _time = value;
                // IsValid depends on Time, so listeners are told to re-read it as well.
                OnPropertyChanged(nameof(IsValid));
                OnPropertyChanged(nameof(Time));
            }
        }

        #region Overrides

        /// <summary>
        /// For example, 0 s is invalid and 0.5 s is valid.
        /// </summary>
        public override bool IsValid => Time != null && Time.Value > (Seconds)0d;

        public override string ToString()
        {
            return IsValid ? Time.Value.ToString(6) : "invalid time";
        }

        public override SettingsBase Clone()
        {
            return new WaitTimeSettings(this);
        }

        #endregion

        public override bool Equals(object other)
        {
            return Equals(other as WaitTimeSettings);
        }
        public bool Equals(WaitTimeSettings other)
        {
            if (other == null)
                return false;

            // Two settings with null Times count as equal when their Identities match.
            return ReferenceEquals(this, other) 
                   || (Identity.Equals(other.Identity) 
                       && (Time?.Equals(other.Time) ?? other.Time == null)); 
        }
    }
}
