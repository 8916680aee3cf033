/*
 * Represents a torque as a double measured in N·m, which the code treats as the system unit, so
 * converting to and from system units returns the value unchanged. Arithmetic operators and the
 * Add, Subtract, Multiply and Divide methods all return new instances built through the
 * constructor or ReassignClone. Equality uses the tolerance Torque.DefaultEpsilon through
 * AlmostEqual, but the <, >, <= and >= operators compare raw values exactly. Comparisons with
 * other ITorque values go through InSystemUnits, so any unit implementing ITorque can be compared.
 * The explicit IUnitizedValue members pass their work to the typed members.
 */
using System;
using System.Globalization;
using RENDALOR.Alerts;
using RENDALOR.Units.Absolute;
using MathNet.Numerics;
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace RENDALOR.Units.Torque
{
	/// <summary>
	/// Represents a physical quantity that's measured in N·m.
	/// It is implicitly cast-able from plain numbers.
	/// </summary>
	[DataContract]
	public struct NewtonMeter : IComparable, IUnitizedValue, IEquatable<NewtonMeter>, IEquatable<ITorque>, IComparable<NewtonMeter>, IComparable<ITorque>, ITorque
	{
		/// <summary>
		/// Cached once and returned by CategoryType for every instance.
		/// </summary>
		private static readonly Type _categroyType = typeof (ITorque);

		/// <summary>
		/// Value is the serialized member, and outside code can only set it through a constructor.
		/// </summary>
		[DataMember]
 		public Double Value
 		{
 			readonly get { return _value; }
			private set { _value = value; }
 		}

		private Double _value;

		// This attribute instructs the serializer to use the single-arg constructor
		// for deserialization when any value-types are provided
		[JsonConstructor]
		public NewtonMeter(Double value)
		{
			_value = value;
		}

		public NewtonMeter(ITorque measurement)
		{
			// Reads the other measurement in system units and converts that result to N·m. A null
			// measurement throws when InSystemUnits is called.
			_value = ConvertFromSystemUnit(measurement.InSystemUnits());
		}

		public static String Suffix => "N·m";
		String IUnitizedValue.Suffix => Suffix;

		/// <summary>
		/// Only NaN counts as invalid, so infinities are still valid.
		/// </summary>
		public bool IsValid => !Double.IsNaN(Value);
		
		public System.Type CategoryType => _categroyType;

		/// <summary>
		/// Returns its input unchanged, which is what makes N·m the system unit here.
		/// </summary>
		public static Double ConvertToSystemUnit(Double value)
		{
			return value;
		}
		
		public static Double ConvertFromSystemUnit(Double value)
		{
			return value;
		}

		public Double ConvertToSystemUnitFromInstance(Double value) => ConvertToSystemUnit(value);
		public Double ConvertFromSystemUnitFromInstance(Double value) => ConvertFromSystemUnit(value);


		#region Operator Overloading

		/// <summary>
		/// Lets plain numbers be used where a torque is expected, e.g. NewtonMeter t = 5.0 gives 5
		/// N·m.
		/// </summary>
		public static implicit operator NewtonMeter(Double number)
		{
			return new NewtonMeter(number);
		}

		public static NewtonMeter operator +(NewtonMeter object1)
		{
			return object1;
		}

		public static NewtonMeter operator -(NewtonMeter object1)
		{
			return new NewtonMeter(-object1.Value);
		}

		public static NewtonMeter operator +(NewtonMeter object1, NewtonMeter object2)
		{
			return new NewtonMeter(object1.Value + object2.Value);
		}

		public static NewtonMeter operator -(NewtonMeter object1, NewtonMeter object2)
		{
			return new NewtonMeter(object1.Value - object2.Value);
		}

		public static NewtonMeter operator *(NewtonMeter object1, Double object2)
		{
			return new NewtonMeter(object1.Value * object2);
		}

		public static NewtonMeter operator /(NewtonMeter object1, Double object2)
		{
			// Follows double division, so dividing by zero gives an infinity or NaN instead of
			// throwing.
			return new NewtonMeter(object1.Value / object2);
		}

		public override bool Equals(object obj)
		{
			// Null and non-torque objects give false. Other torque units are converted through
			// system units before comparing.
			if (!(obj is ITorque otherObject)) return false;
			return Equals(otherObject);
		}

		public override int GetHashCode()
		{
			return Value.GetHashCode();
		}

		public static bool operator ==(NewtonMeter object1, NewtonMeter object2)
		{
			// Equality uses a tolerance, so two values that differ by less than
			// Torque.DefaultEpsilon are equal.
			return object1.Value.AlmostEqual(object2.Value, Torque.DefaultEpsilon);
		}

		public static bool operator !=(NewtonMeter object1, NewtonMeter object2)
		{
			return !(object1 == object2);
		}

		public static bool operator >(NewtonMeter object1, NewtonMeter object2)
		{
			// The ordering operators use no tolerance, so for values a tiny distance apart both a
			// > b and a == b can be true.
			return object1.Value > object2.Value;
		}

		public static bool operator >=(NewtonMeter object1, NewtonMeter object2)
		{
			return object1.Value >= object2.Value;
		}

		public static bool operator <(NewtonMeter object1, NewtonMeter object2)
		{
			return object1.Value < object2.Value;
		}

		public static bool operator <=(NewtonMeter object1, NewtonMeter object2)
		{
			return object1.Value <= object2.Value;
		}

		#endregion


		public Double InSystemUnits() => ConvertToSystemUnit(this.Value);
		
		public NewtonMeter ReassignClone(Double newValue)
		{
			return new NewtonMeter(newValue);
		}

		public NewtonMeter Clone()
		{
			return new NewtonMeter(this.Value);
		}

		IUnitizedValue IUnitizedValue.ReassignClone(Double newValue) => (IUnitizedValue) ReassignClone(newValue);
		IUnitizedValue IUnitizedValue.Clone() => (IUnitizedValue) Clone();


		/// <summary>
		/// Uses the invariant culture, so the decimal separator is always a point, e.g. "12.5 N·m".
		/// </summary>
		public override String ToString() => Value.ToString(CultureInfo.InvariantCulture) + " " + Suffix;

        public String ToString(int decimalPlaces)
        {
            Double rounded = Value;
            // The format string does the rounding, and it uses the current culture. For example,
            // 3.14159 with 2 places builds "#0.##" and gives "3.14 N·m", while 0 or fewer places
            // uses "#0" and gives "3 N·m".
            return (decimalPlaces > 0 ? rounded.ToString("#0." + new String('#', decimalPlaces)) : rounded.ToString("#0")) + " " + Suffix;
        }

		IUnitizedValue IUnitizedValue.Add(IUnitizedValue addend)
		{
			// A torque addend's Value is added as it stands, while an IAbsolute addend is combined
			// in system units. Any other kind of value throws ArgumentInvalidAlert.
			if (addend is ITorque) return (IUnitizedValue) ReassignClone(Value + addend.Value);
			if (addend is IAbsolute) return (IUnitizedValue)ReassignClone(ConvertFromSystemUnit(InSystemUnits() + addend.InSystemUnits()));

			throw new ArgumentInvalidAlert("Incompatible units.",
                                           $"{addend} cannot be added to {this}.");
		}
		
		IUnitizedValue IUnitizedValue.Subtract(IUnitizedValue subtrahend)
		{
			// Uses the same dispatch as Add: torque values are combined directly, absolute values
			// in system units, and anything else throws.
			if (subtrahend is ITorque) return (IUnitizedValue) ReassignClone(Value - subtrahend.Value);
			if (subtrahend is IAbsolute) return (IUnitizedValue)ReassignClone(ConvertFromSystemUnit(InSystemUnits() - subtrahend.InSystemUnits()));

			throw new ArgumentInvalidAlert("Incompatible units.",
                                           $"{subtrahend} cannot be subtracted from {this}.");
		}

		IUnitizedValue IUnitizedValue.Multiply(Double multiplier) => (IUnitizedValue) Multiply(multiplier);

		IUnitizedValue IUnitizedValue.Divide(Double divisor) => (IUnitizedValue) Divide(divisor);

		public NewtonMeter Add(NewtonMeter addend)
		{
			return ReassignClone(Value + addend.Value);
		}

		public NewtonMeter Subtract(NewtonMeter subtrahend)
		{
			return ReassignClone(Value - subtrahend.Value);
		}

		public NewtonMeter Multiply(Double multiplier)
		{
			return ReassignClone(Value * multiplier);
		}

		public NewtonMeter Divide(Double divisor)
		{
			return ReassignClone(Value / divisor);
		}

		public Boolean Equals(Double testValue)
		{
			return Value.AlmostEqual(testValue, Torque.DefaultEpsilon);
		}

		public bool NotEqual(Double testValue)
		{
			return !Equals(testValue);
		}

		public Boolean LessThan(Double testValue)
		{
			return Value < testValue;
		}

		public Boolean LessThanOrEqual(Double testValue)
		{
			// Combines a strict check with tolerant equality, so a value above testValue by less
			// than the epsilon still counts as less than or equal.
			return LessThan(testValue) || Equals(testValue);
		}

		public Boolean GreaterThan(Double testValue)
		{
			return Value > testValue;
		}

		public Boolean GreaterThanOrEqual(Double testValue)
		{
			return GreaterThan(testValue) || Equals(testValue);
		}


		public bool Equals(NewtonMeter testValue) => Equals(testValue.Value);
		public bool NotEqual(NewtonMeter testValue) => !Equals(testValue);
		public bool LessThan(NewtonMeter testValue) => LessThan(testValue.Value);
		public bool LessThanOrEqual(NewtonMeter testValue) => LessThanOrEqual(testValue.Value);
		public bool GreaterThan(NewtonMeter testValue) => GreaterThan(testValue.Value);
		public bool GreaterThanOrEqual(NewtonMeter testValue) => GreaterThanOrEqual(testValue.Value);

		public bool Equals(ITorque value) => Equals(ConvertFromSystemUnit(value.InSystemUnits()));
		/// <summary>
		/// The cast to ITorque throws InvalidCastException when the value is not a torque.
		/// </summary>
		public bool Equals(IUnitizedValue value) => Equals((NewtonMeter)ConvertFromSystemUnit(((ITorque)value).InSystemUnits()));
		public bool NotEqual(IUnitizedValue value) => !Equals((NewtonMeter)ConvertFromSystemUnit(((ITorque)value).InSystemUnits()));

		public bool LessThan(IUnitizedValue value) => LessThan((NewtonMeter)ConvertFromSystemUnit(((ITorque)value).InSystemUnits()));

		public bool LessThanOrEqual(IUnitizedValue value) => LessThanOrEqual((NewtonMeter)ConvertFromSystemUnit(((ITorque)value).InSystemUnits()));

		public bool GreaterThan(IUnitizedValue value) => GreaterThan((NewtonMeter)ConvertFromSystemUnit(((ITorque)value).InSystemUnits()));

		public bool GreaterThanOrEqual(IUnitizedValue value) => GreaterThanOrEqual((NewtonMeter)ConvertFromSystemUnit(((ITorque)value).InSystemUnits()));

		/// <summary>
		/// Casts to ITorque, so a non-torque object throws InvalidCastException, and null passes
		/// the cast but fails in the call below.
		/// </summary>
		public Int32 CompareTo(object other) => CompareTo((ITorque) other);
		/// <summary>
		/// Boxes this struct into ITorque so that every comparison path uses the same system-unit
		/// comparison.
		/// </summary>
		public int CompareTo(NewtonMeter other) => CompareTo((ITorque) other);
		/// <summary>
		/// Uses the MathNet tolerant CompareTo, which returns 0 when the two system-unit values are
		/// within the tolerance and otherwise the sign of their order.
		/// </summary>
		public Int32 CompareTo(ITorque other) => InSystemUnits().CompareTo(other.InSystemUnits(), Torque.DefaultEpsilon);
	}
}
