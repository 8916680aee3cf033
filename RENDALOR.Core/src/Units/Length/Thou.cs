using System;
using System.Globalization;
using System.Runtime.Serialization;
using RENDALOR.Alerts;
using RENDALOR.Units;
using RENDALOR.Units.Length;
using RENDALOR.Units.Absolute;
using MathNet.Numerics;
using Newtonsoft.Json;

namespace RENDALOR.Units.Length
{
	/*----------------------------------------------------------------------------------*/
	/// <summary>
	/// Represents a thou value. Effectively just a <see cref="double"/>.
	/// </summary>
	[DataContract]
	public struct Thou : IComparable, IUnitizedValue, ILength, IEquatable<ILength>, IComparable<ILength>, IEquatable<Thou>, IComparable<Thou>
	{
		#region Private Variables

		/*------------------------------------------------------------------------------*/
		[DataMember]
		public double Value {
			// The getter is marked readonly so reading Value from a readonly field or an in
			// parameter does not force a defensive copy of the struct.
			readonly get {
				return _value;
			}
			// The private setter keeps the value immutable to callers while still letting
			// DataContract deserialization write the member back.
			private set {
				_value = value;
			}
		}
		/// <summary>
		/// This is the only state, so default(Thou) is zero thou and every copy is independent.
		/// </summary>
		private double _value;

		/*------------------------------------------------------------------------------*/
		private static readonly Type _categroyType = typeof(ILength);

		#endregion

		#region Construction

		/*------------------------------------------------------------------------------*/
		[JsonConstructor]
		public Thou(double value)
		{
			// Newtonsoft matches the JSON "Value" member to this parameter by name, so the
			// parameter must keep that name for the number to be restored.
			_value = value;
		}

		/*------------------------------------------------------------------------------*/
		public Thou(ILength measurement)
		{
			// Converts through the system unit, so any ILength is accepted; a length worth 0.0254
			// system units becomes 1000 th. A null measurement throws when InSystemUnits is
			// called.
			_value = ConvertFromSystemUnit(measurement.InSystemUnits());
		}

		#endregion

		/****************************************************************************//**
		 *	Properties of the IUnitizedValue interfaces
		 *******************************************************************************/
		/// <summary>Returns the unit suffix.</summary>
		public static string Suffix {
			// Both ToString overloads append this suffix after a single space.
			get { return "th"; }
		}
		string IUnitizedValue.Suffix {
			get { return Suffix; }
		}

		/// <summary>Indicates whether the current measurement value is within the
		/// capability of the type.</summary>
		public bool IsValid {
			// Only NaN counts as invalid; positive and negative infinity, such as from dividing by
			// zero, still report as valid.
			get { return !Double.IsNaN(Value); }
		}

		/// <summary>
		/// A <see cref="System.Type"/> that indicates the unit type category.
		/// </summary>
		public Type CategoryType {
			// One static Type is shared by every instance; Thou and Kilometre both report ILength
			// as their category.
			get { return _categroyType; }
		}

		/*------------------------------------------------------------------------------*/
		public static double ConvertToSystemUnit(double value)
		{
		    // One thou is 2.54e-05 system units, so 1000 th becomes 0.0254.
		    return value * 2.54e-05;
		}

		/*------------------------------------------------------------------------------*/
		public static double ConvertFromSystemUnit(double value)
		{
		    // 0.0254 system units become 1000 th. Because 2.54e-05 has no exact binary form, a
		    // round trip can differ in the last bits.
		    return value / 2.54e-05;
		}

		/*------------------------------------------------------------------------------*/
		public double ConvertToSystemUnitFromInstance(double value)
	    {
	        // Instance forwarders to the static conversions, for callers that hold a value rather
	        // than naming the type.
	        return ConvertToSystemUnit(value);
	    }

		/*------------------------------------------------------------------------------*/
		public double ConvertFromSystemUnitFromInstance(double value)
	    {
	        return ConvertFromSystemUnit(value);
	    }

		#region Cast operations
		/*------------------------------------------------------------------------------*/
		/// <summary>Implicit operator that allows instantiation from double.</summary>
		/// <returns>Thou</returns>
		/// <param name="number">A double precision number.</param>
		public static implicit operator Thou(double number)
		{
			// Any bare double is taken as thou with no unit check, so Thou t = 3 means 3 th. The
			// comparison methods below also rely on this when they cast a double with (Thou).
			return new Thou(number);
		}

		/*------------------------------------------------------------------------------*/
		/// <summary>Explicit operator that converts the measurement to another 
		/// unit.</summary>
		/// <returns>Nanometer</returns>
		/// <param name="measurement">The measurement to be converted.</param>
		public static explicit operator Nanometer(Thou measurement)
		{
		    // Every cross-unit cast goes through system units in two floating-point steps:
		    // multiply by 2.54e-05, then apply the target's own factor. Results can therefore
		    // differ from an exact ratio in the last bits.
		    return new Nanometer(Nanometer.ConvertFromSystemUnit(measurement.InSystemUnits()));
		}

		/// <summary>Explicit operator that converts the measurement to another 
		/// unit.</summary>
		/// <returns>Micrometer</returns>
		/// <param name="measurement">The measurement to be converted.</param>
		public static explicit operator Micrometer(Thou measurement)
		{
		    return new Micrometer(Micrometer.ConvertFromSystemUnit(measurement.InSystemUnits()));
		}

		/// <summary>Explicit operator that converts the measurement to another 
		/// unit.</summary>
		/// <returns>Millimetre</returns>
		/// <param name="measurement">The measurement to be converted.</param>
		public static explicit operator Millimetre(Thou measurement)
		{
		    return new Millimetre(Millimetre.ConvertFromSystemUnit(measurement.InSystemUnits()));
		}

		/// <summary>Explicit operator that converts the measurement to another 
		/// unit.</summary>
		/// <returns>Centimetre</returns>
		/// <param name="measurement">The measurement to be converted.</param>
		public static explicit operator Centimetre(Thou measurement)
		{
		    return new Centimetre(Centimetre.ConvertFromSystemUnit(measurement.InSystemUnits()));
		}

		/// <summary>Explicit operator that converts the measurement to another 
		/// unit.</summary>
		/// <returns>Decimetre</returns>
		/// <param name="measurement">The measurement to be converted.</param>
		public static explicit operator Decimetre(Thou measurement)
		{
		    return new Decimetre(Decimetre.ConvertFromSystemUnit(measurement.InSystemUnits()));
		}

		/// <summary>Explicit operator that converts the measurement to another 
		/// unit.</summary>
		/// <returns>Metre</returns>
		/// <param name="measurement">The measurement to be converted.</param>
		public static explicit operator Metre(Thou measurement)
		{
		    return new Metre(Metre.ConvertFromSystemUnit(measurement.InSystemUnits()));
		}

		/// <summary>Explicit operator that converts the measurement to another 
		/// unit.</summary>
		/// <returns>Decametre</returns>
		/// <param name="measurement">The measurement to be converted.</param>
		public static explicit operator Decametre(Thou measurement)
		{
		    return new Decametre(Decametre.ConvertFromSystemUnit(measurement.InSystemUnits()));
		}

		/// <summary>Explicit operator that converts the measurement to another 
		/// unit.</summary>
		/// <returns>Hectometre</returns>
		/// <param name="measurement">The measurement to be converted.</param>
		public static explicit operator Hectometre(Thou measurement)
		{
		    return new Hectometre(Hectometre.ConvertFromSystemUnit(measurement.InSystemUnits()));
		}

		/// <summary>Explicit operator that converts the measurement to another 
		/// unit.</summary>
		/// <returns>Kilometre</returns>
		/// <param name="measurement">The measurement to be converted.</param>
		public static explicit operator Kilometre(Thou measurement)
		{
		    // Example: 1 th is 2.54e-05 system units, which the kilometre conversion turns into
		    // 2.54e-08 km.
		    return new Kilometre(Kilometre.ConvertFromSystemUnit(measurement.InSystemUnits()));
		}

		/// <summary>Explicit operator that converts the measurement to another 
		/// unit.</summary>
		/// <returns>Inch</returns>
		/// <param name="measurement">The measurement to be converted.</param>
		public static explicit operator Inch(Thou measurement)
		{
		    return new Inch(Inch.ConvertFromSystemUnit(measurement.InSystemUnits()));
		}

		/// <summary>Explicit operator that converts the measurement to another 
		/// unit.</summary>
		/// <returns>Foot</returns>
		/// <param name="measurement">The measurement to be converted.</param>
		public static explicit operator Foot(Thou measurement)
		{
		    return new Foot(Foot.ConvertFromSystemUnit(measurement.InSystemUnits()));
		}

		/// <summary>Explicit operator that converts the measurement to another 
		/// unit.</summary>
		/// <returns>Yard</returns>
		/// <param name="measurement">The measurement to be converted.</param>
		public static explicit operator Yard(Thou measurement)
		{
		    return new Yard(Yard.ConvertFromSystemUnit(measurement.InSystemUnits()));
		}

		/// <summary>Explicit operator that converts the measurement to another 
		/// unit.</summary>
		/// <returns>Mile</returns>
		/// <param name="measurement">The measurement to be converted.</param>
		public static explicit operator Mile(Thou measurement)
		{
		    return new Mile(Mile.ConvertFromSystemUnit(measurement.InSystemUnits()));
		}

		/// <summary>Explicit operator that converts the measurement to another 
		/// unit.</summary>
		/// <returns>NauticalMile</returns>
		/// <param name="measurement">The measurement to be converted.</param>
		public static explicit operator NauticalMile(Thou measurement)
		{
		    return new NauticalMile(NauticalMile.ConvertFromSystemUnit(measurement.InSystemUnits()));
		}
		#endregion

		#region Operator overloads
		/*------------------------------------------------------------------------------*/
		/// <summary>Overload for the unary '+' operator.</summary>
		/// <returns>The object.</returns>
		/// <param name="object1">The object to be operated on.</param>
		public static Thou operator +(Thou object1)
		{
			// Returns a copy, since the struct is passed by value.
			return object1;
		}

		/*------------------------------------------------------------------------------*/
		/// <summary>Overload for the unary '-' operator.</summary>
		/// <returns>The negative of the object.</returns>
		/// <param name="object1">The object to be negated.</param>
		public static Thou operator -(Thou object1)
		{
			// Negation keeps the unit. A NaN value stays NaN, so IsValid carries over.
			return new Thou(-object1.Value);
		}
		#endregion

		#region Clone Operations
		/*------------------------------------------------------------------------------*/
		/// <summary>Gets the value converted to the system dimension.</summary>
		/// <returns>The dimensioned value converted to the system dimension.</returns>
		public double InSystemUnits()
		{
			return ConvertToSystemUnit(Value);
		}

		/*------------------------------------------------------------------------------*/
		/// <summary>Creates a new value object with the given value with the same 
		/// dimension.</summary>
		/// <returns>The new value object.</returns>
		/// <param name="newValue">The new value.</param>
		public Thou ReassignClone(double newValue)
		{
			// Only the unit is kept from this instance; its current value plays no part in the
			// result.
			return new Thou(newValue);
		}

		/*------------------------------------------------------------------------------*/
		/// <summary>Clone the value.</summary>
		/// <returns>A copy of the object.</returns>
		public Thou Clone()
		{
			return new Thou(Value);
		}

		/*------------------------------------------------------------------------------*/
		IUnitizedValue IUnitizedValue.ReassignClone(double newValue)
		{
			// These explicit interface members return the struct boxed as IUnitizedValue, so the
			// caller holds a separate copy.
			return ReassignClone(newValue);
		}

		/*------------------------------------------------------------------------------*/
		IUnitizedValue IUnitizedValue.Clone()
		{
			return Clone();
		}
		#endregion

		#region Formatting
		/*------------------------------------------------------------------------------*/
		/// <summary>
		/// Formats the string in the most straightforward manner.
		/// (e.g. "3.50000000001 th")
		/// </summary>
		/// <returns>A string representation of the value.</returns>
		public override string ToString()
		{
			// The invariant culture always prints '.' as the decimal separator, so 3.5 shows as
			// "3.5 th" on any machine.
			return Value.ToString(CultureInfo.InvariantCulture) + " " + Suffix;
		}
		#endregion

		#region String converter
		/*------------------------------------------------------------------------------*/
		/// <summary>
		/// Formats the string.
		/// (e.g. to1.ToString(3) yields "3.5 th")
		/// </summary>
		/// <returns>The formatted string.</returns>
		/// <param name="decimalPlaces">The maximum number of decimal places to display.</param>
		public string ToString(int decimalPlaces)
		{
			// '#' places drop trailing zeros: with 3 places, 3.5 shows as "3.5" and 3.14159 as
			// "3.142". Zero or negative places give "#0", a whole number with at least one digit.
			string formatString = decimalPlaces > 0 ? "#0." + new String('#', decimalPlaces) : "#0";
			// No culture is passed here, so unlike ToString() the decimal separator follows the
			// current culture.
			return Value.ToString(formatString) + " " + Suffix;
		}
		#endregion

		#region Arithmetic operations
		/*------------------------------------------------------------------------------*/
		IUnitizedValue IUnitizedValue.Add(IUnitizedValue addend)
		{
			if (addend is ILength) {
				// Lengths of any unit are summed in system units and converted back, so the result
				// is always in thou. For example, 1000 th plus a length worth 0.0254 system units
				// gives about 2000 th. The ILength test runs first, so a value that were both
				// ILength and IAbsolute would take this branch.
				return ReassignClone(ConvertFromSystemUnit(InSystemUnits() + addend.InSystemUnits()));
			} else if (addend is IAbsolute) {
				// A dimensionless value is added to the thou number as it stands, with no
				// conversion.
				return ReassignClone(Value + addend.Value);
			} else {
				// Everything else ends here and raises the alert, including a null addend, which
				// matches neither type test.
				string error = String.Format("{0} cannot be added to {1}.", addend, this);
				throw new ArgumentInvalidAlert("Incompatible units.", error);
			}
		}

		/*------------------------------------------------------------------------------*/
		IUnitizedValue IUnitizedValue.Subtract(IUnitizedValue subtrahend)
		{
			if (subtrahend is ILength) {
				// The order is this minus subtrahend: 2000 th minus a length worth 0.0254 system
				// units gives about 1000 th.
				return ReassignClone(ConvertFromSystemUnit(InSystemUnits() - subtrahend.InSystemUnits()));
			} else if (subtrahend is IAbsolute) {
				// A dimensionless subtrahend is taken from the thou number directly.
				return ReassignClone(Value - subtrahend.Value);
			} else {
				// A null subtrahend also ends here, since it matches neither type test.
				string error = String.Format("{0} cannot be subtracted from {1}.", subtrahend, this);
				throw new ArgumentInvalidAlert("Incompatible units.", error);
			}
		}

		/*------------------------------------------------------------------------------*/
		IUnitizedValue IUnitizedValue.Multiply(double multiplier)
		{
			return Multiply(multiplier);
		}

		/*------------------------------------------------------------------------------*/
		IUnitizedValue IUnitizedValue.Divide(double divisor)
		{
			return Divide(divisor);
		}

		/*------------------------------------------------------------------------------*/
		/// <summary>Operation for adding values.</summary>
		/// <returns>The resulting sum.</returns>
		/// <param name="addend">The measurement to be added.</param>
		public Thou Add(Thou addend)
		{
		    // Both operands are already thou, so the raw numbers are added without conversion.
		    return ReassignClone(Value + addend.Value);
		}

		/*------------------------------------------------------------------------------*/
		/// <summary>Operation for subtracting values.</summary>
		/// <returns>The resulting difference.</returns>
		/// <param name="subtrahend">The measurement to be subtracted.</param>
		public Thou Subtract(Thou subtrahend)
		{
		    return ReassignClone(Value - subtrahend.Value);
		}

		/*------------------------------------------------------------------------------*/
		/// <summary>Operation for multiplying a value.</summary>
		/// <returns>The resulting product.</returns>
		/// <param name="multiplier">A multiplicative factor.</param>
		public Thou Multiply(double multiplier)
		{
		    return ReassignClone(Value * multiplier);
		}

		/*------------------------------------------------------------------------------*/
		/// <summary>Operation for dividing a value.</summary>
		/// <returns>The resulting quotient.</returns>
		/// <param name="divisor">A divisive factor.</param>
		public Thou Divide(double divisor)
		{
		    // Division by zero raises no exception. It yields infinity, or NaN when the value is
		    // also zero, and only NaN makes IsValid false.
		    return ReassignClone(Value / divisor);
		}
		#endregion

		#region Comparative operations
		/*------------------------------------------------------------------------------*/
		/// <summary>Test for value equivalence.</summary>
		/// <returns><c>true</c>, if equal within Epsilon (internal class accuracy), 
		/// <c>false</c> otherwise.</returns>
		/// <param name="testValue">Testvalue.</param>
		public bool Equals(double testValue)
		{
		    // Length.DefaultEpsilon is an absolute tolerance on the difference of thou numbers.
		    // Each unit type therefore gets a tolerance of a different physical size.
		    return Precision.AlmostEqual(Value, testValue, Length.DefaultEpsilon);
		}

		/*------------------------------------------------------------------------------*/
		/// <summary>Test for value non-equivalence.</summary>
		/// <returns><c>false</c>, if equal within Epsilon (internal class accuracy), 
		/// <c>true</c> otherwise.</returns>
		/// <param name="testValue">Testvalue.</param>
		public bool NotEqual(double testValue)
		{
		    return !Equals(testValue);
		}

		/*------------------------------------------------------------------------------*/
		/// <summary>Test for value less than (&lt;).</summary>
		/// <returns><c>true</c>, if less than testvalue, <c>false</c> otherwise.</returns>
		/// <param name="testValue">Testvalue.</param>
		public bool LessThan(double testValue)
		{
		    // This comparison is strict, with no tolerance, so for values within
		    // Length.DefaultEpsilon LessThan and Equals can both be true.
		    return Value < testValue;
		}

		/*------------------------------------------------------------------------------*/
		/// <summary>Test for value less than or equal to (&lt;=).</summary>
		/// <returns><c>true</c>, if equal or less than within Epsilon (internal class 
		/// accuracy), <c>false</c> otherwise.</returns>
		/// <param name="testValue">Testvalue.</param>
		public bool LessThanOrEqual(double testValue)
		{
		    // A value slightly above testValue but within Length.DefaultEpsilon still passes,
		    // because Equals is tolerant.
		    return LessThan(testValue) || Equals(testValue);
		}

		/*------------------------------------------------------------------------------*/
		/// <summary>Test for value greater than (&gt;).</summary>
		/// <returns><c>true</c>, if greater than testvalue, <c>false</c> otherwise.</returns>
		/// <param name="testValue">Testvalue.</param>
		public bool GreaterThan(double testValue)
		{
		    return Value > testValue;
		}

		/*------------------------------------------------------------------------------*/
		/// <summary>Test for value greater than or equal to (&gt;=).</summary>
		/// <returns><c>true</c>, if equal or greater than within Epsilon (internal class 
		/// accuracy), <c>false</c> otherwise.</returns>
		/// <param name="testValue">Testvalue.</param>
		public bool GreaterThanOrEqual(double testValue)
		{
		    // A value slightly below testValue but within Length.DefaultEpsilon still passes,
		    // because Equals is tolerant.
		    return GreaterThan(testValue) || Equals(testValue);
		}

		/*------------------------------------------------------------------------------*/
		/// <summary>Test for value equivalence.</summary>
		/// <returns><c>true</c>, if equal within Epsilon (internal class accuracy), <c>false</c>
		/// otherwise.</returns>
		/// <param name="testValue">Testvalue.</param>
		public bool Equals(Thou testValue)
		{
		    return Equals(testValue.Value);
		}

		/*------------------------------------------------------------------------------*/
		/// <summary>Test for value non-equivalence.</summary>
		/// <returns><c>false</c>, if equal within Epsilon (internal class accuracy), <c>true</c>
		/// otherwise.</returns>
		/// <param name="testValue">Testvalue.</param>
		public bool NotEqual(Thou testValue)
		{
		    return !Equals(testValue);
		}

		/*------------------------------------------------------------------------------*/
		/// <summary>Test for value less than (&lt;).</summary>
		/// <returns><c>true</c>, if less than testvalue, <c>false</c> otherwise.</returns>
		/// <param name="testValue">Testvalue.</param>
		public bool LessThan(Thou testValue)
		{
		    return LessThan(testValue.Value);
		}

		/*------------------------------------------------------------------------------*/
		/// <summary>Test for value less than or equal to (&lt;=).</summary>
		/// <returns><c>true</c>, if equal or less than within Epsilon (internal class 
		/// accuracy), <c>false</c> otherwise.</returns>
		/// <param name="testValue">Testvalue.</param>
		public bool LessThanOrEqual(Thou testValue)
		{
		    return LessThanOrEqual(testValue.Value);
		}

		/*------------------------------------------------------------------------------*/
		/// <summary>Test for value greater than (&gt;).</summary>
		/// <returns><c>true</c>, if greater than testvalue, <c>false</c> otherwise.</returns>
		/// <param name="testValue">Testvalue.</param>
		public bool GreaterThan(Thou testValue)
		{
		    return GreaterThan(testValue.Value);
		}

		/*------------------------------------------------------------------------------*/
		/// <summary>Test for value greater than or equal to (&gt;=).</summary>
		/// <returns><c>true</c>, if equal or greater than within Epsilon (internal class 
		/// accuracy), <c>false</c> otherwise.</returns>
		/// <param name="testValue">Testvalue.</param>
		public bool GreaterThanOrEqual(Thou testValue)
		{
		    return GreaterThanOrEqual(testValue.Value);
		}

		/*------------------------------------------------------------------------------*/
		/// <summary>Test for value equivalence.</summary>
		/// <returns><c>true</c>, if equal within Epsilon (internal class accuracy), 
		/// <c>false</c> otherwise.</returns>
		/// <param name="value">The value being tested.</param>
		public bool Equals(ILength value)
		{
            // The other length is converted into thou first, so the tolerance applies to thou
            // numbers, not system units.
            return this.Equals(ConvertFromSystemUnit(value.InSystemUnits()));
		}

		/*------------------------------------------------------------------------------*/
		/// <summary>Test for value equivalence.</summary>
		/// <returns><c>true</c>, if equal within Epsilon (internal class accuracy), 
		/// <c>false</c> otherwise.</returns>
		/// <param name="value">The value being tested.</param>
		public bool Equals(IUnitizedValue value)
		{
			// The cast to ILength throws InvalidCastException for any value that is not a length,
			// including a dimensionless one that Add and Subtract accept. The (Thou) cast on the
			// double only wraps the number.
			return Equals((Thou)ConvertFromSystemUnit(((ILength)value).InSystemUnits()));
		}

		/*------------------------------------------------------------------------------*/
		/// <summary>Test for value non-equivalence.</summary>
		/// <returns><c>false</c>, if equal within Epsilon (internal class accuracy), 
		/// <c>true</c> otherwise.</returns>
		/// <param name="value">The value being tested.</param>
		public bool NotEqual(IUnitizedValue value)
		{
			return !Equals((Thou)ConvertFromSystemUnit(((ILength)value).InSystemUnits()));
		}

		/*------------------------------------------------------------------------------*/
		/// <summary>Test for value less than (&lt;).</summary>
		/// <returns><c>true</c>, if less than testvalue, <c>false</c> otherwise.</returns>
		/// <param name="value">The value being tested.</param>
		public bool LessThan(IUnitizedValue value)
		{
			return LessThan((Thou)ConvertFromSystemUnit(((ILength)value).InSystemUnits()));
		}

		/*------------------------------------------------------------------------------*/
		/// <summary>Test for value less than or equal to (&lt;=).</summary>
		/// <returns><c>true</c>, if equal or less than within Epsilon (internal class 
		/// accuracy), <c>false</c> otherwise.</returns>
		/// <param name="value">The value being tested.</param>
		public bool LessThanOrEqual(IUnitizedValue value)
		{
			return LessThanOrEqual((Thou)ConvertFromSystemUnit(((ILength)value).InSystemUnits()));
		}

		/*------------------------------------------------------------------------------*/
		/// <summary>Test for value greater than (&gt;).</summary>
		/// <returns><c>true</c>, if greater than testvalue, <c>false</c> otherwise.</returns>
		/// <param name="value">The value being tested.</param>
		public bool GreaterThan(IUnitizedValue value)
		{
			return GreaterThan((Thou)ConvertFromSystemUnit(((ILength)value).InSystemUnits()));
		}

		/*------------------------------------------------------------------------------*/
		/// <summary>Test for value greater than or equal to (&gt;=).</summary>
		/// <returns><c>true</c>, if equal or greater than within Epsilon (internal class 
		/// accuracy), <c>false</c> otherwise.</returns>
		/// <param name="value">The value being tested.</param>
		public bool GreaterThanOrEqual(IUnitizedValue value)
		{
			return GreaterThanOrEqual((Thou)ConvertFromSystemUnit(((ILength)value).InSystemUnits()));
		}
		#endregion

		#region IComparable implementation
		/*------------------------------------------------------------------------------*/
		public int CompareTo(object other)
		{
			// An object that is not an ILength throws InvalidCastException. A null object reaches
			// CompareTo(ILength) and throws there when InSystemUnits is called.
			return CompareTo((ILength)other);
		}

		/*------------------------------------------------------------------------------*/
		public int CompareTo(Thou other)
		{
			// Boxing to ILength routes all three CompareTo overloads through one path.
			return CompareTo((ILength)other);
		}

		/*------------------------------------------------------------------------------*/
		public int CompareTo(ILength other)
		{
			// Unlike Equals, this tolerance applies in system units, where a gap of 1000 th
			// shrinks to 0.0254. CompareTo can therefore return 0 for two values that Equals
			// treats as different.
			return InSystemUnits().CompareTo(other.InSystemUnits(), Length.DefaultEpsilon);
		}
		#endregion
	}
}
