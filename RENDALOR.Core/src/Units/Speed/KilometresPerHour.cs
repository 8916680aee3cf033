using RENDALOR;
using Newtonsoft.Json;
using System;
using System.Globalization;
using System.Runtime.Serialization;
namespace RENDALOR.Units.Speed
{
    /// <summary>
    /// Immutable speed in kilometres per hour. Value is only written by constructors, and
    /// conversions to other speed types pass through the metres-per-second base produced by
    /// ConvertToSystemUnit.
    /// </summary>
    [DataContract]
    public struct KilometresPerHour : IComparable, IUnitizedValue, ILinearSpeed, IEquatable<ILinearSpeed>, IComparable<ILinearSpeed>, IEquatable<KilometresPerHour>, IComparable<KilometresPerHour>
	{
        
        /// <summary>
        /// One static Type for all instances. The speed structs here all report ILinearSpeed, so
        /// this states the speed category, not km/h itself.
        /// </summary>
        private static readonly System.Type _categroyType = typeof(ILinearSpeed);
        /// <summary>
        /// Unitized value Constructor
        /// </summary>
        /// <param name="value">Numeric value in the specified unit of measure.</param>
        [JsonConstructor]
        public KilometresPerHour(double value) : this()
	    {
            // this() zero-initialises the struct first; before C# 11 a struct constructor may not
            // call the auto-property setter otherwise. JsonConstructor selects this overload for
            // Newtonsoft.Json, which fills value from the serialized Value by name.
            Value = value;
        }
        /// <summary>
        /// Convert between unit type Constructor
        /// </summary>
        /// <param name="measurement">Value of any unit of measure that inherits from ILinearSpeed.</param>
        public KilometresPerHour(ILinearSpeed measurement) : this()
	    {
            // Through m/s: 10 ft/s gives 3.048 m/s, then 3.048 / 0.2777777777777778 = 10.9728
            // km/h. A null argument fails at InSystemUnits.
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
        { get { return "km/h"; } }
        string IUnitizedValue.Suffix 
        { get { return Suffix; } }
        
        /// <summary>
        /// Whether the numeric value of the Unitized Value is the result of a valid calculation.
        /// </summary>
        public bool IsValid
        {
            // NaN is the only invalid state. An infinite Value from a zero divisor still counts as
            // valid.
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
            // 1000 m over 3600 s: 36 km/h gives 10 m/s.
            return value * 0.2777777777777778;

        }
        /// <summary>Convert numeric value in system of the system unit of measure magnitude to the magnitude of the Unit of Measure instance.</summary>
        /// <param name="value">Numeric value in the system unit of measure.</param>
        /// <return>Numeric value in the Unit of Measure instance type.</return>
        public static double ConvertFromSystemUnit(double value)
        {
            // Same factor as ConvertToSystemUnit, so a round trip returns the starting value up to
            // rounding. 10 m/s gives 36 km/h.
            return value /  0.2777777777777778;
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
        
        /// <summary>Implicit conversion from double for value types only.<returns>value(double) as KilometresPerHour</returns></summary>
        public static implicit operator KilometresPerHour(double number)
        {
             // Lets a plain number stand for km/h. The IUnitizedValue comparisons below cast
             // through it.
             return new KilometresPerHour(number);
        }

        /// <summary>Conversion of kph value to mm/s</summary>
        public static explicit operator MillimetrePerSecond(KilometresPerHour measurement)
        { return new MillimetrePerSecond(MillimetrePerSecond.ConvertFromSystemUnit(measurement.InSystemUnits())); }
        /// <summary>Conversion of kph value to cm/s</summary>
        public static explicit operator CentimetrePerSecond(KilometresPerHour measurement)
        { return new CentimetrePerSecond(CentimetrePerSecond.ConvertFromSystemUnit(measurement.InSystemUnits())); }
        /// <summary>Conversion of kph value to m/s</summary>
        public static explicit operator MeterPerSecond(KilometresPerHour measurement)
        { return new MeterPerSecond(MeterPerSecond.ConvertFromSystemUnit(measurement.InSystemUnits())); }
        /// <summary>Conversion of kph value to inch/s</summary>
        public static explicit operator inch_s(KilometresPerHour measurement)
        { return new inch_s(inch_s.ConvertFromSystemUnit(measurement.InSystemUnits())); }
        /// <summary>Conversion of kph value to ft/s</summary>
        public static explicit operator FeetPerSecond(KilometresPerHour measurement)
        { return new FeetPerSecond(FeetPerSecond.ConvertFromSystemUnit(measurement.InSystemUnits())); }
        /// <summary>Conversion of kph value to mm/min</summary>
        public static explicit operator mm_min(KilometresPerHour measurement)
        { return new mm_min(mm_min.ConvertFromSystemUnit(measurement.InSystemUnits())); }
        /// <summary>Conversion of kph value to mph</summary>
        public static explicit operator MilesPerHour(KilometresPerHour measurement)
        { return new MilesPerHour(MilesPerHour.ConvertFromSystemUnit(measurement.InSystemUnits())); }
        #endregion
        // unary operations don't modify entity 
        
        /// <summary>Unary plus KilometresPerHour operator.</summary>
        public static KilometresPerHour operator +(KilometresPerHour object1)
        {
           // A struct parameter is a copy already, so returning it cannot affect the caller's
           // value.
           return object1;
        }
        
        /// <summary>Unary negation KilometresPerHour operator.</summary>
        public static KilometresPerHour operator -(KilometresPerHour object1)
        {
           return new KilometresPerHour(-object1.Value);
        }
        /// <summary>Convert unitized value to the base system unit of measure represented as a numeric value.</summary>
        /// <returns>Numeric value converted to the system unit of measure</returns>
        public double InSystemUnits()
        {
            return ConvertToSystemUnit(Value); 
        }
        /// <summary>Reassign the numerical value of a unit-based value to KilometresPerHour.</summary>
        /// <param name="newValue">Numerical value to assign to the entity.</param>
        /// <returns>Entity with reassigned value.</returns>
        public KilometresPerHour ReassignClone(double newValue)
        {
            // Always a new value. Value has no setter outside the constructors, so this instance
            // stays as it was.
            return new KilometresPerHour(newValue);
        }

        /// <summary>Clones a unit-based value without changing its numeric value.</summary>
        /// <returns>Cloned entity with the same numeric value..</returns>
        public KilometresPerHour Clone()
        {
            return new KilometresPerHour(Value);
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
            // Invariant culture keeps the dot separator on every machine, e.g. "36.5 km/h".
            return Value.ToString(CultureInfo.InvariantCulture) + " " + Suffix;
        }
        /// <summary>Display the numeric value of the unitized value as a formatted string with a specified number of decimal points.</summary>
        /// <param name="decimalPlaces">Number of location to the right of the decimal point to include in the string.</param>
        public string ToString(int decimalPlaces)
        {
            // Uses the current culture, unlike ToString(), so a comma separator is possible.
            // Trailing zeros vanish: 36.5 with 2 places gives "36.5 km/h". Zero or negative places
            // give whole numbers: 36.6 gives "37 km/h".
            return Value.ToString(decimalPlaces > 0 ? "#0." + new string('#', decimalPlaces) : "#0") + " " + Suffix;
        }
        /// <summary>Mathematic addition.</summary>
        /// <returns>The result of the addition operation in the entity's unit of measure.</returns>
        IUnitizedValue IUnitizedValue.Add(IUnitizedValue addend)
        {
            // A speed addend is combined in m/s: 36 km/h + 1 ft/s = (10 + 0.3048) /
            // 0.2777777777777778 ≈ 37.097 km/h. An IAbsolute addend is added as a raw km/h number.
            // Any other type, or null, throws ArgumentInvalidAlert. Because the speed test comes
            // first, a type implementing both interfaces is converted.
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
            // Same rules as Add: 36 km/h minus 60000 mm/min ≈ (10 - 1) m/s ≈ 32.4 km/h.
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
        public KilometresPerHour Add(KilometresPerHour addend)
        {
            // Both operands are km/h, so the raw values are added directly.
            return ReassignClone(Value + addend.Value);
        }
        /// <summary>Mathematic subtraction.</summary>
        /// <param name="subtrahend">subtrahend operand</param>
        /// <returns>The result of the subtraction operation in the entity's unit of measure.</returns>
        public KilometresPerHour Subtract(KilometresPerHour subtrahend)
        {
            return ReassignClone(Value - subtrahend.Value);
        }
        /// <summary>Mathematic multiplication.</summary>
        /// <param name="multiplier">multiplier operand</param>
        /// <returns>The result of the multiplication operation in the entity's unit of measure.</returns>
        public KilometresPerHour Multiply(double multiplier)
        {
            return ReassignClone(Value * multiplier);
        }
        /// <summary>Mathematic division.</summary>
        /// <param name="divisor">divisor operand</param>
        /// <returns>The result of the division operation in the entity's unit of measure.</returns>
        public KilometresPerHour Divide(double divisor)
        {
            // A zero divisor produces infinity, or NaN for zero over zero, without throwing.
            return ReassignClone(Value / divisor);
        }
        #region IUnitizedValue Specific Implementations
        /// <summary>Equals by value.</summary>
        /// <param name="testValue">Value to test equality with.</param>
        public bool Equals(double testValue)
        {
            // Absolute tolerance of LinearSpeed.DefaultEpsilon in km/h. CompareTo applies the same
            // epsilon in m/s, which is 3.6 times wider in km/h, so the two can disagree near the
            // edge.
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
            // Strict and untolerant, so LessThan and Equals can both be true for values nearer
            // than the epsilon.
            return Value < testValue;
        }
        
        /// <summary>Less Than or Equal To by value.</summary>
        /// <param name="testValue">Value to test comparison with.</param>
        public bool LessThanOrEqual(double testValue)
        {
            // The tolerant Equals extends the strict test: values up to epsilon above testValue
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
        public bool Equals(KilometresPerHour testValue)
        { return Equals(testValue.Value); }
        
        /// <summary>Not Equals test with another entity.</summary>
        /// <param name="testValue">Entity to test inequality with.</param>
        public bool NotEqual(KilometresPerHour testValue)
        { return !Equals(testValue); }
        
        /// <summary>Less Than test with another entity.</summary>
        /// <param name="testValue">Entity to test inequality with.</param>
        public bool LessThan(KilometresPerHour testValue)
        { return LessThan(testValue.Value); }
        
        /// <summary>Less Than or Equal To test with another entity.</summary>
        /// <param name="testValue">Entity to test inequality with.</param>
        public bool LessThanOrEqual(KilometresPerHour testValue)
        { return LessThanOrEqual(testValue.Value); }
        
        /// <summary>Greater Than test with another entity.</summary>
        /// <param name="testValue">Entity to test inequality with.</param>
        public bool GreaterThan(KilometresPerHour testValue)
        { return GreaterThan(testValue.Value); }
        
        /// <summary>Greater Than or Equal To test with another entity.</summary>
        /// <param name="testValue">Entity to test inequality with.</param>
        public bool GreaterThanOrEqual(KilometresPerHour testValue)
        { return GreaterThanOrEqual(testValue.Value); }
        
        /// <summary>Equals to a compatible unitized value.</summary>
        public bool Equals(ILinearSpeed value)
        {
            // The argument is expressed in km/h before comparing, so the tolerance is in km/h
            // regardless of its unit.
            return Equals(ConvertFromSystemUnit(value.InSystemUnits()));
        }
        
        /// <summary>Equals to a compatible unitized value.</summary>
        public bool Equals(IUnitizedValue value)
        {
            // The cast throws InvalidCastException when value is not a speed. Null passes the cast
            // and fails at InSystemUnits.
            return Equals((KilometresPerHour)ConvertFromSystemUnit(((ILinearSpeed)value).InSystemUnits()));
        }
        
        /// <summary>Not equal to a compatible unitized value.</summary>
        public bool NotEqual(IUnitizedValue value)
        {
            return !Equals((KilometresPerHour)ConvertFromSystemUnit(((ILinearSpeed)value).InSystemUnits()));
        }
        
        /// <summary>Less than a compatible unitized value.</summary>
        public bool LessThan(IUnitizedValue value)
        {
            return LessThan((KilometresPerHour)ConvertFromSystemUnit(((ILinearSpeed)value).InSystemUnits()));
        }
        
        /// <summary>Less than or equal to a compatible unitized value.</summary>
        public bool LessThanOrEqual(IUnitizedValue value)
        {
            return LessThanOrEqual((KilometresPerHour)ConvertFromSystemUnit(((ILinearSpeed)value).InSystemUnits()));
        }
        
        /// <summary>Greater than a compatible unitized value.</summary>
        public bool GreaterThan(IUnitizedValue value)
        {
            return GreaterThan((KilometresPerHour)ConvertFromSystemUnit(((ILinearSpeed)value).InSystemUnits()));
        }
        
        /// <summary>Greater than or equal to a compatible unitized value.</summary>
        public bool GreaterThanOrEqual(IUnitizedValue value)
        {
            return GreaterThanOrEqual((KilometresPerHour)ConvertFromSystemUnit(((ILinearSpeed)value).InSystemUnits()));
        }
        #endregion
        #region IComparable

        /// <summary>Compares current instance to another type of comparble object.</summary>
        public int CompareTo(object other)
        {
            // As above: a non-speed object throws InvalidCastException, and null fails at
            // InSystemUnits.
            return CompareTo((ILinearSpeed)other);
        }

        /// <summary>Compares current instance to itself.</summary>
        public int CompareTo(KilometresPerHour other)
        {
            // Boxing other into the interface sends it to the m/s comparison.
            return CompareTo((ILinearSpeed)other);
        }

        /// <summary>Compares current instance to compatible value.</summary>
        public int CompareTo(ILinearSpeed other)
        {
            // Returns 0 when the two m/s values differ by no more than LinearSpeed.DefaultEpsilon;
            // otherwise the sign follows their order.
            return MathNet.Numerics.Precision.CompareTo(this.InSystemUnits(), other.InSystemUnits(),LinearSpeed.DefaultEpsilon);
        }
        #endregion

    }
}
