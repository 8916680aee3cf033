using System;
using System.Globalization;
using System.Linq;
using RENDALOR.Alerts;
using RENDALOR.Units.Absolute;
using RENDALOR.Serialization;
using Newtonsoft.Json;
using MathNet.Numerics;

using System.Runtime.Serialization;



namespace RENDALOR.Units.Acceleration
{
	//Linear Acceleration

	[DataContract]
	public struct m_s2 : IComparable, IUnitizedValue, ILinearAcceleration, IEquatable<ILinearAcceleration>, IComparable<ILinearAcceleration>, IEquatable<MeterPerSecondSquared>, IComparable<MeterPerSecondSquared>
	{
		[DataMember] 
		public double Value { readonly get; private set; }
		
		[JsonConstructor]
		public m_s2(double value)
		{
			this.Value = value;
		}
		
		public m_s2(ILinearAcceleration measurement)
		{
			this.Value = ConvertFromSystemUnit(measurement.InSystemUnits());
		}
		
		public static string Suffix => "m/s²";
		string IUnitizedValue.Suffix => MeterPerSecondSquared.Suffix;
		public bool IsValid => !double.IsNaN(this.Value); 
		private static readonly Type _categroyType = typeof(ILinearAcceleration);
		public Type CategoryType => _categroyType;
		
		public static double ConvertToSystemUnit(double value)
		{
			return value; 
		}
		
		public static double ConvertFromSystemUnit(double value)
		{
			
			return value;
			
		}
		
		public double ConvertToSystemUnitFromInstance(double value)
		{
			return MeterPerSecondSquared.ConvertToSystemUnit(value);
		}
		
		public double ConvertFromSystemUnitFromInstance(double value)
		{
			return MeterPerSecondSquared.ConvertFromSystemUnit(value);
		}

		public static implicit operator MeterPerSecondSquared(double number)
		{
			return new MeterPerSecondSquared(number);
		}
		
		
		public static explicit operator MillimetresPerSecondSquared(MeterPerSecondSquared measurement)
		{
			double newValue = MillimetresPerSecondSquared.ConvertFromSystemUnit(measurement.InSystemUnits());
			return new MillimetresPerSecondSquared(newValue);
		}
		public static explicit operator CentimetresPerSecondSquared(MeterPerSecondSquared measurement)
		{
			double newValue = CentimetresPerSecondSquared.ConvertFromSystemUnit(measurement.InSystemUnits());
			return new CentimetresPerSecondSquared(newValue);
		}
		public static explicit operator inch_s2(MeterPerSecondSquared measurement)
		{
			double newValue = inch_s2.ConvertFromSystemUnit(measurement.InSystemUnits());
			return new inch_s2(newValue);
		}
		public static explicit operator FootPerSecondSquared(MeterPerSecondSquared measurement)
		{
			double newValue = FootPerSecondSquared.ConvertFromSystemUnit(measurement.InSystemUnits());
			return new FootPerSecondSquared(newValue);
		}

		public static MeterPerSecondSquared operator +(MeterPerSecondSquared object1) => object1;
		public static MeterPerSecondSquared operator -(MeterPerSecondSquared object1)
		{
			return new MeterPerSecondSquared(-object1.Value);
		}
		
		public static MeterPerSecondSquared operator +(MeterPerSecondSquared object1, MeterPerSecondSquared object2)
		{
			return new MeterPerSecondSquared(object1.Value + object2.Value);
		}
		public static MeterPerSecondSquared operator -(MeterPerSecondSquared object1, MeterPerSecondSquared object2)
		{
			return new MeterPerSecondSquared(object1.Value - object2.Value);
		}
		
		public static MeterPerSecondSquared operator *(MeterPerSecondSquared object1, double object2)
		{
			return new MeterPerSecondSquared(object1.Value * object2);
		}
		public static MeterPerSecondSquared operator /(MeterPerSecondSquared object1, double object2)
		{
			return new MeterPerSecondSquared(object1.Value / object2);
		}
		
		
		public override bool Equals(object obj) 
		{
			if (obj is ILinearAcceleration ValueTemp)
				return this.Equals(ValueTemp);
			
			return false;
		}
		public override int GetHashCode() 
		{
			return Value.GetHashCode(); 
		}

		public static bool operator ==(MeterPerSecondSquared object1, MeterPerSecondSquared object2)
		{
			return object1.Value.AlmostEqual(object2.Value, LinearAcceleration.DefaultEpsilon);
		}
		
		public static bool operator !=(MeterPerSecondSquared object1, MeterPerSecondSquared object2) => !(object1 == object2);
		public static bool operator >(MeterPerSecondSquared object1, MeterPerSecondSquared object2) => object1.Value > object2.Value;
		public static bool operator >=(MeterPerSecondSquared object1, MeterPerSecondSquared object2) => object1.Value >= object2.Value;
		public static bool operator <(MeterPerSecondSquared object1, MeterPerSecondSquared object2) => object1.Value < object2.Value;
		public static bool operator <=(MeterPerSecondSquared object1, MeterPerSecondSquared object2) => object1.Value <= object2.Value;
		
		
		public double InSystemUnits() => ConvertToSystemUnit(Value);
		public MeterPerSecondSquared ReassignClone(double newValue) => new MeterPerSecondSquared(newValue);
		public MeterPerSecondSquared Clone() => new MeterPerSecondSquared(this.Value);
		IUnitizedValue IUnitizedValue.ReassignClone(double newValue) => this.ReassignClone(newValue);
		IUnitizedValue IUnitizedValue.Clone() => this.Clone();
	    public override string ToString() => Value.ToString(CultureInfo.InvariantCulture) + " " + MeterPerSecondSquared.Suffix; 
	    public string ToString(int decimalPlaces) 
	    {
			var numericFormat = decimalPlaces > 0 ? "#0." + new string('#', decimalPlaces) : "#0";
			return Value.ToString(numericFormat) + " " + MeterPerSecondSquared.Suffix; 
	    }
		
		
		IUnitizedValue IUnitizedValue.Add(IUnitizedValue addend)
		{
			if (addend is ILinearAcceleration otherValue)
				return (IUnitizedValue)ReassignClone(ConvertFromSystemUnit(InSystemUnits() + otherValue.InSystemUnits()));
			else if (addend is IAbsolute)
				return ((IUnitizedValue)ReassignClone(Value + addend.Value));
			throw new ArgumentInvalidAlert("Incompatible units.", $"{addend} cannot be added to {this}.");
		}
		
		IUnitizedValue IUnitizedValue.Subtract(IUnitizedValue subtrahend)
		{
			if (subtrahend is ILinearAcceleration otherValue)
				return (IUnitizedValue)ReassignClone(ConvertFromSystemUnit(InSystemUnits() - otherValue.InSystemUnits()));
			else if (subtrahend is IAbsolute)
				return ((IUnitizedValue)ReassignClone(Value - subtrahend.Value));
			throw new ArgumentInvalidAlert("Incompatible units.", $"{subtrahend} cannot be subtracted from {this}.");
		}
		
		IUnitizedValue IUnitizedValue.Multiply(double multiplier) => (IUnitizedValue)this.Multiply(multiplier);
		IUnitizedValue IUnitizedValue.Divide(double divisor) => (IUnitizedValue)this.Divide(divisor);
		
		public MeterPerSecondSquared Add(MeterPerSecondSquared addend) => ReassignClone(this.Value + addend.Value);
		
		public MeterPerSecondSquared Subtract(MeterPerSecondSquared subtrahend) => ReassignClone(this.Value - subtrahend.Value);
		
		public MeterPerSecondSquared Multiply(double multiplier) => ReassignClone(this.Value * multiplier);
		
		public MeterPerSecondSquared Divide(double divisor) => ReassignClone(this.Value / divisor);
		
		
		public bool Equals(double testValue) => this.Value.AlmostEqual(testValue, LinearAcceleration.DefaultEpsilon);
		public bool NotEqual(double testValue) => !this.Equals(testValue);
		public bool LessThan(double testValue) => this.Value < testValue;
		public bool LessThanOrEqual(double testValue) => this.LessThan(testValue) || this.Equals(testValue);
		public bool GreaterThan(double testValue) => this.Value > testValue;
		public bool GreaterThanOrEqual(double testValue) => this.GreaterThan(testValue) || this.Equals(testValue);
		
		public bool Equals(MeterPerSecondSquared testValue) => this.Equals(testValue.Value);
		public bool NotEqual(MeterPerSecondSquared testValue) => !this.Equals(testValue);
		public bool LessThan(MeterPerSecondSquared testValue) => this.LessThan(testValue.Value);
		public bool LessThanOrEqual(MeterPerSecondSquared testValue) => this.LessThanOrEqual(testValue.Value);
		public bool GreaterThan(MeterPerSecondSquared testValue) => this.GreaterThan(testValue.Value);
		public bool GreaterThanOrEqual(MeterPerSecondSquared testValue) => this.GreaterThanOrEqual(testValue.Value);
		
		public bool Equals(ILinearAcceleration value) => this.Equals(ConvertFromSystemUnit(value.InSystemUnits()));
		
		public bool Equals(IUnitizedValue value) => this.Equals((MeterPerSecondSquared)ConvertFromSystemUnit(((ILinearAcceleration)value).InSystemUnits()));
		public bool NotEqual(IUnitizedValue value) => !this.Equals((MeterPerSecondSquared)ConvertFromSystemUnit(((ILinearAcceleration)value).InSystemUnits()));
		public bool LessThan(IUnitizedValue value) => this.LessThan((MeterPerSecondSquared)ConvertFromSystemUnit(((ILinearAcceleration)value).InSystemUnits()));
		public bool LessThanOrEqual(IUnitizedValue value) => this.LessThanOrEqual((MeterPerSecondSquared)ConvertFromSystemUnit(((ILinearAcceleration)value).InSystemUnits()));
		public bool GreaterThan(IUnitizedValue value) => this.GreaterThan((MeterPerSecondSquared)ConvertFromSystemUnit(((ILinearAcceleration)value).InSystemUnits()));
		public bool GreaterThanOrEqual(IUnitizedValue value) => this.GreaterThanOrEqual((MeterPerSecondSquared)ConvertFromSystemUnit(((ILinearAcceleration)value).InSystemUnits()));
		
		public int CompareTo(object other) => CompareTo((ILinearAcceleration)other);
		public int CompareTo(MeterPerSecondSquared other) => CompareTo((ILinearAcceleration)other);
		public int CompareTo(ILinearAcceleration other) => InSystemUnits().CompareTo(other.InSystemUnits(), LinearAcceleration.DefaultEpsilon);
	}
	[DataContract]
	public struct inch_s2 : IComparable, IUnitizedValue, ILinearAcceleration, IEquatable<ILinearAcceleration>, IComparable<ILinearAcceleration>, IEquatable<inch_s2>, IComparable<inch_s2>
	{
		[DataMember] 
		public double Value { readonly get; private set; }
		
		[JsonConstructor]
		public inch_s2(double value)
		{
			this.Value = value;
		}
		
		public inch_s2(ILinearAcceleration measurement)
		{
			this.Value = ConvertFromSystemUnit(measurement.InSystemUnits());
		}
		
		public static string Suffix => "inch/s²";
		string IUnitizedValue.Suffix => inch_s2.Suffix;
		public bool IsValid => !double.IsNaN(this.Value); 
		private static readonly Type _categroyType = typeof(ILinearAcceleration);
		public Type CategoryType => _categroyType;
		
		public static double ConvertToSystemUnit(double value)
		{
			return value * 0.0254;
		}
		
		public static double ConvertFromSystemUnit(double value)
		{
			
			return value / 0.0254;
			
		}
		
		public double ConvertToSystemUnitFromInstance(double value)
		{
			return inch_s2.ConvertToSystemUnit(value);
		}
		
		public double ConvertFromSystemUnitFromInstance(double value)
		{
			return inch_s2.ConvertFromSystemUnit(value);
		}

		public static implicit operator inch_s2(double number)
		{
			return new inch_s2(number);
		}
		
		
		public static explicit operator MillimetresPerSecondSquared(inch_s2 measurement)
		{
			double newValue = MillimetresPerSecondSquared.ConvertFromSystemUnit(measurement.InSystemUnits());
			return new MillimetresPerSecondSquared(newValue);
		}
		public static explicit operator CentimetresPerSecondSquared(inch_s2 measurement)
		{
			double newValue = CentimetresPerSecondSquared.ConvertFromSystemUnit(measurement.InSystemUnits());
			return new CentimetresPerSecondSquared(newValue);
		}
		public static explicit operator MeterPerSecondSquared(inch_s2 measurement)
		{
			double newValue = MeterPerSecondSquared.ConvertFromSystemUnit(measurement.InSystemUnits());
			return new MeterPerSecondSquared(newValue);
		}
		public static explicit operator FootPerSecondSquared(inch_s2 measurement)
		{
			double newValue = FootPerSecondSquared.ConvertFromSystemUnit(measurement.InSystemUnits());
			return new FootPerSecondSquared(newValue);
		}

		public static inch_s2 operator +(inch_s2 object1) => object1;
		public static inch_s2 operator -(inch_s2 object1)
		{
			return new inch_s2(-object1.Value);
		}
		
		public double InSystemUnits() => ConvertToSystemUnit(Value);
		public inch_s2 ReassignClone(double newValue) => new inch_s2(newValue);
		public inch_s2 Clone() => new inch_s2(this.Value);
		IUnitizedValue IUnitizedValue.ReassignClone(double newValue) => this.ReassignClone(newValue);
		IUnitizedValue IUnitizedValue.Clone() => this.Clone();
	    public override string ToString() => Value.ToString(CultureInfo.InvariantCulture) + " " + inch_s2.Suffix; 
	    public string ToString(int decimalPlaces) 
	    {
			var numericFormat = decimalPlaces > 0 ? "#0." + new string('#', decimalPlaces) : "#0";
			return Value.ToString(numericFormat) + " " + inch_s2.Suffix; 
	    }
		
		
		IUnitizedValue IUnitizedValue.Add(IUnitizedValue addend)
		{
			if (addend is ILinearAcceleration otherValue)
				return (IUnitizedValue)ReassignClone(ConvertFromSystemUnit(InSystemUnits() + otherValue.InSystemUnits()));
			else if (addend is IAbsolute)
				return ((IUnitizedValue)ReassignClone(Value + addend.Value));
			throw new ArgumentInvalidAlert("Incompatible units.", $"{addend} cannot be added to {this}.");
		}
		
		IUnitizedValue IUnitizedValue.Subtract(IUnitizedValue subtrahend)
		{
			if (subtrahend is ILinearAcceleration otherValue)
				return (IUnitizedValue)ReassignClone(ConvertFromSystemUnit(InSystemUnits() - otherValue.InSystemUnits()));
			else if (subtrahend is IAbsolute)
				return ((IUnitizedValue)ReassignClone(Value - subtrahend.Value));
			throw new ArgumentInvalidAlert("Incompatible units.", $"{subtrahend} cannot be subtracted from {this}.");
		}
		
		IUnitizedValue IUnitizedValue.Multiply(double multiplier) => (IUnitizedValue)this.Multiply(multiplier);
		IUnitizedValue IUnitizedValue.Divide(double divisor) => (IUnitizedValue)this.Divide(divisor);
		
		public inch_s2 Add(inch_s2 addend) => ReassignClone(this.Value + addend.Value);
		
		public inch_s2 Subtract(inch_s2 subtrahend) => ReassignClone(this.Value - subtrahend.Value);
		
		public inch_s2 Multiply(double multiplier) => ReassignClone(this.Value * multiplier);
		
		public inch_s2 Divide(double divisor) => ReassignClone(this.Value / divisor);
		
		
		public bool Equals(double testValue) => this.Value.AlmostEqual(testValue, LinearAcceleration.DefaultEpsilon);
		public bool NotEqual(double testValue) => !this.Equals(testValue);
		public bool LessThan(double testValue) => this.Value < testValue;
		public bool LessThanOrEqual(double testValue) => this.LessThan(testValue) || this.Equals(testValue);
		public bool GreaterThan(double testValue) => this.Value > testValue;
		public bool GreaterThanOrEqual(double testValue) => this.GreaterThan(testValue) || this.Equals(testValue);
		
		public bool Equals(inch_s2 testValue) => this.Equals(testValue.Value);
		public bool NotEqual(inch_s2 testValue) => !this.Equals(testValue);
		public bool LessThan(inch_s2 testValue) => this.LessThan(testValue.Value);
		public bool LessThanOrEqual(inch_s2 testValue) => this.LessThanOrEqual(testValue.Value);
		public bool GreaterThan(inch_s2 testValue) => this.GreaterThan(testValue.Value);
		public bool GreaterThanOrEqual(inch_s2 testValue) => this.GreaterThanOrEqual(testValue.Value);
		
		public bool Equals(ILinearAcceleration value) => this.Equals(ConvertFromSystemUnit(value.InSystemUnits()));
		
		public bool Equals(IUnitizedValue value) => this.Equals((inch_s2)ConvertFromSystemUnit(((ILinearAcceleration)value).InSystemUnits()));
		public bool NotEqual(IUnitizedValue value) => !this.Equals((inch_s2)ConvertFromSystemUnit(((ILinearAcceleration)value).InSystemUnits()));
		public bool LessThan(IUnitizedValue value) => this.LessThan((inch_s2)ConvertFromSystemUnit(((ILinearAcceleration)value).InSystemUnits()));
		public bool LessThanOrEqual(IUnitizedValue value) => this.LessThanOrEqual((inch_s2)ConvertFromSystemUnit(((ILinearAcceleration)value).InSystemUnits()));
		public bool GreaterThan(IUnitizedValue value) => this.GreaterThan((inch_s2)ConvertFromSystemUnit(((ILinearAcceleration)value).InSystemUnits()));
		public bool GreaterThanOrEqual(IUnitizedValue value) => this.GreaterThanOrEqual((inch_s2)ConvertFromSystemUnit(((ILinearAcceleration)value).InSystemUnits()));
		
		public int CompareTo(object other) => CompareTo((ILinearAcceleration)other);
		public int CompareTo(inch_s2 other) => CompareTo((ILinearAcceleration)other);
		public int CompareTo(ILinearAcceleration other) => InSystemUnits().CompareTo(other.InSystemUnits(), LinearAcceleration.DefaultEpsilon);
	}
}
