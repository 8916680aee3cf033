/*
 * Wraps an angular speed as a RadiansPerSecond value with an optional range and a tolerance
 * interval, and provides tolerance-aware comparisons and arithmetic for it. The static constructor
 * sets a fixed epsilon that the static Equal/LessThan/GreaterThan helpers use. Each instance
 * instead builds its own Tolerance interval on first read from ToleranceSettings. Equality between
 * two AngularSpeed objects is exact and structural, while comparing against a bare
 * RadiansPerSecond goes through that instance tolerance. Arithmetic operators clone the left
 * operand, so range and tolerance carry over to the result.
 */
using System;
using System.Runtime.Serialization;

using RENDALOR.Units.Time;

namespace RENDALOR.Units.Speed
{
    /// <summary>
    /// Represents angular rotation speed
    /// </summary>
    [DataContract]
    public class AngularSpeed : Measurement<RadiansPerSecond, AngularSpeed>, IJointSpeed
    {
        #region Constants

        /// <summary>
        /// Absolute threshold for the static comparison helpers: two values are equal when their
        /// difference is strictly below it, which is 1e-5 after the static constructor runs.
        /// </summary>
        public static readonly double DefaultEpsilon;
        /// <summary>
        /// Holds DefaultEpsilon squared, 1e-10, once the static constructor has run.
        /// </summary>
        public static readonly double DefaultEpsilonSquared;
        /// <summary>
        /// Symmetric interval from -DefaultEpsilon to +DefaultEpsilon, i.e. [-1e-5, 1e-5] in
        /// radians per second.
        /// </summary>
        public static readonly UnitizedInterval<RadiansPerSecond> EpsilonTolerance;

        #endregion

        #region Private Constants

        /// <summary>
        /// Shared by every instance and returned from CompatibilityInterface.
        /// </summary>
        private static readonly Type _compatibilityInterface;

        #endregion

        #region Constructor

        /// <summary>
        /// Static constructor to set default tolerances
        /// </summary>
        static AngularSpeed()
        {
            // Must be assigned first, because the next two lines read it; if they ran earlier they
            // would see 0 and build a zero-width tolerance.
            DefaultEpsilon = 1e-5;
            DefaultEpsilonSquared = DefaultEpsilon * DefaultEpsilon;
            EpsilonTolerance = new UnitizedInterval<RadiansPerSecond>(new RadiansPerSecond(-DefaultEpsilon), (RadiansPerSecond)DefaultEpsilon);

            // Fixed to IAngularSpeed, the same interface the converting constructor accepts.
            _compatibilityInterface = typeof(IAngularSpeed);
        }

        /// <summary>
        /// Parameterless constructor for <see cref="AngularSpeed" />
        /// </summary>
        public AngularSpeed()
                : this(default(RadiansPerSecond))
        { }

        /// <summary>
        /// Initializes a new instance of <see cref="AngularSpeed" /> from the specified value
        /// via explicit casting or assignment operator.
        /// </summary>
        /// <param name="value">The angular speed to use as a source.</param>
        public AngularSpeed(IAngularSpeed value)
                : this((RadiansPerSecond)value.InSystemUnits())
        { }

        /// <summary>
        /// Constructor for <see cref="AngularSpeed" /> that supports basic unitized values.
        /// </summary>
        /// <param name="value">The unit to set for the joint speed measurement.</param>
        public AngularSpeed(RadiansPerSecond value)
                : base(value)
        { }

        /// <summary>
        /// Constructor for <see cref="AngularSpeed" /> that supports basic unitized values.
        /// </summary>
        /// <param name="value">The unit to set for the joint speed measurement.</param>
        /// <param name="min">The minimum unit to set for the joint speed measurement.</param>
        /// <param name="max">The maximum unit to set for the joint speed measurement.</param>
        public AngularSpeed(RadiansPerSecond value, RadiansPerSecond min, RadiansPerSecond max)
                : base(value, min, max)
        { }

        /// <summary>
        /// Copy constructor for <see cref="AngularSpeed" />
        /// </summary>
        /// <param name="clonee">Joint speed to clone</param>
        protected AngularSpeed(AngularSpeed clonee)
                : base(clonee)
        { }
        #endregion

        #region Properties

        /// <summary>
        /// Lazily created: when the backing field is null, a scalar is read from ToleranceSettings
        /// for this type and mirrored into a symmetric interval. For example, a setting of 0.001
        /// yields [-0.001, 0.001]. Assigning null makes the next read rebuild it from the settings.
        /// </summary>
        [DataMember]
        public override UnitizedInterval<RadiansPerSecond> Tolerance
        {
            get
            {
                if (_tolerance == null)
                {
                    RadiansPerSecond tolerance = ToleranceSettings.Get<AngularSpeed, RadiansPerSecond>();
                    _tolerance = new UnitizedInterval<RadiansPerSecond>(new RadiansPerSecond(-tolerance.InSystemUnits()), (RadiansPerSecond)tolerance.InSystemUnits());
                }

                return _tolerance;
            }

            set
            {
                _tolerance = value;
            }
        }

        /// <summary>
        /// Returns the static type captured in the static constructor rather than computing it per
        /// call.
        /// </summary>
        public override Type CompatibilityInterface
        {
            get
            {
                return _compatibilityInterface;
            }
        }

        #endregion

        #region Methods

        #region Clone

        /// <summary>
        /// Clones the current <see cref="AngularSpeed" />
        /// </summary>
        /// <returns>Cloned <see cref="AngularSpeed" /></returns>
        public override AngularSpeed Clone()
        {
            // Copies value and range bounds into a new instance, and wraps the tolerance in a new
            // UnitizedInterval so the clone holds a different interval object. Reading
            // this.Tolerance here also forces lazy creation on the source.
            AngularSpeed result = new AngularSpeed(Value, Range.Min, Range.Max)
            {
                Tolerance = new UnitizedInterval<RadiansPerSecond>(this.Tolerance)
            };

            return result;
        }

        #endregion

        #region Comparators

        #region Raw Values

        #region Default

        /// <summary>
        /// NaN is treated as equal only to NaN, unlike IEEE comparison. Otherwise, for example,
        /// Equal(1.0, 1.000009) is true because 9e-6 &lt; 1e-5, while Equal(1.0, 1.00002) is false.
        /// </summary>
        public static bool Equal(double a, double b)
        {
            if (double.IsNaN(a))
            {
                return double.IsNaN(b);
            }
            else if (double.IsNaN(b))
            {
                return false;
            }

            return Math.Abs(a - b) < DefaultEpsilon;
        }

        public static bool NotEqual(double a, double b)
        {
            return !(AngularSpeed.Equal(a, b));
        }

        /// <summary>
        /// Strictly less and also not within epsilon, so LessThan(1.0, 1.000005) is false. A NaN
        /// operand makes a &lt; b false and therefore the result false.
        /// </summary>
        public static bool LessThan(double a, double b)
        {
            return (a < b) && AngularSpeed.NotEqual(a, b);
        }

        /// <summary>
        /// Either strictly less or within epsilon, so LessThanOrEqual(1.000005, 1.0) is true even
        /// though a &gt; b. Two NaNs also return true through Equal.
        /// </summary>
        public static bool LessThanOrEqual(double a, double b)
        {
            return (a < b) || AngularSpeed.Equal(a, b);
        }

        /// <summary>
        /// Mirror of LessThan: GreaterThan(1.000005, 1.0) is false because the gap is below
        /// epsilon.
        /// </summary>
        public static bool GreaterThan(double a, double b)
        {
            return (a > b) && AngularSpeed.NotEqual(a, b);
        }

        public static bool GreaterThanOrEqual(double a, double b)
        {
            return (a > b) || AngularSpeed.Equal(a, b);
        }

        #endregion

        #region Physical Units (Wrappers)


        #region Default

        /// <summary>
        /// Same NaN and epsilon rules as the double overload, applied to the wrapped Value of each
        /// unit.
        /// </summary>
        public static bool Equal(RadiansPerSecond a, RadiansPerSecond b)
        {
            if (double.IsNaN(a.Value))
            {
                return double.IsNaN(b.Value);
            }
            else if (double.IsNaN(b.Value))
            {
                return false;
            }

            return Math.Abs(a.Value - b.Value) < DefaultEpsilon;
        }

        public static bool NotEqual(RadiansPerSecond a, RadiansPerSecond b)
        {
            return !(AngularSpeed.Equal(a, b));
        }

        public static bool LessThan(RadiansPerSecond a, RadiansPerSecond b)
        {
            // The strict part uses RadiansPerSecond's own < operator. The epsilon part uses the
            // raw Values.
            return (a < b) && AngularSpeed.NotEqual(a, b);
        }

        public static bool LessThanOrEqual(RadiansPerSecond a, RadiansPerSecond b)
        {
            return (a < b) || AngularSpeed.Equal(a, b);
        }

        public static bool GreaterThan(RadiansPerSecond a, RadiansPerSecond b)
        {
            return (a > b) && AngularSpeed.NotEqual(a, b);
        }

        public static bool GreaterThanOrEqual(RadiansPerSecond a, RadiansPerSecond b)
        {
            return (a > b) || AngularSpeed.Equal(a, b);
        }

        #endregion

        #region Custom

        /// <summary>
        /// Like the default overload but with a caller-supplied threshold, still compared strictly.
        /// With a tolerance of 0 or less, no pair of numbers is equal, and only two NaNs compare
        /// equal.
        /// </summary>
        public static bool Equal(RadiansPerSecond a, RadiansPerSecond b, double toleranceOverride)
        {
            if (double.IsNaN(a.Value))
            {
                return double.IsNaN(b.Value);
            }
            else if (double.IsNaN(b.Value))
            {
                return false;
            }

            return Math.Abs(a.Value - b.Value) < toleranceOverride;
        }

        public static bool NotEqual(RadiansPerSecond a, RadiansPerSecond b, double toleranceOverride)
        {
            return !(AngularSpeed.Equal(a, b, toleranceOverride));
        }

        /// <summary>
        /// Combines the strict RadiansPerSecond comparison with the caller's tolerance, so
        /// LessThan(1.0, 1.0005, 0.001) is false.
        /// </summary>
        public static bool LessThan(RadiansPerSecond a, RadiansPerSecond b, double toleranceOverride)
        {
            return (a < b) && AngularSpeed.NotEqual(a, b, toleranceOverride);
        }

        public static bool LessThanOrEqual(RadiansPerSecond a, RadiansPerSecond b, double toleranceOverride)
        {
            return (a < b) || AngularSpeed.Equal(a, b, toleranceOverride);
        }

        public static bool GreaterThan(RadiansPerSecond a, RadiansPerSecond b, double toleranceOverride)
        {
            return (a > b) && AngularSpeed.NotEqual(a, b, toleranceOverride);
        }

        public static bool GreaterThanOrEqual(RadiansPerSecond a, RadiansPerSecond b, double toleranceOverride)
        {
            return (a > b) || AngularSpeed.Equal(a, b, toleranceOverride);
        }

        #endregion

        #region Unitized Tolerances (Wrappers)


        #region Default

        /// <summary>
        /// Each overload in this group converts the unitized tolerance with InSystemUnits and
        /// delegates to the matching double-tolerance overload above.
        /// </summary>
        public static bool Equal(RadiansPerSecond a, RadiansPerSecond b, RadiansPerSecond toleranceOverride)
        {
            return AngularSpeed.Equal(a, b, toleranceOverride.InSystemUnits());
        }

        public static bool NotEqual(RadiansPerSecond a, RadiansPerSecond b, RadiansPerSecond toleranceOverride)
        {
            return AngularSpeed.NotEqual(a, b, toleranceOverride.InSystemUnits());
        }

        public static bool LessThan(RadiansPerSecond a, RadiansPerSecond b, RadiansPerSecond toleranceOverride)
        {
            return AngularSpeed.LessThan(a, b, toleranceOverride.InSystemUnits());
        }

        public static bool LessThanOrEqual(RadiansPerSecond a, RadiansPerSecond b, RadiansPerSecond toleranceOverride)
        {
            return AngularSpeed.LessThanOrEqual(a, b, toleranceOverride.InSystemUnits());
        }

        public static bool GreaterThan(RadiansPerSecond a, RadiansPerSecond b, RadiansPerSecond toleranceOverride)
        {
            return AngularSpeed.GreaterThan(a, b, toleranceOverride.InSystemUnits());
        }

        public static bool GreaterThanOrEqual(RadiansPerSecond a, RadiansPerSecond b, RadiansPerSecond toleranceOverride)
        {
            return AngularSpeed.GreaterThanOrEqual(a, b, toleranceOverride.InSystemUnits());
        }
        #endregion


        #endregion

        #endregion
        #endregion

        #region Interface Implementations

        #region IMeasurement

        /// <summary>
        /// Compares Value exactly, with no tolerance applied. Range and Tolerance must be the same
        /// reference or report Equals. Reading Tolerance on both sides builds the default intervals
        /// lazily, so two fresh instances with equal values compare equal.
        /// </summary>
        public override bool Equals(AngularSpeed other)
        {
            return !(other is null) &&
                   this.Value == other.Value &&
                   (ReferenceEquals(this.Range, other.Range) || (this.Range?.Equals(other.Range) ?? false)) &&
                   (ReferenceEquals(this.Tolerance, other.Tolerance) || (this.Tolerance?.Equals(other.Tolerance) ?? false));
        }

        #endregion

        #endregion

        #region Universal Methods

        #region Base Overrides

        /// <summary>
        /// Any non-AngularSpeed argument becomes null through the as cast, and Equals(AngularSpeed)
        /// then returns false.
        /// </summary>
        public override bool Equals(object other)
        {
            return this.Equals(other as AngularSpeed);
        }

        /// <summary>
        /// Defers entirely to the base hash rather than combining Value, Range and Tolerance here.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        #endregion

        #region Typecasting

        #region Implicit

        /// <summary>
        /// Each implicit conversion in this group casts the source unit to RadiansPerSecond first,
        /// then uses the single-value constructor, so the result gets that constructor's range and
        /// a lazily built tolerance.
        /// </summary>
        public static implicit operator AngularSpeed(DegreesPerSecond value)
        {
            return new AngularSpeed((RadiansPerSecond)value);
        }

        public static implicit operator AngularSpeed(RadiansPerSecond value)
        {
            return new AngularSpeed(value);
        }

        public static implicit operator AngularSpeed(rot_s value)
        {
            return new AngularSpeed((RadiansPerSecond)value);
        }

        public static implicit operator AngularSpeed(deg_min value)
        {
            return new AngularSpeed((RadiansPerSecond)value);
        }

        public static implicit operator AngularSpeed(rad_min value)
        {
            return new AngularSpeed((RadiansPerSecond)value);
        }

        public static implicit operator AngularSpeed(rot_min value)
        {
            return new AngularSpeed((RadiansPerSecond)value);
        }

        /// <summary>
        /// A null measurement yields a default RadiansPerSecond instead of throwing.
        /// </summary>
        public static implicit operator RadiansPerSecond(AngularSpeed measurement)
        {
            RadiansPerSecond result = new RadiansPerSecond();

            if (!(measurement is null))
            {
                result = measurement.Value;
            }

            return result;
        }

        #endregion

        #endregion

        #region Arithmetic Operators

        #region Unary

        #region Equivalence

        /// <summary>
        /// Null-safe exact equality: two nulls are equal, null against non-null is not, and
        /// otherwise Equals(AngularSpeed) decides with no tolerance.
        /// </summary>
        public static bool operator ==(AngularSpeed object1, AngularSpeed object2)
        {
            bool result = false;

            if (!(object1 is null))
            {
                result = object1.Equals(object2);
            }
            else
            {
                result = object2 is null;
            }

            return result;
        }

        public static bool operator !=(AngularSpeed object1, AngularSpeed object2)
        {
            // Same decision as operator == written as one expression and negated.
            return !(object1 is null ? object2 is null : object1.Equals(object2));
        }

        #endregion

        #region Custom

        /// <summary>
        /// Tolerance-based, unlike the AngularSpeed overload. The difference object1 minus object2
        /// in system units is tested against object1's tolerance interval. For example, a value of
        /// 1.0, object2 of 0.9995 and tolerance [-0.001, 0.001] give a difference of 0.0005, which
        /// is inside, so the result is true. A null object1 gives false.
        /// </summary>
        public static bool operator ==(AngularSpeed object1, RadiansPerSecond object2)
        {
            bool result = false;

            if (!(object1 is null))
            {
                UnitizedInterval<RadiansPerSecond> tempTolerance = object1.Tolerance;

                if (tempTolerance == null)
                {
                    result = object1.Value.Equals(object2);
                }
                else
                {
                    result = tempTolerance.Contains(new RadiansPerSecond(object1.Value.InSystemUnits() - object2.InSystemUnits()), true, true);
                }
            }

            return result;
        }

        /// <summary>
        /// Because == returns false for a null object1, this returns true in that case.
        /// </summary>
        public static bool operator !=(AngularSpeed object1, RadiansPerSecond object2)
        {
            return !(object1 == object2);
        }

        /// <summary>
        /// Strict comparison ignores tolerance, so 1.0 &gt; 0.9995 is true even when == also
        /// reports them equal under a 0.001 tolerance. A null object1 gives false.
        /// </summary>
        public static bool operator >(AngularSpeed object1, RadiansPerSecond object2)
        {
            bool result = false;

            if (!(object1 is null))
            {
                result = object1.Value.InSystemUnits() > object2.InSystemUnits();
            }

            return result;
        }

        public static bool operator >=(AngularSpeed object1, RadiansPerSecond object2)
        {
            bool result = false;

            if (!(object1 is null))
            {
                // Also true when the values fall within tolerance. With tolerance 0.001, a value
                // of 0.9995 is >= 1.0.
                result = (object1.Value.InSystemUnits() >= object2.InSystemUnits()) || (object1 == object2);
            }

            return result;
        }

        public static bool operator <(AngularSpeed object1, RadiansPerSecond object2)
        {
            bool result = false;

            if (!(object1 is null))
            {
                // Strict, tolerance-free comparison, and false for a null object1.
                result = object1.Value.InSystemUnits() < object2.InSystemUnits();
            }

            return result;
        }

        public static bool operator <=(AngularSpeed object1, RadiansPerSecond object2)
        {
            bool result = false;

            if (!(object1 is null))
            {
                // Like >=, this also accepts values within tolerance, so 1.0005 <= 1.0 holds under
                // a 0.001 tolerance.
                result = (object1.Value.InSystemUnits() <= object2.InSystemUnits()) || (object1 == object2);
            }

            return result;
        }

        #endregion

        #endregion

        #region Binary

        #region Custom

        /// <summary>
        /// Cloning first keeps object1's range and tolerance on the result, and only the value is
        /// replaced through ReassignClone. A null object1 throws when Clone is called.
        /// </summary>
        public static AngularSpeed operator +(AngularSpeed object1, RadiansPerSecond object2)
        {
            AngularSpeed result = object1.Clone();
            result.Value = result.Value.ReassignClone(object1.Value.InSystemUnits() + object2.InSystemUnits());

            return result;
        }

        /// <summary>
        /// Same clone-then-replace pattern as addition: 2.0 minus 0.5 gives 1.5 rad/s with the
        /// original range and tolerance.
        /// </summary>
        public static AngularSpeed operator -(AngularSpeed object1, RadiansPerSecond object2)
        {
            AngularSpeed result = object1.Clone();
            result.Value = result.Value.ReassignClone(object1.Value.InSystemUnits() - object2.InSystemUnits());

            return result;
        }

        /// <summary>
        /// Scales only the value, so 2.0 rad/s times 1.5 gives 3.0 rad/s, and range and tolerance
        /// are unchanged.
        /// </summary>
        public static AngularSpeed operator *(AngularSpeed object1, double object2)
        {
            AngularSpeed result = object1.Clone();
            result.Value = result.Value.ReassignClone(object1.Value.InSystemUnits() * object2);

            return result;
        }

        public static AngularSpeed operator /(AngularSpeed object1, double object2)
        {
            AngularSpeed result = object1.Clone();
            // The divisor is not checked, so dividing by 0 follows double rules and produces
            // infinity, or NaN for a zero value.
            result.Value = result.Value.ReassignClone(object1.Value.InSystemUnits() / object2);

            return result;
        }

        #endregion

        #endregion

        #endregion

        #endregion
        #endregion
        #endregion
    }
}
