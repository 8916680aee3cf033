/*
 * Holds a density in kilograms per cubic metre as one double. This unit is the system unit:
 * ConvertToSystemUnit and ConvertFromSystemUnit return their input unchanged, so Value and
 * InSystemUnits() always match. Casts to other density structs pass this value to the target's
 * ConvertFromSystemUnit. The IUnitizedValue methods accept any density or IAbsolute value by
 * reading its system-unit value. The struct overrides Equals(object) and defines operators for
 * arithmetic, equality and ordering. Equality uses MathNet near-equality with
 * Density.DefaultEpsilon, while the ordering operators and LessThan and GreaterThan compare raw
 * values.
 */
using Newtonsoft.Json;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Runtime.Serialization;
using RENDALOR.Units;
using RENDALOR.Units.Absolute;

namespace Measurement.Units.Density2
{
	/// <summary>
	/// Under the data contract only members marked DataMember are persisted, so Value is the single
	/// serialized member.
	/// </summary>
	[DataContract()]
    public struct KilogramPerCubicMetre :
        IDensity,
        IComparable,
        IUnitizedValue,
        IEquatable<IDensity>,
        IComparable<IDensity>,
        IEquatable<KilogramPerCubicMetre>,
        IComparable<KilogramPerCubicMetre>
    {
		/// <summary>
		/// Backing field for Value. default(KilogramPerCubicMetre) holds zero, a valid reading of 0
		/// kg/m3.
		/// </summary>
		[SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "<Pending>")]
		private double _value;

        /// <summary>
        /// Json.NET builds instances through this constructor, and the number is stored as kg/m3
        /// without conversion.
        /// </summary>
        [JsonConstructor]
        public KilogramPerCubicMetre(double value) { this._value = value; }

        /// <summary>
        /// Any density converts through its system-unit value, which this unit keeps as it is. For
        /// example, 2.5 kg/dm3 gives 2500 system units and so 2500 kg/m3.
        /// </summary>
        public KilogramPerCubicMetre(IDensity measurement) { _value = ConvertFromSystemUnit(measurement.InSystemUnits()); }

		/// <summary>
		/// The private setter leaves the value writable for the data-contract serializer but
		/// read-only to callers.
		/// </summary>
		[DataMember()]
		public double Value { readonly get => _value; private set => _value = value; }

		public static string Suffix => "kg/m3";

		string IUnitizedValue.Suffix => Suffix;

        /// <summary>
        /// Only NaN counts as invalid. Infinities from dividing a nonzero value by zero still pass.
        /// </summary>
        public bool IsValid => !Double.IsNaN(Value);


        public Type CategoryType { get { return _categroyType; } }

        private static readonly Type _categroyType = typeof(IDensity);

        /// <summary>
        /// Both conversions are the identity, so 1200 kg/m3 is 1200 system units. Other density
        /// types scale their values to and from this number.
        /// </summary>
        public static double ConvertToSystemUnit(double value)
        {
            return value;
        }
        public static double ConvertFromSystemUnit(double value)
        {
            return value;
        }

        public double ConvertToSystemUnitFromInstance(double value) => ConvertToSystemUnit(value);

		public double ConvertFromSystemUnitFromInstance(double value) => ConvertFromSystemUnit(value);

		/// <summary>
		/// The number is read as kg/m3 as it stands. The IUnitizedValue comparisons below use this
		/// cast after converting.
		/// </summary>
		public static implicit operator KilogramPerCubicMetre(double number)
        {
            return new KilogramPerCubicMetre(number);
        }

/// <summary>
/// The cast function for conversion to KilogramPerCubicDecimetre.
/// </summary>
/// <param name="measurement">
/// The KilogramPerCubicMetre.
/// </param>
/// <returns>
/// A KilogramPerCubicDecimetre.
/// </returns>
public static explicit operator KilogramPerCubicDecimetre(KilogramPerCubicMetre measurement)
{
    // Example: 1200 kg/m3 stays 1200 in system units, and KilogramPerCubicDecimetre divides that
    // by 1000, giving 1.2 kg/dm3. The other casts follow the same path through their target's
    // ConvertFromSystemUnit.
    return new KilogramPerCubicDecimetre(KilogramPerCubicDecimetre.ConvertFromSystemUnit(measurement.InSystemUnits()));
}

/// <summary>
/// The cast function for conversion to KilogramPerLitre.
/// </summary>
/// <param name="measurement">
/// The KilogramPerCubicMetre.
/// </param>
/// <returns>
/// A KilogramPerLitre.
/// </returns>
public static explicit operator KilogramPerLitre(KilogramPerCubicMetre measurement)
{
    return new KilogramPerLitre(KilogramPerLitre.ConvertFromSystemUnit(measurement.InSystemUnits()));
}

/// <summary>
/// The cast function for conversion to GramPerMillilitre.
/// </summary>
/// <param name="measurement">
/// The KilogramPerCubicMetre.
/// </param>
/// <returns>
/// A GramPerMillilitre.
/// </returns>
public static explicit operator GramPerMillilitre(KilogramPerCubicMetre measurement)
{
    return new GramPerMillilitre(GramPerMillilitre.ConvertFromSystemUnit(measurement.InSystemUnits()));
}

/// <summary>
/// The cast function for conversion to GramPerCubicCentimetre.
/// </summary>
/// <param name="measurement">
/// The KilogramPerCubicMetre.
/// </param>
/// <returns>
/// A GramPerCubicCentimetre.
/// </returns>
public static explicit operator GramPerCubicCentimetre(KilogramPerCubicMetre measurement)
{
    return new GramPerCubicCentimetre(GramPerCubicCentimetre.ConvertFromSystemUnit(measurement.InSystemUnits()));
}

/// <summary>
/// The cast function for conversion to TonnePerCubicMetre.
/// </summary>
/// <param name="measurement">
/// The KilogramPerCubicMetre.
/// </param>
/// <returns>
/// A TonnePerCubicMetre.
/// </returns>
public static explicit operator TonnePerCubicMetre(KilogramPerCubicMetre measurement)
{
    return new TonnePerCubicMetre(TonnePerCubicMetre.ConvertFromSystemUnit(measurement.InSystemUnits()));
}

		public static KilogramPerCubicMetre operator +(KilogramPerCubicMetre object1) => object1;

		public static KilogramPerCubicMetre operator -(KilogramPerCubicMetre object1) => new(-object1.Value);

		/// <summary>
		/// Both operands share this unit, so their Values combine directly. Values in other units
		/// go through IUnitizedValue.Add or Subtract instead.
		/// </summary>
		public static KilogramPerCubicMetre operator +(KilogramPerCubicMetre object1, KilogramPerCubicMetre object2) => new KilogramPerCubicMetre(object1.Value + object2.Value);

		public static KilogramPerCubicMetre operator -(KilogramPerCubicMetre object1, KilogramPerCubicMetre object2) => new KilogramPerCubicMetre(object1.Value - object2.Value);

		public static KilogramPerCubicMetre operator *(KilogramPerCubicMetre object1, double object2) => new(object1.Value * object2);

		/// <summary>
		/// Division follows double rules. A zero divisor gives infinity for a nonzero Value and
		/// NaN, which makes IsValid false, for zero.
		/// </summary>
		public static KilogramPerCubicMetre operator /(KilogramPerCubicMetre object1, double object2) => new(object1.Value / object2);

        /// <summary>
        /// Any IDensity can compare equal through Equals(IDensity) and its conversion to kg/m3.
        /// Other objects, and null, return false.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is not IDensity other)
                return false;

            return Equals(other);
        }

        public override int GetHashCode() => Value.GetHashCode();

		/// <summary>
		/// Equality uses the epsilon test on Value, so two readings that differ only by a small
		/// rounding error compare equal.
		/// </summary>
		public static bool operator ==(KilogramPerCubicMetre object1, KilogramPerCubicMetre object2) => MathNet.Numerics.Precision.AlmostEqual(object1.Value, object2.Value, Density.DefaultEpsilon);

		public static bool operator !=(KilogramPerCubicMetre object1, KilogramPerCubicMetre object2) => !(object1 == object2);

		/// <summary>
		/// The ordering operators compare Value exactly with no epsilon. LessThanOrEqual and
		/// GreaterThanOrEqual further down also accept values within the epsilon.
		/// </summary>
		public static bool operator >(KilogramPerCubicMetre object1, KilogramPerCubicMetre object2) => object1.Value > object2.Value;

		public static bool operator >=(KilogramPerCubicMetre object1, KilogramPerCubicMetre object2) => object1.Value >= object2.Value;

		public static bool operator <(KilogramPerCubicMetre object1, KilogramPerCubicMetre object2) => object1.Value < object2.Value;

		public static bool operator <=(KilogramPerCubicMetre object1, KilogramPerCubicMetre object2) => object1.Value <= object2.Value;

/// <summary>
/// Equal to Value, since the conversion is the identity. Other densities compare and combine
/// against this number.
/// </summary>
public double InSystemUnits() { return ConvertToSystemUnit(Value); }

public KilogramPerCubicMetre ReassignClone(double newValue) => new(newValue);

public KilogramPerCubicMetre Clone() => new KilogramPerCubicMetre(Value);

IUnitizedValue IUnitizedValue.ReassignClone(double newValue) => (IUnitizedValue)ReassignClone(newValue);

IUnitizedValue IUnitizedValue.Clone() => (IUnitizedValue)Clone();

public override string ToString() { return Value.ToString(CultureInfo.InvariantCulture) + " " + Suffix; }

public string ToString(int decimalPlaces)
{
    // '#' drops trailing zeros, so decimalPlaces is a maximum. With 3 the pattern is #0.###, and
    // 1500.25 prints as 1500.25. Zero or a negative number rounds to a whole number. This overload
    // uses the current culture, unlike ToString().
    var ds = decimalPlaces > 0 ? "#0." + new string('#', decimalPlaces) : "#0";
    return Value.ToString(ds) + " " + Suffix;
}

/// <summary>
/// A density is read in system units and added straight to Value, because this unit is the system
/// unit. For example, 1200 kg/m3 plus 0.3 kg/dm3 is 1200 + 300 = 1500 kg/m3. IAbsolute values take
/// the full round trip, which gives the same numbers here. Any other unit throws
/// ArgumentInvalidAlert.
/// </summary>
IUnitizedValue IUnitizedValue.Add(IUnitizedValue addend)
{
    if (addend is IDensity)
        return (IUnitizedValue)ReassignClone(Value + ConvertFromSystemUnit(addend.InSystemUnits()));
    if (addend is IAbsolute)
        return (IUnitizedValue)ReassignClone(ConvertFromSystemUnit(InSystemUnits() + addend.InSystemUnits()));
    throw new RENDALOR.Alerts.ArgumentInvalidAlert("Incompatible units.", $"{addend} cannot be added to {this}.");
}

/// <summary>
/// Works like Add but subtracts, so the result is always in kg/m3.
/// </summary>
IUnitizedValue IUnitizedValue.Subtract(IUnitizedValue subtrahend)
{
	if (subtrahend is IDensity)
		return (IUnitizedValue)ReassignClone(Value - ConvertFromSystemUnit(subtrahend.InSystemUnits()));
	if (subtrahend is IAbsolute)
		return (IUnitizedValue)ReassignClone(ConvertFromSystemUnit(InSystemUnits() - subtrahend.InSystemUnits()));
	throw new RENDALOR.Alerts.ArgumentInvalidAlert("Incompatible units.", $"{subtrahend} cannot be subtracted from {this}.");
}

IUnitizedValue IUnitizedValue.Multiply(double multiplier) => (IUnitizedValue)Multiply(multiplier);

IUnitizedValue IUnitizedValue.Divide(double divisor) => (IUnitizedValue)Divide(divisor);

public KilogramPerCubicMetre Add(KilogramPerCubicMetre addend) => ReassignClone(Value + addend.Value);

public KilogramPerCubicMetre Subtract(KilogramPerCubicMetre subtrahend) => ReassignClone(Value - subtrahend.Value);

/// <summary>
/// The interface versions of Multiply and Divide call these, so scaling gives the same result
/// either way and always returns a new instance.
/// </summary>
public KilogramPerCubicMetre Multiply(double multiplier) => ReassignClone(Value * multiplier);

public KilogramPerCubicMetre Divide(double divisor) => ReassignClone(Value / divisor);

		/// <summary>
		/// Determines whether underlying value is almost equal (according to an epsilon comparison) to the supplied double.
		/// </summary>
		/// <param name="testValue">
		/// The test Value.
		/// </param>
		/// <returns>
		/// The <see cref="bool"/>.
		/// </returns>
		public bool Equals(double testValue)
		{
			// Value is already in system units, so this test and CompareTo apply
			// Density.DefaultEpsilon on the same scale.
			return MathNet.Numerics.Precision.AlmostEqual(Value, testValue, Density.DefaultEpsilon);
		}

		public bool NotEqual(double testValue)
		{
			return !Equals(testValue);
		}

		public bool LessThan(double testValue)
		{
			return Value < testValue;
		}

		public bool LessThanOrEqual(double testValue)
		{
			// A value just above testValue but within the epsilon still passes, through the Equals
			// check.
			if (LessThan(testValue)) return true;
			return Equals(testValue);
		}

		public bool GreaterThan(double testValue)
		{
			return Value > testValue;
		}

		public bool GreaterThanOrEqual(double testValue)
		{
			// A value just below testValue but within the epsilon still passes, through the Equals
			// check.
			if (GreaterThan(testValue)) return true;
			return Equals(testValue);
		}


		/// <summary>
		/// Determines whether underlying value is almost equal (according to an epsilon comparison) to the supplied KilogramPerCubicMetre.
		/// </summary>
		/// <param name="testValue">
		/// The test Value.
		/// </param>
		/// <returns>
		/// The <see cref="bool"/>.
		/// </returns>
		public bool Equals(KilogramPerCubicMetre testValue)
		{
			return Equals(testValue.Value);
		}

		public bool NotEqual(KilogramPerCubicMetre testValue)
		{
			return !Equals(testValue);
		}

		public bool LessThan(KilogramPerCubicMetre testValue)
		{
			return LessThan(testValue.Value);
		}
		
		public bool LessThanOrEqual(KilogramPerCubicMetre testValue)
		{
			return LessThanOrEqual(testValue.Value);
		}

		public bool GreaterThan(KilogramPerCubicMetre testValue)
		{
			return GreaterThan(testValue.Value);
		}

		public bool GreaterThanOrEqual(KilogramPerCubicMetre testValue)
		{
			return GreaterThanOrEqual(testValue.Value);
		}	

		/// <summary>
		/// Converts the other density into kg/m3 first, so 0.5 kg/dm3 tests against 500.
		/// </summary>
		public bool Equals(IDensity value) => Equals(ConvertFromSystemUnit(value.InSystemUnits()));

		/// <summary>
		/// The argument must be an IDensity, or the cast throws InvalidCastException. The converted
		/// number goes through the implicit double cast. The comparison overloads below follow the
		/// same rule.
		/// </summary>
		public bool Equals(IUnitizedValue value) => Equals((KilogramPerCubicMetre)ConvertFromSystemUnit(((IDensity)value).InSystemUnits()));

		public bool NotEqual(IUnitizedValue value) => !Equals((KilogramPerCubicMetre)ConvertFromSystemUnit(((IDensity)value).InSystemUnits()));

		public bool LessThan(IUnitizedValue value) => LessThan((KilogramPerCubicMetre)ConvertFromSystemUnit(((IDensity)value).InSystemUnits()));

		public bool LessThanOrEqual(IUnitizedValue value) => LessThanOrEqual((KilogramPerCubicMetre)ConvertFromSystemUnit(((IDensity)value).InSystemUnits()));

		public bool GreaterThan(IUnitizedValue value) => GreaterThan((KilogramPerCubicMetre)ConvertFromSystemUnit(((IDensity)value).InSystemUnits()));

		public bool GreaterThanOrEqual(IUnitizedValue value) => GreaterThanOrEqual((KilogramPerCubicMetre)ConvertFromSystemUnit(((IDensity)value).InSystemUnits()));


		/// <summary>
		/// A non-density object makes the cast throw InvalidCastException.
		/// </summary>
		public int CompareTo(object other) => CompareTo((IDensity)other);

		public int CompareTo(KilogramPerCubicMetre other) => CompareTo((IDensity)other);

		/// <summary>
		/// Orders by system-unit values with MathNet's epsilon-aware comparison and returns 0 for
		/// values within the epsilon, so any density unit can be ordered against kg/m3.
		/// </summary>
		public int CompareTo(IDensity other) => MathNet.Numerics.Precision.CompareTo(InSystemUnits(), other.InSystemUnits(), Density.DefaultEpsilon);
	}
}
