/*
 * Wraps an electric field strength in a measurement that carries a range and a tolerance interval,
 * and defines tolerance-aware comparisons for it. The static helpers compare raw doubles or
 * strengths, using either a fixed absolute epsilon or a tolerance the caller supplies, and they
 * treat two NaNs as equal. The instance operators that compare against a bare strength use the
 * instance's own Tolerance instead. That Tolerance is built lazily from ToleranceSettings on its
 * first read unless it was set first. The arithmetic operators clone the left operand, so its
 * range and tolerance carry over to the result and the original stays unchanged.
 */
using System;
using System.Runtime.Serialization;

namespace RENDALOR.Units.Electrical
{
    [DataContract]
    public class ElectricField : Measurement<ElectricFieldStrength, ElectricField>
    {
        #region public static fields

        /// <summary>
        /// Absolute epsilon used by every static comparison overload that takes no tolerance
        /// argument.
        /// </summary>
        public static readonly double DefaultEpsilon = 0.000001;
        public static readonly double DefaultEpsilonSquared = DefaultEpsilon * DefaultEpsilon;
        /// <summary>
        /// Symmetric interval from minus to plus DefaultEpsilon, the same shape the Tolerance
        /// getter builds from the configured setting.
        /// </summary>
        public static readonly UnitizedInterval<ElectricFieldStrength> EpsilonTolerance =
            new UnitizedInterval<ElectricFieldStrength>(new ElectricFieldStrength(-DefaultEpsilon), (ElectricFieldStrength)DefaultEpsilon);

        #endregion

        #region private fields

        /// <summary>
        /// Cached once for the class and handed out by CompatibilityInterface.
        /// </summary>
        private static readonly Type _compatibilityInterface = typeof(IElectricField);

        #endregion

        #region constructors

        public ElectricField() : this(default(ElectricFieldStrength))
        {}

        /// <summary>
        /// Converts the interface value to system units before wrapping it, so the stored strength
        /// does not depend on the unit the source used.
        /// </summary>
        public ElectricField(IElectricField value) : this((ElectricFieldStrength)value.InSystemUnits())
        {}

        public ElectricField(ElectricFieldStrength value) : base(value)
        {}

        public ElectricField(ElectricFieldStrength value, ElectricFieldStrength min, ElectricFieldStrength max) : base(value, min, max)
        {}

        /// <summary>
        /// Copy constructor for derived types; Clone below builds its copy through the public value
        /// and range constructor instead.
        /// </summary>
        protected ElectricField(ElectricField clonee) : base(clonee)
        {}

        #endregion

        #region public properties

        /// <summary>
        /// Lazily creates a symmetric interval from the configured tolerance in system units. For
        /// example, a setting of 0.01 gives [-0.01, 0.01]. Once it is created or set, the interval
        /// is kept; setting it to null makes the next read rebuild it from the settings.
        /// </summary>
        [DataMember]
        public override UnitizedInterval<ElectricFieldStrength> Tolerance
        {
            get
            {
                if (_tolerance == null)
                {
                    ElectricFieldStrength tol = ToleranceSettings.Get<ElectricField, ElectricFieldStrength>();

                    _tolerance = new UnitizedInterval<ElectricFieldStrength>(new ElectricFieldStrength(-tol.InSystemUnits()), (ElectricFieldStrength)tol.InSystemUnits());
                }

                return _tolerance;
            }
            set
            {
                _tolerance = value;
            }
        }

        public override Type CompatibilityInterface {get { return _compatibilityInterface;}}

        #endregion

        #region overridden methods

        /// <summary>
        /// Rebuilds the measurement from its value and range bounds, so Range must not be null
        /// here. It gives the clone its own new interval built from this Tolerance, which also
        /// forces this instance's lazy tolerance to be created.
        /// </summary>
        public override ElectricField Clone()
        {
            ElectricField cloned = new ElectricField(Value, Range.Min, Range.Max)
            {
                Tolerance = new UnitizedInterval<ElectricFieldStrength>(Tolerance)
            };

            return cloned;
        }

        #endregion

        #region static methods

        /// <summary>
        /// NaN equals only NaN. Otherwise the absolute difference must be strictly below
        /// DefaultEpsilon: 1.0 and 1.0000005 differ by 5e-7 and count as equal, while 1.0 and
        /// 1.000002 do not.
        /// </summary>
        public static bool Equal(double a, double b) 
        { 
            if (double.IsNaN(a))
            {
                return double.IsNaN(b);
            }

            if (double.IsNaN(b))
            {
                return false;
            }

            return Math.Abs(a - b) < DefaultEpsilon; 
        }

        public static bool NotEqual(double a, double b) { return !Equal(a, b); }

        /// <summary>
        /// Requires both a strict order and a gap of at least epsilon, so LessThan(1.0, 1.0000005)
        /// is false but LessThanOrEqual of the same pair is true. Any NaN operand makes the ordered
        /// tests false.
        /// </summary>
        public static bool LessThan(double a, double b)
        {
            return a < b && NotEqual(a, b);
        }

        public static bool LessThanOrEqual(double a, double b)
        {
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
        /// Same rules as the double overload, applied to the Value of each strength.
        /// </summary>
        public static bool Equal(ElectricFieldStrength a, ElectricFieldStrength b)
        {
            if (double.IsNaN(a.Value))
            {
                return double.IsNaN(b.Value);
            }

            if (double.IsNaN(b.Value))
            {
                return false;
            }

            return Math.Abs(a.Value - b.Value) < DefaultEpsilon;
        }

        public static bool NotEqual(ElectricFieldStrength a, ElectricFieldStrength b) { return !Equal(a, b); }

        public static bool LessThan(ElectricFieldStrength a, ElectricFieldStrength b)
        {
            return a < b && NotEqual(a, b);
        }

        public static bool LessThanOrEqual(ElectricFieldStrength a, ElectricFieldStrength b)
        {
            return LessThan(a, b) || Equal(a, b);
        }

        public static bool GreaterThan(ElectricFieldStrength a, ElectricFieldStrength b)
        {
            return a > b && NotEqual(a, b);
        }

        public static bool GreaterThanOrEqual(ElectricFieldStrength a, ElectricFieldStrength b)
        {
            return GreaterThan(a, b) || Equal(a, b);
        }

        /// <summary>
        /// Uses the caller's absolute tolerance instead of DefaultEpsilon. With 0.5, the values 2.0
        /// and 2.4 count as equal, so LessThan is false and LessThanOrEqual is true for them.
        /// </summary>
        public static bool Equal(ElectricFieldStrength a, ElectricFieldStrength b, double toleranceOverride)
        {
            if (double.IsNaN(a.Value))
            {
                return double.IsNaN(b.Value);
            }

            if (double.IsNaN(b.Value))
            {
                return false;
            }

            return Math.Abs(a.Value - b.Value) < toleranceOverride;
        }

        public static bool NotEqual(ElectricFieldStrength a, ElectricFieldStrength b, double toleranceOverride) { return !Equal(a, b, toleranceOverride); }

        public static bool LessThan(ElectricFieldStrength a, ElectricFieldStrength b, double toleranceOverride)
        {
            return a < b && NotEqual(a, b, toleranceOverride);
        }

        public static bool LessThanOrEqual(ElectricFieldStrength a, ElectricFieldStrength b, double toleranceOverride)
        {
            return LessThan(a, b, toleranceOverride) || Equal(a, b, toleranceOverride);
        }

        public static bool GreaterThan(ElectricFieldStrength a, ElectricFieldStrength b, double toleranceOverride)
        {
            return a > b && NotEqual(a, b, toleranceOverride);
        }

        public static bool GreaterThanOrEqual(ElectricFieldStrength a, ElectricFieldStrength b, double toleranceOverride)
        {
            return GreaterThan(a, b, toleranceOverride) || Equal(a, b, toleranceOverride);
        }

        /// <summary>
        /// Converts the strength tolerance to system units and defers to the double-tolerance
        /// overload; the ordering overloads below do the same.
        /// </summary>
        public static bool Equal(ElectricFieldStrength a, ElectricFieldStrength b, ElectricFieldStrength toleranceOverride)
        {
            return Equal(a, b, toleranceOverride.InSystemUnits());
        }

        public static bool NotEqual(ElectricFieldStrength a, ElectricFieldStrength b, ElectricFieldStrength toleranceOverride) { return !Equal(a, b, toleranceOverride); }

        public static bool LessThan(ElectricFieldStrength a, ElectricFieldStrength b, ElectricFieldStrength toleranceOverride)
        {
            return LessThan(a, b, toleranceOverride.InSystemUnits());
        }

        public static bool LessThanOrEqual(ElectricFieldStrength a, ElectricFieldStrength b, ElectricFieldStrength toleranceOverride)
        {
            return LessThanOrEqual(a, b, toleranceOverride.InSystemUnits());
        }

        public static bool GreaterThan(ElectricFieldStrength a, ElectricFieldStrength b, ElectricFieldStrength toleranceOverride)
        {
            return GreaterThan(a, b, toleranceOverride.InSystemUnits());
        }

        public static bool GreaterThanOrEqual(ElectricFieldStrength a, ElectricFieldStrength b, ElectricFieldStrength toleranceOverride)
        {
            return GreaterThanOrEqual(a, b, toleranceOverride.InSystemUnits());
        }

        #endregion

        #region IEquatable members (operator overloads)

        /// <summary>
        /// Exact match on Value with no epsilon, then Range and Tolerance must each be the same
        /// reference or compare equal. Reading Tolerance on both sides triggers their lazy
        /// creation.
        /// </summary>
        public override bool Equals(ElectricField other)
        {
            if ((object)other == null)
            {
                return false;
            }

            if (!(Value == other.Value))
            {
                return false;
            }

            if ((object)Range != (object)other.Range && !(Range?.Equals(other.Range) ?? false))
            {
                return false;
            }

            return (object)Tolerance == (object)other.Tolerance || (Tolerance?.Equals(other.Tolerance) ?? false);
        }

        public override bool Equals(object other)
        {
            return Equals(other as ElectricField);
        }

        /// <summary>
        /// The hash is taken from the base class; it does not look at the fields that Equals
        /// compares here.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Two nulls are equal, and null against a non-null instance is unequal; everything else
        /// goes through Equals.
        /// </summary>
        public static bool operator ==(ElectricField object1, ElectricField object2)
        {
            if ((object)object1 == null)
            {
                return (object)object2 == null;
            }

            return object1.Equals(object2);
        }

        public static bool operator !=(ElectricField object1, ElectricField object2) { return !(object1 == object2); }

        #region ElectricFieldStrength

        /// <summary>
        /// Equality with a bare strength subtracts it from this value in system units and checks
        /// whether the result lies in Tolerance. With a value of 5.0, a strength of 5.005 and a
        /// tolerance of [-0.01, 0.01], the difference is -0.005, so they are equal. A null
        /// measurement is never equal, so != returns true for it.
        /// </summary>
        public static bool operator ==(ElectricField object1, ElectricFieldStrength object2)
        {
            if ((object)object1 != null)
            {
                return object1.Tolerance == null ? object1.Value.Equals(object2) : object1.Tolerance.Contains(new ElectricFieldStrength(object1.Value.InSystemUnits() - object2.InSystemUnits()), true, true);
            }

            return false;
        }

        public static bool operator !=(ElectricField object1, ElectricFieldStrength object2) { return !(object1 == object2); }

        /// <summary>
        /// A strict raw comparison in system units; tolerance plays no part, so values within
        /// tolerance are never greater.
        /// </summary>
        public static bool operator >(ElectricField object1, ElectricFieldStrength object2)
        {
            if ((object)object1 != null)
            {
                return object1.Value.InSystemUnits() > object2.InSystemUnits();
            }

            return false;
        }

        /// <summary>
        /// Adds tolerance equality to the raw test, so with a tolerance of ±0.01 a value of 4.995
        /// is &gt;= 5.0 even though it is smaller.
        /// </summary>
        public static bool operator >=(ElectricField object1, ElectricFieldStrength object2)
        {
            if ((object)object1 != null)
            {
                return object1.Value.InSystemUnits() >= object2.InSystemUnits() || object1 == object2;
            }

            return false;
        }

        /// <summary>
        /// A strict raw comparison in system units, like &gt;, ignoring tolerance.
        /// </summary>
        public static bool operator <(ElectricField object1, ElectricFieldStrength object2)
        {
            if ((object)object1 != null)
            {
                return object1.Value.InSystemUnits() < object2.InSystemUnits();
            }

            return false;
        }

        /// <summary>
        /// Mirrors &gt;=: a raw less-than-or-equal, or equality within this instance's Tolerance.
        /// </summary>
        public static bool operator <=(ElectricField object1, ElectricFieldStrength object2)
        {
            if ((object)object1 != null)
            {
                return object1.Value.InSystemUnits() <= object2.InSystemUnits() || object1 == object2;
            }

            return false;
        }

        #endregion

        #endregion

        #region numerical operator overloads

        /// <summary>
        /// Computes the sum in system units and stores it on the clone through ReassignClone,
        /// keeping the left operand's range and tolerance. A null left operand throws when it is
        /// cloned.
        /// </summary>
        public static ElectricField operator +(ElectricField object1, ElectricFieldStrength object2)
        {
            ElectricField temp = object1.Clone();

            temp.Value = temp.Value.ReassignClone(object1.Value.InSystemUnits() + object2.InSystemUnits());

            return temp;
        }

        /// <summary>
        /// Same cloning pattern as +, storing the difference in system units.
        /// </summary>
        public static ElectricField operator -(ElectricField object1, ElectricFieldStrength object2)
        {
            ElectricField temp = object1.Clone();

            temp.Value = temp.Value.ReassignClone(object1.Value.InSystemUnits() - object2.InSystemUnits());

            return temp;
        }

        /// <summary>
        /// Scales the value in system units on a clone; the range and tolerance of the left operand
        /// are kept unchanged.
        /// </summary>
        public static ElectricField operator *(ElectricField object1, double object2)
        {
            ElectricField temp = object1.Clone();

            temp.Value = temp.Value.ReassignClone(object1.Value.InSystemUnits() * object2);

            return temp;
        }

        /// <summary>
        /// Divides in system units on a clone, so dividing by zero gives infinity or NaN under
        /// double rules rather than an exception.
        /// </summary>
        public static ElectricField operator /(ElectricField object1, double object2)
        {
            ElectricField temp = object1.Clone();

            temp.Value = temp.Value.ReassignClone(object1.Value.InSystemUnits() / object2);

            return temp;
        }

        #endregion

        #region casters

        /// <summary>
        /// The wrapped value gets the default range from the base constructor and a tolerance that
        /// is created lazily from the settings.
        /// </summary>
        public static implicit operator ElectricField(ElectricFieldStrength value)
        {
            return new ElectricField(value);
        }

        /// <summary>
        /// A null measurement converts to the default strength instead of throwing.
        /// </summary>
        public static implicit operator ElectricFieldStrength(ElectricField measurement)
        {
            return (object)measurement == null ? default(ElectricFieldStrength) : measurement.Value;
        }

        #endregion
    }
}
