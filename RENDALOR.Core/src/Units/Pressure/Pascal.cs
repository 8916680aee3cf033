using System;
using System.Linq;

using RENDALOR.Alerts;
using RENDALOR.Units;
using RENDALOR.Units.Absolute;

using Newtonsoft.Json;

namespace RENDALOR.Units.Pressure
{
    /// <summary>
    /// A measurement of a change in pressure (kg.m-1.s-2)
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public struct Pascal : IComparable, IUnitizedValue, IPressure, IEquatable<Pascal>, IEquatable<IPressure>, IComparable<Pascal>, IComparable<IPressure>
    {
        #region Constants
        /// <summary>
        /// This is the suffix applied to the value
        /// </summary>
        public static string Suffix => "Pa";
        /// <summary>
        /// Forwards to the static Suffix so callers holding an IUnitizedValue get the same "Pa"
        /// text as callers using the struct directly.
        /// </summary>
        string IUnitizedValue.Suffix => Suffix;
        #endregion
        #region Constructors
        /// <summary>
        /// Newtonsoft.Json builds the value through this constructor, matching the JSON "value"
        /// property to the parameter by name, because the Value setter is private.
        /// </summary>
        [JsonConstructor]
        public Pascal(double value)
        {
            // No range check: NaN and infinities are stored as given, and IsValid reports only
            // NaN.
            this.Value = value;
        }
        public Pascal(IPressure measurement)
        {
            // Any pressure unit is normalised through the system unit, so this accepts every
            // IPressure. A null measurement throws when InSystemUnits is called.
            this.Value = Pascal.ConvertFromSystemUnit(measurement.InSystemUnits());
        }
        #endregion

        #region Properties Required by Value
        /// <summary>
        /// This is the only member the data contract carries. The unit is implied by the struct
        /// type, so a stored number is read back as pascals.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public double Value { get; private set; }
        #endregion

        #region Properties Required by IUnitizedValue
        /// <summary>
        /// Only NaN is invalid. Positive and negative infinity, such as the result of dividing by
        /// zero, still count as valid.
        /// </summary>
        public bool IsValid => !double.IsNaN(Value);
        #endregion

        #region Properties Inherited from IUnitizedValue
        /// <summary>
        /// This returns a type of the category to which an object belongs.
        /// </summary>
        public Type CategoryType => Pascal._categroyType;
        #endregion
        #region Unit Conversions (Base is Pascal)
        /// <summary>
        /// This is the conversion method for converting Pascal to the default base unit.
        /// </summary>
        public static double ConvertToSystemUnit(double value)
        {
            // Pascal is the system unit, so this is an identity. Other pressure types scale to and
            // from this value.
            return value;
        }

        /// <summary>
        /// This is the conversion method for converting the default base units to Pascal.
        /// </summary>
        public static double ConvertFromSystemUnit(double value)
        {
            // Identity for the same reason: a pascal value in system units is the same number.
            return value;
        }
        /// <inheritdoc/>
        public double ConvertToSystemUnitFromInstance(double value) => ConvertToSystemUnit(value);
        /// <inheritdoc/>
        public double ConvertFromSystemUnitFromInstance(double value) => ConvertFromSystemUnit(value);
        #endregion

        #region Explicit Cast Operators
        /// <summary>
        /// This is the implicit cast operator between the primitive double unitless value and the strongly-typed object.
        /// </summary>
        public static implicit operator Pascal(double number)
        {
            // A bare double is always taken as pascals, so Pascal p = 101325 is 101325 Pa.
            return new Pascal(number);
        }
        /// <summary>
        /// Every cast goes source to system unit to target, so each unit only needs its own pair of
        /// conversions. For example, new Pascal(5) becomes 5 kg/m·s², because both conversions in
        /// that path are identities.
        /// </summary>
        public static explicit operator KilogramPerMeterSecondSquared(Pascal measurement)
        {
            return new KilogramPerMeterSecondSquared(KilogramPerMeterSecondSquared.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }
        public static explicit operator NewtonsPerSquareMetre(Pascal measurement)
        {
            return new NewtonsPerSquareMetre(NewtonsPerSquareMetre.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }
        public static explicit operator PoundsPerSquareInch(Pascal measurement)
        {
            return new PoundsPerSquareInch(PoundsPerSquareInch.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }
        public static explicit operator Bar(Pascal measurement)
        {
            return new Bar(Bar.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }
        public static explicit operator Megapascal(Pascal measurement)
        {
            return new Megapascal(Megapascal.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }
        #endregion

        #region Standard Mathematical Operator Overloads

        /// <summary>
        /// Defines the unary plus operator for providing the properties of a Pressure object.
        /// 
        /// This does not actually do anything.
        /// </summary>
        public static Pascal operator +(Pascal object1)
        {
            // Returns the struct by value, so the caller gets a copy.
            return object1;
        }
        /// <summary>
        /// The negation operator for obtaining the negative of a pressure measurement.
        /// </summary>
        public static Pascal operator -(Pascal object1)
        {
            return new Pascal(-object1.Value);
        }
        /// <summary>
        /// The addition operator for a Pressure object. It adds two objects together (like normal addition).
        /// </summary>
        public static Pascal operator +(Pascal object1, Pascal object2)
        {
            return new Pascal(object1.Value + object2.Value);
        }
        /// <summary>
        /// The minus operator for a Pressure object. It subtracts one object from another (like normal subtraction).
        /// </summary>
        public static Pascal operator -(Pascal object1, Pascal object2)
        {
            return new Pascal(object1.Value - object2.Value);
        }
        /// <summary>
        /// The multiplication operator for a Pressure object. It multiplies the object by a number (like normal multiplication).
        /// </summary>
        public static Pascal operator *(Pascal object1, double object2)
        {
            // Multiplying by NaN gives NaN, and IsValid then reports false.
            return new Pascal(object1.Value * object2);
        }
        /// <summary>
        /// The division operator for a Pressure object. It divides by the second object (like normal division).
        /// </summary>
        public static Pascal operator /(Pascal object1, double object2)
        {
            // Dividing by zero does not throw. It gives an infinity, or NaN when the value is also
            // zero.
            return new Pascal(object1.Value / object2);
        }
        public override bool Equals(object obj)
        {
            // Any pressure type qualifies, so a Pascal can equal a boxed value of another pressure
            // unit that has the same system-unit value within DefaultEpsilon. Null and
            // non-pressure objects return false.
            if (!(obj is IPressure))
                return false;

            return Equals((IPressure)obj);
        }

        public override int GetHashCode()
        {
            return Value.GetHashCode();
        }

        /// <summary>
        /// The equality operator for a Pressure object. It checks for equality between two objects using the <cref>DefaultEpsilon</cref>.
        /// </summary>
        public static bool operator ==(Pascal object1, Pascal object2) => MathNet.Numerics.Precision.AlmostEqual(object1.Value, object2.Value, Pressure.DefaultEpsilon);

        /// <summary>
        /// The inequality operator for a Pressure object. It checks for difference between two objects values using the <cref>DefaultEpsilon</cref>.
        /// </summary>
        public static bool operator !=(Pascal object1, Pascal object2) => !(object1 == object2);

        /// <summary>
        /// The greater-than operator for a pressure object. It checks if the first object is larger than the second.
        /// 
        /// The comparison is done in the base units.
        /// </summary>
        public static bool operator >(Pascal object1, Pascal object2) => object1.Value > object2.Value;

        /// <summary>
        /// The greater-than-or-equal to operator for a pressure object. It checks if the first object is larger than or equal to the second.
        /// 
        /// The comparison is done in the base units.
        /// </summary>
        public static bool operator >=(Pascal object1, Pascal object2) => object1.Value >= object2.Value;

        /// <summary>
        /// The less-than operator for a pressure object. It checks if the first object is smaller than the second.
        /// 
        /// The comparison is done in the base units.
        /// </summary>
        public static bool operator <(Pascal object1, Pascal object2) => object1.Value < object2.Value;

        /// <summary>
        /// The less-than-or-equal to operator for a pressure object. It checks if the first object is smaller than or equal to the second.
        /// 
        /// The comparison is done in the base units.
        /// </summary>
        public static bool operator <=(Pascal object1, Pascal object2) => object1.Value <= object2.Value;
        #endregion

        #region Required Methods for IUnitizedValue
        /// <summary>
        /// This method returns the value of the Pressure object in the default unit.
        /// </summary>
        public double InSystemUnits()
        {
            return ConvertToSystemUnit(this.Value);
        }
        #endregion

        #region Required Method for INewable, Clonable
        /// <summary>
        /// This is a simple reassignClone method that creates a clone and sets the new value.
        /// </summary>
        public Pascal ReassignClone(double newValue)
        {
            // Value is the only state, so a new instance holding newValue is a complete clone.
            return new Pascal(newValue);
        }
        /// <inheritdoc/>
        public Pascal Clone() => new Pascal(this.Value);
        /// <inheritdoc/>
        IUnitizedValue IUnitizedValue.ReassignClone(double newValue) => (IUnitizedValue)ReassignClone(newValue);
        /// <inheritdoc/>
        IUnitizedValue IUnitizedValue.Clone() => (IUnitizedValue)Clone();
        #endregion

        #region ToString Methods
        /// <summary>
        /// Overrides ToString method to force proper output.
        /// 
        /// The number 10 returns "10 Pa."
        /// </summary>
        public override string ToString()
        {
            // Invariant culture keeps '.' as the decimal separator whatever the thread culture, so
            // 1.5 becomes "1.5 Pa".
            return Value.ToString(System.Globalization.CultureInfo.InvariantCulture) + " " + Suffix;
        }
        /// <summary>
        /// Overrides ToString method to force proper output.
        /// 
        /// The number 10.123 with 2 decimal places returns "10.12 Pa."
        /// </summary>
        public string ToString(int decimalPlaces)
        {
            // The '#' digits drop trailing zeros, and "#0" keeps at least one integer digit. With
            // 2 places, 10.567 gives "10.57 Pa" and 10.5 gives "10.5 Pa". Zero or negative places
            // round to a whole number, so 10.6 gives "11 Pa".
            return Value.ToString(decimalPlaces > 0 ? ("#0." + new string('#', decimalPlaces)) : "#0") + " " + Suffix;
        }
        #endregion

        #region Mathematical Operation (SIUnitizedValue)
        /// <inheritdoc/>
        IUnitizedValue IUnitizedValue.Add(IUnitizedValue addend)
        {
            // The pressure check comes first, so a value that is both IPressure and IAbsolute is
            // added with unit conversion. Null matches neither branch and reaches the throw.
            if (addend is IPressure)
            {
                // Both operands are summed in system units and converted back, so mixed pressure
                // units add correctly and the result stays in pascals.
                return (IUnitizedValue)ReassignClone(ConvertFromSystemUnit(InSystemUnits() + addend.InSystemUnits()));
            }
            else if (addend is IAbsolute)
            {
                // A unitless absolute value is added as though it were already pascals, so 10 Pa
                // plus absolute 2 gives 12 Pa.
                return (IUnitizedValue)ReassignClone(Value + addend.Value);
            }
            else
                throw new ArgumentInvalidAlert("Incompatible units.", $"{addend} cannot be added to {this}.");
        }
        IUnitizedValue IUnitizedValue.Subtract(IUnitizedValue subtrahend)
        {
            // Same precedence as Add: pressure first, then absolute, and anything else, including
            // null, throws.
            if (subtrahend is IPressure)
            {
                // The difference is taken in system units, then converted back into pascals.
                return (IUnitizedValue)ReassignClone(ConvertFromSystemUnit(InSystemUnits() - subtrahend.InSystemUnits()));
            }
            else if (subtrahend is IAbsolute)
            {
                // The absolute value's raw number is subtracted as though in pascals, so 10 Pa
                // minus absolute 2 gives 8 Pa.
                return (IUnitizedValue)ReassignClone(Value - subtrahend.Value);
            }
            else
                throw new ArgumentInvalidAlert("Incompatible units.", $"{subtrahend} cannot be subtracted from {this}.");
        }
        /// <inheritdoc/>
        IUnitizedValue IUnitizedValue.Multiply(double multiplier) => (IUnitizedValue)Multiply(multiplier);
        /// <inheritdoc/>
        IUnitizedValue IUnitizedValue.Divide(double divisor) => (IUnitizedValue)Divide(divisor);
        /// <inheritdoc/>
        public Pascal Add(Pascal addend) => ReassignClone(Value + addend.Value);
        /// <inheritdoc/>
        public Pascal Subtract(Pascal subtrahend) => ReassignClone(Value - subtrahend.Value);
        /// <inheritdoc/>
        public Pascal Multiply(double multiplier) => ReassignClone(Value * multiplier);
        /// <inheritdoc/>
        public Pascal Divide(double divisor) => ReassignClone(Value / divisor);
        #endregion
        #region Comparison Operations (SIUnitizedValue)
        #region Default Units (Pa)
        /// <inheritdoc/>
        public bool Equals(double testValue) => MathNet.Numerics.Precision.AlmostEqual(Value, testValue, Pressure.DefaultEpsilon);
        /// <inheritdoc/>
        public bool NotEqual(double testValue) => !Equals(testValue);
        /// <inheritdoc/>
        public bool LessThan(double testValue) => Value < testValue;
        /// <inheritdoc/>
        public bool LessThanOrEqual(double testValue) => (LessThan(testValue) || Equals(testValue));
        /// <inheritdoc/>
        public bool GreaterThan(double testValue) => Value > testValue;
        /// <inheritdoc/>
        public bool GreaterThanOrEqual(double testValue) => (GreaterThan(testValue) || Equals(testValue));
        #endregion
        #region Own Type (Pa)
        /// <inheritdoc/>
        public bool Equals(Pascal testValue) => Equals(testValue.Value);
        /// <inheritdoc/>
        public bool NotEqual(Pascal testValue) => !Equals(testValue);
        /// <inheritdoc/>
        public bool LessThan(Pascal testValue) => LessThan(testValue.Value);
        /// <inheritdoc/>
        public bool LessThanOrEqual(Pascal testValue) => LessThanOrEqual(testValue.Value);
        /// <inheritdoc/>
        public bool GreaterThan(Pascal testValue) => GreaterThan(testValue.Value);
        /// <inheritdoc/>
        public bool GreaterThanOrEqual(Pascal testValue) => GreaterThanOrEqual(testValue.Value);
        #endregion
        #region Pressure Type
        /// <inheritdoc/>
        public bool Equals(IPressure value) => Equals(ConvertFromSystemUnit(value.InSystemUnits()));
        #endregion
        #region SIUnitizedValue
        /// <inheritdoc/>
        public bool Equals(IUnitizedValue value) => Equals(Pascal.ConvertFromSystemUnit(((IPressure)value).InSystemUnits()));
        /// <inheritdoc/>
        public bool NotEqual(IUnitizedValue value) => !Equals(Pascal.ConvertFromSystemUnit(((IPressure)value).InSystemUnits()));
        /// <inheritdoc/>
        public bool LessThan(IUnitizedValue value) => LessThan(Pascal.ConvertFromSystemUnit(((IPressure)value).InSystemUnits()));
        /// <inheritdoc/>
        public bool LessThanOrEqual(IUnitizedValue value) => LessThanOrEqual(Pascal.ConvertFromSystemUnit(((IPressure)value).InSystemUnits()));
        /// <inheritdoc/>
        public bool GreaterThan(IUnitizedValue value) => GreaterThan(Pascal.ConvertFromSystemUnit(((IPressure)value).InSystemUnits()));
        /// <inheritdoc/>
        public bool GreaterThanOrEqual(IUnitizedValue value) => GreaterThanOrEqual(Pascal.ConvertFromSystemUnit(((IPressure)value).InSystemUnits()));
        #endregion
        #endregion
        #region CompareTo Methods
        /// <summary>
        /// The method is for when <see cref="IComparable.CompareTo(object)"/> is implemented for easy interoperability.
        /// 
        /// Comparison is in the base unit.
        /// </summary>
        public int CompareTo(object other) => CompareTo((IPressure)other);
        /// <summary>
        /// <inheritdoc cref="CompareTo(object)"/>
        /// </summary>
        public int CompareTo(Pascal other) => CompareTo((IPressure)other);
        /// <summary>
        /// <inheritdoc cref="CompareTo(object)"/>
        /// </summary>
        public int CompareTo(IPressure other) => MathNet.Numerics.Precision.CompareTo(InSystemUnits(), other.InSystemUnits(), Pressure.DefaultEpsilon);
        #endregion

        #region Static Properties

        /// <summary>
        /// A private, static instance of the System.Type being instantiated.
        /// </summary>
        private static readonly Type _categroyType = typeof(IPressure);
        #endregion
    }
}
