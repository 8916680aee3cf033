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
    public struct Microseconds : IComparable, IUnitizedValue, IEquatable<ITime>, IComparable<ITime>, ITime, IEquatable<Microseconds>, IComparable<Microseconds>
    {
        /// <summary>
        /// Every time unit stores typeof(ITime) here, so code grouping by CategoryType treats
        /// microseconds and nanoseconds alike.
        /// </summary>
        private static readonly Type _categroyType = typeof(ITime);

        /// <summary>
        ///     Construct an instance of the <see cref="Microseconds" /> type in us.
        /// </summary>
        /// <param name="value">numerical value of units</param>
        /// <remarks>Annotated with <see cref="JsonConstructorAttribute" /> so that Newtonsoft.JSON knows to use this constructor.</remarks>
        [JsonConstructor]
        public Microseconds(double value)
        {
            // The value is kept exactly as given in microseconds, with no range check. NaN,
            // infinities and negatives are accepted, and only NaN makes IsValid false.
            Value = value;
        }

        /// <inheritdoc />
        [DataMember] public double Value { get; private set; }

        /// <inheritdoc />
        public static string Suffix { get; } = "us";

        /// <summary>
        /// Explicit interface member so callers holding an IUnitizedValue can read the static
        /// suffix "us".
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
            // Microseconds to seconds, e.g. 250 us * 1e-6 = 2.5e-4 s. All cross-unit conversion,
            // comparison and mixed addition relies on this factor.
            return value * 1e-6;
        }

        /// <summary>
        ///     Returns the equivalent of the <see cref="value">given value</see> in these units, from system units.
        /// </summary>
        /// <param name="value">numeric amount of time in system units</param>
        public static double ConvertFromSystemUnit(double value)
        {
            // Seconds to microseconds by dividing by 1e-6. Floating-point rounding means a round
            // trip may not reproduce the exact input.
            return value / 1e-6;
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
        /// <returns>A new instance of type <see cref="Microseconds" />.</returns>
        public static implicit operator Microseconds(double number)
        {
            // Any bare double converts silently and is read as microseconds.
            return new Microseconds(number);
        }

        /// <summary>
        ///     Constructs from another unit type.
        /// </summary>
        /// <param name="measurement">Unit to create an <see cref="Microseconds" /> instance from.</param>
        public Microseconds(ITime measurement)
        {
            // Goes through seconds, e.g. 2 ms gives 2e-3 s and then about 2000 us. A null
            // measurement throws NullReferenceException.
            Value = ConvertFromSystemUnit(measurement.InSystemUnits());
        }

        /// <summary>
        ///     Construct instance from another unit type
        /// </summary>
        /// <param name="measurement">Measurement to transform into <see cref="Nanoseconds" /> unit.</param>
        public static explicit operator Nanoseconds(Microseconds measurement)
        {
            // Goes through seconds: 1.5 us becomes 1.5e-6 s and then 1500 ns.
            return new Nanoseconds(Nanoseconds.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        /// <summary>
        ///     Construct instance from another unit type
        /// </summary>
        /// <param name="measurement">Measurement to transform into <see cref="Milliseconds" /> unit.</param>
        public static explicit operator Milliseconds(Microseconds measurement)
        {
            // 2500 us becomes 2.5e-3 s and then 2.5 ms.
            return new Milliseconds(Milliseconds.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        /// <summary>
        ///     Construct instance from another unit type
        /// </summary>
        /// <param name="measurement">Measurement to transform into <see cref="Seconds" /> unit.</param>
        public static explicit operator Seconds(Microseconds measurement)
        {
            // 750,000 us becomes 0.75 s.
            return new Seconds(Seconds.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        /// <summary>
        ///     Construct instance from another unit type
        /// </summary>
        /// <param name="measurement">Measurement to transform into <see cref="Minutes" /> unit.</param>
        public static explicit operator Minutes(Microseconds measurement)
        {
            // 6e7 us becomes 60 s, which is 1 minute.
            return new Minutes(Minutes.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        /// <summary>
        ///     Construct instance from another unit type
        /// </summary>
        /// <param name="measurement">Measurement to transform into <see cref="Hours" /> unit.</param>
        public static explicit operator Hours(Microseconds measurement)
        {
            return new Hours(Hours.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        /// <summary>
        ///     Construct instance from another unit type
        /// </summary>
        /// <param name="measurement">Measurement to transform into <see cref="Days" /> unit.</param>
        public static explicit operator Days(Microseconds measurement)
        {
            // Results are tiny for typical microsecond values, e.g. 8.64e10 us is 1 day.
            return new Days(Days.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        /// <summary>
        ///     Principle instance of the unitary plus function operator on type Microseconds.
        /// </summary>
        /// <param name="object1">Time to use as the operand.</param>
        /// <returns>Return value of the unitary plus function operator on type Microseconds.</returns>
        public static Microseconds operator +(Microseconds object1)
        {
            // Returns the struct copy unchanged.
            return object1;
        }

        /// <summary>
        ///     Principle instance of the unitary minus function operator on type Microseconds.
        /// </summary>
        /// <param name="object1">Time to use as the operand.</param>
        /// <returns>Return value of the unitary minus function operator on type Microseconds.</returns>
        public static Microseconds operator -(Microseconds object1)
        {
            // Only the sign flips; the unit stays microseconds.
            return new Microseconds(-object1.Value);
        }

        /// <summary>
        ///     Get time as a double in system units.
        /// </summary>
        public double InSystemUnits()
        {
            return ConvertToSystemUnit(Value);
        }

        /// <summary>
        /// The single factory behind all arithmetic here, so results are always Microseconds
        /// holding microsecond values.
        /// </summary>
        public Microseconds ReassignClone(double newValue)
        {
            return new Microseconds(newValue);
        }

        /// <summary>
        ///     Clones a new <see cref="Microseconds" /> instance with an identical <see cref="Microseconds.Value" />.
        /// </summary>
        public Microseconds Clone()
        {
            // Returns an independent copy with the same Value.
            return new Microseconds(Value);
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
        ///     Get value as a string with the units suffix (e.g., us).
        /// </summary>
        /// <returns> String representation of time.  </returns>
        public override string ToString()
        {
            // Invariant culture gives a period as decimal separator, e.g. "2.5 us". NaN prints as
            // "NaN us".
            return Value.ToString(CultureInfo.InvariantCulture) + " " + Suffix;
        }

        /// <summary>
        ///     Get value as a string with a certain number of decimal places.
        /// </summary>
        /// <param name="decimalPlaces"> Number of desired decimal places.   </param>
        /// <returns> String representation of time.  </returns>
        public string ToString(int decimalPlaces)
        {
            // '#' digits drop trailing zeros, so 1.20 with 2 places prints "1.2". Zero or negative
            // places round to a whole number, so 1.2 prints "1". "#0" keeps "0." for values below
            // one.
            var format = decimalPlaces > 0 ? "#0." + new string('#', decimalPlaces) : "#0";
            return Value.ToString(format) + " " + Suffix;
        }

        /// <summary>
        /// Another ITime is matched through seconds, e.g. 1 ms + 250 us = 1.25e-3 s, which gives
        /// 1250 us. An IAbsolute is added raw, as if in microseconds. A null or other type throws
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
        /// Same dispatch as Add, e.g. 1 ms - 250 us = 750 us. A null or incompatible subtrahend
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
        ///     Adds the <see cref="Microseconds" /> value to an instance of type Microseconds.
        /// </summary>
        /// <param name="addend">Value to add to the instance of type Microseconds.</param>
        /// <returns>Returns instance with the addend already added.</returns>
        public Microseconds Add(Microseconds addend)
        {
            // Both operands are in microseconds, so raw values are added.
            return ReassignClone(Value + addend.Value);
        }

        /// <summary>
        ///     Subtracts the <see cref="Microseconds" /> value from an instance of type Microseconds.
        /// </summary>
        /// <param name="subtrahend">Value to subtract from the instance of type Microseconds.</param>
        /// <returns>Returns instance with the subtrahend already subtracted.</returns>
        public Microseconds Subtract(Microseconds subtrahend)
        {
            // Raw difference; both operands are in microseconds.
            return ReassignClone(Value - subtrahend.Value);
        }

        /// <summary>
        ///     Multiplies the <see cref="Microseconds.Value" /> of an instance of type <see cref="Microseconds" />.
        /// </summary>
        /// <param name="multiplier">Multiplier to use in class.</param>
        /// <returns>Returns new instance of type Microseconds with value equal to the <see cref="multiplier" /> times the <see cref="Value" />.</returns>
        public Microseconds Multiply(double multiplier)
        {
            // Scales the value only; the unit is unchanged.
            return ReassignClone(Value * multiplier);
        }

        /// <summary>
        ///     Divides the <see cref="Microseconds.Value" /> of an instance of type <see cref="Microseconds" />.
        /// </summary>
        /// <param name="divisor">Divisor to operate in class.</param>
        /// <returns>Returns new instance of type Microseconds with value equal to the <see cref="Value" /> divided by the <see cref="divisor" />.</returns>
        public Microseconds Divide(double divisor)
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
            // The double is read as microseconds, and Time.DefaultEpsilon applies to microsecond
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
        /// Returns <code>true</code> if this instance of <see cref="Microseconds"/> is less than <paramref name="testValue"/>.
        /// </summary>
        /// <param name="testValue">Value to test if this instance of <see cref="Microseconds"/> is less than this the value of.</param>
        public bool LessThan(double testValue)
        {
            // Strict with no tolerance, so LessThan and Equals can both be true for values within
            // epsilon.
            return Value < testValue;
        }

        /// <summary>
        /// Returns <code>true</code> if this instance of <see cref="Microseconds"/> is less than or equal to <paramref name="testValue"/>, accounting for rounding errors.
        /// </summary>
        /// <param name="testValue">Value to test if this instance of <see cref="Microseconds"/> is less than the value or equal to this instance's value.</param>
        public bool LessThanOrEqual(double testValue)
        {
            // Also true when Value is slightly above testValue but within the tolerance.
            return LessThan(testValue) || Equals(testValue);
        }

        /// <summary>
        /// Returns <code>true</code> if this instance of <see cref="Microseconds"/> is greater than <paramref name="testValue"/>.
        /// </summary>
        /// <param name="testValue">Value to test if this instance of <see cref="Microseconds"/> is greater than this the value of.</param>
        public bool GreaterThan(double testValue)
        {
            // Strict with no tolerance, like LessThan.
            return Value > testValue;
        }

        /// <summary>
        /// Returns <code>true</code> if this instance of <see cref="Microseconds"/> is greater than or equal to <paramref name="testValue"/>, accounting for rounding errors.
        /// </summary>
        /// <param name="testValue">Value to test if this instance of <see cref="Microseconds"/> is greater than the value or equal to this instance's value.</param>
        public bool GreaterThanOrEqual(double testValue)
        {
            // Also true when Value is slightly below testValue but within the tolerance.
            return GreaterThan(testValue) || Equals(testValue);
        }

        /// <summary>
        /// Equality comparison to given <paramref name="testValue"/>, accounting for rounding errors.
        /// </summary>
        /// <param name="testValue">Value to test equality with.</param>
        public bool Equals(Microseconds testValue)
        {
            // Raw values are compared; both are in microseconds.
            return Equals(testValue.Value);
        }

        /// <summary>
        /// Non-equality comparison to given <paramref name="testValue"/>, accounting for rounding errors.
        /// </summary>
        /// <param name="testValue">Value to test non-equality with.</param>
        public bool NotEqual(Microseconds testValue)
        {
            return !Equals(testValue);
        }

        /// <summary>
        /// Returns <code>true</code> if this instance of <see cref="Microseconds"/> is less than <paramref name="testValue"/>.
        /// </summary>
        /// <param name="testValue">Value to test if this instance of <see cref="Microseconds"/> is less than this the value of.</param>
        public bool LessThan(Microseconds testValue)
        {
            return LessThan(testValue.Value);
        }

        /// <summary>
        /// Returns <code>true</code> if this instance of <see cref="Microseconds"/> is less than or equal to <paramref name="testValue"/>, accounting for rounding errors.
        /// </summary>
        /// <param name="testValue">Value to test if this instance of <see cref="Microseconds"/> is less than the value or equal to this instance's value.</param>
        public bool LessThanOrEqual(Microseconds testValue)
        {
            return LessThanOrEqual(testValue.Value);
        }

        /// <summary>
        /// Returns <code>true</code> if this instance of <see cref="Microseconds"/> is greater than <paramref name="testValue"/>.
        /// </summary>
        /// <param name="testValue">Value to test if this instance of <see cref="Microseconds"/> is greater than this the value of.</param>
        public bool GreaterThan(Microseconds testValue)
        {
            return GreaterThan(testValue.Value);
        }

        /// <summary>
        /// Returns <code>true</code> if this instance of <see cref="Microseconds"/> is greater than or equal to <paramref name="testValue"/>, accounting for rounding errors.
        /// </summary>
        /// <param name="testValue">Value to test if this instance of <see cref="Microseconds"/> is greater than the value or equal to this instance's value.</param>
        public bool GreaterThanOrEqual(Microseconds testValue)
        {
            return GreaterThanOrEqual(testValue.Value);
        }

        /// <summary>
        /// Equality comparison to given <paramref name="value"/>, accounting for rounding errors.
        /// </summary>
        /// <param name="value">Value to test equality with.</param>
        public bool Equals(ITime value)
        {
            // The other time is converted into microseconds first. A null value throws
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
        /// Returns <code>true</code> if this instance of <see cref="Microseconds"/> is less than <paramref name="value"/>.
        /// </summary>
        /// <param name="value">Value to test if this instance of <see cref="Microseconds"/> is less than this the value of.</param>
        public bool LessThan(IUnitizedValue value)
        {
            // A non-time IUnitizedValue fails the cast before any comparison.
            return LessThan(ConvertFromSystemUnit(((ITime)value).InSystemUnits()));
        }

        /// <summary>
        /// Returns <code>true</code> if this instance of <see cref="Microseconds"/> is less than or equal to <paramref name="value"/>, accounting for rounding errors.
        /// </summary>
        /// <param name="value">Value to test if this instance of <see cref="Microseconds"/> is less than the value or equal to this instance's value.</param>
        public bool LessThanOrEqual(IUnitizedValue value)
        {
            return LessThanOrEqual(ConvertFromSystemUnit(((ITime)value).InSystemUnits()));
        }

        /// <summary>
        /// Returns <code>true</code> if this instance of <see cref="Microseconds"/> is greater than <paramref name="value"/>.
        /// </summary>
        /// <param name="value">Value to test if this instance of <see cref="Microseconds"/> is greater than this the value of.</param>
        public bool GreaterThan(IUnitizedValue value)
        {
            return GreaterThan(ConvertFromSystemUnit(((ITime)value).InSystemUnits()));
        }

        /// <summary>
        /// Returns <code>true</code> if this instance of <see cref="Microseconds"/> is greater than or equal to <paramref name="value"/>, accounting for rounding errors.
        /// </summary>
        /// <param name="value">Value to test if this instance of <see cref="Microseconds"/> is greater than the value or equal to this instance's value.</param>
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
        public int CompareTo(Microseconds other)
        {
            // Boxes to ITime so the comparison runs in microseconds.
            return CompareTo((ITime)other);
        }

        /// <summary>
        /// Compares this instance to <paramref name="other"/>, accounting for rounding errors.
        /// </summary>
        /// <param name="other">Value to compare this instance to.</param>
        /// <returns>A signed integer indicating the result: <code>-1</code> if this instance is less than <paramref name="other"/>, <code>0</code> if this instance is equal to <paramref name="other"/> and <code>1</code> if this instance is greater than <paramref name="other"/>.</returns>
        public int CompareTo(ITime other)
        {
            // The other time is converted into microseconds first. Results within
            // Time.DefaultEpsilon microseconds compare as 0.
            return Precision.CompareTo(Value, ConvertFromSystemUnit(other.InSystemUnits()), Time.DefaultEpsilon);
        }
    }
}
