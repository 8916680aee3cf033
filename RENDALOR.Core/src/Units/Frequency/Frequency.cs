using System;
using System.Runtime.Serialization;


using RENDALOR;
using RENDALOR.Units;

namespace RENDALOR.Units.Frequency
{
    [DataContract]
    public class Frequency : Measurement<Hz, Frequency>
    {
        /// <summary>
        /// This is the absolute margin in Hz used by the static comparisons that take no tolerance
        /// argument.
        /// </summary>
        public static readonly double DefaultEpsilon = 0.000001;
        public static readonly double DefaultEpsilonSquared = DefaultEpsilon * DefaultEpsilon;
        /// <summary>
        /// This is a symmetric interval of plus and minus DefaultEpsilon Hz, in the same form that
        /// the Tolerance getter builds from settings.
        /// </summary>
        public static readonly UnitizedInterval<Hz> EpsilonTolerance = new UnitizedInterval<Hz>(new Hz(-DefaultEpsilon), (Hz)DefaultEpsilon);

        private static readonly System.Type _compatibilityInterface = typeof(IFrequency);

        /// <summary>
        /// default(Hz) is used as the initial value with no explicit range.
        /// </summary>
        public Frequency() : this(default(Hz)) { }
        /// <summary>
        /// The interface value is converted to system units and cast to Hz. A null value throws
        /// before the base constructor runs.
        /// </summary>
        public Frequency(IFrequency value) : this((Hz)value.InSystemUnits()) { }
        public Frequency(Hz value) : base(value) { }
        public Frequency(Hz value, Hz min, Hz max) : base(value, min, max) { }
        protected Frequency(Frequency clonee) : base(clonee) { }

        #region Properties
        /// <summary>
        /// The currently set tolerance. For no tolerance set, 
        ///  use ToleranceSettings.Default.
        /// </summary>
        [DataMember]
        public override UnitizedInterval<Hz> Tolerance
        {
            get
            {
                // The default tolerance is built lazily from ToleranceSettings on first read, so
                // this getter never returns null. Equals, Clone and the Hz operators all read it,
                // and each of them materializes the default.
                if (_tolerance == null)
                {
                    Hz tolerance = ToleranceSettings.Get<Frequency, Hz>();
                    // The setting's magnitude becomes a symmetric interval around zero. A setting
                    // of 0.5 Hz gives -0.5..0.5.
                    _tolerance = new UnitizedInterval<Hz>(new Hz(-tolerance.InSystemUnits()), (Hz)tolerance.InSystemUnits());
                }

                return _tolerance;
            }
            set
            {
                _tolerance = value;
            }
        }
        /// <summary>
        /// A cached Type is returned so that each call does not repeat typeof.
        /// </summary>
        public override System.Type CompatibilityInterface { get { return _compatibilityInterface; } }
        #endregion

        #region Modifiers
        public override Frequency Clone()
        {
            // Value, range bounds and tolerance are carried over so that arithmetic results keep
            // the limits of their left operand.
            Frequency clone = new Frequency(Value, Range.Min, Range.Max);
            // A new interval is built from the current tolerance so the clone does not share the
            // source's instance. Reading Tolerance here also creates the source's default if none
            // is set.
            clone.Tolerance = new UnitizedInterval<Hz>(Tolerance);

            return clone;
        }
        #endregion

        #region Static Functions
        /// <summary>
        /// Checks to see if the provided values are equal using the default epsilon.
        /// 
        /// In the NaN case, defers to the belief that "if only one of x or y is NaN,
        ///  then x.Equals(y) is false and x == y is also false."
        ///  
        /// Source: http://bytes.com/topic/c-sharp/answers/651571-about-using-double-nan-reference-equality
        /// 
        /// Two NaN values are treated as equal.
        /// </summary>
        /// <param name="a">Value to compare.</param>
        /// <param name="b">Value to compare.</param>
        /// <returns>True if the values are effectively equal.</returns>
        public static bool Equal(double a, double b)
        {
            // Two NaN values count as equal. A NaN against any number does not.
            if (double.IsNaN(a))
            {
                return double.IsNaN(b);
            }
            else
            {
                // The comparison is strict, so a difference of exactly DefaultEpsilon or more
                // counts as unequal. Equal(1.0, 1.0000005) is true because 5e-7 < 1e-6. If only b
                // is NaN, the absolute difference is NaN and the result is false.
                return (Math.Abs(a - b) < DefaultEpsilon);
            }
        }

        /// <summary>
        /// Checks to see if the provided values are NOT equal using the default epsilon.
        /// </summary>
        /// <param name="a">Value to compare.</param>
        /// <param name="b">Value to compare.</param>
        /// <returns>True if the values are effectively not equal.</returns>
        public static bool NotEqual(double a, double b)
        {
            return !Equal(a, b);
        }

        /// <summary>
        /// Checks to see if the first value is less than the second, but not effectively equal (greater when outside of epsilon).
        /// </summary>
        /// <param name="a">Value to compare.</param>
        /// <param name="b">Value to compare.</param>
        /// <returns>True if A is effectively less than B.</returns>
        public static bool LessThan(double a, double b)
        {
            // The raw < is true for 1.0 < 1.0000005, but the values are within epsilon, so the
            // result is false. NaN on either side makes a < b false.
            if (a < b)
            {
                return NotEqual(a, b);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Checks to see if the first value is effectively less than or equal to the second.
        /// </summary>
        /// <param name="a">Value to compare.</param>
        /// <param name="b">Value to compare.</param>
        /// <returns>True if A is effectively less than or equal to B.</returns>
        public static bool LessThanOrEqual(double a, double b)
        {
            // This is true when a is effectively less than b or within epsilon of it. Equal(NaN,
            // NaN) makes NaN <= NaN true.
            if (!LessThan(a, b))
            {
                return Equal(a, b);
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Checks to see if the first value is greater than the second, but not effectively equal (less when inside epsilon).
        /// </summary>
        /// <param name="a">Value to compare.</param>
        /// <param name="b">Value to compare.</param>
        /// <returns>True if A is effectively greater than B.</returns>
        public static bool GreaterThan(double a, double b)
        {
            // Within epsilon, this returns false even when a is numerically larger.
            if (a > b)
            {
                return NotEqual(a, b);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Checks to see if the first value is effectively greater than or equal to the second.
        /// </summary>
        /// <param name="a">Value to compare.</param>
        /// <param name="b">Value to compare.</param>
        /// <returns>True if A is effectively greater than or equal to B.</returns>
        public static bool GreaterThanOrEqual(double a, double b)
        {
            // This is true when a is effectively greater than b or within epsilon of it, including
            // NaN against NaN.
            if (!GreaterThan(a, b))
            {
                return Equal(a, b);
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Checks to see if the provided values are equal using the default epsilon.
        /// </summary>
        /// <param name="a">Value to compare.</param>
        /// <param name="b">Value to compare.</param>
        /// <returns>True if the values are effectively equal.</returns>
        public static bool Equal(Hz a, Hz b)
        {
            if (double.IsNaN(a.Value))
            {
                return double.IsNaN(b.Value);
            }
            else
            {
                return (Math.Abs(a.Value - b.Value) < DefaultEpsilon);
            }
        }

        /// <summary>
        /// Checks to see if the provided values are NOT equal using the default epsilon.
        /// </summary>
        /// <param name="a">Value to compare.</param>
        /// <param name="b">Value to compare.</param>
        /// <returns>True if the values are effectively not equal.</returns>
        public static bool NotEqual(Hz a, Hz b)
        {
            return !Equal(a, b);
        }

        /// <summary>
        /// Checks to see if the first value is less than the second, but not effectively equal (greater when outside of epsilon).
        /// </summary>
        /// <param name="a">Value to compare.</param>
        /// <param name="b">Value to compare.</param>
        /// <returns>True if A is effectively less than B.</returns>
        public static bool LessThan(Hz a, Hz b)
        {
            if (a < b)
            {
                return NotEqual(a, b);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Checks to see if the first value is effectively less than or equal to the second.
        /// </summary>
        /// <param name="a">Value to compare.</param>
        /// <param name="b">Value to compare.</param>
        /// <returns>True if A is effectively less than or equal to B.</returns>
        public static bool LessThanOrEqual(Hz a, Hz b)
        {
            if (!LessThan(a, b))
            {
                return Equal(a, b);
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Checks to see if the first value is greater than the second, but not effectively equal (less when inside epsilon).
        /// </summary>
        /// <param name="a">Value to compare.</param>
        /// <param name="b">Value to compare.</param>
        /// <returns>True if A is effectively greater than B.</returns>
        public static bool GreaterThan(Hz a, Hz b)
        {
            if (a > b)
            {
                return NotEqual(a, b);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Checks to see if the first value is effectively greater than or equal to the second.
        /// </summary>
        /// <param name="a">Value to compare.</param>
        /// <param name="b">Value to compare.</param>
        /// <returns>True if A is effectively greater than or equal to B.</returns>
        public static bool GreaterThanOrEqual(Hz a, Hz b)
        {
            if (!GreaterThan(a, b))
            {
                return Equal(a, b);
            }
            else
            {
                return true;
            }
        }
        #endregion

        #region Static Functions (Override Epsilon)
        /// <summary>
        /// Checks to see if the provided values are effectively equal using the provided epsilon.
        /// </summary>
        /// <param name="a">Value to compare.</param>
        /// <param name="b">Value to compare.</param>
        /// <param name="toleranceOverride">Epsilon</param>
        /// <returns>True if the values are effectively equal.</returns>
        public static bool Equal(Hz a, Hz b, double toleranceOverride)
        {
            if (double.IsNaN(a.Value))
            {
                return double.IsNaN(b.Value);
            }
            else
            {
                // With a toleranceOverride of zero or less, no two numbers are equal, not even
                // identical ones, since Math.Abs(a - b) < 0 is never true. LessThanOrEqual(a, a,
                // 0) is then false.
                return (Math.Abs(a.Value - b.Value) < toleranceOverride);
            }
        }

        /// <summary>
        /// Checks to see if the provided values are NOT equal using the provided epsilon.
        /// </summary>
        /// <param name="a">Value to compare.</param>
        /// <param name="b">Value to compare.</param>
        /// <param name="toleranceOverride">Epsilon</param>
        /// <returns>True if the values are effectively not equal.</returns>
        public static bool NotEqual(Hz a, Hz b, double toleranceOverride)
        {
            return !Equal(a, b, toleranceOverride);
        }

        /// <summary>
        /// Checks to see if the first value is less than the second, but not effectively equal (greater when outside of epsilon).
        /// </summary>
        /// <param name="a">Value to compare.</param>
        /// <param name="b">Value to compare.</param>
        /// <param name="toleranceOverride">Epsilon</param>
        /// <returns>True if A is effectively less than B.</returns>
        public static bool LessThan(Hz a, Hz b, double toleranceOverride)
        {
            if (a < b)
            {
                return NotEqual(a, b, toleranceOverride);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Checks to see if the first value is effectively less than or equal to the second.
        /// </summary>
        /// <param name="a">Value to compare.</param>
        /// <param name="b">Value to compare.</param>
        /// <param name="toleranceOverride">Epsilon</param>
        /// <returns>True if A is effectively less than or equal to B.</returns>
        public static bool LessThanOrEqual(Hz a, Hz b, double toleranceOverride)
        {
            if (!LessThan(a, b, toleranceOverride))
            {
                return Equal(a, b, toleranceOverride);
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Checks to see if the first value is greater than the second, but not effectively equal (less when inside epsilon).
        /// </summary>
        /// <param name="a">Value to compare.</param>
        /// <param name="b">Value to compare.</param>
        /// <param name="toleranceOverride">Epsilon</param>
        /// <returns>True if A is effectively greater than B.</returns>
        public static bool GreaterThan(Hz a, Hz b, double toleranceOverride)
        {
            if (a > b)
            {
                return NotEqual(a, b, toleranceOverride);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Checks to see if the first value is effectively greater than or equal to the second.
        /// </summary>
        /// <param name="a">Value to compare.</param>
        /// <param name="b">Value to compare.</param>
        /// <param name="toleranceOverride">Epsilon</param>
        /// <returns>True if A is effectively greater than or equal to B.</returns>
        public static bool GreaterThanOrEqual(Hz a, Hz b, double toleranceOverride)
        {
            if (!GreaterThan(a, b, toleranceOverride))
            {
                return Equal(a, b, toleranceOverride);
            }
            else
            {
                return true;
            }
        }
        #endregion

        #region Static Functions (Override Epsilon as Unit)
        /// <summary>
        /// Checks to see if the provided values are effectively equal using the provided epsilon.
        /// </summary>
        /// <param name="a">Value to compare.</param>
        /// <param name="b">Value to compare.</param>
        /// <param name="toleranceOverride">Epsilon</param>
        /// <returns>True if the values are effectively equal.</returns>
        public static bool Equal(Hz a, Hz b, Hz toleranceOverride)
        {
            // The Hz tolerance is converted to system units before the numeric overload compares
            // it against the raw Value difference.
            return Equal(a, b, toleranceOverride.InSystemUnits());
        }

        /// <summary>
        /// Checks to see if the provided values are NOT equal using the provided epsilon.
        /// </summary>
        /// <param name="a">Value to compare.</param>
        /// <param name="b">Value to compare.</param>
        /// <param name="toleranceOverride">Epsilon</param>
        /// <returns>True if the values are effectively not equal.</returns>
        public static bool NotEqual(Hz a, Hz b, Hz toleranceOverride)
        {
            return NotEqual(a, b, toleranceOverride.InSystemUnits());
        }

        /// <summary>
        /// Checks to see if the first value is less than the second, but not effectively equal (greater when outside of epsilon).
        /// </summary>
        /// <param name="a">Value to compare.</param>
        /// <param name="b">Value to compare.</param>
        /// <param name="toleranceOverride">Epsilon</param>
        /// <returns>True if A is effectively less than B.</returns>
        public static bool LessThan(Hz a, Hz b, Hz toleranceOverride)
        {
            return LessThan(a, b, toleranceOverride.InSystemUnits());
        }

        /// <summary>
        /// Checks to see if the first value is effectively less than or equal to the second.
        /// </summary>
        /// <param name="a">Value to compare.</param>
        /// <param name="b">Value to compare.</param>
        /// <param name="toleranceOverride">Epsilon</param>
        /// <returns>True if A is effectively less than or equal to B.</returns>
        public static bool LessThanOrEqual(Hz a, Hz b, Hz toleranceOverride)
        {
            return LessThanOrEqual(a, b, toleranceOverride.InSystemUnits());
        }

        /// <summary>
        /// Checks to see if the first value is greater than the second, but not effectively equal (less when inside epsilon).
        /// </summary>
        /// <param name="a">Value to compare.</param>
        /// <param name="b">Value to compare.</param>
        /// <param name="toleranceOverride">Epsilon</param>
        /// <returns>True if A is effectively greater than B.</returns>
        public static bool GreaterThan(Hz a, Hz b, Hz toleranceOverride)
        {
            return GreaterThan(a, b, toleranceOverride.InSystemUnits());
        }

        /// <summary>
        /// Checks to see if the first value is effectively greater than or equal to the second.
        /// </summary>
        /// <param name="a">Value to compare.</param>
        /// <param name="b">Value to compare.</param>
        /// <param name="toleranceOverride">Epsilon</param>
        /// <returns>True if A is effectively greater than or equal to B.</returns>
        public static bool GreaterThanOrEqual(Hz a, Hz b, Hz toleranceOverride)
        {
            return GreaterThanOrEqual(a, b, toleranceOverride.InSystemUnits());
        }
        #endregion
        
        #region Operators
        public override bool Equals(Frequency other)
        {
            if (ReferenceEquals(null, other))
            {
                return false;
            }
            else
            {
                // Values are compared exactly here, not within epsilon or tolerance. Range and
                // Tolerance must also match, either as the same instance or by their own Equals.
                return this.Value == other.Value
                    && (ReferenceEquals(this.Range, other.Range) || (this.Range?.Equals(other.Range) ?? false))
                    && (ReferenceEquals(this.Tolerance, other.Tolerance) || (this.Tolerance?.Equals(other.Tolerance) ?? false));
            }
        }
        public override bool Equals(object other)
        {
            // A null or a non-Frequency object becomes null through "as" and compares as false.
            return Equals(other as Frequency);
        }
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Two nulls are equal. A null against a non-null is unequal through the null check in
        /// Equals.
        /// </summary>
        public static bool operator ==(Frequency object1, Frequency object2)
        {
            if (ReferenceEquals(null, object1))
            {
                return ReferenceEquals(null, object2);
            }
            else
            {
                return object1.Equals(object2);
            }
        }
        public static bool operator !=(Frequency object1, Frequency object2)
        {
            return !((!ReferenceEquals(null, object1)) ? object1.Equals(object2) : ReferenceEquals(null, object2));
        }

        public static bool operator ==(Frequency object1, Hz object2)
        {
            // A null Frequency never equals an Hz value. Hz is a value type here, so only the left
            // side can be null.
            if (ReferenceEquals(null, object1))
            {
                return false;
            }
            else
            {
                if (object1.Tolerance != null)
                {
                    // The tolerance interval is applied to the signed difference, value minus
                    // object2. An asymmetric interval therefore accepts a different spread above
                    // object2 than below it.
                    Hz difference = new Hz(object1.Value.InSystemUnits() - object2.InSystemUnits());
                    return object1.Tolerance.Contains(difference, true, true);
                }
                else
                {
                    return object1.Value.Equals(object2);
                }
            }
        }
        public static bool operator !=(Frequency object1, Hz object2)
        {
            return !(object1 == object2);
        }

        public static bool operator >(Frequency object1, Hz object2)
        {
            if (ReferenceEquals(null, object1))
            {
                return false;
            }
            else
            {
                // This uses no tolerance, unlike == and >=. Under a tolerance of -0.5..0.5 Hz,
                // 10.0 > 9.9 is true even though 10.0 == 9.9 also holds.
                return (object1.Value.InSystemUnits() > object2.InSystemUnits());
            }
        }
        public static bool operator >=(Frequency object1, Hz object2)
        {
            if (ReferenceEquals(null, object1))
            {
                return false;
            }
            else
            {
                // The raw test is widened by tolerance equality, so a value just under object2
                // still counts as greater or equal. With a tolerance of -0.5..0.5 Hz, 10.0 >= 10.3
                // is true because the difference of -0.3 Hz falls inside the interval.
                return ((object1.Value.InSystemUnits() >= object2.InSystemUnits()) || (object1 == object2));
            }
        }

        public static bool operator <(Frequency object1, Hz object2)
        {
            if (ReferenceEquals(null, object1))
            {
                return false;
            }
            else
            {
                // This uses no tolerance, so a value can be both < and == against the same Hz.
                return (object1.Value.InSystemUnits() < object2.InSystemUnits());
            }
        }
        public static bool operator <=(Frequency object1, Hz object2)
        {
            if (ReferenceEquals(null, object1))
            {
                return false;
            }
            else
            {
                // Mirrors >= above: with a tolerance of -0.5..0.5 Hz, 10.3 <= 10.0 is true because
                // the difference of 0.3 Hz lies inside the interval.
                return ((object1.Value.InSystemUnits() <= object2.InSystemUnits()) || (object1 == object2));
            }
        }

        public static Frequency operator +(Frequency object1, Hz object2)
        {
            // The result starts as a clone, so range and tolerance come from object1. A null
            // object1 throws NullReferenceException here.
            Frequency result = object1.Clone();
            result.Value = result.Value.ReassignClone(object1.Value.InSystemUnits() + object2.InSystemUnits());
            return result;
        }
        public static Frequency operator -(Frequency object1, Hz object2)
        {
            Frequency result = object1.Clone();
            result.Value = result.Value.ReassignClone(object1.Value.InSystemUnits() - object2.InSystemUnits());
            return result;
        }
        public static Frequency operator *(Frequency object1, double object2)
        {
            Frequency result = object1.Clone();
            result.Value = result.Value.ReassignClone(object1.Value.InSystemUnits() * object2);
            return result;
        }
        public static Frequency operator /(Frequency object1, double object2)
        {
            Frequency result = object1.Clone();
            // Division follows double rules: dividing by zero gives an infinity, and 0 / 0 gives
            // NaN, rather than throwing.
            result.Value = result.Value.ReassignClone(object1.Value.InSystemUnits() / object2);
            return result;
        }
        #endregion

        /// <summary>
        /// The implicit conversion from Hz goes through the single-value constructor, so the result
        /// has no explicit range.
        /// </summary>
        public static implicit operator Frequency(Hz value)
        {
            return new Frequency(value);
        }
        public static implicit operator Hz(Frequency measurement)
        {
            // A null measurement converts to default(Hz) instead of throwing.
            if (measurement is null)
            {
                return default(Hz);
            }
            else
            {
                return measurement.Value;
            }
        }
    }
}
