using RENDALOR.Units.Absolute;
using MathNet.Numerics;
using Newtonsoft.Json;
using System;
using System.Globalization;

namespace RENDALOR.Units.Speed
{
    /// <summary>
    /// A measure of mph. (Implicit instantiation)
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public struct MilesPerHour : IComparable, IUnitizedValue, ILinearSpeed, IEquatable<ILinearSpeed>, IComparable<ILinearSpeed>, IEquatable<MilesPerHour>, IComparable<MilesPerHour>
    {
        #region FIELDS

        /// <summary>
        /// The value as mph.
        /// </summary>
        private double _value;

        /// <summary>
        /// The shared category of this type.
        /// </summary>
        private static readonly Type _categroyType = typeof(ILinearSpeed);

        #endregion //FIELDS
        #region CTOR

        /// <summary>
        /// Creates a new MilesPerHour object.
        /// </summary>
        /// <param name="value">A value in mph.</param>
        [JsonConstructor]
        public MilesPerHour(double value)
        {
            // The value is not checked. NaN and infinities are stored as given, and IsValid
            // reports NaN afterwards.
            _value = value;
        }

        /// <summary>
        /// Creates a new MilesPerHour object.
        /// </summary>
        /// <param name="measurement">Any linear speed measurement.</param>
        public MilesPerHour(ILinearSpeed measurement)
        {
            // Every speed type is converted through m/s, so even another MilesPerHour makes a
            // round trip that may change the last bits. A null measurement throws
            // NullReferenceException here.
            _value = ConvertFromSystemUnit(measurement.InSystemUnits());
        }

        #endregion //CTOR
        #region PROPERTIES

        /// <summary>
        /// Value in this object's base unit.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public double Value
        {
            // This property is the only data member, so serialized data carries the raw mph number
            // and no unit.
            get => _value;
            // The setter stays private, so instances cannot be changed from outside once built.
            // Arithmetic always returns new values.
            private set => _value = value;
        }

        /// <summary>
        /// Returns the unit suffix for this type.
        /// </summary>
        public static string Suffix => "mph";

        /// <summary>
        /// Returns the unit suffix for this instance.
        /// </summary>
        string IUnitizedValue.Suffix => Suffix;

        /// <summary>
        /// Returns true if the value is valid.
        /// NaN is invalid.
        /// </summary>
        public bool IsValid => !double.IsNaN(Value);

        /// <summary>
        /// The shared category of this type (i.e. base class).
        /// </summary>
        public Type CategoryType => _categroyType;

        #endregion //PROPERTIES
        #region METHODS

        /// <summary>
        /// Converts any value in mph to the system unit of measurement (i.e. m/s).
        /// </summary>
        /// <param name="value">A value in mph.</param>
        /// <returns>A value in m/s.</returns>
        public static double ConvertToSystemUnit(double value)
        {
            // The factor is exact: one mile is 1609.344 m and one hour 3600 s, so 1609.344 / 3600
            // = 0.44704. For example, 60 mph gives 26.8224 m/s.
            return value * 0.44704;
        }

        /// <summary>
        /// Converts any value in mph from the system unit of measurement (i.e. m/s).
        /// </summary>
        /// <param name="value">A value in m/s.</param>
        /// <returns>A value in mph.</returns>
        public static double ConvertFromSystemUnit(double value)
        {
            // This is the inverse of ConvertToSystemUnit, so 26.8224 m/s gives 60 mph. The divisor
            // is a non-zero constant, so zero, negative, NaN and infinite inputs follow plain
            // double division.
            return value / 0.44704;
        }

        /// <summary>
        /// Converts any value in mph to the system unit of measurement (i.e. m/s).
        /// </summary>
        /// <param name="value">A value in mph.</param>
        /// <returns>A value in m/s.</returns>
        public double ConvertToSystemUnitFromInstance(double value)
        {
            // This instance form returns the same result as the static ConvertToSystemUnit. It
            // ignores this instance's own value.
            return ConvertToSystemUnit(value);
        }

        /// <summary>
        /// Converts any value in mph from the system unit of measurement (i.e. m/s).
        /// </summary>
        /// <param name="value">A value in m/s.</param>
        /// <returns>A value in mph.</returns>
        public double ConvertFromSystemUnitFromInstance(double value)
        {
            // This instance form returns the same result as the static ConvertFromSystemUnit. It
            // ignores this instance's own value.
            return ConvertFromSystemUnit(value);
        }
        #endregion //METHODS
        #region OPERATORS

        /// <summary>
        /// Implicit assignment from a raw number (assumes value is in base units: mph).
        /// </summary>
        /// <param name="number">Raw number of base units (mph).</param>
        public static implicit operator MilesPerHour(double number) => new MilesPerHour(number);
        
        /// <summary>
        /// Explicit casting from MilesPerHour to MillimetrePerSecond.
        /// </summary>
        /// <param name="measurement">A MilesPerHour instance.</param>
        /// <returns>The equivilant MillimetrePerSecond value.</returns>
        public static explicit operator MillimetrePerSecond(MilesPerHour measurement) => new MillimetrePerSecond(MillimetrePerSecond.ConvertFromSystemUnit(measurement.InSystemUnits()));

        /// <summary>
        /// Explicit casting from MilesPerHour to CentimetrePerSecond.
        /// </summary>
        /// <param name="measurement">A MilesPerHour instance.</param>
        /// <returns>The equivilant CentimetrePerSecond value.</returns>
        public static explicit operator CentimetrePerSecond(MilesPerHour measurement) => new CentimetrePerSecond(CentimetrePerSecond.ConvertFromSystemUnit(measurement.InSystemUnits()));

        /// <summary>
        /// Explicit casting from MilesPerHour to MeterPerSecond.
        /// </summary>
        /// <param name="measurement">A MilesPerHour instance.</param>
        /// <returns>The equivilant MeterPerSecond value.</returns>
        public static explicit operator MeterPerSecond(MilesPerHour measurement) => new MeterPerSecond(MeterPerSecond.ConvertFromSystemUnit(measurement.InSystemUnits()));

        /// <summary>
        /// Explicit casting from MilesPerHour to inch_s.
        /// </summary>
        /// <param name="measurement">A MilesPerHour instance.</param>
        /// <returns>The equivilant inch_s value.</returns>
        public static explicit operator inch_s(MilesPerHour measurement) => new inch_s(inch_s.ConvertFromSystemUnit(measurement.InSystemUnits()));

        /// <summary>
        /// Explicit casting from MilesPerHour to FeetPerSecond.
        /// </summary>
        /// <param name="measurement">A MilesPerHour instance.</param>
        /// <returns>The equivilant FeetPerSecond value.</returns>
        public static explicit operator FeetPerSecond(MilesPerHour measurement) => new FeetPerSecond(FeetPerSecond.ConvertFromSystemUnit(measurement.InSystemUnits()));

        /// <summary>
        /// Explicit casting from MilesPerHour to mm_min.
        /// </summary>
        /// <param name="measurement">A MilesPerHour instance.</param>
        /// <returns>The equivilant mm_min value.</returns>
        public static explicit operator mm_min(MilesPerHour measurement) => new mm_min(mm_min.ConvertFromSystemUnit(measurement.InSystemUnits()));

        /// <summary>
        /// Explicit casting from MilesPerHour to KilometresPerHour.
        /// </summary>
        /// <param name="measurement">A MilesPerHour instance.</param>
        /// <returns>The equivilant KilometresPerHour value.</returns>
        public static explicit operator KilometresPerHour(MilesPerHour measurement) => new KilometresPerHour(KilometresPerHour.ConvertFromSystemUnit(measurement.InSystemUnits()));

        /// <summary>
        /// Unary + operator.
        /// </summary>
        /// <param name="object1"></param>
        /// <returns></returns>
        public static MilesPerHour operator +(MilesPerHour object1) => object1;

        /// <summary>
        /// Unary - operator.
        /// </summary>
        /// <param name="object1"></param>
        /// <returns></returns>
        public static MilesPerHour operator -(MilesPerHour object1) => new MilesPerHour(-object1.Value);

        #endregion //OPERATORS
        #region METHODS

        /// <summary>
        /// Returns the value of the current instance in SI units.
        /// </summary>
        /// <returns>Value in SI units.</returns>
        public double InSystemUnits() => ConvertToSystemUnit(Value);

        /// <summary>
        /// Returns a new instance of this Unit with the new value.
        /// </summary>
        /// <param name="newValue">The new value of the instance.</param>
        /// <returns>A new instance of this Unit.</returns>
        public MilesPerHour ReassignClone(double newValue)
        {
            // The current value is ignored. Only the unit carries over to the new instance.
            return new MilesPerHour(newValue);
        }

        /// <summary>
        /// Returns a new, cloned instance of this Unit.
        /// </summary>
        /// <returns>A new instance of this Unit.</returns>
        public MilesPerHour Clone()
        {
            // Because this is a struct, plain assignment already copies it. Clone gives an equal
            // value through the constructor.
            return new MilesPerHour(Value);
        }

        /// <summary>
        /// Returns a new instance of this Unit with the new value.
        /// </summary>
        /// <param name="newValue">The new value of the instance.</param>
        /// <returns>A new instance of this Unit.</returns>
        IUnitizedValue IUnitizedValue.ReassignClone(double newValue)
        {
            // The struct is boxed to satisfy the interface return type.
            return ReassignClone(newValue);
        }

        /// <summary>
        /// Returns a new, cloned instance of this Unit.
        /// </summary>
        /// <returns>A new instance of this Unit.</returns>
        IUnitizedValue IUnitizedValue.Clone()
        {
            // The struct is boxed to satisfy the interface return type.
            return Clone();
        }

        /// <summary>
        /// Standard ToString method override, includes a space then the unit suffix by default.
        /// </summary>
        /// <returns>The current value in string form.</returns>
        public override string ToString() => $"{Value.ToString(CultureInfo.InvariantCulture)} {Suffix}";

        /// <summary>
        /// Returns the current value as a string representation, rounded to decimalPlaces, with a space delimited unit suffix (i.e. 'm/s').
        /// </summary>
        /// <param name="decimalPlaces">The number of decimal places to round to.</param>
        /// <returns>The value in terms DecimalPlaces.</returns>
        public string ToString(int decimalPlaces) => $"{Value.ToString(decimalPlaces > 0 ? "#0." + new string('#', decimalPlaces) : "#0")} {Suffix}";

        /// <summary>
        /// Unsafely adds another IUnitizedValue instance to this instance.
        /// </summary>
        /// <remarks>The return value cannot be usefully assigned to the type of the current instance, and the type of addend instance must be convertable to your the current instance's type. Care should also be taken so as not to introduce any absolutist units (i.e. temperature) in an addition operation.</remarks>
        /// <param name="addend">An IUnitizedValue instance that implements the ILinearSpeed interface.</param>
        /// <returns>The sum of the two values in the instance and addend's unit base.</returns>
        /// <exception cref="ArgumentInvalidAlert">Thrown when you try to add units that do not share a common base class. 
        /// (i.e you can only perform temperature additions with other temperature measurements)</exception>
        IUnitizedValue IUnitizedValue.Add(IUnitizedValue addend)
        {
            // The ILinearSpeed test comes first, so a speed is added in m/s and the result is
            // turned back into mph. Any other value, including null, throws.
            return addend is ILinearSpeed measurement
                ? ReassignClone(ConvertFromSystemUnit(InSystemUnits() + measurement.InSystemUnits()))
                : throw new Alerts.ArgumentInvalidAlert("Incompatible units.", $"{addend} cannot be added to {this}.");
        }

        /// <summary>
        /// Unsafely subtracts another IUnitizedValue instance from this instance.
        /// </summary>
        /// <remarks>The return value cannot be usefully assigned to the type of the current instance, and the type of subtrahend instance must be convertable to your the current instance's type. Care should also be taken so as not to introduce any absolutist units (i.e. temperature) in an subtraction operation.</remarks>
        /// <param name="subtrahend">An IUnitizedValue instance that implements the ILinearSpeed interface.</param>
        /// <returns>The difference of the two values in the instance and subtrahend's unit base.</returns>
        /// <exception cref="ArgumentInvalidAlert">Thrown when you try to subtract units that do not share a common base class. 
        /// (i.e you can only perform temperature subtractions with other temperature measurements)</exception>
        IUnitizedValue IUnitizedValue.Subtract(IUnitizedValue subtrahend)
        {
            // This follows the same rules and order as Add. A speed is subtracted in m/s, and any
            // other value throws.
            return subtrahend is ILinearSpeed measurement
                ? ReassignClone(ConvertFromSystemUnit(InSystemUnits() - measurement.InSystemUnits()))
                : throw new Alerts.ArgumentInvalidAlert("Incompatible units.", $"{subtrahend} cannot be subtracted from {this}.");
        }

        /// <summary>
        /// Unsafely multiplies this instance by another.
        /// </summary>
        /// <remarks>The return value cannot be usefully assigned to the type of the current instance. Care should also be taken so as not to introduce any absolutist units (i.e. temperature) in a multiplication operation.</remarks>
        /// <param name="multiplier"></param>
        /// <returns>The product (in the terms of the instance's unit base) of both values.</returns>
        IUnitizedValue IUnitizedValue.Multiply(double multiplier)
        {
            // This delegates to the typed Multiply, so the result stays in mph.
            return Multiply(multiplier);
        }

        /// <summary>
        /// Unsafely divides this instance by another.
        /// </summary>
        /// <remarks>The return value cannot be usefully assigned to the type of the current instance. Care should also be taken so as not to introduce any absolutist units (i.e. temperature) in a division operation.</remarks>
        /// <param name="divisor"></param>
        /// <returns>The division (in the terms of the instance's unit base) of both values. Casting to an int will result in flooring.</returns>
        IUnitizedValue IUnitizedValue.Divide(double divisor)
        {
            // This delegates to the typed Divide. Dividing by zero gives an infinity or NaN and
            // never throws.
            return Divide(divisor);
        }

        /// <summary>
        /// Adds another MilesPerHour instance to this instance.
        /// </summary>
        /// <remarks>A new instance of the type of the instance is returned.</remarks>
        /// <param name="addend">An instance of MilesPerHour.</param>
        /// <returns>The sum of the two values in the instance's unit base.</returns>
        public MilesPerHour Add(MilesPerHour addend)
        {
            // Both operands are mph, so their raw values are added without conversion. Overflow
            // gives an infinity.
            return ReassignClone(Value + addend.Value);
        }

        /// <summary>
        /// Subtracts another MilesPerHour instance from this instance.
        /// </summary>
        /// <remarks>A new instance of the type of the instance is returned.</remarks>
        /// <param name="subtrahend">An instance of MilesPerHour.</param>
        /// <returns>The difference of the two values in the instance's unit base.</returns>
        public MilesPerHour Subtract(MilesPerHour subtrahend)
        {
            // Both operands are mph, so their raw values are subtracted without conversion.
            return ReassignClone(Value - subtrahend.Value);
        }

        /// <summary>
        /// Multiplies this instance by another.
        /// </summary>
        /// <remarks>A new instance of the type of the instance is returned.</remarks>
        /// <param name="multiplier"></param>
        /// <returns>The product (in the terms of the instance's unit base) of both values.</returns>
        public MilesPerHour Multiply(double multiplier)
        {
            // A multiplier of zero gives 0 mph, and a NaN multiplier gives an invalid value.
            return ReassignClone(Value * multiplier);
        }

        /// <summary>
        /// Divides this instance by another.
        /// </summary>
        /// <remarks>A new instance of the type of the instance is returned.</remarks>
        /// <param name="divisor"></param>
        /// <returns>The division (in the terms of the instance's unit base) of both values. Casting to an int will result in flooring.</returns>
        public MilesPerHour Divide(double divisor)
        {
            // Division by 0 yields an infinity, or NaN when Value is also 0. A later int cast
            // truncates toward zero, so -2.5 becomes -2.
            return ReassignClone(Value / divisor);
        }

        /// <summary>
        /// Approximately compares this instance to a value.
        /// </summary>
        /// <param name="testValue">The test value.</param>
        /// <returns></returns>
        public bool Equals(double testValue)
        {
            // This is a tolerant comparison with LinearSpeed.DefaultEpsilon, so it is not
            // transitive: a may equal b and b equal c while a does not equal c. It is an overload
            // and does not override object.Equals.
            return Precision.AlmostEqual(Value, testValue, LinearSpeed.DefaultEpsilon);
        }

        /// <summary>
        /// Approximately not compares this instance to a value.
        /// </summary>
        /// <param name="testValue">The test value.</param>
        /// <returns></returns>
        public bool NotEqual(double testValue)
        {
            // This is the exact negation of the tolerant Equals, so values within the epsilon are
            // never NotEqual.
            return !Equals(testValue);
        }

        /// <summary>
        /// Compares this instance to a value.
        /// </summary>
        /// <param name="testValue">The test value.</param>
        /// <returns></returns>
        public bool LessThan(double testValue)
        {
            // This comparison is strict and has no tolerance. A value just below testValue counts
            // as LessThan and as Equals at the same time.
            return Value < testValue;
        }

        /// <summary>
        /// Approximately compares this instance to a value.
        /// </summary>
        /// <param name="testValue">The test value.</param>
        /// <returns></returns>
        public bool LessThanOrEqual(double testValue)
        {
            // The Equals test widens the check, so a value slightly above testValue but within the
            // epsilon still returns true.
            return LessThan(testValue) || Equals(testValue);
        }

        /// <summary>
        /// Compares this instance to a value.
        /// </summary>
        /// <param name="testValue">The test value.</param>
        /// <returns></returns>
        public bool GreaterThan(double testValue)
        {
            // This is strict like LessThan. Near-equal values can be both GreaterThan and Equals.
            return Value > testValue;
        }

        /// <summary>
        /// Approximately compares this instance to a value.
        /// </summary>
        /// <param name="testValue">The test value.</param>
        /// <returns></returns>
        public bool GreaterThanOrEqual(double testValue)
        {
            // A value slightly below testValue but within the epsilon still returns true.
            return GreaterThan(testValue) || Equals(testValue);
        }

        /// <summary>
        /// Approximately compares this instance to a another instance.
        /// </summary>
        /// <param name="testValue">Another MilesPerHour instance.</param>
        /// <returns></returns>
        public bool Equals(MilesPerHour testValue)
        {
            // Both values are already in mph, so no conversion happens before the tolerant
            // comparison.
            return Equals(testValue.Value);
        }

        /// <summary>
        /// Approximately not compares this instance to another instance.
        /// </summary>
        /// <param name="testValue">Another MilesPerHour instance.</param>
        /// <returns></returns>
        public bool NotEqual(MilesPerHour testValue)
        {
            return !Equals(testValue);
        }

        /// <summary>
        /// Compares this instance to another instance.
        /// </summary>
        /// <param name="testValue">Another MilesPerHour instance.</param>
        /// <returns></returns>
        public bool LessThan(MilesPerHour testValue)
        {
            return LessThan(testValue.Value);
        }

        /// <summary>
        /// Approximately compares this instance to another instance.
        /// </summary>
        /// <param name="testValue">Another MilesPerHour instance.</param>
        /// <returns></returns>
        public bool LessThanOrEqual(MilesPerHour testValue)
        {
            return LessThanOrEqual(testValue.Value);
        }

        /// <summary>
        /// Compares this instance to another instance.
        /// </summary>
        /// <param name="testValue">Another MilesPerHour instance.</param>
        /// <returns></returns>
        public bool GreaterThan(MilesPerHour testValue)
        {
            return GreaterThan(testValue.Value);
        }

        /// <summary>
        /// Approximately compares this instance to another instance.
        /// </summary>
        /// <param name="testValue">Another MilesPerHour instance.</param>
        /// <returns></returns>
        public bool GreaterThanOrEqual(MilesPerHour testValue)
        {
            return GreaterThanOrEqual(testValue.Value);
        }

        /// <summary>
        /// Approximately compares this instance to an ILinearSpeed instance.
        /// </summary>
        /// <param name="value">An ILinearSpeed instance.</param>
        /// <returns></returns>
        public bool Equals(ILinearSpeed value)
        {
            // The other speed is converted to mph first, so the tolerance is judged in mph. A null
            // value throws NullReferenceException.
            return Equals(ConvertFromSystemUnit(value.InSystemUnits()));
        }

        /// <summary>
        /// Approximately compares this instance to an IUnitizedValue instance.
        /// </summary>
        /// <param name="value">An ILinearSpeed instance.</param>
        /// <returns></returns>
        public bool Equals(IUnitizedValue value)
        {
            // A value that is not an ILinearSpeed throws InvalidCastException, and a null one
            // throws NullReferenceException. The (MilesPerHour) cast uses the implicit conversion
            // from double.
            return Equals((MilesPerHour)ConvertFromSystemUnit(((ILinearSpeed)value).InSystemUnits()));
        }

        /// <summary>
        /// Approximately notcompares this instance to an IUnitizedValue instance.
        /// </summary>
        /// <param name="value">An ILinearSpeed instance.</param>
        /// <returns></returns>
        public bool NotEqual(IUnitizedValue value)
        {
            // The cast rules are the same as in Equals(IUnitizedValue).
            return !Equals((MilesPerHour)ConvertFromSystemUnit(((ILinearSpeed)value).InSystemUnits()));
        }

        /// <summary>
        /// Compares this instance to an IUnitizedValue instance.
        /// </summary>
        /// <param name="value">An ILinearSpeed instance.</param>
        /// <returns></returns>
        public bool LessThan(IUnitizedValue value)
        {
            // The other value is converted into mph, then compared strictly with no tolerance.
            return LessThan((MilesPerHour)ConvertFromSystemUnit(((ILinearSpeed)value).InSystemUnits()));
        }

        /// <summary>
        /// Approximately compares this instance to an IUnitizedValue instance.
        /// </summary>
        /// <param name="value">An ILinearSpeed instance.</param>
        /// <returns></returns>
        public bool LessThanOrEqual(IUnitizedValue value)
        {
            // This becomes tolerant through LessThanOrEqual(double), and the epsilon is applied in
            // mph.
            return LessThanOrEqual((MilesPerHour)ConvertFromSystemUnit(((ILinearSpeed)value).InSystemUnits()));
        }

        /// <summary>
        /// Compares this instance to an IUnitizedValue instance.
        /// </summary>
        /// <param name="value">An ILinearSpeed instance.</param>
        /// <returns></returns>
        public bool GreaterThan(IUnitizedValue value)
        {
            // The other value is converted into mph, then compared strictly with no tolerance.
            return GreaterThan((MilesPerHour)ConvertFromSystemUnit(((ILinearSpeed)value).InSystemUnits()));
        }

        /// <summary>
        /// Approximately compares this instance to an IUnitizedValue instance.
        /// </summary>
        /// <param name="value">An ILinearSpeed instance.</param>
        /// <returns></returns>
        public bool GreaterThanOrEqual(IUnitizedValue value)
        {
            // This becomes tolerant through GreaterThanOrEqual(double), and the epsilon is applied
            // in mph.
            return GreaterThanOrEqual((MilesPerHour)ConvertFromSystemUnit(((ILinearSpeed)value).InSystemUnits()));
        }

        /// <summary>
        /// Types default compare.
        /// This method requires an equal instance type (or double) for probable meaningful usage.
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public int CompareTo(object other)
        {
            // Any object that is not an ILinearSpeed, including a boxed double, throws
            // InvalidCastException. A null passes the cast and then throws NullReferenceException
            // inside CompareTo(ILinearSpeed).
            return CompareTo((ILinearSpeed)other);
        }

        /// <summary>
        /// Types default compare.
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public int CompareTo(MilesPerHour other)
        {
            // The value is boxed so that ordering between two MilesPerHour values uses the same
            // m/s tolerance as ordering against other speed types.
            return CompareTo((ILinearSpeed)other);
        }

        /// <summary>
        /// IComparable implementation for other ILinearSpeed implementations.
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public int CompareTo(ILinearSpeed other)
        {
            // Both sides are compared in m/s, so DefaultEpsilon acts as an m/s tolerance here.
            // Equals(double) applies the same epsilon to mph values instead. A result of 0 means
            // the two values lie within that tolerance of each other.
            return Precision.CompareTo(InSystemUnits(), other.InSystemUnits(), LinearSpeed.DefaultEpsilon);
        }

        #endregion //METHODS
    }
}
