/*
 * Models an electrical resistance as a value type that wraps one double, with arithmetic,
 * tolerance-based equality and ordering, cloning, formatting and JSON/DataContract serialization.
 * The stored unit is the system unit, so every conversion helper returns its input unchanged and
 * values from any IElectricResistance are taken through InSystemUnits(). Equality and the "or
 * equal" comparisons use MathNet's AlmostEqual with ElectricResistance.DefaultEpsilon, while the
 * <, >, <= and >= operators compare the raw doubles exactly. The IUnitizedValue members let the
 * struct be combined generically with other resistances or with IAbsolute values, and they throw
 * for any other unit.
 */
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
    /// Immutable from outside because Value has a private setter; every arithmetic member returns a
    /// new instance instead of changing this one.
    /// </summary>
    [DataContract]
    public struct ohm : IComparable, IUnitizedValue, IElectricResistance, IEquatable<Resistance>, IEquatable<IElectricResistance>, IComparable<Resistance>, IComparable<IElectricResistance>
    {
        private double _value;

        /// <summary>
        /// Newtonsoft.Json uses this constructor to rebuild the struct from the serialized Value.
        /// </summary>
        [JsonConstructor]
        public ohm(double value)
        {
            _value = value;
        }

        /// <summary>
        /// Reads the other measurement in system units and converts into this unit, which leaves
        /// the number unchanged because both conversions are identity.
        /// </summary>
        public ohm(IElectricResistance measurement)
        {
            _value = ConvertFromSystemUnit((measurement).InSystemUnits());
        }

        /// <summary>
        /// Marked DataMember so DataContract serialization writes and reads the number through the
        /// private setter.
        /// </summary>
        [DataMember]
        public double Value
        {
            get { return _value; }
            private set { _value = value; }
        }
        
        public static String Suffix => "Ω";

        string IUnitizedValue.Suffix => Suffix;

        /// <summary>
        /// Only NaN counts as invalid, so infinities and negative numbers still report as valid.
        /// </summary>
        public Boolean IsValid => !double.IsNaN(Value);

        /// <summary>
        /// Reports the interface type IElectricResistance, which is shared by all resistance units,
        /// rather than this concrete struct.
        /// </summary>
        public Type CategoryType => _categroyType;

        /// <summary>
        /// Identity conversion because this unit is the system unit; the instance wrappers below
        /// exist so interface callers can reach it.
        /// </summary>
        public static double ConvertToSystemUnit(double value)
        {
            return value;
        }

        public static double ConvertFromSystemUnit(double value)
        {
            return value;
        }

        public double ConvertToSystemUnitFromInstance(double value)
        {
            return ConvertToSystemUnit(value);
        }

        public double ConvertFromSystemUnitFromInstance(double value)
        {
            return ConvertFromSystemUnit(value);
        }
        
        /// <summary>
        /// Allows a bare double to be used where a Resistance is expected, for example 470.0
        /// becomes 470 Ω.
        /// </summary>
        public static implicit operator Resistance(double number)
        {
            return new Resistance(number);
        }
        
        public static Resistance operator +(Resistance object1)
        {
            return object1;
        }

        public static Resistance operator -(Resistance object1)
        {
            return new Resistance(-object1.Value);
        }

        public static Resistance operator +(Resistance object1, Resistance object2)
        {
            return new Resistance(object1.Value + object2.Value);
        }

        public static Resistance operator -(Resistance object1, Resistance object2)
        {
            return new Resistance(object1.Value - object2.Value);
        }

        public static Resistance operator *(Resistance object1, double object2)
        {
            return new Resistance(object1.Value * object2);
        }

        public static Resistance operator /(Resistance object1, double object2)
        {
            return new Resistance(object1.Value / object2);
        }

        /// <summary>
        /// Accepts any boxed object that implements IElectricResistance and compares it with
        /// tolerance after conversion; null and other types give false.
        /// </summary>
        public override Boolean Equals(Object obj)
        {
            if (obj == null) return false;
            var casted = obj as IElectricResistance;
            if (casted == null) return false;
            return Equals(casted);
        }

        public override Int32 GetHashCode()
        {
            return Value.GetHashCode();
        }

        /// <summary>
        /// Two values count as equal when they differ by no more than the default epsilon, so 10.0
        /// and 10.0 plus a tiny rounding error are equal.
        /// </summary>
        public static Boolean operator ==(Resistance object1, Resistance object2)
        {
            return object1.Value.AlmostEqual(object2.Value, ElectricResistance.DefaultEpsilon);
        }

        public static Boolean operator !=(Resistance object1, Resistance object2)
        {
            return !(object1 == object2);
        }

        /// <summary>
        /// The ordering operators use no tolerance, so a &gt; b can be true while a == b is also
        /// true.
        /// </summary>
        public static Boolean operator >(Resistance object1, Resistance object2)
        {
            return object1.Value > object2.Value;
        }

        public static Boolean operator >=(Resistance object1, Resistance object2)
        {
            return object1.Value >= object2.Value;
        }

        public static Boolean operator <(Resistance object1, Resistance object2)
        {
            return object1.Value < object2.Value;
        }

        public static Boolean operator <=(Resistance object1, Resistance object2)
        {
            return object1.Value <= object2.Value;
        }

        public double InSystemUnits()
        {
            return ConvertToSystemUnit(Value);
        }

        public Resistance ReassignClone(double newValue)
        {
            return new Resistance(newValue);
        }

        public Resistance Clone()
        {
            return new Resistance(Value);
        }

        IUnitizedValue IUnitizedValue.ReassignClone(double newValue)
        {
            return ReassignClone(newValue);
        }

        IUnitizedValue IUnitizedValue.Clone()
        {
            return Clone();
        }

        /* From Object */
        public override String ToString()
        {
            // Invariant culture keeps '.' as the decimal separator, so 4.7 prints as "4.7 Ω"
            // whatever the machine locale is.
            return Value.ToString(CultureInfo.InvariantCulture) + " " + Suffix;
        }

        public String ToString(Int32 decimalPlaces)
        {
            double value = Value;
            // Builds the format from optional digits, so 3 gives "#0.###" and 12.5 prints as "12.5
            // Ω"; zero or a negative count rounds to a whole number, and no culture is passed, so
            // the current culture chooses the separator.
            return value.ToString((decimalPlaces > 0 ? "#0." + new String('#', decimalPlaces) : "#0")) + " " + Suffix;
        }

        /// <summary>
        /// Another resistance is added in system units, an IAbsolute addend has its raw Value
        /// added, and any other unit raises ArgumentInvalidAlert.
        /// </summary>
        IUnitizedValue IUnitizedValue.Add(IUnitizedValue addend)
        {
            if (addend is IElectricResistance)
                return ReassignClone(ConvertFromSystemUnit(InSystemUnits() + addend.InSystemUnits()));
            if (!(addend is IAbsolute))
                throw new ArgumentInvalidAlert("Incompatible units.", String.Format("{0} cannot be added to {1}.", addend, this));
            // Only IAbsolute values reach this line, so their dimensionless number is taken as
            // ohms.
            return ReassignClone(Value + addend.Value);
        }

        IUnitizedValue IUnitizedValue.Subtract(IUnitizedValue subtrahend)
        {
            if (subtrahend is IElectricResistance)
                return ReassignClone(ConvertFromSystemUnit(InSystemUnits() - subtrahend.InSystemUnits()));
            if (!(subtrahend is IAbsolute))
                throw new ArgumentInvalidAlert("Incompatible units.", String.Format("{0} cannot be subtracted from {1}.", subtrahend, this));
            return ReassignClone(Value - subtrahend.Value);
        }

        IUnitizedValue IUnitizedValue.Multiply(double multiplier)
        {
            return Multiply(multiplier);
        }

        IUnitizedValue IUnitizedValue.Divide(double divisor)
        {
            return Divide(divisor);
        }

        public Resistance Add(Resistance addend)
        {
            return ReassignClone(Value + addend.Value);
        }

        public Resistance Subtract(Resistance subtrahend)
        {
            return ReassignClone(Value - subtrahend.Value);
        }

        public Resistance Multiply(double multiplier)
        {
            return ReassignClone(Value * multiplier);
        }

        public Resistance Divide(double divisor)
        {
            return ReassignClone(Value / divisor);
        }

        public Boolean Equals(double testValue)
        {
            return Value.AlmostEqual(testValue, ElectricResistance.DefaultEpsilon);
        }

        public Boolean NotEqual(double testValue)
        {
            return !Equals(testValue);
        }

        public Boolean LessThan(double testValue)
        {
            return Value < testValue;
        }

        /// <summary>
        /// Ties are decided with tolerance, so a value just above testValue but within epsilon
        /// still counts as less than or equal.
        /// </summary>
        public Boolean LessThanOrEqual(double testValue)
        {
            return LessThan(testValue) || Equals(testValue);
        }

        public Boolean GreaterThan(double testValue)
        {
            return Value > testValue;
        }

        public Boolean GreaterThanOrEqual(double testValue)
        {
            return GreaterThan(testValue) || Equals(testValue);
        }

        public Boolean Equals(Resistance testValue)
        {
            return Equals(testValue.Value);
        }

        public Boolean NotEqual(Resistance testValue)
        {
            return !Equals(testValue);
        }

        public Boolean LessThan(Resistance testValue)
        {
            return LessThan(testValue.Value);
        }

        public Boolean LessThanOrEqual(Resistance testValue)
        {
            return LessThanOrEqual(testValue.Value);
        }

        public Boolean GreaterThan(Resistance testValue)
        {
            return GreaterThan(testValue.Value);
        }

        public Boolean GreaterThanOrEqual(Resistance testValue)
        {
            return GreaterThanOrEqual(testValue.Value);
        }

        /// <summary>
        /// Converts the other measurement into this unit before the tolerance comparison, so
        /// resistances in different units compare by magnitude.
        /// </summary>
        public Boolean Equals(IElectricResistance value)
        {
            return Equals(ConvertFromSystemUnit(value.InSystemUnits()));
        }

        /// <summary>
        /// The hard cast throws InvalidCastException when the argument is not an
        /// IElectricResistance; the comparison members below follow the same pattern.
        /// </summary>
        public Boolean Equals(IUnitizedValue value)
        {
            return Equals((Resistance)ConvertFromSystemUnit(((IElectricResistance)value).InSystemUnits()));
        }

        public Boolean NotEqual(IUnitizedValue value)
        {
            return !Equals((Resistance)ConvertFromSystemUnit(((IElectricResistance)value).InSystemUnits()));
        }

        public Boolean LessThan(IUnitizedValue value)
        {
            return LessThan((Resistance)ConvertFromSystemUnit(((IElectricResistance)value).InSystemUnits()));
        }

        public Boolean LessThanOrEqual(IUnitizedValue value)
        {
            return LessThanOrEqual((Resistance)ConvertFromSystemUnit(((IElectricResistance)value).InSystemUnits()));
        }

        public Boolean GreaterThan(IUnitizedValue value)
        {
            return GreaterThan((Resistance)ConvertFromSystemUnit(((IElectricResistance)value).InSystemUnits()));
        }

        public Boolean GreaterThanOrEqual(IUnitizedValue value)
        {
            return GreaterThanOrEqual((Resistance)ConvertFromSystemUnit(((IElectricResistance)value).InSystemUnits()));
        }

        /// <summary>
        /// Goes through IElectricResistance, so an object of another type throws
        /// InvalidCastException and null fails when its system value is read.
        /// </summary>
        public Int32 CompareTo(Object other)
        {
            return CompareTo((IElectricResistance)other);
        }

        public Int32 CompareTo(Resistance other)
        {
            return CompareTo((IElectricResistance)other);
        }

        /// <summary>
        /// Uses MathNet's epsilon-aware CompareTo on system units, which gives 0 for values within
        /// the default epsilon and otherwise orders them normally.
        /// </summary>
        public Int32 CompareTo(IElectricResistance other)
        {
            return InSystemUnits().CompareTo(other.InSystemUnits(), ElectricResistance.DefaultEpsilon);
        }

        /// <summary>
        /// Cached once for every instance and returned by CategoryType.
        /// </summary>
        static readonly Type _categroyType = typeof(IElectricResistance);
    }
}
