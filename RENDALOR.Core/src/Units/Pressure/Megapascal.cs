/*
 * Represents a pressure held as a double in megapascals and converts it through a shared system
 * unit equal to the stored value times 1,000,000. Constructors, explicit casts and interface-level
 * arithmetic all pass through InSystemUnits and some ConvertFromSystemUnit, so any IPressure can
 * be read, compared or converted without pairwise factors. Every arithmetic result is a new
 * instance built by ReassignClone, and the stored value is only set in the constructors. Equality
 * is approximate with Pressure.DefaultEpsilon, while the strict LessThan and GreaterThan forms use
 * no tolerance, so each OrEqual form combines a strict test with the tolerant Equals.
 */
using MathNet.Numerics;
using Newtonsoft.Json;
using System;
using System.Globalization;
using System.Runtime.Serialization;
using RENDALOR.Alerts;
using RENDALOR.Units.Absolute;

namespace RENDALOR.Units.Pressure
{
    [DataContract]
    public struct Megapascal : IComparable, IUnitizedValue, IPressure, IEquatable<IPressure>, IComparable<IPressure>, IEquatable<Megapascal>,
        IComparable<Megapascal>
    {
        /// <summary>
        /// Cached once and returned by CategoryType, so every instance reports IPressure as its
        /// category.
        /// </summary>
        private static readonly Type _categroyType = typeof(IPressure);


        /// <summary>
        /// Json.NET uses this constructor on deserialization, matching the value argument to the
        /// Value property.
        /// </summary>
        [JsonConstructor]
        public Megapascal(double value)
        {
            Value = value;
        }

        /// <summary>
        /// Reads any pressure through system units, e.g. a measurement whose InSystemUnits is
        /// 2,500,000 gives Value 2.5.
        /// </summary>
        public Megapascal(IPressure measurement)
        {
            Value = ConvertFromSystemUnit(measurement.InSystemUnits());
        }


        /// <summary>
        /// The private setter is still reachable by the DataContract serializer, which restores the
        /// value through this member.
        /// </summary>
        [DataMember]
        public double Value { get; private set; }


        public static string Suffix => "MPa";

        string IUnitizedValue.Suffix => Suffix;


        /// <summary>
        /// Only NaN counts as invalid; positive and negative infinity pass.
        /// </summary>
        public bool IsValid => !double.IsNaN(Value);

        public Type CategoryType => _categroyType;


        /// <summary>
        /// Scales megapascals up to system units, e.g. 0.3 becomes 300,000.
        /// </summary>
        public static double ConvertToSystemUnit(double value)
        {
            return value * 1000000.0;
        }

        public static double ConvertFromSystemUnit(double value)
        {
            return value / 1000000.0;
        }

        public double ConvertToSystemUnitFromInstance(double value)
        {
            return ConvertToSystemUnit(value);
        }

        public double ConvertFromSystemUnitFromInstance(double value)
        {
            return ConvertFromSystemUnit(value);
        }


        public static implicit operator Megapascal(double number)
        {
            return new Megapascal(number);
        }


        /// <summary>
        /// Each explicit cast goes through system units, so a target type needs only its own
        /// ConvertFromSystemUnit.
        /// </summary>
        public static explicit operator Pascal(Megapascal measurement)
        {
            return new Pascal(Pascal.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }


        public static explicit operator KilogramPerMeterSecondSquared(Megapascal measurement)
        {
            return new KilogramPerMeterSecondSquared(KilogramPerMeterSecondSquared.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }


        public static explicit operator NewtonsPerSquareMetre(Megapascal measurement)
        {
            return new NewtonsPerSquareMetre(NewtonsPerSquareMetre.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }


        public static explicit operator PoundsPerSquareInch(Megapascal measurement)
        {
            return new PoundsPerSquareInch(PoundsPerSquareInch.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }


        public static explicit operator Bar(Megapascal measurement)
        {
            return new Bar(Bar.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }


        public static Megapascal operator +(Megapascal object1)
        {
            return object1;
        }

        public static Megapascal operator -(Megapascal object1)
        {
            return new Megapascal(-object1.Value);
        }


        public double InSystemUnits()
        {
            return ConvertToSystemUnit(Value);
        }


        public Megapascal ReassignClone(double newValue)
        {
            return new Megapascal(newValue);
        }

        public Megapascal Clone()
        {
            return new Megapascal(Value);
        }

        IUnitizedValue IUnitizedValue.ReassignClone(double newValue)
        {
            return ReassignClone(newValue);
        }

        IUnitizedValue IUnitizedValue.Clone()
        {
            return Clone();
        }


        public override string ToString()
        {
            // The invariant culture keeps '.' as the decimal separator on every machine, e.g. "2.5
            // MPa".
            return Value.ToString(CultureInfo.InvariantCulture) + " " + Suffix;
        }

        public string ToString(int decimalPlaces)
        {
            // No culture is passed, so the current culture sets the separator. For 2 places the
            // format is "#0.##": 3.14159 gives "3.14 MPa" and 2.5 gives "2.5 MPa". Zero or
            // negative places round to a whole number.
            return Value.ToString(decimalPlaces > 0 ? "#0." + new string('#', decimalPlaces) : "#0") + " " + Suffix;
        }


        IUnitizedValue IUnitizedValue.Add(IUnitizedValue addend)
        {
            // A pressure addend is converted into megapascals and added. An IAbsolute is summed in
            // system units and converted back instead. Any other unit throws ArgumentInvalidAlert.
            if (addend is IPressure)
                return ReassignClone(Value + ConvertFromSystemUnit(addend.InSystemUnits()));

            if (addend is IAbsolute)
                return ReassignClone(ConvertFromSystemUnit(InSystemUnits() + addend.InSystemUnits()));

            throw new ArgumentInvalidAlert("Incompatible units.",
                $"{addend} cannot be added to {this}.");
        }

        IUnitizedValue IUnitizedValue.Subtract(IUnitizedValue subtrahend)
        {
            if (subtrahend is IPressure)
                return ReassignClone(Value - ConvertFromSystemUnit(subtrahend.InSystemUnits()));

            if (subtrahend is IAbsolute)
                return ReassignClone(ConvertFromSystemUnit(InSystemUnits() - subtrahend.InSystemUnits()));

            throw new ArgumentInvalidAlert("Incompatible units.",
                $"{subtrahend} cannot be subtracted from {this}.");
        }

        IUnitizedValue IUnitizedValue.Multiply(double multiplier)
        {
            return Multiply(multiplier);
        }

        IUnitizedValue IUnitizedValue.Divide(double divisor)
        {
            return Divide(divisor);
        }


        /// <summary>
        /// Both operands are already in megapascals, so their raw values are added without
        /// conversion.
        /// </summary>
        public Megapascal Add(Megapascal addend)
        {
            return ReassignClone(Value + addend.Value);
        }

        public Megapascal Subtract(Megapascal subtrahend)
        {
            return ReassignClone(Value - subtrahend.Value);
        }

        public Megapascal Multiply(double multiplier)
        {
            return ReassignClone(Value * multiplier);
        }

        public Megapascal Divide(double divisor)
        {
            // Plain double division: a zero divisor yields infinity or NaN rather than an
            // exception.
            return ReassignClone(Value / divisor);
        }


        public bool Equals(double testValue)
        {
            // MathNet's AlmostEqual with Pressure.DefaultEpsilon, applied to megapascal values,
            // treats values within that tolerance as equal.
            return Value.AlmostEqual(testValue, Pressure.DefaultEpsilon);
        }

        public bool NotEqual(double testValue)
        {
            return !Equals(testValue);
        }

        /// <summary>
        /// No tolerance is used here, so a value just below testValue can be both LessThan and
        /// Equals.
        /// </summary>
        public bool LessThan(double testValue)
        {
            return Value < testValue;
        }

        /// <summary>
        /// The strict test is joined with the tolerant Equals, so values within epsilon above
        /// testValue also pass.
        /// </summary>
        public bool LessThanOrEqual(double testValue)
        {
            return LessThan(testValue) || Equals(testValue);
        }

        public bool GreaterThan(double testValue)
        {
            return Value > testValue;
        }

        public bool GreaterThanOrEqual(double testValue)
        {
            return GreaterThan(testValue) || Equals(testValue);
        }


        public bool Equals(Megapascal testValue)
        {
            return Equals(testValue.Value);
        }

        public bool NotEqual(Megapascal testValue)
        {
            return !Equals(testValue);
        }

        public bool LessThan(Megapascal testValue)
        {
            return LessThan(testValue.Value);
        }

        public bool LessThanOrEqual(Megapascal testValue)
        {
            return LessThanOrEqual(testValue.Value);
        }

        public bool GreaterThan(Megapascal testValue)
        {
            return GreaterThan(testValue.Value);
        }

        public bool GreaterThanOrEqual(Megapascal testValue)
        {
            return GreaterThanOrEqual(testValue.Value);
        }


        public bool Equals(IPressure value)
        {
            return Equals(ConvertFromSystemUnit(value.InSystemUnits()));
        }

        /// <summary>
        /// The argument is cast to IPressure, so a non-pressure IUnitizedValue throws
        /// InvalidCastException before any comparison.
        /// </summary>
        public bool Equals(IUnitizedValue value)
        {
            return Equals((Megapascal) ConvertFromSystemUnit(((IPressure) value).InSystemUnits()));
        }

        public bool NotEqual(IUnitizedValue value)
        {
            return !Equals((Megapascal) ConvertFromSystemUnit(((IPressure) value).InSystemUnits()));
        }

        public bool LessThan(IUnitizedValue value)
        {
            return LessThan((Megapascal) ConvertFromSystemUnit(((IPressure) value).InSystemUnits()));
        }

        public bool LessThanOrEqual(IUnitizedValue value)
        {
            return LessThanOrEqual((Megapascal) ConvertFromSystemUnit(((IPressure) value).InSystemUnits()));
        }

        public bool GreaterThan(IUnitizedValue value)
        {
            return GreaterThan((Megapascal) ConvertFromSystemUnit(((IPressure) value).InSystemUnits()));
        }

        public bool GreaterThanOrEqual(IUnitizedValue value)
        {
            return GreaterThanOrEqual((Megapascal) ConvertFromSystemUnit(((IPressure) value).InSystemUnits()));
        }


        /// <summary>
        /// The object is cast to IPressure, so the tolerant system-unit comparison below handles
        /// all three CompareTo overloads.
        /// </summary>
        public int CompareTo(object other)
        {
            return CompareTo((IPressure) other);
        }

        public int CompareTo(Megapascal other)
        {
            return CompareTo((IPressure) other);
        }

        public int CompareTo(IPressure other)
        {
            // Here the tolerance applies to system-unit values, which are 1,000,000 times Value,
            // while Equals applies it to megapascal values. So CompareTo may return nonzero for
            // two values that Equals treats as equal.
            return InSystemUnits().CompareTo(other.InSystemUnits(), Pressure.DefaultEpsilon);
        }
    }
}
