/*
 * Represents temperatures as three value structs, in kelvin, degrees Celsius and degrees
 * Fahrenheit, each holding one double and sharing the ITemperature category. Kelvin is the common
 * system unit. Each struct maps its number to kelvin with ConvertToSystemUnit, which InSystemUnits
 * exposes per instance, and back with ConvertFromSystemUnit. Every cross-unit conversion,
 * comparison and mixed-type interface operation therefore passes through a kelvin value. Equality
 * allows a tolerance through MathNet's Precision.AlmostEqual with Temperature.DefaultEpsilon,
 * while strict less-than and greater-than compare raw numbers. Arithmetic and clone methods return
 * new instances, and no public member changes the stored number.
 */
using RENDALOR.Alerts;
using RENDALOR.Units.Absolute;
using Newtonsoft.Json;
using MathNet.Numerics;
using System;
using System.Linq;
using System.Globalization;
using System.Runtime.Serialization;

namespace RENDALOR.Units.Temperature
{
	/// <summary>
	/// Kelvin's conversions to and from the system unit are identities. For this struct, Value and
	/// InSystemUnits() are the same number, so its cross-unit work reduces to plain double
	/// operations on kelvin values.
	/// </summary>
	[DataContract]
	public struct Kelvin : IComparable, IUnitizedValue, ITemperature, IEquatable<Kelvin>, IEquatable<ITemperature>, IComparable<Kelvin>, IComparable<ITemperature>
	{
		/// <summary>
		/// Every temperature struct stores typeof(ITemperature) here, so CategoryType reports the
		/// same Type for kelvin, Celsius and Fahrenheit values.
		/// </summary>
		private static readonly Type _categroyType = typeof(ITemperature);

		/// <summary>
		/// Newtonsoft.Json builds instances through this constructor, matching the serialized Value
		/// member to the value parameter by name. DataContract serializers instead fill Value
		/// through its private setter, since it carries DataMember.
		/// </summary>
		[JsonConstructor]
		public Kelvin(double value) { Value = value; }
		/// <summary>
		/// Converts any temperature by going to kelvin and back into this unit, so new Kelvin(new
		/// Celsius(25)) holds 298.15. A null argument fails when InSystemUnits is called on it.
		/// </summary>
		public Kelvin(ITemperature measurement) : this(ConvertFromSystemUnit(measurement.InSystemUnits())) { }
		[DataMember]
		public double Value { get; private set; }
		public static string Suffix { get { return "K"; } }
		string IUnitizedValue.Suffix { get { return Suffix; } }
		/// <summary>
		/// Only NaN counts as invalid. Infinities, such as dividing a nonzero value by zero
		/// produces, still report true, while 0 divided by 0 gives NaN and false.
		/// </summary>
		public bool IsValid { get { return !Double.IsNaN(Value); } }

		public Type CategoryType { get { return _categroyType; } }

		/// <summary>
		/// Kelvin is the system unit, so both directions return their input unchanged. The instance
		/// forms just forward to these static methods.
		/// </summary>
		public static double ConvertToSystemUnit(double value) { return value; }
		public static double ConvertFromSystemUnit(double value) { return value; }
		public double ConvertToSystemUnitFromInstance(double value) { return ConvertToSystemUnit(value); }
		public double ConvertFromSystemUnitFromInstance(double value) { return ConvertFromSystemUnit(value); }

		public static implicit operator Kelvin(double number) { return new Kelvin(number); }
		/// <summary>
		/// Explicit conversions go through kelvin: the source's InSystemUnits() is turned into the
		/// target unit's number, so (Celsius)new Kelvin(0) holds -273.15.
		/// </summary>
		public static explicit operator Celsius(Kelvin measurement) { return new Celsius(Celsius.ConvertFromSystemUnit(measurement.InSystemUnits())); }
		public static explicit operator Fahrenheit(Kelvin measurement) { return new Fahrenheit(Fahrenheit.ConvertFromSystemUnit(measurement.InSystemUnits())); }

		public static Kelvin operator +(Kelvin object1) { return object1; }
		/// <summary>
		/// Negation flips the sign of the number, and the binary operators below combine the raw
		/// Values of two Kelvin operands. Division by zero follows double rules and gives infinity
		/// or NaN.
		/// </summary>
		public static Kelvin operator -(Kelvin object1) { return new Kelvin(-object1.Value); }
		public static Kelvin operator +(Kelvin object1, Kelvin object2) { return new Kelvin(object1.Value + object2.Value); }
		public static Kelvin operator -(Kelvin object1, Kelvin object2) { return new Kelvin(object1.Value - object2.Value); }
		public static Kelvin operator *(Kelvin object1, double object2) { return new Kelvin(object1.Value * object2); }
		public static Kelvin operator /(Kelvin object1, double object2) { return new Kelvin(object1.Value / object2); }

		/// <summary>
		/// Boxed temperatures of any unit can compare equal here: a Celsius of 0 equals a Kelvin of
		/// 273.15 within the tolerance. Null, or any object that is not an ITemperature, yields
		/// false.
		/// </summary>
		public override bool Equals(object obj)
		{
			ITemperature value = obj as ITemperature;
			return value == null ? false : this.Equals(value);
		}

		public override int GetHashCode() { return Value.GetHashCode(); }
		/// <summary>
		/// Equality allows the Temperature.DefaultEpsilon tolerance of Precision.AlmostEqual, but
		/// the ordering operators below compare exactly. Two values that differ by less than the
		/// tolerance can therefore be == and also &lt; each other.
		/// </summary>
		public static bool operator ==(Kelvin object1, Kelvin object2) { return Precision.AlmostEqual(object1.Value,object2.Value, Temperature.DefaultEpsilon); }
		public static bool operator !=(Kelvin object1, Kelvin object2) { return !(object1 == object2); }
		public static bool operator >(Kelvin object1, Kelvin object2) { return object1.Value > object2.Value; }
		public static bool operator >=(Kelvin object1, Kelvin object2) { return object1.Value >= object2.Value; }
		public static bool operator <(Kelvin object1, Kelvin object2) { return object1.Value < object2.Value; }
		public static bool operator <=(Kelvin object1, Kelvin object2) { return object1.Value <= object2.Value; }

		public double InSystemUnits() { return ConvertToSystemUnit(Value); }

		public Kelvin ReassignClone(double newValue) { return new Kelvin(newValue); }
		public Kelvin Clone() { return new Kelvin(Value); }
		IUnitizedValue IUnitizedValue.ReassignClone(double newValue) { return (IUnitizedValue)ReassignClone(newValue); }
		IUnitizedValue IUnitizedValue.Clone() { return (IUnitizedValue)Clone(); }

		/// <summary>
		/// InvariantCulture keeps a period as the decimal separator whatever the thread's culture,
		/// giving text such as 273.15 K.
		/// </summary>
		public override string ToString() { return Value.ToString(CultureInfo.InvariantCulture) + " " + Suffix; }

		/// <summary>
		/// Builds a custom format with optional digits. decimalPlaces 2 gives "#0.##", so 21.456
		/// prints as 21.46 K and 21.5 as 21.5 K. Zero or a negative count gives "#0", which rounds
		/// to a whole number. Unlike ToString(), no culture is passed, so the current culture picks
		/// the separator.
		/// </summary>
		public string ToString(int decimalPlaces)
		{
			double value = this.Value;
			return value.ToString(decimalPlaces > 0 ? "#0." + new string('#', decimalPlaces) : "#0") + " " + Suffix;
		}


		/// <summary>
		/// Sums both operands in kelvin and converts the total back, which for Kelvin adds the
		/// addend's kelvin value: 300 K plus 10 °C gives 583.15 K. An IAbsolute addend that is not
		/// also a temperature adds its bare number, and any other type throws ArgumentInvalidAlert.
		/// </summary>
		IUnitizedValue IUnitizedValue.Add(IUnitizedValue addend)
		{
			if (addend is ITemperature) return (IUnitizedValue)ReassignClone(ConvertFromSystemUnit(this.InSystemUnits() + addend.InSystemUnits()));
			if (addend is RENDALOR.Units.Absolute.IAbsolute) return (IUnitizedValue)ReassignClone(this.Value + addend.Value);
			else { throw new ArgumentInvalidAlert("Incompatible units.", string.Format("{0} cannot be added to {1}.", addend, this)); }
		}

		/// <summary>
		/// Subtracts in kelvin the same way, so 300 K minus 10 °C gives 16.85 K. The type tests run
		/// in the same order as in Add, and an unsupported subtrahend throws with both values in
		/// the message.
		/// </summary>
		IUnitizedValue IUnitizedValue.Subtract(IUnitizedValue subtrahend)
		{
			if (subtrahend is ITemperature) return (IUnitizedValue)ReassignClone(ConvertFromSystemUnit(this.InSystemUnits() - subtrahend.InSystemUnits()));
			if (subtrahend is RENDALOR.Units.Absolute.IAbsolute) return (IUnitizedValue)ReassignClone(this.Value - subtrahend.Value);
			else { throw new ArgumentInvalidAlert("Incompatible units.", string.Format("{0} cannot be subtracted from {1}.", subtrahend, this)); }
		}

		IUnitizedValue IUnitizedValue.Multiply(double multiplier) { return (IUnitizedValue)Multiply(multiplier); }

		IUnitizedValue IUnitizedValue.Divide(double divisor) { return (IUnitizedValue)Divide(divisor); }

        /// <summary>
        /// The typed arithmetic methods work on Value directly and match the operators above. The
        /// explicit interface Multiply and Divide call them and box their results.
        /// </summary>
        public Kelvin Add(Kelvin addend) { return ReassignClone(this.Value + addend.Value);}

        public Kelvin Subtract(Kelvin subtrahend) { return ReassignClone(this.Value - subtrahend.Value);}

        public Kelvin Multiply(double multiplier) { return ReassignClone(this.Value * multiplier); }

        public Kelvin Divide(double divisor) { return ReassignClone(this.Value / divisor);}

		/// <summary>
		/// Tolerant equality against a bare number in this struct's unit. NotEqual and the OrEqual
		/// methods build on it.
		/// </summary>
		public bool Equals(double testValue) { return Precision.AlmostEqual(this.Value,testValue, Temperature.DefaultEpsilon); }

		public bool NotEqual(double testValue) { return !this.Equals(testValue); }

		public bool LessThan(double testValue) { return this.Value < testValue; }

		/// <summary>
		/// True when strictly less, or else equal within the tolerance, so a value a hair above
		/// testValue still counts as less-than-or-equal.
		/// </summary>
		public bool LessThanOrEqual(double testValue) { return this.LessThan(testValue)? true : this.Equals(testValue);}

		public bool GreaterThan(double testValue) { return this.Value > testValue; }

		public bool GreaterThanOrEqual(double testValue) { return this.GreaterThan(testValue) ? true : this.Equals(testValue);}

		public bool Equals(Kelvin testValue) { return Equals(testValue.Value); }

		public bool NotEqual(Kelvin testValue) { return !this.Equals(testValue);}

		public bool LessThan(Kelvin testValue) { return this.LessThan(testValue.Value); }

		public bool LessThanOrEqual(Kelvin testValue) { return this.LessThanOrEqual(testValue.Value); }

		public bool GreaterThan(Kelvin testValue) { return this.GreaterThan(testValue.Value);}

		public bool GreaterThanOrEqual(Kelvin testValue) { return this.GreaterThanOrEqual(testValue.Value); }

		/// <summary>
		/// The other temperature is brought into this unit through kelvin before the tolerant
		/// compare, so new Kelvin(273.15).Equals(new Celsius(0)) holds.
		/// </summary>
		public bool Equals(ITemperature value) { return this.Equals(ConvertFromSystemUnit(value.InSystemUnits())); }

		/// <summary>
		/// These overloads cast the argument to ITemperature, so a unitized value that is not a
		/// temperature throws InvalidCastException. The value is then converted into a Kelvin
		/// before the typed methods are called.
		/// </summary>
		public bool Equals(IUnitizedValue value) { return this.Equals((Kelvin)ConvertFromSystemUnit(((ITemperature)value).InSystemUnits())); }

		public bool NotEqual(IUnitizedValue value) { return !this.Equals((Kelvin)ConvertFromSystemUnit(((ITemperature)value).InSystemUnits())); }

		public bool LessThan(IUnitizedValue value) { return this.LessThan((Kelvin)ConvertFromSystemUnit(((ITemperature)value).InSystemUnits())); }

		public bool LessThanOrEqual(IUnitizedValue value) { return this.LessThanOrEqual((Kelvin)ConvertFromSystemUnit(((ITemperature)value).InSystemUnits()));}

		public bool GreaterThan(IUnitizedValue value) { return this.GreaterThan((Kelvin)ConvertFromSystemUnit(((ITemperature)value).InSystemUnits())); }

		public bool GreaterThanOrEqual(IUnitizedValue value) { return this.GreaterThanOrEqual((Kelvin)ConvertFromSystemUnit(((ITemperature)value).InSystemUnits())); }

        /// <summary>
        /// Casting lets any ITemperature be ordered against this one. A non-temperature throws
        /// InvalidCastException, and null fails on the InSystemUnits call.
        /// </summary>
        public int CompareTo(object other) { return CompareTo((ITemperature)other); }

        public int CompareTo(Kelvin other) { return this.CompareTo((ITemperature)other); }

        /// <summary>
        /// Orders by kelvin value using MathNet's tolerant CompareTo, returning 0 for values within
        /// Temperature.DefaultEpsilon of each other and otherwise the ordinary double ordering.
        /// </summary>
        public int CompareTo(ITemperature other) { return this.InSystemUnits().CompareTo(other.InSystemUnits(), Temperature.DefaultEpsilon);}
        
    }

	/// <summary>
	/// Celsius stores degrees Celsius and offsets by 273.15 to reach kelvin. Its typed arithmetic
	/// works on the Celsius number, not on the kelvin value.
	/// </summary>
	[DataContract]
	public struct Celsius : IComparable, IUnitizedValue, ITemperature, IEquatable<ITemperature>, IComparable<ITemperature>, IEquatable<Celsius>, IComparable<Celsius>
	{
		private static readonly Type _categroyType = typeof(ITemperature);

		[JsonConstructor]
		public Celsius(double value) { Value = value; }
		public Celsius(ITemperature measurement) : this(ConvertFromSystemUnit(measurement.InSystemUnits())) { }
		[DataMember]
		public double Value { get; private set; }
		public static string Suffix { get { return "°C"; } }
		string IUnitizedValue.Suffix { get { return Suffix; } }
		public bool IsValid { get { return !Double.IsNaN(Value); } }

		public Type CategoryType { get { return _categroyType; } }

		/// <summary>
		/// Offset conversions: 25 °C maps to 298.15 K and back to 25, up to floating-point rounding
		/// of the added and removed 273.15.
		/// </summary>
		public static double ConvertToSystemUnit(double value) { return value + 273.15; }
		public static double ConvertFromSystemUnit(double value) { return value - 273.15; }
		public double ConvertToSystemUnitFromInstance(double value) { return ConvertToSystemUnit(value); }
		public double ConvertFromSystemUnitFromInstance(double value) { return ConvertFromSystemUnit(value); }

		public static implicit operator Celsius(double number) { return new Celsius(number); }
		/// <summary>
		/// As with Kelvin, the explicit conversions pass through kelvin. (Fahrenheit)new
		/// Celsius(100) gives about 212.0000067, the small excess coming from the Fahrenheit scale
		/// factor.
		/// </summary>
		public static explicit operator Kelvin(Celsius measurement) { return new Kelvin(Kelvin.ConvertFromSystemUnit(measurement.InSystemUnits())); }
		public static explicit operator Fahrenheit(Celsius measurement) { return new Fahrenheit(Fahrenheit.ConvertFromSystemUnit(measurement.InSystemUnits())); }

		public static Celsius operator +(Celsius object1) { return object1; }
		public static Celsius operator -(Celsius object1) { return new Celsius(-object1.Value); }

		public double InSystemUnits() { return ConvertToSystemUnit(Value); }

		public Celsius ReassignClone(double newValue) { return new Celsius(newValue); }
		public Celsius Clone() { return new Celsius(Value); }
		IUnitizedValue IUnitizedValue.ReassignClone(double newValue) { return (IUnitizedValue)ReassignClone(newValue); }
		IUnitizedValue IUnitizedValue.Clone() { return (IUnitizedValue)Clone(); }

		public override string ToString() { return Value.ToString(CultureInfo.InvariantCulture) + " " + Suffix; }

		public string ToString(int decimalPlaces)
		{
			double value = this.Value;
			return value.ToString(decimalPlaces > 0 ? "#0." + new string('#', decimalPlaces) : "#0") + " " + Suffix;
		}


		IUnitizedValue IUnitizedValue.Add(IUnitizedValue addend)
		{
			// Through this interface the addend is converted to Celsius and the Celsius numbers are
			// summed, so 10 °C + 10 °C gives 20 °C, as Add(Celsius) does. ITemperature is tested
			// before IAbsolute, so a type implementing both takes this path.
			if (addend is ITemperature) return (IUnitizedValue)ReassignClone(this.Value + ConvertFromSystemUnit(addend.InSystemUnits()));
			if (addend is RENDALOR.Units.Absolute.IAbsolute) return (IUnitizedValue)ReassignClone(this.Value + addend.Value);
			else { throw new ArgumentInvalidAlert("Incompatible units.", string.Format("{0} cannot be added to {1}.", addend, this)); }
		}

		IUnitizedValue IUnitizedValue.Subtract(IUnitizedValue subtrahend)
		{
			// The subtrahend is converted to Celsius first. For example, 30 °C - 10 °C gives 20 °C,
			// as Subtract(Celsius) does.
			if (subtrahend is ITemperature) return (IUnitizedValue)ReassignClone(this.Value - ConvertFromSystemUnit(subtrahend.InSystemUnits()));
			if (subtrahend is RENDALOR.Units.Absolute.IAbsolute) return (IUnitizedValue)ReassignClone(this.Value - subtrahend.Value);
			else { throw new ArgumentInvalidAlert("Incompatible units.", string.Format("{0} cannot be subtracted from {1}.", subtrahend, this)); }
		}

		IUnitizedValue IUnitizedValue.Multiply(double multiplier) { return (IUnitizedValue)Multiply(multiplier); }

		IUnitizedValue IUnitizedValue.Divide(double divisor) { return (IUnitizedValue)Divide(divisor); }

		public Celsius Add(Celsius addend) { return ReassignClone(this.Value + addend.Value); }

		public Celsius Subtract(Celsius subtrahend) { return ReassignClone(this.Value - subtrahend.Value); }

		/// <summary>
		/// Scales the Celsius number itself, so 10 °C times 2 is 20 °C, which is 293.15 K rather
		/// than twice 283.15 K. The interface Multiply and Divide reach this path too.
		/// </summary>
		public Celsius Multiply(double multiplier) { return ReassignClone(this.Value * multiplier); }

		public Celsius Divide(double divisor) { return ReassignClone(this.Value / divisor); }

		/// <summary>
		/// Compares in degrees Celsius, so the tolerance applies to the Celsius number.
		/// </summary>
		public bool Equals(double testValue) { return Precision.AlmostEqual(this.Value, testValue,Temperature.DefaultEpsilon); }

		public bool NotEqual(double testValue) { return !this.Equals(testValue); }

		public bool LessThan(double testValue) { return this.Value < testValue; }

		public bool LessThanOrEqual(double testValue) { return this.LessThan(testValue) ? true : this.Equals(testValue); }

		public bool GreaterThan(double testValue) { return this.Value > testValue; }

		public bool GreaterThanOrEqual(double testValue) { return this.GreaterThan(testValue) ? true : this.Equals(testValue); }

		public bool Equals(Celsius testValue) { return Equals(testValue.Value); }

		public bool NotEqual(Celsius testValue) { return !this.Equals(testValue); }

		public bool LessThan(Celsius testValue) { return this.LessThan(testValue.Value); }

		public bool LessThanOrEqual(Celsius testValue) { return this.LessThanOrEqual(testValue.Value); }

		public bool GreaterThan(Celsius testValue) { return this.GreaterThan(testValue.Value); }

		public bool GreaterThanOrEqual(Celsius testValue) { return this.GreaterThanOrEqual(testValue.Value); }

		public bool Equals(ITemperature value) { return this.Equals(ConvertFromSystemUnit(value.InSystemUnits())); }

		/// <summary>
		/// As in Kelvin, the argument must be an ITemperature. It is converted to a Celsius number
		/// first, so a Kelvin of 300 is tested as 26.85 °C.
		/// </summary>
		public bool Equals(IUnitizedValue value) { return this.Equals((Celsius)ConvertFromSystemUnit(((ITemperature)value).InSystemUnits())); }

		public bool NotEqual(IUnitizedValue value) { return !this.Equals((Celsius)ConvertFromSystemUnit(((ITemperature)value).InSystemUnits())); }

		public bool LessThan(IUnitizedValue value) { return this.LessThan((Celsius)ConvertFromSystemUnit(((ITemperature)value).InSystemUnits())); }

		public bool LessThanOrEqual(IUnitizedValue value) { return this.LessThanOrEqual((Celsius)ConvertFromSystemUnit(((ITemperature)value).InSystemUnits())); }

		public bool GreaterThan(IUnitizedValue value) { return this.GreaterThan((Celsius)ConvertFromSystemUnit(((ITemperature)value).InSystemUnits())); }

		public bool GreaterThanOrEqual(IUnitizedValue value) { return this.GreaterThanOrEqual((Celsius)ConvertFromSystemUnit(((ITemperature)value).InSystemUnits())); }

		public int CompareTo(object other) { return CompareTo((ITemperature)other); }

		public int CompareTo(Celsius other) { return this.CompareTo((ITemperature)other); }

		/// <summary>
		/// Ordering is done in kelvin, so a Celsius compares against a Kelvin or Fahrenheit on a
		/// common scale, and the tolerance applies to the kelvin difference.
		/// </summary>
		public int CompareTo(ITemperature other) { return this.InSystemUnits().CompareTo(other.InSystemUnits(), Temperature.DefaultEpsilon); }
	}

	/// <summary>
	/// Fahrenheit stores degrees Fahrenheit and reaches kelvin through a shift and a scale. Unlike
	/// the other two structs, its round trip through kelvin can leave a small residue.
	/// </summary>
	[DataContract]
	public struct Fahrenheit : IComparable, IUnitizedValue, ITemperature, IEquatable<ITemperature>, IComparable<ITemperature>, IEquatable<Fahrenheit>, IComparable<Fahrenheit>
	{
		private static readonly Type _categroyType = typeof(ITemperature);

		[JsonConstructor]
		public Fahrenheit(double value) { Value = value; }
		public Fahrenheit(ITemperature measurement) : this(ConvertFromSystemUnit(measurement.InSystemUnits())) { }
		[DataMember]
		public double Value { get; private set; }
		public static string Suffix { get { return "°F"; } }
		string IUnitizedValue.Suffix { get { return Suffix; } }
		public bool IsValid { get { return !Double.IsNaN(Value); } }

		public Type CategoryType { get { return _categroyType; } }

		/// <summary>
		/// Adds 459.67 and scales by 0.55555555, which is 5/9 to eight places. 32 °F therefore
		/// becomes about 273.1499973 K rather than exactly 273.15.
		/// </summary>
		public static double ConvertToSystemUnit(double value) { return (value + 459.67) * 0.55555555; }
		/// <summary>
		/// Inverse of ConvertToSystemUnit: divides by the same factor, then removes 459.67. 273.15
		/// K gives about 32.0000049 °F, while a value converted in and then out returns to its
		/// start up to rounding.
		/// </summary>
		public static double ConvertFromSystemUnit(double value) { return (value / 0.55555555) - 459.67; }
		public double ConvertToSystemUnitFromInstance(double value) { return ConvertToSystemUnit(value); }
		public double ConvertFromSystemUnitFromInstance(double value) { return ConvertFromSystemUnit(value); }

		public static implicit operator Fahrenheit(double number) { return new Fahrenheit(number); }
		public static explicit operator Kelvin(Fahrenheit measurement) { return new Kelvin(Kelvin.ConvertFromSystemUnit(measurement.InSystemUnits())); }
		/// <summary>
		/// The Celsius conversion also passes through kelvin, so 212 °F gives about 99.9999963 °C.
		/// </summary>
		public static explicit operator Celsius(Fahrenheit measurement) { return new Celsius(Celsius.ConvertFromSystemUnit(measurement.InSystemUnits())); }

		public static Fahrenheit operator +(Fahrenheit object1) { return object1; }
		public static Fahrenheit operator -(Fahrenheit object1) { return new Fahrenheit(-object1.Value); }

		public double InSystemUnits() { return ConvertToSystemUnit(Value); }

		public Fahrenheit ReassignClone(double newValue) { return new Fahrenheit(newValue); }
		public Fahrenheit Clone() { return new Fahrenheit(Value); }
		IUnitizedValue IUnitizedValue.ReassignClone(double newValue) { return (IUnitizedValue)ReassignClone(newValue); }
		IUnitizedValue IUnitizedValue.Clone() { return (IUnitizedValue)Clone(); }

		public override string ToString() { return Value.ToString(CultureInfo.InvariantCulture) + " " + Suffix; }

		public string ToString(int decimalPlaces)
		{
			double value = this.Value;
			return value.ToString(decimalPlaces > 0 ? "#0." + new string('#', decimalPlaces) : "#0") + " " + Suffix;
		}


		IUnitizedValue IUnitizedValue.Add(IUnitizedValue addend)
		{
			// The addend is converted to Fahrenheit and the numbers are summed, so 0 °F + 0 °F
			// gives about 0 °F, as Add(Fahrenheit) does.
			if (addend is ITemperature) return (IUnitizedValue)ReassignClone(this.Value + ConvertFromSystemUnit(addend.InSystemUnits()));
			if (addend is RENDALOR.Units.Absolute.IAbsolute) return (IUnitizedValue)ReassignClone(this.Value + addend.Value);
			else { throw new ArgumentInvalidAlert("Incompatible units.", string.Format("{0} cannot be added to {1}.", addend, this)); }
		}

		/// <summary>
		/// The subtrahend is converted into Fahrenheit before the numbers are subtracted. 10 °C
		/// becomes about 50.0000051 °F, so 50 °F minus 10 °C gives about -0.0000051 °F.
		/// </summary>
		IUnitizedValue IUnitizedValue.Subtract(IUnitizedValue subtrahend)
		{
			if (subtrahend is ITemperature) return (IUnitizedValue)ReassignClone(this.Value - ConvertFromSystemUnit(subtrahend.InSystemUnits()));
			if (subtrahend is RENDALOR.Units.Absolute.IAbsolute) return (IUnitizedValue)ReassignClone(this.Value - subtrahend.Value);
			else { throw new ArgumentInvalidAlert("Incompatible units.", string.Format("{0} cannot be subtracted from {1}.", subtrahend, this)); }
		}

		IUnitizedValue IUnitizedValue.Multiply(double multiplier) { return (IUnitizedValue)Multiply(multiplier); }

		IUnitizedValue IUnitizedValue.Divide(double divisor) { return (IUnitizedValue)Divide(divisor); }

		public Fahrenheit Add(Fahrenheit addend) { return ReassignClone(this.Value + addend.Value); }

		public Fahrenheit Subtract(Fahrenheit subtrahend) { return ReassignClone(this.Value - subtrahend.Value); }

		/// <summary>
		/// As in Celsius, scaling applies to the Fahrenheit number, so doubling 0 °F leaves it at 0
		/// °F although its kelvin value is about 255.37 K.
		/// </summary>
		public Fahrenheit Multiply(double multiplier) { return ReassignClone(this.Value * multiplier); }

		public Fahrenheit Divide(double divisor) { return ReassignClone(this.Value / divisor); }

		/// <summary>
		/// The tolerance applies to the Fahrenheit number. Converted arguments carry the residue of
		/// the 0.55555555 factor, so whether a Fahrenheit equals a converted Celsius or Kelvin
		/// depends on that residue staying within Temperature.DefaultEpsilon.
		/// </summary>
		public bool Equals(double testValue) { return Precision.AlmostEqual(this.Value, testValue, Temperature.DefaultEpsilon); }

		public bool NotEqual(double testValue) { return !this.Equals(testValue); }

		public bool LessThan(double testValue) { return this.Value < testValue; }

		/// <summary>
		/// Strictly less, or equal within the tolerance. With an IUnitizedValue argument, the other
		/// temperature is first converted to Fahrenheit through kelvin.
		/// </summary>
		public bool LessThanOrEqual(double testValue) { return this.LessThan(testValue) ? true : this.Equals(testValue); }

		public bool GreaterThan(double testValue) { return this.Value > testValue; }

		public bool GreaterThanOrEqual(double testValue) { return this.GreaterThan(testValue) ? true : this.Equals(testValue); }

		public bool Equals(Fahrenheit testValue) { return Equals(testValue.Value); }

		public bool NotEqual(Fahrenheit testValue) { return !this.Equals(testValue); }

		public bool LessThan(Fahrenheit testValue) { return this.LessThan(testValue.Value); }

		public bool LessThanOrEqual(Fahrenheit testValue) { return this.LessThanOrEqual(testValue.Value); }

		public bool GreaterThan(Fahrenheit testValue) { return this.GreaterThan(testValue.Value); }

		public bool GreaterThanOrEqual(Fahrenheit testValue) { return this.GreaterThanOrEqual(testValue.Value); }

		public bool Equals(ITemperature value) { return this.Equals(ConvertFromSystemUnit(value.InSystemUnits())); }

		public bool Equals(IUnitizedValue value) { return this.Equals((Fahrenheit)ConvertFromSystemUnit(((ITemperature)value).InSystemUnits())); }

		public bool NotEqual(IUnitizedValue value) { return !this.Equals((Fahrenheit)ConvertFromSystemUnit(((ITemperature)value).InSystemUnits())); }

		public bool LessThan(IUnitizedValue value) { return this.LessThan((Fahrenheit)ConvertFromSystemUnit(((ITemperature)value).InSystemUnits())); }

		public bool LessThanOrEqual(IUnitizedValue value) { return this.LessThanOrEqual((Fahrenheit)ConvertFromSystemUnit(((ITemperature)value).InSystemUnits())); }

		public bool GreaterThan(IUnitizedValue value) { return this.GreaterThan((Fahrenheit)ConvertFromSystemUnit(((ITemperature)value).InSystemUnits())); }

		public bool GreaterThanOrEqual(IUnitizedValue value) { return this.GreaterThanOrEqual((Fahrenheit)ConvertFromSystemUnit(((ITemperature)value).InSystemUnits())); }

		public int CompareTo(object other) { return CompareTo((ITemperature)other); }

		public int CompareTo(Fahrenheit other) { return this.CompareTo((ITemperature)other); }

		/// <summary>
		/// Ordering is done on kelvin values with the tolerant compare, so a Fahrenheit sorts
		/// alongside the other units by actual temperature.
		/// </summary>
		public int CompareTo(ITemperature other) { return this.InSystemUnits().CompareTo(other.InSystemUnits(), Temperature.DefaultEpsilon); }
	}
}
