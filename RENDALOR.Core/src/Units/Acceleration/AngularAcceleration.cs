/*
 * Pairs an angular acceleration value in radians per second squared with a range and a tolerance
 * interval, and compares and combines such values within that tolerance. The tolerance is built
 * from ToleranceSettings the first time it is read and can then be replaced through the setter.
 * Clone carries the value, range bounds and a copy of the tolerance, and every arithmetic operator
 * works on such a clone. Static helpers compare raw doubles or unit values, using either a fixed
 * epsilon of 0.000001 or a tolerance the caller passes in.
 */
using System;
using System.Runtime.Serialization;

namespace RENDALOR.Units.Acceleration
{
    [DataContract]
    public class AngularAcceleration :
        Measurement<RadianPerSecondSquared, AngularAcceleration>,
        ICloneable<IMeasurement>,
        IJointAcceleration
    {
        /// <summary>
        /// Delegates to the single-value constructor, passing the default RadianPerSecondSquared.
        /// </summary>
        public AngularAcceleration() : this(default(RadianPerSecondSquared)) { }

        /// <summary>
        /// Takes any IAngularAcceleration by its system-unit value, cast to RadianPerSecondSquared.
        /// </summary>
        public AngularAcceleration(IAngularAcceleration value) : this((RadianPerSecondSquared)value.InSystemUnits()) { }

        public AngularAcceleration(RadianPerSecondSquared value) : base(value) { }

        public AngularAcceleration(RadianPerSecondSquared value, RadianPerSecondSquared min, RadianPerSecondSquared max) : base(value, min, max) { }

        protected AngularAcceleration(AngularAcceleration clonee) : base(clonee)
        {
        }

        [DataMember]
        public override UnitizedInterval<RadianPerSecondSquared> Tolerance
        {
            get
            {
                // Because the check is on null, setting Tolerance to null makes the next read
                // rebuild it from the settings.
                if (_tolerance == null)
                {
                    var tolerance = ToleranceSettings.Get<AngularAcceleration, RadianPerSecondSquared>();
                    // Builds a symmetric interval around zero from the configured magnitude. A
                    // setting of 0.01 gives [-0.01, 0.01].
                    _tolerance = new UnitizedInterval<RadianPerSecondSquared>(new RadianPerSecondSquared(-tolerance.InSystemUnits()), (RadianPerSecondSquared)tolerance.InSystemUnits());
                }

                return _tolerance;
            }
            set => _tolerance = value;
        }

        private static readonly Type _compatibilityInterface = typeof(IAngularAcceleration);
        public override Type CompatibilityInterface => _compatibilityInterface;

        /// <summary>
        /// Reads Tolerance through its getter, so a tolerance that has not been built yet is built
        /// from settings and then copied into a new interval for the clone.
        /// </summary>
        public override AngularAcceleration Clone()
        {
            var clone = new AngularAcceleration(Value, Range.Min, Range.Max)
            {
                Tolerance = new UnitizedInterval<RadianPerSecondSquared>(Tolerance)
            };

            return clone;
        }

        public static readonly double DefaultEpsilon = 0.000001;
        /// <summary>
        /// Derived as 0.000001 squared, which is 1e-12.
        /// </summary>
        public static readonly double DefaultEpsilonSquared = DefaultEpsilon * DefaultEpsilon;

        /// <summary>
        /// Fixed interval [-0.000001, 0.000001] built from DefaultEpsilon, independent of the
        /// configured tolerance.
        /// </summary>
        public static readonly UnitizedInterval<RadianPerSecondSquared> EpsilonTolerance =
            new UnitizedInterval<RadianPerSecondSquared>(new RadianPerSecondSquared(-DefaultEpsilon), (RadianPerSecondSquared)DefaultEpsilon);

        public static bool Equal(double a, double b)
        {
            // NaN equals only NaN. If exactly one argument is NaN, the difference is NaN and the
            // test is false. Otherwise the absolute difference must be strictly below epsilon: 1.0
            // and 1.0000005 differ by 5e-7 and count as equal.
            return double.IsNaN(a) ? double.IsNaN(b) : Math.Abs(a - b) < DefaultEpsilon;
        }
        public static bool NotEqual(double a, double b) => !Equal(a, b);
        /// <summary>
        /// Strict ordering alone is not enough, because values within epsilon are not less. 1.0
        /// &lt; 1.0000005 is therefore false here, while LessThanOrEqual on the same pair is true
        /// through the Equal branch.
        /// </summary>
        public static bool LessThan(double a, double b) => a < b ? NotEqual(a, b) : false;
        public static bool LessThanOrEqual(double a, double b) => !LessThan(a, b) ? Equal(a, b) : true;
        public static bool GreaterThan(double a, double b) => a > b ? NotEqual(a, b) : false;
        public static bool GreaterThanOrEqual(double a, double b) => !GreaterThan(a, b) ? Equal(a, b) : true;

        public static bool Equal(RadianPerSecondSquared a, RadianPerSecondSquared b) => double.IsNaN(a.Value) ? double.IsNaN(b.Value) : Math.Abs(a.Value - b.Value) < DefaultEpsilon;
        public static bool NotEqual(RadianPerSecondSquared a, RadianPerSecondSquared b) => !Equal(a, b);
        /// <summary>
        /// Ordering uses the unit type's own &lt; and &gt; operators, while equality compares the
        /// wrapped Value fields directly.
        /// </summary>
        public static bool LessThan(RadianPerSecondSquared a, RadianPerSecondSquared b) => a < b ? NotEqual(a, b) : false;
        public static bool LessThanOrEqual(RadianPerSecondSquared a, RadianPerSecondSquared b) => !LessThan(a, b) ? Equal(a, b) : true;
        public static bool GreaterThan(RadianPerSecondSquared a, RadianPerSecondSquared b) => a > b ? NotEqual(a, b) : false;
        public static bool GreaterThanOrEqual(RadianPerSecondSquared a, RadianPerSecondSquared b) => !GreaterThan(a, b) ? Equal(a, b) : true;

        /// <summary>
        /// Same rules with a tolerance from the caller. A tolerance of zero or less makes every
        /// pair of non-NaN values unequal, since an absolute difference is never below it.
        /// </summary>
        public static bool Equal(RadianPerSecondSquared a, RadianPerSecondSquared b, double toleranceOverride) => double.IsNaN(a.Value) ? double.IsNaN(b.Value) : Math.Abs(a.Value - b.Value) < toleranceOverride;
        public static bool NotEqual(RadianPerSecondSquared a, RadianPerSecondSquared b, double toleranceOverride) => !Equal(a, b, toleranceOverride);
        public static bool LessThan(RadianPerSecondSquared a, RadianPerSecondSquared b, double toleranceOverride) => a < b ? NotEqual(a, b, toleranceOverride) : false;
        public static bool LessThanOrEqual(RadianPerSecondSquared a, RadianPerSecondSquared b, double toleranceOverride) => !LessThan(a, b, toleranceOverride) ? Equal(a, b, toleranceOverride) : true;
        public static bool GreaterThan(RadianPerSecondSquared a, RadianPerSecondSquared b, double toleranceOverride) => a > b ? NotEqual(a, b, toleranceOverride) : false;
        public static bool GreaterThanOrEqual(RadianPerSecondSquared a, RadianPerSecondSquared b, double toleranceOverride) => !GreaterThan(a, b, toleranceOverride) ? Equal(a, b, toleranceOverride) : true;

        /// <summary>
        /// Unit-typed tolerances are converted to system units, then passed to the double-tolerance
        /// overloads.
        /// </summary>
        public static bool Equal(RadianPerSecondSquared a, RadianPerSecondSquared b, RadianPerSecondSquared toleranceOverride) => Equal(a, b, toleranceOverride.InSystemUnits());
        public static bool NotEqual(RadianPerSecondSquared a, RadianPerSecondSquared b, RadianPerSecondSquared toleranceOverride) => NotEqual(a, b, toleranceOverride.InSystemUnits());
        public static bool LessThan(RadianPerSecondSquared a, RadianPerSecondSquared b, RadianPerSecondSquared toleranceOverride) => LessThan(a, b, toleranceOverride.InSystemUnits());
        public static bool LessThanOrEqual(RadianPerSecondSquared a, RadianPerSecondSquared b, RadianPerSecondSquared toleranceOverride) => LessThanOrEqual(a, b, toleranceOverride.InSystemUnits());
        public static bool GreaterThan(RadianPerSecondSquared a, RadianPerSecondSquared b, RadianPerSecondSquared toleranceOverride) => GreaterThan(a, b, toleranceOverride.InSystemUnits());
        public static bool GreaterThanOrEqual(RadianPerSecondSquared a, RadianPerSecondSquared b, RadianPerSecondSquared toleranceOverride) => GreaterThanOrEqual(a, b, toleranceOverride.InSystemUnits());

        /// <summary>
        /// Compares the value exactly, with no epsilon. Range and tolerance each match if they are
        /// the same reference or are Equal. A null Range on this side fails unless the other side
        /// is the same reference.
        /// </summary>
        public override bool Equals(AngularAcceleration other)
        {
            if (other == null) return false;
            if (Value != other.Value) return false;
            if (!ReferenceEquals(Range, other.Range) && !(Range?.Equals(other.Range) ?? false)) return false;
            if (ReferenceEquals(Tolerance, other.Tolerance)) return true;
            return Tolerance?.Equals(other.Tolerance) ?? false;
        }

        public override bool Equals(object other) => Equals(other as AngularAcceleration);
        public override int GetHashCode() => base.GetHashCode();

        #region Operators
        /// <summary>
        /// Two null references are equal; null against a non-null instance is not.
        /// </summary>
        public static bool operator ==(AngularAcceleration object1, AngularAcceleration object2) => object1?.Equals(object2) ?? object2 is null;
        public static bool operator !=(AngularAcceleration object1, AngularAcceleration object2) => !(object1 == object2);
        /// <summary>
        /// Compares with a raw unit value through the instance's tolerance rather than through the
        /// value itself. The difference in system units must fall inside the tolerance interval,
        /// with true passed for both flags of Contains. With a tolerance of [-0.01, 0.01], 2.005
        /// against 2.0 gives a difference of 0.005, so they are equal.
        /// </summary>
        public static bool operator ==(AngularAcceleration object1, RadianPerSecondSquared object2)
        {
            if (object1 is null) return false;
            var tolerance = object1.Tolerance;
            if(tolerance is null)
            {
                return object1.Value.Equals(object2);
            }
            return tolerance.Contains(new RadianPerSecondSquared(object1.Value.InSystemUnits() - object2.InSystemUnits()), true, true);
        }
        public static bool operator !=(AngularAcceleration object1, RadianPerSecondSquared object2) => !(object1 == object2);
        /// <summary>
        /// Strict greater-than ignores tolerance entirely. A null measurement compares false for
        /// every ordering operator.
        /// </summary>
        public static bool operator >(AngularAcceleration object1, RadianPerSecondSquared object2)
        {
            if (object1 is null) return false;
            var value = object1.Value;
            return value.InSystemUnits() > object2.InSystemUnits();
        }
        /// <summary>
        /// Only a value below the other falls back to tolerance equality. With a tolerance of 0.01,
        /// 1.995 &gt;= 2.0 is true because the difference of -0.005 lies in the interval.
        /// </summary>
        public static bool operator >=(AngularAcceleration object1, RadianPerSecondSquared object2)
        {
            if (object1 is null) return false;
            var value = object1.Value;
            return value.InSystemUnits() < object2.InSystemUnits() ? object1 == object2 : true;
        }
        public static bool operator <(AngularAcceleration object1, RadianPerSecondSquared object2)
        {
            if (object1 is null) return false;
            var value = object1.Value;
            return value.InSystemUnits() < object2.InSystemUnits();
        }
        public static bool operator <=(AngularAcceleration object1, RadianPerSecondSquared object2)
        {
            if (object1 is null) return false;
            var value = object1.Value;
            // Mirror of >=: only a value above the other needs the tolerance check. With a
            // tolerance of 0.01, 2.005 <= 2.0 is true.
            return value.InSystemUnits() > object2.InSystemUnits() ? object1 == object2 : true;
        }

        /// <summary>
        /// The result starts as a clone, so range and tolerance carry over. Only the value is
        /// reassigned, to the sum of both operands in system units.
        /// </summary>
        public static AngularAcceleration operator +(AngularAcceleration object1, RadianPerSecondSquared object2)
        {
            var clone = object1.Clone();

            clone.Value = clone.Value.ReassignClone(object1.Value.InSystemUnits() + object2.InSystemUnits());

            return clone;
        }

        /// <summary>
        /// Same as addition, with the difference in system units.
        /// </summary>
        public static AngularAcceleration operator -(AngularAcceleration object1, RadianPerSecondSquared object2)
        {
            var clone = object1.Clone();

            clone.Value = clone.Value.ReassignClone(object1.Value.InSystemUnits() - object2.InSystemUnits());

            return clone;
        }

        /// <summary>
        /// Scales the value in system units by a plain factor; range and tolerance come from the
        /// clone unchanged.
        /// </summary>
        public static AngularAcceleration operator *(AngularAcceleration object1, double object2)
        {
            var clone = object1.Clone();

            clone.Value = clone.Value.ReassignClone(object1.Value.InSystemUnits() * object2);

            return clone;
        }

        /// <summary>
        /// Division by zero follows double rules and yields an infinity or NaN rather than
        /// throwing.
        /// </summary>
        public static AngularAcceleration operator /(AngularAcceleration object1, double object2)
        {
            var clone = object1.Clone();

            clone.Value = clone.Value.ReassignClone(object1.Value.InSystemUnits() / object2);

            return clone;
        }

        /// <summary>
        /// Degrees are converted by the explicit cast to RadianPerSecondSquared before wrapping.
        /// </summary>
        public static implicit operator AngularAcceleration(DegreePerSecondSquared value) => new AngularAcceleration((RadianPerSecondSquared)value);
        public static implicit operator AngularAcceleration(RadianPerSecondSquared value) => new AngularAcceleration(value);
        /// <summary>
        /// A null measurement converts to the default unit value instead of throwing.
        /// </summary>
        public static implicit operator RadianPerSecondSquared(AngularAcceleration measurement) => measurement?.Value ?? default(RadianPerSecondSquared);
        #endregion
    }
}
