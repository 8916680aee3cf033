/*
 * Models an electric current as an Ampere value with an optional min/max range and a tolerance
 * band, all held by the generic Measurement base. Static helpers compare raw doubles or Amperes
 * using either the fixed 1E-06 epsilon or a tolerance the caller supplies, and two NaNs count as
 * equal. Operators that take a bare Ampere compare in system units, and == among them uses the
 * instance's tolerance band. That band is built lazily from ToleranceSettings. Arithmetic
 * operators clone the left operand, so the result keeps its range and tolerance and the input is
 * left unchanged.
 */
using System;
using System.Runtime.Serialization;

namespace RENDALOR.Units.Electrical
{
    [DataContract]
    public class ElectricCurrent : Measurement<Ampere, ElectricCurrent>
    {
        /// <summary>
        /// Absolute threshold used by the Equal overloads that take no tolerance; two values closer
        /// than this, strictly, compare equal.
        /// </summary>
        public static readonly double DefaultEpsilon;

        /// <summary>
        /// Square of DefaultEpsilon, 1E-12, computed once in the static constructor.
        /// </summary>
        public static readonly double DefaultEpsilonSquared;

        /// <summary>
        /// Symmetric band from -1E-06 to +1E-06 built from DefaultEpsilon.
        /// </summary>
        public static readonly UnitizedInterval<Ampere> EpsilonTolerance;

        /// <summary>
        /// Cached once and returned by CompatibilityInterface, so the property does no typeof
        /// lookup per call.
        /// </summary>
        private static readonly Type _compatibilityInterface;

        /// <summary>
        /// DefaultEpsilon is assigned first because the next two fields read it; reordering would
        /// build them from the field's default of 0.
        /// </summary>
        static ElectricCurrent()
        {
            DefaultEpsilon = 1E-06;
            DefaultEpsilonSquared = DefaultEpsilon * DefaultEpsilon;
            EpsilonTolerance = new UnitizedInterval<Ampere>(new Ampere(0.0 - DefaultEpsilon), (Ampere)DefaultEpsilon);
            _compatibilityInterface = typeof(IElectricCurrent);
        }

        public ElectricCurrent()
            : this(default(Ampere))
        {
        }

        /// <summary>
        /// Only the system-unit magnitude of the source is kept; no range or tolerance is copied
        /// from it.
        /// </summary>
        public ElectricCurrent(IElectricCurrent value)
            : this((Ampere)value.InSystemUnits())
        {
        }

        public ElectricCurrent(Ampere value)
            : base(value)
        {
        }

        public ElectricCurrent(Ampere value, Ampere min, Ampere max)
            : base(value, min, max)
        {
        }

        /// <summary>
        /// Copy constructor for derived types; Clone below builds its copy through the public
        /// value/range constructor instead.
        /// </summary>
        protected ElectricCurrent(ElectricCurrent clonee)
            : base(clonee)
        {
        }

        [DataMember]
        public override UnitizedInterval<Ampere> Tolerance
        {
            get
            {
                // On first read with no band assigned, a magnitude is fetched from
                // ToleranceSettings for ElectricCurrent/Ampere and mirrored around zero: a setting
                // of 0.01 gives [-0.01, +0.01]. Assigning null through the setter makes the next
                // read rebuild it. Because the property is a DataMember, serializing reads the
                // getter and so creates the band.
                if (_tolerance == null)
                {
                    Ampere toleranceValue = ToleranceSettings.Get<ElectricCurrent, Ampere>();
                    _tolerance = new UnitizedInterval<Ampere>(new Ampere(0.0 - toleranceValue.InSystemUnits()), (Ampere)toleranceValue.InSystemUnits());
                }
                return _tolerance;
            }
            set
            {
                _tolerance = value;
            }
        }

        public override Type CompatibilityInterface => _compatibilityInterface;

        /// <summary>
        /// Reading Tolerance here forces lazy creation on the source; the clone gets a new interval
        /// object built from it, so the two instances do not share one band reference.
        /// </summary>
        public override ElectricCurrent Clone()
        {
            ElectricCurrent electricCurrent = new ElectricCurrent(base.Value, base.Range.Min, base.Range.Max);
            electricCurrent.Tolerance = new UnitizedInterval<Ampere>(Tolerance);
            return electricCurrent;
        }

        /// <summary>
        /// NaN equals only NaN; otherwise the gap must be strictly under DefaultEpsilon, so 1.0 vs
        /// 1.0000005 is equal but 1.0 vs 1.000002 is not.
        /// </summary>
        public static bool Equal(double a, double b)
        {
            if (!double.IsNaN(a))
            {
                if (double.IsNaN(b))
                {
                    return false;
                }
                return Math.Abs(a - b) < DefaultEpsilon;
            }
            return double.IsNaN(b);
        }

        public static bool NotEqual(double a, double b)
        {
            return !Equal(a, b);
        }

        /// <summary>
        /// Strictly less and also outside the epsilon: 1.0 vs 1.0000005 is not LessThan. A NaN on
        /// either side fails a &lt; b and yields false.
        /// </summary>
        public static bool LessThan(double a, double b)
        {
            if (a < b)
            {
                return NotEqual(a, b);
            }
            return false;
        }

        /// <summary>
        /// True when less or within epsilon, so 1.0000005 &lt;= 1.0 holds even though it is
        /// numerically larger.
        /// </summary>
        public static bool LessThanOrEqual(double a, double b)
        {
            if (!LessThan(a, b))
            {
                return Equal(a, b);
            }
            return true;
        }

        /// <summary>
        /// Mirror of LessThan: must be larger by at least DefaultEpsilon.
        /// </summary>
        public static bool GreaterThan(double a, double b)
        {
            if (a > b)
            {
                return NotEqual(a, b);
            }
            return false;
        }

        /// <summary>
        /// Mirror of LessThanOrEqual: larger, or within DefaultEpsilon.
        /// </summary>
        public static bool GreaterThanOrEqual(double a, double b)
        {
            if (!GreaterThan(a, b))
            {
                return Equal(a, b);
            }
            return true;
        }

        /// <summary>
        /// Same rules as the double overload, applied to the raw Value fields of each Ampere
        /// without converting to system units.
        /// </summary>
        public static bool Equal(Ampere a, Ampere b)
        {
            if (!double.IsNaN(a.Value))
            {
                if (double.IsNaN(b.Value))
                {
                    return false;
                }
                return Math.Abs(a.Value - b.Value) < DefaultEpsilon;
            }
            return double.IsNaN(b.Value);
        }

        public static bool NotEqual(Ampere a, Ampere b)
        {
            return !Equal(a, b);
        }

        /// <summary>
        /// Ordering comes from Ampere's own &lt; operator, and the epsilon check then removes
        /// near-equal pairs.
        /// </summary>
        public static bool LessThan(Ampere a, Ampere b)
        {
            if (a < b)
            {
                return NotEqual(a, b);
            }
            return false;
        }

        public static bool LessThanOrEqual(Ampere a, Ampere b)
        {
            if (!LessThan(a, b))
            {
                return Equal(a, b);
            }
            return true;
        }

        public static bool GreaterThan(Ampere a, Ampere b)
        {
            if (a > b)
            {
                return NotEqual(a, b);
            }
            return false;
        }

        public static bool GreaterThanOrEqual(Ampere a, Ampere b)
        {
            if (!GreaterThan(a, b))
            {
                return Equal(a, b);
            }
            return true;
        }

        /// <summary>
        /// toleranceOverride replaces DefaultEpsilon. The test is strict, so an override of 0 makes
        /// every non-NaN pair unequal, including identical values.
        /// </summary>
        public static bool Equal(Ampere a, Ampere b, double toleranceOverride)
        {
            if (!double.IsNaN(a.Value))
            {
                if (double.IsNaN(b.Value))
                {
                    return false;
                }
                return Math.Abs(a.Value - b.Value) < toleranceOverride;
            }
            return double.IsNaN(b.Value);
        }

        public static bool NotEqual(Ampere a, Ampere b, double toleranceOverride)
        {
            return !Equal(a, b, toleranceOverride);
        }

        /// <summary>
        /// Same pattern as the epsilon version, with the caller's tolerance deciding which near
        /// pairs are excluded.
        /// </summary>
        public static bool LessThan(Ampere a, Ampere b, double toleranceOverride)
        {
            if (a < b)
            {
                return NotEqual(a, b, toleranceOverride);
            }
            return false;
        }

        public static bool LessThanOrEqual(Ampere a, Ampere b, double toleranceOverride)
        {
            if (!LessThan(a, b, toleranceOverride))
            {
                return Equal(a, b, toleranceOverride);
            }
            return true;
        }

        public static bool GreaterThan(Ampere a, Ampere b, double toleranceOverride)
        {
            if (a > b)
            {
                return NotEqual(a, b, toleranceOverride);
            }
            return false;
        }

        public static bool GreaterThanOrEqual(Ampere a, Ampere b, double toleranceOverride)
        {
            if (!GreaterThan(a, b, toleranceOverride))
            {
                return Equal(a, b, toleranceOverride);
            }
            return true;
        }

        /// <summary>
        /// The Ampere tolerance is reduced to its system-unit magnitude and routed to the
        /// double-tolerance overload; the remaining overloads below do the same.
        /// </summary>
        public static bool Equal(Ampere a, Ampere b, Ampere toleranceOverride)
        {
            return Equal(a, b, toleranceOverride.InSystemUnits());
        }

        public static bool NotEqual(Ampere a, Ampere b, Ampere toleranceOverride)
        {
            return NotEqual(a, b, toleranceOverride.InSystemUnits());
        }

        public static bool LessThan(Ampere a, Ampere b, Ampere toleranceOverride)
        {
            return LessThan(a, b, toleranceOverride.InSystemUnits());
        }

        public static bool LessThanOrEqual(Ampere a, Ampere b, Ampere toleranceOverride)
        {
            return LessThanOrEqual(a, b, toleranceOverride.InSystemUnits());
        }

        public static bool GreaterThan(Ampere a, Ampere b, Ampere toleranceOverride)
        {
            return GreaterThan(a, b, toleranceOverride.InSystemUnits());
        }

        public static bool GreaterThanOrEqual(Ampere a, Ampere b, Ampere toleranceOverride)
        {
            return GreaterThanOrEqual(a, b, toleranceOverride.InSystemUnits());
        }

        /// <summary>
        /// Value must match exactly through Ampere's ==, with no tolerance. Range and Tolerance
        /// each pass on the same reference, including both null, or else on Equals. Reading
        /// Tolerance can lazily create a band on both instances, so two instances with no band set
        /// compare equal when the settings yield equal bands.
        /// </summary>
        public override bool Equals(ElectricCurrent other)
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
            if ((object)Tolerance == (object)other.Tolerance)
            {
                return true;
            }
            return Tolerance?.Equals(other.Tolerance) ?? false;
        }

        public override bool Equals(object other)
        {
            return Equals(other as ElectricCurrent);
        }

        /// <summary>
        /// Delegates to the base; Equals above checks Value, Range and Tolerance.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// A null left side is handled here, so two null references compare equal instead of
        /// throwing.
        /// </summary>
        public static bool operator ==(ElectricCurrent object1, ElectricCurrent object2)
        {
            if ((object)object1 == null)
            {
                return (object)object2 == null;
            }
            return object1.Equals(object2);
        }

        /// <summary>
        /// Inlines the same null handling as == and negates it.
        /// </summary>
        public static bool operator !=(ElectricCurrent object1, ElectricCurrent object2)
        {
            return !(((object)object1 != null) ? object1.Equals(object2) : ((object)object2 == null));
        }

        public static bool operator ==(ElectricCurrent object1, Ampere object2)
        {
            // A null measurement is never equal to a Ampere.
            if ((object)object1 == null)
            {
                return false;
            }
            Ampere value;
            UnitizedInterval<Ampere> unitizedInterval = object1.Tolerance;
            if (unitizedInterval == null)
            {
                value = object1.Value;
                return value.Equals(object2);
            }
            value = object1.Value;
            // Equality against a bare Ampere uses this instance's tolerance band, not
            // DefaultEpsilon: with a band of ±0.01, a value of 2.005 equals 2.0.
            return unitizedInterval.Contains(new Ampere(value.InSystemUnits() - object2.InSystemUnits()), true, true);
        }

        public static bool operator !=(ElectricCurrent object1, Ampere object2)
        {
            return !(object1 == object2);
        }

        /// <summary>
        /// Exact system-unit comparison with no tolerance; a null measurement is never greater.
        /// </summary>
        public static bool operator >(ElectricCurrent object1, Ampere object2)
        {
            if ((object)object1 == null)
            {
                return false;
            }
            return object1.Value.InSystemUnits() > object2.InSystemUnits();
        }

        /// <summary>
        /// True unless strictly less, which includes any NaN operand; a smaller value can still
        /// pass through the tolerance-based ==. With a band of ±0.01, 1.995 &gt;= 2.0 is true.
        /// </summary>
        public static bool operator >=(ElectricCurrent object1, Ampere object2)
        {
            if ((object)object1 == null)
            {
                return false;
            }
            if (!(object1.Value.InSystemUnits() < object2.InSystemUnits()))
            {
                return true;
            }
            return object1 == object2;
        }

        /// <summary>
        /// Exact system-unit comparison with no tolerance; a null measurement is never less.
        /// </summary>
        public static bool operator <(ElectricCurrent object1, Ampere object2)
        {
            if ((object)object1 == null)
            {
                return false;
            }
            return object1.Value.InSystemUnits() < object2.InSystemUnits();
        }

        /// <summary>
        /// True unless strictly greater; otherwise falls back to the tolerance-based ==, so 2.005
        /// &lt;= 2.0 holds with a ±0.01 band.
        /// </summary>
        public static bool operator <=(ElectricCurrent object1, Ampere object2)
        {
            if ((object)object1 == null)
            {
                return false;
            }
            if (!(object1.Value.InSystemUnits() > object2.InSystemUnits()))
            {
                return true;
            }
            return object1 == object2;
        }

        /// <summary>
        /// The sum is taken in system units and written into a clone, so range and tolerance carry
        /// over. A null left operand throws on the Clone call, unlike the comparison operators.
        /// </summary>
        public static ElectricCurrent operator +(ElectricCurrent object1, Ampere object2)
        {
            ElectricCurrent electricCurrent = object1.Clone();
            electricCurrent.Value = electricCurrent.Value.ReassignClone(object1.Value.InSystemUnits() + object2.InSystemUnits());
            return electricCurrent;
        }

        public static ElectricCurrent operator -(ElectricCurrent object1, Ampere object2)
        {
            ElectricCurrent electricCurrent = object1.Clone();
            electricCurrent.Value = electricCurrent.Value.ReassignClone(object1.Value.InSystemUnits() - object2.InSystemUnits());
            return electricCurrent;
        }

        /// <summary>
        /// Scales the system-unit value by a plain factor; range and tolerance come from the clone.
        /// </summary>
        public static ElectricCurrent operator *(ElectricCurrent object1, double object2)
        {
            ElectricCurrent electricCurrent = object1.Clone();
            electricCurrent.Value = electricCurrent.Value.ReassignClone(object1.Value.InSystemUnits() * object2);
            return electricCurrent;
        }

        /// <summary>
        /// Follows IEEE double division, so dividing by 0 gives an infinite or NaN value rather
        /// than an exception.
        /// </summary>
        public static ElectricCurrent operator /(ElectricCurrent object1, double object2)
        {
            ElectricCurrent electricCurrent = object1.Clone();
            electricCurrent.Value = electricCurrent.Value.ReassignClone(object1.Value.InSystemUnits() / object2);
            return electricCurrent;
        }

        /// <summary>
        /// The new measurement gets only the value; its tolerance is later built lazily from
        /// ToleranceSettings.
        /// </summary>
        public static implicit operator ElectricCurrent(Ampere value)
        {
            return new ElectricCurrent(value);
        }

        public static implicit operator Ampere(ElectricCurrent measurement)
        {
            if ((object)measurement == null)
            {
                // A null measurement converts to the default Ampere.
                return default(Ampere);
            }
            return measurement.Value;
        }
    }
}
