/*
 * Keeps one tolerance value per measurement type in a dictionary keyed by the measurement's Type,
 * seeded from Helpers.DefaultEpsilons or copied from another instance. The static Get and TryGet
 * read from Current, which holds the tolerances of the runtime's current default settings. The
 * instance GetTolerance, TryGetTolerance and SetTolerance read and write the register. They store
 * values as IUnitizedValue and cast them back to the caller's unit type on read.
 */
using System;
using System.Collections.Generic;
using RENDALOR.Runtime;

namespace RENDALOR.Units
{
    public class ToleranceSettings : SettingsBase, IEquatable<ToleranceSettings>
    {
        /// <summary>
        /// Values are boxed as IUnitizedValue, and the generic accessors rely on each entry having
        /// the TDefaultUnit type its measurement is read with.
        /// </summary>
        protected Dictionary<Type, IUnitizedValue> Register { get; } = new Dictionary<Type, IUnitizedValue>();

        public override bool IsValid { get; } = true;

        public ToleranceSettings()
        {
            foreach (var kvp in Helpers.DefaultEpsilons) SetTolerance(kvp.Key, kvp.Value);
        }

        public ToleranceSettings(ToleranceSettings clonee) : base(clonee, false)
        {
            foreach (var kvp in clonee.Register) SetTolerance(kvp.Key, kvp.Value);
        }

        /// <summary>
        /// Null when either the current default settings or its Measurements is null.
        /// </summary>
        public static ToleranceSettings Current => Runtime.DefaultSettings.Current?.Measurements?.Tolerances;

        public override SettingsBase Clone() => new ToleranceSettings(this);

        public static TDefaultUnit Get<TMeasurement, TDefaultUnit>()
            where TMeasurement : Measurement<TDefaultUnit, TMeasurement>, new()
            where TDefaultUnit : struct, IUnitizedValue
        {
            return Current.GetTolerance<TMeasurement, TDefaultUnit>();
        }

        public static bool TryGet<TMeasurement, TDefaultUnit>(out TDefaultUnit tolerance)
            where TMeasurement : Measurement<TDefaultUnit, TMeasurement>, new()
            where TDefaultUnit : struct, IUnitizedValue
        {
            // Read once into a local so the null check and the lookup use the same instance.
            var current = Current;

            if (current == null)
            {
                tolerance = default;
                return false;
            }

            return current.TryGetTolerance<TMeasurement, TDefaultUnit>(out tolerance);
        }

        public TDefaultUnit GetTolerance<TMeasurement, TDefaultUnit>()
            where TMeasurement : Measurement<TDefaultUnit, TMeasurement>, new()
            where TDefaultUnit : struct, IUnitizedValue
        {
            // The found flag is discarded, so a missing entry yields default(TDefaultUnit), which
            // looks the same as a stored default value.
            TryGetTolerance<TMeasurement, TDefaultUnit>(out var result);

            return result;
        }

        public bool TryGetTolerance<TMeasurement, TDefaultUnit>(out TDefaultUnit tolerance)
            where TMeasurement : Measurement<TDefaultUnit, TMeasurement>, new()
            where TDefaultUnit : struct, IUnitizedValue
        {
            var result = Register.TryGetValue(typeof(TMeasurement), out var tol);

            // The cast unboxes the stored value and throws InvalidCastException if that value's
            // type is not TDefaultUnit.
            if (result)
                tolerance = (TDefaultUnit)tol;
            else
                tolerance = default;

            return result;
        }

        public void SetTolerance<TMeasurement, TDefaultUnit>(TDefaultUnit tolerance, bool @override = true)
            where TMeasurement : Measurement<TDefaultUnit, TMeasurement>, new()
            where TDefaultUnit : struct, IUnitizedValue
        {
            // With @override false, an existing entry is kept; otherwise the new value replaces it
            // or is added.
            if (Register.TryGetValue(typeof(TMeasurement), out _) && !@override) return;

            Register[typeof(TMeasurement)] = tolerance;
        }

        protected void SetTolerance(Type measurementType, IUnitizedValue tolerance, bool @override = true)
        {
            if (Register.TryGetValue(measurementType, out _) && !@override) return;

            Register[measurementType] = tolerance;
        }

        public override bool Equals(object other)
        {
            return Equals(other as ToleranceSettings);
        }

        public bool Equals(ToleranceSettings other)
        {
            if (other == null) return false;
            if (ReferenceEquals(this, other)) return true;

            return Identity.Equals(other.Identity) &&
                   RegisterEquals(other.Register);
        }

        private bool RegisterEquals(Dictionary<Type, IUnitizedValue> otherRegister)
        {
            if (Register.Count != otherRegister.Count) return false;

            // Values are compared with object.Equals, so boxed unit values match when their own
            // Equals does; with equal counts, finding every key of this register in the other
            // means both hold the same key set.
            foreach (var kvp in Register)
                if (!otherRegister.TryGetValue(kvp.Key, out var value) || !Equals(kvp.Value, value)) return false;

            return true;
        }
    }
}
