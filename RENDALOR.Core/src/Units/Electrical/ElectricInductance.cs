/*
 * Wraps an Inductance value in a measurement that also carries a range and a tolerance interval,
 * and supplies tolerance-aware comparison helpers and operators. The static helpers compare raw
 * doubles or Inductance values using a fixed absolute epsilon of 1e-6 or a caller-supplied
 * tolerance, and they treat two NaNs as equal. Operators against a bare Inductance instead use the
 * measurement's own Tolerance, which is built lazily from ToleranceSettings on first read.
 * Arithmetic operators clone the measurement, keeping its range and a copy of its tolerance, and
 * replace only the value.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using Inductance = RENDALOR.Units.Electrical.H;

namespace RENDALOR.Units.Electrical
{
    [DataContract]
    public class ElectricInductance : Measurement<Inductance, ElectricInductance>
    {
        public static readonly double DefaultEpsilon = 1e-6;
        public static readonly double DefaultEpsilonSquared = DefaultEpsilon * DefaultEpsilon;

        /// <summary>
        /// Symmetric interval from -1e-6 to +1e-6; the Tolerance getter does not use it and builds
        /// its own interval from ToleranceSettings instead.
        /// </summary>
        public static readonly UnitizedInterval<Inductance> EpsilonTolerance =
            new UnitizedInterval<Inductance>(new Inductance(-DefaultEpsilon), new Inductance(DefaultEpsilon));

        private static readonly System.Type _compatibilityInterface = typeof(IElectricInductance);

        public ElectricInductance() : this(default(Inductance)) { }
        /// <summary>
        /// The value is converted through InSystemUnits and then cast, so a null argument throws
        /// NullReferenceException.
        /// </summary>
        public ElectricInductance(IElectricInductance value) : this((Inductance) value.InSystemUnits()) { }
        public ElectricInductance(Inductance value) : base(value) { }
        public ElectricInductance(Inductance value, Inductance min, Inductance max) : base(value, min, max) { }

        protected ElectricInductance(ElectricInductance clonee) : base(clonee) { }

        [DataMember]
        public override UnitizedInterval<Inductance> Tolerance
        {
            get
            {
                // The interval is built once, then cached. Setting Tolerance to null makes the
                // next read rebuild it. A setting of 0.001 gives the interval [-0.001, 0.001].
                if (_tolerance == null)
                {
                    var tolerance = ToleranceSettings.Get<ElectricInductance, Inductance>();
                    _tolerance = new UnitizedInterval<Inductance>(new Inductance(-tolerance.InSystemUnits()),
                        (Inductance) tolerance.InSystemUnits());
                }

                return _tolerance;
            }
            set => _tolerance = value;
        }

        public override System.Type CompatibilityInterface => _compatibilityInterface;

        public override ElectricInductance Clone()
        {
            // Clone copies the value and both range bounds, and wraps Tolerance in a new interval
            // so that later changes to the clone's tolerance leave the source alone. Reading
            // Tolerance here may trigger the lazy build on the source.
            var output = new ElectricInductance(Value, Range.Min, Range.Max) {Tolerance = new UnitizedInterval<Inductance>(Tolerance)};
            return output;
        }

        /// <summary>
        /// NaN equals only NaN. Otherwise the absolute difference must be strictly below 1e-6, so
        /// 1.0 and 1.0000005 are equal while 1.0 and 1.000002 are not. Two equal infinities compare
        /// unequal, because their difference is NaN.
        /// </summary>
        public static bool Equal(double a, double b) => double.IsNaN(a) ? double.IsNaN(b) : Math.Abs(a - b) < DefaultEpsilon;

        public static bool NotEqual(double a, double b) => !Equal(a, b);

        /// <summary>
        /// Being strictly less is not enough, the gap must also exceed epsilon. For example, 1.0 is
        /// not less than 1.0000005.
        /// </summary>
        public static bool LessThan(double a, double b) => a < b && NotEqual(a, b);

        /// <summary>
        /// Values within epsilon count, so 1.0000005 &lt;= 1.0 is true.
        /// </summary>
        public static bool LessThanOrEqual(double a, double b) => LessThan(a, b) || Equal(a, b);

        public static bool GreaterThan(double a, double b) => a > b && NotEqual(a, b);

        public static bool GreaterThanOrEqual(double a, double b) => GreaterThan(a, b) || Equal(a, b);

        /// <summary>
        /// Applies the same rule to the raw Value fields, not to InSystemUnits, while the ordering
        /// overloads below use Inductance's own comparison operators.
        /// </summary>
        public static bool Equal(Inductance a, Inductance b) => double.IsNaN(a.Value) ? double.IsNaN(b.Value) : Math.Abs(a.Value - b.Value) < DefaultEpsilon;

        public static bool NotEqual(Inductance a, Inductance b) => !Equal(a, b);

        public static bool LessThan(Inductance a, Inductance b) => a < b && NotEqual(a, b);

        public static bool LessThanOrEqual(Inductance a, Inductance b) => LessThan(a, b) || Equal(a, b);

        public static bool GreaterThan(Inductance a, Inductance b) => a > b && NotEqual(a, b);

        public static bool GreaterThanOrEqual(Inductance a, Inductance b) => GreaterThan(a, b) || Equal(a, b);

        /// <summary>
        /// The override replaces the epsilon and the comparison stays strict, so an override of
        /// zero makes no pair of non-NaN values equal.
        /// </summary>
        public static bool Equal(Inductance a, Inductance b, double toleranceOverride) => double.IsNaN(a.Value) ? double.IsNaN(b.Value) : Math.Abs(a.Value - b.Value) < toleranceOverride;
        
        public static bool NotEqual(Inductance a, Inductance b, double toleranceOverride) => !Equal(a, b, toleranceOverride);
        
        public static bool LessThan(Inductance a, Inductance b, double toleranceOverride) => a < b && NotEqual(a, b, toleranceOverride);
        
        public static bool LessThanOrEqual(Inductance a, Inductance b, double toleranceOverride) => LessThan(a, b, toleranceOverride) || Equal(a, b, toleranceOverride);
        
        public static bool GreaterThan(Inductance a, Inductance b, double toleranceOverride) => a > b && NotEqual(a, b, toleranceOverride);
        
        public static bool GreaterThanOrEqual(Inductance a, Inductance b, double toleranceOverride) => GreaterThan(a, b, toleranceOverride) || Equal(a, b, toleranceOverride);

        /// <summary>
        /// Each Inductance-typed override is reduced to system units and passed to the
        /// double-tolerance overload.
        /// </summary>
        public static bool Equal(Inductance a, Inductance b, Inductance toleranceOverride) => Equal(a, b, toleranceOverride.InSystemUnits());

        public static bool NotEqual(Inductance a, Inductance b, Inductance toleranceOverride) => NotEqual(a, b, toleranceOverride.InSystemUnits());

        public static bool LessThan(Inductance a, Inductance b, Inductance toleranceOverride) => LessThan(a, b, toleranceOverride.InSystemUnits());
        
        public static bool LessThanOrEqual(Inductance a, Inductance b, Inductance toleranceOverride) => LessThanOrEqual(a, b, toleranceOverride.InSystemUnits());

        public static bool GreaterThan(Inductance a, Inductance b, Inductance toleranceOverride) => GreaterThan(a, b, toleranceOverride.InSystemUnits());

        public static bool GreaterThanOrEqual(Inductance a, Inductance b, Inductance toleranceOverride) => GreaterThanOrEqual(a, b, toleranceOverride.InSystemUnits());

        /// <summary>
        /// The value is compared exactly, with no tolerance. Range and Tolerance match if they are
        /// the same reference or Equals holds, so two nulls match. Reading Tolerance on either side
        /// may populate it lazily.
        /// </summary>
        public override bool Equals(ElectricInductance other)
        {
            if (other is null)
                return false;

            return Value == other.Value
                   && (ReferenceEquals(Range, other.Range) || Range?.Equals(other.Range) == true)
                   && (ReferenceEquals(Tolerance, other.Tolerance) || Tolerance?.Equals(other.Tolerance) == true);
        }

        public override bool Equals(object other) => Equals(other as ElectricInductance);

        public override int GetHashCode() => base.GetHashCode();

        public static bool operator ==(ElectricInductance object1, ElectricInductance object2)
        {
            // Two nulls are equal, and null against a non-null measurement is unequal.
            return object1 is null ? object2 is null : object1.Equals(object2);
        }

        public static bool operator !=(ElectricInductance object1, ElectricInductance object2)
        {
            return !(object1 == object2);
        }

        /// <summary>
        /// Equality with a bare Inductance uses the tolerance interval. With tolerance [-0.001,
        /// 0.001], a value of 0.0105 against 0.01 gives a difference of 0.0005, which lies in the
        /// interval, so the two count as equal.
        /// </summary>
        public static bool operator ==(ElectricInductance object1, Inductance object2)
        {
            if (object1 is null)
                return false;

            var tol = object1.Tolerance;

            return tol == null
                ? object1.Value.Equals(object2)
                : tol.Contains(new Inductance(object1.Value.InSystemUnits() - object2.InSystemUnits()), true, true);
        }

        public static bool operator !=(ElectricInductance object1, Inductance object2)
        {
            return !(object1 == object2);
        }

        /// <summary>
        /// The strict comparisons use system units with no tolerance. The inclusive ones also
        /// accept tolerance equality, so with tolerance 0.001, 0.0095 &gt;= 0.01 is true while
        /// 0.0095 &gt; 0.01 is false.
        /// </summary>
        public static bool operator >(ElectricInductance object1, Inductance object2)
        {
            return object1 != null && object1.Value.InSystemUnits() > object2.InSystemUnits();
        }

        public static bool operator >=(ElectricInductance object1, Inductance object2)
        {
            return object1 != null && (object1.Value.InSystemUnits() >= object2.InSystemUnits() || object1 == object2);
        }

        public static bool operator <(ElectricInductance object1, Inductance object2)
        {
            return object1 != null && object1.Value.InSystemUnits() < object2.InSystemUnits();
        }

        public static bool operator <=(ElectricInductance object1, Inductance object2)
        {
            return object1 != null && (object1.Value.InSystemUnits() <= object2.InSystemUnits() || object1 == object2);
        }

        /// <summary>
        /// The sum is taken in system units. The range is copied unchanged from object1, and a null
        /// object1 throws on Clone.
        /// </summary>
        public static ElectricInductance operator +(ElectricInductance object1, Inductance object2)
        {
            var output = object1.Clone();
            output.Value =
                output.Value.ReassignClone(object1.Value.InSystemUnits() + object2.InSystemUnits());
            return output;
        }

        public static ElectricInductance operator -(ElectricInductance object1, Inductance object2)
        {
            var output = object1.Clone();
            output.Value =
                output.Value.ReassignClone(object1.Value.InSystemUnits() - object2.InSystemUnits());
            return output;
        }

        /// <summary>
        /// Scaling works on the system-unit value. The range and tolerance are carried over, not
        /// scaled.
        /// </summary>
        public static ElectricInductance operator *(ElectricInductance object1, double object2)
        {
            var output = object1.Clone();
            output.Value =
                output.Value.ReassignClone(object1.Value.InSystemUnits() * object2);
            return output;
        }

        /// <summary>
        /// Division by zero follows IEEE rules and gives infinity or NaN rather than throwing.
        /// </summary>
        public static ElectricInductance operator /(ElectricInductance object1, double object2)
        {
            var output = object1.Clone();
            output.Value =
                output.Value.ReassignClone(object1.Value.InSystemUnits() / object2);
            return output;
        }

        public static implicit operator ElectricInductance(Inductance value) => new ElectricInductance(value);

        /// <summary>
        /// A null measurement converts to default(Inductance) instead of throwing.
        /// </summary>
        public static implicit operator Inductance(ElectricInductance measurement) => measurement?.Value ?? default(Inductance);
    }
}
