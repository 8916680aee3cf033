/*
 * Holds a density in kilograms per cubic decimetre as one double and converts through a shared
 * system unit: ConvertToSystemUnit multiplies by 1000 and ConvertFromSystemUnit divides by 1000.
 * Constructors from IDensity, the explicit casts and the IUnitizedValue Add and Subtract first
 * read the other value in system units, then convert the result into the target unit. Arithmetic
 * between two kg/dm3 values and the LessThan and GreaterThan checks work on Value directly.
 * Equality uses MathNet near-equality with Density.DefaultEpsilon. Arithmetic returns a new
 * instance and never changes Value in place.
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
	/// Under the data contract only members marked DataMember are written, so the Value property is
	/// the single persisted member; the backing field itself is not marked.
	/// </summary>
	[DataContract()]
    public struct KilogramPerCubicDecimetre :
        IDensity,
        IComparable,
        IUnitizedValue,
        IEquatable<KilogramPerCubicDecimetre>,
        IEquatable<IDensity>,
        IComparable<KilogramPerCubicDecimetre>,
        IComparable<IDensity>
    {
		/// <summary>
		/// Backing field for Value. In default(KilogramPerCubicDecimetre) it is zero, which reads
		/// as a valid 0 kg/dm3.
		/// </summary>
		[SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "<Pending>")]
		private double _value;

        /// <summary>
        /// Json.NET builds instances through this constructor and matches the JSON value to the
        /// parameter. The number is stored as kg/dm3 with no conversion.
        /// </summary>
        [JsonConstructor]
        public KilogramPerCubicDecimetre(double value) { this._value = value; }

        /// <summary>
        /// Reads any density through its system-unit value. For example, a KilogramPerCubicMetre of
        /// 2500 gives 2500 system units, and dividing by 1000 gives 2.5 kg/dm3.
        /// </summary>
        public KilogramPerCubicDecimetre(IDensity measurement) { _value = ConvertFromSystemUnit(measurement.InSystemUnits()); }

		/// <summary>
		/// The private setter lets the data-contract serializer write the value while callers can
		/// only read it.
		/// </summary>
		[DataMember()]
		public double Value { readonly get => _value; private set => _value = value; }

		public static string Suffix => "kg/dm3";

		string IUnitizedValue.Suffix => Suffix;

        /// <summary>
        /// Only NaN counts as invalid. Dividing a nonzero value by zero gives infinity, which still
        /// passes, while 0 divided by 0 gives NaN.
        /// </summary>
        public bool IsValid => !Double.IsNaN(Value);


        public Type CategoryType { get { return _categroyType; } }

        private static readonly Type _categroyType = typeof(IDensity);

        /// <summary>
        /// The system unit is the one KilogramPerCubicMetre stores unchanged, so 1.2 kg/dm3 becomes
        /// 1200 here. ConvertFromSystemUnit is the exact inverse.
        /// </summary>
        public static double ConvertToSystemUnit(double value)
        {
            return value * 1000;
        }
        public static double ConvertFromSystemUnit(double value)
        {
            return value / 1000;
        }

        public double ConvertToSystemUnitFromInstance(double value) => ConvertToSystemUnit(value);

		public double ConvertFromSystemUnitFromInstance(double value) => ConvertFromSystemUnit(value);

		/// <summary>
		/// The number is taken as kg/dm3 as it stands, so assigning 1000 yields 1000 kg/dm3. The
		/// IUnitizedValue comparisons below rely on this cast after converting out of system units.
		/// </summary>
		public static implicit operator KilogramPerCubicDecimetre(double number)
        {
            return new KilogramPerCubicDecimetre(number);
        }

/// <summary>
/// The cast function for conversion to KilogramPerCubicMetre.
/// </summary>
/// <param name="measurement">
/// The KilogramPerCubicDecimetre.
/// </param>
/// <returns>
/// A KilogramPerCubicMetre.
/// </returns>
public static explicit operator KilogramPerCubicMetre(KilogramPerCubicDecimetre measurement)
{
    // Example: 1.2 kg/dm3 becomes 1200 system units, and
    // KilogramPerCubicMetre.ConvertFromSystemUnit returns 1200 unchanged. Each of the casts below
    // follows this path with its target's own ConvertFromSystemUnit.
    return new KilogramPerCubicMetre(KilogramPerCubicMetre.ConvertFromSystemUnit(measurement.InSystemUnits()));
}

/// <summary>
/// The cast function for conversion to KilogramPerLitre.
/// </summary>
/// <param name="measurement">
/// The KilogramPerCubicDecimetre.
/// </param>
/// <returns>
/// A KilogramPerLitre.
/// </returns>
public static explicit operator KilogramPerLitre(KilogramPerCubicDecimetre measurement)
{
    return new KilogramPerLitre(KilogramPerLitre.ConvertFromSystemUnit(measurement.InSystemUnits()));
}

/// <summary>
/// The cast function for conversion to GramPerMillilitre.
/// </summary>
/// <param name="measurement">
/// The KilogramPerCubicDecimetre.
/// </param>
/// <returns>
/// A GramPerMillilitre.
/// </returns>
public static explicit operator GramPerMillilitre(KilogramPerCubicDecimetre measurement)
{
    return new GramPerMillilitre(GramPerMillilitre.ConvertFromSystemUnit(measurement.InSystemUnits()));
}

/// <summary>
/// The cast function for conversion to GramPerCubicCentimetre.
/// </summary>
/// <param name="measurement">
/// The KilogramPerCubicDecimetre.
/// </param>
/// <returns>
/// A GramPerCubicCentimetre.
/// </returns>
public static explicit operator GramPerCubicCentimetre(KilogramPerCubicDecimetre measurement)
{
    return new GramPerCubicCentimetre(GramPerCubicCentimetre.ConvertFromSystemUnit(measurement.InSystemUnits()));
}

/// <summary>
/// The cast function for conversion to TonnePerCubicMetre.
/// </summary>
/// <param name="measurement">
/// The KilogramPerCubicDecimetre.
/// </param>
/// <returns>
/// A TonnePerCubicMetre.
/// </returns>
public static explicit operator TonnePerCubicMetre(KilogramPerCubicDecimetre measurement)
{
    return new TonnePerCubicMetre(TonnePerCubicMetre.ConvertFromSystemUnit(measurement.InSystemUnits()));
}

		public static KilogramPerCubicDecimetre operator +(KilogramPerCubicDecimetre object1) => object1;

		public static KilogramPerCubicDecimetre operator -(KilogramPerCubicDecimetre object1) => new(-object1.Value);

/// <summary>
/// Other densities are combined with and compared against this value, so it must stay consistent
/// with ConvertToSystemUnit.
/// </summary>
public double InSystemUnits() { return ConvertToSystemUnit(Value); }

public KilogramPerCubicDecimetre ReassignClone(double newValue) => new(newValue);

public KilogramPerCubicDecimetre Clone() => new KilogramPerCubicDecimetre(Value);

IUnitizedValue IUnitizedValue.ReassignClone(double newValue) => (IUnitizedValue)ReassignClone(newValue);

IUnitizedValue IUnitizedValue.Clone() => (IUnitizedValue)Clone();

public override string ToString() { return Value.ToString(CultureInfo.InvariantCulture) + " " + Suffix; }

public string ToString(int decimalPlaces)
{
    // Because '#' drops trailing zeros, decimalPlaces is only an upper bound on the digits shown.
    // With 2 the pattern is #0.## and 1.5 prints as 1.5. Zero or a negative number gives #0, which
    // rounds to a whole number. Unlike ToString(), this overload formats with the current culture.
    var ds = decimalPlaces > 0 ? "#0." + new string('#', decimalPlaces) : "#0";
    return Value.ToString(ds) + " " + Suffix;
}

/// <summary>
/// Densities and IAbsolute values are summed in system units and converted back. For example, 1
/// kg/dm3 plus 500 kg/m3 is 1000 + 500 = 1500, returned as 1.5 kg/dm3. Any other unit throws
/// ArgumentInvalidAlert.
/// </summary>
IUnitizedValue IUnitizedValue.Add(IUnitizedValue addend)
{
    if (addend is IDensity)
        return (IUnitizedValue)ReassignClone(ConvertFromSystemUnit(InSystemUnits() + addend.InSystemUnits()));
    if (addend is IAbsolute)
        return (IUnitizedValue)ReassignClone(ConvertFromSystemUnit(InSystemUnits() + addend.InSystemUnits()));
    throw new RENDALOR.Alerts.ArgumentInvalidAlert("Incompatible units.", $"{addend} cannot be added to {this}.");
}

/// <summary>
/// Works like Add but subtracts, so the result is always in kg/dm3 whatever the subtrahend's unit.
/// </summary>
IUnitizedValue IUnitizedValue.Subtract(IUnitizedValue subtrahend)
{
	if (subtrahend is IDensity)
		return (IUnitizedValue)ReassignClone(ConvertFromSystemUnit(InSystemUnits() - subtrahend.InSystemUnits()));
	if (subtrahend is IAbsolute)
		return (IUnitizedValue)ReassignClone(ConvertFromSystemUnit(InSystemUnits() - subtrahend.InSystemUnits()));
	throw new RENDALOR.Alerts.ArgumentInvalidAlert("Incompatible units.", $"{subtrahend} cannot be subtracted from {this}.");
}

IUnitizedValue IUnitizedValue.Multiply(double multiplier) => (IUnitizedValue)Multiply(multiplier);

IUnitizedValue IUnitizedValue.Divide(double divisor) => (IUnitizedValue)Divide(divisor);

/// <summary>
/// Both operands share this unit, so their raw Values are combined without the system-unit round
/// trip.
/// </summary>
public KilogramPerCubicDecimetre Add(KilogramPerCubicDecimetre addend) => ReassignClone(Value + addend.Value);

public KilogramPerCubicDecimetre Subtract(KilogramPerCubicDecimetre subtrahend) => ReassignClone(Value - subtrahend.Value);

public KilogramPerCubicDecimetre Multiply(double multiplier) => ReassignClone(Value * multiplier);

public KilogramPerCubicDecimetre Divide(double divisor) => ReassignClone(Value / divisor);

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
			// This test works on Value in kg/dm3, while CompareTo works on system-unit values.
			// Density.DefaultEpsilon is therefore applied on different scales by the two.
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
			// A value just above testValue but within the epsilon still counts as less-or-equal,
			// because the Equals check follows.
			if (LessThan(testValue)) return true;
			return Equals(testValue);
		}

		public bool GreaterThan(double testValue)
		{
			return Value > testValue;
		}

		public bool GreaterThanOrEqual(double testValue)
		{
			if (GreaterThan(testValue)) return true;
			return Equals(testValue);
		}


		/// <summary>
		/// Determines whether underlying value is almost equal (according to an epsilon comparison) to the supplied KilogramPerCubicDecimetre.
		/// </summary>
		/// <param name="testValue">
		/// The test Value.
		/// </param>
		/// <returns>
		/// The <see cref="bool"/>.
		/// </returns>
		public bool Equals(KilogramPerCubicDecimetre testValue)
		{
			return Equals(testValue.Value);
		}

		public bool NotEqual(KilogramPerCubicDecimetre testValue)
		{
			return !Equals(testValue);
		}

		public bool LessThan(KilogramPerCubicDecimetre testValue)
		{
			return LessThan(testValue.Value);
		}
		
		public bool LessThanOrEqual(KilogramPerCubicDecimetre testValue)
		{
			return LessThanOrEqual(testValue.Value);
		}

		public bool GreaterThan(KilogramPerCubicDecimetre testValue)
		{
			return GreaterThan(testValue.Value);
		}

		public bool GreaterThanOrEqual(KilogramPerCubicDecimetre testValue)
		{
			return GreaterThanOrEqual(testValue.Value);
		}	

		/// <summary>
		/// Brings the other density into kg/dm3 before the epsilon test, so 500 kg/m3 tests against
		/// 0.5.
		/// </summary>
		public bool Equals(IDensity value) => Equals(ConvertFromSystemUnit(value.InSystemUnits()));

		/// <summary>
		/// The argument must be an IDensity, or the cast throws InvalidCastException. The converted
		/// number goes through the implicit double cast. The same rule holds for the comparison
		/// overloads below.
		/// </summary>
		public bool Equals(IUnitizedValue value) => Equals((KilogramPerCubicDecimetre)ConvertFromSystemUnit(((IDensity)value).InSystemUnits()));

		public bool NotEqual(IUnitizedValue value) => !Equals((KilogramPerCubicDecimetre)ConvertFromSystemUnit(((IDensity)value).InSystemUnits()));

		public bool LessThan(IUnitizedValue value) => LessThan((KilogramPerCubicDecimetre)ConvertFromSystemUnit(((IDensity)value).InSystemUnits()));

		public bool LessThanOrEqual(IUnitizedValue value) => LessThanOrEqual((KilogramPerCubicDecimetre)ConvertFromSystemUnit(((IDensity)value).InSystemUnits()));

		public bool GreaterThan(IUnitizedValue value) => GreaterThan((KilogramPerCubicDecimetre)ConvertFromSystemUnit(((IDensity)value).InSystemUnits()));

		public bool GreaterThanOrEqual(IUnitizedValue value) => GreaterThanOrEqual((KilogramPerCubicDecimetre)ConvertFromSystemUnit(((IDensity)value).InSystemUnits()));


		/// <summary>
		/// A non-density object makes the cast throw InvalidCastException instead of being ordered.
		/// </summary>
		public int CompareTo(object other) => CompareTo((IDensity)other);

		public int CompareTo(KilogramPerCubicDecimetre other) => CompareTo((IDensity)other);

		/// <summary>
		/// Orders by system-unit values with MathNet's epsilon-aware comparison, so mixed units
		/// compare on one scale. Values within the epsilon return 0.
		/// </summary>
		public int CompareTo(IDensity other) => MathNet.Numerics.Precision.CompareTo(InSystemUnits(), other.InSystemUnits(), Density.DefaultEpsilon);
	}
}
