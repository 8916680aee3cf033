/*
 * Holds a length measured in hectometres as one double and converts it to other units through a
 * shared system unit, where one hectometre is 100 system units. Every path between units goes
 * through that system value: the ILength constructor, the explicit casts, the interface
 * Add/Subtract and the IUnitizedValue comparisons. Each calls InSystemUnits on the source and then
 * the target's ConvertFromSystemUnit. Same-type arithmetic acts on Value directly and returns a
 * new struct through ReassignClone. Equality allows a tolerance from Length.DefaultEpsilon, while
 * the strict less/greater tests compare raw values.
 */
using System;
using System.Globalization;
using System.Runtime.Serialization;
using MathNet.Numerics;

namespace RENDALOR.Units.Length
{
    /// <summary>
    /// Only Value is marked as a DataMember, so serialization carries just that number; its private
    /// setter lets a serializer restore it.
    /// </summary>
    [DataContract]
    public struct Hectometre : IComparable, IUnitizedValue, ILength, IEquatable<ILength>, IComparable<ILength>, IEquatable<Hectometre>, IComparable<Hectometre>
    {
        /// <summary>
        /// Backing store in hectometres. A default struct holds 0, and NaN or infinities are
        /// accepted without checks.
        /// </summary>
        private double _value;

        /// <summary>
        /// Newtonsoft deserializes through this constructor and keeps the number as given, in
        /// hectometres.
        /// </summary>
        [Newtonsoft.Json.JsonConstructor]
        public Hectometre(double value)
        {
            _value = value;
        }

        /// <summary>
        /// Example: an ILength reporting 350 system units gives 350 / 100 = 3.5 hm. A null
        /// measurement throws NullReferenceException on the InSystemUnits call.
        /// </summary>
        public Hectometre(ILength measurement)
        {
            _value = ConvertFromSystemUnit(measurement.InSystemUnits());
        }

        [DataMember]
        public double Value
        {
            readonly get { return _value; }
            private set { _value = value; }
        }

        public static string Suffix => "hm";

        string IUnitizedValue.Suffix => Suffix;

        /// <summary>
        /// Only NaN is reported as invalid; infinities still count as valid.
        /// </summary>
        public bool IsValid => !double.IsNaN(Value);

        /// <summary>
        /// Static and shared, so CategoryType reports the same ILength type for every hectometre
        /// value.
        /// </summary>
        private static readonly Type _categroyType = typeof(ILength);

        public Type CategoryType => _categroyType;



        #region EXPLICIT CAST HELPERS

        /// <summary>
        /// Convert a value in this instance of units to the System units.
        /// </summary>
        public static double ConvertToSystemUnit(double value)
        {
            // Example: 2.5 hm becomes 250 system units.
            return value * 100d;
        }


        /// <summary>
        /// Convert a value from the System units to this instance of units.
        /// </summary>
        public static double ConvertFromSystemUnit(double value)
        {
            // Inverse of ConvertToSystemUnit: 250 system units becomes 2.5 hm.
            return value / 100d;
        }

        /// <summary>
        /// Convert a value in this unit to the System units. Available through the instance interface.
        /// </summary>
        public double ConvertToSystemUnitFromInstance(double value) => ConvertToSystemUnit(value);

        /// <summary>
        /// Convert a value in the system unit to the units represented by this instance. Available through the instance interface.
        /// </summary>
        public double ConvertFromSystemUnitFromInstance(double value) => ConvertFromSystemUnit(value);

        #endregion EXPLICIT CAST HELPERS

        #region Inter-unit conversions

        /// <summary>
        /// Implicit conversion from double. CAUTION: This conversion assumes the right-hand value is in hectometre units.
        /// </summary>
        /// <param name="number"></param>
        public static implicit operator Hectometre(double number) => new Hectometre(number);
        /// <summary>
        /// Each cast goes through system units. For example, 2 hm becomes 200 system units, and
        /// Decametre's ConvertFromSystemUnit then gives 20 dam.
        /// </summary>
        public static explicit operator Nanometer(Hectometre measurement) => new Nanometer(Nanometer.ConvertFromSystemUnit(measurement.InSystemUnits()));
        public static explicit operator Micrometer(Hectometre measurement) => new Micrometer(Micrometer.ConvertFromSystemUnit(measurement.InSystemUnits()));
        public static explicit operator Millimetre(Hectometre measurement) => new Millimetre(Millimetre.ConvertFromSystemUnit(measurement.InSystemUnits()));
        public static explicit operator Centimetre(Hectometre measurement) => new Centimetre(Centimetre.ConvertFromSystemUnit(measurement.InSystemUnits()));
        public static explicit operator Decimetre(Hectometre measurement) => new Decimetre(Decimetre.ConvertFromSystemUnit(measurement.InSystemUnits()));
        public static explicit operator Metre(Hectometre measurement) => new Metre(Metre.ConvertFromSystemUnit(measurement.InSystemUnits()));
        public static explicit operator Decametre(Hectometre measurement) => new Decametre(Decametre.ConvertFromSystemUnit(measurement.InSystemUnits()));
        public static explicit operator Kilometre(Hectometre measurement) => new Kilometre(Kilometre.ConvertFromSystemUnit(measurement.InSystemUnits()));
        public static explicit operator Thou(Hectometre measurement) => new Thou(Thou.ConvertFromSystemUnit(measurement.InSystemUnits()));
        public static explicit operator Inch(Hectometre measurement) => new Inch(Inch.ConvertFromSystemUnit(measurement.InSystemUnits()));
        public static explicit operator Foot(Hectometre measurement) => new Foot(Foot.ConvertFromSystemUnit(measurement.InSystemUnits()));
        public static explicit operator Yard(Hectometre measurement) => new Yard(Yard.ConvertFromSystemUnit(measurement.InSystemUnits()));
        public static explicit operator Mile(Hectometre measurement) => new Mile(Mile.ConvertFromSystemUnit(measurement.InSystemUnits()));
        public static explicit operator NauticalMile(Hectometre measurement) => new NauticalMile(NauticalMile.ConvertFromSystemUnit(measurement.InSystemUnits()));
        #endregion

        #region Unary operators

        /// <summary>
        /// Returns the value unchanged.
        /// </summary>
        public static Hectometre operator +(Hectometre object1) => object1;

        /// <summary>
        /// Negates only the stored number; NaN stays NaN.
        /// </summary>
        public static Hectometre operator -(Hectometre object1) => new Hectometre(-object1.Value);

        #endregion

        /// <summary>
        /// Returns the value in the system's units represented by this unitized field.
        /// </summary>
        public double InSystemUnits() => ConvertToSystemUnit(Value);

        #region Cloning operators

        /// <summary>
        /// Same-type arithmetic returns through here, so each result is a new struct and the
        /// operands keep their values.
        /// </summary>
        public Hectometre ReassignClone(double newValue)
        {
            return new Hectometre(newValue);
        }

        public Hectometre Clone()
        {
            return new Hectometre(Value);
        }

        /// <summary>
        /// The interface versions box the typed result into IUnitizedValue.
        /// </summary>
        IUnitizedValue IUnitizedValue.ReassignClone(double newValue)
        {
            return ReassignClone(newValue);
        }

        IUnitizedValue IUnitizedValue.Clone()
        {
            return Clone();
        }

        #endregion

        #region Formatting and Display

        public override string ToString()
        {
            // Uses the invariant culture, so 3.5 prints as "3.5 hm" on any machine.
            return Value.ToString(CultureInfo.InvariantCulture) + " " + Suffix;
        }

        public string ToString(int decimalPlaces)
        {
            double value = Value;
            // With decimalPlaces 3 the format is "#0.###", so 1.23456 prints "1.235 hm" and 1.2
            // prints "1.2 hm". Zero or a negative count gives "#0", which rounds to a whole
            // number.
            string formatString = decimalPlaces > 0 ? "#0." + new string('#', decimalPlaces) : "#0";
            // Formats with the current culture, unlike the parameterless overload, so the decimal
            // separator can vary by machine.
            return value.ToString(formatString) + " " + Suffix;
        }

        #endregion

        /// <summary>
        /// Add method supporting <see cref="IUnitizedValue"/>
        /// </summary>
        IUnitizedValue IUnitizedValue.Add(IUnitizedValue addend)
        {
            // Length addends are summed in system units and converted back. Example: 3 hm plus an
            // ILength of 50 system units gives (300 + 50) / 100 = 3.5 hm.
            if (addend is ILength)
            {
                return (IUnitizedValue)ReassignClone(ConvertFromSystemUnit(InSystemUnits() + addend.InSystemUnits()));
            }
            else if (addend is Absolute.IAbsolute)
            {
                // IAbsolute values are added as plain hectometre numbers with no conversion: 3 hm
                // plus 2 gives 5 hm.
                return (IUnitizedValue)ReassignClone(Value + addend.Value);
            }
            else
            {
                // Reached by any other kind of value and by null, which fails both type tests.
                throw new Alerts.ArgumentInvalidAlert("Incompatible units.", $"{addend} cannot be added to {this}."); ;
            }
        }

        /// <summary>
        /// Subtract method supporting <see cref="IUnitizedValue"/>
        /// </summary>
        IUnitizedValue IUnitizedValue.Subtract(IUnitizedValue subtrahend)
        {
            if (subtrahend is ILength)
            {
                // Example: 3 hm minus an ILength of 50 system units gives (300 - 50) / 100 = 2.5
                // hm.
                return (IUnitizedValue)ReassignClone(ConvertFromSystemUnit(InSystemUnits() - subtrahend.InSystemUnits()));
            }
            else if (subtrahend is Absolute.IAbsolute)
            {
                return (IUnitizedValue)ReassignClone(Value - subtrahend.Value);
            }
            else
            {
                throw new Alerts.ArgumentInvalidAlert("Incompatible units.", $"{subtrahend} cannot be subtracted from {this}."); ;
            }
        }

        /// <summary>
        /// Multiply in the current units by a value.
        /// </summary>
        IUnitizedValue IUnitizedValue.Multiply(double multiplier)
        {
            // Delegates to the typed method, which scales the stored hectometre value and boxes
            // the result.
            return (IUnitizedValue)Multiply(multiplier);
        }

        /// <summary>
        /// Divide in the current units by a value.
        /// </summary>
        IUnitizedValue IUnitizedValue.Divide(double divisor)
        {
            return (IUnitizedValue)Divide(divisor);
        }

        #region Unit-Specific General Math Operators

        /// <summary>
        /// Add method supporting <see cref="IUnitizedValue"/>
        /// </summary>
        public Hectometre Add(Hectometre addend)
        {
            // Both operands are hectometres, so the values are combined directly.
            return ReassignClone(Value + addend.Value);
        }

        /// <summary>
        /// Subtract method supporting <see cref="IUnitizedValue"/>
        /// </summary>
        public Hectometre Subtract(Hectometre subtrahend)
        {
            return ReassignClone(Value - subtrahend.Value);
        }

        /// <summary>
        /// Multiply in the current units by a value.
        /// </summary>
        public Hectometre Multiply(double multiplier)
        {
            return ReassignClone(Value * multiplier);
        }

        /// <summary>
        /// Divide in the current units by a value.
        /// </summary>
        public Hectometre Divide(double divisor)
        {
            // A zero divisor yields infinity, or NaN for 0/0, rather than throwing; IsValid
            // catches only NaN.
            return ReassignClone(Value / divisor);
        }

        #endregion

        #region Value-Specific Math Methods

        /// <summary>
        /// Applies the Length.DefaultEpsilon tolerance to hectometre values using MathNet's
        /// absolute-error comparison.
        /// </summary>
        public bool Equals(double testValue) => Precision.AlmostEqual(Value, testValue, Length.DefaultEpsilon);
        public bool NotEqual(double testValue) => !Equals(testValue);
        /// <summary>
        /// No tolerance here. The OrEqual variants below combine the strict test with the tolerant
        /// Equals, so values within epsilon pass both LessThanOrEqual and GreaterThanOrEqual.
        /// </summary>
        public bool LessThan(double testValue) => Value < testValue;
        public bool LessThanOrEqual(double testValue) => LessThan(testValue) || Equals(testValue);
        public bool GreaterThan(double testValue) => Value > testValue;
        public bool GreaterThanOrEqual(double testValue) => GreaterThan(testValue) || Equals(testValue);

        #endregion Value-Specific Math

        #region Unitized Instance-Specific Math Methods

        /// <summary>
        /// Compares raw Values, since both sides are in hectometres.
        /// </summary>
        public bool Equals(Hectometre testValue) => Equals(testValue.Value);
        public bool NotEqual(Hectometre testValue) => !Equals(testValue);
        public bool LessThan(Hectometre testValue) => LessThan(testValue.Value);
        public bool LessThanOrEqual(Hectometre testValue) => LessThanOrEqual(testValue.Value);
        public bool GreaterThan(Hectometre testValue) => GreaterThan(testValue.Value);
        public bool GreaterThanOrEqual(Hectometre testValue) => GreaterThanOrEqual(testValue.Value);

        #endregion Unitized-Instance-Specific Math

        #region Unitized Interface-Specific Math Methods

        /// <summary>
        /// Converts the other length to hectometres first: an ILength of 350 system units equals
        /// 3.5 hm.
        /// </summary>
        public bool Equals(ILength value) => Equals(ConvertFromSystemUnit(value.InSystemUnits()));
        /// <summary>
        /// The (Hectometre) cast uses the implicit conversion from double on the converted number.
        /// A non-ILength argument throws InvalidCastException at the inner cast.
        /// </summary>
        public bool Equals(IUnitizedValue value) => Equals((Hectometre)ConvertFromSystemUnit(((ILength)value).InSystemUnits()));
        public bool NotEqual(IUnitizedValue value) => !Equals((Hectometre)ConvertFromSystemUnit(((ILength)value).InSystemUnits()));
        public bool LessThan(IUnitizedValue value) => LessThan((Hectometre)ConvertFromSystemUnit(((ILength)value).InSystemUnits()));
        public bool LessThanOrEqual(IUnitizedValue value) => LessThanOrEqual((Hectometre)ConvertFromSystemUnit(((ILength)value).InSystemUnits()));
        public bool GreaterThan(IUnitizedValue value) => GreaterThan((Hectometre)ConvertFromSystemUnit(((ILength)value).InSystemUnits()));
        public bool GreaterThanOrEqual(IUnitizedValue value) => GreaterThanOrEqual((Hectometre)ConvertFromSystemUnit(((ILength)value).InSystemUnits()));

        #endregion Unitized-Interface-Specific Math

        #region IComparable interface methods

        /// <summary>
        /// A non-ILength argument throws InvalidCastException. A null argument passes the cast and
        /// then throws NullReferenceException at InSystemUnits.
        /// </summary>
        public int CompareTo(object other) => CompareTo((ILength)other);
        /// <summary>
        /// Boxes the struct to reach the ILength overload, so ordering is decided in system units.
        /// </summary>
        public int CompareTo(Hectometre other) => CompareTo((ILength)other);
        /// <summary>
        /// MathNet returns 0 within the tolerance and -1 or 1 otherwise. The epsilon is applied in
        /// system units here but in hectometres by Equals, scales that differ by a factor of 100.
        /// </summary>
        public int CompareTo(ILength other) => Precision.CompareTo(InSystemUnits(), other.InSystemUnits(), Length.DefaultEpsilon);

        #endregion IComparable interface methods
    }
}
