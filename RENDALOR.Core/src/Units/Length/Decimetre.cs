/*
 * Holds a length as a double in decimetres and converts it to and from a shared system unit by a
 * factor of 0.1, so it can be mixed with other ILength types. Cross-unit work goes through
 * InSystemUnits on one side and a ConvertFromSystemUnit on the other: construction from ILength,
 * the explicit casts, interface Add and Subtract, and the ILength and IUnitizedValue comparisons.
 * Arithmetic never changes the instance; it returns a new one through ReassignClone. Equality
 * allows a tolerance of Length.DefaultEpsilon, while strict less and greater checks compare raw
 * values.
 */
namespace RENDALOR.Units.Length
{
    using Newtonsoft.Json;
    using System.Runtime.Serialization;

    /// <summary>
    /// DataContract serialization writes only Value, because it is the one member marked
    /// DataMember.
    /// </summary>
    [DataContract]
    public struct Decimetre : ILength, System.IEquatable<ILength>, System.IComparable<ILength>, System.IEquatable<Decimetre>, System.IComparable<Decimetre>, System.IComparable
    {
        #region Fields

        /// <summary>
        /// One static Type is shared by all instances, so CategoryType reports ILength whatever the
        /// value.
        /// </summary>
        private static readonly System.Type _categroyType = typeof(ILength);

        private double _value;

        #endregion Fields

        #region Class Constructor

        /// <summary>
        /// Newtonsoft matches the constructor parameter "value" to the serialized Value property by
        /// name when it deserializes.
        /// </summary>
        [JsonConstructor]
        public Decimetre(double value)
        {
            _value = value;
        }

        /// <summary>
        /// The source is brought to system units and then scaled back into decimetres; for example,
        /// an ILength reporting 0.5 system units gives _value 0.5 / 0.1, about 5.
        /// </summary>
        public Decimetre(ILength measurement)
        {
            _value = ConvertFromSystemUnit(measurement.InSystemUnits());
        }

        #endregion Class Constructor

        #region Properties

        /// <summary>
        /// The setter is private and the getter readonly, so after construction the value changes
        /// only through deserialization.
        /// </summary>
        [DataMember]
        public double Value { readonly get => _value; private set => _value = value; }
        public static string Suffix => "dm";
        string IUnitizedValue.Suffix => Suffix;
        /// <summary>
        /// Only NaN counts as invalid; positive or negative infinity, for example from Divide(0) on
        /// a nonzero value, still reports valid.
        /// </summary>
        public bool IsValid => !double.IsNaN(Value);

        public System.Type CategoryType => _categroyType;

        #endregion Properties

        #region Converters

        /// <summary>
        /// Decimetres to system units: 5 dm becomes 5 * 0.1 = 0.5.
        /// </summary>
        public static double ConvertToSystemUnit(double value) => value * 0.1;

        /// <summary>
        /// This is the inverse of ConvertToSystemUnit; it divides by 0.1 rather than multiplying by
        /// 10, so 0.5 gives about 5.
        /// </summary>
        public static double ConvertFromSystemUnit(double value) => value / 0.1;

        public double ConvertToSystemUnitFromInstance(double value) => ConvertToSystemUnit(value);

        public double ConvertFromSystemUnitFromInstance(double value) => ConvertFromSystemUnit(value);

        #endregion Converters

        #region Operators

        /// <summary>
        /// A bare double is read as decimetres with no conversion, which the IUnitizedValue
        /// comparers below rely on.
        /// </summary>
        public static implicit operator Decimetre(double number) => new(number);
        /// <summary>
        /// Each explicit cast follows the same path: decimetres to system units through
        /// InSystemUnits, then the target type's ConvertFromSystemUnit.
        /// </summary>
        public static explicit operator Nanometer(Decimetre measurement) => new(Nanometer.ConvertFromSystemUnit(measurement.InSystemUnits()));
        public static explicit operator Micrometer(Decimetre measurement) => new(Micrometer.ConvertFromSystemUnit(measurement.InSystemUnits()));
        public static explicit operator Millimetre(Decimetre measurement) => new(Millimetre.ConvertFromSystemUnit(measurement.InSystemUnits()));
        public static explicit operator Centimetre(Decimetre measurement) => new(Centimetre.ConvertFromSystemUnit(measurement.InSystemUnits()));
        public static explicit operator Metre(Decimetre measurement) => new(Metre.ConvertFromSystemUnit(measurement.InSystemUnits()));
        public static explicit operator Decametre(Decimetre measurement) => new(Decametre.ConvertFromSystemUnit(measurement.InSystemUnits()));
        public static explicit operator Hectometre(Decimetre measurement) => new(Hectometre.ConvertFromSystemUnit(measurement.InSystemUnits()));
        public static explicit operator Kilometre(Decimetre measurement) => new(Kilometre.ConvertFromSystemUnit(measurement.InSystemUnits()));
        public static explicit operator Thou(Decimetre measurement) => new(Thou.ConvertFromSystemUnit(measurement.InSystemUnits()));
        public static explicit operator Inch(Decimetre measurement) => new(Inch.ConvertFromSystemUnit(measurement.InSystemUnits()));
        public static explicit operator Foot(Decimetre measurement) => new(Foot.ConvertFromSystemUnit(measurement.InSystemUnits()));
        public static explicit operator Yard(Decimetre measurement) => new(Yard.ConvertFromSystemUnit(measurement.InSystemUnits()));
        public static explicit operator Mile(Decimetre measurement) => new(Mile.ConvertFromSystemUnit(measurement.InSystemUnits()));
        public static explicit operator NauticalMile(Decimetre measurement) => new(NauticalMile.ConvertFromSystemUnit(measurement.InSystemUnits()));
        public static Decimetre operator +(Decimetre object1) => object1;
        /// <summary>
        /// Negation flips only the sign of Value and keeps the unit.
        /// </summary>
        public static Decimetre operator -(Decimetre object1) => new(-object1.Value);

        #endregion Operators

        #region Methods

        /// <summary>
        /// Every cross-unit calculation in this struct goes through this method, returning Value *
        /// 0.1.
        /// </summary>
        public double InSystemUnits() => ConvertToSystemUnit(Value);

        /// <summary>
        /// The new value is taken as already in decimetres; the current Value is ignored.
        /// </summary>
        public Decimetre ReassignClone(double newValue) => new(newValue);

        public Decimetre Clone() => new(Value);

        IUnitizedValue IUnitizedValue.ReassignClone(double newValue) => ReassignClone(newValue);

        IUnitizedValue IUnitizedValue.Clone() => Clone();

        /// <summary>
        /// The invariant culture keeps the decimal point fixed, for example "2.5 dm".
        /// </summary>
        public override string ToString() => Value.ToString(global::System.Globalization.CultureInfo.InvariantCulture) + " " + Suffix;

        /// <summary>
        /// No format provider is passed, so the current culture applies. With decimalPlaces 2 the
        /// pattern "#0.##" turns 3.14159 into "3.14 dm" and drops trailing zeros; with zero or a
        /// negative count, "#0" rounds to a whole number.
        /// </summary>
        public string ToString(int decimalPlaces) => (decimalPlaces > 0 ? Value.ToString("#0." + new string('#', decimalPlaces)) : Value.ToString("#0")) + " " + Suffix;

        IUnitizedValue IUnitizedValue.Add(IUnitizedValue addend)
        {
            // A length addend is summed in system units and converted back, so 5 dm plus 1 system
            // unit is 0.5 + 1 = 1.5, about 15 dm. An IAbsolute addend is a bare number added
            // straight to Value. Anything else throws ArgumentInvalidAlert.
            if (addend is ILength)
                return ReassignClone(ConvertFromSystemUnit(InSystemUnits() + addend.InSystemUnits()));
            else if (addend is RENDALOR.Units.Absolute.IAbsolute)
                return ReassignClone(Value + addend.Value);
            else
                throw new RENDALOR.Alerts.ArgumentInvalidAlert("Incompatible units.",
                                                             $"{addend} cannot be added to {this}.");
        }

        IUnitizedValue IUnitizedValue.Subtract(IUnitizedValue subtrahend)
        {
            // This mirrors Add: ILength values are subtracted in system units, IAbsolute values
            // straight from Value, and other units throw.
            if (subtrahend is ILength)
                return ReassignClone(ConvertFromSystemUnit(InSystemUnits() - subtrahend.InSystemUnits()));
            else if (subtrahend is RENDALOR.Units.Absolute.IAbsolute)
                return ReassignClone(Value - subtrahend.Value);
            else
                throw new RENDALOR.Alerts.ArgumentInvalidAlert("Incompatible units.",
                                                             $"{subtrahend} cannot be subtracted from {this}.");
        }

        /// <summary>
        /// Multiply and Divide take plain scalars, so the unit is kept and no conversion happens.
        /// </summary>
        IUnitizedValue IUnitizedValue.Multiply(double multiplier) => Multiply(multiplier);

        IUnitizedValue IUnitizedValue.Divide(double divisor) => Divide(divisor);

        /// <summary>
        /// Both operands are in decimetres, so Value is added directly without going through system
        /// units.
        /// </summary>
        public Decimetre Add(Decimetre addend) => ReassignClone(Value + addend.Value);

        public Decimetre Subtract(Decimetre subtrahend) => ReassignClone(Value - subtrahend.Value);

        public Decimetre Multiply(double multiplier) => ReassignClone(Value * multiplier);

        public Decimetre Divide(double divisor) => ReassignClone(Value / divisor);

        #region Value Comparisors

        /// <summary>
        /// Equality allows a difference of up to Length.DefaultEpsilon, measured in decimetres;
        /// every Equals and NotEqual overload here ends in this method.
        /// </summary>
        public bool Equals(double testValue) => MathNet.Numerics.Precision.AlmostEqual(Value, testValue, Length.DefaultEpsilon);

        public bool NotEqual(double testValue) => !Equals(testValue);

        /// <summary>
        /// This check is strict and has no tolerance, so a value within epsilon of testValue but
        /// below it still counts as less.
        /// </summary>
        public bool LessThan(double testValue) => Value < testValue;

        /// <summary>
        /// The OrEqual variants add the epsilon equality to the strict check, so they accept values
        /// just above testValue that LessThan alone would reject.
        /// </summary>
        public bool LessThanOrEqual(double testValue) => LessThan(testValue) || Equals(testValue);

        public bool GreaterThan(double testValue) => Value > testValue;

        public bool GreaterThanOrEqual(double testValue) => GreaterThan(testValue) || Equals(testValue);

        #endregion Value Comparisors

        #region Object Comparisors

        /// <summary>
        /// The overloads that take a Decimetre just pass on its raw Value, since both sides share a
        /// unit.
        /// </summary>
        public bool Equals(Decimetre testValue) => Equals(testValue.Value);

        public bool NotEqual(Decimetre testValue) => !Equals(testValue);

        public bool LessThan(Decimetre testValue) => LessThan(testValue.Value);

        public bool LessThanOrEqual(Decimetre testValue) => LessThanOrEqual(testValue.Value);

        public bool GreaterThan(Decimetre testValue) => GreaterThan(testValue.Value);

        public bool GreaterThanOrEqual(Decimetre testValue) => GreaterThanOrEqual(testValue.Value);

        #endregion Object Comparisors

        #region Unit Comparisors

        /// <summary>
        /// The ILength is turned into decimetres first, so the epsilon comparison always happens on
        /// the decimetre scale.
        /// </summary>
        public bool Equals(ILength value) => Equals(ConvertFromSystemUnit(value.InSystemUnits()));

        /// <summary>
        /// value must be an ILength, or the cast throws InvalidCastException. Its system-unit value
        /// is turned back into decimetres and wrapped by the implicit double conversion before the
        /// Decimetre overloads run.
        /// </summary>
        public bool Equals(IUnitizedValue value) => Equals((Decimetre)ConvertFromSystemUnit(((ILength)value).InSystemUnits()));

        public bool NotEqual(IUnitizedValue value) => !Equals((Decimetre)ConvertFromSystemUnit(((ILength)value).InSystemUnits()));

        public bool LessThan(IUnitizedValue value) => LessThan((Decimetre)ConvertFromSystemUnit(((ILength)value).InSystemUnits()));

        public bool LessThanOrEqual(IUnitizedValue value) => LessThanOrEqual((Decimetre)ConvertFromSystemUnit(((ILength)value).InSystemUnits()));

        public bool GreaterThan(IUnitizedValue value) => GreaterThan((Decimetre)ConvertFromSystemUnit(((ILength)value).InSystemUnits()));

        public bool GreaterThanOrEqual(IUnitizedValue value) => GreaterThanOrEqual((Decimetre)ConvertFromSystemUnit(((ILength)value).InSystemUnits()));

        #endregion Unit Comparisors

        #region Interface Comparisors

        /// <summary>
        /// A null other fails on InSystemUnits, and an object that is not ILength throws
        /// InvalidCastException at the cast.
        /// </summary>
        public int CompareTo(object other) => CompareTo((ILength)other);

        public int CompareTo(Decimetre other) => CompareTo((ILength)other);

        /// <summary>
        /// The comparison is made in system units, so here Length.DefaultEpsilon applies to
        /// system-unit values, while Equals applies it to decimetres; values within epsilon return
        /// 0.
        /// </summary>
        public int CompareTo(ILength other) => MathNet.Numerics.Precision.CompareTo(InSystemUnits(), other.InSystemUnits(), Length.DefaultEpsilon);

        #endregion Interface Comparisors

        #endregion Methods
    }
}
