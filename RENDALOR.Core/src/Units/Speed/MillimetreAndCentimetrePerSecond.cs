namespace RENDALOR.Units.Speed
{
    using System;
    // ReSharper disable once RedundantUsingDirective
	using System.Globalization;
    using System.Linq;
    using System.Runtime.Serialization;
    using Newtonsoft.Json;
    
    /// <summary>
    ///     Speed in millimetres per second (mm/s).
    /// </summary>
    [DataContract]
    public struct MillimetrePerSecond : IComparable, IUnitizedValue, ILinearSpeed, IEquatable<MillimetrePerSecond>, IEquatable<ILinearSpeed>, IComparable<MillimetrePerSecond>, IComparable<ILinearSpeed>
    {
        /// <summary>
        /// The field holds the value in millimetres per second exactly as given, not in metres per
        /// second. Only InSystemUnits and the conversion helpers scale it.
        /// default(MillimetrePerSecond) has Value 0.
        /// </summary>
        private double _unsafeBaseValue;

        /// <summary>
        ///     Constructor from a value in millimetres per second.
        /// </summary>
        [JsonConstructor]
        public MillimetrePerSecond(double value)
        {
            // Json.NET binds constructor parameters to serialized properties by name, so this
            // parameter must keep matching Value.
            _unsafeBaseValue = value;
        }

        /// <summary>
        ///     Constructor from any linear speed.
        /// </summary>
        public MillimetrePerSecond(ILinearSpeed measurement)
        {
            // Goes through metres per second: a speed whose InSystemUnits is 0.25 becomes 250. A
            // null measurement throws NullReferenceException.
            _unsafeBaseValue = ConvertFromSystemUnit(measurement.InSystemUnits());
        }

        /// <summary>
        ///     Value in millimetres per second.
        /// </summary>
        [DataMember]
        public double Value
        {
            get { return _unsafeBaseValue; }
            // DataContractSerializer restores Value through this private setter without running a
            // constructor.
            private set { _unsafeBaseValue = value; }
        }

        /// <summary>
        ///     Get unit suffix abbreviation for current/singular unit.
        /// 
        ///     Useful for ToString, other formatting.
        /// </summary>
        public static string Suffix { get
        {
			return "mm/s";
		}}

        /// <summary>
        ///     Get string suffix abbreviation for current/singular unit.
        /// 
        ///     Useful for ToString, other formatting.
        /// </summary>
        string IUnitizedValue.Suffix { get
        {
			return Suffix;
		}}

        /// <summary>
        ///     Check if value is valid, i.e., a real number.
        /// </summary>
        public bool IsValid
        {
            // Only NaN fails. Infinities from dividing by zero still count as valid.
            get { return !double.IsNaN(Value); }
        }

        /// <summary>
        ///     Return base unit type.
        /// 
        ///     <para> Useful for pattern matching unknown <see cref="IUnitizedValue" /> derived types.</para>
        /// </summary>
        public System.Type CategoryType
        {
            get
            {
                return _categroyType;
            }
        }

        /// <summary>
        ///     Convert to base unit value from the given unit value.
        /// </summary>
        public static double ConvertToSystemUnit(double value)
        {
            // 250 mm/s * 0.001 gives 0.25 m/s.
            return value * 0.001;
        }

        /// <summary>
        ///     Convert from base to unit value from the given base unit value.
        /// </summary>
        public static double ConvertFromSystemUnit(double value)
        {
            // Inverse of ConvertToSystemUnit: 0.25 m/s / 0.001 gives 250 mm/s. A round trip may
            // not return the exact starting double, and the Equals overloads compare with
            // DefaultEpsilon rather than ==.
            return value / 0.001;
        }

        /// <summary>
        ///     Convert to base value from a given unit value.
        /// </summary>
        public double ConvertToSystemUnitFromInstance(double value)
        {
            return ConvertToSystemUnit(value);
        }

        /// <summary>
        ///     Convert from base to unit value from a given base value.
        /// </summary>
        public double ConvertFromSystemUnitFromInstance(double value)
        {
            return ConvertFromSystemUnit(value);
        }

        /// <summary>
        ///     Implicit conversion from a value in millimetres per second.
        /// </summary>
        public static implicit operator MillimetrePerSecond(double number)
        {
            return new MillimetrePerSecond(number);
        }

        /// <summary>
        ///     Cast to CentimetrePerSecond 
        /// </summary>
        public static explicit operator CentimetrePerSecond(MillimetrePerSecond measurement)
        {
            // Every cast goes through metres per second: 250 mm/s becomes 0.25 m/s, then 25 cm/s.
            return new CentimetrePerSecond(CentimetrePerSecond.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        /// <summary>
        ///     Cast to MeterPerSecond 
        /// </summary>
        public static explicit operator MeterPerSecond(MillimetrePerSecond measurement)
        {
            return new MeterPerSecond(MeterPerSecond.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        /// <summary>
        ///     Cast to inch_s 
        /// </summary>
        public static explicit operator inch_s(MillimetrePerSecond measurement)
        {
            return new inch_s(inch_s.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        /// <summary>
        ///     Cast to FeetPerSecond 
        /// </summary>
        public static explicit operator FeetPerSecond(MillimetrePerSecond measurement)
        {
            return new FeetPerSecond(FeetPerSecond.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        /// <summary>
        ///     Cast to mm_min 
        /// </summary>
        public static explicit operator mm_min(MillimetrePerSecond measurement)
        {
            return new mm_min(mm_min.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        /// <summary>
        ///     Cast to KilometresPerHour 
        /// </summary>
        public static explicit operator KilometresPerHour(MillimetrePerSecond measurement)
        {
            return new KilometresPerHour(KilometresPerHour.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        /// <summary>
        ///     Cast to MilesPerHour 
        /// </summary>
        public static explicit operator MilesPerHour(MillimetrePerSecond measurement)
        {
            return new MilesPerHour(MilesPerHour.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }
        
        public static MillimetrePerSecond operator +(MillimetrePerSecond object1)
        {
            return object1;
        }

        public static MillimetrePerSecond operator -(MillimetrePerSecond object1)
        {
            return new MillimetrePerSecond(-object1.Value);
        }

        /// <summary>
        ///     Convert to a unitless number.
        /// 
        ///     <para>Useful for dimensions and properties.</para>
        /// </summary>
        public double InSystemUnits()
        {
            return ConvertToSystemUnit(Value);
        }

        /// <summary>
        ///     Reassign variable clone with a new value.
        /// </summary>
        public MillimetrePerSecond ReassignClone(double newValue)
        {
            // The struct itself is unchanged. newValue is taken as mm/s with no conversion.
            return new MillimetrePerSecond(newValue);
        }

        /// <summary>
        ///     Get variable clone.
        /// </summary>
        public MillimetrePerSecond Clone()
        {
            return new MillimetrePerSecond(Value);
        }

        /// <summary>
        ///     Reassign variable clone with a supplied value.
        /// </summary>
        /// <param name="newValue">Updated double value.</param>
        IUnitizedValue IUnitizedValue.ReassignClone(double newValue)
        {
            return ReassignClone(newValue);
        }

        /// <summary>
        ///     Get variable clone.
        /// </summary>
        IUnitizedValue IUnitizedValue.Clone()
        {
            return Clone();
        }

        public override string ToString()
        {
            // Invariant culture keeps '.' as the decimal separator whatever the thread culture,
            // e.g. "250.5 mm/s".
            return Value.ToString(CultureInfo.InvariantCulture) + " " + Suffix;
        }

        public string ToString(int decimalPlaces)
        {
            var value = Value;
            // Uses the current thread culture, unlike ToString(), so the decimal separator varies.
            // '#' digits drop trailing zeros: 12.5 with 3 places gives "12.5 mm/s", and 12.3456
            // with 2 gives "12.35 mm/s". Zero or negative places round to a whole number.
            return value.ToString(decimalPlaces > 0 ? "#0." + new String('#', decimalPlaces) : "#0") + " " + Suffix;
        }

        IUnitizedValue IUnitizedValue.Add(IUnitizedValue addend)
        {
            if (addend is ILinearSpeed)
            {
                return ReassignClone(ConvertFromSystemUnit(InSystemUnits() + addend.InSystemUnits()));
            }
            else if (addend is RENDALOR.Units.Absolute.IAbsolute)
            {
    
                // Both sides are taken to metres per second, summed, and the sum converted back.
                // 500 mm/s plus an operand whose InSystemUnits is 0.2 gives 0.7 m/s, i.e. 700
                // mm/s. The ILinearSpeed test runs first, so a type implementing both interfaces
                // takes that branch.
                return ReassignClone(ConvertFromSystemUnit(InSystemUnits() + addend.InSystemUnits()));
            }
            else
            {
                // Any other operand ends here, including null, for which 'is' is false.
                throw new Alerts.ArgumentInvalidAlert("Incompatible units.", string.Format("{0} cannot be added to {1}.", addend, this));
            }
        }
    
        IUnitizedValue IUnitizedValue.Subtract(IUnitizedValue subtrahend)
        {
            if (subtrahend is ILinearSpeed)
            {
                return ReassignClone(ConvertFromSystemUnit(InSystemUnits() - subtrahend.InSystemUnits()));
            }
            else if (subtrahend is RENDALOR.Units.Absolute.IAbsolute)
            {
    
                // Both sides are taken to metres per second: 500 mm/s minus an operand whose
                // InSystemUnits is 0.2 gives 0.3 m/s, i.e. 300 mm/s.
                return ReassignClone(ConvertFromSystemUnit(InSystemUnits() - subtrahend.InSystemUnits()));
            }
            else
            {
                // Any other operand ends here, including null.
                throw new Alerts.ArgumentInvalidAlert("Incompatible units.", string.Format("{0} cannot be subtracted from {1}.", subtrahend, this));
            }
        }
    
        IUnitizedValue IUnitizedValue.Multiply(double multiplier)
        {
            return Multiply(multiplier);
        }

        IUnitizedValue IUnitizedValue.Divide(double divisor)
        {
            return Divide(divisor);
        }
    
        /// <summary>
        ///     Does not reassign field, returns value instead.
        /// </summary>
        /// <param name="addend"></param>
        public MillimetrePerSecond Add(MillimetrePerSecond addend)
        {
            return ReassignClone(Value + addend.Value);
        }
    
        /// <summary>
        ///     Does not reassign field, returns value instead.
        /// </summary>
        /// <param name="subtrahend"></param>
        public MillimetrePerSecond Subtract(MillimetrePerSecond subtrahend)
        {
            return ReassignClone(Value - subtrahend.Value);
        }
    
        /// <summary>
        ///     Does not reassign field, returns value instead.
        /// </summary>
        /// <param name="multiplier"></param>
        public MillimetrePerSecond Multiply(double multiplier)
        {
            return ReassignClone(Value * multiplier);
        }

        /// <summary>
        ///     Does not reassign field, returns value instead.
        /// </summary>
        /// <param name="divisor"></param>
        public MillimetrePerSecond Divide(double divisor)
        {
            // A zero divisor does not throw. It gives positive or negative infinity, or NaN when
            // Value is also zero.
            return ReassignClone(Value / divisor);
        }
	
	    /// <summary>
        ///		Equality check.
        /// </summary>
        /// <param name="testValue">Test value.</param>
        public bool Equals(double testValue)
        {
            // DefaultEpsilon is applied to Value in mm/s, not to metres per second.
            return MathNet.Numerics.Precision.AlmostEqual(Value, testValue, LinearSpeed.DefaultEpsilon);
        }
	
	    /// <summary>
        ///		Inequality check.
        /// </summary>
        /// <param name="testValue">Test value.</param>
        public bool NotEqual(double testValue)
        {
            return !(Equals(testValue));
        }
	
		/// <summary>
        ///		Check if value is less than testValue.
        /// </summary>
        /// <param name="testValue">Test value.</param>
        public bool LessThan(double testValue)
        {
            // With NaN on either side '<' is false, so LessThan and GreaterThan both return false.
            return Value < testValue;
        }
	
		/// <summary>
        ///		Check if value is less than or equal to testValue.
        /// </summary>
        /// <param name="testValue">Test value.</param>
        public bool LessThanOrEqual(double testValue)
        {
            // LessThan is strict and has no tolerance, while Equals adds DefaultEpsilon. A value
            // just above testValue but within the tolerance still counts as less than or equal,
            // and LessThan and Equals can both be true for one pair.
            return LessThan(testValue) || Equals(testValue);
        }
	
		/// <summary>
        ///		Check if value is greater than testValue.
        /// </summary>
        /// <param name="testValue">Test value.</param>
        public bool GreaterThan(double testValue)
        {
            return Value > testValue;
        }
	
		/// <summary>
        ///		Check if value is greater than or equal to testValue.
        /// </summary>
        /// <param name="testValue">Test value.</param>
        public bool GreaterThanOrEqual(double testValue)
        {
            // GreaterThan is strict, so a value just below testValue but within DefaultEpsilon
            // still counts as greater than or equal.
            return GreaterThan(testValue) || Equals(testValue);
        }

        public bool Equals(MillimetrePerSecond testValue)
        {
            return Equals(testValue.Value);
        }
	
	    /// <summary>
        ///		Inequality check.
        /// </summary>
        /// <param name="testValue">Test value.</param>
        public bool NotEqual(MillimetrePerSecond testValue)
        {
            return !(Equals(testValue));
        }
	
		/// <summary>
        ///		Check if value is less than testValue.
        /// </summary>
        /// <param name="testValue">Test value.</param>
        public bool LessThan(MillimetrePerSecond testValue)
        {
            return LessThan(testValue.Value);
        }
	
		/// <summary>
        ///		Check if value is less than or equal to testValue.
        /// </summary>
        /// <param name="testValue">Test value.</param>
        public bool LessThanOrEqual(MillimetrePerSecond testValue)
        {
            return LessThanOrEqual(testValue.Value);
        }
	
		/// <summary>
        ///		Check if value is greater than testValue.
        /// </summary>
        /// <param name="testValue">Test value.</param>
        public bool GreaterThan(MillimetrePerSecond testValue)
        {
            return GreaterThan(testValue.Value);
        }
	
		/// <summary>
        ///		Check if value is greater than or equal to testValue.
        /// </summary>
        /// <param name="testValue">Test value.</param>
        public bool GreaterThanOrEqual(MillimetrePerSecond testValue)
        {
            return GreaterThanOrEqual(testValue.Value);
        }
        public bool Equals(ILinearSpeed value)
        {
            // The other speed is converted to mm/s first, so 25 cm/s compares as 250 and the
            // tolerance stays in mm/s.
            return Equals(ConvertFromSystemUnit(value.InSystemUnits()));
        }
	
        /// <summary>
        /// Each IUnitizedValue overload from here on casts to ILinearSpeed. A value of another kind
        /// throws InvalidCastException, and null throws NullReferenceException.
        /// </summary>
        public bool Equals(IUnitizedValue value)
        {
            return Equals((MillimetrePerSecond)ConvertFromSystemUnit(((ILinearSpeed)value).InSystemUnits()));
        }
        public bool NotEqual(IUnitizedValue value)
        {
            return !Equals((MillimetrePerSecond)ConvertFromSystemUnit(((ILinearSpeed)value).InSystemUnits()));
        }

        public bool LessThan(IUnitizedValue value)
        {
            return LessThan((MillimetrePerSecond)ConvertFromSystemUnit(((ILinearSpeed)value).InSystemUnits()));
        }

        public bool LessThanOrEqual(IUnitizedValue value)
        {
            return LessThanOrEqual((MillimetrePerSecond)ConvertFromSystemUnit(((ILinearSpeed)value).InSystemUnits()));
        }

        public bool GreaterThan(IUnitizedValue value)
        {
            return GreaterThan((MillimetrePerSecond)ConvertFromSystemUnit(((ILinearSpeed)value).InSystemUnits()));
        }

        public bool GreaterThanOrEqual(IUnitizedValue value)
        {
            return GreaterThanOrEqual((MillimetrePerSecond)ConvertFromSystemUnit(((ILinearSpeed)value).InSystemUnits()));
        }

        public int CompareTo(object other)
        {
            // The cast throws InvalidCastException for a non-speed object. For null it succeeds,
            // and the call on it then throws NullReferenceException.
            return CompareTo((ILinearSpeed)other);
        }

        public int CompareTo(MillimetrePerSecond other)
        {
            // Casting the struct to the interface boxes it before the base-unit comparison.
            return CompareTo((ILinearSpeed)other);
        }

        public int CompareTo(ILinearSpeed other)
        {
            // Compares in metres per second, so DefaultEpsilon here is a tolerance in m/s, while
            // Equals(double) applies the same epsilon to Value in mm/s. A gap of 0.5 mm/s counts
            // as 0.0005 here but as 0.5 in Equals, so CompareTo can return 0 where Equals returns
            // false.
            return MathNet.Numerics.Precision.CompareTo(InSystemUnits(), other.InSystemUnits(), LinearSpeed.DefaultEpsilon);
        }

        /// <summary>
        /// Every speed unit here has the same category, so CategoryType groups all linear speeds
        /// rather than naming millimetres per second.
        /// </summary>
        private static readonly System.Type _categroyType = typeof(ILinearSpeed);
    }

    /// <summary>
    ///     Speed in centimetres per second (cm/s).
    /// </summary>
    [DataContract]
    public struct CentimetrePerSecond : IComparable, IUnitizedValue, ILinearSpeed, IEquatable<ILinearSpeed>, IComparable<ILinearSpeed>, IEquatable<CentimetrePerSecond>, IComparable<CentimetrePerSecond>
    {
        /// <summary>
        /// Same layout as MillimetrePerSecond: the field holds cm/s as given, and only
        /// InSystemUnits reaches metres per second.
        /// </summary>
        private double _unsafeBaseValue;

        /// <summary>
        ///     Constructor from a value in centimetres per second.
        /// </summary>
        [JsonConstructor]
        public CentimetrePerSecond(double value)
        {
            // Json.NET binds this parameter to Value by name, so the parameter name must keep
            // matching.
            _unsafeBaseValue = value;
        }

        /// <summary>
        ///     Constructor from any linear speed.
        /// </summary>
        public CentimetrePerSecond(ILinearSpeed measurement)
        {
            // A speed whose InSystemUnits is 0.25 becomes 25. A null measurement throws
            // NullReferenceException.
            _unsafeBaseValue = ConvertFromSystemUnit(measurement.InSystemUnits());
        }

        /// <summary>
        ///     Value in centimetres per second.
        /// </summary>
        [DataMember]
        public double Value
        {
            get { return _unsafeBaseValue; }
            private set { _unsafeBaseValue = value; }
        }

        /// <summary>
        ///     Get unit suffix abbreviation for current/singular unit.
        /// 
        ///     Useful for ToString, other formatting.
        /// </summary>
        public static string Suffix { get
        {
			return "cm/s";
		}}

        /// <summary>
        ///     Get string suffix abbreviation for current/singular unit.
        /// 
        ///     Useful for ToString, other formatting.
        /// </summary>
        string IUnitizedValue.Suffix { get
        {
			return Suffix;
		}}

        /// <summary>
        ///     Check if value is valid, i.e., a real number.
        /// </summary>
        public bool IsValid
        {
            // Only NaN fails. Infinities still count as valid.
            get { return !double.IsNaN(Value); }
        }

        /// <summary>
        ///     Return base unit type.
        /// 
        ///     <para> Useful for pattern matching unknown <see cref="IUnitizedValue" /> derived types.</para>
        /// </summary>
        public System.Type CategoryType
        {
            get
            {
                return _categroyType;
            }
        }

        /// <summary>
        ///     Convert to base unit value from the given unit value.
        /// </summary>
        public static double ConvertToSystemUnit(double value)
        {
            // 25 cm/s * 0.01 gives 0.25 m/s.
            return value * 0.01;
        }

        /// <summary>
        ///     Convert from base to unit value from the given base unit value.
        /// </summary>
        public static double ConvertFromSystemUnit(double value)
        {
            // 0.25 m/s / 0.01 gives 25 cm/s. A round trip may not return the exact starting
            // double.
            return value / 0.01;
        }

        /// <summary>
        ///     Convert to base value from a given unit value.
        /// </summary>
        public double ConvertToSystemUnitFromInstance(double value)
        {
            return ConvertToSystemUnit(value);
        }

        /// <summary>
        ///     Convert from base to unit value from a given base value.
        /// </summary>
        public double ConvertFromSystemUnitFromInstance(double value)
        {
            return ConvertFromSystemUnit(value);
        }

        /// <summary>
        ///     Implicit conversion from a value in centimetres per second.
        /// </summary>
        public static implicit operator CentimetrePerSecond(double number)
        {
            return new CentimetrePerSecond(number);
        }

        /// <summary>
        ///     Cast to MillimetrePerSecond 
        /// </summary>
        public static explicit operator MillimetrePerSecond(CentimetrePerSecond measurement)
        {
            // Every cast goes through metres per second: 25 cm/s becomes 0.25 m/s, then 250 mm/s.
            return new MillimetrePerSecond(MillimetrePerSecond.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        /// <summary>
        ///     Cast to MeterPerSecond 
        /// </summary>
        public static explicit operator MeterPerSecond(CentimetrePerSecond measurement)
        {
            return new MeterPerSecond(MeterPerSecond.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        /// <summary>
        ///     Cast to inch_s 
        /// </summary>
        public static explicit operator inch_s(CentimetrePerSecond measurement)
        {
            return new inch_s(inch_s.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        /// <summary>
        ///     Cast to FeetPerSecond 
        /// </summary>
        public static explicit operator FeetPerSecond(CentimetrePerSecond measurement)
        {
            return new FeetPerSecond(FeetPerSecond.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        /// <summary>
        ///     Cast to mm_min 
        /// </summary>
        public static explicit operator mm_min(CentimetrePerSecond measurement)
        {
            return new mm_min(mm_min.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        /// <summary>
        ///     Cast to KilometresPerHour 
        /// </summary>
        public static explicit operator KilometresPerHour(CentimetrePerSecond measurement)
        {
            return new KilometresPerHour(KilometresPerHour.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        /// <summary>
        ///     Cast to MilesPerHour 
        /// </summary>
        public static explicit operator MilesPerHour(CentimetrePerSecond measurement)
        {
            return new MilesPerHour(MilesPerHour.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }
        
        public static CentimetrePerSecond operator +(CentimetrePerSecond object1)
        {
            return object1;
        }

        public static CentimetrePerSecond operator -(CentimetrePerSecond object1)
        {
            return new CentimetrePerSecond(-object1.Value);
        }

        /// <summary>
        ///     Convert to a unitless number.
        /// 
        ///     <para>Useful for dimensions and properties.</para>
        /// </summary>
        public double InSystemUnits()
        {
            return ConvertToSystemUnit(Value);
        }

        /// <summary>
        ///     Reassign variable clone with a new value.
        /// </summary>
        public CentimetrePerSecond ReassignClone(double newValue)
        {
            return new CentimetrePerSecond(newValue);
        }

        /// <summary>
        ///     Get variable clone.
        /// </summary>
        public CentimetrePerSecond Clone()
        {
            return new CentimetrePerSecond(Value);
        }

        /// <summary>
        ///     Reassign variable clone with a supplied value.
        /// </summary>
        /// <param name="newValue">Updated double value.</param>
        IUnitizedValue IUnitizedValue.ReassignClone(double newValue)
        {
            return ReassignClone(newValue);
        }

        /// <summary>
        ///     Get variable clone.
        /// </summary>
        IUnitizedValue IUnitizedValue.Clone()
        {
            return Clone();
        }

        public override string ToString()
        {
            return Value.ToString(CultureInfo.InvariantCulture) + " " + Suffix;
        }

        public string ToString(int decimalPlaces)
        {
            var value = Value;
            // Current culture and optional digits: 12.3456 with 1 place gives "12.3 cm/s", and
            // 12.0 with 2 places gives "12 cm/s".
            return value.ToString(decimalPlaces > 0 ? "#0." + new String('#', decimalPlaces) : "#0") + " " + Suffix;
        }

        IUnitizedValue IUnitizedValue.Add(IUnitizedValue addend)
        {
            if (addend is ILinearSpeed)
            {
                return ReassignClone(ConvertFromSystemUnit(InSystemUnits() + addend.InSystemUnits()));
            }
            else if (addend is RENDALOR.Units.Absolute.IAbsolute)
            {
    
                // 50 cm/s plus an operand whose InSystemUnits is 0.2 gives 0.7 m/s, i.e. 70 cm/s.
                return ReassignClone(ConvertFromSystemUnit(InSystemUnits() + addend.InSystemUnits()));
            }
            else
            {
                throw new Alerts.ArgumentInvalidAlert("Incompatible units.", string.Format("{0} cannot be added to {1}.", addend, this));
            }
        }
    
        IUnitizedValue IUnitizedValue.Subtract(IUnitizedValue subtrahend)
        {
            if (subtrahend is ILinearSpeed)
            {
                return ReassignClone(ConvertFromSystemUnit(InSystemUnits() - subtrahend.InSystemUnits()));
            }
            else if (subtrahend is RENDALOR.Units.Absolute.IAbsolute)
            {
    
                return ReassignClone(ConvertFromSystemUnit(InSystemUnits() - subtrahend.InSystemUnits()));
            }
            else
            {
                throw new Alerts.ArgumentInvalidAlert("Incompatible units.", string.Format("{0} cannot be subtracted from {1}.", subtrahend, this));
            }
        }
    
        IUnitizedValue IUnitizedValue.Multiply(double multiplier)
        {
            return Multiply(multiplier);
        }

        IUnitizedValue IUnitizedValue.Divide(double divisor)
        {
            return Divide(divisor);
        }
    
        /// <summary>
        ///     Does not reassign field, returns value instead.
        /// </summary>
        /// <param name="addend"></param>
        public CentimetrePerSecond Add(CentimetrePerSecond addend)
        {
            return ReassignClone(Value + addend.Value);
        }
    
        /// <summary>
        ///     Does not reassign field, returns value instead.
        /// </summary>
        /// <param name="subtrahend"></param>
        public CentimetrePerSecond Subtract(CentimetrePerSecond subtrahend)
        {
            return ReassignClone(Value - subtrahend.Value);
        }
    
        /// <summary>
        ///     Does not reassign field, returns value instead.
        /// </summary>
        /// <param name="multiplier"></param>
        public CentimetrePerSecond Multiply(double multiplier)
        {
            return ReassignClone(Value * multiplier);
        }

        /// <summary>
        ///     Does not reassign field, returns value instead.
        /// </summary>
        /// <param name="divisor"></param>
        public CentimetrePerSecond Divide(double divisor)
        {
            // A zero divisor gives infinity, or NaN when Value is also zero, instead of an
            // exception.
            return ReassignClone(Value / divisor);
        }
	
	    /// <summary>
        ///		Equality check.
        /// </summary>
        /// <param name="testValue">Test value.</param>
        public bool Equals(double testValue)
        {
            // DefaultEpsilon is applied to Value in cm/s.
            return MathNet.Numerics.Precision.AlmostEqual(Value, testValue, LinearSpeed.DefaultEpsilon);
        }
	
	    /// <summary>
        ///		Inequality check.
        /// </summary>
        /// <param name="testValue">Test value.</param>
        public bool NotEqual(double testValue)
        {
            return !(Equals(testValue));
        }
	
		/// <summary>
        ///		Check if value is less than testValue.
        /// </summary>
        /// <param name="testValue">Test value.</param>
        public bool LessThan(double testValue)
        {
            return Value < testValue;
        }
	
		/// <summary>
        ///		Check if value is less than or equal to testValue.
        /// </summary>
        /// <param name="testValue">Test value.</param>
        public bool LessThanOrEqual(double testValue)
        {
            // A value just above testValue but within DefaultEpsilon still counts as less than or
            // equal.
            return LessThan(testValue) || Equals(testValue);
        }
	
		/// <summary>
        ///		Check if value is greater than testValue.
        /// </summary>
        /// <param name="testValue">Test value.</param>
        public bool GreaterThan(double testValue)
        {
            return Value > testValue;
        }
	
		/// <summary>
        ///		Check if value is greater than or equal to testValue.
        /// </summary>
        /// <param name="testValue">Test value.</param>
        public bool GreaterThanOrEqual(double testValue)
        {
            return GreaterThan(testValue) || Equals(testValue);
        }

        public bool Equals(CentimetrePerSecond testValue)
        {
            return Equals(testValue.Value);
        }
	
	    /// <summary>
        ///		Inequality check.
        /// </summary>
        /// <param name="testValue">Test value.</param>
        public bool NotEqual(CentimetrePerSecond testValue)
        {
            return !(Equals(testValue));
        }
	
		/// <summary>
        ///		Check if value is less than testValue.
        /// </summary>
        /// <param name="testValue">Test value.</param>
        public bool LessThan(CentimetrePerSecond testValue)
        {
            return LessThan(testValue.Value);
        }
	
		/// <summary>
        ///		Check if value is less than or equal to testValue.
        /// </summary>
        /// <param name="testValue">Test value.</param>
        public bool LessThanOrEqual(CentimetrePerSecond testValue)
        {
            return LessThanOrEqual(testValue.Value);
        }
	
		/// <summary>
        ///		Check if value is greater than testValue.
        /// </summary>
        /// <param name="testValue">Test value.</param>
        public bool GreaterThan(CentimetrePerSecond testValue)
        {
            return GreaterThan(testValue.Value);
        }
	
		/// <summary>
        ///		Check if value is greater than or equal to testValue.
        /// </summary>
        /// <param name="testValue">Test value.</param>
        public bool GreaterThanOrEqual(CentimetrePerSecond testValue)
        {
            return GreaterThanOrEqual(testValue.Value);
        }
        public bool Equals(ILinearSpeed value)
        {
            // The other speed is converted to cm/s first, so 250 mm/s compares as 25.
            return Equals(ConvertFromSystemUnit(value.InSystemUnits()));
        }
	
        /// <summary>
        /// Each IUnitizedValue overload from here on casts to ILinearSpeed. Another kind throws
        /// InvalidCastException, and null throws NullReferenceException.
        /// </summary>
        public bool Equals(IUnitizedValue value)
        {
            return Equals((CentimetrePerSecond)ConvertFromSystemUnit(((ILinearSpeed)value).InSystemUnits()));
        }
        public bool NotEqual(IUnitizedValue value)
        {
            return !Equals((CentimetrePerSecond)ConvertFromSystemUnit(((ILinearSpeed)value).InSystemUnits()));
        }

        public bool LessThan(IUnitizedValue value)
        {
            return LessThan((CentimetrePerSecond)ConvertFromSystemUnit(((ILinearSpeed)value).InSystemUnits()));
        }

        public bool LessThanOrEqual(IUnitizedValue value)
        {
            return LessThanOrEqual((CentimetrePerSecond)ConvertFromSystemUnit(((ILinearSpeed)value).InSystemUnits()));
        }

        public bool GreaterThan(IUnitizedValue value)
        {
            return GreaterThan((CentimetrePerSecond)ConvertFromSystemUnit(((ILinearSpeed)value).InSystemUnits()));
        }

        public bool GreaterThanOrEqual(IUnitizedValue value)
        {
            return GreaterThanOrEqual((CentimetrePerSecond)ConvertFromSystemUnit(((ILinearSpeed)value).InSystemUnits()));
        }

        public int CompareTo(object other)
        {
            return CompareTo((ILinearSpeed)other);
        }

        public int CompareTo(CentimetrePerSecond other)
        {
            return CompareTo((ILinearSpeed)other);
        }

        public int CompareTo(ILinearSpeed other)
        {
            // Compares in metres per second, so DefaultEpsilon is a tolerance in m/s here but in
            // cm/s in Equals(double). A gap of 0.5 cm/s counts as 0.005 here and as 0.5 there.
            return MathNet.Numerics.Precision.CompareTo(InSystemUnits(), other.InSystemUnits(), LinearSpeed.DefaultEpsilon);
        }

        /// <summary>
        /// Same category as MillimetrePerSecond, so both units match one CategoryType.
        /// </summary>
        private static readonly System.Type _categroyType = typeof(ILinearSpeed);
    }
}
