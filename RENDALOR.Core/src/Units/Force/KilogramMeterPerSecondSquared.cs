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
    public struct KilogramMeterPerSecondSquared : IComparable, IUnitizedValue, IForce, IEquatable<IForce>, IComparable<IForce>, IEquatable<KilogramMeterPerSecondSquared>, IComparable<KilogramMeterPerSecondSquared>
    {
        /// <summary>
        /// The type which represents an instantiation of this class. For instance, if instantiating the <see cref="A"/> class, this property would return "typeof(<see cref="A"/>)".
        /// </summary>
        private static readonly Type _categroyType = typeof(IForce);

        /// <summary>
        /// The only state. The default value is 0, which IsValid accepts. Serialization passes
        /// through the Value property.
        /// </summary>
        private double _value;

        /// <summary>
        /// Instantiates a new value of this type.
        /// </summary>
        /// <param name="value">The value for the measurement.</param>
        [JsonConstructor]
        public KilogramMeterPerSecondSquared(double value)
        {
            // The parameter name must stay "value" so that Newtonsoft.Json, matching without
            // regard to case, can feed the "Value" property into this constructor.
            this._value = value;
        }

        /// <summary>
        /// Instantiates a new value of this type from an instance of <see cref="IForce"/>.
        /// </summary>
        /// <param name="measurement">An instance of the general <see cref="IForce"/>.</param>
        public KilogramMeterPerSecondSquared(IForce measurement)
        {
            // measurement must not be null. Any force type converts through the system unit: 3 N
            // gives 3 kg·m/s².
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
        public static string Suffix => "kg\u00B7m/s\u00B2";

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
            // This is the system unit itself, so both conversions are the identity. Dividing here
            // and multiplying in ConvertFromSystemUnit keeps the two inverse.
            return value / 1d;
        }

        /// <summary>
        /// Converts a value in the system unit (<see cref="KilogramMeterPerSecondSquared"/>) to this unit.
        /// </summary>
        /// <param name="value">The value expressed in the system unit.</param>
        /// <returns>The magnitude in this measurement unit.</returns>
        public static double ConvertFromSystemUnit(double value)
        {
            // Identity: 7.5 stays 7.5.
            return value * 1d;
        }


        /// <summary>
        /// Converts a value to the system unit (<see cref="KilogramMeterPerSecondSquared"/>).
        /// </summary>
        /// <param name="value">The magnitude in this measurement unit.</param>
        /// <returns>The value expressed in the system unit.</returns>
        public double ConvertToSystemUnitFromInstance(double value)
        {
            // Ignores this instance's own Value and only forwards the argument.
            return ConvertToSystemUnit(value);
        }

        /// <summary>
        /// Converts a value from the system unit (<see cref="KilogramMeterPerSecondSquared"/>).
        /// </summary>
        /// <param name="value">The value expressed in the system unit.</param>
        /// <returns>The magnitude in this measurement unit.</returns>
        public double ConvertFromSystemUnitFromInstance(double value)
        {
            return ConvertFromSystemUnit(value);
        }
        #endregion

        #region Implicit Cast

        /// <summary>
        /// Defines an implicit cast for the redundant pair of a number and a measurement. (T1 = A)
        /// </summary>
        /// <param name="number">A numerical value that is assumed to be in the units of the other quantity.</param>
        public static implicit operator KilogramMeterPerSecondSquared(double number)
        {
            // No conversion takes place, so the number is read as kg·m/s². The IUnitizedValue
            // comparisons below rely on this cast.
            return new KilogramMeterPerSecondSquared(number);
        }

        /// <summary>
        /// Defines an explicit cast for the redundant pair of a number and a measurement. (T1 = A)
        /// </summary>
        /// <param name="measurement">A value in normal SI units.</param>
        public static explicit operator Newton(KilogramMeterPerSecondSquared measurement)
        {
            // Uses Newton's own conversion from the system unit, so the result follows any change
            // to Newton's factor: 3 kg·m/s² becomes 3 N.
            return new Newton(Newton.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }
        #endregion

        #region Unary Operators (T1 = A)

        /// <summary>
        /// The operator to return the original value (does not affect the t1 parameter).
        /// </summary>
        /// <param name="object">The object 1 value & type.</param>
        /// <returns>Returns <paramref name="object1"/>; does not affect it in any way.</returns>
        public static KilogramMeterPerSecondSquared operator +(KilogramMeterPerSecondSquared object1)
        {
            return object1;
        }

        /// <summary>
        /// The operator to invert the value (multiply <see cref="Value"/> by -1 and returns it).
        /// </summary>
        /// <param name="object1">The object 1 value & type.</param>
        /// <returns>A new instance of the class; holds the invert magnitude of the measurement.</returns>
        public static KilogramMeterPerSecondSquared operator -(KilogramMeterPerSecondSquared object1)
        {
            // Returns a new value and leaves the operand copy unchanged.
            return new KilogramMeterPerSecondSquared(-object1.Value);
        }
        #endregion

        #region Data Flow
        /// <summary>
        /// Returns the value of this instance in <see cref="KilogramMeterPerSecondSquared"/>.
        /// </summary>
        /// <returns>The value of this measurement.</returns>
        public double InSystemUnits()
        {
            // Identity, since this type is the system unit.
            return ConvertToSystemUnit(Value);
        }

        /// <summary>
        /// Creates a new instance of this measurement type with the new value.
        /// </summary>
        /// <param name="newValue">The new value for this instance in terms of this unit.</param>
        /// <returns>A new instance of the class with the new value and the same unit.</returns>
        public KilogramMeterPerSecondSquared ReassignClone(double newValue)
        {
            return new KilogramMeterPerSecondSquared(newValue);
        }

        /// <summary>
        /// Creates a new instance of this measurement type with the same value.
        /// </summary>
        /// <returns>A new instance of the class with the same value and the same unit.</returns>
        public KilogramMeterPerSecondSquared Clone()
        {
            return new KilogramMeterPerSecondSquared(Value);
        }

        /// <summary>
        /// Creates a new instance of this measurement type with the new value.
        /// </summary>
        /// <param name="newValue">The new value for this instance in terms of this unit.</param>
        /// <returns>A new instance of the class with the new value and the same unit.</returns>
        IUnitizedValue IUnitizedValue.ReassignClone(double newValue)
        {
            // Returns a boxed copy of the struct.
            return ReassignClone(newValue);
        }

        /// <summary>
        /// Creates a new instance of this measurement type with the same value.
        /// </summary>
        /// <returns>A new instance of the class with the same value and the same unit.</returns>
        IUnitizedValue IUnitizedValue.Clone()
        {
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
            // Invariant formatting always uses a period as the separator: 0.25 gives "0.25
            // kg·m/s²".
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
            // Optional "#" digits drop trailing zeros and round: 9.8765 with 2 gives "9.88". Zero
            // or a negative count gives a whole number.
            string formatString = decimalPlaces > 0 ? "#0." + new string('#', decimalPlaces) : "#0";
            // Without a provider, the separator follows the current culture, unlike ToString().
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
            // IForce wins over IAbsolute for a type that implements both. A null addend reaches
            // the throw.
            if (addend is IForce)
            {
                // Both sides are summed in the system unit: 2 kg·m/s² plus 3 N gives 5 kg·m/s².
                return ReassignClone(ConvertFromSystemUnit(InSystemUnits() + addend.InSystemUnits()));
            }
            else if (addend is IAbsolute)
            {
                // A dimensionless addend is read as kg·m/s² with no conversion.
                return ReassignClone(Value + addend.Value);
            }
            else
            {
                // A null addend appears as empty text in the detail message.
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
                // 5 kg·m/s² minus 3 N gives 2 kg·m/s².
                return ReassignClone(ConvertFromSystemUnit(InSystemUnits() - subtrahend.InSystemUnits()));
            }
            else if (subtrahend is IAbsolute)
            {
                // A dimensionless subtrahend is read as kg·m/s².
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
            // Delegates to the typed Multiply and returns the result boxed.
            return Multiply(multiplier);
        }

        /// <summary>
        /// Divides the measure by a unitless number.
        /// </summary>
        /// <param name="divisor">The divisor.</param>
        /// <returns>The divided measurement.</returns>
        IUnitizedValue IUnitizedValue.Divide(double divisor)
        {
            // Delegates to the typed Divide and returns the result boxed.
            return Divide(divisor);
        }
        #endregion

        #region Binary Operators (T1 = T2)

        /// <summary>
        /// Adds two compatible measurements together.
        /// </summary>
        /// <param name="addend">The the measurement to add to this measurement.</param>
        /// <returns>The sum of this measurement and the <see cref="addend"/></returns>
        public KilogramMeterPerSecondSquared Add(KilogramMeterPerSecondSquared addend)
        {
            return ReassignClone(Value + addend.Value);
        }

        /// <summary>
        /// Subtracts two compatible measurements.
        /// </summary>
        /// <param name="subtrahend">The measurement to subtract from this measurement.</param>
        /// <returns>The difference of this measurement and the <see cref="subtrahend"/></returns>
        public KilogramMeterPerSecondSquared Subtract(KilogramMeterPerSecondSquared subtrahend)
        {
            return ReassignClone(Value - subtrahend.Value);
        }

        /// <summary>
        /// Multiplies the existing measurement by a unitless number.
        /// </summary>
        /// <param name="multiplier">The number to multiply the measure by (no units).</param>
        /// <returns>The newly-sized measurement.</returns>
        public KilogramMeterPerSecondSquared Multiply(double multiplier)
        {
            // IEEE rules apply: a NaN multiplier gives NaN, which IsValid rejects.
            return ReassignClone(Value * multiplier);
        }

        /// <summary>
        /// Divides the existing measurement by a unitless number.
        /// </summary>
        /// <param name="divisor">The number to divide the measure by (no units).</param>
        /// <returns>The newly-sized measurement.</returns>
        public KilogramMeterPerSecondSquared Divide(double divisor)
        {
            // A zero divisor gives infinity, or NaN for 0 / 0, instead of throwing.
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
            // Uses an absolute tolerance of Force.DefaultEpsilon: with 0.01, 5.004 equals 5.0. NaN
            // never equals anything, itself included.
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
            // Strict test first, then tolerance, so 5.004 is less than or equal to 5.0 under a
            // 0.01 tolerance.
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
            // Mirror case: 4.996 is greater than or equal to 5.0 under a 0.01 tolerance.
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
        public bool Equals(KilogramMeterPerSecondSquared testValue)
        {
            // Same unit, so Value is compared directly.
            return Equals(testValue.Value);
        }

        /// <summary>
        /// Defines whether the measurements are inequal.
        /// </summary>
        /// <remarks>If necessary, the instances will be normalized (<see cref="MeasurementPrefix.None" />) and the <see cref="P:RENDALOR.Units.Force.Force.DefaultEpsilon"/> value will be used for equality comparison.</remarks>
        /// <param name="testValue">The numerical value of the same unit to test whether it is not equal to this instance regardless of prefix.</param>
        /// <returns>True if the value and type of the measurements are not equal.</returns>
        public bool NotEqual(KilogramMeterPerSecondSquared testValue)
        {
            return !(Equals(testValue));
        }

        /// <summary>
        /// Defines whether the measurements are less than.
        /// </summary>
        /// <remarks>If necessary, the instances will be normalized (<see cref="MeasurementPrefix.None" />).</remarks>
        /// <param name="testValue">The numerical value of the same unit to test whether it is larger than this instance regardless of prefix.</param>
        /// <returns>True if the measurement is smaller than 'testValue'.</returns>
        public bool LessThan(KilogramMeterPerSecondSquared testValue)
        {
            return LessThan(testValue.Value);
        }

        /// <summary>
        /// Defines whether the measurements are less than or equal to.
        /// </summary>
        /// <remarks>If necessary, the instances will be normalized and the <see cref="P:RENDALOR.Units.Force.Force.DefaultEpsilon"/> value will be used for equality comparison.</remarks>
        /// <param name="testValue">The numerical value of the same unit to test whether it is larger than this instance regardless of prefix.</param>
        /// <returns>True if the measurement is smaller than or equal to 'testValue'.</returns>
        public bool LessThanOrEqual(KilogramMeterPerSecondSquared testValue)
        {
            return LessThanOrEqual(testValue.Value);
        }

        /// <summary>
        /// Defines whether the measurements are greater than than.
        /// </summary>
        /// <remarks>If necessary, the instances will be normalized (<see cref="MeasurementPrefix.None" />).</remarks>
        /// <param name="testValue">The numerical value of the same unit to test whether it is larger than this instance regardless of prefix.</param>
        /// <returns>True if the measurement is larger than 'testValue'.</returns>
        public bool GreaterThan(KilogramMeterPerSecondSquared testValue)
        {
            return GreaterThan(testValue.Value);
        }

        /// <summary>
        /// Defines whether the measurements are greater than or or equal to.
        /// </summary>
        /// <remarks>If necessary, the instances will be normalized and the <see cref="P:RENDALOR.Units.Force.Force.DefaultEpsilon"/> value will be used for equality comparison.</remarks>
        /// <param name="testValue">The numerical value of the same unit to test whether it is larger than this instance regardless of prefix.</param>
        /// <returns>True if the measurement is larger than or equal to 'testValue'.</returns>
        public bool GreaterThanOrEqual(KilogramMeterPerSecondSquared testValue)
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
            // value must not be null. It is converted into this unit before the tolerance test.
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
            // Throws InvalidCastException when value is not an IForce, including an IAbsolute. The
            // number is wrapped by the implicit double cast.
            return Equals((KilogramMeterPerSecondSquared)ConvertFromSystemUnit(((IForce)value).InSystemUnits()));
        }

        /// <summary>
        /// Defines whether the measurements are inequal.
        /// </summary>
        /// <remarks>If necessary, the instances will be normalized (<see cref="MeasurementPrefix.None" />) and the <see cref="P:RENDALOR.Units.Force.Force.DefaultEpsilon"/> value will be used for equality comparison.</remarks>
        /// <param name="value">The measurement of the same unit to test whether it is not equal to this instance regardless of prefix.</param>
        /// <returns>True if the value and type of the measurements are not equal.</returns>
        public bool NotEqual(IUnitizedValue value)
        {
            return !Equals((KilogramMeterPerSecondSquared)ConvertFromSystemUnit(((IForce)value).InSystemUnits()));
        }

        /// <summary>
        /// Defines whether the measurements are less than.
        /// </summary>
        /// <remarks>If necessary, the instances will be normalized (<see cref="MeasurementPrefix.None" />).</remarks>
        /// <param name="value">The measurement of the same unit to test whether it is larger than this instance regardless of prefix.</param>
        /// <returns>True if the measurement is smaller than 'testValue'.</returns>
        public bool LessThan(IUnitizedValue value)
        {
            // After conversion, the less-than test is strict.
            return LessThan((KilogramMeterPerSecondSquared)ConvertFromSystemUnit(((IForce)value).InSystemUnits()));
        }

        /// <summary>
        /// Defines whether the measurements are less than or equal to.
        /// </summary>
        /// <remarks>If necessary, the instances will be normalized and the <see cref="P:RENDALOR.Units.Force.Force.DefaultEpsilon"/> value will be used for equality comparison.</remarks>
        /// <param name="value">The measurement of the same unit to test whether it is larger than this instance regardless of prefix.</param>
        /// <returns>True if the measurement is smaller than or equal to 'testValue'.</returns>
        public bool LessThanOrEqual(IUnitizedValue value)
        {
            // After conversion, the test is tolerant, like LessThanOrEqual(double).
            return LessThanOrEqual((KilogramMeterPerSecondSquared)ConvertFromSystemUnit(((IForce)value).InSystemUnits()));
        }

       /// <summary>
       /// Defines whether the measurements are greater than than.
       /// </summary>
       /// <remarks>If necessary, the instances will be normalized (<see cref="MeasurementPrefix.None" />).</remarks>
       /// <param name="value">The measurement of the same unit to test whether it is larger than this instance regardless of prefix.</param>
       /// <returns>True if the measurement is larger than 'testValue'.</returns>
        public bool GreaterThan(IUnitizedValue value)
        {
            return GreaterThan((KilogramMeterPerSecondSquared)ConvertFromSystemUnit(((IForce)value).InSystemUnits()));
        }

        /// <summary>
        /// Defines whether the measurements are greater than or or equal to.
        /// </summary>
        /// <remarks>If necessary, the instances will be normalized and the <see cref="P:RENDALOR.Units.Force.Force.DefaultEpsilon"/> value will be used for equality comparison.</remarks>
        /// <param name="value">The measurement of the same unit to test whether it is larger than this instance regardless of prefix.</param>
        /// <returns>True if the measurement is larger than or equal to 'testValue'.</returns>
        public bool GreaterThanOrEqual(IUnitizedValue value)
        {
            return GreaterThanOrEqual((KilogramMeterPerSecondSquared)ConvertFromSystemUnit(((IForce)value).InSystemUnits()));
        }
        #endregion

        #region IComparable Members

        /// <summary>Compares the current instance with another object of the same type and returns an integer that indicates whether the current instance precedes, follows, or occurs in the same position in the sort order as the other object.</summary>
        /// <returns>A 32-bit signed integer that indicates the relative order of the objects being compared. The return value has these meanings: Value Meaning Less than zero This instance is less than <paramref name="other" />. Zero This instance is equal to <paramref name="other" />. Greater than zero This instance is greater than <paramref name="other" />. </returns>
        /// <param name="other">An object to compare with this instance. </param>
        public int CompareTo(object other)
        {
            // An argument that is not an IForce throws InvalidCastException at the cast.
            return CompareTo((IForce)other);
        }

        /// <summary>Compares the current instance with another object of the same type and returns an integer that indicates whether the current instance precedes, follows, or occurs in the same position in the sort order as the other object.</summary>
        /// <returns>A 32-bit signed integer that indicates the relative order of the objects being compared. The return value has these meanings: Value Meaning Less than zero This instance is less than <paramref name="obj" />. Zero This instance is equal to <paramref name="obj" />. Greater than zero This instance is greater than <paramref name="obj" />. </returns>
        /// <param name="other">An object to compare with this instance. </param>
        public int CompareTo(KilogramMeterPerSecondSquared other)
        {
            // Boxes other so that same-type ordering uses the shared IForce path.
            return CompareTo((IForce)other);
        }

        /// <summary>Compares the current instance with another object of the same type and returns an integer that indicates whether the current instance precedes, follows, or occurs in the same position in the sort order as the other object.</summary>
        /// <returns>A 32-bit signed integer that indicates the relative order of the objects being compared. The return value has these meanings: Value Meaning Less than zero This instance is less than <paramref name="obj" />. Zero This instance is equal to <paramref name="obj" />. Greater than zero This instance is greater than <paramref name="obj" />. </returns>
        /// <param name="other">An object to compare with this instance. </param>
        public int CompareTo(IForce other)
        {
            // Returns 0 within Force.DefaultEpsilon in system units, and otherwise the sign of the
            // plain comparison: with 0.01, comparing 5.004 with 5.0 gives 0.
            return Precision.CompareTo(InSystemUnits(), other.InSystemUnits(), Force.DefaultEpsilon);
        }
        #endregion
    }
}
