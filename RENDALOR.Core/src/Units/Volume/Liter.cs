using RENDALOR.Units.Absolute;
using MathNet.Numerics;
using Newtonsoft.Json;
using System;
using System.Globalization;
using System.Runtime.Serialization;

namespace RENDALOR.Units.Volume
{
    /// <summary>
    /// Value Type for Volume Unit Liter
    /// </summary>
    [DataContract]
    public struct Liter :
        IEquatable<IVolume>,
        IComparable<IVolume>,
        IComparable,
        IUnitizedValue,
        IEquatable<Liter>,
        IComparable<Liter>,
        IVolume
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="value"></param>
        [JsonConstructor]
        public Liter(double value) => _value = value;

        /// <summary>
        /// Constructor from other IMeasurement Types
        /// </summary>
        /// <param name="measurement">IMeasurement Type</param>
        public Liter(IVolume measurement) => _value = ConvertFromSystemUnit(measurement.InSystemUnits());

        /// <summary>
        /// Value property
        /// </summary>
        [DataMember]
        public double Value { readonly get => _value; private set => _value = value; }
        private double _value;

        /// <summary>
        /// One Type object is shared by every instance. CategoryType therefore reports IVolume for
        /// all Liter values, which groups them with the other volume structs for cast operations.
        /// </summary>
        private static readonly Type _categroyType = typeof(IVolume);

        /// <summary>
        /// String for Measurement Suffix
        /// </summary>
        public static string Suffix => "L";
        /// <summary>
        /// The static Suffix serves callers that hold the struct. This explicit member returns the
        /// same "L" to callers that hold only an IUnitizedValue.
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
        public static double ConvertToSystemUnit(double value) => value * 0.001;

        /* Conversions from SU */
        /// <summary>
        /// Converts Current Value from System Unit Value
        /// </summary>
        /// <param name="value">value to convert</param>
        /// <returns>value converted from System Unit Value</returns>
        public static double ConvertFromSystemUnit(double value) => value / 0.001;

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
        /// Implicit cast from Double to Liter
        /// </summary>
        /// <param name="number">value of Volume in Liters</param>
        public static implicit operator Liter(double number) => new Liter(number);

        /// <summary>
        /// Converts to from Liter to MicroLitre
        /// </summary>
        /// <param name="measurement">measurement object</param>
        /// <returns>measurement converted to new units</returns>
        public static explicit operator MicroLitre(Liter measurement) => new MicroLitre(MicroLitre.ConvertFromSystemUnit(measurement.InSystemUnits()));

        /// <summary>
        /// Converts to from Liter to MilliLitre
        /// </summary>
        /// <param name="measurement">measurement object</param>
        /// <returns>measurement converted to new units</returns>
        public static explicit operator MilliLitre(Liter measurement) => new MilliLitre(MilliLitre.ConvertFromSystemUnit(measurement.InSystemUnits()));

        /// <summary>
        /// Converts to from Liter to CentiLitre
        /// </summary>
        /// <param name="measurement">measurement object</param>
        /// <returns>measurement converted to new units</returns>
        public static explicit operator CentiLitre(Liter measurement) => new CentiLitre(CentiLitre.ConvertFromSystemUnit(measurement.InSystemUnits()));

        /// <summary>
        /// Converts to from Liter to Deciliter
        /// </summary>
        /// <param name="measurement">measurement object</param>
        /// <returns>measurement converted to new units</returns>
        public static explicit operator Deciliter(Liter measurement) => new Deciliter(Deciliter.ConvertFromSystemUnit(measurement.InSystemUnits()));

        /// <summary>
        /// Converts to from Liter to CubicMillimeter
        /// </summary>
        /// <param name="measurement">measurement object</param>
        /// <returns>measurement converted to new units</returns>
        public static explicit operator CubicMillimeter(Liter measurement) => new CubicMillimeter(CubicMillimeter.ConvertFromSystemUnit(measurement.InSystemUnits()));

        /// <summary>
        /// Converts to from Liter to CubicCentimetre
        /// </summary>
        /// <param name="measurement">measurement object</param>
        /// <returns>measurement converted to new units</returns>
        public static explicit operator CubicCentimetre(Liter measurement) => new CubicCentimetre(CubicCentimetre.ConvertFromSystemUnit(measurement.InSystemUnits()));

        /// <summary>
        /// Converts to from Liter to CubicDecimetre
        /// </summary>
        /// <param name="measurement">measurement object</param>
        /// <returns>measurement converted to new units</returns>
        public static explicit operator CubicDecimetre(Liter measurement) => new CubicDecimetre(CubicDecimetre.ConvertFromSystemUnit(measurement.InSystemUnits()));

        /// <summary>
        /// Converts to from Liter to CubicMeter
        /// </summary>
        /// <param name="measurement">measurement object</param>
        /// <returns>measurement converted to new units</returns>
        public static explicit operator CubicMeter(Liter measurement) => new CubicMeter(CubicMeter.ConvertFromSystemUnit(measurement.InSystemUnits()));

        /// <summary>
        /// Unary Plus
        /// </summary>
        /// <param name="object1">value being operated on w/ unary plus</param>
        /// <returns>new Liter measurement</returns>
        public static Liter operator +(Liter object1) => object1;

        /// <summary>
        /// Unary Minus
        /// </summary>
        /// <param name="object1">value being operated on w/ unary minus</param>
        /// <returns>new Liter measurement</returns>
        public static Liter operator -(Liter object1) => new Liter(-object1.Value);

        /// <summary>
        /// Method to get value in System Units
        /// </summary>
        /// <returns>double value in Systems Units</returns>
        public double InSystemUnits() => ConvertToSystemUnit(Value);

        /// <summary>
        /// Method to create new value
        /// </summary>
        /// <param name="newValue">value in this units</param>
        /// <returns>new Liter variable</returns>
        public Liter ReassignClone(double newValue) => new Liter(newValue);

        /// <summary>
        /// Method to Clone Current Value
        /// </summary>
        /// <returns>cloned Liter value</returns>
        public Liter Clone() => new Liter(Value);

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
            // dropped: 1.5 prints as "1.5 L", not "1.500 L". A negative count throws
            // ArgumentOutOfRangeException here, before the check below is reached.
            var defaultOut = $"#0.{new string('#', decimalPlaces)}";
            // Zero places selects "#0", which rounds to a whole number. With 2 places, 1.234
            // prints as "1.23 L". No culture is passed, so the decimal separator follows the
            // current culture, unlike the invariant ToString() above.
            return $"{Value.ToString(decimalPlaces > 0 ? defaultOut : "#0")} {Suffix}";
        }

        /// <summary>
        /// Whatever unit the addend carries, the result is always a Liter.
        /// </summary>
        IUnitizedValue IUnitizedValue.Add(IUnitizedValue addend)
        {
            switch (addend)
            {
                // This case is tested before IAbsolute, so a type implementing both takes the
                // volume path.
                case IVolume _:
                    // Both sides are summed in system units and converted back to litres. For
                    // example, 1 L + 5 dL is 1E-3 + 5E-4 = 1.5E-3, which gives 1.5 L. Dividing by
                    // 0.001 is not exact in binary, so the result can differ from 1.5 in the last
                    // digits.
                    return ReassignClone(ConvertFromSystemUnit(InSystemUnits() + addend.InSystemUnits()));
                case IAbsolute _:
                    // A dimensionless addend is taken as a plain number of litres: 3 L plus an
                    // absolute 2 gives 5 L.
                    return ReassignClone(Value + addend.Value);
                // Any other unit ends here and throws. So does a null addend, because a type
                // pattern never matches null.
                default:
                    throw new Alerts.ArgumentInvalidAlert("Incompatible units.", $"{addend} cannot be added to {this}.");
            }
        }

        /// <summary>
        /// The minuend is always this value, and the result is always a Liter.
        /// </summary>
        IUnitizedValue IUnitizedValue.Subtract(IUnitizedValue subtrahend)
        {
            switch (subtrahend)
            {
                case IVolume _:
                    // The subtraction is done in system units. For example, 1 L − 1000 mm3 is 1E-3
                    // − 1E-6 = 9.99E-4, which gives 0.999 L. The order of the cases matters here
                    // exactly as it does in Add.
                    return ReassignClone(ConvertFromSystemUnit(InSystemUnits() - subtrahend.InSystemUnits()));
                case IAbsolute _:
                    // A dimensionless subtrahend is taken as litres: 5 L minus an absolute 2 gives
                    // 3 L.
                    return ReassignClone(Value - subtrahend.Value);
                // Unrelated units and a null subtrahend both throw here.
                default:
                    throw new Alerts.ArgumentInvalidAlert("Incompatible units.", $"{subtrahend} cannot be subtracted from {this}.");
            }
        }
        /// <summary>
        /// Scaling stays in litres: 4 L × 0.5 gives 2 L.
        /// </summary>
        IUnitizedValue IUnitizedValue.Multiply(double multiplier) => Multiply(multiplier);

        /// <summary>
        /// Double division never throws. 1 L / 0 gives infinity, which IsValid still accepts, while
        /// 0 / 0 gives NaN, which IsValid rejects.
        /// </summary>
        IUnitizedValue IUnitizedValue.Divide(double divisor) => Divide(divisor);

        /// <summary>
        /// Method for Adding to Liter
        /// </summary>
        /// <param name="addend">value to add to current</param>
        /// <returns>new Liter value</returns>
        public Liter Add(Liter addend) =>
            ReassignClone(Value + addend.Value);

        /// <summary>
        /// Method for Subtracting from Liter
        /// </summary>
        /// <param name="subtrahend">value to subtract from current</param>
        /// <returns>Liter value</returns>
        public Liter Subtract(Liter subtrahend) =>
            ReassignClone(Value - subtrahend.Value);

        /// <summary>
        /// Method for Multiplication on Liter
        /// </summary>
        /// <param name="multiplier">value to Multiply from current</param>
        /// <returns>Liter value</returns>
        public Liter Multiply(double multiplier) =>
            ReassignClone(Value * multiplier);

        /// <summary>
        /// Method for Division on Liter
        /// </summary>
        /// <param name="divisor">value to divide from current</param>
        /// <returns>Liter value</returns>
        public Liter Divide(double divisor) =>
            ReassignClone(Value / divisor);

        /// <summary>
        /// Method for Equality Comparison on Liter
        /// </summary>
        /// <param name="testValue">value to test current vs</param>
        /// <returns>true if equal, false if not equal</returns>
        public bool Equals(double testValue) =>
            Precision.AlmostEqual(Value, testValue, Volume.DefaultEpsilon);

        /// <summary>
        /// This relies on the tolerant Equals, so a value within Volume.DefaultEpsilon of testValue
        /// counts as equal and NotEqual returns false. That tolerance is measured in litres.
        /// CompareTo applies the same epsilon to system-unit values, where 1 L is 0.001, so it
        /// treats gaps up to 1000 times wider as equal.
        /// </summary>
        public bool NotEqual(double testValue) => !Equals(testValue);

        /// <summary>
        /// Method for Less Than Comparison to Liter
        /// </summary>
        /// <param name="testValue">value to test current vs</param>
        /// <returns>true if Less Than, false if not Less Than</returns>
        public bool LessThan(double testValue) => Value < testValue;

        /// <summary>
        /// Method for Less Than Or Equality Comparison on Liter
        /// </summary>
        /// <param name="testValue">value to test current vs</param>
        /// <returns>true if Less or Equal, false if not Less and not Equal</returns>
        public bool LessThanOrEqual(double testValue) => LessThan(testValue) || Equals(testValue);

        /// <summary>
        /// Method for Greater Than Comparison on Liter
        /// </summary>
        /// <param name="testValue">value to test current vs</param>
        /// <returns>true if Greater a, false if not Greater than</returns>
        public bool GreaterThan(double testValue) => Value > testValue;

        /// <summary>
        /// Method for Greater Than Or Equality Comparison on Liter
        /// </summary>
        /// <param name="testValue">value to test current vs</param>
        /// <returns>true if Greater Than or Equal, false if not Greater than and not Equal</returns>
        public bool GreaterThanOrEqual(double testValue) => GreaterThan(testValue) || Equals(testValue);

        #region Unit Properties
        /// <summary>
        /// Method for Equality Comparison on Liter
        /// </summary>
        /// <param name="testValue">value to test current vs</param>
        /// <returns>true if equal, false if not equal</returns>
        public bool Equals(Liter testValue) => Equals(testValue.Value);

        /// <summary>
        /// Both sides are already in litres, so their Values are compared directly without
        /// conversion.
        /// </summary>
        public bool NotEqual(Liter testValue) => !Equals(testValue);

        /// <summary>
        /// Method for Less Than Comparison on Liter
        /// </summary>
        /// <param name="testValue">value to test current vs</param>
        /// <returns>true if Less Than, false if not less than</returns>
        public bool LessThan(Liter testValue) => LessThan(testValue.Value);

        /// <summary>
        /// Method for Less Than Or Equality Comparison on Liter
        /// </summary>
        /// <param name="testValue">value to test current vs</param>
        /// <returns>true if Less or Equal, false if not Less and not Equal</returns>
        public bool LessThanOrEqual(Liter testValue) => LessThanOrEqual(testValue.Value);

        /// <summary>
        /// Method for Greater than Comparison on Liter
        /// </summary>
        /// <param name="testValue">value to test current vs</param>
        /// <returns>true if greater, false if not greater</returns>
        public bool GreaterThan(Liter testValue) => GreaterThan(testValue.Value);

        /// <summary>
        /// Method for Greater than or Equality Comparison on Liter
        /// </summary>
        /// <param name="testValue">value to test current vs</param>
        /// <returns>true if Greater than or Equal, false if not Greater than and not Equal</returns>
        public bool GreaterThanOrEqual(Liter testValue) => GreaterThanOrEqual(testValue.Value);
        #endregion

        #region IMeasurement Unit Agnostic Methods
        /// <summary>
        /// Method for Equality Comparison on IMeasurement unit
        /// </summary>
        /// <param name="value">IMeasurement to test current vs</param>
        /// <returns>true if equal, false if not equal</returns>
        public bool Equals(IVolume value) =>
            Equals(Liter.ConvertFromSystemUnit(value.InSystemUnits()));
        /// <summary>
        /// Method for Equality Comparison on IMeasurement unit
        /// </summary>
        /// <param name="value">IMeasurement to test current vs</param>
        /// <returns>true if equal, false if not equal</returns>
        public bool Equals(IUnitizedValue value) =>
            Equals((Liter)ConvertFromSystemUnit(((IVolume)value).InSystemUnits()));

        /// <summary>
        /// The argument must be an IVolume. Any other type throws InvalidCastException, and a null
        /// reference throws once InSystemUnits is called. The argument is first converted into
        /// litres, so 5 dL compares as 0.5 L, and the tolerance then applies in litres.
        /// </summary>
        public bool NotEqual(IUnitizedValue value) => !Equals((Liter)ConvertFromSystemUnit(((IVolume)value).InSystemUnits()));

        /// <summary>
        /// Method for Less Than Comparison on IMeasurement Unit
        /// </summary>
        /// <param name="value">IMeasurement to test current vs</param>
        /// <returns>true if Less than, false if not less than</returns>
        public bool LessThan(IUnitizedValue value) =>
            LessThan((Liter)ConvertFromSystemUnit(((IVolume)value).InSystemUnits()));

        /// <summary>
        /// Method for Less Than Or Equality Comparison on IMeasurement Unit
        /// </summary>
        /// <param name="value">IMeasurement to test current vs</param>
        /// <returns>true if Less or Equal, false if not Less and not Equal</returns>
        public bool LessThanOrEqual(IUnitizedValue value) =>
            LessThanOrEqual((Liter)ConvertFromSystemUnit(((IVolume)value).InSystemUnits()));

        /// <summary>
        /// Method for Greater Than Comparison on IMeasurement Unit
        /// </summary>
        /// <param name="value">IMeasurement to test current vs</param>
        /// <returns>true if Greater than, false if not greater than</returns>
        public bool GreaterThan(IUnitizedValue value) =>
            GreaterThan((Liter)ConvertFromSystemUnit(((IVolume)value).InSystemUnits()));

        /// <summary>
        /// Method for Greater Than Or Equality Comparison on IMeasurement Unit
        /// </summary>
        /// <param name="value">IMeasurement to test current vs</param>
        /// <returns>true if Greater than or Equal, false if not Greater than and not Equal</returns>
        public bool GreaterThanOrEqual(IUnitizedValue value) =>
            GreaterThanOrEqual((Liter)ConvertFromSystemUnit(((IVolume)value).InSystemUnits()));
        #endregion

        #region IComparable Methods
        /// <summary>
        /// Method for CompareTo for IComparable Types
        /// </summary>
        /// <param name="other">Object being compared (Liter)</param>
        /// <returns>result of compare</returns>
        public int CompareTo(object other) => CompareTo((IVolume)other);

        /// <summary>
        /// Method for CompareTo for Liter Types
        /// </summary>
        /// <param name="other">Object being compared (Liter)</param>
        /// <returns>result of compare</returns>
        public int CompareTo(Liter other) => CompareTo((IVolume)other);

        /// <summary>
        /// Method for CompareTo for IMeasurement Types
        /// </summary>
        /// <param name="other">Object being compared (IMeasurement)</param>
        /// <returns>result of compare</returns>
        public int CompareTo(IVolume other) => Precision.CompareTo(InSystemUnits(), other.InSystemUnits(), Volume.DefaultEpsilon);
        #endregion
    }
}
