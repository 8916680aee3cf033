using System;
using System.Globalization;
using RENDALOR.Alerts;
using RENDALOR.Units.Absolute;
using MathNet.Numerics;
using Newtonsoft.Json;
using DataContract = System.Runtime.Serialization.DataContractAttribute;
using DataMember = System.Runtime.Serialization.DataMemberAttribute;

namespace RENDALOR.Units.Time
{
    /// <summary>
    ///     Immutable representation of a time.
    /// </summary>
    /// <remarks>
    ///     This is immutable container structure that forces the user to explicitly declare the desired
    ///     time unit.  Doing so guarantees that regardless of the user's working time unit
    ///     all times can be converted to the system time unit and worked with in those units.
    ///     Thus, by using this structure, unit errors can be completely avoided.  Also, this structure
    ///     implicitly casts from doubles.
    /// </remarks>
    [DataContract]
    public struct Nanoseconds : IComparable, IUnitizedValue, IEquatable<Nanoseconds>, IEquatable<ITime>, IComparable<Nanoseconds>, IComparable<ITime>, ITime
    {
        /// <summary>
        /// Every time unit stores typeof(ITime) here, so code grouping by CategoryType puts
        /// nanoseconds, microseconds and other time units in the same group.
        /// </summary>
        private static readonly Type _categroyType = typeof(ITime);

        /// <summary>
        ///     Construct an instance of the <see cref="Nanoseconds" /> type in ns.
        /// </summary>
        /// <param name="value">numerical value of units</param>
        /// <remarks>Annotated with <see cref="JsonConstructorAttribute" /> so that Newtonsoft.JSON knows to use this constructor.</remarks>
        [JsonConstructor]
        public Nanoseconds(double value)
        {
            // The value is kept exactly as given in nanoseconds, with no range check. NaN,
            // infinities and negatives are all accepted; only NaN makes IsValid false.
            Value = value;
        }

        /// <inheritdoc />
        [DataMember] public double Value { get; private set; }

        /// <inheritdoc />
        public static string Suffix { get; } = "ns";

        /// <summary>
        /// Explicit interface member so callers holding an IUnitizedValue can reach the static
        /// suffix through an instance.
        /// </summary>
        string IUnitizedValue.Suffix => Suffix;

        #region Implementation of ITime

        /// <summary>
        ///     Category of time units to which this instance belongs.
        /// </summary>
        public Type CategoryType => _categroyType;

        /// <summary>
        ///     Returns the equivalent of the <see cref="value">given value</see> in system units.
        /// </summary>
        /// <param name="value">numeric amount of time in these units</param>
        public static double ConvertToSystemUnit(double value)
        {
            // Nanoseconds to seconds, e.g. 2500 ns * 1e-9 = 2.5e-6 s. Every cross-unit conversion,
            // comparison and mixed addition in this struct goes through this factor.
            return value * 1e-9;
        }

        /// <summary>
        ///     Returns the equivalent of the <see cref="value">given value</see> in these units, from system units.
        /// </summary>
        /// <param name="value">numeric amount of time in system units</param>
        public static double ConvertFromSystemUnit(double value)
        {
            // Seconds to nanoseconds by dividing by 1e-9. Floating-point rounding means a round
            // trip through seconds may not return the exact starting bits.
            return value / 1e-9;
        }

        /// <inheritdoc />
        public bool IsValid => !double.IsNaN(Value);

        #endregion

        /// <inheritdoc />
        public double ConvertToSystemUnitFromInstance(double value)
        {
            // Instance wrapper so interface callers can reach the static conversion without
            // knowing the concrete type.
            return ConvertToSystemUnit(value);
        }

        /// <inheritdoc />
        public double ConvertFromSystemUnitFromInstance(double value)
        {
            // Instance wrapper for the static conversion back from seconds.
            return ConvertFromSystemUnit(value);
        }

        /// <summary>
        ///     Constructs from a <see cref="double" />.
        /// </summary>
        /// <param name="number">value to cast to the custom type</param>
        /// <returns>A new instance of type <see cref="Nanoseconds" />.</returns>
        public static implicit operator Nanoseconds(double number)
        {
            // Any bare double converts silently and is read as nanoseconds, so passing a value
            // meant in another unit compiles without warning.
            return new Nanoseconds(number);
        }

        /// <summary>
        ///     Constructs from another unit type.
        /// </summary>
        /// <param name="measurement">Unit to create an <see cref="Nanoseconds" /> instance from.</param>
        public Nanoseconds(ITime measurement)
        {
            // Goes through seconds, e.g. 3 us gives 3e-6 s and then about 3000 ns. A null
            // measurement throws NullReferenceException on the interface call.
            Value = ConvertFromSystemUnit(measurement.InSystemUnits());
        }

        /// <summary>
        ///     Construct instance from another unit type
        /// </summary>
        /// <param name="measurement">Measurement to transform into <see cref="Microseconds" /> unit.</param>
        public static explicit operator Microseconds(Nanoseconds measurement)
        {
            // Goes through seconds: 1500 ns becomes 1.5e-6 s and then 1.5 us.
            return new Microseconds(Microseconds.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        /// <summary>
        ///     Construct instance from another unit type
        /// </summary>
        /// <param name="measurement">Measurement to transform into <see cref="Milliseconds" /> unit.</param>
        public static explicit operator Milliseconds(Nanoseconds measurement)
        {
            // 2,000,000 ns becomes 2e-3 s and then 2 ms.
            return new Milliseconds(Milliseconds.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        /// <summary>
        ///     Construct instance from another unit type
        /// </summary>
        /// <param name="measurement">Measurement to transform into <see cref="Seconds" /> unit.</param>
        public static explicit operator Seconds(Nanoseconds measurement)
        {
            // 5e8 ns becomes 0.5 s.
            return new Seconds(Seconds.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        /// <summary>
        ///     Construct instance from another unit type
        /// </summary>
        /// <param name="measurement">Measurement to transform into <see cref="Minutes" /> unit.</param>
        public static explicit operator Minutes(Nanoseconds measurement)
        {
            // The result is a small fraction for typical nanosecond values, so few significant
            // digits of it are exact.
            return new Minutes(Minutes.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        /// <summary>
        ///     Construct instance from another unit type
        /// </summary>
        /// <param name="measurement">Measurement to transform into <see cref="Hours" /> unit.</param>
        public static explicit operator Hours(Nanoseconds measurement)
        {
            return new Hours(Hours.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        /// <summary>
        ///     Construct instance from another unit type
        /// </summary>
        /// <param name="measurement">Measurement to transform into <see cref="Days" /> unit.</param>
        public static explicit operator Days(Nanoseconds measurement)
        {
            // Converting nanoseconds to days yields very small numbers, e.g. 8.64e13 ns gives
            // 86400 s, which is 1 day.
            return new Days(Days.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        /// <summary>
        ///     Principle instance of the unitary plus function operator on type Nanoseconds.
        /// </summary>
        /// <param name="object1">Time to use as the operand.</param>
        /// <returns>Return value of the unitary plus function operator on type Nanoseconds.</returns>
        public static Nanoseconds operator +(Nanoseconds object1)
        {
            // Returns the struct copy unchanged.
            return object1;
        }

        /// <summary>
        ///     Principle instance of the unitary minus function operator on type Nanoseconds.
        /// </summary>
        /// <param name="object1">Time to use as the operand.</param>
        /// <returns>Return value of the unitary minus function operator on type Nanoseconds.</returns>
        public static Nanoseconds operator -(Nanoseconds object1)
        {
            // Only the sign flips; the unit stays nanoseconds.
            return new Nanoseconds(-object1.Value);
        }

        /// <summary>
        ///     Get time as a double in system units.
        /// </summary>
        public double InSystemUnits()
        {
            return ConvertToSystemUnit(Value);
        }

        /// <summary>
        /// The single factory used by Add, Subtract, Multiply and Divide, so every arithmetic
        /// result stays a Nanoseconds holding a value in nanoseconds.
        /// </summary>
        public Nanoseconds ReassignClone(double newValue)
        {
            return new Nanoseconds(newValue);
        }

        /// <summary>
        ///     Clones a new <see cref="Nanoseconds" /> instance with an identical <see cref="Nanoseconds.Value" />.
        /// </summary>
        public Nanoseconds Clone()
        {
            // Returns an independent copy with the same Value.
            return new Nanoseconds(Value);
        }


        /// <summary>
        /// Returning the struct as IUnitizedValue boxes it.
        /// </summary>
        IUnitizedValue IUnitizedValue.ReassignClone(double newValue)
        {
            return ReassignClone(newValue);
        }

        /// <summary>
        /// Boxes the copy for interface callers.
        /// </summary>
        IUnitizedValue IUnitizedValue.Clone()
        {
            return Clone();
        }

        /// <summary>
        ///     Get value as a string with the units suffix (e.g., ns).
        /// </summary>
        /// <returns> String representation of time.  </returns>
        public override string ToString()
        {
            // Invariant culture always gives a period as decimal separator, e.g. "1.5 ns". NaN
            // prints as "NaN ns".
            return Value.ToString(CultureInfo.InvariantCulture) + " " + Suffix;
        }

        /// <summary>
        ///     Get value as a string with a certain number of decimal places.
        /// </summary>
        /// <param name="decimalPlaces"> Number of desired decimal places.   </param>
        /// <returns> String representation of time.  </returns>
        public string ToString(int decimalPlaces)
        {
            // '#' digits are optional, so trailing zeros are dropped: 2.50 with 3 places prints
            // "2.5". Zero or negative places round to a whole number, so 2.4 prints "2". "#0"
            // keeps the leading zero, as in "0.25".
            var format = decimalPlaces > 0 ? "#0." + new string('#', decimalPlaces) : "#0";
            return Value.ToString(format) + " " + Suffix;
        }

        /// <summary>
        /// Another ITime is matched through seconds, e.g. 1 us + 500 ns = 1.5e-6 s, which gives
        /// 1500 ns. An IAbsolute is added raw, as if it were nanoseconds. A null or any other type
        /// fails both tests and throws ArgumentInvalidAlert. The ITime test comes first, so a type
        /// that is both is converted.
        /// </summary>
        IUnitizedValue IUnitizedValue.Add(IUnitizedValue addend)
        {
            return addend is ITime
                ? ReassignClone(ConvertFromSystemUnit(InSystemUnits() + addend.InSystemUnits()))
                : addend is IAbsolute
                    ? ReassignClone(Value + addend.Value)
                    : throw new ArgumentInvalidAlert("Incompatible units.", string.Format("{0} cannot be added to {1}.", addend, this));
        }

        /// <summary>
        /// Same dispatch as Add, e.g. 2 us - 500 ns = 1500 ns. A null or a non-time, non-absolute
        /// subtrahend throws ArgumentInvalidAlert.
        /// </summary>
        IUnitizedValue IUnitizedValue.Subtract(IUnitizedValue subtrahend)
        {
            return subtrahend is ITime
                ? ReassignClone(ConvertFromSystemUnit(InSystemUnits() - subtrahend.InSystemUnits()))
                : subtrahend is IAbsolute
                    ? ReassignClone(Value - subtrahend.Value)
                    : throw new ArgumentInvalidAlert("Incompatible units.", string.Format("{0} cannot be subtracted from {1}.", subtrahend, this));
        }

        /// <summary>
        /// Boxes the typed result for interface callers.
        /// </summary>
        IUnitizedValue IUnitizedValue.Multiply(double multiplier)
        {
            return Multiply(multiplier);
        }

        /// <summary>
        /// Boxes the typed result. Division by zero does not throw, as shown in Divide.
        /// </summary>
        IUnitizedValue IUnitizedValue.Divide(double divisor)
        {
            return Divide(divisor);
        }

        /// <summary>
        ///     Adds the <see cref="Nanoseconds" /> value to an instance of type Nanoseconds.
        /// </summary>
        /// <param name="addend">Value to add to the instance of type Nanoseconds.</param>
        /// <returns>Returns instance with the addend already added.</returns>
        public Nanoseconds Add(Nanoseconds addend)
        {
            // Both operands are already in nanoseconds, so raw values are added without
            // conversion.
            return ReassignClone(Value + addend.Value);
        }

        /// <summary>
        ///     Subtracts the <see cref="Nanoseconds" /> value from an instance of type Nanoseconds.
        /// </summary>
        /// <param name="subtrahend">Value to subtract from the instance of type Nanoseconds.</param>
        /// <returns>Returns instance with the subtrahend already subtracted.</returns>
        public Nanoseconds Subtract(Nanoseconds subtrahend)
        {
            // Raw difference; both operands are in nanoseconds.
            return ReassignClone(Value - subtrahend.Value);
        }

        /// <summary>
        ///     Multiplies the <see cref="Nanoseconds.Value" /> of an instance of type <see cref="Nanoseconds" />.
        /// </summary>
        /// <param name="multiplier">Multiplier to use in class.</param>
        /// <returns>Returns new instance of type Nanoseconds with value equal to the <see cref="multiplier" /> times the <see cref="Value" />.</returns>
        public Nanoseconds Multiply(double multiplier)
        {
            // Scales the value only; the unit is unchanged.
            return ReassignClone(Value * multiplier);
        }

        /// <summary>
        ///     Divides the <see cref="Nanoseconds.Value" /> of an instance of type <see cref="Nanoseconds" />.
        /// </summary>
        /// <param name="divisor">Divisor to operate in class.</param>
        /// <returns>Returns new instance of type Nanoseconds with value equal to the <see cref="Value" /> divided by the <see cref="divisor" />.</returns>
        public Nanoseconds Divide(double divisor)
        {
            // Division by zero does not throw. It gives an infinity, or NaN for 0/0, and IsValid
            // is false only for NaN.
            return ReassignClone(Value / divisor);
        }

        /// <summary>
        /// Equality comparison to given <paramref name="testValue"/>, accounting for rounding errors.
        /// </summary>
        /// <param name="testValue">Value to test equality with.</param>
        public bool Equals(double testValue)
        {
            // The double is read as nanoseconds, and the tolerance Time.DefaultEpsilon applies to
            // nanosecond values. NaN is never equal to anything, itself included.
            return Precision.AlmostEqual(Value, testValue, Time.DefaultEpsilon);
        }

        /// <summary>
        /// Non-equality comparison to given <paramref name="testValue"/>, accounting for rounding errors.
        /// </summary>
        /// <param name="testValue">Value to test non-equality with.</param>
        public bool NotEqual(double testValue)
        {
            // Plain negation of the tolerant Equals.
            return !Equals(testValue);
        }

        /// <summary>
        /// Returns <code>true</code> if this instance of <see cref="Nanoseconds"/> is less than <paramref name="testValue"/>.
        /// </summary>
        /// <param name="testValue">Value to test if this instance of <see cref="Nanoseconds"/> is less than this the value of.</param>
        public bool LessThan(double testValue)
        {
            // Strict comparison with no tolerance. A value just below testValue but within epsilon
            // makes both LessThan and Equals true.
            return Value < testValue;
        }

        /// <summary>
        /// Returns <code>true</code> if this instance of <see cref="Nanoseconds"/> is less than or equal to <paramref name="testValue"/>, accounting for rounding errors.
        /// </summary>
        /// <param name="testValue">Value to test if this instance of <see cref="Nanoseconds"/> is less than the value or equal to this instance's value.</param>
        public bool LessThanOrEqual(double testValue)
        {
            // Also true when Value is slightly above testValue but within the tolerance.
            return LessThan(testValue) || Equals(testValue);
        }

        /// <summary>
        /// Returns <code>true</code> if this instance of <see cref="Nanoseconds"/> is greater than <paramref name="testValue"/>.
        /// </summary>
        /// <param name="testValue">Value to test if this instance of <see cref="Nanoseconds"/> is greater than this the value of.</param>
        public bool GreaterThan(double testValue)
        {
            // Strict comparison with no tolerance, like LessThan.
            return Value > testValue;
        }

        /// <summary>
        /// Returns <code>true</code> if this instance of <see cref="Nanoseconds"/> is greater than or equal to <paramref name="testValue"/>, accounting for rounding errors.
        /// </summary>
        /// <param name="testValue">Value to test if this instance of <see cref="Nanoseconds"/> is greater than the value or equal to this instance's value.</param>
        public bool GreaterThanOrEqual(double testValue)
        {
            // Also true when Value is slightly below testValue but within the tolerance.
            return GreaterThan(testValue) || Equals(testValue);
        }

        /// <summary>
        /// Equality comparison to given <paramref name="testValue"/>, accounting for rounding errors.
        /// </summary>
        /// <param name="testValue">Value to test equality with.</param>
        public bool Equals(Nanoseconds testValue)
        {
            // Raw values are compared directly, since both are in nanoseconds.
            return Equals(testValue.Value);
        }

        /// <summary>
        /// Non-equality comparison to given <paramref name="testValue"/>, accounting for rounding errors.
        /// </summary>
        /// <param name="testValue">Value to test non-equality with.</param>
        public bool NotEqual(Nanoseconds testValue)
        {
            return !Equals(testValue);
        }

        /// <summary>
        /// Returns <code>true</code> if this instance of <see cref="Nanoseconds"/> is less than <paramref name="testValue"/>.
        /// </summary>
        /// <param name="testValue">Value to test if this instance of <see cref="Nanoseconds"/> is less than this the value of.</param>
        public bool LessThan(Nanoseconds testValue)
        {
            return LessThan(testValue.Value);
        }

        /// <summary>
        /// Returns <code>true</code> if this instance of <see cref="Nanoseconds"/> is less than or equal to <paramref name="testValue"/>, accounting for rounding errors.
        /// </summary>
        /// <param name="testValue">Value to test if this instance of <see cref="Nanoseconds"/> is less than the value or equal to this instance's value.</param>
        public bool LessThanOrEqual(Nanoseconds testValue)
        {
            return LessThanOrEqual(testValue.Value);
        }

        /// <summary>
        /// Returns <code>true</code> if this instance of <see cref="Nanoseconds"/> is greater than <paramref name="testValue"/>.
        /// </summary>
        /// <param name="testValue">Value to test if this instance of <see cref="Nanoseconds"/> is greater than this the value of.</param>
        public bool GreaterThan(Nanoseconds testValue)
        {
            return GreaterThan(testValue.Value);
        }

        /// <summary>
        /// Returns <code>true</code> if this instance of <see cref="Nanoseconds"/> is greater than or equal to <paramref name="testValue"/>, accounting for rounding errors.
        /// </summary>
        /// <param name="testValue">Value to test if this instance of <see cref="Nanoseconds"/> is greater than the value or equal to this instance's value.</param>
        public bool GreaterThanOrEqual(Nanoseconds testValue)
        {
            return GreaterThanOrEqual(testValue.Value);
        }

        /// <summary>
        /// Equality comparison to given <paramref name="value"/>, accounting for rounding errors.
        /// </summary>
        /// <param name="value">Value to test equality with.</param>
        public bool Equals(ITime value)
        {
            // The other time is converted into nanoseconds before the tolerant check. A null value
            // throws NullReferenceException.
            return Equals(ConvertFromSystemUnit(value.InSystemUnits()));
        }

        /// <summary>
        /// Equality comparison to given <paramref name="value"/>, accounting for rounding errors.
        /// </summary>
        /// <param name="value">Value to test equality with.</param>
        public bool Equals(IUnitizedValue value)
        {
            // The cast throws InvalidCastException for a non-time IUnitizedValue. Unlike Add, an
            // IAbsolute is not accepted here.
            return Equals(ConvertFromSystemUnit(((ITime)value).InSystemUnits()));
        }

        /// <summary>
        /// Non-equality comparison to given <paramref name="value"/>, accounting for rounding errors.
        /// </summary>
        /// <param name="value">Value to test non-equality with.</param>
        public bool NotEqual(IUnitizedValue value)
        {
            return !Equals(ConvertFromSystemUnit(((ITime)value).InSystemUnits()));
        }

        /// <summary>
        /// Returns <code>true</code> if this instance of <see cref="Nanoseconds"/> is less than <paramref name="value"/>.
        /// </summary>
        /// <param name="value">Value to test if this instance of <see cref="Nanoseconds"/> is less than this the value of.</param>
        public bool LessThan(IUnitizedValue value)
        {
            // Any IUnitizedValue that is not an ITime fails the cast with InvalidCastException
            // before comparing.
            return LessThan(ConvertFromSystemUnit(((ITime)value).InSystemUnits()));
        }

        /// <summary>
        /// Returns <code>true</code> if this instance of <see cref="Nanoseconds"/> is less than or equal to <paramref name="value"/>, accounting for rounding errors.
        /// </summary>
        /// <param name="value">Value to test if this instance of <see cref="Nanoseconds"/> is less than the value or equal to this instance's value.</param>
        public bool LessThanOrEqual(IUnitizedValue value)
        {
            return LessThanOrEqual(ConvertFromSystemUnit(((ITime)value).InSystemUnits()));
        }

        /// <summary>
        /// Returns <code>true</code> if this instance of <see cref="Nanoseconds"/> is greater than <paramref name="value"/>.
        /// </summary>
        /// <param name="value">Value to test if this instance of <see cref="Nanoseconds"/> is greater than this the value of.</param>
        public bool GreaterThan(IUnitizedValue value)
        {
            return GreaterThan(ConvertFromSystemUnit(((ITime)value).InSystemUnits()));
        }

        /// <summary>
        /// Returns <code>true</code> if this instance of <see cref="Nanoseconds"/> is greater than or equal to <paramref name="value"/>, accounting for rounding errors.
        /// </summary>
        /// <param name="value">Value to test if this instance of <see cref="Nanoseconds"/> is greater than the value or equal to this instance's value.</param>
        public bool GreaterThanOrEqual(IUnitizedValue value)
        {
            return GreaterThanOrEqual(ConvertFromSystemUnit(((ITime)value).InSystemUnits()));
        }

        /// <summary>
        /// Compares this instance to <paramref name="other"/>, accounting for rounding errors.
        /// </summary>
        /// <param name="other">Value to compare this instance to.</param>
        /// <returns>A signed integer indicating the result: <code>-1</code> if this instance is less than <paramref name="other"/>, <code>0</code> if this instance is equal to <paramref name="other"/> and <code>1</code> if this instance is greater than <paramref name="other"/>.</returns>
        public int CompareTo(object other)
        {
            // A non-time object throws InvalidCastException. A null object passes the cast and
            // then throws NullReferenceException in CompareTo(ITime).
            return CompareTo((ITime)other);
        }

        /// <summary>
        /// Compares this instance to <paramref name="other"/>, accounting for rounding errors.
        /// </summary>
        /// <param name="other">Value to compare this instance to.</param>
        /// <returns>A signed integer indicating the result: <code>-1</code> if this instance is less than <paramref name="other"/>, <code>0</code> if this instance is equal to <paramref name="other"/> and <code>1</code> if this instance is greater than <paramref name="other"/>.</returns>
        public int CompareTo(Nanoseconds other)
        {
            // Boxes to ITime so the comparison runs in nanoseconds.
            return CompareTo((ITime)other);
        }

        /// <summary>
        /// Compares this instance to <paramref name="other"/>, accounting for rounding errors.
        /// </summary>
        /// <param name="other">Value to compare this instance to.</param>
        /// <returns>A signed integer indicating the result: <code>-1</code> if this instance is less than <paramref name="other"/>, <code>0</code> if this instance is equal to <paramref name="other"/> and <code>1</code> if this instance is greater than <paramref name="other"/>.</returns>
        public int CompareTo(ITime other)
        {
            // The tolerance is applied to both values in nanoseconds, as in Equals. Results within
            // Time.DefaultEpsilon nanoseconds compare as 0.
            return Precision.CompareTo(Value, ConvertFromSystemUnit(other.InSystemUnits()), Time.DefaultEpsilon);
        }
    }
}
