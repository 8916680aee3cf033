using System;
using System.Globalization;
using Newtonsoft.Json;
using System.Runtime.Serialization;
using MathNet.Numerics;
using RENDALOR.Units.Absolute;
using RENDALOR.Alerts;

namespace RENDALOR.Units.Force
{
    /// <summary>
    /// Represents a measurement of force.
    /// </summary>
    [DataContract]
    public struct N : IComparable, IUnitizedValue, IForce, IEquatable<Newton>, IEquatable<IForce>, IComparable<Newton>, IComparable<IForce>
    {
        /// <summary>
        /// The type which represents an instantiation of this class. For instance, if instantiating the <see cref="A"/> class, this property would return "typeof(<see cref="A"/>)".
        /// </summary>
        private static readonly Type _categroyType = typeof(IForce);

        /// <summary>
        /// The only state in the struct. default(Newton) holds 0, and IsValid accepts that.
        /// Serialization reads and writes it through the Value property, not this field.
        /// </summary>
        private double _value;

        /// <summary>
        /// Instantiates a new value of this type.
        /// </summary>
        /// <param name="value">The value for the measurement.</param>
        [JsonConstructor]
        public N(double value)
        {
            // Keep the parameter name "value". Newtonsoft.Json matches constructor parameters to
            // JSON property names without regard to case, so renaming it would stop "Value" from
            // reaching this constructor during deserialization.
            this._value = value;
        }

        /// <summary>
        /// Instantiates a new value of this type from an instance of <see cref="IForce"/>.
        /// </summary>
        /// <param name="measurement">An instance of the general <see cref="IForce"/>.</param>
        public N(IForce measurement)
        {
            // measurement must not be null, because calling InSystemUnits through a null interface
            // reference throws NullReferenceException. Going through the system unit lets any
            // force type convert: a force worth 3 kg·m/s² gives 3 N.
            _value = ConvertFromSystemUnit(measurement.InSystemUnits());
        }

        /// <summary>
        /// The magnitude of the measurement for this object.
        /// </summary>
        [DataMember]
        public double Value { get => _value; private set => _value = value; }

        /// <summary>
        /// The unit in which this measurement is expressed.
        /// </summary>
        public static string Suffix => "N";

        /// <summary>
        /// The unit in which this measurement is expressed.
        /// </summary>
        string IUnitizedValue.Suffix => Suffix;

        /// <summary>
        /// Evaluates this instance to determine whether or not it is a valid measurement.
        /// </summary>
        public bool IsValid => !Double.IsNaN(Value);
        
        /// <summary>
        /// The type which represents an instantiation of this class. For instance, if instantiating the <see cref="A"/> class, this property would return "typeof(<see cref="A"/>)".
        /// </summary>
        public Type CategoryType => _categroyType;

        #region ConvertTo

        /// <summary>
        /// Converts a value in this unit to the system unit (<see cref="KilogramMeterPerSecondSquared"/>).
        /// </summary>
        /// <param name="value">The magnitude in this measurement unit.</param>
        /// <returns>The value expressed in the system unit.</returns>
        public static double ConvertToSystemUnit(double value)
        {
            // One newton equals one kg·m/s², so the factor is 1. ConvertFromSystemUnit must divide
            // by the same factor so that a round trip returns the input.
            return value * 1d;
        }

        /// <summary>
        /// Converts a value in the system unit (<see cref="KilogramMeterPerSecondSquared"/>) to this unit.
        /// </summary>
        /// <param name="value">The value expressed in the system unit.</param>
        /// <returns>The magnitude in this measurement unit.</returns>
        public static double ConvertFromSystemUnit(double value)
        {
            // Inverse of ConvertToSystemUnit. With the factor at 1, 7.5 stays 7.5 in both
            // directions.
            return value / 1d;
        }


        /// <summary>
        /// Converts a value to the system unit (<see cref="KilogramMeterPerSecondSquared"/>).
        /// </summary>
        /// <param name="value">The magnitude in this measurement unit.</param>
        /// <returns>The value expressed in the system unit.</returns>
        public double ConvertToSystemUnitFromInstance(double value)
        {
            // This instance wrapper ignores the instance's own Value and only forwards the
            // argument to the static conversion.
            return ConvertToSystemUnit(value);
        }

        /// <summary>
        /// Converts a value from the system unit (<see cref="KilogramMeterPerSecondSquared"/>).
        /// </summary>
        /// <param name="value">The value expressed in the system unit.</param>
        /// <returns>The magnitude in this measurement unit.</returns>
        public double ConvertFromSystemUnitFromInstance(double value)
        {
            // Like ConvertToSystemUnitFromInstance, this ignores the instance's Value.
            return ConvertFromSystemUnit(value);
        }
        #endregion

        #region Implicit Cast

        /// <summary>
        /// Defines an implicit cast for the redundant pair of a number and a measurement. (T1 = A)
        /// </summary>
        /// <param name="number">A numerical value that is assumed to be in the units of the other quantity.</param>
        public static implicit operator Newton(double number)
        {
            // No conversion takes place, so the number is read as newtons: 4.2 becomes 4.2 N. The
            // IUnitizedValue comparisons below rely on this cast to wrap numbers they have already
            // converted.
            return new Newton(number);
        }

        /// <summary>
        /// Defines an explicit cast for the redundant pair of a number and a measurement. (T1 = A)
        /// </summary>
        /// <param name="measurement">A value in normal SI units.</param>
        public static explicit operator KilogramMeterPerSecondSquared(Newton measurement)
        {
            // Goes through the system unit rather than copying Value, so the cast stays correct if
            // either conversion factor changes: 3 N becomes 3 kg·m/s².
            return new KilogramMeterPerSecondSquared(KilogramMeterPerSecondSquared.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }
        #endregion

        #region Unary Operators (T1 = A)

        /// <summary>
        /// The operator to return the original value (does not affect the t1 parameter).
        /// </summary>
        /// <param name="object">The object 1 value & type.</param>
        /// <returns>Returns <paramref name="object1"/>; does not affect it in any way.</returns>
        public static Newton operator +(Newton object1)
        {
            return object1;
        }

        /// <summary>
        /// The operator to invert the value (multiply <see cref="Value"/> by -1 and returns it).
        /// </summary>
        /// <param name="object1">The object 1 value & type.</param>
        /// <returns>A new instance of the class; holds the invert magnitude of the measurement.</returns>
        public static Newton operator -(Newton object1)
        {
            // Returns a new value. The operand is a copy and is left unchanged.
            return new Newton(-object1.Value);
        }
        #endregion

        #region Binary Operators (T1 = A)

        /// <summary>
        /// The operator to add two compatible values.
        /// </summary>
        /// <param name="object1">The first object 1 value & type.</param>
        /// <param name="object2">The second object 2 value & type.</param>
        /// <returns>A new instance of the class; holds the combined magnitude of the measurement.</returns>
        public static Newton operator +(Newton object1, Newton object2)
        {
            return new Newton(object1.Value + object2.Value);
        }

        /// <summary>
        /// The operator to subtract two compatible values.
        /// </summary>
        /// <param name="object1">The first object 1 value & type.</param>
        /// <param name="object2">The second object 2 value & type.</param>
        /// <returns>A new instance of the class; holds the different magnitude of the measurement.</returns>
        public static Newton operator -(Newton object1, Newton object2)
        {
            return new Newton(object1.Value - object2.Value);
        }

        /// <summary>
        /// The operator to multiply the measurement by a unitless number.
        /// </summary>
        /// <param name="object1">The first object 1 value & type.</param>
        /// <param name="object2">The second object 2 value & type.</param>
        /// <returns>A new instance of the class; holds the unitless-scaled magnitude of the measurement.</returns>
        public static Newton operator *(Newton object1, double object2)
        {
            // IEEE rules apply: 2 N * double.NaN gives NaN, which IsValid reports as invalid.
            return new Newton(object1.Value * object2);
        }

        /// <summary>
        /// The operator to divide the measurement by a unitless number.
        /// </summary>
        /// <param name="object1">The first object 1 value & type.</param>
        /// <param name="object2">The second object 2 value & type.</param>
        /// <returns>A new instance of the class; holds the unitless-scaled magnitude of the measurement.</returns>
        public static Newton operator /(Newton object1, double object2)
        {
            // Dividing by zero does not throw. 5 N / 0 gives positive infinity, which IsValid
            // still accepts, and 0 N / 0 gives NaN, which it rejects.
            return new Newton(object1.Value / object2);
        }
        #endregion

        #region Equality Operators

        /// <summary>
        /// Indicates whether this instance and a specified object are equal.
        /// </summary>
        /// <param name="obj">Another object to compare to.</param>
        /// <returns>True if <paramref name="obj"/> and this instance are the same type and hold the same value.</returns>
        public override bool Equals(object obj)
        {
            // A null argument is never equal.
            if (obj == null)
                return false;
            // Accepts a boxed Newton or any other IForce implementation. Any other type compares
            // as not equal.
            var y = obj as IForce;
            if (y == null)
                return false;
            // y is typed IForce, so this call binds to Equals(IForce), which converts to newtons
            // and compares with tolerance. Passing obj instead would bind back to this method and
            // recurse without end.
            return Equals(y);
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns><see cref="int"/> hash code for the current <see cref="Object"/>.</returns>
        public override int GetHashCode()
        {
            return Value.GetHashCode();
        }

        /// <summary>
        /// Defines whether the measurements are equal.
        /// </summary>
        /// <remarks>If necessary, the instances will be normalized and the <see cref="P:RENDALOR.Units.Force.Force.DefaultEpsilon"/> value will be used for equality comparison.</remarks>
        /// <param name="object1">The object 1 value & type.</param>
        /// <param name="object2">The object 2 value & type.</param>
        /// <returns>True if all measurements are precisely the same.</returns>
        public static bool operator ==(Newton object1, Newton object2)
        {
            // Equality holds within the absolute tolerance Force.DefaultEpsilon, not exactly. With
            // a tolerance of 0.01, 5.004 N == 5.0 N is true. A NaN on either side is never equal,
            // not even to itself.
            return Precision.AlmostEqual(object1.Value, object2.Value, Force.DefaultEpsilon);
        }

        /// <summary>
        /// Defines whether the measurements are inequal.
        /// </summary>
        /// <remarks>If necessary, the instances will be normalized (<see cref="MeasurementPrefix.None" />) and the <see cref="P:RENDALOR.Units.Force.Force.DefaultEpsilon"/> value will be used for equality comparison.</remarks>
        /// <param name="object1">The object 1 value & type.</param>
        /// <param name="object2">The object 2 value & type.</param>
        /// <returns>True if the value and type of the measurements are not equal.</returns>
        public static bool operator !=(Newton object1, Newton object2)
        {
            // Defined as the negation of == so the two always agree. For NaN operands, != is true.
            return !(object1 == object2);
        }

        /// <summary>
        /// Defines whether the measurement is larger than another object of the same type.
        /// </summary>
        /// <param name="object1">The first object 1 value & type.</param>
        /// <param name="object2">The second object 2 value & type.</param>
        /// <returns>True if <paramref name="object1"/> is larger than <paramref name="object2"/>.</returns>
        public static bool operator >(Newton object1, Newton object2)
        {
            // Strict raw comparison with no tolerance. With a tolerance of 0.01, 5.004 N > 5.0 N
            // is true even though == also reports the pair equal.
            return object1.Value > object2.Value;
        }

        /// <summary>
        /// Defines whether the measurement is larger than or equal to another object of the same type.
        /// </summary>
        /// <param name="object1">The first object 1 value & type.</param>
        /// <param name="object2">The second object 2 value & type.</param>
        /// <returns>True if <paramref name="object1"/> is larger than or equal to <paramref name="object2"/>.</returns>
        public static bool operator >=(Newton object1, Newton object2)
        {
            // No tolerance here either. 4.996 N >= 5.0 N is false, while GreaterThanOrEqual
            // returns true for the same pair.
            return object1.Value >= object2.Value;
        }

        /// <summary>
        /// Defines whether the measurement is smaller than another object of the same type.
        /// </summary>
        /// <param name="object1">The first object 1 value & type.</param>
        /// <param name="object2">The second object 2 value & type.</param>
        /// <returns>True if <paramref name="object1"/> is smaller than <paramref name="object2"/>.</returns>
        public static bool operator <(Newton object1, Newton object2)
        {
            // Raw comparison. A NaN operand makes this operator and the other ordering operators
            // return false.
            return object1.Value < object2.Value;
        }

        /// <summary>
        /// Defines whether the measurement is smaller than or equal to another object of the same type.
        /// </summary>
        /// <param name="object1">The first object 1 value & type.</param>
        /// <param name="object2">The second object 2 value & type.</param>
        /// <returns>True if <paramref name="object1"/> is smaller than or equal to <paramref name="object2"/>.</returns>
        public static bool operator <=(Newton object1, Newton object2)
        {
            return object1.Value <= object2.Value;
        }
        #endregion

        #region Data Flow
        /// <summary>
        /// Returns the value of this instance in <see cref="KilogramMeterPerSecondSquared"/>.
        /// </summary>
        /// <returns>The value of this measurement.</returns>
        public double InSystemUnits()
        {
            // With the factor at 1, this returns Value unchanged.
            return ConvertToSystemUnit(Value);
        }

        /// <summary>
        /// Creates a new instance of this measurement type with the new value.
        /// </summary>
        /// <param name="newValue">The new value for this instance in terms of this unit.</param>
        /// <returns>A new instance of the class with the new value and the same unit.</returns>
        public Newton ReassignClone(double newValue)
        {
            return new Newton(newValue);
        }

        /// <summary>
        /// Creates a new instance of this measurement type with the same value.
        /// </summary>
        /// <returns>A new instance of the class with the same value and the same unit.</returns>
        public Newton Clone()
        {
            return new Newton(Value);
        }

        /// <summary>
        /// Creates a new instance of this measurement type with the new value.
        /// </summary>
        /// <param name="newValue">The new value for this instance in terms of this unit.</param>
        /// <returns>A new instance of the class with the new value and the same unit.</returns>
        IUnitizedValue IUnitizedValue.ReassignClone(double newValue)
        {
            // The struct is returned boxed as IUnitizedValue. The box is a separate copy.
            return ReassignClone(newValue);
        }

        /// <summary>
        /// Creates a new instance of this measurement type with the same value.
        /// </summary>
        /// <returns>A new instance of the class with the same value and the same unit.</returns>
        IUnitizedValue IUnitizedValue.Clone()
        {
            // Also returns a boxed copy.
            return Clone();
        }
        #endregion

        #region Overriden Formatting
        /// <summary>
        /// Converts the numeric value of this instance to its equivalent string representation.
        /// </summary>
        /// <returns>The string representation of the value of this instance, consisting of a sequence of digits ranging from 0 to 9 with no leading zeroes, a character representing the metric prefix (or no character for the base prefix), a magnitude symbol, and another sequence of digits ranging from 0 to 9 with no leading zeroes.</returns>
        public override string ToString()
        {
            // InvariantInfo keeps the decimal separator a period whatever the thread culture:
            // 1234.5 gives "1234.5 N".
            string outputString = Value.ToString(NumberFormatInfo.InvariantInfo);
            outputString += " " + Suffix;
            return outputString;
        }

        /// <summary>
        /// Converts the numeric value of this instance to its equivalent string representation with the desired number of decimal places.
        /// </summary>
        /// <param name="decimalPlaces">The number of digits displayed after the decimal point.</param>
        /// <returns>The string representation of the value of this instance, consisting of a sequence of digits ranging from 0 to 9 with no leading zeroes, a character representing the metric prefix (or no character for the base prefix), a magnitude symbol, and another sequence of digits ranging from 0 to 9 with no leading zeroes.</returns>
        public string ToString(int decimalPlaces)
        {
            double v = Value;
            // "#" digits are optional, so trailing zeros are dropped and the value is rounded to
            // at most decimalPlaces digits. 12.3456 with 2 gives "12.35 N", and 12.5 with 3 gives
            // "12.5 N". Zero or a negative count rounds to a whole number, so 12.7 gives "13 N".
            string formatString = decimalPlaces > 0 ? "#0." + new string('#', decimalPlaces) : "#0";
            // No format provider is passed, so the decimal separator follows the current culture,
            // unlike ToString().
            string outputString = v.ToString(formatString);
            outputString += " " + Suffix;
            return outputString;
        }
        #endregion

        #region Measurement Interface Operators

        /// <summary>
        /// Performs addition with the invariant measurement.
        /// </summary>
        /// <param name="addend">The addend that may be a different type of unit, prefix, or unit+prefix combination.</param>
        /// <returns>A new instance of the measurement {0} added to this one.</returns>
        IUnitizedValue IUnitizedValue.Add(IUnitizedValue addend)
        {
            // IForce is tested before IAbsolute, so a type that implements both is added as a
            // force. A null addend matches neither test and reaches the throw.
            if (addend is IForce)
            {
                // Both sides go through the system unit and the sum is converted back: 2 N plus a
                // force worth 3 kg·m/s² gives 5 N.
                return ReassignClone(ConvertFromSystemUnit(InSystemUnits() + addend.InSystemUnits()));
            }
            else if (addend is IAbsolute)
            {
                // A dimensionless addend is read as already being in newtons: 2 N plus 3 gives 5
                // N.
                return ReassignClone(Value + addend.Value);
            }
            else
            {
                // The detail text is built from both ToString results. A null addend formats as
                // empty text.
                throw new ArgumentInvalidAlert("Incompatible units.", String.Format("{0} cannot be added to {1}.", addend, this));
            }
        }

        /// <summary>
        /// Performs subtraction with the invariant measurement.
        /// </summary>
        /// <param name="subtrahend">The subtrahend that may be a different type of unit, prefix, or unit+prefix combination.</param>
        /// <returns>A new instance of the measurement {0} added to this one.</returns>
        IUnitizedValue IUnitizedValue.Subtract(IUnitizedValue subtrahend)
        {
            if (subtrahend is IForce)
            {
                // Uses the same conversion path as Add: 5 N minus a force worth 3 kg·m/s² gives 2
                // N.
                return ReassignClone(ConvertFromSystemUnit(InSystemUnits() - subtrahend.InSystemUnits()));
            }
            else if (subtrahend is IAbsolute)
            {
                // A dimensionless subtrahend is read as newtons: 5 N minus 3 gives 2 N.
                return ReassignClone(Value - subtrahend.Value);
            }
            else
            {
                throw new ArgumentInvalidAlert("Incompatible units.", string.Format("{0} cannot be subtracted from {1}.", subtrahend, this));
            }
        }

        /// <summary>
        /// Multiplies the measure by a unitless number.
        /// </summary>
        /// <param name="multiplier">The multiplier.</param>
        /// <returns>The multiplied measurement.</returns>
        IUnitizedValue IUnitizedValue.Multiply(double multiplier)
        {
            // Delegates to the typed Multiply. The result comes back boxed.
            return Multiply(multiplier);
        }

        /// <summary>
        /// Divides the measure by a unitless number.
        /// </summary>
        /// <param name="divisor">The divisor.</param>
        /// <returns>The divided measurement.</returns>
        IUnitizedValue IUnitizedValue.Divide(double divisor)
        {
            // Delegates to the typed Divide, so a zero divisor gives infinity or NaN rather than
            // an exception.
            return Divide(divisor);
        }
        #endregion

        #region Binary Operators (T1 = T2)

        /// <summary>
        /// Adds two compatible measurements together.
        /// </summary>
        /// <param name="addend">The the measurement to add to this measurement.</param>
        /// <returns>The sum of this measurement and the <see cref="addend"/></returns>
        public Newton Add(Newton addend)
        {
            // Same unit, so the raw values are added with no conversion. This gives the same
            // result as the + operator.
            return ReassignClone(Value + addend.Value);
        }

        /// <summary>
        /// Subtracts two compatible measurements.
        /// </summary>
        /// <param name="subtrahend">The measurement to subtract from this measurement.</param>
        /// <returns>The difference of this measurement and the <see cref="subtrahend"/></returns>
        public Newton Subtract(Newton subtrahend)
        {
            return ReassignClone(Value - subtrahend.Value);
        }

        /// <summary>
        /// Multiplies the existing measurement by a unitless number.
        /// </summary>
        /// <param name="multiplier">The number to multiply the measure by (no units).</param>
        /// <returns>The newly-sized measurement.</returns>
        public Newton Multiply(double multiplier)
        {
            return ReassignClone(Value * multiplier);
        }

        /// <summary>
        /// Divides the existing measurement by a unitless number.
        /// </summary>
        /// <param name="divisor">The number to divide the measure by (no units).</param>
        /// <returns>The newly-sized measurement.</returns>
        public Newton Divide(double divisor)
        {
            return ReassignClone(Value / divisor);
        }
        #endregion

        #region Numeric Comparison

        /// <summary>
        /// Defines whether the measurements are equal.
        /// </summary>
        /// <remarks>If necessary, the instances will be normalized and the <see cref="P:RENDALOR.Units.Force.Force.DefaultEpsilon"/> value will be used for equality comparison.</remarks>
        /// <param name="testValue">The value of the same unit to test whether it is equal to this instance.</param>
        /// <returns>True if all measurements are precisely the same.</returns>
        public bool Equals(double testValue)
        {
            // testValue is read as newtons. NaN on either side never compares equal, so a NaN
            // measurement is not equal to itself.
            return Precision.AlmostEqual(Value, testValue, Force.DefaultEpsilon);
        }

        /// <summary>
        /// Defines whether the measurements are inequal.
        /// </summary>
        /// <remarks>If necessary, the instances will be normalized (<see cref="MeasurementPrefix.None" />) and the <see cref="P:RENDALOR.Units.Force.Force.DefaultEpsilon"/> value will be used for equality comparison.</remarks>
        /// <param name="testValue">The value of the same unit to test whether it is not equal to this instance.</param>
        /// <returns>True if the value and type of the measurements are not equal.</returns>
        public bool NotEqual(double testValue)
        {
            return !(Equals(testValue));
        }

        /// <summary>
        /// Defines whether the measurements are less than.
        /// </summary>
        /// <remarks>If necessary, the instances will be normalized (<see cref="MeasurementPrefix.None" />).</remarks>
        /// <param name="testValue">The value of the same unit to test whether it is larger than this instance.</param>
        /// <returns>True if the measurement is smaller than 'testValue'.</returns>
        public bool LessThan(double testValue)
        {
            // Strict, with no tolerance.
            return (Value < testValue);
        }

        /// <summary>
        /// Defines whether the measurements are less than or equal to.
        /// </summary>
        /// <remarks>If necessary, the instances will be normalized and the <see cref="P:RENDALOR.Units.Force.Force.DefaultEpsilon"/> value will be used for equality comparison.</remarks>
        /// <param name="testValue">The value of the same unit to test whether it is larger than this instance.</param>
        /// <returns>True if the measurement is smaller than or equal to 'testValue'.</returns>
        public bool LessThanOrEqual(double testValue)
        {
            // The strict test runs first, and then the tolerance decides. A value slightly above
            // testValue therefore still passes: with a tolerance of 0.01, 5.004 N is less than or
            // equal to 5.0. The <= operator returns false for that pair.
            if (LessThan(testValue))
                return true;
            return Equals(testValue);
        }

        /// <summary>
        /// Defines whether the measurements are greater than than.
        /// </summary>
        /// <remarks>If necessary, the instances will be normalized (<see cref="MeasurementPrefix.None" />).</remarks>
        /// <param name="testValue">The value of the same unit to test whether it is larger than this instance.</param>
        /// <returns>True if the measurement is larger than 'testValue'.</returns>
        public bool GreaterThan(double testValue)
        {
            return (Value > testValue);
        }

        /// <summary>
        /// Defines whether the measurements are greater than or or equal to.
        /// </summary>
        /// <remarks>If necessary, the instances will be normalized and the <see cref="P:RENDALOR.Units.Force.Force.DefaultEpsilon"/> value will be used for equality comparison.</remarks>
        /// <param name="testValue">The value of the same unit to test whether it is larger than this instance.</param>
        /// <returns>True if the measurement is larger than or equal to 'testValue'.</returns>
        public bool GreaterThanOrEqual(double testValue)
        {
            // Mirror of LessThanOrEqual: with a tolerance of 0.01, 4.996 N counts as greater than
            // or equal to 5.0.
            if (GreaterThan(testValue))
                return true;
            return Equals(testValue);
        }

        #endregion

        #region Measurement Comparisons
        /// <summary>
        /// Defines whether the measurements are equal.
        /// </summary>
        /// <remarks>If necessary, the instances will be normalized and the <see cref="P:RENDALOR.Units.Force.Force.DefaultEpsilon"/> value will be used for equality comparison.</remarks>
        /// <param name="testValue">The numerical value of the same unit to test whether it is equal to this instance regardless of prefix.</param>
        /// <returns>True if all measurements are precisely the same.</returns>
        public bool Equals(Newton testValue)
        {
            // Both sides are in newtons, so Value is compared directly with tolerance.
            return Equals(testValue.Value);
        }

        /// <summary>
        /// Defines whether the measurements are inequal.
        /// </summary>
        /// <remarks>If necessary, the instances will be normalized (<see cref="MeasurementPrefix.None" />) and the <see cref="P:RENDALOR.Units.Force.Force.DefaultEpsilon"/> value will be used for equality comparison.</remarks>
        /// <param name="testValue">The numerical value of the same unit to test whether it is not equal to this instance regardless of prefix.</param>
        /// <returns>True if the value and type of the measurements are not equal.</returns>
        public bool NotEqual(Newton testValue)
        {
            return !(Equals(testValue));
        }

        /// <summary>
        /// Defines whether the measurements are less than.
        /// </summary>
        /// <remarks>If necessary, the instances will be normalized (<see cref="MeasurementPrefix.None" />).</remarks>
        /// <param name="testValue">The numerical value of the same unit to test whether it is larger than this instance regardless of prefix.</param>
        /// <returns>True if the measurement is smaller than 'testValue'.</returns>
        public bool LessThan(Newton testValue)
        {
            return LessThan(testValue.Value);
        }

        /// <summary>
        /// Defines whether the measurements are less than or equal to.
        /// </summary>
        /// <remarks>If necessary, the instances will be normalized and the <see cref="P:RENDALOR.Units.Force.Force.DefaultEpsilon"/> value will be used for equality comparison.</remarks>
        /// <param name="testValue">The numerical value of the same unit to test whether it is larger than this instance regardless of prefix.</param>
        /// <returns>True if the measurement is smaller than or equal to 'testValue'.</returns>
        public bool LessThanOrEqual(Newton testValue)
        {
            return LessThanOrEqual(testValue.Value);
        }

        /// <summary>
        /// Defines whether the measurements are greater than than.
        /// </summary>
        /// <remarks>If necessary, the instances will be normalized (<see cref="MeasurementPrefix.None" />).</remarks>
        /// <param name="testValue">The numerical value of the same unit to test whether it is larger than this instance regardless of prefix.</param>
        /// <returns>True if the measurement is larger than 'testValue'.</returns>
        public bool GreaterThan(Newton testValue)
        {
            return GreaterThan(testValue.Value);
        }

        /// <summary>
        /// Defines whether the measurements are greater than or or equal to.
        /// </summary>
        /// <remarks>If necessary, the instances will be normalized and the <see cref="P:RENDALOR.Units.Force.Force.DefaultEpsilon"/> value will be used for equality comparison.</remarks>
        /// <param name="testValue">The numerical value of the same unit to test whether it is larger than this instance regardless of prefix.</param>
        /// <returns>True if the measurement is larger than or equal to 'testValue'.</returns>
        public bool GreaterThanOrEqual(Newton testValue)
        {
            return GreaterThanOrEqual(testValue.Value);
        }

        /// <summary>
        /// Defines whether the measurements are equal.
        /// </summary>
        /// <remarks>If necessary, the instances will be normalized and the <see cref="P:RENDALOR.Units.Force.Force.DefaultEpsilon"/> value will be used for equality comparison.</remarks>
        /// <param name="value">The measurement of the same unit to test whether it is equal to this instance regardless of prefix.</param>
        /// <returns>True if all measurements are precisely the same.</returns>
        public bool Equals(IForce value)
        {
            // value must not be null. It is converted into newtons before the tolerance test, so
            // any force unit can be compared.
            return Equals(ConvertFromSystemUnit(value.InSystemUnits()));
        }

        /// <summary>
        /// Defines whether the measurements are equal.
        /// </summary>
        /// <remarks>If necessary, the instances will be normalized and the <see cref="P:RENDALOR.Units.Force.Force.DefaultEpsilon"/> value will be used for equality comparison.</remarks>
        /// <param name="value">The measurement of the same unit to test whether it is equal to this instance regardless of prefix.</param>
        /// <returns>True if all measurements are precisely the same.</returns>
        public bool Equals(IUnitizedValue value)
        {
            // The cast to IForce throws InvalidCastException for a value that is not a force,
            // including an IAbsolute that Add would accept. The converted number is wrapped by the
            // implicit double cast and then compared with tolerance.
            return Equals((Newton)ConvertFromSystemUnit(((IForce)value).InSystemUnits()));
        }

        /// <summary>
        /// Defines whether the measurements are inequal.
        /// </summary>
        /// <remarks>If necessary, the instances will be normalized (<see cref="MeasurementPrefix.None" />) and the <see cref="P:RENDALOR.Units.Force.Force.DefaultEpsilon"/> value will be used for equality comparison.</remarks>
        /// <param name="value">The measurement of the same unit to test whether it is not equal to this instance regardless of prefix.</param>
        /// <returns>True if the value and type of the measurements are not equal.</returns>
        public bool NotEqual(IUnitizedValue value)
        {
            return !Equals((Newton)ConvertFromSystemUnit(((IForce)value).InSystemUnits()));
        }

        /// <summary>
        /// Defines whether the measurements are less than.
        /// </summary>
        /// <remarks>If necessary, the instances will be normalized (<see cref="MeasurementPrefix.None" />).</remarks>
        /// <param name="value">The measurement of the same unit to test whether it is larger than this instance regardless of prefix.</param>
        /// <returns>True if the measurement is smaller than 'testValue'.</returns>
        public bool LessThan(IUnitizedValue value)
        {
            // Uses the same conversion as Equals(IUnitizedValue), after which the less-than test
            // is strict.
            return LessThan((Newton)ConvertFromSystemUnit(((IForce)value).InSystemUnits()));
        }

        /// <summary>
        /// Defines whether the measurements are less than or equal to.
        /// </summary>
        /// <remarks>If necessary, the instances will be normalized and the <see cref="P:RENDALOR.Units.Force.Force.DefaultEpsilon"/> value will be used for equality comparison.</remarks>
        /// <param name="value">The measurement of the same unit to test whether it is larger than this instance regardless of prefix.</param>
        /// <returns>True if the measurement is smaller than or equal to 'testValue'.</returns>
        public bool LessThanOrEqual(IUnitizedValue value)
        {
            // Tolerant, like LessThanOrEqual(double).
            return LessThanOrEqual((Newton)ConvertFromSystemUnit(((IForce)value).InSystemUnits()));
        }

       /// <summary>
       /// Defines whether the measurements are greater than than.
       /// </summary>
       /// <remarks>If necessary, the instances will be normalized (<see cref="MeasurementPrefix.None" />).</remarks>
       /// <param name="value">The measurement of the same unit to test whether it is larger than this instance regardless of prefix.</param>
       /// <returns>True if the measurement is larger than 'testValue'.</returns>
        public bool GreaterThan(IUnitizedValue value)
        {
            return GreaterThan((Newton)ConvertFromSystemUnit(((IForce)value).InSystemUnits()));
        }

        /// <summary>
        /// Defines whether the measurements are greater than or or equal to.
        /// </summary>
        /// <remarks>If necessary, the instances will be normalized and the <see cref="P:RENDALOR.Units.Force.Force.DefaultEpsilon"/> value will be used for equality comparison.</remarks>
        /// <param name="value">The measurement of the same unit to test whether it is larger than this instance regardless of prefix.</param>
        /// <returns>True if the measurement is larger than or equal to 'testValue'.</returns>
        public bool GreaterThanOrEqual(IUnitizedValue value)
        {
            // Tolerant, like GreaterThanOrEqual(double).
            return GreaterThanOrEqual((Newton)ConvertFromSystemUnit(((IForce)value).InSystemUnits()));
        }
        #endregion

        #region IComparable Members

        /// <summary>Compares the current instance with another object of the same type and returns an integer that indicates whether the current instance precedes, follows, or occurs in the same position in the sort order as the other object.</summary>
        /// <returns>A 32-bit signed integer that indicates the relative order of the objects being compared. The return value has these meanings: Value Meaning Less than zero This instance is less than <paramref name="other" />. Zero This instance is equal to <paramref name="other" />. Greater than zero This instance is greater than <paramref name="other" />. </returns>
        /// <param name="other">An object to compare with this instance. </param>
        public int CompareTo(object other)
        {
            // An argument that is not an IForce makes the cast throw InvalidCastException, so
            // sorting mixed types through this method fails.
            return CompareTo((IForce)other);
        }

        /// <summary>Compares the current instance with another object of the same type and returns an integer that indicates whether the current instance precedes, follows, or occurs in the same position in the sort order as the other object.</summary>
        /// <returns>A 32-bit signed integer that indicates the relative order of the objects being compared. The return value has these meanings: Value Meaning Less than zero This instance is less than <paramref name="obj" />. Zero This instance is equal to <paramref name="obj" />. Greater than zero This instance is greater than <paramref name="obj" />. </returns>
        /// <param name="other">An object to compare with this instance. </param>
        public int CompareTo(Newton other)
        {
            // Boxes other to reach the shared IForce path, so ordering between two newtons matches
            // ordering against other force units.
            return CompareTo((IForce)other);
        }

        /// <summary>Compares the current instance with another object of the same type and returns an integer that indicates whether the current instance precedes, follows, or occurs in the same position in the sort order as the other object.</summary>
        /// <returns>A 32-bit signed integer that indicates the relative order of the objects being compared. The return value has these meanings: Value Meaning Less than zero This instance is less than <paramref name="obj" />. Zero This instance is equal to <paramref name="obj" />. Greater than zero This instance is greater than <paramref name="obj" />. </returns>
        /// <param name="other">An object to compare with this instance. </param>
        public int CompareTo(IForce other)
        {
            // Returns 0 when the system-unit values lie within Force.DefaultEpsilon, and otherwise
            // the sign of the plain comparison. With a tolerance of 0.01, comparing 5.004 N with
            // 5.0 N gives 0, and comparing 5.02 N with 5.0 N gives a positive number.
            return Precision.CompareTo(InSystemUnits(), other.InSystemUnits(), Force.DefaultEpsilon);
        }
        #endregion
    }
}
