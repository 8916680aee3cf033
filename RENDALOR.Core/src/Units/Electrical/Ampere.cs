/*
 * Stores an electric current as a plain double in amps and gives it arithmetic, comparison,
 * cloning and text output. Amps are the system unit, so both conversion methods return their input
 * unchanged. Every cross-unit path (the IElectricCurrent constructor, Equals, CompareTo and the
 * IUnitizedValue Add and Subtract) reads the other value through InSystemUnits and converts back
 * with ConvertFromSystemUnit. Equality, CompareTo and the OrEqual checks use MathNet's tolerance
 * with ElectricCurrent.DefaultEpsilon, while the strict operators and LessThan/GreaterThan compare
 * raw values exactly. Arithmetic always builds a new value through ReassignClone or a constructor,
 * and Value is set only in the constructors.
 */
#pragma warning disable CS1591
namespace RENDALOR.Units.Electrical
{
    using System;
    using System.Globalization;

    using MathNet.Numerics;
    using Newtonsoft.Json;
    using Alerts;
    using Absolute;

    /// <summary>
    /// A fundamental electric current unit represented by an amp measurement.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute]
    public struct A : IComparable, IUnitizedValue, IElectricCurrent, IEquatable<Ampere>, IEquatable<IElectricCurrent>, IComparable<Ampere>, IComparable<IElectricCurrent>
    {
        /// <summary>
        /// Shared by all instances; CategoryType reports IElectricCurrent rather than this struct's
        /// own type, so values are grouped by category.
        /// </summary>
        private static readonly Type _categroyType = typeof(IElectricCurrent);

        /// <summary>
        /// Json.NET uses this constructor when deserializing and passes the stored number as value;
        /// there is no range check, so negative, infinite or NaN currents are kept as given.
        /// </summary>
        [Newtonsoft.Json.JsonConstructorAttribute]
        public A(double value)
        {
            this.Value = value;
        }

        /// <summary>
        /// Constructs a new electric current measurement from an existing <see cref="IElectricCurrent"/> type.
        /// </summary>
        public A(IElectricCurrent measurement)
        {
            // The other measurement is read in amps and converted back, which leaves the number
            // unchanged for this unit; a null measurement fails here with a
            // NullReferenceException.
            Value = ConvertFromSystemUnit(measurement.InSystemUnits());
        }

        /// <summary>
        /// The Value of the measurement.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute]
        public double Value { get; private set; }

        /// <summary>
        /// The Suffix for the unit.
        /// </summary>
        public static string Suffix => "A";

        /// <summary>
        /// Explicit implementation, so the interface reports the same static suffix that ToString
        /// appends.
        /// </summary>
        string IUnitizedValue.Suffix => Suffix;

        /// <summary>
        /// A flag specifying whether the measurement represents a valid value.
        /// </summary>
        public bool IsValid => !double.IsNaN(this.Value);

        /// <summary>
        /// The type to which the unit belongs.
        /// </summary>
        public Type CategoryType => _categroyType;

        /// <summary>
        /// Converts the value to amps.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        public static double ConvertToSystemUnit(double value)
        {
            // Amps are the system unit, so the factor is one: 2.5 in gives 2.5 out.
            // ConvertFromSystemUnit mirrors this, and the two must stay inverse to each other for
            // the cross-unit members to round-trip.
            return value;
        }

        /// <summary>
        /// Converts from amps to this unit.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        public static double ConvertFromSystemUnit(double value)
        {
            return value;
        }

        /// <summary>
        /// Instance wrappers let code that holds only an instance reach the static conversions.
        /// </summary>
        public double ConvertToSystemUnitFromInstance(double value)
        {
            return ConvertToSystemUnit(value);
        }

        public double ConvertFromSystemUnitFromInstance(double value)
        {
            return ConvertFromSystemUnit(value);
        }

        /// <summary>
        /// Lets a bare double stand where an Ampere is expected; the IUnitizedValue comparison
        /// members below rely on it to cast converted numbers.
        /// </summary>
        public static implicit operator Ampere(double number)
        {
            return new Ampere(number);
        }

        public static Ampere operator +(Ampere object1)
        {
            return object1;
        }

        /// <summary>
        /// Unary minus flips only the sign; unary plus above returns the operand unchanged.
        /// </summary>
        public static Ampere operator -(Ampere object1)
        {
            return new Ampere(-object1.Value);
        }

        public static Ampere operator +(Ampere object1, Ampere object2)
        {
            return new Ampere(object1.Value + object2.Value);
        }

        public static Ampere operator -(Ampere object1, Ampere object2)
        {
            return new Ampere(object1.Value - object2.Value);
        }

        public static Ampere operator *(Ampere object1, double object2)
        {
            return new Ampere(object1.Value * object2);
        }

        /// <summary>
        /// The divisor is not checked: 3 A / 0 gives positive infinity, and 0 A / 0 gives NaN,
        /// which IsValid then reports as false.
        /// </summary>
        public static Ampere operator /(Ampere object1, double object2)
        {
            return new Ampere(object1.Value / object2);
        }

        /// <summary>
        /// Matches any IElectricCurrent, not only Ampere, by comparing in system units. Null and
        /// other types give false.
        /// </summary>
        public override bool Equals(object obj)
        {
            // A boxed Ampere also passes the IElectricCurrent test, so boxed equality is tolerant
            // in the same way as ==.
            if (obj != null)
            {
                var current = obj as IElectricCurrent;
                if (current != null)
                {
                    return this.Equals(current);
                }
            }
            return false;
        }

        public override int GetHashCode()
        {
            return Value.GetHashCode();
        }

        public static bool operator ==(Ampere object1, Ampere object2)
        {
            // Equal when MathNet's AlmostEqual accepts the two values with
            // ElectricCurrent.DefaultEpsilon as the allowed error, so == is tolerant.
            return MathNet.Numerics.Precision.AlmostEqual(object1.Value, object2.Value, ElectricCurrent.DefaultEpsilon);
        }

        public static bool operator !=(Ampere object1, Ampere object2)
        {
            return !(object1 == object2);
        }

        /// <summary>
        /// These compare exactly, so two values that == calls equal can still have one greater than
        /// the other.
        /// </summary>
        public static bool operator >(Ampere object1, Ampere object2)
        {
            return object1.Value > object2.Value;
        }

        public static bool operator >=(Ampere object1, Ampere object2)
        {
            return object1.Value >= object2.Value;
        }

        public static bool operator <(Ampere object1, Ampere object2)
        {
            return object1.Value < object2.Value;
        }

        public static bool operator <=(Ampere object1, Ampere object2)
        {
            return object1.Value <= object2.Value;
        }

        /// <summary>
        /// Other IElectricCurrent units supply their own InSystemUnits to the cross-unit members,
        /// so amps are the common scale they meet on.
        /// </summary>
        public double InSystemUnits()
        {
            return ConvertToSystemUnit(this.Value);
        }

        public Ampere ReassignClone(double newValue)
        {
            return new Ampere(newValue);
        }

        public Ampere Clone()
        {
            return new Ampere(this.Value);
        }

        /// <summary>
        /// Explicit interface members forward to the typed methods and box the Ampere result as
        /// IUnitizedValue.
        /// </summary>
        IUnitizedValue IUnitizedValue.ReassignClone(double newValue)
        {
            return (IUnitizedValue)ReassignClone(newValue);
        }

        IUnitizedValue IUnitizedValue.Clone()
        {
            return (IUnitizedValue)Clone();
        }

        public override string ToString()
        {
            // Invariant culture keeps the decimal point a '.' whatever the thread culture: 1.5
            // gives "1.5 A".
            return this.Value.ToString(CultureInfo.InvariantCulture) + " " + Suffix;
        }

        public string ToString(int decimalPlaces)
        {
            var value = this.Value;
            // With 2 places the format is "#0.##", so 1.456 gives "1.46" and 3.1 gives "3.1"
            // because optional digits drop trailing zeros; zero or negative places give "#0", so
            // 2.7 gives "3".
            var format = decimalPlaces > 0 ? "#0." + new string('#', decimalPlaces) : "#0";
            // No culture is passed here, unlike ToString(), so the current culture chooses the
            // decimal separator.
            return value.ToString(format) + " " + Suffix;
        }

        IUnitizedValue IUnitizedValue.Add(IUnitizedValue addend)
        {
            // IElectricCurrent and IAbsolute addends are summed in system units and converted
            // back. Any other unit throws.
            if (addend is IElectricCurrent)
            {
                return (IUnitizedValue)ReassignClone(ConvertFromSystemUnit(InSystemUnits() + addend.InSystemUnits()));
            }
            else if (addend is IAbsolute)
            {
                return (IUnitizedValue)ReassignClone(ConvertFromSystemUnit(InSystemUnits() + addend.InSystemUnits()));
            }
            else
            {
                // The alert carries a short title and a message built from both values' ToString
                // text.
                throw new ArgumentInvalidAlert("Incompatible units.", string.Format("{0} cannot be added to {1}.", addend, this));
            }
        }

        IUnitizedValue IUnitizedValue.Subtract(IUnitizedValue subtrahend)
        {
            // Same dispatch as Add: a current or an absolute through system units,
            // anything else throws.
            if (subtrahend is IElectricCurrent)
            {
                return (IUnitizedValue)ReassignClone(ConvertFromSystemUnit(InSystemUnits() - subtrahend.InSystemUnits()));
            }
            else if (subtrahend is IAbsolute)
            {
                return (IUnitizedValue)ReassignClone(ConvertFromSystemUnit(InSystemUnits() - subtrahend.InSystemUnits()));
            }
            else
            {
                throw new ArgumentInvalidAlert("Incompatible units.", string.Format("{0} cannot be subtracted from {1}.", subtrahend, this));
            }
        }

        /// <summary>
        /// Multiply and Divide need no unit check because the operand is a plain number.
        /// </summary>
        IUnitizedValue IUnitizedValue.Multiply(double multiplier)
        {
            return (IUnitizedValue)Multiply(multiplier);
        }

        IUnitizedValue IUnitizedValue.Divide(double divisor)
        {
            return (IUnitizedValue)Divide(divisor);
        }

        /// <summary>
        /// Typed overloads work on Value directly and skip the system-unit round trip, since both
        /// sides are already in amps.
        /// </summary>
        public Ampere Add(Ampere addend)
        {
            return ReassignClone(Value + addend.Value);
        }

        public Ampere Subtract(Ampere subtrahend)
        {
            return ReassignClone(Value - subtrahend.Value);
        }

        public Ampere Multiply(double multiplier)
        {
            return ReassignClone(Value * multiplier);
        }

        /// <summary>
        /// Same unchecked division as the / operator.
        /// </summary>
        public Ampere Divide(double divisor)
        {
            return ReassignClone(Value / divisor);
        }

        public bool Equals(double testValue)
        {
            // Base of every tolerant check below: Equals(Ampere), Equals(IElectricCurrent),
            // NotEqual and the OrEqual methods all end here.
            return MathNet.Numerics.Precision.AlmostEqual(Value, testValue, ElectricCurrent.DefaultEpsilon);
        }

        public bool NotEqual(double testValue)
        {
            return !Equals(testValue);
        }

        public bool LessThan(double testValue)
        {
            return this.Value < testValue;
        }

        public bool LessThanOrEqual(double testValue)
        {
            // Tolerant equality is tried only when the value is not strictly less, so a value just
            // above testValue but within DefaultEpsilon still counts as less-or-equal.
            if (this.LessThan(testValue) == false)
            {
                return Equals(testValue);
            }
            else
            {
                return true;
            }
        }

        public bool GreaterThan(double testValue)
        {
            return this.Value > testValue;
        }

        public bool GreaterThanOrEqual(double testValue)
        {
            // Mirror of LessThanOrEqual: strictly greater, or else almost equal.
            if (this.GreaterThan(testValue) == false)
            {
                return Equals(testValue);
            }
            else
            {
                return true;
            }
        }

        public bool Equals(Ampere testValue)
        {
            return Equals(testValue.Value);
        }

        public bool NotEqual(Ampere testValue)
        {
            return !Equals(testValue);
        }

        public bool LessThan(Ampere testValue)
        {
            return LessThan(testValue.Value);
        }

        public bool LessThanOrEqual(Ampere testValue)
        {
            return LessThanOrEqual(testValue.Value);
        }

        public bool GreaterThan(Ampere testValue)
        {
            return GreaterThan(testValue.Value);
        }

        public bool GreaterThanOrEqual(Ampere testValue)
        {
            return GreaterThanOrEqual(testValue.Value);
        }

        public bool Equals(IElectricCurrent value)
        {
            // Another current unit is brought to amps first, so the same current stored in a
            // different unit matches when the converted numbers are almost equal.
            return Equals(ConvertFromSystemUnit(value.InSystemUnits()));
        }

        public bool Equals(IUnitizedValue value)
        {
            // The argument is cast to IElectricCurrent, so an IUnitizedValue of another category
            // throws InvalidCastException here and in the five comparison methods below instead of
            // returning false.
            return Equals((Ampere)ConvertFromSystemUnit(((IElectricCurrent)value).InSystemUnits()));
        }

        public bool NotEqual(IUnitizedValue value)
        {
            return !Equals((Ampere)ConvertFromSystemUnit(((IElectricCurrent)value).InSystemUnits()));
        }

        public bool LessThan(IUnitizedValue value)
        {
            return LessThan((Ampere)ConvertFromSystemUnit(((IElectricCurrent)value).InSystemUnits()));
        }

        public bool LessThanOrEqual(IUnitizedValue value)
        {
            return LessThanOrEqual((Ampere)ConvertFromSystemUnit(((IElectricCurrent)value).InSystemUnits()));
        }

        public bool GreaterThan(IUnitizedValue value)
        {
            return GreaterThan((Ampere)ConvertFromSystemUnit(((IElectricCurrent)value).InSystemUnits()));
        }

        public bool GreaterThanOrEqual(IUnitizedValue value)
        {
            return GreaterThanOrEqual((Ampere)ConvertFromSystemUnit(((IElectricCurrent)value).InSystemUnits()));
        }

        public int CompareTo(object other)
        {
            // A null object casts to a null IElectricCurrent and then fails on InSystemUnits; an
            // object of another type throws InvalidCastException.
            return CompareTo((IElectricCurrent)other);
        }

        public int CompareTo(Ampere other)
        {
            // Boxes this Ampere to reuse the tolerant IElectricCurrent comparison.
            return CompareTo((IElectricCurrent)other);
        }

        public int CompareTo(IElectricCurrent other)
        {
            // Both sides are compared in amps; MathNet's CompareTo gives 0 when they are almost
            // equal within DefaultEpsilon and otherwise a negative or positive result by order, so
            // sorting agrees with == rather than with the exact < and > operators.
            return Precision.CompareTo(InSystemUnits(), other.InSystemUnits(), Electrical.ElectricCurrent.DefaultEpsilon);
        }
    }
}
#pragma warning restore CS1591
