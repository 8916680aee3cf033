using System;
using System.Runtime.Serialization;

namespace RENDALOR.Units.Torque
{
    /// <summary>
    /// A torque value in newton meters with an optional range and
    /// tolerance, as well as utilities for comparing values.
    /// </summary>
    [DataContract]
    public class Torque : Measurement<NewtonMeter, Torque>
    {
        /// <summary>
        /// A default minimum absolute delta between two values for them
        /// be considered equal.
        /// </summary>
        public static readonly double DefaultEpsilon = 1E-06;

        /// <summary>
        /// A default minimum absolute delta squared between two values for them
        /// to be considered equal.
        /// </summary>
        public static readonly double DefaultEpsilonSquared = Torque.DefaultEpsilon * Torque.DefaultEpsilon;

        /// <summary>
        /// A unitized interval based on <see cref="DefaultEpsilon" />.
        /// </summary>
        public static readonly UnitizedInterval<NewtonMeter> EpsilonTolerance = new UnitizedInterval<NewtonMeter>(new NewtonMeter(-DefaultEpsilon), (NewtonMeter)DefaultEpsilon);

        /// <summary>
        /// Constructs an instance with a value of 0.
        /// </summary>
        public Torque() : this(default(NewtonMeter))
        {
        }

        /// <summary>
        /// Constructs an instance from a measurement interface.
        /// </summary>
        /// <param name="value">The value for this instance.</param>
        public Torque(ITorque value) : this((NewtonMeter)value.InSystemUnits())
        {            
        }

        /// <summary>
        /// Constructs an instance from a unitized value. No range is defined.
        /// </summary>
        /// <param name="value">The value.</param>
        public Torque(NewtonMeter value) : base(value)
        {
        }

        /// <summary>
        /// Constructs an instance from a bounded unitized value. Throws
        /// an exception if <paramref name="min" /> is greater than
        /// <paramref name="max" />. Clamps the value if it is out of
        /// range.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="min">The minimum value of this instance.</param>
        /// <param name="max">The maximum value of this instance.</param>
        public Torque(NewtonMeter value, NewtonMeter min, NewtonMeter max) : base(value, min, max)
        {
        }

        /// <summary>
        /// Constructs an instance from another instance
        /// </summary>
        /// <param name="clonee">
        /// Another instance of <see cref="Torque" />
        /// </param>
		protected Torque(Torque clonee) : base(clonee)
        {
		}

        /// <summary>
        /// The tolerance of this instance. Gets the default tolerance from
        /// the <see cref="ToleranceSettings"/> mediator if it was not set.
        /// </summary>
		[DataMember]
        public override UnitizedInterval<NewtonMeter> Tolerance
        {
            get
            {
                // The getter fills the field before returning it, so it never returns null.
                if (_tolerance == null)
                {
                    var tolerance = ToleranceSettings.Get<Torque, NewtonMeter>();
                    // The interval is symmetric around zero, from minus the configured tolerance
                    // to plus it, so a setting of 0.01 gives [-0.01, 0.01]. It is cached in the
                    // field, so later changes to the settings do not reach an instance that has
                    // already read its tolerance.
                    _tolerance = new UnitizedInterval<NewtonMeter>(new NewtonMeter(-tolerance.InSystemUnits()), tolerance);
                }
                return _tolerance;
            }
            set
            {
                // Assigning null does not leave the instance without a tolerance, because the next
                // read fetches the default from the settings again.
                _tolerance = value;
            }
        }

        /// <summary>
        /// Defines which interface this unit type implements for use
        /// in measurement interoperability methods.
        /// </summary>
        private static readonly Type _compatibilityInterface = typeof(ITorque);

        /// <summary>
        /// The interface type that this derived type is mutable into
        /// when performing measurement conversions. <see cref="ITorque"/>.
        /// </summary>
        public override Type CompatibilityInterface
        {
            get
            {
                // The type is held in a static field, so all instances share it.
                return _compatibilityInterface;
            }
        }

        /// <summary>
        /// Make a copy of this instance.
        /// </summary>
        /// <returns>A copy of this instance</returns>
        public override Torque Clone()
        {
            // The bounded constructor is used so the copy keeps the source range.
            var clone = new Torque(this.Value, this.Range.Min, this.Range.Max);
            // Reading Tolerance fills in the default on the source first, so the clone always
            // carries an explicit tolerance. It also gets its own interval instance rather than
            // the source's.
            clone.Tolerance = new UnitizedInterval<NewtonMeter>(Tolerance);
            return clone;
        }

        /// <summary>
        /// Determines if two doubles are approximately equal by comparing
        /// them to an epsilon.
        /// </summary>
        /// <param name="a">One value</param>
        /// <param name="b">Another value</param>
        /// <returns>
        /// True if they are approximately equal, false if they are not.
        /// </returns>
        public static bool Equal(double a, double b)
        {
            if (!double.IsNaN(a))
            {
                // The margin is strict. Values exactly DefaultEpsilon apart are not equal, while
                // 1.0 and 1.0000005 are. Two NaN values count as equal, and NaN never equals a
                // number.
                return double.IsNaN(b) ? false : Math.Abs(a - b) < Torque.DefaultEpsilon;
            }
            return double.IsNaN(b);
        }

        /// <summary>
        /// Determines if two doubles are approximately not equal by comparing
        /// them to an epsilon.
        /// </summary>
        /// <param name="a">One value</param>
        /// <param name="b">Another value</param>
        /// <returns>True if they are not approximately equal, false if they are.</returns>
        public static bool NotEqual(double a, double b)
        {
            return !Torque.Equal(a, b);
        }

        /// <summary>
        /// Determines if one value is approximately less than another.
        /// </summary>
        /// <param name="a">One value</param>
        /// <param name="b">Another value</param>
        /// <returns>
        /// True if the first value is approximately less than the second.
        /// </returns>
        public static bool LessThan(double a, double b)
        {
            // Both conditions are needed. 1.0 is below 1.0000005 but within the epsilon, so it is
            // not less. Any NaN makes the order check false, and so the result is false.
            return a < b ? Torque.NotEqual(a, b) : false;
        }

        /// <summary>
        /// Determines if one value is approximately less than or equal
        /// to another.
        /// </summary>
        /// <param name="a">One value</param>
        /// <param name="b">Another value</param>
        /// <returns>
        /// True if the first value is approximately less than or
        /// equal to the second.
        /// </returns>
        public static bool LessThanOrEqual(double a, double b)
        {
            // This also accepts a value slightly above b within the epsilon, such as 1.0000005
            // against 1.0. It is true for two NaN values as well.
            return Torque.LessThan(a, b) ? true : Torque.Equal(a, b);
        }

        /// <summary>
        /// Determines if one value is approximately greater than
        /// another.
        /// </summary>
        /// <param name="a">One value</param>
        /// <param name="b">Another value</param>
        /// <returns>
        /// True if the first value is approximately greater than
        /// the second.
        /// </returns>
        public static bool GreaterThan(double a, double b)
        {
            // This mirrors LessThan. The value must be above b by at least the epsilon, and any
            // NaN gives false.
            return a > b ? Torque.NotEqual(a, b) : false;
        }

        /// <summary>
        /// Determines if one value is approximately greater than or equal
        /// to another.
        /// </summary>
        /// <param name="a">One value</param>
        /// <param name="b">Another value</param>
        /// <returns>
        /// True if the first value is approximately greater than or
        /// equal to the second.
        /// </returns>
        public static bool GreaterThanOrEqual(double a, double b)
        {
            return Torque.GreaterThan(a, b) ? true : Torque.Equal(a, b);
        }
   
        /// <summary>
        /// Determines if two unitized values are approximately equal by comparing
        /// them to an epsilon.
        /// </summary>
        /// <param name="a">One value</param>
        /// <param name="b">Another value</param>
        /// <returns>
        /// True if they are approximately equal, false if they are not.
        /// </returns>
        public static bool Equal(NewtonMeter a, NewtonMeter b)
        {
            if (!double.IsNaN(a.Value))
            {
                return double.IsNaN(b.Value) ? false : Math.Abs(a.Value - b.Value) < Torque.DefaultEpsilon;
            }
            return double.IsNaN(b.Value);
        }

        /// <summary>
        /// Determines if two unitized values are approximately not equal by comparing
        /// them to an epsilon.
        /// </summary>
        /// <param name="a">One value</param>
        /// <param name="b">Another value</param>
        /// <returns>True if they are not approximately equal, false if they are.</returns>
        public static bool NotEqual(NewtonMeter a, NewtonMeter b)
        {
            // NaN against a number is reported as not equal.
            return !Torque.Equal(a, b);
        }

        /// <summary>
        /// Determines if one unitzed value is approximately less than another.
        /// </summary>
        /// <param name="a">One value</param>
        /// <param name="b">Another value</param>
        /// <returns>
        /// True if the first value is approximately less than the second.
        /// </returns>
        public static bool LessThan(NewtonMeter a, NewtonMeter b)
        {
            // The order is checked with the NewtonMeter operator, and the epsilon test then runs
            // on Value.
            return a < b ? Torque.NotEqual(a, b) : false;
        }

        /// <summary>
        /// Determines if one value is approximately less than or equal
        /// to another.
        /// </summary>
        /// <param name="a">One value</param>
        /// <param name="b">Another value</param>
        /// <returns>
        /// True if the first value is approximately less than or
        /// equal to the second.
        /// </returns>
        public static bool LessThanOrEqual(NewtonMeter a, NewtonMeter b)
        {
            return Torque.LessThan(a, b) ? true : Torque.Equal(a, b);
        }

        /// <summary>
        /// Determines if one unitized value is approximately greater than
        /// another.
        /// </summary>
        /// <param name="a">One value</param>
        /// <param name="b">Another value</param>
        /// <returns>
        /// True if the first value is approximately greater than
        /// the second.
        /// </returns>
        public static bool GreaterThan(NewtonMeter a, NewtonMeter b)
        {
            return a > b ? Torque.NotEqual(a, b) : false;
        }

        /// <summary>
        /// Determines if one value is approximately greater than or equal
        /// to another.
        /// </summary>
        /// <param name="a">One value</param>
        /// <param name="b">Another value</param>
        /// <returns>
        /// True if the first value is approximately greater than or
        /// equal to the second.
        /// </returns>
        public static bool GreaterThanOrEqual(NewtonMeter a, NewtonMeter b)
        {
            return Torque.GreaterThan(a, b) ? true : Torque.Equal(a, b);
        }

        /// <summary>
        /// Determines if two unitized values are approximately equal by comparing
        /// them to an epsilon override.
        /// </summary>
        /// <param name="a">One value</param>
        /// <param name="b">Another value</param>
        /// <param name="toleranceOverride">The epsilon</param>
        /// <returns>
        /// True if they are approximately equal, false if they are not.
        /// </returns>
        public static bool Equal(NewtonMeter a, NewtonMeter b, double toleranceOverride)
        {
            if (!double.IsNaN(a.Value))
            {
                // A zero or negative override makes every pair of numbers unequal, since an
                // absolute difference is never below it. Only two NaN values still match.
                return double.IsNaN(b.Value) ? false : Math.Abs(a.Value - b.Value) < toleranceOverride;
            }
            return double.IsNaN(b.Value);
        }

        /// <summary>
        /// Determines if two unitized values are not approximately equal by comparing
        /// them to an epsilon override.
        /// </summary>
        /// <param name="a">One value</param>
        /// <param name="b">Another value</param>
        /// <returns>True if they are not approximately equal, false if they are.</returns>
        public static bool NotEqual(NewtonMeter a, NewtonMeter b, double toleranceOverride)
        {
            return !Torque.Equal(a, b, toleranceOverride);
        }

        /// <summary>
        /// Determines if one value is approximately less than another.
        /// </summary>
        /// <param name="a">One value</param>
        /// <param name="b">Another value</param>
        /// <param name="toleranceOverride">The epsilon</param>
        /// <returns>
        /// True if the first value is approximately less than the second.
        /// </returns>
        public static bool LessThan(NewtonMeter a, NewtonMeter b, double toleranceOverride)
        {
            // With an override of zero, this reduces to a plain a < b for numbers.
            return a < b ? Torque.NotEqual(a, b, toleranceOverride) : false;
        }

        /// <summary>
        /// Determines if one value is approximately less than or equal
        /// to another.
        /// </summary>
        /// <param name="a">One value</param>
        /// <param name="b">Another value</param>
        /// <param name="toleranceOverride">The epsilon</param>
        /// <returns>
        /// True if the first value is approximately less than or
        /// equal to the second.
        /// </returns>
        public static bool LessThanOrEqual(NewtonMeter a, NewtonMeter b, double toleranceOverride)
        {
            return Torque.LessThan(a, b, toleranceOverride) ? true : Torque.Equal(a, b, toleranceOverride);
        }

        /// <summary>
        /// Determines if one value is approximately greater than
        /// another.
        /// </summary>
        /// <param name="a">One value</param>
        /// <param name="b">Another value</param>
        /// <param name="toleranceOverride">The epsilon</param>
        /// <returns>
        /// True if the first value is approximately greater than
        /// the second.
        /// </returns>
        public static bool GreaterThan(NewtonMeter a, NewtonMeter b, double toleranceOverride)
        {
            return a > b ? Torque.NotEqual(a, b, toleranceOverride) : false;
        }

        /// <summary>
        /// Determines if one value is approximately greater than or equal
        /// to another.
        /// </summary>
        /// <param name="a">One value</param>
        /// <param name="b">Another value</param>
        /// <param name="toleranceOverride">The epsilon</param>
        /// <returns>
        /// True if the first value is approximately greater than or
        /// equal to the second.
        /// </returns>
        public static bool GreaterThanOrEqual(NewtonMeter a, NewtonMeter b, double toleranceOverride)
        {
            return Torque.GreaterThan(a, b, toleranceOverride) ? true : Torque.Equal(a, b, toleranceOverride);
        }

        /// <summary>
        /// Determines if two unitized values are approximately equal by comparing
        /// them to an epsilon override.
        /// </summary>
        /// <param name="a">One value</param>
        /// <param name="b">Another value</param>
        /// <param name="toleranceOverride">The epsilon</param>
        /// <returns>
        /// True if they are approximately equal, false if they are not.
        /// </returns>
        public static bool Equal(NewtonMeter a, NewtonMeter b, NewtonMeter toleranceOverride)
        {
            // Only the tolerance goes through InSystemUnits; a and b are still compared through
            // their Value.
            return Torque.Equal(a, b, toleranceOverride.InSystemUnits());
        }

        /// <summary>
        /// Determines if two unitized values are not approximately equal by comparing
        /// them to an epsilon override.
        /// </summary>
        /// <param name="a">One value</param>
        /// <param name="b">Another value</param>
        /// <param name="toleranceOverride">The epsilon</param>
        /// <returns>True if they are not approximately equal, false if they are.</returns>
        public static bool NotEqual(NewtonMeter a, NewtonMeter b, NewtonMeter toleranceOverride)
        {
            return Torque.NotEqual(a, b, toleranceOverride.InSystemUnits());
        }

        /// <summary>
        /// Determines if one value is approximately less than another.
        /// </summary>
        /// <param name="a">One value</param>
        /// <param name="b">Another value</param>
        /// <param name="toleranceOverride">The epsilon</param>
        /// <returns>
        /// True if the first value is approximately less than the second.
        /// </returns>
        public static bool LessThan(NewtonMeter a, NewtonMeter b, NewtonMeter toleranceOverride)
        {
            return Torque.LessThan(a, b, toleranceOverride.InSystemUnits());
        }

        /// <summary>
        /// Determines if one value is approximately less than or equal
        /// to another.
        /// </summary>
        /// <param name="a">One value</param>
        /// <param name="b">Another value</param>
        /// <param name="toleranceOverride">The epsilon</param>
        /// <returns>
        /// True if the first value is approximately less than or
        /// equal to the second.
        /// </returns>
        public static bool LessThanOrEqual(NewtonMeter a, NewtonMeter b, NewtonMeter toleranceOverride)
        {
            return Torque.LessThanOrEqual(a, b, toleranceOverride.InSystemUnits());
        }

        /// <summary>
        /// Determines if one value is approximately greater than
        /// another.
        /// </summary>
        /// <param name="a">One value</param>
        /// <param name="b">Another value</param>
        /// <param name="toleranceOverride">The epsilon</param>
        /// <returns>
        /// True if the first value is approximately greater than
        /// the second.
        /// </returns>
        public static bool GreaterThan(NewtonMeter a, NewtonMeter b, NewtonMeter toleranceOverride)
        {
            return Torque.GreaterThan(a, b, toleranceOverride.InSystemUnits());
        }

        /// <summary>
        /// Determines if one value is approximately greater than or equal
        /// to another.
        /// </summary>
        /// <param name="a">One value</param>
        /// <param name="b">Another value</param>
        /// <param name="toleranceOverride">The epsilon</param>
        /// <returns>
        /// True if the first value is approximately greater than or
        /// equal to the second.
        /// </returns>
        public static bool GreaterThanOrEqual(NewtonMeter a, NewtonMeter b, NewtonMeter toleranceOverride)
        {
            return Torque.GreaterThanOrEqual(a, b, toleranceOverride.InSystemUnits());
        }
       
        /// <summary>
        /// Compares the value, range and tolerance of this instance
        /// with those of another instance.
        /// </summary>
        /// <param name="other">The other value.</param>
        /// <returns>True if value, range and tolerance are equal.</returns>
        public override bool Equals(Torque other)
        {
            if ((object)other == null)
            {
                return false;
            }

            // Value is compared exactly, without any epsilon. Reading Tolerance fills in the
            // default on both instances, so a tolerance that was never set is compared as the one
            // from the settings.
            if (this.Value == other.Value
             && ((object)this.Range == (object)other.Range || (this.Range?.Equals(other.Range) ?? false))
             && ((object)this.Tolerance == (object)other.Tolerance || (this.Tolerance?.Equals(other.Tolerance) ?? false)))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Compares this instance with another object, which must be a
        /// <see cref="Torque"/> to be considered equal.
        /// </summary>
        /// <param name="other">The other value.</param>
        /// <returns>True if value, range and tolerance are equal.</returns>
        public override bool Equals(Object other)
        {
            // Any object that is not a Torque becomes null here, so the result is false.
            return this.Equals(other as Torque);
        }

        /// <summary>
        /// Strict equality comparison is not possible between values as
        /// they may be stored as different facade units, so we default to
        /// base object reference comparison.
        /// </summary>
        /// <returns>A the base hash code for this object reference.</returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Checks if one value is within the tolerance to any other.
        /// </summary>
        /// <param name="object1">One value.</param>
        /// <param name="object2">Another value.</param>
        /// <returns>
        /// True if the first value approximately equal to the second value.
        /// </returns>
        public static bool operator ==(Torque object1, Torque object2)
        {
            // Two nulls are equal, and a null left side never equals an instance. A null right
            // side is handled by Equals, which returns false.
            if ((object)object1 == null)
            {
                return (object)object2 == null;
            }

            return object1.Equals(object2);
        }

        /// <summary>
        /// Checks if one value is not within the tolerance to any other.
        /// </summary>
        /// <param name="object1">One value.</param>
        /// <param name="object2">Another value.</param>
        /// <returns>
        /// True if the first value approximately not equal to the second value.
        /// </returns>
        public static bool operator !=(Torque object1, Torque object2)
        {
            // Delegating to == keeps the null handling of both operators in one place.
            return !(object1 == object2);
        }

        /// <summary>
        /// Checks if one value is within the tolerance of the unitized value.
        /// </summary>
        /// <param name="object1">One value.</param>
        /// <param name="object2">Another value.</param>
        /// <returns>
        /// True if the first value approximately equal to the second value.
        /// </returns>
        public static bool operator ==(Torque object1, NewtonMeter object2)
        {
            if ((object)object1 == null)
            {
                return false;
            }

            // Reading Tolerance here fills in the default if none was set, so the result depends
            // on the settings at the time of that first read.
            var tolerance = object1.Tolerance;
            var unitizedValue = object1.Value;
            if (tolerance == null)
            {
                return unitizedValue.Equals(object2);
            }
            else
            {
                // The difference between the two values is tested against the tolerance interval,
                // not the values themselves. With a tolerance of [-0.01, 0.01], a value of 5.0
                // matches 5.005 because the difference is -0.005.
                return tolerance.Contains(new NewtonMeter(unitizedValue.InSystemUnits() - object2.InSystemUnits()), true, true);
            }
        }

        /// <summary>
        /// Checks if one value is not within the tolerance of the unitized value.
        /// </summary>
        /// <param name="object1">One value.</param>
        /// <param name="object2">Another value.</param>
        /// <returns>
        /// True if the first value approximately not equal to the second value.
        /// </returns>
        public static bool operator !=(Torque object1, NewtonMeter object2)
        {
            // A null left side makes == false, so this returns true.
            return !(object1 == object2);
        }

        /// <summary>
        /// Checks if one value is greater than the unitized value.
        /// </summary>
        /// <param name="object1">One value.</param>
        /// <param name="object2">Another value.</param>
        /// <returns>
        /// True if the first value greater than the second value.
        /// </returns>
        public static bool operator >(Torque object1, NewtonMeter object2)
        {
            // A null instance gives false for every ordering operator, so for a null left side
            // neither < nor >= holds.
            if ((object)object1 == null)
            {
                return false;
            }

            var unitizedValue = object1.Value;
            // This compares raw system-unit values with no tolerance, so a value can be both ==
            // and > the same newton meter value.
            return unitizedValue.InSystemUnits() > object2.InSystemUnits();
        }

        /// <summary>
        /// Checks if one value is greater than or equal to the unitized value.
        /// </summary>
        /// <param name="object1">One value.</param>
        /// <param name="object2">Another value.</param>
        /// <returns>
        /// True if the first value greater than or equal to the second value.
        /// </returns>
        public static bool operator >=(Torque object1, NewtonMeter object2)
        {
            if ((object)object1 == null)
            {
                return false;
            }

            var unitizedValue = object1.Value;
            // Unlike >, this also accepts values just below the other that lie within the
            // tolerance. With a tolerance of [-0.01, 0.01], 4.995 >= 5.0 is true while 4.995 > 5.0
            // is false.
            return (unitizedValue.InSystemUnits() >= object2.InSystemUnits()) || (object1 == object2);
        }

        /// <summary>
        /// Checks if one value is less than the unitized value.
        /// </summary>
        /// <param name="object1">One value.</param>
        /// <param name="object2">Another value.</param>
        /// <returns>
        /// True if the first value less than the second value.
        /// </returns>
        public static bool operator <(Torque object1, NewtonMeter object2)
        {
            if ((object)object1 == null)
            {
                return false;
            }

            var unitizedValue = object1.Value;
            // This is a strict comparison with no tolerance, like >.
            return unitizedValue.InSystemUnits() < object2.InSystemUnits();
        }

        /// <summary>
        /// Checks if one value is less than or equal to the unitized value.
        /// </summary>
        /// <param name="object1">One value.</param>
        /// <param name="object2">Another value.</param>
        /// <returns>
        /// True if the first value less than or equal to the second value.
        /// </returns>
        public static bool operator <=(Torque object1, NewtonMeter object2)
        {
            if ((object)object1 == null)
            {
                return false;
            }

            var unitizedValue = object1.Value;
            // This mirrors >=. Values just above the other that lie within the tolerance also
            // count, so with a tolerance of [-0.01, 0.01], 5.005 <= 5.0 is true.
            return (unitizedValue.InSystemUnits() <= object2.InSystemUnits()) || (object1 == object2);
        }

        /// <summary>
        /// Addition operator to add a unitized value to this value.
        /// </summary>
        /// <param name="object1">This instance.</param>
        /// <param name="object2">Another unitized value.</param>
        /// <returns>
        /// A copy of this instance with the added values.
        /// </returns>
        public static Torque operator +(Torque object1, NewtonMeter object2)
        {
            // object1 must not be null, since it is cloned. The copy keeps the range and tolerance
            // of object1, and only the value changes.
            var copy = object1.Clone();
            copy.Value = copy.Value.ReassignClone(object1.Value.InSystemUnits() + object2.InSystemUnits());
            return copy;
        }

        /// <summary>
        /// Addition operator to subtract a unitized value from this value.
        /// </summary>
        /// <param name="object1">This instance.</param>
        /// <param name="object2">Another unitized value.</param>
        /// <returns>
        /// A copy of this instance with the subtracted values.
        /// </returns>
        public static Torque operator -(Torque object1, NewtonMeter object2)
        {
            var copy = object1.Clone();
            copy.Value = copy.Value.ReassignClone(object1.Value.InSystemUnits() - object2.InSystemUnits());
            return copy;
        }

        /// <summary>
        /// Multiplication operator to multiply this value by a double.
        /// </summary>
        /// <param name="object1">This instance.</param>
        /// <param name="object2">A double</param>
        /// <returns>
        /// A copy of this instance with the multiplied value.
        /// </returns>
        public static Torque operator *(Torque object1, double object2)
        {
            var copy = object1.Clone();
            copy.Value = copy.Value.ReassignClone(object1.Value.InSystemUnits() * object2);
            return copy;
        }

        /// <summary>
        /// Division operator to divide this value by a double.
        /// </summary>
        /// <param name="object1">This instance.</param>
        /// <param name="object2">A double</param>
        /// <returns>
        /// A copy of this instance with the divided value.
        /// </returns>
        public static Torque operator /(Torque object1, double object2)
        {
            var copy = object1.Clone();
            // Dividing by zero follows double rules and gives an infinity or NaN rather than
            // throwing.
            copy.Value = copy.Value.ReassignClone(object1.Value.InSystemUnits() / object2);
            return copy;
        }

        /// <summary>
        /// Defines the unit of this instance and the typing of the
        /// value parameter and return value. Defines an implicit conversion from
        /// newton meters to this measurement.
        /// </summary>
        /// <param name="value">The value to convert from</param>
        public static implicit operator Torque(NewtonMeter value)
        {
            // The result has no range, and its tolerance comes from the settings on first read.
            return new Torque(value);
        }

        /// <summary>
        /// Defines the unit of this instance and the typing of the
        /// <paramref name="measurement"/> parameter  and return value. Defines an implicit conversion from
        /// this measurement to newton meters.
        /// </summary>
        /// <param name="measurement">The measurement to convert from</param>
        public static implicit operator NewtonMeter(Torque measurement)
        {
            if ((object)measurement == null)
            {
                    // A null instance converts to a new NewtonMeter rather than throwing.
                    return new NewtonMeter();
            }
            return measurement.Value;
        }
    }
}
