using RENDALOR.Units.Absolute;
using MathNet.Numerics;
using Newtonsoft.Json;
using System;
using System.Globalization;
using System.Runtime.Serialization;

namespace RENDALOR.Units.Volume
{
    /// <summary>
    /// Value Type for Volume Unit Deciliter
    /// </summary>
    [DataContract]
    public struct Deciliter :
        IEquatable<IVolume>,
        IComparable<IVolume>,
        IComparable,
        IUnitizedValue,
        IEquatable<Deciliter>,
        IComparable<Deciliter>,
        IVolume
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="value"></param>
        [JsonConstructor]
        public Deciliter(double value) => _value = value;

        /// <summary>
        /// Constructor from other IMeasurement Types
        /// </summary>
        /// <param name="measurement">IMeasurement Type</param>
        public Deciliter(IVolume measurement) => _value = ConvertFromSystemUnit(measurement.InSystemUnits());

        /// <summary>
        /// Value property
        /// </summary>
        [DataMember]
        public double Value { readonly get => _value; private set => _value = value; }
        /// <summary>
        /// Backing store for Value, so default(Deciliter) holds 0 dL. JSON reads go through the
        /// [JsonConstructor] above, whose parameter name matches Value. Data contract reads set
        /// Value through its private setter instead.
        /// </summary>
        private double _value;

        /// <summary>
        /// One Type object is shared by every instance. CategoryType therefore reports IVolume for
        /// all Deciliter values, which groups them with the other volume structs for cast
        /// operations.
        /// </summary>
        private static readonly Type _categroyType = typeof(IVolume);

        /// <summary>
        /// String for Measurement Suffix
        /// </summary>
        public static string Suffix => "dL";
        /// <summary>
        /// The static Suffix serves callers that hold the struct. This explicit member returns the
        /// same "dL" to callers that hold only an IUnitizedValue.
        /// </summary>
        string IUnitizedValue.Suffix => Suffix;

        /// <summary>
        /// Is a Valid Measurement
        /// </summary>
        public bool IsValid => !double.IsNaN(Value);

        /// <summary>
        /// Base Type of Measurement for Cast Operation
        /// </summary>
        public Type CategoryType => _categroyType;

        /* Conversions to SU */
        /// <summary>
        /// Converts Current Value to System Unit Value
        /// </summary>
        /// <param name="value">value to convert</param>
        /// <returns>System Unit Value</returns>
        public static double ConvertToSystemUnit(double value) => value * 1E-4;

        /* Conversions from SU */
        /// <summary>
        /// Converts Current Value from System Unit Value
        /// </summary>
        /// <param name="value">value to convert</param>
        /// <returns>value converted from System Unit Value</returns>
        public static double ConvertFromSystemUnit(double value) => value / 1E-4;

        /* Conversions from SU using Instance*/
        /// <summary>
        /// Converts value to System Unit using an instance for static methods
        /// </summary>
        /// <param name="value">value to convert</param>
        /// <returns>value converted to System Units</returns>
        public double ConvertToSystemUnitFromInstance(double value) => ConvertToSystemUnit(value);

        /// <summary>
        /// Converts value from System Unit using an instance for static methods
        /// </summary>
        /// <param name="value">value to convert</param>
        /// <returns>value converted from System Units</returns>
        public double ConvertFromSystemUnitFromInstance(double value) => ConvertFromSystemUnit(value);

        // Implicit 
        /// <summary>
        /// Implicit cast from Double to Deciliter
        /// </summary>
        /// <param name="number">value of Volume in Deciliters</param>
        public static implicit operator Deciliter(double number) => new Deciliter(number);

        /// <summary>
        /// Converts to from Deciliter to MicroLitre
        /// </summary>
        /// <param name="measurement">measurement object</param>
        /// <returns>measurement converted to new units</returns>
        public static explicit operator MicroLitre(Deciliter measurement) => new MicroLitre(MicroLitre.ConvertFromSystemUnit(measurement.InSystemUnits()));

        /// <summary>
        /// Converts to from Deciliter to MilliLitre
        /// </summary>
        /// <param name="measurement">measurement object</param>
        /// <returns>measurement converted to new units</returns>
        public static explicit operator MilliLitre(Deciliter measurement) => new MilliLitre(MilliLitre.ConvertFromSystemUnit(measurement.InSystemUnits()));

        /// <summary>
        /// Converts to from Deciliter to CentiLitre
        /// </summary>
        /// <param name="measurement">measurement object</param>
        /// <returns>measurement converted to new units</returns>
        public static explicit operator CentiLitre(Deciliter measurement) => new CentiLitre(CentiLitre.ConvertFromSystemUnit(measurement.InSystemUnits()));

        /// <summary>
        /// Converts to from Deciliter to Liter
        /// </summary>
        /// <param name="measurement">measurement object</param>
        /// <returns>measurement converted to new units</returns>
        public static explicit operator Liter(Deciliter measurement) => new Liter(Liter.ConvertFromSystemUnit(measurement.InSystemUnits()));

        /// <summary>
        /// Converts to from Deciliter to CubicMillimeter
        /// </summary>
        /// <param name="measurement">measurement object</param>
        /// <returns>measurement converted to new units</returns>
        public static explicit operator CubicMillimeter(Deciliter measurement) => new CubicMillimeter(CubicMillimeter.ConvertFromSystemUnit(measurement.InSystemUnits()));

        /// <summary>
        /// Converts to from Deciliter to CubicCentimetre
        /// </summary>
        /// <param name="measurement">measurement object</param>
        /// <returns>measurement converted to new units</returns>
        public static explicit operator CubicCentimetre(Deciliter measurement) => new CubicCentimetre(CubicCentimetre.ConvertFromSystemUnit(measurement.InSystemUnits()));

        /// <summary>
        /// Converts to from Deciliter to CubicDecimetre
        /// </summary>
        /// <param name="measurement">measurement object</param>
        /// <returns>measurement converted to new units</returns>
        public static explicit operator CubicDecimetre(Deciliter measurement) => new CubicDecimetre(CubicDecimetre.ConvertFromSystemUnit(measurement.InSystemUnits()));

        /// <summary>
        /// Converts to from Deciliter to CubicMeter
        /// </summary>
        /// <param name="measurement">measurement object</param>
        /// <returns>measurement converted to new units</returns>
        public static explicit operator CubicMeter(Deciliter measurement) => new CubicMeter(CubicMeter.ConvertFromSystemUnit(measurement.InSystemUnits()));

        /// <summary>
        /// Unary Plus
        /// </summary>
        /// <param name="object1">value being operated on w/ unary plus</param>
        /// <returns>new Deciliter measurement</returns>
        public static Deciliter operator +(Deciliter object1) => object1;

        /// <summary>
        /// Unary Minus
        /// </summary>
        /// <param name="object1">value being operated on w/ unary minus</param>
        /// <returns>new Deciliter measurement</returns>
        public static Deciliter operator -(Deciliter object1) => new Deciliter(-object1.Value);

        /// <summary>
        /// Method to get value in System Units
        /// </summary>
        /// <returns>double value in Systems Units</returns>
        public double InSystemUnits() => ConvertToSystemUnit(Value);

        /// <summary>
        /// Method to create new value
        /// </summary>
        /// <param name="newValue">value in this units</param>
        /// <returns>new Deciliter variable</returns>
        public Deciliter ReassignClone(double newValue) => new Deciliter(newValue);

        /// <summary>
        /// Method to Clone Current Value
        /// </summary>
        /// <returns>cloned Deciliter value</returns>
        public Deciliter Clone() => new Deciliter(Value);

        /// <summary>
        /// Explicit ReassignClone Method for wrapping complex types
        /// </summary>
        /// <param name="newValue">created unitized value</param>
        /// <returns>unitized value</returns>
        IUnitizedValue IUnitizedValue.ReassignClone(double newValue) => ReassignClone(newValue);

        /// <summary>
        /// Explicit Clone Method for wrapping complex types
        /// </summary>
        /// <returns>unitized value</returns>
        IUnitizedValue IUnitizedValue.Clone() => (IUnitizedValue)Clone();

        /// <summary>
        /// To string method
        /// </summary>
        /// <returns>String version of data</returns>
        public override string ToString() => $"{Value.ToString(CultureInfo.InvariantCulture)} {Suffix}";

        /// <summary>
        /// To string method with decimalPlaces
        /// </summary>
        /// <returns>String version of data</returns>
        /// <param name="decimalPlaces">Decimal Places required</param>
        public string ToString(int decimalPlaces)
        {
            // Each '#' is an optional digit, so 3 places gives "#0.###" and trailing zeros are
            // dropped: 2.5 prints as "2.5 dL", not "2.500 dL". A negative count throws
            // ArgumentOutOfRangeException here, before the check below is reached.
            var defaultOut = $"#0.{new string('#', decimalPlaces)}";
            // Zero places selects "#0", which rounds to a whole number. With 2 places, 2.456
            // prints as "2.46 dL". No culture is passed, so the decimal separator follows the
            // current culture, unlike the invariant ToString() above.
            return $"{Value.ToString(decimalPlaces > 0 ? defaultOut : "#0")} {Suffix}";
        }

        /// <summary>
        /// Whatever unit the addend carries, the result is always a Deciliter.
        /// </summary>
        IUnitizedValue IUnitizedValue.Add(IUnitizedValue addend)
        {
            switch (addend)
            {
                // This case is tested before IAbsolute, so a type implementing both takes the
                // volume path.
                case IVolume _:
                    // Both sides are summed in system units and converted back to decilitres. For
                    // example, 1 dL + 1 L is 1E-4 + 1E-3 = 1.1E-3, which gives 11 dL. Dividing by
                    // 1E-4 is not exact in binary, so the result can differ from 11 in the last
                    // digits.
                    return ReassignClone(ConvertFromSystemUnit(InSystemUnits() + addend.InSystemUnits()));
                case IAbsolute _:
                    // A dimensionless addend is taken as a plain number of decilitres: 3 dL plus
                    // an absolute 2 gives 5 dL.
                    return ReassignClone(Value + addend.Value);
                // Any other unit ends here and throws. So does a null addend, because a type
                // pattern never matches null.
                default:
                    throw new Alerts.ArgumentInvalidAlert("Incompatible units.", $"{addend} cannot be added to {this}.");
            }
        }

        /// <summary>
        /// The minuend is always this value, and the result is always a Deciliter.
        /// </summary>
        IUnitizedValue IUnitizedValue.Subtract(IUnitizedValue subtrahend)
        {
            switch (subtrahend)
            {
                case IVolume _:
                    // The subtraction is done in system units. For example, 15 dL − 1 L is 1.5E-3
                    // − 1E-3 = 5E-4, which gives 5 dL. The order of the cases matters here exactly
                    // as it does in Add.
                    return ReassignClone(ConvertFromSystemUnit(InSystemUnits() - subtrahend.InSystemUnits()));
                case IAbsolute _:
                    // A dimensionless subtrahend is taken as decilitres: 5 dL minus an absolute 2
                    // gives 3 dL.
                    return ReassignClone(Value - subtrahend.Value);
                // Unrelated units and a null subtrahend both throw here.
                default:
                    throw new Alerts.ArgumentInvalidAlert("Incompatible units.", $"{subtrahend} cannot be subtracted from {this}.");
            }
        }

        /// <summary>
        /// Scaling stays in decilitres: 4 dL × 0.5 gives 2 dL.
        /// </summary>
        IUnitizedValue IUnitizedValue.Multiply(double multiplier) => Multiply(multiplier);

        /// <summary>
        /// Double division never throws. 1 dL / 0 gives infinity, which IsValid still accepts,
        /// while 0 / 0 gives NaN, which IsValid rejects.
        /// </summary>
        IUnitizedValue IUnitizedValue.Divide(double divisor) => Divide(divisor);

        /// <summary>
        /// Method for Adding to Deciliter
        /// </summary>
        /// <param name="addend">value to add to current</param>
        /// <returns>new Deciliter value</returns>
        public Deciliter Add(Deciliter addend) =>
            ReassignClone(Value + addend.Value);

        /// <summary>
        /// Method for Subtracting from Deciliter
        /// </summary>
        /// <param name="subtrahend">value to subtract from current</param>
        /// <returns>Deciliter value</returns>
        public Deciliter Subtract(Deciliter subtrahend) =>
            ReassignClone(Value - subtrahend.Value);

        /// <summary>
        /// Method for Multiplication on Deciliter
        /// </summary>
        /// <param name="multiplier">value to Multiply from current</param>
        /// <returns>Deciliter value</returns>
        public Deciliter Multiply(double multiplier) =>
            ReassignClone(Value * multiplier);

        /// <summary>
        /// Method for Division on Deciliter
        /// </summary>
        /// <param name="divisor">value to divide from current</param>
        /// <returns>Deciliter value</returns>
        public Deciliter Divide(double divisor) =>
            ReassignClone(Value / divisor);

        /// <summary>
        /// Method for Equality Comparison on Deciliter
        /// </summary>
        /// <param name="testValue">value to test current vs</param>
        /// <returns>true if equal, false if not equal</returns>
        public bool Equals(double testValue) =>
            Precision.AlmostEqual(Value, testValue, Volume.DefaultEpsilon);

        /// <summary>
        /// This relies on the tolerant Equals, so a value within Volume.DefaultEpsilon of testValue
        /// counts as equal and NotEqual returns false. That tolerance is measured in decilitres.
        /// CompareTo applies the same epsilon to system-unit values, where 1 dL is 1E-4, so it
        /// treats gaps up to 1E4 times wider as equal.
        /// </summary>
        public bool NotEqual(double testValue) => !Equals(testValue);

        /// <summary>
        /// Method for Less Than Comparison to Deciliter
        /// </summary>
        /// <param name="testValue">value to test current vs</param>
        /// <returns>true if Less Than, false if not Less Than</returns>
        public bool LessThan(double testValue) => Value < testValue;

        /// <summary>
        /// Method for Less Than Or Equality Comparison on Deciliter
        /// </summary>
        /// <param name="testValue">value to test current vs</param>
        /// <returns>true if Less or Equal, false if not Less and not Equal</returns>
        public bool LessThanOrEqual(double testValue) => LessThan(testValue) || Equals(testValue);

        /// <summary>
        /// Method for Greater Than Comparison on Deciliter
        /// </summary>
        /// <param name="testValue">value to test current vs</param>
        /// <returns>true if Greater a, false if not Greater than</returns>
        public bool GreaterThan(double testValue) => Value > testValue;

        /// <summary>
        /// Method for Greater Than Or Equality Comparison on Deciliter
        /// </summary>
        /// <param name="testValue">value to test current vs</param>
        /// <returns>true if Greater Than or Equal, false if not Greater than and not Equal</returns>
        public bool GreaterThanOrEqual(double testValue) => GreaterThan(testValue) || Equals(testValue);

        #region Unit Properties
        /// <summary>
        /// Method for Equality Comparison on Deciliter
        /// </summary>
        /// <param name="testValue">value to test current vs</param>
        /// <returns>true if equal, false if not equal</returns>
        public bool Equals(Deciliter testValue) => Equals(testValue.Value);

        /// <summary>
        /// Both sides are already in decilitres, so their Values are compared directly without
        /// conversion.
        /// </summary>
        public bool NotEqual(Deciliter testValue) => !Equals(testValue);

        /// <summary>
        /// Method for Less Than Comparison on Deciliter
        /// </summary>
        /// <param name="testValue">value to test current vs</param>
        /// <returns>true if Less Than, false if not less than</returns>
        public bool LessThan(Deciliter testValue) => LessThan(testValue.Value);

        /// <summary>
        /// Method for Less Than Or Equality Comparison on Deciliter
        /// </summary>
        /// <param name="testValue">value to test current vs</param>
        /// <returns>true if Less or Equal, false if not Less and not Equal</returns>
        public bool LessThanOrEqual(Deciliter testValue) => LessThanOrEqual(testValue.Value);

        /// <summary>
        /// Method for Greater than Comparison on Deciliter
        /// </summary>
        /// <param name="testValue">value to test current vs</param>
        /// <returns>true if greater, false if not greater</returns>
        public bool GreaterThan(Deciliter testValue) => GreaterThan(testValue.Value);

        /// <summary>
        /// Method for Greater than or Equality Comparison on Deciliter
        /// </summary>
        /// <param name="testValue">value to test current vs</param>
        /// <returns>true if Greater than or Equal, false if not Greater than and not Equal</returns>
        public bool GreaterThanOrEqual(Deciliter testValue) => GreaterThanOrEqual(testValue.Value);
        #endregion

        #region IMeasurement Unit Agnostic Methods
        /// <summary>
        /// Method for Equality Comparison on IMeasurement unit
        /// </summary>
        /// <param name="value">IMeasurement to test current vs</param>
        /// <returns>true if equal, false if not equal</returns>
        public bool Equals(IVolume value) =>
            Equals(Deciliter.ConvertFromSystemUnit(value.InSystemUnits()));
        /// <summary>
        /// Method for Equality Comparison on IMeasurement unit
        /// </summary>
        /// <param name="value">IMeasurement to test current vs</param>
        /// <returns>true if equal, false if not equal</returns>
        public bool Equals(IUnitizedValue value) =>
            Equals((Deciliter)ConvertFromSystemUnit(((IVolume)value).InSystemUnits()));

        /// <summary>
        /// The argument must be an IVolume. Any other type throws InvalidCastException, and a null
        /// reference throws once InSystemUnits is called. The argument is first converted into
        /// decilitres, so 1 L compares as 10 dL, and the tolerance then applies in decilitres.
        /// </summary>
        public bool NotEqual(IUnitizedValue value) => !Equals((Deciliter)ConvertFromSystemUnit(((IVolume)value).InSystemUnits()));

        /// <summary>
        /// Method for Less Than Comparison on IMeasurement Unit
        /// </summary>
        /// <param name="value">IMeasurement to test current vs</param>
        /// <returns>true if Less than, false if not less than</returns>
        public bool LessThan(IUnitizedValue value) =>
            LessThan((Deciliter)ConvertFromSystemUnit(((IVolume)value).InSystemUnits()));

        /// <summary>
        /// Method for Less Than Or Equality Comparison on IMeasurement Unit
        /// </summary>
        /// <param name="value">IMeasurement to test current vs</param>
        /// <returns>true if Less or Equal, false if not Less and not Equal</returns>
        public bool LessThanOrEqual(IUnitizedValue value) =>
            LessThanOrEqual((Deciliter)ConvertFromSystemUnit(((IVolume)value).InSystemUnits()));

        /// <summary>
        /// Method for Greater Than Comparison on IMeasurement Unit
        /// </summary>
        /// <param name="value">IMeasurement to test current vs</param>
        /// <returns>true if Greater than, false if not greater than</returns>
        public bool GreaterThan(IUnitizedValue value) =>
            GreaterThan((Deciliter)ConvertFromSystemUnit(((IVolume)value).InSystemUnits()));

        /// <summary>
        /// Method for Greater Than Or Equality Comparison on IMeasurement Unit
        /// </summary>
        /// <param name="value">IMeasurement to test current vs</param>
        /// <returns>true if Greater than or Equal, false if not Greater than and not Equal</returns>
        public bool GreaterThanOrEqual(IUnitizedValue value) =>
            GreaterThanOrEqual((Deciliter)ConvertFromSystemUnit(((IVolume)value).InSystemUnits()));
        #endregion

        #region IComparable Methods
        /// <summary>
        /// Method for CompareTo for IComparable Types
        /// </summary>
        /// <param name="other">Object being compared (Deciliter)</param>
        /// <returns>result of compare</returns>
        public int CompareTo(object other) => CompareTo((IVolume)other);

        /// <summary>
        /// Method for CompareTo for Deciliter Types
        /// </summary>
        /// <param name="other">Object being compared (Deciliter)</param>
        /// <returns>result of compare</returns>
        public int CompareTo(Deciliter other) => CompareTo((IVolume)other);

        /// <summary>
        /// Method for CompareTo for IMeasurement Types
        /// </summary>
        /// <param name="other">Object being compared (IMeasurement)</param>
        /// <returns>result of compare</returns>
        public int CompareTo(IVolume other) => Precision.CompareTo(InSystemUnits(), other.InSystemUnits(), Volume.DefaultEpsilon);
        #endregion
    }
}
