/*
 * Wraps a capacitance as a single double shown with the suffix "F", and its system unit equals its
 * own unit, so every conversion passes the number through unchanged. Arithmetic never changes an
 * instance; it builds a new one through ReassignClone. Equality and CompareTo allow a tolerance of
 * ElectricCapacitance.DefaultEpsilon, while the <, >, LessThan and GreaterThan checks compare
 * exactly. The interface Add and Subtract accept another capacitance or an IAbsolute value and
 * raise ArgumentInvalidAlert for any other unit.
 */
using RENDALOR.Units.Absolute;
using RENDALOR.Alerts;
using System;
using System.Globalization;
using System.Runtime.Serialization;
using MathNet.Numerics;

namespace RENDALOR.Units.Electrical
{
	/// <summary>
	/// Only Value carries DataMember, so it is the only state that is serialized; the
	/// JsonConstructor attribute lets Json.NET rebuild an instance from that one number.
	/// </summary>
	[DataContract]
	public struct F : IComparable, IUnitizedValue, IElectricCapacitance, IEquatable<Capacitance>, IEquatable<IElectricCapacitance>, IComparable<Capacitance>, IComparable<IElectricCapacitance>
	{[Newtonsoft.Json.JsonConstructor]	public F(double value)
		{
			Value = value;
		}

	/// <summary>
	/// Takes any IElectricCapacitance by reading its system-unit value and converting it into this
	/// unit.
	/// </summary>
	public F(IElectricCapacitance measurement)
		{
			Value = ConvertFromSystemUnit(measurement.InSystemUnits());
		}

	[DataMember]
		public double Value { get; private set; }

		/// <summary>
		/// Static, so every instance reports the same category through CategoryType.
		/// </summary>
		private static readonly Type _categroyType = typeof(IElectricCapacitance);

		public static string Suffix => "F";
	string IUnitizedValue.Suffix => Suffix;
	/// <summary>
	/// Only NaN counts as invalid; positive and negative infinity still pass.
	/// </summary>
	public bool IsValid => !double.IsNaN(Value);

		public Type CategoryType => _categroyType;

	/// <summary>
	/// The system unit is this unit, so both conversions return their input unchanged, for example
	/// 2e-6 stays 2e-6.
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
	/// Lets a plain double stand wherever a Capacitance is expected, for example as an operand of
	/// the operators below.
	/// </summary>
	public static implicit operator Capacitance(double number)
		{
			return new Capacitance(number);
		}

	public static Capacitance operator +(Capacitance object1)
		{
			return new Capacitance(object1.Value);
		}

	public static Capacitance operator -(Capacitance object1)
		{
			return new Capacitance(- object1.Value);
		}

	public static Capacitance operator +(Capacitance object1, Capacitance object2)
		{
			return new Capacitance(object1.Value + object2.Value);
		}

	public static Capacitance operator -(Capacitance object1, Capacitance object2)
		{
			return new Capacitance(object1.Value - object2.Value);
		}

	public static Capacitance operator *(Capacitance object1, double object2)
		{
			return new Capacitance(object1.Value * object2);
		}

	public static Capacitance operator /(Capacitance object1, double object2)
		{
			return new Capacitance(object1.Value / object2);
		}

	/// <summary>
	/// Accepts any IElectricCapacitance, not only this struct, and compares in system units; null
	/// or another unit type returns false.
	/// </summary>
	public override bool Equals(object obj)
		{
			var capacitance = obj as IElectricCapacitance;
			if (capacitance == null)
				return false;
			return Equals(capacitance);
		}

	public override int GetHashCode()
		{
			return Value.GetHashCode();
		}

	/// <summary>
	/// Tolerant: two values count as equal when AlmostEqual finds them within DefaultEpsilon.
	/// </summary>
	public static bool operator ==(Capacitance object1, Capacitance object2)
		{
			return object1.Value.AlmostEqual(object2.Value, ElectricCapacitance.DefaultEpsilon);
		}

	public static bool operator !=(Capacitance object1, Capacitance object2)
		{
			return !(object1 == object2);
		}

	/// <summary>
	/// The ordering operators compare raw values with no tolerance, so two close values can be both
	/// == and &lt; at once.
	/// </summary>
	public static bool operator >(Capacitance object1, Capacitance object2)
		{
			return object1.Value > object2.Value;
		}

	public static bool operator >=(Capacitance object1, Capacitance object2)
		{
			return object1.Value >= object2.Value;
		}

	public static bool operator <(Capacitance object1, Capacitance object2)
		{
			return object1.Value < object2.Value;
		}

	public static bool operator <=(Capacitance object1, Capacitance object2)
		{
			return object1.Value <= object2.Value;
		}

	public double InSystemUnits()
		{
			return ConvertToSystemUnit(Value);
		}

		/// <summary>
		/// Always returns a new instance, which keeps results apart from the value they came from.
		/// </summary>
		public Capacitance ReassignClone(double newValue)
		{
			return new Capacitance(newValue);
		}

	public Capacitance Clone()
		{
			return new Capacitance(Value);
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
			// Uses the invariant culture, so 0.5 prints as "0.5 F" whatever the current locale is.
			var value = Value.ToString(CultureInfo.InvariantCulture);
			return value + " " + Suffix;
		}

		public string ToString(int decimalPlaces)
		{
			// Uses the current culture. With 2 places the format is "#0.##", so 1.234 gives "1.23
			// F"; with zero or fewer places it is "#0", so 1.6 gives "2 F".
			var number = Value.ToString((decimalPlaces > 0 ? "#0." + new string('#', decimalPlaces) : "#0"));
			return number + " " + Suffix;
		}

		IUnitizedValue IUnitizedValue.Add(IUnitizedValue addend)
		{
			// A capacitance addend is summed in system units and converted back. An IAbsolute
			// addend is treated as a plain number and its raw Value is added.
			if (addend is IElectricCapacitance)
				return ReassignClone(ConvertFromSystemUnit(InSystemUnits() + addend.InSystemUnits()));
			if(addend is IAbsolute)
				return ReassignClone(Value + addend.Value);
			throw new ArgumentInvalidAlert("Incompatible units.", $"{addend} cannot be added to {this}.");
		}

		IUnitizedValue IUnitizedValue.Subtract(IUnitizedValue subtrahend)
		{
			// Follows the same rules as Add: another capacitance is handled in system units and an
			// IAbsolute is handled as a plain number.
			if (subtrahend is IElectricCapacitance)
				return ReassignClone(ConvertFromSystemUnit(InSystemUnits() - subtrahend.InSystemUnits()));
			if (subtrahend is IAbsolute)
				return ReassignClone(Value - subtrahend.Value);
			throw new ArgumentInvalidAlert("Incompatible units.", $"{subtrahend} cannot be subtracted from {this}.");
		}
		IUnitizedValue IUnitizedValue.Multiply(double multiplier)
		{
			return Multiply(multiplier);
		}

		IUnitizedValue IUnitizedValue.Divide(double divisor)
		{
			return Divide(divisor);
		}

		public Capacitance Add(Capacitance addend)
		{
			return ReassignClone(Value + addend.Value);
		}

		public Capacitance Subtract(Capacitance subtrahend)
		{
			return ReassignClone(Value - subtrahend.Value);
		}

		public Capacitance Multiply(double multiplier)
		{
			return ReassignClone(Value * multiplier);
		}

		public Capacitance Divide(double divisor)
		{
			return ReassignClone(Value / divisor);
		}

		/// <summary>
		/// This tolerant check is reused by NotEqual, LessThanOrEqual and GreaterThanOrEqual.
		/// </summary>
		public bool Equals(double testValue)
		{
			return Value.AlmostEqual(testValue, ElectricCapacitance.DefaultEpsilon);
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
			// Joins an exact less-than with a tolerant equality, so a Value slightly above
			// testValue but within DefaultEpsilon still gives true.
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

		public bool Equals(Capacitance testValue)
		{
			return Equals(testValue.Value);
		}

		public bool NotEqual(Capacitance testValue)
		{
			return !Equals(testValue);
		}

		public bool LessThan(Capacitance testValue)
		{
			return LessThan(testValue.Value);
		}

		public bool LessThanOrEqual(Capacitance testValue)
		{
			return LessThanOrEqual(testValue.Value);
		}

		public bool GreaterThan(Capacitance testValue)
		{
			return GreaterThan(testValue.Value);
		}

		public bool GreaterThanOrEqual(Capacitance testValue)
		{
			return GreaterThanOrEqual(testValue.Value);
		}

		public bool Equals(IElectricCapacitance value)
		{
			return Equals(ConvertFromSystemUnit(value.InSystemUnits()));
		}

		/// <summary>
		/// Casts to IElectricCapacitance, so passing a value of another unit type throws
		/// InvalidCastException.
		/// </summary>
		public bool Equals(IUnitizedValue value)
		{
			return Equals((Capacitance)ConvertFromSystemUnit(((IElectricCapacitance)value).InSystemUnits()));
		}

		public bool NotEqual(IUnitizedValue value)
		{
			return !Equals((Capacitance)ConvertFromSystemUnit(((IElectricCapacitance)value).InSystemUnits()));
		}

		public bool LessThan(IUnitizedValue value)
		{
			return LessThan((Capacitance)ConvertFromSystemUnit(((IElectricCapacitance)value).InSystemUnits()));
		}

		public bool LessThanOrEqual(IUnitizedValue value)
		{
			return LessThanOrEqual((Capacitance)ConvertFromSystemUnit(((IElectricCapacitance)value).InSystemUnits()));
		}

		public bool GreaterThan(IUnitizedValue value)
		{
			return GreaterThan((Capacitance)ConvertFromSystemUnit(((IElectricCapacitance)value).InSystemUnits()));
		}

		public bool GreaterThanOrEqual(IUnitizedValue value)
		{
			return GreaterThanOrEqual((Capacitance)ConvertFromSystemUnit(((IElectricCapacitance)value).InSystemUnits()));
		}

		/// <summary>
		/// Casts the argument, so an object that is not an IElectricCapacitance throws
		/// InvalidCastException instead of being ordered.
		/// </summary>
		public int CompareTo(object other)
		{
			return CompareTo((IElectricCapacitance)other);
		}

		public int CompareTo(Capacitance other)
		{
			return CompareTo((IElectricCapacitance)other);
		}

		/// <summary>
		/// Compares in system units with MathNet's tolerant CompareTo, which returns 0 when the gap
		/// is within DefaultEpsilon and otherwise the sign of the difference.
		/// </summary>
		public int CompareTo(IElectricCapacitance other)
		{
			return InSystemUnits().CompareTo(other.InSystemUnits(), ElectricCapacitance.DefaultEpsilon);
		}
	}
}
