/*
 * Wraps a Kelvin value in a measurement that also carries a range and a tolerance interval, so
 * temperatures can be compared and combined with tolerance in mind. The static helpers compare raw
 * doubles or Kelvin values against a fixed epsilon or a caller-supplied tolerance, and the
 * Kelvin-tolerance overloads convert to system units and hand off to the double-tolerance ones.
 * The instance `==` against a Kelvin uses the measurement's own `Tolerance`, which is loaded from
 * `ToleranceSettings` the first time it is read. The arithmetic operators clone the left operand,
 * so its range and tolerance carry over to the result. Implicit conversions turn Kelvin, Celsius
 * and Fahrenheit values into a `Temperature` and back.
 */
using RENDALOR.Communication;
using System;
using System.Runtime.Serialization;

namespace RENDALOR.Units.Temperature
{
	[DataContract]
	public class Temperature : Measurement<Kelvin, Temperature>
	{
		public static readonly double DefaultEpsilon = 0.000001;
		/// <summary>
		/// Works out to 1e-12.
		/// </summary>
		public static readonly double DefaultEpsilonSquared = DefaultEpsilon * DefaultEpsilon;

		/// <summary>
		/// A symmetric interval from -1e-6 to +1e-6 kelvin, built from the same epsilon the static
		/// helpers use.
		/// </summary>
		public static readonly UnitizedInterval<Kelvin> EpsilonTolerance = new UnitizedInterval<Kelvin>(new Kelvin(-DefaultEpsilon), (Kelvin)DefaultEpsilon);

		private static readonly Type _compatibilityInterface = typeof(ITemperature);

		public Temperature()
			: this(default(Kelvin))
		{
		}

		/// <summary>
		/// The interface value is read in system units and cast to Kelvin, so a null argument fails
		/// on the `InSystemUnits` call.
		/// </summary>
		public Temperature(ITemperature value)
			: this((Kelvin)value.InSystemUnits())
		{
		}

		public Temperature(Kelvin value)
			: base(value)
		{
		}

		public Temperature(Kelvin value, Kelvin min, Kelvin max)
			: base(value, min, max)
		{
		}

		protected Temperature(Temperature clonee)
			: base(clonee)
		{
		}

		[DataMember]
		public override UnitizedInterval<Kelvin> Tolerance
		{
			get
			{
				// Loaded lazily, so assigning null makes the next read fetch the configured value
				// again; a configured 0.5 gives the interval [-0.5, 0.5].
				if (_tolerance == null)
				{
					var toleranceValue = ToleranceSettings.Get<Temperature, Kelvin>();
					_tolerance = new UnitizedInterval<Kelvin>(new Kelvin(-toleranceValue.InSystemUnits()), (Kelvin)toleranceValue.InSystemUnits());
				}

				return _tolerance;
			}

			set
			{
				_tolerance = value;
			}
		}

		public override Type CompatibilityInterface => _compatibilityInterface;

		public override Temperature Clone()
		{
			// Reading `Tolerance` here may trigger the lazy load on the source. The clone then
			// gets its own interval object rather than sharing the source's `_tolerance`
			// reference.
			var clone = new Temperature(Value, Range.Min, Range.Max);
			clone.Tolerance = new UnitizedInterval<Kelvin>(Tolerance);
			return clone;
		}

		#region Raw Type Temperature helper methods and overloaded operators

		public static Boolean Equal(double a, double b)
		{
			// NaN matches only NaN. Otherwise the gap must be strictly under 1e-6, so `Equal(1.0,
			// 1.0000005)` is true.
			if (Double.IsNaN(a)) 
				return Double.IsNaN(b);
			return  Math.Abs((a) - (b)) < DefaultEpsilon;		
		}

		public static Boolean NotEqual(double a, double b)
		{
			return !Equal(a, b);
		}
		public static Boolean LessThan(double a, double b)
		{
			// A strict `<` is not enough on its own: `LessThan(1.0, 1.0000005)` is false because
			// the two values are within epsilon.
			return (a < b) && NotEqual((a), (b));
		}
		public static Boolean LessThanOrEqual(double a, double b)
		{
			// Within epsilon counts as equal, so `LessThanOrEqual(1.0000005, 1.0)` is true.
			return LessThan(a, b) ? true : Equal(a, b);
		}

		public static Boolean GreaterThan(double a, double b)
		{
			return (a > b) && NotEqual((a), (b));		
		}
		public static Boolean GreaterThanOrEqual(double a, double b)
		{
			return GreaterThan(a, b) ? true : Equal(a, b);
		}

		public static Boolean Equal(Kelvin a, Kelvin b)
		{
			return (Double.IsNaN(a.Value)) ? Double.IsNaN(b.Value) : Math.Abs(a.Value - b.Value) < DefaultEpsilon;
		}
		public static Boolean NotEqual(Kelvin a, Kelvin b)
		{
			return !Equal(a, b);
		}
		public static Boolean LessThan(Kelvin a, Kelvin b)
		{
			return (a < b) && NotEqual(a, b);
		}
		public static Boolean LessThanOrEqual(Kelvin a, Kelvin b)
		{
			return LessThan(a, b) ? true : Equal(a, b);
		}

		public static Boolean GreaterThan(Kelvin a, Kelvin b)
		{
			return (a > b) && NotEqual(a, b);
		}
		public static Boolean GreaterThanOrEqual(Kelvin a, Kelvin b)
		{
			return GreaterThan(a, b) ? true : Equal(a, b);
		}

		public static Boolean Equal(Kelvin a, Kelvin b, double toleranceOverride)
		{
			// The test is strict, so a `toleranceOverride` of 0 makes no two non-NaN values equal,
			// and the OrEqual forms then reduce to plain ordering.
			return (Double.IsNaN(a.Value)) ? Double.IsNaN(b.Value) : Math.Abs(a.Value - b.Value) < toleranceOverride;
		}
		public static Boolean NotEqual(Kelvin a, Kelvin b, double toleranceOverride)
		{
			return !Equal(a, b, toleranceOverride);
		}
		public static Boolean LessThan(Kelvin a, Kelvin b, double toleranceOverride)
		{
			return (a < b) && NotEqual(a, b, toleranceOverride);
		}
		public static Boolean LessThanOrEqual(Kelvin a, Kelvin b, double toleranceOverride)
		{
			return LessThan(a, b, toleranceOverride) ? true : Equal(a, b, toleranceOverride);
		}

		public static Boolean GreaterThan(Kelvin a, Kelvin b, double toleranceOverride)
		{
			return (a > b) && NotEqual(a, b, toleranceOverride);
		}
		public static Boolean GreaterThanOrEqual(Kelvin a, Kelvin b, double toleranceOverride)
		{
			return GreaterThan(a, b, toleranceOverride) ? true : Equal(a, b, toleranceOverride);
		}

		public static Boolean Equal(Kelvin a, Kelvin b, Kelvin toleranceOverride)
		{
			// Converts the Kelvin tolerance to a plain number so that the double-tolerance
			// overloads decide the result.
			return Equal(a, b, toleranceOverride.InSystemUnits());
		}
		public static Boolean NotEqual(Kelvin a, Kelvin b, Kelvin toleranceOverride)
		{
			return NotEqual(a, b, toleranceOverride.InSystemUnits());
		}
		public static Boolean LessThan(Kelvin a, Kelvin b, Kelvin toleranceOverride)
		{
			return LessThan(a, b, toleranceOverride.InSystemUnits());
		}
		public static Boolean LessThanOrEqual(Kelvin a, Kelvin b, Kelvin toleranceOverride)
		{
			return LessThanOrEqual(a, b, toleranceOverride.InSystemUnits());
		}

		public static Boolean GreaterThan(Kelvin a, Kelvin b, Kelvin toleranceOverride)
		{
			return GreaterThan(a, b, toleranceOverride.InSystemUnits());
		}
		public static Boolean GreaterThanOrEqual(Kelvin a, Kelvin b, Kelvin toleranceOverride)
		{
			return GreaterThanOrEqual(a, b, toleranceOverride.InSystemUnits());
		}

		#endregion

		#region Measurement Overloaded Operator Comparisons

		public override Boolean Equals(Temperature other)
		{
			// `Value` is compared with `==`. Range and tolerance match if they are the same
			// reference or compare equal, and reading `Tolerance` may lazy-load it on either
			// object.
			return ((object)other == null) ? false : (Value == other.Value && ((object)Range == (object)other.Range || Range?.Equals(other.Range) == true) && ((object)Tolerance == (object)other.Tolerance || Tolerance?.Equals(other.Tolerance) == true));
		}

		public override Boolean Equals(Object other)
		{
			return Equals(other as Temperature);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public static Boolean operator ==(Temperature object1, Temperature object2)
		{
			// Two null references are equal; a null on the left is unequal to any non-null.
			return ((object)object1 == null) ? ((object)object2 == null) : object1.Equals(object2);
		}

		public static Boolean operator !=(Temperature object1, Temperature object2)
		{
			return ((object)object1 == null) ? ((object)object2 != null) : !object1.Equals(object2);
		}

		public static Boolean operator ==(Temperature object1, Kelvin object2)
		{
			// A null `Temperature` never equals a Kelvin, and so `!=` reports it as different.
			if ((object)object1 == null) return false;
			var tol = object1.Tolerance;
			// Tests whether the difference lies in the tolerance interval: a value of 300 against
			// 300.3 with [-0.5, 0.5] gives -0.3, which counts as equal. With no tolerance set,
			// `Kelvin.Equals` decides.
			return (tol != null) ? tol.Contains(new Kelvin(object1.Value.InSystemUnits() - object2.InSystemUnits()), true, true) :	object1.Value.Equals(object2);
		}
		public static Boolean operator !=(Temperature object1, Kelvin object2)
		{
			return object1 == object2 ? false : true;
		}

		public static Boolean operator >(Temperature object1, Kelvin object2)
		{
			// `>` and `<` compare raw system-unit values with no tolerance, unlike `>=` and `<=`.
			return (object)object1 == null ? false : object1.Value.InSystemUnits() > object2.InSystemUnits();
		}
		public static Boolean operator >=(Temperature object1, Kelvin object2)
		{
			// Falls back to the tolerance-aware `==`, so 299.7 >= 300 holds when the tolerance is
			// [-0.5, 0.5].
			return (object)object1 == null ? false : object1.Value.InSystemUnits() >= object2.InSystemUnits() || object1 == object2;
		}
		public static Boolean operator <(Temperature object1, Kelvin object2)
		{
			return (object)object1 == null ? false : object1.Value.InSystemUnits() < object2.InSystemUnits();
		}
		public static Boolean operator <=(Temperature object1, Kelvin object2)
		{
			return (object)object1 == null ? false : object1.Value.InSystemUnits() <= object2.InSystemUnits() || object1 == object2;
		}

		#endregion

		#region Override overloaded math ops to account for tolerances

		public static Temperature operator +(Temperature object1, Kelvin object2)
		{
			// Cloning keeps the left operand's range and tolerance on the result and leaves the
			// operand unchanged. `ReassignClone` builds the new Kelvin value from the summed
			// system units.
			var objectCopy = object1.Clone();
			objectCopy.Value = objectCopy.Value.ReassignClone(object1.Value.InSystemUnits() + object2.InSystemUnits());
			return objectCopy;
		}
		public static Temperature operator -(Temperature object1, Kelvin object2)
		{
			var objectCopy = object1.Clone();
			objectCopy.Value = objectCopy.Value.ReassignClone(object1.Value.InSystemUnits() - object2.InSystemUnits());
			return objectCopy;
		}

		public static Temperature operator *(Temperature object1, double object2)
		{
			var objectCopy = object1.Clone();
			objectCopy.Value = objectCopy.Value.ReassignClone(object1.Value.InSystemUnits() * object2);
			return objectCopy;
		}

		public static Temperature operator /(Temperature object1, double object2)
		{
			Temperature objectCopy = object1.Clone();
			// This is double division, so dividing by 0 yields infinity or NaN rather than
			// throwing.
			objectCopy.Value = objectCopy.Value.ReassignClone(object1.Value.InSystemUnits() / object2);
			return objectCopy;
		}

		#endregion

		public static implicit operator Temperature(Kelvin value)
		{
			return new Temperature(value);
		}

		/// <summary>
		/// Celsius and Fahrenheit go through their cast to Kelvin, so the stored value is always in
		/// kelvin.
		/// </summary>
		public static implicit operator Temperature(Celsius value)
		{
			return new Temperature((Kelvin)value);
		}

		public static implicit operator Temperature(Fahrenheit value)
		{
			return new Temperature((Kelvin)value);
		}

		public static implicit operator Kelvin(Temperature measurement)
		{
			// A null measurement converts to `default(Kelvin)` instead of throwing.
			return ((object)measurement != null) ? measurement.Value : default(Kelvin);
		}
	}
}
