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
    /// A mile. A unit length of <href="https://en.wikipedia.org/wiki/Mile">5&nbsp;280 feet or exactly 1&nbsp;609.344&nbsp;meters</href>, approximately 1&nbsp;609.344&nbsp;meters or 0.868976&nbsp;nautical miles.
    /// </summary>
    [DataContract]
    public struct Mile : IComparable, IUnitizedValue, ILength, IEquatable<ILength>, IComparable<ILength>, IEquatable<Mile>, IComparable<Mile>
    {
        /// <summary>
        /// Creates a variable representing a certain <see cref="Value"/> in miles. 1&nbsp;mile is the same as 5&nbsp;280 feet or exactly 1&nbsp;609.344&nbsp;meters, around 1&nbsp;609.344&nbsp;meters or 0.868976&nbsp;nautical miles.
        /// </summary>
        /// <param name="value">Value in miles.</param>
        [JsonConstructor]
        public Mile(double value)
        {
            // Any double is accepted, including negative, infinite and NaN values; only IsValid
            // looks at it afterwards. Newtonsoft.Json deserializes through this constructor and
            // matches the "value" parameter to the serialized Value member by name, so renaming
            // either one stops round-tripping.
            Value = value;
        }

        /// <summary>
        /// Creates a <see cref="Mile"/> value from an <see cref="ILength"/>.
        /// </summary>
        public Mile(ILength measurement)
        {
            // The source length is read in metres and divided by 1609.344. For example, a Yard of
            // 1760 gives 1609.344 m and so 1 mi, give or take floating-point rounding. A null
            // measurement throws NullReferenceException here.
            Value = (double)(Mile.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        /// <summary>
        /// Unit quantity.
        /// </summary>
        [DataMember]
        public double Value { readonly get; private set; }

        /// <summary>
        /// Suffix for instances of type <see cref="Mile"/>.
        /// </summary>
        public static string Suffix
        {
            get
            {
                // Both ToString overloads append this symbol after a space, and
                // IUnitizedValue.Suffix returns it too.
                return "mi";
            }
        }

        /// <summary>
        /// Forwards to the static Suffix so that code holding only an IUnitizedValue still gets
        /// "mi".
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
        /// Gets the concrete, interface type of the <see cref="Mile"/> class.
        /// </summary>
        public Type CategoryType
        {
            get
            {
                // Both Mile and Yard report ILength here, so this value groups them into one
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
            // This is exact by definition: 1 mi = 1609.344 m, so 0.5 mi gives 804.672 m. Every
            // cross-unit conversion and comparison in this type goes through this factor.
            return value * 1609.344;

        }

        /// <summary>
        /// Converts from the fundamental <see href="https://en.wikipedia.org/wiki/International_System_of_Units">SI type</see> (<see href="https://en.wikipedia.org/wiki/Metre">meters</see>) to the current unit.
        /// </summary>
        /// <param name="value"></param>
        public static double ConvertFromSystemUnit(double value)
        {
            // This is the inverse of ConvertToSystemUnit, so 804.672 m gives 0.5 mi. A round trip
            // through both can differ from the starting value in the last bits, because 1609.344
            // has no exact binary form.
            return value / 1609.344;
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
        public static implicit operator Mile(double number)
        {
            // Any plain number becomes that many miles with no unit check, so passing 5 where
            // kilometres were meant yields 5 mi, not 5 km.
            return new Mile(number);
        }

        /// <summary>
        /// Sets the object value in nanometers.
        /// </summary>
        public static explicit operator Nanometer(Mile measurement)
        {
            // Every explicit conversion goes through metres: Value is multiplied by 1609.344, then
            // the target's own ConvertFromSystemUnit is applied. A new unit needs its own operator
            // following the same pattern.
            return new Nanometer(Nanometer.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        /// <summary>
        /// Sets the object value in micrometers.
        /// </summary>
        public static explicit operator Micrometer(Mile measurement)
        {
            return new Micrometer(Micrometer.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        /// <summary>
        /// Sets the object value in millimeters.
        /// </summary>
        public static explicit operator Millimetre(Mile measurement)
        {
            return new Millimetre(Millimetre.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        /// <summary>
        /// Sets the object value in centimeters.
        /// </summary>
        public static explicit operator Centimetre(Mile measurement)
        {
            return new Centimetre(Centimetre.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        /// <summary>
        /// Sets the object value in decimeters.
        /// </summary>
        public static explicit operator Decimetre(Mile measurement)
        {
            return new Decimetre(Decimetre.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        /// <summary>
        /// Sets the object value in meters.
        /// </summary>
        public static explicit operator Metre(Mile measurement)
        {
            return new Metre(Metre.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        /// <summary>
        /// Sets the object value in dekameters.
        /// </summary>
        public static explicit operator Decametre(Mile measurement)
        {
            return new Decametre(Decametre.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        /// <summary>
        /// Sets the object value in hectometers.
        /// </summary>
        public static explicit operator Hectometre(Mile measurement)
        {
            return new Hectometre(Hectometre.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        /// <summary>
        /// Sets the object value in kilometers.
        /// </summary>
        public static explicit operator Kilometre(Mile measurement)
        {
            return new Kilometre(Kilometre.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        /// <summary>
        /// Sets the object value in thous.
        /// </summary>
        public static explicit operator Thou(Mile measurement)
        {
            return new Thou(Thou.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        /// <summary>
        /// Sets the object value in inches.
        /// </summary>
        public static explicit operator Inch(Mile measurement)
        {
            return new Inch(Inch.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        /// <summary>
        /// Sets the object value in feet.
        /// </summary>
        public static explicit operator Foot(Mile measurement)
        {
            return new Foot(Foot.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        /// <summary>
        /// Sets the object value in yards.
        /// </summary>
        public static explicit operator Yard(Mile measurement)
        {
            // For example, 1 mi gives 1609.344 m, and dividing by 0.9144 gives 1760 yd, subject to
            // floating-point rounding.
            return new Yard(Yard.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        /// <summary>
        /// Sets the object value in nautical miles.
        /// </summary>
        public static explicit operator NauticalMile(Mile measurement)
        {
            return new NauticalMile(NauticalMile.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        /// <summary>
        /// Unitary plus operator.
        /// </summary>
        public static Mile operator +(Mile object1)
        {
            // Mile is a struct, so returning the argument hands back a copy.
            return object1;
        }

        /// <summary>
        /// Unitary minus operator.
        /// </summary>
        public static Mile operator -(Mile object1)
        {
            // Negation keeps the unit. Negative lengths are allowed and still count as valid.
            return new Mile(-object1.Value);
        }

        /// <summary>
        /// Compute the equivalent value in system units.
        /// </summary>
        public double InSystemUnits()
        {
            // Metres are the common scale on which the ILength arithmetic and CompareTo operate.
            return Mile.ConvertToSystemUnit(Value);
        }

        /// <summary>
        /// Creates a clone of the current type with the new assigned value.
        /// </summary>
        /// <param name="newValue">Value to be assigned to the new object.</param>
        /// <returns>A new object with the specified value.</returns>
        public Mile ReassignClone(double newValue)
        {
            return new Mile(newValue);
        }

        /// <summary>
        /// Creates a deep copy of the current object.
        /// </summary>
        public Mile Clone()
        {
            // Value is the only instance state, so a new struct with the same Value is a full
            // copy.
            return new Mile(this.Value);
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
        /// Constructs a string representation of the <see cref="Mile"/> object.
        /// </summary>
        /// <returns>Returns the measurement value with the suffix for <see cref="Mile"/>.</returns>
        public override string ToString()
        {
            // InvariantCulture keeps the decimal separator a dot whatever the thread's culture is,
            // so 2.5 prints as "2.5 mi".
            return this.Value.ToString(CultureInfo.InvariantCulture) + " " + Mile.Suffix;
        }

        /// <summary>
        /// Constructs a string representation of the <see cref="Mile"/> object.
        /// </summary>
        /// <returns>Returns the measurement value with the suffix for <see cref="Mile"/>.</returns>
        public string ToString(int decimalPlaces)
        {
            double value = this.Value;
            // Each '#' digit drops trailing zeros, and the separator is dropped when no digits
            // follow it. With 1 place, 2.26 prints "2.3 mi" and 3 prints "3 mi". A decimalPlaces
            // of zero or less gives a whole number.
            var format = decimalPlaces > 0 ? "#0." + new string('#', decimalPlaces) : "#0";

            // No culture is passed here, so the current thread culture picks the decimal
            // separator, unlike the parameterless ToString.
            return value.ToString(format) + " " + Mile.Suffix;
        }

        IUnitizedValue IUnitizedValue.Add(IUnitizedValue addend)
        {
            // ILength is tested first, so a value implementing both ILength and IAbsolute is added
            // as a length. Both sides are summed in metres and converted back. For example, 1 mi
            // plus a Metre of 1 gives 1610.344 m, about 1.000621 mi.
            if (addend is ILength)
            { return this.ReassignClone(ConvertFromSystemUnit(this.InSystemUnits() + addend.InSystemUnits())); }

            // An IAbsolute addend is treated as a bare number of miles: its Value is added with no
            // conversion.
            if (addend is IAbsolute)
            { return this.ReassignClone(this.Value + addend.Value); }

            // Any other kind of value is rejected with ArgumentInvalidAlert rather than converted.
            throw new ArgumentInvalidAlert("Incompatible units.", string.Format("{0} cannot be added to {1}.", addend, this));
        }

        IUnitizedValue IUnitizedValue.Subtract(IUnitizedValue subtrahend)
        {
            // The result is this minus the subtrahend, taken in metres and then converted back to
            // miles.
            if (subtrahend is ILength)
            { return this.ReassignClone(ConvertFromSystemUnit(this.InSystemUnits() - subtrahend.InSystemUnits())); }

            // As in Add, an IAbsolute value is taken as a bare number of miles.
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
        public Mile Add(Mile addend)
        {
            // Both operands are in miles, so their raw values add with no conversion.
            return this.ReassignClone(this.Value + addend.Value);
        }

        /// <summary>
        /// Subtracts two objects of the same type. Set this instance equal to the value.
        /// </summary>
        /// <param name="subtrahend">Number to be subtracted from this object.</param>
        /// <returns>A clone of this object with the new value.</returns>
        public Mile Subtract(Mile subtrahend)
        {
            return this.ReassignClone(this.Value - subtrahend.Value);
        }


        /// <summary>
        /// Multiplies an object by a unitless number.
        /// </summary>
        /// <param name="multiplier">Number to multiply this object's value by.</param>
        /// <returns>A clone of this object with the new value.</returns>
        public Mile Multiply(double multiplier)
        {
            // Scaling by a unitless number keeps the unit.
            return this.ReassignClone(this.Value * multiplier);
        }


        /// <summary>
        /// Divides an object by a unitless number.
        /// </summary>
        /// <param name="divisor">Number to divide this object's value by.</param>
        /// <returns>A clone of this object with the new value.</returns>
        public Mile Divide(double divisor)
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
            // This compares raw mile values within Length.DefaultEpsilon, as judged by
            // Precision.AlmostEqual. The caller must pass testValue already in miles.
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
        public bool Equals(Mile testValue)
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
        public bool NotEqual(Mile testValue)
        {
            return !this.Equals(testValue);
        }

        /// <summary>
        /// Returns true if the value of the current object is less than the value of testValue. Tolerance is not considered in the comparison.
        /// </summary>
        public bool LessThan(Mile testValue)
        {
            return this.LessThan(testValue.Value);
        }

        /// <summary>
        /// Returns true if the value of the current object is less than or equal to the value of testValue. Tolerance is considered in the comparison.
        /// </summary>
        public bool LessThanOrEqual(Mile testValue)
        {
            return this.LessThanOrEqual(testValue.Value);
        }

        /// <summary>
        /// Returns true if the value of the current object is greater than the value of testValue. Tolerance is not considered in the comparison.
        /// </summary>
        public bool GreaterThan(Mile testValue)
        {
            return this.GreaterThan(testValue.Value);
        }

        /// <summary>
        /// Returns true if the value of the current object is greater than or equal to the value of testValue. Tolerance is considered in the comparison.
        /// </summary>
        public bool GreaterThanOrEqual(Mile testValue)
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
            // The other length is converted into miles before the tolerant comparison, so the
            // tolerance applies on the mile scale. A null value throws NullReferenceException.
            return this.Equals(ConvertFromSystemUnit(value.InSystemUnits()));
        }

        /// <inheritdoc/>
        public bool Equals(IUnitizedValue value)
        {
            // The value must be an ILength. Any other IUnitizedValue fails the cast with
            // InvalidCastException, and null throws when InSystemUnits is called. The same holds
            // for the IUnitizedValue comparison overloads below.
            return this.Equals((Mile)ConvertFromSystemUnit(((ILength)value).InSystemUnits()));
        }

        /// <inheritdoc/>
        public bool NotEqual(IUnitizedValue value)
        {
            return !this.Equals((Mile)ConvertFromSystemUnit(((ILength)value).InSystemUnits()));
        }

        /// <inheritdoc/>
        public bool LessThan(IUnitizedValue value)
        {
            return this.LessThan((Mile)ConvertFromSystemUnit(((ILength)value).InSystemUnits()));
        }

        /// <inheritdoc/>
        public bool LessThanOrEqual(IUnitizedValue value)
        {
            return this.LessThanOrEqual((Mile)ConvertFromSystemUnit(((ILength)value).InSystemUnits()));
        }

        /// <inheritdoc/>
        public bool GreaterThan(IUnitizedValue value)
        {
            return this.GreaterThan((Mile)ConvertFromSystemUnit(((ILength)value).InSystemUnits()));
        }

        /// <inheritdoc/>
        public bool GreaterThanOrEqual(IUnitizedValue value)
        {
            return this.GreaterThanOrEqual((Mile)ConvertFromSystemUnit(((ILength)value).InSystemUnits()));
        }



        /// <inheritdoc/>
        public int CompareTo(object other)
        {
            // Objects that are not ILength throw InvalidCastException, and null throws
            // NullReferenceException in CompareTo(ILength).
            return CompareTo((ILength)other);
        }

        /// <inheritdoc/>
        public int CompareTo(Mile other)
        {
            // The cast boxes this Mile as an ILength, so one metre-based comparison serves every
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
