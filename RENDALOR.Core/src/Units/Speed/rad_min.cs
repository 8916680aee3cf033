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
	public struct rad_min : IComparable, IUnitizedValue, IAngularSpeed, IEquatable<IAngularSpeed>, IComparable<IAngularSpeed>, IEquatable<rad_min>, IComparable<rad_min> {
		/// <summary>
		/// The internal value of the measurement object in the experiment's default unit space.
		/// </summary>
		[DataMember]
		public double Value {
			// Being readonly, the getter needs no defensive copy when called on a readonly field
			// or an in parameter.
			readonly get;
			// With a private setter only constructors assign Value, and each operation returns a
			// fresh rad_min. DataContract serialization still sets it through DataMember.
			private set;
		}
		/// <summary>
		/// Constructing an rad_min datatype measuring <see cref="Value"/> angular speed.
		/// </summary> 
		/// <param name="value">The value in rad_min.</param>
		[JsonConstructor]
		public rad_min(double value) {
			// JsonConstructor picks this overload over the IAngularSpeed one. Newtonsoft matches
			// the JSON "Value" property to the parameter case-insensitively, so those names have
			// to keep matching.
			Value = value;
		}
		/// <summary>
		/// Constructing a clone rad_min datatype measuring the same value as <see cref="AngularSpeed"/>.
		/// </summary> 
		/// <param name="measurement">The measurement to clone.</param>
		public rad_min(IAngularSpeed measurement) {
			// The measurement is read through system units: 1 rot/s is 2π, and 2π × 60 gives about
			// 376.99 rad_min. A null measurement throws at InSystemUnits.
			Value = ConvertFromSystemUnit(measurement.InSystemUnits());
		}

		/// <summary>
		/// One Type object is shared by all instances. rot_s and deg_min return the same
		/// typeof(IAngularSpeed), which is what groups the units together.
		/// </summary>
		private static readonly Type _categroyType = typeof(IAngularSpeed);
		/// <summary>
		/// A short string abbreviation for the unit type of this measurement.
		/// </summary>
		public static string Suffix {
			get { return "rad/min"; }
		}
		/// <summary>
		/// Passes the static "rad/min" to callers that hold only an IUnitizedValue.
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
				// NaN is the only invalid state. Infinities, for example from Divide(0) on a
				// nonzero value, still count as valid.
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
			// 60 rad/min gives 1 in system units and 120 gives 2. This must remain the exact
			// inverse of ConvertFromSystemUnit.
			return value/60.0;
		}
		/// <summary>
		/// Converts a value from the experiment's base unit space.
		/// </summary>
		/// <param name="value">The value to convert.</param>
		/// <returns>Converted value as a double.</returns>
		public static double ConvertFromSystemUnit(double value) {
			// Reverses the factor: 2 gives 120 and 1 gives 60.
			return value*60.0;
		}
		/// <summary>
		/// Converts a value to the experiment's base unit space, using an instance rather than static method.
		/// </summary>
		/// <param name="value">The value to convert.</param>
		/// <returns>Converted value as a double.</returns>
		public double ConvertToSystemUnitFromInstance(double value) {
			// Instance wrappers let callers that hold a value reach the static conversion.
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
		/// Converts from a double to a rad_min measurement object.
		/// </summary>
		/// <param name="number"></param>
		public static implicit operator rad_min(double number){
			// The double is taken as rad/min with no check. The IUnitizedValue comparisons use
			// this to wrap numbers they have already converted.
			return new rad_min(number);
		}
		/// <summary>
		/// Converts between angular speed measurement types.
		/// </summary>
		/// <param name="measurement">The measurement to convert.</param>
		public static explicit operator DegreesPerSecond(rad_min measurement){
			// Each cast computes target.ConvertFromSystemUnit(this.InSystemUnits()), so the
			// factors of both types decide the result.
			return new DegreesPerSecond(DegreesPerSecond.ConvertFromSystemUnit(measurement.InSystemUnits()));
		}
		/// <summary>
		/// Converts between angular speed measurement types.
		/// </summary>
		/// <param name="measurement">The measurement to convert.</param>
		public static explicit operator RadiansPerSecond(rad_min measurement){
			return new RadiansPerSecond(RadiansPerSecond.ConvertFromSystemUnit(measurement.InSystemUnits()));
		}
		/// <summary>
		/// Converts between angular speed measurement types.
		/// </summary>
		/// <param name="measurement">The measurement to convert.</param>
		public static explicit operator rot_s(rad_min measurement){
			// 1 rad/min is 1/60 in system units, and (1/60) / 2π gives about 0.0026526 rot/s.
			return new rot_s(rot_s.ConvertFromSystemUnit(measurement.InSystemUnits()));
		}
		/// <summary>
		/// Converts between angular speed measurement types.
		/// </summary>
		/// <param name="measurement">The measurement to convert.</param>
		public static explicit operator deg_min(rad_min measurement){
			// 1 rad/min is 1/60 in system units, which comes out as about 57.296 deg_min.
			return new deg_min(deg_min.ConvertFromSystemUnit(measurement.InSystemUnits()));
		}
		/// <summary>
		/// Converts between angular speed measurement types.
		/// </summary>
		/// <param name="measurement">The measurement to convert.</param>
		public static explicit operator rot_min(rad_min measurement){
			return new rot_min(rot_min.ConvertFromSystemUnit(measurement.InSystemUnits()));
		}

		/// <summary>
		/// Returns a copy of this angular speed measurement object.
		/// </summary>
		/// <param name="object1">The measurement to copy.</param>
		public static rad_min operator +(rad_min object1){
			// A struct parameter is already a copy, so returning it is enough.
			return object1;
		}
		/// <summary>
		/// Returns a rad_min with an inverted magnitude from the original value.
		/// </summary>
		/// <param name="object1">The measurement to convert.</param>
		public static rad_min operator -(rad_min object1){
			// Zero becomes -0.0, which still equals 0. NaN remains NaN.
			return new rad_min(-object1.Value);
		}
		/// <summary>
		/// Returns the value converted to the experiment's base unit space.
		/// </summary>
		public double InSystemUnits() {
			return ConvertToSystemUnit(Value);
		}

		/// <summary>
		/// Clones Value and returns the new rad_min copy of itself.
		/// </summary>
		/// <param name="newValue">The new Value in rad_min used to make the clone.</param>
		public rad_min ReassignClone(double newValue) {
			// Ignores this instance's Value and keeps the unit as rad/min. Add, Subtract, Multiply
			// and Divide build their results here.
			return new rad_min(newValue);
		}
		/// <summary>
		/// Clones and returns a copy.
		/// </summary>
		public rad_min Clone() {
			return new rad_min(Value);
		}
		/// <summary>
		/// Returns the copy boxed as the interface type.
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
			// The invariant culture fixes the decimal point as a period, as in "0.5 rad/min".
			return Value.ToString(CultureInfo.InvariantCulture)+" "+Suffix;
		}
		/// <summary>
		/// Print the value as a string with a set number of decimal places.
		/// </summary>
		public string ToString(int decimalPlaces){
			// With no culture given, the current culture picks the separator. The '#' places drop
			// trailing zeros: 1.23456 with 3 gives "1.235 rad/min", and 2.5 with 3 gives "2.5
			// rad/min". Zero or negative places round to a whole number, so 3.7 gives "4 rad/min".
			return Value.ToString(decimalPlaces > 0 ? "#0." + new string('#', decimalPlaces) : "#0")+" "+Suffix;
		}

		IUnitizedValue IUnitizedValue.Add(IUnitizedValue addend) {
			// The speed test runs first, so an IAngularSpeed is converted even when it is also
			// IAbsolute.
			if (!(addend is IAngularSpeed)) {
				if (addend is IAbsolute) {
					// The raw IAbsolute Value is added with no conversion: 1 rad/min plus an
					// IAbsolute of 2 gives 3 rad/min.
					return ReassignClone(Value+addend.Value);
				}
				else {
					// Null matches neither type test and throws here too.
					throw new Alerts.ArgumentInvalidAlert("Incompatible units.", string.Format("{0} cannot be added to {1}.", addend, this));
				}
			}
			// 1 rad/min plus 6 deg_min is 1/60 + π/1800 ≈ 0.018412 in system units, returned as
			// about 1.1047 rad/min.
			return ReassignClone(ConvertFromSystemUnit(InSystemUnits()+addend.InSystemUnits()));
		}
		IUnitizedValue IUnitizedValue.Subtract(IUnitizedValue subtrahend) {
			// Same check order as Add: a non-speed IAbsolute is subtracted raw, and null or any
			// other unit throws.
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
		public rad_min Add(rad_min addend) {
			// With both sides in rad/min, the Values combine directly and skip the conversion
			// factors.
			return ReassignClone(Value+addend.Value);
		}
		/// <summary>
		/// Subtracts an angular speed measurement from this one and returns the difference.
		/// </summary>
		/// <param name="subtrahend">The measurement to subtract from this measurement.</param>
		public rad_min Subtract(rad_min subtrahend) {
			return ReassignClone(Value-subtrahend.Value);
		}
		/// <summary>
		/// Scales the magnitude of the angular speed measurement and returns the result.
		/// </summary>
		/// <param name="multiplier">The factor to scale an angular speed measurement by.</param>
		public rad_min Multiply(double multiplier) {
			return ReassignClone(Value*multiplier);
		}
		/// <summary>
		/// Divides an angular speed measurement's magnitudeby a factor and returns the result.
		/// </summary>
		/// <param name="divisor">The denominator of the quotient.</param>
		public rad_min Divide(double divisor) {
			// Zero divisors do not throw. A nonzero Value turns into an infinity, and 0/0 gives
			// NaN, which IsValid rejects.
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
			// The tolerance is measured on Value in rad/min, so AngularSpeed.DefaultEpsilon spans
			// a different physical speed than in the other units. NaN on either side is never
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
			// This is a plain strict comparison, and NaN on either side returns false.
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
			// The strict test comes before the tolerant one. A Value slightly above testValue but
			// within the epsilon still passes as less or equal.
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
			// The same holds in reverse: a Value slightly below testValue but within the epsilon
			// passes as greater or equal.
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
		public bool Equals(rad_min testValue){
			return Equals(testValue.Value);
		}
		/// <summary>
		/// Compares the value of this angular speed measurement object to another one as converted to this measurement's units.
		/// </summary>
		/// <param name="testValue">The angular speed measurement to compare.</param>
		/// <remarks>
		/// <para>Equality comparison is performed with Math.Net's precision library FloatingPointEpsilon support to account for double value drift and noise. Lesss and greater comparison have no margin for error however, so they will give results based on double internal binary.</para>
		/// </remarks>
		public bool NotEqual(rad_min testValue){
			return !Equals(testValue);
		}
		/// <summary>
		/// Compares the value of this angular speed measurement object to another one as converted to this measurement's units.
		/// </summary>
		/// <param name="testValue">The angular speed measurement to compare.</param>
		/// <remarks>
		/// <para>Equality comparison is performed with Math.Net's precision library FloatingPointEpsilon support to account for double value drift and noise. Lesss and greater comparison have no margin for error however, so they will give results based on double internal binary.</para>
		/// </remarks>
		public bool LessThan(rad_min testValue){
			return LessThan(testValue.Value);
		}
		/// <summary>
		/// Compares the value of this angular speed measurement object to another one as converted to this measurement's units.
		/// </summary>
		/// <param name="testValue">The angular speed measurement to compare.</param>
		/// <remarks>
		/// <para>Equality comparison is performed with Math.Net's precision library FloatingPointEpsilon support to account for double value drift and noise. Lesss and greater comparison have no margin for error however, so they will give results based on double internal binary.</para>
		/// </remarks>
		public bool LessThanOrEqual(rad_min testValue){
			return LessThanOrEqual(testValue.Value);
		}
		/// <summary>
		/// Compares the value of this angular speed measurement object to another one as converted to this measurement's units.
		/// </summary>
		/// <param name="testValue">The angular speed measurement to compare.</param>
		/// <remarks>
		/// <para>Equality comparison is performed with Math.Net's precision library FloatingPointEpsilon support to account for double value drift and noise. Lesss and greater comparison have no margin for error however, so they will give results based on double internal binary.</para>
		/// </remarks>
		public bool GreaterThan(rad_min testValue){
			return GreaterThan(testValue.Value);
		}
		/// <summary>
		/// Compares the value of this angular speed measurement object to another one as converted to this measurement's units.
		/// </summary>
		/// <param name="testValue">The angular speed measurement to compare.</param>
		/// <remarks>
		/// <para>Equality comparison is performed with Math.Net's precision library FloatingPointEpsilon support to account for double value drift and noise. Lesss and greater comparison have no margin for error however, so they will give results based on double internal binary.</para>
		/// </remarks>
		public bool GreaterThanOrEqual(rad_min testValue){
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
			// The other speed is converted into rad/min first, so 1 rot/s compares equal to about
			// 376.99 rad/min.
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
			// The value has to be an IAngularSpeed. Other IUnitizedValue types throw
			// InvalidCastException, and null fails at InSystemUnits. The converted double is
			// wrapped through the implicit operator.
			return Equals((rad_min)ConvertFromSystemUnit(((IAngularSpeed)value).InSystemUnits()));
		}
		/// <summary>
		/// Compares the value of this angular speed measurement object to another one as converted to this measurement's units.
		/// </summary>
		/// <param name="value">The angular speed measurement to compare.</param>
		/// <remarks>
		/// <para>Equality comparison is performed with Math.Net's precision library FloatingPointEpsilon support to account for double value drift and noise. Lesss and greater comparison have no margin for error however, so they will give results based on double internal binary.</para>
		/// </remarks>
		public bool NotEqual(IUnitizedValue value){
			return !Equals((rad_min)ConvertFromSystemUnit(((IAngularSpeed)value).InSystemUnits()));
		}
		/// <summary>
		/// Compares the value of this angular speed measurement object to another one as converted to this measurement's units.
		/// </summary>
		/// <param name="value">The angular speed measurement to compare.</param>
		/// <remarks>
		/// <para>Equality comparison is performed with Math.Net's precision library FloatingPointEpsilon support to account for double value drift and noise. Lesss and greater comparison have no margin for error however, so they will give results based on double internal binary.</para>
		/// </remarks>
		public bool LessThan(IUnitizedValue value){
			return LessThan((rad_min)ConvertFromSystemUnit(((IAngularSpeed)value).InSystemUnits()));
		}
		/// <summary>
		/// Compares the value of this angular speed measurement object to another one as converted to this measurement's units.
		/// </summary>
		/// <param name="value">The angular speed measurement to compare.</param>
		/// <remarks>
		/// <para>Equality comparison is performed with Math.Net's precision library FloatingPointEpsilon support to account for double value drift and noise. Lesss and greater comparison have no margin for error however, so they will give results based on double internal binary.</para>
		/// </remarks>
		public bool LessThanOrEqual(IUnitizedValue value){
			return LessThanOrEqual((rad_min)ConvertFromSystemUnit(((IAngularSpeed)value).InSystemUnits()));
		}
		/// <summary>
		/// Compares the value of this angular speed measurement object to another one as converted to this measurement's units.
		/// </summary>
		/// <param name="value">The angular speed measurement to compare.</param>
		/// <remarks>
		/// <para>Equality comparison is performed with Math.Net's precision library FloatingPointEpsilon support to account for double value drift and noise. Lesss and greater comparison have no margin for error however, so they will give results based on double internal binary.</para>
		/// </remarks>
		public bool GreaterThan(IUnitizedValue value){
			return GreaterThan((rad_min)ConvertFromSystemUnit(((IAngularSpeed)value).InSystemUnits()));
		}
		/// <summary>
		/// Compares the value of this angular speed measurement object to another one as converted to this measurement's units.
		/// </summary>
		/// <param name="value">The angular speed measurement to compare.</param>
		/// <remarks>
		/// <para>Equality comparison is performed with Math.Net's precision library FloatingPointEpsilon support to account for double value drift and noise. Lesss and greater comparison have no margin for error however, so they will give results based on double internal binary.</para>
		/// </remarks>
		public bool GreaterThanOrEqual(IUnitizedValue value){
			return GreaterThanOrEqual((rad_min)ConvertFromSystemUnit(((IAngularSpeed)value).InSystemUnits()));
		}

		/// <summary>
		/// Returns `1` if `object` is greater, `0` if they're equal, or `-1` if `object` is lesser.
		/// </summary>
		public int CompareTo(object other) {
			// Anything that is not an angular speed throws InvalidCastException here. Null passes
			// this cast and throws at InSystemUnits.
			return CompareTo((IAngularSpeed)other);
		}
		/// <summary>
		/// Returns `1` if `object` is greater, `0` if they're equal, or `-1` if `object` is lesser.
		/// </summary>
		public int CompareTo(rad_min other) {
			// Boxing to the interface routes same-unit ordering through system units as well.
			return CompareTo((IAngularSpeed)other);
		}
		/// <summary>
		/// Returns `1` if `object` is greater, `0` if they're equal, or `-1` if `object` is lesser.
		/// </summary>
		public int CompareTo(IAngularSpeed other) {
			// Returns 0 when both system-unit values are within AngularSpeed.DefaultEpsilon.
			// Otherwise it is positive when this value is larger and negative when smaller. The
			// epsilon is measured in system units here, whereas Equals measures it in rad/min.
			return Precision.CompareTo(InSystemUnits(), other.InSystemUnits(), AngularSpeed.DefaultEpsilon);
		}
	}
}
