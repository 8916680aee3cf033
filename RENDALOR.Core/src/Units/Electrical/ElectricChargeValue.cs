using MathNet.Numerics;
using Newtonsoft.Json;
using System;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;
using RENDALOR.Alerts;
using RENDALOR.Units.Absolute;

namespace RENDALOR.Units.Electrical
{
    /// <summary>
    /// A value type whose only serialized member is Value, read through its private setter, so the
    /// backing field never appears in the payload. A default instance holds zero coulombs.
    /// </summary>
    [DataContract]
    public struct C : IComparable, IUnitizedValue, IElectricCharge, IEquatable<ElectricChargeValue>, IEquatable<IElectricCharge>, IComparable<ElectricChargeValue>, IComparable<IElectricCharge>
    {
        #region Declarations
        /// <summary>
        /// All instances report the charge interface as their category rather than this struct's
        /// own type. Any other IElectricCharge implementation therefore shares the same category.
        /// </summary>
        static readonly Type _categroyType = typeof(IElectricCharge);

        /// <summary>
        /// Holds the charge in coulombs. Coulombs are also the system unit here, so the stored
        /// number and the system-unit number are the same.
        /// </summary>
        double _value;
        #endregion


        #region Constructors
        /// <summary>
        /// 
        /// <para>Constructs instance using the native type <see cref="double"/> as the base unit.
        /// </para>
        /// 
        /// </summary>
        /// <param name="value">
        /// 
        /// <para>A double precision floating point number.</para>
        /// 
        /// </param>
        [JsonConstructor]
        public C(double value)
        {
            // Json.NET picks this constructor through the attribute and binds the "Value" property
            // to this parameter by name. Renaming either one breaks deserialization. NaN and
            // infinities are stored as given; IsValid only rejects NaN.
            _value = value;
        }



        /// <summary>
        /// Instantiates instance by converting a <see cref="IElectricCharge"/> argument to <see cref="double"/> and assigning it as the value.
        /// </summary>
        /// <param name="measurement">A measurement instance.</param>
        public C(IElectricCharge measurement)
        {
            // The measurement must not be null, because calling InSystemUnits on a null reference
            // throws NullReferenceException.
            _value = ConvertFromSystemUnit(measurement.InSystemUnits());
        }


        #endregion


        #region Properties
        #region Value
        /// <summary>
        ///    
        /// <para>Gets or sets the value.</para>
        /// 
        /// </summary>
        /// <value>double</value>
        [DataMember]
        public double Value
        {
            get => _value;
            // Kept private so the value stays immutable to callers. DataContractSerializer can
            // still write through it when deserializing.
            private set => _value = value;
        }
        #endregion

        #region Suffix
        /// <summary>
        ///    
        /// <para>Gets the suffix appended to the numeric part for display and parse values.</para>
        /// 
        /// </summary>
        /// <value>string</value>
        public static string Suffix => "C";

        /// <summary>
        /// Exposes the static suffix through the interface, so code holding an IUnitizedValue sees
        /// the same "C" that ToString appends.
        /// </summary>
        string IUnitizedValue.Suffix => Suffix;


        #endregion

        #region Value Tests
        #region IsValid
        /// <summary>
        /// Gets if the value is set to a valid number.
        /// </summary>
        public bool IsValid => !double.IsNaN(Value);


        #endregion

        #endregion

        #region CategoryType
        /// <summary>
        ///    
        /// <para>Gets the type associated with the unit category.</para>
        /// 
        /// </summary>
        /// <value>Type</value>
        public Type CategoryType => _categroyType;


        #endregion

        #endregion


        #region Methods
        #region Conversions

        #region ConvertToSystemUnit
        /// <summary>
        /// 
        /// <para>Converts a value of this type expressed in unit suffix to a value expressed 
        /// as the base unit <see cref="Double"/>.</para>
        /// 
        /// </summary>
        /// <param name="value">
        /// 
        /// <para>A value in terms of unit suffix.</para>
        /// 
        /// </param>
        /// <returns>double</returns>
        public static double ConvertToSystemUnit(double value)
        {
            // The identity conversion, because the stored unit is the system unit.
            // ConvertFromSystemUnit must stay its exact inverse. The constructor, Add, Subtract,
            // Equals and CompareTo all round-trip values through this pair.
            return value;
        }


        #endregion

        #region ConvertFromSystemUnit
        /// <summary>
        /// 
        /// <para>Converts a value to this type expressed as the base unit <see cref="Double"/> to a value 
        /// in terms of unit suffix.</para>
        /// 
        /// </summary>
        /// <param name="value">
        /// 
        /// <para>A <see cref="Double"/> instance. </para>
        /// 
        /// </param>
        /// <returns>double</returns>
        public static double ConvertFromSystemUnit(double value)
        {
            // Must remain the inverse of ConvertToSystemUnit, so that a value converted to system
            // units and back returns unchanged.
            return value;
        }


        #endregion

        #region Instance
        #region ConvertToSystemUnitFromInstance
        /// <summary>
        /// Provides static access to <see cref = "ConvertToSystemUnit" />
        /// from within an instance.
        /// </summary>
        /// <param name = "value">The value.</param>
        /// <returns>A new instance of <see cref = "double" />
        /// expressed as a <see cref = "double" />.</returns>
        public double ConvertToSystemUnitFromInstance(double value)
        {
            return ConvertToSystemUnit(value);
        }


        #endregion

        #region ConvertFromSystemUnitFromInstance
        /// <summary>
        /// Provides static access to <see cref = "ConvertFromSystemUnit" />
        /// from within an instance.
        /// </summary>
        /// <param name = "value">The value.</param>
        /// <returns>A new instance of <see cref = "double" />
        /// expressed as a <see cref = "double" />.</returns>
        public double ConvertFromSystemUnitFromInstance(double value)
        {
            return ConvertFromSystemUnit(value);
        }


        #endregion

        #endregion
        #endregion

        #region Operators
        /// <summary>
        /// Converts a <see cref="Double"/> to a <see cref="ElectricChargeValue"/>
        /// </summary>
        /// <param name="number">A <see cref="Double"/>.</param>
        public static implicit operator ElectricChargeValue(double number)
        {
            // Implicit, so a bare double can be used wherever a charge is expected. The casts in
            // the IUnitizedValue comparisons depend on this conversion.
            return new ElectricChargeValue(number);
        }

        /// <summary>
        /// Represents the unary plus operator.
        /// </summary>
        /// <param name="object1">A <see cref="ElectricChargeValue"/>.</param>
        /// <returns>The evaluated <see cref="ElectricChargeValue"/>.</returns>
        public static ElectricChargeValue operator +(ElectricChargeValue object1)
        {
            return object1;
        }

        /// <summary>
        /// Represents the unary minus operator.
        /// </summary>
        /// <param name="object1">A <see cref="ElectricChargeValue"/>.</param>
        /// <returns>The evaluated <see cref="ElectricChargeValue"/>.</returns>
        public static ElectricChargeValue operator -(ElectricChargeValue object1)
        {
            // Negating NaN still gives NaN, so an invalid value stays invalid after negation.
            return new ElectricChargeValue(-object1.Value);
        }

        /// <summary>
        /// Represents the + operator.
        /// </summary>
        /// <param name="object1">A <see cref="ElectricChargeValue"/>.</param>
        /// <param name="object2">A <see cref="ElectricChargeValue"/> to add to <paramref name="object1"/>.</param>
        /// <returns>A new <see cref="ElectricChargeValue"/> instance.</returns>
        public static ElectricChargeValue operator +(ElectricChargeValue object1, ElectricChargeValue object2)
        {
            return new ElectricChargeValue(object1.Value + object2.Value);
        }

        /// <summary>
        /// Represents the - operator.
        /// </summary>
        /// <param name="object1">A <see cref="ElectricChargeValue"/>.</param>
        /// <param name="object2">A <see cref="ElectricChargeValue"/> to subtract from <paramref name="object1"/>.</param>
        /// <returns>A new <see cref="ElectricChargeValue"/> instance.</returns>
        public static ElectricChargeValue operator -(ElectricChargeValue object1, ElectricChargeValue object2)
        {
            return new ElectricChargeValue(object1.Value - object2.Value);
        }

        /// <summary>
        /// Represents the * operator.
        /// </summary>
        /// <param name="object1">A <see cref="ElectricChargeValue"/>.</param>
        /// <param name="object2">A <see cref="Double"/> to multiply against <paramref name="object1"/>.</param>
        /// <returns>A new <see cref="ElectricChargeValue"/> instance.</returns>
        public static ElectricChargeValue operator *(ElectricChargeValue object1, double object2)
        {
            return new ElectricChargeValue(object1.Value * object2);
        }

        /// <summary>
        /// Represents the / operator.
        /// </summary>
        /// <param name="object1">A <see cref="ElectricChargeValue"/>.</param>
        /// <param name="object2">A <see cref="Double"/> to divide against <paramref name="object1"/>.</param>
        /// <returns>A new <see cref="ElectricChargeValue"/> instance.</returns>
        public static ElectricChargeValue operator /(ElectricChargeValue object1, double object2)
        {
            // Dividing by zero throws nothing. It gives positive or negative infinity, or NaN for
            // 0/0, and only the NaN case makes IsValid false.
            return new ElectricChargeValue(object1.Value / object2);
        }

        /// <summary>
        /// Tolerant equality through the IElectricCharge overload. Any object that does not
        /// implement IElectricCharge compares unequal, and so does null.
        /// </summary>
        public override bool Equals(object obj)
        {
            // If obj is null, this returns null, which evaluates to false.
            var other = obj as IElectricCharge;
            return other != default(IElectricCharge) ? Equals(other) : default;
        }

        public override int GetHashCode()
        {
            return Value.GetHashCode();
        }

        /// <summary>
        /// Represents the equality (==) operator.
        /// </summary>
        /// <param name="object1">A <see cref="ElectricChargeValue"/> to compare to <paramref name="object2"/>.</param>
        /// <param name="object2">A <see cref="ElectricChargeValue"/> to compare to <paramref name="object1"/>.</param>
        /// <returns><c>true</c> if the objects are equal; <c>false</c> if they do not...undoubtedly a result you see quite often.</returns>
        public static bool operator ==(ElectricChargeValue object1, ElectricChargeValue object2)
        {
            // Values count as equal when they differ by less than ElectricCharge.DefaultEpsilon.
            // The tolerance is absolute, not relative. For example, if the epsilon were 0.001,
            // then 1.0 and 1.0005 would be equal. Because of this, equality is not transitive: 1.0
            // == 1.0008 and 1.0008 == 1.0016 both hold, but 1.0 == 1.0016 does not.
            return Precision.AlmostEqual(object1.Value, object2.Value, ElectricCharge.DefaultEpsilon);
        }

        /// <summary>
        /// Represents the not-equal-to (!=) operator). Just the opposite of <see cref="Equals(ElectricChargeValue)"/>.
        /// Please see the <see href="https://msdn.microsoft.com/en-us/library/336aedhh.aspx">C# operators reference</see>
        /// for details on why you should be carefull using this operator.
        /// </summary>
        /// <param name="object1"></param>
        /// <param name="object2"></param>
        /// <returns><c>true</c> if the objects are not approximately equal; <c>false</c> if they are. </returns>
        public static bool operator !=(ElectricChargeValue object1, ElectricChargeValue object2)
        {
            // The exact inverse of the tolerant ==, so values within epsilon are never "not
            // equal".
            return !(object1 == object2);
        }

        /// <summary>
        /// Represents the greater-than operator.
        /// </summary>
        /// <param name="object1">A <see cref="ElectricChargeValue"/> instance.</param>
        /// <param name="object2">A <see cref="ElectricChargeValue"/> instance.</param>
        /// <returns><c>true</c> if <paramref name="object1"/> is greater than <paramref name="object2"/>. Otherwise, <c>false</c>.</returns>
        public static bool operator >(ElectricChargeValue object1, ElectricChargeValue object2)
        {
            // The relational operators compare exactly, with no tolerance. With an epsilon of
            // 0.001, 1.0 < 1.0005 and 1.0 == 1.0005 are both true.
            return object1.Value > object2.Value;
        }

        /// <summary>
        /// Represents the greater-than-or-equal-to operator.
        /// </summary>
        /// <param name="object1">A <see cref="ElectricChargeValue"/> instance.</param>
        /// <param name="object2">A <see cref="ElectricChargeValue"/> instance.</param>
        /// <returns><c>true</c> if <paramref name="object1"/> is greater than or equal to <paramref name="object2"/>. Otherwise, <c>false</c>.</returns>
        public static bool operator >=(ElectricChargeValue object1, ElectricChargeValue object2)
        {
            // Exact comparison. Unlike GreaterThanOrEqual, it gives false when the left value is
            // only slightly below the right one, inside the tolerance.
            return object1.Value >= object2.Value;
        }

        /// <summary>
        /// Represents the less-than operator.
        /// </summary>
        /// <param name="object1">A <see cref="ElectricChargeValue"/> instance.</param>
        /// <param name="object2">A <see cref="ElectricChargeValue"/> instance.</param>
        /// <returns><c>true</c> if <paramref name="object1"/> is less than <paramref name="object2"/>. Otherwise, <c>false</c>.</returns>
        public static bool operator <(ElectricChargeValue object1, ElectricChargeValue object2)
        {
            return object1.Value < object2.Value;
        }

        /// <summary>
        /// Represents the less-than-or-equal-to operator.
        /// </summary>
        /// <param name="object1">A <see cref="ElectricChargeValue"/> instance.</param>
        /// <param name="object2">A <see cref="ElectricChargeValue"/> instance.</param>
        /// <returns><c>true</c> if <paramref name="object1"/> is less than or equal to <paramref name="object2"/>. Otherwise, <c>false</c>.</returns>
        public static bool operator <=(ElectricChargeValue object1, ElectricChargeValue object2)
        {
            // Exact comparison. Unlike LessThanOrEqual, it gives false when the left value is only
            // slightly above the right one, inside the tolerance.
            return object1.Value <= object2.Value;
        }
        #endregion



        #region Math
        #region Addition
        #region InSystemUnits
        /// <summary>
        /// 
        /// <para>Expresses the value as the base unit <see cref="Double"/>.</para>
        /// 
        /// </summary>
        /// <returns>double</returns>
        public double InSystemUnits()
        {
            // Returns Value unchanged while the conversion pair stays the identity.
            return ConvertToSystemUnit(Value);
        }


        #endregion

        #region ReassignClone
        /// <summary>
        /// 
        /// <para>Creates a new instance of <see cref="ElectricChargeValue"/>.</para>
        /// 
        /// </summary>
        /// <param name="newValue">
        /// 
        /// <para>The new value to assigned to the new instance.</para>
        /// 
        /// </param>
        /// <returns>ElectricChargeValue</returns>
        public ElectricChargeValue ReassignClone(double newValue)
        {
            // The current instance is ignored, and the result depends only on newValue. Every
            // arithmetic method builds its result here.
            return new ElectricChargeValue(newValue);
        }


        #endregion

        #region Clone
        /// <summary>
        /// 
        /// <para>Creates a deep - copy of the current <see cref="ElectricChargeValue"/> instance.</para>
        /// 
        /// </summary>
        /// <returns>ElectricChargeValue</returns>
        public ElectricChargeValue Clone()
        {
            // The struct holds only a double, so copying Value gives a fully independent instance.
            return new ElectricChargeValue(Value);
        }


        #endregion

        #region (explicit impl.) ReassignClone
        /// <summary>
        /// 
        /// <para>Creates a new instance of <see cref="IUnitizedValue"/>.</para>
        /// 
        /// </summary>
        /// <param name="newValue">
        /// 
        /// <para>The new value to assigned to the new instance.</para>
        /// 
        /// </param>
        IUnitizedValue IUnitizedValue.ReassignClone(double newValue)
        {
            return ReassignClone(newValue);
        }


        #endregion

        #region (explicit impl.) Clone
        /// <summary>
        /// 
        /// <para>Creates a deep - copy of the current <see cref="IUnitizedValue"/> instance.</para>
        /// 
        /// </summary>
        /// <returns>IUnitizedValue</returns>
        IUnitizedValue IUnitizedValue.Clone()
        {
            return Clone();
        }


        #endregion

        #region ToString
        /// <summary>
        /// 
        /// <para>Returns a representation of the current value and it's unit in 
        /// plain text.</para>
        /// 
        /// </summary>
        /// <returns>string</returns>
        public override string ToString()
        {
            // Formats with the invariant culture, so the output is "1.5 C" on every machine,
            // whatever the locale's decimal separator.
            return $"{Value.ToString(CultureInfo.InvariantCulture)} {Suffix}";
        }


        #endregion

        #region ToString
        /// <summary>
        /// 
        /// <para>Returns a representation of the current value and it's unit in plain text.</para>
        /// 
        /// </summary>
        /// <param name="decimalPlaces">
        /// 
        /// <para>The number of decimal places to display.</para>
        /// 
        /// </param>
        /// <returns>string</returns>
        public string ToString(int decimalPlaces)
        {
            // Copied to a local so the format call runs on the double, not on the property.
            double val = Value;
            // Each '#' after the point is an optional digit, so trailing zeros are dropped and the
            // count is only a maximum. With 2 places, 1.234 prints as "1.23" and 1.5 prints as
            // "1.5". Zero or negative counts take the "#0" branch, which prints a whole number and
            // keeps a negative length from reaching the string constructor.
            string format = decimalPlaces > 0 ? $"#0.{new string('#', decimalPlaces)}" : "#0";

            // No culture is passed, so the current culture is used. This output can show a comma
            // separator, where the parameterless ToString never does.
            return $"{val.ToString(format)} {Suffix}";
        }


        #endregion

        #region (explicit impl.) Add
        /// <summary>
        /// Represents the + operator.
        /// </summary>
        /// <param name="addend">A <see cref="IUnitizedValue"/> instance to add.</param>
        /// <returns>A new <see cref="IUnitizedValue"/> instance.</returns>
        /// <exception cref="ArgumentInvalidAlert">
        /// The operands are incompatible units.
        /// </exception>
        /// 
        IUnitizedValue IUnitizedValue.Add(IUnitizedValue addend)
        {
            // Absolute units are rejected before the category check. A value that is both
            // IAbsolute and IElectricCharge still throws.
            if (addend is IAbsolute)
            {
                throw new ArgumentInvalidAlert("Incompatible units.", $"{addend} cannot be added to {this}.");
            }

            // For another charge, the raw Values are summed directly, with no unit conversion.
            if (addend is IElectricCharge rv)
            {
                return ReassignClone(Value + addend.Value);
            }

            // Any other non-absolute value belongs to a different category and is rejected as
            // incompatible.
            throw new ArgumentInvalidAlert("Incompatible units.", $"{addend} cannot be added to {this}.");
        }


        #endregion

        #region (explicit impl.) Subtract
        /// <summary>
        /// Represents the - operator.
        /// </summary>
        /// <param name="subtrahend">A <see cref="IUnitizedValue"/> instance to subtract.</param>
        /// <returns>A new <see cref="IUnitizedValue"/> instance.</returns>
        /// <exception cref="ArgumentInvalidAlert">
        /// The operands are incompatible units.
        /// </exception>
        /// 
        IUnitizedValue IUnitizedValue.Subtract(IUnitizedValue subtrahend)
        {
            // Same order as in Add: the absolute check runs first, so an absolute charge is
            // rejected too.
            if (subtrahend is IAbsolute)
            {
                throw new ArgumentInvalidAlert("Incompatible units.", $"{subtrahend} cannot be subtracted from {this}.");
            }

            if (subtrahend is IElectricCharge rv)
            {
                // For another charge, the raw Values are subtracted directly, with no unit
                // conversion.
                return ReassignClone(Value - subtrahend.Value);
            }

            // Any other non-absolute value belongs to a different category and is rejected as
            // incompatible.
            throw new ArgumentInvalidAlert("Incompatible units.", $"{subtrahend} cannot be subtracted from {this}.");
        }


        #endregion

        #region (explicit impl.)  Mutiply
        /// <summary>
        /// Represents the * operator.
        /// </summary>
        /// <param name="multiplier">A <see cref="Double"/> to multiply against the current <see cref="IUnitizedValue"/> instance.</param>
        /// <returns>A new <see cref="IUnitizedValue"/> instance.</returns>
        /// 
        IUnitizedValue IUnitizedValue.Multiply(double multiplier)
        {
            // Forwards to the typed method. The struct result is boxed into the interface.
            return Multiply(multiplier);
        }


        #endregion

        #region (explicit impl.) Divide
        /// <summary>
        /// Represents the / operator.
        /// </summary>
        /// <param name="divisor">A <see cref="Double"/> to divide against the current <see cref="IUnitizedValue"/> instance.</param>
        /// <returns>A new <see cref="IUnitizedValue"/> instance.</returns>
        /// 
        IUnitizedValue IUnitizedValue.Divide(double divisor)
        {
            return Divide(divisor);
        }


        #endregion

        #region Add
        /// <summary>
        /// 
        /// <para>Adds the value and unit to the current instance, returning the 
        /// result as a new instance.</para>
        /// 
        /// <para>Note, you should not expect this to work across value classes 
        /// that represent the same unit. i.e. a linear frequency unit cannot be added to 
        /// a rotational frequency unit. The reason is that linear and rotational 
        /// units do not in reality work this way, and the mathematics do not encode time. 
        /// Always use the native class, or use type casting with the coupled widget.</para>
        /// 
        /// </summary>
        /// <param name="addend">
        /// 
        /// <para>The value and unit on the right hand side of the addition 
        /// expression.</para>
        /// 
        /// </param>
        /// <returns>ElectricChargeValue</returns>
        public ElectricChargeValue Add(ElectricChargeValue addend)
        {
            // A plain sum. Overflow gives infinity and throws nothing.
            return ReassignClone(Value + addend.Value);
        }


        #endregion

        #region Subtract
        /// <summary>
        ///
        /// <para>Subtracts the value and unit from the current instance, returning the 
        /// result as a new instance.</para>
        /// 
        /// <para>Note, you should not expect this to work across value classes 
        /// that represent the same unit. i.e. a linear frequency unit cannot be added to 
        /// a rotational frequency unit. The reason is that linear and rotational 
        /// units do not in reality work this way, and the mathematics do not encode time. 
        /// Always use the native class, or use type casting with the coupled widget.</para>
        /// 
        /// </summary>
        /// <param name="subtrahend">
        /// 
        /// <para>The value and unit on the right hand side of the subtraction 
        /// expression.</para>
        /// 
        /// </param>
        /// <returns>ElectricChargeValue</returns>
        public ElectricChargeValue Subtract(ElectricChargeValue subtrahend)
        {
            return ReassignClone(Value - subtrahend.Value);
        }


        #endregion

        #region Multiply

        #region double
        /// <summary>
        /// 
        /// <para>Multiplies the current instance by a value and a value and unit.</para>
        /// 
        /// </summary>
        /// <param name="multiplier">
        /// 
        /// <para>The value to multiply against the current instance.</para>
        /// 
        /// </param>
        /// <returns>ElectricChargeValue</returns>
        public ElectricChargeValue Multiply(double multiplier)
        {
            // Multiplying by NaN or infinity passes that value through without any exception.
            return ReassignClone(Value * multiplier);
        }


        #endregion


        #endregion

        #region Divide

        #region double
        /// <summary>
        /// 
        /// <para>Divides the current instance by a value.</para>
        /// 
        /// </summary>
        /// <param name="divisor">
        /// 
        /// <para>The value to divide against the current instance.</para>
        /// 
        /// </param>
        /// <returns>ElectricChargeValue</returns>
        public ElectricChargeValue Divide(double divisor)
        {
            // A zero divisor gives infinity or NaN instead of throwing, the same as the /
            // operator.
            return ReassignClone(Value / divisor);
        }


        #endregion


        #endregion
        #endregion

        #region Comparison
        #region double
        /// <summary>
        /// Tests for approximate equality.
        /// </summary>
        /// <param name="testValue">Another instance.</param>
        /// <returns><c>true</c> if the value mathmatically equal; otherwise <c>false</c>.</returns>
        public bool Equals(double testValue)
        {
            // Uses the same absolute tolerance as ==, so this overload and the operator always
            // agree.
            return Precision.AlmostEqual(Value, testValue, ElectricCharge.DefaultEpsilon);
        }

        /// <summary>
        /// Tests for approximate inequality.
        /// </summary>
        /// <param name="testValue">Another instance.</param>
        /// <returns><c>true</c> if the value mathmatically not equal; otherwise <c>false</c>.</returns>
        public bool NotEqual(double testValue)
        {
            return !Equals(testValue);
        }

        /// <summary>
        /// Tests if less than.
        /// </summary>
        /// <param name="testValue">Another instance.</param>
        /// <returns><c>true</c> if the value is less than <paramref name="testValue"/>; otherwise <c>false</c>.</returns>
        public bool LessThan(double testValue)
        {
            // Exact comparison. With an epsilon of 0.001, 1.0 counts as less than 1.0005 even
            // though the two are equal.
            return Value < testValue;
        }

        /// <summary>
        /// Tests if less than or equal to.
        /// </summary>
        /// <param name="testValue">Another instance.</param>
        /// <returns><c>true</c> if the value is less than or equal to <paramref name="testValue"/>; otherwise <c>false</c>.</returns>
        public bool LessThanOrEqual(double testValue)
        {
            // Tolerant. With an epsilon of 0.001, 1.0005 is "less than or equal" to 1.0, while the
            // <= operator says false.
            return LessThan(testValue) || Equals(testValue);
        }

        /// <summary>
        /// Tests if greater than.
        /// </summary>
        /// <param name="testValue">Another instance.</param>
        /// <returns><c>true</c> if the value is greater than <paramref name="testValue"/>; otherwise <c>false</c>.</returns>
        public bool GreaterThan(double testValue)
        {
            // Exact comparison, with no tolerance.
            return Value > testValue;
        }

        /// <summary>
        /// Tests if greater than or equal to.
        /// </summary>
        /// <param name="testValue">Another instance.</param>
        /// <returns><c>true</c> if the value is greater than or equal to <paramref name="testValue"/>; otherwise <c>false</c>.</returns> 
        public bool GreaterThanOrEqual(double testValue)
        {
            // Tolerant. With an epsilon of 0.001, 0.9995 is "greater than or equal" to 1.0, while
            // the >= operator says false.
            return GreaterThan(testValue) || Equals(testValue);
        }


        #endregion

        #region ElectricChargeValue
        /// <summary>
        /// Tests for approximate equality.
        /// </summary>
        /// <param name="testValue">Another instance.</param>
        /// <returns><c>true</c> if the value mathmatically equal; otherwise <c>false</c>.</returns>
        /// 
        public bool Equals(ElectricChargeValue testValue)
        {
            // Compares stored values directly. Both sides are coulombs, so no conversion is
            // needed.
            return Equals(testValue.Value);
        }

        /// <summary>
        /// Tests for approximate inequality.
        /// </summary>
        /// <param name="testValue">Another instance.</param>
        /// <returns><c>true</c> if the value mathmatically not equal; otherwise <c>false</c>.</returns>
        /// 
        public bool NotEqual(ElectricChargeValue testValue)
        {
            return !Equals(testValue);
        }

        /// <summary>
        /// Tests if less than.
        /// </summary>
        /// <param name="testValue">Another instance.</param>
        /// <returns><c>true</c> if the value is less than <paramref name="testValue"/>; otherwise <c>false</c>.</returns>
        /// 
        public bool LessThan(ElectricChargeValue testValue)
        {
            return LessThan(testValue.Value);
        }

        /// <summary>
        /// Tests if less than or equal to.
        /// </summary>
        /// <param name="testValue">Another instance.</param>
        /// <returns><c>true</c> if the value is less than or equal to <paramref name="testValue"/>; otherwise <c>false</c>.</returns>
        /// 
        public bool LessThanOrEqual(ElectricChargeValue testValue)
        {
            return LessThanOrEqual(testValue.Value);
        }

        /// <summary>
        /// Tests if greater than.
        /// </summary>
        /// <param name="testValue">Another instance.</param>
        /// <returns><c>true</c> if the value is greater than <paramref name="testValue"/>; otherwise <c>false</c>.</returns>
        /// 
        public bool GreaterThan(ElectricChargeValue testValue)
        {
            return GreaterThan(testValue.Value);
        }

        /// <summary>
        /// Tests if greater than or equal to.
        /// </summary>
        /// <param name="testValue">Another instance.</param>
        /// <returns><c>true</c> if the value is greater than or equal to <paramref name="testValue"/>; otherwise <c>false</c>.</returns>
        /// 
        public bool GreaterThanOrEqual(ElectricChargeValue testValue)
        {
            return GreaterThanOrEqual(testValue.Value);
        }


        #endregion

        #region IElectricCharge
        /// <summary>
        /// Tests for approximate equality.
        /// </summary>
        /// <param name="value">Another instance.</param>
        /// <returns><c>true</c> if the value mathmatically equal; otherwise <c>false</c>.</returns>
        /// 
        public bool Equals(IElectricCharge value)
        {
            // The argument must not be null, because InSystemUnits on a null reference throws
            // NullReferenceException.
            return Equals(ConvertFromSystemUnit(value.InSystemUnits()));
        }


        #endregion

        #region IUnitizedValue
        /// <summary>
        /// Tests for approximate equality.
        /// </summary>
        /// <param name="value">Another instance.</param>
        /// <returns><c>true</c> if the value mathmatically equal; otherwise <c>false</c>.</returns>
        /// 
        public bool Equals(IUnitizedValue value)
        {
            // Casting a null reference to the interface succeeds, so null then throws
            // NullReferenceException on InSystemUnits. A value of another category throws
            // InvalidCastException. The double result becomes a charge through the implicit
            // conversion. The same rules apply to every IUnitizedValue comparison below.
            return Equals((ElectricChargeValue)ConvertFromSystemUnit(((IElectricCharge)value).InSystemUnits()));
        }

        /// <summary>
        /// Tests for approximate inequality.
        /// </summary>
        /// <param name="value">Another instance.</param>
        /// <returns><c>true</c> if the value mathmatically not equal; otherwise <c>false</c>.</returns>
        /// 
        public bool NotEqual(IUnitizedValue value)
        {
            return !Equals((ElectricChargeValue)ConvertFromSystemUnit(((IElectricCharge)value).InSystemUnits()));
        }

        /// <summary>
        /// Tests if less than.
        /// </summary>
        /// <param name="value">Another instance.</param>
        /// <returns><c>true</c> if the value is less than <paramref name="value"/>; otherwise <c>false</c>.</returns>
        /// 
        public bool LessThan(IUnitizedValue value)
        {
            // Goes through the exact LessThan, so tolerance does not apply here.
            return LessThan((ElectricChargeValue)ConvertFromSystemUnit(((IElectricCharge)value).InSystemUnits()));
        }

        /// <summary>
        /// Tests if less than or equal to.
        /// </summary>
        /// <param name="value">Another instance.</param>
        /// <returns><c>true</c> if the value is less than or equal to <paramref name="value"/>; otherwise <c>false</c>.</returns>
        /// 
        public bool LessThanOrEqual(IUnitizedValue value)
        {
            // Goes through the tolerant LessThanOrEqual.
            return LessThanOrEqual((ElectricChargeValue)ConvertFromSystemUnit(((IElectricCharge)value).InSystemUnits()));
        }

        /// <summary>
        /// Tests if greater than.
        /// </summary>
        /// <param name="value">Another instance.</param>
        /// <returns><c>true</c> if the value is greater than <paramref name="value"/>; otherwise <c>false</c>.</returns>
        /// 
        public bool GreaterThan(IUnitizedValue value)
        {
            // Goes through the exact GreaterThan, so tolerance does not apply here.
            return GreaterThan((ElectricChargeValue)ConvertFromSystemUnit(((IElectricCharge)value).InSystemUnits()));
        }

        /// <summary>
        /// Tests if greater than or equal to.
        /// </summary>
        /// <param name="value">Another instance.</param>
        /// <returns><c>true</c> if the value is greater than or equal to <paramref name="value"/>; otherwise <c>false</c>.</returns>
        /// 
        public bool GreaterThanOrEqual(IUnitizedValue value)
        {
            // Goes through the tolerant GreaterThanOrEqual.
            return GreaterThanOrEqual((ElectricChargeValue)ConvertFromSystemUnit(((IElectricCharge)value).InSystemUnits()));
        }


        #endregion

        #region CompareTo
        /// <summary>
        /// Provides comparison based on magnitude
        /// </summary>
        /// <param name="other">The other object to compare this object with.</param>
        /// <returns>A signed integer that indicates the relative values of this and the other object.</returns>
        public int CompareTo(object other)
        {
            // An object that does not implement IElectricCharge throws InvalidCastException. Null
            // passes the cast and then throws NullReferenceException inside the comparison.
            return CompareTo((IElectricCharge)other);
        }

        /// <summary>
        /// Provides comparison based on magnitude
        /// </summary>
        /// <param name="other">The other object to compare this object with.</param>
        /// <returns>A signed integer that indicates the relative values of this and the other object.</returns>
        public int CompareTo(ElectricChargeValue other)
        {
            // Boxes this value so that every CompareTo overload shares one tolerant comparison.
            return CompareTo((IElectricCharge)other);
        }

        /// <summary>
        /// Provides comparison based on magnitude
        /// </summary>
        /// <param name="other">The other object to compare this object with.</param>
        /// <returns>A signed integer that indicates the relative values of this and the other object.</returns>
        /// 
        public int CompareTo(IElectricCharge other)
        {
            // Returns 0 when the values are within DefaultEpsilon, otherwise -1 or 1. Sort order
            // therefore agrees with == but not with the exact < and > operators: with an epsilon
            // of 0.001, 1.0 and 1.0005 compare as 0.
            return Precision.CompareTo(InSystemUnits(), other.InSystemUnits(), ElectricCharge.DefaultEpsilon);
        }


        #endregion

        #endregion
        #endregion
        #endregion
    }
}
