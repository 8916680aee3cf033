/*
 * Holds a pressure as a number of psi and converts it to and from the shared system unit, N/m², by
 * the factor 6894.75729. Constructors, explicit casts and interface-level operations bring the
 * other operand to system units first and divide by that factor when a psi value is returned.
 * Same-type arithmetic works on raw psi numbers, and every operation produces a new value.
 * Equality allows the Pressure.DefaultEpsilon tolerance on psi numbers, while CompareTo applies it
 * to system-unit numbers.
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
    // 6894.75729 N/m^2
    [DataContract]
    public struct PoundsPerSquareInch : IComparable, IUnitizedValue, IPressure, IEquatable<IPressure>, IComparable<IPressure>, IEquatable<PoundsPerSquareInch>, IComparable<PoundsPerSquareInch>
    {

        /// <summary>
        /// Newtonsoft.Json binds the serialized Value to this parameter; the number is stored as
        /// psi without scaling.
        /// </summary>
        [JsonConstructor]
        public PoundsPerSquareInch(double value) => Value = value;
        /// <summary>
        /// Divides the other measurement's system-unit value by 6894.75729, so 1 bar (100000)
        /// becomes about 14.5038 psi; a null measurement fails on the InSystemUnits call.
        /// </summary>
        public PoundsPerSquareInch(IPressure measurement) => Value = ConvertFromSystemUnit(measurement.InSystemUnits());


        /// <summary>
        /// psi
        /// </summary>
        [DataMember]
        public double Value { get; private set; }

        #region IUnitizedValue

        public static string Suffix { get; } = "psi";
        string IUnitizedValue.Suffix => $"{Suffix}";

        /// <summary>
        /// Only NaN is invalid; an infinity from dividing a non-zero value by zero passes.
        /// </summary>
        public bool IsValid => !double.IsNaN(Value);

        private static readonly Type _categroyType = typeof(IPressure);

        /// <inheritdoc />
        public Type CategoryType => _categroyType;
        #endregion


        /// <summary>
        /// Example: 2 psi is 2 × 6894.75729 = 13789.51458 N/m², and ConvertFromSystemUnit maps
        /// 13789.51458 back to 2.
        /// </summary>
        public static double ConvertToSystemUnit(double value) => value * 6894.75729;
        public static double ConvertFromSystemUnit(double value) => value / 6894.75729;
        public double ConvertToSystemUnitFromInstance(double value) => ConvertToSystemUnit(value);
        public double ConvertFromSystemUnitFromInstance(double value) => ConvertFromSystemUnit(value);

        #region operator overloads based on primary value type; explicit typecasts because the value for each conversion factor can be an object
        /// <summary>
        /// Takes the number as psi, which the IUnitizedValue comparison overloads depend on after
        /// converting the other operand.
        /// </summary>
        public static implicit operator PoundsPerSquareInch(double number) => new PoundsPerSquareInch(number);
        public static explicit operator Pascal(PoundsPerSquareInch measurement) => new Pascal(Pascal.ConvertFromSystemUnit(measurement.InSystemUnits()));
        public static explicit operator KilogramPerMeterSecondSquared(PoundsPerSquareInch measurement) => new KilogramPerMeterSecondSquared(KilogramPerMeterSecondSquared.ConvertFromSystemUnit(measurement.InSystemUnits()));
        public static explicit operator NewtonsPerSquareMetre(PoundsPerSquareInch measurement) => new NewtonsPerSquareMetre(NewtonsPerSquareMetre.ConvertFromSystemUnit(measurement.InSystemUnits()));
        /// <summary>
        /// Example: 29 psi is about 199947.96 N/m², which Bar.ConvertFromSystemUnit turns into
        /// about 1.9995 bar.
        /// </summary>
        public static explicit operator Bar(PoundsPerSquareInch measurement) => new Bar(Bar.ConvertFromSystemUnit(measurement.InSystemUnits()));
        public static explicit operator Megapascal(PoundsPerSquareInch measurement) => new Megapascal(Megapascal.ConvertFromSystemUnit(measurement.InSystemUnits()));
        public static PoundsPerSquareInch operator +(PoundsPerSquareInch object1) => object1;
        /// <summary>
        /// Flips the sign of the psi number only.
        /// </summary>
        public static PoundsPerSquareInch operator -(PoundsPerSquareInch object1) => new PoundsPerSquareInch(-object1.Value);

        #endregion

        #region IUnitizedValue implementations
        public double InSystemUnits() => ConvertToSystemUnit(Value);
        public PoundsPerSquareInch ReassignClone(double newValue) => new PoundsPerSquareInch(newValue);
        public PoundsPerSquareInch Clone() => new PoundsPerSquareInch(Value);

        IUnitizedValue IUnitizedValue.ReassignClone(double newValue) => ReassignClone(newValue);
        IUnitizedValue IUnitizedValue.Clone() => Clone();

        /// <summary>
        /// Invariant culture fixes the decimal point, e.g. "14.5 psi" in any locale.
        /// </summary>
        public override string ToString() => $"{Value.ToString(CultureInfo.InvariantCulture)} {Suffix}";
        /// <summary>
        /// With optional digits, 14.503774 at 2 places prints "14.5 psi" because the trailing zero
        /// is dropped, and at 3 places prints "14.504 psi"; 0 or fewer places round to a whole
        /// number, and the separator follows the current culture.
        /// </summary>
        public string ToString(int decimalPlaces) => $"{Value.ToString(decimalPlaces > 0 ? "#0." + new string('#', decimalPlaces) : "#0")} {Suffix}";


        /// <summary>
        /// A pressure is matched before IAbsolute, so a type implementing both goes through system
        /// units; any other value throws ArgumentInvalidAlert.
        /// </summary>
        IUnitizedValue IUnitizedValue.Add(IUnitizedValue addend)
        {
            // Example: 10 psi plus 1 bar is 68947.5729 + 100000 = 168947.5729, divided back to
            // about 24.5038 psi.
            if (addend is IPressure) return ReassignClone(ConvertFromSystemUnit(InSystemUnits() + addend.InSystemUnits()));
            if (addend is IAbsolute) return ReassignClone(Value + addend.Value); // assume IUnitizedValue is the same, as IAbsolute will pass the conversion to N/m^2 (System Unit), post-add
            throw new ArgumentInvalidAlert("Incompatible units.", $"{addend} cannot be added to {this}.");
        }
        IUnitizedValue IUnitizedValue.Subtract(IUnitizedValue subtrahend)
        {
            // Same path as Add: 20 psi minus 1 bar is 137895.1458 - 100000 = 37895.1458, about
            // 5.4962 psi.
            if (subtrahend is IPressure) return ReassignClone(ConvertFromSystemUnit(InSystemUnits() - subtrahend.InSystemUnits()));
            if (subtrahend is IAbsolute) return ReassignClone(Value - subtrahend.Value); // assume IUnitizedValue is the same, as IAbsolute will pass the conversion to N/m^2 (System Unit), post-subtract
            throw new ArgumentInvalidAlert("Incompatible units.", $"{subtrahend} cannot be subtracted from {this}.");
        }
        IUnitizedValue IUnitizedValue.Multiply(double multiplier) => Multiply(multiplier);
        IUnitizedValue IUnitizedValue.Divide(double divisor) => Divide(divisor);

        public PoundsPerSquareInch Add(PoundsPerSquareInch addend) => ReassignClone(Value + addend.Value);
        public PoundsPerSquareInch Subtract(PoundsPerSquareInch subtrahend) => ReassignClone(Value - subtrahend.Value);
        public PoundsPerSquareInch Multiply(double multiplier) => ReassignClone(Value * multiplier);
        /// <summary>
        /// A zero divisor gives an infinity, or NaN for 0 / 0, and only NaN makes IsValid false.
        /// </summary>
        public PoundsPerSquareInch Divide(double divisor) => ReassignClone(Value / divisor);

        public bool Equals(double testValue) => Precision.AlmostEqual(Value, testValue, Pressure.DefaultEpsilon);
        public bool NotEqual(double testValue) => !Equals(testValue);
        public bool LessThan(double testValue) => Value < testValue;
        /// <summary>
        /// Strict LessThan plus tolerant Equals means a value just above testValue yet within the
        /// tolerance counts as less-or-equal.
        /// </summary>
        public bool LessThanOrEqual(double testValue) => LessThan(testValue) || Equals(testValue);
        public bool GreaterThan(double testValue) => Value > testValue;
        public bool GreaterThanOrEqual(double testValue) => GreaterThan(testValue) || Equals(testValue);

        public bool Equals(PoundsPerSquareInch testValue) => Equals(testValue.Value);
        public bool NotEqual(PoundsPerSquareInch testValue) => !Equals(testValue);
        public bool LessThan(PoundsPerSquareInch testValue) => LessThan(testValue.Value);
        public bool LessThanOrEqual(PoundsPerSquareInch testValue) => LessThanOrEqual(testValue.Value);
        public bool GreaterThan(PoundsPerSquareInch testValue) => GreaterThan(testValue.Value);
        public bool GreaterThanOrEqual(PoundsPerSquareInch testValue) => GreaterThanOrEqual(testValue.Value);

        public bool Equals(IPressure value) => Equals(ConvertFromSystemUnit(value.InSystemUnits()));
        public bool Equals(IUnitizedValue value) => Equals((PoundsPerSquareInch)ConvertFromSystemUnit(((IPressure)value).InSystemUnits()));
        public bool NotEqual(IUnitizedValue value) => !Equals((PoundsPerSquareInch)ConvertFromSystemUnit(((IPressure)value).InSystemUnits()));
        /// <summary>
        /// Converts the other operand to psi first, so 15 psi is not LessThan 1 bar (about 14.5038
        /// psi); a non-pressure argument throws InvalidCastException on the cast.
        /// </summary>
        public bool LessThan(IUnitizedValue value) => LessThan((PoundsPerSquareInch)ConvertFromSystemUnit(((IPressure)value).InSystemUnits()));
        public bool LessThanOrEqual(IUnitizedValue value) => LessThanOrEqual((PoundsPerSquareInch)ConvertFromSystemUnit(((IPressure)value).InSystemUnits()));
        public bool GreaterThan(IUnitizedValue value) => GreaterThan((PoundsPerSquareInch)ConvertFromSystemUnit(((IPressure)value).InSystemUnits()));
        public bool GreaterThanOrEqual(IUnitizedValue value) => GreaterThanOrEqual((PoundsPerSquareInch)ConvertFromSystemUnit(((IPressure)value).InSystemUnits()));
        #endregion

        #region IComparable implementations
        public int CompareTo(object other) => CompareTo((IPressure)other);
        public int CompareTo(PoundsPerSquareInch other) => CompareTo((IPressure)other);
        /// <summary>
        /// Orders by system-unit value and returns 0 for values within the Pressure.DefaultEpsilon
        /// tolerance; CompareTo(object) and the typed overload both end here, so a non-pressure
        /// object fails on the cast.
        /// </summary>
        public int CompareTo(IPressure other) => Precision.CompareTo(InSystemUnits(), other.InSystemUnits(), Pressure.DefaultEpsilon);
        #endregion
    }
}
