using RENDALOR.Alerts;
using RENDALOR.Units.Absolute;
using MathNet.Numerics;
using Newtonsoft.Json;
using System;
using System.Globalization;
using System.Runtime.Serialization;

namespace RENDALOR.Units.Electrical
{
    /// <summary>
    /// Immutable henry value, the system unit of <see cref="ElectricInductance"/>. Equality is
    /// tolerant within ElectricInductance.DefaultEpsilon, while &lt;, &gt;, &lt;= and &gt;= compare
    /// exactly.
    /// </summary>
    [DataContract]
    public struct H : IComparable, IUnitizedValue, IElectricInductance, IEquatable<H>, IEquatable<IElectricInductance>, IComparable<H>, IComparable<IElectricInductance>
    {
        private static readonly Type _categoryType = typeof(IElectricInductance);

        private double _value;

        [JsonConstructor]
        public H(double value)
        {
            _value = value;
        }

        public H(IElectricInductance measurement)
        {
            _value = ConvertFromSystemUnit(measurement.InSystemUnits());
        }

        [DataMember]
        public double Value
        {
            get { return _value; }
            private set { _value = value; }
        }

        public static string Suffix => "H";

        string IUnitizedValue.Suffix => Suffix;

        public bool IsValid => !double.IsNaN(Value);

        public Type CategoryType => _categoryType;

        /// <summary>
        /// The henry is the system unit, so both conversions are the identity.
        /// </summary>
        public static double ConvertToSystemUnit(double value) => value;

        public static double ConvertFromSystemUnit(double value) => value;

        public double ConvertToSystemUnitFromInstance(double value) => ConvertToSystemUnit(value);

        public double ConvertFromSystemUnitFromInstance(double value) => ConvertFromSystemUnit(value);

        public static implicit operator H(double number) => new H(number);

        public static H operator -(H object1) => new H(-object1.Value);

        public static H operator +(H object1, H object2) => new H(object1.Value + object2.Value);

        public static H operator -(H object1, H object2) => new H(object1.Value - object2.Value);

        public static H operator *(H object1, double object2) => new H(object1.Value * object2);

        public static H operator /(H object1, double object2) => new H(object1.Value / object2);

        public static bool operator ==(H object1, H object2) => object1.Value.AlmostEqual(object2.Value, ElectricInductance.DefaultEpsilon);

        public static bool operator !=(H object1, H object2) => !(object1 == object2);

        public static bool operator >(H object1, H object2) => object1.Value > object2.Value;

        public static bool operator >=(H object1, H object2) => object1.Value >= object2.Value;

        public static bool operator <(H object1, H object2) => object1.Value < object2.Value;

        public static bool operator <=(H object1, H object2) => object1.Value <= object2.Value;

        public double InSystemUnits() => ConvertToSystemUnit(Value);

        public H ReassignClone(double newValue) => new H(newValue);

        public H Clone() => new H(Value);

        IUnitizedValue IUnitizedValue.ReassignClone(double newValue) => ReassignClone(newValue);

        IUnitizedValue IUnitizedValue.Clone() => Clone();

        public override string ToString() => Value.ToString(CultureInfo.InvariantCulture) + " " + Suffix;

        public string ToString(int decimalPlaces) =>
            Value.ToString(decimalPlaces > 0 ? "#0." + new string('#', decimalPlaces) : "#0") + " " + Suffix;

        IUnitizedValue IUnitizedValue.Add(IUnitizedValue addend)
        {
            // Inductances add in system units, IAbsolute values by raw Value; anything else throws.
            if (addend is IElectricInductance)
                return ReassignClone(ConvertFromSystemUnit(InSystemUnits() + addend.InSystemUnits()));
            if (!(addend is IAbsolute))
                throw new ArgumentInvalidAlert("Incompatible units.", string.Format("{0} cannot be added to {1}.", addend, this));
            return ReassignClone(Value + addend.Value);
        }

        IUnitizedValue IUnitizedValue.Subtract(IUnitizedValue subtrahend)
        {
            if (subtrahend is IElectricInductance)
                return ReassignClone(ConvertFromSystemUnit(InSystemUnits() - subtrahend.InSystemUnits()));
            if (!(subtrahend is IAbsolute))
                throw new ArgumentInvalidAlert("Incompatible units.", string.Format("{0} cannot be subtracted from {1}.", subtrahend, this));
            return ReassignClone(Value - subtrahend.Value);
        }

        IUnitizedValue IUnitizedValue.Multiply(double multiplier) => ReassignClone(Value * multiplier);

        IUnitizedValue IUnitizedValue.Divide(double divisor) => ReassignClone(Value / divisor);

        public bool Equals(double testValue) => Value.AlmostEqual(testValue, ElectricInductance.DefaultEpsilon);

        public bool NotEqual(double testValue) => !Equals(testValue);

        public bool LessThan(double testValue) => Value < testValue;

        public bool LessThanOrEqual(double testValue) => LessThan(testValue) || Equals(testValue);

        public bool GreaterThan(double testValue) => Value > testValue;

        public bool GreaterThanOrEqual(double testValue) => GreaterThan(testValue) || Equals(testValue);

        public bool Equals(H other) => Equals(other.Value);

        public bool Equals(IElectricInductance value) => Equals(ConvertFromSystemUnit(value.InSystemUnits()));

        public override bool Equals(object obj) => obj is IElectricInductance casted && Equals(casted);

        public override int GetHashCode() => Value.GetHashCode();

        /// <summary>
        /// Any other IUnitizedValue than an inductance fails the cast.
        /// </summary>
        public bool Equals(IUnitizedValue value) => Equals((IElectricInductance)value);

        public bool NotEqual(IUnitizedValue value) => !Equals(value);

        public bool LessThan(IUnitizedValue value) => LessThan(ConvertFromSystemUnit(((IElectricInductance)value).InSystemUnits()));

        public bool LessThanOrEqual(IUnitizedValue value) => LessThanOrEqual(ConvertFromSystemUnit(((IElectricInductance)value).InSystemUnits()));

        public bool GreaterThan(IUnitizedValue value) => GreaterThan(ConvertFromSystemUnit(((IElectricInductance)value).InSystemUnits()));

        public bool GreaterThanOrEqual(IUnitizedValue value) => GreaterThanOrEqual(ConvertFromSystemUnit(((IElectricInductance)value).InSystemUnits()));

        public int CompareTo(object other) => CompareTo((IElectricInductance)other);

        public int CompareTo(H other) => CompareTo((IElectricInductance)other);

        public int CompareTo(IElectricInductance other) => InSystemUnits().CompareTo(other.InSystemUnits(), ElectricInductance.DefaultEpsilon);
    }
}
