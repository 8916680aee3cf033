using Newtonsoft.Json;
using System;
using System.Globalization;
using System.Runtime.Serialization;
using RENDALOR.Alerts;
using RENDALOR.Units.Absolute;

namespace RENDALOR.Units.Speed
{
	/// <summary>
	///  float value in Inches per second similar to ips
	/// </summary>
	[DataContract]
	public struct inch_s : IComparable, IUnitizedValue, ILinearSpeed, IEquatable<ILinearSpeed>, IComparable<ILinearSpeed>, IEquatable<inch_s>, IComparable<inch_s>
	{
		/// <summary>
		/// Holds the raw value of the measurement in inches per second.
		/// </summary>
		[DataMember]
		public double Value { get; private set; }

		#region Constructors

		/// <summary>
		/// Constructs a new object.
		/// </summary>
		/// <param name="value">The raw value to contain.</param>
		[JsonConstructor]
		public inch_s(double value)
		{
			// Value is kept in inches per second, and serialized data carries only that number.
			// Newtonsoft.Json matches the JSON property Value to this parameter by name.
			Value = value;
		}

		/// <summary>
		/// Clones an existing unit.
		/// </summary>
		/// <param name="measurement">Original measurement</param>
		public inch_s(ILinearSpeed measurement)
		{
			// Any linear speed is converted through system units, so a MeterPerSecond of 0.0254
			// becomes 1 inch/s. A null measurement throws.
			Value = ConvertFromSystemUnit(measurement.InSystemUnits());
		}


		/// <summary>
		/// The category is ILinearSpeed, shared with the other speed types rather than this struct.
		/// </summary>
		private static readonly Type _categroyType = typeof(ILinearSpeed);
		/// <summary>
		///     Value's suffix for string output.
		/// </summary>
		public static string Suffix => "inch/s";

		/// <summary>
		/// Interface members cannot be static here, so the static Suffix is exposed through this
		/// explicit implementation.
		/// </summary>
		string IUnitizedValue.Suffix => Suffix;

		/// <summary>
		///     A property to determine the validity of the object.
		/// </summary>
		public bool IsValid => !double.IsNaN(Value);

		/// <summary>
		///     Accessor to this object's category Type.
		/// </summary>
		public Type CategoryType => _categroyType;

		/// <summary>
		///     A translator to convert raw values into this object's native _systemUnit units.
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public static double ConvertToSystemUnit(double value)
		{
			// Each inch/s is 0.0254 system units, so 10 inch/s gives 0.254, the same number
			// MeterPerSecond stores for that speed.
			return value*0.0254;
		}

		/// <summary>
		///     A translator to convert from _systemUnit units into this object's raw representation.
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public static double ConvertFromSystemUnit(double value)
		{
			// This is the inverse of ConvertToSystemUnit: 0.254 gives 10, up to floating-point
			// rounding. Both factors must change together, or round trips drift.
			return value/0.0254;
		}

		/// <summary>
		///     An instance implementation of the static converter <see cref="ConvertToSystemUnit(double)">to _systemUnit unit</see>.
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public double ConvertToSystemUnitFromInstance(double value)
		{
			return ConvertToSystemUnit(value);
		}

		/// <summary>
		///     An instance implementation of the static converter <see cref="ConvertFromSystemUnit(double)">from _systemUnit unit</see>
		///     .
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public double ConvertFromSystemUnitFromInstance(double value)
		{
			return ConvertFromSystemUnit(value);
		}

		/// <summary>
		/// The implicit operator provides integer automatic targeting.
		/// </summary>
		/// <param name="number">The number to convert or the value on the right side of the '=' symbol in an expression.</param>
		/// <returns>A length object.</returns>
		public static implicit operator inch_s(double number)
		{
			// The double is taken as inches per second without conversion: inch_s s = 2 holds 2
			// inch/s, which is 0.0508 in system units. The casts in the IUnitizedValue comparisons
			// below rely on this conversion.
			return new inch_s(number);
		}

		/// <summary>
		/// The explicit operator provides length type conversions.
		/// </summary>
		/// <param name="measurement">The object value to convert to a length object.</param>
		/// <returns>A length object.</returns>
		public static explicit operator MillimetrePerSecond(inch_s measurement)
		{
			return new MillimetrePerSecond(MillimetrePerSecond.ConvertFromSystemUnit(measurement.InSystemUnits()));
		}

		/// <summary>
		/// The explicit operator provides length type conversions.
		/// </summary>
		/// <param name="measurement">The object value to convert to a length object.</param>
		/// <returns>A length object.</returns>
		public static explicit operator CentimetrePerSecond(inch_s measurement)
		{
			return new CentimetrePerSecond(CentimetrePerSecond.ConvertFromSystemUnit(measurement.InSystemUnits()));
		}

		/// <summary>
		/// The explicit operator provides length type conversions.
		/// </summary>
		/// <param name="measurement">The object value to convert to a length object.</param>
		/// <returns>A length object.</returns>
		public static explicit operator MeterPerSecond(inch_s measurement)
		{
			// The cast goes through system units, so 10 inch/s becomes a MeterPerSecond of 0.254.
			return new MeterPerSecond(MeterPerSecond.ConvertFromSystemUnit(measurement.InSystemUnits()));
		}

		/// <summary>
		/// The explicit operator provides length type conversions.
		/// </summary>
		/// <param name="measurement">The object value to convert to a length object.</param>
		/// <returns>A length object.</returns>
		public static explicit operator FeetPerSecond(inch_s measurement)
		{
			return new FeetPerSecond(FeetPerSecond.ConvertFromSystemUnit(measurement.InSystemUnits()));
		}

		/// <summary>
		/// The explicit operator provides length type conversions.
		/// </summary>
		/// <param name="measurement">The object value to convert to a length object.</param>
		/// <returns>A length object.</returns>
		public static explicit operator mm_min(inch_s measurement)
		{
			return new mm_min(mm_min.ConvertFromSystemUnit(measurement.InSystemUnits()));
		}

		/// <summary>
		/// The explicit operator provides length type conversions.
		/// </summary>
		/// <param name="measurement">The object value to convert to a length object.</param>
		/// <returns>A length object.</returns>
		public static explicit operator KilometresPerHour(inch_s measurement)
		{
			return new KilometresPerHour(KilometresPerHour.ConvertFromSystemUnit(measurement.InSystemUnits()));
		}

		/// <summary>
		/// The explicit operator provides length type conversions.
		/// </summary>
		/// <param name="measurement">The object value to convert to a length object.</param>
		/// <returns>A length object.</returns>
		public static explicit operator MilesPerHour(inch_s measurement)
		{
			return new MilesPerHour(MilesPerHour.ConvertFromSystemUnit(measurement.InSystemUnits()));
		}
		#endregion
		#region Simple Operators

		/// <summary>
		/// The unary + operator returns the value unchanged.
		/// </summary>
		/// <param name="object1">The operand of the + operator.</param>
		/// <returns>The same value.</returns>
		public static inch_s operator +(inch_s object1)
		{
			return (object1);
		}

		/// <summary>
		/// The - operator is commonly used to subtract numbers.
		/// </summary>
		/// <param name="object1">The number to subtract from.</param>
		/// <returns>The difference.</returns>
		public static inch_s operator -(inch_s object1)
		{
			// This reverses direction, so 5 inch/s becomes -5 inch/s.
			return new inch_s(-object1.Value);
		}
		#endregion Simple Operators			
		#region Interface Members
		/// <summary>
		/// A method to create a clone of the object in the native SI unit.
		/// </summary>
		/// <returns>A ILinearSpeed object.</returns>
		public double InSystemUnits()
		{
			// This multiplies by 0.0254, so 100 inch/s gives 2.54.
			return ConvertToSystemUnit(Value);
		}

		/// <summary>
		/// A method to create a change unit types while preserving the original value ex: ft(1).ReassignClone(1) = in(1).
		/// </summary>
		/// <param name="newValue">New value</param>
		/// <returns>Type of the object being reassigned in a clone.</returns>
		public inch_s ReassignClone(double newValue)
		{
			// The current Value is ignored, and newValue is read as inches per second.
			return (new inch_s(newValue));
		}

		/// <summary>
		/// A method to clone the object.
		/// </summary>
		/// <returns>A LinearSpeed object.</returns>
		public inch_s Clone()
		{
			return (new inch_s(Value));
		}

		IUnitizedValue IUnitizedValue.ReassignClone(double newValue)
		{
			return ((IUnitizedValue) ReassignClone(newValue));
		}

		IUnitizedValue IUnitizedValue.Clone()
		{
			return ((IUnitizedValue) Clone());
		}
		/// <summary>
		/// A method to produce a string representation of the object with suffix.
		/// </summary>
		/// <returns>String value of the Value property with Suffix</returns>
		public override string ToString()
		{
			// The invariant culture always uses '.', for example "12.5 inch/s".
			return (Value.ToString(CultureInfo.InvariantCulture) + " " + Suffix);
		}

		/// <summary>
		///     A method to produce a string representation of the object with suffix.
		/// </summary>
		/// <returns>String value of the Value property with Suffix</returns>
		public string ToString(int decimalPlaces)
		{
			double value = Value;
			// This overload uses the current culture. With 2 places, 12.3456 gives "12.35 inch/s",
			// and with 0 places it gives "12 inch/s".
			return (value.ToString((decimalPlaces > 0) ? "#0." + new string('#', decimalPlaces) : "#0") + " " + Suffix);
		}
		#region IUnitizedValue
		IUnitizedValue IUnitizedValue.Add(IUnitizedValue addend)
		{
			if (addend is ILinearSpeed)
			{
				return ((IUnitizedValue)ReassignClone(Value + ConvertFromSystemUnit(addend.InSystemUnits())));
			}
			if (addend is IAbsolute)
			{
				// An absolute value is added in system units and converted back, so adding 0.0254
				// system units to 1 inch/s gives 2 inch/s.
				return ((IUnitizedValue)ReassignClone(ConvertFromSystemUnit(InSystemUnits() + addend.InSystemUnits())));
			}
			// Any other kind of value, including null, raises ArgumentInvalidAlert.
			throw new ArgumentInvalidAlert("Incompatible units.", $"{addend} cannot be added to {this}.");
		}

		IUnitizedValue IUnitizedValue.Subtract(IUnitizedValue subtrahend)
		{
			if (subtrahend is ILinearSpeed)
			{
				return ((IUnitizedValue)ReassignClone(Value - ConvertFromSystemUnit(subtrahend.InSystemUnits())));
			}
			if (subtrahend is IAbsolute)
			{
				return ((IUnitizedValue)ReassignClone(ConvertFromSystemUnit(InSystemUnits() - subtrahend.InSystemUnits())));
			}
			throw new ArgumentInvalidAlert("Incompatible units.", $"{subtrahend} cannot be subtracted from {this}.");
		}

		IUnitizedValue IUnitizedValue.Multiply(double multiplier)
		{
			return ((IUnitizedValue)Multiply(multiplier));
		}

		IUnitizedValue IUnitizedValue.Divide(double divisor)
		{
			return ((IUnitizedValue)Divide(divisor));
		}
		#endregion

		#region ILinearSpeed
		#region Strict Operator Wrappers
		/// <summary>
		/// Adds one LinearSpeed to another LinearSpeed.
		/// </summary>
		/// <param name="addend">The other speed.</param>
		/// <returns>An IUnitizedValue object with the sum of the two objects.</returns>
		public inch_s Add(inch_s addend)
		{
			// Both operands are in inches per second, so the numbers add directly.
			return (ReassignClone(Value + addend.Value));
		}

		/// <summary>
		/// Subtracts LinearSpeed from another LinearSpeed.
		/// </summary>
		/// <param name="subtrahend">The other speed.</param>
		/// <returns>An IUnitizedValue object with the difference.</returns>
		public inch_s Subtract(inch_s subtrahend)
		{
			return (ReassignClone(Value - subtrahend.Value));
		}

		/// <summary>
		/// Multiplies the current value by the ratio.
		/// </summary>
		/// <param name="multiplier">The number to multiply this LinearSpeed by.</param>
		/// <returns>An IUnitizedValue object with the resulting LinearSpeed value.</returns>
		public inch_s Multiply(double multiplier)
		{
			return ReassignClone(Value * multiplier);
		}

		/// <summary>
		/// Divides the current value by the ratio.
		/// </summary>
		/// <param name="divisor">The number to divide this LinearSpeed by.</param>
		/// <returns>An IUnitizedValue object with the resulting LinearSpeed value.</returns>
		public inch_s Divide(double divisor)
		{
			return (ReassignClone(Value/divisor));
		}
		#region Equals
		/// <summary>
		/// This method is used to determine if a testValue in  native units is equal to the current value.
		/// </summary>
		/// <param name="testValue">The double distance to test against.</param>
		/// <returns>True if they are equal.</returns>
		public bool Equals(double testValue)
		{
			// testValue is in inches per second, not system units: new inch_s(1).Equals(1.0) is
			// true. The tolerance is measured in inch/s.
			return (MathNet.Numerics.Precision.AlmostEqual(Value, testValue, LinearSpeed.DefaultEpsilon));
		}

		public bool NotEqual(double testValue)
		{
			return (!Equals(testValue));
		}

		/// <summary>
		/// This method is used to determine if a testValue in  native units is less than the current value.
		/// </summary>
		/// <param name="testValue">The double distance to test against.</param>
		/// <returns>True if the current value is less than testValue</returns>
		public bool LessThan(double testValue)
		{
			// This is a strict comparison without the tolerance, and NaN on either side gives
			// false.
			return (Value < testValue);
		}

		/// <summary>
		/// This method is used to determine if a testValue in  native units is less than or equal to the current value.
		/// </summary>
		/// <param name="testValue">The double distance to test against.</param>
		/// <returns>True if the current value is less than or equal testValue</returns>
		public bool LessThanOrEqual(double testValue)
		{
			if (!LessThan(testValue))
			{
				// A value above testValue by no more than the tolerance still counts as less than
				// or equal.
				return (Equals(testValue));
			}
			return (true);
		}

		/// <summary>
		/// This method is used to determine if a testValue in  native units is greater than the current value.
		/// </summary>
		/// <param name="testValue">The double distance to test against.</param>
		/// <returns>True if the current value is greater than testValue</returns>
		public bool GreaterThan(double testValue)
		{
			return (Value > testValue);
		}

		/// <summary>
		/// This method is used to determine if a testValue in  native units is greater than or equal to the current value.
		/// </summary>
		/// <param name="testValue">The double distance to test against.</param>
		/// <returns>True if the current value is greater than or equal testValue</returns>
		public bool GreaterThanOrEqual(double testValue)
		{
			if (!GreaterThan(testValue))
			{
				// A value below testValue by no more than the tolerance still counts as greater
				// than or equal.
				return (Equals(testValue));
			}
			return (true);
		}

		/// <summary>
		/// This method is used to determine if a testValue is equal to the current value.
		/// </summary>
		/// <param name="testValue">The distance to test against.</param>
		/// <returns>True if they are equal.</returns>
		public bool Equals(inch_s testValue)
		{
			return (Equals(testValue.Value));
		}

		/// <summary>
		/// This method is used to determine if a testValue is not equal to the current value.
		/// </summary>
		/// <param name="testValue">The distance to test against.</param>
		/// <returns>True if they are not equal.</returns>
		public bool NotEqual(inch_s testValue)
		{
			return (!Equals(testValue));
		}

		/// <summary>
		/// This method is used to determine if a testValue is less than the current value.
		/// </summary>
		/// <param name="testValue">The distance to test against.</param>
		/// <returns>True if the current value is less than testValue</returns>
		public bool LessThan(inch_s testValue)
		{
			return (LessThan(testValue.Value));
		}

		/// <summary>
		/// This method is used to determine if a testValue is less than or equal to the current value.
		/// </summary>
		/// <param name="testValue">The distance to test against.</param>
		/// <returns>True if the current value is less than or equal testValue</returns>
		public bool LessThanOrEqual(inch_s testValue)
		{
			return (LessThanOrEqual(testValue.Value));
		}

		/// <summary>
		/// This method is used to determine if a testValue is greater than the current value.
		/// </summary>
		/// <param name="testValue">The distance to test against.</param>
		/// <returns>True if the current value is greater than testValue</returns>
		public bool GreaterThan(inch_s testValue)
		{
			return (GreaterThan(testValue.Value));
		}

		/// <summary>
		/// This method is used to determine if a testValue is greater than or equal to the current value.
		/// </summary>
		/// <param name="testValue">The distance to test against.</param>
		/// <returns>True if the current value is greater than or equal testValue</returns>
		public bool GreaterThanOrEqual(inch_s testValue)
		{
			return (GreaterThanOrEqual(testValue.Value));
		}
		#endregion
		#endregion Strict Operator Wrappers
		#region Loose Operator Wrappers
		#region ILinearSpeed
		#region Equals
		/// <summary>
		/// This method is used to determine if the supplied distance is equal to the current value.
		/// </summary>
		/// <param name="value">The distance to test against.</param>
		/// <returns>True if they are equal.</returns>
		public bool Equals(ILinearSpeed value)
		{
			// The other speed is converted into inches per second before the tolerance test, so a
			// MeterPerSecond of 0.0254 equals 1 inch/s. A null value throws.
			return (Equals(ConvertFromSystemUnit(value.InSystemUnits())));
		}
		#endregion
		#endregion

		#region IUnitizedValue
		#region Equals
		/// <summary>
		///  This method is used to determine if the supplied value is equal to the current value.
		/// </summary>
		/// <param name="value">The distance to test against.</param>
		/// <returns>True if they are equal.</returns>
		public bool Equals(IUnitizedValue value)
		{
			// The argument must be a linear speed: another IUnitizedValue throws
			// InvalidCastException, and null throws at InSystemUnits. The number goes back through
			// the implicit double conversion before the comparison.
			return (Equals((inch_s) ConvertFromSystemUnit(((ILinearSpeed) value).InSystemUnits())));
		}

		/// <summary>
		/// This method is used to determine if a testValue is not equal to the current value.
		/// </summary>
		/// <param name="value">The distance to test against.</param>
		/// <returns>True if they are not equal.</returns>
		public bool NotEqual(IUnitizedValue value)
		{
			return (!Equals((inch_s) ConvertFromSystemUnit(((ILinearSpeed) value).InSystemUnits())));
		}

		/// <summary>
		/// This method is used to determine if a value is less than the current value.
		/// </summary>
		/// <param name="value">The distance to test against.</param>
		/// <returns>True if the current value is less than value</returns>
		public bool LessThan(IUnitizedValue value)
		{
			return (LessThan((inch_s) ConvertFromSystemUnit(((ILinearSpeed) value).InSystemUnits())));
		}

		/// <summary>
		/// This method is used to determine if a value is less than or equal to the current value.
		/// </summary>
		/// <param name="value">The distance to test against.</param>
		/// <returns>True if the current value is less than or equal value</returns>
		public bool LessThanOrEqual(IUnitizedValue value)
		{
			return (LessThanOrEqual((inch_s) ConvertFromSystemUnit(((ILinearSpeed) value).InSystemUnits())));
		}

		/// <summary>
		///  This method is used to determine if a value is greater than the current value.
		/// </summary>
		/// <param name="value">The distance to test against.</param>
		/// <returns>True if the current value is greater than value</returns>
		public bool GreaterThan(IUnitizedValue value)
		{
			return (GreaterThan((inch_s) ConvertFromSystemUnit(((ILinearSpeed) value).InSystemUnits())));
		}

		/// <summary>
		/// This method is used to determine if a value is greater than or equal to the current value.
		/// </summary>
		/// <param name="value">The distance to test against.</param>
		/// <returns>True if the current value is greater than or equal value</returns>
		public bool GreaterThanOrEqual(IUnitizedValue value)
		{
			return (GreaterThanOrEqual((inch_s) ConvertFromSystemUnit(((ILinearSpeed) value).InSystemUnits())));
		}
		#endregion
		#endregion
		#endregion Loose Operator Wrappers
		#endregion
		#endregion Interface Members
		#region CompareTo
		/// <summary>
		/// Compared to the current value to another LinearSpeed value returning
		/// -1 if the current object is smaller than the other,0 if they are equal,
		/// and 1 if the current object is bigger.
		/// </summary>
		/// <param name="other">The other LinearSpeed object.</param>
		/// <returns>-1 if the current object is smaller than the other,0 if they are equal,and 1 if the current object is bigger.</returns>
		public int CompareTo(object other)
		{
			// A non-speed argument throws InvalidCastException, and null throws once InSystemUnits
			// is called.
			return (CompareTo((ILinearSpeed) other));
		}
		/// <summary>
		/// Compared to the current value to another Inch_s object
		/// Returning -1 if the current object is smaller than the other,0 if they are equal,
		/// and 1 if the current object is bigger.
		/// </summary>
		/// <param name="other">The other inch_s object.</param>
		/// <returns>-1 if the current object is smaller than the other,0 if they are equal,and 1 if the current object is bigger.</returns>
		public int CompareTo(inch_s other)
		{
			return (CompareTo((ILinearSpeed) other));
		}

		/// <summary>
		/// Compared to the current value to another LinearSpeed value returning
		/// -1 if the current object is smaller than the other, 0 if they are equal,
		/// and 1 if the current object is bigger.
		/// </summary>
		/// <param name="other">The other LinearSpeed object.</param>
		/// <returns>-1 if the current object is smaller than the other, 0 if they are equal,and 1 if the current object is bigger.</returns>
		public int CompareTo(ILinearSpeed other)
		{
			// Here the tolerance is applied in system units, while Equals applies it in inches per
			// second. A difference of d inch/s is 0.0254·d in system units, so CompareTo returns 0
			// for differences up to about 39.37 times the tolerance, where Equals may already
			// report unequal.
			return (MathNet.Numerics.Precision.CompareTo(InSystemUnits(), other.InSystemUnits(),
				LinearSpeed.DefaultEpsilon));
		}
		#endregion
	}
}
