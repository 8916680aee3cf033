/*
 * Models a density as a KilogramPerCubicMetre value held in the Measurement base, together with a
 * range and a tolerance interval. Static helpers compare raw doubles or KilogramPerCubicMetre
 * values using DefaultEpsilon or a caller-supplied bound. Operators that mix a Density with a
 * KilogramPerCubicMetre work in system units. Arithmetic operators clone the left operand and then
 * replace its value, so the range and tolerance carry over to the result. Implicit conversions
 * from the other density units cast to KilogramPerCubicMetre before building a Density.
 */
using System;
using System.Runtime.Serialization;
using RENDALOR.Units;

namespace Measurement.Units.Density2
{
    [DataContract]
    public class Density : Measurement<KilogramPerCubicMetre, Density>
    {
        /// <summary>
        /// The Equal helpers treat this as a strict upper bound on the absolute difference:
        /// 0.0000005 apart counts as equal, while 0.000002 apart does not.
        /// </summary>
        public static readonly double DefaultEpsilon = 0.000001;
        public static readonly double DefaultEpsilonSquared = DefaultEpsilon * DefaultEpsilon;
        /// <summary>
        /// A symmetric interval from -DefaultEpsilon to +DefaultEpsilon, built once when the type
        /// is initialised.
        /// </summary>
        public static readonly UnitizedInterval<KilogramPerCubicMetre> EpsilonTolerance = new UnitizedInterval<KilogramPerCubicMetre>(new KilogramPerCubicMetre(-DefaultEpsilon), new KilogramPerCubicMetre(DefaultEpsilon));
        /// <summary>
        /// Held once so that every instance returns the same Type object from
        /// CompatibilityInterface.
        /// </summary>
        private static readonly Type _compatibilityInterface = typeof(IDensity);

        public Density() : this(new KilogramPerCubicMetre())
        { }

        /// <summary>
        /// Goes through InSystemUnits and a cast, so a null argument throws before the base
        /// constructor runs.
        /// </summary>
        public Density(IDensity value) : this((KilogramPerCubicMetre)value.InSystemUnits())
        { }

        public Density(KilogramPerCubicMetre value) : base(value)
        { }

        public Density(KilogramPerCubicMetre value, KilogramPerCubicMetre min, KilogramPerCubicMetre max) : base(value, min, max)
        { }

        protected Density(Density clonee) : base(clonee)
        { }

        [DataMember]
        public override UnitizedInterval<KilogramPerCubicMetre> Tolerance
        {
            // Built lazily on first read as -t..+t, where t is the Density setting from
            // ToleranceSettings, and then cached in _tolerance. Later changes to that setting
            // don't reach an instance that has already read it. Assigning null makes the next read
            // rebuild it.
            get => _tolerance ?? (_tolerance = new UnitizedInterval<KilogramPerCubicMetre>(new KilogramPerCubicMetre(-ToleranceSettings.Get<Density, KilogramPerCubicMetre>().InSystemUnits()), new KilogramPerCubicMetre(ToleranceSettings.Get<Density, KilogramPerCubicMetre>().InSystemUnits())));
            set => _tolerance = value;
        }

        public override Type CompatibilityInterface => _compatibilityInterface;

        public override Density Clone()
        {
            // Reading Tolerance here can trigger its lazy build on the source. The clone gets a
            // UnitizedInterval constructed from it rather than the same reference.
            var clone = new Density(Value, Range.Min, Range.Max)
            {
                Tolerance = new UnitizedInterval<KilogramPerCubicMetre>(Tolerance)
            };
            return clone;
        }

        #region Math Replacements
        public static bool Equal(double a, double b)
        {
            // NaN equals only NaN. Two equal infinities give inf - inf = NaN, and NaN < epsilon is
            // false, so they are not Equal.
            return double.IsNaN(a) ? double.IsNaN(b) : Math.Abs(a - b) < DefaultEpsilon;
        }
        public static bool NotEqual(double a, double b) => !Equal(a, b);
        /// <summary>
        /// A strict order alone is not enough. For 1.0 and 1.0000005, a &lt; b holds but Equal is
        /// true, so LessThan is false and LessThanOrEqual is true.
        /// </summary>
        public static bool LessThan(double a, double b) => a < b && NotEqual(a, b);
        public static bool LessThanOrEqual(double a, double b) => LessThan(a, b) || Equal(a, b);
        public static bool GreaterThan(double a, double b) => a > b && NotEqual(a, b);
        public static bool GreaterThanOrEqual(double a, double b) => GreaterThan(a, b) || Equal(a, b);
        #endregion Math Replacements

        #region Typed Comparision Functions
        /// <summary>
        /// Same rule as the double overload, applied to .Value. The ordering helpers below rely on
        /// KilogramPerCubicMetre's own &lt; and &gt; operators.
        /// </summary>
        public static bool Equal(KilogramPerCubicMetre a, KilogramPerCubicMetre b) => double.IsNaN(a.Value) ? double.IsNaN(b.Value) : Math.Abs(a.Value - b.Value) < DefaultEpsilon;
        public static bool NotEqual(KilogramPerCubicMetre a, KilogramPerCubicMetre b) => !Equal(a, b);
        public static bool LessThan(KilogramPerCubicMetre a, KilogramPerCubicMetre b) => a < b && NotEqual(a, b);
        public static bool LessThanOrEqual(KilogramPerCubicMetre a, KilogramPerCubicMetre b) => LessThan(a, b) || Equal(a, b);
        public static bool GreaterThan(KilogramPerCubicMetre a, KilogramPerCubicMetre b) => a > b && NotEqual(a, b);
        public static bool GreaterThanOrEqual(KilogramPerCubicMetre a, KilogramPerCubicMetre b) => GreaterThan(a, b) || Equal(a, b);
        #region Typed Tolerance Overrides
        /// <summary>
        /// The caller's bound replaces DefaultEpsilon and is still strict. With zero or a negative
        /// bound, no pair of non-NaN values is ever Equal.
        /// </summary>
        public static bool Equal(KilogramPerCubicMetre a, KilogramPerCubicMetre b, double toleranceOverride) => double.IsNaN(a.Value) ? double.IsNaN(b.Value) : Math.Abs(a.Value - b.Value) < toleranceOverride;
        public static bool NotEqual(KilogramPerCubicMetre a, KilogramPerCubicMetre b, double toleranceOverride) => !Equal(a, b, toleranceOverride);
        public static bool LessThan(KilogramPerCubicMetre a, KilogramPerCubicMetre b, double toleranceOverride) => a < b && NotEqual(a, b, toleranceOverride);
        public static bool LessThanOrEqual(KilogramPerCubicMetre a, KilogramPerCubicMetre b, double toleranceOverride) => LessThan(a, b, toleranceOverride) || Equal(a, b, toleranceOverride);
        public static bool GreaterThan(KilogramPerCubicMetre a, KilogramPerCubicMetre b, double toleranceOverride) => a > b && NotEqual(a, b, toleranceOverride);
        public static bool GreaterThanOrEqual(KilogramPerCubicMetre a, KilogramPerCubicMetre b, double toleranceOverride) => GreaterThan(a, b, toleranceOverride) || Equal(a, b, toleranceOverride);
        /// <summary>
        /// The tolerance is read through InSystemUnits and passed on as a plain double bound.
        /// </summary>
        public static bool Equal(KilogramPerCubicMetre a, KilogramPerCubicMetre b, KilogramPerCubicMetre toleranceOverride) => Equal(a, b, toleranceOverride.InSystemUnits());
        public static bool NotEqual(KilogramPerCubicMetre a, KilogramPerCubicMetre b, KilogramPerCubicMetre toleranceOverride) => NotEqual(a, b, toleranceOverride.InSystemUnits());
        public static bool LessThan(KilogramPerCubicMetre a, KilogramPerCubicMetre b, KilogramPerCubicMetre toleranceOverride) => LessThan(a, b, toleranceOverride.InSystemUnits());
        public static bool LessThanOrEqual(KilogramPerCubicMetre a, KilogramPerCubicMetre b, KilogramPerCubicMetre toleranceOverride) => LessThanOrEqual(a, b, toleranceOverride.InSystemUnits());
        public static bool GreaterThan(KilogramPerCubicMetre a, KilogramPerCubicMetre b, KilogramPerCubicMetre toleranceOverride) => GreaterThan(a, b, toleranceOverride.InSystemUnits());
        public static bool GreaterThanOrEqual(KilogramPerCubicMetre a, KilogramPerCubicMetre b, KilogramPerCubicMetre toleranceOverride) => GreaterThanOrEqual(a, b, toleranceOverride.InSystemUnits());
        #endregion Typed Tolerance Overrides
        #endregion Typed Comparison Functions

        public override bool Equals(Density other)
        {
            // Value is compared with == and not within tolerance. Range and Tolerance match when
            // they are the same reference, which covers both being null, or when Equals holds.
            return !(other is null) &&
                   Value == other.Value &&
                   (ReferenceEquals(Range, other.Range) || (Range?.Equals(other.Range) ?? false)) &&
                   (ReferenceEquals(Tolerance, other.Tolerance) || (Tolerance?.Equals(other.Tolerance) ?? false));
        }
        public override bool Equals(object other)
        {
            return Equals(other as Density);
        }

        /// <summary>
        /// Defers to the base hash. Nothing from Range or Tolerance is mixed in here.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        #region Operators
        /// <summary>
        /// null == null is true, and null against a non-null Density is false.
        /// </summary>
        public static bool operator ==(Density object1, Density object2) => object1?.Equals(object2) ?? object2 is null;
        public static bool operator !=(Density object1, Density object2) => !(object1?.Equals(object2) ?? object2 is null);

        /// <summary>
        /// Subtracts the given value from this value in system units and tests the difference
        /// against Tolerance, passing true for both flags. For example, with a tolerance of ±0.01,
        /// 1000.005 == 1000 gives a difference of 0.005, so the result is true. A null Density is
        /// never equal.
        /// </summary>
        public static bool operator ==(Density object1, KilogramPerCubicMetre object2) => !(object1 is null) && (object1.Tolerance?.Contains(new KilogramPerCubicMetre(object1.Value.InSystemUnits() - object2.InSystemUnits()), true, true) ?? object1.Value.Equals(object2));
        public static bool operator !=(Density object1, KilogramPerCubicMetre object2) => !(object1 == object2);

        /// <summary>
        /// Strict comparison with no tolerance, so a value slightly above the target can be both ==
        /// and &gt; at once.
        /// </summary>
        public static bool operator >(Density object1, KilogramPerCubicMetre object2) => !(object1 is null) && object1.Value.InSystemUnits() > object2.InSystemUnits();
        /// <summary>
        /// A value counts as at least the target if it is not below it or if it lies within
        /// tolerance. Because NaN &lt; x is false, a NaN value satisfies &gt;= against anything.
        /// </summary>
        public static bool operator >=(Density object1, KilogramPerCubicMetre object2) => !(object1 is null) && (!(object1.Value.InSystemUnits() < object2.InSystemUnits()) || object1 == object2);

        public static bool operator <(Density object1, KilogramPerCubicMetre object2) => !(object1 is null) && object1.Value.InSystemUnits() < object2.InSystemUnits();
        public static bool operator <=(Density object1, KilogramPerCubicMetre object2) => !(object1 is null) && (!(object1.Value.InSystemUnits() > object2.InSystemUnits()) || object1 == object2);

        /// <summary>
        /// A null left operand throws at Clone. The clone keeps the source's range and tolerance,
        /// and only its value is reassigned from the summed system units.
        /// </summary>
        public static Density operator +(Density object1, KilogramPerCubicMetre object2)
        {
            var ret = object1.Clone();
            ret.Value = ret.Value.ReassignClone(object1.Value.InSystemUnits() + object2.InSystemUnits());
            return ret;
        }

        public static Density operator -(Density object1, KilogramPerCubicMetre object2)
        {
            var ret = object1.Clone();
            ret.Value = ret.Value.ReassignClone(object1.Value.InSystemUnits() - object2.InSystemUnits());
            return ret;
        }

        public static Density operator *(Density object1, double object2)
        {
            var ret = object1.Clone();
            ret.Value = ret.Value.ReassignClone(object1.Value.InSystemUnits() * object2);
            return ret;
        }

        /// <summary>
        /// Follows double rules, so dividing by zero gives an infinity or NaN value instead of an
        /// exception.
        /// </summary>
        public static Density operator /(Density object1, double object2)
        {
            var ret = object1.Clone();
            ret.Value = ret.Value.ReassignClone(object1.Value.InSystemUnits() / object2);
            return ret;
        }

        #region Conversions
        /// <summary>
        /// Each conversion casts to KilogramPerCubicMetre first and uses the single-value
        /// constructor, so the result takes the default range rather than one from the source.
        /// </summary>
        public static implicit operator Density(KilogramPerCubicDecimetre value) => new Density((KilogramPerCubicMetre)value);
        public static implicit operator Density(KilogramPerCubicMetre value) => new Density(value);
        public static implicit operator Density(KilogramPerLitre value) => new Density((KilogramPerCubicMetre)value);
        public static implicit operator Density(GramPerMillilitre value) => new Density((KilogramPerCubicMetre)value);
        public static implicit operator Density(GramPerCubicCentimetre value) => new Density((KilogramPerCubicMetre)value);
        public static implicit operator Density(TonnePerCubicMetre value) => new Density((KilogramPerCubicMetre)value);
        /// <summary>
        /// A null Density converts to a default KilogramPerCubicMetre rather than throwing.
        /// </summary>
        public static implicit operator KilogramPerCubicMetre(Density measurement) => measurement?.Value ?? new KilogramPerCubicMetre();
        #endregion Conversions
        #endregion Operators
    }
}
