using System;
using RENDALOR.Units.Absolute;
using MathNet.Numerics;
using Newtonsoft.Json;
using System.Runtime.Serialization;
using System.Globalization;
using RENDALOR.Alerts;

namespace RENDALOR.Units.Length
{
    /// <summary>
    /// A yard - a U.S. foot-pound-second unit for length. As defined by the <see cref="International_yard_and_pound">international yard and pound agreement</see>, the exact relationship between the inch, yard and meter is: 1&nbsp;yard = 3&nbsp;feet = 36&nbsp;inches = 0.9144&nbsp;meter.
    /// </summary>
    [DataContract]
    public struct Yard : IComparable, IUnitizedValue, ILength, IEquatable<ILength>, IComparable<ILength>, IEquatable<Yard>, IComparable<Yard>
    {
        /// <summary>
        /// Creates a variable representing a certain <see cref="Value"/> in yards. Conforms to: 1&nbsp;yard = 3&nbsp;feet = 36&nbsp;inches = 0.9144&nbsp;meter.
        /// </summary>
        /// <param name="value">Value in yards.</param>
        [JsonConstructor]
        public Yard(double value)
        {
            // Any double is accepted, including negative, infinite and NaN values; only IsValid
            // looks at it afterwards. Newtonsoft.Json deserializes through this constructor and
            // matches the "value" parameter to the serialized Value member by name, so renaming
            // either one stops round-tripping.
            Value = value;
        }

        /// <summary>
        /// Creates a <see cref="Yard"/> value from an <see cref="ILength"/>.
        /// </summary>
        public Yard(ILength measurement)
        {
            // The source length is read in metres and divided by 0.9144. For example, a Mile of 1
            // gives 1609.344 m and so 1760 yd, give or take floating-point rounding. A null
            // measurement throws NullReferenceException here.
            Value = (double)(Yard.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        /// <summary>
        /// Unit quantity.
        /// </summary>
        [DataMember]
        public double Value { readonly get; private set; }

        /// <summary>
        /// Suffix for instances of type <see cref="Yard"/>.
        /// </summary>
        public static string Suffix
        {
            get
            {
                // Both ToString overloads append this symbol after a space, and
                // IUnitizedValue.Suffix returns it too.
                return "yd";
            }
        }

        /// <summary>
        /// Forwards to the static Suffix so that code holding only an IUnitizedValue still gets
        /// "yd".
        /// </summary>
        string IUnitizedValue.Suffix
        {
            get
            {
                return Suffix;
            }
        }

        /// <summary>
        /// Indicates if the value represents a mathematically valid object. Length should be a real number.
        /// </summary>
        public bool IsValid
        {
            get
            {
                // Only NaN counts as invalid. Positive or negative infinity and negative lengths
                // all pass. Dividing zero by zero in Divide is one way to reach NaN.
                return !Double.IsNaN(this.Value);
            }
        }

        /// <summary>
        /// Gets the concrete, interface type of the <see cref="Yard"/> class.
        /// </summary>
        public Type CategoryType
        {
            get
            {
                // Both Yard and Mile report ILength here, so this value groups them into one
                // category rather than naming the concrete unit.
                return _categroyType;
            }
        }

        /// <summary>
        /// Converts from the current units to the fundamental <see href="https://en.wikipedia.org/wiki/International_System_of_Units">SI type</see> (<see href="https://en.wikipedia.org/wiki/Metre">meters</see>).
        /// </summary>
        /// <param name="value"></param>
        public static double ConvertToSystemUnit(double value)
        {
            // This is exact by definition: 1 yd = 0.9144 m, so 2 yd gives 1.8288 m. Every
            // cross-unit conversion and comparison in this type goes through this factor.
            return value * .9144;

        }

        /// <summary>
        /// Converts from the fundamental <see href="https://en.wikipedia.org/wiki/International_System_of_Units">SI type</see> (<see href="https://en.wikipedia.org/wiki/Metre">meters</see>) to the current unit.
        /// </summary>
        /// <param name="value"></param>
        public static double ConvertFromSystemUnit(double value)
        {
            // This is the inverse of ConvertToSystemUnit, so 1.8288 m gives 2 yd. A round trip
            // through both can differ from the starting value in the last bits, because 0.9144 has
            // no exact binary form.
            return value / .9144;
        }

        /// <summary>
        /// Converts from the current units to the fundamental <see href="https://en.wikipedia.org/wiki/International_System_of_Units">SI type</see> (<see href="https://en.wikipedia.org/wiki/Metre">meters</see>).
        /// </summary>
        public double ConvertToSystemUnitFromInstance(double value)
        {
            // These instance wrappers let code holding only a value reach the static conversions.
            // They ignore this instance's Value.
            return ConvertToSystemUnit(value);
        }

        /// <summary>
        /// Converts from the fundamental <see href="https://en.wikipedia.org/wiki/International_System_of_Units">SI type</see> (<see href="https://en.wikipedia.org/wiki/Metre">meters</see>) to the current unit.
        /// </summary>
        public double ConvertFromSystemUnitFromInstance(double value)
        {
            return ConvertFromSystemUnit(value);
        }

        /// <summary>
        /// Implicitly converts a double to the current class.
        /// </summary>
        /// <param name="number">Value to convert to current unit class.</param>
        public static implicit operator Yard(double number)
        {
            // Any plain number becomes that many yards with no unit check, so passing 5 where
            // metres were meant yields 5 yd, not 5 m.
            return new Yard(number);
        }

        /// <summary>
        /// Sets the object value in nanometers.
        /// </summary>
        public static explicit operator Nanometer(Yard measurement)
        {
            // Every explicit conversion goes through metres: Value is multiplied by 0.9144, then
            // the target's own ConvertFromSystemUnit is applied. A new unit needs its own operator
            // following the same pattern.
            return new Nanometer(Nanometer.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        /// <summary>
        /// Sets the object value in micrometers.
        /// </summary>
        public static explicit operator Micrometer(Yard measurement)
        {
            return new Micrometer(Micrometer.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        /// <summary>
        /// Sets the object value in millimeters.
        /// </summary>
        public static explicit operator Millimetre(Yard measurement)
        {
            return new Millimetre(Millimetre.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        /// <summary>
        /// Sets the object value in centimeters.
        /// </summary>
        public static explicit operator Centimetre(Yard measurement)
        {
            return new Centimetre(Centimetre.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        /// <summary>
        /// Sets the object value in decimeters.
        /// </summary>
        public static explicit operator Decimetre(Yard measurement)
        {
            return new Decimetre(Decimetre.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        /// <summary>
        /// Sets the object value in meters.
        /// </summary>
        public static explicit operator Metre(Yard measurement)
        {
            return new Metre(Metre.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        /// <summary>
        /// Sets the object value in dekameters.
        /// </summary>
        public static explicit operator Decametre(Yard measurement)
        {
            return new Decametre(Decametre.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        /// <summary>
        /// Sets the object value in hectometers.
        /// </summary>
        public static explicit operator Hectometre(Yard measurement)
        {
            return new Hectometre(Hectometre.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        /// <summary>
        /// Sets the object value in kilometers.
        /// </summary>
        public static explicit operator Kilometre(Yard measurement)
        {
            return new Kilometre(Kilometre.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        /// <summary>
        /// Sets the object value in thous.
        /// </summary>
        public static explicit operator Thou(Yard measurement)
        {
            return new Thou(Thou.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        /// <summary>
        /// Sets the object value in inches.
        /// </summary>
        public static explicit operator Inch(Yard measurement)
        {
            return new Inch(Inch.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        /// <summary>
        /// Sets the object value in feet.
        /// </summary>
        public static explicit operator Foot(Yard measurement)
        {
            return new Foot(Foot.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        /// <summary>
        /// Sets the object value in miles.
        /// </summary>
        public static explicit operator Mile(Yard measurement)
        {
            // For example, 1760 yd gives 1609.344 m, which Mile turns into 1 mi, subject to
            // floating-point rounding.
            return new Mile(Mile.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        /// <summary>
        /// Sets the object value in nautical miles.
        /// </summary>
        public static explicit operator NauticalMile(Yard measurement)
        {
            return new NauticalMile(NauticalMile.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        /// <summary>
        /// Unitary plus operator.
        /// </summary>
        public static Yard operator +(Yard object1)
        {
            // Yard is a struct, so returning the argument hands back a copy.
            return object1;
        }

        /// <summary>
        /// Unitary minus operator.
        /// </summary>
        public static Yard operator -(Yard object1)
        {
            // Negation keeps the unit. Negative lengths are allowed and still count as valid.
            return new Yard(-object1.Value);
        }

        /// <summary>
        /// Compute the equivalent value in system units.
        /// </summary>
        public double InSystemUnits()
        {
            // Metres are the common scale on which the ILength arithmetic and CompareTo operate.
            return Yard.ConvertToSystemUnit(Value);
        }

        /// <summary>
        /// Creates a clone of the current type with the new assigned value.
        /// </summary>
        /// <param name="newValue">Value to be assigned to the new object.</param>
        /// <returns>A new object with the specified value.</returns>
        public Yard ReassignClone(double newValue)
        {
            return new Yard(newValue);
        }

        /// <summary>
        /// Creates a deep copy of the current object.
        /// </summary>
        public Yard Clone()
        {
            // Value is the only instance state, so a new struct with the same Value is a full
            // copy.
            return new Yard(this.Value);
        }

        IUnitizedValue IUnitizedValue.ReassignClone(double newValue)
        {
            return this.ReassignClone(newValue);
        }

        IUnitizedValue IUnitizedValue.Clone()
        {
            return this.Clone();
        }

        /// <summary>
        /// Constructs a string representation of the <see cref="Yard"/> object.
        /// </summary>
        /// <returns>Returns the measurement value with the suffix for <see cref="Yard"/>.</returns>
        public override string ToString()
        {
            // InvariantCulture keeps the decimal separator a dot whatever the thread's culture is,
            // so 1.5 prints as "1.5 yd".
            return this.Value.ToString(CultureInfo.InvariantCulture) + " " + Yard.Suffix;
        }

        /// <summary>
        /// Constructs a string representation of the <see cref="Yard"/> object.
        /// </summary>
        /// <returns>Returns the measurement value with the suffix for <see cref="Yard"/>.</returns>
        public string ToString(int decimalPlaces)
        {
            double value = this.Value;
            // Each '#' digit drops trailing zeros, and the separator is dropped when no digits
            // follow it. With 2 places, 1.5 prints "1.5 yd", 2 prints "2 yd" and 1.236 rounds to
            // "1.24 yd". A decimalPlaces of zero or less gives a whole number.
            var format = decimalPlaces > 0 ? "#0." + new string('#', decimalPlaces) : "#0";

            // No culture is passed here, so the current thread culture picks the decimal
            // separator, unlike the parameterless ToString.
            return value.ToString(format) + " " + Yard.Suffix;
        }

        IUnitizedValue IUnitizedValue.Add(IUnitizedValue addend)
        {
            // ILength is tested first, so a value implementing both ILength and IAbsolute is added
            // as a length. Both sides are summed in metres and converted back. For example, 1 yd
            // plus a Metre of 1 gives 1.9144 m, about 2.0936 yd.
            if (addend is ILength)
            { return this.ReassignClone(ConvertFromSystemUnit(this.InSystemUnits() + addend.InSystemUnits())); }

            // An IAbsolute addend is treated as a bare number of yards: its Value is added with no
            // conversion.
            if (addend is IAbsolute)
            { return this.ReassignClone(this.Value + addend.Value); }

            // Any other kind of value is rejected with ArgumentInvalidAlert rather than converted.
            throw new ArgumentInvalidAlert("Incompatible units.", string.Format("{0} cannot be added to {1}.", addend, this));
        }

        IUnitizedValue IUnitizedValue.Subtract(IUnitizedValue subtrahend)
        {
            // The result is this minus the subtrahend, taken in metres and then converted back to
            // yards.
            if (subtrahend is ILength)
            { return this.ReassignClone(ConvertFromSystemUnit(this.InSystemUnits() - subtrahend.InSystemUnits())); }

            // As in Add, an IAbsolute value is taken as a bare number of yards.
            if (subtrahend is IAbsolute)
            { return this.ReassignClone(this.Value - subtrahend.Value); }

            throw new ArgumentInvalidAlert("Incompatible units.", string.Format("{0} cannot be subtracted from {1}.", subtrahend, this));
        }

        IUnitizedValue IUnitizedValue.Multiply(double multiplier)
        {
            return this.Multiply(multiplier);
        }

        IUnitizedValue IUnitizedValue.Divide(double divisor)
        {
            return this.Divide(divisor);
        }

        /// <summary>
        /// Adds two objects of the same type. Set this instance equal to the value.
        /// </summary>
        /// <param name="addend">Number to be added to this object.</param>
        /// <returns>A clone of this object with the new value.</returns>
        public Yard Add(Yard addend)
        {
            // Both operands are in yards, so their raw values add with no conversion.
            return this.ReassignClone(this.Value + addend.Value);
        }

        /// <summary>
        /// Subtracts two objects of the same type. Set this instance equal to the value.
        /// </summary>
        /// <param name="subtrahend">Number to be subtracted from this object.</param>
        /// <returns>A clone of this object with the new value.</returns>
        public Yard Subtract(Yard subtrahend)
        {
            return this.ReassignClone(this.Value - subtrahend.Value);
        }


        /// <summary>
        /// Multiplies an object by a unitless number.
        /// </summary>
        /// <param name="multiplier">Number to multiply this object's value by.</param>
        /// <returns>A clone of this object with the new value.</returns>
        public Yard Multiply(double multiplier)
        {
            // Scaling by a unitless number keeps the unit.
            return this.ReassignClone(this.Value * multiplier);
        }


        /// <summary>
        /// Divides an object by a unitless number.
        /// </summary>
        /// <param name="divisor">Number to divide this object's value by.</param>
        /// <returns>A clone of this object with the new value.</returns>
        public Yard Divide(double divisor)
        {
            // Division by zero follows IEEE rules. A nonzero value gives an infinity, which
            // IsValid accepts, and zero gives NaN, which IsValid rejects.
            return this.ReassignClone(this.Value / divisor);
        }

        /// <summary>
        /// Returns true if the values of two objects are equal within an epsilon neighborhood.
        /// </summary>
        /// <remarks>
        /// Objects as least as large as 10^(-15). The tolerance neighborhood
        /// is relative in size to the numbers being tested. For example, a
        /// temperature of 500&nbsp;K is within the tolerance of 500&nbsp;K
        /// + 1x10<sup>-13</sup>&nbsp;K but is not within the tolerance of
        /// 100&nbsp;K + 1x10<sup>-13</sup>&nbsp;K.
        /// </remarks>
        /// <returns>True if the relative tolerance on their difference is less than the epsilon neighborhood.</returns>
        public bool Equals(double testValue)
        {
            // This compares raw yard values within Length.DefaultEpsilon, as judged by
            // Precision.AlmostEqual. The caller must pass testValue already in yards.
            return Precision.AlmostEqual(this.Value, testValue, Length.DefaultEpsilon);
        }

        /// <summary>
        /// Returns false if the values of two objects are equal within an epsilon neighborhood.
        /// </summary>
        /// <remarks>
        /// Objects as least as large as 10^(-15). The tolerance neighborhood
        /// is relative in size to the numbers being tested. For example, a
        /// temperature of 500&nbsp;K is within the tolerance of 500&nbsp;K
        /// + 1x10<sup>-13</sup>&nbsp;K but is not within the tolerance of
        /// 100&nbsp;K + 1x10<sup>-13</sup>&nbsp;K.
        /// </remarks>
        /// <returns>True if the relative tolerance on their difference is not less than the epsilon neighborhood.</returns>
        public bool NotEqual(double testValue)
        {
            return !Equals(testValue);
        }

        /// <summary>
        /// Returns true if the current objects value is less than the <paramref name="testValue"/> value.
        /// </summary>
        public bool LessThan(double testValue)
        {
            // This is a strict test with no tolerance. A value a hair below testValue is LessThan
            // it and also Equals it.
            return this.Value < testValue;
        }

        /// <summary>
        /// Returns true if the current objects value is less than or AlmostEqual to the <paramref name="testValue"/> value.
        /// </summary>
        public bool LessThanOrEqual(double testValue)
        {
            // The tolerant Equals is checked only when the strict test fails. Values just above
            // testValue but within tolerance therefore still count as less-or-equal.
            if (this.LessThan(testValue) is false)
            {
                return this.Equals(testValue);
            }

            return true;
        }

        /// <summary>
        /// Returns true if the current objects value is greater than the <paramref name="testValue"/> value.
        /// </summary>
        public bool GreaterThan(double testValue)
        {
            return this.Value > testValue;
        }

        /// <summary>
        /// Returns true if the current objects value is greater than or AlmostEqual to the <paramref name="testValue"/> value.
        /// </summary>
        public bool GreaterThanOrEqual(double testValue)
        {
            // This mirrors LessThanOrEqual: values just below testValue but within tolerance count
            // as greater-or-equal.
            if (this.GreaterThan(testValue) is false)
            {
                return this.Equals(testValue);
            }

            return true;
        }

        /// <summary>
        /// Returns true if the values of two objects of the same type are equal within an epsilon neighborhood.
        /// </summary>
        /// <remarks>
        /// Objects as least as large as 10^(-15). The tolerance neighborhood
        /// is relative in size to the numbers being tested. For example, a
        /// temperature of 500&nbsp;K is within the tolerance of 500&nbsp;K
        /// + 1x10<sup>-13</sup>&nbsp;K but is not within the tolerance of
        /// 100&nbsp;K + 1x10<sup>-13</sup>&nbsp;K.
        /// </remarks>
        /// <returns>True if the relative tolerance on their difference is less than the epsilon neighborhood.</returns>
        public bool Equals(Yard testValue)
        {
            return this.Equals(testValue.Value);
        }

        /// <summary>
        /// Returns false if the values of two objects of the same type are equal within an epsilon neighborhood.
        /// </summary>
        /// <remarks>
        /// Objects as least as large as 10^(-15). The tolerance neighborhood
        /// is relative in size to the numbers being tested. For example, a
        /// temperature of 500&nbsp;K is within the tolerance of 500&nbsp;K
        /// + 1x10<sup>-13</sup>&nbsp;K but is not within the tolerance of
        /// 100&nbsp;K + 1x10<sup>-13</sup>&nbsp;K.
        /// </remarks>
        /// <returns>True if the relative tolerance on their difference is not less than the epsilon neighborhood.</returns>
        public bool NotEqual(Yard testValue)
        {
            return !this.Equals(testValue);
        }

        /// <summary>
        /// Returns true if the value of the current object is less than the value of testValue. Tolerance is not considered in the comparison.
        /// </summary>
        public bool LessThan(Yard testValue)
        {
            return this.LessThan(testValue.Value);
        }

        /// <summary>
        /// Returns true if the value of the current object is less than or equal to the value of testValue. Tolerance is considered in the comparison.
        /// </summary>
        public bool LessThanOrEqual(Yard testValue)
        {
            return this.LessThanOrEqual(testValue.Value);
        }

        /// <summary>
        /// Returns true if the value of the current object is greater than the value of testValue. Tolerance is not considered in the comparison.
        /// </summary>
        public bool GreaterThan(Yard testValue)
        {
            return this.GreaterThan(testValue.Value);
        }

        /// <summary>
        /// Returns true if the value of the current object is greater than or equal to the value of testValue. Tolerance is considered in the comparison.
        /// </summary>
        public bool GreaterThanOrEqual(Yard testValue)
        {
            return this.GreaterThanOrEqual(testValue.Value);
        }

        /// <summary>
        /// Returns true if the values of two unitized objects within an epsilon neighborhood.
        /// </summary>
        /// <remarks>
        /// Objects as least as large as 10^(-15). The tolerance neighborhood
        /// is relative in size to the numbers being tested. For example, a
        /// temperature of 500&nbsp;K is within the tolerance of 500&nbsp;K
        /// + 1x10<sup>-13</sup>&nbsp;K but is not within the tolerance of
        /// 100&nbsp;K + 1x10<sup>-13</sup>&nbsp;K.
        /// </remarks>
        /// <returns>True if the relative tolerance on their difference is less than the epsilon neighborhood.</returns>
        public bool Equals(ILength value)
        {
            // The other length is converted into yards before the tolerant comparison, so the
            // tolerance applies on the yard scale. A null value throws NullReferenceException.
            return this.Equals(ConvertFromSystemUnit(value.InSystemUnits()));
        }

        /// <inheritdoc/>
        public bool Equals(IUnitizedValue value)
        {
            // The value must be an ILength. Any other IUnitizedValue fails the cast with
            // InvalidCastException, and null throws when InSystemUnits is called. The same holds
            // for the IUnitizedValue comparison overloads below.
            return this.Equals((Yard)ConvertFromSystemUnit(((ILength)value).InSystemUnits()));
        }

        /// <inheritdoc/>
        public bool NotEqual(IUnitizedValue value)
        {
            return !this.Equals((Yard)ConvertFromSystemUnit(((ILength)value).InSystemUnits()));
        }

        /// <inheritdoc/>
        public bool LessThan(IUnitizedValue value)
        {
            return this.LessThan((Yard)ConvertFromSystemUnit(((ILength)value).InSystemUnits()));
        }

        /// <inheritdoc/>
        public bool LessThanOrEqual(IUnitizedValue value)
        {
            return this.LessThanOrEqual((Yard)ConvertFromSystemUnit(((ILength)value).InSystemUnits()));
        }

        /// <inheritdoc/>
        public bool GreaterThan(IUnitizedValue value)
        {
            return this.GreaterThan((Yard)ConvertFromSystemUnit(((ILength)value).InSystemUnits()));
        }

        /// <inheritdoc/>
        public bool GreaterThanOrEqual(IUnitizedValue value)
        {
            return this.GreaterThanOrEqual((Yard)ConvertFromSystemUnit(((ILength)value).InSystemUnits()));
        }



        /// <inheritdoc/>
        public int CompareTo(object other)
        {
            // Objects that are not ILength throw InvalidCastException, and null throws
            // NullReferenceException in CompareTo(ILength).
            return CompareTo((ILength)other);
        }

        /// <inheritdoc/>
        public int CompareTo(Yard other)
        {
            // The cast boxes this Yard as an ILength, so one metre-based comparison serves every
            // CompareTo overload.
            return CompareTo((ILength)other);
        }

        /// <inheritdoc/>
        public int CompareTo(ILength other)
        {
            // The comparison runs in metres with Length.DefaultEpsilon, so nearly equal lengths in
            // different units return 0. Unlike Equals, this applies the tolerance on the metre
            // scale.
            return Precision.CompareTo(this.InSystemUnits(), other.InSystemUnits(), Length.DefaultEpsilon);
        }

        /// <summary>
        /// This is initialized once per type and shared by every instance.
        /// </summary>
        private static readonly Type _categroyType = typeof(ILength);
    }
}
