using Newtonsoft.Json;
using System;
using System.Globalization;
using System.Runtime.Serialization;
using RENDALOR.Alerts;
using RENDALOR.Units.Absolute;

namespace RENDALOR.Units.Speed
{
	/// <summary>
	/// float value in Meters per second
	/// </summary>
	[DataContract]
	public struct m_s : IComparable, IUnitizedValue, ILinearSpeed, IEquatable<ILinearSpeed>, IComparable<ILinearSpeed>, IEquatable<MeterPerSecond>, IComparable<MeterPerSecond>
	{
		/// <summary>
		/// Holds the raw value of the measurement in meters per second.
		/// </summary>
		[DataMember]
		public double Value { get; private set; }

		#region Constructors

		/// <summary>
		/// Constructs a new object.
		/// </summary>
		/// <param name="value">The raw value to contain.</param>
		[JsonConstructor]
		public m_s(double value)
		{
			// Value is kept in this type's own unit, and the serialized form holds only that
			// number, so a reader must know the type to read it. Newtonsoft.Json matches the JSON
			// property Value to this parameter by name, ignoring case, so renaming the parameter
			// breaks deserialization.
			Value = value;
		}

		/// <summary>
		/// Clones an existing unit.
		/// </summary>
		/// <param name="measurement">Original measurement</param>
		public m_s(ILinearSpeed measurement)
		{
			// Any linear speed is copied through system units. For this type that step leaves the
			// number unchanged, so new MeterPerSecond(new inch_s(100)) holds 2.54. A null
			// measurement throws when InSystemUnits is called.
			Value = ConvertFromSystemUnit(measurement.InSystemUnits());
		}


		/// <summary>
		/// One Type instance is shared by every value. CategoryType reports ILinearSpeed rather
		/// than this struct, so all linear speed units fall in one category.
		/// </summary>
		private static readonly Type _categroyType = typeof(ILinearSpeed);
		/// <summary>
		///     Value's suffix for string output.
		/// </summary>
		public static string Suffix => "m/s";

		/// <summary>
		/// Interface members cannot be static on this framework, so IUnitizedValue callers reach
		/// the static Suffix through this explicit implementation.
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
		///     A translator to convert raw values into this object's native system units.
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public static double ConvertToSystemUnit(double value)
		{
			// For this type Value and system units are the same number, so both directions return
			// their input. Other speed types convert into this same system unit: inch_s maps 1 to
			// 0.0254.
			return value;
		}

		/// <summary>
		///     A translator to convert from system units into this object's raw representation.
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public static double ConvertFromSystemUnit(double value)
		{
			// This must stay the inverse of ConvertToSystemUnit, because the explicit casts and
			// the ILinearSpeed constructor rely on that round trip.
			return value;
		}

		/// <summary>
		///     An instance implementation of the static converter <see cref="ConvertToSystemUnit(double)">to system unit</see>.
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public double ConvertToSystemUnitFromInstance(double value)
		{
			return ConvertToSystemUnit(value);
		}

		/// <summary>
		///     An instance implementation of the static converter <see cref="ConvertFromSystemUnit(double)">from system unit</see>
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
		public static implicit operator MeterPerSecond(double number)
		{
			// The number is taken as metres per second with no conversion. This conversion also
			// lets a plain double stand on either side of ==, <, > and the rest. The
			// (MeterPerSecond) casts in the IUnitizedValue comparisons below depend on it.
			return new MeterPerSecond(number);
		}

		/// <summary>
		/// The explicit operator provides length type conversions.
		/// </summary>
		/// <param name="measurement">The object value to convert to a length object.</param>
		/// <returns>A length object.</returns>
		public static explicit operator MillimetrePerSecond(MeterPerSecond measurement)
		{
			return new MillimetrePerSecond(MillimetrePerSecond.ConvertFromSystemUnit(measurement.InSystemUnits()));
		}

		/// <summary>
		/// The explicit operator provides length type conversions.
		/// </summary>
		/// <param name="measurement">The object value to convert to a length object.</param>
		/// <returns>A length object.</returns>
		public static explicit operator CentimetrePerSecond(MeterPerSecond measurement)
		{
			return new CentimetrePerSecond(CentimetrePerSecond.ConvertFromSystemUnit(measurement.InSystemUnits()));
		}

		/// <summary>
		/// The explicit operator provides length type conversions.
		/// </summary>
		/// <param name="measurement">The object value to convert to a length object.</param>
		/// <returns>A length object.</returns>
		public static explicit operator inch_s(MeterPerSecond measurement)
		{
			// Every explicit cast goes through system units: 1 m/s becomes 1 / 0.0254 ≈ 39.37
			// inch/s. The cast is explicit because the stored number changes.
			return new inch_s(inch_s.ConvertFromSystemUnit(measurement.InSystemUnits()));
		}

		/// <summary>
		/// The explicit operator provides length type conversions.
		/// </summary>
		/// <param name="measurement">The object value to convert to a length object.</param>
		/// <returns>A length object.</returns>
		public static explicit operator FeetPerSecond(MeterPerSecond measurement)
		{
			return new FeetPerSecond(FeetPerSecond.ConvertFromSystemUnit(measurement.InSystemUnits()));
		}

		/// <summary>
		/// The explicit operator provides length type conversions.
		/// </summary>
		/// <param name="measurement">The object value to convert to a length object.</param>
		/// <returns>A length object.</returns>
		public static explicit operator mm_min(MeterPerSecond measurement)
		{
			return new mm_min(mm_min.ConvertFromSystemUnit(measurement.InSystemUnits()));
		}

		/// <summary>
		/// The explicit operator provides length type conversions.
		/// </summary>
		/// <param name="measurement">The object value to convert to a length object.</param>
		/// <returns>A length object.</returns>
		public static explicit operator KilometresPerHour(MeterPerSecond measurement)
		{
			return new KilometresPerHour(KilometresPerHour.ConvertFromSystemUnit(measurement.InSystemUnits()));
		}

		/// <summary>
		/// The explicit operator provides length type conversions.
		/// </summary>
		/// <param name="measurement">The object value to convert to a length object.</param>
		/// <returns>A length object.</returns>
		public static explicit operator MilesPerHour(MeterPerSecond measurement)
		{
			return new MilesPerHour(MilesPerHour.ConvertFromSystemUnit(measurement.InSystemUnits()));
		}
		#endregion
		#region Sima Operators

		/// <summary>
		/// The unary + operator returns the value unchanged.
		/// </summary>
		/// <param name="object1">The operand of the + operator.</param>
		/// <returns>The same value.</returns>
		public static MeterPerSecond operator +(MeterPerSecond object1)
		{
			return (object1);
		}

		/// <summary>
		/// The - operator is commonly used to subtract numbers.
		/// </summary>
		/// <param name="object1">The number to subtract from.</param>
		/// <returns>The difference.</returns>
		public static MeterPerSecond operator -(MeterPerSecond object1)
		{
			// This negates the speed and reverses its direction, so 3 m/s becomes -3 m/s. NaN
			// stays NaN.
			return new MeterPerSecond(-object1.Value);
		}

		/// <summary>
		/// The + operator is commonly used to add two numbers.
		/// </summary>
		/// <param name="object1">The left side of the + operator.</param>
		/// <param name="object2">The right side of the + operator.</param>
		/// <returns>The sum of the two numbers.</returns>
		public static MeterPerSecond operator +(MeterPerSecond object1, MeterPerSecond object2)
		{
			return new MeterPerSecond(object1.Value + object2.Value);
		}

		/// <summary>
		/// The - operator is commonly used to subtract numbers.
		/// </summary>
		/// <param name="object1">The number to subtract from.</param>
		/// <param name="object2">The amount to subtract.</param>
		/// <returns>The difference.</returns>
		public static MeterPerSecond operator -(MeterPerSecond object1, MeterPerSecond object2)
		{
			return new MeterPerSecond(object1.Value - object2.Value);
		}

		/// <summary>
		/// The * operator is used to multiply two numbers.
		/// </summary>
		/// <param name="object1">The left side of the * operator.</param>
		/// <param name="object2">The right side of the * operator.</param>
		/// <returns>The product of the numbers.</returns>
		public static MeterPerSecond operator *(MeterPerSecond object1, double object2)
		{
			return new MeterPerSecond(object1.Value * object2);
		}

		/// <summary>
		/// The / operator is commonly used to divide one number into another.
		/// </summary>
		/// <param name="object1">The numerator.</param>
		/// <param name="object2">The denominator.</param>
		/// <returns>The resulting quotient.</returns>
		public static MeterPerSecond operator /(MeterPerSecond object1, double object2)
		{
			// Dividing by zero does not throw. A nonzero value gives an infinity and zero gives
			// NaN, and only NaN makes IsValid false.
			return new MeterPerSecond(object1.Value / object2);
		}

		/// <summary>
		/// The equality method to determine if two objects have the same value.
		/// </summary>
		/// <param name="obj">The other object being tested for equality.</param>
		/// <returns>True if the two objects are equal. False, if not.</returns>
		public override bool Equals(object obj)
		{
			// Null and objects that are not linear speeds end up false rather than throwing.
			ILinearSpeed other = null;
			if (obj != null)
			{
				other = obj as ILinearSpeed;
			}
			if (other != null)
			{
				// A boxed speed of any unit is compared after conversion into metres per second,
				// so new MeterPerSecond(0.0254).Equals((object)new inch_s(1)) is true.
				return (Equals(other));
			}
			else
			{
				return (false);
			}
		}

		/// <summary>
		/// The GetHashCode method is used to generate a unique hash
		/// code for the object.
		/// </summary>
		/// <returns></returns>
		public override int GetHashCode()
		{
			return Value.GetHashCode();
		}

		/// <summary>
		/// The equality operator to determine if two objects have the same value.
		/// </summary>
		/// <param name="object1">The left side of the '==' operator.</param>
		/// <param name="object2">The right side of the '==' operator.</param>
		/// <returns>True if the two objects are equal. False, if not.</returns>
		public static bool operator ==(MeterPerSecond object1, MeterPerSecond object2)
		{
			// Equality uses the shared tolerance LinearSpeed.DefaultEpsilon on Value. Two speeds
			// within it compare equal, so equality is not transitive. A NaN operand never compares
			// equal.
			return (MathNet.Numerics.Precision.AlmostEqual(object1.Value, object2.Value, LinearSpeed.DefaultEpsilon));
		}

		/// <summary>
		/// The inequality operator to determine if two objects do not have the same value.
		/// </summary>
		/// <param name="object1">The left side of the '!=' operator.</param>
		/// <param name="object2">The right side of the '!=' operator.</param>
		/// <returns>True if the two objects are Not equal. False, if they are equal.</returns>
		public static bool operator !=(MeterPerSecond object1, MeterPerSecond object2)
		{
			// This is the negation of the tolerance test, so values within the tolerance are never
			// unequal.
			return (!(object1 == object2));
		}

		/// <summary>
		/// The greater than operator to determine if one length is larger than the other.
		/// </summary>
		/// <param name="object1">The left side of the '>' operator.</param>
		/// <param name="object2">The right side of the '>' operator.</param>
		/// <returns>True if the one is larger then the other. False, if not.</returns>
		public static bool operator >(MeterPerSecond object1, MeterPerSecond object2)
		{
			// The ordering operators compare Value exactly, without the tolerance. For two values
			// closer than the tolerance, == and > can both be true. A NaN operand gives false.
			return (object1.Value > object2.Value);
		}

		/// <summary>
		/// The greater than or equal to operator to determine if one length is larger than or equal to another.
		/// </summary>
		/// <param name="object1">The left side of the '>' operator.</param>
		/// <param name="object2">The right side of the '>' operator.</param>
		/// <returns>True if object is larger than or equal to other. False, if not.</returns>
		public static bool operator >=(MeterPerSecond object1, MeterPerSecond object2)
		{
			// Unlike GreaterThanOrEqual, this operator allows no margin. A value slightly below
			// the other fails >= even when == holds.
			return (object1.Value >= object2.Value);
		}

		/// <summary>
		/// The less than operator to determine if one length is smaller that the other.
		/// </summary>
		/// <param name="object1">The left side of the '&lt;' operator.</param>
		/// <param name="object2">The right side of the '&lt;' operator.</param>
		/// <returns>True if the length are less than the other. False, if not.</returns>
		public static bool operator <(MeterPerSecond object1, MeterPerSecond object2)
		{
			return (object1.Value < object2.Value);
		}

		/// <summary>
		/// The less than or equal to operator to determine if one length is smaller that or equal to the other.
		/// </summary>
		/// <param name="object1">The left side of the "less than OR equal to" operator.</param>
		/// <param name="object2">The right side of the "Less than OR equal to" operator.</param>
		/// <returns>True if object1 is less than or equal to the object2. False, if not.</returns>
		public static bool operator <=(MeterPerSecond object1, MeterPerSecond object2)
		{
			return (object1.Value <= object2.Value);
		}
		#endregion Simple Operators			
		/// <summary>
		/// A method to create a clone of the object in the native system unit.
		/// </summary>
		/// <returns>A ILinearSpeed object.</returns>
		public double InSystemUnits()
		{
			// This returns a number, not a clone. For this type it equals Value.
			return ConvertToSystemUnit(Value);
		}

		/// <summary>
		/// A method to create a change unit types while preserving the original value ex: ft(1).ReassignClone(1) = in(1).
		/// </summary>
		/// <param name="newValue">New value</param>
		/// <returns>Type of the object being reassigned in a clone.</returns>
		public MeterPerSecond ReassignClone(double newValue)
		{
			// The current Value is ignored, and the result holds newValue read as metres per
			// second.
			return (new MeterPerSecond(newValue));
		}

		/// <summary>
		/// A method to clone the object.
		/// </summary>
		/// <returns>A LinearSpeed object.</returns>
		public MeterPerSecond Clone()
		{
			return (new MeterPerSecond(Value));
		}

		IUnitizedValue IUnitizedValue.ReassignClone(double newValue)
		{
			// Casting the struct to the interface boxes a copy, so callers get a separate object.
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
			// The invariant culture keeps '.' as the decimal separator whatever the thread
			// culture, for example "0.5 m/s".
			return (Value.ToString(CultureInfo.InvariantCulture) + " " + Suffix);
		}

		/// <summary>
		///     A method to produce a string representation of the object with suffix.
		/// </summary>
		/// <returns>String value of the Value property with Suffix</returns>
		public string ToString(int decimalPlaces)
		{
			double value = Value;
			// This overload uses the current culture, so its separator can differ from ToString().
			// The '#' placeholders drop trailing zeros: with 2 places, 3.14159 gives "3.14 m/s"
			// and 2.5 gives "2.5 m/s". Zero or negative places round to a whole number, so 2.7
			// gives "3 m/s".
			return (value.ToString((decimalPlaces > 0) ? "#0." + new string('#', decimalPlaces) : "#0") + " " + Suffix);
		}
		#region Interface Members
		#region IUnitizedValue
		#region Operator Wrappers
		IUnitizedValue IUnitizedValue.Add(IUnitizedValue addend)
		{
			if (addend is ILinearSpeed)
			{
				return ((IUnitizedValue)ReassignClone(ConvertFromSystemUnit(InSystemUnits() + addend.InSystemUnits())));
			}
			if (addend is IAbsolute)
			{
				// An absolute value is added in system units, and the sum is converted back into
				// metres per second.
				return ((IUnitizedValue)ReassignClone(ConvertFromSystemUnit(InSystemUnits() + addend.InSystemUnits())));
			}
			// Any other kind of value raises ArgumentInvalidAlert. A null addend fails both type
			// tests and lands here too.
			throw new ArgumentInvalidAlert("Incompatible units.", $"{addend} cannot be added to {this}.");
		}

		IUnitizedValue IUnitizedValue.Subtract(IUnitizedValue subtrahend)
		{
			if (subtrahend is ILinearSpeed)
			{
				return ((IUnitizedValue)ReassignClone(ConvertFromSystemUnit(InSystemUnits() - subtrahend.InSystemUnits())));
			}
			if (subtrahend is IAbsolute)
			{
				return ((IUnitizedValue)ReassignClone(ConvertFromSystemUnit(InSystemUnits() - subtrahend.InSystemUnits())));
			}
			throw new ArgumentInvalidAlert("Incompatible units.", $"{subtrahend} cannot be subtracted from {this}.");
		}

		IUnitizedValue IUnitizedValue.Multiply(double multiplier)
		{
			// This routes to the typed Multiply and boxes the result.
			return ((IUnitizedValue)Multiply(multiplier));
		}

		IUnitizedValue IUnitizedValue.Divide(double divisor)
		{
			return ((IUnitizedValue)Divide(divisor));
		}
			#endregion

		#endregion

		#region ILinearSpeed

		#region Strict Operator Wrappers
		/// <summary>
		/// Adds one LinearSpeed to another LinearSpeed.
		/// </summary>
		/// <param name="addend">The other speed.</param>
		/// <returns>An IUnitizedValue object with the sum of the two objects.</returns>
		public MeterPerSecond Add(MeterPerSecond addend)
		{
			// Both operands are already in metres per second, so the numbers add directly.
			return (ReassignClone(Value + addend.Value));
		}

		/// <summary>
		/// Subtracts LinearSpeed from another LinearSpeed.
		/// </summary>
		/// <param name="subtrahend">The other speed.</param>
		/// <returns>An IUnitizedValue object with the difference.</returns>
		public MeterPerSecond Subtract(MeterPerSecond subtrahend)
		{
			return (ReassignClone(Value - subtrahend.Value));
		}

		/// <summary>
		/// Multiplies the current value by the ratio.
		/// </summary>
		/// <param name="multiplier">The number to multiply this LinearSpeed by.</param>
		/// <returns>An IUnitizedValue object with the resulting LinearSpeed value.</returns>
		public MeterPerSecond Multiply(double multiplier)
		{
			return ReassignClone(Value * multiplier);
		}

		/// <summary>
		/// Divides the current value by the ratio.
		/// </summary>
		/// <param name="divisor">The number to divide this LinearSpeed by.</param>
		/// <returns>An IUnitizedValue object with the resulting LinearSpeed value.</returns>
		public MeterPerSecond Divide(double divisor)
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
			// testValue is read in this type's unit, metres per second, and matched within
			// LinearSpeed.DefaultEpsilon.
			return (MathNet.Numerics.Precision.AlmostEqual(Value, testValue, LinearSpeed.DefaultEpsilon));
		}

		public bool NotEqual(double testValue)
		{
			// This is the negation of the tolerance test above.
			return (!Equals(testValue));
		}

		/// <summary>
		/// This method is used to determine if a testValue in  native units is less than the current value.
		/// </summary>
		/// <param name="testValue">The double distance to test against.</param>
		/// <returns>True if the current value is less than testValue</returns>
		public bool LessThan(double testValue)
		{
			// True when this value is strictly below testValue. No tolerance applies, and NaN on
			// either side gives false.
			return (Value < testValue);
		}

		/// <summary>
		/// This method is used to determine if a testValue in  native units is less than or equal to the current value.
		/// </summary>
		/// <param name="testValue">The double distance to test against.</param>
		/// <returns>True if the current value is less than or equal testValue</returns>
		public bool LessThanOrEqual(double testValue)
		{
			// A strictly lower value returns true at once. Otherwise a value above testValue by no
			// more than the tolerance still counts as less than or equal, a margin the <= operator
			// does not allow.
			if (!LessThan(testValue))
			{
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
		public bool Equals(MeterPerSecond testValue)
		{
			// IEquatable<MeterPerSecond> uses the same tolerance as ==.
			return (Equals(testValue.Value));
		}

		/// <summary>
		/// This method is used to determine if a testValue is not equal to the current value.
		/// </summary>
		/// <param name="testValue">The distance to test against.</param>
		/// <returns>True if they are not equal.</returns>
		public bool NotEqual(MeterPerSecond testValue)
		{
			return (!Equals(testValue));
		}

		/// <summary>
		/// This method is used to determine if a testValue is less than the current value.
		/// </summary>
		/// <param name="testValue">The distance to test against.</param>
		/// <returns>True if the current value is less than testValue</returns>
		public bool LessThan(MeterPerSecond testValue)
		{
			return (LessThan(testValue.Value));
		}

		/// <summary>
		/// This method is used to determine if a testValue is less than or equal to the current value.
		/// </summary>
		/// <param name="testValue">The distance to test against.</param>
		/// <returns>True if the current value is less than or equal testValue</returns>
		public bool LessThanOrEqual(MeterPerSecond testValue)
		{
			return (LessThanOrEqual(testValue.Value));
		}

		/// <summary>
		/// This method is used to determine if a testValue is greater than the current value.
		/// </summary>
		/// <param name="testValue">The distance to test against.</param>
		/// <returns>True if the current value is greater than testValue</returns>
		public bool GreaterThan(MeterPerSecond testValue)
		{
			return (GreaterThan(testValue.Value));
		}

		/// <summary>
		/// This method is used to determine if a testValue is greater than or equal to the current value.
		/// </summary>
		/// <param name="testValue">The distance to test against.</param>
		/// <returns>True if the current value is greater than or equal testValue</returns>
		public bool GreaterThanOrEqual(MeterPerSecond testValue)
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
			// The other speed is first converted into metres per second, and the tolerance is then
			// applied to that number. A null value throws.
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
			// The argument must be a linear speed: any other IUnitizedValue throws
			// InvalidCastException, and null throws when InSystemUnits is called. The converted
			// number goes back through the implicit double conversion before the comparison.
			return (Equals((MeterPerSecond) ConvertFromSystemUnit(((ILinearSpeed) value).InSystemUnits())));
		}

		/// <summary>
		/// This method is used to determine if a testValue is not equal to the current value.
		/// </summary>
		/// <param name="value">The distance to test against.</param>
		/// <returns>True if they are not equal.</returns>
		public bool NotEqual(IUnitizedValue value)
		{
			return (!Equals((MeterPerSecond) ConvertFromSystemUnit(((ILinearSpeed) value).InSystemUnits())));
		}

		/// <summary>
		/// This method is used to determine if a value is less than the current value.
		/// </summary>
		/// <param name="value">The distance to test against.</param>
		/// <returns>True if the current value is less than value</returns>
		public bool LessThan(IUnitizedValue value)
		{
			// This follows the same conversion path, then compares strictly without the tolerance.
			return (LessThan((MeterPerSecond) ConvertFromSystemUnit(((ILinearSpeed) value).InSystemUnits())));
		}

		/// <summary>
		/// This method is used to determine if a value is less than or equal to the current value.
		/// </summary>
		/// <param name="value">The distance to test against.</param>
		/// <returns>True if the current value is less than or equal value</returns>
		public bool LessThanOrEqual(IUnitizedValue value)
		{
			// This follows the same conversion path, and the tolerance margin comes from
			// LessThanOrEqual(double).
			return (LessThanOrEqual((MeterPerSecond) ConvertFromSystemUnit(((ILinearSpeed) value).InSystemUnits())));
		}

		/// <summary>
		///  This method is used to determine if a value is greater than the current value.
		/// </summary>
		/// <param name="value">The distance to test against.</param>
		/// <returns>True if the current value is greater than value</returns>
		public bool GreaterThan(IUnitizedValue value)
		{
			return (GreaterThan((MeterPerSecond) ConvertFromSystemUnit(((ILinearSpeed) value).InSystemUnits())));
		}

		/// <summary>
		/// This method is used to determine if a value is greater than or equal to the current value.
		/// </summary>
		/// <param name="value">The distance to test against.</param>
		/// <returns>True if the current value is greater than or equal value</returns>
		public bool GreaterThanOrEqual(IUnitizedValue value)
		{
			return (GreaterThanOrEqual((MeterPerSecond) ConvertFromSystemUnit(((ILinearSpeed) value).InSystemUnits())));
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
		/// Compared to the current value to another MeterPerSecond object
		/// Returning -1 if the current object is smaller than the other,0 if they are equal,
		/// and 1 if the current object is bigger.
		/// </summary>
		/// <param name="other">The other MeterPerSecond object.</param>
		/// <returns>-1 if the current object is smaller than the other,0 if they are equal,and 1 if the current object is bigger.</returns>
		public int CompareTo(MeterPerSecond other)
		{
			// This boxes the value so the comparison runs in system units, the same path used for
			// other unit types.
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
			// MathNet returns 0 when the two system-unit numbers lie within the tolerance, and
			// otherwise -1 or 1. Here system units equal Value, so this applies the same tolerance
			// to the same number as ==.
			return (MathNet.Numerics.Precision.CompareTo(InSystemUnits(), other.InSystemUnits(),
				LinearSpeed.DefaultEpsilon));
		}
		#endregion
	}
}
