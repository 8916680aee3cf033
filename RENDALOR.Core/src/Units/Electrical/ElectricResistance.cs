/*
 * Wraps a Resistance value in a measurement object that also carries a range and a tolerance
 * interval, and adds epsilon-based comparison helpers plus operators against raw Resistance
 * values. The static helpers treat two numbers as equal when they differ by less than
 * DefaultEpsilon or a caller-supplied tolerance, with NaN equal only to NaN. The ordered helpers
 * first check the plain ordering and then reject pairs that fall inside that tolerance. The
 * arithmetic operators clone the left operand, so its range and tolerance carry over, and then
 * replace the value with the result computed in system units.
 */
using Newtonsoft.Json;
using System;
using System.Runtime.Serialization;

namespace RENDALOR.Units.Electrical
{
    /// <summary>
    /// Class representing an electric resistance
    /// </summary>
    [DataContract]
    public class ElectricResistance : Measurement<Resistance, ElectricResistance>
    {
        /// <summary>
        /// Returned by CompatibilityInterface.
        /// </summary>
        private static readonly Type _compatibilityInterface = typeof(IElectricResistance);

        /// <summary>
        /// Default threshold for the helpers without a tolerance argument; the test is strict, so a
        /// difference of exactly 0.000001 counts as unequal.
        /// </summary>
        public static readonly double DefaultEpsilon = 0.000001;
        public static readonly double DefaultEpsilonSquared = DefaultEpsilon * DefaultEpsilon;
        /// <summary>
        /// Symmetric interval from -DefaultEpsilon to +DefaultEpsilon.
        /// </summary>
        public static readonly UnitizedInterval<Resistance>
            EpsilonTolerance = new UnitizedInterval<Resistance>(new Resistance(-DefaultEpsilon), (Resistance)DefaultEpsilon);

        public ElectricResistance() : this(new Resistance())
        {
        }

        /// <summary>
        /// The interface value is converted to system units before the cast, so the stored
        /// Resistance always starts from system units.
        /// </summary>
        public ElectricResistance(IElectricResistance value) : this((Resistance)value.InSystemUnits())
        {
        }

        public ElectricResistance(Resistance value) : base(value)
        {
        }

        public ElectricResistance(Resistance value, Resistance min, Resistance max) : base(value, min, max)
        {
        }

        /// <summary>
        /// Copy constructor for derived types; Clone below does not use it and builds the copy from
        /// Value and Range instead.
        /// </summary>
        protected ElectricResistance(ElectricResistance clonee) : base(clonee)
        {
        }

        /// <summary>
        /// Built lazily on first read as a symmetric interval of plus and minus the configured
        /// ElectricResistance tolerance, in system units, then cached. Later changes to the
        /// settings do not reach an instance that has already read it. Setting null makes the next
        /// read rebuild it from the settings.
        /// </summary>
        [DataMember]
        public override UnitizedInterval<Resistance> Tolerance
        {
            get
            {
                if (_tolerance is null)
                    _tolerance = new UnitizedInterval<Resistance>(new Resistance(-ToleranceSettings.Get<ElectricResistance, Resistance>().InSystemUnits()),
                        (Resistance)ToleranceSettings.Get<ElectricResistance, Resistance>().InSystemUnits());
                return _tolerance;
            }
            set { _tolerance = value; }
        }

        public override System.Type CompatibilityInterface => _compatibilityInterface;

        /// <summary>
        /// Make a copy of this object
        /// </summary>
        public override ElectricResistance Clone()
        {
            // Reading Tolerance here also builds and caches the lazy tolerance on the source
            // object; the copy gets its own interval instance.
            var copiedMeasurement = new ElectricResistance(Value, Range.Min, Range.Max);
            copiedMeasurement.Tolerance = new UnitizedInterval<Resistance>(Tolerance);
            return copiedMeasurement;
        }

        /// <summary>
        /// A NaN on the left matches only a NaN on the right; a NaN on the right alone makes the
        /// difference NaN, and NaN &lt; epsilon is false. Example: 1.0 and 1.0000005 differ by
        /// 5e-7, so they are equal.
        /// </summary>
        public static bool Equal(double a, double b)
        {
            if (double.IsNaN(a))
                return double.IsNaN(b);
            return System.Math.Abs(a - b) < DefaultEpsilon;
        }

        public static bool NotEqual(double a, double b)
        {
            return !Equal(a, b);
        }

        /// <summary>
        /// Both conditions must hold: 1.0 against 1.00001 is less, but 1.0 against 1.0000005 is
        /// not, because the pair counts as equal.
        /// </summary>
        public static bool LessThan(double a, double b)
        {
            if (!(a < b))
                return false;
            return NotEqual(a, b);
        }

        /// <summary>
        /// True when strictly less beyond epsilon or within epsilon, so 1.0000005 &lt;= 1.0 holds.
        /// </summary>
        public static bool LessThanOrEqual(double a, double b)
        {
            if (LessThan(a, b))
                return true;
            return Equal(a, b);
        }

        public static bool GreaterThan(double a, double b)
        {
            if (!(a > b))
                return false;
            return NotEqual(a, b);
        }

        public static bool GreaterThanOrEqual(double a, double b)
        {
            if (GreaterThan(a, b))
                return true;
            return Equal(a, b);
        }

        /// <summary>
        /// These overloads compare the raw Value fields of the two Resistances rather than calling
        /// InSystemUnits.
        /// </summary>
        public static bool Equal(Resistance a, Resistance b)
        {
            if (double.IsNaN(a.Value))
                return double.IsNaN(b.Value);
            return Math.Abs(a.Value - b.Value) < DefaultEpsilon;
        }

        public static bool NotEqual(Resistance a, Resistance b)
        {
            return !Equal(a, b);
        }

        /// <summary>
        /// Ordering comes from Resistance's own &lt; operator; the epsilon check then removes
        /// near-ties.
        /// </summary>
        public static bool LessThan(Resistance a, Resistance b)
        {
            if (!(a < b))
                return false;

            return NotEqual(a, b);
        }

        public static bool LessThanOrEqual(Resistance a, Resistance b)
        {
            if (LessThan(a, b))
                return true;

            return Equal(a, b);
        }

        public static bool GreaterThan(Resistance a, Resistance b)
        {
            if (!(a > b))
                return false;

            return NotEqual(a, b);
        }

        public static bool GreaterThanOrEqual(Resistance a, Resistance b)
        {
            if (GreaterThan(a, b))
                return true;

            return Equal(a, b);
        }

        /// <summary>
        /// Same rules with the caller's threshold. With a threshold of zero no finite pair is ever
        /// equal, because Abs(x) &lt; 0 is false, so LessThanOrEqual reduces to a strict less-than.
        /// </summary>
        public static bool Equal(Resistance a, Resistance b, double toleranceOverride)
        {
            if (double.IsNaN(a.Value))
                return double.IsNaN(b.Value);
            return Math.Abs(a.Value - b.Value) < toleranceOverride;
        }

        public static bool NotEqual(Resistance a, Resistance b, double toleranceOverride)
        {
            return !Equal(a, b, toleranceOverride);
        }

        public static bool LessThan(Resistance a, Resistance b, double toleranceOverride)
        {
            if (!(a < b))
                return false;

            return NotEqual(a, b, toleranceOverride);
        }

        public static bool LessThanOrEqual(Resistance a, Resistance b, double toleranceOverride)
        {
            if (LessThan(a, b, toleranceOverride))
                return true;

            return Equal(a, b, toleranceOverride);
        }

        public static bool GreaterThan(Resistance a, Resistance b, double toleranceOverride)
        {
            if (!(a > b))
                return false;

            return NotEqual(a, b, toleranceOverride);
        }

        public static bool GreaterThanOrEqual(Resistance a, Resistance b, double toleranceOverride)
        {
            if (GreaterThan(a, b, toleranceOverride))
                return true;

            return Equal(a, b, toleranceOverride);
        }

        /// <summary>
        /// The tolerance is converted to system units and then treated as a plain double.
        /// </summary>
        public static bool Equal(Resistance a, Resistance b, Resistance toleranceOverride)
        {
            return Equal(a, b, toleranceOverride.InSystemUnits());
        }

        public static bool NotEqual(Resistance a, Resistance b, Resistance toleranceOverride)
        {
            return NotEqual(a, b, toleranceOverride.InSystemUnits());
        }

        public static bool LessThan(Resistance a, Resistance b, Resistance toleranceOverride)
        {
            return LessThan(a, b, toleranceOverride.InSystemUnits());
        }

        public static bool LessThanOrEqual(Resistance a, Resistance b, Resistance toleranceOverride)
        {
            return LessThanOrEqual(a, b, toleranceOverride.InSystemUnits());
        }

        public static bool GreaterThan(Resistance a, Resistance b, Resistance toleranceOverride)
        {
            return GreaterThan(a, b, toleranceOverride.InSystemUnits());
        }

        public static bool GreaterThanOrEqual(Resistance a, Resistance b, Resistance toleranceOverride)
        {
            return GreaterThanOrEqual(a, b, toleranceOverride.InSystemUnits());
        }


        /// <summary>
        /// The value check is exact, not epsilon-based. Range and Tolerance must be the same
        /// reference or compare equal. Reading Tolerance on both objects builds their lazy
        /// intervals.
        /// </summary>
        public override bool Equals(ElectricResistance other)
        {
            if (other is null)
                return false;

            return Value == other.Value &&
                   (ReferenceEquals(Range, other.Range) || Range?.Equals(other.Range) == true) &&
                   (ReferenceEquals(Tolerance, other.Tolerance) || (Tolerance?.Equals(other.Tolerance) ?? false));
        }

        public override bool Equals(object other)
        {
            return this.Equals(other as ElectricResistance);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Two nulls are equal; a null on only one side gives false.
        /// </summary>
        public static bool operator ==(ElectricResistance object1, ElectricResistance object2)
        {
            if (object1 is null)
                return object2 is null;

            return (object1.Equals(object2));
        }

        public static bool operator !=(ElectricResistance object1, ElectricResistance object2)
        {
            return !(object1 == object2);
        }

        /// <summary>
        /// A null measurement never equals a Resistance, so != against it is always true.
        /// </summary>
        public static bool operator ==(ElectricResistance object1, Resistance object2)
        {
            if (!(object1 is null))
                return object1.Value.Equals(object2);
            return false;
        }

        public static bool operator !=(ElectricResistance object1, Resistance object2)
        {
            return !(object1 == object2);
        }

        /// <summary>
        /// Compares in system units. A null measurement makes this and every other ordering
        /// operator below return false.
        /// </summary>
        public static bool operator >(ElectricResistance object1, Resistance object2)
        {
            if (!(object1 is null))
                return object1.Value.InSystemUnits() > object2.InSystemUnits();
            return false;
        }

        /// <summary>
        /// Written as "not less than", so if either side is NaN the &lt; test is false and this
        /// operator returns true.
        /// </summary>
        public static bool operator >=(ElectricResistance object1, Resistance object2)
        {
            if (!(object1 is null))
            {
                Resistance measuredValue = object1.Value;
                return (measuredValue.InSystemUnits() < object2.InSystemUnits()) ? false : true;
            }
            return false;
        }

        public static bool operator <(ElectricResistance object1, Resistance object2)
        {
            if (!(object1 is null))
            {
                Resistance measuredValue = object1.Value;
                return (measuredValue.InSystemUnits() < object2.InSystemUnits()) ? true : false;
            }
            return false;
        }

        /// <summary>
        /// When the &lt;= test fails, it falls back to the == operator above, which compares
        /// through Value.Equals.
        /// </summary>
        public static bool operator <=(ElectricResistance object1, Resistance object2)
        {
            if (!(object1 is null))
            {
                Resistance measuredValue = object1.Value;
                return (measuredValue.InSystemUnits() <= object2.InSystemUnits()) ? true : object1 == object2;
            }
            return false;
        }

        /// <summary>
        /// A null left operand throws when Clone is called. Both operands are taken in system units
        /// and the sum is passed to ReassignClone on the cloned value.
        /// </summary>
        public static ElectricResistance operator +(ElectricResistance object1, Resistance object2)
        {
            var returnValue = object1.Clone();
            returnValue.Value = returnValue.Value.ReassignClone(object1.Value.InSystemUnits() + object2.InSystemUnits());
            return returnValue;
        }

        public static ElectricResistance operator -(ElectricResistance object1, Resistance object2)
        {
            var returnValue = object1.Clone();
            returnValue.Value = returnValue.Value.ReassignClone(object1.Value.InSystemUnits() - object2.InSystemUnits());
            return returnValue;
        }

        /// <summary>
        /// Example: a value of 10 in system units times 2.5 yields 25 in system units, keeping the
        /// original range and tolerance.
        /// </summary>
        public static ElectricResistance operator *(ElectricResistance object1, double object2)
        {
            var returnValue = object1.Clone();
            returnValue.Value = returnValue.Value.ReassignClone(object1.Value.InSystemUnits() * object2);
            return returnValue;
        }

        /// <summary>
        /// Follows double division, so a zero divisor gives infinity or NaN rather than an
        /// exception.
        /// </summary>
        public static ElectricResistance operator /(ElectricResistance object1, double object2)
        {
            var returnValue = object1.Clone();
            returnValue.Value = returnValue.Value.ReassignClone(object1.Value.InSystemUnits() / object2);
            return returnValue;
        }

        /// <summary>
        /// Wraps the value through the single-argument constructor.
        /// </summary>
        public static implicit operator ElectricResistance(Resistance value)
        {
            return new ElectricResistance(value);
        }

        /// <summary>
        /// A null measurement converts to a default Resistance instead of throwing.
        /// </summary>
        public static implicit operator Resistance(ElectricResistance measurement)
        {
            return measurement is null ? new Resistance() : measurement.Value;
        }
    }
}
