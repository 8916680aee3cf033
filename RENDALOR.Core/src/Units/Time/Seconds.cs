using MathNet.Numerics;
using System;
using System.Globalization;
using System.Runtime.Serialization;

namespace RENDALOR.Units.Time
{
    /// <summary>
    /// Represents a quantity of time in terms of seconds.
    /// </summary>
    [DataContract]
    public struct s : IComparable, IUnitizedValue, IEquatable<ITime>, IComparable<ITime>, ITime, IEquatable<Seconds>, IComparable<Seconds>
    {
        #region Fields (2) 

        /// <summary>
        /// Shared by every instance. Seconds, Minutes and Hours all report typeof(ITime) here, so
        /// CategoryType puts the three in one category.
        /// </summary>
        private static readonly Type _categroyType = typeof(ITime);

        /// <summary>
        /// Holds the amount in seconds exactly as given, with no normalization. A
        /// default-constructed Seconds is 0 s.
        /// </summary>
        private Double _value;

        #endregion Fields 

        #region Constructors (2) 

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="value">The initial numeric value of this time quantity in its un-converted form.</param>
        [Newtonsoft.Json.JsonConstructor()]
        public s(Double value)
        {
            // Stores the number unchanged in this unit. Newtonsoft.Json calls this constructor
            // when deserializing, so a serialized Value must already be in seconds.
            _value = value;
        }

        /// <summary>
        /// Copy Constructor.
        /// </summary>
        public s(ITime measurement)
        {
            // Goes through the system unit so that any ITime converts. Seconds are that unit, so
            // the step back is identity here and 2 min arrives as 120 s. A null measurement throws
            // NullReferenceException.
            _value = ConvertFromSystemUnit(measurement.InSystemUnits());
        }

        #endregion Constructors 

        #region Properties (3) 

        /// <summary>
        /// Only the property carries DataMember, so the data contract holds the number under the
        /// name Value, in seconds, and never the unit.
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
        public static string Suffix => "s";

        #endregion Properties 

        #region Functions (4) 

        /// <summary>
        /// Converts a value to SI units based on a provided parameter.  This function is best called from within another unit class's conversions.
        /// </summary>
        public static Double ConvertToSystemUnit(Double value) => value;

        /// <summary>
        /// Converts a value from SI units based on a provided parameter.  This function is best called from within another unit class's conversions.
        /// </summary>
        public static Double ConvertFromSystemUnit(Double value) => value;

        /// <summary>
        /// Converts a value to SI units based on a provided parameter.  This function is best called from within another unit class's conversions.
        /// </summary>
        public Double ConvertToSystemUnitFromInstance(Double value) => ConvertToSystemUnit(value);

        /// <summary>
        /// Converts a value from SI units based on a provided parameter.  This function is best called from within another unit class's conversions.
        /// </summary>
        public Double ConvertFromSystemUnitFromInstance(Double value) => ConvertFromSystemUnit(value);

        #endregion Funstions 

        #region Operators (22) 

        // Conversions

        /// <summary>
        /// Implicit conversion from primative value to class.
        /// </summary>
        public static implicit operator Seconds(double number) => new Seconds(number);

        /// <summary>
        /// Explicit conversion from standard unit class to another.
        /// </summary>
        public static explicit operator Nanoseconds(Seconds measurement) => new Nanoseconds(Nanoseconds.ConvertFromSystemUnit(measurement.InSystemUnits()));

        /// <summary>
        /// Explicit conversion from standard unit class to another.
        /// </summary>
        public static explicit operator Microseconds(Seconds measurement) => new Microseconds(Microseconds.ConvertFromSystemUnit(measurement.InSystemUnits()));

        /// <summary>
        /// Explicit conversion from standard unit class to another.
        /// </summary>
        public static explicit operator Milliseconds(Seconds measurement) => new Milliseconds(Milliseconds.ConvertFromSystemUnit(measurement.InSystemUnits()));

        /// <summary>
        /// Explicit conversion from standard unit class to another.
        /// </summary>
        public static explicit operator Minutes(Seconds measurement) => new Minutes(Minutes.ConvertFromSystemUnit(measurement.InSystemUnits()));

        /// <summary>
        /// Explicit conversion from standard unit class to another.
        /// </summary>
        public static explicit operator Hours(Seconds measurement) => new Hours(Hours.ConvertFromSystemUnit(measurement.InSystemUnits()));

        /// <summary>
        /// Explicit conversion from standard unit class to another.
        /// </summary>
        public static explicit operator Days(Seconds measurement) => new Days(Days.ConvertFromSystemUnit(measurement.InSystemUnits()));

        // Unary operators

        public static Seconds operator +(Seconds object1) => object1;

        public static Seconds operator -(Seconds object1) => new Seconds(-object1.Value);

        // Arithmetic operators

        public static Seconds operator +(Seconds object1, Seconds object2) => new Seconds(object1.Value + object2.Value);

        /// <summary>
        /// Both operands are Seconds, so the raw values subtract with no conversion: 90 s - 30 s =
        /// 60 s.
        /// </summary>
        public static Seconds operator -(Seconds object1, Seconds object2) => new Seconds(object1.Value - object2.Value);

        public static Seconds operator *(Seconds object1, double object2) => new Seconds(object1.Value * object2);

        /// <summary>
        /// Dividing by zero raises no exception. 5 s / 0 gives positive infinity, and 0 s / 0 gives
        /// NaN, which makes IsValid false.
        /// </summary>
        public static Seconds operator /(Seconds object1, double object2) => new Seconds(object1.Value / object2);

        #pragma warning disable CS0659

        // Equality operators

        public override bool Equals(object obj)
        {
            // A boxed time quantity of any unit takes the unit-converting ITime comparison.
            // Anything else, including null, falls back to the struct's field-wise equality.
            if (obj is ITime)
            {
                #pragma warning disable CS0252
                // The cast selects the ITime overload, which converts to seconds and then compares
                // within the tolerance, so a boxed 1 min equals 60 s.
                return Equals((ITime)obj);
                #pragma warning restore CS0252
            }
            else
            {
                // Fallback to base comparison
                return base.Equals(obj);
            }
        }

        public override int GetHashCode() => Value.GetHashCode();

        /// <summary>
        /// Two values count as equal when Precision.AlmostEqual finds them within
        /// Time.DefaultEpsilon, not only when they are bit-identical. != negates this, so it shares
        /// the same tolerance.
        /// </summary>
        public static bool operator ==(Seconds object1, Seconds object2) => Precision.AlmostEqual(object1.Value, object2.Value, Time.DefaultEpsilon);

        public static bool operator !=(Seconds object1, Seconds object2) => !(object1 == object2);

        #pragma warning restore CS0659

        /// <summary>
        /// The ordering operators compare raw values exactly, unlike ==, so two values inside the
        /// tolerance can be both == and &gt;.
        /// </summary>
        public static bool operator >(Seconds object1, Seconds object2) => object1.Value > object2.Value;

        /// <summary>
        /// This is exact as well. It is not "&gt; or ==", unlike GreaterThanOrEqual, which adds the
        /// tolerance.
        /// </summary>
        public static bool operator >=(Seconds object1, Seconds object2) => object1.Value >= object2.Value;

        public static bool operator <(Seconds object1, Seconds object2) => object1.Value < object2.Value;

        public static bool operator <=(Seconds object1, Seconds object2) => object1.Value <= object2.Value;

        #endregion Operators 

        #region Interface Implementations (4) 

        #region ITime

        /// <summary>
        /// Converts the value in this class' unit to the equivalent value with the new units.
        /// </summary>
        public double InSystemUnits() => ConvertToSystemUnit(Value);

        /// <inheritdoc cref="IUnitizedValue.ReassignClone(double)" />
        public Seconds ReassignClone(Double newValue) => new Seconds(newValue);

        /// <inheritdoc cref="IUnitizedValue.Clone()" />
        public Seconds Clone() => new Seconds(Value);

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
        /// Invariant culture keeps a point as the decimal separator whatever the locale, so 1.5
        /// gives "1.5 s".
        /// </summary>
        public override string ToString() => Value.ToString(CultureInfo.InvariantCulture) + " " + Suffix;

        /// <summary>
        /// Provides a string including decimal precision formating.
        /// </summary>
        /// <param name="decimalPlaces">Number of decimal places to use in the string representation of the value.</param>
        public string ToString(int decimalPlaces)
        {
            // For 2 places the format is "#0.##". 3.14159 gives "3.14 s" and 3.1 gives "3.1 s",
            // because # drops trailing zeros. Zero or negative places round to a whole number.
            string decimalFormat = decimalPlaces > 0 ? "#0." + new string('#', decimalPlaces) : "#0";
            // Unlike ToString(), this uses the current culture, so the decimal separator follows
            // the thread's locale.
            return Value.ToString(decimalFormat) + " " + Suffix;
        }

        /// <inheritdoc cref="IUnitizedValue.Add(IUnitizedValue)" />
        IUnitizedValue IUnitizedValue.Add(IUnitizedValue addend)
        {
            // Time quantities are added in the system unit and then converted back: 30 s + 1 min
            // is 30 + 60 = 90 s. A null addend matches neither branch and ends in the alert, not a
            // NullReferenceException.
            if (addend is ITime)
            {
                return (IUnitizedValue)ReassignClone(ConvertFromSystemUnit(InSystemUnits() + addend.InSystemUnits()));
            }
            else if (addend is RENDALOR.Units.Absolute.IAbsolute)
            {
                // An IAbsolute value is a bare number and is added as if it were already seconds,
                // so 30 s + 2 gives 32 s.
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
            // This mirrors Add. 90 s - 1 min is 90 - 60 = 30 s, and a null subtrahend falls
            // through to the alert.
            if (subtrahend is ITime)
            {
                return (IUnitizedValue)ReassignClone(ConvertFromSystemUnit(InSystemUnits() - subtrahend.InSystemUnits()));
            }
            else if (subtrahend is RENDALOR.Units.Absolute.IAbsolute)
            {
                // The raw number is subtracted as seconds with no conversion, so 30 s - 2 gives 28
                // s.
                return (IUnitizedValue)ReassignClone(Value - subtrahend.Value);
            }
            else
            {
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
        public Seconds Add(Seconds addend) => ReassignClone(Value + addend.Value);

        /// <summary>
        /// Performs subtract function on this entity by reassigning the value from the newly subtracted objects.
        /// </summary>
        public Seconds Subtract(Seconds subtrahend) => ReassignClone(Value - subtrahend.Value);

        /// <summary>
        /// Performs multiplication of the value by the number provided.
        /// </summary>
        public Seconds Multiply(Double multiplier) => ReassignClone(Value * multiplier);

        /// <summary>
        /// Performs division of the value by the divisor provided.
        /// </summary>
        public Seconds Divide(Double divisor) => ReassignClone(Value / divisor);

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
        public bool Equals(Seconds testValue) => Equals(testValue.Value);

        /// <summary>
        /// Determines if the values of this and the other object are not equal.
        /// </summary>
        public bool NotEqual(Seconds testValue) => !Equals(testValue);

        /// <summary>
        /// Determines if this object is less than the other object.
        /// </summary>
        public bool LessThan(Seconds testValue) => LessThan(testValue.Value);

        /// <summary>
        /// Determines if this object is less than or equal to the other object.
        /// </summary>
        public bool LessThanOrEqual(Seconds testValue) => LessThanOrEqual(testValue.Value);

        /// <summary>
        /// Determines if this object is greater than the other object.
        /// </summary>
        public bool GreaterThan(Seconds testValue) => GreaterThan(testValue.Value);

        /// <summary>
        /// Determines if this object is greater than or equal to the other object.
        /// </summary>
        public bool GreaterThanOrEqual(Seconds testValue) => GreaterThanOrEqual(testValue.Value);

        /// <summary>
        /// Determines if the values of this and the other object are equal.
        /// </summary>
        public bool Equals(ITime value) => Equals(ConvertFromSystemUnit(value.InSystemUnits()));

        /// <summary>
        /// Determines if the values of this and the other object are equal.
        /// </summary>
        public bool Equals(IUnitizedValue value) => Equals((Seconds)ConvertFromSystemUnit(((ITime)value).InSystemUnits()));

        /// <summary>
        /// Determines if the values of this and the other object are not equal.
        /// </summary>
        public bool NotEqual(IUnitizedValue value) => !Equals((Seconds)ConvertFromSystemUnit(((ITime)value).InSystemUnits()));

        /// <summary>
        /// Determines if this object is less than the other object.
        /// </summary>
        public bool LessThan(IUnitizedValue value) => LessThan((Seconds)ConvertFromSystemUnit(((ITime)value).InSystemUnits()));

        /// <summary>
        /// Determines if this object is less than or equal to the other object.
        /// </summary>
        public bool LessThanOrEqual(IUnitizedValue value) => LessThanOrEqual((Seconds)ConvertFromSystemUnit(((ITime)value).InSystemUnits()));

        /// <summary>
        /// Determines if this object is greater than the other object.
        /// </summary>
        public bool GreaterThan(IUnitizedValue value) => GreaterThan((Seconds)ConvertFromSystemUnit(((ITime)value).InSystemUnits()));

        /// <summary>
        /// Determines if this object is greater than or equal to the other object.
        /// </summary>
        public bool GreaterThanOrEqual(IUnitizedValue value) => GreaterThanOrEqual((Seconds)ConvertFromSystemUnit(((ITime)value).InSystemUnits()));

        #endregion IEquatable<double> and IComparable<double>

        #region IComparable<T>

        /// <summary>
        /// Compares the starting value of this and the other UnitizedValue.
        /// </summary>
        public int CompareTo(object other) => CompareTo((ITime)other);

        /// <summary>
        /// Compares the starting value of this and the other UnitizedValue.
        /// </summary>
        public int CompareTo(Seconds other) => CompareTo((ITime)other);

        /// <summary>
        /// Compares the starting value of this and the other UnitizedValue.
        /// </summary>
        public int CompareTo(ITime other) => Precision.CompareTo(InSystemUnits(), other.InSystemUnits(), Time.DefaultEpsilon);

        #endregion IComparable<T>

        #endregion Interface Implementations 
    }
}
