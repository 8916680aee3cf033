using RENDALOR.Units.Absolute;
using System;
using System.Globalization;
using System.Runtime.Serialization;
using MathNet.Numerics;
using Newtonsoft.Json;
namespace RENDALOR.Units.Angle
{
    /// <summary>
    /// Basic unit of measure of angular magnitude in the SI Units system. This
    /// object should not be constructed, but is used as part of the Angle class
    /// to wrap a value in system units, and to provide validation, conversions,
    /// and arithmetic and comparison operators for measurements of this type.
    /// </summary>
    [DataContract]
    public struct deg : IComparable, IUnitizedValue, IAngle, System.IEquatable<deg>, IEquatable<IAngle>, IComparable<deg>,
        IComparable<IAngle>
    {
        #region Constructors
        //===========================================================================
        /// <summary>   Constructor. </summary>
        /// <param name="value">    The initial value expressed in degrees. </param>
        [JsonConstructor]
        public deg(double value)
        {
            // Assigns the backing field directly, because a struct constructor must set every
            // field before it returns and the Value setter cannot be called until then. Json.NET
            // uses this constructor and matches the "value" parameter to the serialised "Value"
            // property by name, so renaming either one stops deserialisation from filling the
            // value.
            _value = value;
        }

        //---------------------------------------------------------------------------
        /// <summary>   Copy constructor. </summary>
        /// <param name="measurement">  The measurement angle being copied. </param>
        public deg(IAngle measurement)
        {
            // Goes through system units so that any IAngle can be copied in. Example: a rad
            // holding Math.PI becomes 180 here. A null measurement throws NullReferenceException,
            // and a struct argument is boxed to reach the interface.
            _value = ConvertFromSystemUnit(measurement.InSystemUnits());
        }
        #endregion
        #region Properties
        //===========================================================================
        /// <summary>   Gets the value. </summary>
        /// <value> The value. </value>
        [DataMember]
        public double Value
        {
            // Returns the degree value exactly as stored. No wrapping into a 0 to 360 range is
            // done, so 450 stays 450 and -90 stays -90.
            get => _value;
            // The private setter lets the DataContract serialiser restore the DataMember. Outside
            // the struct, a value cannot be changed after construction.
            private set => _value = value;
        } // Value

        //---------------------------------------------------------------------------
        /// <summary>
        /// Suffix is a string containing the unit name/symbol attached to the
        /// value when output to the console or UI.
        /// </summary>
        public static string Suffix => "°";

        /// <summary>
        /// The interface member is an instance property, so it forwards to the static Suffix and
        /// both always return the same text.
        /// </summary>
        string IUnitizedValue.Suffix => Suffix;

        //---------------------------------------------------------------------------
        /// <summary>   Indicates whether this instance is valid. </summary>
        /// <value> true if this object is valid, false if not. </value>
        public bool IsValid => !Double.IsNaN(Value);

        //---------------------------------------------------------------------------
        /// <summary>   Gets the type of the category. </summary>
        /// <value> The type of the category. </value>
        public Type CategoryType => _categroyType;

        // inner variable for value
        private double _value;

        // category type
        private static readonly Type _categroyType = typeof( IAngle );
        #endregion
        #region Methods
        //===========================================================================
        /// <summary>
        /// Convert an amount expressed in this unit to an amount expressed in
        /// the SI units system.
        /// </summary>
        /// <param name="value">    The amount expressed in this unit. </param>
        /// <returns>   The same amount expressed in the SI units system. </returns>
        public static double ConvertToSystemUnit(double value)
        {
            // Degrees to system units. Example: 180 gives Math.PI, 90 gives Math.PI / 2, and a
            // negative value keeps its sign.
            return value * Math.PI / 180.0;
        } // ConvertToSystemUnit

        //---------------------------------------------------------------------------
        /// <summary>
        ///  Convert an amount expressed in the SI units system to this unit.
        /// </summary>
        /// <param name="value">    The amount expressed in the SI units system. </param>
        /// <returns>   The same amount expressed in this unit. </returns>
        public static double ConvertFromSystemUnit(double value)
        {
            // Inverse of ConvertToSystemUnit. Example: Math.PI / 2 gives 90. A round trip through
            // both methods can differ from the starting value in the last bits, so compare
            // round-tripped values with Equals, which allows a tolerance.
            return value / (Math.PI / 180.0);
        } // ConvertFromSystemUnit

        //===========================================================================
        /// <summary>
        /// Converts the value passed to a value expressed in the SI units system
        /// (see this.ConvertToSystemUnit)
        /// </summary>
        /// <param name="value">    The value expressed in this unit. </param>
        /// <returns>   The equivalent value expressed in the base system of units. </returns>
        public double ConvertToSystemUnitFromInstance( double value)
        {
            // Instance wrapper around the static conversion. The instance's own Value plays no
            // part in the result.
            return ConvertToSystemUnit(value);
        } // ConvertToSystemUnitFromInstance

        //---------------------------------------------------------------------------
        /// <summary>   Converts a value from the SI units system to this unit. </summary>
        /// <param name="value">    The value expressed in the SI units system. </param>
        /// <returns>   The equivalent value expressed in this unit. </returns>
        public double ConvertFromSystemUnitFromInstance( double value)
        {
            // Instance wrapper for the inverse direction. The instance's own Value is ignored here
            // too.
            return ConvertFromSystemUnit(value);
        } // ConvertFromSystemUnitFromInstance
        #endregion Methods

        #region CastingOperators

        //===========================================================================
        // CASTING OPERATORS

        //---------------------------------------------------------------------------
        // DOUBLE CONVERSIONS

        /// <summary>
        /// An implicit conversion from a double expressing an amount in this
        /// unit to the new unit wrapped as an instance of this object.
        /// </summary>
        /// <param name="number">   The amount expressed in this unit. </param>
        /// <returns>   A new instance of this object wrapping the same amount. </returns>
        public static implicit operator deg(double number)
        {
            // The number is taken as degrees with no conversion, so a radian figure assigned to a
            // deg variable is silently stored as degrees. The (deg) casts in the comparison
            // methods below use this conversion.
            return new deg(number);
        } // CASTING OPERATOR

        //---------------------------------------------------------------------------
        // UNIT CONVERSIONS

        /// <summary>
        /// Automatic unit conversion from deg to quad with a cast
        /// operation given an instance of this object as input, and returning a
        /// new instance of the new object with the converted value.
        /// </summary>
        /// <param name="measurement">  An instance of this object representing the original
        /// value, expressed in the original unit. </param>
        /// <returns>   A new instance of this object representing the amount,
        /// expressed in the target unit. </returns>
        public static explicit operator quad(deg measurement)
        {
            // Converts through system units. Example: 180° is Math.PI in system units, and
            // quad.ConvertFromSystemUnit divides that by π/2, giving 2.
            return new quad(quad.ConvertFromSystemUnit(measurement.InSystemUnits()));
        } // CASTING OPERATOR

        //---------------------------------------------------------------------------
        /// <summary>
        /// Automatic unit conversion from deg to rad with a cast
        /// operation given an instance of this object as input, and returning a
        /// new instance of the new object with the converted value.
        /// </summary>
        /// <param name="measurement">  An instance of this object representing the original
        /// value, expressed in the original unit. </param>
        /// <returns>   A new instance of this object representing the amount,
        /// expressed in the target unit. </returns>
        public static explicit operator rad(deg measurement)
        {
            // Example: 180° gives a rad holding Math.PI. rad keeps system units unchanged, so only
            // the degree-to-system step alters the number.
            return new rad(rad.ConvertFromSystemUnit(measurement.InSystemUnits()));
        } // CASTING OPERATOR

        //---------------------------------------------------------------------------
        /// <summary>
        /// Automatic unit conversion from deg to Rotation with a cast
        /// operation given an instance of this object as input, and returning a
        /// new instance of the new object with the converted value.
        /// </summary>
        /// <param name="measurement">  An instance of this object representing the original
        /// value, expressed in the original unit. </param>
        /// <returns>   A new instance of this object representing the amount,
        /// expressed in the target unit. </returns>
        public static explicit operator Rotation(deg measurement)
        {
            // The result depends only on Rotation.ConvertFromSystemUnit applied to the system
            // value. For 180° that value is Math.PI.
            return new Rotation(Rotation.ConvertFromSystemUnit(measurement.InSystemUnits()));
        } // CASTING OPERATOR

        #endregion CastingOperators

        #region UnaryOperators
        //===========================================================================
        // UNARY OPERATORS

        //---------------------------------------------------------------------------
        /// <summary>   Unary plus operator. </summary>
        /// <param name="object1">  The object being negated. </param>
        /// <returns>   The same object. </returns>

        public static deg operator +(deg object1)
        {
            // Returns the struct unchanged; as a value type, the caller receives a copy.
            return object1;
        } // UNARY OPERATOR

        //---------------------------------------------------------------------------
        /// <summary> Unary minus operator. </summary>
        /// <param name="object1"> The object whose value should be negated. </param>
        /// <returns> A new object with the value negated. </returns>
        public static deg operator -(deg object1)
        {
            // Negates in degrees with no wrapping, so -(270°) gives -270°.
            return new deg(-object1.Value);
        } // UNARY OPERATOR
        #endregion UnaryOperators
        #region IUnitizedValueInterface
        //---------------------------------------------------------------------------
        // INTERFACE IMPLEMENTATION

        /// <summary>
        /// Gets the contents of an instance, expressed in the global SI unit
        /// system for this base-quantity type.
        /// </summary>
        /// <value> This instance expressed in the SI units system. </value>
        public double InSystemUnits()
        {
            // Example: a Value of 90 returns Math.PI / 2. Cross-unit Add, Subtract and CompareTo
            // all rely on this method.
            return ConvertToSystemUnit(Value);
        } // InSystemUnits

        //---------------------------------------------------------------------------
        /// <summary>
        ///  Creates an instance of this object containing a different, but
        ///  logically equivalent value, in the same unit.
        /// </summary>
        /// <param name="newValue"> The new value. </param>
        /// <returns>   A copy of this instance, but containing the new value. </returns>
        public deg ReassignClone(double newValue)
        {
            // Value is the only field, so newValue is all a new instance needs. It is taken as
            // degrees.
            return new deg(newValue);
        } // ReassignClone

        //---------------------------------------------------------------------------
        /// <summary>
        ///  Copy constructor. Creates an new instance of the targeted object and
        ///  copies the values to it.
        /// </summary>
        /// <returns>   A copy of this instance. </returns>
        public deg Clone()
        {
            // Equivalent to plain struct assignment, since Value is the only field.
            return new deg(Value);
        } // Clone

        /// <summary>
        /// Boxes the deg result so it can be returned as IUnitizedValue.
        /// </summary>
        IUnitizedValue IUnitizedValue.ReassignClone(double newValue)
        {
            return ReassignClone(newValue);
        } // ReassignClone

        IUnitizedValue IUnitizedValue.Clone()
        {
            return Clone();
        } // Clone
        #endregion IUnitizedValueInterface
        #region Overrides
        //===========================================================================
        // OBJECT OVERRIDES.

        //---------------------------------------------------------------------------
        /// <summary>
        /// Creates a string representation of the value contained within this
        /// object, with the Suffix appended showing the unit the value
        /// is expressed in.
        /// </summary>
        /// <returns>   A string representation of this object. </returns>
        public override string ToString()
        {
            // Always uses the invariant culture, so the decimal separator is a dot on every
            // machine. Example: 12.5 prints as "12.5 °", with a space before the symbol.
            return Value.ToString( CultureInfo.InvariantCulture) + " " + Suffix;
        } // ToString

        //---------------------------------------------------------------------------
        /// <summary>
        /// Creates a string representation of the value contained within this
        /// object, with the Suffix appended showing the unit the value
        /// is expressed in, and formatting for a the specified number of
        /// decimal places.
        /// </summary>
        /// <param name="decimalPlaces">    The number of decimal places to include in
        /// the string. </param>
        /// <returns>   A string representation of this object. </returns>
        public string ToString(int decimalPlaces)
        {
            // handle negative decimalPlaces values
            var format = decimalPlaces < 1 ? "#0" : "#0." + new string('#', decimalPlaces);
            // Unlike ToString(), this formats with the current culture, so the decimal separator
            // follows machine settings. The "#" digits drop trailing zeros: 12.5 with 3 places
            // prints "12.5 °", and 12.0 with 2 places prints "12 °". A zero or negative count uses
            // "#0", which rounds to a whole number.
            return Value.ToString( format ) + " " + Suffix;
        } // ToString
        #endregion
        #region ObjectArithmeticFragment
        //===========================================================================
        // ARITHMETIC FUNCTIONS
      
        //---------------------------------------------------------------------------
        /// <summary>   Addition operator. </summary>
        /// <param name="addend">   The value to add to this value. </param>
        /// <returns>   The result of the operation. </returns>
        IUnitizedValue IUnitizedValue.Add(IUnitizedValue addend)
        {
            // The IAngle test comes first, so an operand that implements both interfaces takes the
            // converting path. Both sides go through system units and the sum comes back in
            // degrees. Example: 90° plus a rad of Math.PI / 2 gives Math.PI, returned as 180°.
            if (addend is IAngle)
                return ReassignClone(ConvertFromSystemUnit(InSystemUnits() +
                    addend.InSystemUnits()));
            // An IAbsolute operand's Value is added as it stands, with no unit conversion.
            if( addend is Absolute.IAbsolute)
                return ReassignClone(Value + addend.Value);

            // A null addend also lands here, because "is" is false for null. The message then
            // shows an empty operand.
            throw new Alerts.ArgumentInvalidAlert("Incompatible units.", $"{addend} cannot be added to {this}.");
        } // Addition operator

        //---------------------------------------------------------------------------
        /// <summary>   Subtraction operator. </summary>
        /// <param name="subtrahend">   The value to subtract to this value. </param>
        /// <returns>   The result of the operation. </returns>
        IUnitizedValue IUnitizedValue.Subtract(IUnitizedValue subtrahend)
        {
            // Same order as Add, so the IAngle path wins. Example: 180° minus a rad of Math.PI / 2
            // leaves Math.PI / 2, returned as 90°.
            if (subtrahend is IAngle)
                return ReassignClone(ConvertFromSystemUnit( InSystemUnits() -
                    subtrahend.InSystemUnits()));
            // Raw value subtraction with no conversion.
            if( subtrahend is IAbsolute)
                return ReassignClone(Value - subtrahend.Value);

            // A null subtrahend also ends here.
            throw new Alerts.ArgumentInvalidAlert("Incompatible units.", $"{subtrahend} cannot be subtracted from {this}.");
        } // Subtraction operator

        //---------------------------------------------------------------------------
        /// <summary>   Multiplication operator. </summary>
        /// <param name="multiplier">   The value to multiply this value by. </param>
        /// <returns>   The result of the operation. </returns>
        IUnitizedValue IUnitizedValue.Multiply(double multiplier)
        {
            // Forwards to the typed Multiply and boxes the deg result.
            return Multiply(multiplier);
        } // Multiplication operator

        //---------------------------------------------------------------------------
        /// <summary>   Division operator. </summary>
        /// <param name="divisor">  The value to divide this value by. </param>
        /// <returns>   The result of the operation. </returns>
        IUnitizedValue IUnitizedValue.Divide(double divisor)
        {
            // Forwards to the typed Divide. A zero divisor is not rejected.
            return Divide(divisor);
        } // Division operator
        
        #endregion ObjectArithmeticFragment
        #region Arithmetic
        
        //===========================================================================
        // ARITHMETIC FUNCTIONS
        // These perform the summing, subtraction, multiplication, or division
        // operations through instance methods that can be used where the lexical
        // operators are not supported.

        //---------------------------------------------------------------------------
        /// <summary>   Sum the argument to this object. </summary>
        /// <param name="addend">   The value to add to this value. </param>
        /// <returns>   The result of the operation. </returns>
        public deg Add( deg addend)
        {
            // Both sides are already in degrees, so no conversion is needed. Overflow gives
            // infinity rather than an exception, as with any double sum.
            return ReassignClone(Value + addend.Value);
        } // Add

        //---------------------------------------------------------------------------
        /// <summary>   Subtract the argument to this object. </summary>
        /// <param name="subtrahend">   The value to subtract to this value. </param>
        /// <returns>   The result of the operation. </returns>
        public deg Subtract( deg subtrahend)
        {
            // Raw degree subtraction. The result may be negative or exceed 360, since nothing
            // normalises it.
            return ReassignClone(Value - subtrahend.Value);
        } // Subtract
        

        //---------------------------------------------------------------------------
        /// <summary>   Multiply this object by the argument. </summary>
        /// <param name="multiplier">   The value to multiply this value by. </param>
        /// <returns>   The result of the operation. </returns>
        public deg Multiply( double multiplier)
        {
            // Scales the degree value. Infinity times zero produces NaN, after which IsValid is
            // false.
            return ReassignClone(Value * multiplier);
        } // Multiply

        //---------------------------------------------------------------------------
        /// <summary>   Divide this object by the argument. </summary>
        /// <param name="divisor">  The value to divide this value by. </param>
        /// <returns>   The result of the operation. </returns>
        public deg Divide( double divisor)
        {
            // There is no zero check. Dividing by zero gives positive or negative infinity, or NaN
            // when Value is also zero.
            return ReassignClone(Value / divisor);
        } // Divide
        #endregion
        #region Comparisons
        
        //===========================================================================
        // COMPARISONS

        //---------------------------------------------------------------------------
        /// <summary>   Indicates whether this object is equal to the argument. </summary>
        /// <param name="testValue">    The value to compare to this object. </param>
        /// <returns>   True if they are equal within the margin of error for the unit,
        /// false if they are not. </returns>
        public bool Equals(double testValue)
        {
            // MathNet.Numerics tolerance test with Angle.DefaultEpsilon as an absolute error on
            // degree values. The same epsilon therefore allows a smaller angular difference here
            // than when applied to radian values.
            return Value.AlmostEqual(testValue, Angle.DefaultEpsilon);
        } // Equals

        //---------------------------------------------------------------------------
        /// <summary>   Indicates whether this object is not equal to the argument. </summary>
        /// <param name="testValue">    The value to compare to this object. </param>
        /// <returns>   True if they are not equal, false if they are equal. </returns>
        public bool NotEqual(double testValue)
        {
            // Exact negation of the tolerant Equals.
            return !Equals(testValue);
        } // NotEqual

        //---------------------------------------------------------------------------
        /// <summary>   Indicates whether this object is less than the argument. </summary>
        /// <param name="testValue">    The value to compare to this object. </param>
        /// <returns>   True if this object is less than the argument, false if not. </returns>
        public bool LessThan(double testValue)
        {
            // Strict comparison with no tolerance. It is false when either side is NaN.
            return Value < testValue;
        } // LessThan

        //---------------------------------------------------------------------------
        /// <summary>
        ///  Indicates whether this object is less than or equal to the argument.
        /// </summary>
        /// <param name="testValue">    The value to compare to this object. </param>
        /// <returns>
        ///  True if this object is less than or equal to the argument,
        ///  false if it is not.
        /// </returns>
        public bool LessThanOrEqual(double testValue)
        {
            // Combines a strict test with the tolerant Equals. A value above testValue by less
            // than the tolerance still counts as less-or-equal, and LessThan and Equals can both
            // be true at once.
            return LessThan(testValue) || Equals(testValue);
        } // LessThanOrEqual

        //---------------------------------------------------------------------------
        /// <summary>   Indicates whether this object is greater than the argument. </summary>
        /// <param name="testValue">    The value to compare to this object. </param>
        /// <returns>   True if this object is greater than the argument, false if not. </returns>
        public bool GreaterThan(double testValue)
        {
            // Strict comparison with no tolerance. It is false when either side is NaN.
            return Value > testValue;
        } // GreaterThan

        //---------------------------------------------------------------------------
        /// <summary>
        ///  Indicates whether this object is greater than or equal to the argument.
        /// </summary>
        /// <param name="testValue">    The value to compare to this object. </param>
        /// <returns>
        ///  True if this object's value is greater than or equal to the argument,
        ///  false if it is not.
        /// </returns>

        public bool GreaterThanOrEqual(double testValue)
        {
            // Mirror of LessThanOrEqual: a value just below testValue, within the tolerance, still
            // counts as greater-or-equal.
            return GreaterThan(testValue) || Equals(testValue);
        } // GreaterThan

        #region Comparison

        //===========================================================================
        // COMPARISONS

        //---------------------------------------------------------------------------
        /// <summary>   Indicates whether this object is equal to the argument. </summary>
        /// <param name="testValue">    The value to compare to this object. </param>
        /// <returns>   True if they are equal within the margin of error for the unit,
        /// false if they are not. </returns>
        public bool Equals(deg testValue)
        {
            // Both values are in degrees, so the raw numbers go straight to the tolerant test.
            return Equals(testValue.Value);
        } // Equals

        //---------------------------------------------------------------------------
        /// <summary>   Indicates whether this object is not equal to the argument. </summary>
        /// <param name="testValue">    The value to compare to this object. </param>
        /// <returns>   True if they are not equal, false if they are equal. </returns>
        public bool NotEqual(deg testValue)
        {
            return !Equals(testValue);
        } // NotEqual

        //---------------------------------------------------------------------------
        /// <summary>   Indicates whether this object is less than the argument. </summary>
        /// <param name="testValue">    The value to compare to this object. </param>
        /// <returns>   True if this object is less than the argument, false if not. </returns>
        public bool LessThan(deg testValue)
        {
            return LessThan(testValue.Value);
        } // LessThan

        //---------------------------------------------------------------------------
        /// <summary>
        ///  Indicates whether this object is less than or equal to the argument.
        /// </summary>
        /// <param name="testValue">    The value to compare to this object. </param>
        /// <returns>
        ///  True if this object is less than or equal to the argument,
        ///  false if it is not.
        /// </returns>
        public bool LessThanOrEqual(deg testValue)
        {
            return LessThanOrEqual(testValue.Value);
        } // LessThanOrEqual

        //---------------------------------------------------------------------------
        /// <summary>   Indicates whether this object is greater than the argument. </summary>
        /// <param name="testValue">    The value to compare to this object. </param>
        /// <returns>   True if this object is greater than the argument, false if not. </returns>
        public bool GreaterThan(deg testValue)
        {
            return GreaterThan(testValue.Value);
        } // GreaterThan

        //---------------------------------------------------------------------------
        /// <summary>
        ///  Indicates whether this object is greater than or equal to the argument.
        /// </summary>
        /// <param name="testValue">    The value to compare to this object. </param>
        /// <returns>
        ///  True if this object's value is greater than or equal to the argument,
        ///  false if it is not.
        /// </returns>
        public bool GreaterThanOrEqual(deg testValue)
        {
            return GreaterThanOrEqual(testValue.Value);
        } // GreaterThan
        #endregion
        #region ObjectComparisonFragment
        //===========================================================================
        /// <summary>   Query if this UnitizedValue is equal to the methods argument. </summary>
        /// <param name="value">    The value to compare to, being of an object that
        ///                         implements the IUnitizedValue interface. </param>
        /// <returns>   True if equal, false if not. </returns>
        public bool Equals( IAngle value)
        {
            // The argument is converted into degrees before the tolerance test, so the tolerance
            // is always in degrees whatever unit the argument uses. A null argument throws
            // NullReferenceException.
            return Equals(ConvertFromSystemUnit(value.InSystemUnits()));
        } // Equals

        //===========================================================================
        /// <summary>   Query if this UnitizedValue is equal to the methods argument. </summary>
        /// <param name="value">    The value to compare to, being of an object that
        ///                         implements the IUnitizedValue interface. </param>
        /// <returns>   True if equal, false if not. </returns>
        public bool Equals( IUnitizedValue value)
        {
            // The argument must implement IAngle, or the cast throws InvalidCastException. The
            // (deg) cast is the implicit one from double: the number is already in degrees, so no
            // second conversion happens.
            return Equals( (deg)ConvertFromSystemUnit(((IAngle)value).InSystemUnits()));
        } // Equals

        //---------------------------------------------------------------------------
        /// <summary>   Query if this UnitizedValue value is not equal to the methods argument. </summary>
        /// <param name="value">    The value to compare to, being of an object that
        ///                         implements the IUnitizedValue interface. </param>
        /// <returns>   True if not equal, false if not. </returns>
        public bool NotEqual( IUnitizedValue value)
        {
            // Same preconditions and conversion as Equals(IUnitizedValue).
            return !Equals((deg) ConvertFromSystemUnit(((IAngle) value).InSystemUnits()));
        } // NotEqual

        //===========================================================================
        /// <summary>
        ///  Query if this UnitizedValue is less than the methods argument.
        /// </summary>
        /// <param name="value">    The value to compare to, being of an object that
        ///                         implements the IUnitizedValue interface. </param>
        /// <returns> True if smaller. False if not. </returns>
        public bool LessThan( IUnitizedValue value)
        {
            // The argument is converted into degrees first and then compared strictly, with no
            // tolerance.
            return LessThan((deg) ConvertFromSystemUnit(((IAngle) value).InSystemUnits()));
        } // LessThan

        //===========================================================================
        /// <summary>
        ///  Query if this UnitizedValue's value is less than or equal to the
        ///  methods argument.
        /// </summary>
        /// <param name="value">    The value to compare to, being of an object that
        ///                         implements the IUnitizedValue interface. </param>
        /// <returns>
        ///  True if less than or equal to the methods argument, false if not.
        /// </returns>
        public bool LessThanOrEqual( IUnitizedValue value)
        {
            // The argument is converted into degrees, then the tolerant or-equal rule applies.
            return LessThanOrEqual((deg) ConvertFromSystemUnit(((IAngle) value).InSystemUnits()));
        } // LessThanOrEqual

        //---------------------------------------------------------------------------
        /// <summary>
        ///  Query if this UnitizedValue is greater than the methods argument.
        /// </summary>
        /// <param name="value">    The value to compare to, being of an object that
        ///                         implements the IUnitizedValue interface. </param>
        /// <returns> True if greater. False if not. </returns>
        ///
        public bool GreaterThan( IUnitizedValue value)
        {
            // The argument is converted into degrees and then compared strictly.
            return GreaterThan((deg) ConvertFromSystemUnit(((IAngle) value).InSystemUnits()));
        } // GreaterThan

        //---------------------------------------------------------------------------
        /// <summary>
        ///  Query if this UnitizedValue's value is greater than or equal to the
        ///  methods argument.
        /// </summary>
        /// <param name="value">    The value to compare to, being of an object that
        ///                         implements the IUnitizedValue interface. </param>
        /// <returns>
        ///  True if greater than or equal to the methods argument, false if not.
        /// </returns>
        ///
        public bool GreaterThanOrEqual( IUnitizedValue value)
        {
            // The argument is converted into degrees, then the tolerant or-equal rule applies.
            return GreaterThanOrEqual((deg) ConvertFromSystemUnit(((IAngle) value)
                .InSystemUnits()));
        } // GreaterThanOrEqual
        #endregion
        #region ModuleCompareImpl
        //===========================================================================
        #region IComparable Implementation

      
        public int CompareTo(object other)
        {
            // A null argument throws NullReferenceException. An object that does not implement
            // IAngle throws InvalidCastException.
            return CompareTo((IAngle)other);
        }

        public int CompareTo(deg other)
        {
            // Boxes other to reach the IAngle overload.
            return CompareTo((IAngle)other);
        }

        public int CompareTo(IAngle other)
        {
            // Compares in system units. It returns 0 when the two values are within
            // Angle.DefaultEpsilon of each other, and otherwise the sign of the ordinary
            // comparison. Here the tolerance applies to system values, while Equals applies it to
            // degree values, so CompareTo returning 0 and Equals returning true need not coincide.
            return Precision.CompareTo(InSystemUnits(), other.InSystemUnits(), Angle.DefaultEpsilon);
        }

        #endregion
        #endregion
        #endregion

    } // Class deg
} // Namespace RENDALOR.Units.Angle
