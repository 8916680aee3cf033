/*
 * Base for typed measurements: a value of a unit struct, held inside a Range interval, plus a
 * Tolerance interval used when comparing against bare values. Every write to Value goes through
 * its setter, which clamps into Range once one is set. Clones, ReassignClone and the arithmetic
 * operators copy the receiver and then assign the new value that way, so results stay inside the
 * copied range. Comparisons and arithmetic work on the InSystemUnits() numbers of the values. The
 * explicit IMeasurement members let callers use any measurement through the interface; they return
 * null or ignore input whose unit type does not match.
 */
using RENDALOR.Numerics;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Runtime.Serialization;

namespace RENDALOR.Units
{
    /// <summary>
    /// TSelf is the concrete subclass itself, so Clone, ReassignClone and the operators can return
    /// the derived type; it needs a parameterless constructor.
    /// </summary>
    [DataContract]
    public abstract class Measurement<TBaseUnit, TSelf> : 
        ICloneable<IMeasurement>, 
        IEquatable<TSelf>,
        IComparable<TSelf>,
        IMeasurement,
        IComparable where TBaseUnit : struct, IUnitizedValue where TSelf : Measurement<TBaseUnit, TSelf>, new()
    {
        #region "Static"
        public abstract Type CompatibilityInterface { get; }
        #endregion

        #region "Constants"
        /// <summary>
        /// The default minimum measurable value (-1,000,000,000).
        /// </summary>
        private static readonly TBaseUnit DefaultMin = Helpers.FromDouble<TBaseUnit>(-1_000_000_000.0);

        /// <summary>
        /// The default maximum measurable value (1,000,000,000).
        /// </summary>
        private static readonly TBaseUnit DefaultMax = Helpers.FromDouble<TBaseUnit>(1_000_000_000.0);

        /// <summary>
        /// The default range (from <see cref="DefaultMin"/> to <see cref="DefaultMax"/>).
        /// </summary>
        private static readonly UnitizedInterval<TBaseUnit> DefaultRange =
            new UnitizedInterval<TBaseUnit>(DefaultMin, DefaultMax);
        #endregion

        #region "Fields"
        /// <summary>
        /// Written only through the Value setter, constructors included.
        /// </summary>
        private TBaseUnit _value;
        /// <summary>
        /// Null until it is assigned or copied by the cloning constructor.
        /// </summary>
        protected UnitizedInterval<TBaseUnit> _tolerance;
        #endregion

        #region "Constructors"
        public abstract TSelf Clone();

        public abstract bool Equals(TSelf other);

        /// <summary>
        /// Starts from the unit struct's default and then takes the single-value path below.
        /// </summary>
        protected Measurement() : this(Activator.CreateInstance<TBaseUnit>()) {}

        protected Measurement(TBaseUnit value)
        {
            // Range is still null here, so the value is stored unclamped; the range is then chosen
            // to contain it.
            Value = value;
            // Within ±1e9 the default range applies; beyond it, the matching end moves out to the
            // value, so 2e9 gives (-1e9, 2e9) and -3e9 gives (-3e9, 1e9).
            Range = Math.Abs(value.Value) > 1e9 ?
                new UnitizedInterval<TBaseUnit>(
                    value.Value < 0 ? Value : DefaultMin, 
                    value.Value >= 0 ? Value : DefaultMax) :
                DefaultRange;
        }

        protected Measurement(TBaseUnit value, TBaseUnit min, TBaseUnit max)
        {
            // Range is still null at this point, so value is kept as given even outside min..max;
            // only later assignments are clamped.
            Value = value;
            Range = new UnitizedInterval<TBaseUnit>(min, max);
        }

        protected Measurement(TSelf clonee)
        {
            // New interval objects are built so the clone shares no intervals with the original.
            Value = clonee.Value;
            Range = new UnitizedInterval<TBaseUnit>(clonee.Range);
            _tolerance = new UnitizedInterval<TBaseUnit>(clonee.Tolerance);
        }
        #endregion

        #region "Properties"
        public Type BaseUnit => typeof(TBaseUnit);

        IUnitizedValue IMeasurement.Value
        {
            get => Value;
            // The cast unboxes, so a value of any other unit type throws.
            set => Value = (TBaseUnit)value;
        }

        IInterval IMeasurement.Range
        {
            get => Range;
            set
            {
                // Null, or an interval of another unit type, is ignored and Range stays as it was.
                if (value is UnitizedInterval<TBaseUnit> range)
                {
                    Range = range;
                }
            }
        }

        IInterval IMeasurement.Tolerance
        {
            get => Tolerance;
            set
            {
                if (value is UnitizedInterval<TBaseUnit> tolerance)
                {
                    Tolerance = tolerance;
                }
            }
        }

        /// <summary>
        /// The orders put Tolerance and Range ahead of Value, so a deserializer that assigns
        /// members in this order has the range set before the Value setter clamps.
        /// </summary>
        [DataMember(Order = 3)]
        public TBaseUnit Value
        {
            get => _value;
            set
            {

                // While Range is null, as during construction, the value is taken as is.
                _value = Range is null ? value : (TBaseUnit)Range.Clamp(value);
            }
        }

        [DataMember(Order = 2)]
        public UnitizedInterval<TBaseUnit> Range
        {
            get;
            // A new range does not re-clamp the current value; only later assignments to Value are
            // clamped.
            set;
        }

        [DataMember(Order = 1)]
        public virtual UnitizedInterval<TBaseUnit> Tolerance
        {
            get => _tolerance;
            set => _tolerance = value;
        }

        /// <summary>
        /// Only NaN counts as invalid; infinities pass.
        /// </summary>
        public bool IsValid => !double.IsNaN(Value.Value);
        #endregion

        #region "Methods"
        public override string ToString()
        {
            return $"{Value} (In:{Range} Tolerance:{Tolerance})";
        }

        public double ToDouble()
        {
            return Value.Value;
        }

        public void SetToMax()
        {
            if (Range is null)
                return;
            Value = Range.Max;
        }

        public void SetToMin()
        {
            if (Range is null)
                return;
            Value = Range.Min;
        }

        public TSelf ReassignClone(double value)
        {
            return ReassignClone(Helpers.FromDouble<TBaseUnit>(value));
        }

        /// <summary>
        /// The clone keeps this instance's Range and tolerance, so the new value is clamped to the
        /// same range; this instance is unchanged.
        /// </summary>
        public TSelf ReassignClone(TBaseUnit value)
        {
            var temp = Clone();
            temp.Value = value;
            return temp;
        }

        public static UnitizedInterval<TBaseUnit> CreateRange() => new UnitizedInterval<TBaseUnit>();
        public static UnitizedInterval<TBaseUnit> CreateRange(TBaseUnit end) => 
            new UnitizedInterval<TBaseUnit>(end);
        public static UnitizedInterval<TBaseUnit> CreateRange(TBaseUnit start, TBaseUnit end) => 
            new UnitizedInterval<TBaseUnit>(start, end);
        /// <summary>
        /// Both ends are converted with Helpers.FromDouble before the interval is built.
        /// </summary>
        public static UnitizedInterval<TBaseUnit> CreateRange(double start, double end) => 
            new UnitizedInterval<TBaseUnit>(
                Helpers.FromDouble<TBaseUnit>(start), 
                Helpers.FromDouble<TBaseUnit>(end));

        IMeasurement ICloneable<IMeasurement>.Clone()
        {
            return Clone();
        }

        IMeasurement IMeasurement.ReassignClone(double value)
        {
            return ReassignClone(value);
        }

        IMeasurement IMeasurement.ReassignClone(IUnitizedValue value)
        {
            // Returns null for a value of another unit type, where the Value setter would throw.
            return value is TBaseUnit temp ? ReassignClone(temp) : default;
        }

        IInterval IMeasurement.CreateRange() => Measurement<TBaseUnit, TSelf>.CreateRange();
        /// <summary>
        /// These forward to the static factories and return null when an end is of another unit
        /// type.
        /// </summary>
        IInterval IMeasurement.CreateRange(IUnitizedValue end) =>
            end is TBaseUnit _end ? CreateRange(_end) : (IInterval)null;
        IInterval IMeasurement.CreateRange(IUnitizedValue start, IUnitizedValue end) => 
            start is TBaseUnit _start && end is TBaseUnit _end ? CreateRange(_start, _end) : (IInterval)null;
        IInterval IMeasurement.CreateRange(double start, double end) => 
            Measurement<TBaseUnit, TSelf>.CreateRange(start, end);
        #endregion

        #region "IComparable"
        /// <summary>
        /// Compares the InSystemUnits() numbers of both values; a null other throws.
        /// </summary>
        public int CompareTo(TSelf other) =>
            Value.InSystemUnits().CompareTo(other.Value.InSystemUnits());

        public int CompareTo(object obj)
        {
            // A bare unit value is compared directly; null and any other type give -1.
            return obj is TSelf object2 ? 
                CompareTo(object2) :
                obj is TBaseUnit object3 ? 
                    Value.InSystemUnits().CompareTo(object3.InSystemUnits()) : -1;
        }
        #endregion

        #region "IEquatable"
        public override bool Equals(object other)
        {
            // For null, the object cast makes this a reference test, which is false for a live
            // instance; otherwise a non-TSelf argument reaches the abstract Equals as null.
            return other is null ? (object)this == null : ReferenceEquals(this, other) || Equals(other as TSelf);
        }

        public override int GetHashCode()
        {
            // unchecked lets the 397 multiply wrap on overflow; a null tolerance or range
            // contributes 0.
            unchecked
            {
                var hashCode = _value.GetHashCode();
                hashCode = (hashCode * 397) ^ (_tolerance?.GetHashCode() ?? 0);
                hashCode = (hashCode * 397) ^ (Range?.GetHashCode() ?? 0);
                return hashCode;

            }
        }
        #endregion

        #region "Operators"
        public static bool operator ==(Measurement<TBaseUnit, TSelf> object1, TBaseUnit object2)
        {
            // Equality with a bare value means the difference from it lies inside Tolerance, with
            // both ends included. A measurement without a tolerance throws here.
            return (object1 is null ? object2.Equals((IUnitizedValue)null) : object1.Tolerance.Contains((TBaseUnit)object2.ReassignClone(object1.Value.InSystemUnits() - object2.InSystemUnits()), true, true));
        }
        public static bool operator !=(Measurement<TBaseUnit, TSelf> object1, TBaseUnit object2)
        {
            return !(object1 == object2);
        }
        public static bool operator >(Measurement<TBaseUnit, TSelf> object1, TBaseUnit object2)
        {
            // object1 != null is a reference test, since null cannot convert to the struct
            // TBaseUnit; a null measurement makes every ordering operator false.
            return object1 != null && object1.Value.InSystemUnits() > object2.InSystemUnits();
        }
        public static bool operator >=(Measurement<TBaseUnit, TSelf> object1, TBaseUnit object2)
        {
            // Also true when the difference lies inside Tolerance: with system-unit values 9.8
            // against 10 and tolerance [-0.5, 0.5], the strict test fails but -0.2 is inside, so
            // the result is true.
            return object1 != null && (object1.Value.InSystemUnits() >= object2.InSystemUnits() || object1 == object2);
        }
        public static bool operator <(Measurement<TBaseUnit, TSelf> object1, TBaseUnit object2)
        {
            return object1 != null && object1.Value.InSystemUnits() < object2.InSystemUnits();
        }
        public static bool operator <=(Measurement<TBaseUnit, TSelf> object1, TBaseUnit object2)
        {
            // Same tolerance fallback as >=.
            return object1 != null && (object1.Value.InSystemUnits() <= object2.InSystemUnits() || object1 == object2);
        }

        public static TSelf operator +(Measurement<TBaseUnit, TSelf> object1, TBaseUnit object2)
        {
            // Works on a clone so object1 is unchanged; the system-unit sum is re-wrapped by the
            // value's ReassignClone and assigned through the setter, so it is clamped to the
            // copied Range.
            TSelf temp = object1.Clone();
            TBaseUnit unit = temp.Value;
            temp.Value = (TBaseUnit)unit.ReassignClone((object1.Value.InSystemUnits() + object2.InSystemUnits()));
            return temp;
        }

        public static TSelf operator -(Measurement<TBaseUnit, TSelf> object1, TBaseUnit object2)
        {
            TSelf temp = object1.Clone();
            TBaseUnit unit = temp.Value;
            temp.Value = (TBaseUnit)unit.ReassignClone((object1.Value.InSystemUnits() - object2.InSystemUnits()));
            return temp;
        }

        public static TSelf operator *(Measurement<TBaseUnit, TSelf> object1, double object2)
        {
            TSelf temp = object1.Clone();
            TBaseUnit unit = temp.Value;
            // Scales the system-unit amount; the result is clamped like + and -.
            temp.Value = (TBaseUnit)unit.ReassignClone((object1.Value.InSystemUnits() * object2));
            return temp;
        }

        public static TSelf operator /(Measurement<TBaseUnit, TSelf> object1, double object2)
        {
            TSelf temp = object1.Clone();
            TBaseUnit unit = temp.Value;
            TBaseUnit from = object1.Value;
            // Dividing by 0 gives an infinite or NaN double before it is re-wrapped and clamped.
            temp.Value = 
                (TBaseUnit)unit.ReassignClone(from.InSystemUnits() / object2);
            return temp;
        }
        #endregion
    }
}
