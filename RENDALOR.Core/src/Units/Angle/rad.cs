using RENDALOR.Units.Absolute;
using System;
using System.Globalization;
using System.Runtime.Serialization;
using MathNet.Numerics;
using Newtonsoft.Json;

namespace RENDALOR.Units.Angle
{
    /// <summary>
    /// Radian is the base unit of measure of angular magnitude in the SI Unit
    /// system. This object should not be directly constructed, but is used as
    /// part of the Angle class to wrap a value in system units, and to provide
    /// validation, conversions,  and arithmetic and comparison operators for
    /// measurements of this type.
    /// </summary>
    [DataContract]
    public struct rad : IComparable, IUnitizedValue, IAngle, IEquatable<IAngle>,
        IComparable<IAngle>, IEquatable<rad>, IComparable<rad>
    {
        #region Properties
        //===========================================================================
        /// <summary>   Constructor. </summary>
        /// <param name="value">    The initial value expressed in radians.. </param>
        [JsonConstructor]
        public rad(double value)
        {
            // Assigns the field directly, because every struct field must be set before the
            // constructor returns. Json.NET uses this constructor and matches "value" to the
            // serialised "Value" property by name.
            _value = value;
        }

        //---------------------------------------------------------------------------
        /// <summary>   Copy constructor. </summary>
        /// <param name="measurement">  The measurement. </param>
        public rad(IAngle measurement)
        {
            // ConvertFromSystemUnit is the identity here, so this stores whatever the argument
            // reports in system units. Example: a deg of 180 gives Math.PI. A null measurement
            // throws NullReferenceException.
            _value = ConvertFromSystemUnit(measurement.InSystemUnits());
        }
        #endregion
        #region Properties
        //===========================================================================
        // PROPERTIES

        /// <summary>   Gets the value. </summary>
        /// <value> The value expressed in radians. </value>

        [DataMember]
        public double Value
        {
            // Returns the radian value as stored. No wrapping into a single turn is done.
            get => _value;
            // The private setter lets the DataContract serialiser restore the DataMember. Outside
            // the struct, a value cannot be changed after construction.
            private set => _value = value;
        } // Value

        //---------------------------------------------------------------------------
        /// <summary>   Gets the suffix. </summary>
        /// <value> The suffix. </value>
        public static string Suffix => "rad"; // Suffix

        /// <summary>
        /// Forwards the instance interface member to the static Suffix.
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

        /// <summary>   The inner value. </summary>
        private double _value;

        // category type
        private static readonly Type _categroyType = typeof(IAngle);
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
            // Identity: radian values are already in system units, so Math.PI stays Math.PI.
            return value;
        } // ConvertToSystemUnit

        //---------------------------------------------------------------------------
        /// <summary>
        ///  Convert an amount expressed in the SI units system to this unit.
        /// </summary>
        /// <param name="value">    The amount expressed in the SI units system. </param>
        /// <returns>   The same amount expressed in this unit. </returns>
        public static double ConvertFromSystemUnit( double value)
        {
                // Identity as well. The IAngle comparison and arithmetic paths below therefore
                // reduce to working on raw system values.
                return value;
        } // ConvertFromSystemUnit

        //===========================================================================
        /// <summary>
        ///  Converts the value passed to a value expressed in the SI units system
        ///  (see this.ConvertToSystemUnit)
        /// </summary>
        /// <param name="value">    The value expressed in this unit. </param>
        /// <returns>   The equivalent value expressed in the base system of units. </returns>
        public double ConvertToSystemUnitFromInstance(double value)
        {
            // Instance wrapper around the static conversion. The instance's own Value is ignored.
            return ConvertToSystemUnit(value);
        } // ConvertToSystemUnitFromInstance

        //---------------------------------------------------------------------------
        /// <summary>   Converts a value from the SI units system to this unit. </summary>
        /// <param name="value">    The value expressed in the SI units system. </param>
        /// <returns>   The equivalent value expressed in this unit. </returns>
        public double ConvertFromSystemUnitFromInstance(double value)
        {
            // Instance wrapper for the inverse direction. The instance's own Value is ignored.
            return ConvertFromSystemUnit(value);
        } // ConvertFromSystemUnitFromInstance

        #endregion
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
        public static implicit operator rad(double number)
        {
            // The number is taken as radians as it stands. The (rad) casts in the comparison
            // methods below use this conversion.
            return new rad(number);
        } // CASTING OPERATOR

        //---------------------------------------------------------------------------
        // UNIT CONVERSIONS

        /// <summary>
        /// Automatic unit conversion from rad to deg given an instance of
        /// this object as input, and returning a new instance of the new object
        /// with the converted value.
        /// </summary>
        /// <param name="measurement">  An instance of this object representing the original
        ///                             value, expressed in the original unit. </param>
        /// <returns>   A new instance of this object representing the amount,
        ///             expressed in the target unit. </returns>
        public static explicit operator deg(rad measurement)
        {
            // Example: Math.PI gives 180°, since the system value passes straight to
            // deg.ConvertFromSystemUnit.
            return new deg(deg.ConvertFromSystemUnit(measurement.InSystemUnits()));
        } // CASTING OPERATOR

        //---------------------------------------------------------------------------
        /// <summary>
        /// Automatic unit conversion from rad to quad given an instance of
        /// this object as input, and returning a new instance of the new object
        /// with the converted value.
        /// </summary>
        /// <param name="measurement">  An instance of this object representing the original
        ///                             value, expressed in the original unit. </param>
        /// <returns>   A new instance of this object representing the amount,
        ///             expressed in the target unit. </returns>
        public static explicit operator quad(rad measurement)
        {
            // Example: Math.PI rad gives 2 quad, because quad.ConvertFromSystemUnit divides by π/2.
            return new quad(quad.ConvertFromSystemUnit(measurement.InSystemUnits()));
        } // CASTING OPERATOR

        //---------------------------------------------------------------------------
        /// <summary>
        /// Automatic unit conversion from rad to Rotation given an instance of
        /// this object as input, and returning a new instance of the new object
        /// with the converted value.
        /// </summary>
        /// <param name="measurement">  An instance of this object representing the original
        ///                             value, expressed in the original unit. </param>
        /// <returns>   A new instance of this object representing the amount,
        ///             expressed in the target unit. </returns>
        public static explicit operator Rotation(rad measurement)
        {
            // Rotation.ConvertFromSystemUnit receives the radian value unchanged.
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
        public static rad operator +(rad object1)
        {
            // Returns the struct unchanged; the caller receives a copy.
            return object1;
        } // UNARY OPERATOR

        //---------------------------------------------------------------------------
        /// <summary> Unary minus operator. </summary>
        /// <param name="object1"> The object whose value should be negated. </param>
        /// <returns> A new object with the value negated. </returns>
        public static rad operator -(rad object1)
        {
            // Negates the radian value with no wrapping.
            return new rad(-object1.Value);
        } // UNARY OPERATOR
  
        #endregion UnaryOperators
        #region ObjectImplFragment
        //---------------------------------------------------------------------------
        /// <summary> Addition operator. </summary>
        /// <param name="object1"> The left-argument to the operation. </param>
        /// <param name="object2"> The right-argument to the operation. </param>
        /// <returns> The result of the operation. </returns>
        public static rad operator +(rad object1, rad object2)
        {
            // Both operands are radians, so the raw values are added. Overflow gives infinity
            // rather than an exception.
            return new rad(object1.Value + object2.Value);
        } // Addition operator

        //---------------------------------------------------------------------------
        /// <summary> Subtraction operator. </summary>
        /// <param name="object1"> The left-argument to the operation. </param>
        /// <param name="object2"> The right-argument to the operation. </param>
        /// <returns> The result of the operation. </returns>
        public static rad operator -(rad object1, rad object2)
        {
            // Raw subtraction. A negative result stays negative.
            return new rad(object1.Value - object2.Value);
        } // Subtraction operator

        //---------------------------------------------------------------------------
        /// <summary> Multiplication operator. </summary>
        /// <param name="object1"> The left-argument to the operation. </param>
        /// <param name="object2"> The right-argument to the operation. </param>
        /// <returns> The result of the operation. </returns>
        public static rad operator *(rad object1, double object2)
        {
            // Only a rad on the left and a double on the right take this operator. It scales the
            // radian value.
            return new rad(object1.Value * object2);
        } // Multiplication operator

        //---------------------------------------------------------------------------
        /// <summary> Division operator. </summary>
        /// <param name="object1"> The left-argument to the operation. </param>
        /// <param name="object2"> The right-argument to the operation. </param>
        /// <returns> The result of the operation. </returns>
        public static rad operator /(rad object1, double object2)
        {
            // There is no zero check. Dividing by zero gives infinity, or NaN when Value is also
            // zero, after which IsValid is false.
            return new rad(object1.Value / object2);
        } // Division operator

        //---------------------------------------------------------------------------
        /// <summary>   Indicates whether this instance and a specified object are equal. </summary>
        /// <param name="obj">  The object to compare with the current instance. </param>
        public override bool Equals(object obj)
        {
            // A null argument returns false instead of throwing.
            if (obj == null)
                return false; // nothing can NOT be equal to something.

            // Any boxed IAngle is accepted, including deg and quad. An object that is not an
            // IAngle returns false rather than throwing.
            var temp = obj as IAngle;
            if (temp == null)
                return false; // cannot convert to a compatible value.

            // temp is typed IAngle, so overload resolution picks Equals(IAngle), which compares in
            // radians with the tolerance. Example: a boxed deg of 180 equals a rad of Math.PI.
            return Equals(temp);
        } // Equals

        //---------------------------------------------------------------------------
        /// <summary>
        ///  Returns the hash code for this instance.
        /// </summary>
        /// <returns>   A hash code for this instance, suitable for use in hashing algorithms and data structures such as a hash table.</returns>
        public override int GetHashCode()
        {
            // The hash comes from the exact double, while Equals and == allow a tolerance. Two
            // values that compare equal can therefore hash differently, and hashed collections
            // match only identical values.
            return Value.GetHashCode();
        } // GetHashCode

        //---------------------------------------------------------------------------
        /// <summary>   Equality operator. </summary>
        /// <param name="object1">  The left-argument for comparison. </param>
        /// <param name="object2">  The right-argument for comparison. </param>
        /// <returns>   If the left is equal to the right.</returns>
        public static bool operator ==(rad object1, rad object2)
        {
            // Tolerant equality on radian values, using Angle.DefaultEpsilon as an absolute error.
            return object1.Value.AlmostEqual(object2.Value, Angle.DefaultEpsilon);
        } // Equality operator
        
        //---------------------------------------------------------------------------
        /// <summary>   Inequality operator. </summary>
        /// <param name="object1">  The left-argument for comparison. </param>
        /// <param name="object2">  The right-argument for comparison. </param>
        /// <returns>   If the left is not equal to the right.</returns>
        public static bool operator !=(rad object1, rad object2)
        {
            // Exact negation of the tolerant ==.
            return !( object1 == object2 );
        } // Inequality operator

        //---------------------------------------------------------------------------
        /// <summary>   Greater-than operator. </summary>
        /// <param name="object1">  The left-argument for comparison. </param>
        /// <param name="object2">  The right-argument for comparison. </param>
        /// <returns>   If the left is greater than the right.</returns>
        public static bool operator >(rad object1, rad object2)
        {
            // Strict comparison with no tolerance. It is false when either side is NaN.
            return object1.Value > object2.Value;
        } // Greater-than operator

        //---------------------------------------------------------------------------
        /// <summary>   Greater-than or equal operator. </summary>
        /// <param name="object1">  The left-argument for comparison. </param>
        /// <param name="object2">  The right-argument for comparison. </param>
        /// <returns>   If the left is greater than or equal to the right.</returns>
        public static bool operator >=(rad object1, rad object2)
        {
            // Exact comparison with no tolerance. GreaterThanOrEqual(rad) also accepts values just
            // below within Angle.DefaultEpsilon, so the operator and the method can differ for
            // near-equal values.
            return object1.Value >= object2.Value;
        } // Greater-than or equal operator

        //---------------------------------------------------------------------------
        /// <summary>   Less-than operator. </summary>
        /// <param name="object1">  The left-argument for comparison. </param>
        /// <param name="object2">  The right-argument for comparison. </param>
        /// <returns>   If the left is less than the right.</returns>
        public static bool operator <(rad object1, rad object2)
        {
            // Strict comparison with no tolerance. It is false when either side is NaN.
            return object1.Value < object2.Value;
        } // Less-than operator

        //---------------------------------------------------------------------------
        /// <summary>   Less-than or equal operator. </summary>
        /// <param name="object1">  The left-argument for comparison. </param>
        /// <param name="object2">  The right-argument for comparison. </param>
        /// <returns>   If the left is less than or equal to the right.</returns>
        public static bool operator <=(rad object1, rad object2)
        {
            // Exact comparison with no tolerance. LessThanOrEqual(rad) also accepts values just
            // above within Angle.DefaultEpsilon, so the operator and the method can differ for
            // near-equal values.
            return object1.Value <= object2.Value;
        } // Less-than or equal operator
        #endregion ObjectImplFragment
        #region IUnitizedValueInterface
        //===========================================================================
        // INTERFACE IMPLEMENTATION
        
        //---------------------------------------------------------------------------
        /// <summary>
        /// Gets the contents of an instance, expressed in the global SI unit
        /// system for this base-quantity type.
        /// </summary>
        /// <value> This instance expressed in the SI units system. </value>
        public double InSystemUnits()
        {
            // Identity here, so this returns Value unchanged. Cross-unit Add, Subtract and
            // CompareTo still call it so that all three units share one code shape.
            return ConvertToSystemUnit(Value);
        } // InSystemUnits

        //---------------------------------------------------------------------------
        /// <summary>
        ///  Creates an instance of this object containing a different, but
        ///  logically equivalent value, in the same unit.
        /// </summary>
        /// <param name="newValue"> The new value. </param>
        /// <returns>   A copy of this instance, but containing the new value. </returns>
        public rad ReassignClone(double newValue)
        {
            // Value is the only field, so newValue is all a new instance needs. It is taken as
            // radians.
            return new rad(newValue);
        } // ReassignClone

        //---------------------------------------------------------------------------
        /// <summary>
        ///  Copy constructor. Creates an new instance of the targeted object and
        ///  copies the values to it.
        /// </summary>
        /// <returns>   A copy of this instance. </returns>
        public rad Clone()
        {
            // Equivalent to plain struct assignment, since Value is the only field.
            return new rad(Value);
        } // Clone

        /// <summary>
        /// Boxes the rad result so it can be returned as IUnitizedValue.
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
            // "1.5 rad".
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
            // 1.5 with 3 places prints "1.5 rad". A zero or negative count uses "#0" and rounds to
            // a whole number.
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
            // converting path. Example: 1.0 rad plus 90° gives 1.0 + Math.PI / 2, about 2.571 rad.
            if (addend is IAngle)
                return ReassignClone(ConvertFromSystemUnit(InSystemUnits() +
                                                           addend.InSystemUnits()));

            // An IAbsolute operand's Value is added as it stands, with no conversion.
            if (addend is IAbsolute)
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
            // Same order as Add. Example: Math.PI rad minus 90° leaves Math.PI / 2.
            if (subtrahend is IAngle)
                return ReassignClone(ConvertFromSystemUnit(InSystemUnits() -
                                                           subtrahend.InSystemUnits()));

            // Raw value subtraction with no conversion.
            if (subtrahend is IAbsolute)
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
            // Forwards to the typed Multiply and boxes the rad result.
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
        // These image the summing, subtraction, multiplication, or division
        // operations represented by the operator overloads above, but work
        // through instance methods that can be used where the lexical operators
        // are not supported.

        //---------------------------------------------------------------------------
        /// <summary>   Sum the argument to this object. </summary>
        /// <param name="addend">   The value to add to this value. </param>
        /// <returns>   The result of the operation. </returns>
        public rad Add( rad addend)
        {
            // Same result as the + operator, for callers that cannot use operators.
            return ReassignClone(Value + addend.Value);
        } // Add

        //---------------------------------------------------------------------------
        /// <summary>   Subtract the argument to this object. </summary>
        /// <param name="subtrahend">   The value to subtract to this value. </param>
        /// <returns>   The result of the operation. </returns>
        public rad Subtract( rad subtrahend)
        {
            // Same result as the binary - operator.
            return ReassignClone(Value - subtrahend.Value);
        } // Subtract

        

        //---------------------------------------------------------------------------
        /// <summary>   Multiply this object by the argument. </summary>
        /// <param name="multiplier">   The value to multiply this value by. </param>
        /// <returns>   The result of the operation. </returns>
        public rad Multiply( double multiplier)
        {
            // Same result as the * operator.
            return ReassignClone(Value * multiplier);
        } // Multiply

        //---------------------------------------------------------------------------
        /// <summary>   Divide this object by the argument. </summary>
        /// <param name="divisor">  The value to divide this value by. </param>
        /// <returns>   The result of the operation. </returns>
        public rad Divide( double divisor)
        {
            // Same result as the / operator, including infinity or NaN for a zero divisor.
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
            // radian values. The == operator applies the same test.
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
            // A value above testValue by less than the tolerance still counts as less-or-equal.
            // This is unlike the <= operator, which compares exactly.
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
            // greater-or-equal. This is unlike the >= operator, which compares exactly.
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
        public bool Equals(rad testValue)
        {
            // Both values are radians and are compared with the tolerance.
            return Equals(testValue.Value);
        } // Equals

        //---------------------------------------------------------------------------
        /// <summary>   Indicates whether this object is not equal to the argument. </summary>
        /// <param name="testValue">    The value to compare to this object. </param>
        /// <returns>   True if they are not equal, false if they are equal. </returns>
        public bool NotEqual(rad testValue)
        {
            return !Equals(testValue);
        } // NotEqual

        //---------------------------------------------------------------------------
        /// <summary>   Indicates whether this object is less than the argument. </summary>
        /// <param name="testValue">    The value to compare to this object. </param>
        /// <returns>   True if this object is less than the argument, false if not. </returns>
        public bool LessThan(rad testValue)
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
        public bool LessThanOrEqual(rad testValue)
        {
            return LessThanOrEqual(testValue.Value);
        } // LessThanOrEqual

        //---------------------------------------------------------------------------
        /// <summary>   Indicates whether this object is greater than the argument. </summary>
        /// <param name="testValue">    The value to compare to this object. </param>
        /// <returns>   True if this object is greater than the argument, false if not. </returns>
        public bool GreaterThan(rad testValue)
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
        public bool GreaterThanOrEqual(rad testValue)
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
            // Because conversion is the identity, this compares the argument's system value
            // directly with the tolerance. A null argument throws NullReferenceException.
            return Equals(ConvertFromSystemUnit(value.InSystemUnits()));
        } // Equals

        //===========================================================================
        /// <summary>   Query if this UnitizedValue is equal to the methods argument. </summary>
        /// <param name="value">    The value to compare to, being of an object that
        ///                         implements the IUnitizedValue interface. </param>
        /// <returns>   True if equal, false if not. </returns>
        public bool Equals( IUnitizedValue value)
        {
            // The argument must implement IAngle, or InvalidCastException is thrown. The (rad)
            // cast is the implicit one from double and adds no conversion.
            return Equals( (rad)ConvertFromSystemUnit(((IAngle)value).InSystemUnits()));
        } // Equals

        //---------------------------------------------------------------------------
        /// <summary>   Query if this UnitizedValue value is not equal to the methods argument. </summary>
        /// <param name="value">    The value to compare to, being of an object that
        ///                         implements the IUnitizedValue interface. </param>
        /// <returns>   True if not equal, false if not. </returns>
        public bool NotEqual( IUnitizedValue value)
        {
            // Same preconditions and conversion as Equals(IUnitizedValue).
            return !Equals((rad) ConvertFromSystemUnit(((IAngle) value).InSystemUnits()));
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
            // The argument's system value is compared strictly, with no tolerance.
            return LessThan((rad) ConvertFromSystemUnit(((IAngle) value).InSystemUnits()));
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
            // The argument's system value goes through the tolerant or-equal rule.
            return LessThanOrEqual((rad) ConvertFromSystemUnit(((IAngle) value).InSystemUnits()));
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
            // The argument's system value is compared strictly.
            return GreaterThan((rad) ConvertFromSystemUnit(((IAngle) value).InSystemUnits()));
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
            // The argument's system value goes through the tolerant or-equal rule.
            return GreaterThanOrEqual((rad) ConvertFromSystemUnit(((IAngle) value)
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

        public int CompareTo(rad other)
        {
            // Boxes other to reach the IAngle overload.
            return CompareTo((IAngle)other);
        }

        /// <inheritdoc />
        public int CompareTo(IAngle other)
        {
            // Here system values are radian values, so this uses the same tolerance and unit as
            // Equals. It returns 0 when the values are within Angle.DefaultEpsilon, and otherwise
            // the ordinary ordering.
            return Precision.CompareTo(InSystemUnits(), other.InSystemUnits(), Angle.DefaultEpsilon);
        }
        #endregion
        #endregion
        #endregion
  
    } // Class rad
} // Namespace RENDALOR.Units.Angle
