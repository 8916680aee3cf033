using MathNet.Numerics;
using System;
using System.Globalization;
using System.Runtime.Serialization;

namespace RENDALOR.Units.Time
{
    /// <summary>
    /// Represents a quantity of time in terms of minutes.
    /// </summary>
    [DataContract]
    public struct Minutes : IComparable, IUnitizedValue, IEquatable<ITime>, IComparable<ITime>, ITime, IEquatable<Minutes>, IComparable<Minutes>
    {
        #region Fields (2) 

        /// <summary>
        /// Shared by every instance. Minutes reports the same typeof(ITime) category as Seconds and
        /// Hours, which lets code treat them as one kind of quantity.
        /// </summary>
        private static readonly Type _categroyType = typeof(ITime);

        /// <summary>
        /// Holds the amount in minutes as given, not in seconds. A default-constructed Minutes is 0
        /// min.
        /// </summary>
        private Double _value;

        #endregion Fields 

        #region Constructors (2) 

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="value">The initial numeric value of this time quantity in its un-converted form.</param>
        [Newtonsoft.Json.JsonConstructor()]
        public Minutes(Double value)
        {
            // Stores the number unchanged as minutes. Newtonsoft.Json calls this constructor when
            // deserializing, so a serialized Value is read as minutes.
            _value = value;
        }

        /// <summary>
        /// Copy Constructor.
        /// </summary>
        public Minutes(ITime measurement)
        {
            // Converts through seconds. 90 s has a system value of 90, and 90 / 60 gives 1.5 min.
            // A null measurement throws NullReferenceException.
            _value = ConvertFromSystemUnit(measurement.InSystemUnits());
        }

        #endregion Constructors 

        #region Properties (3) 

        /// <summary>
        /// Only the property carries DataMember, so the data contract stores the number in minutes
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
        public static string Suffix => "min";

        #endregion Properties 

        #region Functions (4) 

        /// <summary>
        /// Converts a value to SI units based on a provided parameter.  This function is best called from within another unit class's conversions.
        /// </summary>
        public static Double ConvertToSystemUnit(Double value) => value * 60;

        /// <summary>
        /// Converts a value from SI units based on a provided parameter.  This function is best called from within another unit class's conversions.
        /// </summary>
        public static Double ConvertFromSystemUnit(Double value) => value / 60;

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
        public static implicit operator Minutes(double number) => new Minutes(number);

        /// <summary>
        /// Explicit conversion from standard unit class to another.
        /// </summary>
        public static explicit operator Nanoseconds(Minutes measurement) => new Nanoseconds(Nanoseconds.ConvertFromSystemUnit(measurement.InSystemUnits()));

        /// <summary>
        /// Explicit conversion from standard unit class to another.
        /// </summary>
        public static explicit operator Microseconds(Minutes measurement) => new Microseconds(Microseconds.ConvertFromSystemUnit(measurement.InSystemUnits()));

        /// <summary>
        /// Explicit conversion from standard unit class to another.
        /// </summary>
        public static explicit operator Milliseconds(Minutes measurement) => new Milliseconds(Milliseconds.ConvertFromSystemUnit(measurement.InSystemUnits()));

        /// <summary>
        /// Explicit conversion from standard unit class to another.
        /// </summary>
        public static explicit operator Seconds(Minutes measurement) => new Seconds(Seconds.ConvertFromSystemUnit(measurement.InSystemUnits()));

        /// <summary>
        /// Explicit conversion from standard unit class to another.
        /// </summary>
        public static explicit operator Hours(Minutes measurement) => new Hours(Hours.ConvertFromSystemUnit(measurement.InSystemUnits()));

        /// <summary>
        /// Explicit conversion from standard unit class to another.
        /// </summary>
        public static explicit operator Days(Minutes measurement) => new Days(Days.ConvertFromSystemUnit(measurement.InSystemUnits()));

        // Unary operators

        public static Minutes operator +(Minutes object1) => object1;

        /// <summary>
        /// The result stays in minutes: -(1.5 min) is -1.5 min, or -90 s in the system unit.
        /// </summary>
        public static Minutes operator -(Minutes object1) => new Minutes(-object1.Value);

        #endregion Operators 

        #region Interface Implementations (4) 

        #region ITime

        /// <summary>
        /// Converts the value in this class' unit to the equivalent value with the new units.
        /// </summary>
        public double InSystemUnits() => ConvertToSystemUnit(Value);

        /// <inheritdoc cref="IUnitizedValue.ReassignClone(double)" />
        public Minutes ReassignClone(Double newValue) => new Minutes(newValue);

        /// <inheritdoc cref="IUnitizedValue.Clone()" />
        public Minutes Clone() => new Minutes(Value);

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
        /// Invariant culture keeps a point as the decimal separator, so 1.5 gives "1.5 min" in any
        /// locale.
        /// </summary>
        public override string ToString() => Value.ToString(CultureInfo.InvariantCulture) + " " + Suffix;

        /// <summary>
        /// Provides a string including decimal precision formating.
        /// </summary>
        /// <param name="decimalPlaces">Number of decimal places to use in the string representation of the value.</param>
        public string ToString(int decimalPlaces)
        {
            // For 2 places the format is "#0.##". 1.256 gives "1.26 min" and 1.2 gives "1.2 min",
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
                // The sum is taken in seconds and converted back: 1 min + 30 s is 60 + 30 = 90 s,
                // and 90 / 60 gives 1.5 min.
                return (IUnitizedValue)ReassignClone(ConvertFromSystemUnit(InSystemUnits() + addend.InSystemUnits()));
            }
            else if (addend is RENDALOR.Units.Absolute.IAbsolute)
            {
                // An IAbsolute value is a bare number added as minutes, so 1 min + 2 gives 3 min,
                // not 1 min and 2 s.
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
                // The difference is taken in seconds and converted back: 2 min - 30 s is 120 - 30
                // = 90 s, and 90 / 60 gives 1.5 min.
                return (IUnitizedValue)ReassignClone(ConvertFromSystemUnit(InSystemUnits() - subtrahend.InSystemUnits()));
            }
            else if (subtrahend is RENDALOR.Units.Absolute.IAbsolute)
            {
                // The raw number is subtracted as minutes with no conversion, so 5 min - 2 gives 3
                // min.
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
        public Minutes Add(Minutes addend) => ReassignClone(Value + addend.Value);

        /// <summary>
        /// Performs subtract function on this entity by reassigning the value from the newly subtracted objects.
        /// </summary>
        public Minutes Subtract(Minutes subtrahend) => ReassignClone(Value - subtrahend.Value);

        /// <summary>
        /// Performs multiplication of the value by the number provided.
        /// </summary>
        public Minutes Multiply(Double multiplier) => ReassignClone(Value * multiplier);

        /// <summary>
        /// Performs division of the value by the divisor provided.
        /// </summary>
        public Minutes Divide(Double divisor) => ReassignClone(Value / divisor);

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
        public bool Equals(Minutes testValue) => Equals(testValue.Value);

        /// <summary>
        /// Determines if the values of this and the other object are not equal.
        /// </summary>
        public bool NotEqual(Minutes testValue) => !Equals(testValue);

        /// <summary>
        /// Determines if this object is less than the other object.
        /// </summary>
        public bool LessThan(Minutes testValue) => LessThan(testValue.Value);

        /// <summary>
        /// Determines if this object is less than or equal to the other object.
        /// </summary>
        public bool LessThanOrEqual(Minutes testValue) => LessThanOrEqual(testValue.Value);

        /// <summary>
        /// Determines if this object is greater than the other object.
        /// </summary>
        public bool GreaterThan(Minutes testValue) => GreaterThan(testValue.Value);

        /// <summary>
        /// Determines if this object is greater than or equal to the other object.
        /// </summary>
        public bool GreaterThanOrEqual(Minutes testValue) => GreaterThanOrEqual(testValue.Value);

        /// <summary>
        /// Determines if the values of this and the other object are equal.
        /// </summary>
        public bool Equals(ITime value) => Equals(ConvertFromSystemUnit(value.InSystemUnits()));

        /// <summary>
        /// Determines if the values of this and the other object are equal.
        /// </summary>
        public bool Equals(IUnitizedValue value) => Equals((Minutes)ConvertFromSystemUnit(((ITime)value).InSystemUnits()));

        /// <summary>
        /// Determines if the values of this and the other object are not equal.
        /// </summary>
        public bool NotEqual(IUnitizedValue value) => !Equals((Minutes)ConvertFromSystemUnit(((ITime)value).InSystemUnits()));

        /// <summary>
        /// Determines if this object is less than the other object.
        /// </summary>
        public bool LessThan(IUnitizedValue value) => LessThan((Minutes)ConvertFromSystemUnit(((ITime)value).InSystemUnits()));

        /// <summary>
        /// Determines if this object is less than or equal to the other object.
        /// </summary>
        public bool LessThanOrEqual(IUnitizedValue value) => LessThanOrEqual((Minutes)ConvertFromSystemUnit(((ITime)value).InSystemUnits()));

        /// <summary>
        /// Determines if this object is greater than the other object.
        /// </summary>
        public bool GreaterThan(IUnitizedValue value) => GreaterThan((Minutes)ConvertFromSystemUnit(((ITime)value).InSystemUnits()));

        /// <summary>
        /// Determines if this object is greater than or equal to the other object.
        /// </summary>
        public bool GreaterThanOrEqual(IUnitizedValue value) => GreaterThanOrEqual((Minutes)ConvertFromSystemUnit(((ITime)value).InSystemUnits()));

        #endregion IEquatable<double> and IComparable<double>

        #region IComparable<T>

        /// <summary>
        /// Compares the starting value of this and the other UnitizedValue.
        /// </summary>
        public int CompareTo(object other) => CompareTo((ITime)other);

        /// <summary>
        /// Compares the starting value of this and the other UnitizedValue.
        /// </summary>
        public int CompareTo(Minutes other) => CompareTo((ITime)other);

        /// <summary>
        /// Compares the starting value of this and the other UnitizedValue.
        /// </summary>
        public int CompareTo(ITime other) => Precision.CompareTo(InSystemUnits(), other.InSystemUnits(), Time.DefaultEpsilon);

        #endregion IComparable<T>

        #endregion Interface Implementations 
    }
}
