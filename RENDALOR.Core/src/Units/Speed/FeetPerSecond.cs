using RENDALOR;
using Newtonsoft.Json;
using System;
using System.Globalization;
using System.Runtime.Serialization;
namespace RENDALOR.Units.Speed
{
    /// <summary>
    /// Immutable speed in feet per second. Value is set only in constructors, and every conversion
    /// to another speed type passes through the metres-per-second base produced by
    /// ConvertToSystemUnit.
    /// </summary>
    [DataContract]
    public struct FeetPerSecond : IComparable, IUnitizedValue, ILinearSpeed, IEquatable<ILinearSpeed>, IComparable<ILinearSpeed>, IEquatable<FeetPerSecond>, IComparable<FeetPerSecond>
	{
        
        /// <summary>
        /// One Type object shared by every instance. The speed structs here all report
        /// ILinearSpeed, so this marks compatibility with any speed, not the particular unit.
        /// </summary>
        private static readonly System.Type _categroyType = typeof(ILinearSpeed);
        /// <summary>
        /// Unitized value Constructor
        /// </summary>
        /// <param name="value">Numeric value in the specified unit of measure.</param>
        [JsonConstructor]
        public FeetPerSecond(double value) : this()
	    {
            // The chained this() zero-initialises the struct so the auto-property setter may run;
            // before C# 11 a struct constructor cannot use that setter otherwise. JsonConstructor
            // tells Newtonsoft.Json which of the two constructors to call, and the serialized
            // Value is matched to the value parameter by name.
            Value = value;
        }
        /// <summary>
        /// Convert between unit type Constructor
        /// </summary>
        /// <param name="measurement">Value of any unit of measure that inherits from ILinearSpeed.</param>
        public FeetPerSecond(ILinearSpeed measurement) : this()
	    {
            // Goes through metres per second: a 36 km/h argument gives 10 m/s, then 10 / 0.3048 ≈
            // 32.81 ft/s. A null argument fails at InSystemUnits.
            Value = ConvertFromSystemUnit(measurement.InSystemUnits());
        }
        /// <summary>
        /// Numerical value in the set Unit of Measure of the Unitized Value.
        /// </summary>
        [DataMember]
        public double Value {get; private set;}
        /// <summary>
        /// Unit of Measure suffix associated with the Unitized Value.
        /// </summary>
        public static string Suffix
        { get { return "ft/s"; } }
        string IUnitizedValue.Suffix 
        { get { return Suffix; } }
        
        /// <summary>
        /// Whether the numeric value of the Unitized Value is the result of a valid calculation.
        /// </summary>
        public bool IsValid
        {
            // Only NaN counts as invalid. An infinite Value, such as the result of dividing a
            // non-zero value by zero, still reports true.
            get{ return !double.IsNaN(Value); }
        }
        
        /// <summary>The unit system of the Unitized Value.</summary>
        public Type CategoryType
        {
            get { return _categroyType; }
        }
        
        /// <summary>Convert numeric value in current Unit of Measure instance to magnitude of the system unit of measure.</summary>
		/// <param name="value">Numeric value in the Unit of Measure instance type.</param>
        /// <return>Numeric value converted to the system unit of measure.</return>
        public static double ConvertToSystemUnit(double value)
        {
            // 0.3048 m per foot, so the system unit is m/s: 10 ft/s gives 3.048.
            return value * 0.3048;

        }
        /// <summary>Convert numeric value in system of the system unit of measure magnitude to the magnitude of the Unit of Measure instance.</summary>
        /// <param name="value">Numeric value in the system unit of measure.</param>
        /// <return>Numeric value in the Unit of Measure instance type.</return>
        public static double ConvertFromSystemUnit(double value)
        {
            // Inverse of ConvertToSystemUnit: 3.048 m/s gives 10 ft/s. Both methods must use the
            // same factor, or a round trip stops returning the starting value up to rounding.
            return value /  0.3048;
        }
        #region "Conversions"
        
		/// <summary>Convert numeric value in current Unit of Measure instance to magnitude of the system unit of measure.</summary>
		/// <param name="value">Numeric value in the Unit of Measure instance type.</param>
        /// <return>Numeric value converted to the system unit of measure.</return>
        public double ConvertToSystemUnitFromInstance(double value)
        {
            return ConvertToSystemUnit(value);
        }
        /// <summary>Convert numeric value in system of the system unit of measure magnitude to the magnitude of the Unit of Measure instance.</summary>
        /// <param name="value">Numeric value in the system unit of measure.</param>
        /// <return>Numeric value in the Unit of Measure instance type.</return>
        public double ConvertFromSystemUnitFromInstance(double value)
        {
            return ConvertFromSystemUnit(value);
        }
        #endregion
        #region "Operators"
        
        /// <summary>Implicit conversion from double for value types only.<returns>value(double) as FeetPerSecond</returns></summary>
        public static implicit operator FeetPerSecond(double number)
        {
             // Lets a bare number stand for ft/s. The IUnitizedValue comparisons below rely on it
             // for their casts from double.
             return new FeetPerSecond(number);
        }

        /// <summary>Conversion of ft/s value to mm/s</summary>
        public static explicit operator MillimetrePerSecond(FeetPerSecond measurement)
        { return new MillimetrePerSecond(MillimetrePerSecond.ConvertFromSystemUnit(measurement.InSystemUnits())); }
        /// <summary>Conversion of ft/s value to cm/s</summary>
        public static explicit operator CentimetrePerSecond(FeetPerSecond measurement)
        { return new CentimetrePerSecond(CentimetrePerSecond.ConvertFromSystemUnit(measurement.InSystemUnits())); }
        /// <summary>Conversion of ft/s value to m/s</summary>
        public static explicit operator MeterPerSecond(FeetPerSecond measurement)
        { return new MeterPerSecond(MeterPerSecond.ConvertFromSystemUnit(measurement.InSystemUnits())); }
        /// <summary>Conversion of ft/s value to inch/s</summary>
        public static explicit operator inch_s(FeetPerSecond measurement)
        { return new inch_s(inch_s.ConvertFromSystemUnit(measurement.InSystemUnits())); }
        /// <summary>Conversion of ft/s value to mm/min</summary>
        public static explicit operator mm_min(FeetPerSecond measurement)
        { return new mm_min(mm_min.ConvertFromSystemUnit(measurement.InSystemUnits())); }
        /// <summary>Conversion of ft/s value to kph</summary>
        public static explicit operator KilometresPerHour(FeetPerSecond measurement)
        { return new KilometresPerHour(KilometresPerHour.ConvertFromSystemUnit(measurement.InSystemUnits())); }
        /// <summary>Conversion of ft/s value to mph</summary>
        public static explicit operator MilesPerHour(FeetPerSecond measurement)
        { return new MilesPerHour(MilesPerHour.ConvertFromSystemUnit(measurement.InSystemUnits())); }
        #endregion
        // unary operations don't modify entity 
        
        /// <summary>Unary plus FeetPerSecond operator.</summary>
        public static FeetPerSecond operator +(FeetPerSecond object1)
        {
           // Returning the parameter hands back a copy, because FeetPerSecond is a struct.
           return object1;
        }
        
        /// <summary>Unary negation FeetPerSecond operator.</summary>
        public static FeetPerSecond operator -(FeetPerSecond object1)
        {
           return new FeetPerSecond(-object1.Value);
        }
        /// <summary>Convert unitized value to the base system unit of measure represented as a numeric value.</summary>
        /// <returns>Numeric value converted to the system unit of measure</returns>
        public double InSystemUnits()
        {
            return ConvertToSystemUnit(Value); 
        }
        /// <summary>Reassign the numerical value of a unit-based value to FeetPerSecond.</summary>
        /// <param name="newValue">Numerical value to assign to the entity.</param>
        /// <returns>Entity with reassigned value.</returns>
        public FeetPerSecond ReassignClone(double newValue)
        {
            // Builds a new value. This instance is unchanged, because Value has no setter outside
            // the constructors.
            return new FeetPerSecond(newValue);
        }

        /// <summary>Clones a unit-based value without changing its numeric value.</summary>
        /// <returns>Cloned entity with the same numeric value..</returns>
        public FeetPerSecond Clone()
        {
            return new FeetPerSecond(Value);
        }
        /// <summary>
        /// Explicit interface members box the struct result into IUnitizedValue.
        /// </summary>
        IUnitizedValue IUnitizedValue.ReassignClone(double newValue)
        { return ReassignClone(newValue); }

        IUnitizedValue IUnitizedValue.Clone()
        { return Clone(); }

        /// <summary>Display the numeric value of the unitized value as a formatted string</summary>
        public override string ToString()
        {
            // Invariant culture gives a dot separator on every machine, e.g. "1.5 ft/s".
            return Value.ToString(CultureInfo.InvariantCulture) + " " + Suffix;
        }
        /// <summary>Display the numeric value of the unitized value as a formatted string with a specified number of decimal points.</summary>
        /// <param name="decimalPlaces">Number of location to the right of the decimal point to include in the string.</param>
        public string ToString(int decimalPlaces)
        {
            // Unlike ToString(), this uses the current culture, so the separator may be a comma.
            // The '#' digits drop trailing zeros: 2.5 with 3 places gives "2.5 ft/s". Zero or
            // negative places give a whole number: 2.6 gives "3 ft/s".
            return Value.ToString(decimalPlaces > 0 ? "#0." + new string('#', decimalPlaces) : "#0") + " " + Suffix;
        }
        /// <summary>Mathematic addition.</summary>
        /// <returns>The result of the addition operation in the entity's unit of measure.</returns>
        IUnitizedValue IUnitizedValue.Add(IUnitizedValue addend)
        {
            // A speed addend is combined in m/s: 1 ft/s + 36 km/h = (0.3048 + 10) / 0.3048 ≈ 33.81
            // ft/s. An IAbsolute addend is added as a raw number in ft/s. Anything else, including
            // null, fails both tests and throws ArgumentInvalidAlert. A type that implements both
            // interfaces takes the speed branch, because it is tested first.
            if(addend is ILinearSpeed)
                return ReassignClone(ConvertFromSystemUnit(InSystemUnits() + addend.InSystemUnits()));
            else if(addend is Units.Absolute.IAbsolute)
                return ReassignClone(Value + addend.Value);
            else
                throw new Alerts.ArgumentInvalidAlert("Incompatible units.", string.Format("{0} cannot be added to {1}.", addend, this));
        }
        /// <summary>Mathematic subtraction.</summary>
        /// <returns>The result of the subtraction operation in the entity's unit of measure.</returns>
        IUnitizedValue IUnitizedValue.Subtract(IUnitizedValue subtrahend)
        {
            // Same rules as Add: 40 ft/s minus 36 km/h = (12.192 - 10) / 0.3048 ≈ 7.19 ft/s.
            if(subtrahend is ILinearSpeed)
                return ReassignClone(ConvertFromSystemUnit(InSystemUnits() - subtrahend.InSystemUnits()));
            else if(subtrahend is Units.Absolute.IAbsolute)
                return ReassignClone(Value - subtrahend.Value);
            else
                throw new Alerts.ArgumentInvalidAlert("Incompatible units.", string.Format("{0} cannot be subtracted from {1}.", subtrahend, this));
        }

        IUnitizedValue IUnitizedValue.Multiply(double multiplier)
        { return Multiply(multiplier); }
        
        IUnitizedValue IUnitizedValue.Divide(double divisor)
        { return Divide(divisor); }
        /// <summary>Mathematic addition.</summary>
        /// <param name="addend">addend operand</param>
        /// <returns>The result of the addition operation in the entity's unit of measure.</returns>
        public FeetPerSecond Add(FeetPerSecond addend)
        {
            // No conversion: both operands are already in ft/s.
            return ReassignClone(Value + addend.Value);
        }
        /// <summary>Mathematic subtraction.</summary>
        /// <param name="subtrahend">subtrahend operand</param>
        /// <returns>The result of the subtraction operation in the entity's unit of measure.</returns>
        public FeetPerSecond Subtract(FeetPerSecond subtrahend)
        {
            return ReassignClone(Value - subtrahend.Value);
        }
        /// <summary>Mathematic multiplication.</summary>
        /// <param name="multiplier">multiplier operand</param>
        /// <returns>The result of the multiplication operation in the entity's unit of measure.</returns>
        public FeetPerSecond Multiply(double multiplier)
        {
            return ReassignClone(Value * multiplier);
        }
        /// <summary>Mathematic division.</summary>
        /// <param name="divisor">divisor operand</param>
        /// <returns>The result of the division operation in the entity's unit of measure.</returns>
        public FeetPerSecond Divide(double divisor)
        {
            // A zero divisor gives infinity, or NaN when Value is also zero. No exception is
            // thrown.
            return ReassignClone(Value / divisor);
        }
        #region IUnitizedValue Specific Implementations
        /// <summary>Equals by value.</summary>
        /// <param name="testValue">Value to test equality with.</param>
        public bool Equals(double testValue)
        {
            // Absolute tolerance of LinearSpeed.DefaultEpsilon, measured in ft/s. CompareTo
            // applies the same epsilon in m/s, which is about 3.28 times wider in ft/s, so the two
            // can disagree near the boundary.
            return MathNet.Numerics.Precision.AlmostEqual(Value, testValue, LinearSpeed.DefaultEpsilon);
        }
        
        /// <summary>Not Equals by value.</summary>
        /// <param name="testValue">Value to test inequality with.</param>
        public bool NotEqual(double testValue)
        {
            return !Equals(testValue);
        }
        
        /// <summary>Less Than by value.</summary>
        /// <param name="testValue">Value to test comparison with.</param>
        public bool LessThan(double testValue)
        {
            // Strict and without tolerance, so LessThan and Equals can both be true for values
            // closer than the epsilon.
            return Value < testValue;
        }
        
        /// <summary>Less Than or Equal To by value.</summary>
        /// <param name="testValue">Value to test comparison with.</param>
        public bool LessThanOrEqual(double testValue)
        {
            // The tolerant Equals widens the strict test: values up to epsilon above testValue
            // also pass.
            return LessThan(testValue) || Equals(testValue);
        }
        
        /// <summary>Greater Than by value.</summary>
        /// <param name="testValue">Value to test comparison with.</param>
        public bool GreaterThan(double testValue)
        {
            return Value > testValue;
        }
        
        /// <summary>Greater Than or Equal To by value.</summary>
        /// <param name="testValue">Value to test comparison with.</param>
        public bool GreaterThanOrEqual(double testValue)
        {
            // Mirrors LessThanOrEqual: values up to epsilon below testValue also pass.
            return GreaterThan(testValue) || Equals(testValue);
        }
        
        /// <summary>Equals test with another entity.</summary>
        /// <param name="testValue">Entity to test equality with.</param>
        public bool Equals(FeetPerSecond testValue)
        { return Equals(testValue.Value); }
        
        /// <summary>Not Equals test with another entity.</summary>
        /// <param name="testValue">Entity to test inequality with.</param>
        public bool NotEqual(FeetPerSecond testValue)
        { return !Equals(testValue); }
        
        /// <summary>Less Than test with another entity.</summary>
        /// <param name="testValue">Entity to test inequality with.</param>
        public bool LessThan(FeetPerSecond testValue)
        { return LessThan(testValue.Value); }
        
        /// <summary>Less Than or Equal To test with another entity.</summary>
        /// <param name="testValue">Entity to test inequality with.</param>
        public bool LessThanOrEqual(FeetPerSecond testValue)
        { return LessThanOrEqual(testValue.Value); }
        
        /// <summary>Greater Than test with another entity.</summary>
        /// <param name="testValue">Entity to test inequality with.</param>
        public bool GreaterThan(FeetPerSecond testValue)
        { return GreaterThan(testValue.Value); }
        
        /// <summary>Greater Than or Equal To test with another entity.</summary>
        /// <param name="testValue">Entity to test inequality with.</param>
        public bool GreaterThanOrEqual(FeetPerSecond testValue)
        { return GreaterThanOrEqual(testValue.Value); }
        
        /// <summary>Equals to a compatible unitized value.</summary>
        public bool Equals(ILinearSpeed value)
        {
            // The argument is first expressed in ft/s, so the tolerance is in ft/s whatever its
            // original unit.
            return Equals(ConvertFromSystemUnit(value.InSystemUnits()));
        }
        
        /// <summary>Equals to a compatible unitized value.</summary>
        public bool Equals(IUnitizedValue value)
        {
            // The cast throws InvalidCastException for a value that is not a speed. A null value
            // gets past the cast and fails at InSystemUnits.
            return Equals((FeetPerSecond)ConvertFromSystemUnit(((ILinearSpeed)value).InSystemUnits()));
        }
        
        /// <summary>Not equal to a compatible unitized value.</summary>
        public bool NotEqual(IUnitizedValue value)
        {
            return !Equals((FeetPerSecond)ConvertFromSystemUnit(((ILinearSpeed)value).InSystemUnits()));
        }
        
        /// <summary>Less than a compatible unitized value.</summary>
        public bool LessThan(IUnitizedValue value)
        {
            return LessThan((FeetPerSecond)ConvertFromSystemUnit(((ILinearSpeed)value).InSystemUnits()));
        }
        
        /// <summary>Less than or equal to a compatible unitized value.</summary>
        public bool LessThanOrEqual(IUnitizedValue value)
        {
            return LessThanOrEqual((FeetPerSecond)ConvertFromSystemUnit(((ILinearSpeed)value).InSystemUnits()));
        }
        
        /// <summary>Greater than a compatible unitized value.</summary>
        public bool GreaterThan(IUnitizedValue value)
        {
            return GreaterThan((FeetPerSecond)ConvertFromSystemUnit(((ILinearSpeed)value).InSystemUnits()));
        }
        
        /// <summary>Greater than or equal to a compatible unitized value.</summary>
        public bool GreaterThanOrEqual(IUnitizedValue value)
        {
            return GreaterThanOrEqual((FeetPerSecond)ConvertFromSystemUnit(((ILinearSpeed)value).InSystemUnits()));
        }
        #endregion
        #region IComparable

        /// <summary>Compares current instance to another type of comparble object.</summary>
        public int CompareTo(object other)
        {
            // Same casting rule as above: a non-speed object throws InvalidCastException, and null
            // fails at InSystemUnits.
            return CompareTo((ILinearSpeed)other);
        }

        /// <summary>Compares current instance to itself.</summary>
        public int CompareTo(FeetPerSecond other)
        {
            // Casting to the interface boxes other, so the comparison uses the m/s path below.
            return CompareTo((ILinearSpeed)other);
        }

        /// <summary>Compares current instance to compatible value.</summary>
        public int CompareTo(ILinearSpeed other)
        {
            // Returns 0 when the two m/s values lie within LinearSpeed.DefaultEpsilon of each
            // other; otherwise the sign follows their order.
            return MathNet.Numerics.Precision.CompareTo(this.InSystemUnits(), other.InSystemUnits(),LinearSpeed.DefaultEpsilon);
        }
        #endregion

    }
}
