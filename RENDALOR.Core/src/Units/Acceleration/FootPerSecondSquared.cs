using System;
using MathNet.Numerics;
using RENDALOR.Alerts;
using RENDALOR.Units.Absolute;
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace RENDALOR.Units.Acceleration
{
	/// -------------------------------------------------------------------
	/// <summary>Acceleration in feet per second squared.</summary>
	/// -------------------------------------------------------------------
	[DataContract]
	public struct FootPerSecondSquared : IComparable, IUnitizedValue, ILinearAcceleration, IEquatable<ILinearAcceleration>, IComparable<ILinearAcceleration>, IEquatable<FootPerSecondSquared>, IComparable<FootPerSecondSquared>
	{
		/// <summary>
		/// Holds the category interface rather than this struct, so every linear acceleration unit
		/// reports the same CategoryType.
		/// </summary>
		private readonly static Type _categroyType = typeof(ILinearAcceleration);

		/// -------------------------------------------------------------------
		/// <summary>value constructor.</summary>
		/// <param name="value">value.</param>
		/// -------------------------------------------------------------------
		[JsonConstructor] public FootPerSecondSquared(double value)
		{
			// Newtonsoft.Json calls this constructor and matches the parameter name to the Value
			// property. DataContract deserialization sets Value through its private setter
			// instead.
			Value = value;
		}

		/// -------------------------------------------------------------------
		/// <summary>Measurement constructor.</summary>
		/// <param name="measurement">Measurement.</param>
		/// -------------------------------------------------------------------
		public FootPerSecondSquared(ILinearAcceleration measurement)
		{
			// Stores the value converted into ft/s²; the source unit is not kept. A null
			// measurement throws NullReferenceException.
			Value = ConvertFromSystemUnit(measurement.InSystemUnits());
		}

		/// -----------------------------------------------------------------
		/// <summary>value in feet per second squared.</summary>
		/// -----------------------------------------------------------------
		[DataMember] public double Value { get; private set; }

		/// -----------------------------------------------------------------
		/// <summary>Suffix.</summary>
		/// -----------------------------------------------------------------
		public static string Suffix
		{
			get
			{
				return "ft/s\u00B2";
			}
		}

		/// <summary>
		/// Returns the units of measure from the instance.
		/// </summary>
		string IUnitizedValue.Suffix
		{
			get
			{
				// The explicit interface member returns the shared static suffix, so every
				// instance reports the same text.
				return Suffix;
			}
		}

		/// <summary>
		/// Checks the classes internal value for validity (e.g., not NaN).
		/// </summary>
		public bool IsValid
		{
			get
			{
				// Only NaN is rejected, so infinities, such as the result of dividing by zero,
				// still count as valid.
				return !double.IsNaN(Value);
			}
		}

		/// <summary>
		/// Returns the unit measurement type.
		/// </summary>
		public Type CategoryType
		{
			get
			{
				return _categroyType;
			}
		}

		/// -----------------------------------------------------------------
		/// <summary>
		/// Converts a double from this unit system into meters per second squared.
		/// </summary>
		/// <param name="value">Value In Feet Per Second Squared.</param>
		/// <returns>Value In Meters Per Second Squared.</returns>
		/// -----------------------------------------------------------------
		public static double ConvertToSystemUnit(double value)
		{
			// One foot is exactly 0.3048 m, so 2 ft/s² becomes 0.6096 m/s².
			return value * 0.3048;
		}

		/// -----------------------------------------------------------------
		/// <summary>
		/// Converts from meters per second squared into this unit system.
		/// </summary>
		/// <param name="value">Value In Meters Per Second Squared.</param>
		/// <returns>Value In Feet Per Second Squared.</returns>
		/// -----------------------------------------------------------------
		public static double ConvertFromSystemUnit(double value)
		{
			// Inverse of ConvertToSystemUnit, e.g. 9.80665 m/s² / 0.3048 ≈ 32.174 ft/s². A round
			// trip may differ in the last bits.
			return value / 0.3048;
		}

		/// <summary>
		/// Converts a double from this unit system into meters per second squared.
		/// </summary>
		/// <param name="value">Value In Feet Per Second Squared.</param>
		/// <returns>Value In Meters Per Second Squared.</returns>
		public double ConvertToSystemUnitFromInstance(double value)
		{
			return ConvertToSystemUnit(value);
		}

		/// <summary>
		/// Converts from meters per second squared into this unit system.
		/// </summary>
		/// <param name="value">Value In Meters Per Second Squared.</param>
		/// <returns>Value In Feet Per Second Squared.</returns>
		public double ConvertFromSystemUnitFromInstance(double value)
		{
			return ConvertFromSystemUnit(value);
		}

		/// -----------------------------------------------------------------
		/// <summary>Implicitly converts a value to a FootPerSecondSquared.</summary>
		/// <param name="number">value.</param>
		/// -----------------------------------------------------------------
		public static implicit operator FootPerSecondSquared(double number)
		{
			// Any double, including NaN and infinities, is taken as ft/s² without checks. The
			// IUnitizedValue comparison overloads rely on this conversion.
			return new FootPerSecondSquared(number);
		}

		/// -------------------------------------------------------------------
		/// <summary>
		/// Explicit operator to convert to MillimetresPerSecondSquared from FootPerSecondSquared.
		/// </summary>
		/// <param name="measurement">Measurement.</param>
		/// -------------------------------------------------------------------
		public static explicit operator MillimetresPerSecondSquared(FootPerSecondSquared measurement)
		{
			// Goes through m/s², so the result carries the rounding of two conversions.
			return new MillimetresPerSecondSquared(MillimetresPerSecondSquared.ConvertFromSystemUnit(measurement.InSystemUnits()));
		}

		/// -------------------------------------------------------------------
		/// <summary>
		/// Explicit operator to convert to CentimetresPerSecondSquared from FootPerSecondSquared.
		/// </summary>
		/// <param name="measurement">Measurement.</param>
		/// -------------------------------------------------------------------
		public static explicit operator CentimetresPerSecondSquared(FootPerSecondSquared measurement)
		{
			return new CentimetresPerSecondSquared(CentimetresPerSecondSquared.ConvertFromSystemUnit(measurement.InSystemUnits()));
		}

		/// -------------------------------------------------------------------
		/// <summary>
		/// Explicit operator to convert to MeterPerSecondSquared from FootPerSecondSquared.
		/// </summary>
		/// <param name="measurement">Measurement.</param>
		/// -------------------------------------------------------------------
		public static explicit operator MeterPerSecondSquared(FootPerSecondSquared measurement)
		{
			return new MeterPerSecondSquared(MeterPerSecondSquared.ConvertFromSystemUnit(measurement.InSystemUnits()));
		}

		/// -------------------------------------------------------------------
		/// <summary>
		/// Explicit operator to convert to inch_s2 from FootPerSecondSquared.
		/// </summary>
		/// <param name="measurement">Measurement.</param>
		/// -------------------------------------------------------------------
		public static explicit operator inch_s2(FootPerSecondSquared measurement)
		{
			return new inch_s2(inch_s2.ConvertFromSystemUnit(measurement.InSystemUnits()));
		}
		
		/// <summary>
		/// Unary plus operator; returns the specified measurement unchanged.
		/// </summary>
		/// <param name="object1">The measurement for which to return the positive identity.</param>
		public static FootPerSecondSquared operator +(FootPerSecondSquared object1)
		{
			return object1;
		}
		
		/// <summary>
		/// Unary minus operator; returns the negated measurement.
		/// </summary>
		/// <param name="object1">The measurement for which to return the negated object.</param>
		public static FootPerSecondSquared operator -(FootPerSecondSquared object1)
		{
			// NaN stays NaN, and zero becomes negative zero.
			return new FootPerSecondSquared(-1.0 * object1.Value);
		}

		/// -------------------------------------------------------------------
		/// <summary>
		/// Converts back to system units.
		/// </summary>
		/// -------------------------------------------------------------------
		public double InSystemUnits()
		{
			return ConvertToSystemUnit(Value);
		}

		/// -------------------------------------------------------------------
		/// <summary>
		/// Returns a new instance with the given value; does not mutate the instance.
		/// </summary>
		/// -------------------------------------------------------------------
		public FootPerSecondSquared ReassignClone(double newValue)
		{
			// The result depends only on newValue; this instance's Value is not read.
			return new FootPerSecondSquared(newValue);
		}

		/// -------------------------------------------------------------------
		/// <summary>
		/// Returns a new instance with the given value; does not mutate the instance.
		/// </summary>
		/// -------------------------------------------------------------------
		IUnitizedValue IUnitizedValue.ReassignClone(double newValue)
		{
			// Returns the new struct boxed as IUnitizedValue.
			return ReassignClone(newValue);
		}

		/// -------------------------------------------------------------------
		/// <summary>
		/// Clone, in interfaces for c# 7.0 compatibility.
		/// </summary>
		/// -------------------------------------------------------------------
		public FootPerSecondSquared Clone()
		{
			// For this struct a plain assignment gives the same copy.
			return new FootPerSecondSquared(Value);
		}

		/// -------------------------------------------------------------------
		/// <summary>
		/// Clone, in interfaces for c# 7.0 compatibility.
		/// </summary>
		/// -------------------------------------------------------------------
		IUnitizedValue IUnitizedValue.Clone()
		{
			return Clone();
		}

		/// -----------------------------------------------------------------
		/// <summary>Convert to string.</summary>
		/// <returns>String.</returns>
		/// -----------------------------------------------------------------
		public override string ToString()
		{
			// Invariant culture makes the decimal separator always a period, whatever the thread
			// culture is.
			return Value.ToString(System.Globalization.CultureInfo.InvariantCulture)
             + " " + Suffix;
		}

		/// -----------------------------------------------------------------
		/// <summary>Convert to string.</summary>
		/// <returns>String.</returns>
		/// -----------------------------------------------------------------
		public string ToString(int decimalPlaces)
		{
			var value = this.Value;
			// With 3 places the format is "#0.###": 1.23456 gives "1.235 ft/s²" and 2.5 gives "2.5
			// ft/s²", since trailing zeros are dropped. Zero or negative counts round to an
			// integer, e.g. 2.7 gives "3". The current culture is used here, unlike ToString().
			return value.ToString(decimalPlaces > 0 ? "#0." + new string('#', decimalPlaces) : "#0")
                + " " + Suffix;
		}

		/// -------------------------------------------------------------------
		/// <summary>
		/// Addition operator.
		/// </summary>
		/// <param name="addend">Addend.</param>
		/// -------------------------------------------------------------------
		IUnitizedValue IUnitizedValue.Add(IUnitizedValue addend)
		{
			// Acceleration addends are checked first and combined in system units. For example, 1
			// ft/s² + 1 m/s² gives (0.3048 + 1) / 0.3048 ≈ 4.2808 ft/s². An IAbsolute addend's raw
			// Value is added as if already in ft/s². A null addend matches neither test and
			// reaches the throw.
			if (addend is ILinearAcceleration)
			{return this.ReassignClone(ConvertFromSystemUnit(this.InSystemUnits() + addend.InSystemUnits()));}
			else if (addend is IAbsolute)
			{return this.ReassignClone(Value + addend.Value);}
			else
			{throw new ArgumentInvalidAlert("Incompatible units.", string.Format("{0} cannot be added to {1}.",
             addend, this));}
		}

		/// -------------------------------------------------------------------
		/// <summary>
		/// Subtraction operator.
		/// </summary>
		/// <param name="subtrahend">Subtrahend.</param>
		/// -------------------------------------------------------------------
		IUnitizedValue IUnitizedValue.Subtract(IUnitizedValue subtrahend)
		{
			// Same dispatch as Add: another acceleration unit is subtracted in m/s², an IAbsolute
			// value is subtracted raw, and anything else, including null, throws
			// ArgumentInvalidAlert.
			if (subtrahend is ILinearAcceleration)
			{return this.ReassignClone(ConvertFromSystemUnit(InSystemUnits() - subtrahend.InSystemUnits()));}
			else if (subtrahend is IAbsolute)
			{return this.ReassignClone(Value - subtrahend.Value);}
			else
			{throw new ArgumentInvalidAlert("Incompatible units.", string.Format("{0} cannot be subtracted from {1}.",
             subtrahend, this));}
		}

		/// -------------------------------------------------------------------
		/// <summary>
		/// Multiply operator.
		/// </summary>
		/// <param name="multiplier">Multiplier.</param>
		/// -------------------------------------------------------------------
		IUnitizedValue IUnitizedValue.Multiply(double multiplier)
		{
			return Multiply(multiplier);
		}

		/// -------------------------------------------------------------------
		/// <summary>
		/// Divide operator.
		/// </summary>
		/// <param name="divisor">Divisor.</param>
		/// -------------------------------------------------------------------
		IUnitizedValue IUnitizedValue.Divide(double divisor)
		{
			return Divide(divisor);
		}

		/// -------------------------------------------------------------------
		/// <summary>
		/// Addition operator.
		/// </summary>
		/// <param name="addend">Addend.</param>
		/// -------------------------------------------------------------------
		public FootPerSecondSquared Add(FootPerSecondSquared addend)
		{
			// Both operands are already in ft/s², so their raw values add without conversion.
			return ReassignClone(Value + addend.Value);
		}

		/// -------------------------------------------------------------------
		/// <summary>
		/// Subtraction operator.
		/// </summary>
		/// <param name="subtrahend">Subtrahend.</param>
		/// -------------------------------------------------------------------
		public FootPerSecondSquared Subtract(FootPerSecondSquared subtrahend)
		{
			return ReassignClone(Value - subtrahend.Value);
		}

		/// -------------------------------------------------------------------
		/// <summary>
		/// Multiply operator.
		/// </summary>
		/// <param name="multiplier">Multiplier.</param>
		/// -------------------------------------------------------------------
		public FootPerSecondSquared Multiply(double multiplier)
		{
			return ReassignClone(Value * multiplier);
		}

		/// -------------------------------------------------------------------
		/// <summary>
		/// Divide operator.
		/// </summary>
		/// <param name="divisor">Divisor.</param>
		/// -------------------------------------------------------------------
		public FootPerSecondSquared Divide(double divisor)
		{
			// A zero divisor throws nothing: it yields an infinity, or NaN when Value is also
			// zero.
			return ReassignClone(Value / divisor);
		}

		/// -----------------------------------------------------------------
		/// <summary>Equals.</summary>
		/// <param name="testValue">Test value.</param>
		/// <returns>Is the value almost equal to the test value?</returns>
		/// -----------------------------------------------------------------
		public bool Equals(double testValue)
		{
			// The tolerance is applied to the ft/s² values, not to system units, so the same
			// physical gap counts for about 3.28 times more here than in CompareTo.
			return Precision.AlmostEqual(this.Value, testValue, LinearAcceleration.DefaultEpsilon);
		}

		/// -----------------------------------------------------------------
		/// <summary>NotEqual.</summary>
		/// <param name="testValue">Test value.</param>
		/// <returns>Is the value not equal to the test value?</returns>
		/// -----------------------------------------------------------------
		public bool NotEqual(double testValue)
		{
			return !Equals(testValue);
		}

		/// -----------------------------------------------------------------
		/// <summary>LessThan.</summary>
		/// <param name="testValue">Test value.</param>
		/// <returns>Is the value less than the test value?</returns>
		/// -----------------------------------------------------------------
		public bool LessThan(double testValue)
		{
			return Value < testValue;
		}

		/// -----------------------------------------------------------------
		/// <summary>LessThanOrEqual.</summary>
		/// <param name="testValue">Test value.</param>
		/// <returns>Is the value less than or equal to the test value?</returns>
		/// -----------------------------------------------------------------
		public bool LessThanOrEqual(double testValue)
		{
			// A strict less-than is tried first, then tolerant equality. A value slightly above
			// testValue but within epsilon therefore counts as less than or equal.
			if(!LessThan(testValue)) {
				return Equals(testValue);}
			return true;
		}

		/// -----------------------------------------------------------------
		/// <summary>GreaterThan.</summary>
		/// <param name="testValue">Test value.</param>
		/// <returns>Is the value greater than the test value?</returns>
		/// -----------------------------------------------------------------
		public bool GreaterThan(double testValue)
		{
			return Value > testValue;
		}

		/// -----------------------------------------------------------------
		/// <summary>GreaterThanOrEqual.</summary>
		/// <param name="testValue">Test value.</param>
		/// <returns>Is the value greater than or equal to the test value?</returns>
		/// -----------------------------------------------------------------
		public bool GreaterThanOrEqual(double testValue)
		{
			// Mirrors LessThanOrEqual: strict comparison first, then tolerant equality.
			// GreaterThan alone is strict, so a value just above testValue can be both GreaterThan
			// and Equals.
			if(!GreaterThan(testValue)) {
				return Equals(testValue);}
			return true;
		}

		/// -----------------------------------------------------------------
		/// <summary>Equals.</summary>
		/// <param name="testValue">Test value.</param>
		/// <returns>Is the value almost equal to the test value?</returns>
		/// -----------------------------------------------------------------
		public bool Equals(FootPerSecondSquared testValue)
		{
			return Equals(testValue.Value);
		}

		/// -----------------------------------------------------------------
		/// <summary>NotEqual.</summary>
		/// <param name="testValue">Test value.</param>
		/// <returns>Is the value not equal to the test value?</returns>
		/// -----------------------------------------------------------------
		public bool NotEqual(FootPerSecondSquared testValue)
		{
			return !Equals(testValue);
		}

		/// -----------------------------------------------------------------
		/// <summary>LessThan.</summary>
		/// <param name="testValue">Test value.</param>
		/// <returns>Is the value less than the test value?</returns>
		/// -----------------------------------------------------------------
		public bool LessThan(FootPerSecondSquared testValue)
		{
			return LessThan(testValue.Value);
		}

		/// -----------------------------------------------------------------
		/// <summary>LessThanOrEqual.</summary>
		/// <param name="testValue">Test value.</param>
		/// <returns>Is the value less than or equal to the test value?</returns>
		/// -----------------------------------------------------------------
		public bool LessThanOrEqual(FootPerSecondSquared testValue)
		{
			return LessThanOrEqual(testValue.Value);
		}

		/// -----------------------------------------------------------------
		/// <summary>GreaterThan.</summary>
		/// <param name="testValue">Test value.</param>
		/// <returns>Is the value greater than the test value?</returns>
		/// -----------------------------------------------------------------
		public bool GreaterThan(FootPerSecondSquared testValue)
		{
			return GreaterThan(testValue.Value);
		}

		/// -----------------------------------------------------------------
		/// <summary>GreaterThanOrEqual.</summary>
		/// <param name="testValue">Test value.</param>
		/// <returns>Is the value greater than or equal to the test value?</returns>
		/// -----------------------------------------------------------------
		public bool GreaterThanOrEqual(FootPerSecondSquared testValue)
		{
			return GreaterThanOrEqual(testValue.Value);
		}

		/// -------------------------------------------------------------------
		/// <summary>Equals.</summary>
		/// <param name="value">Test value.</param>
		/// -------------------------------------------------------------------
		public bool Equals(ILinearAcceleration value)
		{
			// The other measurement is brought into ft/s² before the tolerant comparison.
			return Equals(ConvertFromSystemUnit(value.InSystemUnits()));
		}

		/// -------------------------------------------------------------------
		/// <summary>Equals.</summary>
		/// <param name="value">Test value.</param>
		/// -------------------------------------------------------------------
		public bool Equals(IUnitizedValue value)
		{
			// The cast throws InvalidCastException for any IUnitizedValue that is not an
			// ILinearAcceleration, including IAbsolute values that Add accepts. The
			// FootPerSecondSquared cast uses the implicit double operator.
			return Equals((FootPerSecondSquared)ConvertFromSystemUnit(((ILinearAcceleration)value).InSystemUnits()));
		}

		/// -------------------------------------------------------------------
		/// <summary>NotEqual.</summary>
		/// <param name="value">Test value.</param>
		/// -------------------------------------------------------------------
		public bool NotEqual(IUnitizedValue value)
		{
			return !Equals((FootPerSecondSquared)ConvertFromSystemUnit(((ILinearAcceleration)value).InSystemUnits()));
		}

		/// -------------------------------------------------------------------
		/// <summary>LessThan.</summary>
		/// <param name="value">Test value.</param>
		/// -------------------------------------------------------------------
		public bool LessThan(IUnitizedValue value)
		{
			return LessThan((FootPerSecondSquared)ConvertFromSystemUnit(((ILinearAcceleration)value).InSystemUnits()));
		}

		/// -------------------------------------------------------------------
		/// <summary>LessThanOrEqual.</summary>
		/// <param name="value">Test value.</param>
		/// -------------------------------------------------------------------
		public bool LessThanOrEqual(IUnitizedValue value)
		{
			return LessThanOrEqual((FootPerSecondSquared)ConvertFromSystemUnit(((ILinearAcceleration)value).InSystemUnits()));
		}

		/// -------------------------------------------------------------------
		/// <summary>GreaterThan.</summary>
		/// <param name="value">Test value.</param>
		/// -------------------------------------------------------------------
		public bool GreaterThan(IUnitizedValue value)
		{
			return GreaterThan((FootPerSecondSquared)ConvertFromSystemUnit(((ILinearAcceleration)value).InSystemUnits()));
		}

		/// -------------------------------------------------------------------
		/// <summary>GreaterThanOrEqual.</summary>
		/// <param name="value">Test value.</param>
		/// -------------------------------------------------------------------
		public bool GreaterThanOrEqual(IUnitizedValue value)
		{
			return GreaterThanOrEqual((FootPerSecondSquared)ConvertFromSystemUnit(((ILinearAcceleration)value).InSystemUnits()));
		}

		/// <summary>
		/// Compares to.
		/// </summary>
		/// <param name="other">Other.</param>
		public int CompareTo(object other)
		{
			// A non-acceleration argument throws InvalidCastException. Null passes the cast and
			// then fails with NullReferenceException in CompareTo.
			return CompareTo((ILinearAcceleration)other);
		}

		/// <summary>
		/// Compares to.
		/// </summary>
		/// <param name="other">Other.</param>
		public int CompareTo(FootPerSecondSquared other)
		{
			// The struct is boxed to reach the interface overload, so comparison always goes
			// through system units.
			return CompareTo((ILinearAcceleration)other);
		}

		/// <summary>
		/// Compares to.
		/// </summary>
		/// <param name="other">Other.</param>
		public int CompareTo(ILinearAcceleration other)
		{
			// Compares in m/s², so the tolerance applies to system units here, whereas Equals
			// applies the same epsilon to ft/s² values. Returns 0 when the two are within
			// tolerance, otherwise the sign of the difference. A null argument throws
			// NullReferenceException.
			return MathNet.Numerics.Precision.CompareTo(InSystemUnits(), other.InSystemUnits(),
               LinearAcceleration.DefaultEpsilon);
		}
	}
}
