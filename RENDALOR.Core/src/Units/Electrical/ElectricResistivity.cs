/*
 * Wraps an OhmMeter value in a measurement that also carries a range and a tolerance interval, and
 * offers several ways to compare and combine such values. The static helpers compare raw doubles
 * or OhmMeter values against a fixed absolute epsilon or a caller-supplied margin. The instance
 * operators compare a measurement with an OhmMeter through its own Tolerance interval. That
 * interval is built lazily from ToleranceSettings on first read. Arithmetic operators clone the
 * measurement, keeping its range and tolerance, and replace only the value, computed in system
 * units.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;

namespace RENDALOR.Units.Electrical
{
    [DataContract]
    public class ElectricResistivity : Measurement<OhmMeter, ElectricResistivity>
    {
        /// <summary>
        /// Absolute margin for the static Equal family; two values whose difference is strictly
        /// smaller than this count as equal.
        /// </summary>
        public static readonly double DefaultEpsilon = 0.000001;
        public static readonly double DefaultEpsilonSquared;
        public static readonly UnitizedInterval<OhmMeter> EpsilonTolerance;
        /// <summary>
        /// Runs once before the type is first used and derives both fields from DefaultEpsilon:
        /// with 0.000001 the square is 1e-12 and EpsilonTolerance spans -0.000001 to 0.000001.
        /// </summary>
        static ElectricResistivity()
        {
            DefaultEpsilonSquared = DefaultEpsilon * DefaultEpsilon;
            EpsilonTolerance = new UnitizedInterval<OhmMeter>(new OhmMeter(-DefaultEpsilon), (OhmMeter)DefaultEpsilon);
        }
        
        #region Constructors
        
        public ElectricResistivity() : this(default(OhmMeter)) { }
        
        /// <summary>
        /// Accepts any IElectricResistivity by taking its system-unit value and casting it to
        /// OhmMeter; value must be non-null because it is dereferenced before the chained
        /// constructor runs.
        /// </summary>
        public ElectricResistivity(IElectricResistivity value) : this((OhmMeter)value.InSystemUnits()) { }

        public ElectricResistivity(OhmMeter value) : base(value) { }
        
        /// <summary>
        /// Also records min and max as the measurement's range, which Clone and Equals later read
        /// back.
        /// </summary>
        public ElectricResistivity(OhmMeter value, OhmMeter min, OhmMeter max) : base(value, min, max) { }
        
        protected ElectricResistivity(ElectricResistivity clonee) : base(clonee) { }
        #endregion


        /// <summary>
        /// Returned by CompatibilityInterface.
        /// </summary>
        private static readonly Type _compatibilityInterface = typeof(IElectricResistivity);

        [DataMember]
        public override UnitizedInterval<OhmMeter> Tolerance
        {
            // On the first read with no tolerance set, builds one from the configured maximum
            // mirrored around zero; a maximum of 0.5 gives the interval -0.5 to 0.5. Assigning
            // null makes the next read rebuild it, so the getter never hands back null.
            get
            {
                if (_tolerance == null)
                {
                    OhmMeter max = ToleranceSettings.Get<ElectricResistivity, OhmMeter>();
                    _tolerance = new UnitizedInterval<OhmMeter>(new OhmMeter(-max.InSystemUnits()), (OhmMeter)max.InSystemUnits());
                }
                return _tolerance;
            }
            set
            {
                _tolerance = value;
            }
        }

        public override Type CompatibilityInterface
        {
            get
            {
                return _compatibilityInterface;
            }
        }
        
        /// <summary>
        /// Reading Tolerance here triggers the lazy default on the source if none was set, and the
        /// copy receives its own interval object built from that one.
        /// </summary>
        public override ElectricResistivity Clone()
        {
            ElectricResistivity m = new ElectricResistivity(Value, Range.Min, Range.Max);
            m.Tolerance = new UnitizedInterval<OhmMeter>(Tolerance);
            return m;
        }

        #region Comparison methods, include overloads for explicit tolerance
                
        // compare values for equality: |a - b| < DefaultEpsilon
        public static bool Equal(double a, double b)
        {
            // NaN is treated as equal only to NaN, unlike the == operator on doubles, so
            // Equal(NaN, NaN) is true and Equal(NaN, 1) is false.
            if (double.IsNaN(a))
                return double.IsNaN(b);
                
            if (double.IsNaN(b))
                return false;
                
            // Strict comparison: 1.0 and 1.0000005 differ by 5e-7 and are equal, while 1.0 and
            // 1.000002 are not.
            return Math.Abs(a - b) < DefaultEpsilon;
        }
        
        // !Equal(a, b)
        public static bool NotEqual(double a, double b)
        {
            return !Equal(a, b);
        }
        
        // !(a >= b)
        public static bool LessThan(double a, double b)
        {
            // A pair that is ordered but within epsilon is not "less": for a = 1.0 and b =
            // 1.0000005, a < b holds but Equal is true, so this returns false and LessThanOrEqual
            // returns true.
            return (a < b) && NotEqual(a, b);
        }
        
        // (a < b) || Equal(a, b)
        public static bool LessThanOrEqual(double a, double b)
        {
            return LessThan(a, b) || Equal(a, b);
        }
        
        // !(a <= b)
        public static bool GreaterThan(double a, double b)
        {
            return (a > b) && NotEqual(a, b);
        }
        
        // (a > b) || Equal(a, b)
        public static bool GreaterThanOrEqual(double a, double b)
        {
            return GreaterThan(a, b) || Equal(a, b);
        }
        
        // compare values for equality: |a.Value - b.Value| < DefaultEpsilon
        public static bool Equal(OhmMeter a, OhmMeter b)
        {
            // Uses the Value field directly, while the ordering overloads below rely on OhmMeter's
            // own < and > operators for the strict part.
            if (double.IsNaN(a.Value))
                return double.IsNaN(b.Value);

            if (double.IsNaN(b.Value))
                return false;
                
            return Math.Abs(a.Value - b.Value) < DefaultEpsilon;
        }
        
        // !Equal(a, b)
        public static bool NotEqual(OhmMeter a, OhmMeter b)
        {
            return !Equal(a, b);
        }
        
        // !(a >= b)
        public static bool LessThan(OhmMeter a, OhmMeter b)
        {
            return (a < b) && NotEqual(a, b);
        }
        
        // (a < b) || Equal(a, b)
        public static bool LessThanOrEqual(OhmMeter a, OhmMeter b)
        {
            return LessThan(a, b) || Equal(a, b);
        }
        
        // !(a <= b)
        public static bool GreaterThan(OhmMeter a, OhmMeter b)
        {
            return (a > b) && NotEqual(a, b);
        }
        
        // (a > b) || Equal(a, b)
        public static bool GreaterThanOrEqual(OhmMeter a, OhmMeter b)
        {
            return GreaterThan(a, b) || Equal(a, b);
        }
        
        // compare values for equality: |a.Value - b.Value| < toleranceOverride
        public static bool Equal(OhmMeter a, OhmMeter b, double toleranceOverride)
        {
            if (double.IsNaN(a.Value))
                return double.IsNaN(b.Value);
            
            if (double.IsNaN(b.Value))
                return false;
            
            // With a toleranceOverride of zero or below, no non-NaN pair is equal, not even
            // identical values, so LessThanOrEqual then reduces to a < b.
            return Math.Abs(a.Value - b.Value) < toleranceOverride;
        }
        
        // !Equal(a, b)
        public static bool NotEqual(OhmMeter a, OhmMeter b, double toleranceOverride)
        {
            return !Equal(a, b, toleranceOverride);
        }
        
        // !(a >= b)
        public static bool LessThan(OhmMeter a, OhmMeter b, double toleranceOverride)
        {
            return (a < b) && NotEqual(a, b, toleranceOverride);
        }
        
        // (a < b) || Equal(a, b)
        public static bool LessThanOrEqual(OhmMeter a, OhmMeter b, double toleranceOverride)
        {
            return LessThan(a, b, toleranceOverride) || Equal(a, b, toleranceOverride);
        }
        
        // !(a <= b)
        public static bool GreaterThan(OhmMeter a, OhmMeter b, double toleranceOverride)
        {
            return (a > b) && NotEqual(a, b, toleranceOverride);
        }
        
        // (a > b) || Equal(a, b)
        public static bool GreaterThanOrEqual(OhmMeter a, OhmMeter b, double toleranceOverride)
        {
            return GreaterThan(a, b, toleranceOverride) || Equal(a, b, toleranceOverride);
        }
        
        // compare values for equality: |a.Value - b.Value| < toleranceOverride.InSystemUnits()
        public static bool Equal(OhmMeter a, OhmMeter b, OhmMeter toleranceOverride)
        {
            // Converts the OhmMeter margin to a plain system-unit number and defers to the
            // double-tolerance overload; each of the six wrappers below works the same way.
            return Equal(a, b, toleranceOverride.InSystemUnits());
        }
        
        // !Equal(a, b)
        public static bool NotEqual(OhmMeter a, OhmMeter b, OhmMeter toleranceOverride)
        {
            return NotEqual(a, b, toleranceOverride.InSystemUnits());
        }
        
        // !(a >= b)
        public static bool LessThan(OhmMeter a, OhmMeter b, OhmMeter toleranceOverride)
        {
            return LessThan(a, b, toleranceOverride.InSystemUnits());
        }
        
        // (a < b) || Equal(a, b)
        public static bool LessThanOrEqual(OhmMeter a, OhmMeter b, OhmMeter toleranceOverride)
        {
            return LessThanOrEqual(a, b, toleranceOverride.InSystemUnits());
        }
        
        // !(a <= b)
        public static bool GreaterThan(OhmMeter a, OhmMeter b, OhmMeter toleranceOverride)
        {
            return GreaterThan(a, b, toleranceOverride.InSystemUnits());
        }
        
        // (a > b) || Equal(a, b)
        public static bool GreaterThanOrEqual(OhmMeter a, OhmMeter b, OhmMeter toleranceOverride)
        {
            return GreaterThanOrEqual(a, b, toleranceOverride.InSystemUnits());
        }
    
        #endregion
        
        #region Base class overrides
        /// <summary>
        /// The Value check is exact and uses no epsilon or tolerance. Range matches if both
        /// references are the same or Range.Equals agrees. Reading Tolerance on either side creates
        /// its default first, so two measurements that were never given a tolerance compare their
        /// configured defaults.
        /// </summary>
        public override bool Equals(ElectricResistivity other)
        {
            if ((object)other == null)
                return false;
            if (Value != other.Value)
                return false;
            if ((object)Range != (object)other.Range && !(Range?.Equals(other.Range) ?? false))
                return false;
            if ((object)Tolerance == (object)other.Tolerance)
                return true;
            return Tolerance?.Equals(other.Tolerance) ?? false;
        }
        
        public override bool Equals(object other)
        {
            // A null or a non-ElectricResistivity argument becomes null through the as cast and so
            // yields false.
            return Equals(other as ElectricResistivity);
        }
        
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        #endregion   

        #region Operator overrides
        public static bool operator ==(ElectricResistivity object1, ElectricResistivity object2)
        {
            // Two nulls are equal; a null and a non-null are not, and the non-null case defers to
            // Equals.
            if ((object)object1 == null)
                return (object)object2 == null;

            return object1.Equals(object2);
        }
        
        public static bool operator !=(ElectricResistivity object1, ElectricResistivity object2)
        {
            return !(object1 == object2);
        }
        
        public static bool operator ==(ElectricResistivity object1, OhmMeter object2)
        {
            if ((object)object1 == null)
                return false;
            
            if (object1.Tolerance == null)
                return object1.Value.Equals(object2);
        
            // Equality here means the difference lies inside the tolerance interval. With a
            // tolerance of -0.01 to 0.01, a value of 2.005 and an operand of 2.0 differ by 0.005,
            // so the result is true.
            return object1.Tolerance.Contains(new OhmMeter(object1.Value.InSystemUnits() - object2.InSystemUnits()), true, true);
        }
        
        public static bool operator !=(ElectricResistivity object1, OhmMeter object2)
        {
            return !(object1 == object2);
        }
        
        public static bool operator >(ElectricResistivity object1, OhmMeter object2)
        {
            if ((object)object1 == null)
                return false;
                
            // Strict comparison in system units with no tolerance, unlike == against an OhmMeter.
            return object1.Value.InSystemUnits() > object2.InSystemUnits();
        }
        
        public static bool operator >=(ElectricResistivity object1, OhmMeter object2)
        {
            if ((object)object1 == null)
                return false;
                
            // Mixes tolerance equality with plain ordering. With a tolerance of ±0.01, a value of
            // 1.995 against 2.0 makes <, <= and >= all true, because == already holds.
            return (object1 == object2) || (object1.Value.InSystemUnits() >= object2.InSystemUnits());
        }
        
        public static bool operator <(ElectricResistivity object1, OhmMeter object2)
        {
            if ((object)object1 == null)
                return false;
                
            return object1.Value.InSystemUnits() < object2.InSystemUnits();
        }
        
        public static bool operator <=(ElectricResistivity object1, OhmMeter object2)
        {
            if ((object)object1 == null)
                return false;
                
            return (object1 == object2) || (object1.Value.InSystemUnits() <= object2.InSystemUnits());
        }
        
        public static ElectricResistivity operator +(ElectricResistivity object1, OhmMeter object2)
        {
            // The clone keeps the range and tolerance, and ReassignClone receives the new
            // system-unit value. object1 must be non-null because Clone is called on it; each of
            // the four arithmetic operators works this way.
            ElectricResistivity m = object1.Clone();
            
            m.Value = m.Value.ReassignClone(object1.Value.InSystemUnits() + object2.InSystemUnits());
            
            return m;
        }
        
        public static ElectricResistivity operator -(ElectricResistivity object1, OhmMeter object2)
        {
            ElectricResistivity m = object1.Clone();
            
            m.Value = m.Value.ReassignClone(object1.Value.InSystemUnits() - object2.InSystemUnits());
            
            return m;
        }
        
        public static ElectricResistivity operator *(ElectricResistivity object1, double object2)
        {
            ElectricResistivity m = object1.Clone();
            
            m.Value = m.Value.ReassignClone(object1.Value.InSystemUnits() * object2);
            
            return m;
        }
        
        public static ElectricResistivity operator /(ElectricResistivity object1, double object2)
        {
            ElectricResistivity m = object1.Clone();
            
            // A zero divisor follows IEEE double rules and yields infinity or NaN rather than
            // throwing.
            m.Value = m.Value.ReassignClone(object1.Value.InSystemUnits() / object2);
            
            return m;
        }

        public static implicit operator ElectricResistivity(OhmMeter value)
        {
            // Uses the single-value constructor, so the new measurement gets no explicit min or
            // max.
            return new ElectricResistivity(value);
        }
        
        public static implicit operator OhmMeter(ElectricResistivity measurement)
        {
            // A null measurement converts to default(OhmMeter) instead of throwing.
            if ((object)measurement == null)
                return default(OhmMeter);

            return measurement.Value;
        }
        #endregion
    }
}
