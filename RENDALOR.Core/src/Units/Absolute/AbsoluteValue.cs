using System;
using MathNet.Numerics;
using Newtonsoft.Json;
using System.Runtime.Serialization;
using System.Globalization;
using System.Linq;

namespace RENDALOR.Units.Absolute
{
    /// <summary>
    /// Defines an absolute number with no units. 
    /// </summary>
    [DataContract]
    public struct abs : IComparable, IUnitizedValue, IAbsolute, IEquatable<AbsoluteValue>, IEquatable<IAbsolute>, IComparable<AbsoluteValue>, IComparable<IAbsolute>
    {
        /// <summary>
        /// Holds the interface type rather than this struct, so every IAbsolute implementation
        /// reports the same category.
        /// </summary>
        private static readonly Type _categroyType = typeof(IAbsolute);

        /// <summary>
        /// Initializes a new instance of the <see cref="AbsoluteValue"/> struct; the wrapper object for absolute numbers with no units.
        /// </summary>
        /// <param name="value">The internal value to base this object on.</param>
        [JsonConstructor]
        public abs(double value)
        {
            // Newtonsoft.Json calls this constructor when deserializing and matches the JSON
            // "Value" property to the parameter by name. The property's private setter is only
            // assigned in constructors.
            Value = value;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AbsoluteValue"/> struct; the wrapper object for absolute numbers with no units.
        /// </summary>
        /// <param name="measurement">A measurement in another units whose value should be used to initialize this instance.</param>
        public abs(IAbsolute measurement)
        {
            // Any IAbsolute works here because its value goes through system units first. A null
            // measurement throws NullReferenceException.
            Value = ConvertFromSystemUnit(measurement.InSystemUnits());
        }

        #region Public Members

        /// <summary>
        /// Gets the value for this unitized value.
        /// </summary>
        [DataMember]
        public double Value { get; private set; }

        /// <summary>
        /// Gets the standard suffix for absolute numbers with no units.
        /// </summary>
        public static string Suffix { get { return "abs"; } }
        /// <summary>
        /// Exposes the static Suffix through the interface, so code holding only an IUnitizedValue
        /// gets "abs".
        /// </summary>
        string IUnitizedValue.Suffix { get { return Suffix; } }

        /// <summary>
        /// Gets whether this instance is valid.
        /// </summary>
        public bool IsValid { get { return !double.IsNaN(Value); } }
        /// <summary>
        /// Get the category of units, use for broad comparisons to other potential measurements.
        /// </summary>
        public Type CategoryType { get { return _categroyType; } }

        /// <summary>
        /// Convert a value in absolute number with no units (abs) to the Internationally defined standard (SI) unit which is 
        /// absolute number with no units (abs).
        /// </summary>
        /// 
        /// <param name="value">The value in absolute number with no units (abs).</param>
        /// <returns>The value in absolute number with no units (abs).</returns>
        public static double ConvertToSystemUnit(double value)
        {
            //abs is the direct unit of absolute number with no units, so no conversion is necessary. This method stands to define the function to comply with 
            //the syntax for using it generally in a uniformly.
            return value;
        }

        /// <summary>
        /// Convert a value in the Internationally defined standard (SI) unit which is absolute number with no units (abs) to absolute number with no units (abs).
        /// </summary>
        /// 
        /// <param name="value">The value in absolute number with no units (abs).</param>
        /// <returns>The value in absolute number with no units (abs).</returns>
        public static double ConvertFromSystemUnit(double value)
        {
            //abs is the direct unit of absolute number with no units, so no conversion is necessary. This method stands to define the function to comply with 
            //the syntax for using it generally in a uniformly.
            return value;
        }

        /// <summary>
        /// Convert a value in absolute number with no units (abs) to the Internationally defined standard (SI) unit which is 
        /// absolute number with no units (abs).
        /// </summary>
        /// 
        /// <param name="value">The value in absolute number with no units (abs).</param>
        /// <returns>The value in absolute number with no units (abs).</returns>
        public double ConvertToSystemUnitFromInstance(double value)
        {
            // Instance form of the static conversion, so callers that hold only an instance can
            // reach it.
            return ConvertToSystemUnit(value);
        }

        /// <summary>
        /// Convert a value in the Internationally defined standard (SI) unit which is absolute number with no units (abs) to absolute number with no units (abs).
        /// </summary>
        /// 
        /// <param name="value">The value in absolute number with no units (abs).</param>
        /// <returns>The value in absolute number with no units (abs).</returns>
        public double ConvertFromSystemUnitFromInstance(double value)
        {
            // Instance form of the static conversion, so callers that hold only an instance can
            // reach it.
            return ConvertFromSystemUnit(value);
        }
        /// <summary>
        /// Implicit conversion operator from <c>double</c> to <see cref="AbsoluteValue"/>.
        /// </summary>
        /// <param name="number">The <c>double</c> to convert.</param>
        public static implicit operator AbsoluteValue(double number)
        {
            // Because of this conversion, "x == 2.0" binds to the tolerant == operator, while "x >
            // 2.0" stays exact. A double literal can also be used directly as either side of + and
            // -.
            return new AbsoluteValue(number);
        }

        /// <summary>
        /// Unary plus operator of <see cref="AbsoluteValue"/>.
        /// </summary>
        /// <param name="object1">The <see cref="AbsoluteValue"/> to operate on.</param>
        public static AbsoluteValue operator +(AbsoluteValue object1)
        {
            return object1;
        }
        /// <summary>
        /// Unary negation operator of <see cref="AbsoluteValue"/>.
        /// </summary>
        /// <param name="object1">The <see cref="AbsoluteValue"/> to operate on.</param>
        public static AbsoluteValue operator -(AbsoluteValue object1)
        {
            return new AbsoluteValue(-object1.Value);
        }

        /// <summary>
        /// Addition operator of <see cref="AbsoluteValue"/>.
        /// </summary>
        /// <param name="object1">The left object in the operation.</param>
        /// <param name="object2">The right object in the operation.</param>
        public static AbsoluteValue operator +(AbsoluteValue object1, AbsoluteValue object2)
        {
            return new AbsoluteValue(object1.Value + object2.Value);
        }
        /// <summary>
        /// Subtraction operator of <see cref="AbsoluteValue"/>.
        /// </summary>
        /// <param name="object1">The left object in the operation.</param>
        /// <param name="object2">The right object in the operation.</param>
        public static AbsoluteValue operator -(AbsoluteValue object1, AbsoluteValue object2)
        {
            return new AbsoluteValue(object1.Value - object2.Value);
        }
        /// <summary>
        /// Multiplication operator of <see cref="AbsoluteValue"/>.
        /// </summary>
        /// <param name="object1">The starting object in the operation.</param>
        /// <param name="object2">The <c>double</c> with which to multiply the object.</param>
        public static AbsoluteValue operator *(AbsoluteValue object1, double object2)
        {
            // NaN or infinite multipliers propagate into Value without any check.
            return new AbsoluteValue(object1.Value * object2);
        }
        /// <summary>
        /// Division operator of <see cref="AbsoluteValue"/>.
        /// </summary>
        /// <param name="object1">The starting object in the operation.</param>
        /// <param name="object2">The <c>double</c> by which to divide the object.</param>
        public static AbsoluteValue operator /(AbsoluteValue object1, double object2)
        {
            // Dividing by zero does not throw. A nonzero value gives an infinity, and 0 / 0 gives
            // NaN, which makes IsValid false.
            return new AbsoluteValue(object1.Value / object2);
        }

        /// <summary>
        /// Determines whether two objects are equal.
        /// </summary>
        /// <param name="obj">The object to compare.</param>
        public override bool Equals(object obj)
        {
            IAbsolute number = obj as IAbsolute;
            // A boxed AbsoluteValue passes this test because the struct implements IAbsolute, and
            // the call resolves to Equals(IAbsolute). Null or any non-IAbsolute object gives
            // false.
            return number != null && Equals(number);
        }

        /// <summary>
        /// Gets the hash code for the current instance.
        /// </summary>
        public override int GetHashCode()
        {
            return Value.GetHashCode();
        }

        /// <summary>
        /// Equality operator for <see cref="AbsoluteValue"/>.
        /// </summary>
        /// <param name="object1">The lesser object.</param>
        /// <param name="object2">The greater object.</param>
        public static bool operator ==(AbsoluteValue object1, AbsoluteValue object2)
        {
            // Equality allows an absolute difference up to Absolute.DefaultEpsilon. NaN is never
            // equal to anything, including another NaN. Infinities are equal only to the same
            // infinity.
            return object1.Value.AlmostEqual(object2.Value, Absolute.DefaultEpsilon);
        }

        /// <summary>
        /// Inequality operator for <see cref="AbsoluteValue"/>.
        /// </summary>
        /// <param name="object1">The lesser object.</param>
        /// <param name="object2">The greater object.</param>
        public static bool operator !=(AbsoluteValue object1, AbsoluteValue object2)
        {
            // Defined through == so that inequality keeps the same tolerance.
            return !(object1 == object2);
        }

        /// <summary>
        /// Greater than operator for <see cref="AbsoluteValue"/>.
        /// </summary>
        /// <param name="object1">The lesser object.</param>
        /// <param name="object2">The greater object.</param>
        public static bool operator >(AbsoluteValue object1, AbsoluteValue object2)
        {
            // Ordering operators compare exactly, so two values within the tolerance can be == and
            // also > at the same time.
            return object1.Value > object2.Value;
        }

        /// <summary>
        /// Greater than or equal operator for <see cref="AbsoluteValue"/>.
        /// </summary>
        /// <param name="object1">The lesser object.</param>
        /// <param name="object2">The greater object.</param>
        public static bool operator >=(AbsoluteValue object1, AbsoluteValue object2)
        {
            return object1.Value >= object2.Value;
        }

        /// <summary>
        /// Less than operator for <see cref="AbsoluteValue"/>.
        /// </summary>
        /// <param name="object1">The lesser object.</param>
        /// <param name="object2">The greater object.</param>
        public static bool operator <(AbsoluteValue object1, AbsoluteValue object2)
        {
            return object1.Value < object2.Value;
        }

        /// <summary>
        /// Less than or equal operator for <see cref="AbsoluteValue"/>.
        /// </summary>
        /// <param name="object1">The lesser object.</param>
        /// <param name="object2">The greater object.</param>
        public static bool operator <=(AbsoluteValue object1, AbsoluteValue object2)
        {
            return object1.Value <= object2.Value;
        }

        /// <summary>
        /// Gets the value of absolute number with no units in the Internationally defined standard (SI) unit which is absolute number with no units (abs).
        /// </summary>
        public double InSystemUnits()
        {
            // Returns Value unchanged because the conversion is the identity. Other IAbsolute
            // types rely on this method to reach a common scale.
            return ConvertToSystemUnit(Value);
        }

        /// <summary>
        /// Reassigns the value of the <see cref="AbsoluteValue"/> to a new number and returns the <see cref="AbsoluteValue"/> object.
        /// </summary>
        /// <returns>An <see cref="AbsoluteValue"/> object with the reassigned value.</returns>
        /// <param name="newValue">New value to reassign to this object.</param>
        public AbsoluteValue ReassignClone(double newValue)
        {
            // The current Value is ignored, and this instance is left unchanged because a new
            // struct is returned.
            return new AbsoluteValue(newValue);
        }

        /// <summary>
        /// Creates a copy of this <see cref="AbsoluteValue"/> object.
        /// </summary>
        public AbsoluteValue Clone()
        {
            // As a struct, plain assignment already copies it. This method exists to satisfy
            // IUnitizedValue.Clone.
            return new AbsoluteValue(Value);
        }

        /// <summary>
        /// Reassigns the value of the <see cref="IUnitizedValue"/> to a new number and returns the <see cref="IUnitizedValue"/> object.
        /// </summary>
        /// <param name="newValue">New value to reassign to this object.</param>
        /// <returns>An <see cref="IUnitizedValue"/> object with the reassigned value.</returns>
        IUnitizedValue IUnitizedValue.ReassignClone(double newValue)
        {
            // The returned struct is boxed to satisfy the interface.
            return ReassignClone(newValue);
        }

        /// <summary>
        /// Creates a copy of this <see cref="IUnitizedValue"/> object.
        /// </summary>
        IUnitizedValue IUnitizedValue.Clone()
        {
            return Clone();
        }

        /// <summary>
        /// Converts the value of the current <see cref="AbsoluteValue"/> object to its equivalent string representation.
        /// </summary>
        public override string ToString()
        {
            // The invariant culture keeps the period as the decimal separator whatever the
            // machine's culture is.
            return Value.ToString(CultureInfo.InvariantCulture) + " " + Suffix;
        }

        /// <summary>
        /// Converts the value of the current <see cref="AbsoluteValue"/> object to its equivalent string representation.
        /// </summary>
        /// <param name="decimalPlaces">Number of decimal places to include in the string.</param>
        public string ToString(int decimalPlaces)
        {
            // Uses the current culture, unlike ToString(), so the decimal separator depends on
            // machine settings. The '#' digits drop trailing zeros: with 2 places, 3.14159 gives
            // "3.14 abs" and 2.5 gives "2.5 abs"; with 0 or a negative count, 2.7 gives "3 abs".
            string display = Value.ToString(decimalPlaces > 0 ? "#0." + new string('#', decimalPlaces) : "#0");
            return display + " " + Suffix;
        }

        /// <summary>
        /// Add a value, in this category's units, to this <see cref="AbsoluteValue"/>.
        /// </summary>
        /// <param name="addend">The value to add.</param>
        /// <returns>The sum of the two values, given in this <see cref="AbsoluteValue"/>.</returns>
        IUnitizedValue IUnitizedValue.Add(IUnitizedValue addend)
        {
            // The exact-type case adds raw values without any conversion. Here the result is an
            // AbsoluteValue boxed as IUnitizedValue.
            if (addend is AbsoluteValue)
                return ReassignClone(Value + addend.Value);
            // Other IAbsolute implementations may use different units. Both sides are summed in
            // system units and the result is returned in this type's units.
            if (addend is IAbsolute)
                return ReassignClone(ConvertFromSystemUnit(InSystemUnits() + addend.InSystemUnits()));
            return addend.ReassignClone(Value + addend.Value);
        }

        /// <summary>
        /// Subtract a value, in this category's units, from this <see cref="AbsoluteValue"/>.
        /// </summary>
        /// <param name="subtrahend">The value to subtract.</param>
        /// <returns>The difference of the two values, as given in this <see cref="AbsoluteValue"/>.</returns>
        IUnitizedValue IUnitizedValue.Subtract(IUnitizedValue subtrahend)
        {
            // The exact-type case subtracts raw values without any conversion.
            if (subtrahend is AbsoluteValue)
                return ReassignClone(Value - subtrahend.Value);
            // Both operands are taken to system units before subtracting, so the order of operands
            // is kept: this minus subtrahend.
            if (subtrahend is IAbsolute)
                return ReassignClone(ConvertFromSystemUnit(InSystemUnits() - subtrahend.InSystemUnits()));
            return subtrahend.ReassignClone(Value - subtrahend.Value);
        }

        /// <summary>
        /// Multiplies this <see cref="AbsoluteValue"/> by another value.
        /// </summary>
        /// <param name="multiplier">The value by which to multiply.</param>
        /// <returns>The product of the two values, as given in this <see cref="AbsoluteValue"/>.</returns>
        IUnitizedValue IUnitizedValue.Multiply(double multiplier)
        {
            // Reuses the typed Multiply, so the result is an AbsoluteValue boxed as
            // IUnitizedValue.
            return Multiply(multiplier);
        }

        /// <summary>
        /// Divides this <see cref="AbsoluteValue"/> by another value.
        /// </summary>
        /// <param name="divisor">The value by which to divide.</param>
        /// <returns>The quotient of the two values, as given in this <see cref="AbsoluteValue"/>.</returns>
        IUnitizedValue IUnitizedValue.Divide(double divisor)
        {
            // Reuses the typed Divide, so division by zero behaves the same as the / operator.
            return Divide(divisor);
        }

        /// <summary>
        /// Add a <see cref="AbsoluteValue"/> to this <see cref="AbsoluteValue"/>.
        /// </summary>
        /// <param name="addend">The value to add.</param>
        /// <returns>The sum of the two values, as given in this <see cref="AbsoluteValue"/>.</returns>
        public AbsoluteValue Add(AbsoluteValue addend)
        {
            return ReassignClone(Value + addend.Value);
        }

        /// <summary>
        /// Subtract a <see cref="AbsoluteValue"/> from this <see cref="AbsoluteValue"/>.
        /// </summary>
        /// <param name="subtrahend">The value to subtract.</param>
        /// <returns>The difference of the two values, as given in this <see cref="AbsoluteValue"/>.</returns>
        public AbsoluteValue Subtract(AbsoluteValue subtrahend)
        {
            return ReassignClone(Value - subtrahend.Value);
        }

        /// <summary>
        /// Multiplies this <see cref="AbsoluteValue"/> by a <c>double</c>.
        /// </summary>
        /// <param name="multiplier">The value by which to multiply.</param>
        /// <returns>The product of the two values, as given in this <see cref="AbsoluteValue"/>.</returns>
        public AbsoluteValue Multiply(double multiplier)
        {
            return ReassignClone(Value * multiplier);
        }

        /// <summary>
        /// Divides this <see cref="AbsoluteValue"/> by another <c>double</c>.
        /// </summary>
        /// <param name="divisor">The value by which to divide.</param>
        /// <returns>The quotient of the two values, as given in this <see cref="AbsoluteValue"/>.</returns>
        public AbsoluteValue Divide(double divisor)
        {
            return ReassignClone(Value / divisor);
        }

        /// <summary>
        /// Check if this <see cref="AbsoluteValue"/> equals a <c>double</c>.
        /// </summary>
        /// <param name="testValue">The <c>double</c> to test.</param>
        public bool Equals(double testValue)
        {
            // Same tolerance rule as the == operator, so NaN never equals any testValue.
            return Value.AlmostEqual(testValue, Absolute.DefaultEpsilon);
        }

        /// <summary>
        /// Check if this <see cref="AbsoluteValue"/> is not equal to a <c>double</c>.
        /// </summary>
        /// <param name="testValue">The <c>double</c> to test.</param>
        public bool NotEqual(double testValue)
        {
            return !Equals(testValue);
        }

        /// <summary>
        /// Check if this <see cref="AbsoluteValue"/> is less than a <c>double</c>.
        /// </summary>
        /// <param name="testValue">The <c>double</c> to test.</param>
        public bool LessThan(double testValue)
        {
            return Value < testValue;
        }

        /// <summary>
        /// Check if this <see cref="AbsoluteValue"/> is less than or equal to a <c>double</c>.
        /// </summary>
        /// <param name="testValue">The <c>double</c> to test.</param>
        public bool LessThanOrEqual(double testValue)
        {
            // This mixes a strict < with the tolerant Equals, so a value above testValue by less
            // than Absolute.DefaultEpsilon still counts as less-or-equal. The <= operator compares
            // exactly and would return false for the same pair.
            return LessThan(testValue) || Equals(testValue);
        }

        /// <summary>
        /// Check if this <see cref="AbsoluteValue"/> is greater than a <c>double</c>.
        /// </summary>
        /// <param name="testValue">The <c>double</c> to test.</param>
        public bool GreaterThan(double testValue)
        {
            return Value > testValue;
        }

        /// <summary>
        /// Check if this <see cref="AbsoluteValue"/> is greater than or equal to a <c>double</c>.
        /// </summary>
        /// <param name="testValue">The <c>double</c> to test.</param>
        public bool GreaterThanOrEqual(double testValue)
        {
            // This mixes a strict > with the tolerant Equals, so a value below testValue by less
            // than Absolute.DefaultEpsilon still counts as greater-or-equal.
            return GreaterThan(testValue) || Equals(testValue);
        }

        /// <summary>
        /// Check if this <see cref="AbsoluteValue"/> equals a <see cref="AbsoluteValue"/>.
        /// </summary>
        /// <param name="testValue">The <see cref="AbsoluteValue"/> to test.</param>
        public bool Equals(AbsoluteValue testValue)
        {
            // Delegates to the tolerant double comparison rather than comparing fields exactly.
            return Equals(testValue.Value);
        }

        /// <summary> 
        /// Check if this <see cref="AbsoluteValue"/> is not equal to a <see cref="AbsoluteValue"/>.
        /// </summary>
        /// <param name="testValue">The <see cref="AbsoluteValue"/> to test.</param>
        public bool NotEqual(AbsoluteValue testValue)
        {
            return !Equals(testValue);
        }

        /// <summary>
        /// Check if this <see cref="AbsoluteValue"/> is less than a <see cref="AbsoluteValue"/>.
        /// </summary>
        /// <param name="testValue">The <see cref="AbsoluteValue"/> to test.</param>
        public bool LessThan(AbsoluteValue testValue)
        {
            return LessThan(testValue.Value);
        }

        /// <summary>
        /// Check if this <see cref="AbsoluteValue"/> is less than or equal to a <see cref="AbsoluteValue"/>.
        /// </summary>
        /// <param name="testValue">The <see cref="AbsoluteValue"/> to test.</param>
        public bool LessThanOrEqual(AbsoluteValue testValue)
        {
            // Inherits the tolerant equality from LessThanOrEqual(double).
            return LessThanOrEqual(testValue.Value);
        }

        /// <summary>
        /// Check if this <see cref="AbsoluteValue"/> is greater than a <see cref="AbsoluteValue"/>.
        /// </summary>
        /// <param name="testValue">The <see cref="AbsoluteValue"/> to test.</param>
        public bool GreaterThan(AbsoluteValue testValue)
        {
            return GreaterThan(testValue.Value);
        }

        /// <summary>
        /// Check if this <see cref="AbsoluteValue"/> is greater than or equal to a <see cref="AbsoluteValue"/>.
        /// </summary>
        /// <param name="testValue">The <see cref="AbsoluteValue"/> to test.</param>
        public bool GreaterThanOrEqual(AbsoluteValue testValue)
        {
            // Inherits the tolerant equality from GreaterThanOrEqual(double).
            return GreaterThanOrEqual(testValue.Value);
        }

        /// <summary>
        /// Check if this <see cref="AbsoluteValue"/> equals a <see cref="IAbsolute"/>.
        /// </summary>
        /// <param name="value">The <see cref="IAbsolute"/> to test.</param>
        public bool Equals(IAbsolute value)
        {            
            // The value is brought through system units into this type's units, so any IAbsolute
            // implementation compares on the same scale. A null value throws
            // NullReferenceException.
            return Equals(ConvertFromSystemUnit(value.InSystemUnits()));
        }
        /// <summary>
        /// Check if this <see cref="AbsoluteValue"/> equals a <see cref="IUnitizedValue"/>.
        /// </summary>
        /// <param name="value">The <see cref="IUnitizedValue"/> to test.</param>
        public bool Equals(IUnitizedValue value)
        {
            // The cast to IAbsolute throws InvalidCastException for a value from another unit
            // category, and null throws NullReferenceException. The (AbsoluteValue) cast uses the
            // implicit conversion from double.
            return Equals((AbsoluteValue)ConvertFromSystemUnit(((IAbsolute)value).InSystemUnits()));
        }

        /// <summary> 
        /// Check if this <see cref="AbsoluteValue"/> is not equal to a <see cref="IUnitizedValue"/>.
        /// </summary>
        /// <param name="value">The <see cref="IUnitizedValue"/> to test.</param>
        public bool NotEqual(IUnitizedValue value)
        {
            // Same conversion path as Equals(IUnitizedValue), so the same tolerance and the same
            // exceptions apply.
            return !Equals((AbsoluteValue)ConvertFromSystemUnit(((IAbsolute)value).InSystemUnits()));
        }

        /// <summary>
        /// Check if this <see cref="AbsoluteValue"/> is less than a <see cref="IUnitizedValue"/>.
        /// </summary>
        /// <param name="value">The <see cref="IUnitizedValue"/> to test.</param>
        public bool LessThan(IUnitizedValue value)
        {
            // Converts through system units before comparing. The comparison itself is exact, and
            // a non-IAbsolute value throws InvalidCastException.
            return LessThan((AbsoluteValue)ConvertFromSystemUnit(((IAbsolute)value).InSystemUnits()));
        }

        /// <summary>
        /// Check if this <see cref="AbsoluteValue"/> is less than or equal to a <see cref="IUnitizedValue"/>.
        /// </summary>
        /// <param name="value">The <see cref="IUnitizedValue"/> to test.</param>
        public bool LessThanOrEqual(IUnitizedValue value)
        {
            // Inherits the tolerant equality from LessThanOrEqual(double), so this is not the same
            // rule as the <= operator.
            return LessThanOrEqual((AbsoluteValue)ConvertFromSystemUnit(((IAbsolute)value).InSystemUnits()));
        }

        /// <summary>
        /// Check if this <see cref="AbsoluteValue"/> is greater than a <see cref="IUnitizedValue"/>.
        /// </summary>
        /// <param name="value">The <see cref="IUnitizedValue"/> to test.</param>
        public bool GreaterThan(IUnitizedValue value)
        {
            return GreaterThan((AbsoluteValue)ConvertFromSystemUnit(((IAbsolute)value).InSystemUnits()));
        }

        /// <summary>
        /// Check if this <see cref="AbsoluteValue"/> is greater than or equal to a <see cref="IUnitizedValue"/>.
        /// </summary>
        /// <param name="value">The <see cref="IUnitizedValue"/> to test.</param>
        public bool GreaterThanOrEqual(IUnitizedValue value)
        {
            // Inherits the tolerant equality from GreaterThanOrEqual(double), so this is not the
            // same rule as the >= operator.
            return GreaterThanOrEqual((AbsoluteValue)ConvertFromSystemUnit(((IAbsolute)value).InSystemUnits()));
        }

        /// <summary>
        /// Compares the current <see cref="AbsoluteValue"/> to another <see cref="object"/>.
        /// </summary>
        /// <param name="other">The <see cref="object"/> to compare against.</param>
        public int CompareTo(object other)
        {
            // An object that is not an IAbsolute throws InvalidCastException here. Null passes the
            // cast and then throws inside CompareTo(IAbsolute).
            return CompareTo((IAbsolute)other);
        }

        /// <summary>
        /// Compares the current <see cref="AbsoluteValue"/> to another <see cref="AbsoluteValue"/>.
        /// </summary>
        /// <param name="other">The <see cref="AbsoluteValue"/> to compare against.</param>
        public int CompareTo(AbsoluteValue other)
        {
            // Casting boxes this struct so that comparisons between two AbsoluteValue instances
            // use the same tolerant rule as comparisons with any other IAbsolute.
            return CompareTo((IAbsolute)other);
        }

        /// <summary>
        /// Compares the current <see cref="AbsoluteValue"/> to another <see cref="IAbsolute"/>.
        /// </summary>
        /// <param name="other">The <see cref="IAbsolute"/> to compare against.</param>
        public int CompareTo(IAbsolute other)
        {
            // Returns 0 when the two values in system units lie within Absolute.DefaultEpsilon of
            // each other. Otherwise it returns the sign of the exact comparison. A null other
            // throws NullReferenceException.
            return InSystemUnits().CompareTo(other.InSystemUnits(), Absolute.DefaultEpsilon);
        }

        #endregion
    }
}
