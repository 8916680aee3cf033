/*
 * Wraps a CubicMeter value, together with the range and tolerance kept by the base Measurement
 * type, and adds tolerance-aware comparison, arithmetic and unit conversion. Static helpers
 * compare raw doubles or CubicMeter values with a fixed epsilon of 1E-6 or with a tolerance the
 * caller supplies. The instance operators against a CubicMeter instead use the Tolerance interval,
 * which is built lazily from ToleranceSettings. Arithmetic operators clone the left operand so its
 * range and tolerance carry over, and then replace only the value. Implicit casts turn smaller
 * volume units into a Volume by converting them to CubicMeter first.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;

namespace RENDALOR.Units.Volume
{
    [DataContract]
    public class Volume : Measurement<CubicMeter, Volume>
    {
        #region Static Members
        #region Static constants
        /// <summary>
        /// Absolute tolerance for the static overloads that take no tolerance argument; values
        /// whose difference is under 1E-6 count as equal.
        /// </summary>
        public static readonly double DefaultEpsilon = 1E-6;
        /// <summary>
        /// Square of DefaultEpsilon, that is 1E-12.
        /// </summary>
        public static readonly double DefaultEpsilonSquared = DefaultEpsilon * DefaultEpsilon;
        /// <summary>
        /// Fixed symmetric interval from -1E-6 to 1E-6 cubic meters built from DefaultEpsilon;
        /// unlike the Tolerance property it does not read ToleranceSettings.
        /// </summary>
        public static readonly UnitizedInterval<CubicMeter> EpsilonTolerance = new UnitizedInterval<CubicMeter>(new CubicMeter(-DefaultEpsilon), (CubicMeter)DefaultEpsilon);
        #endregion //Static constants
        #region Static read-only fields
        /// <summary>
        /// Cached type returned by CompatibilityInterface; it is the same interface the
        /// Volume(IVolume) constructor accepts.
        /// </summary>
        private static readonly Type _compatibilityInterface = typeof(IVolume);
        #endregion
        #region Comparison Methods
        #region Double
        /// <summary>
        /// NaN equals only NaN, and a NaN b makes the difference NaN, so the result is false.
        /// Otherwise the absolute difference must be strictly below DefaultEpsilon: 1.0 and
        /// 1.0000005 are equal, while 1.0 and 1.000002 are not.
        /// </summary>
        public static bool Equal(double a, double b)
        {
            if (double.IsNaN(a))
                return double.IsNaN(b);
            else
                return Math.Abs(a - b) < DefaultEpsilon;
        }
        public static bool NotEqual(double a, double b)
        {
            return !Equal(a, b);
        }
        /// <summary>
        /// Besides a &lt; b, the values must also lie outside epsilon of each other, so 1.0 is not
        /// less than 1.0000005. This keeps LessThan and Equal from both being true.
        /// </summary>
        public static bool LessThan(double a, double b)
        {
            if (a < b && NotEqual(a, b))
                return true;
            else
                return false;
        }
        /// <summary>
        /// Holds when a is below b or within epsilon of it, so 1.0000005 &lt;= 1.0 is true.
        /// </summary>
        public static bool LessThanOrEqual(double a, double b)
        {
            if (LessThan(a, b) || Equal(a, b))
                return true;
            else
                return false;
        }
        /// <summary>
        /// Mirror of LessThan: a must exceed b by at least epsilon.
        /// </summary>
        public static bool GreaterThan(double a, double b)
        {
            if (a > b && NotEqual(a, b))
                return true;
            else
                return false;
        }
        /// <summary>
        /// Mirror of LessThanOrEqual; true when a is above b or within epsilon of it.
        /// </summary>
        public static bool GreaterThanOrEqual(double a, double b)
        {
            if (GreaterThan(a, b) || Equal(a, b))
                return true;
            else
                return false;
        }
        #endregion //Double
        #region CubicMeter
        /// <summary>
        /// Applies the same NaN and epsilon rules as the double overload to the Value of each
        /// CubicMeter.
        /// </summary>
        public static bool Equal(CubicMeter a, CubicMeter b)
        {
            if (double.IsNaN(a.Value))
                return double.IsNaN(b.Value);
            else
                return Math.Abs(a.Value - b.Value) < DefaultEpsilon;
        }
        public static bool NotEqual(CubicMeter a, CubicMeter b)
        {
            return !Equal(a, b);
        }
        /// <summary>
        /// The ordering itself comes from CubicMeter's own &lt; operator; the epsilon check is
        /// added on top of it.
        /// </summary>
        public static bool LessThan(CubicMeter a, CubicMeter b)
        {
            if (a < b && NotEqual(a, b))
                return true;
            else
                return false;
        }
        public static bool LessThanOrEqual(CubicMeter a, CubicMeter b)
        {
            if (LessThan(a, b) || Equal(a, b))
                return true;
            else
                return false;
        }
        public static bool GreaterThan(CubicMeter a, CubicMeter b)
        {
            if (a > b && NotEqual(a, b))
                return true;
            else
                return false;
        }
        public static bool GreaterThanOrEqual(CubicMeter a, CubicMeter b)
        {
            if (GreaterThan(a, b) || Equal(a, b))
                return true;
            else
                return false;
        }
        /// <summary>
        /// Same as Equal but with a caller-chosen tolerance. The test is strict, so a tolerance of
        /// zero or less makes every non-NaN pair unequal, including identical values.
        /// </summary>
        public static bool Equal(CubicMeter a, CubicMeter b, double toleranceOverride)
        {
            if (double.IsNaN(a.Value))
                return double.IsNaN(b.Value);
            else
                return Math.Abs(a.Value - b.Value) < toleranceOverride;
        }
        public static bool NotEqual(CubicMeter a, CubicMeter b, double toleranceOverride)
        {
            return !Equal(a, b, toleranceOverride);
        }
        /// <summary>
        /// With a wide tolerance such as 0.5, a = 1 and b = 1.3 are neither less nor greater than
        /// each other, only equal.
        /// </summary>
        public static bool LessThan(CubicMeter a, CubicMeter b, double toleranceOverride)
        {
            if (a < b && NotEqual(a, b, toleranceOverride))
                return true;
            else
                return false;
        }
        public static bool LessThanOrEqual(CubicMeter a, CubicMeter b, double toleranceOverride)
        {
            if (LessThan(a, b, toleranceOverride) || Equal(a, b, toleranceOverride))
                return true;
            else
                return false;
        }
        public static bool GreaterThan(CubicMeter a, CubicMeter b, double toleranceOverride)
        {
            if (a > b && NotEqual(a, b, toleranceOverride))
                return true;
            else
                return false;
        }
        public static bool GreaterThanOrEqual(CubicMeter a, CubicMeter b, double toleranceOverride)
        {
            if (GreaterThan(a, b, toleranceOverride) || Equal(a, b, toleranceOverride))
                return true;
            else
                return false;
        }
        /// <summary>
        /// Converts the CubicMeter tolerance to a double with InSystemUnits and forwards it to the
        /// double-tolerance overload. The five overloads below do the same.
        /// </summary>
        public static bool Equal(CubicMeter a, CubicMeter b, CubicMeter toleranceOverride)
        {
            return Equal(a, b, toleranceOverride.InSystemUnits());
        }
        public static bool NotEqual(CubicMeter a, CubicMeter b, CubicMeter toleranceOverride)
        {
            return NotEqual(a, b, toleranceOverride.InSystemUnits());
        }
        public static bool LessThan(CubicMeter a, CubicMeter b, CubicMeter toleranceOverride)
        {
            return LessThan(a, b, toleranceOverride.InSystemUnits());
        }
        public static bool LessThanOrEqual(CubicMeter a, CubicMeter b, CubicMeter toleranceOverride)
        {
            return LessThanOrEqual(a, b, toleranceOverride.InSystemUnits());
        }
        public static bool GreaterThan(CubicMeter a, CubicMeter b, CubicMeter toleranceOverride)
        {
            return GreaterThan(a, b, toleranceOverride.InSystemUnits());
        }
        public static bool GreaterThanOrEqual(CubicMeter a, CubicMeter b, CubicMeter toleranceOverride)
        {
            return GreaterThanOrEqual(a, b, toleranceOverride.InSystemUnits());
        }
        #endregion //CubicMeter
        #endregion //Comparison Methods
        #endregion //Static Members

        //Default Constructor
        public Volume() : this(default(CubicMeter)) { }
        /// <summary>
        /// Accepts any IVolume by converting it with InSystemUnits and casting the result to
        /// CubicMeter.
        /// </summary>
        public Volume(IVolume value) : this((CubicMeter)value.InSystemUnits()) { }
        public Volume(CubicMeter value) : base(value) { }
        /// <summary>
        /// Passes min and max to the base type, which Clone later reads back as Range.Min and
        /// Range.Max.
        /// </summary>
        public Volume(CubicMeter value, CubicMeter min, CubicMeter max) : base(value, min, max) { }
        /// <summary>
        /// Copy constructor passed to the base type; Clone below builds its copy through the public
        /// constructor instead.
        /// </summary>
        protected Volume(Volume clonee) : base(clonee) { }

        #region Properties
        /// <summary>
        /// Serialized with the contract. The getter builds a value on first read when none has been
        /// set.
        /// </summary>
        [DataMember]
        public override UnitizedInterval<CubicMeter> Tolerance
        { 
            get
            {
                // Builds the symmetric interval [-t, t] from the tolerance registered for Volume
                // and CubicMeter, then caches it in _tolerance. Setting the property to null makes
                // the next read rebuild it from the settings.
                if (_tolerance == null)
                    _tolerance = new UnitizedInterval<CubicMeter>(new CubicMeter(-ToleranceSettings.Get<Volume, CubicMeter>().InSystemUnits()), (CubicMeter)ToleranceSettings.Get<Volume, CubicMeter>().InSystemUnits());
                return _tolerance;
            }
            set => _tolerance = value; 
        }

        /// <summary>
        /// Returns the cached IVolume type rather than calling typeof on each access.
        /// </summary>
        public override Type CompatibilityInterface => _compatibilityInterface;
        #endregion //Properties

        #region Methods
        #region IEquatable Methods
        /// <summary>
        /// Value is compared exactly with !=, with no tolerance. Range must match by reference or
        /// Equals, so a null Range on one side only gives false. Tolerance is compared the same
        /// way.
        /// </summary>
        public override bool Equals(Volume other)
        {
            if ((object)other == null)
                return false;
            else if (Value != other.Value)
                return false;
            else if ((object)Range != (object)other.Range && !(Range?.Equals(other.Range) ?? false))
                return false;
            else if ((object)Tolerance == (object)other.Tolerance)
                return true;
            else
                return Tolerance?.Equals(other.Tolerance) ?? false;
        }
        /// <summary>
        /// Any object that is not a Volume becomes null through as, so the comparison returns
        /// false.
        /// </summary>
        public override bool Equals(object other)
        {
            return Equals(other as Volume);
        }
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        #endregion //IEquatable Methods
        #region Return Clone
        /// <summary>
        /// Reads Range.Min and Range.Max, so a null Range throws here. The tolerance is wrapped in
        /// a new UnitizedInterval before it is assigned to the clone.
        /// </summary>
        public override Volume Clone()
        {
            Volume clone = new Volume(Value, Range.Min, Range.Max);
            clone.Tolerance = new UnitizedInterval<CubicMeter>(Tolerance);
            return clone;
        }
        #endregion //Return Clone
        #endregion //Methods

        #region Overloaded Operators
        #region ==,!=
        /// <summary>
        /// Two null operands are equal and one null operand is unequal; otherwise the result comes
        /// from Equals.
        /// </summary>
        public static bool operator ==(Volume object1, Volume object2)
        {
            if ((object)object1 == null)
                return (object)object2 == null;
            else
                return object1.Equals((object)object2);
        }
        /// <summary>
        /// Negation of the == rule, written inline.
        /// </summary>
        public static bool operator !=(Volume object1, Volume object2)
        {
            return !((object)object1 != null ? object1.Equals((object)object2) : (object)object2 == null);
        }
        /// <summary>
        /// Tolerance-based, unlike Equals: the difference Value minus object2, in system units,
        /// must lie in Tolerance. With a tolerance of ±0.001, a value of 2.0005 equals 2.0. A null
        /// Volume never equals any CubicMeter.
        /// </summary>
        public static bool operator ==(Volume object1, CubicMeter object2)
        {
            if ((object)object1 == null)
                return false;
            else if (object1.Tolerance == null)
                return object1.Value.Equals(object2);
            else
                return object1.Tolerance.Contains(new CubicMeter(object1.Value.InSystemUnits() - object2.InSystemUnits()), true, true);
        }
        /// <summary>
        /// Because == gives false for a null Volume, != gives true for it.
        /// </summary>
        public static bool operator !=(Volume object1, CubicMeter object2)
        {
            return !(object1 == object2);
        }
        /// <summary>
        /// Strict raw comparison with no tolerance, so a value 1E-9 above object2 counts as greater
        /// even though == may also hold.
        /// </summary>
        public static bool operator >(Volume object1, CubicMeter object2)
        {
            if ((object)object1 == null)
                return false;
            else
                return object1.Value.InSystemUnits() > object2.InSystemUnits();
        }
        /// <summary>
        /// Also true when object1 lies slightly below object2 but within Tolerance, because == is
        /// checked first.
        /// </summary>
        public static bool operator >=(Volume object1, CubicMeter object2)
        {
            if ((object)object1 == null)
                return false;
            else
                return object1 == object2 || object1.Value.InSystemUnits() >= object2.InSystemUnits();
        }
        /// <summary>
        /// Strict raw comparison with no tolerance, mirroring &gt;.
        /// </summary>
        public static bool operator <(Volume object1, CubicMeter object2)
        {
            if ((object)object1 == null)
                return false;
            else
                return object1.Value.InSystemUnits() < object2.InSystemUnits();
        }
        /// <summary>
        /// Also true when object1 lies slightly above object2 but within Tolerance.
        /// </summary>
        public static bool operator <=(Volume object1, CubicMeter object2)
        {
            if ((object)object1 == null)
                return false;
            else
                return object1 == object2 || object1.Value.InSystemUnits() <= object2.InSystemUnits();
        }

        #endregion //==,!=

        #region +,-,*,/ 
        /// <summary>
        /// The clone keeps the range and tolerance of object1; its value is built by ReassignClone
        /// from the sum in system units. A null object1 throws at Clone.
        /// </summary>
        public static Volume operator +(Volume object1, CubicMeter object2)
        {
            Volume vol = object1.Clone();
            vol.Value = object1.Value.ReassignClone(object1.Value.InSystemUnits() + object2.InSystemUnits());
            return vol;
        }
        /// <summary>
        /// Same pattern as +: the clone keeps range and tolerance, and only the value becomes the
        /// difference.
        /// </summary>
        public static Volume operator -(Volume object1, CubicMeter object2)
        {
            Volume vol = object1.Clone();
            vol.Value = object1.Value.ReassignClone(object1.Value.InSystemUnits() - object2.InSystemUnits());
            return vol;
        }
        /// <summary>
        /// Scales the value in system units; range and tolerance are copied unchanged from object1.
        /// </summary>
        public static Volume operator *(Volume object1, double object2)
        {
            Volume vol = object1.Clone();
            vol.Value = object1.Value.ReassignClone(object1.Value.InSystemUnits() * object2);
            return vol;
        }
        /// <summary>
        /// Follows double division, so dividing by zero gives an infinity, or NaN when the value is
        /// zero.
        /// </summary>
        public static Volume operator /(Volume object1, double object2)
        {
            Volume vol = object1.Clone();
            vol.Value = object1.Value.ReassignClone(object1.Value.InSystemUnits() / object2);
            return vol;
        }
        #endregion //+,-,*,/
        #endregion //Overloaded Operators

        #region Overloaded Casting Operators
        /// <summary>
        /// Each unit below reaches Volume through its conversion to CubicMeter.
        /// </summary>
        public static implicit operator Volume(MicroLitre value)
        {
            return new Volume((CubicMeter)value);
        }
        public static implicit operator Volume(MilliLitre value)
        {
            return new Volume((CubicMeter)value);
        }
        public static implicit operator Volume(CentiLitre value)
        {
            return new Volume((CubicMeter)value);
        }
        public static implicit operator Volume(Deciliter value)
        {
            return new Volume((CubicMeter)value);
        }
        public static implicit operator Volume(Liter value)
        {
            return new Volume((CubicMeter)value);
        }
        public static implicit operator Volume(CubicMillimeter value)
        {
            return new Volume((CubicMeter)value);
        }
        public static implicit operator Volume(CubicCentimetre value)
        {
            return new Volume((CubicMeter)value);
        }
        public static implicit operator Volume(CubicDecimetre value)
        {
            return new Volume((CubicMeter)value);
        }
        public static implicit operator Volume(CubicMeter value)
        {
            return new Volume(value);
        }
        /// <summary>
        /// A null Volume converts to the default CubicMeter instead of throwing.
        /// </summary>
        public static implicit operator CubicMeter(Volume measurement)
        {
            return (object)measurement == null ? default : measurement.Value;
        }
        #endregion //Overloaded Casting Operators
    }
}
