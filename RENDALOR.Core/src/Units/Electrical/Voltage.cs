using System;
using Newtonsoft.Json;
using MathNet.Numerics;
using RENDALOR.Alerts;
using System.Runtime.Serialization;
using RENDALOR.Units.Absolute;

namespace RENDALOR.Units.Electrical
{
    /// <summary>
    /// Immutable value in volts. Because the volt is the SI base unit, both conversion functions
    /// return their input unchanged, so Value and InSystemUnits() are always the same number. Only
    /// members marked [DataMember] are serialized by DataContractSerializer, so Value is the only
    /// serialized state. == and the Equals overloads treat two values as equal when they lie within
    /// ElectricTension.DefaultEpsilon. The &lt;, &gt;, &lt;= and &gt;= operators compare raw values
    /// with no tolerance. As a result, two values within the tolerance can satisfy both == and
    /// &lt;. The named LessThanOrEqual and GreaterThanOrEqual methods also accept a match within
    /// the tolerance, so they can differ from the &lt;= and &gt;= operators. The IUnitizedValue Add
    /// and Subtract overloads combine other electric tensions through system units and throw
    /// ArgumentInvalidAlert for IAbsolute operands. Any other operand is combined by its raw Value,
    /// with no unit conversion.
    /// </summary>
    [DataContract]
    public struct Voltage : IComparable, IUnitizedValue, IElectricTension, IEquatable<Voltage>, IEquatable<IElectricTension>, IComparable<Voltage>, IComparable<IElectricTension>
    {
        /// <summary>
        /// Class of unit that this is subject to.
        /// </summary>
        private static readonly Type _categroyType = typeof(IElectricTension);

        /// <summary>
        /// Wrapped value for manipulating in the type's unit system.
        /// </summary>
        private double _value;

        /// <summary>
        /// Creates a new instance wrapping the specified value.
        /// </summary>
        /// <param name="value">
        /// Value expressed in the type's unit system.
        /// </param>
        [JsonConstructor]
        public Voltage(double value)
        {
            // The value is stored without checks, so NaN and the infinities are accepted. NaN
            // makes IsValid false. Newtonsoft.Json builds instances through this constructor,
            // matching the serialized "Value" member to the "value" parameter by name.
            // default(Voltage) holds 0, which still counts as valid.
            _value = value;
        }

        /// <summary>
        /// Creates a new instance by converting the measurement from system units.
        /// </summary>
        /// <param name="measurement">
        /// The measurement to clone.
        /// </param>
        public Voltage(IElectricTension measurement)
        {
            // The other measurement is read through its SI value, so any IElectricTension type can
            // be copied. With the identity conversion, a measurement reporting 0.5 in system units
            // gives Value 0.5. A null measurement fails on the InSystemUnits() call.
            _value = ConvertFromSystemUnit(measurement.InSystemUnits());
        }

        /// <summary>
        /// Numerical value of this object expressed in its proprietary unit
        /// value system.
        /// </summary>
        [DataMember]
        public double Value
        {
            // This getter is marked readonly so that reading Value on a readonly field or an in
            // parameter does not force a defensive copy of the struct.
            readonly get => _value;
            // The setter is private so that serialization can write the value back through the
            // [DataMember] property. Outside code cannot change an instance, and every arithmetic
            // member returns a new Voltage.
            private set => _value = value;
        }

        /// <summary>
        /// Unit of measurement suffix for the object value.
        /// </summary>
        public static string Suffix => "V";

        /// <summary>
        /// Unit of measurement suffix for the object value.
        /// </summary>
        string IUnitizedValue.Suffix => Suffix;

        /// <summary>
        /// Whether this is a valid value.
        /// </summary>
        public bool IsValid => !double.IsNaN(Value);

        /// <summary>
        /// Category type for this type.
        /// </summary>
        public Type CategoryType => _categroyType;

        /// <summary>
        /// Conversion function to the system's standard SI base unit.
        /// This is a base-unit base system.
        /// </summary>
        /// <param name="value">Value in the type's proprietary unit system.</param>
        /// <returns>Value prescribed by the SI unit.</returns>
        public static double ConvertToSystemUnit(double value) => value;

        /// <summary>
        /// Conversion function from the System's standard SI base unit to
        /// the type's proprietary unit system.
        /// This is a base-unit-based system.
        /// </summary>
        /// <param name="value">Value in the system's SI unit base scale.</param>
        /// <returns>Value prescribed by the object's unit system base scale.</returns>
        public static double ConvertFromSystemUnit(double value) => value;

        /// <summary>
        /// Conversion function to the system's standard SI base unit.
        /// This is a base-unit base system.
        /// </summary>
        /// <param name="value">Value in the type's proprietary unit system.</param>
        /// <returns>Value prescribed by the SI unit.</returns>
        public double ConvertToSystemUnitFromInstance(double value) =>
            ConvertToSystemUnit(value);

        /// <summary>
        /// Conversion function from the System's standard SI base unit to
        /// the type's proprietary unit system.
        /// This is a base-unit-based system.
        /// </summary>
        /// <param name="value">Value in the system's SI unit base scale.</param>
        /// <returns>Value prescribed by the object's unit system base scale.</returns>
        public double ConvertFromSystemUnitFromInstance(double value) =>
            ConvertFromSystemUnit(value);

        /// <summary>
        /// Implicit conversion from a number to this type.
        /// </summary>
        /// <param name="number">
        /// Number to convert to this type.
        /// </param>
        public static implicit operator Voltage(double number) =>
            new Voltage(number);

        /// <summary>
        /// Unitary positive operator.
        /// </summary>
        /// <param name="object1">
        /// This object.
        /// </param>
        /// <returns>
        /// The original object.
        /// </returns>
        public static Voltage operator +(Voltage object1) =>
            object1;

        /// <summary>
        /// Unatiary negation operator.
        /// </summary>
        /// <param name="object1">
        /// This object.
        /// </param>
        /// <returns>
        /// The negation of the original object.
        /// </returns>
        public static Voltage operator -(Voltage object1) =>
            new Voltage(-object1.Value);

        /// <summary>
        /// Addition operator.
        /// </summary>
        /// <param name="object1">
        /// This object.
        /// </param>
        /// <param name="object2">
        /// Addend to add to this object.
        /// </param>
        /// <returns>
        /// Sum of the two values.
        /// </returns>
        public static Voltage operator +(Voltage object1, Voltage object2) =>
            new Voltage(object1.Value + object2.Value);

        /// <summary>
        /// Subtraction operator.
        /// </summary>
        /// <param name="object1">
        /// This object.
        /// </param>
        /// <param name="object2">
        /// Subtrahend to subtract from this object.
        /// </param>
        /// <returns>
        /// Difference between the two values.
        /// </returns>
        public static Voltage operator -(Voltage object1, Voltage object2) =>
            new Voltage(object1.Value - object2.Value);

        /// <summary>
        /// Multiplication operator.
        /// </summary>
        /// <param name="object1">
        /// This object.
        /// </param>
        /// <param name="object2">
        /// Multiplier that this object is multiplied by.
        /// </param>
        /// <returns>
        /// Product of this object and the specified multiplier.
        /// </returns>
        public static Voltage operator *(Voltage object1, double object2) =>
            new Voltage(object1.Value * object2);

        /// <summary>
        /// Division operator.
        /// </summary>
        /// <param name="object1">
        /// This object.
        /// </param>
        /// <param name="object2">
        /// Divisor that this object is divided by.
        /// </param>
        /// <returns>
        /// Quotient of this object and the specified multiplier.
        /// </returns>
        public static Voltage operator /(Voltage object1, double object2) =>
            new Voltage(object1.Value / object2);

        /// <summary>
        /// Equality comparison against an arbitrary object.
        /// </summary>
        /// <param name="obj">
        /// Object to compare against.
        /// </param>
        /// <returns>
        /// True, if the object is an electric tension within the default tolerance.
        /// </returns>
        public override bool Equals(object obj) =>
            obj is IElectricTension tension && Equals(tension);

        /// <summary>
        /// Hash code for this instance.
        /// </summary>
        /// <returns>
        /// A 32-bit signed integer hash code.
        /// </returns>
        public override int GetHashCode() => Value.GetHashCode();

        /// <summary>
        /// Equivalence operator. Equivalence is determined through
        /// DefaultEpsilon.
        /// </summary>
        /// <param name="object1">
        /// Object to test for equivalence to the object2.
        /// </param>
        /// <param name="object2">
        /// Object to test for equivalence to the object1.
        /// </param>
        /// <returns>
        /// True, if both objects are equivalent to DefaultEpsilon.
        /// </returns>
        public static bool operator ==(Voltage object1, Voltage object2) =>
            Precision.AlmostEqual(object1.Value, object2.Value, ElectricTension.DefaultEpsilon);

        /// <summary>
        /// Inequivalence operator. Equivalence is determined through
        /// DefaultEpsilon.
        /// </summary>
        /// <param name="object1">
        /// Object to test for inequivalence to the object2.
        /// </param>
        /// <param name="object2">
        /// Object to test for inequivalence to the object1.
        /// </param>
        /// <returns>
        /// True, if either objects are inequivalent to DefaultEpsilon.
        /// </returns>
        public static bool operator !=(Voltage object1, Voltage object2) =>
            !(object1 == object2);

        /// <summary>
        /// Greater-than operator.
        /// </summary>
        /// <param name="object1">
        /// Object to test for greater-than to the object2.
        /// </param>
        /// <param name="object2">
        /// Object to test for greater-than to the object1.
        /// </param>
        /// <returns>
        /// True, if Value_1 is greater than Value_2.
        /// </returns>
        public static bool operator >(Voltage object1, Voltage object2) =>
            object1.Value > object2.Value;

        /// <summary>
        /// Greater-than-or-equal operator.
        /// </summary>
        /// <param name="object1">
        /// Object to test for greater-than-or-equal to the object2.
        /// </param>
        /// <param name="object2">
        /// Object to test for greater-than-or-equal to the object1.
        /// </param>
        /// <returns>
        /// True, if Value_1 is greater than or equal to Value_2.
        /// </returns>
        public static bool operator >=(Voltage object1, Voltage object2) =>
            object1.Value >= object2.Value;

        /// <summary>
        /// Less-than operator.
        /// </summary>
        /// <param name="object1">
        /// Object to test for less-than to the object2.
        /// </param>
        /// <param name="object2">
        /// Object to test for less-than to the object1.
        /// </param>
        /// <returns>
        /// True, if Value_1 is less than Value_2.
        /// </returns>
        public static bool operator <(Voltage object1, Voltage object2) =>
            object1.Value < object2.Value;

        /// <summary>
        /// Less-than-or-equal operator.
        /// </summary>
        /// <param name="object1">
        /// Object to test for less-than-or-equal to the object2.
        /// </param>
        /// <param name="object2">
        /// Object to test for less-than-or-equal to the object1.
        /// </param>
        /// <returns>
        /// True, if Value_1 is less than or equal to Value_2.
        /// </returns>
        public static bool operator <=(Voltage object1, Voltage object2) =>
            object1.Value <= object2.Value;

        /// <summary>
        /// This object expressed in the unit system's base value.
        /// </summary>
        public double InSystemUnits() =>
            ConvertToSystemUnit(Value);

        /// <summary>
        /// Clones this object by assigning a new value explicitly.
        /// </summary>
        /// <param name="newValue">
        /// New value to assign the clone.
        /// </param>
        /// <returns>
        /// The cloned object.
        /// </returns>
        public Voltage ReassignClone(double newValue) =>
            new Voltage(newValue);

        /// <summary>
        /// Clones this object.
        /// </summary>
        /// <returns>
        /// The cloned object.
        /// </returns>
        public Voltage Clone() =>
            new Voltage(Value);

        /// <summary>
        /// Clones this object by assigning a new value explicitly.
        /// </summary>
        /// <param name="newValue">
        /// New value to assign the clone.
        /// </param>
        /// <returns>
        /// The cloned object.
        /// </returns>
        IUnitizedValue IUnitizedValue.ReassignClone(double newValue) =>
            (IUnitizedValue)ReassignClone(newValue);

        /// <summary>
        /// Clones this object.
        /// </summary>
        /// <returns>
        /// The cloned object.
        /// </returns>
        IUnitizedValue IUnitizedValue.Clone() =>
            (IUnitizedValue)Clone();

        /// <summary>
        /// String representation of this object.
        /// </summary>
        /// <returns>
        /// String representation of this object.
        /// </returns>
        public override string ToString() =>
            Value.ToString(System.Globalization.CultureInfo.InvariantCulture) +
            " " + Suffix;

        /// <summary>
        /// String representation of this object.
        /// </summary>
        /// <param name="decimalPlaces">
        /// Number of decimal places to display in the representation.
        /// </param>
        /// <returns>
        /// String representation of this object.
        /// </returns>
        public string ToString(int decimalPlaces)
        {
            // No rounding happens at this point. The custom format string below rounds the value
            // while formatting it.
            double rounded = Value;
            // Each '#' after the point allows one optional decimal digit, and trailing zeros are
            // dropped. For example, 3 gives "#0.###", which formats 12.34567 as "12.346" and 2.5
            // as "2.5". Zero or a negative count selects "#0", which prints a whole number, so
            // 12.7 prints as "13". This check also keeps a negative count away from new string,
            // which would throw.
            string format = decimalPlaces > 0 ? "#0." + new string('#', decimalPlaces) : "#0";

            // This overload formats with the current culture, while the parameterless ToString
            // uses InvariantCulture. The decimal separator can therefore differ between the two
            // outputs. The suffix is always the unit symbol from Suffix, separated from the number
            // by one space.
            return rounded.ToString(format) + " " + Suffix;
        }

        /// <summary>
        /// Adds another measurement object to this.
        /// </summary>
        /// <param name="addend">
        /// Absolute object to add.
        /// </param>
        /// <returns>
        /// Sum.
        /// </returns>
        IUnitizedValue IUnitizedValue.Add(IUnitizedValue addend) =>
            !(addend is IElectricTension)
            ? throw new ArgumentInvalidAlert("Incompatible units.", $"{addend} cannot be added to {this}.")
            : (IUnitizedValue)ReassignClone(ConvertFromSystemUnit(InSystemUnits() + addend.InSystemUnits()));

        /// <summary>
        /// Subtracts another measurement object to this.
        /// </summary>
        /// <param name="subtrahend">
        /// Absolute object to subtract.
        /// </param>
        /// <returns>
        /// Difference.
        /// </returns>
        IUnitizedValue IUnitizedValue.Subtract(IUnitizedValue subtrahend) =>
            !(subtrahend is IElectricTension)
            ? throw new ArgumentInvalidAlert("Incompatible units.", $"{subtrahend} cannot be subtracted from {this}.")
            : (IUnitizedValue)ReassignClone(ConvertFromSystemUnit(InSystemUnits() - subtrahend.InSystemUnits()));

        /// <summary>
        /// Multiplies this equation by a non-dimensional value.
        /// </summary>
        /// <param name="multiplier">
        /// Non-dimensional value by which this equation is to be multiplied.
        /// </param>
        /// <returns>
        /// This equation multiplied by it.
        /// </returns>
        IUnitizedValue IUnitizedValue.Multiply(double multiplier) =>
            (IUnitizedValue)Multiply(multiplier);

        /// <summary>
        /// Divides this equation by a non-dimensional value.
        /// </summary>
        /// <param name="divisor">
        /// Non-dimensional value by which this equation is to be divided.
        /// </param>
        /// <returns>
        /// This equation divided it.
        /// </returns>
        IUnitizedValue IUnitizedValue.Divide(double divisor) =>
            (IUnitizedValue)Divide(divisor);

        /// <summary>
        /// Adds another measurement object to this.
        /// </summary>
        /// <param name="addend">
        /// Absolute object to add.
        /// </param>
        /// <returns>
        /// Sum.
        /// </returns>
        public Voltage Add(Voltage addend) =>
            ReassignClone(Value + addend.Value);

        /// <summary>
        /// Subtracts another measurement object to this.
        /// </summary>
        /// <param name="subtrahend">
        /// Absolute object to subtract.
        /// </param>
        /// <returns>
        /// Difference.
        /// </returns>
        public Voltage Subtract(Voltage subtrahend) =>
            ReassignClone(Value - subtrahend.Value);

        /// <summary>
        /// Multiplies this equation by a non-dimensional value.
        /// </summary>
        /// <param name="multiplier">
        /// Non-dimensional value by which this equation is to be multiplied.
        /// </param>
        /// <returns>
        /// This equation multiplied by it.
        /// </returns>
        public Voltage Multiply(double multiplier) =>
            ReassignClone(Value * multiplier);

        /// <summary>
        /// Divides this equation by a non-dimensional value.
        /// </summary>
        /// <param name="divisor">
        /// Non-dimensional value by which this equation is to be divided.
        /// </param>
        /// <returns>
        /// This equation divided it.
        /// </returns>
        public Voltage Divide(double divisor) =>
            ReassignClone(Value / divisor);

        /// <summary>
        /// Equitality comparison for double values with the default tolerance.
        /// </summary>
        /// <param name="testValue">
        /// Value to compare against.
        /// </param>
        /// <returns>
        /// True, if the values are within the limits specifyed by the default tolerance.
        /// </returns>
        public bool Equals(double testValue) =>
            Precision.AlmostEqual(Value, testValue, ElectricTension.DefaultEpsilon);

        /// <summary>
        /// Equitality comparison for double values with the default tolerance.
        /// </summary>
        /// <param name="testValue">
        /// Value to compare against.
        /// </param>
        /// <returns>
        /// False, if the values are within the limits specifyed by the default tolerance.
        /// </returns>
        public bool NotEqual(double testValue) =>
           !Equals(testValue);

        /// <summary>
        /// Less-than comparison for double values with the default tolerance.
        /// </summary>
        /// <param name="testValue">
        /// Value to compare against.
        /// </param>
        /// <returns>
        /// True, if Value is less than the test value.
        /// </returns>
        public bool LessThan(double testValue) =>
           Value < testValue;

        /// <summary>
        /// Less-than-or-equal comparison for double values with the default
        /// tolerance.
        /// </summary>
        /// <param name="testValue">
        /// Value to compare against.
        /// </param>
        /// <returns>
        /// True, if Value is less than or is the test value.
        /// </returns>
        public bool LessThanOrEqual(double testValue) =>
           LessThan(testValue) || Equals(testValue);

        /// <summary>
        /// Greater-than comparison for double values with the default tolerance.
        /// </summary>
        /// <param name="testValue">
        /// Value to compare against.
        /// </param>
        /// <returns>
        /// True, if Value is greater than the test value.
        /// </returns>
        public bool GreaterThan(double testValue) =>
           Value > testValue;

        /// <summary>
        /// Greater-than-or-equal comparison for double values with the default
        /// tolerance.
        /// </summary>
        /// <param name="testValue">
        /// Value to compare against.
        /// </param>
        /// <returns>
        /// True, if Value is greater than or is the test value.
        /// </returns>
        public bool GreaterThanOrEqual(double testValue) =>
           GreaterThan(testValue) || Equals(testValue);

        /// <summary>
        /// Equitality comparison for double values with the default tolerance.
        /// </summary>
        /// <param name="testValue">
        /// Value to compare against.
        /// </param>
        /// <returns>
        /// True, if the values are within the limits specifyed by the default tolerance.
        /// </returns>
        public bool Equals(Voltage testValue) =>
            Equals(testValue.Value);

        /// <summary>
        /// Equitality comparison for double values with the default tolerance.
        /// </summary>
        /// <param name="testValue">
        /// Value to compare against.
        /// </param>
        /// <returns>
        /// False, if the values are within the limits specifyed by the default
        /// tolerance.
        /// </returns>
        public bool NotEqual(Voltage testValue) =>
            !Equals(testValue);

        /// <summary>
        /// Less-than comparison for double values with the default tolerance.
        /// </summary>
        /// <param name="testValue">
        /// Value to compare against.
        /// </param>
        /// <returns>
        /// True, if Value is less than the test value.
        /// </returns>
        public bool LessThan(Voltage testValue) =>
            LessThan(testValue.Value);

        /// <summary>
        /// Less-than-or-equal comparison for double values with the default
        /// tolerance.
        /// </summary>
        /// <param name="testValue">
        /// Value to compare against.
        /// </param>
        /// <returns>
        /// True, if Value is less than or is the test value.
        /// </returns>
        public bool LessThanOrEqual(Voltage testValue) =>
            LessThanOrEqual(testValue.Value);

        /// <summary>
        /// Greater-than comparison for double values with the default tolerance.
        /// </summary>
        /// <param name="testValue">
        /// Value to compare against.
        /// </param>
        /// <returns>
        /// True, if Value is greater than the test value.
        /// </returns>
        public bool GreaterThan(Voltage testValue) =>
            GreaterThan(testValue.Value);

        /// <summary>
        /// Greater-than-or-equal comparison for double values with the
        /// default tolerance.
        /// </summary>
        /// <param name="testValue">
        /// Value to compare against.
        /// </param>
        /// <returns>
        /// True, if Value is greater than or is the test value.
        /// </returns>
        public bool GreaterThanOrEqual(Voltage testValue) =>
            GreaterThanOrEqual(testValue.Value);

        /// <summary>
        /// Equitality comparison for electric tension values with the default
        /// tolerance.
        /// </summary>
        /// <param name="value">
        /// IElectricTension object to compare against.
        /// </param>
        /// <returns>
        /// True, if the values are within the limits specifyed by the default
        /// tolerance.
        /// </returns>
        public bool Equals(IElectricTension value) =>
            Equals(ConvertFromSystemUnit(value.InSystemUnits()));

        /// <summary>
        /// Equitality comparison for electric tension values with the default
        /// tolerance.
        /// </summary>
        /// <param name="value">
        /// IElectricTension object to compare against.
        /// </param>
        /// <returns>
        /// True, if the values are within the limits specifyed by the default
        /// tolerance.
        /// </returns>
        public bool Equals(IUnitizedValue value) =>
            Equals((Voltage)ConvertFromSystemUnit(((IElectricTension)value).InSystemUnits()));

        /// <summary>
        /// Equitality comparison for electric tension values with the default
        /// tolerance.
        /// </summary>
        /// <param name="value">
        /// IElectricTension object to compare against.
        /// </param>
        /// <returns>
        /// False, if the values are within the limits specifyed by the default
        /// tolerance.
        /// </returns>
        public bool NotEqual(IUnitizedValue value) =>
            !Equals((Voltage)ConvertFromSystemUnit(((IElectricTension)value).InSystemUnits()));

        /// <summary>
        /// Less-than comparison for electric tension values with the default tolerance.
        /// </summary>
        /// <param name="value">
        /// IElectricTension object to compare against.
        /// </param>
        /// <returns>
        /// True, if Value is less than the test value.
        /// </returns>
        public bool LessThan(IUnitizedValue value) =>

            LessThan((Voltage)ConvertFromSystemUnit(((IElectricTension)value).InSystemUnits()));

        /// <summary>
        /// Less-than-or-equal comparison for electric tension values with the default
        /// tolerance.
        /// </summary>
        /// <param name="value">
        /// IElectricTension object to compare against.
        /// </param>
        /// <returns>
        /// True, if Value is less than or is the test value.
        /// </returns>
        public bool LessThanOrEqual(IUnitizedValue value) =>
            LessThanOrEqual((Voltage)ConvertFromSystemUnit(((IElectricTension)value).InSystemUnits()));

        /// <summary>
        /// Greater-than comparison for electric tension values with the default tolerance.
        /// </summary>
        /// <param name="value">
        /// IElectricTension object to compare against.
        /// </param>
        /// <returns>
        /// True, if Value is greater than the test value.
        /// </returns>
        public bool GreaterThan(IUnitizedValue value) =>
            GreaterThan((Voltage)ConvertFromSystemUnit(((IElectricTension)value).InSystemUnits()));

        /// <summary>
        /// Greater-than-or-equal comparison for electric tension values with the default
        /// tolerance.
        /// </summary>
        /// <param name="value">
        /// IElectricTension object to compare against.
        /// </param>
        /// <returns>
        /// True, if Value is greater than or is the test value.
        /// </returns>
        public bool GreaterThanOrEqual(IUnitizedValue value) =>
            GreaterThanOrEqual((Voltage)ConvertFromSystemUnit(((IElectricTension)value).InSystemUnits()));

        /// <summary>
        /// Compares two electric tension values based on their system value difference floored
        /// at the default epsilon precision.
        /// </summary>
        /// <param name="other">
        /// Object to compare this value against.
        /// </param>
        /// <returns>
        /// Number resulting from the comparison, which follows the following:
        /// -1: this is less than other
        ///  0: this is effectively equal to other
        ///  1: this is greater than other.
        /// </returns>
        public int CompareTo(object other) =>
            CompareTo((IElectricTension)other);

        /// <summary>
        /// Compares two electric tension values based on their system value difference floored
        /// at the default epsilon precision.
        /// </summary>
        /// <param name="other">
        /// Object to compare this value against.
        /// </param>
        /// <returns>
        /// Number resulting from the comparison, which follows the following:
        /// -1: this is less than other
        ///  0: this is effectively equal to other
        ///  1: this is greater than other.
        /// </returns>
        public int CompareTo(Voltage other) =>
            CompareTo((IElectricTension)other);

        /// <summary>
        /// Compares two electric tension values based on their system value difference floored
        /// at the default epsilon precision.
        /// </summary>
        /// <param name="other">
        /// Object to compare this value against.
        /// </param>
        /// <returns>
        /// Number resulting from the comparison, which follows the following:
        /// -1: this is less than other
        ///  0: this is effectively equal to other
        ///  1: this is greater than other.
        /// </returns>
        public int CompareTo(IElectricTension other) =>
            InSystemUnits().CompareTo(other.InSystemUnits(), ElectricTension.DefaultEpsilon);
    }
}
