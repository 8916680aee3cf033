using RENDALOR;
using Newtonsoft.Json;
using System;
using System.Globalization;
using System.Runtime.Serialization;
namespace RENDALOR.Units.Speed
{
    /// <summary>
    /// Immutable speed in millimetres per minute. Value is set only in constructors, and
    /// conversions to other speed types pass through the metres-per-second base produced by
    /// ConvertToSystemUnit.
    /// </summary>
    [DataContract]
    public struct mm_min : IComparable, IUnitizedValue, ILinearSpeed, IEquatable<ILinearSpeed>, IComparable<ILinearSpeed>, IEquatable<mm_min>, IComparable<mm_min>
	{
        
        /// <summary>
        /// Shared across instances. The speed structs here all report ILinearSpeed, so this marks
        /// compatibility with any speed, not mm/min itself.
        /// </summary>
        private static readonly System.Type _categroyType = typeof(ILinearSpeed);
        /// <summary>
        /// Unitized value Constructor
        /// </summary>
        /// <param name="value">Numeric value in the specified unit of measure.</param>
        [JsonConstructor]
        public mm_min(double value) : this()
	    {
            // this() zero-initialises the struct so the auto-property setter may run; before C# 11
            // a struct constructor cannot use that setter otherwise. JsonConstructor picks this
            // overload for Newtonsoft.Json, and the serialized Value is matched to the value
            // parameter by name.
            Value = value;
        }
        /// <summary>
        /// Convert between unit type Constructor
        /// </summary>
        /// <param name="measurement">Value of any unit of measure that inherits from ILinearSpeed.</param>
        public mm_min(ILinearSpeed measurement) : this()
	    {
            // Goes through m/s: 36 km/h gives 10 m/s, then 10 / 1.6666666666666e-05 ≈ 600000
            // mm/min. A null argument fails at InSystemUnits.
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
        { get { return "mm/min"; } }
        string IUnitizedValue.Suffix 
        { get { return Suffix; } }
        
        /// <summary>
        /// Whether the numeric value of the Unitized Value is the result of a valid calculation.
        /// </summary>
        public bool IsValid
        {
            // Only NaN is treated as invalid. Infinity from a zero divisor still reports true.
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
            // One sixty-thousandth of a metre per second per mm/min: 60000 mm/min gives about 1
            // m/s.
            return value * 1.6666666666666e-05;

        }
        /// <summary>Convert numeric value in system of the system unit of measure magnitude to the magnitude of the Unit of Measure instance.</summary>
        /// <param name="value">Numeric value in the system unit of measure.</param>
        /// <return>Numeric value in the Unit of Measure instance type.</return>
        public static double ConvertFromSystemUnit(double value)
        {
            // Must divide by the same factor ConvertToSystemUnit multiplies by, so a round trip
            // returns the starting value up to rounding. 1 m/s gives about 60000 mm/min.
            return value /  1.6666666666666e-05;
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
        
        /// <summary>Implicit conversion from double for value types only.<returns>value(double) as mm_min</returns></summary>
        public static implicit operator mm_min(double number)
        {
             // Lets a bare number stand for mm/min. The IUnitizedValue comparisons below use it
             // for their casts from double.
             return new mm_min(number);
        }

        /// <summary>Conversion of mm/min value to mm/s</summary>
        public static explicit operator MillimetrePerSecond(mm_min measurement)
        { return new MillimetrePerSecond(MillimetrePerSecond.ConvertFromSystemUnit(measurement.InSystemUnits())); }
        /// <summary>Conversion of mm/min value to cm/s</summary>
        public static explicit operator CentimetrePerSecond(mm_min measurement)
        { return new CentimetrePerSecond(CentimetrePerSecond.ConvertFromSystemUnit(measurement.InSystemUnits())); }
        /// <summary>Conversion of mm/min value to m/s</summary>
        public static explicit operator MeterPerSecond(mm_min measurement)
        { return new MeterPerSecond(MeterPerSecond.ConvertFromSystemUnit(measurement.InSystemUnits())); }
        /// <summary>Conversion of mm/min value to inch/s</summary>
        public static explicit operator inch_s(mm_min measurement)
        { return new inch_s(inch_s.ConvertFromSystemUnit(measurement.InSystemUnits())); }
        /// <summary>Conversion of mm/min value to ft/s</summary>
        public static explicit operator FeetPerSecond(mm_min measurement)
        { return new FeetPerSecond(FeetPerSecond.ConvertFromSystemUnit(measurement.InSystemUnits())); }
        /// <summary>Conversion of mm/min value to kph</summary>
        public static explicit operator KilometresPerHour(mm_min measurement)
        { return new KilometresPerHour(KilometresPerHour.ConvertFromSystemUnit(measurement.InSystemUnits())); }
        /// <summary>Conversion of mm/min value to mph</summary>
        public static explicit operator MilesPerHour(mm_min measurement)
        { return new MilesPerHour(MilesPerHour.ConvertFromSystemUnit(measurement.InSystemUnits())); }
        #endregion
        // unary operations don't modify entity 
        
        /// <summary>Unary plus mm_min operator.</summary>
        public static mm_min operator +(mm_min object1)
        {
           // The struct parameter is already a copy, so returning it leaves the caller's value
           // untouched.
           return object1;
        }
        
        /// <summary>Unary negation mm_min operator.</summary>
        public static mm_min operator -(mm_min object1)
        {
           return new mm_min(-object1.Value);
        }
        /// <summary>Convert unitized value to the base system unit of measure represented as a numeric value.</summary>
        /// <returns>Numeric value converted to the system unit of measure</returns>
        public double InSystemUnits()
        {
            return ConvertToSystemUnit(Value); 
        }
        /// <summary>Reassign the numerical value of a unit-based value to mm_min.</summary>
        /// <param name="newValue">Numerical value to assign to the entity.</param>
        /// <returns>Entity with reassigned value.</returns>
        public mm_min ReassignClone(double newValue)
        {
            // New value each time. Value has no setter outside the constructors, so the original
            // never changes.
            return new mm_min(newValue);
        }

        /// <summary>Clones a unit-based value without changing its numeric value.</summary>
        /// <returns>Cloned entity with the same numeric value..</returns>
        public mm_min Clone()
        {
            return new mm_min(Value);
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
            // Invariant culture keeps a dot separator on every machine, e.g. "1500.5 mm/min".
            return Value.ToString(CultureInfo.InvariantCulture) + " " + Suffix;
        }
        /// <summary>Display the numeric value of the unitized value as a formatted string with a specified number of decimal points.</summary>
        /// <param name="decimalPlaces">Number of location to the right of the decimal point to include in the string.</param>
        public string ToString(int decimalPlaces)
        {
            // Uses the current culture, unlike ToString(), so the separator may be a comma.
            // Trailing zeros are dropped: 1500.27 with 1 place gives "1500.3 mm/min". Zero or
            // negative places round to a whole number: 1500.7 gives "1501 mm/min".
            return Value.ToString(decimalPlaces > 0 ? "#0." + new string('#', decimalPlaces) : "#0") + " " + Suffix;
        }
        /// <summary>Mathematic addition.</summary>
        /// <returns>The result of the addition operation in the entity's unit of measure.</returns>
        IUnitizedValue IUnitizedValue.Add(IUnitizedValue addend)
        {
            // A speed addend is combined in m/s: 60000 mm/min + 1 ft/s ≈ (1 + 0.3048) m/s ≈ 78288
            // mm/min. An IAbsolute addend is added as a raw mm/min number. Anything else, null
            // included, throws ArgumentInvalidAlert. The speed test runs first, so a type
            // implementing both interfaces is treated as a speed.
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
            // Same rules as Add: 60000 mm/min minus 36 km/h ≈ (1 - 10) m/s ≈ -540000 mm/min.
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
        public mm_min Add(mm_min addend)
        {
            // Both operands are already mm/min, so the raw values are added.
            return ReassignClone(Value + addend.Value);
        }
        /// <summary>Mathematic subtraction.</summary>
        /// <param name="subtrahend">subtrahend operand</param>
        /// <returns>The result of the subtraction operation in the entity's unit of measure.</returns>
        public mm_min Subtract(mm_min subtrahend)
        {
            return ReassignClone(Value - subtrahend.Value);
        }
        /// <summary>Mathematic multiplication.</summary>
        /// <param name="multiplier">multiplier operand</param>
        /// <returns>The result of the multiplication operation in the entity's unit of measure.</returns>
        public mm_min Multiply(double multiplier)
        {
            return ReassignClone(Value * multiplier);
        }
        /// <summary>Mathematic division.</summary>
        /// <param name="divisor">divisor operand</param>
        /// <returns>The result of the division operation in the entity's unit of measure.</returns>
        public mm_min Divide(double divisor)
        {
            // Division by zero yields infinity, or NaN for zero over zero. It never throws.
            return ReassignClone(Value / divisor);
        }
        #region IUnitizedValue Specific Implementations
        /// <summary>Equals by value.</summary>
        /// <param name="testValue">Value to test equality with.</param>
        public bool Equals(double testValue)
        {
            // Absolute tolerance of LinearSpeed.DefaultEpsilon in mm/min. CompareTo uses the same
            // epsilon in m/s, which is 60000 times wider in mm/min, so Equals can be false while
            // CompareTo returns 0.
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
            // Strict with no tolerance, so LessThan and Equals may both hold for values nearer
            // than the epsilon.
            return Value < testValue;
        }
        
        /// <summary>Less Than or Equal To by value.</summary>
        /// <param name="testValue">Value to test comparison with.</param>
        public bool LessThanOrEqual(double testValue)
        {
            // Equals adds the tolerance band: values up to epsilon above testValue also pass.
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
        public bool Equals(mm_min testValue)
        { return Equals(testValue.Value); }
        
        /// <summary>Not Equals test with another entity.</summary>
        /// <param name="testValue">Entity to test inequality with.</param>
        public bool NotEqual(mm_min testValue)
        { return !Equals(testValue); }
        
        /// <summary>Less Than test with another entity.</summary>
        /// <param name="testValue">Entity to test inequality with.</param>
        public bool LessThan(mm_min testValue)
        { return LessThan(testValue.Value); }
        
        /// <summary>Less Than or Equal To test with another entity.</summary>
        /// <param name="testValue">Entity to test inequality with.</param>
        public bool LessThanOrEqual(mm_min testValue)
        { return LessThanOrEqual(testValue.Value); }
        
        /// <summary>Greater Than test with another entity.</summary>
        /// <param name="testValue">Entity to test inequality with.</param>
        public bool GreaterThan(mm_min testValue)
        { return GreaterThan(testValue.Value); }
        
        /// <summary>Greater Than or Equal To test with another entity.</summary>
        /// <param name="testValue">Entity to test inequality with.</param>
        public bool GreaterThanOrEqual(mm_min testValue)
        { return GreaterThanOrEqual(testValue.Value); }
        
        /// <summary>Equals to a compatible unitized value.</summary>
        public bool Equals(ILinearSpeed value)
        {
            // Converts the argument to mm/min first, so the tolerance is always in mm/min.
            return Equals(ConvertFromSystemUnit(value.InSystemUnits()));
        }
        
        /// <summary>Equals to a compatible unitized value.</summary>
        public bool Equals(IUnitizedValue value)
        {
            // The cast throws InvalidCastException for a value that is not a speed. A null value
            // passes the cast and then fails at InSystemUnits.
            return Equals((mm_min)ConvertFromSystemUnit(((ILinearSpeed)value).InSystemUnits()));
        }
        
        /// <summary>Not equal to a compatible unitized value.</summary>
        public bool NotEqual(IUnitizedValue value)
        {
            return !Equals((mm_min)ConvertFromSystemUnit(((ILinearSpeed)value).InSystemUnits()));
        }
        
        /// <summary>Less than a compatible unitized value.</summary>
        public bool LessThan(IUnitizedValue value)
        {
            return LessThan((mm_min)ConvertFromSystemUnit(((ILinearSpeed)value).InSystemUnits()));
        }
        
        /// <summary>Less than or equal to a compatible unitized value.</summary>
        public bool LessThanOrEqual(IUnitizedValue value)
        {
            return LessThanOrEqual((mm_min)ConvertFromSystemUnit(((ILinearSpeed)value).InSystemUnits()));
        }
        
        /// <summary>Greater than a compatible unitized value.</summary>
        public bool GreaterThan(IUnitizedValue value)
        {
            return GreaterThan((mm_min)ConvertFromSystemUnit(((ILinearSpeed)value).InSystemUnits()));
        }
        
        /// <summary>Greater than or equal to a compatible unitized value.</summary>
        public bool GreaterThanOrEqual(IUnitizedValue value)
        {
            return GreaterThanOrEqual((mm_min)ConvertFromSystemUnit(((ILinearSpeed)value).InSystemUnits()));
        }
        #endregion
        #region IComparable

        /// <summary>Compares current instance to another type of comparble object.</summary>
        public int CompareTo(object other)
        {
            // Same as above: a non-speed object throws InvalidCastException, and null fails at
            // InSystemUnits.
            return CompareTo((ILinearSpeed)other);
        }

        /// <summary>Compares current instance to itself.</summary>
        public int CompareTo(mm_min other)
        {
            // The interface cast boxes other and routes it to the m/s comparison.
            return CompareTo((ILinearSpeed)other);
        }

        /// <summary>Compares current instance to compatible value.</summary>
        public int CompareTo(ILinearSpeed other)
        {
            // 0 when the two m/s values are within LinearSpeed.DefaultEpsilon; otherwise the sign
            // follows their order.
            return MathNet.Numerics.Precision.CompareTo(this.InSystemUnits(), other.InSystemUnits(),LinearSpeed.DefaultEpsilon);
        }
        #endregion

    }
}
