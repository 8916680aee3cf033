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
	public struct deg_min : IComparable, IUnitizedValue, IAngularSpeed, IEquatable<IAngularSpeed>, IComparable<IAngularSpeed>, IEquatable<deg_min>, IComparable<deg_min> {
		/// <summary>
		/// The internal value of the measurement object in the experiment's default unit space.
		/// </summary>
		[DataMember]
		public double Value {
			// A readonly getter avoids defensive copies when Value is read from a readonly field
			// or an in parameter.
			readonly get;
			// Only constructors assign Value, so every operation returns a new deg_min. DataMember
			// still lets DataContract serialization set the private setter.
			private set;
		}
		/// <summary>
		/// Constructing an deg_min datatype measuring <see cref="Value"/> angular speed.
		/// </summary> 
		/// <param name="value">The value in deg_min.</param>
		[JsonConstructor]
		public deg_min(double value) {
			// JsonConstructor decides between the two single-argument constructors. Newtonsoft
			// matches JSON "Value" to this parameter by name, ignoring case, so renaming either
			// one breaks deserialization.
			Value = value;
		}
		/// <summary>
		/// Constructing a clone deg_min datatype measuring the same value as <see cref="AngularSpeed"/>.
		/// </summary> 
		/// <param name="measurement">The measurement to clone.</param>
		public deg_min(IAngularSpeed measurement) {
			// The source goes through system units: 1 rot/s is 2π and becomes 21600 deg_min. A null
			// measurement throws at InSystemUnits.
			Value = ConvertFromSystemUnit(measurement.InSystemUnits());
		}

		/// <summary>
		/// This Type object is shared by every instance. rot_s and rad_min return the same
		/// typeof(IAngularSpeed), placing all three units in one category.
		/// </summary>
		private static readonly Type _categroyType = typeof(IAngularSpeed);
		/// <summary>
		/// A short string abbreviation for the unit type of this measurement.
		/// </summary>
		public static string Suffix {
			get { return "°/min"; }
		}
		/// <summary>
		/// Exposes the static "°/min" to callers that only hold an IUnitizedValue.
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
				// Only NaN makes a value invalid, so infinities from dividing a nonzero Value by
				// zero still pass.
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
			// 0.017453292519943295 is π/180. With the division by 60 on top, 1 °/min gives about
			// 0.00029089 in system units and 21600 °/min gives 2π.
			return value*0.017453292519943295/60.0;
		}
		/// <summary>
		/// Converts a value from the experiment's base unit space.
		/// </summary>
		/// <param name="value">The value to convert.</param>
		/// <returns>Converted value as a double.</returns>
		public static double ConvertFromSystemUnit(double value) {
			// Undoes both factors of ConvertToSystemUnit one after the other: 2π divided by π/180
			// is 360, and 360 × 60 gives 21600.
			return value/0.017453292519943295*60.0;
		}
		/// <summary>
		/// Converts a value to the experiment's base unit space, using an instance rather than static method.
		/// </summary>
		/// <param name="value">The value to convert.</param>
		/// <returns>Converted value as a double.</returns>
		public double ConvertToSystemUnitFromInstance(double value) {
			// The instance forms forward to the static conversions for code that has a value but
			// not the type.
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
		/// Converts from a double to a deg_min measurement object.
		/// </summary>
		/// <param name="number"></param>
		public static implicit operator deg_min(double number){
			// Any bare double becomes °/min with no unit check. The IUnitizedValue comparisons use
			// this to wrap an already converted number.
			return new deg_min(number);
		}
		/// <summary>
		/// Converts between angular speed measurement types.
		/// </summary>
		/// <param name="measurement">The measurement to convert.</param>
		public static explicit operator DegreesPerSecond(deg_min measurement){
			// Every cast converts through system units,
			// target.ConvertFromSystemUnit(this.InSystemUnits()), so both types' factors must
			// agree.
			return new DegreesPerSecond(DegreesPerSecond.ConvertFromSystemUnit(measurement.InSystemUnits()));
		}
		/// <summary>
		/// Converts between angular speed measurement types.
		/// </summary>
		/// <param name="measurement">The measurement to convert.</param>
		public static explicit operator RadiansPerSecond(deg_min measurement){
			return new RadiansPerSecond(RadiansPerSecond.ConvertFromSystemUnit(measurement.InSystemUnits()));
		}
		/// <summary>
		/// Converts between angular speed measurement types.
		/// </summary>
		/// <param name="measurement">The measurement to convert.</param>
		public static explicit operator rot_s(deg_min measurement){
			// 21600 °/min is 2π in system units, which gives 1 rot/s.
			return new rot_s(rot_s.ConvertFromSystemUnit(measurement.InSystemUnits()));
		}
		/// <summary>
		/// Converts between angular speed measurement types.
		/// </summary>
		/// <param name="measurement">The measurement to convert.</param>
		public static explicit operator rad_min(deg_min measurement){
			// 180 °/min is π/60 in system units, which is π ≈ 3.1416 rad_min.
			return new rad_min(rad_min.ConvertFromSystemUnit(measurement.InSystemUnits()));
		}
		/// <summary>
		/// Converts between angular speed measurement types.
		/// </summary>
		/// <param name="measurement">The measurement to convert.</param>
		public static explicit operator rot_min(deg_min measurement){
			return new rot_min(rot_min.ConvertFromSystemUnit(measurement.InSystemUnits()));
		}

		/// <summary>
		/// Returns a copy of this angular speed measurement object.
		/// </summary>
		/// <param name="object1">The measurement to copy.</param>
		public static deg_min operator +(deg_min object1){
			// The parameter is passed by value, so returning it already yields a copy.
			return object1;
		}
		/// <summary>
		/// Returns a deg_min with an inverted magnitude from the original value.
		/// </summary>
		/// <param name="object1">The measurement to convert.</param>
		public static deg_min operator -(deg_min object1){
			// Zero negates to -0.0, which still equals 0. NaN stays NaN.
			return new deg_min(-object1.Value);
		}
		/// <summary>
		/// Returns the value converted to the experiment's base unit space.
		/// </summary>
		public double InSystemUnits() {
			return ConvertToSystemUnit(Value);
		}

		/// <summary>
		/// Clones Value and returns the new deg_min copy of itself.
		/// </summary>
		/// <param name="newValue">The new Value in deg_min used to make the clone.</param>
		public deg_min ReassignClone(double newValue) {
			// Keeps the unit as °/min and ignores this instance's Value. Add, Subtract, Multiply
			// and Divide all create their results here.
			return new deg_min(newValue);
		}
		/// <summary>
		/// Clones and returns a copy.
		/// </summary>
		public deg_min Clone() {
			return new deg_min(Value);
		}
		/// <summary>
		/// Returns the new copy boxed as an IUnitizedValue.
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
			// The invariant culture keeps the decimal point a period regardless of machine
			// settings, as in "1.5 °/min".
			return Value.ToString(CultureInfo.InvariantCulture)+" "+Suffix;
		}
		/// <summary>
		/// Print the value as a string with a set number of decimal places.
		/// </summary>
		public string ToString(int decimalPlaces){
			// This overload passes no culture, so the separator follows the current culture. The
			// '#' places drop trailing zeros: 12.3456 with 2 gives "12.35 °/min", and 2.5 with 3
			// gives "2.5 °/min". Zero or negative places round to a whole number, so 3.7 gives "4
			// °/min".
			return Value.ToString(decimalPlaces > 0 ? "#0." + new string('#', decimalPlaces) : "#0")+" "+Suffix;
		}

		IUnitizedValue IUnitizedValue.Add(IUnitizedValue addend) {
			// The IAngularSpeed test comes first, so anything that is a speed is converted even if
			// it is also IAbsolute.
			if (!(addend is IAngularSpeed)) {
				if (addend is IAbsolute) {
					// An IAbsolute Value is added unconverted: 10 °/min plus an IAbsolute of 5
					// gives 15 °/min.
					return ReassignClone(Value+addend.Value);
				}
				else {
					// A null addend fails both type tests and throws here.
					throw new Alerts.ArgumentInvalidAlert("Incompatible units.", string.Format("{0} cannot be added to {1}.", addend, this));
				}
			}
			// 6 °/min plus 1 rot/s is π/1800 + 2π in system units, which comes back as 21606 °/min.
			return ReassignClone(ConvertFromSystemUnit(InSystemUnits()+addend.InSystemUnits()));
		}
		IUnitizedValue IUnitizedValue.Subtract(IUnitizedValue subtrahend) {
			// This mirrors Add: a non-speed IAbsolute is subtracted raw, and null or any other
			// unit throws.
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
		public deg_min Add(deg_min addend) {
			// Both operands share the unit, so the Values combine without passing through the
			// conversion factors.
			return ReassignClone(Value+addend.Value);
		}
		/// <summary>
		/// Subtracts an angular speed measurement from this one and returns the difference.
		/// </summary>
		/// <param name="subtrahend">The measurement to subtract from this measurement.</param>
		public deg_min Subtract(deg_min subtrahend) {
			return ReassignClone(Value-subtrahend.Value);
		}
		/// <summary>
		/// Scales the magnitude of the angular speed measurement and returns the result.
		/// </summary>
		/// <param name="multiplier">The factor to scale an angular speed measurement by.</param>
		public deg_min Multiply(double multiplier) {
			return ReassignClone(Value*multiplier);
		}
		/// <summary>
		/// Divides an angular speed measurement's magnitudeby a factor and returns the result.
		/// </summary>
		/// <param name="divisor">The denominator of the quotient.</param>
		public deg_min Divide(double divisor) {
			// Doubles do not throw on zero. A nonzero Value becomes an infinity, and 0/0 becomes
			// NaN, which makes IsValid false.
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
			// The tolerance applies to Value in °/min, so AngularSpeed.DefaultEpsilon here spans a
			// different physical speed than in rot/s. NaN on either side is never equal.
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
			// No tolerance is used here, and NaN on either side gives false.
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
			// The strict test runs before the tolerant one. A Value slightly above testValue but
			// within the epsilon is therefore still reported as less or equal.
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
			// Likewise, a Value slightly below testValue but within the epsilon still counts as
			// greater or equal.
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
		public bool Equals(deg_min testValue){
			return Equals(testValue.Value);
		}
		/// <summary>
		/// Compares the value of this angular speed measurement object to another one as converted to this measurement's units.
		/// </summary>
		/// <param name="testValue">The angular speed measurement to compare.</param>
		/// <remarks>
		/// <para>Equality comparison is performed with Math.Net's precision library FloatingPointEpsilon support to account for double value drift and noise. Lesss and greater comparison have no margin for error however, so they will give results based on double internal binary.</para>
		/// </remarks>
		public bool NotEqual(deg_min testValue){
			return !Equals(testValue);
		}
		/// <summary>
		/// Compares the value of this angular speed measurement object to another one as converted to this measurement's units.
		/// </summary>
		/// <param name="testValue">The angular speed measurement to compare.</param>
		/// <remarks>
		/// <para>Equality comparison is performed with Math.Net's precision library FloatingPointEpsilon support to account for double value drift and noise. Lesss and greater comparison have no margin for error however, so they will give results based on double internal binary.</para>
		/// </remarks>
		public bool LessThan(deg_min testValue){
			return LessThan(testValue.Value);
		}
		/// <summary>
		/// Compares the value of this angular speed measurement object to another one as converted to this measurement's units.
		/// </summary>
		/// <param name="testValue">The angular speed measurement to compare.</param>
		/// <remarks>
		/// <para>Equality comparison is performed with Math.Net's precision library FloatingPointEpsilon support to account for double value drift and noise. Lesss and greater comparison have no margin for error however, so they will give results based on double internal binary.</para>
		/// </remarks>
		public bool LessThanOrEqual(deg_min testValue){
			return LessThanOrEqual(testValue.Value);
		}
		/// <summary>
		/// Compares the value of this angular speed measurement object to another one as converted to this measurement's units.
		/// </summary>
		/// <param name="testValue">The angular speed measurement to compare.</param>
		/// <remarks>
		/// <para>Equality comparison is performed with Math.Net's precision library FloatingPointEpsilon support to account for double value drift and noise. Lesss and greater comparison have no margin for error however, so they will give results based on double internal binary.</para>
		/// </remarks>
		public bool GreaterThan(deg_min testValue){
			return GreaterThan(testValue.Value);
		}
		/// <summary>
		/// Compares the value of this angular speed measurement object to another one as converted to this measurement's units.
		/// </summary>
		/// <param name="testValue">The angular speed measurement to compare.</param>
		/// <remarks>
		/// <para>Equality comparison is performed with Math.Net's precision library FloatingPointEpsilon support to account for double value drift and noise. Lesss and greater comparison have no margin for error however, so they will give results based on double internal binary.</para>
		/// </remarks>
		public bool GreaterThanOrEqual(deg_min testValue){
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
			// The other speed is converted into °/min first, so 1 rot/s equals 21600 °/min here.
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
			// Only IAngularSpeed values work here. Other IUnitizedValue types throw
			// InvalidCastException at the cast, and null fails at InSystemUnits. The converted
			// double is wrapped by the implicit operator.
			return Equals((deg_min)ConvertFromSystemUnit(((IAngularSpeed)value).InSystemUnits()));
		}
		/// <summary>
		/// Compares the value of this angular speed measurement object to another one as converted to this measurement's units.
		/// </summary>
		/// <param name="value">The angular speed measurement to compare.</param>
		/// <remarks>
		/// <para>Equality comparison is performed with Math.Net's precision library FloatingPointEpsilon support to account for double value drift and noise. Lesss and greater comparison have no margin for error however, so they will give results based on double internal binary.</para>
		/// </remarks>
		public bool NotEqual(IUnitizedValue value){
			return !Equals((deg_min)ConvertFromSystemUnit(((IAngularSpeed)value).InSystemUnits()));
		}
		/// <summary>
		/// Compares the value of this angular speed measurement object to another one as converted to this measurement's units.
		/// </summary>
		/// <param name="value">The angular speed measurement to compare.</param>
		/// <remarks>
		/// <para>Equality comparison is performed with Math.Net's precision library FloatingPointEpsilon support to account for double value drift and noise. Lesss and greater comparison have no margin for error however, so they will give results based on double internal binary.</para>
		/// </remarks>
		public bool LessThan(IUnitizedValue value){
			return LessThan((deg_min)ConvertFromSystemUnit(((IAngularSpeed)value).InSystemUnits()));
		}
		/// <summary>
		/// Compares the value of this angular speed measurement object to another one as converted to this measurement's units.
		/// </summary>
		/// <param name="value">The angular speed measurement to compare.</param>
		/// <remarks>
		/// <para>Equality comparison is performed with Math.Net's precision library FloatingPointEpsilon support to account for double value drift and noise. Lesss and greater comparison have no margin for error however, so they will give results based on double internal binary.</para>
		/// </remarks>
		public bool LessThanOrEqual(IUnitizedValue value){
			return LessThanOrEqual((deg_min)ConvertFromSystemUnit(((IAngularSpeed)value).InSystemUnits()));
		}
		/// <summary>
		/// Compares the value of this angular speed measurement object to another one as converted to this measurement's units.
		/// </summary>
		/// <param name="value">The angular speed measurement to compare.</param>
		/// <remarks>
		/// <para>Equality comparison is performed with Math.Net's precision library FloatingPointEpsilon support to account for double value drift and noise. Lesss and greater comparison have no margin for error however, so they will give results based on double internal binary.</para>
		/// </remarks>
		public bool GreaterThan(IUnitizedValue value){
			return GreaterThan((deg_min)ConvertFromSystemUnit(((IAngularSpeed)value).InSystemUnits()));
		}
		/// <summary>
		/// Compares the value of this angular speed measurement object to another one as converted to this measurement's units.
		/// </summary>
		/// <param name="value">The angular speed measurement to compare.</param>
		/// <remarks>
		/// <para>Equality comparison is performed with Math.Net's precision library FloatingPointEpsilon support to account for double value drift and noise. Lesss and greater comparison have no margin for error however, so they will give results based on double internal binary.</para>
		/// </remarks>
		public bool GreaterThanOrEqual(IUnitizedValue value){
			return GreaterThanOrEqual((deg_min)ConvertFromSystemUnit(((IAngularSpeed)value).InSystemUnits()));
		}

		/// <summary>
		/// Returns `1` if `object` is greater, `0` if they're equal, or `-1` if `object` is lesser.
		/// </summary>
		public int CompareTo(object other) {
			// A non-speed argument throws InvalidCastException here. Null gets through the cast
			// and throws at InSystemUnits.
			return CompareTo((IAngularSpeed)other);
		}
		/// <summary>
		/// Returns `1` if `object` is greater, `0` if they're equal, or `-1` if `object` is lesser.
		/// </summary>
		public int CompareTo(deg_min other) {
			// Boxing to the interface sends same-unit ordering through the cross-unit path and
			// system units.
			return CompareTo((IAngularSpeed)other);
		}
		/// <summary>
		/// Returns `1` if `object` is greater, `0` if they're equal, or `-1` if `object` is lesser.
		/// </summary>
		public int CompareTo(IAngularSpeed other) {
			// Gives 0 when the system-unit values are within AngularSpeed.DefaultEpsilon.
			// Otherwise it is positive when this value is larger and negative when smaller. The
			// epsilon is measured in system units here, unlike Equals, which measures it in °/min.
			return Precision.CompareTo(InSystemUnits(), other.InSystemUnits(), AngularSpeed.DefaultEpsilon);
		}
	}
}
