/*
 * Holds speed and acceleration limits for revolute and prismatic joints as a serializable settings
 * object. Each property setter returns early on an equal value and otherwise stores it and raises
 * a property-change notification named after the property. Clone goes through the protected copy
 * constructor, which calls Clone on each of the four unit values. Equality compares those four
 * values plus Identity, leaving out the rest of the base state.
 */
using System;
using System.Runtime.Serialization;
using RENDALOR.Units;
using RENDALOR.Units.Acceleration;
using RENDALOR.Units.Speed;
using Newtonsoft.Json;

namespace RENDALOR.Motion.Settings
{
    [DataContract]
    public class JointSettings : SettingsBase, IEquatable<JointSettings>
    {
        /// <inheritdoc />
        public override bool IsValid { get; } = true;

        /// <summary>
        /// Json.NET picks this constructor when deserializing and matches its parameters to the
        /// properties by name.
        /// </summary>
        [JsonConstructor]
        public JointSettings(AngularSpeed revoluteJointSpeed,
                             LinearSpeed prismaticJointSpeed,
                             AngularAcceleration revoluteJointAcceleration,
                             LinearAcceleration prismaticJointAcceleration)
        {
            // Writing the fields rather than the properties means no change notifications are
            // raised during construction.
            this.revoluteJointSpeed = revoluteJointSpeed;
            this.prismaticJointSpeed = prismaticJointSpeed;
            this.revoluteJointAcceleration = revoluteJointAcceleration;
            this.prismaticJointAcceleration = prismaticJointAcceleration;
        }

        protected JointSettings(JointSettings clonee)
            : base(clonee, false)
        {
            // The null-conditional chain leaves a field null when the source value is null, and
            // leaves all four null when clonee itself is null.
            revoluteJointSpeed = clonee?.RevoluteJointSpeed?.Clone();
            prismaticJointSpeed = clonee?.PrismaticJointSpeed?.Clone();
            revoluteJointAcceleration = clonee?.RevoluteJointAcceleration?.Clone();
            prismaticJointAcceleration = clonee?.PrismaticJointAcceleration?.Clone();
        }

        private AngularSpeed revoluteJointSpeed;
        [DataMember] public AngularSpeed RevoluteJointSpeed
        {
            get { return revoluteJointSpeed; }
            set
            {
                // The early return means assigning an equal value raises no notification.
                if (revoluteJointSpeed == value) return;
                revoluteJointSpeed = value;
                OnPropertyChanged("RevoluteJointSpeed");
            }
        }

        private LinearSpeed prismaticJointSpeed;
        [DataMember] public LinearSpeed PrismaticJointSpeed
        {
            get { return prismaticJointSpeed; }
            set
            {
                if (prismaticJointSpeed == value) return;
                prismaticJointSpeed = value;
                OnPropertyChanged("PrismaticJointSpeed");
            }
        }

        private AngularAcceleration revoluteJointAcceleration;
        [DataMember] public AngularAcceleration RevoluteJointAcceleration
        {
            get { return revoluteJointAcceleration; }
            set
            {
                if (revoluteJointAcceleration == value) return;
                revoluteJointAcceleration = value;
                OnPropertyChanged("RevoluteJointAcceleration");
            }
        }

        private LinearAcceleration prismaticJointAcceleration;
        [DataMember] public LinearAcceleration PrismaticJointAcceleration
        {
            get { return prismaticJointAcceleration; }
            set
            {
                if (prismaticJointAcceleration == value) return;
                prismaticJointAcceleration = value;
                OnPropertyChanged("PrismaticJointAcceleration");
            }
        }

        /// <inheritdoc />
        public override SettingsBase Clone()
        {
            // The copy constructor passes false to the base constructor and then clones each unit
            // value.
            return new JointSettings(this);
        }

        public override bool Equals(object other)
        {
            // The as cast yields null for null or for any type that is not JointSettings, so this
            // returns false in both cases.
            return Equals(other as JointSettings);
        }

        /// <inheritdoc />
        public bool Equals(JointSettings other)
        {
            if (other is null)
                return false;

            if (ReferenceEquals(this, other))
                return true;

            // object.Equals counts two null values as equal and otherwise defers to the first
            // value's Equals, so unset limits on both sides still compare equal.
            return object.Equals(this.RevoluteJointSpeed, other.RevoluteJointSpeed) &&
                   object.Equals(this.PrismaticJointSpeed, other.PrismaticJointSpeed) &&
                   object.Equals(this.RevoluteJointAcceleration, other.RevoluteJointAcceleration) &&
                   this.Identity.Equals(other.Identity) &&
                   object.Equals(this.PrismaticJointAcceleration, other.PrismaticJointAcceleration);
            // no base comparison here since that would lead to a prohibited comparison of reference id's.
        }
    }
}
