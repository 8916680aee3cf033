/*
 * Holds a length as a double counted in millimetres and converts it to and from a shared system
 * unit by scaling with 1E-3, so 1500 mm becomes 1.5 system units. Casts to other length structs,
 * mixed-unit addition and subtraction, and the IUnitizedValue comparisons all route through
 * InSystemUnits and a ConvertFromSystemUnit. Arithmetic between two values of this unit uses Value
 * as is, and results are returned as new instances. Equality tolerates differences up to
 * Length.DefaultEpsilon, while strict less-than and greater-than tests do not.
 */
using System;
using System.Globalization;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace RENDALOR.Units.Length
{
    /// <summary>
    /// Only Value is a data member, so the serialized form carries just the number and the unit
    /// comes from the type.
    /// </summary>
    [DataContractAttribute]
    public struct mm : IComparable, IUnitizedValue, ILength, IEquatable<ILength>, IComparable<ILength>, IEquatable<Millimetre>, IComparable<Millimetre>
    {
    #region private members

        private double _value;

        /// <summary>
        /// Static and shared across instances; CategoryType hands it out so every value reports
        /// ILength as its category.
        /// </summary>
        static readonly Type _categroyType = typeof(ILength);

    #endregion private members

    #region constructors

        /// <summary>
        /// Marks this constructor for Json.NET, which matches the serialized Value to the value
        /// parameter.
        /// </summary>
        [JsonConstructorAttribute]
        public mm(double value) { _value = value; }

        /// <summary>
        /// Normalises any length to the system unit first, so 2 cm becomes 0.02 system units and
        /// then 20 mm.
        /// </summary>
        public mm(ILength measurement) { _value = ConvertFromSystemUnit(measurement.InSystemUnits()); }

    #endregion constructors

    #region public properties

        [DataMemberAttribute]
        public double Value { get { return _value; } private set { _value = value; } }

        public static string Suffix { get { return "mm"; } }

        string IUnitizedValue.Suffix { get { return Suffix; } }

        /// <summary>
        /// Only NaN is invalid, which Divide produces for 0 divided by 0; dividing a nonzero value
        /// by zero gives an infinity that still passes.
        /// </summary>
        public bool IsValid { get { return !double.IsNaN(Value); } }

        public Type CategoryType { get { return _categroyType; } }

    #endregion public properties

    #region public methods

        /// <summary>
        /// Multiplies by 1E-3, so 1500 mm gives 1.5; ConvertFromSystemUnit divides by the same
        /// factor, undoing it up to floating-point rounding.
        /// </summary>
        public static double ConvertToSystemUnit(double value) => value * 1E-3;

        public static double ConvertFromSystemUnit(double value) => value / 1E-3;

        /// <summary>
        /// These instance forms ignore the instance's own Value and convert only the argument with
        /// the static factors.
        /// </summary>
        public double ConvertToSystemUnitFromInstance(double value) => ConvertToSystemUnit(value);

        public double ConvertFromSystemUnitFromInstance(double value) => ConvertFromSystemUnit(value);

        /// <summary>
        /// Lets a plain double be read as millimetres; the IUnitizedValue comparison overloads rely
        /// on it to wrap the converted number.
        /// </summary>
        public static implicit operator Millimetre(double number) => new Millimetre(number);

        /// <summary>
        /// The casts below go millimetres to system units to the target unit, so 45 mm cast to
        /// Centimetre is 0.045 system units and then 4.5 cm.
        /// </summary>
        public static explicit operator Nanometer(Millimetre measurement) => new Nanometer(Nanometer.ConvertFromSystemUnit(measurement.InSystemUnits()));

        public static explicit operator Micrometer(Millimetre measurement) => new Micrometer(Micrometer.ConvertFromSystemUnit(measurement.InSystemUnits()));

        public static explicit operator Centimetre(Millimetre measurement) => new Centimetre(Centimetre.ConvertFromSystemUnit(measurement.InSystemUnits()));

        public static explicit operator Decimetre(Millimetre measurement) => new Decimetre(Decimetre.ConvertFromSystemUnit(measurement.InSystemUnits()));

        public static explicit operator Metre(Millimetre measurement) => new Metre(Metre.ConvertFromSystemUnit(measurement.InSystemUnits()));

        public static explicit operator Decametre(Millimetre measurement) => new Decametre(Decametre.ConvertFromSystemUnit(measurement.InSystemUnits()));

        public static explicit operator Hectometre(Millimetre measurement) => new Hectometre(Hectometre.ConvertFromSystemUnit(measurement.InSystemUnits()));

        public static explicit operator Kilometre(Millimetre measurement) => new Kilometre(Kilometre.ConvertFromSystemUnit(measurement.InSystemUnits()));

        public static explicit operator Thou(Millimetre measurement) => new Thou(Thou.ConvertFromSystemUnit(measurement.InSystemUnits()));

        public static explicit operator Inch(Millimetre measurement) => new Inch(Inch.ConvertFromSystemUnit(measurement.InSystemUnits()));

        public static explicit operator Foot(Millimetre measurement) => new Foot(Foot.ConvertFromSystemUnit(measurement.InSystemUnits()));

        public static explicit operator Yard(Millimetre measurement) => new Yard(Yard.ConvertFromSystemUnit(measurement.InSystemUnits()));

        public static explicit operator Mile(Millimetre measurement) => new Mile(Mile.ConvertFromSystemUnit(measurement.InSystemUnits()));

        public static explicit operator NauticalMile(Millimetre measurement) => new NauticalMile(NauticalMile.ConvertFromSystemUnit(measurement.InSystemUnits()));

        public static Millimetre operator +(Millimetre object1) => object1;

        public static Millimetre operator -(Millimetre object1) => new Millimetre(-object1.Value);

        public double InSystemUnits() => ConvertToSystemUnit(Value);

        public Millimetre ReassignClone(double newValue) => new Millimetre(newValue);

        public Millimetre Clone() => new Millimetre(Value);

        IUnitizedValue IUnitizedValue.ReassignClone(double newValue) => ReassignClone(newValue);

        IUnitizedValue IUnitizedValue.Clone() => Clone();

        public override string ToString() => Value.ToString(CultureInfo.InvariantCulture) + " " + Suffix;

        /// <summary>
        /// Formats with the current culture, unlike ToString(), and drops trailing zeros: 12.3456
        /// with 2 gives "12.35 mm", 7.5 with 3 gives "7.5 mm", and zero or a negative count rounds
        /// to a whole number.
        /// </summary>
        public string ToString(int decimalPlaces) => Value.ToString((decimalPlaces > 0) ? "#0." + new string('#', decimalPlaces) : "#0") + " " + Suffix;

        /// <summary>
        /// A length addend is summed in system units and the result expressed in millimetres, so 20
        /// mm plus 3 cm is 0.02 + 0.03 = 0.05, then 50 mm; an absolute value adds its raw number;
        /// anything else, null included, throws ArgumentInvalidAlert.
        /// </summary>
        IUnitizedValue IUnitizedValue.Add(IUnitizedValue addend)
        {
            if (addend is ILength) { return ReassignClone(ConvertFromSystemUnit(InSystemUnits() + addend.InSystemUnits())); }
            else
            if (addend is Absolute.IAbsolute) { return ReassignClone(Value + addend.Value); }

            throw new Alerts.ArgumentInvalidAlert("Incompatible units.", $"{addend} cannot be added to {this}.");
        }

        /// <summary>
        /// Same three cases as Add: 50 mm minus 3 cm is 0.05 - 0.03 = 0.02, then 20 mm.
        /// </summary>
        IUnitizedValue IUnitizedValue.Subtract(IUnitizedValue subtrahend)
        {
            if (subtrahend is ILength) { return ReassignClone(ConvertFromSystemUnit(InSystemUnits() - subtrahend.InSystemUnits())); }
            else
            if (subtrahend is Absolute.IAbsolute) { return ReassignClone(Value - subtrahend.Value); }

            throw new Alerts.ArgumentInvalidAlert("Incompatible units.", $"{subtrahend} cannot be subtracted from {this}.");
        }

        IUnitizedValue IUnitizedValue.Multiply(double multiplier) => Multiply(multiplier);

        IUnitizedValue IUnitizedValue.Divide(double divisor) => Divide(divisor);

        /// <summary>
        /// Both operands share the unit, so Value is combined directly without a system-unit round
        /// trip.
        /// </summary>
        public Millimetre Add(Millimetre addend) => ReassignClone(Value + addend.Value);

        public Millimetre Subtract(Millimetre subtrahend) => ReassignClone(Value - subtrahend.Value);

        public Millimetre Multiply(double multiplier) => ReassignClone(Value * multiplier);

        public Millimetre Divide(double divisor) => ReassignClone(Value / divisor);

        /// <summary>
        /// The tolerance is applied to millimetre values here, while CompareTo applies the same
        /// Length.DefaultEpsilon to system-unit values.
        /// </summary>
        public bool Equals(double testValue) => MathNet.Numerics.Precision.AlmostEqual(Value, testValue, Length.DefaultEpsilon);

        public bool NotEqual(double testValue) => !Equals(testValue);

        public bool LessThan(double testValue) => (Value < testValue);

        /// <summary>
        /// A strict raw test joined with the tolerant Equals, so a value slightly above testValue
        /// but within the tolerance still counts as less than or equal.
        /// </summary>
        public bool LessThanOrEqual(double testValue) => (LessThan(testValue) || Equals(testValue));

        public bool GreaterThan(double testValue) => (Value > testValue);

        public bool GreaterThanOrEqual(double testValue) => (GreaterThan(testValue) || Equals(testValue));

        public bool Equals(Millimetre testValue) => Equals(testValue.Value);

        public bool NotEqual(Millimetre testValue) => !Equals(testValue);

        public bool LessThan(Millimetre testValue) => LessThan(testValue.Value);

        public bool LessThanOrEqual(Millimetre testValue) => LessThanOrEqual(testValue.Value);

        public bool GreaterThan(Millimetre testValue) => GreaterThan(testValue.Value);

        public bool GreaterThanOrEqual(Millimetre testValue) => GreaterThanOrEqual(testValue.Value);

        /// <summary>
        /// The other length is turned into millimetres before the tolerant test, so 2 cm becomes 20
        /// and matches 20 mm.
        /// </summary>
        public bool Equals(ILength value) => Equals(ConvertFromSystemUnit(value.InSystemUnits()));

        /// <summary>
        /// Casting to ILength throws InvalidCastException for a non-length argument; the converted
        /// number goes through the implicit double operator before the typed overload runs.
        /// </summary>
        public bool Equals(IUnitizedValue value) => Equals((Millimetre)ConvertFromSystemUnit(((ILength)value).InSystemUnits()));

        public bool NotEqual(IUnitizedValue value) => !Equals((Millimetre)ConvertFromSystemUnit(((ILength)value).InSystemUnits()));

        public bool LessThan(IUnitizedValue value) => LessThan((Millimetre)ConvertFromSystemUnit(((ILength)value).InSystemUnits()));

        public bool LessThanOrEqual(IUnitizedValue value) => LessThanOrEqual((Millimetre)ConvertFromSystemUnit(((ILength)value).InSystemUnits()));

        public bool GreaterThan(IUnitizedValue value) => GreaterThan((Millimetre)ConvertFromSystemUnit(((ILength)value).InSystemUnits()));

        public bool GreaterThanOrEqual(IUnitizedValue value) => GreaterThanOrEqual((Millimetre)ConvertFromSystemUnit(((ILength)value).InSystemUnits()));

        /// <summary>
        /// A non-ILength object throws InvalidCastException; a typed argument is boxed to ILength
        /// before comparing.
        /// </summary>
        public int CompareTo(object other) => CompareTo((ILength)other);

        public int CompareTo(Millimetre other) => CompareTo((ILength)other);

        /// <summary>
        /// Compares in system units, giving 0 when the values lie within Length.DefaultEpsilon of
        /// each other and otherwise -1 or 1 by order.
        /// </summary>
        public int CompareTo(ILength other) => MathNet.Numerics.Precision.CompareTo(InSystemUnits(), other.InSystemUnits(), Length.DefaultEpsilon);

    #endregion public methods
    }
}
