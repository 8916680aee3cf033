using System;
using System.Linq;
using System.Runtime.Serialization;
using RENDALOR.Units.Electrical;

namespace RENDALOR.Units.Electrical
{
	/// <summary>
	/// Only members marked DataMember take part in data-contract serialization, and in this class
	/// that is Tolerance alone.
	/// </summary>
	[DataContract]
	public class ElectricTension : Measurement<Voltage, ElectricTension>
	{
		/// <summary>
		/// This is the margin used by the static Equal helpers when no override is given.
		/// Differences are compared against it with a strict &lt;.
		/// </summary>
		public static readonly double DefaultEpsilon = 1e-06;
		/// <summary>
		/// This is 1e-12. Comparing a squared difference against it gives the same result as
		/// comparing the difference itself against DefaultEpsilon.
		/// </summary>
		public static readonly double DefaultEpsilonSquared = ElectricTension.DefaultEpsilon * ElectricTension.DefaultEpsilon;
		/// <summary>
		/// This is a fixed interval [-1e-6, 1e-6] built from DefaultEpsilon. Unlike the instance
		/// Tolerance, it does not follow ToleranceSettings.
		/// </summary>
		public static readonly UnitizedInterval<Voltage> EpsilonTolerance = new UnitizedInterval<Voltage>(new Voltage(-ElectricTension.DefaultEpsilon), (Voltage) ElectricTension.DefaultEpsilon);

		private static readonly Type _compatibilityInterface =  typeof(IElectricTension);

		public ElectricTension() : this(default(Voltage)) { }
		public ElectricTension(IElectricTension value) : this((Voltage)value.InSystemUnits()) { }
		public ElectricTension(Voltage value) : base(value) { }
		public ElectricTension(Voltage value, Voltage min, Voltage max) : base(value, min, max) { }

		//copy constructor
		protected ElectricTension(ElectricTension clonee) : base(clonee)
		{ }

		/// <summary>
		/// Because the property is a DataMember, serialization reads the getter. An instance whose
		/// tolerance was never set is therefore written out with the interval ToleranceSettings
		/// gives at that moment.
		/// </summary>
		[DataMember]
		public override UnitizedInterval<Voltage> Tolerance
		{
			get
			{
				// Tolerance is built on first read and then cached. Because a null field is
				// rebuilt here, the getter never returns null.
				if (_tolerance == null)
				{
					var tolerance = ToleranceSettings.Get<ElectricTension, Voltage>();
					// The setting's magnitude becomes an interval symmetric around zero. A setting
					// of 0.01 in system units gives [-0.01, 0.01]. The interval bounds the allowed
					// difference between two values, as the == operator against a Voltage uses it,
					// not the values themselves.
					_tolerance = new UnitizedInterval<Voltage>(new Voltage(-tolerance.InSystemUnits()), (Voltage) tolerance.InSystemUnits());
				}
				return _tolerance;
			}
			set
			{
				// The value is stored as given. Assigning null makes the next read rebuild the
				// interval from ToleranceSettings.
				_tolerance = value;
			}
		}

		/// <summary>
		/// Every instance reports the same IElectricTension type, which is held once in a static
		/// field.
		/// </summary>
		public override Type CompatibilityInterface { get { return _compatibilityInterface; } }

		public override ElectricTension Clone()
		{
			// The clone is built from the value and the range bounds. The tolerance is copied
			// separately on the next line.
			var retVal = new ElectricTension(this.Value, this.Range.Min, this.Range.Max);
			// A new interval object is built, so the clone and this instance do not hold the same
			// tolerance instance. Assigning a new tolerance to one leaves the other untouched.
			// Reading this.Tolerance here also fixes the settings-derived interval into the clone,
			// so the clone does not read the settings again later.
			retVal.Tolerance = new UnitizedInterval<Voltage>(this.Tolerance);				
			return retVal;
		}
		
			#region Static Comparison Functions

			#region double
			/// <summary>
			/// Checks whether measurement A is equal to B.
			/// </summary>
			/// <param name="a">The Measurement to compare to.</param>
			/// <param name="b">The test Measurement</param>
			/// <returns>Bool representing whether or not the Measurement is equal</returns>
			public static bool Equal(double a, double b)
			{
				if (double.IsNaN(a))
					return double.IsNaN(b);
				// NaN equals only NaN, and a number never equals NaN. The margin is strict:
				// Equal(1.0, 1.0000005) is true, Equal(1.0, 1.000002) is false, and a difference
				// of exactly DefaultEpsilon counts as unequal. The ordering helpers build on this,
				// so LessThan(1.0, 1.0000005) is false and LessThanOrEqual(NaN, NaN) is true.
				return (double.IsNaN(b)) ? false : Math.Abs(a - b) < ElectricTension.DefaultEpsilon;
			}

			/// <summary>
			/// Checks whether measurement A is not equal to B.
			/// </summary>
			/// <param name="a">The Measurement to compare to.</param>
			/// <param name="b">The test Measurement</param>
			/// <returns>Bool representing whether or not the Measurement is not equal</returns>
			public static bool NotEqual(double a, double b) { return !ElectricTension.Equal(a, b); }

			/// <summary>
			/// Checks whether measurement A is less than B.
			/// </summary>
			/// <param name="a">The Measurement to compare to.</param>
			/// <param name="b">The test Measurement</param>
			/// <returns>Bool representing whether or not the Measurement is less than</returns>
			public static bool LessThan(double a, double b) { return ((a < b) ? ElectricTension.NotEqual(a, b) : false); }

			/// <summary>
			/// Checks whether measurement A is less than or equal to B.
			/// </summary>
			/// <param name="a">The Measurement to compare to.</param>
			/// <param name="b">The test Measurement</param>
			/// <returns>Bool representing whether or not the Measurement is less than or equal</returns>
			public static bool LessThanOrEqual(double a, double b) { return ((ElectricTension.LessThan(a, b)) ? true : ElectricTension.Equal(a, b)); }

			/// <summary>
			/// Checks whether measurement A is greater than B.
			/// </summary>
			/// <param name="a">The Measurement to compare to.</param>
			/// <param name="b">The test Measurement</param>
			/// <returns>Bool representing whether or not the Measurement is greater than</returns>
			public static bool GreaterThan(double a, double b) { return ((a > b) ? ElectricTension.NotEqual(a, b) : false); }

			/// <summary>
			/// Checks whether measurement A is greater than or equal to B.
			/// </summary>
			/// <param name="a">The Measurement to compare to.</param>
			/// <param name="b">The test Measurement</param>
			/// <returns>Bool representing whether or not the Measurement is greater than or equal</returns>
			public static bool GreaterThanOrEqual(double a, double b) { return ((ElectricTension.GreaterThan(a, b)) ? true : ElectricTension.Equal(a, b)); }

			#endregion
			#region Voltage
			/// <summary>
			/// Checks whether measurement A is equal to B.
			/// </summary>
			/// <param name="a">The Measurement to compare to.</param>
			/// <param name="b">The test Measurement</param>
			/// <returns>Bool representing whether or not the Measurement is equal</returns>
			public static bool Equal(Voltage a, Voltage b)
			{
				if (double.IsNaN(a.Value))
					return double.IsNaN(b.Value);
				// The rules are the same as in the double overload, applied to the Value fields of
				// both voltages. The ordering test in the helpers that follow uses Voltage's own <
				// and >.
				return (double.IsNaN(b.Value)) ? false : Math.Abs(a.Value - b.Value) < ElectricTension.DefaultEpsilon;
			}

			/// <summary>
			/// Checks whether measurement A is not equal to B.
			/// </summary>
			/// <param name="a">The Measurement to compare to.</param>
			/// <param name="b">The test Measurement</param>
			/// <returns>Bool representing whether or not the Measurement is not equal</returns>
			public static bool NotEqual(Voltage a, Voltage b) { return !ElectricTension.Equal(a, b); }

			/// <summary>
			/// Checks whether measurement A is less than B.
			/// </summary>
			/// <param name="a">The Measurement to compare to.</param>
			/// <param name="b">The test Measurement</param>
			/// <returns>Bool representing whether or not the Measurement is less than</returns>
			public static bool LessThan(Voltage a, Voltage b) { return ((a < b) ? ElectricTension.NotEqual(a, b) : false); }

			/// <summary>
			/// Checks whether measurement A is less than or equal to B.
			/// </summary>
			/// <param name="a">The Measurement to compare to.</param>
			/// <param name="b">The test Measurement</param>
			/// <returns>Bool representing whether or not the Measurement is less than or equal</returns>
			public static bool LessThanOrEqual(Voltage a, Voltage b) { return ((ElectricTension.LessThan(a, b)) ? true : ElectricTension.Equal(a, b)); }

			/// <summary>
			/// Checks whether measurement A is greater than B.
			/// </summary>
			/// <param name="a">The Measurement to compare to.</param>
			/// <param name="b">The test Measurement</param>
			/// <returns>Bool representing whether or not the Measurement is greater than</returns>
			public static bool GreaterThan(Voltage a, Voltage b) { return ((a > b) ? ElectricTension.NotEqual(a, b) : false); }

			/// <summary>
			/// Checks whether measurement A is greater than or equal to B.
			/// </summary>
			/// <param name="a">The Measurement to compare to.</param>
			/// <param name="b">The test Measurement</param>
			/// <returns>Bool representing whether or not the Measurement is greater than or equal</returns>
			public static bool GreaterThanOrEqual(Voltage a, Voltage b) { return ((ElectricTension.GreaterThan(a, b)) ? true : ElectricTension.Equal(a, b)); }

			#endregion
			#region Voltage, Voltage, double
			/// <summary>
			/// Checks whether measurement A is equal to B.
			/// </summary>
			/// <param name="a">The Measurement to compare to.</param>
			/// <param name="b">The test Measurement</param>
			/// <param name="toleranceOverride">The value to use in lieu of ElectricTension.DefaultEpsilon (must be in the Measurement's System Unit).</param>
			/// <returns>Bool representing whether or not the Measurement is equal</returns>
			public static bool Equal(Voltage a, Voltage b, double toleranceOverride)
			{
				if (double.IsNaN(a.Value))
					return double.IsNaN(b.Value);
				// toleranceOverride must be in the system unit. With a zero or negative override
				// no pair of numbers is equal, so LessThan and GreaterThan reduce to plain < and
				// >. NaN still equals NaN.
				return (double.IsNaN(b.Value)) ? false : Math.Abs(a.Value - b.Value) < toleranceOverride;
			}

			/// <summary>
			/// Checks whether measurement A is not equal to B.
			/// </summary>
			/// <param name="a">The Measurement to compare to.</param>
			/// <param name="b">The test Measurement</param>
			/// <param name="toleranceOverride">The value to use in lieu of ElectricTension.DefaultEpsilon (must be in the Measurement's System Unit).</param>
			/// <returns>Bool representing whether or not the Measurement is not equal</returns>
			public static bool NotEqual(Voltage a, Voltage b, double toleranceOverride) { return !ElectricTension.Equal(a, b, toleranceOverride); }

			/// <summary>
			/// Checks whether measurement A is less than B.
			/// </summary>
			/// <param name="a">The Measurement to compare to.</param>
			/// <param name="b">The test Measurement</param>
			/// <param name="toleranceOverride">The value to use in lieu of ElectricTension.DefaultEpsilon (must be in the Measurement's System Unit).</param>
			/// <returns>Bool representing whether or not the Measurement is less than</returns>
			public static bool LessThan(Voltage a, Voltage b, double toleranceOverride) { return ((a < b) ? ElectricTension.NotEqual(a, b, toleranceOverride) : false); }

			/// <summary>
			/// Checks whether measurement A is less than or equal to B.
			/// </summary>
			/// <param name="a">The Measurement to compare to.</param>
			/// <param name="b">The test Measurement</param>
			/// <param name="toleranceOverride">The value to use in lieu of ElectricTension.DefaultEpsilon (must be in the Measurement's System Unit).</param>
			/// <returns>Bool representing whether or not the Measurement is less than or equal</returns>
			public static bool LessThanOrEqual(Voltage a, Voltage b, double toleranceOverride) { return ((ElectricTension.LessThan(a, b, toleranceOverride)) ? true : ElectricTension.Equal(a, b, toleranceOverride)); }

			/// <summary>
			/// Checks whether measurement A is greater than B.
			/// </summary>
			/// <param name="a">The Measurement to compare to.</param>
			/// <param name="b">The test Measurement</param>
			/// <param name="toleranceOverride">The value to use in lieu of ElectricTension.DefaultEpsilon (must be in the Measurement's System Unit).</param>
			/// <returns>Bool representing whether or not the Measurement is greater than</returns>
			public static bool GreaterThan(Voltage a, Voltage b, double toleranceOverride) { return ((a > b) ? ElectricTension.NotEqual(a, b, toleranceOverride) : false); }

			/// <summary>
			/// Checks whether measurement A is greater than or equal to B.
			/// </summary>
			/// <param name="a">The Measurement to compare to.</param>
			/// <param name="b">The test Measurement</param>
			/// <param name="toleranceOverride">The value to use in lieu of ElectricTension.DefaultEpsilon (must be in the Measurement's System Unit).</param>
			/// <returns>Bool representing whether or not the Measurement is greater than or equal</returns>
			public static bool GreaterThanOrEqual(Voltage a, Voltage b, double toleranceOverride) { return ((ElectricTension.GreaterThan(a, b, toleranceOverride)) ? true : ElectricTension.Equal(a, b, toleranceOverride)); }

			#endregion
			#region Voltage, Voltage
			/// <summary>
			/// Checks whether measurement A is equal to B.
			/// </summary>
			/// <param name="a">The Measurement to compare to.</param>
			/// <param name="b">The test Measurement</param>
			/// <param name="toleranceOverride">The value to use in lieu of ElectricTension.DefaultEpsilon.</param>
			/// <returns>Bool representing whether or not the Measurement is equal</returns>
			public static bool Equal(Voltage a, Voltage b, Voltage toleranceOverride) { return ElectricTension.Equal(a, b, toleranceOverride.InSystemUnits()); }

			/// <summary>
			/// Checks whether measurement A is not equal to B.
			/// </summary>
			/// <param name="a">The Measurement to compare to.</param>
			/// <param name="b">The test Measurement</param>
			/// <param name="toleranceOverride">The value to use in lieu of ElectricTension.DefaultEpsilon.</param>
			/// <returns>Bool representing whether or not the Measurement is not equal</returns>
			public static bool NotEqual(Voltage a, Voltage b, Voltage toleranceOverride) { return ElectricTension.NotEqual(a, b, toleranceOverride.InSystemUnits()); }

			/// <summary>
			/// Checks whether measurement A is less than B.
			/// </summary>
			/// <param name="a">The Measurement to compare to.</param>
			/// <param name="b">The test Measurement</param>
			/// <param name="toleranceOverride">The value to use in lieu of ElectricTension.DefaultEpsilon.</param>
			/// <returns>Bool representing whether or not the Measurement is less than</returns>
			public static bool LessThan(Voltage a, Voltage b, Voltage toleranceOverride) { return ((a < b) ? ElectricTension.NotEqual(a, b, toleranceOverride.InSystemUnits()) : false); }

			/// <summary>
			/// Checks whether measurement A is less than or equal to B.
			/// </summary>
			/// <param name="a">The Measurement to compare to.</param>
			/// <param name="b">The test Measurement</param>
			/// <param name="toleranceOverride">The value to use in lieu of ElectricTension.DefaultEpsilon.</param>
			/// <returns>Bool representing whether or not the Measurement is less than or equal</returns>
			public static bool LessThanOrEqual(Voltage a, Voltage b, Voltage toleranceOverride) { return ((ElectricTension.LessThan(a, b, toleranceOverride)) ? true : ElectricTension.Equal(a, b, toleranceOverride)); }

			/// <summary>
			/// Checks whether measurement A is greater than B.
			/// </summary>
			/// <param name="a">The Measurement to compare to.</param>
			/// <param name="b">The test Measurement</param>
			/// <param name="toleranceOverride">The value to use in lieu of ElectricTension.DefaultEpsilon.</param>
			/// <returns>Bool representing whether or not the Measurement is greater than</returns>
			public static bool GreaterThan(Voltage a, Voltage b, Voltage toleranceOverride) { return ((a > b) ? ElectricTension.NotEqual(a, b, toleranceOverride.InSystemUnits()) : false); }

			/// <summary>
			/// Checks whether measurement A is greater than or equal to B.
			/// </summary>
			/// <param name="a">The Measurement to compare to.</param>
			/// <param name="b">The test Measurement</param>
			/// <param name="toleranceOverride">The value to use in lieu of ElectricTension.DefaultEpsilon.</param>
			/// <returns>Bool representing whether or not the Measurement is greater than or equal</returns>
			public static bool GreaterThanOrEqual(Voltage a, Voltage b, Voltage toleranceOverride) { return ((ElectricTension.GreaterThan(a, b, toleranceOverride)) ? true : ElectricTension.Equal(a, b, toleranceOverride)); }

			#endregion
			#endregion
	
		#region Object Method Overrides

		public override bool Equals(ElectricTension other)
		{
			// Returns true only when other is non-null and Value, Range and Tolerance all match.
			// The outer negations cancel out, so the result is the inner test itself. Value is
			// compared with whatever == the value type defines, not with the DefaultEpsilon
			// helpers above. Range and Tolerance match when they are the same instance or when
			// their Equals says so. Reading Tolerance on either side first fills a missing
			// tolerance from ToleranceSettings, so an unset tolerance is compared as the settings
			// interval, never as null.
			return (!(((object)other == null) ? false : (((((this.Value == other.Value) ? true : false) && ((ReferenceEquals(this.Range, other.Range) || (this.Range?.Equals(other.Range) ?? false)) ? true : false)) ? ((ReferenceEquals(this.Tolerance, other.Tolerance) || (this.Tolerance?.Equals(other.Tolerance) ?? false)) ? true : false) : false) ? true : false))) ? false : true;
		}
		/// <summary>
		/// A null argument, or one that is not an ElectricTension, becomes null through as and so
		/// gives false.
		/// </summary>
		public override bool Equals(object other) { return this.Equals(other as ElectricTension); }
		/// <summary>
		/// Equals also compares Range and Tolerance. Instances that Equals treats as equal must
		/// still hash alike, so the base hash may depend only on what those instances always share.
		/// </summary>
		public override int GetHashCode() { return base.GetHashCode(); }
		
		#endregion

		#region Operators
		/// <summary>
		/// Checks whether or not measurement A is equal to measurement B
		/// </summary>
		/// <param name="object1">The Measurement to compare to.</param>
		/// <param name="object2">The test Measurement</param>
		/// <returns>Bool representing whether or not the Measurement is equal</returns>
		public static bool operator ==(ElectricTension object1, ElectricTension object2) { return (((object)object1 != null) ? object1.Equals(object2) : (((object)object2 == null) ? true : false)); }

		/// <summary>
		/// Checks whether or not measurement A is not equal to measurement B
		/// </summary>
		/// <param name="object1">The Measurement to compare to.</param>
		/// <param name="object2">The test Measurement</param>
		/// <returns>Bool representing whether or not the Measurement is not equal</returns>
		public static bool operator !=(ElectricTension object1, ElectricTension object2) { return !(object1 == object2); }

		/// <summary>
		/// Checks whether measurement A is equal to raw value B
		/// </summary>
		/// <param name="object1">The Measurement to compare to.</param>
		/// <param name="object2">The test measurement</param>
		/// <returns>Bool representing whether or not the Measurement is equal</returns>
		public static bool operator ==(ElectricTension object1, Voltage object2) { return ((object)object1 != null) ? ((((object1.Tolerance != null) ? object1.Tolerance.Contains(new Voltage((object1.Value.InSystemUnits() - object2.InSystemUnits())), true, true) : object1.Value.Equals(object2)) ? true : false)) : false; }

		/// <summary>
		/// Checks whether measurement A is not equal to raw value B
		/// </summary>
		/// <param name="object1">The Measurement to compare to.</param>
		/// <param name="object2">The test measurement</param>
		/// <returns>Bool representing whether or not the Measurement is not equal</returns>
		public static bool operator !=(ElectricTension object1, Voltage object2) { return !(object1 == object2); }

		/// <summary>
		/// Checks whether measurement A is greater than raw value B
		/// </summary>
		/// <param name="object1">The Measurement to compare to.</param>
		/// <param name="object2">The test measurement</param>
		/// <returns>Bool representing whether or not the Measurement is greater than</returns>
		public static bool operator >(ElectricTension object1, Voltage object2) { return ((object)object1 != null) ? ((((object1.Value.InSystemUnits() > object2.InSystemUnits()) ? true : false)) ? true : false) : false; }

		/// <summary>
		/// Checks whether measurement A is greater than or equal to raw value B
		/// </summary>
		/// <param name="object1">The Measurement to compare to.</param>
		/// <param name="object2">The test measurement</param>
		/// <returns>Bool representing whether or not the Measurement is greater or equal to</returns>
		public static bool operator >=(ElectricTension object1, Voltage object2) { return ((object)object1 != null) ? ((((object1.Value.InSystemUnits() < object2.InSystemUnits()) ? ((object1 == object2)) ? true : false : true)) ? true : false) : false; }

		/// <summary>
		/// Checks whether measurement A is less than raw value B
		/// </summary>
		/// <param name="object1">The Measurement to compare to.</param>
		/// <param name="object2">The test measurement</param>
		/// <returns>Bool representing whether or not the Measurement is less than</returns>
		public static bool operator <(ElectricTension object1, Voltage object2) { return ((object)object1 != null) ? ((((object1.Value.InSystemUnits() < object2.InSystemUnits()) ? true : false)) ? true : false) : false; }

		/// <summary>
		/// Checks whether measurement A is less than or equal to raw value B
		/// </summary>
		/// <param name="object1">The Measurement to compare to.</param>
		/// <param name="object2">The test measurement</param>
		/// <returns>Bool representing whether or not the Measurement is less or equal to</returns>
		public static bool operator <=(ElectricTension object1, Voltage object2) { return ((object)object1 != null) ? ((((object1.Value.InSystemUnits() <= object2.InSystemUnits()) ? true : ((object1 == object2)) ? true : false)) ? true : false) : false; }

		/// <summary>
		/// Performs arithmetic addition on the measurement's value.
		/// </summary>
		/// <param name="object1">The Measurement to perform arithmetic with</param>
		/// <param name="object2">The test measurement</param>
		/// <returns>The Measurement that the operator was was acted upon</returns>
		public static ElectricTension operator +(ElectricTension object1, Voltage object2) { var retVal = object1.Clone(); var unit = retVal.Value; retVal.Value = unit.ReassignClone((object1.Value.InSystemUnits() + object2.InSystemUnits())); return retVal; }

		/// <summary>
		/// Performs arithmetic subtraction on the measurement's value.
		/// </summary>
		/// <param name="object1">The Measurement to perform arithmetic with</param>
		/// <param name="object2">The test measurement</param>
		/// <returns>The Measurement that the operator was was acted upon</returns>
		public static ElectricTension operator -(ElectricTension object1, Voltage object2) { var retVal = object1.Clone(); var unit = retVal.Value; retVal.Value = unit.ReassignClone((object1.Value.InSystemUnits() - object2.InSystemUnits())); return retVal; }

		/// <summary>
		/// Performs arithmetic multiplication on the measurement's value.
		/// </summary>
		/// <param name="object1">The measurement to perform arithmetic with</param>
		/// <param name="object2">The test raw value</param>
		/// <returns>The Measurement that the operator was was acted upon</returns>
		public static ElectricTension operator *(ElectricTension object1, double object2) { var retVal = object1.Clone(); var unit = retVal.Value; retVal.Value = unit.ReassignClone((object1.Value.InSystemUnits() * object2)); return retVal; }

		/// <summary>
		/// Performs arithmetic division on the measurement's value.
		/// </summary>
		/// <param name="object1">The measurement to perform arithmetic with</param>
		/// <param name="object2">The test raw value</param>
		/// <returns>The Measurement that the operator was was acted upon</returns>
		public static ElectricTension operator /(ElectricTension object1, double object2) { var retVal = object1.Clone(); var unit = retVal.Value; retVal.Value = unit.ReassignClone((object1.Value.InSystemUnits() / object2)); return retVal; }

		/// <summary>
		/// Implicitly converts a raw value into a Measurement.
		/// </summary>
		/// <param name="value">The raw value to be converted from.</param>
		/// <returns>The converted Measurement</returns>
		public static implicit operator ElectricTension(Voltage value) { return new ElectricTension(value); }

		/// <summary>
		/// Implicitly converts a Measurement into a raw value.
		/// </summary>
		/// <param name="measurement">The Measurement to be converted from.</param>
		/// <returns>The converted raw value</returns>
		public static implicit operator Voltage(ElectricTension measurement) { return ((object)measurement != null) ? measurement.Value : default(Voltage); }
		#endregion
	}
}
