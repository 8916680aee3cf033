using System;
using System.Globalization;
using System.Runtime.Serialization;

using MathNet.Numerics;
using Newtonsoft.Json;

using RENDALOR.Alerts;
using RENDALOR.Units.Absolute;

namespace RENDALOR.Units.Volume
{
    [DataContract]
    public struct CubicMeter : IEquatable<IVolume>
                               , IComparable<IVolume>
                               , IComparable
                               , IUnitizedValue
                               , IVolume
                               , IEquatable<CubicMeter>
                               , IComparable<CubicMeter>
    {
        #region Constructor(s)
        /// <summary>
        /// Newtonsoft.Json binds the Value field to this parameter by matching its name.
        /// </summary>
        [JsonConstructor]
        public CubicMeter(double value)
        {
            this._value = value;
        }

        // Note: Interface constructor not intended for use with relative values -- only absolute values.
        public CubicMeter(IVolume measurement)
        {
            // Any IVolume is read in cubic metres and stored as-is.
            this._value = ConvertFromSystemUnit(measurement.InSystemUnits());
        }
        #endregion

        #region Public Vars
        /// <summary>
        /// DataMember is on the property, so the serialized name is Value. The private setter lets
        /// the data contract serializer restore it.
        /// </summary>
        [DataMember]
        public double Value { readonly get { return this._value; } private set { this._value = value; } }
        #endregion

        #region Static Public Methods
        public static string Suffix { get { return "m3"; } }
        #endregion

        #region Interface (IUnitizedValue) Vars
        string IUnitizedValue.Suffix { get { return Suffix; } }

        /// <summary>
        /// Only NaN is invalid, so infinities, such as the result of dividing by zero, still report
        /// as valid.
        /// </summary>
        public bool IsValid { get { return (!double.IsNaN(this.Value)); } }
        #endregion

        #region Interface (IUnitizedValue) Methods
        public System.Type CategoryType { get { return CubicMeter._categroyType; } }

        /// <summary>
        /// The cubic metre is the system unit, so conversion is the identity, e.g. 0.002 stays
        /// 0.002. Other volume units convert through this value.
        /// </summary>
        public static double ConvertToSystemUnit(double value)
        {
            return (value);
        }

        public static double ConvertFromSystemUnit(double value)
        {
            return (value);
        }

        public double ConvertToSystemUnitFromInstance(double value)
        {
            return (ConvertToSystemUnit(value));
        }

        public double ConvertFromSystemUnitFromInstance(double value)
        {
            return (ConvertFromSystemUnit(value));
        }
        #endregion

        #region Public Methods
        // CONVERSIONS
        // Convert to/from this measurement unit type and any other.
        // Cross-specific conversions
        /// <summary>
        /// Casting implicit operators for double conversion to/from this measurement and the defailt type value.
        /// </summary>
        /// <param name="number">A double value</param>
        /// <returns>A(n) volume measurement.</returns>
        public static implicit operator CubicMeter(double number)
        {
            // A bare double is taken to already be in cubic metres.
            return new CubicMeter(number);
        }

        /// <summary>
        /// Casting explicit operators for unit conversion to/from this measurement and a volume measurement.
        /// </summary>
        /// <param name="measurement">A(n) volume measurement.</param>
        /// <returns>A(n) volume measurement.</returns>
        public static explicit operator MicroLitre(CubicMeter measurement)
        {
            // Converts through cubic metres, so each target unit only needs its own
            // ConvertFromSystemUnit.
            return new MicroLitre(MicroLitre.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        /// <summary>
        /// Casting explicit operators for unit conversion to/from this measurement and a volume measurement.
        /// </summary>
        /// <param name="measurement">A(n) volume measurement.</param>
        /// <returns>A(n) volume measurement.</returns>
        public static explicit operator MilliLitre(CubicMeter measurement)
        {
            return new MilliLitre(MilliLitre.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        /// <summary>
        /// Casting explicit operators for unit conversion to/from this measurement and a volume measurement.
        /// </summary>
        /// <param name="measurement">A(n) volume measurement.</param>
        /// <returns>A(n) volume measurement.</returns>
        public static explicit operator CentiLitre(CubicMeter measurement)
        {
            return new CentiLitre(CentiLitre.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        /// <summary>
        /// Casting explicit operators for unit conversion to/from this measurement and a volume measurement.
        /// </summary>
        /// <param name="measurement">A(n) volume measurement.</param>
        /// <returns>A(n) volume measurement.</returns>
        public static explicit operator Deciliter(CubicMeter measurement)
        {
            return new Deciliter(Deciliter.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        /// <summary>
        /// Casting explicit operators for unit conversion to/from this measurement and a volume measurement.
        /// </summary>
        /// <param name="measurement">A(n) volume measurement.</param>
        /// <returns>A(n) volume measurement.</returns>
        public static explicit operator Liter(CubicMeter measurement)
        {
            return new Liter(Liter.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        /// <summary>
        /// Casting explicit operators for unit conversion to/from this measurement and a volume measurement.
        /// </summary>
        /// <param name="measurement">A(n) volume measurement.</param>
        /// <returns>A(n) volume measurement.</returns>
        public static explicit operator CubicMillimeter(CubicMeter measurement)
        {
            return new CubicMillimeter(CubicMillimeter.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        /// <summary>
        /// Casting explicit operators for unit conversion to/from this measurement and a volume measurement.
        /// </summary>
        /// <param name="measurement">A(n) volume measurement.</param>
        /// <returns>A(n) volume measurement.</returns>
        public static explicit operator CubicCentimetre(CubicMeter measurement)
        {
            return new CubicCentimetre(CubicCentimetre.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        /// <summary>
        /// Casting explicit operators for unit conversion to/from this measurement and a volume measurement.
        /// </summary>
        /// <param name="measurement">A(n) volume measurement.</param>
        /// <returns>A(n) volume measurement.</returns>
        public static explicit operator CubicDecimetre(CubicMeter measurement)
        {
            return new CubicDecimetre(CubicDecimetre.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }
        #endregion

        #region Operator Overloads (Standard Binary)
        // ARITHMETIC OPERATIONS
        // Unary Operators
        public static CubicMeter operator +(CubicMeter object1)
        {
            return object1;
        }
        public static CubicMeter operator -(CubicMeter object1)
        {
            return new CubicMeter(-object1.Value);
        }
        // Binary Operators
        public static CubicMeter operator +(CubicMeter object1, CubicMeter object2)
        {
            return new CubicMeter(object1.Value + object2.Value);
        }
        public static CubicMeter operator -(CubicMeter object1, CubicMeter object2)
        {
            return new CubicMeter(object1.Value - object2.Value);
        }
        public static CubicMeter operator *(CubicMeter object1, double object2)
        {
            return new CubicMeter(object1.Value * object2);
        }
        public static CubicMeter operator /(CubicMeter object1, double object2)
        {
            // Double division never throws. Dividing by zero gives an infinity, or NaN when Value
            // is also zero.
            return new CubicMeter(object1.Value / object2);
        }
        #endregion

        #region Comparison (Overload & Override) Methods
        public override bool Equals(object obj)
        {
            // Check for null values and compare run-time types.
            IVolume object2Type = obj as IVolume;
            // Any object that is not an IVolume, including null, is never equal.
            if (obj is null || object2Type is null)
                return false;

            return Equals(object2Type);
        }

        public override int GetHashCode()
        {
            // Hashes the exact double, while Equals compares within Volume.DefaultEpsilon.
            return this.Value.GetHashCode();
        }

        // LOGICAL COMPARISON (Also implemented standard IEquatable and comparison interfaces.)

        // MEASUREMENT TO MEASUREMENT COMPARISON METHODS
        public static bool operator ==(CubicMeter object1, CubicMeter object2)
        {
            // Equality here uses the tolerance, but the relational operators below compare the raw
            // doubles exactly. So a == b can be true while a < b is also true.
            return Precision.AlmostEqual(object1.Value, object2.Value, Volume.DefaultEpsilon);
        }
        public static bool operator !=(CubicMeter object1, CubicMeter object2)
        {
            return !(object1 == object2);
        }
        public static bool operator >(CubicMeter object1, CubicMeter object2)
        {
            // These operators compare exactly, unlike LessThanOrEqual(double) and
            // GreaterThanOrEqual(double), which also accept values within tolerance. Switching
            // between the two forms can change results for near-equal volumes.
            return (object1.Value > object2.Value ? true : false);
        }
        public static bool operator >=(CubicMeter object1, CubicMeter object2)
        {
            return (object1.Value >= object2.Value ? true : false);
        }
        public static bool operator <(CubicMeter object1, CubicMeter object2)
        {
            return (object1.Value < object2.Value ? true : false);
        }
        public static bool operator <=(CubicMeter object1, CubicMeter object2)
        {
            return (object1.Value <= object2.Value ? true : false);
        }
        #endregion

        #region Public Methods
        public double InSystemUnits()
        {
            return ConvertToSystemUnit(this.Value);
        }

        // Note: ReassignClone(double newValue) is a rare function.
        //       Motivations to use using should be well considered.
        public CubicMeter ReassignClone(double newValue)
        {
            return new CubicMeter(newValue);
        }

        public CubicMeter Clone()
        {
            return new CubicMeter(this.Value);
        }
        #endregion

        #region Public Interface (IUnitizedValue) Methods
        IUnitizedValue IUnitizedValue.ReassignClone(double newValue)
        {
            return ReassignClone(newValue);
        }

        IUnitizedValue IUnitizedValue.Clone()
        {
            return this.Clone();
        }
        #endregion

        #region String Operations
        public override string ToString()
        {
            // Uses the invariant culture so the text is the same on every machine, e.g. 0.5 gives
            // "0.5 m3".
            return this.Value.ToString(CultureInfo.InvariantCulture) + " " + Suffix;
        }

        public string ToString(int decimalPlaces)
        {
            // The format string has no culture, so the decimal separator follows the current
            // culture, unlike ToString(). With '#' digits, trailing zeros are dropped and the
            // value is rounded, e.g. 1.23456 with 2 places gives "1.23 m3" and 2.5 gives "2.5 m3".
            // A decimalPlaces of zero or less rounds to a whole number.
            return Value.ToString((decimalPlaces > 0 ? "#0." + new string('#', decimalPlaces) : "#0")) + " " + Suffix;
        }
        #endregion

        #region Arithmetical Operations (Add/Subtract/Multiply/Divide)
        // ARITHMETIC INTERFACE (IUnitizedValue) METHODS
        IUnitizedValue IUnitizedValue.Add(IUnitizedValue addend)
        {
            // The IVolume check runs first, so a type that is both IVolume and IAbsolute is added
            // as a volume. The sum is formed in cubic metres and converted back into this unit.
            if (addend is IVolume)
                return ReassignClone(ConvertFromSystemUnit(InSystemUnits() + addend.InSystemUnits()));

            // An IAbsolute addend is taken as a plain number and added to Value without any unit
            // conversion.
            if (addend is IAbsolute)
                return ReassignClone(Value + addend.Value);

            // Any other unit type, such as a non-volume measurement, is rejected rather than
            // added.
            throw new ArgumentInvalidAlert("Incompatible units.", $"{addend} cannot be added to {this}.");
        }

        IUnitizedValue IUnitizedValue.Subtract(IUnitizedValue subtrahend)
        {
            if (subtrahend is IVolume)
                return ReassignClone(ConvertFromSystemUnit(InSystemUnits() - subtrahend.InSystemUnits()));

            if (subtrahend is IAbsolute)
                return ReassignClone(Value - subtrahend.Value);

            throw new ArgumentInvalidAlert("Incompatible units.", $"{subtrahend} cannot be subtracted from {this}.");
        }

        IUnitizedValue IUnitizedValue.Multiply(double multiplier)
        {
            return Multiply(multiplier);
        }

        IUnitizedValue IUnitizedValue.Divide(double divisor)
        {
            return Divide(divisor);
        }

        public CubicMeter Add(CubicMeter addend)
        {
            return ReassignClone(Value + addend.Value);
        }

        public CubicMeter Subtract(CubicMeter subtrahend)
        {
            return ReassignClone(Value - subtrahend.Value);
        }

        public CubicMeter Multiply(double multiplier)
        {
            return ReassignClone(Value * multiplier);
        }

        public CubicMeter Divide(double divisor)
        {
            return ReassignClone(Value / divisor);
        }
        #endregion

        #region Comparison (Relational) Methods
        // SIMPLE COMPARISON (Case-Specific)
        // Known Detail Comparison Methods
        public bool Equals(double testValue)
        {
            return Precision.AlmostEqual(Value, testValue, Volume.DefaultEpsilon);
        }

        public bool NotEqual(double testValue)
        {
            return !Equals(testValue);
        }

        public bool LessThan(double testValue)
        {
            return (Value < testValue ? true : false);
        }

        public bool LessThanOrEqual(double testValue)
        {
            // True when strictly less, or when equal within Volume.DefaultEpsilon, so a value a
            // hair above testValue still counts.
            if (LessThan(testValue))
                return true;

            return Equals(testValue);
        }

        public bool GreaterThan(double testValue)
        {
            return (Value > testValue ? true : false);
        }

        public bool GreaterThanOrEqual(double testValue)
        {
            // True when strictly greater, or when equal within Volume.DefaultEpsilon.
            if (GreaterThan(testValue))
                return true;

            return Equals(testValue);
        }

        // MEASUREMENT TO MEASUREMENT COMPARISON METHODS
        // Known Detail Comparison Methods
        public bool Equals(CubicMeter testValue)
        {
            return Equals(testValue.Value);
        }

        public bool NotEqual(CubicMeter testValue)
        {
            return NotEqual(testValue.Value);
        }

        public bool LessThan(CubicMeter testValue)
        {
            return LessThan(testValue.Value);
        }
        public bool LessThanOrEqual(CubicMeter testValue)
        {
            return LessThanOrEqual(testValue.Value);
        }
        public bool GreaterThan(CubicMeter testValue)
        {
            return GreaterThan(testValue.Value);
        }
        public bool GreaterThanOrEqual(CubicMeter testValue)
        {
            return GreaterThanOrEqual(testValue.Value);
        }

        // Interface Comparison Methods
        public bool Equals(IVolume value)
        {
            // Compares in cubic metres within Volume.DefaultEpsilon, whatever the unit of the
            // argument.
            return Equals(ConvertFromSystemUnit(value.InSystemUnits()));
        }
        public bool Equals(IUnitizedValue value)
        {
            // The cast to IVolume throws InvalidCastException for a non-volume unit. For a volume,
            // the value is first brought to cubic metres so that any volume unit can be compared.
            return Equals((CubicMeter)ConvertFromSystemUnit(((IVolume)value).InSystemUnits()));
        }

        public bool NotEqual(IUnitizedValue value)
        {
            return NotEqual((CubicMeter)ConvertFromSystemUnit(((IVolume)value).InSystemUnits()));
        }

        public bool LessThan(IUnitizedValue value)
        {
            return LessThan((CubicMeter)ConvertFromSystemUnit(((IVolume)value).InSystemUnits()));
        }

        public bool LessThanOrEqual(IUnitizedValue value)
        {
            return LessThanOrEqual((CubicMeter)ConvertFromSystemUnit(((IVolume)value).InSystemUnits()));
        }

        public bool GreaterThan(IUnitizedValue value)
        {
            return GreaterThan((CubicMeter)ConvertFromSystemUnit(((IVolume)value).InSystemUnits()));
        }

        public bool GreaterThanOrEqual(IUnitizedValue value)
        {
            return GreaterThanOrEqual((CubicMeter)ConvertFromSystemUnit(((IVolume)value).InSystemUnits()));
        }
        #endregion

        #region Sorting methods
        public int CompareTo(Object obj)
        {
            // A non-IVolume argument makes the cast throw InvalidCastException. A null argument
            // passes the cast and then fails when InSystemUnits is called on it.
            return CompareTo((IVolume)obj);
        }

        public int CompareTo(CubicMeter other)
        {
            // Routes through the IVolume overload so comparison uses the same tolerance as
            // mixed-unit comparisons.
            return CompareTo((IVolume)(other));
        }

        public int CompareTo(IVolume other)
        {
            // Values within Volume.DefaultEpsilon of each other compare as 0, so sorting treats
            // near-equal volumes as ties. Both sides are compared in cubic metres, so any IVolume
            // unit can be mixed in.
            return Precision.CompareTo(InSystemUnits(), other.InSystemUnits(), Volume.DefaultEpsilon);
        }
        #endregion

        #region Private Vars
        private double _value;

        /// <summary>
        /// Reports the volume category interface, not this concrete type, so all volume units can
        /// share one category.
        /// </summary>
        private static readonly System.Type _categroyType = typeof(IVolume);
        #endregion
    }
}
