/*
 * ElectricPower wraps a Watts value in a Measurement and adds three groups of helpers. The first
 * is a lazily built tolerance interval. The second is a set of epsilon-based comparison helpers
 * for raw doubles and Watts. The third is a set of operators that compare against, or compute
 * with, a plain Watts value. Within each overload family the comparison helpers chain: Equal is
 * the base, NotEqual negates it, LessThan and GreaterThan add a direction check to NotEqual, and
 * the "OrEqual" forms fall back to Equal. Arithmetic operators work on a Clone of the left
 * operand, so the operand's own Value is not reassigned.
 */
using System;
using System.Runtime.Serialization;

namespace RENDALOR.Units.Electrical
{
    /// <summary>
    /// Wrapper class to handle unitized electric power measurements.
    /// </summary>
    [DataContract]
    public class ElectricPower : Measurement<Watts, ElectricPower>
    {
        /// <summary>
        /// Absolute epsilon in system units, used by the two-argument Equal overloads; for example,
        /// 1.0000005 and 1.0 differ by 5e-7, which is below 1e-6, so they count as equal.
        /// </summary>
        public static readonly double DefaultEpsilon = 1e-6;
        public static readonly double DefaultEpsilonSquared = DefaultEpsilon * DefaultEpsilon;
        /// <summary>
        /// Symmetric interval from -1e-6 to +1e-6 watts, built from DefaultEpsilon.
        /// </summary>
        public static readonly UnitizedInterval<Watts> EpsilonTolerance = new UnitizedInterval<Watts>(new Watts(-DefaultEpsilon), (Watts)DefaultEpsilon);
        /// <summary>
        /// Type handed out by CompatibilityInterface, resolved once for the class.
        /// </summary>
        private static readonly Type _compatibilityInterface = typeof(IElectricPower);

        #region Properties

        /// <summary>
        /// The getter builds the tolerance on first read, or after it was set to null, from
        /// ToleranceSettings for this measurement and unit pair. A setting of 0.01 gives the
        /// interval -0.01 to +0.01 around zero.
        /// </summary>
        [DataMember]
        public override UnitizedInterval<Watts> Tolerance
        {
            get
            {
                if (_tolerance == null)
                {
                    var tolerance = ToleranceSettings.Get<ElectricPower, Watts>();
                    _tolerance = new UnitizedInterval<Watts>(new Watts(-tolerance.InSystemUnits()), (Watts)tolerance.InSystemUnits());
                }

                return _tolerance;
            }
            // Accepts any value, including null; a null is replaced by the settings-based interval
            // on the next read.
            set => _tolerance = value;
        }

        public override Type CompatibilityInterface => _compatibilityInterface;

        #endregion Properties

        #region Constructors

        public ElectricPower() : this(default(Watts))
        { }

        /// <summary>
        /// Converts through system units, so value must not be null.
        /// </summary>
        public ElectricPower(IElectricPower value) : this((Watts)value.InSystemUnits())
        { }

        public ElectricPower(Watts value) : base(value)
        { }

        /// <summary>
        /// Passes the allowed range bounds to the base Measurement along with the value.
        /// </summary>
        public ElectricPower(Watts value, Watts min, Watts max) : base(value, min, max)
        { }

        protected ElectricPower(ElectricPower clonee) : base(clonee)
        { }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Builds the copy from Value and the range bounds, then gives it a new interval instance
        /// made from this Tolerance instead of sharing the reference. Reading Tolerance here builds
        /// this instance's tolerance if it was still unset.
        /// </summary>
        public override ElectricPower Clone()
        {
            var clone = new ElectricPower(Value, Range.Min, Range.Max);
            clone.Tolerance = new UnitizedInterval<Watts>(Tolerance);

            return clone;
        }

        #region Comparison math

        /// <summary>
        /// NaN equals only NaN. Otherwise the test is strict, so values exactly 1e-6 apart count as
        /// unequal, while 2.0 and 2.0000009 count as equal.
        /// </summary>
        public static bool Equal(double a, double b)
        {
            if (double.IsNaN(a))
                return double.IsNaN(b);

            if (double.IsNaN(b))
                return false;

            return Math.Abs(a - b) < DefaultEpsilon;
        }

        public static bool NotEqual(double a, double b)
        {
            return !ElectricPower.Equal(a, b);
        }

        /// <summary>
        /// Requires a strictly below b and the two not equal within epsilon: 1.0 vs 1.1 is true,
        /// 1.0000005 vs 1.0000010 is false. Any NaN gives false.
        /// </summary>
        public static bool LessThan(double a, double b)
        {
            if (a < b)
                return ElectricPower.NotEqual(a, b);

            return false;
        }

        /// <summary>
        /// True when LessThan holds, otherwise it falls back to Equal, so 1.0000005 &lt;= 1.0 is
        /// true and NaN &lt;= NaN is true.
        /// </summary>
        public static bool LessThanOrEqual(double a, double b)
        {
            if (!ElectricPower.LessThan(a, b))
                return ElectricPower.Equal(a, b);

            return true;
        }

        /// <summary>
        /// Mirror of LessThan: a must be strictly above b and differ by at least epsilon.
        /// </summary>
        public static bool GreaterThan(double a, double b)
        {
            if (a > b)
                return ElectricPower.NotEqual(a, b);

            return false;
        }

        /// <summary>
        /// Mirror of LessThanOrEqual, so values within epsilon of each other pass in either
        /// direction.
        /// </summary>
        public static bool GreaterThanOrEqual(double a, double b)
        {
            if (!ElectricPower.GreaterThan(a, b))
                return ElectricPower.Equal(a, b);

            return true;
        }

        /// <summary>
        /// Same rules as the double overloads, applied to each Watts' Value. The ordering overloads
        /// below use the Watts &lt; and &gt; operators to pick the direction before the epsilon
        /// check.
        /// </summary>
        public static bool Equal(Watts a, Watts b)
        {
            if (double.IsNaN(a.Value))
                return double.IsNaN(b.Value);

            if (double.IsNaN(b.Value))
                return false;

            return Math.Abs(a.Value - b.Value) < DefaultEpsilon;
        }

        public static bool NotEqual(Watts a, Watts b)
        {
            return !ElectricPower.Equal(a, b);
        }

        public static bool LessThan(Watts a, Watts b)
        {
            if (a < b)
                return ElectricPower.NotEqual(a, b);

            return false;
        }

        public static bool LessThanOrEqual(Watts a, Watts b)
        {
            if (!ElectricPower.LessThan(a, b))
                return ElectricPower.Equal(a, b);

            return true;
        }

        public static bool GreaterThan(Watts a, Watts b)
        {
            if (a > b)
                return ElectricPower.NotEqual(a, b);

            return false;
        }

        public static bool GreaterThanOrEqual(Watts a, Watts b)
        {
            if (!ElectricPower.GreaterThan(a, b))
                return ElectricPower.Equal(a, b);

            return true;
        }

        /// <summary>
        /// Uses the caller's tolerance in place of DefaultEpsilon. With a zero or negative
        /// tolerance the strict test never passes, so only a NaN pair is equal.
        /// </summary>
        public static bool Equal(Watts a, Watts b, double toleranceOverride)
        {
            if (double.IsNaN(a.Value))
                return double.IsNaN(b.Value);

            if (double.IsNaN(b.Value))
                return false;

            return Math.Abs(a.Value - b.Value) < toleranceOverride;
        }

        public static bool NotEqual(Watts a, Watts b, double toleranceOverride)
        {
            return !ElectricPower.Equal(a, b, toleranceOverride);
        }

        /// <summary>
        /// Direction still comes from the Watts operator; only the "too close to call" check uses
        /// toleranceOverride.
        /// </summary>
        public static bool LessThan(Watts a, Watts b, double toleranceOverride)
        {
            if (a < b)
                return ElectricPower.NotEqual(a, b, toleranceOverride);

            return false;
        }

        public static bool LessThanOrEqual(Watts a, Watts b, double toleranceOverride)
        {
            if (!ElectricPower.LessThan(a, b, toleranceOverride))
                return ElectricPower.Equal(a, b, toleranceOverride);

            return true;
        }

        public static bool GreaterThan(Watts a, Watts b, double toleranceOverride)
        {
            if (a > b)
                return ElectricPower.NotEqual(a, b, toleranceOverride);

            return false;
        }

        public static bool GreaterThanOrEqual(Watts a, Watts b, double toleranceOverride)
        {
            if (!ElectricPower.GreaterThan(a, b, toleranceOverride))
                return ElectricPower.Equal(a, b, toleranceOverride);

            return true;
        }

        /// <summary>
        /// Converts the Watts tolerance to system units and delegates to the double-tolerance
        /// overload, so all comparisons share one implementation.
        /// </summary>
        public static bool Equal(Watts a, Watts b, Watts toleranceOverride)
        {
            return ElectricPower.Equal(a, b, toleranceOverride.InSystemUnits());
        }

        public static bool NotEqual(Watts a, Watts b, Watts toleranceOverride)
        {
            return ElectricPower.NotEqual(a, b, toleranceOverride.InSystemUnits());
        }

        public static bool LessThan(Watts a, Watts b, Watts toleranceOverride)
        {
            return ElectricPower.LessThan(a, b, toleranceOverride.InSystemUnits());
        }

        public static bool LessThanOrEqual(Watts a, Watts b, Watts toleranceOverride)
        {
            return ElectricPower.LessThanOrEqual(a, b, toleranceOverride.InSystemUnits());
        }

        public static bool GreaterThan(Watts a, Watts b, Watts toleranceOverride)
        {
            return ElectricPower.GreaterThan(a, b, toleranceOverride.InSystemUnits());
        }

        public static bool GreaterThanOrEqual(Watts a, Watts b, Watts toleranceOverride)
        {
            return ElectricPower.GreaterThanOrEqual(a, b, toleranceOverride.InSystemUnits());
        }

        #endregion Comparison math


        #region Comparison wrappers

        /// <summary>
        /// Value is compared without any epsilon. Range and Tolerance match when they are the same
        /// reference or equal by Equals, so two null Ranges match. Reading Tolerance on both sides
        /// may build either one from settings.
        /// </summary>
        public override bool Equals(ElectricPower other)
        {
            if (other is null)
            {
                return false;
            }

            return (Value == other.Value) && (ReferenceEquals(Range, other.Range) || (Range?.Equals(other.Range) ?? false)) && (ReferenceEquals(Tolerance, other.Tolerance) || (Tolerance?.Equals(other.Tolerance) ?? false));
        }

        public override bool Equals(object other)
        {
            // Any object that is not an ElectricPower becomes null and so compares unequal.
            return Equals(other as ElectricPower);
        }

        /// <summary>
        /// Hashing is left to the base Measurement.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Two nulls are equal; a null left side with a non-null right side is unequal; otherwise
        /// Equals decides.
        /// </summary>
        public static bool operator ==(ElectricPower object1, ElectricPower object2)
        {
            if (object1 is null)
                return object2 is null;

            return object1.Equals(object2);
        }

        public static bool operator !=(ElectricPower object1, ElectricPower object2)
        {
            return !(object1 == object2);
        }

        /// <summary>
        /// Equal when Value minus object2, in system units, falls within Tolerance. With a
        /// tolerance of ±0.01, a value of 5.0 matches 5.005 because the difference is -0.005. A
        /// null left side is never equal.
        /// </summary>
        public static bool operator ==(ElectricPower object1, Watts object2)
        {
            if (object1 is null)
                return false;

            if (object1.Tolerance is null)
                return object1.Value.Equals(object2);
            else
                return object1.Tolerance.Contains(new Watts(object1.Value.InSystemUnits() - object2.InSystemUnits()), true, true);
        }

        public static bool operator !=(ElectricPower object1, Watts object2)
        {
            return !(object1 == object2);
        }

        /// <summary>
        /// Strict ordering against Watts ignores tolerance; a null left side gives false for every
        /// ordering operator.
        /// </summary>
        public static bool operator >(ElectricPower object1, Watts object2)
        {
            if (object1 is null)
                return false;

            return object1.Value.InSystemUnits() > object2.InSystemUnits();
        }

        /// <summary>
        /// Also accepts tolerance-level equality, so with ±0.01 tolerance, 4.995 &gt;= 5.0 is true.
        /// </summary>
        public static bool operator >=(ElectricPower object1, Watts object2)
        {
            if (object1 is null)
                return false;

            return (object1.Value.InSystemUnits() >= object2.InSystemUnits()) || (object1 == object2);
        }

        public static bool operator <(ElectricPower object1, Watts object2)
        {
            if (object1 is null)
                return false;

            return object1.Value.InSystemUnits() < object2.InSystemUnits();
        }

        /// <summary>
        /// Like &gt;=, the raw comparison is widened by the tolerance-based == operator.
        /// </summary>
        public static bool operator <=(ElectricPower object1, Watts object2)
        {
            if (object1 is null)
                return false;

            return (object1.Value.InSystemUnits() <= object2.InSystemUnits()) || (object1 == object2);
        }

        #endregion Comparison wrappers

        #region Math wrappers (using Clone() where appropriate to avoid polluting mutable Value instances)

        /// <summary>
        /// Clones object1, then replaces the clone's Value through ReassignClone with the sum in
        /// system units. object1 keeps its Value, and the clone carries over its range and
        /// tolerance.
        /// </summary>
        public static ElectricPower operator +(ElectricPower object1, Watts object2)
        {
            var measurement = object1.Clone();
            measurement.Value = measurement.Value.ReassignClone(object1.Value.InSystemUnits() + object2.InSystemUnits());

            return measurement;
        }

        public static ElectricPower operator -(ElectricPower object1, Watts object2)
        {
            var measurement = object1.Clone();
            measurement.Value = measurement.Value.ReassignClone(object1.Value.InSystemUnits() - object2.InSystemUnits());

            return measurement;
        }

        /// <summary>
        /// Scales the clone's value by a plain factor in system units; the tolerance and range stay
        /// as cloned.
        /// </summary>
        public static ElectricPower operator *(ElectricPower object1, double object2)
        {
            var measurement = object1.Clone();
            measurement.Value = measurement.Value.ReassignClone(object1.Value.InSystemUnits() * object2);

            return measurement;
        }

        /// <summary>
        /// Follows IEEE double rules, so dividing by zero gives infinity, or NaN for a zero value.
        /// </summary>
        public static ElectricPower operator /(ElectricPower object1, double object2)
        {
            var measurement = object1.Clone();
            measurement.Value = measurement.Value.ReassignClone(object1.Value.InSystemUnits() / object2);

            return measurement;
        }

        #endregion Math wrappers (using Clone() where appropriate to avoid polluting mutable Value instances)

        #region Casting

        /// <summary>
        /// Each conversion creates a new instance, whose tolerance is built from settings on first
        /// use.
        /// </summary>
        public static implicit operator ElectricPower(Watts value)
        {
            return new ElectricPower(value);
        }

        public static implicit operator Watts(ElectricPower measurement)
        {
            // A null measurement converts to default(Watts) instead of throwing.
            if (measurement is null)
                return default(Watts);
            else
                return measurement.Value;
        }

        #endregion Casting

        #endregion Methods
    }
}
