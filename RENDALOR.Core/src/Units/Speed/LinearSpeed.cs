/*
 * Represents a linear speed as a MeterPerSecond value, optionally bounded by a min/max range, with
 * a symmetric tolerance interval that is read lazily from ToleranceSettings. Static comparers
 * compare raw doubles or MeterPerSecond values within a fixed epsilon or a caller-supplied
 * tolerance. Operators against MeterPerSecond test equality by checking whether the difference
 * falls inside the instance's Tolerance. Arithmetic operators clone the left operand and assign
 * the system-unit result to the clone's Value. Implicit conversions accept several speed units by
 * casting them to MeterPerSecond first.
 */
using System;
using System.Runtime.Serialization;

namespace RENDALOR.Units.Speed
{
    [DataContract]
    public class LinearSpeed : Measurement<MeterPerSecond, LinearSpeed>, ICloneable<IMeasurement>, IJointMeasurement, IJointSpeed
    {
        #region Fields

        /// <summary>
        /// Fixed comparison threshold in metres per second used by the static comparers without a
        /// tolerance argument; a difference of exactly this size counts as not equal because the
        /// test is strict.
        /// </summary>
        public static readonly double DefaultEpsilon = 0.000001;
        /// <summary>
        /// Evaluates to 1e-12, for callers that compare squared magnitudes without taking a square
        /// root.
        /// </summary>
        public static readonly double DefaultEpsilonSquared = DefaultEpsilon * DefaultEpsilon;
        /// <summary>
        /// Fixed interval from -DefaultEpsilon to +DefaultEpsilon; it does not depend on
        /// ToleranceSettings, unlike the per-instance Tolerance.
        /// </summary>
        public static readonly UnitizedInterval<MeterPerSecond> EpsilonTolerance = new UnitizedInterval<MeterPerSecond>(new MeterPerSecond(-DefaultEpsilon), new MeterPerSecond(DefaultEpsilon));

        /// <summary>
        /// Cached Type object returned by CompatibilityInterface, so each call returns the same
        /// instance.
        /// </summary>
        private static readonly Type _compatibilityInterface = typeof(ILinearSpeed);
        #endregion

        #region Constructors

        /// <summary>
        /// Delegates to the MeterPerSecond constructor with a default-constructed unit value.
        /// </summary>
        public LinearSpeed() : this(new MeterPerSecond())
        { }

        /// <summary>
        /// Converts any ILinearSpeed through its system-unit value. The cast to MeterPerSecond must
        /// succeed for the runtime type InSystemUnits returns, and a null argument throws before
        /// the base constructor runs.
        /// </summary>
        public LinearSpeed(ILinearSpeed value) : this((MeterPerSecond)value.InSystemUnits())
        { }

        public LinearSpeed(MeterPerSecond value) : base(value)
        { }

        /// <summary>
        /// Passes the value together with its allowed range to the base class; Clone uses this
        /// overload to carry Range over.
        /// </summary>
        public LinearSpeed(MeterPerSecond value,
                           MeterPerSecond min,
                           MeterPerSecond max)
            : base(value, min, max)
        { }

        /// <summary>
        /// Copy constructor reserved for the base cloning machinery; the public Clone below builds
        /// through the range constructor instead.
        /// </summary>
        protected LinearSpeed(LinearSpeed clonee) : base(clonee)
        { }
        #endregion

        #region Properties
        [DataMember]
        public override UnitizedInterval<MeterPerSecond> Tolerance
        {
            get
            {
                // Lazy initialisation: the first read resolves the configured tolerance, and later
                // reads return the cached interval until a setter replaces it. Assigning null
                // makes the next read resolve it again from settings.
                if (_tolerance == null)
                {
                    // Looks up the tolerance registered for the LinearSpeed/MeterPerSecond pair
                    // and turns that single magnitude into a symmetric interval; for example, a
                    // setting of 0.001 gives the interval from -0.001 to 0.001.
                    MeterPerSecond tolerance = ToleranceSettings.Get<LinearSpeed, MeterPerSecond>();
                    _tolerance = new UnitizedInterval<MeterPerSecond>(new MeterPerSecond(-tolerance.InSystemUnits()),
                                                                      new MeterPerSecond(tolerance.InSystemUnits()));
                }
                return _tolerance;
            }
            set => _tolerance = value;
        }

        public override Type CompatibilityInterface => _compatibilityInterface;
        #endregion

        #region Methods

        /// <summary>
        /// Copies Value and both range bounds, and wraps Tolerance in a new interval so that
        /// changing the clone's tolerance leaves the source untouched. Reading Tolerance here
        /// triggers the lazy settings lookup if it has not yet run.
        /// </summary>
        public override LinearSpeed Clone() => new LinearSpeed(Value, Range.Min, Range.Max) { Tolerance = new UnitizedInterval<MeterPerSecond>(Tolerance) };

        #region Comparers
        /// <summary>
        /// Two NaNs count as equal and a single NaN as unequal; otherwise the absolute difference
        /// must be strictly below DefaultEpsilon. For example, 1.0 and 1.0000005 differ by 5e-7 and
        /// are equal.
        /// </summary>
        public static bool Equal(double a,
                                 double b) => !double.IsNaN(a)
                                              ? !double.IsNaN(b)
                                                ? Math.Abs(a - b) < DefaultEpsilon
                                                : false
                                              : double.IsNaN(b);

        public static bool NotEqual(double a,
                                    double b) => !Equal(a, b);

        /// <summary>
        /// Strict order that also demands a difference outside epsilon: LessThan(1.0, 1.0000005) is
        /// false because the values are equal within 1e-6, while LessThan(1.0, 1.00001) is true. A
        /// NaN on either side fails a &lt; b and gives false.
        /// </summary>
        public static bool LessThan(double a,
                                    double b) => a < b
                                                 ? NotEqual(a, b)
                                                 : false;

        /// <summary>
        /// True when a is clearly smaller or when both are equal within epsilon, so two NaNs also
        /// pass through the Equal branch.
        /// </summary>
        public static bool LessThanOrEqual(double a,
                                           double b) => LessThan(a, b)
                                                        ? true
                                                        : Equal(a, b);

        public static bool GreaterThan(double a,
                                       double b) => a > b
                                                    ? NotEqual(a, b)
                                                    : false;

        public static bool GreaterThanOrEqual(double a,
                                              double b) => GreaterThan(a, b)
                                                           ? true
                                                           : Equal(a, b);

        /// <summary>
        /// Same NaN and epsilon rules as the double overload, applied to the stored Value of each
        /// unit without converting it.
        /// </summary>
        public static bool Equal(MeterPerSecond a,
                                 MeterPerSecond b) => !double.IsNaN(a.Value)
                                           ? !double.IsNaN(b.Value)
                                             ? Math.Abs(a.Value - b.Value) < DefaultEpsilon
                                             : false
                                           : double.IsNaN(b.Value);

        public static bool NotEqual(MeterPerSecond a,
                                    MeterPerSecond b) => !Equal(a, b);

        public static bool LessThan(MeterPerSecond a,
                                    MeterPerSecond b) => a < b
                                              ? NotEqual(a, b)
                                              : false;

        public static bool LessThanOrEqual(MeterPerSecond a,
                                           MeterPerSecond b) => LessThan(a, b)
                                                     ? true
                                                     : Equal(a, b);

        public static bool GreaterThan(MeterPerSecond a,
                                       MeterPerSecond b) => a > b
                                                 ? NotEqual(a, b)
                                                 : false;

        public static bool GreaterThanOrEqual(MeterPerSecond a,
                                              MeterPerSecond b) => GreaterThan(a, b)
                                                        ? true
                                                        : Equal(a, b);

        /// <summary>
        /// Caller-supplied threshold in place of DefaultEpsilon, still a strict comparison; a zero
        /// or negative threshold makes non-NaN values never equal.
        /// </summary>
        public static bool Equal(MeterPerSecond a,
                                 MeterPerSecond b,
                                 double toleranceOverride) => !double.IsNaN(a.Value)
                                                              ? !double.IsNaN(b.Value)
                                                                ? Math.Abs(a.Value - b.Value) < toleranceOverride
                                                                : false
                                                              : double.IsNaN(b.Value);

        public static bool NotEqual(MeterPerSecond a,
                                    MeterPerSecond b,
                                    double toleranceOverride) => !Equal(a, b, toleranceOverride);

        /// <summary>
        /// The ordered overloads with a tolerance follow the same pattern as the epsilon versions:
        /// a raw comparison first, then rejection when the values fall within toleranceOverride of
        /// each other.
        /// </summary>
        public static bool LessThan(MeterPerSecond a,
                                    MeterPerSecond b,
                                    double toleranceOverride) => a < b
                                                                 ? NotEqual(a, b, toleranceOverride)
                                                                 : false;

        public static bool LessThanOrEqual(MeterPerSecond a,
                                           MeterPerSecond b,
                                           double toleranceOverride) => LessThan(a, b, toleranceOverride)
                                                                        ? true
                                                                        : Equal(a, b, toleranceOverride);

        public static bool GreaterThan(MeterPerSecond a,
                                       MeterPerSecond b,
                                       double toleranceOverride) => a > b
                                                                    ? NotEqual(a, b, toleranceOverride)
                                                                    : false;

        public static bool GreaterThanOrEqual(MeterPerSecond a,
                                              MeterPerSecond b,
                                              double toleranceOverride) => GreaterThan(a, b, toleranceOverride)
                                                                           ? true
                                                                           : Equal(a, b, toleranceOverride);

        /// <summary>
        /// The MeterPerSecond-threshold overloads convert the threshold to system units and forward
        /// it to the matching double-threshold overload.
        /// </summary>
        public static bool Equal(MeterPerSecond a,
                                 MeterPerSecond b,
                                 MeterPerSecond toleranceOverride) => Equal(a, b, toleranceOverride.InSystemUnits());

        public static bool NotEqual(MeterPerSecond a,
                                    MeterPerSecond b,
                                    MeterPerSecond toleranceOverride) => NotEqual(a, b, toleranceOverride.InSystemUnits());

        public static bool LessThan(MeterPerSecond a,
                                    MeterPerSecond b,
                                    MeterPerSecond toleranceOverride) => LessThan(a, b, toleranceOverride.InSystemUnits());

        public static bool LessThanOrEqual(MeterPerSecond a,
                                           MeterPerSecond b,
                                           MeterPerSecond toleranceOverride) => LessThanOrEqual(a, b, toleranceOverride.InSystemUnits());

        public static bool GreaterThan(MeterPerSecond a,
                                       MeterPerSecond b,
                                       MeterPerSecond toleranceOverride) => GreaterThan(a, b, toleranceOverride.InSystemUnits());

        public static bool GreaterThanOrEqual(MeterPerSecond a,
                                              MeterPerSecond b,
                                              MeterPerSecond toleranceOverride) => GreaterThanOrEqual(a, b, toleranceOverride.InSystemUnits());

        /// <summary>
        /// Structural equality: Value must match through its == operator, and Range and Tolerance
        /// must be the same reference or compare equal. Reading Tolerance on both sides can trigger
        /// the lazy settings lookup.
        /// </summary>
        public override bool Equals(LinearSpeed other) => other is null
                                                          ? false
                                                          : Value == other.Value &&
                                                            (ReferenceEquals(Range, other.Range) || Range?.Equals(other.Range) == true) &&
                                                            (ReferenceEquals(Tolerance, other.Tolerance) || Tolerance?.Equals(other.Tolerance) == true);

        /// <summary>
        /// Any object that is not a LinearSpeed, including null, becomes null through the as cast
        /// and compares false.
        /// </summary>
        public override bool Equals(object other) => Equals(other as LinearSpeed);

        public override int GetHashCode() => base.GetHashCode();
        #endregion

        #region Operators

        // Comparison Operators
        public static bool operator ==(LinearSpeed object1,
                                       LinearSpeed object2) => object1 is null
                                                               ? object2 is null
                                                               : object1.Equals(object2);

        /// <summary>
        /// The LinearSpeed pair operators treat two nulls as equal and otherwise defer to Equals,
        /// which compares Value, Range and Tolerance.
        /// </summary>
        public static bool operator !=(LinearSpeed object1,
                                       LinearSpeed object2) => !(object1 == object2);

        /// <summary>
        /// Tolerance-based equality with a raw unit: the difference (this minus other) in system
        /// units is checked against the Tolerance interval. For example, with tolerance ±0.001,
        /// 1.0005 m/s == 1.0 m/s holds because 0.0005 lies inside. When Tolerance is null, plain
        /// Equals on Value is used. A null LinearSpeed is never equal, and so != returns true for
        /// it.
        /// </summary>
        public static bool operator ==(LinearSpeed object1,
                                       MeterPerSecond object2) => object1 is null
                                                       ? false
                                                       : object1.Tolerance is null
                                                         ? object1.Value.Equals(object2)
                                                         : object1.Tolerance.Contains(new MeterPerSecond(object1.Value.InSystemUnits() -
                                                                                              object2.InSystemUnits()),
                                                                                      true,
                                                                                      true);

        public static bool operator !=(LinearSpeed object1,
                                       MeterPerSecond object2) => !(object1 == object2);

        /// <summary>
        /// Strict &gt; and &lt; compare system units directly without any tolerance, so values
        /// within tolerance can still be ordered. A null left operand gives false.
        /// </summary>
        public static bool operator >(LinearSpeed object1,
                                      MeterPerSecond object2) => object1 is null
                                                      ? false
                                                      : object1.Value.InSystemUnits() > object2.InSystemUnits();

        /// <summary>
        /// Passes on a raw &gt;= and otherwise falls back to tolerance equality, so 0.9995 &gt;=
        /// 1.0 holds with a ±0.001 tolerance even though 0.9995 &gt; 1.0 does not.
        /// </summary>
        public static bool operator >=(LinearSpeed object1,
                                       MeterPerSecond object2) => object1 is null
                                                       ? false
                                                       : object1.Value.InSystemUnits() >= object2.InSystemUnits()
                                                         ? true
                                                         : object1 == object2;

        public static bool operator <(LinearSpeed object1,
                                      MeterPerSecond object2) => object1 is null
                                                      ? false
                                                      : object1.Value.InSystemUnits() < object2.InSystemUnits();

        /// <summary>
        /// Mirror of &gt;=: raw &lt;= first, then the tolerance-based == as a fallback.
        /// </summary>
        public static bool operator <=(LinearSpeed object1,
                                       MeterPerSecond object2) => object1 is null
                                                       ? false
                                                       : object1.Value.InSystemUnits() <= object2.InSystemUnits()
                                                         ? true
                                                         : object1 == object2;

        // Adder and Subtractor Operators
        public static LinearSpeed operator +(LinearSpeed object1,
                                             MeterPerSecond object2)
        {
            // Work on a clone so that Range and Tolerance carry over; the sum is formed in system
            // units and written to the clone's Value through ReassignClone. A null left operand
            // throws at this call.
            LinearSpeed retVal = object1.Clone();

            retVal.Value = retVal.Value.ReassignClone(object1.Value.InSystemUnits() + object2.InSystemUnits());

            return retVal;
        }

        public static LinearSpeed operator -(LinearSpeed object1,
                                             MeterPerSecond object2)
        {
            LinearSpeed retVal = object1.Clone();

            // Subtraction follows the same clone-then-reassign path as addition.
            retVal.Value = retVal.Value.ReassignClone(object1.Value.InSystemUnits() - object2.InSystemUnits());

            return retVal;
        }

        // Multiplier and Divider Operators
        public static LinearSpeed operator *(LinearSpeed object1,
                                             double object2)
        {
            LinearSpeed retVal = object1.Clone();

            // Scales by a plain double in system units; Range and Tolerance are copied unchanged
            // and not scaled.
            retVal.Value = retVal.Value.ReassignClone(object1.Value.InSystemUnits() * object2);

            return retVal;
        }

        public static LinearSpeed operator /(LinearSpeed object1,
                                             double object2)
        {
            LinearSpeed retVal = object1.Clone();

            // Division follows double rules, so dividing by zero yields infinity or NaN rather
            // than throwing.
            retVal.Value = retVal.Value.ReassignClone(object1.Value.InSystemUnits() / object2);

            return retVal;
        }

        // Type Converters
        public static implicit operator LinearSpeed(MillimetrePerSecond value) => new LinearSpeed((MeterPerSecond)value);
        /// <summary>
        /// Each unit conversion relies on that unit's explicit cast to MeterPerSecond and then
        /// wraps the result with no range and with Tolerance left to lazy lookup.
        /// </summary>
        public static implicit operator LinearSpeed(CentimetrePerSecond value) => new LinearSpeed((MeterPerSecond)value);
        public static implicit operator LinearSpeed(MeterPerSecond value) => new LinearSpeed(value);
        public static implicit operator LinearSpeed(inch_s value) => new LinearSpeed((MeterPerSecond)value);
        public static implicit operator LinearSpeed(FeetPerSecond value) => new LinearSpeed((MeterPerSecond)value);
        public static implicit operator LinearSpeed(mm_min value) => new LinearSpeed((MeterPerSecond)value);
        public static implicit operator LinearSpeed(KilometresPerHour value) => new LinearSpeed((MeterPerSecond)value);
        public static implicit operator LinearSpeed(MilesPerHour value) => new LinearSpeed((MeterPerSecond)value);

        /// <summary>
        /// A null measurement converts to a default-constructed MeterPerSecond instead of throwing;
        /// otherwise the stored Value itself is returned.
        /// </summary>
        public static implicit operator MeterPerSecond(LinearSpeed measurement) => measurement is null
                                                                        ? new MeterPerSecond()
                                                                        : measurement.Value;
        #endregion
        #endregion
    }
}
