/*
 * Represents a mass in the system unit itself: the struct keeps one double Value, and
 * ConvertToSystemUnit and ConvertFromSystemUnit return their input unchanged. Explicit casts to
 * Gram and Milligram pass through InSystemUnits. Besides the named Add, Subtract, Multiply and
 * Divide methods, it defines binary arithmetic and comparison operators and overrides
 * Equals(object) and GetHashCode. The == operator and Equals use the Mass.DefaultEpsilon
 * tolerance, while <, <=, > and >= compare raw Values exactly, so == and >= can disagree for
 * nearly equal values.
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
    /// Unit class definition for unit kg (mass).
    /// </summary>
    [DataContract]
    public struct kg : IComparable, IUnitizedValue, IMass, IEquatable<Kilogram>, IEquatable<IMass>, IComparable<Kilogram>, IComparable<IMass>
    {      
        /// <summary>
        /// Returned by CategoryType for every instance, so all values of this struct report the
        /// IMass category.
        /// </summary>
        private static readonly Type _categroyType = typeof(IMass);

        /// <summary>
        /// Newtonsoft builds instances through this constructor; DataMember on Value covers
        /// DataContract serialization.
        /// </summary>
        [JsonConstructor]
        public kg(double value)
        {
            this.Value = value;
        }

        /// <summary>
        /// Because the conversion is identity, this copies the other mass's system-unit value: a
        /// 250 g mass yields 0.25. A null measurement throws NullReferenceException.
        /// </summary>
        public kg(IMass measurement)
        {
            this.Value = ConvertFromSystemUnit(measurement.InSystemUnits());
        }

        [DataMember]
        public double Value { get; private set; }

        public static string Suffix
        {
            get { return "kg"; }
        }

        string IUnitizedValue.Suffix => Suffix;
        /// <summary>
        /// Only NaN is invalid; infinities pass.
        /// </summary>
        public bool IsValid => !double.IsNaN(Value);
        public Type CategoryType => _categroyType;

        /// <summary>
        /// Identity: the stored number already is the system-unit value, so the mixed-unit paths
        /// below add no rounding on this side.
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
        /// Lets a double literal be used directly as a Kilogram; the casts in the IUnitizedValue
        /// comparisons depend on it.
        /// </summary>
        public static implicit operator Kilogram(double number)
        {
            return new Kilogram(number);
        }

        /// <summary>
        /// Example: 1.5 here gives 1.5 system units, and Gram.ConvertFromSystemUnit turns that into
        /// 1500.
        /// </summary>
        public static explicit operator Gram(Kilogram measurement)
        {
            return new Gram(Gram.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }
        public static explicit operator Milligram(Kilogram measurement)
        {
            return new Milligram(Milligram.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        public static Kilogram operator +(Kilogram object1)
        {
            return object1;
        }

        public static Kilogram operator -(Kilogram object1)
        {
            return new Kilogram(-object1.Value);
        }

        /// <summary>
        /// The binary operators combine raw Values because both sides share one unit; multiplying
        /// or dividing scales by a plain double.
        /// </summary>
        public static Kilogram operator +(Kilogram object1, Kilogram object2)
        {
            return new Kilogram(object1.Value + object2.Value);
        }

        public static Kilogram operator -(Kilogram object1, Kilogram object2)
        {
            return new Kilogram(object1.Value - object2.Value);
        }

        public static Kilogram operator *(Kilogram object1, double object2)
        {
            return new Kilogram(object1.Value * object2);
        }

        public static Kilogram operator /(Kilogram object1, double object2)
        {
            // Dividing by zero gives infinity, or NaN for 0/0, under double rules.
            return new Kilogram(object1.Value / object2);
        }

        /// <summary>
        /// Any non-IMass object, including null, gives false rather than throwing; a mass is
        /// compared after conversion to system units.
        /// </summary>
        public override bool Equals(Object obj)
        {
            if (!(obj is IMass)) return false;
            return Equals((IMass)obj);
        }

        public override int GetHashCode()
        {
            // The hash comes from the exact stored Value only.
            return Value.GetHashCode();
        }

        public static bool operator ==(Kilogram object1, Kilogram object2)
        {
            // Tolerant: values within Mass.DefaultEpsilon of each other compare equal, and != is
            // its negation.
            return Precision.AlmostEqual(object1.Value, object2.Value, Mass.DefaultEpsilon);
        }

        public static bool operator !=(Kilogram object1, Kilogram object2)
        {
            return !(object1 == object2);
        }

        public static bool operator >(Kilogram object1, Kilogram object2)
        {
            // Exact comparisons with no epsilon, unlike the GreaterThanOrEqual and LessThanOrEqual
            // methods, which also accept near-equal values.
            return object1.Value > object2.Value;
        }

        public static bool operator >=(Kilogram object1, Kilogram object2)
        {
            return object1.Value >= object2.Value;
        }

        public static bool operator <(Kilogram object1, Kilogram object2)
        {
            return object1.Value < object2.Value;
        }

        public static bool operator <=(Kilogram object1, Kilogram object2)
        {
            return object1.Value <= object2.Value;
        }

        public double InSystemUnits()
        {
            return ConvertToSystemUnit(this.Value);
        }

        /// <summary>
        /// Value has a private setter, so results are built as new instances here.
        /// </summary>
        public Kilogram ReassignClone(double newValue)
        {
            return new Kilogram(newValue);
        }

        public Kilogram Clone()
        {
            return new Kilogram(Value);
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
            // Invariant culture fixes '.' as the separator, and the full value is printed.
            return Value.ToString(CultureInfo.InvariantCulture) + " " + Suffix;
        }

        public string ToString(int decimalPlaces)
        {
            // For 2 places the format is "#0.##": 1.005 prints about "1" or "1.01" depending on
            // binary rounding, and trailing zeros are dropped. Places of zero or less print a
            // whole number. It formats with the current culture.
            return this.Value.ToString(decimalPlaces > 0 ? "#0." + new String('#', decimalPlaces) : "#0") + " " + Suffix;
        }

        /// <summary>
        /// IMass operands are summed in system units: 1 here plus a 250 g mass gives 1.25.
        /// IAbsolute adds a raw number. Any other operand throws ArgumentInvalidAlert.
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
        /// Subtraction uses the same order of checks as Add.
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
        /// Same-unit arithmetic on raw Values; it matches the binary operators above.
        /// </summary>
        public Kilogram Add(Kilogram addend)
        {
            return this.ReassignClone(Value + addend.Value);
        }
        public Kilogram Subtract(Kilogram subtrahend)
        {
            return this.ReassignClone(Value - subtrahend.Value);
        }        
        public Kilogram Multiply(double multiplier)
        {
            return this.ReassignClone(Value * multiplier);
        }
        public Kilogram Divide(double divisor)
        {
            return this.ReassignClone(Value / divisor);
        }

        /// <summary>
        /// The tolerance applies directly in system units here, because Value already is in them.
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
        /// Strict comparison; the OrEqual forms widen it with the tolerant Equals.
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

        public bool Equals(Kilogram testValue)
        {
            return this.Equals(testValue.Value);
        }
        public bool NotEqual(Kilogram testValue)
        {
            return !this.Equals(testValue);
        }
        public bool LessThan(Kilogram testValue)
        {
            return this.LessThan(testValue.Value);
        }
        public bool LessThanOrEqual(Kilogram testValue)
        {
            return this.LessThanOrEqual(testValue.Value);
        }
        public bool GreaterThan(Kilogram testValue)
        {
            return this.GreaterThan(testValue.Value);
        }
        public bool GreaterThanOrEqual(Kilogram testValue)
        {
            return this.GreaterThanOrEqual(testValue.Value);
        }
        /// <summary>
        /// Converting through system units is identity here, so this compares the other mass's
        /// system-unit value with Value.
        /// </summary>
        public bool Equals(IMass value)
        {
            return Equals(ConvertFromSystemUnit(value.InSystemUnits())); 
        }

        /// <summary>
        /// Hard cast to IMass: a non-mass value throws InvalidCastException and null throws
        /// NullReferenceException before any comparison.
        /// </summary>
        public bool Equals(IUnitizedValue value)
        {
            return this.Equals((Kilogram)ConvertFromSystemUnit(((IMass)value).InSystemUnits()));
        }
        public bool NotEqual(IUnitizedValue value)
        {
            return this.NotEqual((Kilogram)ConvertFromSystemUnit(((IMass)value).InSystemUnits()));
        }
        public bool LessThan(IUnitizedValue value)
        {
            return this.LessThan((Kilogram)ConvertFromSystemUnit(((IMass)value).InSystemUnits()));
        }
        public bool LessThanOrEqual(IUnitizedValue value)
        {
            return this.LessThanOrEqual((Kilogram)ConvertFromSystemUnit(((IMass)value).InSystemUnits()));
        }
        public bool GreaterThan(IUnitizedValue value)
        {
            return this.GreaterThan((Kilogram)ConvertFromSystemUnit(((IMass)value).InSystemUnits()));
        }
        public bool GreaterThanOrEqual(IUnitizedValue value)
        {
            return this.GreaterThanOrEqual((Kilogram)ConvertFromSystemUnit(((IMass)value).InSystemUnits()));
        }
        /// <summary>IComparable implementation.</summary>
        public int CompareTo(Object other)
        {
            // Null survives the cast and then throws in CompareTo(IMass); a non-mass object throws
            // InvalidCastException.
            return CompareTo((IMass)other);
        }
        public int CompareTo(Kilogram other)
        {
            return CompareTo((IMass)other);
        }
        public int CompareTo(IMass other)
        {
            // Returns zero within Mass.DefaultEpsilon, otherwise a value signed by the order of
            // the system-unit values.
            return Precision.CompareTo(this.InSystemUnits(), other.InSystemUnits(), Mass.DefaultEpsilon);
        }
    }
}
