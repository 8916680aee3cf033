/*
 * Wraps a pressure held as a Pascal value, with a range and a per-instance tolerance interval, on
 * top of the shared Measurement base. The tolerance is built lazily from ToleranceSettings on
 * first read and cached. Equality against a Pascal tests whether the difference lies inside that
 * interval. The static helpers instead compare raw doubles or Pascals against DefaultEpsilon or a
 * caller-supplied tolerance, treating NaN as equal only to NaN. Arithmetic operators clone the
 * instance first, so range and tolerance carry over to each result, and implicit casts let several
 * pressure unit types become a Pressure by way of Pascal.
 */
using System;
using System.Runtime.Serialization;

namespace RENDALOR.Units.Pressure
{
    /// <summary>
    /// This class defines the implementation of a Pressure that is compatible with RENDALOR's Frame of Reference (FoR) system.
    /// The following are available:
    /// - An assortment Equality testing and comparison operators (such as >, >=, <, <=, ==, !=). One for both checking for value 
    ///   and a different one for also comparing with the default tolerance.
    /// - Operators (_+_, _-_, _*_, _/_) are available for Pressure to value and Pressure to scalar arithmetic.
    /// - Automatic type cast implementation so pressure units can be converted easily to and from a Pressure.
    /// </summary>
    [DataContract]
    public class Pressure : Measurement<Pascal, Pressure>
    {
        public Pressure() : this(default(Pascal)) { }
        /// <summary>
        /// Reduces any IPressure to its system-unit value and casts that to Pascal, so value must
        /// be non-null or the call throws.
        /// </summary>
        public Pressure(IPressure value) : this((Pascal)value.InSystemUnits()) { }

        public Pressure(Pascal value) : base(value) { }
        public Pressure(Pascal value, Pascal min, Pascal max) : base(value, min, max) { }

        protected Pressure(Pressure clonee) : base(clonee) { }

        #region Tolerance
        /// <summary>
        /// Fixed absolute tolerance of 1e-6 used by the static helpers that take no tolerance
        /// override.
        /// </summary>
        public static readonly double DefaultEpsilon = 0.000001;
        /// <summary>
        /// Squared form of DefaultEpsilon, that is 1e-12.
        /// </summary>
        public static readonly double DefaultEpsilonSquared = DefaultEpsilon * DefaultEpsilon;
        /// <summary>
        /// Symmetric interval from -1e-6 to +1e-6 built from DefaultEpsilon.
        /// </summary>
        public static readonly UnitizedInterval<Pascal> EpsilonTolerance = new UnitizedInterval<Pascal>(new Pascal(-DefaultEpsilon), (Pascal)DefaultEpsilon);
        [DataMember]
        public override UnitizedInterval<Pascal> Tolerance
        {
            get
            {
                // Built once on first read and then cached, so a later change to ToleranceSettings
                // does not reach an instance that has already read its tolerance.
                if (this._tolerance == null)
                {
                    // The configured Pascal for Pressure gives both bounds: a setting of 0.01
                    // yields the interval from -0.01 to +0.01 in system units.
                    Pascal x = ToleranceSettings.Get<Pressure, Pascal>();
                    this._tolerance = new UnitizedInterval<Pascal>(new Pascal(-x.InSystemUnits()), (Pascal)x.InSystemUnits());
                }
                return this._tolerance;
            }
            set
            {
                // Assigning null does not leave the tolerance empty, because the next read
                // rebuilds it from ToleranceSettings.
                this._tolerance = value;
                return;
            }
        }
        #endregion
        private static readonly Type _compatibilityInterface = typeof(IPressure);
        public override Type CompatibilityInterface { get => _compatibilityInterface; }
        public override Pressure Clone()
        {
            // The copy takes the value and the range bounds, so Range must be non-null here.
            Pressure clone = new Pressure(this.Value, this.Range.Min, this.Range.Max);
            // A new interval object is built from the current tolerance, which also forces its
            // lazy creation, so the clone does not hold the same interval reference.
            clone.Tolerance = new UnitizedInterval<Pascal>(this.Tolerance);
            return clone;
        }

        #region Comparison Methods (IEEE Empirical)
        /// <summary>
        /// NaN equals only NaN; otherwise the absolute difference must be strictly below 1e-6, so
        /// 1.0 and 1.0000005 are equal while 1.0 and 1.000002 are not.
        /// </summary>
        public static bool Equal(double a, double b)
        {
            if (!double.IsNaN(a))
            {
                return double.IsNaN(b) ? false : Math.Abs(a - b) < DefaultEpsilon;
            }
            else
            {
                return double.IsNaN(b);
            }
        }
        public static bool NotEqual(double a, double b)
        {
            return !Equal(a, b);
        }
        /// <summary>
        /// Requires a plain a &lt; b and a gap outside epsilon, so 1.0 is not less than 1.0000005;
        /// any NaN operand gives false.
        /// </summary>
        public static bool LessThan(double a, double b)
        {
            return a < b ? NotEqual(a, b) : false;
        }
        /// <summary>
        /// Values within epsilon count as equal, so 1.0000005 &lt;= 1.0 is true even though it is
        /// slightly larger.
        /// </summary>
        public static bool LessThanOrEqual(double a, double b)
        {
            return LessThan(a, b) ? true : Equal(a, b);
        }
        public static bool GreaterThan(double a, double b)
        {
            return a > b ? NotEqual(a, b) : false;
        }
        public static bool GreaterThanOrEqual(double a, double b)
        {
            return GreaterThan(a, b) ? true : Equal(a, b);
        }
        #endregion
        #region Comparison Methods (IEEE Absolute)
        /// <summary>
        /// Compares the raw Value fields with the same NaN and 1e-6 rules as the double overloads.
        /// </summary>
        public static bool Equal(Pascal a, Pascal b)
        {
            if (!double.IsNaN(a.Value))
            {
                return double.IsNaN(b.Value) ? false : Math.Abs(a.Value - b.Value) < DefaultEpsilon;
            }
            else
            {
                return double.IsNaN(b.Value);
            }
        }
        public static bool NotEqual(Pascal a, Pascal b)
        {
            return !Equal(a, b);
        }
        public static bool LessThan(Pascal a, Pascal b)
        {
            // The first test uses Pascal's own < operator before applying the epsilon check.
            return a < b ? NotEqual(a, b) : false;
        }
        public static bool LessThanOrEqual(Pascal a, Pascal b)
        {
            return LessThan(a, b) ? true : Equal(a, b);
        }
        public static bool GreaterThan(Pascal a, Pascal b)
        {
            return a > b ? NotEqual(a, b) : false;
        }
        public static bool GreaterThanOrEqual(Pascal a, Pascal b)
        {
            return GreaterThan(a, b) ? true : Equal(a, b);
        }
        #endregion
        #region Comparison Methods (Specific Override)
        /// <summary>
        /// Same rules with a caller-supplied tolerance; because the test is strictly less than, a
        /// tolerance of zero or below makes any non-NaN pair unequal, even identical values.
        /// </summary>
        public static bool Equal(Pascal a, Pascal b, double toleranceOverride)
        {
            if (!double.IsNaN(a.Value))
            {
                return double.IsNaN(b.Value) ? false : Math.Abs(a.Value - b.Value) < toleranceOverride;
            }
            else
            {
                return double.IsNaN(b.Value);
            }
        }
        public static bool NotEqual(Pascal a, Pascal b, double toleranceOverride)
        {
            return !Equal(a, b, toleranceOverride);
        }
        public static bool LessThan(Pascal a, Pascal b, double toleranceOverride)
        {
            return a < b ? NotEqual(a, b, toleranceOverride) : false;
        }
        public static bool LessThanOrEqual(Pascal a, Pascal b, double toleranceOverride)
        {
            return LessThan(a, b, toleranceOverride) ? true : Equal(a, b, toleranceOverride);
        }
        public static bool GreaterThan(Pascal a, Pascal b, double toleranceOverride)
        {
            return a > b ? NotEqual(a, b, toleranceOverride) : false;
        }
        public static bool GreaterThanOrEqual(Pascal a, Pascal b, double toleranceOverride)
        {
            return GreaterThan(a, b, toleranceOverride) ? true : Equal(a, b, toleranceOverride);
        }
        /// <summary>
        /// These overloads reduce the Pascal tolerance to its system-unit magnitude and forward to
        /// the double-tolerance versions.
        /// </summary>
        public static bool Equal(Pascal a, Pascal b, Pascal toleranceOverride)
        {
            return Equal(a, b, toleranceOverride.InSystemUnits());
        }
        public static bool NotEqual(Pascal a, Pascal b, Pascal toleranceOverride)
        {
            return NotEqual(a, b, toleranceOverride.InSystemUnits());
        }
        public static bool LessThan(Pascal a, Pascal b, Pascal toleranceOverride)
        {
            return LessThan(a, b, toleranceOverride.InSystemUnits());
        }
        public static bool LessThanOrEqual(Pascal a, Pascal b, Pascal toleranceOverride)
        {
            return LessThanOrEqual(a, b, toleranceOverride.InSystemUnits());
        }
        public static bool GreaterThan(Pascal a, Pascal b, Pascal toleranceOverride)
        {
            return GreaterThan(a, b, toleranceOverride.InSystemUnits());
        }
        public static bool GreaterThanOrEqual(Pascal a, Pascal b, Pascal toleranceOverride)
        {
            return GreaterThanOrEqual(a, b, toleranceOverride.InSystemUnits());
        }
        #endregion
        #region Overrides
        #region Equality Methods
        /// <summary>
        /// Exact value equality with no tolerance. Range and tolerance must also match, either as
        /// the same reference or by Equals. Reading Tolerance on both sides creates them if needed,
        /// so two pressures with equal values but different tolerances are unequal.
        /// </summary>
        public override bool Equals(Pressure other)
        {
            return (object)other != null
                && this.Value == other.Value
                && ((object)this.Range == (object)other.Range || (this.Range?.Equals(other.Range) ?? false))
                && ((object)this.Tolerance == (object)other.Tolerance || (this.Tolerance?.Equals(other.Tolerance) ?? false));
        }
        public override bool Equals(Object other)
        {
            return this.Equals(other as Pressure);
        }
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        #endregion
        #region Relational Methods
        /// <summary>
        /// Casting to object keeps the null checks from re-entering this operator; two nulls are
        /// equal.
        /// </summary>
        public static bool operator ==(Pressure object1, Pressure object2)
        {
            return (object)object1 != null ? object1.Equals(object2) : (object)object2 == null;
        }
        public static bool operator !=(Pressure object1, Pressure object2)
        {
            return !((object)object1 != null ? object1.Equals(object2) : (object)object2 == null);
        }
        /// <summary>
        /// Subtracts the Pascal from this value in system units and asks the tolerance interval to
        /// contain the difference: with 100 Pa against 100.005 Pa and a tolerance of ±0.01, the
        /// difference -0.005 lies inside, so they are equal. A null Pressure is never equal.
        /// </summary>
        public static bool operator ==(Pressure object1, Pascal object2)
        {
            if ((object)object1 != null)
            {
                return object1.Tolerance == null
                    ? object1.Value.Equals(object2)
                    : object1.Tolerance.Contains(new Pascal(object1.Value.InSystemUnits() - object2.InSystemUnits()), true, true);
            }
            else
            {
                return false;
            }
        }
        public static bool operator !=(Pressure object1, Pascal object2)
        {
            return !(object1 == object2);
        }

        /// <summary>
        /// Strict comparisons ignore tolerance, so 100 &gt; 99.999 is true even when == with a
        /// ±0.01 tolerance also holds.
        /// </summary>
        public static bool operator >(Pressure object1, Pascal object2)
        {
            return (object)object1 != null ? object1.Value.InSystemUnits() > object2.InSystemUnits() : false;
        }
        public static bool operator >=(Pressure object1, Pascal object2)
        {
            // Falls back to the tolerance-based == when the plain comparison fails: 99.995 >= 100
            // is true under a ±0.01 tolerance.
            return (object)object1 != null ? object1.Value.InSystemUnits() >= object2.InSystemUnits() ? true : object1 == object2 : false;
        }
        public static bool operator <(Pressure object1, Pascal object2)
        {
            return (object)object1 != null ? object1.Value.InSystemUnits() < object2.InSystemUnits() : false;
        }
        public static bool operator <=(Pressure object1, Pascal object2)
        {
            return (object)object1 != null ? object1.Value.InSystemUnits() <= object2.InSystemUnits() ? true : object1 == object2 : false;
        }
        #endregion
        #region Algebra Methods
        /// <summary>
        /// Cloning keeps the range and tolerance; ReassignClone then receives the new system-unit
        /// magnitude. A null object1 throws when Clone is called on it.
        /// </summary>
        public static Pressure operator +(Pressure object1, Pascal object2)
        {
            Pressure newValue = object1.Clone();
            newValue.Value = newValue.Value.ReassignClone(object1.Value.InSystemUnits() + object2.InSystemUnits());
            return newValue;
        }
        public static Pressure operator -(Pressure object1, Pascal object2)
        {
            Pressure newValue = object1.Clone();
            newValue.Value = newValue.Value.ReassignClone(object1.Value.InSystemUnits() - object2.InSystemUnits());
            return newValue;
        }
        public static Pressure operator *(Pressure object1, double object2)
        {
            Pressure newValue = object1.Clone();
            newValue.Value = newValue.Value.ReassignClone(object1.Value.InSystemUnits() * object2);
            return newValue;
        }
        /// <summary>
        /// Double division does not throw on zero: a nonzero value over 0 gives an infinity, and 0
        /// over 0 gives NaN.
        /// </summary>
        public static Pressure operator /(Pressure object1, double object2)
        {
            Pressure newValue = object1.Clone();
            newValue.Value = newValue.Value.ReassignClone(object1.Value.InSystemUnits() / object2);
            return newValue;
        }
        #endregion
        #region Cast Methods
        /// <summary>
        /// Each cast from another unit type goes through that type's explicit conversion to Pascal
        /// before wrapping it.
        /// </summary>
        public static implicit operator Pressure(Pascal value) => new Pressure(value);
        public static implicit operator Pressure(KilogramPerMeterSecondSquared value) => new Pressure((Pascal)value);
        public static implicit operator Pressure(NewtonsPerSquareMetre value) => new Pressure((Pascal)value);
        public static implicit operator Pressure(PoundsPerSquareInch value) => new Pressure((Pascal)value);
        public static implicit operator Pressure(Bar value) => new Pressure((Pascal)value);
        public static implicit operator Pressure(Megapascal value) => new Pressure((Pascal)value);
        /// <summary>
        /// A null Pressure converts to default(Pascal) rather than throwing.
        /// </summary>
        public static implicit operator Pascal(Pressure measurement) => (object)measurement != null ? measurement.Value : default(Pascal);
        #endregion
        #endregion
    }
}
