/*
 * Holds a pressure directly in the system unit, N/m², so both conversion methods return their
 * input and InSystemUnits equals Value. Other pressure types reach this type through their
 * system-unit value, and its explicit casts hand that same number to each target type's
 * ConvertFromSystemUnit. Arithmetic and comparisons return new values and never change this one.
 * Interface-level Add and Subtract reject values that are neither pressures nor IAbsolute with
 * ArgumentInvalidAlert, and the comparison overloads fail on their IPressure cast. Because no
 * scaling occurs, Equals and CompareTo apply the Pressure.DefaultEpsilon tolerance to the same
 * numbers.
 */
using System;
using System.Runtime.Serialization;
using MathNet.Numerics;
using Newtonsoft.Json;
using System.Globalization;
using RENDALOR.Alerts;
using RENDALOR.Units.Absolute;

namespace RENDALOR.Units.Pressure
{
    // N/m^2
    [DataContract]
    public struct NewtonsPerSquareMetre : IComparable, IUnitizedValue, IPressure, IEquatable<IPressure>, IComparable<IPressure>, IEquatable<NewtonsPerSquareMetre>, IComparable<NewtonsPerSquareMetre>
    {
        /// <summary>
        /// Newtonsoft.Json binds the serialized Value to this parameter; the number is kept as N/m²
        /// unchanged.
        /// </summary>
        [JsonConstructor]
        public NewtonsPerSquareMetre(double value) => Value = value;
        /// <summary>
        /// Copies the other measurement's system-unit value as is, so 2.5 bar becomes 250000; a
        /// null measurement fails on the InSystemUnits call.
        /// </summary>
        public NewtonsPerSquareMetre(IPressure measurement) => Value = ConvertFromSystemUnit(measurement.InSystemUnits());


        /// <summary>
        /// Newtons per meter squared
        /// </summary>
        [DataMember]
        public double Value { get; private set; }

        #region IUnitizedValue

        public static string Suffix { get; } = "N/m²";
        string IUnitizedValue.Suffix => $"{Suffix}";

        /// <summary>
        /// NaN is the only rejected state; infinities from dividing a non-zero value by zero still
        /// report valid.
        /// </summary>
        public bool IsValid => !double.IsNaN(Value);

        /// <summary>
        /// A single static instance shared by all values, exposed through CategoryType to place
        /// them in the pressure category.
        /// </summary>
        private static readonly Type _categroyType = typeof(IPressure);

        /// <inheritdoc />
        public Type CategoryType => _categroyType;
        #endregion


        /// <summary>
        /// Identity conversions: 101325 stays 101325 in both directions.
        /// </summary>
        public static double ConvertToSystemUnit(double value) => value;
        public static double ConvertFromSystemUnit(double value) => value;
        /// <summary>
        /// Instance forms of the static conversions for callers holding a value rather than the
        /// type.
        /// </summary>
        public double ConvertToSystemUnitFromInstance(double value) => ConvertToSystemUnit(value);
        public double ConvertFromSystemUnitFromInstance(double value) => ConvertFromSystemUnit(value);

        #region operator overloads based on primary value type; explicit typecasts because the value for each conversion factor can be an object
        /// <summary>
        /// The number is taken as N/m²; the IUnitizedValue overloads below use this after
        /// ConvertFromSystemUnit.
        /// </summary>
        public static implicit operator NewtonsPerSquareMetre(double number) => new NewtonsPerSquareMetre(number);
        public static explicit operator Pascal(NewtonsPerSquareMetre measurement) => new Pascal(Pascal.ConvertFromSystemUnit(measurement.InSystemUnits()));
        public static explicit operator KilogramPerMeterSecondSquared(NewtonsPerSquareMetre measurement) => new KilogramPerMeterSecondSquared(KilogramPerMeterSecondSquared.ConvertFromSystemUnit(measurement.InSystemUnits()));
        public static explicit operator PoundsPerSquareInch(NewtonsPerSquareMetre measurement) => new PoundsPerSquareInch(PoundsPerSquareInch.ConvertFromSystemUnit(measurement.InSystemUnits()));
        /// <summary>
        /// Example: 150000 N/m² goes through Bar.ConvertFromSystemUnit and becomes 1.5 bar.
        /// </summary>
        public static explicit operator Bar(NewtonsPerSquareMetre measurement) => new Bar(Bar.ConvertFromSystemUnit(measurement.InSystemUnits()));
        public static explicit operator Megapascal(NewtonsPerSquareMetre measurement) => new Megapascal(Megapascal.ConvertFromSystemUnit(measurement.InSystemUnits()));
        public static NewtonsPerSquareMetre operator +(NewtonsPerSquareMetre object1) => object1;
        /// <summary>
        /// Only the number changes sign; the result is still N/m².
        /// </summary>
        public static NewtonsPerSquareMetre operator -(NewtonsPerSquareMetre object1) => new NewtonsPerSquareMetre(-object1.Value);

        #endregion

        #region IUnitizedValue implementations
        public double InSystemUnits() => ConvertToSystemUnit(Value);
        public NewtonsPerSquareMetre ReassignClone(double newValue) => new NewtonsPerSquareMetre(newValue);
        public NewtonsPerSquareMetre Clone() => new NewtonsPerSquareMetre(Value);

        IUnitizedValue IUnitizedValue.ReassignClone(double newValue) => ReassignClone(newValue);
        IUnitizedValue IUnitizedValue.Clone() => Clone();

        /// <summary>
        /// Invariant culture keeps a period as the decimal separator, e.g. "101325.5 N/m²".
        /// </summary>
        public override string ToString() => $"{Value.ToString(CultureInfo.InvariantCulture)} {Suffix}";
        /// <summary>
        /// Optional-digit format: 101325.456 with 2 places prints "101325.46 N/m²", while 0 or
        /// fewer places round to a whole number; the separator follows the current culture.
        /// </summary>
        public string ToString(int decimalPlaces) => $"{Value.ToString(decimalPlaces > 0 ? "#0." + new string('#', decimalPlaces) : "#0")} {Suffix}";


        /// <summary>
        /// Pressures are checked before IAbsolute values, so a type implementing both is summed in
        /// system units; since conversion is identity, that sum is returned directly.
        /// </summary>
        IUnitizedValue IUnitizedValue.Add(IUnitizedValue addend)
        {
            if (addend is IPressure) return ReassignClone(ConvertFromSystemUnit(InSystemUnits() + addend.InSystemUnits()));
            if (addend is IAbsolute) return ReassignClone(Value + addend.Value); // assume IUnitizedValue is the same, as IAbsolute will pass the conversion to N/m^2 (System Unit), post-add
            // Reached for any value that is neither a pressure nor an IAbsolute, naming both
            // operands in the message.
            throw new ArgumentInvalidAlert("Incompatible units.", $"{addend} cannot be added to {this}.");
        }
        IUnitizedValue IUnitizedValue.Subtract(IUnitizedValue subtrahend)
        {
            // Example: 250000 N/m² minus 1 bar is 250000 - 100000 = 150000 N/m².
            if (subtrahend is IPressure) return ReassignClone(ConvertFromSystemUnit(InSystemUnits() - subtrahend.InSystemUnits()));
            if (subtrahend is IAbsolute) return ReassignClone(Value - subtrahend.Value); // assume IUnitizedValue is the same, as IAbsolute will pass the conversion to N/m^2 (System Unit), post-subtract
            throw new ArgumentInvalidAlert("Incompatible units.", $"{subtrahend} cannot be subtracted from {this}.");
        }
        IUnitizedValue IUnitizedValue.Multiply(double multiplier) => Multiply(multiplier);
        IUnitizedValue IUnitizedValue.Divide(double divisor) => Divide(divisor);

        public NewtonsPerSquareMetre Add(NewtonsPerSquareMetre addend) => ReassignClone(Value + addend.Value);
        public NewtonsPerSquareMetre Subtract(NewtonsPerSquareMetre subtrahend) => ReassignClone(Value - subtrahend.Value);
        public NewtonsPerSquareMetre Multiply(double multiplier) => ReassignClone(Value * multiplier);
        /// <summary>
        /// Dividing by zero gives an infinity, or NaN for 0 / 0, and only NaN makes IsValid false.
        /// </summary>
        public NewtonsPerSquareMetre Divide(double divisor) => ReassignClone(Value / divisor);

        /// <summary>
        /// Values within the Pressure.DefaultEpsilon tolerance of testValue count as equal.
        /// </summary>
        public bool Equals(double testValue) => Precision.AlmostEqual(Value, testValue, Pressure.DefaultEpsilon);
        public bool NotEqual(double testValue) => !Equals(testValue);
        public bool LessThan(double testValue) => Value < testValue;
        /// <summary>
        /// Combines a strict LessThan with the tolerant Equals, so a value just above testValue but
        /// inside the tolerance passes.
        /// </summary>
        public bool LessThanOrEqual(double testValue) => LessThan(testValue) || Equals(testValue);
        public bool GreaterThan(double testValue) => Value > testValue;
        public bool GreaterThanOrEqual(double testValue) => GreaterThan(testValue) || Equals(testValue);

        public bool Equals(NewtonsPerSquareMetre testValue) => Equals(testValue.Value);
        public bool NotEqual(NewtonsPerSquareMetre testValue) => !Equals(testValue);
        public bool LessThan(NewtonsPerSquareMetre testValue) => LessThan(testValue.Value);
        public bool LessThanOrEqual(NewtonsPerSquareMetre testValue) => LessThanOrEqual(testValue.Value);
        public bool GreaterThan(NewtonsPerSquareMetre testValue) => GreaterThan(testValue.Value);
        public bool GreaterThanOrEqual(NewtonsPerSquareMetre testValue) => GreaterThanOrEqual(testValue.Value);

        public bool Equals(IPressure value) => Equals(ConvertFromSystemUnit(value.InSystemUnits()));
        /// <summary>
        /// Casts to IPressure, so a non-pressure argument throws InvalidCastException before any
        /// comparison.
        /// </summary>
        public bool Equals(IUnitizedValue value) => Equals((NewtonsPerSquareMetre)ConvertFromSystemUnit(((IPressure)value).InSystemUnits()));
        public bool NotEqual(IUnitizedValue value) => !Equals((NewtonsPerSquareMetre)ConvertFromSystemUnit(((IPressure)value).InSystemUnits()));
        public bool LessThan(IUnitizedValue value) => LessThan((NewtonsPerSquareMetre)ConvertFromSystemUnit(((IPressure)value).InSystemUnits()));
        public bool LessThanOrEqual(IUnitizedValue value) => LessThanOrEqual((NewtonsPerSquareMetre)ConvertFromSystemUnit(((IPressure)value).InSystemUnits()));
        public bool GreaterThan(IUnitizedValue value) => GreaterThan((NewtonsPerSquareMetre)ConvertFromSystemUnit(((IPressure)value).InSystemUnits()));
        public bool GreaterThanOrEqual(IUnitizedValue value) => GreaterThanOrEqual((NewtonsPerSquareMetre)ConvertFromSystemUnit(((IPressure)value).InSystemUnits()));
        #endregion

        #region IComparable implementations
        public int CompareTo(object other) => CompareTo((IPressure)other);
        public int CompareTo(NewtonsPerSquareMetre other) => CompareTo((IPressure)other);
        /// <summary>
        /// Orders by system-unit value and returns 0 for values within the Pressure.DefaultEpsilon
        /// tolerance; CompareTo(object) and the typed overload both end here, so a non-pressure
        /// object fails on the cast.
        /// </summary>
        public int CompareTo(IPressure other) => Precision.CompareTo(InSystemUnits(), other.InSystemUnits(), Pressure.DefaultEpsilon);
        #endregion
    }
}
