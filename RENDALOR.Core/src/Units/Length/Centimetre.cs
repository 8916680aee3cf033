/*
 * Holds a length as a double counted in centimetres and moves it to and from a shared system unit
 * by scaling with 1E-2, so 250 cm becomes 2.5 system units. Casts to other length structs,
 * cross-unit arithmetic and the IUnitizedValue comparisons all pass through InSystemUnits and a
 * ConvertFromSystemUnit rather than pairwise factors. Same-unit arithmetic works on Value
 * directly, and results come back as new instances. Equality is tolerant via
 * Length.DefaultEpsilon, while the plain less-than and greater-than tests are strict.
 */
using System;
using System.Globalization;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace RENDALOR.Units.Length
{
    /// <summary>
    /// Only Value is a data member, so serialization writes just the number and the unit is implied
    /// by the type.
    /// </summary>
    [DataContractAttribute]
    public struct Centimetre : IComparable, IUnitizedValue, ILength, IEquatable<ILength>, IComparable<ILength>, IEquatable<Centimetre>, IComparable<Centimetre>
    {
    #region private members

        private double _value;

        /// <summary>
        /// Static and shared by all instances; CategoryType returns it, so every centimetre reports
        /// ILength as its category.
        /// </summary>
        static readonly Type _categroyType = typeof(ILength);

    #endregion private members

    #region constructors

        /// <summary>
        /// Tells Json.NET to build the struct through this constructor, matching the serialized
        /// Value to the value parameter.
        /// </summary>
        [JsonConstructorAttribute]
        public Centimetre(double value) { _value = value; }

        /// <summary>
        /// Accepts any length by normalising it to the system unit first, so 20 mm gives 0.02
        /// system units and then 2 cm.
        /// </summary>
        public Centimetre(ILength measurement) { _value = ConvertFromSystemUnit(measurement.InSystemUnits()); }

    #endregion constructors

    #region public properties

        [DataMemberAttribute]
        public double Value { get { return _value; } private set { _value = value; } }

        public static string Suffix { get { return "cm"; } }

        string IUnitizedValue.Suffix { get { return Suffix; } }

        /// <summary>
        /// Only NaN is invalid, which Divide yields for 0 divided by 0; infinities from dividing a
        /// nonzero value by zero still pass.
        /// </summary>
        public bool IsValid { get { return !double.IsNaN(Value); } }

        public Type CategoryType { get { return _categroyType; } }

    #endregion public properties

    #region public methods

        /// <summary>
        /// Multiplies by 1E-2, so 250 cm gives 2.5; ConvertFromSystemUnit divides by the same
        /// factor, making the pair inverses up to floating-point rounding.
        /// </summary>
        public static double ConvertToSystemUnit(double value) => value * 1E-2;

        public static double ConvertFromSystemUnit(double value) => value / 1E-2;

        /// <summary>
        /// These instance forms ignore this instance's Value and convert only the argument with the
        /// static factors.
        /// </summary>
        public double ConvertToSystemUnitFromInstance(double value) => ConvertToSystemUnit(value);

        public double ConvertFromSystemUnitFromInstance(double value) => ConvertFromSystemUnit(value);

        /// <summary>
        /// Lets a bare double stand for centimetres, as in Centimetre c = 3.5; the IUnitizedValue
        /// comparison overloads use it to wrap their converted number.
        /// </summary>
        public static implicit operator Centimetre(double number) => new Centimetre(number);

        /// <summary>
        /// The casts below all go centimetres to system units to the target unit, so 3 cm cast to
        /// Millimetre is 0.03 system units and then 30 mm.
        /// </summary>
        public static explicit operator Nanometer(Centimetre measurement) => new Nanometer(Nanometer.ConvertFromSystemUnit(measurement.InSystemUnits()));

        public static explicit operator Micrometer(Centimetre measurement) => new Micrometer(Micrometer.ConvertFromSystemUnit(measurement.InSystemUnits()));

        public static explicit operator Millimetre(Centimetre measurement) => new Millimetre(Millimetre.ConvertFromSystemUnit(measurement.InSystemUnits()));

        public static explicit operator Decimetre(Centimetre measurement) => new Decimetre(Decimetre.ConvertFromSystemUnit(measurement.InSystemUnits()));

        public static explicit operator Metre(Centimetre measurement) => new Metre(Metre.ConvertFromSystemUnit(measurement.InSystemUnits()));

        public static explicit operator Decametre(Centimetre measurement) => new Decametre(Decametre.ConvertFromSystemUnit(measurement.InSystemUnits()));

        public static explicit operator Hectometre(Centimetre measurement) => new Hectometre(Hectometre.ConvertFromSystemUnit(measurement.InSystemUnits()));

        public static explicit operator Kilometre(Centimetre measurement) => new Kilometre(Kilometre.ConvertFromSystemUnit(measurement.InSystemUnits()));

        public static explicit operator Thou(Centimetre measurement) => new Thou(Thou.ConvertFromSystemUnit(measurement.InSystemUnits()));

        public static explicit operator Inch(Centimetre measurement) => new Inch(Inch.ConvertFromSystemUnit(measurement.InSystemUnits()));

        public static explicit operator Foot(Centimetre measurement) => new Foot(Foot.ConvertFromSystemUnit(measurement.InSystemUnits()));

        public static explicit operator Yard(Centimetre measurement) => new Yard(Yard.ConvertFromSystemUnit(measurement.InSystemUnits()));

        public static explicit operator Mile(Centimetre measurement) => new Mile(Mile.ConvertFromSystemUnit(measurement.InSystemUnits()));

        public static explicit operator NauticalMile(Centimetre measurement) => new NauticalMile(NauticalMile.ConvertFromSystemUnit(measurement.InSystemUnits()));

        public static Centimetre operator +(Centimetre object1) => object1;

        public static Centimetre operator -(Centimetre object1) => new Centimetre(-object1.Value);

        public double InSystemUnits() => ConvertToSystemUnit(Value);

        public Centimetre ReassignClone(double newValue) => new Centimetre(newValue);

        public Centimetre Clone() => new Centimetre(Value);

        IUnitizedValue IUnitizedValue.ReassignClone(double newValue) => ReassignClone(newValue);

        IUnitizedValue IUnitizedValue.Clone() => Clone();

        public override string ToString() => Value.ToString(CultureInfo.InvariantCulture) + " " + Suffix;

        /// <summary>
        /// Uses the current culture, unlike ToString(), and the # placeholders drop trailing zeros:
        /// 3.14159 with 2 gives "3.14 cm", 2.5 with 3 gives "2.5 cm", and zero or a negative count
        /// rounds to a whole number.
        /// </summary>
        public string ToString(int decimalPlaces) => Value.ToString((decimalPlaces > 0) ? "#0." + new string('#', decimalPlaces) : "#0") + " " + Suffix;

        /// <summary>
        /// A length addend is combined in system units and returned in centimetres, so 5 cm plus 20
        /// mm is 0.05 + 0.02 = 0.07, then 7 cm; an absolute value adds its raw number; anything
        /// else, including null, throws ArgumentInvalidAlert.
        /// </summary>
        IUnitizedValue IUnitizedValue.Add(IUnitizedValue addend)
        {
            if (addend is ILength) { return ReassignClone(ConvertFromSystemUnit(InSystemUnits() + addend.InSystemUnits())); }
            else
            if (addend is Absolute.IAbsolute) { return ReassignClone(Value + addend.Value); }

            throw new Alerts.ArgumentInvalidAlert("Incompatible units.", $"{addend} cannot be added to {this}.");
        }

        /// <summary>
        /// Same three cases as Add: 5 cm minus 20 mm is 0.05 - 0.02 = 0.03, then 3 cm.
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
        /// Both operands are already centimetres, so Value is combined without passing through the
        /// system unit.
        /// </summary>
        public Centimetre Add(Centimetre addend) => ReassignClone(Value + addend.Value);

        public Centimetre Subtract(Centimetre subtrahend) => ReassignClone(Value - subtrahend.Value);

        public Centimetre Multiply(double multiplier) => ReassignClone(Value * multiplier);

        public Centimetre Divide(double divisor) => ReassignClone(Value / divisor);

        /// <summary>
        /// The tolerance is applied to centimetre values here, whereas CompareTo applies the same
        /// Length.DefaultEpsilon to system-unit values.
        /// </summary>
        public bool Equals(double testValue) => MathNet.Numerics.Precision.AlmostEqual(Value, testValue, Length.DefaultEpsilon);

        public bool NotEqual(double testValue) => !Equals(testValue);

        public bool LessThan(double testValue) => (Value < testValue);

        /// <summary>
        /// Joins a strict raw test with the tolerant Equals, so a value just above testValue but
        /// within the tolerance still counts as less than or equal.
        /// </summary>
        public bool LessThanOrEqual(double testValue) => (LessThan(testValue) || Equals(testValue));

        public bool GreaterThan(double testValue) => (Value > testValue);

        public bool GreaterThanOrEqual(double testValue) => (GreaterThan(testValue) || Equals(testValue));

        public bool Equals(Centimetre testValue) => Equals(testValue.Value);

        public bool NotEqual(Centimetre testValue) => !Equals(testValue);

        public bool LessThan(Centimetre testValue) => LessThan(testValue.Value);

        public bool LessThanOrEqual(Centimetre testValue) => LessThanOrEqual(testValue.Value);

        public bool GreaterThan(Centimetre testValue) => GreaterThan(testValue.Value);

        public bool GreaterThanOrEqual(Centimetre testValue) => GreaterThanOrEqual(testValue.Value);

        /// <summary>
        /// The other length is converted into centimetres before the tolerant test, so 20 mm
        /// becomes 2 and matches 2 cm.
        /// </summary>
        public bool Equals(ILength value) => Equals(ConvertFromSystemUnit(value.InSystemUnits()));

        /// <summary>
        /// The cast to ILength throws InvalidCastException for a non-length argument; the converted
        /// number is wrapped through the implicit double operator before the Centimetre overload
        /// runs.
        /// </summary>
        public bool Equals(IUnitizedValue value) => Equals((Centimetre)ConvertFromSystemUnit(((ILength)value).InSystemUnits()));

        public bool NotEqual(IUnitizedValue value) => !Equals((Centimetre)ConvertFromSystemUnit(((ILength)value).InSystemUnits()));

        public bool LessThan(IUnitizedValue value) => LessThan((Centimetre)ConvertFromSystemUnit(((ILength)value).InSystemUnits()));

        public bool LessThanOrEqual(IUnitizedValue value) => LessThanOrEqual((Centimetre)ConvertFromSystemUnit(((ILength)value).InSystemUnits()));

        public bool GreaterThan(IUnitizedValue value) => GreaterThan((Centimetre)ConvertFromSystemUnit(((ILength)value).InSystemUnits()));

        public bool GreaterThanOrEqual(IUnitizedValue value) => GreaterThanOrEqual((Centimetre)ConvertFromSystemUnit(((ILength)value).InSystemUnits()));

        /// <summary>
        /// An object that is not an ILength throws InvalidCastException; a Centimetre argument is
        /// boxed to ILength before comparing.
        /// </summary>
        public int CompareTo(object other) => CompareTo((ILength)other);

        public int CompareTo(Centimetre other) => CompareTo((ILength)other);

        /// <summary>
        /// Compares in system units and returns 0 when the two lie within Length.DefaultEpsilon of
        /// each other, otherwise -1 or 1 by order.
        /// </summary>
        public int CompareTo(ILength other) => MathNet.Numerics.Precision.CompareTo(InSystemUnits(), other.InSystemUnits(), Length.DefaultEpsilon);

    #endregion public methods
    }
}
