using System;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;
using RENDALOR;
using RENDALOR.Units.Absolute;
using MathNet.Numerics;
using Newtonsoft.Json;

namespace RENDALOR.Units.Speed {
	/// <summary>
	/// A datatype to store angular speed in standardized metric system units and pay attention to dimentional consistency when doing simple math.
	/// </summary>
	[DataContract]
	public struct rot_s : IComparable, IUnitizedValue, IAngularSpeed, IEquatable<IAngularSpeed>, IComparable<IAngularSpeed>, IEquatable<rot_s>, IComparable<rot_s> {
		/// <summary>
		/// The internal value of the measurement object in the experiment's default unit space.
		/// </summary>
		[DataMember]
		public double Value {
			// The getter is readonly so reading Value from a readonly field or an in parameter
			// does not force a defensive copy of the struct.
			readonly get;
			// The setter stays private, so only constructors assign Value and every arithmetic
			// method returns a new instance. DataContract serialization can still fill it because
			// the property carries DataMember.
			private set;
		}
		/// <summary>
		/// Constructing an rot_s datatype measuring <see cref="Value"/> angular speed.
		/// </summary> 
		/// <param name="value">The value in rot_s.</param>
		[JsonConstructor]
		public rot_s(double value) {
			// JsonConstructor makes Newtonsoft pick this constructor over the IAngularSpeed one.
			// Newtonsoft binds the JSON "Value" property to this parameter by name, ignoring case,
			// so the two names must stay aligned.
			Value = value;
		}
		/// <summary>
		/// Constructing a clone rot_s datatype measuring the same value as <see cref="AngularSpeed"/>.
		/// </summary> 
		/// <param name="measurement">The measurement to clone.</param>
		public rot_s(IAngularSpeed measurement) {
			// The source is read through system units, so any IAngularSpeed converts in: a deg_min
			// of 21600 is 2π in system units and becomes 1 rot/s. A null measurement throws at
			// InSystemUnits.
			Value = ConvertFromSystemUnit(measurement.InSystemUnits());
		}

		/// <summary>
		/// All instances share one Type object. deg_min and rad_min report the same
		/// typeof(IAngularSpeed), and that shared value groups the units into one category.
		/// </summary>
		private static readonly Type _categroyType = typeof(IAngularSpeed);
		/// <summary>
		/// A short string abbreviation for the unit type of this measurement.
		/// </summary>
		public static string Suffix {
			get { return "rot/s"; }
		}
		/// <summary>
		/// Forwards to the static Suffix so callers holding only an IUnitizedValue still get
		/// "rot/s".
		/// </summary>
		string IUnitizedValue.Suffix {
			get {return Suffix;}
		}
		/// <summary>
		/// Whether or not the measured value is valid.
		/// </summary>
		/// <remarks>
		/// <para>Is <see langword="false"/> if the value is <see langword="NaN"/>.</para>
		/// </remarks>
		public bool IsValid {
			get {
				// Only NaN counts as invalid. Positive or negative infinity, for example from
				// Divide(0) on a nonzero value, still reports true.
				return !double.IsNaN(Value);
			}
		}
		/// <summary>
		/// A really specific system type that combines any subtypes of the same primitive for parser support.
		/// These are also constrained by the system to only one subtype per type, improving performance when reconizing types.
		/// </summary>
		public Type CategoryType {
			get {
				return _categroyType;
			}
		}

		/// <summary>
		/// Converts a value to the experiment's base unit space.
		/// </summary>
		/// <param name="value">The value to convert.</param>
		/// <returns>Converted value as a double.</returns>
		public static double ConvertToSystemUnit(double value) {
			// 1 rot/s gives 2π ≈ 6.2832 and 0.5 gives π. This must stay the exact inverse of
			// ConvertFromSystemUnit, or round trips and cross-unit comparisons drift apart.
			return value*2.0*Math.PI;
		}
		/// <summary>
		/// Converts a value from the experiment's base unit space.
		/// </summary>
		/// <param name="value">The value to convert.</param>
		/// <returns>Converted value as a double.</returns>
		public static double ConvertFromSystemUnit(double value) {
			// Inverse of the factor above: 2π gives 1 and π gives 0.5.
			return value/(2.0*Math.PI);
		}
		/// <summary>
		/// Converts a value to the experiment's base unit space, using an instance rather than static method.
		/// </summary>
		/// <param name="value">The value to convert.</param>
		/// <returns>Converted value as a double.</returns>
		public double ConvertToSystemUnitFromInstance(double value) {
			// These instance wrappers let code that holds a value, not the type, reach the static
			// conversions.
			return ConvertToSystemUnit(value);
		}
		/// <summary>
		/// Converts a value from the experiment's base unit space, using an instance rather than static method.
		/// </summary>
		/// <param name="value">The value to convert.</param>
		/// <returns>Converted value as a double.</returns>
		public double ConvertFromSystemUnitFromInstance(double value) {
			return ConvertFromSystemUnit(value);
		}

		/// <summary>
		/// Converts from a double to a rot_s measurement object.
		/// </summary>
		/// <param name="number"></param>
		public static implicit operator rot_s(double number){
			// Implicit, so any bare double becomes rot/s with no unit check. The IUnitizedValue
			// comparisons below rely on it to wrap a number that is already converted.
			return new rot_s(number);
		}
		/// <summary>
		/// Converts between angular speed measurement types.
		/// </summary>
		/// <param name="measurement">The measurement to convert.</param>
		public static explicit operator DegreesPerSecond(rot_s measurement){
			// Every cross-unit cast takes the same route,
			// target.ConvertFromSystemUnit(this.InSystemUnits()), so its result depends on both
			// types' factors agreeing.
			return new DegreesPerSecond(DegreesPerSecond.ConvertFromSystemUnit(measurement.InSystemUnits()));
		}
		/// <summary>
		/// Converts between angular speed measurement types.
		/// </summary>
		/// <param name="measurement">The measurement to convert.</param>
		public static explicit operator RadiansPerSecond(rot_s measurement){
			return new RadiansPerSecond(RadiansPerSecond.ConvertFromSystemUnit(measurement.InSystemUnits()));
		}
		/// <summary>
		/// Converts between angular speed measurement types.
		/// </summary>
		/// <param name="measurement">The measurement to convert.</param>
		public static explicit operator deg_min(rot_s measurement){
			// 1 rot/s becomes 2π in system units, which comes out as 21600 deg_min.
			return new deg_min(deg_min.ConvertFromSystemUnit(measurement.InSystemUnits()));
		}
		/// <summary>
		/// Converts between angular speed measurement types.
		/// </summary>
		/// <param name="measurement">The measurement to convert.</param>
		public static explicit operator rad_min(rot_s measurement){
			// 1 rot/s becomes 2π in system units, and 2π × 60 ≈ 376.99 rad_min.
			return new rad_min(rad_min.ConvertFromSystemUnit(measurement.InSystemUnits()));
		}
		/// <summary>
		/// Converts between angular speed measurement types.
		/// </summary>
		/// <param name="measurement">The measurement to convert.</param>
		public static explicit operator rot_min(rot_s measurement){
			return new rot_min(rot_min.ConvertFromSystemUnit(measurement.InSystemUnits()));
		}

		/// <summary>
		/// Returns a copy of this angular speed measurement object.
		/// </summary>
		/// <param name="object1">The measurement to copy.</param>
		public static rot_s operator +(rot_s object1){
			// Returning the struct parameter already hands back a copy.
			return object1;
		}
		/// <summary>
		/// Returns a rot_s with an inverted magnitude from the original value.
		/// </summary>
		/// <param name="object1">The measurement to convert.</param>
		public static rot_s operator -(rot_s object1){
			// Negating 0 gives -0.0, which still compares equal to 0. NaN stays NaN.
			return new rot_s(-object1.Value);
		}
		/// <summary>
		/// Returns the value converted to the experiment's base unit space.
		/// </summary>
		public double InSystemUnits() {
			return ConvertToSystemUnit(Value);
		}

		/// <summary>
		/// Clones Value and returns the new rot_s copy of itself.
		/// </summary>
		/// <param name="newValue">The new Value in rot_s used to make the clone.</param>
		public rot_s ReassignClone(double newValue) {
			// The unit stays rot/s and this instance's Value is ignored. Add, Subtract, Multiply
			// and Divide all build their results here.
			return new rot_s(newValue);
		}
		/// <summary>
		/// Clones and returns a copy.
		/// </summary>
		public rot_s Clone() {
			return new rot_s(Value);
		}
		/// <summary>
		/// Boxes the new copy for callers working through the interface.
		/// </summary>
		IUnitizedValue IUnitizedValue.ReassignClone(double newValue) {
			return ReassignClone(newValue);
		}
		IUnitizedValue IUnitizedValue.Clone() {
			return Clone();
		}

		/// <summary>
		/// Print the value as a string.
		/// </summary>
		public override string ToString(){
			// The invariant culture keeps the decimal point a period on every machine, as in "1.5
			// rot/s".
			return Value.ToString(CultureInfo.InvariantCulture)+" "+Suffix;
		}
		/// <summary>
		/// Print the value as a string with a set number of decimal places.
		/// </summary>
		public string ToString(int decimalPlaces){
			// No culture is passed here, so the current culture picks the separator. The '#'
			// places drop trailing zeros: 3.14159 with 2 gives "3.14 rot/s", and 2.5 with 3 gives
			// "2.5 rot/s". A zero or negative count rounds to a whole number, so 3.7 gives "4
			// rot/s".
			return Value.ToString(decimalPlaces > 0 ? "#0." + new string('#', decimalPlaces) : "#0")+" "+Suffix;
		}

		IUnitizedValue IUnitizedValue.Add(IUnitizedValue addend) {
			// An addend that is an IAngularSpeed is always converted through system units, even if
			// it is also IAbsolute. Only IAbsolute values that are not speeds reach the raw
			// branch.
			if (!(addend is IAngularSpeed)) {
				if (addend is IAbsolute) {
					// The IAbsolute Value is added as is, without conversion: 2 rot/s plus an
					// IAbsolute of 3 gives 5 rot/s.
					return ReassignClone(Value+addend.Value);
				}
				else {
					// A null addend matches neither type test and also ends up here.
					throw new Alerts.ArgumentInvalidAlert("Incompatible units.", string.Format("{0} cannot be added to {1}.", addend, this));
				}
			}
			// With mixed units, 1 rot/s plus 21600 deg_min is 2π + 2π in system units, returned as
			// 2 rot/s.
			return ReassignClone(ConvertFromSystemUnit(InSystemUnits()+addend.InSystemUnits()));
		}
		IUnitizedValue IUnitizedValue.Subtract(IUnitizedValue subtrahend) {
			// Same order of checks as Add. A raw IAbsolute value is subtracted without conversion,
			// and null or any other unit throws.
			if (!(subtrahend is IAngularSpeed)) {
				if (subtrahend is IAbsolute) {
					return ReassignClone(Value-subtrahend.Value);
				}
				else {
					throw new Alerts.ArgumentInvalidAlert("Incompatible units.", string.Format("{0} cannot be subtracted from {1}.", subtrahend, this));
				}
			}
			return ReassignClone(ConvertFromSystemUnit(InSystemUnits()-subtrahend.InSystemUnits()));
		}
		IUnitizedValue IUnitizedValue.Multiply(double multiplier) {
			return Multiply(multiplier);
		}
		IUnitizedValue IUnitizedValue.Divide(double divisor) {
			return Divide(divisor);
		}
		/// <summary>
		/// Adds this angular speed measurement to another and returns the sum.
		/// </summary>
		/// <param name="addend">The addend to add to the measurement.</param>
		public rot_s Add(rot_s addend) {
			// Both sides are already rot/s, so the Values combine directly and the conversion
			// factors add no rounding.
			return ReassignClone(Value+addend.Value);
		}
		/// <summary>
		/// Subtracts an angular speed measurement from this one and returns the difference.
		/// </summary>
		/// <param name="subtrahend">The measurement to subtract from this measurement.</param>
		public rot_s Subtract(rot_s subtrahend) {
			return ReassignClone(Value-subtrahend.Value);
		}
		/// <summary>
		/// Scales the magnitude of the angular speed measurement and returns the result.
		/// </summary>
		/// <param name="multiplier">The factor to scale an angular speed measurement by.</param>
		public rot_s Multiply(double multiplier) {
			return ReassignClone(Value*multiplier);
		}
		/// <summary>
		/// Divides an angular speed measurement's magnitudeby a factor and returns the result.
		/// </summary>
		/// <param name="divisor">The denominator of the quotient.</param>
		public rot_s Divide(double divisor) {
			// Division by zero does not throw. A nonzero Value gives an infinity, while 0/0 gives
			// NaN and IsValid turns false.
			return ReassignClone(Value/divisor);
		}
		/// <summary>
		/// Compares the value of this angular speed measurement object to one expressed in a double.
		/// </summary>
		/// <param name="testValue">The quantity to test against.</param>
		/// <remarks>
		/// <para>Equality comparison is performed with Math.Net's precision library FloatingPointEpsilon support to account for double value drift and noise. Lesss and greater comparison have no margin for error however, so they will give results based on double internal binary.</para>
		/// </remarks>
		public bool Equals(double testValue){
			// The tolerance is applied to Value in rot/s, so the same AngularSpeed.DefaultEpsilon
			// covers a different physical speed in each unit. NaN on either side never compares
			// equal.
			return MathNet.Numerics.Precision.AlmostEqual(Value,testValue,AngularSpeed.DefaultEpsilon);
		}
		/// <summary>
		/// Compares the value of this angular speed measurement object to one expressed in a double.
		/// </summary>
		/// <param name="testValue">The quantity to test against.</param>
		/// <remarks>
		/// <para>Equality comparison is performed with Math.Net's precision library FloatingPointEpsilon support to account for double value drift and noise. Lesss and greater comparison have no margin for error however, so they will give results based on double internal binary.</para>
		/// </remarks>
		public bool NotEqual(double testValue){
			return !Equals(testValue);
		}
		/// <summary>
		/// Compares the value of this angular speed measurement object to one expressed in a double.
		/// </summary>
		/// <param name="testValue">The quantity to test against.</param>
		/// <remarks>
		/// <para>Equality comparison is performed with Math.Net's precision library FloatingPointEpsilon support to account for double value drift and noise. Lesss and greater comparison have no margin for error however, so they will give results based on double internal binary.</para>
		/// </remarks>
		public bool LessThan(double testValue){
			// This is a strict comparison with no tolerance, and NaN on either side gives false.
			return Value < testValue;
		}
		/// <summary>
		/// Compares the value of this angular speed measurement object to one expressed in a double.
		/// </summary>
		/// <param name="testValue">The quantity to test against.</param>
		/// <remarks>
		/// <para>Equality comparison is performed with Math.Net's precision library FloatingPointEpsilon support to account for double value drift and noise. Lesss and greater comparison have no margin for error however, so they will give results based on double internal binary.</para>
		/// </remarks>
		public bool LessThanOrEqual(double testValue){
			// The strict check runs first and the tolerant one second. A Value just above
			// testValue but within the epsilon therefore still counts as less or equal.
			if (LessThan(testValue)) {
				return true;
			}
			else {
				return Equals(testValue);
			}
		}
		/// <summary>
		/// Compares the value of this angular speed measurement object to one expressed in a double.
		/// </summary>
		/// <param name="testValue">The quantity to test against.</param>
		/// <remarks>
		/// <para>Equality comparison is performed with Math.Net's precision library FloatingPointEpsilon support to account for double value drift and noise. Lesss and greater comparison have no margin for error however, so they will give results based on double internal binary.</para>
		/// </remarks>
		public bool GreaterThan(double testValue){
			return Value > testValue;
		}
		/// <summary>
		/// Compares the value of this angular speed measurement object to one expressed in a double.
		/// </summary>
		/// <param name="testValue">The quantity to test against.</param>
		/// <remarks>
		/// <para>Equality comparison is performed with Math.Net's precision library FloatingPointEpsilon support to account for double value drift and noise. Lesss and greater comparison have no margin for error however, so they will give results based on double internal binary.</para>
		/// </remarks>
		public bool GreaterThanOrEqual(double testValue){
			// As in LessThanOrEqual, a Value just below testValue but within the epsilon still
			// counts as greater or equal.
			if (GreaterThan(testValue)) {
				return true;
			}
			else {
				return Equals(testValue);
			}
		}
		/// <summary>
		/// Compares the value of this angular speed measurement object to another one as converted to this measurement's units.
		/// </summary>
		/// <param name="testValue">The angular speed measurement to compare.</param>
		/// <remarks>
		/// <para>Equality comparison is performed with Math.Net's precision library FloatingPointEpsilon support to account for double value drift and noise. Lesss and greater comparison have no margin for error however, so they will give results based on double internal binary.</para>
		/// </remarks>
		public bool Equals(rot_s testValue){
			return Equals(testValue.Value);
		}
		/// <summary>
		/// Compares the value of this angular speed measurement object to another one as converted to this measurement's units.
		/// </summary>
		/// <param name="testValue">The angular speed measurement to compare.</param>
		/// <remarks>
		/// <para>Equality comparison is performed with Math.Net's precision library FloatingPointEpsilon support to account for double value drift and noise. Lesss and greater comparison have no margin for error however, so they will give results based on double internal binary.</para>
		/// </remarks>
		public bool NotEqual(rot_s testValue){
			return !Equals(testValue);
		}
		/// <summary>
		/// Compares the value of this angular speed measurement object to another one as converted to this measurement's units.
		/// </summary>
		/// <param name="testValue">The angular speed measurement to compare.</param>
		/// <remarks>
		/// <para>Equality comparison is performed with Math.Net's precision library FloatingPointEpsilon support to account for double value drift and noise. Lesss and greater comparison have no margin for error however, so they will give results based on double internal binary.</para>
		/// </remarks>
		public bool LessThan(rot_s testValue){
			return LessThan(testValue.Value);
		}
		/// <summary>
		/// Compares the value of this angular speed measurement object to another one as converted to this measurement's units.
		/// </summary>
		/// <param name="testValue">The angular speed measurement to compare.</param>
		/// <remarks>
		/// <para>Equality comparison is performed with Math.Net's precision library FloatingPointEpsilon support to account for double value drift and noise. Lesss and greater comparison have no margin for error however, so they will give results based on double internal binary.</para>
		/// </remarks>
		public bool LessThanOrEqual(rot_s testValue){
			return LessThanOrEqual(testValue.Value);
		}
		/// <summary>
		/// Compares the value of this angular speed measurement object to another one as converted to this measurement's units.
		/// </summary>
		/// <param name="testValue">The angular speed measurement to compare.</param>
		/// <remarks>
		/// <para>Equality comparison is performed with Math.Net's precision library FloatingPointEpsilon support to account for double value drift and noise. Lesss and greater comparison have no margin for error however, so they will give results based on double internal binary.</para>
		/// </remarks>
		public bool GreaterThan(rot_s testValue){
			return GreaterThan(testValue.Value);
		}
		/// <summary>
		/// Compares the value of this angular speed measurement object to another one as converted to this measurement's units.
		/// </summary>
		/// <param name="testValue">The angular speed measurement to compare.</param>
		/// <remarks>
		/// <para>Equality comparison is performed with Math.Net's precision library FloatingPointEpsilon support to account for double value drift and noise. Lesss and greater comparison have no margin for error however, so they will give results based on double internal binary.</para>
		/// </remarks>
		public bool GreaterThanOrEqual(rot_s testValue){
			return GreaterThanOrEqual(testValue.Value);
		}

		/// <summary>
		/// Compares the value of this angular speed measurement object to another one as converted to this measurement's units.
		/// </summary>
		/// <param name="value">The angular speed measurement to compare.</param>
		/// <remarks>
		/// <para>Equality comparison is performed with Math.Net's precision library FloatingPointEpsilon support to account for double value drift and noise. Lesss and greater comparison have no margin for error however, so they will give results based on double internal binary.</para>
		/// </remarks>
		public bool Equals(IAngularSpeed value){
			// The other speed is brought into rot/s before the tolerant comparison, so 21600
			// deg_min equals 1 rot/s.
			return Equals(ConvertFromSystemUnit(value.InSystemUnits()));
		}
		/// <summary>
		/// Compares the value of this angular speed measurement object to another one as converted to this measurement's units.
		/// </summary>
		/// <param name="value">The angular speed measurement to compare.</param>
		/// <remarks>
		/// <para>Equality comparison is performed with Math.Net's precision library FloatingPointEpsilon support to account for double value drift and noise. Lesss and greater comparison have no margin for error however, so they will give results based on double internal binary.</para>
		/// </remarks>
		public bool Equals(IUnitizedValue value){
			// The value must be an IAngularSpeed. Any other IUnitizedValue fails the hard cast
			// with InvalidCastException, and null fails at InSystemUnits. The converted double is
			// wrapped as rot_s through the implicit operator.
			return Equals((rot_s)ConvertFromSystemUnit(((IAngularSpeed)value).InSystemUnits()));
		}
		/// <summary>
		/// Compares the value of this angular speed measurement object to another one as converted to this measurement's units.
		/// </summary>
		/// <param name="value">The angular speed measurement to compare.</param>
		/// <remarks>
		/// <para>Equality comparison is performed with Math.Net's precision library FloatingPointEpsilon support to account for double value drift and noise. Lesss and greater comparison have no margin for error however, so they will give results based on double internal binary.</para>
		/// </remarks>
		public bool NotEqual(IUnitizedValue value){
			return !Equals((rot_s)ConvertFromSystemUnit(((IAngularSpeed)value).InSystemUnits()));
		}
		/// <summary>
		/// Compares the value of this angular speed measurement object to another one as converted to this measurement's units.
		/// </summary>
		/// <param name="value">The angular speed measurement to compare.</param>
		/// <remarks>
		/// <para>Equality comparison is performed with Math.Net's precision library FloatingPointEpsilon support to account for double value drift and noise. Lesss and greater comparison have no margin for error however, so they will give results based on double internal binary.</para>
		/// </remarks>
		public bool LessThan(IUnitizedValue value){
			return LessThan((rot_s)ConvertFromSystemUnit(((IAngularSpeed)value).InSystemUnits()));
		}
		/// <summary>
		/// Compares the value of this angular speed measurement object to another one as converted to this measurement's units.
		/// </summary>
		/// <param name="value">The angular speed measurement to compare.</param>
		/// <remarks>
		/// <para>Equality comparison is performed with Math.Net's precision library FloatingPointEpsilon support to account for double value drift and noise. Lesss and greater comparison have no margin for error however, so they will give results based on double internal binary.</para>
		/// </remarks>
		public bool LessThanOrEqual(IUnitizedValue value){
			return LessThanOrEqual((rot_s)ConvertFromSystemUnit(((IAngularSpeed)value).InSystemUnits()));
		}
		/// <summary>
		/// Compares the value of this angular speed measurement object to another one as converted to this measurement's units.
		/// </summary>
		/// <param name="value">The angular speed measurement to compare.</param>
		/// <remarks>
		/// <para>Equality comparison is performed with Math.Net's precision library FloatingPointEpsilon support to account for double value drift and noise. Lesss and greater comparison have no margin for error however, so they will give results based on double internal binary.</para>
		/// </remarks>
		public bool GreaterThan(IUnitizedValue value){
			return GreaterThan((rot_s)ConvertFromSystemUnit(((IAngularSpeed)value).InSystemUnits()));
		}
		/// <summary>
		/// Compares the value of this angular speed measurement object to another one as converted to this measurement's units.
		/// </summary>
		/// <param name="value">The angular speed measurement to compare.</param>
		/// <remarks>
		/// <para>Equality comparison is performed with Math.Net's precision library FloatingPointEpsilon support to account for double value drift and noise. Lesss and greater comparison have no margin for error however, so they will give results based on double internal binary.</para>
		/// </remarks>
		public bool GreaterThanOrEqual(IUnitizedValue value){
			return GreaterThanOrEqual((rot_s)ConvertFromSystemUnit(((IAngularSpeed)value).InSystemUnits()));
		}

		/// <summary>
		/// Returns `1` if `object` is greater, `0` if they're equal, or `-1` if `object` is lesser.
		/// </summary>
		public int CompareTo(object other) {
			// An argument that is not an angular speed throws InvalidCastException at this cast.
			// Null passes the cast and fails later at InSystemUnits.
			return CompareTo((IAngularSpeed)other);
		}
		/// <summary>
		/// Returns `1` if `object` is greater, `0` if they're equal, or `-1` if `object` is lesser.
		/// </summary>
		public int CompareTo(rot_s other) {
			// Boxing to the interface reuses the cross-unit path, so same-unit ordering also runs
			// through system units.
			return CompareTo((IAngularSpeed)other);
		}
		/// <summary>
		/// Returns `1` if `object` is greater, `0` if they're equal, or `-1` if `object` is lesser.
		/// </summary>
		public int CompareTo(IAngularSpeed other) {
			// Returns 0 when the two system-unit values lie within AngularSpeed.DefaultEpsilon.
			// Otherwise it is positive when this value is larger and negative when it is smaller.
			// The epsilon applies to system units here, not to Value as in Equals.
			return Precision.CompareTo(InSystemUnits(), other.InSystemUnits(), AngularSpeed.DefaultEpsilon);
		}
	}
}
