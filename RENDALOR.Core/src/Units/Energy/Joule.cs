using System;
using System.Globalization;
using System.Runtime.Serialization;
using MathNet.Numerics;
using Newtonsoft.Json;
using RENDALOR.Alerts;
using RENDALOR.Units.Absolute;

namespace RENDALOR.Units.Energy
{
    /// <summary>
    /// Only Value is a data member, so serialized output carries the bare number with no unit.
    /// </summary>
    [DataContract]
    public struct J : IComparable, IUnitizedValue, IEnergy, IEquatable<Joule>, IEquatable<IEnergy>, IComparable<Joule>, IComparable<IEnergy>
    {
        /// <summary>
        /// This is the only state, and default(Joule) holds 0 J.
        /// </summary>
        private double _value;

        /// <summary>
        /// Constructor from a raw value, also used for deserialization.
        /// </summary>
        [JsonConstructor]
        public J(double value)
        {
            _value = value;
        }

        /// <summary>
        /// This constructor converts from another measurement of a compatible quantity.
        /// </summary>
        /// <param name="measurement">Measurement being converted</param>
        public J(IEnergy measurement)
        {
            // The measurement is normalised to system units and then brought back to joules. A
            // null measurement throws when InSystemUnits is called.
            _value = ConvertFromSystemUnit(measurement.InSystemUnits());
        }

        /// <summary>
        /// Value is stored privately within this member of a system-defined type.
        /// </summary>
        [DataMember]
        public double Value
        {
            get { return _value; }
            // The private setter lets the data contract serializer write the value back. Nothing
            // else in this type calls it.
            private set { _value = value; }
        }

        /// <summary>
        /// Human readable suffix for displaying text values. (e.g. 60 sec)
        /// </summary>
        public static string Suffix => "J";

        /// <inheritdoc />
        string IUnitizedValue.Suffix => Suffix;

        /// <inheritdoc />
        public bool IsValid => !double.IsNaN(Value);

        /// <inheritdoc />
        public Type CategoryType => _categroyType;

        /// <summary>
        /// Private type this struct wraps.
        /// </summary>
        private static readonly Type _categroyType = typeof(IEnergy);

        /// <summary>
        /// Conversion function from native unit to system reference unit, used in
        /// construction and casting.
        /// </summary>
        public static double ConvertToSystemUnit(double value)
        {
            // Identity conversion: a Joule value is already in the system reference unit, so 5 J
            // stays 5.
            return (value);
        }

        /// <summary>
        /// Conversion function from system reference unit to native unit.
        /// </summary>
        public static double ConvertFromSystemUnit(double value)
        {
            return (value);
        }

        /// <inheritdoc />
        public double ConvertToSystemUnitFromInstance(double value)
        {
            return ConvertToSystemUnit(value);
        }

        /// <inheritdoc />
        public double ConvertFromSystemUnitFromInstance(double value)
        {
            return ConvertFromSystemUnit(value);
        }


        /// <summary>
        /// Implicit cast from double to native type.  Assumes casted number is in the
        /// system reference unit.
        /// </summary>
        /// <param name="number">Number being cast from the system reference unit</param>
        public static implicit operator Joule(double number)
        {
            // The number is taken as joules with no conversion, so 2.5 becomes 2.5 J.
            return (new Joule(number));
        }

        // Unary Operators
        /// <summary>
        /// positive
        /// </summary>
        public static Joule operator +(Joule object1)
        {
            return (object1);
        }

        /// <summary>
        /// negative
        /// </summary>
        public static Joule operator -(Joule object1)
        {
            return (new Joule(-object1.Value));
        }

        // Binary Operators
        /// <summary>
        /// This version of the '+' operator requires both arguments to be the same type.
        /// </summary>
        public static Joule operator +(Joule object1, Joule object2)
        {
            return (new Joule(object1.Value + object2.Value));
        }

        /// <summary>
        /// This version of the '-' operator requires both arguments to be the same type.
        /// </summary>
        public static Joule operator -(Joule object1, Joule object2)
        {
            return (new Joule(object1.Value - object2.Value));
        }

        /// <summary>
        /// Scalar multiplication of the relative type by a double on the right.  E.g. sec*2
        /// </summary>
        public static Joule operator *(Joule object1, double object2)
        {
            return (new Joule(object1.Value*object2));
        }

        /// <summary>
        /// Scalar division of the relative type by a double on the right.  E.g. sec/5
        /// </summary>
        public static Joule operator /(Joule object1, double object2)
        {
            // Follows IEEE rules: dividing by zero gives an infinity, or NaN for 0/0, and NaN
            // makes IsValid false.
            return (new Joule(object1.Value/object2));
        }

        /// <summary>
        /// Type checks with the Object Equals function.
        /// </summary>
        public override bool Equals(object obj)
        {
            IEnergy object2 = obj as IEnergy;
            // A boxed Joule passes the IEnergy test. Other energy types are compared through
            // system units with the same tolerance, and a non-energy object or null gives false.
            return (!ReferenceEquals(obj, null)) && object2 != null && Equals(object2);
        }

        /// <summary>
        /// Override of the Object overload recommended by MSDN for Equals.
        /// </summary>
        public override int GetHashCode()
        {
            // The hash uses the exact double, while equality allows a tolerance.
            return (Value.GetHashCode());
        }

        /// <summary>
        /// Operator version of Equals, also typesafe.
        /// </summary>
        public static bool operator ==(Joule object1, Joule object2)
        {
            // Equality is tolerance-based through Precision.AlmostEqual with
            // Energy.DefaultEpsilon. The ordering operators below compare raw values exactly, so a
            // == b and a > b can both be true for close values.
            return Precision.AlmostEqual(object1.Value, object2.Value, Energy.DefaultEpsilon);
        }

        /// <summary>
        /// Operator version of NotEqual, also typesafe.
        /// </summary>
        public static bool operator !=(Joule object1, Joule object2)
        {
            return !(object1 == object2);
        }

        /// <summary>
        /// Operator version of GreaterThan, also typesafe.
        /// </summary>
        public static bool operator >(Joule object1, Joule object2)
        {
            return (object1.Value > object2.Value);
        }

        /// <summary>
        /// Operator version of GreaterThanOrEqual, also typesafe.
        /// </summary>
        public static bool operator >=(Joule object1, Joule object2)
        {
            return (object1.Value >= object2.Value);
        }

        /// <summary>
        /// Operator version of LessThan, also typesafe.
        /// </summary>
        public static bool operator <(Joule object1, Joule object2)
        {
            return (object1.Value < object2.Value);
        }

        /// <summary>
        /// Operator version of LessThanOrEqual, also typesafe.
        /// </summary>
        public static bool operator <=(Joule object1, Joule object2)
        {
            return (object1.Value <= object2.Value);
        }

        /// <summary>
        /// Converts to the system reference type.
        /// </summary>
        public double InSystemUnits()
        {
            return (ConvertToSystemUnit(Value));
        }

        /// <summary>
        /// replaces constructor during reassignment for type-safe cloning 
        /// </summary>
        public Joule ReassignClone(double newValue)
        {
            return (new Joule(newValue));
        }

        /// <summary>
        /// Typesafe Clone function that returns the native type.
        /// </summary>
        public Joule Clone()
        {
            return (new Joule(Value));
        }

        /// <inheritdoc />
        IUnitizedValue IUnitizedValue.ReassignClone(double newValue)
        {
            return (ReassignClone(newValue));
        }

        /// <inheritdoc />
        IUnitizedValue IUnitizedValue.Clone()
        {
            return (Clone());
        }

        /// <summary>
        /// String value with suffix.
        /// </summary>
        public override string ToString()
        {
            // Invariant culture keeps '.' as the decimal separator whatever the machine locale.
            return ((Value.ToString(CultureInfo.InvariantCulture)) + " " + Suffix);
        }

        /// <summary>
        /// String value with suffix  and custom decimal places.
        /// </summary>
        public string ToString(int decimalPlaces)
        {
            var value = Value;
            // A positive count gives optional digits, so trailing zeros are dropped, e.g. 12.3456
            // with 2 gives "12.35 J" and 1.5 with 3 gives "1.5 J". Zero or a negative count rounds
            // to a whole number.
            var decimalString = decimalPlaces > 0 ? "#0." + new String('#', decimalPlaces) : "#0";
            // This uses the current culture, so the decimal separator can differ from the
            // invariant output of ToString().
            return (value.ToString(decimalString) + " " + Suffix);
        }

        // Interface Functions

        /// <inheritdoc />
        IUnitizedValue IUnitizedValue.Add(IUnitizedValue addend)
        {
            if(addend is IEnergy)
            {
                // IEnergy is checked first, so a type implementing both interfaces takes this
                // path. The addend goes through system units, so any energy unit adds correctly.
                return ReassignClone(ConvertFromSystemUnit(InSystemUnits() + addend.InSystemUnits()));
            }

            if (addend is IAbsolute)
            {
                // A unitless absolute value is added as a raw number, e.g. 10 J plus an absolute 2
                // gives 12 J.
                return ReassignClone(Value + addend.Value);
            }
            
            // A null addend fails both type tests and reaches this throw as well.
            throw new ArgumentInvalidAlert("Incompatible units.", $"{addend} cannot be added to {this}.");
        }

        /// <inheritdoc />
        IUnitizedValue IUnitizedValue.Subtract(IUnitizedValue subtrahend)
        {
            if (subtrahend is IEnergy)
            {
                return ReassignClone(ConvertFromSystemUnit(InSystemUnits() - subtrahend.InSystemUnits()));
            }

            if (subtrahend is IAbsolute)
            {
                return ReassignClone(Value - subtrahend.Value);
            }

            throw new ArgumentInvalidAlert("Incompatible units.", $"{subtrahend} cannot be subtracted from {this}.");
        }

        /// <inheritdoc />
        IUnitizedValue IUnitizedValue.Multiply(double multiplier)
        {
            return (Multiply(multiplier));
        }

        /// <inheritdoc />
        IUnitizedValue IUnitizedValue.Divide(double divisor)
        {
            return (Divide(divisor));
        }

        // Type Complete Functions

        /// <summary>
        /// This version requires both arguments and the assigned return
        /// type to be the same.
        /// </summary>
        public Joule Add(Joule addend)
        {
            return (ReassignClone(Value + addend.Value));
        }

        /// <summary>
        /// This version requires both arguments and the assigned return
        /// type to be the same.
        /// </summary>
        public Joule Subtract(Joule subtrahend)
        {
            return (ReassignClone(Value - subtrahend.Value));
        }

        /// <summary>
        /// Multiplication with a double on the right.  (e.g. sec*2)
        /// </summary>
        public Joule Multiply(double multiplier)
        {
            return (ReassignClone(Value*multiplier));
        }

        /// <summary>
        /// Division with a double on the right.  (e.g. sec/5)
        /// </summary>
        public Joule Divide(double divisor)
        {
            // As with the / operator, a zero divisor gives an infinity or NaN rather than an
            // exception.
            return (ReassignClone(Value/divisor));
        }



        /// <inheritdoc />
        public bool Equals(double testValue)
        {
            // Every Equals overload ends here, comparing in joules with Energy.DefaultEpsilon.
            return Precision.AlmostEqual(Value, testValue, Energy.DefaultEpsilon);
        }

        /// <inheritdoc />
        public bool NotEqual(double testValue)
        {
            return (!Equals(testValue));
        }

        /// <inheritdoc />
        public bool LessThan(double testValue)
        {
            return (Value < testValue);
        }

        /// <inheritdoc />
        public bool LessThanOrEqual(double testValue)
        {
            // This mixes a strict test with tolerant equality, so a value slightly above testValue
            // but within epsilon counts as less-or-equal. The <= operator does not work this way.
            return (LessThan(testValue) || Equals(testValue));
        }

        /// <inheritdoc />
        public bool GreaterThan(double testValue)
        {
            return (Value > testValue);
        }

        /// <inheritdoc />
        public bool GreaterThanOrEqual(double testValue)
        {
            // Same as above: values within epsilon below testValue count as greater-or-equal.
            return (GreaterThan(testValue) || Equals(testValue));
        }

        // IUnitized Functions

        /// <summary>
        /// This version of Equals requires both arguments natively, which immediately
        /// filters unit types in the signature.
        /// </summary>
        public bool Equals(Joule testValue)
        {
            return Equals(testValue.Value);
        }

        /// <summary>
        /// This version of NotEqual includes type checking of the argument so that
        /// unit types are account for automatically.
        /// </summary>
        public bool NotEqual(Joule testValue)
        {
            return (!Equals(testValue));
        }

        /// <summary>
        /// This version of LessThan includes type checking of the argument so that
        /// unit types are account for automatically.
        /// </summary>
        public bool LessThan(Joule testValue)
        {
            return (LessThan(testValue.Value));
        }

        /// <summary>
        /// This version of LessThanOrEqual includes type checking of the argument so that
        /// unit types are account for automatically.
        /// </summary>
        public bool LessThanOrEqual(Joule testValue)
        {
            return (LessThanOrEqual(testValue.Value));
        }

        /// <summary>
        /// This version of GreaterThan includes type checking of the argument so that
        /// unit types are account for automatically.
        /// </summary>
        public bool GreaterThan(Joule testValue)
        {
            return (GreaterThan(testValue.Value));
        }

        /// <summary>
        /// This version of GreaterThanOrEqual includes type checking of the argument so that
        /// unit types are account for automatically.
        /// </summary>
        public bool GreaterThanOrEqual(Joule testValue)
        {
            return (GreaterThanOrEqual(testValue.Value));
        }

        /// <inheritdoc />
        public bool Equals(IEnergy value)
        {
            return (Equals(ConvertFromSystemUnit(value.InSystemUnits())));
        }

        /// <inheritdoc />
        public bool Equals(IUnitizedValue value)
        {
            // The cast throws InvalidCastException for units that are not energy. The double
            // result becomes a Joule through the implicit operator before the comparison.
            return (Equals((Joule) ConvertFromSystemUnit(((IEnergy)value).InSystemUnits())));
        }

        /// <inheritdoc />
        public bool NotEqual(IUnitizedValue value)
        {
            return (!Equals((Joule) ConvertFromSystemUnit(((IEnergy)value).InSystemUnits())));
        }

        /// <inheritdoc />
        public bool LessThan(IUnitizedValue value)
        {
            return (LessThan((Joule) ConvertFromSystemUnit(((IEnergy)value).InSystemUnits())));
        }

        /// <inheritdoc />
        public bool LessThanOrEqual(IUnitizedValue value)
        {
            return (LessThanOrEqual((Joule) ConvertFromSystemUnit(((IEnergy)value).InSystemUnits())));
        }

        /// <inheritdoc />
        public bool GreaterThan(IUnitizedValue value)
        {
            return (GreaterThan((Joule) ConvertFromSystemUnit(((IEnergy)value).InSystemUnits())));
        }

        /// <inheritdoc />
        public bool GreaterThanOrEqual(IUnitizedValue value)
        {
            return (GreaterThanOrEqual((Joule) ConvertFromSystemUnit(((IEnergy)value).InSystemUnits())));
        }

        /// <inheritdoc />
        public int CompareTo(object other)
        {
            // An object that is not an IEnergy throws InvalidCastException here. Null passes the
            // cast, then fails when InSystemUnits is called on it.
            return CompareTo((IEnergy) other);
        }

        /// <inheritdoc />
        public int CompareTo(Joule other)
        {
            // Boxing to IEnergy sends Joule comparisons through the same tolerant path as other
            // energy types.
            return CompareTo((IEnergy)other);
        }

        /// <inheritdoc />
        public int CompareTo(IEnergy other)
        {
            // MathNet's CompareTo with a maximum error returns 0 when the two system-unit values
            // lie within Energy.DefaultEpsilon, and otherwise returns the sign of the difference.
            return InSystemUnits().CompareTo(other.InSystemUnits(), Energy.DefaultEpsilon);
        }
    }
}
