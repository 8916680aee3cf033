using MathNet.Numerics;
using System;
using System.Globalization;
using System.Runtime.Serialization;

namespace RENDALOR.Units.Time
{
    /// <summary>
    /// Represents a quantity of time in terms of hours.
    /// </summary>
    [DataContract]
    public struct Hours : IComparable, IUnitizedValue, IEquatable<ITime>, IComparable<ITime>, ITime, IEquatable<Hours>, IComparable<Hours>
    {
        #region Fields (2) 

        /// <summary>
        /// Shared by every instance. Hours reports the same typeof(ITime) category as Seconds and
        /// Minutes, which lets code treat them as one kind of quantity.
        /// </summary>
        private static readonly Type _categroyType = typeof(ITime);

        /// <summary>
        /// Holds the amount in hours as given, not in seconds. A default-constructed Hours is 0 h.
        /// </summary>
        private Double _value;

        #endregion Fields 

        #region Constructors (2) 

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="value">The initial numeric value of this time quantity in its un-converted form.</param>
        [Newtonsoft.Json.JsonConstructor()]
        public Hours(Double value)
        {
            // Stores the number unchanged as hours. Newtonsoft.Json calls this constructor when
            // deserializing, so a serialized Value is read as hours.
            _value = value;
        }

        /// <summary>
        /// Copy Constructor.
        /// </summary>
        public Hours(ITime measurement)
        {
            // Converts through seconds. 90 min has a system value of 5400, and 5400 / 60 / 60
            // gives 1.5 h. A null measurement throws NullReferenceException.
            _value = ConvertFromSystemUnit(measurement.InSystemUnits());
        }
            
        #endregion Constructors 

        #region Properties (3) 

        /// <summary>
        /// Only the property carries DataMember, so the data contract stores the number in hours
        /// under the name Value, without the unit.
        /// </summary>
        [DataMember]
        public Double Value
        {
            get { return _value; }
            // Private, so the amount stays fixed after construction in normal use.
            // DataContractSerializer can still assign it when it deserializes.
            private set { _value = value; }
        }

        /// <summary>
        /// Static, so it can be read without an instance. The explicit IUnitizedValue.Suffix
        /// forwards to it.
        /// </summary>
        public static string Suffix => "h";

        #endregion Properties 

        #region Functions (4)

        /// <summary>
        /// Converts a value to SI units based on a provided parameter.  This function is best called from within another unit class's conversions.
        /// </summary>
        public static Double ConvertToSystemUnit(Double value) => value * 60 * 60;

        /// <summary>
        /// Converts a value from SI units based on a provided parameter.  This function is best called from within another unit class's conversions.
        /// </summary>
        public static Double ConvertFromSystemUnit(Double value) => value / 60 / 60;

        /// <summary>
        /// Converts a value to SI units based on a provided parameter.  This function is best called from within another unit class's conversions.
        /// </summary>
        public Double ConvertToSystemUnitFromInstance(Double value) => ConvertToSystemUnit(value);

        /// <summary>
        /// Converts a value from SI units based on a provided parameter.  This function is best called from within another unit class's conversions.
        /// </summary>
        public Double ConvertFromSystemUnitFromInstance(Double value) => ConvertFromSystemUnit(value);

        #endregion Functions 

        #region Operators (8) 

        // Conversions

        /// <summary>
        /// Implicit conversion from primative value to class.
        /// </summary>
        public static implicit operator Hours(double number) => new Hours(number);

        /// <summary>
        /// Explicit conversion from standard unit class to another.
        /// </summary>
        public static explicit operator Nanoseconds(Hours measurement) => new Nanoseconds(Nanoseconds.ConvertFromSystemUnit(measurement.InSystemUnits()));

        /// <summary>
        /// Explicit conversion from standard unit class to another.
        /// </summary>
        public static explicit operator Microseconds(Hours measurement) => new Microseconds(Microseconds.ConvertFromSystemUnit(measurement.InSystemUnits()));

        /// <summary>
        /// Explicit conversion from standard unit class to another.
        /// </summary>
        public static explicit operator Milliseconds(Hours measurement) => new Milliseconds(Milliseconds.ConvertFromSystemUnit(measurement.InSystemUnits()));

        /// <summary>
        /// Explicit conversion from standard unit class to another.
        /// </summary>
        public static explicit operator Seconds(Hours measurement) => new Seconds(Seconds.ConvertFromSystemUnit(measurement.InSystemUnits()));

        /// <summary>
        /// Explicit conversion from standard unit class to another.
        /// </summary>
        public static explicit operator Minutes(Hours measurement) => new Minutes(Minutes.ConvertFromSystemUnit(measurement.InSystemUnits()));

        /// <summary>
        /// Explicit conversion from standard unit class to another.
        /// </summary>
        public static explicit operator Days(Hours measurement) => new Days(Days.ConvertFromSystemUnit(measurement.InSystemUnits()));

        // Unary operators

        public static Hours operator +(Hours object1) => object1;

        /// <summary>
        /// The result stays in hours: -(0.5 h) is -0.5 h, or -1800 s in the system unit.
        /// </summary>
        public static Hours operator -(Hours object1) => new Hours(-object1.Value);

        #endregion Operators 

        #region Interface Implementations (4) 

        #region ITime

        /// <summary>
        /// Converts the value in this class' unit to the equivalent value with the new units.
        /// </summary>
        public double InSystemUnits() => ConvertToSystemUnit(Value);

        /// <inheritdoc cref="IUnitizedValue.ReassignClone(double)" />
        public Hours ReassignClone(Double newValue) => new Hours(newValue);

        /// <inheritdoc cref="IUnitizedValue.Clone()" />
        public Hours Clone() => new Hours(Value);

        #endregion ITime

        #region IUnitizedValue

        /// <inheritdoc cref="IUnitizedValue.Suffix" />
        string IUnitizedValue.Suffix => Suffix;

        /// <inheritdoc cref="IUnitizedValue.IsValid" />
        public bool IsValid => !Double.IsNaN(Value);

        /// <inheritdoc cref="IUnitizedValue.CategoryType" />
        public Type CategoryType => _categroyType;

        /// <inheritdoc cref="IUnitizedValue.ReassignClone(double)" />
        IUnitizedValue IUnitizedValue.ReassignClone(Double newValue) => (IUnitizedValue)ReassignClone(newValue);

        /// <inheritdoc cref="IUnitizedValue.Clone()" />
        IUnitizedValue IUnitizedValue.Clone() => (IUnitizedValue)Clone();

        /// <summary>
        /// Invariant culture keeps a point as the decimal separator, so 1.5 gives "1.5 h" in any
        /// locale.
        /// </summary>
        public override string ToString() => Value.ToString(CultureInfo.InvariantCulture) + " " + Suffix;

        /// <summary>
        /// Provides a string including decimal precision formating.
        /// </summary>
        /// <param name="decimalPlaces">Number of decimal places to use in the string representation of the value.</param>
        public string ToString(int decimalPlaces)
        {
            // For 2 places the format is "#0.##". 0.3333 gives "0.33 h" and 1.5 gives "1.5 h",
            // because # drops trailing zeros. Zero or negative places round to a whole number.
            string decimalFormat = decimalPlaces > 0 ? "#0." + new string('#', decimalPlaces) : "#0";
            // Unlike ToString(), this uses the current culture, so the decimal separator follows
            // the thread's locale.
            return Value.ToString(decimalFormat) + " " + Suffix;
        }

        /// <inheritdoc cref="IUnitizedValue.Add(IUnitizedValue)" />
        IUnitizedValue IUnitizedValue.Add(IUnitizedValue addend)
        {
            // A null addend matches neither branch and ends in the alert, not a
            // NullReferenceException.
            if (addend is ITime)
            {
                // The sum is taken in seconds and converted back: 1 h + 30 min is 3600 + 1800 =
                // 5400 s, and 5400 / 3600 gives 1.5 h.
                return (IUnitizedValue)ReassignClone(ConvertFromSystemUnit(InSystemUnits() + addend.InSystemUnits()));
            }
            else if (addend is RENDALOR.Units.Absolute.IAbsolute)
            {
                // An IAbsolute value is a bare number added as hours, so 1 h + 2 gives 3 h.
                return (IUnitizedValue)ReassignClone(Value + addend.Value);
            }
            else
            {
                // Any other category, or null, is rejected. The message uses ToString of both
                // sides.
                throw new RENDALOR.Alerts.ArgumentInvalidAlert("Incompatible units.", $"{addend} cannot be added to {this}.");
            }
        }

        /// <inheritdoc cref="IUnitizedValue.Subtract(IUnitizedValue)" />
        IUnitizedValue IUnitizedValue.Subtract(IUnitizedValue subtrahend)
        {
            // A null subtrahend matches neither branch and ends in the alert.
            if (subtrahend is ITime)
            {
                // The difference is taken in seconds and converted back: 2 h - 30 min is 7200 -
                // 1800 = 5400 s, and 5400 / 3600 gives 1.5 h.
                return (IUnitizedValue)ReassignClone(ConvertFromSystemUnit(InSystemUnits() - subtrahend.InSystemUnits()));
            }
            else if (subtrahend is RENDALOR.Units.Absolute.IAbsolute)
            {
                // The raw number is subtracted as hours with no conversion, so 5 h - 2 gives 3 h.
                return (IUnitizedValue)ReassignClone(Value - subtrahend.Value);
            }
            else
            {
                // Any other category, or null, is rejected. The message uses ToString of both
                // sides.
                throw new RENDALOR.Alerts.ArgumentInvalidAlert("Incompatible units.", $"{subtrahend} cannot be subtracted from {this}.");
            }
        }

        /// <inheritdoc cref="IUnitizedValue.Multiply(double)" />
        IUnitizedValue IUnitizedValue.Multiply(Double multiplier) => (IUnitizedValue)Multiply(multiplier);

        /// <inheritdoc cref="IUnitizedValue.Divide(double)" />
        IUnitizedValue IUnitizedValue.Divide(Double divisor) => (IUnitizedValue)Divide(divisor);

        #endregion IUnitizedValue

        #region IEquatable<double> and IComparable<double>

        /// <summary>
        /// Performs add function on this entity by reassigning the value from the newly added objects.
        /// </summary>
        public Hours Add(Hours addend) => ReassignClone(Value + addend.Value);

        /// <summary>
        /// Performs subtract function on this entity by reassigning the value from the newly subtracted objects.
        /// </summary>
        public Hours Subtract(Hours subtrahend) => ReassignClone(Value - subtrahend.Value);

        /// <summary>
        /// Performs multiplication of the value by the number provided.
        /// </summary>
        public Hours Multiply(Double multiplier) => ReassignClone(Value * multiplier);

        /// <summary>
        /// Performs division of the value by the divisor provided.
        /// </summary>
        public Hours Divide(Double divisor) => ReassignClone(Value / divisor);

        /// <summary>
        /// Determines if the values of this and the other object are equal.
        /// </summary>
        public bool Equals(Double testValue) => Precision.AlmostEqual(Value, testValue, Time.DefaultEpsilon);

        /// <summary>
        /// Determines if the values of this and the other object are not equal.
        /// </summary>
        public bool NotEqual(Double testValue) => !Equals(testValue);

        /// <summary>
        /// Determines if this object is less than the other object.
        /// </summary>
        public bool LessThan(Double testValue) => Value < testValue;

        /// <summary>
        /// Determines if this object is less than or equal to the other object.
        /// </summary>
        public bool LessThanOrEqual(Double testValue) => LessThan(testValue) || Equals(testValue);

        /// <summary>
        /// Determines if this object is greater than the other object.
        /// </summary>
        public bool GreaterThan(Double testValue) => Value > testValue;

        /// <summary>
        /// Determines if this object is greater than or equal to the other object.
        /// </summary>
        public bool GreaterThanOrEqual(Double testValue) => GreaterThan(testValue) || Equals(testValue);

        /// <summary>
        /// Determines if the values of this and the other object are equal.
        /// </summary>
        public bool Equals(Hours testValue) => Equals(testValue.Value);

        /// <summary>
        /// Determines if the values of this and the other object are not equal.
        /// </summary>
        public bool NotEqual(Hours testValue) => !Equals(testValue);

        /// <summary>
        /// Determines if this object is less than the other object.
        /// </summary>
        public bool LessThan(Hours testValue) => LessThan(testValue.Value);

        /// <summary>
        /// Determines if this object is less than or equal to the other object.
        /// </summary>
        public bool LessThanOrEqual(Hours testValue) => LessThanOrEqual(testValue.Value);

        /// <summary>
        /// Determines if this object is greater than the other object.
        /// </summary>
        public bool GreaterThan(Hours testValue) => GreaterThan(testValue.Value);

        /// <summary>
        /// Determines if this object is greater than or equal to the other object.
        /// </summary>
        public bool GreaterThanOrEqual(Hours testValue) => GreaterThanOrEqual(testValue.Value);

        /// <summary>
        /// Determines if the values of this and the other object are equal.
        /// </summary>
        public bool Equals(ITime value) => Equals(ConvertFromSystemUnit(value.InSystemUnits()));

        /// <summary>
        /// Determines if the values of this and the other object are equal.
        /// </summary>
        public bool Equals(IUnitizedValue value) => Equals((Hours)ConvertFromSystemUnit(((ITime)value).InSystemUnits()));

        /// <summary>
        /// Determines if the values of this and the other object are not equal.
        /// </summary>
        public bool NotEqual(IUnitizedValue value) => !Equals((Hours)ConvertFromSystemUnit(((ITime)value).InSystemUnits()));

        /// <summary>
        /// Determines if this object is less than the other object.
        /// </summary>
        public bool LessThan(IUnitizedValue value) => LessThan((Hours)ConvertFromSystemUnit(((ITime)value).InSystemUnits()));

        /// <summary>
        /// Determines if this object is less than or equal to the other object.
        /// </summary>
        public bool LessThanOrEqual(IUnitizedValue value) => LessThanOrEqual((Hours)ConvertFromSystemUnit(((ITime)value).InSystemUnits()));

        /// <summary>
        /// Determines if this object is greater than the other object.
        /// </summary>
        public bool GreaterThan(IUnitizedValue value) => GreaterThan((Hours)ConvertFromSystemUnit(((ITime)value).InSystemUnits()));

        /// <summary>
        /// Determines if this object is greater than or equal to the other object.
        /// </summary>
        public bool GreaterThanOrEqual(IUnitizedValue value) => GreaterThanOrEqual((Hours)ConvertFromSystemUnit(((ITime)value).InSystemUnits()));

        #endregion IEquatable<double> and IComparable<double>

        #region IComparable<T>

        /// <summary>
        /// Compares the starting value of this and the other UnitizedValue.
        /// </summary>
        public int CompareTo(object other) => CompareTo((ITime)other);

        /// <summary>
        /// Compares the starting value of this and the other UnitizedValue.
        /// </summary>
        public int CompareTo(Hours other) => CompareTo((ITime)other);

        /// <summary>
        /// Compares the starting value of this and the other UnitizedValue.
        /// </summary>
        public int CompareTo(ITime other) => Precision.CompareTo(InSystemUnits(), other.InSystemUnits(), Time.DefaultEpsilon);

        #endregion IComparable<T>

        #endregion Interface Implementations 
    }
}
