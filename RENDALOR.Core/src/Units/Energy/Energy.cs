/*
 * Energy holds a Joule value together with a range and a tolerance interval, and gives it
 * tolerance-aware comparisons and arithmetic. Static helpers compare doubles or Joules: two values
 * count as equal when they differ by less than DefaultEpsilon or a caller-given tolerance, NaN
 * equals only NaN, and strict ordering also requires that the values are not equal. Comparing an
 * Energy with a Joule tests their difference against the instance Tolerance. Arithmetic operators
 * build their result on a clone, so the range and a copy of the tolerance carry over.
 */
using System;
using System.Runtime.Serialization;

namespace RENDALOR.Units.Energy
{
    [DataContract]
    public class Energy : Measurement<Joule, Energy>
    {
        /// <summary>
        /// Used as a strict bound by the two-argument Equal overloads: a difference of 5e-7 counts
        /// as equal, while a difference of exactly 1e-6 does not.
        /// </summary>
        public static readonly double DefaultEpsilon        = 1e-6;
        public static readonly double DefaultEpsilonSquared = DefaultEpsilon * DefaultEpsilon;

        public static readonly UnitizedInterval<Joule> EpsilonTolerance = new UnitizedInterval<Joule>(new Joule(-DefaultEpsilon), (Joule)DefaultEpsilon);
        /// <summary>
        /// Cached once and returned by CompatibilityInterface.
        /// </summary>
        private static readonly Type                  _compatibilityInterface = typeof(IEnergy);

        public Energy() : this(default(Joule)) {}

        /// <summary>
        /// The IEnergy is converted to system units and cast to Joule; a null argument throws when
        /// InSystemUnits is called.
        /// </summary>
        public Energy(IEnergy   value) : this((Joule) value.InSystemUnits()) {}
        public Energy(Joule     value) : base(value) {}
        public Energy(Joule     value, Joule min, Joule max) : base(value, min, max) {}
        protected Energy(Energy clonee) : base(clonee) {}

        [DataMember]
        public override UnitizedInterval<Joule> Tolerance
        {
            // The tolerance is built lazily on first read from ToleranceSettings and then cached.
            // For a setting of 0.01 it becomes the interval from -0.01 to 0.01 J. Setting it to
            // null makes the next read rebuild it.
            get
            {
                if (_tolerance == null)
                {
                    var tol = ToleranceSettings.Get<Energy, Joule>();
                    _tolerance = new UnitizedInterval<Joule>(new Joule(-tol.InSystemUnits()), (Joule) tol.InSystemUnits());
                }

                return _tolerance;
            }

            set => _tolerance = value;
        }

        public override Type CompatibilityInterface => _compatibilityInterface;

        public override Energy Clone()
        {
            // The tolerance is copied into a new interval, so changing the clone's tolerance does
            // not touch this instance. Reading Tolerance here also forces the lazy build.
            var clone = new Energy(Value, Range.Min, Range.Max) { Tolerance = new UnitizedInterval<Joule>(Tolerance) };
            return clone;
        }

        /// <summary>
        /// Determine if two doubles are functionally equal, to within an epsilon tolerance value.
        /// </summary>
        /// <param name="a">First double to be compared.</param>
        /// <param name="b">Second double to be compared.</param>
        /// <returns>
        /// Whether or not the doubles should be treated as functionally equivalent.
        /// </returns>
        public static bool Equal(double a, double b) =>
            !double.IsNaN(a)
                ? !double.IsNaN(b) && Math.Abs(a - b) < DefaultEpsilon
                : double.IsNaN(b);

        public static bool NotEqual(double a, double b) => !Equal(a, b);

        /// <summary>
        /// Values within epsilon are never strictly ordered: LessThan(1.0, 1.0000005) is false
        /// because the difference of 5e-7 counts as equal, and LessThanOrEqual returns true through
        /// Equal. Any NaN makes a &lt; b false, yet LessThanOrEqual(NaN, NaN) is true.
        /// </summary>
        public static bool LessThan(double a, double b) => a < b && NotEqual(a, b);

        public static bool LessThanOrEqual(double a, double b) => LessThan(a, b) || Equal(a, b);

        public static bool GreaterThan(double a, double b) => a > b && NotEqual(a, b);

        public static bool GreaterThanOrEqual(double a, double b) => GreaterThan(a, b) || Equal(a, b);

        // =================

        /// <summary>
        /// Determine if two energies are functionally equal, to within an epsilon tolerance value.
        /// </summary>
        /// <param name="a">First energy to be compared.</param>
        /// <param name="b">Second energy to be compared.</param>
        /// <returns>
        /// Whether or not the energies should be treated as functionally equivalent.
        /// </returns>
        public static bool Equal(Joule a, Joule b) =>
            !double.IsNaN(a.Value)
                ? !double.IsNaN(b.Value) && Math.Abs(a.Value - b.Value) < DefaultEpsilon
                : double.IsNaN(b.Value);

        public static bool NotEqual(Joule a, Joule b) => !Equal(a, b);

        /// <summary>
        /// Uses Joule's own &lt; operator for the raw ordering, then excludes pairs within
        /// DefaultEpsilon.
        /// </summary>
        public static bool LessThan(Joule a, Joule b) => a < b && NotEqual(a, b);

        public static bool LessThanOrEqual(Joule a, Joule b) => LessThan(a, b) || Equal(a, b);

        public static bool GreaterThan(Joule a, Joule b) => a > b && NotEqual(a, b);

        public static bool GreaterThanOrEqual(Joule a, Joule b) => GreaterThan(a, b) || Equal(a, b);

        // =================

        /// <summary>
        /// Determine if two energies are functionally equal, to within the given tolerance value.
        /// </summary>
        public static bool Equal(Joule a, Joule b, double toleranceOverride) =>
            !double.IsNaN(a.Value)
                ? !double.IsNaN(b.Value) && Math.Abs(a.Value - b.Value) < toleranceOverride
                : double.IsNaN(b.Value);

        public static bool NotEqual(Joule a, Joule b, double toleranceOverride) => !Equal(a, b, toleranceOverride);

        /// <summary>
        /// Same rules with the caller's tolerance. A tolerance of 0 or less makes Equal false for
        /// every non-NaN pair, because the absolute difference is never below it.
        /// </summary>
        public static bool LessThan(Joule a, Joule b, double toleranceOverride) => a < b && NotEqual(a, b, toleranceOverride);

        public static bool LessThanOrEqual(Joule a, Joule b, double toleranceOverride) => LessThan(a, b, toleranceOverride) || Equal(a, b, toleranceOverride);

        public static bool GreaterThan(Joule a, Joule b, double toleranceOverride) => a > b && NotEqual(a, b, toleranceOverride);

        public static bool GreaterThanOrEqual(Joule a, Joule b, double toleranceOverride) => GreaterThan(a, b, toleranceOverride) || Equal(a, b, toleranceOverride);

        // =================

        public static bool Equal(Joule a, Joule b, Joule toleranceOverride) => Equal(a, b, toleranceOverride.InSystemUnits());

        /// <summary>
        /// These Joule-tolerance overloads pass the tolerance on as its system-unit double.
        /// </summary>
        public static bool NotEqual(Joule a, Joule b, Joule toleranceOverride) => NotEqual(a, b, toleranceOverride.InSystemUnits());

        public static bool LessThan(Joule a, Joule b, Joule toleranceOverride) => LessThan(a, b, toleranceOverride.InSystemUnits());

        public static bool LessThanOrEqual(Joule a, Joule b, Joule toleranceOverride) => LessThanOrEqual(a, b, toleranceOverride.InSystemUnits());

        public static bool GreaterThan(Joule a, Joule b, Joule toleranceOverride) => GreaterThan(a, b, toleranceOverride.InSystemUnits());

        public static bool GreaterThanOrEqual(Joule a, Joule b, Joule toleranceOverride) => GreaterThanOrEqual(a, b, toleranceOverride.InSystemUnits());
        
        public override bool Equals(Energy other)
        {
            // Values are compared with exact ==, not within tolerance. Range and Tolerance match
            // if they are the same reference or Equals holds, and reading Tolerance on both sides
            // can trigger their lazy build.
            if (other is null) return false;
            return Value == other.Value
                && (ReferenceEquals(Range, other.Range) || (Range?.Equals(other.Range) ?? false))
                && (ReferenceEquals(Tolerance, other.Tolerance) || (Tolerance?.Equals(other.Tolerance) ?? false));
        }

        public override bool Equals(object other) => Equals(other as Energy);

        public override int GetHashCode() => base.GetHashCode();

        // ============================================================================================================
        // Equality
        
        public static bool operator ==(Energy object1, Energy object2) => object1 is null ? object2 is null : object1.Equals(object2);

        /// <summary>
        /// Keeps != consistent with ==, including for two nulls, which compare equal.
        /// </summary>
        public static bool operator !=(Energy object1, Energy object2) => 
            !(object1 == object2);
        
        /// <summary>
        /// Subtracts the Joule from the stored value in system units and asks the tolerance
        /// interval whether it contains that difference. For example, 5 J against 5.005 J with a
        /// tolerance of ±0.01 gives -0.005, which counts as equal. Value.Equals is used only if
        /// Tolerance yields null, and a null Energy is never equal.
        /// </summary>
        public static bool operator ==(Energy object1, Joule object2)      => 
            !(object1 is null) && (object1.Tolerance?.Contains(new Joule(object1.Value.InSystemUnits() - object2.InSystemUnits()), true, true) ?? object1.Value.Equals(object2));

        public static bool operator !=(Energy object1, Joule object2) => !(object1 == object2);
        
        /// <summary>
        /// The strict operators compare raw system-unit values with no tolerance, while &gt;= and
        /// &lt;= also accept tolerance equality. With values inside the tolerance, &gt;= and &lt;
        /// can therefore both be true for the same pair.
        /// </summary>
        public static bool operator >(Energy object1, Joule object2) => 
            !(object1 is null) && object1.Value.InSystemUnits() > object2.InSystemUnits();

        public static bool operator >=(Energy object1, Joule object2) => 
            !(object1 is null) && (object1 == object2 || object1.Value.InSystemUnits() > object2.InSystemUnits());

        public static bool operator <(Energy object1, Joule object2) => 
            !(object1 is null) && object1.Value.InSystemUnits() < object2.InSystemUnits();

        public static bool operator <=(Energy object1, Joule object2) => 
            !(object1 is null) && (object1 == object2 || object1.Value.InSystemUnits() < object2.InSystemUnits());

        // ============================================================================================================
        // Arithmetic
        
        public static Energy operator +(Energy  object1, Joule  object2)   
        {
            // The result's value is the system-unit sum, placed on a clone. A null left operand
            // throws when Clone is called.
            var clone = object1.Clone();
            clone.Value = clone.Value.ReassignClone(object1.Value.InSystemUnits() + object2.InSystemUnits());
            return clone;
        }

        public static Energy operator -(Energy  object1, Joule  object2)   
        {
            var clone = object1.Clone();
            clone.Value = clone.Value.ReassignClone(object1.Value.InSystemUnits() - object2.InSystemUnits());
            return clone;
        }
        
        public static Energy operator *(Energy  object1, double object2)   
        {
            // Scales the system-unit value; the scale factor is a plain double and carries no
            // unit.
            var clone = object1.Clone();
            clone.Value = clone.Value.ReassignClone(object1.Value.InSystemUnits() * object2);
            return clone;
        }

        public static Energy operator /(Energy  object1, double object2)   
        {
            var clone = object1.Clone();
            // Dividing by zero gives infinity or NaN under IEEE double rules rather than throwing.
            clone.Value = clone.Value.ReassignClone(object1.Value.InSystemUnits() / object2);
            return clone;
        }
        
        // ============================================================================================================
        // Implicit Casts
        
        public static implicit operator Energy  (Joule  value) => new Energy(value);
        /// <summary>
        /// A null Energy converts to default(Joule) instead of throwing.
        /// </summary>
        public static implicit operator Joule   (Energy measurement) => measurement?.Value ?? default;
    }
}
