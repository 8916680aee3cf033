/*
 * Holds the two thresholds, a position length and an orientation angle, that decide when a blend
 * counts as achieved. Arguments left null are filled from the registered defaults when the object
 * is built. The copy constructor behind Clone requires both values to be present. Setters raise
 * change notifications for the value and for IsValid, which reports whether both thresholds are
 * strictly positive. Equality compares the alias identity and the underlying unit values.
 */
using System;
using System.Runtime.Serialization;
using RENDALOR.Alerts;
using RENDALOR.Helpers;
using RENDALOR.Runtime;
using RENDALOR.Units.Angle;
using RENDALOR.Units.Length;
using Newtonsoft.Json;

namespace RENDALOR.Motion.Settings
{
    /// <summary>
    /// Defines the tolerances for when a blend is acheved. i.e the amount of deviation from its goal the joints must be before the next
    /// target is targeted
    /// </summary>
    [DataContract]
    public class BlendTolerances : SettingsBase, IEquatable<BlendTolerances>
    {
        private Length _positionTolerance;
        private Angle _orientationTolerance;

        [JsonConstructor]
        public BlendTolerances(Length positionTolerance, Angle orientationTolerance, string alias = null)
            : base(alias)
        {
            // The defaults lookup may return null, and so may its members, so a field stays null
            // when neither the argument nor a default supplies it. Otherwise the field stores the
            // default's Clone() result, not the default instance itself.
            var defaults = DefaultSettings.Get<BlendTolerances>();

            _positionTolerance = positionTolerance ?? defaults?.PositionTolerance?.Clone();
            _orientationTolerance = orientationTolerance ?? defaults?.OrientationTolerance?.Clone();
        }

        protected BlendTolerances(BlendTolerances clonee)
            : base(clonee)
        {
            // Cloning needs both tolerances set; a null one throws ArgumentInvalidAlert naming
            // that field. An instance built without an argument or a default therefore cannot be
            // cloned.
            if (clonee._positionTolerance != null)
            {
                _positionTolerance = clonee.PositionTolerance.Clone();
            }
            else
            {
                throw new ArgumentInvalidAlert("Blend tolerance construction failed.", "position");
            }

            if (clonee._orientationTolerance != null)
            {
                _orientationTolerance = clonee.OrientationTolerance.Clone();
            }
            else
            {
                throw new ArgumentInvalidAlert("Blend tolerance construction failed.", "orientation");
            }
        }

        [DataMember]
        public Length PositionTolerance
        {
            get => _positionTolerance;
            set
            {
                // Assigning a value that == reports as equal returns early and raises no
                // notifications.
                if (_positionTolerance == value)
                {
                    return;
                }

                _positionTolerance = value;
                // IsValid is notified too because its result is computed from this value.
                OnPropertyChanged(nameof(IsValid));
                OnPropertyChanged(nameof(PositionTolerance));
            }
        }

        [DataMember]
        public Angle OrientationTolerance
        {
            get => _orientationTolerance;
            set
            {
                if (_orientationTolerance == value)
                {
                    return;
                }

                _orientationTolerance = value;
                OnPropertyChanged(nameof(IsValid));
                OnPropertyChanged(nameof(OrientationTolerance));
            }
        }

        public override bool IsValid
        {
            get
            {
                // Both tolerances must be strictly above zero, so a 0 m position with a 0.1 rad
                // orientation gives false.
                if ((PositionTolerance > (Metre)0d) && (OrientationTolerance > (rad)0d))
                {
                    return true;
                }

                return false;
            }
        }

        public override SettingsBase Clone()
        {
            return new BlendTolerances(this);
        }

        public override string ToString()
        {
            return this.ToStringFromAlias("Blend Tolerances");
        }

        #region IEquatable

        public bool Equals(BlendTolerances other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Besides matching identity, the tolerances compare by their underlying values rather
            // than by the unit objects.
            return Identity.Equals(other.Identity) &&
                   PositionTolerance.Value.Equals(other.PositionTolerance.Value) &&
                   OrientationTolerance.Value.Equals(other.OrientationTolerance.Value);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as BlendTolerances);
        }

        public override int GetHashCode()
        {
            // Unchecked lets the multiply by 397 wrap on overflow instead of throwing. Identity is
            // not mixed into the hash.
            unchecked
            {
                var hashCode = PositionTolerance != null ? PositionTolerance.GetHashCode() : 0;
                hashCode = (hashCode * 397) ^ (OrientationTolerance != null ? OrientationTolerance.GetHashCode() : 0);

                return hashCode;
            }
        }

        /// <summary>
        /// The static object.Equals returns true for the same reference or two nulls and false for
        /// a single null before it calls Equals(object).
        /// </summary>
        public static bool operator ==(BlendTolerances left, BlendTolerances right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(BlendTolerances left, BlendTolerances right)
        {
            return !Equals(left, right);
        }

        #endregion
    }
}
