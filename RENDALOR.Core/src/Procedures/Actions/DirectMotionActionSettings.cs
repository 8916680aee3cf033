/*
 * Holds the parameters for a direct motion action: the mechanism to move, the target, and the
 * motion space. The Actor and Target setters notify listeners about themselves and about IsValid,
 * which requires both to be non-null, while Space notifies only itself. Clone goes through the
 * protected copy constructor, and equality and hashing combine the base settings with all three
 * fields, so a clone compares equal to its source.
 */
using RENDALOR.Motion.Settings;
using RENDALOR.Objects.Mechanisms;
using Newtonsoft.Json;

namespace RENDALOR.Procedures.Actions
{
    using System;
    using System.Runtime.Serialization;

    [DataContract]
    
    public class DirectMotionActionSettings : SettingsBase, IEquatable<DirectMotionActionSettings>, IMotionActionSettings
    {
        /// <summary>
        /// Used by Clone. It assigns the fields directly, so no change notifications fire while the
        /// copy is built.
        /// </summary>
        protected DirectMotionActionSettings(DirectMotionActionSettings clonee) : base(clonee, false)
        {
            // ReSharper disable ExplicitCallerInfoArgument
            _actor = clonee.Actor;
            _target = clonee.Target;
            _space = clonee.Space;
            // ReSharper restore ExplicitCallerInfoArgument
        }

        /// <summary>
        /// Newtonsoft.Json deserializes through this constructor, matching parameters to properties
        /// by name. The fields are set without raising notifications.
        /// </summary>
        [JsonConstructor]
        public DirectMotionActionSettings(Mechanism actor, Target target, MotionSpace space)
        {
            _actor = actor;
            _target = target;
            _space = space;
        }
        private Mechanism _actor;
        /// <summary>
        /// The mechanism to move.
        /// </summary>
        [DataMember]
        public Mechanism Actor
        {
            get { return _actor;  }
            set
            {
                if (Equals(_actor, value)) return;

                _actor = value;
                // IsValid depends on Actor, so listeners bound to validity are told along with the
                // property itself.
                OnPropertyChanged(nameof(IsValid));
                OnPropertyChanged();
            }
        }

        private Target _target;
        /// <summary>
        /// The target location.
        /// </summary>
        [DataMember]
        public Target Target
        {
            get { return _target; }
            set
            {
                if (_target == value) return;

                _target = value;
                OnPropertyChanged(nameof(IsValid));
                OnPropertyChanged();
            }
        }

        private MotionSpace _space;
        /// <summary>
        /// The axis of motion, joint space, or tool space.
        /// </summary>
        [DataMember]
        public MotionSpace Space
        {
            get { return _space; }
            set
            {
                // No IsValid notification is raised here because validity ignores Space.
                if (_space == value) return;

                _space = value;
                OnPropertyChanged();
            }
        }
        
        public override bool IsValid => Target != null && Actor != null;
        public override SettingsBase Clone() => new DirectMotionActionSettings(this);

        public bool Equals(DirectMotionActionSettings other)
        {
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;
            return base.Equals(other) && 
                   Equals(Actor, other.Actor) && 
                   Equals(Target, other.Target) &&
                   Space == other.Space;
        }

        /// <summary>
        /// The as cast yields null for other types, and the typed overload turns null into false.
        /// </summary>
        public override bool Equals(object other)
            => Equals(other as DirectMotionActionSettings);
        
        public override int GetHashCode()
        {
            // Unchecked lets the multiply-by-397 steps wrap on overflow instead of throwing in a
            // checked build. Null fields add 0, which matches Equals treating two nulls as equal;
            // for example, a base hash of 1 with a null Actor gives 1*397^0 = 397.
            unchecked
            {
                var hashCode = base.GetHashCode();
                hashCode = (hashCode * 397) ^ (Actor != null ? Actor.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (Target != null ? Target.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (int) Space;
                return hashCode;
            }
        }
        
        /// <summary>
        /// This resolves to the static object.Equals, which handles null operands before calling
        /// the overridden Equals, so == does not recurse into itself.
        /// </summary>
        public static bool operator ==(DirectMotionActionSettings left, DirectMotionActionSettings right)
            => Equals(left, right);

        public static bool operator !=(DirectMotionActionSettings left, DirectMotionActionSettings right)
            => !Equals(left, right);
    }
}
