using RENDALOR.Alerts;
using RENDALOR.Units.Absolute;
using Newtonsoft.Json;
using System;
using System.Globalization;
using System.Runtime.Serialization;
using MathNet.Numerics;

namespace RENDALOR.Units.Electrical
{
    /// <summary>
    /// A data type wrapper for the reserved word <c>double</c>. Unlike the reserved word, this
    /// type specifies that the number being stored is in volts per meter. Additionally, the type
    /// compares itself to floats that are specifically equal or within a certain tolerance.
    /// </summary>
    [DataContract(IsReference = false)]
    public struct V_m : IComparable,
        IUnitizedValue,
        IElectricField,
        IEquatable<ElectricFieldStrength>,
        IEquatable<IElectricField>,
        IComparable<ElectricFieldStrength>,
        IComparable<IElectricField>
    {
        /// <summary>
        /// Instantiate a local instance of an ElectricFieldStrength wrapper around a double that
        /// is in volts per meter.
        /// </summary>
        /// <param name="value">A raw double in volts per meter.</param>
        [JsonConstructor]
        public V_m(double value)
        {
            // Newtonsoft.Json builds instances through this constructor because it is marked
            // JsonConstructor, and the parameter name matches the Value property so the serialized
            // value is passed here. No range check is made: NaN and infinities are stored as
            // given. IsValid is the way to detect NaN afterwards.
            Value = value;
        }
        /// <summary>
        /// Assign a local instance of an ElectricFieldStrength wrapper around another class or
        /// struct that is based on the IElectricField interface.
        /// </summary>
        /// <param name="measurement">
        /// A class or struct that is compatible with the IElectricField interface.
        /// </param>
        public V_m(IElectricField measurement)
        {
            // Reading the measurement in system units and converting back lets any IElectricField
            // implementation feed this struct, whatever its own unit. Both conversions here are
            // identity, so a measurement reporting 2.5 in system units yields a Value of 2.5. A
            // null measurement throws NullReferenceException on the InSystemUnits call.
            Value = ConvertFromSystemUnit(measurement.InSystemUnits());
        }

        /// <summary>The instance read-write property that stores a double.</summary>
        [DataMember]
        public double Value { readonly get; private set; }
        /// <summary>The suffix that is used to retrieve a formatted string.</summary>
        /// <remarks>
        /// Allows retrieving the suffix without first creating an instance.
        /// </remarks>
        public static string Suffix { get { return "V/m"; } }
        /// <summary>The suffix that is used to retrieve a formatted string.</summary>
        /// <remarks>
        /// Allows retrieving the suffix through the IUnitizedValue interface.
        /// </remarks>
        string IUnitizedValue.Suffix { get { return Suffix; } }
        /// <summary>
        /// Check if <c>this.Value</c> is a number.
        /// </summary>
        /// <value>
        /// It returns <b>true</b> if <c>this.Value</c> is not <c>Double.NaN</c>.
        /// </value>
        public bool IsValid { get { return !double.IsNaN(Value); } }
        /// <summary>Find the unitized category for this measurement data type.</summary>
        public Type CategoryType { get { return _categroyType; } }

        /// <summary>
        /// Convert an absolute, but not-unitized value to a value in the unit's system preferred
        /// unit. For the electric field strength, that is volts per meter, <i>V/m</i>.
        /// </summary>
        /// <param name="value">The absolute, not-unitized equivalent.</param>
        /// <returns>The value represented in the unit's system preferred units.</returns>
        public static double ConvertToSystemUnit(double value) { return value; }
        /// <summary>
        /// Convert an absolute, but not-unitized value from a value in the unit's system
        /// preferred unit, <i>V/m</i>, to this unit.
        /// </summary>
        /// <param name="value">The absolute value measured in volts per meter.</param>
        /// <returns>The value represented in this unit.</returns>
        public static double ConvertFromSystemUnit(double value) { return value; }
        /// <summary>
        /// Convert an absolute, but not-unitized value to a value in the unit's system preferred
        /// unit. For the electric field strength, that is volts per meter, <i>V/m</i>.
        /// </summary>
        /// <param name="value">The absolute, not-unitized equivalent.</param>
        /// <returns>The value represented in the unit's system preferred units.</returns>
        public double ConvertToSystemUnitFromInstance(double value) { return ConvertToSystemUnit(value); }
        /// <summary>
        /// Convert an absolute, but not-unitized value from a value in the unit's system
        /// preferred unit, <i>V/m</i>, to this unit.
        /// </summary>
        /// <param name="value">The absolute value measured in volts per meter.</param>
        /// <returns>The value represented in this unit.</returns>
        public double ConvertFromSystemUnitFromInstance(double value) { return ConvertFromSystemUnit(value); }

        /// <summary>
        /// Set the initial value from a double. No need to instantiate those two new
        /// words when the initial value is convertable.
        /// </summary>
        /// <example>
        /// ElectricFieldStrength myField = 10;
        /// </example>
        /// <param name="number">A number measuring an electric field strength in volts per meter</param>
        public static implicit operator ElectricFieldStrength(double number) { return new ElectricFieldStrength(number); }
        /// <summary>
        /// Unary plus. This operator returns the instance unchanged.
        /// </summary>
        public static ElectricFieldStrength operator +(ElectricFieldStrength object1) { return object1; }
        /// <summary>Change the local instance to a definite inverse value.</summary>
        public static ElectricFieldStrength operator -(ElectricFieldStrength object1) { return new ElectricFieldStrength(-object1.Value); }
        /// <summary>Add two field strengths together in units of volts per meter.</summary>
        /// <example>
        /// ElectricFieldStrength myField, sum, addend;
        /// myField = 10;
        /// sum = myField + addend;
        /// </example>
        /// <param name="object1">The instance value that is being added onto.</param>
        /// <param name="object2">The value that is added to the first instance.</param>
        public static ElectricFieldStrength operator +(ElectricFieldStrength object1, ElectricFieldStrength object2) { return new ElectricFieldStrength(object1.Value + object2.Value); }
        /// <summary>Subtract two field strengths from each other in units of volts per meter.</summary>
        /// <example>
        /// ElectricFieldStrength myField, difference, subtrahend;
        /// myField = 10;
        /// difference = myField - subtrahend;
        /// </example>
        /// <param name="object1">The instance value that is being subtracted from.</param>
        /// <param name="object2">The value subtracted from the first instance.</param>
        public static ElectricFieldStrength operator -(ElectricFieldStrength object1, ElectricFieldStrength object2) { return new ElectricFieldStrength(object1.Value - object2.Value); }
        /// <summary>Compute the product of a field strength and a multiplier.</summary>
        /// <example>
        /// ElectricFieldStrength myField, product;
        /// double multiplier;
        /// myField = 10;
        /// product = myField * multiplier;
        /// </example>
        /// <param name="object1">The instance value that is being multipled by.</param>
        /// <param name="object2">The multiplier for the first instance.</param>
        public static ElectricFieldStrength operator *(ElectricFieldStrength object1, double object2) { return new ElectricFieldStrength(object1.Value * object2); }
        /// <summary>Compute the quotient of a field strength and a divisor.</summary>
        /// <example>
        /// ElectricFieldStrength myField, quotient;
        /// double divisor;
        /// myField = 10;
        /// quotient = myField / divisor;
        /// </example>
        /// <param name="object1">The instance value that is being divided by.</param>
        /// <param name="object2">The divisor for the first instance.</param>
        public static ElectricFieldStrength operator /(ElectricFieldStrength object1, double object2) { return new ElectricFieldStrength(object1.Value / object2); }
        /// <summary>
        /// Compare this instance with another object and return true if it is an
        /// electric field with a near-equivalent value.
        /// </summary>
        /// <param name="obj">The object being tested.</param>
        public override bool Equals(Object obj)
        {
            // Only an IElectricField passes this cast, and a boxed ElectricFieldStrength qualifies
            // because the struct implements that interface. A null argument, a boxed double or a
            // value of any other unit gives null here. So Equals(object) returns false for a plain
            // number, even though Equals(double) would compare it.
            IElectricField value = obj as IElectricField;

            // The cast to object makes this a plain reference null check. A non-null value goes to
            // Equals(IElectricField), which converts through system units and then compares within
            // ElectricField.DefaultEpsilon. This means the override is tolerance-based as well,
            // not an exact match.
            return (object)value != null
                 ? Equals(value)
                 : false;
        }
        /// <summary>Create a hash code to identify this instance.</summary>
        /// <returns>
        /// The hash code, which is just the value is wrapped in this instance.
        /// </returns>
        public override int GetHashCode() { return Value.GetHashCode(); }
        /// <summary>
        /// Compare this instance's member value with the other value wrapped in
        /// another instance and return true if the two at near-equivalent.
        /// </summary>
        /// <example>
        /// ElectricFieldStrength one, two;
        /// bool result;
        /// one = 2;
        /// two = 2;
        /// result = one == two;
        /// </example>
        /// <param name="object1">An instance that is being tested.</param>
        /// <param name="object2">An instance that is testing the first instance.</param>
        public static bool operator ==(ElectricFieldStrength object1, ElectricFieldStrength object2) { return object1.Value.AlmostEqual(object2.Value, ElectricField.DefaultEpsilon); }
        /// <summary>
        /// Compare this instance's member value with the other value wrapped in
        /// another instance and return true if the two are not the near-equivalent.
        /// </summary>
        /// <example>
        /// ElectricFieldStrength one, two;
        /// bool result;
        /// one = 1;
        /// two = 2;
        /// result = one != two;
        /// </example>
        /// <param name="object1">An instance that is being tested.</param>
        /// <param name="object2">An instance that is testing the first instance.</param>
        public static bool operator !=(ElectricFieldStrength object1, ElectricFieldStrength object2) { return !(object1 == object2); }
        /// <summary>
        /// Compare this instance's member value with the other value wrapped in
        /// another instance and return true if the first is greater than the second.
        /// </summary>
        /// <example>
        /// ElectricFieldStrength one, two;
        /// bool result;
        /// one = 2;
        /// two = 1;
        /// result = one > two;
        /// </example>
        /// <param name="object1">An instance that is being tested.</param>
        /// <param name="object2">An instance that is testing the first instance.</param>
        public static bool operator >(ElectricFieldStrength object1, ElectricFieldStrength object2) { return object1.Value > object2.Value; }
        /// <summary>
        /// Compare this instance's member value with the other value wrapped in
        /// another instance and return true if the first is greater than or equal to the second.
        /// </summary>
        /// <example>
        /// ElectricFieldStrength one, two;
        /// bool result;
        /// one = 2;
        /// two = 1;
        /// result = one >= two;
        /// </example>
        /// <param name="object1">An instance that is being tested.</param>
        /// <param name="object2">An instance that is testing the first instance.</param>
        public static bool operator >=(ElectricFieldStrength object1, ElectricFieldStrength object2) { return object1.Value >= object2.Value; }
        /// <summary>
        /// Compare this instance's member value with the other value wrapped in
        /// another instance and return true if the first is less than the second.
        /// </summary>
        /// <example>
        /// ElectricFieldStrength one, two;
        /// bool result;
        /// one = 1;
        /// two = 2;
        /// result = one < two;
        /// </example>
        /// <param name="object1">An instance that is being tested.</param>
        /// <param name="object2">An instance that is testing the first instance.</param>
        public static bool operator <(ElectricFieldStrength object1, ElectricFieldStrength object2) { return object1.Value < object2.Value; }
        /// <summary>
        /// Compare this instance's member value with the other value wrapped in
        /// another instance and return true if the first is less than or equal to the second.
        /// </summary>
        /// <example>
        /// ElectricFieldStrength one, two;
        /// bool result;
        /// one = 1;
        /// two = 2;
        /// result = one <= two;
        /// </example>
        /// <param name="object1">An instance that is being tested.</param>
        /// <param name="object2">An instance that is testing the first instance.</param>
        public static bool operator <=(ElectricFieldStrength object1, ElectricFieldStrength object2) { return object1.Value <= object2.Value; }

        /// <summary>Cast the instance member to the preferred system unit.</summary>
        /// <returns>The instance value in the preferred system unit.</returns>
        /// <example>
        /// <code language="c#">
        /// ElectricFieldStrength field;
        /// double preferredField;
        /// field = 1;
        /// preferredField = field.InSystemUnits();
        /// </code>
        /// </example>
        public double InSystemUnits() { return ConvertToSystemUnit(Value); }

        /// <summary>
        /// Create a clone wrapping the new value. Because the clone's wrapped value is a
        /// value type, it is compeltely independent of the wrapped value in the parent instance.
        /// </summary>
        /// <param name="newValue">The new member to assign.</param>
        /// <returns>A completely independent clone with its own member.</returns>
        public ElectricFieldStrength ReassignClone(double newValue) { return new ElectricFieldStrength(newValue); }
        /// <summary>
        /// Create a clone wrapping the new value, typed to the IUnitizedValue interface.
        /// </summary>
        /// <param name="newValue">The new member to assign.</param>
        /// <returns>A completely independent clone with its own member.</returns>
        IUnitizedValue IUnitizedValue.ReassignClone(double newValue) { return (IUnitizedValue)ReassignClone(newValue); }
        /// <summary>
        /// Create a clone of this value with the same value. Note that because
        /// the value wrapped in this instance is a <c>struct</c>, the clone is completely
        /// independent of the parent instance.
        /// </summary>
        /// <returns>A completely independent clone.</returns>
        public ElectricFieldStrength Clone() { return new ElectricFieldStrength(Value); }
        /// <summary>
        /// Create a clone of this value with the same value, but typed to the
        /// interface type that makes guarantees that other specializations can be cloned.
        /// </summary>
        /// <returns>A completely independent clone.</returns>
        IUnitizedValue IUnitizedValue.Clone() { return (IUnitizedValue)Clone(); }
        /// <summary>Format the instance as a string.</summary>
        /// <returns>
        /// The string representation of the value combined with the suffix.
        /// </returns>
        public override string ToString()
        {
            // InvariantCulture keeps the decimal point fixed whatever the thread culture, so
            // 1234.5 is written as "1234.5 V/m" rather than "1234,5 V/m". The value is not rounded
            // to a set number of places; ToString(int) does that. A single space always separates
            // the number from the suffix.
            return Value.ToString(CultureInfo.InvariantCulture)
                 + " "
                 + Suffix;
        }
        /// <summary>Format the instance as a string to a specific decimal place.</summary>
        /// <param name="decimalPlaces">The number of decimal places.</param>
        /// <returns>
        /// The string representation of the value combined with the suffix.
        /// </returns>
        public string ToString(int decimalPlaces)
        {
            // Only a positive count adds a fractional part. This also keeps a negative count away
            // from the String constructor, which throws ArgumentOutOfRangeException for one. Each
            // '#' is an optional digit, so trailing zeros are dropped: with 2 places, 3.14159
            // becomes "3.14 V/m" and 2.5 becomes "2.5 V/m". With zero or fewer places, the "#0"
            // pattern rounds to a whole number and keeps at least one digit, so 7.6 becomes "8
            // V/m" and 0.2 becomes "0 V/m". No format provider is passed, so the decimal separator
            // follows the current culture, unlike ToString().
            return Value.ToString(decimalPlaces > 0
                        ? "#0." + new String('#', decimalPlaces)
                        : "#0")
                 + " "
                 + Suffix;
        }
        /// <summary>
        /// Add two IUnitizedValues together and return a new instance. For this particular
        /// application, the instance remains in volts per meter.
        /// </summary>
        /// <param name="addend">The mystery unitized value being added to this instance.</param>
        /// <returns>The sum of this instance and the passed value.</returns>
        IUnitizedValue IUnitizedValue.Add(IUnitizedValue addend)
        {
            // The IElectricField test comes before the IAbsolute test, so an addend that
            // implements both is converted through system units rather than added raw. An
            // IAbsolute addend carries no unit, so its Value is taken as already being in volts
            // per meter: 10 V/m plus an absolute 2 gives 12 V/m. Any other type reaches the throw
            // expression and raises ArgumentInvalidAlert. A null addend also lands there, because
            // the "is" tests are false for null. String.Format renders a null argument as an empty
            // string, so building the message does not itself fail. The sum is returned as a new
            // boxed instance, and this instance is left unchanged.
            return (addend is IElectricField)
                 ? (IUnitizedValue)ReassignClone(ConvertFromSystemUnit(InSystemUnits() + addend.InSystemUnits()))
                 : (addend is IAbsolute)
                 ? (IUnitizedValue)ReassignClone(Value + addend.Value)
                 : throw new ArgumentInvalidAlert("Incompatible units.", String.Format("{0} cannot be added to {1}.", addend, this));
        }
        /// <summary>
        /// Subtract two IUnitizedValues and return a new instance. For this
        /// particular application, the instance remains in volts per meter.
        /// </summary>
        /// <param name="subtrahend">The mystery unitized value being subtracted to this instance.</param>
        /// <returns>The difference of this instance and the passed value.</returns>
        IUnitizedValue IUnitizedValue.Subtract(IUnitizedValue subtrahend)
        {
            // This follows the same branch order and rules as Add, with the subtrahend taken away
            // from this instance. For example, 10 V/m minus a field of 4 V/m gives 6 V/m, and 10
            // V/m minus an absolute 4 also gives 6 V/m. A null or unrelated subtrahend raises
            // ArgumentInvalidAlert rather than a null reference exception.
            return (subtrahend is IElectricField)
                 ? (IUnitizedValue)ReassignClone(ConvertFromSystemUnit(InSystemUnits() - subtrahend.InSystemUnits()))
                 : (subtrahend is IAbsolute)
                 ? (IUnitizedValue)ReassignClone(Value - subtrahend.Value)
                 : throw new ArgumentInvalidAlert("Incompatible units.", String.Format("{0} cannot be subtracted from {1}.", subtrahend, this));
        }
        /// <summary>
        /// Multiply an instance by a double so that the return remains a field strength. For
        /// this particular application, the instance remains in volts per meter.
        /// </summary>
        /// <param name="multiplier">The value being multiplied to the instance.</param>
        /// <returns>The product of the multiplier and the instance.</returns>
        IUnitizedValue IUnitizedValue.Multiply(double multiplier)
        {
            // This delegates to the public Multiply and boxes the new struct as IUnitizedValue.
            // This instance is left unchanged because Multiply returns a fresh value. Multiplying
            // by NaN gives NaN, which IsValid reports as false.
            return (IUnitizedValue)Multiply(multiplier);
        }
        /// <summary>
        /// Divide an instance by a double so that the return remains a field strength. For
        /// this particular application, the instance remains in volts per meter.
        /// </summary>
        /// <param name="divisor">The value being divided to the instance.</param>
        /// <returns>The quotient of the instance and the divisor.</returns>
        IUnitizedValue IUnitizedValue.Divide(double divisor)
        {
            // This delegates to the public Divide. Division follows IEEE rules and does not throw:
            // 5 divided by 0 gives positive infinity, and 0 divided by 0 gives NaN, for which
            // IsValid is false.
            return (IUnitizedValue)Divide(divisor);
        }
        /// <summary>
        /// Add two ElectricFieldStrength values and return another ElectricFieldStrength.
        /// </summary>
        /// <param name="addend">The value being added to this instance.</param>
        /// <returns>An ElectricFieldStrength sum that is the total of the two values.</returns>
        /// <example>
        /// ElectricFieldStrength field1, field2, retVal;
        /// field1 = 5;
        /// field2 = 10;
        /// retVal = field1.Add(field2);
        /// </example>
        public ElectricFieldStrength Add(ElectricFieldStrength addend) { return ReassignClone(Value + addend.Value); }
        /// <summary>
        /// Subtract two ElectricFieldStrength values and return another ElectricFieldStrength.
        /// </summary>
        /// <param name="subtrahend">The value being subtracted from this instance.</param>
        /// <returns>An ElectricFieldStrength difference of the two values.</returns>
        /// <example>
        /// ElectricFieldStrength field1, field2, retVal;
        /// field1 = 5;
        /// field2 = 10;
        /// retVal = field1.Subtract(field2);
        /// </example>
        public ElectricFieldStrength Subtract(ElectricFieldStrength subtrahend) { return ReassignClone(Value - subtrahend.Value); }
        /// <summary>
        /// Multiply an ElectricFieldStrength by a multiplier and return another ElectricFieldStrength.
        /// </summary>
        /// <param name="multiplier">The value being multiplied to the instance.</param>
        /// <returns>An ElectricFieldStrength product of this instance with the multiplier.</returns>
        /// <example>
        /// ElectricFieldStrength field1, retVal;
        /// field1 = 5;
        /// retVal = field1.Multiply(10);
        /// </example>
        public ElectricFieldStrength Multiply(double multiplier) { return ReassignClone(Value * multiplier); }
        /// <summary>
        /// Divide an ElectricFieldStrength by a divisor and return another ElectricFieldStrength.
        /// </summary>
        /// <param name="divisor">The value dividing the instance.</param>
        /// <returns>An ElectricFieldStrength quotient of this instance with the divisor.</returns>
        /// <example>
        /// ElectricFieldStrength field1, retVal;
        /// field1 = 5;
        /// retVal = field1.Divide(10); // returns one-half
        /// </example>
        public ElectricFieldStrength Divide(double divisor) { return ReassignClone(Value / divisor); }
        /// <summary>
        /// Compare this value to another value and return true if they are equal or nearly so.
        /// </summary>
        /// <param name="testValue">A value being tested against this instance's value.</param>
        /// <returns>Returns true if the two values are at near-equivalent.</returns>
        public bool Equals(double testValue) { return Value.AlmostEqual(testValue, ElectricField.DefaultEpsilon); }
        /// <summary>
        /// Compare this value to another value and return true if they are not equal nor nearly so.
        /// </summary>
        /// <param name="testValue">A value being tested against this instance's value.</param>
        /// <returns>Returns true if the two values are not near-equivalent.</returns>
        public bool NotEqual(double testValue) { return !Equals(testValue); }
        /// <summary>
        /// Compare if this value is less than another value.
        /// </summary>
        /// <param name="testValue">A value being tested against this instance's value.</param>
        /// <returns>Returns true if this instance is less than the tested.</returns>
        public bool LessThan(double testValue) { return Value < testValue; }
        /// <summary>
        /// Compare if this value is less than or equal to another value within epsilon.
        /// </summary>
        /// <param name="testValue">A value being tested against this instance's value.</param>
        /// <returns>Returns true if this instance is less than or equal to the tested.</returns>
        public bool LessThanOrEqual(double testValue)
        {
            // The strict test runs first, and the tolerance test runs only when it fails. As a
            // result, a value that sits above testValue by no more than
            // ElectricField.DefaultEpsilon still counts as less than or equal. This makes the
            // method looser than the <= operator, which compares the raw doubles exactly, so
            // switching between the two can change results near the boundary. If either value is
            // NaN, both tests fail and the result is false.
            if (!LessThan(testValue))
                if (Equals(testValue))
                    return true;
                else
                    return false;
            else
                return true;
        }
        /// <summary>
        /// Compare if this value is greater than another value.
        /// </summary>
        /// <param name="testValue">A value being tested against this instance's value.</param>
        /// <returns>Returns true if this instance is greater than the tested.</returns>
        public bool GreaterThan(double testValue) { return Value > testValue; }
        /// <summary>
        /// Compare if this value is greater than or equal to another value within epsilon.
        /// </summary>
        /// <param name="testValue">A value being tested against this instance's value.</param>
        /// <returns>Returns true if this instance is greater than or equal to the tested.</returns>
        public bool GreaterThanOrEqual(double testValue)
        {
            // This mirrors LessThanOrEqual: it tests strict greater-than first, then equality
            // within ElectricField.DefaultEpsilon. A value just below testValue but inside the
            // tolerance therefore returns true, unlike the exact >= operator. NaN on either side
            // yields false.
            if (!GreaterThan(testValue))
                if (Equals(testValue))
                    return true;
                else
                    return false;
            else
                return true;
        }
        /// <summary>
        /// Compare this value to another value and return true if they are equal or nearly so.
        /// </summary>
        /// <param name="testValue">A value being tested against this instance's value.</param>
        /// <returns>Returns true if the two values are at near-equivalent.</returns>
        public bool Equals(ElectricFieldStrength testValue) { return Equals(testValue.Value); }
        /// <summary>
        /// Compare this value to another value and return true if they are not equal nor nearly so.
        /// </summary>
        /// <param name="testValue">A value being tested against this instance's value.</param>
        /// <returns>Returns false if the two values are at near-equivalent.</returns>
        public bool NotEqual(ElectricFieldStrength testValue) { return !Equals(testValue); }
        /// <summary>
        /// Compare if this value is less than another value.
        /// </summary>
        /// <param name="testValue">A value being tested against this instance's value.</param>
        /// <returns>Returns true if this instance is less than the tested.</returns>
        public bool LessThan(ElectricFieldStrength testValue) { return LessThan(testValue.Value); }
        /// <summary>
        /// Compare if this value is less than another value and returns true even if they are equivalent.
        /// </summary>
        /// <param name="testValue">A value being tested against this instance's value.</param>
        /// <returns>Returns true if this instance is less than or equal to the tested.</returns>
        public bool LessThanOrEqual(ElectricFieldStrength testValue) { return LessThanOrEqual(testValue.Value); }
        /// <summary>
        /// Compare if this value is greater than another value.
        /// </summary>
        /// <param name="testValue">A value being tested against this instance's value.</param>
        /// <returns>Returns true if this instance is greater than the tested.</returns>
        public bool GreaterThan(ElectricFieldStrength testValue) { return GreaterThan(testValue.Value); }
        /// <summary>
        /// Compare if this value is greater than another value and returns true if they are
        /// equivalent.
        /// </summary>
        /// <param name="testValue">A value being tested against this instance's value.</param>
        /// <returns>Returns true if this instance is greater than or equal to the tested.</returns>
        public bool GreaterThanOrEqual(ElectricFieldStrength testValue) { return GreaterThanOrEqual(testValue.Value); }
        /// <summary>
        /// Compare this value to another value and return true if they are equal or nearly so.
        /// </summary>
        /// <param name="value">A value being tested against this instance's value.</param>
        /// <returns>Returns true if the two values are at near-equivalent.</returns>
        public bool Equals(IElectricField value) { return Equals((ElectricFieldStrength)ConvertFromSystemUnit(value.InSystemUnits())); }
        /// <summary>
        /// Compare this value to another value and return true if they are equal or nearly so.
        /// The value is expected to implement IElectricField.
        /// </summary>
        /// <param name="value">A value being tested against this instance's value.</param>
        /// <returns>Returns true if the two values are at near-equivalent.</returns>
        public bool Equals(IUnitizedValue value) { return Equals((ElectricFieldStrength)ConvertFromSystemUnit(((IElectricField)value).InSystemUnits())); }
        /// <summary>
        /// Compare this value to another value and return true if they are not equal nor nearly so.
        /// The value is expected to implement IElectricField.
        /// </summary>
        /// <param name="value">A value being tested against this instance's value.</param>
        /// <returns>Returns true if the two values are not near-equivalent.</returns>
        public bool NotEqual(IUnitizedValue value) { return !Equals((ElectricFieldStrength)ConvertFromSystemUnit(((IElectricField)value).InSystemUnits())); }
        /// <summary>
        /// Compare if this value is less than another value.
        /// The value is expected to implement IElectricField.
        /// </summary>
        /// <param name="value">A value being tested against this instance's value.</param>
        /// <returns>Returns true if this instance is less than the tested.</returns>
        public bool LessThan(IUnitizedValue value) { return LessThan((ElectricFieldStrength)ConvertFromSystemUnit(((IElectricField)value).InSystemUnits())); }
        /// <summary>
        /// Compare if this value is less than or equal to another value within epsilon.
        /// The value is expected to implement IElectricField.
        /// </summary>
        /// <param name="value">A value being tested against this instance's value.</param>
        /// <returns>Returns true if this instance is less than or equal to the tested.</returns>
        public bool LessThanOrEqual(IUnitizedValue value) { return LessThanOrEqual((ElectricFieldStrength)ConvertFromSystemUnit(((IElectricField)value).InSystemUnits())); }
        /// <summary>
        /// Compare if this value is greater than another value.
        /// The value is expected to implement IElectricField.
        /// </summary>
        /// <param name="value">A value being tested against this instance's value.</param>
        /// <returns>Returns true if this instance is greater than the tested.</returns>
        public bool GreaterThan(IUnitizedValue value) { return GreaterThan((ElectricFieldStrength)ConvertFromSystemUnit(((IElectricField)value).InSystemUnits())); }
        /// <summary>
        /// Compare if this value is greater than or equal to another value within epsilon.
        /// The value is expected to implement IElectricField.
        /// </summary>
        /// <param name="value">A value being tested against this instance's value.</param>
        /// <returns>Returns true if this instance is greater than or equal to the tested.</returns>
        public bool GreaterThanOrEqual(IUnitizedValue value) { return GreaterThanOrEqual((ElectricFieldStrength)ConvertFromSystemUnit(((IElectricField)value).InSystemUnits())); }
        /// <summary>Compare the instance to another value.</summary>
        /// <param name="other">Another value.</param>
        /// <returns>
        /// [-1] if <b>this</b> instance is less than the other; <br/>
        /// [0] if <b>this</b> is equal to the other; and <br/>
        /// [1] if <b>this</b> is greater than the other.
        /// </returns>
        public int CompareTo(Object other) { return CompareTo((IElectricField)other); }
        /// <summary>Compare the instance to another value.</summary>
        /// <param name="other">Another value.</param>
        /// <returns>
        /// [-1] if <b>this</b> instance is less than the other; <br/>
        /// [0] if <b>this</b> is equal to the other; and <br/>
        /// [1] if <b>this</b> is greater than the other.
        /// </returns>
        public int CompareTo(ElectricFieldStrength other) { return CompareTo((IElectricField)other); }
        /// <summary>Compare the instance to another value.</summary>
        /// <param name="other">Another value.</param>
        /// <returns>
        /// [-1] if <b>this</b> instance is less than the other; <br/>
        /// [0] if <b>this</b> is equal to the other; and <br/>
        /// [1] if <b>this</b> is greater than the other.
        /// </returns>
        /// <example>
        /// <code language="c#">
        /// ElectricFieldStrength one, two;
        /// one = 1.001;
        /// two = 1;
        /// switch (one.CompareTo(two))
        /// {
        ///   case -1: break;
        ///   case 0: break;
        ///   case 1: break;
        /// }
        /// </code>
        /// </example>
        public int CompareTo(IElectricField other) { return InSystemUnits().CompareTo(other.InSystemUnits(), ElectricField.DefaultEpsilon); }

        /// <summary>
        /// The cached category type of this measurement.
        /// </summary>
        private static readonly Type _categroyType = typeof(RENDALOR.Units.Electrical.IElectricField);
    }
}
