/*
 * Represents a mass in milligrams as a struct whose one double Value is set only by its
 * constructors. Conversions scale by 0.000001 into the system unit and divide by it back out, and
 * the explicit casts to Kilogram and Gram, the mixed-unit Add and Subtract, and CompareTo all go
 * through that system unit. Same-unit arithmetic returns new instances built from raw Values.
 * Equality is tolerant by Mass.DefaultEpsilon, measured in milligrams, while CompareTo applies the
 * same epsilon in system units.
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
    /// Unit class definition for unit mg (mass).
    /// </summary>
    [DataContract]
    public struct Milligram : IComparable, IUnitizedValue, IMass, IEquatable<IMass>, IComparable<IMass>, IEquatable<Milligram>, IComparable<Milligram>
    {      
        /// <summary>
        /// Shared static category returned by CategoryType, so every milligram reports IMass.
        /// </summary>
        private static readonly Type _categroyType = typeof(IMass);

        /// <summary>
        /// Used by Newtonsoft when deserializing; DataMember on Value handles DataContract
        /// serialization.
        /// </summary>
        [JsonConstructor]
        public Milligram(double value)
        {
            this.Value = value;
        }

        /// <summary>
        /// Example: a mass of 0.0015 system units becomes Value 1500. A null argument throws
        /// NullReferenceException.
        /// </summary>
        public Milligram(IMass measurement)
        {
            this.Value = ConvertFromSystemUnit(measurement.InSystemUnits());
        }

        [DataMember]
        public double Value { get; private set; }

        public static string Suffix
        {
            get { return "mg"; }
        }

        string IUnitizedValue.Suffix => Suffix;
        /// <summary>
        /// NaN alone makes a value invalid.
        /// </summary>
        public bool IsValid => !double.IsNaN(Value);
        public Type CategoryType => _categroyType;

        /// <summary>
        /// 1500 mg times 0.000001 gives 0.0015 system units; 0.000001 is not exact in binary, so
        /// round trips may differ in the last digit.
        /// </summary>
        public static double ConvertToSystemUnit(double value)
        {
            return value * 0.000001;
        }

        /// <summary>
        /// Inverse scaling: 0.0015 divided by 0.000001 gives about 1500.
        /// </summary>
        public static double ConvertFromSystemUnit(double value)
        {
            return value / 0.000001;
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
        /// Allows doubles wherever a Milligram is expected, including the casts in the
        /// IUnitizedValue comparisons.
        /// </summary>
        public static implicit operator Milligram(double number)
        {
            return new Milligram(number);
        }

        public static explicit operator Kilogram(Milligram measurement)
        {
            return new Kilogram(Kilogram.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }
        /// <summary>
        /// 1500 mg becomes 0.0015 system units, which Gram.ConvertFromSystemUnit turns into 1.5.
        /// </summary>
        public static explicit operator Gram(Milligram measurement)
        {
            return new Gram(Gram.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        public static Milligram operator +(Milligram object1)
        {
            return object1;
        }

        public static Milligram operator -(Milligram object1)
        {
            return new Milligram(-object1.Value);
        }

        public double InSystemUnits()
        {
            return ConvertToSystemUnit(this.Value);
        }

        /// <summary>
        /// Each arithmetic result is created here, since Value cannot be changed from outside the
        /// constructors.
        /// </summary>
        public Milligram ReassignClone(double newValue)
        {
            return new Milligram(newValue);
        }

        public Milligram Clone()
        {
            return new Milligram(Value);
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
            // Invariant culture, so the output does not depend on the thread's regional settings.
            return Value.ToString(CultureInfo.InvariantCulture) + " " + Suffix;
        }

        public string ToString(int decimalPlaces)
        {
            // "#0." followed by one '#' per place: 3 places give "#0.###", so 12.5 prints "12.5".
            // Zero or fewer places round to a whole number, formatted in the current culture.
            return this.Value.ToString(decimalPlaces > 0 ? "#0." + new String('#', decimalPlaces) : "#0") + " " + Suffix;
        }

        /// <summary>
        /// A mass is summed in system units: 500 mg plus a 1 g mass gives 0.0005 + 0.001 = 0.0015,
        /// returned as 1500 mg. An IAbsolute adds its raw Value. Anything else throws
        /// ArgumentInvalidAlert.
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
        /// Same checks as Add, in the same order, with subtraction.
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
        /// Both sides are milligrams, so the raw Values combine directly.
        /// </summary>
        public Milligram Add(Milligram addend)
        {
            return this.ReassignClone(Value + addend.Value);
        }
        public Milligram Subtract(Milligram subtrahend)
        {
            return this.ReassignClone(Value - subtrahend.Value);
        }        
        public Milligram Multiply(double multiplier)
        {
            return this.ReassignClone(Value * multiplier);
        }
        public Milligram Divide(double divisor)
        {
            // Dividing by zero yields infinity or NaN under double rules.
            return this.ReassignClone(Value / divisor);
        }

        public bool Equals(double testValue)
        {
            // The epsilon here is an absolute difference in milligrams, which is a far smaller
            // mass than the same epsilon applied by CompareTo in system units.
            return Precision.AlmostEqual(this.Value, testValue, Mass.DefaultEpsilon);
        }
        public bool NotEqual(double testValue)
        {
            return !this.Equals(testValue);
        }
        public bool LessThan(double testValue)
        {
            // Strict comparison; LessThanOrEqual and GreaterThanOrEqual also accept values equal
            // within epsilon.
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

        public bool Equals(Milligram testValue)
        {
            return this.Equals(testValue.Value);
        }
        public bool NotEqual(Milligram testValue)
        {
            return !this.Equals(testValue);
        }
        public bool LessThan(Milligram testValue)
        {
            return this.LessThan(testValue.Value);
        }
        public bool LessThanOrEqual(Milligram testValue)
        {
            return this.LessThanOrEqual(testValue.Value);
        }
        public bool GreaterThan(Milligram testValue)
        {
            return this.GreaterThan(testValue.Value);
        }
        public bool GreaterThanOrEqual(Milligram testValue)
        {
            return this.GreaterThanOrEqual(testValue.Value);
        }
        /// <summary>
        /// The other mass is first converted into milligrams.
        /// </summary>
        public bool Equals(IMass value)
        {
            return Equals(ConvertFromSystemUnit(value.InSystemUnits()));
        }

        /// <summary>
        /// The hard cast to IMass throws InvalidCastException for non-mass values and
        /// NullReferenceException for null; otherwise the value is converted to milligrams and
        /// compared by the overloads above.
        /// </summary>
        public bool Equals(IUnitizedValue value)
        {
            return this.Equals((Milligram)ConvertFromSystemUnit(((IMass)value).InSystemUnits()));
        }
        public bool NotEqual(IUnitizedValue value)
        {
            return this.NotEqual((Milligram)ConvertFromSystemUnit(((IMass)value).InSystemUnits()));
        }
        public bool LessThan(IUnitizedValue value)
        {
            return this.LessThan((Milligram)ConvertFromSystemUnit(((IMass)value).InSystemUnits()));
        }
        public bool LessThanOrEqual(IUnitizedValue value)
        {
            return this.LessThanOrEqual((Milligram)ConvertFromSystemUnit(((IMass)value).InSystemUnits()));
        }
        public bool GreaterThan(IUnitizedValue value)
        {
            return this.GreaterThan((Milligram)ConvertFromSystemUnit(((IMass)value).InSystemUnits()));
        }
        public bool GreaterThanOrEqual(IUnitizedValue value)
        {
            return this.GreaterThanOrEqual((Milligram)ConvertFromSystemUnit(((IMass)value).InSystemUnits()));
        }
        /// <summary>IComparable implementation.</summary>
        public int CompareTo(Object other)
        {
            // Null passes the cast and then fails in CompareTo(IMass); a non-mass object throws
            // InvalidCastException.
            return CompareTo((IMass)other);
        }
        public int CompareTo(Milligram other)
        {
            return CompareTo((IMass)other);
        }
        public int CompareTo(IMass other)
        {
            // Compares system-unit values, returning zero when they lie within Mass.DefaultEpsilon
            // and otherwise a value signed by their order.
            return Precision.CompareTo(this.InSystemUnits(), other.InSystemUnits(), Mass.DefaultEpsilon);
        }
    }
}
