/*
 * Represents a length measured in nautical miles as an immutable double, which converts to and
 * from a shared system unit by the factor 1852. Every cross-unit operation goes through that
 * system unit: the explicit casts, the ILength constructor, mixed-unit addition and subtraction,
 * and the comparisons each call InSystemUnits and then the target's ConvertFromSystemUnit.
 * Equality uses a tolerance of Length.DefaultEpsilon, and ordering is strict except in the OrEqual
 * forms. All arithmetic returns new instances through ReassignClone, so no instance is changed
 * after construction.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Globalization;


using Newtonsoft.Json;
using MathNet.Numerics;
using RENDALOR.Units.Absolute;

namespace RENDALOR.Units.Length
{
    /// <summary>
    /// Serialized through DataContract on Value and built by Json.NET through the double
    /// constructor, whose parameter name matches the Value property.
    /// </summary>
    [DataContract()]
    public struct NauticalMile : IComparable, IUnitizedValue, ILength, IEquatable<ILength>, IComparable<ILength>, IEquatable<NauticalMile>, IComparable<NauticalMile>     {
        [JsonConstructor()]
        public NauticalMile(double value)
        {
            _value = value;
        }

        /// <summary>
        /// Normalises any length to nautical miles, for example a length reporting 3704 system
        /// units gives 3704 / 1852 = 2.
        /// </summary>
        public NauticalMile(ILength measurement)
        {
            _value = ConvertFromSystemUnit(measurement.InSystemUnits());
        }

        /// <summary>
        /// Holds the magnitude in nautical miles, never in system units; a default struct holds 0,
        /// which counts as valid.
        /// </summary>
        private double _value;
        [DataMember()]
        public double Value
        {
            get { return _value; }
            private set { _value = value; }
        }

        public static string Suffix { get { return "nmi"; } }
        string IUnitizedValue.Suffix { get { return Suffix; } }

        /// <summary>
        /// Only NaN counts as invalid, so infinities from dividing by zero still pass.
        /// </summary>
        public bool IsValid
        {
            get { return !double.IsNaN(this.Value); }
        }

        private static readonly Type _categroyType = typeof(ILength);

        public Type CategoryType { get { return _categroyType; } }

        /// <summary>
        /// Example: 2 nautical miles gives 2 * 1852 = 3704 system units.
        /// </summary>
        public static double ConvertToSystemUnit(double value)
        {
            return value * 1852; ;
        }

        public static double ConvertFromSystemUnit(double value)
        {
            return value / 1852;;
        }

        /// <summary>
        /// Instance wrappers let callers holding only an instance reach the static conversion
        /// factors.
        /// </summary>
        public double ConvertToSystemUnitFromInstance(double value)
        {
            return ConvertToSystemUnit(value);
        }

        public double ConvertFromSystemUnitFromInstance(double value)
        {
            return ConvertFromSystemUnit(value);
        }

        #region Casting
        /// <summary>
        /// Implicit, so a bare double anywhere a NauticalMile is expected is taken as already being
        /// in nautical miles.
        /// </summary>
        public static implicit operator NauticalMile(double number)
        {
            return new NauticalMile(number);
        }

        /// <summary>
        /// Each explicit cast below goes through the system unit: this value times 1852, then the
        /// target type's own ConvertFromSystemUnit.
        /// </summary>
        public static explicit operator Nanometer(NauticalMile measurement)
        {
            return new Nanometer(Nanometer.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        public static explicit operator Micrometer(NauticalMile measurement)
        {
            return new Micrometer(Micrometer.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        public static explicit operator Millimetre(NauticalMile measurement)
        {
            return new Millimetre(Millimetre.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        public static explicit operator Centimetre(NauticalMile measurement)
        {
            return new Centimetre(Centimetre.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        public static explicit operator Decimetre(NauticalMile measurement)
        {
            return new Decimetre(Decimetre.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        public static explicit operator Metre(NauticalMile measurement)
        {
            return new Metre(Metre.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        public static explicit operator Decametre(NauticalMile measurement)
        {
            return new Decametre(Decametre.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        public static explicit operator Hectometre(NauticalMile measurement)
        {
            return new Hectometre(Hectometre.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        public static explicit operator Kilometre(NauticalMile measurement)
        {
            return new Kilometre(Kilometre.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        public static explicit operator Thou(NauticalMile measurement)
        {
            return new Thou(Thou.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        public static explicit operator Inch(NauticalMile measurement)
        {
            return new Inch(Inch.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        public static explicit operator Foot(NauticalMile measurement)
        {
            return new Foot(Foot.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        public static explicit operator Yard(NauticalMile measurement)
        {
            return new Yard(Yard.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        public static explicit operator Mile(NauticalMile measurement)
        {
            return new Mile(Mile.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }
        #endregion

        #region Common Operations
        public static NauticalMile operator +(NauticalMile object1) { return object1; }

        /// <summary>
        /// Negates only the magnitude, and the unit stays nautical miles.
        /// </summary>
        public static NauticalMile operator -(NauticalMile object1)
        {
            return new NauticalMile(-object1.Value);
        }

        public double InSystemUnits()
        {
            return ConvertToSystemUnit(this.Value);
        }

        #endregion

        #region Cloneable

        /// <summary>
        /// Ignores the current value; it is the single factory that every arithmetic result passes
        /// through.
        /// </summary>
        public NauticalMile ReassignClone(double newValue)
        {
            return new NauticalMile(newValue);
        }

        public NauticalMile Clone()
        {
            return new NauticalMile(this.Value);
        }

        IUnitizedValue IUnitizedValue.ReassignClone(double newValue)
        {
            return (IUnitizedValue)this.ReassignClone(newValue);
        }

        IUnitizedValue IUnitizedValue.Clone()
        {
            return (IUnitizedValue)this.Clone();
        }

        /// <summary>
        /// Uses the invariant culture, so 1.5 always prints as "1.5 nmi" whatever the thread
        /// culture is.
        /// </summary>
        public override string ToString()
        {
            return (Value.ToString(CultureInfo.InvariantCulture) + " " + Suffix);
        }

        /// <summary>
        /// Builds a custom format such as "#0.##" for 2 places; the optional '#' digits drop
        /// trailing zeros, so 1.50 prints "1.5 nmi" and 3 prints "3 nmi". Zero or negative places
        /// give "#0", which rounds to a whole number. This overload formats with the current
        /// culture.
        /// </summary>
        public string ToString(int decimalPlaces)
        {
            var valueString = (decimalPlaces > 0) ? "#0." + new string('#', decimalPlaces) : "#0";
            return (this.Value.ToString(valueString) + " " + Suffix);
        }



        #endregion

        #region Operator Arithmetic

        /// <summary>
        /// Any length is added in system units and converted back, for example 1 nmi plus a length
        /// of 1852 system units gives (1852 + 1852) / 1852 = 2 nmi. A unitless IAbsolute value is
        /// added as a raw number of nautical miles, and any other type throws ArgumentInvalidAlert.
        /// </summary>
        IUnitizedValue IUnitizedValue.Add(IUnitizedValue addend)
        {
            #region Check Argument
            if (addend is ILength)
                return this.ReassignClone(NauticalMile.ConvertFromSystemUnit(this.InSystemUnits() + ((ILength)addend).InSystemUnits()));

            if (addend is IAbsolute)
                return this.ReassignClone(this.Value + addend.Value);

            throw new Alerts.ArgumentInvalidAlert("Incompatible units.", string.Format("{0} cannot be added to {1}.", addend, this));
            #endregion
        }

        /// <summary>
        /// Mirrors Add: lengths are subtracted in system units, an IAbsolute value is subtracted as
        /// raw nautical miles, and anything else throws.
        /// </summary>
        IUnitizedValue IUnitizedValue.Subtract(IUnitizedValue subtrahend)
        {
            #region Check Argument
            if (subtrahend is ILength)
                return this.ReassignClone(NauticalMile.ConvertFromSystemUnit(this.InSystemUnits() - ((ILength)subtrahend).InSystemUnits()));

            if (subtrahend is IAbsolute)
                return this.ReassignClone(this.Value - subtrahend.Value);

            throw new Alerts.ArgumentInvalidAlert("Incompatible units.", string.Format("{0} cannot be subtracted from {1}.", subtrahend, this));
            #endregion
        }

        IUnitizedValue IUnitizedValue.Multiply(double multiplier)
        {
            return (IUnitizedValue)this.Multiply(multiplier);
        }

        IUnitizedValue IUnitizedValue.Divide(double divisor)
        {
            return (IUnitizedValue)this.Divide(divisor);
        }
        #endregion

        #region Measurement Arithmetic
        /// <summary>
        /// Both operands are already in nautical miles, so no conversion is needed.
        /// </summary>
        public NauticalMile Add(NauticalMile addend)
        {
            return this.ReassignClone(this.Value + addend.Value);
        }

        public NauticalMile Subtract(NauticalMile subtrahend)
        {
            return this.ReassignClone(this.Value - subtrahend.Value);
        }

        public NauticalMile Multiply(double multiplier)
        {
            return this.ReassignClone(this.Value * multiplier);
        }

        /// <summary>
        /// Follows double rules: a zero divisor yields an infinity or NaN, not an exception.
        /// </summary>
        public NauticalMile Divide(double divisor)
        {
            return this.ReassignClone(this.Value / divisor);
        }
        #endregion

        #region Logical Comparisons
        /// <summary>
        /// Tolerant comparison in nautical miles through Precision.AlmostEqual with
        /// Length.DefaultEpsilon, so values closer than that epsilon count as equal.
        /// </summary>
        public bool Equals(double testValue)
        {
            return (Precision.AlmostEqual(this.Value, testValue, Length.DefaultEpsilon));
        }

        public bool NotEqual(double testValue)
        {
            return (!this.Equals(testValue));
        }

        /// <summary>
        /// Strict with no tolerance, so two values the Equals method treats as equal can still
        /// differ here.
        /// </summary>
        public bool LessThan(double testValue)
        {
            return (this.Value < testValue);
        }

        /// <summary>
        /// Combines the strict test with the tolerant Equals, so a value just above testValue but
        /// within epsilon still passes.
        /// </summary>
        public bool LessThanOrEqual(double testValue)
        {
            return (this.LessThan(testValue) || this.Equals(testValue));
        }

        public bool GreaterThan(double testValue)
        {
            return (this.Value > testValue);
        }

        public bool GreaterThanOrEqual(double testValue)
        {
            return this.GreaterThan(testValue) || this.Equals(testValue);
        }
        #endregion

        #region Measurement Comparisons
        public bool Equals(NauticalMile testValue)
        {
            return Equals(testValue.Value);
        }

        public bool NotEqual(NauticalMile testValue)
        {
            return NotEqual(testValue.Value);
        }

        public bool LessThan(NauticalMile testValue)
        {
            return LessThan(testValue.Value);
        }

        public bool LessThanOrEqual(NauticalMile testValue)
        {
            return LessThanOrEqual(testValue.Value);
        }

        public bool GreaterThan(NauticalMile testValue)
        {
            return GreaterThan(testValue.Value);
        }

        public bool GreaterThanOrEqual(NauticalMile testValue)
        {
            return GreaterThanOrEqual(testValue.Value);
        }

        /// <summary>
        /// Compares in nautical miles after conversion, so the epsilon applies on the nautical-mile
        /// scale, unlike CompareTo, which applies it to system units.
        /// </summary>
        public bool Equals(ILength value)
        {
            return Equals(NauticalMile.ConvertFromSystemUnit(value.InSystemUnits()));
        }

        #endregion

        #region IUnitizedValue

        /// <summary>
        /// Casts the argument to ILength, so any non-length IUnitizedValue throws
        /// InvalidCastException. The converted double is wrapped by the implicit operator and
        /// handed to the NauticalMile overloads; the rest of this region follows the same pattern.
        /// </summary>
        public bool Equals(IUnitizedValue value)
        {
            return Equals((NauticalMile)NauticalMile.ConvertFromSystemUnit(((ILength)value).InSystemUnits()));
        }

        public bool NotEqual(IUnitizedValue value)
        {
            return NotEqual((NauticalMile)NauticalMile.ConvertFromSystemUnit(((ILength)value).InSystemUnits()));
        }

        public bool LessThan(IUnitizedValue value)
        {
            return LessThan((NauticalMile)NauticalMile.ConvertFromSystemUnit(((ILength)value).InSystemUnits()));
        }

        public bool LessThanOrEqual(IUnitizedValue value)
        {
            return LessThanOrEqual((NauticalMile)NauticalMile.ConvertFromSystemUnit(((ILength)value).InSystemUnits()));
        }

        public bool GreaterThan(IUnitizedValue value)
        {
            return GreaterThan((NauticalMile)NauticalMile.ConvertFromSystemUnit(((ILength)value).InSystemUnits()));
        }

        public bool GreaterThanOrEqual(IUnitizedValue value)
        {
            return GreaterThanOrEqual((NauticalMile)NauticalMile.ConvertFromSystemUnit(((ILength)value).InSystemUnits()));
        }
        #endregion

        #region IComparable, IComparable<T>

        /// <summary>
        /// A non-ILength argument throws InvalidCastException, and null passes the cast but then
        /// fails when InSystemUnits is called.
        /// </summary>
        public int CompareTo(object other)
        {
            return this.CompareTo((ILength)other);
        }

        public int CompareTo(NauticalMile other)
        {
            return this.CompareTo((ILength)other);
        }

        /// <summary>
        /// Orders by system-unit magnitude within Length.DefaultEpsilon, so values of different
        /// length units compare consistently with one another.
        /// </summary>
        public int CompareTo(ILength other)
        {
            return Precision.CompareTo(this.InSystemUnits(), other.InSystemUnits(), Length.DefaultEpsilon);
        }
        #endregion
    }
}
