/*
 * Represents lengths in nanometres and micrometres as value structs that store a number in their
 * own unit and convert through a shared system unit. Each struct converts to the system unit by
 * multiplying by its scale (1E-9 or 1E-6) and back by dividing by it. Every cross-unit path goes
 * through InSystemUnits and then the target's ConvertFromSystemUnit: explicit casts, the ILength
 * constructor, interface arithmetic, ILength equality and CompareTo. Same-unit arithmetic and
 * equality work directly on Value. Equality uses a MathNet tolerance taken from
 * Length.DefaultEpsilon, while LessThan and GreaterThan compare strictly.
 */
using RENDALOR.Alerts;
using RENDALOR.Units.Absolute;
using MathNet.Numerics;
using Newtonsoft.Json;
using System;
using System.CodeDom;
using System.Globalization;
using System.Runtime.Serialization;

namespace RENDALOR.Units.Length
{
    /// <summary>
    /// Holds a magnitude counted in nanometres. Only Value carries DataMember, so it is the one
    /// member the contract serialises, and Newtonsoft rebuilds instances through the double
    /// constructor.
    /// </summary>
    [DataContract]
    public struct Nanometer : IComparable, IUnitizedValue, ILength, IEquatable<Nanometer>, IEquatable<ILength>, IComparable<Nanometer>, IComparable<ILength>
    {
        /// <summary>
        /// Backing field for Value; default(Nanometer) holds 0, which IsValid accepts.
        /// </summary>
        private double _value;

        [JsonConstructor]
        public Nanometer(double value)
        {
            _value = value;
        }

        /// <summary>
        /// Normalises any length into nanometres. For example, a Micrometer of 2 gives 2E-6 system
        /// units, and dividing by 1E-9 gives about 2000 nm.
        /// </summary>
        public Nanometer(ILength measurement)
        {
            _value = ConvertFromSystemUnit(measurement.InSystemUnits());
        }

        /// <summary>
        /// The private setter lets serializers fill the value, while the readonly getter declares
        /// that reading does not mutate the struct.
        /// </summary>
        [DataMember]
        public double Value
        {
            readonly get => _value;
            private set => _value = value;
        }

        static public string Suffix => "nm";

        string IUnitizedValue.Suffix => Suffix;

        /// <summary>
        /// Only NaN counts as invalid. Infinities, such as the result of dividing a non-zero value
        /// by zero, still pass, while 0/0 yields NaN and fails.
        /// </summary>
        public bool IsValid => !double.IsNaN(Value);

        /// <summary>
        /// Every instance reports ILength as its category, read from one shared static Type.
        /// </summary>
        public Type CategoryType => _categroyType;
        static readonly private Type _categroyType = typeof(ILength);

        /// <summary>
        /// Example: 5 nm becomes 5 * 1E-9 = 5E-9 system units.
        /// </summary>
        static public double ConvertToSystemUnit(double value)
        {
            return value * 1E-9;
        }

        /// <summary>
        /// Inverse of ConvertToSystemUnit, done by division. For example, 3E-9 system units gives
        /// about 3 nm, within floating-point rounding.
        /// </summary>
        static public double ConvertFromSystemUnit(double value)
        {
            return value / 1E-9;
        }

        /// <summary>
        /// Instance forwarders to the static conversions, for callers that hold an instance rather
        /// than the type.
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
        /// Lets a plain double stand for a nanometre count, as in Nanometer n = 250. The comparison
        /// overloads below depend on this when they cast a converted double to Nanometer.
        /// </summary>
        public static implicit operator Nanometer(double number)
        {
            return new Nanometer(number);
        }

        /// <summary>
        /// Each explicit cast goes through system units. For example, 1500 nm is 1.5E-6 system
        /// units, which Micrometer.ConvertFromSystemUnit turns into 1.5 um. Each target type
        /// applies its own scale.
        /// </summary>
        public static explicit operator Micrometer(Nanometer measurement) => new Micrometer(Micrometer.ConvertFromSystemUnit(measurement.InSystemUnits()));

        public static explicit operator Millimetre(Nanometer measurement) => new Millimetre(Millimetre.ConvertFromSystemUnit(measurement.InSystemUnits()));

        public static explicit operator Centimetre(Nanometer measurement) => new Centimetre(Centimetre.ConvertFromSystemUnit(measurement.InSystemUnits()));

        public static explicit operator Decimetre(Nanometer measurement) => new Decimetre(Decimetre.ConvertFromSystemUnit(measurement.InSystemUnits()));

        public static explicit operator Metre(Nanometer measurement) => new Metre(Metre.ConvertFromSystemUnit(measurement.InSystemUnits()));

        public static explicit operator Decametre(Nanometer measurement) => new Decametre(Decametre.ConvertFromSystemUnit(measurement.InSystemUnits()));

        public static explicit operator Hectometre(Nanometer measurement) => new Hectometre(Hectometre.ConvertFromSystemUnit(measurement.InSystemUnits()));

        public static explicit operator Kilometre(Nanometer measurement) => new Kilometre(Kilometre.ConvertFromSystemUnit(measurement.InSystemUnits()));

        public static explicit operator Thou(Nanometer measurement) => new Thou(Thou.ConvertFromSystemUnit(measurement.InSystemUnits()));

        public static explicit operator Inch(Nanometer measurement) => new Inch(Inch.ConvertFromSystemUnit(measurement.InSystemUnits()));

        public static explicit operator Foot(Nanometer measurement) => new Foot(Foot.ConvertFromSystemUnit(measurement.InSystemUnits()));

        public static explicit operator Yard(Nanometer measurement) => new Yard(Yard.ConvertFromSystemUnit(measurement.InSystemUnits()));

        public static explicit operator Mile(Nanometer measurement) => new Mile(Mile.ConvertFromSystemUnit(measurement.InSystemUnits()));

        public static explicit operator NauticalMile(Nanometer measurement) => new NauticalMile(NauticalMile.ConvertFromSystemUnit(measurement.InSystemUnits()));

        public static Nanometer operator + (Nanometer object1)
        {
            return object1;
        }

        /// <summary>
        /// Flips the sign of the stored number and keeps the unit.
        /// </summary>
        public static Nanometer operator - (Nanometer object1)
        {
            return new Nanometer(-object1.Value);
        }

        /// <summary>
        /// The bridge that every cross-unit conversion, addition and comparison in this struct
        /// relies on.
        /// </summary>
        public double InSystemUnits()
        {
            return ConvertToSystemUnit(Value);
        }

        /// <summary>
        /// Returns a fresh instance instead of changing this one, so arithmetic never alters its
        /// operands.
        /// </summary>
        public Nanometer ReassignClone(double newValue)
        {
            return new Nanometer(newValue);
        }

        public Nanometer Clone()
        {
            return new Nanometer(Value);
        }

        IUnitizedValue IUnitizedValue.ReassignClone(double newValue)
        {
            return ReassignClone(newValue);
        }

        IUnitizedValue IUnitizedValue.Clone()
        {
            return Clone();
        }

        /// <summary>
        /// The invariant culture keeps a dot as the decimal separator whatever the thread culture,
        /// for example "1.5 nm".
        /// </summary>
        public override string ToString()
        {
            return Value.ToString(CultureInfo.InvariantCulture) + " " + Suffix;
        }

        /// <summary>
        /// With 2 places the format is "#0.##", so 3.14159 prints as "3.14 nm". Zero or negative
        /// places give "#0", so 2.7 prints as "3 nm". The current culture is used here, unlike
        /// ToString().
        /// </summary>
        public string ToString(int decimalPlaces)
        {
            var format = decimalPlaces > 0 ? "#0." + new String('#', decimalPlaces) : "#0";

            return Value.ToString(format) + " " + Suffix;
        }

        /// <summary>
        /// A length addend is summed in system units and converted back, so 1 um plus 500 nm gives
        /// 1500 nm. An IAbsolute addend's raw Value is added as a plain number, so 500 nm plus 2
        /// gives 502 nm. Anything else throws ArgumentInvalidAlert. A value implementing both
        /// interfaces takes the length branch, because that check comes first.
        /// </summary>
        IUnitizedValue IUnitizedValue.Add(IUnitizedValue addend)
        {
            if(addend is ILength)
            {
                return ReassignClone(ConvertFromSystemUnit(InSystemUnits() + addend.InSystemUnits()));
            }
            else if(addend is IAbsolute)
            {
                return ReassignClone(Value + addend.Value);
            }
            else
            {
                throw new ArgumentInvalidAlert("Incompatible units.", string.Format("{0} cannot be added to {1}.", addend, this));
            }
        }

        /// <summary>
        /// Mirrors Add, with the same branch order. For example, 2 um minus 500 nm gives 1500 nm,
        /// while an IAbsolute subtrahend of 2 takes 2 from the raw count.
        /// </summary>
        IUnitizedValue IUnitizedValue.Subtract(IUnitizedValue subtrahend)
        {
            if(subtrahend is ILength)
            {
                return ReassignClone(ConvertFromSystemUnit(InSystemUnits() - subtrahend.InSystemUnits()));
            }
            else if(subtrahend is IAbsolute)
            {
                return ReassignClone(Value - subtrahend.Value);
            }
            else
            {
                throw new ArgumentInvalidAlert("Incompatible units.", string.Format("{0} cannot be subtracted from {1}.", subtrahend, this));
            }
        }

        /// <summary>
        /// Returns the typed result boxed as IUnitizedValue; the same holds for Divide below.
        /// </summary>
        IUnitizedValue IUnitizedValue.Multiply(double multiplier)
        {
            return Multiply(multiplier);
        }

        IUnitizedValue IUnitizedValue.Divide(double divisor)
        {
            return Divide(divisor);
        }

        /// <summary>
        /// Both operands are already in nanometres, so no conversion is needed.
        /// </summary>
        public Nanometer Add(Nanometer addend)
        {
            return ReassignClone(Value + addend.Value);
        }

        public Nanometer Subtract(Nanometer subtrahend)
        {
            return ReassignClone(Value - subtrahend.Value);
        }

        public Nanometer Multiply(double multiplier)
        {
            return ReassignClone(Value * multiplier);
        }

        /// <summary>
        /// Division by zero follows double rules: 5 / 0 gives infinity and 0 / 0 gives NaN, which
        /// makes IsValid false.
        /// </summary>
        public Nanometer Divide(double divisor)
        {
            return ReassignClone(Value / divisor);
        }

        /// <summary>
        /// The tolerance is applied to nanometre counts, not to system units.
        /// </summary>
        public bool Equals(double testValue)
        {
            return Precision.AlmostEqual(Value, testValue, Length.DefaultEpsilon);
        }

        public bool NotEqual(double testValue)
        {
            return !Equals(testValue);
        }

        /// <summary>
        /// Strict, with no tolerance. LessThanOrEqual adds the tolerance through Equals, so two
        /// values within epsilon count as LessThanOrEqual but not as LessThan.
        /// </summary>
        public bool LessThan(double testValue)
        {
            return Value < testValue;
        }

        public bool LessThanOrEqual(double testValue)
        {
            return LessThan(testValue) || Equals(testValue);
        }

        public bool GreaterThan(double testValue)
        {
            return Value > testValue;
        }

        public bool GreaterThanOrEqual(double testValue)
        {
            return GreaterThan(testValue) || Equals(testValue);
        }

        /// <summary>
        /// The other value is already in nanometres, so its raw Value goes straight to the tolerant
        /// comparison.
        /// </summary>
        public bool Equals(Nanometer testValue)
        {
            return Equals(testValue.Value);
        }

        public bool NotEqual(Nanometer testValue)
        {
            return !Equals(testValue);
        }

        public bool LessThan(Nanometer testValue)
        {
            return LessThan(testValue.Value);
        }

        public bool LessThanOrEqual(Nanometer testValue)
        {
            return LessThanOrEqual(testValue.Value);
        }

        public bool GreaterThan(Nanometer testValue)
        {
            return GreaterThan(testValue.Value);
        }

        public bool GreaterThanOrEqual(Nanometer testValue)
        {
            return GreaterThanOrEqual(testValue.Value);
        }

        /// <summary>
        /// Converts the other length to nanometres and then compares with the nanometre tolerance.
        /// For example, 0.5 um becomes about 500 and equals a Nanometer of 500.
        /// </summary>
        public bool Equals(ILength value)
        {
            return Equals((Nanometer)ConvertFromSystemUnit(value.InSystemUnits()));
        }

        /// <summary>
        /// The cast throws InvalidCastException unless value implements ILength, so an IAbsolute
        /// that Add accepts fails here. The remaining IUnitizedValue overloads follow the same
        /// pattern.
        /// </summary>
        public bool Equals(IUnitizedValue value)
        {
            return Equals((Nanometer)ConvertFromSystemUnit(((ILength)value).InSystemUnits()));
        }

        public bool NotEqual(IUnitizedValue value)
        {
            return !Equals((Nanometer)ConvertFromSystemUnit(((ILength)value).InSystemUnits()));
        }

        public bool LessThan(IUnitizedValue value)
        {
            return LessThan((Nanometer)ConvertFromSystemUnit(((ILength)value).InSystemUnits()));
        }

        public bool LessThanOrEqual(IUnitizedValue value)
        {
            return LessThanOrEqual((Nanometer)ConvertFromSystemUnit(((ILength)value).InSystemUnits()));
        }

        public bool GreaterThan(IUnitizedValue value)
        {
            return GreaterThan((Nanometer)ConvertFromSystemUnit(((ILength)value).InSystemUnits()));
        }

        public bool GreaterThanOrEqual(IUnitizedValue value)
        {
            return GreaterThanOrEqual((Nanometer)ConvertFromSystemUnit(((ILength)value).InSystemUnits()));
        }

        /// <summary>
        /// A non-ILength argument throws InvalidCastException. A null argument casts fine and then
        /// fails when InSystemUnits is called on it.
        /// </summary>
        public int CompareTo(object other)
        {
            return CompareTo((ILength)other);
        }

        /// <summary>
        /// Boxes this struct to reach the ILength overload, so both sides are compared in system
        /// units.
        /// </summary>
        public int CompareTo(Nanometer other)
        {
            return CompareTo((ILength)other);
        }

        /// <summary>
        /// Unlike Equals, the tolerance here applies to system-unit values. So 1 nm and 2 nm differ
        /// by only 1E-9, and whether they compare as equal depends on the size of
        /// Length.DefaultEpsilon.
        /// </summary>
        public int CompareTo(ILength other)
        {
            return Precision.CompareTo(InSystemUnits(), other.InSystemUnits(), Length.DefaultEpsilon);
        }
    }



    /// <summary>
    /// Same design as Nanometer, but it holds micrometre counts and scales by 1E-6.
    /// </summary>
    [DataContract]
    public struct Micrometer : IComparable, IUnitizedValue, ILength, IEquatable<ILength>, IComparable<ILength>, IEquatable<Micrometer>, IComparable<Micrometer>
    {
        private double _value;

        [JsonConstructor]
        public Micrometer(double value)
        {
            _value = value;
        }

        /// <summary>
        /// Example: a Nanometer of 2500 gives 2.5E-6 system units, which becomes about 2.5 um.
        /// </summary>
        public Micrometer(ILength measurement)
        {
            _value = ConvertFromSystemUnit(measurement.InSystemUnits());
        }

        [DataMember]
        public double Value
        {
            readonly get => _value;
            private set => _value = value;
        }

        static public string Suffix => "um";

        string IUnitizedValue.Suffix => Suffix;

        public bool IsValid => !double.IsNaN(Value);

        public Type CategoryType => _categroyType;
        static readonly private Type _categroyType = typeof(ILength);

        /// <summary>
        /// Example: 4 um becomes 4 * 1E-6 = 4E-6 system units.
        /// </summary>
        static public double ConvertToSystemUnit(double value)
        {
            return value * 1E-6;
        }

        static public double ConvertFromSystemUnit(double value)
        {
            return value / 1E-6;
        }

        public double ConvertToSystemUnitFromInstance(double value)
        {
            return ConvertToSystemUnit(value);
        }

        public double ConvertFromSystemUnitFromInstance(double value)
        {
            return ConvertFromSystemUnit(value);
        }

        public static implicit operator Micrometer(double number)
        {
            return new Micrometer(number);
        }

        /// <summary>
        /// For example, 1.5 um is 1.5E-6 system units, and Nanometer.ConvertFromSystemUnit turns
        /// that into about 1500 nm.
        /// </summary>
        public static explicit operator Nanometer(Micrometer measurement) => new Nanometer(Nanometer.ConvertFromSystemUnit(measurement.InSystemUnits()));
        
        public static explicit operator Millimetre(Micrometer measurement) => new Millimetre(Millimetre.ConvertFromSystemUnit(measurement.InSystemUnits()));

        public static explicit operator Centimetre(Micrometer measurement) => new Centimetre(Centimetre.ConvertFromSystemUnit(measurement.InSystemUnits()));

        public static explicit operator Decimetre(Micrometer measurement) => new Decimetre(Decimetre.ConvertFromSystemUnit(measurement.InSystemUnits()));

        public static explicit operator Metre(Micrometer measurement) => new Metre(Metre.ConvertFromSystemUnit(measurement.InSystemUnits()));

        public static explicit operator Decametre(Micrometer measurement) => new Decametre(Decametre.ConvertFromSystemUnit(measurement.InSystemUnits()));

        public static explicit operator Hectometre(Micrometer measurement) => new Hectometre(Hectometre.ConvertFromSystemUnit(measurement.InSystemUnits()));

        public static explicit operator Kilometre(Micrometer measurement) => new Kilometre(Kilometre.ConvertFromSystemUnit(measurement.InSystemUnits()));

        public static explicit operator Thou(Micrometer measurement) => new Thou(Thou.ConvertFromSystemUnit(measurement.InSystemUnits()));

        public static explicit operator Inch(Micrometer measurement) => new Inch(Inch.ConvertFromSystemUnit(measurement.InSystemUnits()));

        public static explicit operator Foot(Micrometer measurement) => new Foot(Foot.ConvertFromSystemUnit(measurement.InSystemUnits()));

        public static explicit operator Yard(Micrometer measurement) => new Yard(Yard.ConvertFromSystemUnit(measurement.InSystemUnits()));

        public static explicit operator Mile(Micrometer measurement) => new Mile(Mile.ConvertFromSystemUnit(measurement.InSystemUnits()));

        public static explicit operator NauticalMile(Micrometer measurement) => new NauticalMile(NauticalMile.ConvertFromSystemUnit(measurement.InSystemUnits()));

        public static Micrometer operator + (Micrometer object1)
        {
            return object1;
        }

        public static Micrometer operator - (Micrometer object1)
        {
            return new Micrometer(-object1.Value);
        }

        public double InSystemUnits()
        {
            return ConvertToSystemUnit(Value);
        }

        public Micrometer ReassignClone(double newValue)
        {
            return new Micrometer(newValue);
        }

        public Micrometer Clone()
        {
            return new Micrometer(Value);
        }

        IUnitizedValue IUnitizedValue.ReassignClone(double newValue)
        {
            return ReassignClone(newValue);
        }

        IUnitizedValue IUnitizedValue.Clone()
        {
            return Clone();
        }

        public override string ToString()
        {
            return Value.ToString(CultureInfo.InvariantCulture) + " " + Suffix;
        }

        /// <summary>
        /// With 3 places the format is "#0.###", so 0.12345 prints as "0.123 um", using the current
        /// culture.
        /// </summary>
        public string ToString(int decimalPlaces)
        {
            var format = decimalPlaces > 0 ? "#0." + new String('#', decimalPlaces) : "#0";

            return Value.ToString(format) + " " + Suffix;
        }

        /// <summary>
        /// Same branches as in Nanometer: 1 um plus 500 nm gives 1.5 um, while an IAbsolute of 2
        /// adds 2 to the raw count.
        /// </summary>
        IUnitizedValue IUnitizedValue.Add(IUnitizedValue addend)
        {
            if(addend is ILength)
            {
                return ReassignClone(ConvertFromSystemUnit(InSystemUnits() + addend.InSystemUnits()));
            }
            else if(addend is IAbsolute)
            {
                return ReassignClone(Value + addend.Value);
            }
            else
            {
                throw new ArgumentInvalidAlert("Incompatible units.", string.Format("{0} cannot be added to {1}.", addend, this));
            }
        }

        /// <summary>
        /// Subtracting 500 nm from 2 um gives 1.5 um through system units.
        /// </summary>
        IUnitizedValue IUnitizedValue.Subtract(IUnitizedValue subtrahend)
        {
            if(subtrahend is ILength)
            {
                return ReassignClone(ConvertFromSystemUnit(InSystemUnits() - subtrahend.InSystemUnits()));
            }
            else if(subtrahend is IAbsolute)
            {
                return ReassignClone(Value - subtrahend.Value);
            }
            else
            {
                throw new ArgumentInvalidAlert("Incompatible units.", string.Format("{0} cannot be subtracted from {1}.", subtrahend, this));
            }
        }

        IUnitizedValue IUnitizedValue.Multiply(double multiplier)
        {
            return Multiply(multiplier);
        }

        IUnitizedValue IUnitizedValue.Divide(double divisor)
        {
            return Divide(divisor);
        }

        public Micrometer Add(Micrometer addend)
        {
            return ReassignClone(Value + addend.Value);
        }

        public Micrometer Subtract(Micrometer subtrahend)
        {
            return ReassignClone(Value - subtrahend.Value);
        }

        public Micrometer Multiply(double multiplier)
        {
            return ReassignClone(Value * multiplier);
        }

        /// <summary>
        /// Divide by zero again gives infinity, or NaN for 0/0.
        /// </summary>
        public Micrometer Divide(double divisor)
        {
            return ReassignClone(Value / divisor);
        }

        /// <summary>
        /// The tolerance is applied to micrometre counts, so the same epsilon is looser in absolute
        /// length than it is for Nanometer.
        /// </summary>
        public bool Equals(double testValue)
        {
            return Precision.AlmostEqual(Value, testValue, Length.DefaultEpsilon);
        }

        public bool NotEqual(double testValue)
        {
            return !Equals(testValue);
        }

        /// <summary>
        /// Strict comparison; only the OrEqual variants add the tolerance.
        /// </summary>
        public bool LessThan(double testValue)
        {
            return Value < testValue;
        }

        public bool LessThanOrEqual(double testValue)
        {
            return LessThan(testValue) || Equals(testValue);
        }

        public bool GreaterThan(double testValue)
        {
            return Value > testValue;
        }

        public bool GreaterThanOrEqual(double testValue)
        {
            return GreaterThan(testValue) || Equals(testValue);
        }

        public bool Equals(Micrometer testValue)
        {
            return Equals(testValue.Value);
        }

        public bool NotEqual(Micrometer testValue)
        {
            return !Equals(testValue);
        }

        public bool LessThan(Micrometer testValue)
        {
            return LessThan(testValue.Value);
        }

        public bool LessThanOrEqual(Micrometer testValue)
        {
            return LessThanOrEqual(testValue.Value);
        }

        public bool GreaterThan(Micrometer testValue)
        {
            return GreaterThan(testValue.Value);
        }

        public bool GreaterThanOrEqual(Micrometer testValue)
        {
            return GreaterThanOrEqual(testValue.Value);
        }

        /// <summary>
        /// For example, 750 nm converts to about 0.75 um before the tolerant comparison.
        /// </summary>
        public bool Equals(ILength value)
        {
            return Equals((Micrometer)ConvertFromSystemUnit(value.InSystemUnits()));
        }

        public bool Equals(IUnitizedValue value)
        {
            return Equals((Micrometer)ConvertFromSystemUnit(((ILength)value).InSystemUnits()));
        }

        public bool NotEqual(IUnitizedValue value)
        {
            return !Equals((Micrometer)ConvertFromSystemUnit(((ILength)value).InSystemUnits()));
        }

        public bool LessThan(IUnitizedValue value)
        {
            return LessThan((Micrometer)ConvertFromSystemUnit(((ILength)value).InSystemUnits()));
        }

        public bool LessThanOrEqual(IUnitizedValue value)
        {
            return LessThanOrEqual((Micrometer)ConvertFromSystemUnit(((ILength)value).InSystemUnits()));
        }

        public bool GreaterThan(IUnitizedValue value)
        {
            return GreaterThan((Micrometer)ConvertFromSystemUnit(((ILength)value).InSystemUnits()));
        }

        public bool GreaterThanOrEqual(IUnitizedValue value)
        {
            return GreaterThanOrEqual((Micrometer)ConvertFromSystemUnit(((ILength)value).InSystemUnits()));
        }

        /// <summary>
        /// Throws InvalidCastException for non-length objects, and fails on null when InSystemUnits
        /// is called.
        /// </summary>
        public int CompareTo(object other)
        {
            return CompareTo((ILength)other);
        }

        public int CompareTo(Micrometer other)
        {
            return CompareTo((ILength)other);
        }

        /// <summary>
        /// Compares in system units with the same epsilon that Nanometer uses, so mixed-unit
        /// orderings line up between the two types.
        /// </summary>
        public int CompareTo(ILength other)
        {
            return Precision.CompareTo(InSystemUnits(), other.InSystemUnits(), Length.DefaultEpsilon);
        }
    }

}
