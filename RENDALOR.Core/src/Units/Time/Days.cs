/*
 * Represents a time quantity stored in days and converts through a shared system unit, where one
 * day equals 86400 system units, so it can mix with other ITime types. Every cross-unit operation
 * follows the same path: the other value's InSystemUnits result is divided by 86400 to get days,
 * or this value is multiplied by 86400 to convert outward. Equality and comparison use MathNet
 * Precision with the tolerance Time.DefaultEpsilon. Arithmetic never mutates the value and always
 * returns a new Days through ReassignClone.
 */
using RENDALOR.Alerts;
using MathNet.Numerics;
using Newtonsoft.Json;
using System;
using System.Runtime.Serialization;

namespace RENDALOR.Units.Time
{
	[DataContract]
	public struct Days : IComparable, IUnitizedValue, IEquatable<ITime>, IComparable<ITime>, ITime, IEquatable<Days>, IComparable<Days>
	{
		/// <summary>
		/// Holds the raw number of days. It is exposed through Value, which is the member
		/// serialized by DataContract.
		/// </summary>
		private double _value;

		/// <summary>
		/// Newtonsoft calls this constructor when deserializing and fills the parameter from the
		/// serialized Value.
		/// </summary>
		[JsonConstructor]
		public Days(double value)
		{
			_value = value;
		}

		/// <summary>
		/// Normalizes any ITime through system units. For example, a measurement reporting 43200
		/// system units becomes 0.5 days.
		/// </summary>
		public Days(ITime measurement)
		{
			_value = ConvertFromSystemUnit(measurement.InSystemUnits());
		}

		[DataMember]
		public double Value { get => _value; private set => _value = value; }
		public static string Suffix => "d";
		string IUnitizedValue.Suffix => Suffix;

		/// <summary>
		/// Returns true if the value is valid, false otherwise.
		/// </summary>
		public bool IsValid => !double.IsNaN(Value);

		public Type CategoryType => _categroyType;
		private static readonly Type _categroyType = typeof(ITime);

		public static double ConvertToSystemUnit(double value)
		{
			return value * 86400;
		}

		public static double ConvertFromSystemUnit(double value)
		{
			return value / 86400;
		}

		public double ConvertToSystemUnitFromInstance(double value)
		{
			return ConvertToSystemUnit(value);
		}

		public double ConvertFromSystemUnitFromInstance(double value)
		{
			return ConvertFromSystemUnit(value);
		}

		public static implicit operator Days(double number)
		{
			return new Days(number);
		}

		/// <summary>
		/// Each explicit conversion goes from days to system units to the target unit, so no direct
		/// day-to-target factor is needed.
		/// </summary>
		public static explicit operator Nanoseconds(Days measurement)
		{
			return new Nanoseconds(Nanoseconds.ConvertFromSystemUnit(measurement.InSystemUnits()));
		}

		public static explicit operator Microseconds(Days measurement)
		{
			return new Microseconds(Microseconds.ConvertFromSystemUnit(measurement.InSystemUnits()));
		}

		public static explicit operator Milliseconds(Days measurement)
		{
			return new Milliseconds(Milliseconds.ConvertFromSystemUnit(measurement.InSystemUnits()));
		}

		public static explicit operator Seconds(Days measurement)
		{
			return new Seconds(Seconds.ConvertFromSystemUnit(measurement.InSystemUnits()));
		}

		public static explicit operator Minutes(Days measurement)
		{
			return new Minutes(Minutes.ConvertFromSystemUnit(measurement.InSystemUnits()));
		}

		public static explicit operator Hours(Days measurement)
		{
			return new Hours(Hours.ConvertFromSystemUnit(measurement.InSystemUnits()));
		}

		//################################################################
		// Unary Operator Overloads
		//################################################################
		public static Days operator +(Days object1)
		{
			return object1;
		}

		public static Days operator -(Days object1)
		{
			return new Days(-object1.Value);
		}

		public double InSystemUnits()
		{
			return ConvertToSystemUnit(Value);
		}

		public Days ReassignClone(double newValue)
		{
			return new Days(newValue);
		}

		public Days Clone()
		{
			return new Days(Value);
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
			return Value.ToString(System.Globalization.CultureInfo.InvariantCulture) + " " + Suffix;
		}

		/// <summary>
		/// Uses the current culture, unlike the parameterless overload. The '#' digits drop
		/// trailing zeros, so 1.2 with three places prints "1.2 d".
		/// </summary>
		public string ToString(int decimalPlaces)
		{
			var num_format = Value.ToString(decimalPlaces > 0 ? "#0." + new string('#', decimalPlaces) : "#0");
			return num_format + " " + Suffix;
		}

		/// <summary>
		/// An ITime addend is summed in system units and converted back. For example, 1 day plus
		/// 43200 units gives (86400 + 43200) / 86400 = 1.5 days. An IAbsolute addend adds its raw
		/// Value as days without any conversion. Any other type throws ArgumentInvalidAlert.
		/// </summary>
		IUnitizedValue IUnitizedValue.Add(IUnitizedValue addend)
		{
			if (addend is ITime)
				return ReassignClone(ConvertFromSystemUnit(InSystemUnits() + addend.InSystemUnits()));
			if (addend is Units.Absolute.IAbsolute)
				return ReassignClone(Value + addend.Value);
			throw new ArgumentInvalidAlert("Incompatible units.", string.Format("{0} cannot be added to {1}.", addend, this));
		}

		IUnitizedValue IUnitizedValue.Subtract(IUnitizedValue subtrahend)
		{
			if (subtrahend is ITime)
				return ReassignClone(ConvertFromSystemUnit(InSystemUnits() - subtrahend.InSystemUnits()));
			if (subtrahend is Units.Absolute.IAbsolute)
				return ReassignClone(Value - subtrahend.Value);
			throw new ArgumentInvalidAlert("Incompatible units.", string.Format("{0} cannot be subtracted from {1}.", subtrahend, this));
		}

		IUnitizedValue IUnitizedValue.Multiply(double multiplier)
		{
			return Multiply(multiplier);
		}

		IUnitizedValue IUnitizedValue.Divide(double divisor)
		{
			return Divide(divisor);
		}

		/// <summary>
		/// Both operands are already in days, so the raw Values are combined without going through
		/// system units.
		/// </summary>
		public Days Add(Days addend)
		{
			return ReassignClone(Value + addend.Value);
		}

		public Days Subtract(Days subtrahend)
		{
			return ReassignClone(Value - subtrahend.Value);
		}

		public Days Multiply(double multiplier)
		{
			return ReassignClone(Value * multiplier);
		}

		public Days Divide(double divisor)
		{
			return ReassignClone(Value / divisor);
		}

		/// <summary>
		/// This equality is tolerance-based, so two values within Time.DefaultEpsilon count as
		/// equal even when they are not bit-identical.
		/// </summary>
		public bool Equals(double testValue)
		{
			return Precision.AlmostEqual(Value, testValue, Time.DefaultEpsilon);
		}

		public bool NotEqual(double testValue)
		{
			return !Equals(testValue);
		}

		/// <summary>
		/// LessThan is a strict comparison of raw values with no tolerance, so it can be true while
		/// Equals is also true.
		/// </summary>
		public bool LessThan(double testValue)
		{
			return (Value < testValue);
		}

		/// <summary>
		/// The strict test is tried first. When it fails, the tolerance check lets a value slightly
		/// above testValue still count as less-or-equal.
		/// </summary>
		public bool LessThanOrEqual(double testValue)
		{
			if (!LessThan(testValue))
				return Equals(testValue);
			return true;
		}

		public bool GreaterThan(double testValue)
		{
			return (Value > testValue);
		}

		/// <summary>
		/// Mirrors LessThanOrEqual: a strict test first, then the tolerance-based Equals as the
		/// fallback.
		/// </summary>
		public bool GreaterThanOrEqual(double testValue)
		{
			if (!GreaterThan(testValue))
				return Equals(testValue);
			return true;
		}

		public bool Equals(Days testValue)
		{
			return Equals(testValue.Value);
		}

		public bool NotEqual(Days testValue)
		{
			return !Equals(testValue);
		}

		public bool LessThan(Days testValue)
		{
			return LessThan(testValue.Value);
		}

		public bool LessThanOrEqual(Days testValue)
		{
			return LessThanOrEqual(testValue.Value);
		}

		public bool GreaterThan(Days testValue)
		{
			return GreaterThan(testValue.Value);
		}

		public bool GreaterThanOrEqual(Days testValue)
		{
			return GreaterThanOrEqual(testValue.Value);
		}

		public bool Equals(ITime value)
		{
			return Equals(ConvertFromSystemUnit(value.InSystemUnits()));
		}

		/// <summary>
		/// The argument is cast to ITime, so a non-time IUnitizedValue throws InvalidCastException
		/// instead of returning false.
		/// </summary>
		public bool Equals(IUnitizedValue value)
		{
			return Equals((Days)(ConvertFromSystemUnit(((ITime)value).InSystemUnits())));
		}

		public bool NotEqual(IUnitizedValue value)
		{
			return !Equals((Days)(ConvertFromSystemUnit(((ITime)value).InSystemUnits())));
		}

		public bool LessThan(IUnitizedValue value)
		{
			return LessThan((Days)(ConvertFromSystemUnit(((ITime)value).InSystemUnits())));
		}

		public bool LessThanOrEqual(IUnitizedValue value)
		{
			return LessThanOrEqual((Days)(ConvertFromSystemUnit(((ITime)value).InSystemUnits())));
		}

		public bool GreaterThan(IUnitizedValue value)
		{
			return GreaterThan((Days)(ConvertFromSystemUnit(((ITime)value).InSystemUnits())));
		}

		public bool GreaterThanOrEqual(IUnitizedValue value)
		{
			return GreaterThanOrEqual((Days)(ConvertFromSystemUnit(((ITime)value).InSystemUnits())));
		}

		/// <summary>
		/// The object is cast to ITime, so a non-time argument throws InvalidCastException. A null
		/// argument then fails when InSystemUnits is called on it.
		/// </summary>
		public int CompareTo(object other)
		{
			return CompareTo((ITime)other);
		}

		public int CompareTo(Days other)
		{
			return CompareTo((ITime)other);
		}

		public int CompareTo(ITime other)
		{
			// Both sides are compared in system units, so values stored in different time types
			// compare by magnitude within the tolerance.
			return Precision.CompareTo(InSystemUnits(), other.InSystemUnits(), Time.DefaultEpsilon);
		}
	}
}
