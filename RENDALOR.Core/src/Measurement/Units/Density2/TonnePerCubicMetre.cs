/*
 * Represents a density held as a double in tonnes per cubic metre, and converts it to and from a
 * shared system unit by multiplying or dividing by 1000. All work across units passes through that
 * system unit: the conversion operators, the IDensity constructor, the interface arithmetic and
 * the IUnitizedValue comparisons read InSystemUnits on one side and apply a ConvertFromSystemUnit
 * on the other. Each arithmetic result is a new instance made by ReassignClone, so only the
 * constructors and serialization set the stored value. Equality checks use a tolerance of
 * Density.DefaultEpsilon instead of an exact match.
 */
using RENDALOR.Units;
using MathNet.Numerics;
using Newtonsoft.Json;
using System;
using System.Globalization;
using System.Runtime.Serialization;

namespace Measurement.Units.Density2
{
    /// <summary>
    /// Density unit measurement in tonnes per cubic metre.
    /// Can be converted explicitly to the other density units.
    /// Supports implicit conversion from <see cref="double"/>
    /// </summary>
    [DataContract]
    public struct TonnePerCubicMetre : IDensity, IEquatable<TonnePerCubicMetre>, IComparable<TonnePerCubicMetre>
    {
        /// <summary>
        /// Holds the amount in this unit, not in system units. Value reads and writes this field.
        /// </summary>
        private double _value;

        /// <summary>
        /// Newtonsoft.Json builds instances through this constructor. It matches the parameter name
        /// value to the serialized Value property.
        /// </summary>
        [JsonConstructor]
        public TonnePerCubicMetre(double value)
        {
            _value = value;
        }

        /// <summary>
        /// Goes through system units. For example, an input reporting 1000 system units becomes
        /// 1000 / 1000 = 1.0 t/m3.
        /// </summary>
        public TonnePerCubicMetre(IDensity measurement)
        {
            _value = ConvertFromSystemUnit(measurement.InSystemUnits());
        }

        /// <summary>
        /// The private setter lets DataContract deserialization write the value back into the
        /// struct.
        /// </summary>
        [DataMember]
        public double Value
        {
            get => _value;
            private set => _value = value;
        }

        public static string Suffix => "t/m3";
        string IUnitizedValue.Suffix => Suffix;

        /// <summary>
        /// Only NaN counts as invalid, so positive and negative infinity still report as valid.
        /// </summary>
        public bool IsValid => !double.IsNaN(Value);

        public Type CategoryType => _categroyType;

        /// <summary>
        /// Example: 1.5 t/m3 gives 1500 system units.
        /// </summary>
        public static double ConvertToSystemUnit(double value) => value * 1000.0;
        public static double ConvertFromSystemUnit(double value) => value / 1000.0;

        public double ConvertToSystemUnitFromInstance(double value) => ConvertToSystemUnit(value);
        public double ConvertFromSystemUnitFromInstance(double value) => ConvertFromSystemUnit(value);

        public static implicit operator TonnePerCubicMetre(double number) => new TonnePerCubicMetre(number);

        /// <summary>
        /// Each explicit conversion takes this value into system units, then lets the target unit's
        /// static ConvertFromSystemUnit scale it into its own unit.
        /// </summary>
        public static explicit operator KilogramPerCubicDecimetre(TonnePerCubicMetre measurement) => new KilogramPerCubicDecimetre(KilogramPerCubicDecimetre.ConvertFromSystemUnit(measurement.InSystemUnits()));
        public static explicit operator KilogramPerCubicMetre(TonnePerCubicMetre measurement) => new KilogramPerCubicMetre(KilogramPerCubicMetre.ConvertFromSystemUnit(measurement.InSystemUnits()));
        public static explicit operator KilogramPerLitre(TonnePerCubicMetre measurement) => new KilogramPerLitre(KilogramPerLitre.ConvertFromSystemUnit(measurement.InSystemUnits()));
        public static explicit operator GramPerMillilitre(TonnePerCubicMetre measurement) => new GramPerMillilitre(GramPerMillilitre.ConvertFromSystemUnit(measurement.InSystemUnits()));
        public static explicit operator GramPerCubicCentimetre(TonnePerCubicMetre measurement) => new GramPerCubicCentimetre(GramPerCubicCentimetre.ConvertFromSystemUnit(measurement.InSystemUnits()));

        /// <summary>
        /// Unary plus returns the same value unchanged. Unary minus negates it in this unit.
        /// </summary>
        public static TonnePerCubicMetre operator +(TonnePerCubicMetre object1) => object1;
        public static TonnePerCubicMetre operator -(TonnePerCubicMetre object1) => new TonnePerCubicMetre(-object1.Value);

        public double InSystemUnits() => ConvertToSystemUnit(Value);

        /// <summary>
        /// Ignores the current value and only builds a fresh instance of the same unit around
        /// newValue.
        /// </summary>
        public TonnePerCubicMetre ReassignClone(double newValue) => new TonnePerCubicMetre(newValue);

        public TonnePerCubicMetre Clone() => new TonnePerCubicMetre(Value);
        /// <summary>
        /// These explicit interface members box the struct so that callers holding an
        /// IUnitizedValue get a copy.
        /// </summary>
        IUnitizedValue IUnitizedValue.ReassignClone(double newValue) => (IUnitizedValue)ReassignClone(newValue);
        IUnitizedValue IUnitizedValue.Clone() => (IUnitizedValue)Clone();

        public override string ToString() => Value.ToString(CultureInfo.InvariantCulture) + " " + Suffix;
        /// <summary>
        /// Example: decimalPlaces 2 uses format "#0.##", so 3.1 prints as "3.1 t/m3" and 0.456
        /// prints as "0.46 t/m3". No culture is passed, so the current culture applies, unlike the
        /// invariant parameterless ToString.
        /// </summary>
        public string ToString(int decimalPlaces) =>
            Value.ToString((decimalPlaces > 0) ? "#0." + new string('#', decimalPlaces) : "#0")
            + " " + Suffix;

        IUnitizedValue IUnitizedValue.Add(IUnitizedValue addend)
        {
            // Another density is added in system units and the sum is converted back to t/m3. An
            // IAbsolute addend is added as a bare number in this unit. Any other unit throws.
            if (addend is IDensity)
            {
                return (IUnitizedValue)ReassignClone(ConvertFromSystemUnit(InSystemUnits() + addend.InSystemUnits()));
            }
            else if (addend is RENDALOR.Units.Absolute.IAbsolute)
            {
                return (IUnitizedValue)ReassignClone(Value + addend.Value);
            }
            else
            {
                throw new RENDALOR.Alerts.ArgumentInvalidAlert(
                    "Incompatible units.",
                    string.Format("{0} cannot be added to {1}.", addend, this));
            }
        }

        IUnitizedValue IUnitizedValue.Subtract(IUnitizedValue subtrahend)
        {
            // Follows the same branches as Add: a density is subtracted in system units, an
            // IAbsolute is subtracted as a bare number, and anything else throws.
            if (subtrahend is IDensity)
            {
                return (IUnitizedValue)ReassignClone(ConvertFromSystemUnit(InSystemUnits() - subtrahend.InSystemUnits()));
            }
            else if (subtrahend is RENDALOR.Units.Absolute.IAbsolute)
            {
                return (IUnitizedValue)ReassignClone(Value - subtrahend.Value);
            }
            else
            {
                throw new RENDALOR.Alerts.ArgumentInvalidAlert(
                    "Incompatible units.",
                    string.Format("{0} cannot be subtracted from {1}.", subtrahend, this));
            }
        }

        IUnitizedValue IUnitizedValue.Multiply(double multiplier) => (IUnitizedValue)Multiply(multiplier);
        IUnitizedValue IUnitizedValue.Divide(double divisor) => (IUnitizedValue)Divide(divisor);

        public TonnePerCubicMetre Add(TonnePerCubicMetre addend) => ReassignClone(Value + addend.Value);
        public TonnePerCubicMetre Subtract(TonnePerCubicMetre subtrahend) => ReassignClone(Value - subtrahend.Value);
        public TonnePerCubicMetre Multiply(double multiplier) => ReassignClone(Value * multiplier);
        public TonnePerCubicMetre Divide(double divisor) => ReassignClone(Value / divisor);

        /// <summary>
        /// Two values count as equal when they agree within Density.DefaultEpsilon, measured in
        /// t/m3.
        /// </summary>
        public bool Equals(double testValue) => Precision.AlmostEqual(Value, testValue, Density.DefaultEpsilon);
        public bool NotEqual(double testValue) => !Equals(testValue);
        public bool LessThan(double testValue) => Value < testValue;
        /// <summary>
        /// The strict test has no tolerance, but the or-equal variants also accept values within
        /// the epsilon band.
        /// </summary>
        public bool LessThanOrEqual(double testValue) => LessThan(testValue) || Equals(testValue);
        public bool GreaterThan(double testValue) => Value > testValue;
        public bool GreaterThanOrEqual(double testValue) => GreaterThan(testValue) || Equals(testValue);

        public bool Equals(TonnePerCubicMetre testValue) => Equals(testValue.Value);
        public bool NotEqual(TonnePerCubicMetre testValue) => !Equals(testValue);
        public bool LessThan(TonnePerCubicMetre testValue) => LessThan(testValue.Value);
        public bool LessThanOrEqual(TonnePerCubicMetre testValue) => LessThanOrEqual(testValue.Value);
        public bool GreaterThan(TonnePerCubicMetre testValue) => GreaterThan(testValue.Value);
        public bool GreaterThanOrEqual(TonnePerCubicMetre testValue) => GreaterThanOrEqual(testValue.Value);

        public bool Equals(IDensity value) => Equals(ConvertFromSystemUnit(value.InSystemUnits()));
        /// <summary>
        /// The explicit IDensity cast throws InvalidCastException for a unit that is not a density.
        /// The argument is converted into t/m3 before it is compared.
        /// </summary>
        public bool Equals(IUnitizedValue value) => Equals((TonnePerCubicMetre)ConvertFromSystemUnit(((IDensity)value).InSystemUnits()));
        public bool NotEqual(IUnitizedValue value) => !Equals((TonnePerCubicMetre)ConvertFromSystemUnit(((IDensity)value).InSystemUnits()));
        public bool LessThan(IUnitizedValue value) => LessThan((TonnePerCubicMetre)ConvertFromSystemUnit(((IDensity)value).InSystemUnits()));
        public bool LessThanOrEqual(IUnitizedValue value) => LessThanOrEqual((TonnePerCubicMetre)ConvertFromSystemUnit(((IDensity)value).InSystemUnits()));
        public bool GreaterThan(IUnitizedValue value) => GreaterThan((TonnePerCubicMetre)ConvertFromSystemUnit(((IDensity)value).InSystemUnits()));
        public bool GreaterThanOrEqual(IUnitizedValue value) => GreaterThanOrEqual((TonnePerCubicMetre)ConvertFromSystemUnit(((IDensity)value).InSystemUnits()));

        public int CompareTo(object other) => CompareTo((IDensity)other);
        public int CompareTo(TonnePerCubicMetre other) => CompareTo((IDensity)other);
        /// <summary>
        /// Compares in system units, so the epsilon is applied to values 1000 times larger than the
        /// ones Equals checks. Both object and struct overloads route here through the IDensity
        /// cast.
        /// </summary>
        public int CompareTo(IDensity other) => Precision.CompareTo(InSystemUnits(), other.InSystemUnits(), Density.DefaultEpsilon);

        /// <summary>
        /// CategoryType returns this type object and labels every instance as an IDensity.
        /// </summary>
        private static readonly Type _categroyType = typeof(IDensity);
    }
}
