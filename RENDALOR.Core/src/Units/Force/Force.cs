/*
 * Represents a force as a Newton value with an optional range and a tolerance interval, built on
 * Measurement<Newton, Force>. The static constructor fixes the shared epsilon constants and the
 * compatibility interface type before any instance is used. The Tolerance getter builds the
 * tolerance lazily from ToleranceSettings the first time it is read. The static helpers compare
 * doubles or Newtons within DefaultEpsilon or a caller-supplied tolerance, and treat NaN as equal
 * only to NaN. The operators compare a Force with a Newton, and the arithmetic operators clone the
 * Force and replace only its value, so range and tolerance carry over.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;

namespace RENDALOR.Units.Force
{
    [DataContract]
    public class Force : Measurement<Newton, Force>
    {
        #region auto-properties

        /// <summary>
        /// Absolute epsilon used by the static comparison helpers; it is assigned once in the
        /// static constructor.
        /// </summary>
        public static readonly double DefaultEpsilon;
        public static readonly double DefaultEpsilonSquared;
        public static readonly UnitizedInterval<Newton> EpsilonTolerance;

        #endregion

        #region calculated properties

        [DataMember]
        public override UnitizedInterval<Newton> Tolerance
        {
            get
            {
                // The interval is built only while the backing field is null, so assigning null
                // through the setter makes the next read rebuild it from the settings.
                if (_tolerance == null)
                {
                    var tolerance = ToleranceSettings.Get<Force, Newton>();
                    // Builds a symmetric interval around zero in system units; a configured
                    // tolerance of 0.01 gives [-0.01, 0.01].
                    _tolerance = new UnitizedInterval<Newton>(new Newton(-tolerance.InSystemUnits()), (Newton)tolerance.InSystemUnits());
                }
                return _tolerance;
            }
            set { _tolerance = value; }
        }
        /// <summary>
        /// Always reports typeof(IForce), which the static constructor stores.
        /// </summary>
        public override Type CompatibilityInterface { get { return _compatibilityInterface;} }

        #endregion

        #region constructors

        /// <summary>
        /// Default (zero) constructor
        /// </summary>
        public Force()
            // ReSharper disable once ArrangeThisQualifier
            : this(default(Newton))
        { }

        /// <summary>
        /// Goes through the system-unit value, so any IForce implementation is turned into a Newton
        /// before the base constructor runs.
        /// </summary>
        public Force(IForce value) : this((Newton)value.InSystemUnits())
        { }

        public Force(Newton value)
            // ReSharper disable once ArrangeThisQualifier
            : base(value)
        { }

        public Force(Newton value, Newton min, Newton max)
            : base(value, min, max)
        { }

        #endregion

        #region static constructors

        static Force()
        {
            // With 1e-6, DefaultEpsilonSquared becomes 1e-12 and EpsilonTolerance becomes [-1e-6,
            // 1e-6].
            DefaultEpsilon = 1e-6;
            DefaultEpsilonSquared = DefaultEpsilon*DefaultEpsilon;
            EpsilonTolerance = new UnitizedInterval<Newton>(new Newton(-DefaultEpsilon), (Newton)DefaultEpsilon);
            _compatibilityInterface = typeof(IForce);
        }

        #endregion

        #region protected constructors

        protected Force(Force clonee)
            : base(clonee)
        { }

        #endregion

        #region public methods

        public override Force Clone()
        {
            // Copies the value and both range bounds, then gives the clone its own copy of the
            // tolerance interval rather than sharing the instance.
            var temp = new Force(this.Value, this.Range.Min, this.Range.Max);
            temp.Tolerance = new UnitizedInterval<Newton>(Tolerance);
            return temp;
        }

        #endregion

        #region instance overrides of equivalency operator methodsunitizedValue

        public static bool Equal(double a, double b)
        {
            // The check is strict, so a difference of exactly 1e-6 is not equal; Equal(1.0,
            // 1.0000005) is true, while Equal(1.0, 1.000002) is false.
            return double.IsNaN(a) ? double.IsNaN(b) : double.IsNaN(b) ?  false : Math.Abs(a - b) < DefaultEpsilon;
        }
        public static bool NotEqual(double a, double b)
        {
            return !Equal(a, b);
        }
        public static bool LessThan(double a, double b)
        {
            // Values inside epsilon never count as less; LessThan(1.0, 1.0000005) is false because
            // the two are Equal.
            return a < b && NotEqual(a, b);
        }
        public static bool LessThanOrEqual(double a, double b)
        {
            // Because of the epsilon, this is true even when a is slightly greater than b, as in
            // (1.0000005, 1.0).
            return LessThan(a, b) || Equal(a, b);
        }
        public static bool GreaterThan(double a, double b)
        {
            return a > b && NotEqual(a, b);
        }
        public static bool GreaterThanOrEqual(double a, double b)
        {
            return GreaterThan(a, b) || Equal(a, b);
        }
        /// <summary>
        /// Compares the raw Value fields and not InSystemUnits, with the same NaN rules as the
        /// double overload.
        /// </summary>
        public static bool Equal(Newton a, Newton b)
        {
            return double.IsNaN(a.Value) ? double.IsNaN(b.Value) : double.IsNaN(b.Value) ? false : Math.Abs(a.Value - b.Value) < DefaultEpsilon;
        }

        public static bool NotEqual(Newton a, Newton b)
        {
            return !Equal(a, b);
        }

        public static bool LessThan(Newton a, Newton b)
        {
            // The first test uses Newton's own less-than operator, and the epsilon check then
            // removes near-equal pairs.
            return a < b && NotEqual(a, b);
        }

        public static bool LessThanOrEqual(Newton a, Newton b)
        {
            return LessThan(a, b) || Equal(a, b);
        }

        public static bool GreaterThan(Newton a, Newton b)
        {
            return a > b && NotEqual(a, b);
        }

        public static bool GreaterThanOrEqual(Newton a, Newton b)
        {
            return GreaterThan(a, b) || Equal(a, b);
        }

        public static bool Equal(Newton a, Newton b, double toleranceOverride)
        {
            // The comparison is strict, so a tolerance of zero or below makes every non-NaN pair
            // unequal, identical values included.
            return double.IsNaN(a.Value) ? double.IsNaN(b.Value) : double.IsNaN(b.Value) ? false : Math.Abs(a.Value - b.Value) < toleranceOverride;
        }
        public static bool NotEqual(Newton a, Newton b, double toleranceOverride)
        {
            return !Equal(a, b, toleranceOverride);
        }
        public static bool LessThan(Newton a, Newton b, double toleranceOverride)
        {
            return a < b && NotEqual(a, b, toleranceOverride);
        }
        public static bool LessThanOrEqual(Newton a, Newton b, double toleranceOverride)
        {
            return LessThan(a, b, toleranceOverride) || Equal(a, b, toleranceOverride);
        }
        public static bool GreaterThan(Newton a, Newton b, double toleranceOverride)
        {
            return a > b && NotEqual(a, b, toleranceOverride);
        }
        public static bool GreaterThanOrEqual(Newton a, Newton b, double toleranceOverride)
        {
            return GreaterThan(a, b, toleranceOverride) || Equal(a, b, toleranceOverride);
        }

        public static bool Equal(Newton a, Newton b, Newton toleranceOverride)
        {
            // Converts the Newton tolerance to a plain number in system units and delegates to the
            // double overload; the five overloads below do the same.
            return Equal(a, b, toleranceOverride.InSystemUnits());
        }
        public static bool NotEqual(Newton a, Newton b, Newton toleranceOverride)
        {
            return NotEqual(a, b, toleranceOverride.InSystemUnits());
        }
        public static bool LessThan(Newton a, Newton b, Newton toleranceOverride)
        {
            return LessThan(a, b, toleranceOverride.InSystemUnits());
        }
        public static bool LessThanOrEqual(Newton a, Newton b, Newton toleranceOverride)
        {
            return LessThanOrEqual(a, b, toleranceOverride.InSystemUnits());
        }
        public static bool GreaterThan(Newton a, Newton b, Newton toleranceOverride)
        {
            return GreaterThan(a, b, toleranceOverride.InSystemUnits());
        }
        public static bool GreaterThanOrEqual(Newton a, Newton b, Newton toleranceOverride)
        {
            return GreaterThanOrEqual(a, b, toleranceOverride.InSystemUnits());
        }

        #endregion
        #region instance overrides of ='equals' operator methods

        public override bool Equals(Force other)
        {
            // Value is compared exactly, without epsilon or tolerance; Range and Tolerance must be
            // the same instance or compare Equal. Reading Tolerance here may trigger the lazy
            // build on either side.
            return (object) other != null && Value == other.Value
                && (ReferenceEquals(Range, other.Range) || (Range?.Equals(other.Range) ?? false))
                && (ReferenceEquals(Tolerance, other.Tolerance) || (Tolerance?.Equals(other.Tolerance) ?? false));
        }
        public override bool Equals(object other)
        {
            // Any object that is not a Force becomes null and so yields false.
            return Equals(other as Force);
        }

        #endregion

        #region instance overrides of hashcode calculator method

        public override int GetHashCode()
        {
            // Uses the base class hash; Range and Tolerance, which Equals compares, play no part
            // here.
            return base.GetHashCode();
        }

        #endregion

        #region overload operators

        #region staticequivalency operator definitions

        public static bool operator ==(Force object1, Force object2)
        {
            // The casts to object avoid re-entering this operator; two nulls are equal, and a
            // single null is not.
            return (object) object1 == null ? (object) object2 == null : object1.Equals(object2);
        }
        public static bool operator !=(Force object1, Force object2)
        {
            return (object) object1 == null ? (object) object2 != null : !object1.Equals(object2);
        }
        public static bool operator ==(Force object1, Newton object2)
        {
            // A null Force is never equal. Otherwise the difference in system units is tested
            // against the tolerance interval with both Contains flags true; with tolerance [-0.01,
            // 0.01], a value of 5.005 against 5 gives 0.005, which lies inside.
            return (object) object1 != null && (object1.Tolerance == null ? object1.Value.Equals(object2) : object1.Tolerance.Contains(new Newton(object1.Value.InSystemUnits() - object2.InSystemUnits()), true, true));
        }
        public static bool operator !=(Force object1, Newton object2)
        {
            return !(object1 == object2);
        }
        public static bool operator >(Force object1, Newton object2)
        {
            // The placeholder Newton only avoids dereferencing null, because a null Force returns
            // false before it is compared.
            Newton n2 = object1 == null ? new Newton() : object1.Value;
            return object1 != null && (n2.InSystemUnits() > object2.InSystemUnits());
        }
        public static bool operator >=(Force object1, Newton object2)
        {
            Newton n2 = object1 == null ? new Newton() : object1.Value;
            // The tolerance-based equality is tried first, so a value slightly below object2 but
            // within tolerance still counts as greater-or-equal.
            return object1 != null && (object1 == object2 || n2.InSystemUnits() >= object2.InSystemUnits());
        }

        public static bool operator <(Force object1, Newton object2)
        {
            // Strict comparison with no tolerance, unlike <= and >=.
            return (object) object1 != null && (object1.Value.InSystemUnits() < object2.InSystemUnits());
        }
        public static bool operator <=(Force object1, Newton object2)
        {
            Newton n2 = object1 == null ? new Newton() : object1.Value;
            return object1 != null && (object1 == object2 || n2.InSystemUnits() <= object2.InSystemUnits());
        }

        #endregion

        #region staticmathematical operator definitions

        public static Force operator +(Force object1, Newton object2)
        {
            // object1 must not be null, since Clone is called on it; the sum is computed in system
            // units and written through ReassignClone, while range and tolerance come from the
            // clone.
            var a = object1.Clone();
            a.Value = a.Value.ReassignClone(object1.Value.InSystemUnits() + object2.InSystemUnits());
            return a;
        }
        public static Force operator -(Force object1, Newton object2)
        {
            var a = object1.Clone();
            a.Value = a.Value.ReassignClone(object1.Value.InSystemUnits() - object2.InSystemUnits());
            return a;
        }
        public static Force operator *(Force object1, double object2)
        {
            var a = object1.Clone();
            a.Value = a.Value.ReassignClone(object1.Value.InSystemUnits() * object2);
            return a;
        }
        public static Force operator /(Force object1, double object2)
        {
            var a = object1.Clone();
            // Double division does not throw: dividing 10 by 0 gives positive infinity and 0 by 0
            // gives NaN, and that result becomes the new value.
            a.Value = a.Value.ReassignClone(object1.Value.InSystemUnits() / object2);
            return a;
        }

        #endregion

        #region explicit/implicit converter operators

        #region to measurement types

        public static implicit operator Force(Newton value)
        {
            return new Force(value);
        }
        public static implicit operator Force(KilogramMeterPerSecondSquared value)
        {
            // The value is converted with an explicit cast to Newton before it is wrapped.
            return new Force((Newton)value);
        }

        #endregion

        #region to basic number types

        public static implicit operator Newton(Force measurement)
        {
            // A null Force converts to the default Newton instead of throwing.
            return measurement?.Value ?? default;
        }

        #endregion

        #endregion

        #endregion

        /// <summary>
        /// Backs CompatibilityInterface and is set only in the static constructor.
        /// </summary>
        private static readonly Type _compatibilityInterface;
    }
}
