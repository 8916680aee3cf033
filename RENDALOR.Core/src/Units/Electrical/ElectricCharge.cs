/*
 * Represents a measured electric charge on top of the generic Measurement base: an
 * ElectricChargeValue plus an optional min/max range and a tolerance interval. Static helpers
 * compare raw doubles or values against a fixed 1e-6 window or a window the caller supplies, and
 * they treat two NaNs as equal. The operators that compare a measurement with a bare value use the
 * measurement's own Tolerance for == and !=. Arithmetic operators clone the left operand, so its
 * range and tolerance carry over to the result.
 */
using System;
using System.Runtime.Serialization;
using RENDALOR.Numerics;
using Math = System.Math;

namespace RENDALOR.Units.Electrical
{
	[DataContract]
	public class ElectricCharge: Measurement<ElectricChargeValue, ElectricCharge>
	{
		public static readonly double DefaultEpsilon = 1e-6;
		public static readonly double DefaultEpsilonSquared = DefaultEpsilon * DefaultEpsilon;
		/// <summary>
		/// A symmetric window of [-1e-6, 1e-6] in system units, matching DefaultEpsilon.
		/// </summary>
		public static readonly UnitizedInterval<ElectricChargeValue> EpsilonTolerance = new UnitizedInterval<ElectricChargeValue>(new ElectricChargeValue(-DefaultEpsilon), (ElectricChargeValue)DefaultEpsilon);

		public ElectricCharge() : this(default(ElectricChargeValue))
		{ }

		/// <summary>
		/// Any IElectricCharge is accepted by reading its system-unit amount and casting that to
		/// ElectricChargeValue.
		/// </summary>
		public ElectricCharge(IElectricCharge value): this((ElectricChargeValue) value.InSystemUnits()) { }

		public ElectricCharge(ElectricChargeValue value) : base(value)
		{ }

		public ElectricCharge(ElectricChargeValue value, ElectricChargeValue min, ElectricChargeValue max): base(value, min, max)
		{ }

		protected ElectricCharge(ElectricCharge clonee) : base(clonee)
		{ }

		[DataMember]
		public override UnitizedInterval<ElectricChargeValue> Tolerance
		{
			get
			{
				// The tolerance is built lazily, so a value assigned through the setter (as Clone
				// does) skips the settings lookup. Assigning null makes the next read rebuild it
				// from settings.
				if (_tolerance == null)
				{
					var settingsValue = ToleranceSettings.Get<ElectricCharge, ElectricChargeValue>();

					// The configured amount becomes a symmetric interval; a setting of 0.01 gives
					// [-0.01, 0.01].
					_tolerance = new UnitizedInterval<ElectricChargeValue>(new ElectricChargeValue(-settingsValue.InSystemUnits()), (ElectricChargeValue)settingsValue.InSystemUnits());
				}

				return _tolerance;
			}
			set
			{
				_tolerance = value;
			}
		}

		private static readonly Type _compatibilityInterface = typeof(IElectricCharge);

		public override Type CompatibilityInterface
		{
			get
			{
				return _compatibilityInterface;
			}
		}

		public override ElectricCharge Clone()
		{
			// Reading Tolerance here may trigger the settings lookup, and the clone receives a new
			// interval object constructed from the current one.
			var clone = new ElectricCharge(Value, Range.Min, Range.Max);
			
			clone.Tolerance = new UnitizedInterval<ElectricChargeValue>(Tolerance);
			
			return clone;
		}

		/// <summary>
		/// NaN matches only NaN; otherwise the absolute difference must be strictly below 1e-6, so
		/// 1.0 and 1.0000005 are equal while 1.0 and 1.000002 are not.
		/// </summary>
		public static bool Equal(double a, double b)
		{
			if (double.IsNaN(a))
				return double.IsNaN(b);
			
			if (double.IsNaN(b))
				return double.IsNaN(a);

			return Math.Abs(a - b) < DefaultEpsilon;
		}

		public static bool NotEqual(double a, double b)
		{
			return !Equal(a, b);
		}

		public static bool LessThan(double a, double b)
		{
			// Being numerically smaller is not enough: 1.0 is not less than 1.0000005 because the
			// two fall inside the epsilon window.
			return a < b && NotEqual(a, b);
		}

		public static bool LessThanOrEqual(double a, double b)
		{
			return LessThan(a, b) || Equal(a, b);
		}

		public static bool GreaterThan(double a, double b)
		{
			return a > b && NotEqual(a, b);
		}

		public static bool GreaterThanOrEqual(double a, double b)
		{
			return GreaterThan(a, b) || Equal(a, b);
		}

		public static bool Equal(ElectricChargeValue a, ElectricChargeValue b)
		{
			if (double.IsNaN(a.Value))
				return double.IsNaN(b.Value);
			
			if (double.IsNaN(b.Value))
				return double.IsNaN(a.Value);
			
			return Math.Abs(a.Value - b.Value) < DefaultEpsilon;
		}

		public static bool NotEqual(ElectricChargeValue a, ElectricChargeValue b)
		{
			return !Equal(a, b);
		}

		public static bool LessThan(ElectricChargeValue a, ElectricChargeValue b)
		{
			return a < b && NotEqual(a, b);
		}

		public static bool LessThanOrEqual(ElectricChargeValue a, ElectricChargeValue b)
		{
			return LessThan(a, b) || Equal(a, b);
		}

		public static bool GreaterThan(ElectricChargeValue a, ElectricChargeValue b)
		{
			return a > b && NotEqual(a, b);
		}

		public static bool GreaterThanOrEqual(ElectricChargeValue a, ElectricChargeValue b)
		{
			return GreaterThan(a, b) || Equal(a, b);
		}


		/// <summary>
		/// The override is compared directly against the difference of the raw Value fields, in
		/// place of DefaultEpsilon; NaN rules match the fixed-epsilon version.
		/// </summary>
		public static bool Equal(ElectricChargeValue a, ElectricChargeValue b, double toleranceOverride)
		{
			if (double.IsNaN(a.Value))
				return double.IsNaN(b.Value);
			
			if (double.IsNaN(b.Value))
				return double.IsNaN(a.Value);
			
			return Math.Abs(a.Value - b.Value) < toleranceOverride;
		}

		public static bool NotEqual(ElectricChargeValue a, ElectricChargeValue b, double toleranceOverride)
		{
			return !Equal(a, b, toleranceOverride);
		}

		public static bool LessThan(ElectricChargeValue a, ElectricChargeValue b, double toleranceOverride)
		{
			return a < b && NotEqual(a, b, toleranceOverride);
		}

		public static bool LessThanOrEqual(ElectricChargeValue a, ElectricChargeValue b, double toleranceOverride)
		{
			return LessThan(a, b, toleranceOverride) || Equal(a, b, toleranceOverride);
		}

		public static bool GreaterThan(ElectricChargeValue a, ElectricChargeValue b, double toleranceOverride)
		{
			return a > b && NotEqual(a, b, toleranceOverride);
		}

		public static bool GreaterThanOrEqual(ElectricChargeValue a, ElectricChargeValue b, double toleranceOverride)
		{
			return GreaterThan(a, b, toleranceOverride) || Equal(a, b, toleranceOverride);
		}


		/// <summary>
		/// The tolerance value is reduced to its system-unit double and then passed to the
		/// double-override overload.
		/// </summary>
		public static bool Equal(ElectricChargeValue a, ElectricChargeValue b, ElectricChargeValue toleranceOverride)
		{
			return Equal(a, b, toleranceOverride.InSystemUnits());
		}

		public static bool NotEqual(ElectricChargeValue a, ElectricChargeValue b, ElectricChargeValue toleranceOverride)
		{
			return NotEqual(a, b, toleranceOverride.InSystemUnits());
		}

		public static bool LessThan(ElectricChargeValue a, ElectricChargeValue b, ElectricChargeValue toleranceOverride)
		{
			return LessThan(a, b, toleranceOverride.InSystemUnits());
		}

		public static bool LessThanOrEqual(ElectricChargeValue a, ElectricChargeValue b, ElectricChargeValue toleranceOverride)
		{
			return LessThanOrEqual(a, b, toleranceOverride.InSystemUnits());
		}

		public static bool GreaterThan(ElectricChargeValue a, ElectricChargeValue b, ElectricChargeValue toleranceOverride)
		{
			return GreaterThan(a, b, toleranceOverride.InSystemUnits());
		}

		public static bool GreaterThanOrEqual(ElectricChargeValue a, ElectricChargeValue b, ElectricChargeValue toleranceOverride)
		{
			return GreaterThanOrEqual(a, b, toleranceOverride.InSystemUnits());
		}

		/// <summary>
		/// The numeric values are compared with ==. Range and Tolerance each count as matching when
		/// they are the same reference or compare Equal, and reading Tolerance on either side may
		/// initialize it from settings.
		/// </summary>
		public override bool Equals(ElectricCharge other)
		{
			if ((object)other == null)
				return false;
			
			return Value == other.Value
				&& ((object)Range == (object)other.Range || (Range?.Equals(other.Range) ?? false))
				&& ((object)Tolerance == (object)other.Tolerance || (Tolerance?.Equals(other.Tolerance) ?? false));
		}

		public override bool Equals(object other)
		{
			return Equals(other as ElectricCharge);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public static bool operator ==(ElectricCharge object1, ElectricCharge object2)
		{
			// Two null references are equal; a null and a non-null one are not.
			return (object)object1 == null ? (object)object2 == null : object1.Equals(object2);
		}

		public static bool operator !=(ElectricCharge object1, ElectricCharge object2)
		{
			return !(object1 == object2);
		}


		public static bool operator ==(ElectricCharge object1, ElectricChargeValue object2)
		{
			// A null measurement never equals a value, so != against a value returns true in that
			// case.
			if((object)object1 == null)
				return false;

			var tolerance = object1.Tolerance;

			if(tolerance == null)
				return object1.Value.Equals(object2);

			// The system-unit difference must lie in the tolerance interval; with [-0.01, 0.01], a
			// measurement of 5.0 against 5.005 gives -0.005 and compares equal.
			return tolerance.Contains(new ElectricChargeValue(object1.Value.InSystemUnits() - object2.InSystemUnits()), true, true);
		}

		public static bool operator !=(ElectricCharge object1, ElectricChargeValue object2)
		{
			return !(object1 == object2);
		}


		public static bool operator >(ElectricCharge object1, ElectricChargeValue object2)
		{
			if((object)object1 == null)
				return false;

			// Strict ordering ignores tolerance, so > and < use the raw system-unit numbers.
			return object1.Value.InSystemUnits() > object2.InSystemUnits();
		}

		public static bool operator >=(ElectricCharge object1, ElectricChargeValue object2)
		{
			// The inclusive forms also accept a tolerance match: with tolerance 0.01, a
			// measurement of 4.995 is >= 5.0 even though it is not > 5.0.
			return (object)object1 != null && (object1.Value.InSystemUnits() >= object2.InSystemUnits() || object1 == object2);
		}

		public static bool operator <(ElectricCharge object1, ElectricChargeValue object2)
		{
			if((object)object1 == null)
				return false;
			
			return object1.Value.InSystemUnits() < object2.InSystemUnits();
		}

		public static bool operator <=(ElectricCharge object1, ElectricChargeValue object2)
		{
			return (object)object1 != null && (object1.Value.InSystemUnits() <= object2.InSystemUnits() || object1 == object2);
		}

		public static ElectricCharge operator +(ElectricCharge object1, ElectricChargeValue object2)
		{
			// object1 must not be null, since Clone is called on it. The sum is computed in system
			// units and written through ReassignClone of the clone's existing value.
			var newMeasurement = object1.Clone();

			newMeasurement.Value = newMeasurement.Value.ReassignClone(object1.Value.InSystemUnits() + object2.InSystemUnits());

			return newMeasurement;
		}

		public static ElectricCharge operator -(ElectricCharge object1, ElectricChargeValue object2)
		{
			var newMeasurement = object1.Clone();

			newMeasurement.Value = newMeasurement.Value.ReassignClone(object1.Value.InSystemUnits() - object2.InSystemUnits());

			return newMeasurement;
		}

		/// <summary>
		/// Scaling works on the system-unit number and keeps the clone's range and tolerance.
		/// </summary>
		public static ElectricCharge operator *(ElectricCharge object1, double object2)
		{
			var newMeasurement = object1.Clone();

			newMeasurement.Value = newMeasurement.Value.ReassignClone(object1.Value.InSystemUnits() * object2);

			return newMeasurement;
		}

		public static ElectricCharge operator /(ElectricCharge object1, double object2)
		{
			var newMeasurement = object1.Clone();

			// Division uses double arithmetic, so a zero divisor yields infinity or NaN rather
			// than an exception.
			newMeasurement.Value = newMeasurement.Value.ReassignClone(object1.Value.InSystemUnits() / object2);

			return newMeasurement;
		}

		public static implicit operator ElectricCharge(ElectricChargeValue value)
		{
			return new ElectricCharge(value);
		}

		public static implicit operator ElectricChargeValue(ElectricCharge measurement)
		{
			// A null measurement converts to the default ElectricChargeValue instead of throwing.
			return (object)measurement != null ? measurement.Value : default(ElectricChargeValue);
		}
	}
}
