using System;
using System.Globalization;
using System.Runtime.Serialization;
using RENDALOR.Alerts;
using RENDALOR.Units.Absolute;
using MathNet.Numerics;
using Newtonsoft.Json;

namespace RENDALOR.Units.Frequency
{
    using Unitized = IUnitizedValue;

    /// <summary>
    /// An instance of the Hz type holds a single value, a representation of frequency (e.g. Hertz).
    /// A Hz (Hertz) can be interchanged implicitly with a double. This eases use of the type in place of a double and
    /// offers intuitive operators for mathematical operations on the double.
    /// </summary>
    /// <seealso cref="IFrequency"/>
    [DataContract]
    public struct Hz : IComparable, Unitized, IFrequency, IEquatable<Hz>, IEquatable<IFrequency>, IComparable<Hz>, IComparable<IFrequency>
    {
        #region Instance Values

        /// <summary>
        /// The private setter keeps the struct immutable after construction while still letting
        /// DataContract deserialization assign it.
        /// </summary>
        [DataMember]
        public double Value { get; private set; }

        #endregion

        #region Static Values and Properties

        private static readonly Type _categroyType = typeof(IFrequency);
        public static string Suffix { get; } = "Hz";

        /// <summary>
        ///     This is "Hz".
        /// </summary>
        string Unitized.Suffix => Suffix;

        /// <summary>
        /// Indicates whether the current value is valid, where Double.NaN is invalid.
        /// </summary>
        public bool IsValid => !double.IsNaN(Value);

        /// <summary>
        /// The type of directly related IUnitizedValue from which members of this class derive
        /// (e.g.: we are a "frequency" and derive from IFrequency).  
        /// </summary>
        public Type CategoryType => _categroyType;

        #endregion

        #region Constructors

        /// <summary>
        /// Creates a new instance of the Hz type.
        /// </summary>
        /// <param name="value">A double value used to make the new instance.</param>
        [JsonConstructor]
        public Hz(double value)
        {
            // Json.NET matches the "value" parameter to the serialized Value property, so renaming
            // the parameter breaks deserialization.
            Value = value;
        }

        public Hz(IFrequency measurement)
        {
            // Going through system units lets any IFrequency be accepted. A null measurement
            // throws when InSystemUnits is called.
            Value = ConvertFromSystemUnit(measurement.InSystemUnits());
        }

        #endregion

        #region Self-Conversion of Units

        /// <summary>
        /// Given a value in this instance of this type's units, return the value in SI units (Hz).
        /// </summary>
        /// <param name="value">Value expressed in this instance of this type's units.</param>
        /// <returns>Value expessed in Hz.</returns>
        public static double ConvertToSystemUnit(double value)
        {
            // Hz is the system unit, so both conversions are the identity. They keep the same
            // shape as the other frequency types.
            return value;
        }

        /// <summary>
        /// Given a value in Hz, return the value in this instance of this type's units.
        /// </summary>
        /// <param name="value">Value expessed in Hz.</param>
        /// <returns>Value expressed in this instance of this type's units.</returns>
        public static double ConvertFromSystemUnit(double value)
        {
            return value;
        }

        public double ConvertToSystemUnitFromInstance(double value)
        {
            return ConvertToSystemUnit(value);
        }

        public double ConvertFromSystemUnitFromInstance(double value)
        {
            return ConvertFromSystemUnit(value);
        }

        #endregion
        
        #region Operand Definitions

        /// <summary>
        /// Allows a double to be treated as a value of this type (implicitly).
        /// </summary>
        /// <param name="number">The value to use.</param>
        /// <returns>A value.</returns>
        public static implicit operator Hz(double number)
        {
            return new Hz(number);
        }

        /// <summary>
        /// Returns this value (note thhis does not return a clone).
        /// </summary>
        /// <param name="object1">The value.</param>
        /// <returns>A value.</returns>
        public static Hz operator +(Hz object1)
        {
            // Hz is a struct, so the parameter is already a copy of the caller's value.
            return object1;
        }

        /// <summary>
        /// Returns the additive inverse of this value.
        /// </summary>
        /// <param name="object1">The value.</param>
        /// <returns>The additive inverse.</returns>
        public static Hz operator -(Hz object1)
        {
            return new Hz(-object1.Value);
        }

        /// <summary>
        /// Returns the sum of two instances of this type.
        /// </summary>
        /// <param name="object1">The first value.</param>
        /// <param name="object2">The second value.</param>
        /// <returns>The sum of the values.</returns>
        public static Hz operator +(Hz object1, Hz object2)
        {
            return new Hz(object1.Value + object2.Value);
        }

        /// <summary>
        /// Returns the difference of two instances of this type.
        /// </summary>
        /// <param name="object1">The first value.</param>
        /// <param name="object2">The second value.</param>
        /// <returns>The difference of the values.</returns>
        public static Hz operator -(Hz object1, Hz object2)
        {
            return new Hz(object1.Value - object2.Value);
        }

        /// <summary>
        /// Returns the product of an instance and a double.
        /// </summary>
        /// <param name="object1">The instance.</param>
        /// <param name="object2">The double.</param>
        /// <returns>The product of the values.</returns>
        public static Hz operator *(Hz object1, double object2)
        {
            return new Hz(object1.Value * object2);
        }

        /// <summary>
        /// Returns the quotient of an instance and a double.
        /// </summary>
        /// <param name="object1">The instance.</param>
        /// <param name="object2">The double.</param>
        /// <returns>The quotient of the values.</returns>
        public static Hz operator /(Hz object1, double object2)
        {
            // Dividing by zero gives infinity, or NaN when Value is also zero. NaN makes IsValid
            // false, and no exception is raised.
            return new Hz(object1.Value / object2);
        }

        #endregion

        #region Type Class Extensions

        /// <summary>
        /// Determines if the given Object is equal to this value.
        /// </summary>
        /// <param name="obj">The value, typically we will access the Value property and compare doubles.</param>
        /// <returns>True if these values are mathematically equal.</returns>
        public override bool Equals(Object obj)
        {
            // Any boxed Hz or other IFrequency passes this test; null and non-frequency objects
            // return false rather than throwing.
            var dObj = obj as IFrequency;

            if (dObj == null)
                return false;

            return Equals(dObj);
        }

        /// <summary>
        /// Returns the hash of this object (which overrides the base implementation).
        /// </summary>
        public override int GetHashCode()
        {
            // The hash uses the exact double, while equality uses a tolerance.
            return Value.GetHashCode();
        }

        /// <summary>
        /// Determines if the two values are mathematically equivalent.
        /// </summary>
        public static bool operator ==(Hz object1, Hz object2)
        {
            // Equality is tolerant: values within Frequency.DefaultEpsilon under MathNet's
            // AlmostEqual count as equal, so a == b can hold while a < b also holds.
            return Precision.AlmostEqual(object1.Value, object2.Value, Frequency.DefaultEpsilon);
        }

        /// <summary>
        /// Determines that two values are not mathematically equivalent.
        /// </summary>
        public static bool operator !=(Hz object1, Hz object2)
        {
            return !(object1 == object2);
        }

        /// <summary>
        /// Returns true if the first value is greater than the second.
        /// </summary>
        public static bool operator >(Hz object1, Hz object2)
        {
            // The ordering operators compare raw doubles with no tolerance. The LessThanOrEqual
            // and GreaterThanOrEqual methods do apply the tolerance, so for nearly equal values
            // they can differ from <= and >=. Any comparison with NaN is false.
            return object1.Value > object2.Value;
        }

        /// <summary>
        /// Returns true if the first value is greater than or equal to the second.
        /// </summary>
        public static bool operator >=(Hz object1, Hz object2)
        {
            return object1.Value >= object2.Value;
        }

        /// <summary>
        /// Returns true if the first value is less than the second.
        /// </summary>
        public static bool operator <(Hz object1, Hz object2)
        {
            return object1.Value < object2.Value;
        }

        /// <summary>
        /// Returns true if the first value is less than or equal to the second.
        /// </summary>
        public static bool operator <=(Hz object1, Hz object2)
        {
            return object1.Value <= object2.Value;
        }

        /// <summary>
        /// Converts the Value instance of this type to SI units, returning the value.
        /// </summary>
        public double InSystemUnits()
        {
            return ConvertToSystemUnit(Value);
        }

        #endregion

        #region Instance Methods

        /// <summary>
        /// Creates a new instance (clone) of this type, replacing the value.
        /// </summary>
        /// <param name="newValue">The double value to use when creating the clone.</param>
        public Hz ReassignClone(double newValue)
        {
            // The current Value is ignored and only newValue is used.
            return new Hz(newValue);
        }

        Unitized Unitized.ReassignClone(double newValue)
        {
            return ReassignClone(newValue);
        }

        /// <summary>
        /// Creates a new instance (clone) of this type.
        /// </summary>
        public Hz Clone()
        {
            return new Hz(this.Value);
        }

        Unitized Unitized.Clone()
        {
            return Clone();
        }

        #endregion
        
        #region Type ToString Override

        /// <summary>
        /// Returns the Value instance as human-readable. Note that the value is not converted to SI units.
        /// </summary>
        /// <returns>The human-readable value.</returns>
        public override string ToString()
        {
            return String.Format(CultureInfo.InvariantCulture, "{0} {1}", Value, Hz.Suffix);
        }

        /// <summary>
        /// Returns the Value instance as human-readable specifying the number of decimal places beyond the floating point.
        /// Rounding is performed. Note that the value is not converted to SI units.
        /// </summary>
        /// <param name="decimalPlaces">Number of places to show beyond the floating point.</param>
        /// <returns>The human-readable value.</returns>
        public string ToString(Int32 decimalPlaces)
        {
            // Custom "#" digits round to at most decimalPlaces and drop trailing zeros. With 2
            // places, 3.14159 gives "3.14 Hz"; with 3 places, 2.5 gives "2.5 Hz". Zero or negative
            // places use "#0", so 3.6 gives "4 Hz". No culture is passed here, so the decimal
            // separator follows the current culture, while ToString() uses the invariant culture.
            return Value.ToString(decimalPlaces > 0 ? "#0." + new string('#', decimalPlaces) : "#0") + " " + Hz.Suffix;
        }

        #endregion

        #region Unitized Math

        /// <summary>
        /// Allows for addition of any instance of IFrequency to this instance.
        /// </summary>
        /// <param name="addend">Value to add to this instance.</param>
        /// <returns>Result of the addition.</returns>
        Unitized Unitized.Add(Unitized addend)
        {
            // IFrequency is tested before IAbsolute, so a frequency addend is converted through
            // system units before adding. IAbsolute values also go through system units. Any other
            // unit throws ArgumentInvalidAlert.
            if (addend is IFrequency asSelf)
            {
                return ReassignClone(Value + ConvertFromSystemUnit(asSelf.InSystemUnits()));
            }
            if (addend is IAbsolute)
            {
                return ReassignClone(ConvertFromSystemUnit(this.InSystemUnits() + addend.InSystemUnits()));
            }
            else
            {
                // The message formats both values through their ToString.
                throw new ArgumentInvalidAlert("Incompatible units.", String.Format("{0} cannot be added to {1}.", addend, this));
            }
        }

        /// <summary>
        /// Allows for subtraction of any instance of IFrequency from this instance.
        /// </summary>
        /// <param name="subtrahend">Value to subtract from this instance.</param>
        /// <returns>Result of the subtraction.</returns>
        Unitized Unitized.Subtract(Unitized subtrahend)
        {
            // Same order as Add: IFrequency first converted through system units, then IAbsolute
            // through system units, and otherwise ArgumentInvalidAlert.
            if (subtrahend is IFrequency asSelf)
            {
                return ReassignClone(Value - ConvertFromSystemUnit(asSelf.InSystemUnits()));
            }
            if (subtrahend is IAbsolute)
            {
                return ReassignClone(ConvertFromSystemUnit(this.InSystemUnits() - subtrahend.InSystemUnits()));
            }
            else
            {
                throw new ArgumentInvalidAlert("Incompatible units.", String.Format("{0} cannot be subtracted from {1}.", subtrahend, this));
            }
        }

        /// <summary>
        /// Allows for multiplication of this instance by a double.
        /// </summary>
        /// <param name="multiplier">Value to multiply by.</param>
        /// <returns>Result of the multiplication.</returns>
        Unitized Unitized.Multiply(Double multiplier)
        {
            return Multiply(multiplier);
        }

        /// <summary>
        /// Allows for division of this instance by a double.
        /// </summary>
        /// <param name="divisor">Value to divide by.</param>
        /// <returns>Result of the division.</returns>
        Unitized Unitized.Divide(Double divisor)
        {
            return Divide(divisor);
        }

        /// <summary>
        /// Adds a value to this instance of the type.
        /// </summary>
        /// <param name="addend">Value to add to this instance.</param>
        /// <returns>Result of the addition.</returns>
        public Hz Add(Hz addend)
        {
            return ReassignClone(Value + addend.Value);
        }

        /// <summary>
        /// Subtracts a value from this instance of the type.
        /// </summary>
        /// <param name="subtrahend">Value to subtract from this instance.</param>
        public Hz Subtract(Hz subtrahend)
        {
            return ReassignClone(Value - subtrahend.Value);
        }

        /// <summary>
        /// Multiplies a value with this instance of the type.
        /// </summary>
        /// <param name="multiplier">Value to multiply by.</param>
        /// <returns>Result of the multiplication.</returns>
        public Hz Multiply(double multiplier)
        {
            return ReassignClone(Value * multiplier);
        }

        /// <summary>
        /// Divides a value with this instance of the type.
        /// </summary>
        /// <param name="divisor">Value to divide by.</param>
        public Hz Divide(double divisor)
        {
            return ReassignClone(Value / divisor);
        }

        #endregion

        #region Self-Class Equality/Inequality Methods

        public bool Equals(double testValue)
        {
            return Precision.AlmostEqual(Value, testValue, Frequency.DefaultEpsilon);
        }

        public bool NotEqual(double testValue)
        {
            return !Equals(testValue);
        }

        public bool LessThan(double testValue)
        {
            return Value < testValue;
        }

        public bool LessThanOrEqual(double testValue)
        {
            // The tolerance here lets a value slightly above testValue count as less than or
            // equal, unlike the <= operator.
            return LessThan(testValue) || Equals(testValue);
        }

        public bool GreaterThan(double testValue)
        {
            return Value > testValue;
        }

        public bool GreaterThanOrEqual(double testValue)
        {
            // The tolerance here lets a value slightly below testValue count as greater than or
            // equal, unlike the >= operator.
            return GreaterThan(testValue) || Equals(testValue);
        }

        public bool Equals(Hz testValue)
        {
            return Equals(testValue.Value);
        }

        public bool NotEqual(Hz testValue)
        {
            return !Equals(testValue);
        }

        public bool LessThan(Hz testValue)
        {
            return LessThan(testValue.Value);
        }

        public bool LessThanOrEqual(Hz testValue)
        {
            return LessThanOrEqual(testValue.Value);
        }

        public bool GreaterThan(Hz testValue)
        {
            return GreaterThan(testValue.Value);
        }

        public bool GreaterThanOrEqual(Hz testValue)
        {
            return GreaterThanOrEqual(testValue.Value);
        }

        #endregion

        #region IFrequency Equality/Inequality Methods

        public bool Equals(IFrequency value)
        {
            return Equals(ConvertFromSystemUnit(value.InSystemUnits()));
        }

        public bool Equals(Unitized value)
        {
            // The cast to IFrequency throws InvalidCastException for any other Unitized. The
            // double result is turned back into Hz through the implicit operator and then compared
            // with tolerance.
            return Equals((Hz)ConvertFromSystemUnit(((IFrequency)value).InSystemUnits()));
        }

        public bool NotEqual(Unitized value)
        {
            return !Equals((Hz)ConvertFromSystemUnit(((IFrequency)value).InSystemUnits()));
        }

        public bool LessThan(Unitized value)
        {
            return LessThan((Hz)ConvertFromSystemUnit(((IFrequency)value).InSystemUnits()));
        }

        public bool LessThanOrEqual(Unitized value)
        {
            return LessThanOrEqual((Hz)ConvertFromSystemUnit(((IFrequency)value).InSystemUnits()));
        }

        public bool GreaterThan(Unitized value)
        {
            return GreaterThan((Hz)ConvertFromSystemUnit(((IFrequency)value).InSystemUnits()));
        }

        public bool GreaterThanOrEqual(Unitized value)
        {
            return GreaterThanOrEqual((Hz)ConvertFromSystemUnit(((IFrequency)value).InSystemUnits()));
        }

        #endregion

        #region Comparable

        /// <summary>
        /// IComparable compatible method.
        /// </summary>
        public int CompareTo(Object other)
        {
            // A non-IFrequency argument throws InvalidCastException. A null argument passes the
            // cast and then fails when InSystemUnits is called on it.
            return CompareTo((IFrequency)other);
        }

        /// <summary>
        /// IComparable (of this type) compatible method.
        /// </summary>
        public int CompareTo(Hz other)
        {
            // This boxes the struct so that both comparison paths share the same tolerant
            // comparison.
            return CompareTo((IFrequency)other);
        }

        /// <summary>
        /// IComparable (of IFrequency) compatible method.
        /// </summary>
        public int CompareTo(IFrequency other)
        {
            // MathNet's CompareTo returns 0 when the values lie within Frequency.DefaultEpsilon,
            // which matches ==, while the <, > operators stay exact.
            return Precision.CompareTo(InSystemUnits(), other.InSystemUnits(), Frequency.DefaultEpsilon);
        }

        #endregion
    }
}
