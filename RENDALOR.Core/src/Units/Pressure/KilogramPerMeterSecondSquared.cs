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
    public struct KilogramPerMeterSecondSquared : IComparable, IUnitizedValue, IPressure, IEquatable<IPressure>, IComparable<IPressure>, IEquatable<KilogramPerMeterSecondSquared>, IComparable<KilogramPerMeterSecondSquared>
    {
        #region Constants
        /// <summary>
        /// This is the suffix applied to the value
        /// </summary>
        public static string Suffix => "kg/m·s²";
        /// <summary>
        /// Forwards to the static Suffix so the interface and the struct report the same "kg/m·s²"
        /// text.
        /// </summary>
        string IUnitizedValue.Suffix => Suffix;
        #endregion
        #region Constructors
        /// <summary>
        /// Newtonsoft.Json deserialises through this constructor, matching the "value" property to
        /// the parameter by name, because Value has a private setter.
        /// </summary>
        [JsonConstructor]
        public KilogramPerMeterSecondSquared(double value)
        {
            // Stored unchecked. NaN and infinities are kept as given.
            this.Value = value;
        }
        public KilogramPerMeterSecondSquared(IPressure measurement)
        {
            // Normalises any pressure unit through the system unit. A null measurement throws when
            // InSystemUnits is called.
            this.Value = KilogramPerMeterSecondSquared.ConvertFromSystemUnit(measurement.InSystemUnits());
        }
        #endregion

        #region Properties Required by IUnitizedValue
        /// <summary>
        /// The only serialised member. The unit comes from the struct type, so the number is read
        /// back as kg/m·s².
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public double Value { get; private set; }
        /// <summary>
        /// Only NaN is invalid. Infinities still pass.
        /// </summary>
        public bool IsValid => !double.IsNaN(Value);
        #endregion

        #region Properties Inherited from IUnitizedValue
        /// <summary>
        /// This returns a type of the category to which an object belongs.
        /// </summary>
        public Type CategoryType => KilogramPerMeterSecondSquared._categroyType;
        #endregion
        #region Unit Conversions (Base is Pascal)
        /// <summary>
        /// This is the conversion method for converting kg/m·s² to the default base unit.
        /// </summary>
        public static double ConvertToSystemUnit(double value)
        {
            // This unit is dimensionally the pascal, so the factor is 1 and 5 kg/m·s² is 5 Pa in
            // system units.
            return value;
        }

        /// <summary>
        /// This is the conversion method for converting the default base units to kg/m·s².
        /// </summary>
        public static double ConvertFromSystemUnit(double value)
        {
            // Identity for the same reason: 5 Pa in system units reads back as 5 kg/m·s².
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
        public static implicit operator KilogramPerMeterSecondSquared(double number)
        {
            // A bare double is always taken as kg/m·s².
            return new KilogramPerMeterSecondSquared(number);
        }
        /// <summary>
        /// Goes through the system unit like every other cast, so 5 kg/m·s² becomes 5 Pa.
        /// </summary>
        public static explicit operator Pascal(KilogramPerMeterSecondSquared measurement)
        {
            return new Pascal(Pascal.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }
        public static explicit operator NewtonsPerSquareMetre(KilogramPerMeterSecondSquared measurement)
        {
            return new NewtonsPerSquareMetre(NewtonsPerSquareMetre.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }
        public static explicit operator PoundsPerSquareInch(KilogramPerMeterSecondSquared measurement)
        {
            return new PoundsPerSquareInch(PoundsPerSquareInch.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }
        public static explicit operator Bar(KilogramPerMeterSecondSquared measurement)
        {
            return new Bar(Bar.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }
        public static explicit operator Megapascal(KilogramPerMeterSecondSquared measurement)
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
        public static KilogramPerMeterSecondSquared operator +(KilogramPerMeterSecondSquared object1)
        {
            // Returns the struct by value, so the caller gets a copy.
            return object1;
        }
        /// <summary>
        /// The negation operator for obtaining the negative of a pressure measurement.
        /// </summary>
        public static KilogramPerMeterSecondSquared operator -(KilogramPerMeterSecondSquared object1)
        {
            // Binary arithmetic on this type goes through Add, Subtract, Multiply and Divide
            // below.
            return new KilogramPerMeterSecondSquared(-object1.Value);
        }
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
        public KilogramPerMeterSecondSquared ReassignClone(double newValue)
        {
            // Value is the only state, so a new instance holding newValue is a complete clone.
            return new KilogramPerMeterSecondSquared(newValue);
        }
        /// <inheritdoc/>
        public KilogramPerMeterSecondSquared Clone() => new KilogramPerMeterSecondSquared(this.Value);
        /// <inheritdoc/>
        IUnitizedValue IUnitizedValue.ReassignClone(double newValue) => (IUnitizedValue)ReassignClone(newValue);
        /// <inheritdoc/>
        IUnitizedValue IUnitizedValue.Clone() => (IUnitizedValue)Clone();
        #endregion

        #region ToString Methods
        /// <summary>
        /// Overrides ToString method to force proper output.
        /// 
        /// The number 10 returns "10 kg/m·s²."
        /// </summary>
        public override string ToString()
        {
            // Invariant culture keeps '.' as the decimal separator, so 1.5 becomes "1.5 kg/m·s²".
            return Value.ToString(System.Globalization.CultureInfo.InvariantCulture) + " " + Suffix;
        }
        /// <summary>
        /// Overrides ToString method to force proper output.
        /// 
        /// The number 10.123 with 2 decimal places returns "10.12 kg/m·s²."
        /// </summary>
        public string ToString(int decimalPlaces)
        {
            // The '#' digits drop trailing zeros. With 2 places, 10.567 gives "10.57 kg/m·s²".
            // Zero or negative places give a whole number, so 10.6 gives "11 kg/m·s²".
            return Value.ToString(decimalPlaces > 0 ? ("#0." + new string('#', decimalPlaces)) : "#0") + " " + Suffix;
        }
        #endregion

        #region Mathematical Operation (SIUnitizedValue)
        /// <inheritdoc/>
        IUnitizedValue IUnitizedValue.Add(IUnitizedValue addend)
        {
            // Pressure is tested before absolute, so a value that is both gets unit conversion.
            // Null matches neither branch and throws.
            if (addend is IPressure)
            {
                // Summed in system units and converted back, so a pascal or any other pressure
                // addend is scaled correctly before the result is stored in this unit.
                return (IUnitizedValue)ReassignClone(ConvertFromSystemUnit(InSystemUnits() + addend.InSystemUnits()));
            }
            else if (addend is IAbsolute)
            {
                // A unitless absolute value is added as though in kg/m·s², so 10 plus absolute 2
                // gives 12 kg/m·s².
                return (IUnitizedValue)ReassignClone(Value + addend.Value);
            }
            else
                throw new ArgumentInvalidAlert("Incompatible units.", $"{addend} cannot be added to {this}.");
        }
        IUnitizedValue IUnitizedValue.Subtract(IUnitizedValue subtrahend)
        {
            // Same precedence as Add: pressure, then absolute, and anything else, including null,
            // throws.
            if (subtrahend is IPressure)
            {
                // The difference is taken in system units, then converted back into this unit.
                return (IUnitizedValue)ReassignClone(ConvertFromSystemUnit(InSystemUnits() - subtrahend.InSystemUnits()));
            }
            else if (subtrahend is IAbsolute)
            {
                // The absolute value's raw number is subtracted as though in kg/m·s², so 10 minus
                // absolute 2 gives 8.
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
        public KilogramPerMeterSecondSquared Add(KilogramPerMeterSecondSquared addend) => ReassignClone(Value + addend.Value);
        /// <inheritdoc/>
        public KilogramPerMeterSecondSquared Subtract(KilogramPerMeterSecondSquared subtrahend) => ReassignClone(Value - subtrahend.Value);
        /// <inheritdoc/>
        public KilogramPerMeterSecondSquared Multiply(double multiplier) => ReassignClone(Value * multiplier);
        /// <inheritdoc/>
        public KilogramPerMeterSecondSquared Divide(double divisor) => ReassignClone(Value / divisor);
        #endregion
        #region Comparison Operations (SIUnitizedValue)
        #region Default Units (kg/m·s²)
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
        #region Own Type (kg/m·s²)
        /// <inheritdoc/>
        public bool Equals(KilogramPerMeterSecondSquared testValue) => Equals(testValue.Value);
        /// <inheritdoc/>
        public bool NotEqual(KilogramPerMeterSecondSquared testValue) => !Equals(testValue);
        /// <inheritdoc/>
        public bool LessThan(KilogramPerMeterSecondSquared testValue) => LessThan(testValue.Value);
        /// <inheritdoc/>
        public bool LessThanOrEqual(KilogramPerMeterSecondSquared testValue) => LessThanOrEqual(testValue.Value);
        /// <inheritdoc/>
        public bool GreaterThan(KilogramPerMeterSecondSquared testValue) => GreaterThan(testValue.Value);
        /// <inheritdoc/>
        public bool GreaterThanOrEqual(KilogramPerMeterSecondSquared testValue) => GreaterThanOrEqual(testValue.Value);
        #endregion
        #region Pressure Type
        /// <inheritdoc/>
        public bool Equals(IPressure value) => Equals(ConvertFromSystemUnit(value.InSystemUnits()));
        #endregion
        #region SIUnitizedValue
        /// <inheritdoc/>
        public bool Equals(IUnitizedValue value) => Equals(KilogramPerMeterSecondSquared.ConvertFromSystemUnit(((IPressure)value).InSystemUnits()));
        /// <inheritdoc/>
        public bool NotEqual(IUnitizedValue value) => !Equals(KilogramPerMeterSecondSquared.ConvertFromSystemUnit(((IPressure)value).InSystemUnits()));
        /// <inheritdoc/>
        public bool LessThan(IUnitizedValue value) => LessThan(KilogramPerMeterSecondSquared.ConvertFromSystemUnit(((IPressure)value).InSystemUnits()));
        /// <inheritdoc/>
        public bool LessThanOrEqual(IUnitizedValue value) => LessThanOrEqual(KilogramPerMeterSecondSquared.ConvertFromSystemUnit(((IPressure)value).InSystemUnits()));
        /// <inheritdoc/>
        public bool GreaterThan(IUnitizedValue value) => GreaterThan(KilogramPerMeterSecondSquared.ConvertFromSystemUnit(((IPressure)value).InSystemUnits()));
        /// <inheritdoc/>
        public bool GreaterThanOrEqual(IUnitizedValue value) => GreaterThanOrEqual(KilogramPerMeterSecondSquared.ConvertFromSystemUnit(((IPressure)value).InSystemUnits()));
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
        public int CompareTo(KilogramPerMeterSecondSquared other) => CompareTo((IPressure)other);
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
