/*
 * Wraps a Seconds value as a measurement with a range and a tolerance interval, and gives time
 * quantities comparisons and arithmetic that allow for tolerance. A static constructor sets a
 * shared epsilon of 0.000001 seconds for the static Equal, LessThan and related helpers. Each
 * instance builds its own Tolerance from ToleranceSettings the first time it is read. Operators
 * against Seconds compare in system units and use the instance Tolerance only for ==, >= and <=.
 * The arithmetic operators clone the left operand, so its range and tolerance carry over to the
 * result, and implicit conversions link Time with Seconds and the other time units.
 */
using System;

namespace RENDALOR.Units.Time
{
    [System.Runtime.Serialization.DataContractAttribute]
    public class Time : Measurement<Seconds, Time>
    {
        static Time()
        {
            // DefaultEpsilonSquared and EpsilonTolerance are derived from this value, so it must
            // be assigned first; the fields are readonly and can be set only here.
            DefaultEpsilon = 0.000001;
            DefaultEpsilonSquared = DefaultEpsilon * DefaultEpsilon;
            // Interval from -0.000001 to 0.000001 seconds, the same band as the
            // absolute-difference test in the static Equal helpers.
            EpsilonTolerance = new UnitizedInterval<Seconds>(new Seconds(-DefaultEpsilon), DefaultEpsilon);
            // Type reported by CompatibilityInterface for every Time instance.
            _compatibilityInterface = typeof(ITime);
        }

        public Time()
            : this(new Seconds())
        { }

        /// <summary>
        /// value must not be null; it is converted with InSystemUnits before it reaches the Seconds
        /// constructor.
        /// </summary>
        public Time(ITime value)
            : this(value.InSystemUnits())
        { }

        public Time(Seconds value) : base(value)
        {
        }

        public Time(Seconds value, Seconds min, Seconds max) : base(value, min, max)
        {
        }
        protected Time(Time clonee) : base(clonee)
        {
        }

        #region Epsilon Comparisons

        public static readonly double DefaultEpsilon;

        public static readonly double DefaultEpsilonSquared;

        public static bool Equal(double a, double b)
        {
            // NaN equals only NaN; otherwise values match when their absolute difference is
            // strictly below DefaultEpsilon, so 1.0 and 1.0000005 are equal while 1.0 and 1.000002
            // are not.
            return double.IsNaN(a) ? double.IsNaN(b) : (double.IsNaN(b) ? false : (Math.Abs(a - b) < DefaultEpsilon));
        }

        public static bool NotEqual(double a, double b)
        {
            return !Equal(a, b);
        }

        public static bool LessThan(double a, double b)
        {
            // Strict order that ignores differences inside epsilon: LessThan(1.0, 1.0000005) is
            // false because the two count as equal, while LessThan(1.0, 1.1) is true; a NaN
            // operand makes a < b false.
            return (a < b) && NotEqual(a, b);
        }

        public static bool LessThanOrEqual(double a, double b)
        {
            // The or-equal form also admits values just above b: LessThanOrEqual(1.0000005, 1.0)
            // is true through Equal.
            return LessThan(a, b) || Equal(a, b);
        }

        public static bool GreaterThan(double a, double b)
        {
            return (a > b) && NotEqual(a, b);
        }

        public static bool GreaterThanOrEqual(double a, double b)
        {
            return GreaterThan(a, b) || Equal(a, b);
        }

        public static bool Equal(Seconds a, Seconds b)
        {
            // Same rule as the double overload, applied to the wrapped Value fields; the ordering
            // overloads below take direction from the Seconds < and > operators.
            return double.IsNaN(a.Value) ? double.IsNaN(b.Value) : (double.IsNaN(b.Value) ? false : (Math.Abs(a.Value - b.Value) < DefaultEpsilon));
        }

        public static bool NotEqual(Seconds a, Seconds b)
        {
            return !Equal(a, b);
        }

        public static bool LessThan(Seconds a, Seconds b)
        {
            return (a < b) && NotEqual(a, b);
        }

        public static bool LessThanOrEqual(Seconds a, Seconds b)
        {
            return LessThan(a, b) || Equal(a, b);
        }

        public static bool GreaterThan(Seconds a, Seconds b)
        {
            return (a > b) && NotEqual(a, b);
        }

        public static bool GreaterThanOrEqual(Seconds a, Seconds b)
        {
            return GreaterThan(a, b) || Equal(a, b);
        }

        /// <summary>
        /// Public copy of the ±DefaultEpsilon band as an interval, built in the static constructor.
        /// </summary>
        public static readonly UnitizedInterval<Seconds> EpsilonTolerance;

        public static bool Equal(Seconds a, Seconds b, double toleranceOverride)
        {
            // A threshold chosen by the caller replaces DefaultEpsilon, and the test stays strict,
            // so a tolerance of zero makes any two non-NaN values unequal, even identical ones;
            // the other toleranceOverride overloads build on this one.
            return double.IsNaN(a.Value) ? double.IsNaN(b.Value) : (double.IsNaN(b.Value) ? false : (Math.Abs(a.Value - b.Value) < toleranceOverride));
        }

        public static bool NotEqual(Seconds a, Seconds b, double toleranceOverride)
        {
            return !Equal(a, b, toleranceOverride);
        }

        public static bool LessThan(Seconds a, Seconds b, double toleranceOverride)
        {
            return (a < b) && NotEqual(a, b, toleranceOverride);
        }

        public static bool LessThanOrEqual(Seconds a, Seconds b, double toleranceOverride)
        {
            return LessThan(a, b, toleranceOverride) || Equal(a, b, toleranceOverride);
        }

        public static bool GreaterThan(Seconds a, Seconds b, double toleranceOverride)
        {
            return (a > b) && NotEqual(a, b, toleranceOverride);
        }

        public static bool GreaterThanOrEqual(Seconds a, Seconds b, double toleranceOverride)
        {
            return GreaterThan(a, b, toleranceOverride) || Equal(a, b, toleranceOverride);
        }

        public static bool Equal(Seconds a, Seconds b, Seconds toleranceOverride)
        {
            // The Seconds tolerance is reduced to a double through InSystemUnits and passed to the
            // double-tolerance overload; the five overloads that follow do the same.
            return Equal(a, b, toleranceOverride.InSystemUnits());
        }

        public static bool NotEqual(Seconds a, Seconds b, Seconds toleranceOverride)
        {
            return NotEqual(a, b, toleranceOverride.InSystemUnits());
        }

        public static bool LessThan(Seconds a, Seconds b, Seconds toleranceOverride)
        {
            return LessThan(a, b, toleranceOverride.InSystemUnits());
        }

        public static bool LessThanOrEqual(Seconds a, Seconds b, Seconds toleranceOverride)
        {
            return LessThanOrEqual(a, b, toleranceOverride.InSystemUnits());
        }

        public static bool GreaterThan(Seconds a, Seconds b, Seconds toleranceOverride)
        {
            return GreaterThan(a, b, toleranceOverride.InSystemUnits());
        }

        public static bool GreaterThanOrEqual(Seconds a, Seconds b, Seconds toleranceOverride)
        {
            return GreaterThanOrEqual(a, b, toleranceOverride.InSystemUnits());
        }


        #endregion




        [System.Runtime.Serialization.DataMemberAttribute()]
        public override UnitizedInterval<Seconds> Tolerance
        {
            get
            {
                // Built on first read from the configured setting for Time, as an interval from
                // minus to plus that value; setting null through the setter makes the next read
                // rebuild it.
                if (_tolerance == null)
                {
                    var toleranceValue = ToleranceSettings.Get<Time, Seconds>();

                    _tolerance = new UnitizedInterval<Seconds>(new Seconds(-toleranceValue.InSystemUnits()),
                                               toleranceValue.InSystemUnits());
                }

                return _tolerance;
            }
            set
            {
                _tolerance = value;
            }
        }

        private static readonly Type _compatibilityInterface;

        public override Type CompatibilityInterface
        {
            get
            {
                return _compatibilityInterface;
            }
        }

        public override Time Clone()
        {
            // Copies the value and range bounds; reading this.Tolerance below may first trigger
            // the lazy build on the source.
            var c = new Time(this.Value,
                                  this.Range.Min,
                                  this.Range.Max);

            // The clone gets its own interval object instead of the source's reference.
            c.Tolerance = new UnitizedInterval<Seconds>(this.Tolerance);

            return c;
        }

        public override bool Equals(Time other)
        {
            // Values must match by ==, while Range and Tolerance match when they are the same
            // reference or Equals accepts them; a null Range on this side against a different
            // Range on the other side gives false.
            return
                !(other is null) &&
                (this.Value == other.Value) &&
                (((object)this.Range != (object)other.Range) ?
                    (this.Range?.Equals(other.Range) ?? false) : true) &&
                (((object)this.Tolerance != (object)other.Tolerance) ?
                    (this.Tolerance?.Equals(other.Tolerance) ?? false) : true);
        }

        public override bool Equals(object other)
        {
            return this.Equals(other as Time);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static bool operator ==(Time object1, Time object2)
        {
            // Two null references are equal, and a null left side with a non-null right side is
            // unequal; otherwise Equals decides.
            return (object)object1 == null ? (object)object2 == null : object1.Equals(object2);
        }

        public static bool operator !=(Time object1, Time object2)
        {
            return !(object1 == object2);
        }

        public static bool operator ==(Time object1, Seconds object2)
        {
            // With a tolerance, the call checks whether Tolerance.Contains accepts the difference
            // Value minus object2 in seconds, with both flags true; for example, 10.0 against
            // 10.0005 gives -0.0005 to test against a ±0.001 band. Without a tolerance, exact
            // Equals is used, and a null Time never equals anything.
            return (object)object1 == null ? false :
                object1.Tolerance != null ? object1.Tolerance.Contains(
                    new Seconds(object1.Value.InSystemUnits() - object2.InSystemUnits()),
                    true, true) :
                object1.Value.Equals(object2);
        }

        public static bool operator !=(Time object1, Seconds object2)
        {
            return !(object1 == object2);
        }

        public static bool operator >(Time object1, Seconds object2)
        {
            // Plain comparison in system units with no tolerance; a null Time gives false.
            return (object)object1 == null ? false :
                object1.Value.InSystemUnits() > object2.InSystemUnits();
        }

        public static bool operator >=(Time object1, Seconds object2)
        {
            return (object)object1 == null ? false :
                object1.Value.InSystemUnits() >= object2.InSystemUnits() ?
                true : object1 == object2;
        }

        public static bool operator <(Time object1, Seconds object2)
        {
            return (object)object1 == null ? false :
                object1.Value.InSystemUnits() < object2.InSystemUnits();
        }

        public static bool operator <=(Time object1, Seconds object2)
        {
            // Mirrors >=: values at or below object2 pass, and values above it pass only through
            // the tolerance-aware ==; a null Time gives false.
            return (object)object1 != null ?
                object1.Value.InSystemUnits() > object2.InSystemUnits() ? object1 == object2 : true : false;
        }

        public static Time operator +(Time object1, Seconds object2)
        {
            // Cloning keeps the left operand's range and tolerance; object1 must not be null, or
            // Clone throws a NullReferenceException.
            var c = object1.Clone();

            // Only the value changes: ReassignClone receives the sum in seconds, so 10 s + 2 s
            // gives 12 s.
            c.Value = c.Value.ReassignClone(object1.Value.InSystemUnits() + object2.InSystemUnits());

            return c;
        }

        public static Time operator -(Time object1, Seconds object2)
        {
            var c = object1.Clone();

            c.Value = c.Value.ReassignClone(object1.Value.InSystemUnits() - object2.InSystemUnits());

            return c;
        }

        public static Time operator *(Time object1, double object2)
        {
            var c = object1.Clone();

            // Scaling happens in seconds, so 10 s * 1.5 gives 15 s; in the division below, a
            // divisor of zero gives infinity or NaN under double arithmetic rather than an
            // exception.
            c.Value = c.Value.ReassignClone(object1.Value.InSystemUnits() * object2);

            return c;
        }

        public static Time operator /(Time object1, double object2)
        {
            var c = object1.Clone();

            c.Value = c.Value.ReassignClone(object1.Value.InSystemUnits() / object2);

            return c;
        }

        public static implicit operator Time(Nanoseconds value)
        {
            // Each unit goes through its explicit conversion to Seconds before wrapping, so the
            // resulting Time stores Seconds.
            return new Time((Seconds)value);
        }

        public static implicit operator Time(Microseconds value)
        {
            return new Time((Seconds)value);
        }

        public static implicit operator Time(Milliseconds value)
        {
            return new Time((Seconds)value);
        }

        public static implicit operator Time(Seconds value)
        {
            return new Time(value);
        }

        public static implicit operator Time(Minutes value)
        {
            return new Time((Seconds)value);
        }

        public static implicit operator Time(Hours value)
        {
            return new Time((Seconds)value);
        }

        public static implicit operator Time(Days value)
        {
            return new Time((Seconds)value);
        }

        public static implicit operator Seconds(Time measurement)
        {
            // A null Time converts to a default-constructed Seconds instead of throwing.
            return (object)measurement != null ? measurement.Value : new Seconds();
        }
    }
}
