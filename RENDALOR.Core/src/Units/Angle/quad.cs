using System;
using System.Globalization;
using System.Runtime.Serialization;
using RENDALOR.Units.Absolute;
using MathNet.Numerics;
using Newtonsoft.Json;

namespace RENDALOR.Units.Angle
{
    /// <summary>
    /// Quadrant is a unit of measure of angular magnitude in the SI Unit system.
    /// This object should not be directly constructed, but is used as part of
    /// the Angle class to wrap a value in system units, and to provide
    /// validation, conversions, and arithmetic and comparison operators for
    /// measurements of this type.
    /// </summary>
    [DataContract]
    
    public struct quad : IComparable, IUnitizedValue, IAngle, IEquatable<IAngle>,
        IComparable<IAngle>, IEquatable<quad>, IComparable<quad>
    {
        #region Constructors
        //===========================================================================
        /// <summary>   Constructor. </summary>
        /// <param name="value"> The initial value expressed in quadrants. </param>
        [JsonConstructor]
        public quad(double value)
        {
            // Assigns the field directly, because every struct field must be set before the
            // constructor returns. Json.NET uses this constructor and matches "value" to the
            // serialised "Value" property by name.
            _value = value;
        }

        //---------------------------------------------------------------------------
        /// <summary>   Copy constructor. </summary>
        /// <param name="measurement"> The measurement angle being copied. </param>
        public quad(IAngle measurement)
        {
                // Goes through system units so that any IAngle can be copied in. Example: a rad
                // holding Math.PI becomes 2 here. A null measurement throws NullReferenceException.
                _value = ConvertFromSystemUnit(measurement.InSystemUnits());
        }
        #endregion Constructors

        #region Properties

        //---------------------------------------------------------------------------
        // PROPERTIES

        //---------------------------------------------------------------------------
        /// <summary>   Gets the value. </summary>
        /// <value> The value expressed in quadrants. </value>

        [DataMember]
        public double Value
        {
            // Returns the quad value as stored. No range wrapping is applied.
            get => _value;
            // The private setter lets the DataContract serialiser restore the DataMember. Outside
            // the struct, a value cannot be changed after construction.
            private set => _value = value;
        } // Value

        //---------------------------------------------------------------------------
        /// <summary>   Gets the suffix representing this unit. </summary>
        /// <value> The suffix. </value>
        public static string Suffix => "quad"; // Suffix

        /// <summary>
        /// Forwards the instance interface member to the static Suffix so both always agree.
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
        private static readonly Type _categroyType = typeof(IAngle);

        #endregion Properties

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
            // A quadrant is a right angle, π/2 in system units. Example: 2 gives Math.PI, 1 gives
            // Math.PI / 2, and -4 gives -2π.
            return value * Math.PI / 2.0;
        } // ConvertToSystemUnit

        //---------------------------------------------------------------------------
        /// <summary>
        ///  Convert an amount expressed in the SI units system to this unit.
        /// </summary>
        /// <param name="value">    The amount expressed in the SI units system. </param>
        /// <returns>   The same amount expressed in this unit. </returns>
        public static double ConvertFromSystemUnit(double value)
        {
            // Inverse of ConvertToSystemUnit, so Math.PI gives 2. A round trip returns the original
            // value up to rounding.
            return value / (Math.PI / 2.0);
        } // ConvertFromSystemUnit

        //===========================================================================
        /// <summary>
        ///  Converts the value passed to a value expressed in the SI units system
        ///  (see this.ConvertToSystemUnit)
        /// </summary>
        /// <param name="value">    The value expressed in this unit. </param>
        /// <returns>   The equivalent value expressed in the base system of units. </returns>
        public  double ConvertToSystemUnitFromInstance(double value)
        {
            // Instance wrapper around the static conversion. The instance's own Value is ignored.
            return ConvertToSystemUnit(value);
        } // ConvertToSystemUnitFromInstance

        //---------------------------------------------------------------------------
        /// <summary>   Converts a value from the SI units system to this unit. </summary>
        /// <param name="value">    The value expressed in the SI units system. </param>
        /// <returns>   The equivalent value expressed in this unit. </returns>
        public  double ConvertFromSystemUnitFromInstance(double value)
        {
            // Instance wrapper for the inverse direction. The instance's own Value is ignored.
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
        /// <param name="number"> The amount expressed in this unit. </param>
        /// <returns>   A new instance of this object wrapping the same amount. </returns>
        public static implicit operator quad(double number)
        {
            // The number is taken as quadrants with no conversion. The (quad) casts in the
            // comparison methods below use this conversion.
            return new quad(number);
        } // CASTING OPERATOR
      
        //---------------------------------------------------------------------------
        // UNIT CONVERSIONS

        /// <summary>
        /// Automatic unit conversion from quad to deg given an instance of
        /// this object as input, and returning a new instance of the new object
        /// with the converted value.
        /// </summary>
        /// <param name="measurement">
        ///  An instance of this object representing the original value, expressed
        ///  in the original unit.
        /// </param>
        /// <returns>
        ///  A new instance of this object representing the amount, expressed in
        ///  the target unit.
        /// </returns>
        public static explicit operator deg(quad measurement)
        {
            // Example: 1 quad is Math.PI / 2 in system units, which deg.ConvertFromSystemUnit turns
            // into 90°.
            return new deg(deg.ConvertFromSystemUnit(measurement.InSystemUnits()));
        } // CASTING OPERATOR

        //---------------------------------------------------------------------------
        /// <summary>
        /// Automatic unit conversion from quad to rad given an instance of
        /// this object as input, and returning a new instance of the new object
        /// with the converted value.
        /// </summary>
        /// <param name="measurement">
        ///  An instance of this object representing the original value, expressed
        ///  in the original unit.
        /// </param>
        /// <returns>
        ///  A new instance of this object representing the amount, expressed in
        ///  the target unit.
        /// </returns>
        public static explicit operator rad(quad measurement)
        {
            // Example: 2 quad gives a rad holding Math.PI, since rad keeps system units unchanged.
            return new rad(rad.ConvertFromSystemUnit(measurement.InSystemUnits()));
        } // CASTING OPERATOR

        //---------------------------------------------------------------------------
        /// <summary>
        /// Automatic unit conversion from quad to Rotation given an instance of
        /// this object as input, and returning a new instance of the new object
        /// with the converted value.
        /// </summary>
        /// <param name="measurement">
        ///  An instance of this object representing the original value, expressed
        ///  in the original unit.
        /// </param>
        /// <returns>
        ///  A new instance of this object representing the amount, expressed in
        ///  the target unit.
        /// </returns>
        public static explicit operator Rotation(quad measurement)
        {
            // Rotation.ConvertFromSystemUnit receives the quad value times π/2. Example: 4 quad
            // passes 2π.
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

        public static quad operator +(quad object1)
        {
            // Returns the struct unchanged; the caller receives a copy.
            return object1;
        } // UNARY OPERATOR

        //---------------------------------------------------------------------------
        /// <summary> Unary minus operator. </summary>
        /// <param name="object1"> The object whose value should be negated. </param>
        /// <returns> A new object with the value negated. </returns>
        public static quad operator -(quad object1)
        {
            // Negates the quad value directly, with no wrapping.
            return new quad(-object1.Value);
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
            // Example: a Value of 3 returns 3π/2. Cross-unit Add, Subtract and CompareTo all rely
            // on this method.
            return ConvertToSystemUnit(Value);
        } // InSystemUnits

        //---------------------------------------------------------------------------
        /// <summary>
        ///  Creates an instance of this object containing a different, but
        ///  logically equivalent value, in the same unit.
        /// </summary>
        /// <param name="newValue"> The new value. </param>
        /// <returns>   A copy of this instance, but containing the new value. </returns>
        public quad ReassignClone(double newValue)
        {
            // Value is the only field, so newValue is all a new instance needs. It is taken as
            // quadrants.
            return new quad(newValue);
        } // ReassignClone

        //---------------------------------------------------------------------------
        /// <summary>
        ///  Copy constructor. Creates an new instance of the targeted object and
        ///  copies the values to it.
        /// </summary>
        /// <returns>   A copy of this instance. </returns>
        public quad Clone()
        {
            // Equivalent to plain struct assignment, since Value is the only field.
            return new quad(Value);
        } // Clone

        /// <summary>
        /// Boxes the quad result so it can be returned as IUnitizedValue.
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
            // Always uses the invariant culture, so the separator is a dot. Example: 1.5 prints as
            // "1.5 quad".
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
            // Formats with the current culture, unlike ToString(). Trailing zeros are dropped, so
            // 1.5 with 3 places prints "1.5 quad". A zero or negative count uses "#0" and rounds
            // to a whole number.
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
            // converting path. Example: 2 quad plus a rad of π is π + π = 2π in system units,
            // returned as 4 quad.
            if (addend is IAngle)
                return ReassignClone(ConvertFromSystemUnit(InSystemUnits() +
                    addend.InSystemUnits()));
            // An IAbsolute operand's Value is added as it stands, with no conversion.
            if( addend is Absolute.IAbsolute)
                return ReassignClone(Value + addend.Value);

            // A null addend also reaches this throw, because "is" is false for null.
            throw new Alerts.ArgumentInvalidAlert("Incompatible units.", $"{addend} cannot be added to {this}.");
        } // Addition operator

        //---------------------------------------------------------------------------
        /// <summary>   Subtraction operator. </summary>
        /// <param name="subtrahend">   The value to subtract to this value. </param>
        /// <returns>   The result of the operation. </returns>
        IUnitizedValue IUnitizedValue.Subtract(IUnitizedValue subtrahend)
        {
            // Same order as Add. Example: 4 quad minus a rad of π/2 is 2π - π/2 = 3π/2, returned
            // as 3 quad.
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
            // Forwards to the typed Multiply and boxes the quad result.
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
        public quad Add( quad addend)
        {
            // Both sides are in quadrants, so the raw values are added. Overflow gives infinity,
            // not an exception.
            return ReassignClone(Value + addend.Value);
        } // Add

        //---------------------------------------------------------------------------
        /// <summary>   Subtract the argument to this object. </summary>
        /// <param name="subtrahend">   The value to subtract to this value. </param>
        /// <returns>   The result of the operation. </returns>
        public quad Subtract( quad subtrahend)
        {
            // Raw subtraction. Nothing normalises the result.
            return ReassignClone(Value - subtrahend.Value);
        } // Subtract

        

        //---------------------------------------------------------------------------
        /// <summary>   Multiply this object by the argument. </summary>
        /// <param name="multiplier">   The value to multiply this value by. </param>
        /// <returns>   The result of the operation. </returns>
        public quad Multiply( double multiplier)
        {
            // Scales the quad value. A NaN result makes IsValid false.
            return ReassignClone(Value * multiplier);
        } // Multiply

        //---------------------------------------------------------------------------
        /// <summary>   Divide this object by the argument. </summary>
        /// <param name="divisor">  The value to divide this value by. </param>
        /// <returns>   The result of the operation. </returns>
        public quad Divide( double divisor)
        {
            // There is no zero check. Dividing by zero gives infinity, or NaN when Value is also
            // zero.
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
            // quad values.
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
            // A value above testValue by less than the tolerance still counts as less-or-equal,
            // because Equals allows the tolerance.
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
            // A value just below testValue, within the tolerance, still counts as
            // greater-or-equal.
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
        public bool Equals(quad testValue)
        {
            // Both values are in quadrants and are compared with the tolerance.
            return Equals(testValue.Value);
        } // Equals

        //---------------------------------------------------------------------------
        /// <summary>   Indicates whether this object is not equal to the argument. </summary>
        /// <param name="testValue">    The value to compare to this object. </param>
        /// <returns>   True if they are not equal, false if they are equal. </returns>
        public bool NotEqual(quad testValue)
        {
            return !Equals(testValue);
        } // NotEqual

        //---------------------------------------------------------------------------
        /// <summary>   Indicates whether this object is less than the argument. </summary>
        /// <param name="testValue">    The value to compare to this object. </param>
        /// <returns>   True if this object is less than the argument, false if not. </returns>
        public bool LessThan(quad testValue)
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
        public bool LessThanOrEqual(quad testValue)
        {
            return LessThanOrEqual(testValue.Value);
        } // LessThanOrEqual

        //---------------------------------------------------------------------------
        /// <summary>   Indicates whether this object is greater than the argument. </summary>
        /// <param name="testValue">    The value to compare to this object. </param>
        /// <returns>   True if this object is greater than the argument, false if not. </returns>
        public bool GreaterThan(quad testValue)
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
        public bool GreaterThanOrEqual(quad testValue)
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
            // The argument is converted into quadrants before the test, so the tolerance is in
            // quad units. A null argument throws NullReferenceException.
            return Equals(ConvertFromSystemUnit(value.InSystemUnits()));
        } // Equals

        //===========================================================================
        /// <summary>   Query if this UnitizedValue is equal to the methods argument. </summary>
        /// <param name="value">    The value to compare to, being of an object that
        ///                         implements the IUnitizedValue interface. </param>
        /// <returns>   True if equal, false if not. </returns>
        public bool Equals( IUnitizedValue value)
        {
            // The argument must implement IAngle, or InvalidCastException is thrown. The (quad)
            // cast is the implicit one from double and does not convert again.
            return Equals( (quad)ConvertFromSystemUnit(((IAngle)value).InSystemUnits()));
        } // Equals

        //---------------------------------------------------------------------------
        /// <summary>   Query if this UnitizedValue value is not equal to the methods argument. </summary>
        /// <param name="value">    The value to compare to, being of an object that
        ///                         implements the IUnitizedValue interface. </param>
        /// <returns>   True if not equal, false if not. </returns>
        public bool NotEqual( IUnitizedValue value)
        {
            // Same preconditions and conversion as Equals(IUnitizedValue).
            return !Equals((quad) ConvertFromSystemUnit(((IAngle) value).InSystemUnits()));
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
            // The argument is converted into quadrants first and then compared strictly.
            return LessThan((quad) ConvertFromSystemUnit(((IAngle) value).InSystemUnits()));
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
            // The argument is converted into quadrants, then the tolerant or-equal rule applies.
            return LessThanOrEqual((quad) ConvertFromSystemUnit(((IAngle) value).InSystemUnits()));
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
            // The argument is converted into quadrants and then compared strictly.
            return GreaterThan((quad) ConvertFromSystemUnit(((IAngle) value).InSystemUnits()));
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
            // The argument is converted into quadrants, then the tolerant or-equal rule applies.
            return GreaterThanOrEqual((quad) ConvertFromSystemUnit(((IAngle) value)
                .InSystemUnits()));
        } // GreaterThanOrEqual
        #endregion
        #region ModuleCompareImpl
        //===========================================================================
        #region IComparable Implementation
       
        public int CompareTo(object other)
        {
            // A null argument throws NullReferenceException. A non-IAngle object throws
            // InvalidCastException.
            return CompareTo((IAngle)other);
        }

        public int CompareTo(quad other)
        {
            // Boxes other to reach the IAngle overload.
            return CompareTo((IAngle)other);
        }

        public int CompareTo(IAngle other)
        {
            // Compares system values with the tolerance and returns 0 when they lie within it.
            // Equals applies the same epsilon to quad values, which are the system values divided
            // by π/2, so the two tests can disagree near the threshold.
            return Precision.CompareTo(InSystemUnits(), other.InSystemUnits(), Angle.DefaultEpsilon);
        }

        #endregion
        #endregion
        #endregion

    } // Class quad
} // Namespace RENDALOR.Units.Angle
