/*
 * Holds two boolean options for sequence solving and compares them by value. The static Create
 * builds a candidate from its arguments and keeps the cached instance when its values match. It
 * replaces the cached instance only when it is null or differs, so repeated calls with the same
 * flags yield the same reference. Equality, hashing and the operators all look only at the two
 * flags.
 */
using Newtonsoft.Json;
using System;
using System.Runtime.Serialization;
using RENDALOR.Reflection.Attributes;

namespace RENDALOR.Motion.Planning.Settings
{
    [DataContract]
    public class SequenceSolvingSettings : SettingsBase, IEquatable<SequenceSolvingSettings>
    {
        const string SequenceSolvingSettingsComponent = "{022D1BD3-8978-44E3-B108-FBCFB9F05F49}";

        bool useValidatedCartesianPosition;
        bool useTransitionalJointPositions;

        public new static void Create([Hidden] [Cached(true)] ref SequenceSolvingSettings instance, 
                                   [Default(true)] bool useValidatedCartesianPosition,
                                   [Default(true)] bool useTransitionalJointPositions, 
                                   out SequenceSolvingSettings settings)
        {
            var duplicateSettings = new SequenceSolvingSettings(useValidatedCartesianPosition, useTransitionalJointPositions);

            // The comparison is by value, not by reference, so a cached instance with equal flags
            // is kept and consumers holding it see no new object.
            if (instance == null || !instance.Equals(duplicateSettings))
            {
                instance = duplicateSettings;
            }

            // The out value is always the cached reference, whether it was reused or just
            // replaced.
            settings = instance;
        }

        [JsonConstructor]
        public SequenceSolvingSettings(bool useValidatedCartesianPosition = true, bool useTransitionalJointPositions = false)
        {
            this.useValidatedCartesianPosition = useValidatedCartesianPosition;
            this.useTransitionalJointPositions = useTransitionalJointPositions;
        }

        protected SequenceSolvingSettings(SequenceSolvingSettings clonee) : base(clonee, false)
        {
            useValidatedCartesianPosition = clonee.UseValidatedCartesianPosition;
            useTransitionalJointPositions = clonee.UseTransitionalJointPositions;
        }

        [DataMember]
        public bool UseValidatedCartesianPosition
        { 
            get => useValidatedCartesianPosition; 
            private set
            {
                // Returning early on an unchanged value keeps OnPropertyChanged from firing for
                // assignments that change nothing.
                if (useValidatedCartesianPosition == value) return;

                useValidatedCartesianPosition = value;
                OnPropertyChanged();
            }
        }

        [DataMember]
        public bool UseTransitionalJointPositions
        {
            get => useTransitionalJointPositions;
            private set
            {
                if (useTransitionalJointPositions == value) return;

                useTransitionalJointPositions = value;
                OnPropertyChanged();
            }
        }

        public override bool IsValid => true;

        public override SettingsBase Clone()
        {
            return new SequenceSolvingSettings(this);
        }

        public bool Equals(SequenceSolvingSettings other)
        {
            if (other is null) return false;

            if (ReferenceEquals(this, other)) return true;

            // These two-argument calls resolve to the static object.Equals, which compares the
            // boxed bools by value. Inherited state is not compared.
            return Equals(UseValidatedCartesianPosition, other.UseValidatedCartesianPosition) &&
                   Equals(UseTransitionalJointPositions, other.UseTransitionalJointPositions);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as SequenceSolvingSettings);
        }

        public override int GetHashCode()
        {
            // Multiplication binds before XOR, and bool hashes are 1 or 0. So (true, false) gives
            // 397, and (true, true) gives 397 ^ 1 = 396.
            return UseValidatedCartesianPosition.GetHashCode() * 397 ^ UseTransitionalJointPositions.GetHashCode();
        }

        public static bool operator ==(SequenceSolvingSettings left, SequenceSolvingSettings right)
        {
            // The static object.Equals returns true for two nulls and false for one null.
            // Otherwise it calls the overridden Equals(object).
            return Equals(left, right);
        }

        public static bool operator !=(SequenceSolvingSettings left, SequenceSolvingSettings right)
        {
            return !Equals(left, right);
        }
    }
}
