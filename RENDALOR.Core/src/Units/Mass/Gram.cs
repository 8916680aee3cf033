/*
 * Represents a mass in grams as a struct whose single double Value is set only through its
 * constructors. Each conversion, cross-unit cast and mixed-unit operation goes through a system
 * unit: values are multiplied by 0.001 on the way in and divided by 0.001 on the way out, so the
 * system unit is the one in which Kilogram's conversions are identity. Arithmetic and conversion
 * members return new instances rather than changing this one. Equality uses a tolerance of
 * Mass.DefaultEpsilon, while the plain less-than and greater-than checks are strict.
 */
using System;
using System.Globalization;
using System.Runtime.Serialization;
using RENDALOR.Alerts;
using MathNet.Numerics;
using Newtonsoft.Json;

namespace RENDALOR.Units.Mass
{
    /// <summary>
    /// Unit class definition for unit g (mass).
    /// </summary>
    [DataContract]
    public struct Gram : IComparable, IUnitizedValue, IMass, IEquatable<IMass>, IComparable<IMass>, IEquatable<Gram>, IComparable<Gram>
    {      
        /// <summary>
        /// Shared by every instance and returned by CategoryType, so all grams report the IMass
        /// category; it is static readonly so the Type is looked up once.
        /// </summary>
        private static readonly Type _categroyType = typeof(IMass);

        /// <summary>
        /// Newtonsoft deserializes through this constructor, binding the JSON value to the
        /// parameter, while the DataMember on Value serves DataContract serializers.
        /// </summary>
        [JsonConstructor]
        public Gram(double value)
        {
            this.Value = value;
        }

        /// <summary>
        /// Converts through system units: a mass reporting 0.25 system units becomes Value 250. A
        /// null measurement throws NullReferenceException on the InSystemUnits call.
        /// </summary>
        public Gram(IMass measurement)
        {
            this.Value = ConvertFromSystemUnit(measurement.InSystemUnits());
        }

        [DataMember]
        public double Value { get; private set; }

        public static string Suffix
        {
            get { return "g"; }
        }

        string IUnitizedValue.Suffix => Suffix;
        /// <summary>
        /// Only NaN is rejected; positive and negative infinity still count as valid.
        /// </summary>
        public bool IsValid => !double.IsNaN(Value);
        public Type CategoryType => _categroyType;

        /// <summary>
        /// Example: 250 g times 0.001 gives 0.25 system units.
        /// </summary>
        public static double ConvertToSystemUnit(double value)
        {
            return value * 0.001;
        }

        /// <summary>
        /// Inverse of ConvertToSystemUnit: 0.25 divided by 0.001 gives 250, possibly off in the
        /// last binary digit because 0.001 is not exact in floating point.
        /// </summary>
        public static double ConvertFromSystemUnit(double value)
        {
            return value / 0.001;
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
        /// Lets a plain double stand wherever a Gram is expected; the (Gram) casts in the
        /// IUnitizedValue comparisons below rely on it.
        /// </summary>
        public static implicit operator Gram(double number)
        {
            return new Gram(number);
        }

        /// <summary>
        /// Goes through system units: 1500 g becomes 1.5, which Kilogram.ConvertFromSystemUnit
        /// turns into its own value.
        /// </summary>
        public static explicit operator Kilogram(Gram measurement)
        {
            return new Kilogram(Kilogram.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }
        public static explicit operator Milligram(Gram measurement)
        {
            return new Milligram(Milligram.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        public static Gram operator +(Gram object1)
        {
            return object1;
        }

        public static Gram operator -(Gram object1)
        {
            return new Gram(-object1.Value);
        }

        public double InSystemUnits()
        {
            return ConvertToSystemUnit(this.Value);
        }

        /// <summary>
        /// Because Value has a private setter, every arithmetic member builds its result here
        /// instead of changing this instance.
        /// </summary>
        public Gram ReassignClone(double newValue)
        {
            return new Gram(newValue);
        }

        public Gram Clone()
        {
            return new Gram(Value);
        }

        IUnitizedValue IUnitizedValue.ReassignClone(double newValue)
        {
            return this.ReassignClone(newValue);
        }

        IUnitizedValue IUnitizedValue.Clone()
        {
            return this.Clone();
        }

        public override string ToString()
        {
            // The invariant culture keeps '.' as the decimal separator whatever the thread culture
            // is, and no rounding is applied.
            return Value.ToString(CultureInfo.InvariantCulture) + " " + Suffix;
        }

        public string ToString(int decimalPlaces)
        {
            // With 3 places the format is "#0.###", so 1.23456 prints "1.235" and 2.5 prints "2.5"
            // because '#' drops trailing zeros. Zero or negative places give "#0", a whole number.
            // Unlike ToString(), this uses the current culture.
            return this.Value.ToString(decimalPlaces > 0 ? "#0." + new String('#', decimalPlaces) : "#0") + " " + Suffix;
        }

        /// <summary>
        /// IMass is checked first, so any mass is summed in system units: 250 g plus a mass of 1
        /// system unit gives ConvertFromSystemUnit(1.25) = 1250 g. An IAbsolute adds its raw Value
        /// as a plain number. Any other operand throws ArgumentInvalidAlert, with a message built
        /// from both ToString results.
        /// </summary>
        IUnitizedValue IUnitizedValue.Add(IUnitizedValue addend)
        {
            if (addend is IMass)
                return this.ReassignClone(ConvertFromSystemUnit(this.InSystemUnits() + addend.InSystemUnits()));
            if (addend is Absolute.IAbsolute)
                return this.ReassignClone(this.Value + addend.Value);
            throw new ArgumentInvalidAlert("Incompatible units.", string.Format("{0} cannot be added to {1}.", addend, this));
        }

        /// <summary>
        /// Follows the same order as Add: mass in system units, IAbsolute as a raw number,
        /// otherwise ArgumentInvalidAlert.
        /// </summary>
        IUnitizedValue IUnitizedValue.Subtract(IUnitizedValue subtrahend)
        {
            if (subtrahend is IMass)
                return this.ReassignClone(ConvertFromSystemUnit(this.InSystemUnits() - subtrahend.InSystemUnits()));
            if (subtrahend is Absolute.IAbsolute)
                return this.ReassignClone(this.Value - subtrahend.Value);
            throw new ArgumentInvalidAlert("Incompatible units.", string.Format("{0} cannot be subtracted from {1}.", subtrahend, this));
        }

        IUnitizedValue IUnitizedValue.Multiply(double multiplier)
        {
            return this.Multiply(multiplier);
        }

        IUnitizedValue IUnitizedValue.Divide(double divisor)
        {
            return this.Divide(divisor);
        }

        /// <summary>
        /// Both operands are already grams, so the raw Values are combined without conversion.
        /// </summary>
        public Gram Add(Gram addend)
        {
            return this.ReassignClone(Value + addend.Value);
        }
        public Gram Subtract(Gram subtrahend)
        {
            return this.ReassignClone(Value - subtrahend.Value);
        }        
        public Gram Multiply(double multiplier)
        {
            return this.ReassignClone(Value * multiplier);
        }
        /// <summary>
        /// Division by zero follows double rules and gives infinity, or NaN for 0/0, which makes
        /// IsValid false.
        /// </summary>
        public Gram Divide(double divisor)
        {
            return this.ReassignClone(Value / divisor);
        }

        /// <summary>
        /// Precision.AlmostEqual treats Mass.DefaultEpsilon as a maximum absolute difference
        /// measured in grams. CompareTo applies the same epsilon in system units, so the two checks
        /// can disagree near the boundary.
        /// </summary>
        public bool Equals(double testValue)
        {
            return Precision.AlmostEqual(this.Value, testValue, Mass.DefaultEpsilon);
        }
        public bool NotEqual(double testValue)
        {
            return !this.Equals(testValue);
        }
        /// <summary>
        /// Strict, with no tolerance. The OrEqual variants add the tolerant Equals, so a value just
        /// above testValue, but within epsilon, still passes LessThanOrEqual.
        /// </summary>
        public bool LessThan(double testValue)
        {
            return this.Value < testValue;
        }
        public bool LessThanOrEqual(double testValue)
        {
            return this.LessThan(testValue) || this.Equals(testValue);
        }
        public bool GreaterThan(double testValue)
        {
            return this.Value > testValue;
        }
        public bool GreaterThanOrEqual(double testValue)
        {
            return this.GreaterThan(testValue) || this.Equals(testValue);
        }

        public bool Equals(Gram testValue)
        {
            return this.Equals(testValue.Value);
        }
        public bool NotEqual(Gram testValue)
        {
            return !this.Equals(testValue);
        }
        public bool LessThan(Gram testValue)
        {
            return this.LessThan(testValue.Value);
        }
        public bool LessThanOrEqual(Gram testValue)
        {
            return this.LessThanOrEqual(testValue.Value);
        }
        public bool GreaterThan(Gram testValue)
        {
            return this.GreaterThan(testValue.Value);
        }
        public bool GreaterThanOrEqual(Gram testValue)
        {
            return this.GreaterThanOrEqual(testValue.Value);
        }
        /// <summary>
        /// Converts the other mass into grams before the tolerant comparison.
        /// </summary>
        public bool Equals(IMass value)
        {
            return Equals(ConvertFromSystemUnit(value.InSystemUnits()));
        }

        /// <summary>
        /// These overloads hard-cast to IMass: a non-mass value throws InvalidCastException and
        /// null throws NullReferenceException. Otherwise the value is converted into grams and the
        /// Gram overloads above decide.
        /// </summary>
        public bool Equals(IUnitizedValue value)
        {
            return this.Equals((Gram)ConvertFromSystemUnit(((IMass)value).InSystemUnits()));
        }
        public bool NotEqual(IUnitizedValue value)
        {
            return this.NotEqual((Gram)ConvertFromSystemUnit(((IMass)value).InSystemUnits()));
        }
        public bool LessThan(IUnitizedValue value)
        {
            return this.LessThan((Gram)ConvertFromSystemUnit(((IMass)value).InSystemUnits()));
        }
        public bool LessThanOrEqual(IUnitizedValue value)
        {
            return this.LessThanOrEqual((Gram)ConvertFromSystemUnit(((IMass)value).InSystemUnits()));
        }
        public bool GreaterThan(IUnitizedValue value)
        {
            return this.GreaterThan((Gram)ConvertFromSystemUnit(((IMass)value).InSystemUnits()));
        }
        public bool GreaterThanOrEqual(IUnitizedValue value)
        {
            return this.GreaterThanOrEqual((Gram)ConvertFromSystemUnit(((IMass)value).InSystemUnits()));
        }
        /// <summary>IComparable implementation.</summary>
        public int CompareTo(Object other)
        {
            // Null passes the cast and then fails inside CompareTo(IMass), while a non-mass object
            // throws InvalidCastException.
            return CompareTo((IMass)other);
        }
        public int CompareTo(Gram other)
        {
            // Boxes this gram value so that every overload shares one system-unit comparison.
            return CompareTo((IMass)other);
        }
        public int CompareTo(IMass other)
        {
            // Both sides are compared in system units; MathNet returns zero when they differ by no
            // more than Mass.DefaultEpsilon, and otherwise a value whose sign gives the order.
            return Precision.CompareTo(this.InSystemUnits(), other.InSystemUnits(), Mass.DefaultEpsilon);
        }
    }
}
