/*
 * Holds a pressure as a number of bar and converts it to and from the shared system unit by a
 * factor of 100000. Constructors, explicit casts and the interface-level Add, Subtract and
 * comparisons first bring the other operand to system units. Where a Bar is returned, they then
 * scale the result back to bar. Same-type arithmetic works on the raw bar numbers, and every
 * operation returns a new value instead of changing this one. Equality allows the tolerance set by
 * Pressure.DefaultEpsilon, while LessThan and GreaterThan are strict.
 */
using System;
using System.Globalization;
using System.Runtime.Serialization;
using RENDALOR.Alerts;
using RENDALOR.Units.Absolute;
using MathNet.Numerics;
using Newtonsoft.Json;

namespace RENDALOR.Units.Pressure
{
    // 100,000 N/m^2
    [DataContract]
    public struct Bar : IComparable, IUnitizedValue, IPressure, IEquatable<IPressure>, IComparable<IPressure>, IEquatable<Bar>, IComparable<Bar>
    {

        /// <summary>
        /// Newtonsoft.Json builds instances through this constructor, binding the serialized Value
        /// to the parameter; the number is stored as bar with no scaling.
        /// </summary>
        [JsonConstructor]
        public Bar(double value) => Value = value;
        /// <summary>
        /// Takes the other pressure in system units and divides by 100000, so a reading of 250000
        /// becomes 2.5 bar; a null measurement fails on the InSystemUnits call.
        /// </summary>
        public Bar(IPressure measurement) => Value = ConvertFromSystemUnit(measurement.InSystemUnits());


        /// <summary>
        /// Bar
        /// </summary>
        [DataMember]
        public double Value { get; private set; }

        #region IUnitizedValue

        public static string Suffix { get; } = "bar";
        string IUnitizedValue.Suffix => $"{Suffix}";

        /// <summary>
        /// Only NaN is rejected; an infinity, as from dividing a non-zero value by zero, still
        /// counts as valid.
        /// </summary>
        public bool IsValid => !double.IsNaN(Value);

        private static readonly Type _categroyType = typeof(IPressure);

        /// <inheritdoc />
        public Type CategoryType => _categroyType;
        #endregion


        /// <summary>
        /// Example: 2.5 bar gives 250000, and ConvertFromSystemUnit maps 150000 back to 1.5 bar.
        /// </summary>
        public static double ConvertToSystemUnit(double value) => value * 100000;
        public static double ConvertFromSystemUnit(double value) => value / 100000;
        public double ConvertToSystemUnitFromInstance(double value) => ConvertToSystemUnit(value);
        public double ConvertFromSystemUnitFromInstance(double value) => ConvertFromSystemUnit(value);

        #region operator overloads based on primary value type; explicit typecasts because the value for each conversion factor can be an object
        /// <summary>
        /// The number is read as bar without conversion, which the IUnitizedValue comparison
        /// overloads rely on after converting the other value to bar.
        /// </summary>
        public static implicit operator Bar(double number) => new Bar(number);
        /// <summary>
        /// Each explicit cast goes through system units: this value times 100000, then the target
        /// type's own ConvertFromSystemUnit.
        /// </summary>
        public static explicit operator Pascal(Bar measurement) => new Pascal(Pascal.ConvertFromSystemUnit(measurement.InSystemUnits()));
        public static explicit operator KilogramPerMeterSecondSquared(Bar measurement) => new KilogramPerMeterSecondSquared(KilogramPerMeterSecondSquared.ConvertFromSystemUnit(measurement.InSystemUnits()));
        public static explicit operator NewtonsPerSquareMetre(Bar measurement) => new NewtonsPerSquareMetre(NewtonsPerSquareMetre.ConvertFromSystemUnit(measurement.InSystemUnits()));
        public static explicit operator PoundsPerSquareInch(Bar measurement) => new PoundsPerSquareInch(PoundsPerSquareInch.ConvertFromSystemUnit(measurement.InSystemUnits()));
        public static explicit operator Megapascal(Bar measurement) => new Megapascal(Megapascal.ConvertFromSystemUnit(measurement.InSystemUnits()));
        public static Bar operator +(Bar object1) => object1;
        public static Bar operator -(Bar object1) => new Bar(-object1.Value);

        #endregion

        #region IUnitizedValue implementations
        public double InSystemUnits() => ConvertToSystemUnit(Value);
        public Bar ReassignClone(double newValue) => new Bar(newValue);
        public Bar Clone() => new Bar(Value);

        IUnitizedValue IUnitizedValue.ReassignClone(double newValue) => ReassignClone(newValue);
        IUnitizedValue IUnitizedValue.Clone() => Clone();

        public override string ToString() => $"{Value.ToString(CultureInfo.InvariantCulture)} {Suffix}";
        /// <summary>
        /// Builds a custom format of optional digits, so 2.3456 with 2 places prints "2.35 bar" and
        /// 1.5 with 3 places prints "1.5 bar"; zero or fewer places round to a whole number, 12.7
        /// printing "13 bar". No culture is passed, so the separator follows the current culture,
        /// unlike ToString().
        /// </summary>
        public string ToString(int decimalPlaces) => $"{Value.ToString(decimalPlaces > 0 ? "#0." + new string('#', decimalPlaces) : "#0")} {Suffix}";


        /// <summary>
        /// The IPressure test runs first, so a value implementing both interfaces takes the
        /// system-unit path; anything else throws ArgumentInvalidAlert.
        /// </summary>
        IUnitizedValue IUnitizedValue.Add(IUnitizedValue addend)
        {
            // Example: 1 bar plus a pressure worth 50000 system units is 100000 + 50000 = 150000,
            // returned as 1.5 bar.
            if (addend is IPressure) return ReassignClone(ConvertFromSystemUnit(InSystemUnits() + addend.InSystemUnits()));
            if (addend is IAbsolute) return ReassignClone(Value + addend.Value); // assume IUnitizedValue is the same, as IAbsolute will pass the conversion to N/m^2 (System Unit), post-add
            throw new ArgumentInvalidAlert("Incompatible units.", $"{addend} cannot be added to {this}.");
        }
        IUnitizedValue IUnitizedValue.Subtract(IUnitizedValue subtrahend)
        {
            if (subtrahend is IPressure) return ReassignClone(ConvertFromSystemUnit(InSystemUnits() - subtrahend.InSystemUnits()));
            if (subtrahend is IAbsolute) return ReassignClone(Value - subtrahend.Value); // assume IUnitizedValue is the same, as IAbsolute will pass the conversion to N/m^2 (System Unit), post-subtract
            throw new ArgumentInvalidAlert("Incompatible units.", $"{subtrahend} cannot be subtracted from {this}.");
        }
        IUnitizedValue IUnitizedValue.Multiply(double multiplier) => Multiply(multiplier);
        IUnitizedValue IUnitizedValue.Divide(double divisor) => Divide(divisor);

        public Bar Add(Bar addend) => ReassignClone(Value + addend.Value);
        public Bar Subtract(Bar subtrahend) => ReassignClone(Value - subtrahend.Value);
        public Bar Multiply(double multiplier) => ReassignClone(Value * multiplier);
        /// <summary>
        /// A zero divisor gives an infinity, or NaN when the value is also zero, and only the NaN
        /// case makes IsValid false.
        /// </summary>
        public Bar Divide(double divisor) => ReassignClone(Value / divisor);

        public bool Equals(double testValue) => Precision.AlmostEqual(Value, testValue, Pressure.DefaultEpsilon);
        public bool NotEqual(double testValue) => !Equals(testValue);
        public bool LessThan(double testValue) => Value < testValue;
        /// <summary>
        /// LessThan is strict but Equals is tolerant, so a value just above testValue yet within
        /// the tolerance still counts as less-or-equal.
        /// </summary>
        public bool LessThanOrEqual(double testValue) => LessThan(testValue) || Equals(testValue);
        public bool GreaterThan(double testValue) => Value > testValue;
        public bool GreaterThanOrEqual(double testValue) => GreaterThan(testValue) || Equals(testValue);

        public bool Equals(Bar testValue) => Equals(testValue.Value);
        public bool NotEqual(Bar testValue) => !Equals(testValue);
        public bool LessThan(Bar testValue) => LessThan(testValue.Value);
        public bool LessThanOrEqual(Bar testValue) => LessThanOrEqual(testValue.Value);
        public bool GreaterThan(Bar testValue) => GreaterThan(testValue.Value);
        public bool GreaterThanOrEqual(Bar testValue) => GreaterThanOrEqual(testValue.Value);

        public bool Equals(IPressure value) => Equals(ConvertFromSystemUnit(value.InSystemUnits()));
        /// <summary>
        /// The cast to IPressure throws InvalidCastException for a non-pressure argument; otherwise
        /// the value is turned into bar and checked with the bar-level tolerance.
        /// </summary>
        public bool Equals(IUnitizedValue value) => Equals((Bar)ConvertFromSystemUnit(((IPressure)value).InSystemUnits()));
        public bool NotEqual(IUnitizedValue value) => !Equals((Bar)ConvertFromSystemUnit(((IPressure)value).InSystemUnits()));
        public bool LessThan(IUnitizedValue value) => LessThan((Bar)ConvertFromSystemUnit(((IPressure)value).InSystemUnits()));
        public bool LessThanOrEqual(IUnitizedValue value) => LessThanOrEqual((Bar)ConvertFromSystemUnit(((IPressure)value).InSystemUnits()));
        public bool GreaterThan(IUnitizedValue value) => GreaterThan((Bar)ConvertFromSystemUnit(((IPressure)value).InSystemUnits()));
        public bool GreaterThanOrEqual(IUnitizedValue value) => GreaterThanOrEqual((Bar)ConvertFromSystemUnit(((IPressure)value).InSystemUnits()));
        #endregion

        #region IComparable implementations
        public int CompareTo(object other) => CompareTo((IPressure)other);
        public int CompareTo(Bar other) => CompareTo((IPressure)other);
        /// <summary>
        /// Works on system-unit numbers rather than on bar as Equals does, and returns 0 for values
        /// within the tolerance; CompareTo(object) and CompareTo(Bar) both route here, so a
        /// non-pressure object fails on the cast.
        /// </summary>
        public int CompareTo(IPressure other) => Precision.CompareTo(InSystemUnits(), other.InSystemUnits(), Pressure.DefaultEpsilon);
        #endregion
    }
}
