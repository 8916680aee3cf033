/*
 * Stores, for each measurement type, the unit type used as its default, together with a
 * ToleranceSettings object, as a serializable settings object. The parameterless constructor seeds
 * one entry for each measurement type keyed in Helpers.DefaultEpsilons, using that measurement's
 * BaseUnit, and creates default tolerances. The copy constructor that Clone uses gives the copy
 * its own dictionary and tolerances.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using RENDALOR.Runtime;

namespace RENDALOR.Units
{
    [DataContract]
    public class MeasurementSettings : SettingsBase, IEquatable<MeasurementSettings>
    {
        /// <summary>
        /// The setter raises a change notification only when a different dictionary instance is
        /// assigned, so entries added or replaced inside the current dictionary, as
        /// TrySetDefaultUnitType does, raise none.
        /// </summary>
        [DataMember] protected Dictionary<Type, Type> DefaultUnits
        {
            get { return _defaultUnits; }
            set
            {
                if (Equals(_defaultUnits, value)) return;

                _defaultUnits = value; 
                OnPropertyChanged();
            }
        }

        [DataMember] public ToleranceSettings Tolerances
        {
            get { return _tolerances; }
            set
            {
                if (Equals(_tolerances, value)) return;

                _tolerances = value;
                OnPropertyChanged();
            }
        }

        public override bool IsValid { get; } = true;

        public MeasurementSettings()
        {
            // The field is assigned directly, so construction raises no notification; the loop
            // below fills this same dictionary.
            _defaultUnits = new Dictionary<Type, Type>();

            foreach (var measureType in Helpers.DefaultEpsilons.Keys)
            {
                // An instance of each measurement type is created only to read its BaseUnit, which
                // becomes that type's default unit.
                var m = (IMeasurement)RENDALOR.Helpers.New.Instance(measureType);
                TrySetDefaultUnitType(measureType, m.BaseUnit, true);
            }

            _tolerances = new ToleranceSettings();
        }

        protected MeasurementSettings(MeasurementSettings clonee) : base(clonee, false)
        {
            _defaultUnits = new Dictionary<Type, Type>();

            // Entries are copied into the fresh dictionary, so later edits to either object's map
            // leave the other's unchanged.
            foreach (var defaultKvp in clonee.DefaultUnits) DefaultUnits[defaultKvp.Key] = defaultKvp.Value;

            _tolerances = (ToleranceSettings)clonee.Tolerances.Clone();
        }

        public override SettingsBase Clone() => new MeasurementSettings(this);

        public bool TrySetDefaultUnitType<TMeasurement, TDefaultUnit>(bool @override = true)
            where TMeasurement : IMeasurement, new() where TDefaultUnit : struct, IUnitizedValue
        {
            return TrySetDefaultUnitType(typeof(TMeasurement), typeof(TDefaultUnit), @override);
        }

        public bool TrySetDefaultUnitType(Type measurementType, Type defaultUnitType, bool @override = true)
        {
            // With @override false, an existing entry wins: the call leaves it and returns false,
            // while a missing key is written and returns true.
            if (@override || !DefaultUnits.TryGetValue(measurementType, out _))
            {
                DefaultUnits[measurementType] = defaultUnitType;
                return true;
            }

            return false;
        }

        public bool TryGetDefaultUnitType<TMeasurement>(out Type defaultUnitType)
            where TMeasurement : IMeasurement, new()
        {
            return TryGetDefaultUnitType(typeof(TMeasurement), out defaultUnitType);
        }

        public bool TryGetDefaultUnitType(Type measurementType, out Type defaultUnitType)
        {
            return DefaultUnits.TryGetValue(measurementType, out defaultUnitType);
        }

        public override bool Equals(object other)
        {
            return Equals(other as MeasurementSettings);
        }

        public bool Equals(MeasurementSettings other)
        {
            if (other == null) return false;
            if (ReferenceEquals(this, other)) return true;

            // Entry order does not matter, because DefaultUnitsEqual looks up each key; the static
            // Equals also treats two null Tolerances as equal.
            return Identity.Equals(other.Identity) &&
                   Equals(Tolerances, other.Tolerances) &&
                   DefaultUnitsEqual(DefaultUnits, other.DefaultUnits);
        }

        private static bool DefaultUnitsEqual(Dictionary<Type, Type> a, Dictionary<Type, Type> b)
        {
            if (ReferenceEquals(a, b)) return true;
            // If the counts are equal and every key of a is found in b with the same Type value,
            // both maps hold the same entries.
            if (a == null || b == null || a.Count != b.Count) return false;
            foreach (var kvp in a)
                if (!b.TryGetValue(kvp.Key, out var v) || v != kvp.Value) return false;
            return true;
        }

        private Dictionary<Type, Type> _defaultUnits;
        private ToleranceSettings _tolerances;
    }
}
