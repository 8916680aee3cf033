/*
 * Holds a length in metres on top of the generic measurement base, with a tolerance interval that
 * is loaded from settings the first time it is read. The static helpers compare raw doubles or
 * Metre values within a fixed epsilon or a tolerance the caller passes in, and they count two NaNs
 * as equal. Operators that take a Metre use the instance's own tolerance for ==, and >= and <= use
 * that equality as a fallback. Arithmetic operators clone the instance, keeping its range and
 * tolerance, and then swap in the new value. Implicit conversions from the other length units all
 * pass through the ILength constructor.
 */
#region Using Directives

using System;
using System.Runtime.Serialization;
using MathNet.Numerics;
using Newtonsoft.Json;

#endregion

namespace RENDALOR.Units
{
    namespace Length
    {
        [DataContract]
        public class Length : Measurement<Metre, Length>, ICloneable<IMeasurement>, IJointPosition
        {
            /// <summary>
            /// Default threshold for the static comparisons that take no override: two values count
            /// as equal only when their difference is strictly below 1e-6.
            /// </summary>
            public static readonly double DefaultEpsilon = 0.000001D;

            /// <summary>
            /// Evaluates to 1e-12. It only works because static fields are initialised in textual
            /// order, so DefaultEpsilon must stay declared above it.
            /// </summary>
            public static readonly double DefaultEpsilonSquared = DefaultEpsilon*DefaultEpsilon;

            /// <summary>
            /// A symmetric interval from -1e-6 to +1e-6. It also depends on DefaultEpsilon being
            /// initialised first.
            /// </summary>
            public static readonly UnitizedInterval<Metre> EpsilonTolerance = new UnitizedInterval<Metre>(-DefaultEpsilon,
                                                                                                  DefaultEpsilon);

            /// <summary>
            /// The cached Type that CompatibilityInterface returns.
            /// </summary>
            private static readonly Type _compatibilityInterface = typeof(ILength);

            public Length() : this(default(Metre))
            {
            }

            /// <summary>
            /// Converts any length unit through InSystemUnits, so value must not be null.
            /// </summary>
            public Length(ILength value) : this(value.InSystemUnits())
            {
            }

            public Length(Metre value) : base(value)
            {
            }

            /// <summary>
            /// Passes the min and max bounds to the base, which exposes them as Range.Min and
            /// Range.Max. Clone reads them from there.
            /// </summary>
            public Length(Metre value, Metre min, Metre max) : base(value, min, max)
            {
            }

            /// <summary>
            /// Copy constructor for the base class's cloning path.
            /// </summary>
            protected Length(Length clonee) : base(clonee)
            {
            }

            [DataMember]
            public override UnitizedInterval<Metre> Tolerance
            {
                // Lazy: when no tolerance has been set, the configured range for Length is fetched
                // and mirrored around zero. For example, a configured 0.001 gives [-0.001, 0.001].
                // Setting null makes the next read fetch the settings again, and serialising the
                // property also triggers this load.
                get
                {
                    if (_tolerance == null)
                    {
                        var range = ToleranceSettings.Get<Length, Metre>();
                        _tolerance = new UnitizedInterval<Metre>(-range.InSystemUnits(), range.InSystemUnits());
                    }
                    return _tolerance;
                }
                set { _tolerance = value; }
            }

            public override Type CompatibilityInterface
            {
                get { return _compatibilityInterface; }
            }

            /// <summary>
            /// Builds a new Length from the current value and range bounds, with a new interval
            /// made from this tolerance. The arithmetic operators below depend on this to carry the
            /// bounds and tolerance through.
            /// </summary>
            public override Length Clone()
            {
                var clone = new Length(Value, Range.Min, Range.Max)
                    {
                        Tolerance = new UnitizedInterval<Metre>(Tolerance)
                    };
                return clone;
            }

            /// <summary>
            /// A NaN matches only another NaN. Otherwise 1.0 and 1.0000005 are equal, but 1.0 and
            /// 1.00001 are not.
            /// </summary>
            public static bool Equal(double a, double b)
            {
                if (!double.IsNaN(a))
                    return !double.IsNaN(b) && Math.Abs(a - b) < DefaultEpsilon;
                return double.IsNaN(b);
            }

            public static bool NotEqual(double a, double b) => !Equal(a, b);

            /// <summary>
            /// Being strictly smaller is not enough on its own. For example, 1.0 against 1.0000005
            /// returns false because the two fall within epsilon.
            /// </summary>
            public static bool LessThan(double a, double b) => a < b && NotEqual(a, b);

            /// <summary>
            /// True even when a is slightly larger, as long as it is within epsilon. For example, a
            /// = 1.0000005 and b = 1.0 gives true.
            /// </summary>
            public static bool LessThanOrEqual(double a, double b) => LessThan(a, b) || Equal(a, b);

            public static bool GreaterThan(double a, double b) => a > b && NotEqual(a, b);

            public static bool GreaterThanOrEqual(double a, double b) => GreaterThan(a, b) || Equal(a, b);

            /// <summary>
            /// Same rule as the double overload, applied to each Metre's Value.
            /// </summary>
            public static bool Equal(Metre a, Metre b)
            {
                if (!double.IsNaN(a.Value))
                    return !double.IsNaN(b.Value) && Math.Abs(a.Value - b.Value) < DefaultEpsilon;
                return double.IsNaN(b.Value);
            }

            public static bool NotEqual(Metre a, Metre b) => !Equal(a, b);

            public static bool LessThan(Metre a, Metre b) => a < b && NotEqual(a, b);

            public static bool LessThanOrEqual(Metre a, Metre b) => LessThan(a, b) || Equal(a, b);

            public static bool GreaterThan(Metre a, Metre b) => a > b && NotEqual(a, b);

            public static bool GreaterThanOrEqual(Metre a, Metre b) => GreaterThan(a, b) || Equal(a, b);

            /// <summary>
            /// The comparison is strict, so a tolerance of 0 makes every pair unequal, even
            /// identical values, except for two NaNs.
            /// </summary>
            public static bool Equal(Metre a, Metre b, double toleranceOverride)
            {
                if (!double.IsNaN(a.Value))
                    return !double.IsNaN(b.Value) && Math.Abs(a.Value - b.Value) < toleranceOverride;
                return double.IsNaN(b.Value);
            }

            public static bool NotEqual(Metre a, Metre b, double toleranceOverride) => !Equal(a, b, toleranceOverride);

            public static bool LessThan(Metre a, Metre b, double toleranceOverride) => a < b && NotEqual(a, b, toleranceOverride);

            public static bool LessThanOrEqual(Metre a, Metre b, double toleranceOverride) =>
                LessThan(a, b, toleranceOverride) || Equal(a, b, toleranceOverride);

            public static bool GreaterThan(Metre a, Metre b, double toleranceOverride) => a > b && NotEqual(a, b, toleranceOverride);

            public static bool GreaterThanOrEqual(Metre a, Metre b, double toleranceOverride) => GreaterThan(a, b, toleranceOverride) || Equal(a, b, toleranceOverride);

            /// <summary>
            /// These overloads turn a Metre tolerance into a double with InSystemUnits and forward
            /// the call.
            /// </summary>
            public static bool Equal(Metre a, Metre b, Metre toleranceOverride) => Equal(a, b, toleranceOverride.InSystemUnits());

            public static bool NotEqual(Metre a, Metre b, Metre toleranceOverride) => NotEqual(a, b, toleranceOverride.InSystemUnits());

            public static bool LessThan(Metre a, Metre b, Metre toleranceOverride) => LessThan(a, b, toleranceOverride.InSystemUnits());

            public static bool LessThanOrEqual(Metre a, Metre b, Metre toleranceOverride) => LessThanOrEqual(a, b, toleranceOverride.InSystemUnits());

            public static bool GreaterThan(Metre a, Metre b, Metre toleranceOverride) => GreaterThan(a, b, toleranceOverride.InSystemUnits());

            public static bool GreaterThanOrEqual(Metre a, Metre b, Metre toleranceOverride) =>
                GreaterThanOrEqual(a, b, toleranceOverride.InSystemUnits());

            /// <summary>
            /// Structural equality: the value must match exactly with no epsilon, and the range and
            /// tolerance must match by != or by Equals. Reading Tolerance here can trigger the lazy
            /// settings lookup on either object.
            /// </summary>
            public override bool Equals(Length other)
            {
                if ((object) other == null)
                    return false;
                if (Value != other.Value)
                    return false;
                // If this Range is null and the other one differs, the null-conditional yields
                // null, which falls to false, so the objects are unequal.
                if (Range != other.Range && !(Range?.Equals(other.Range) ?? false))
                    return false;
                return Tolerance != other.Tolerance ? Tolerance?.Equals((object) other.Tolerance) ?? false : true;
            }

            public override bool Equals(object other) => Equals(other as Length);

            /// <summary>
            /// Delegates to the base, even though Equals above also compares the tolerance.
            /// </summary>
            public override int GetHashCode() => base.GetHashCode();

            /// <summary>
            /// The object casts stop the null checks from calling this operator again. Two nulls
            /// are equal, and a single null is not.
            /// </summary>
            public static bool operator ==(Length object1, Length object2)
            {
                if ((object) object1 == null)
                    return (object) object2 == null;
                return object1.Equals((object) object2);
            }

            public static bool operator !=(Length object1, Length object2) => !(object1 == object2);

            /// <summary>
            /// Equal when the difference falls inside this instance's tolerance. With [-0.001,
            /// 0.001], a Length of 2.0005 equals a Metre of 2.0 because the difference, 0.0005, is
            /// inside the interval. A null Length never equals a Metre.
            /// </summary>
            public static bool operator ==(Length object1, Metre object2)
            {
                if ((object) object1 != null)
                {
                    var tolerance = object1.Tolerance;
                    if (tolerance == null)
                        return object1.Value.Equals(object2);
                    return tolerance.Contains(new Metre(object1.Value.InSystemUnits() - object2.InSystemUnits()), true, true);
                }
                return false;
            }

            public static bool operator !=(Length object1, Metre object2) => !(object1 == object2);

            /// <summary>
            /// Strict comparison of system units that ignores tolerance. A null Length returns
            /// false.
            /// </summary>
            public static bool operator >(Length object1, Metre object2) => (object) object1 != null && object1.Value.InSystemUnits() > object2.InSystemUnits();

            /// <summary>
            /// Tolerance widens the result. With a tolerance of 0.001, a Length of 1.9995 is &gt;=
            /// 2.0 because the tolerance-based == holds.
            /// </summary>
            public static bool operator >=(Length object1, Metre object2)
            {
                if ((object) object1 != null)
                    return object1.Value.InSystemUnits() >= object2.InSystemUnits() || object1 == object2;
                return false;
            }

            public static bool operator <(Length object1, Metre object2) => (object) object1 != null && object1.Value.InSystemUnits() < object2.InSystemUnits();

            /// <summary>
            /// The mirror of &gt;=: either strictly below or within the instance tolerance.
            /// </summary>
            public static bool operator <=(Length object1, Metre object2)
            {
                if ((object) object1 != null)
                    return object1.Value.InSystemUnits() <= object2.InSystemUnits() || object1 == object2;
                return false;
            }

            /// <summary>
            /// Works in system units on a clone, so object1 is left untouched. A null object1
            /// throws when Clone is called.
            /// </summary>
            public static Length operator +(Length object1, Metre object2)
            {
                var clone = object1.Clone();
                clone.Value = clone.Value.ReassignClone(object1.Value.InSystemUnits() + object2.InSystemUnits());
                return clone;
            }

            public static Length operator -(Length object1, Metre object2)
            {
                var clone = object1.Clone();
                clone.Value = clone.Value.ReassignClone(object1.Value.InSystemUnits() - object2.InSystemUnits());
                return clone;
            }

            /// <summary>
            /// Scales the system-unit value. Dividing by zero follows IEEE rules and yields
            /// infinity or NaN.
            /// </summary>
            public static Length operator *(Length object1, double object2)
            {
                var clone = object1.Clone();
                clone.Value = clone.Value.ReassignClone(object1.Value.InSystemUnits()*object2);
                return clone;
            }

            public static Length operator /(Length object1, double object2)
            {
                var clone = object1.Clone();
                clone.Value = clone.Value.ReassignClone(object1.Value.InSystemUnits()/object2);
                return clone;
            }

            /// <summary>
            /// Each non-metre unit converts through the ILength constructor, which calls
            /// InSystemUnits.
            /// </summary>
            public static implicit operator Length(Nanometer value) => new Length((ILength)value);

            public static implicit operator Length(Micrometer value) => new Length((ILength)value);

            public static implicit operator Length(Millimetre value) => new Length((ILength)value);

            public static implicit operator Length(Centimetre value) => new Length((ILength)value);

            public static implicit operator Length(Decimetre value) => new Length((ILength)value);

            /// <summary>
            /// Metre already holds system units, so it goes straight to the Metre constructor.
            /// </summary>
            public static implicit operator Length(Metre value) => new Length(value);

            public static implicit operator Length(Decametre value) => new Length((ILength)value);

            public static implicit operator Length(Hectometre value) => new Length((ILength)value);

            public static implicit operator Length(Kilometre value) => new Length((ILength)value);

            public static implicit operator Length(Thou value) => new Length((ILength)value);

            public static implicit operator Length(Inch value) => new Length((ILength)value);

            public static implicit operator Length(Foot value) => new Length((ILength)value);

            public static implicit operator Length(Yard value) => new Length((ILength)value);

            public static implicit operator Length(Mile value) => new Length((ILength)value);

            public static implicit operator Length(NauticalMile value) => new Length((ILength)value);

            /// <summary>
            /// A null Length converts to default(Metre) rather than throwing.
            /// </summary>
            public static implicit operator Metre(Length measurement) => measurement == null ? default(Metre) : measurement.Value;
        }
    }
}
