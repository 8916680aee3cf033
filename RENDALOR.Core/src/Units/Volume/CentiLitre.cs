/*
 * Holds an immutable volume in centilitres as one double, and converts, combines and compares it
 * with other IVolume values through a shared system unit in which one centilitre is 1e-05.
 * Conversion to other volume structs, mixed-unit addition and subtraction, cross-unit equality and
 * CompareTo all call InSystemUnits and then a ConvertFromSystemUnit. Same-type arithmetic and the
 * double comparisons work on Value directly. Arithmetic returns a new instance through
 * ReassignClone instead of changing Value. Equality allows Volume.DefaultEpsilon of tolerance,
 * while LessThan and GreaterThan compare exactly.
 */
using System;
using System.Globalization;
using System.Runtime.Serialization;
using RENDALOR.Alerts;
using RENDALOR.Units.Absolute;
using MathNet.Numerics;
using Newtonsoft.Json;
using static RENDALOR.Units.Volume.Volume;

namespace RENDALOR.Units.Volume
{
    /// <summary>
    /// Centiliter.  Smaller unit of <see cref="Liter"/>.
    /// </summary>
    [DataContract]
    public struct CentiLitre : IEquatable<CentiLitre>, IComparable<CentiLitre>, IEquatable<IVolume>, IComparable<IVolume>, IComparable, IUnitizedValue, IVolume
    {
        /// <summary>
        /// Underlying storage: readonly and may not be modified after instantiation.
        /// Access is provided for deserialization purposes ONLY.
        /// </summary>
        [DataMember]
        public double Value { get; private set; }


        /// <summary>
        /// Constructor.  Is the default constructor for deserialization.
        /// </summary>
        /// <param name="value">Magnitude of the unitized value.</param>
        [JsonConstructor]
        public CentiLitre(double value)
        {
            // Stores the number as given, with no conversion or check, so NaN is accepted and
            // later shows as IsValid false.
            Value = value;
        }


        /// <summary>
        /// Type-support cast constructor.
        /// </summary>
        /// <param name="measurement">Measurement to use.</param>
        public CentiLitre(IVolume measurement)
        {
            // Converts through the system unit: a MilliLitre of 50 gives 50 × 1e-06 = 5e-05, and
            // 5e-05 / 1e-05 = 5 centilitres. A null measurement throws NullReferenceException at
            // the InSystemUnits call.
            Value = ConvertFromSystemUnit(measurement.InSystemUnits());
        }

        public static string Suffix => "cL";

        string IUnitizedValue.Suffix => Suffix;

        /// <summary>
        /// Only NaN counts as invalid; an infinity, such as a non-zero Value divided by zero, still
        /// reports true.
        /// </summary>
        public bool IsValid => !double.IsNaN(Value);

        public Type CategoryType => _categoryType;

        /// <summary>
        /// One centilitre is 1e-05 system units, so 250 cL gives 0.0025; ConvertFromSystemUnit
        /// divides by the same factor, so the pair are inverses up to floating-point rounding.
        /// </summary>
        public static double ConvertToSystemUnit(double value) => value * 1e-05;

        public static double ConvertFromSystemUnit(double value) => value / 1e-05;

        public double ConvertToSystemUnitFromInstance(double value) => ConvertToSystemUnit(value);

        public double ConvertFromSystemUnitFromInstance(double value) => ConvertFromSystemUnit(value);

        /// <summary>
        /// The double is taken as centilitres, so assigning 5.0 gives 5 cL with no scaling.
        /// </summary>
        public static implicit operator CentiLitre(double number) => new CentiLitre(number);

        /// <summary>
        /// Every explicit conversion goes through system units: 250 cL becomes 0.0025, which
        /// MilliLitre divides by 1e-06 to give about 2500 mL.
        /// </summary>
        public static explicit operator MicroLitre(CentiLitre measurement) => new MicroLitre(MicroLitre.ConvertFromSystemUnit(measurement.InSystemUnits()));

        public static explicit operator MilliLitre(CentiLitre measurement) => new MilliLitre(MilliLitre.ConvertFromSystemUnit(measurement.InSystemUnits()));

        public static explicit operator Deciliter(CentiLitre measurement) => new Deciliter(Deciliter.ConvertFromSystemUnit(measurement.InSystemUnits()));

        public static explicit operator Liter(CentiLitre measurement) => new Liter(Liter.ConvertFromSystemUnit(measurement.InSystemUnits()));

        public static explicit operator CubicMillimeter(CentiLitre measurement) => new CubicMillimeter(CubicMillimeter.ConvertFromSystemUnit(measurement.InSystemUnits()));

        public static explicit operator CubicCentimetre(CentiLitre measurement) => new CubicCentimetre(CubicCentimetre.ConvertFromSystemUnit(measurement.InSystemUnits()));

        public static explicit operator CubicDecimetre(CentiLitre measurement) => new CubicDecimetre(CubicDecimetre.ConvertFromSystemUnit(measurement.InSystemUnits()));

        public static explicit operator CubicMeter(CentiLitre measurement) => new CubicMeter(CubicMeter.ConvertFromSystemUnit(measurement.InSystemUnits()));

        public static CentiLitre operator +(CentiLitre object1) => object1;

        public static CentiLitre operator -(CentiLitre object1) => new CentiLitre(-object1.Value);

        /// <summary>
        /// This system-unit value is what every cross-unit conversion, mixed addition and CompareTo
        /// works from.
        /// </summary>
        public double InSystemUnits() => ConvertToSystemUnit(Value);

        public CentiLitre ReassignClone(double newValue) => new CentiLitre(newValue);

        public CentiLitre Clone() => new CentiLitre(Value);

        IUnitizedValue IUnitizedValue.ReassignClone(double newValue) => ReassignClone(newValue);

        IUnitizedValue IUnitizedValue.Clone() => Clone();

        public override string ToString()
        {
            // Invariant culture keeps a period as the decimal separator whatever the thread
            // culture, so 2.5 prints as "2.5 cL".
            return Value.ToString(CultureInfo.InvariantCulture) + " " + Suffix;
        }

        public string ToString(int decimalPlaces)
        {
            // Two places give "#0.##", so 3.14159 prints as 3.14 and 3.1 stays 3.1 with no
            // padding; zero or negative places give "#0", which rounds to a whole number.
            string format = decimalPlaces > 0 ? "#0." + new string('#', decimalPlaces) : "#0";
            // No culture is passed here, unlike ToString(), so the current culture picks the
            // decimal separator.
            return Value.ToString(format) + " " + Suffix;
        }

        IUnitizedValue IUnitizedValue.Add(IUnitizedValue addend)
        {
            // Mixed volume units are summed in system units and converted back: 10 cL plus 5 mL is
            // 1e-04 + 5e-06 = 1.05e-04, giving 10.5 cL.
            if (addend is IVolume)
                return ReassignClone(ConvertFromSystemUnit(InSystemUnits() + addend.InSystemUnits()));
            // An IAbsolute addend's raw Value is added to the centilitre count without any
            // conversion.
            if (addend is IAbsolute)
                return ReassignClone(Value + addend.Value);
            // Any other unit ends here, as does a null addend, since null fails both type tests.
            throw new ArgumentInvalidAlert("Incompatible units.", string.Format("{0} cannot be added to {1}.", addend, this));
        }

        IUnitizedValue IUnitizedValue.Subtract(IUnitizedValue subtrahend)
        {
            if (subtrahend is IVolume)
                return ReassignClone(ConvertFromSystemUnit(InSystemUnits() - subtrahend.InSystemUnits()));
            if (subtrahend is IAbsolute)
                return ReassignClone(Value - subtrahend.Value);
            throw new ArgumentInvalidAlert("Incompatible units.", string.Format("{0} cannot be subtracted from {1}.", subtrahend, this));
        }

        IUnitizedValue IUnitizedValue.Multiply(double multiplier) => Multiply(multiplier);

        IUnitizedValue IUnitizedValue.Divide(double divisor) => Divide(divisor);

        /// <summary>
        /// Both operands are already centilitres, so the Values add directly with no system-unit
        /// round trip.
        /// </summary>
        public CentiLitre Add(CentiLitre addend) => ReassignClone(Value + addend.Value);

        public CentiLitre Subtract(CentiLitre subtrahend) => ReassignClone(Value - subtrahend.Value);

        public CentiLitre Multiply(double multiplier) => ReassignClone(Value * multiplier);

        /// <summary>
        /// Division by zero follows double rules: infinity for a non-zero Value, NaN for zero.
        /// </summary>
        public CentiLitre Divide(double divisor) => ReassignClone(Value / divisor);

        /// <summary>
        /// Tolerance is Volume.DefaultEpsilon applied to centilitre values; every Equals, NotEqual
        /// and OrEqual comparison ends up here.
        /// </summary>
        public bool Equals(double testValue) => Precision.AlmostEqual(Value, testValue, Volume.DefaultEpsilon);

        public bool NotEqual(double testValue) => !Equals(testValue);

        /// <summary>
        /// Strict, with no tolerance: two values within epsilon are neither less nor greater, but
        /// LessThanOrEqual still returns true through Equals.
        /// </summary>
        public bool LessThan(double testValue) => Value < testValue;

        public bool LessThanOrEqual(double testValue) => LessThan(testValue) || Equals(testValue);

        public bool GreaterThan(double testValue) => Value > testValue;

        public bool GreaterThanOrEqual(double testValue) => GreaterThan(testValue) || Equals(testValue);

        public bool Equals(CentiLitre testValue) => Equals(testValue.Value);

        public bool NotEqual(CentiLitre testValue) => !Equals(testValue);

        public bool LessThan(CentiLitre testValue) => LessThan(testValue.Value);

        public bool LessThanOrEqual(CentiLitre testValue) => LessThanOrEqual(testValue.Value);

        public bool GreaterThan(CentiLitre testValue) => GreaterThan(testValue.Value);

        public bool GreaterThanOrEqual(CentiLitre testValue) => GreaterThanOrEqual(testValue.Value);

        /// <summary>
        /// Converts the other volume to centilitres before the tolerance check, so 5 cL equals a
        /// MilliLitre of 50.
        /// </summary>
        public bool Equals(IVolume value) => Equals(ConvertFromSystemUnit(value.InSystemUnits()));

        /// <summary>
        /// The cast to IVolume throws InvalidCastException for a value of another category; the
        /// converted double becomes a CentiLitre through the implicit operator.
        /// </summary>
        public bool Equals(IUnitizedValue value) => Equals((CentiLitre)ConvertFromSystemUnit(((IVolume)value).InSystemUnits()));

        public bool NotEqual(IUnitizedValue value) => !Equals((CentiLitre)ConvertFromSystemUnit(((IVolume)value).InSystemUnits()));

        public bool LessThan(IUnitizedValue value) => LessThan((CentiLitre)ConvertFromSystemUnit(((IVolume)value).InSystemUnits()));

        public bool LessThanOrEqual(IUnitizedValue value) => LessThanOrEqual((CentiLitre)ConvertFromSystemUnit(((IVolume)value).InSystemUnits()));

        public bool GreaterThan(IUnitizedValue value) => GreaterThan((CentiLitre)ConvertFromSystemUnit(((IVolume)value).InSystemUnits()));

        public bool GreaterThanOrEqual(IUnitizedValue value) => GreaterThanOrEqual((CentiLitre)ConvertFromSystemUnit(((IVolume)value).InSystemUnits()));

        /// <summary>
        /// An object that is not an IVolume throws InvalidCastException at the cast.
        /// </summary>
        public int CompareTo(object other) => CompareTo((IVolume)other);

        public int CompareTo(CentiLitre other) => CompareTo((IVolume)other);

        /// <summary>
        /// The epsilon is applied to system-unit values here, not to centilitres as in
        /// Equals(double); within it the result is 0, otherwise it gives the order of the two
        /// system values.
        /// </summary>
        public int CompareTo(IVolume other) => Precision.CompareTo(InSystemUnits(), other.InSystemUnits(), Volume.DefaultEpsilon);

        /// <summary>
        /// Static and shared, so CategoryType reports the same IVolume type for every instance.
        /// </summary>
        private static readonly Type _categoryType = typeof(IVolume);
    }
}
