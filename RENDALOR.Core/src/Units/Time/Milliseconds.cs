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
    public struct ms : IComparable, IUnitizedValue, IEquatable<ITime>, IComparable<ITime>, ITime, IEquatable<Milliseconds>, IComparable<Milliseconds>
    {
        /// <summary>
        /// Every time unit stores typeof(ITime) here, so milliseconds group with the other time
        /// units by CategoryType.
        /// </summary>
        private static readonly Type _categroyType = typeof(ITime);

        /// <summary>
        ///     Construct an instance of the <see cref="Milliseconds" /> type in ms.
        /// </summary>
        /// <param name="value">numerical value of units</param>
        /// <remarks>Annotated with <see cref="JsonConstructorAttribute" /> so that Newtonsoft.JSON knows to use this constructor.</remarks>
        [JsonConstructor]
        public ms(double value)
        {
            // The value is kept as given in milliseconds, with no range check. NaN, infinities and
            // negatives are accepted, and only NaN makes IsValid false.
            Value = value;
        }

        /// <inheritdoc />
        [DataMember] public double Value { get; private set; }

        /// <inheritdoc />
        public static string Suffix { get; } = "ms";

        /// <summary>
        /// Explicit interface member so IUnitizedValue callers can read the static suffix "ms".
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
            // Milliseconds to seconds, e.g. 1500 ms * 1e-3 = 1.5 s. Every cross-unit path in this
            // struct uses this factor.
            return value * 1e-3;
        }

        /// <summary>
        ///     Returns the equivalent of the <see cref="value">given value</see> in these units, from system units.
        /// </summary>
        /// <param name="value">numeric amount of time in system units</param>
        public static double ConvertFromSystemUnit(double value)
        {
            // Seconds to milliseconds by dividing by 1e-3. Floating-point rounding means a round
            // trip may differ in the last bits.
            return value / 1e-3;
        }

        /// <inheritdoc />
        public bool IsValid => !double.IsNaN(Value);

        #endregion

        /// <inheritdoc />
        public double ConvertToSystemUnitFromInstance(double value)
        {
            // Instance wrapper so interface callers can reach the static conversion.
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
        /// <returns>A new instance of type <see cref="Milliseconds" />.</returns>
        public static implicit operator Milliseconds(double number)
        {
            // Any bare double converts silently and is read as milliseconds.
            return new Milliseconds(number);
        }

        /// <summary>
        ///     Constructs from another unit type.
        /// </summary>
        /// <param name="measurement">Unit to create an <see cref="Milliseconds" /> instance from.</param>
        public ms(ITime measurement)
        {
            // Goes through seconds, e.g. 2 s stays 2 s and then becomes about 2000 ms. A null
            // measurement throws NullReferenceException.
            Value = ConvertFromSystemUnit(measurement.InSystemUnits());
        }

        /// <summary>
        ///     Construct instance from another unit type
        /// </summary>
        /// <param name="measurement">Measurement to transform into <see cref="Nanoseconds" /> unit.</param>
        public static explicit operator Nanoseconds(Milliseconds measurement)
        {
            // Goes through seconds: 1.5 ms becomes 1.5e-3 s and then 1.5e6 ns.
            return new Nanoseconds(Nanoseconds.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        /// <summary>
        ///     Construct instance from another unit type
        /// </summary>
        /// <param name="measurement">Measurement to transform into <see cref="Microseconds" /> unit.</param>
        public static explicit operator Microseconds(Milliseconds measurement)
        {
            // 0.25 ms becomes 2.5e-4 s and then 250 us.
            return new Microseconds(Microseconds.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        /// <summary>
        ///     Construct instance from another unit type
        /// </summary>
        /// <param name="measurement">Measurement to transform into <see cref="Seconds" /> unit.</param>
        public static explicit operator Seconds(Milliseconds measurement)
        {
            // 1500 ms becomes 1.5 s.
            return new Seconds(Seconds.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        /// <summary>
        ///     Construct instance from another unit type
        /// </summary>
        /// <param name="measurement">Measurement to transform into <see cref="Minutes" /> unit.</param>
        public static explicit operator Minutes(Milliseconds measurement)
        {
            // 90,000 ms becomes 90 s, which is 1.5 minutes.
            return new Minutes(Minutes.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        /// <summary>
        ///     Construct instance from another unit type
        /// </summary>
        /// <param name="measurement">Measurement to transform into <see cref="Hours" /> unit.</param>
        public static explicit operator Hours(Milliseconds measurement)
        {
            // 3.6e6 ms becomes 3600 s, which is 1 hour.
            return new Hours(Hours.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        /// <summary>
        ///     Construct instance from another unit type
        /// </summary>
        /// <param name="measurement">Measurement to transform into <see cref="Days" /> unit.</param>
        public static explicit operator Days(Milliseconds measurement)
        {
            // 8.64e7 ms becomes 86400 s, which is 1 day.
            return new Days(Days.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        /// <summary>
        ///     Principle instance of the unitary plus function operator on type Milliseconds.
        /// </summary>
        /// <param name="object1">Time to use as the operand.</param>
        /// <returns>Return value of the unitary plus function operator on type Milliseconds.</returns>
        public static Milliseconds operator +(Milliseconds object1)
        {
            // Returns the struct copy unchanged.
            return object1;
        }

        /// <summary>
        ///     Principle instance of the unitary minus function operator on type Milliseconds.
        /// </summary>
        /// <param name="object1">Time to use as the operand.</param>
        /// <returns>Return value of the unitary minus function operator on type Milliseconds.</returns>
        public static Milliseconds operator -(Milliseconds object1)
        {
            // Only the sign flips; the unit stays milliseconds.
            return new Milliseconds(-object1.Value);
        }

        /// <summary>
        ///     Get time as a double in system units.
        /// </summary>
        public double InSystemUnits()
        {
            return ConvertToSystemUnit(Value);
        }

        /// <summary>
        /// The single factory behind all arithmetic here, so results are always Milliseconds
        /// holding millisecond values.
        /// </summary>
        public Milliseconds ReassignClone(double newValue)
        {
            return new Milliseconds(newValue);
        }

        /// <summary>
        ///     Clones a new <see cref="Milliseconds" /> instance with an identical <see cref="Milliseconds.Value" />.
        /// </summary>
        public Milliseconds Clone()
        {
            // Returns an independent copy with the same Value.
            return new Milliseconds(Value);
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
        ///     Get value as a string with the units suffix (e.g., ms).
        /// </summary>
        /// <returns> String representation of time.  </returns>
        public override string ToString()
        {
            // Invariant culture gives a period as decimal separator, e.g. "12.5 ms". NaN prints as
            // "NaN ms".
            return Value.ToString(CultureInfo.InvariantCulture) + " " + Suffix;
        }

        /// <summary>
        ///     Get value as a string with a certain number of decimal places.
        /// </summary>
        /// <param name="decimalPlaces"> Number of desired decimal places.   </param>
        /// <returns> String representation of time.  </returns>
        public string ToString(int decimalPlaces)
        {
            // '#' digits drop trailing zeros, so 3.10 with 2 places prints "3.1". Zero or negative
            // places round to a whole number, so 3.1 prints "3". "#0" keeps the leading zero below
            // one.
            var format = decimalPlaces > 0 ? "#0." + new string('#', decimalPlaces) : "#0";
            return Value.ToString(format) + " " + Suffix;
        }

        /// <summary>
        /// Another ITime is matched through seconds, e.g. 1 s + 250 ms = 1.25 s, which gives 1250
        /// ms. An IAbsolute is added raw, as if in milliseconds. A null or other type throws
        /// ArgumentInvalidAlert. The ITime test comes first.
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
        /// Same dispatch as Add, e.g. 1 s - 250 ms = 750 ms. A null or incompatible subtrahend
        /// throws ArgumentInvalidAlert.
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
        ///     Adds the <see cref="Milliseconds" /> value to an instance of type Milliseconds.
        /// </summary>
        /// <param name="addend">Value to add to the instance of type Milliseconds.</param>
        /// <returns>Returns instance with the addend already added.</returns>
        public Milliseconds Add(Milliseconds addend)
        {
            // Both operands are in milliseconds, so raw values are added.
            return ReassignClone(Value + addend.Value);
        }

        /// <summary>
        ///     Subtracts the <see cref="Milliseconds" /> value from an instance of type Milliseconds.
        /// </summary>
        /// <param name="subtrahend">Value to subtract from the instance of type Milliseconds.</param>
        /// <returns>Returns instance with the subtrahend already subtracted.</returns>
        public Milliseconds Subtract(Milliseconds subtrahend)
        {
            // Raw difference; both operands are in milliseconds.
            return ReassignClone(Value - subtrahend.Value);
        }

        /// <summary>
        ///     Multiplies the <see cref="Milliseconds.Value" /> of an instance of type <see cref="Milliseconds" />.
        /// </summary>
        /// <param name="multiplier">Multiplier to use in class.</param>
        /// <returns>Returns new instance of type Milliseconds with value equal to the <see cref="multiplier" /> times the <see cref="Value" />.</returns>
        public Milliseconds Multiply(double multiplier)
        {
            // Scales the value only; the unit is unchanged.
            return ReassignClone(Value * multiplier);
        }

        /// <summary>
        ///     Divides the <see cref="Milliseconds.Value" /> of an instance of type <see cref="Milliseconds" />.
        /// </summary>
        /// <param name="divisor">Divisor to operate in class.</param>
        /// <returns>Returns new instance of type Milliseconds with value equal to the <see cref="Value" /> divided by the <see cref="divisor" />.</returns>
        public Milliseconds Divide(double divisor)
        {
            // Division by zero gives an infinity, or NaN for 0/0, without throwing. Only NaN makes
            // IsValid false.
            return ReassignClone(Value / divisor);
        }

        /// <summary>
        /// Equality comparison to given <paramref name="testValue"/>, accounting for rounding errors.
        /// </summary>
        /// <param name="testValue">Value to test equality with.</param>
        public bool Equals(double testValue)
        {
            // The double is read as milliseconds, and Time.DefaultEpsilon applies to millisecond
            // values. NaN never compares equal.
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
        /// Returns <code>true</code> if this instance of <see cref="Milliseconds"/> is less than <paramref name="testValue"/>.
        /// </summary>
        /// <param name="testValue">Value to test if this instance of <see cref="Milliseconds"/> is less than this the value of.</param>
        public bool LessThan(double testValue)
        {
            // Strict with no tolerance, so LessThan and Equals can both be true within epsilon.
            return Value < testValue;
        }

        /// <summary>
        /// Returns <code>true</code> if this instance of <see cref="Milliseconds"/> is less than or equal to <paramref name="testValue"/>, accounting for rounding errors.
        /// </summary>
        /// <param name="testValue">Value to test if this instance of <see cref="Milliseconds"/> is less than the value or equal to this instance's value.</param>
        public bool LessThanOrEqual(double testValue)
        {
            // Also true when Value is slightly above testValue but within the tolerance.
            return LessThan(testValue) || Equals(testValue);
        }

        /// <summary>
        /// Returns <code>true</code> if this instance of <see cref="Milliseconds"/> is greater than <paramref name="testValue"/>.
        /// </summary>
        /// <param name="testValue">Value to test if this instance of <see cref="Milliseconds"/> is greater than this the value of.</param>
        public bool GreaterThan(double testValue)
        {
            // Strict with no tolerance, like LessThan.
            return Value > testValue;
        }

        /// <summary>
        /// Returns <code>true</code> if this instance of <see cref="Milliseconds"/> is greater than or equal to <paramref name="testValue"/>, accounting for rounding errors.
        /// </summary>
        /// <param name="testValue">Value to test if this instance of <see cref="Milliseconds"/> is greater than the value or equal to this instance's value.</param>
        public bool GreaterThanOrEqual(double testValue)
        {
            // Also true when Value is slightly below testValue but within the tolerance.
            return GreaterThan(testValue) || Equals(testValue);
        }

        /// <summary>
        /// Equality comparison to given <paramref name="testValue"/>, accounting for rounding errors.
        /// </summary>
        /// <param name="testValue">Value to test equality with.</param>
        public bool Equals(Milliseconds testValue)
        {
            // Raw values are compared; both are in milliseconds.
            return Equals(testValue.Value);
        }

        /// <summary>
        /// Non-equality comparison to given <paramref name="testValue"/>, accounting for rounding errors.
        /// </summary>
        /// <param name="testValue">Value to test non-equality with.</param>
        public bool NotEqual(Milliseconds testValue)
        {
            return !Equals(testValue);
        }

        /// <summary>
        /// Returns <code>true</code> if this instance of <see cref="Milliseconds"/> is less than <paramref name="testValue"/>.
        /// </summary>
        /// <param name="testValue">Value to test if this instance of <see cref="Milliseconds"/> is less than this the value of.</param>
        public bool LessThan(Milliseconds testValue)
        {
            return LessThan(testValue.Value);
        }

        /// <summary>
        /// Returns <code>true</code> if this instance of <see cref="Milliseconds"/> is less than or equal to <paramref name="testValue"/>, accounting for rounding errors.
        /// </summary>
        /// <param name="testValue">Value to test if this instance of <see cref="Milliseconds"/> is less than the value or equal to this instance's value.</param>
        public bool LessThanOrEqual(Milliseconds testValue)
        {
            return LessThanOrEqual(testValue.Value);
        }

        /// <summary>
        /// Returns <code>true</code> if this instance of <see cref="Milliseconds"/> is greater than <paramref name="testValue"/>.
        /// </summary>
        /// <param name="testValue">Value to test if this instance of <see cref="Milliseconds"/> is greater than this the value of.</param>
        public bool GreaterThan(Milliseconds testValue)
        {
            return GreaterThan(testValue.Value);
        }

        /// <summary>
        /// Returns <code>true</code> if this instance of <see cref="Milliseconds"/> is greater than or equal to <paramref name="testValue"/>, accounting for rounding errors.
        /// </summary>
        /// <param name="testValue">Value to test if this instance of <see cref="Milliseconds"/> is greater than the value or equal to this instance's value.</param>
        public bool GreaterThanOrEqual(Milliseconds testValue)
        {
            return GreaterThanOrEqual(testValue.Value);
        }

        /// <summary>
        /// Equality comparison to given <paramref name="value"/>, accounting for rounding errors.
        /// </summary>
        /// <param name="value">Value to test equality with.</param>
        public bool Equals(ITime value)
        {
            // The other time is converted into milliseconds first. A null value throws
            // NullReferenceException.
            return Equals(ConvertFromSystemUnit(value.InSystemUnits()));
        }

        /// <summary>
        /// Equality comparison to given <paramref name="value"/>, accounting for rounding errors.
        /// </summary>
        /// <param name="value">Value to test equality with.</param>
        public bool Equals(IUnitizedValue value)
        {
            // The cast throws InvalidCastException for a non-time IUnitizedValue. An IAbsolute is
            // not accepted here, unlike in Add.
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
        /// Returns <code>true</code> if this instance of <see cref="Milliseconds"/> is less than <paramref name="value"/>.
        /// </summary>
        /// <param name="value">Value to test if this instance of <see cref="Milliseconds"/> is less than this the value of.</param>
        public bool LessThan(IUnitizedValue value)
        {
            // A non-time IUnitizedValue fails the cast before any comparison.
            return LessThan(ConvertFromSystemUnit(((ITime)value).InSystemUnits()));
        }

        /// <summary>
        /// Returns <code>true</code> if this instance of <see cref="Milliseconds"/> is less than or equal to <paramref name="value"/>, accounting for rounding errors.
        /// </summary>
        /// <param name="value">Value to test if this instance of <see cref="Milliseconds"/> is less than the value or equal to this instance's value.</param>
        public bool LessThanOrEqual(IUnitizedValue value)
        {
            return LessThanOrEqual(ConvertFromSystemUnit(((ITime)value).InSystemUnits()));
        }

        /// <summary>
        /// Returns <code>true</code> if this instance of <see cref="Milliseconds"/> is greater than <paramref name="value"/>.
        /// </summary>
        /// <param name="value">Value to test if this instance of <see cref="Milliseconds"/> is greater than this the value of.</param>
        public bool GreaterThan(IUnitizedValue value)
        {
            return GreaterThan(ConvertFromSystemUnit(((ITime)value).InSystemUnits()));
        }

        /// <summary>
        /// Returns <code>true</code> if this instance of <see cref="Milliseconds"/> is greater than or equal to <paramref name="value"/>, accounting for rounding errors.
        /// </summary>
        /// <param name="value">Value to test if this instance of <see cref="Milliseconds"/> is greater than the value or equal to this instance's value.</param>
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
            // A non-time object throws InvalidCastException. A null object reaches
            // CompareTo(ITime) and throws NullReferenceException.
            return CompareTo((ITime)other);
        }

        /// <summary>
        /// Compares this instance to <paramref name="other"/>, accounting for rounding errors.
        /// </summary>
        /// <param name="other">Value to compare this instance to.</param>
        /// <returns>A signed integer indicating the result: <code>-1</code> if this instance is less than <paramref name="other"/>, <code>0</code> if this instance is equal to <paramref name="other"/> and <code>1</code> if this instance is greater than <paramref name="other"/>.</returns>
        public int CompareTo(Milliseconds other)
        {
            // Boxes to ITime so the comparison runs in milliseconds.
            return CompareTo((ITime)other);
        }

        /// <summary>
        /// Compares this instance to <paramref name="other"/>, accounting for rounding errors.
        /// </summary>
        /// <param name="other">Value to compare this instance to.</param>
        /// <returns>A signed integer indicating the result: <code>-1</code> if this instance is less than <paramref name="other"/>, <code>0</code> if this instance is equal to <paramref name="other"/> and <code>1</code> if this instance is greater than <paramref name="other"/>.</returns>
        public int CompareTo(ITime other)
        {
            // The other time is converted into milliseconds first. Results within
            // Time.DefaultEpsilon milliseconds compare as 0.
            return Precision.CompareTo(Value, ConvertFromSystemUnit(other.InSystemUnits()), Time.DefaultEpsilon);
        }
    }
}
