/*
 * Defines a measurement type for absolute values with epsilon-based and tolerance-based comparison
 * helpers, operators and conversions to and from AbsoluteValue. The static helpers compare raw
 * numbers against either the fixed DefaultEpsilon or a caller-given tolerance. The instance
 * operators compare an Absolute against an AbsoluteValue using the measurement's Tolerance
 * interval, which is loaded lazily from ToleranceSettings the first time it is read. Arithmetic
 * operators clone the left operand, so range and tolerance carry over to the result, and compute
 * the new value in system units.
 */
using System;
using System.Runtime.Serialization;


namespace RENDALOR.Units.Absolute
{
    /// <summary>
    /// An independent unit representing a physical absolute value
    /// This type is meant to be treated like an engineering unit-based value
    /// </summary>
    [DataContract]
    public class Absolute : Measurement<AbsoluteValue, Absolute>
    {
        /// <summary>
        /// Epsilon is the error margin we allow when performing math comparisons against MathNet compatible values
        /// Our answers are only guaranteed to be correct to within this amount of precision when comparing floating
        /// point values.
        /// </summary>
        public static readonly double DefaultEpsilon = 0.000001;
        /// <summary>
        /// Square of the epsilon, 1e-12 for the default of 1e-6.
        /// </summary>
        public static readonly double DefaultEpsilonSquared = DefaultEpsilon * DefaultEpsilon;
        /// <summary>
        /// Symmetric interval from -DefaultEpsilon to +DefaultEpsilon, built from the same constant
        /// as the numeric comparators below.
        /// </summary>
        public static readonly UnitizedInterval<AbsoluteValue> EpsilonTolerance = new UnitizedInterval<AbsoluteValue>(new AbsoluteValue(-Absolute.DefaultEpsilon), (AbsoluteValue)Absolute.DefaultEpsilon);

        public Absolute() : this(new AbsoluteValue())
        {           
        }
        public Absolute(IAbsolute value) : this((AbsoluteValue)value.InSystemUnits()) { }
        public Absolute(AbsoluteValue value) : base(value) { }
        public Absolute(AbsoluteValue value, AbsoluteValue min, AbsoluteValue max) : base(value, min, max) { }
        protected Absolute(Absolute clonee) : base(clonee) { }

        [DataMember]
        public override UnitizedInterval<AbsoluteValue> Tolerance
        {
            get
            {
                // Lazy load: a null tolerance, including one assigned through the setter, is
                // rebuilt from the shared settings on the next read.
                if (_tolerance == null)
                {                   
                    var tolerance = ToleranceSettings.Get<Absolute, AbsoluteValue>();
                    // Turns the configured magnitude into a symmetric interval, so a setting of
                    // 0.01 gives the interval -0.01 to 0.01 in system units.
                    _tolerance = new UnitizedInterval<AbsoluteValue>(new AbsoluteValue(-tolerance.InSystemUnits()), (AbsoluteValue)tolerance.InSystemUnits());
                }
                return _tolerance;
            }
            set { _tolerance = value; }
        }

        /// <summary>
        /// Cached once per type so every instance returns the same Type object.
        /// </summary>
        private static readonly Type _compatibilityInterface = typeof(IAbsolute);
        public override Type CompatibilityInterface
        {
            get { return _compatibilityInterface; }
        }


        public override Absolute Clone()
        {
            // Reading Tolerance here triggers the lazy load, and wrapping it in a new interval
            // keeps the clone's tolerance separate from the original's object.
            var newInstance = new Absolute(Value, Range.Min, Range.Max)
            {
                Tolerance = new UnitizedInterval<AbsoluteValue>(Tolerance)
            };

            return newInstance;
        }

        #region Equality Comparators (in arbitrary floating point units)

        /// <summary>
        /// NaN equals only NaN; otherwise values match when they differ by strictly less than
        /// DefaultEpsilon, so 1.0 and 1.0000005 are equal but 1.0 and 1.000002 are not.
        /// </summary>
        public static bool Equal(double a, double b)
        {
            if (!Double.IsNaN(a))
            {
                if (Double.IsNaN(b)) return false;
                return Math.Abs(a - b) < Absolute.DefaultEpsilon;
            }
            else
            {
                return Double.IsNaN(b);
            }
        }

        public static bool NotEqual(double a, double b)
        {
            return !(Equal(a, b));
        }

        public static bool LessThan(double a, double b)
        {
            // Strict less-than that also requires the values to fall outside epsilon: 1.0 against
            // 1.0000005 gives false even though the raw comparison is true.
            return (a < b) ? (NotEqual(a, b)) : false;
        }

        public static bool LessThanOrEqual(double a, double b)
        {
            // True either when clearly less or when within epsilon, so 1.0000005 is less than or
            // equal to 1.0; two NaNs also pass through the Equal branch.
            return (LessThan(a, b)) ? (true) : (Equal(a, b));
        }

        public static bool GreaterThan(double a, double b)
        {
            return (a > b) ? (NotEqual(a, b)) : false;
        }

        public static bool GreaterThanOrEqual(double a, double b)
        {
            return (GreaterThan(a, b)) ? (true) : (Equal(a, b));
        }
        #endregion

        #region Equality Comparators (type Absolute)

        /// <summary>
        /// Same epsilon rule as the double overload, applied to the Value of each AbsoluteValue
        /// with no unit conversion.
        /// </summary>
        public static bool Equal(AbsoluteValue a, AbsoluteValue b)
        {
            if (!Double.IsNaN(a.Value))
            {
                if (Double.IsNaN(b.Value)) return false;
                return Math.Abs(a.Value - b.Value) < Absolute.DefaultEpsilon;
            }
            else
            {
                return Double.IsNaN(b.Value);
            }
        }

        public static bool NotEqual(AbsoluteValue a, AbsoluteValue b)
        {
            return !(Equal(a, b));
        }

        public static bool LessThan(AbsoluteValue a, AbsoluteValue b)
        {
            // Ordering uses AbsoluteValue's own less-than operator, while the epsilon check uses
            // the raw Value.
            return (a < b) ? (NotEqual(a, b)) : false;
        }

        public static bool LessThanOrEqual(AbsoluteValue a, AbsoluteValue b)
        {
            return (LessThan(a, b)) ? (true) : (Equal(a, b));
        }

        public static bool GreaterThan(AbsoluteValue a, AbsoluteValue b)
        {
            return (a > b) ? (NotEqual(a, b)) : false;
        }

        public static bool GreaterThanOrEqual(AbsoluteValue a, AbsoluteValue b)
        {
            return (GreaterThan(a, b)) ? (true) : (Equal(a, b));
        }
        #endregion

        #region Equality Comparators (in arbitrary floating point units with accompanying tolerance override)

        public static bool Equal(AbsoluteValue a, AbsoluteValue b, double toleranceOverride)
        {
            if (!Double.IsNaN(a.Value))
            {
                if (Double.IsNaN(b.Value)) return false;
                // The band is exclusive: a difference exactly equal to toleranceOverride counts as
                // not equal.
                return Math.Abs(a.Value - b.Value) < toleranceOverride;
            }
            else
            {
                return Double.IsNaN(b.Value);
            }
        }

        public static bool NotEqual(AbsoluteValue a, AbsoluteValue b, double toleranceOverride)
        {
            return !(Equal(a, b, toleranceOverride));
        }

        public static bool LessThan(AbsoluteValue a, AbsoluteValue b, double toleranceOverride)
        {
            return (a < b) ? (NotEqual(a, b, toleranceOverride)) : false;
        }

        public static bool LessThanOrEqual(AbsoluteValue a, AbsoluteValue b, double toleranceOverride)
        {
            return (LessThan(a, b, toleranceOverride)) ? (true) : (Equal(a, b, toleranceOverride));
        }

        public static bool GreaterThan(AbsoluteValue a, AbsoluteValue b, double toleranceOverride)
        {
            return (a > b) ? (NotEqual(a, b, toleranceOverride)) : false;
        }

        public static bool GreaterThanOrEqual(AbsoluteValue a, AbsoluteValue b, double toleranceOverride)
        {
            return (GreaterThan(a, b, toleranceOverride)) ? (true) : (Equal(a, b, toleranceOverride));
        }
        #endregion

        #region Equality Comparators (type Absolute with accompanying Absolute tolerance override)

        public static bool Equal(AbsoluteValue a, AbsoluteValue b, AbsoluteValue toleranceOverride)
        {
            // Converts the tolerance to system units before comparing, while a and b are still
            // compared by their raw Value.
            return Equal(a, b, toleranceOverride.InSystemUnits());
        }

        public static bool NotEqual(AbsoluteValue a, AbsoluteValue b, AbsoluteValue toleranceOverride)
        {
            return NotEqual(a, b, toleranceOverride.InSystemUnits());
        }

        public static bool LessThan(AbsoluteValue a, AbsoluteValue b, AbsoluteValue toleranceOverride)
        {
            return LessThan(a, b, toleranceOverride.InSystemUnits());
        }

        public static bool LessThanOrEqual(AbsoluteValue a, AbsoluteValue b, AbsoluteValue toleranceOverride)
        {
            return LessThanOrEqual(a, b, toleranceOverride.InSystemUnits());
        }

        public static bool GreaterThan(AbsoluteValue a, AbsoluteValue b, AbsoluteValue toleranceOverride)
        {
            return GreaterThan(a, b, toleranceOverride.InSystemUnits());
        }

        public static bool GreaterThanOrEqual(AbsoluteValue a, AbsoluteValue b, AbsoluteValue toleranceOverride)
        {
            return GreaterThanOrEqual(a, b, toleranceOverride.InSystemUnits());
        }
        #endregion

        #region Comparison and Equality

        public override bool Equals(Absolute other)
        {
            // Value must match by ==, Range must be the same instance or compare equal, and
            // Tolerance likewise; reading Tolerance on both sides may load it from settings.
            if (null == other) { return false; }
            if (!(Value == other.Value)) { return false; }
            // A null Range on this side only matches when the other Range is also null, via the
            // ReferenceEquals check.
            if (!ReferenceEquals(Range, other.Range) && !(Range?.Equals(other.Range) ?? false)) { return false; }
            if (ReferenceEquals(Tolerance, other.Tolerance)) { return true; }
            return Tolerance?.Equals(other.Tolerance) ?? false;
        }

        public override bool Equals(object other)
        {
            return Equals(other as Absolute);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static bool operator ==(Absolute object1, Absolute object2)
        {
            // Casting to object avoids recursing into this overloaded operator when testing for
            // null.
            if ((object)object1 != null)
            {
                return object1.Equals(object2);
            }
            else
            {
                return ((object)object2 == null);
            }
        }

        public static bool operator !=(Absolute object1, Absolute object2)
        {
            return !(object1 == object2);
        }

        public static bool operator ==(Absolute object1, AbsoluteValue object2)
        {
            if ((object)object1 != null)
            {
                // Compares within the measurement's Tolerance interval rather than exactly: with a
                // tolerance of 0.01, a value of 5.0 equals 5.005 because the difference, -0.005,
                // lies inside the interval.
                var tol = object1.Tolerance;
                //If no tolerance is defined, resort to simple equality comparator to original type.
                return (null == tol) ? object1.Value.Equals(object2) : (tol.Contains(new AbsoluteValue(object1.Value.InSystemUnits() - object2.InSystemUnits()), true, true));
            }
            else
            {
                // A null Absolute never equals an AbsoluteValue.
                return false;
            }
        }

        public static bool operator !=(Absolute object1, AbsoluteValue object2)
        {
            return !(object1 == object2);
        }

        public static bool operator >(Absolute object1, AbsoluteValue object2)
        {
            if ((object)object1 != null)
            {
                // Strict comparison in system units; tolerance is not applied here.
                return object1.Value.InSystemUnits() > object2.InSystemUnits();
            }

            return false;
        }

        public static bool operator >=(Absolute object1, AbsoluteValue object2)
        {
            if ((object)object1 != null)
            {
                // When the value is below the other, the tolerance-aware equality decides: with a
                // tolerance of 0.01, 4.995 >= 5.0 is true, while 4.9 >= 5.0 is false.
                return (object1.Value.InSystemUnits() < object2.InSystemUnits()) ? (object1 == object2) : true;
            }

            return false;
        }

        public static bool operator <(Absolute object1, AbsoluteValue object2)
        {
            if ((object)object1 != null)
            {
                // Strict comparison in system units with no tolerance, mirroring the greater-than
                // operator.
                return object1.Value.InSystemUnits() < object2.InSystemUnits();
            }

            return false;
        }

        public static bool operator <=(Absolute object1, AbsoluteValue object2)
        {
            if ((object)object1 != null)
            {
                // Mirror of >=: a larger value still passes when it is within Tolerance of the
                // other.
                return (object1.Value.InSystemUnits() > object2.InSystemUnits()) ? (object1 == object2) : true;
            }

            return false;
        }
        #endregion

        #region Operators

        public static Absolute operator +(Absolute object1, AbsoluteValue object2)
        {
            // object1 must be non-null, since Clone is called on it; the clone keeps object1's
            // range and a copy of its tolerance.
            var clone = object1.Clone();
            // Both operands are converted to system units before adding, and ReassignClone
            // produces the stored result from the sum.
            clone.Value = clone.Value.ReassignClone(object1.Value.InSystemUnits() + object2.InSystemUnits());
            return clone;
        }

        public static Absolute operator -(Absolute object1, AbsoluteValue object2)
        {
            var clone = object1.Clone();
            // Same pattern as addition: subtraction in system units on a clone, leaving object1
            // unchanged.
            clone.Value = clone.Value.ReassignClone(object1.Value.InSystemUnits() - object2.InSystemUnits());
            return clone;
        }

        public static Absolute operator *(Absolute object1, double object2)
        {
            var clone = object1.Clone();
            // The scalar multiplies the value in system units, so scaling does not depend on the
            // unit the value was expressed in.
            clone.Value = clone.Value.ReassignClone(object1.Value.InSystemUnits() * object2);
            return clone;
        }

        public static Absolute operator /(Absolute object1, double object2)
        {
            var clone = object1.Clone();
            // Follows double arithmetic, so dividing by zero yields an infinity or NaN rather than
            // throwing.
            clone.Value = clone.Value.ReassignClone(object1.Value.InSystemUnits() / object2);
            return clone;
        }
        #endregion

        #region Converter Operators
        public static implicit operator Absolute(AbsoluteValue value)
        {
            // Wraps the value with default range and lazily loaded tolerance, so implicit
            // conversion loses nothing but gains no custom tolerance.
            return new Absolute(value);
        }

        public static implicit operator AbsoluteValue(Absolute measurement)
        {
            // A null measurement converts to a default AbsoluteValue rather than throwing.
            return measurement == null ? new AbsoluteValue() : measurement.Value;
        }
        #endregion
    }
}
