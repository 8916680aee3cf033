/*
 * Wraps a Kilogram value as a mass measurement with an allowed range and a symmetric tolerance
 * interval around zero, and supplies epsilon-based comparison helpers for raw doubles and
 * Kilograms. Instance equality and the Mass-to-Kilogram operators go through the Tolerance
 * property, which is filled lazily from ToleranceSettings on first read unless a value is assigned
 * first. Arithmetic operators never change their operand: they clone it, so range and tolerance
 * travel with the result, and then swap in a new value computed in system units.
 */
using System;
using System.Runtime.Serialization;

// ReSharper disable CompareOfFloatsByEqualityOperator

namespace RENDALOR.Units.Mass
{
    [DataContract]
    public class Mass : Measurement<Kilogram, Mass>
    {
        static Mass() 
        {
            // Static field initializers run before this body, so DefaultEpsilon already holds
            // 1e-06 here and the interval spans -1e-06 to +1e-06.
            EpsilonTolerance = new UnitizedInterval<Kilogram>(new Kilogram(-DefaultEpsilon), (Kilogram)DefaultEpsilon);
            _compatibilityInterface = typeof(IMass);
        }

        public static readonly double DefaultEpsilon = 1e-06;
        /// <summary>
        /// With the default epsilon of 1e-06 this is 1e-12.
        /// </summary>
        public static readonly double DefaultEpsilonSquared = DefaultEpsilon * DefaultEpsilon;
        public static readonly UnitizedInterval<Kilogram> EpsilonTolerance;
        private static readonly Type _compatibilityInterface;

        public Mass() : this(default(Kilogram)) { }

        public Mass(IMass value) : this((Kilogram)value.InSystemUnits())
        {
        }

        public Mass(Kilogram value) : base(value)
        {

        }

        public Mass(Kilogram value, Kilogram min, Kilogram max) : base(value, min, max)
        {
        }

        protected Mass(Mass clonee) : base(clonee)
        {

        }

        [DataMember]
        public override UnitizedInterval<Kilogram> Tolerance
        {
            get
            {
                // The interval is built only once per instance, so a later change in
                // ToleranceSettings does not reach a Mass whose tolerance has already been read or
                // assigned.
                if (_tolerance == null)
                {
                    var tolerance = ToleranceSettings.Get<Mass, Kilogram>();
                    // The single setting is mirrored into [-t, +t], so the interval bounds the
                    // signed difference between two values rather than an absolute value.
                    _tolerance = new UnitizedInterval<Kilogram>(new Kilogram(-tolerance.InSystemUnits()), 
                                                                 (Kilogram)tolerance.InSystemUnits());
                }

                return _tolerance;
            }
            set => _tolerance = value;
        }

        // ReSharper disable once ConvertToAutoProperty
        public override Type CompatibilityInterface => _compatibilityInterface;

        public override Mass Clone()
        {
            // Reading Tolerance may first fill it from settings; copying it into a new interval
            // keeps the clone from sharing the interval object with the original.
            var retVal = new Mass(Value, Range.Min, Range.Max);
            retVal.Tolerance = new UnitizedInterval<Kilogram>(Tolerance);
            return retVal;
        }

        #region Double Comparisons

        public static bool Equal(double a, double b)
        {
            // NaN equals only NaN; otherwise the gap must be strictly below epsilon, so Equal(0,
            // 1e-6) is false while Equal(1.0, 1.0000005) is true.
            return !double.IsNaN(a) 
                       ? !double.IsNaN(b) 
                             ? Math.Abs(a - b) < DefaultEpsilon 
                             : false 
                       : double.IsNaN(b);
        }

        public static bool NotEqual(double a, double b)
        {
            return !Equal(a, b);
        }

        public static bool LessThan(double a, double b)
        {
            // A strict less-than also has to clear epsilon, so LessThan(1.0, 1.0000005) is false
            // even though 1.0 < 1.0000005.
            return a < b ? NotEqual(a, b) : false;
        }

        public static bool LessThanOrEqual(double a, double b)
        {
            // True when a is clearly below b or within epsilon of it; with NaN it is true only if
            // both are NaN.
            return LessThan(a, b) ? true : Equal(a, b);
        }

        public static bool GreaterThan(double a, double b)
        {
            // Mirrors LessThan: a must be above b by at least epsilon.
            return a > b ? NotEqual(a, b) : false;
        }

        public static bool GreaterThanOrEqual(double a, double b)
        {
            return GreaterThan(a, b) ? true : Equal(a, b);
        }

        
        #region Kilogram Comparisons

        #region Basic Comparisons

        /// <summary>
        /// Same rule as the double overload applied to the wrapped values, with NaN in both
        /// counting as equal.
        /// </summary>
        public static bool Equal(Kilogram a, Kilogram b)
        {
            return !double.IsNaN(a.Value) 
                       ? !double.IsNaN(b.Value) 
                             ? Math.Abs(a.Value - b.Value) < DefaultEpsilon 
                             : false 
                       : double.IsNaN(b.Value);
        }

        public static bool NotEqual(Kilogram a, Kilogram b)
        {
            return !Equal(a, b);
        }

        public static bool LessThan(Kilogram a, Kilogram b)
        {
            // Ordering uses Kilogram's own < operator, and the epsilon check then rejects
            // near-ties.
            return a < b ? NotEqual(a, b) : false;
        }

        public static bool LessThanOrEqual(Kilogram a, Kilogram b)
        {
            return LessThan(a, b) ? true : Equal(a, b);
        }

        public static bool GreaterThan(Kilogram a, Kilogram b)
        {
            return a > b ? NotEqual(a, b) : false;
        }

        public static bool GreaterThanOrEqual(Kilogram a, Kilogram b)
        {
            return GreaterThan(a, b) ? true : Equal(a, b);
        }

        #endregion

        #region Residual Comparisons

        /// <summary>
        /// A zero or negative override can never be met, so only two NaNs compare equal in that
        /// case.
        /// </summary>
        public static bool Equal(Kilogram a, Kilogram b, double toleranceOverride)
        {
            return !double.IsNaN(a.Value)
                       ? !double.IsNaN(b.Value)
                             ? Math.Abs(a.Value - b.Value) < toleranceOverride
                             : false
                       : double.IsNaN(b.Value);
        }

        public static bool NotEqual(Kilogram a, Kilogram b, double toleranceOverride)
        {
            return !Equal(a, b, toleranceOverride);
        }

        public static bool LessThan(Kilogram a, Kilogram b, double toleranceOverride)
        {
            // Same shape as the epsilon version, with the caller's tolerance deciding what counts
            // as a tie.
            return a < b ? NotEqual(a, b, toleranceOverride) : false;
        }

        public static bool LessThanOrEqual(Kilogram a, Kilogram b, double toleranceOverride)
        {
            return LessThan(a, b, toleranceOverride) ? true : Equal(a, b, toleranceOverride);
        }

        public static bool GreaterThan(Kilogram a, Kilogram b, double toleranceOverride)
        {
            return a > b ? NotEqual(a, b, toleranceOverride) : false;
        }

        public static bool GreaterThanOrEqual(Kilogram a, Kilogram b, double toleranceOverride)
        {
            return GreaterThan(a, b, toleranceOverride) ? true : Equal(a, b, toleranceOverride);
        }

        #endregion

        #region Residual Override Comparisons

        public static bool Equal(Kilogram a, Kilogram b, Kilogram toleranceOverride)
        {
            // The Kilogram tolerance is turned into a raw number through InSystemUnits and passed
            // to the double-tolerance overload, so both forms give the same result.
            return Equal(a, b, toleranceOverride.InSystemUnits());
        }

        public static bool NotEqual(Kilogram a, Kilogram b, Kilogram toleranceOverride)
        {
            return NotEqual(a, b, toleranceOverride.InSystemUnits());
        }

        public static bool LessThan(Kilogram a, Kilogram b, Kilogram toleranceOverride)
        {
            return LessThan(a, b, toleranceOverride.InSystemUnits());
        }

        public static bool LessThanOrEqual(Kilogram a, Kilogram b, Kilogram toleranceOverride)
        {
            return LessThanOrEqual(a, b, toleranceOverride.InSystemUnits());
        }

        public static bool GreaterThan(Kilogram a, Kilogram b, Kilogram toleranceOverride)
        {
            return GreaterThan(a, b, toleranceOverride.InSystemUnits());
        }

        public static bool GreaterThanOrEqual(Kilogram a, Kilogram b, Kilogram toleranceOverride)
        {
            return GreaterThanOrEqual(a, b, toleranceOverride.InSystemUnits());
        }

        #endregion
        
        #endregion

        #region Measurement{Mass} Comparisons

        public override bool Equals(Mass other)
        {
            // Compares values with Kilogram's == and then needs Range and Tolerance to match too,
            // so two masses of equal value but different tolerances are unequal; a null other
            // gives false.
            return (object)other != null 
                       ? Value == other.Value 
                         && (ReferenceEquals(Range, other.Range) || (Range?.Equals(other.Range) ?? false))
                         && (ReferenceEquals(Tolerance, other.Tolerance) || (Tolerance?.Equals(other.Tolerance) ?? false))
                       : false;
        }

        #endregion

        #region Object Comparisons

        public override bool Equals(object other)
        {
            // Any object that is not a Mass, null included, becomes null here and so compares
            // unequal.
            return Equals(other as Mass);
        }

        #endregion

        #region Hash Comparisons

        public override int GetHashCode()
        {
            // The hash comes from the base type, while equality also weighs Range and Tolerance.
            return base.GetHashCode();
        }

        #endregion

        #endregion

        #region == Operator Overrides

        public static bool operator ==(Mass object1, Mass object2)
        {
            // ReSharper disable once PossibleNullReferenceException
            return (object)object1 == null ? (object)object2 == null : object1.Equals(object2);
        }

        public static bool operator !=(Mass object1, Mass object2)
        {
            // Kept as the exact negation of == for every null case.
            return (object)object1 != null ? !object1.Equals(object2) : (object)object2 != null;
        }

        public static bool operator ==(Mass object1, Kilogram object2)
        {
            // With a tolerance set, the left value minus the right value must fall inside the
            // tolerance interval; for example 2.0000005 against 2.0 gives a difference of 5e-7,
            // inside the default [-1e-06, 1e-06]. With no tolerance it falls back to
            // Kilogram.Equals, and a null Mass is never equal.
            return (object)object1 != null
                       ? object1.Tolerance != null
                             ? object1.Tolerance.Contains(new Kilogram(object1.Value.InSystemUnits() - object2.InSystemUnits()), true, true)
                             : object1.Value.Equals(object2)
                       : false;
        }

        public static bool operator !=(Mass object1, Kilogram object2)
        {
            return !(object1 == object2);
        }

        public static bool operator >(Mass object1, Kilogram object2)
        {
            // Unlike ==, this strict comparison ignores tolerance, and a null Mass yields false.
            return (object)object1 != null ? object1.Value.InSystemUnits() > object2.InSystemUnits() : false;
        }

        public static bool operator >=(Mass object1, Kilogram object2)
        {
            // Below the Kilogram it still counts as greater-or-equal when tolerance-equal;
            // otherwise it is true, and a null Mass yields false.
            return (object)object1 != null ? object1.Value.InSystemUnits() < object2.InSystemUnits() ? object1 == object2 : true : false;
        }

        public static bool operator <(Mass object1, Kilogram object2)
        {
            // Strict and tolerance-free like >, with null giving false.
            return (object)object1 != null ? object1.Value.InSystemUnits() < object2.InSystemUnits() : false;
        }

        public static bool operator <=(Mass object1, Kilogram object2)
        {
            // Mirror of >=: a value above the Kilogram passes only if it is tolerance-equal.
            return (object)object1 != null ? object1.Value.InSystemUnits() > object2.InSystemUnits() ? object1 == object2 : true : false;
        }

        #endregion

        #region Basic Operator Overrides

        public static Mass operator +(Mass object1, Kilogram object2)
        {
            var clone = object1.Clone();
            // The sum is formed in system units, and ReassignClone wraps it in a new Kilogram, so
            // the result's range and tolerance come from the left operand.
            clone.Value = clone.Value.ReassignClone(object1.Value.InSystemUnits() + object2.InSystemUnits());
            return clone;
        }

        public static Mass operator -(Mass object1, Kilogram object2)
        {
            var clone = object1.Clone();
            // Subtraction follows the same clone-then-reassign path as addition.
            clone.Value = clone.Value.ReassignClone(object1.Value.InSystemUnits() - object2.InSystemUnits());
            return clone;
        }

        public static Mass operator *(Mass object1, double object2)
        {
            var clone = object1.Clone();
            // Scales only the value, for example 2 kg * 3 gives 6 kg, while range and tolerance
            // stay as cloned.
            clone.Value = clone.Value.ReassignClone(object1.Value.InSystemUnits() * object2);
            return clone;
        }

        public static Mass operator /(Mass object1, double object2)
        {
            var clone = object1.Clone();
            // Dividing by zero follows IEEE double rules, giving infinity or NaN rather than
            // throwing.
            clone.Value = clone.Value.ReassignClone(object1.Value.InSystemUnits() / object2);
            return clone;
        }

        #endregion

        #region Conversion Operator Overrides
        
        public static implicit operator Mass(Kilogram value)
        {
            return new Mass(value);
        }

        public static implicit operator Mass(Gram value)
        {
            // Gram and Milligram are first cast to Kilogram through their own conversions, so a
            // Mass always holds its value in kilograms.
            return new Mass((Kilogram)value);
        }

        public static implicit operator Mass(Milligram value)
        {
            return new Mass((Kilogram)value);
        }
        
        public static implicit operator Kilogram(Mass measurement)
        {
            // A null Mass converts to default(Kilogram) instead of throwing.
            return (object)measurement != null ? measurement.Value : default(Kilogram);
        }

        #endregion
    }
}
