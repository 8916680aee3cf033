using System;
using RENDALOR.Numerics;
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace RENDALOR.Units
{
    [DataContract]
    public class UnitizedInterval<T> : IEquatable<IInterval>, IEquatable<UnitizedInterval<T>>, IInterval where T : struct, IUnitizedValue
    {
        /// <summary>
        /// The default interval has zero length, with both ends at 0.
        /// </summary>
        public UnitizedInterval() : this(Helpers.FromDouble<T>(0), Helpers.FromDouble<T>(0))
        {
        }

        public UnitizedInterval(UnitizedInterval<T> interval) : this(interval.T0, interval.T1)
        {
        }

        /// <summary>
        /// A constructor that creates interval of type UnitizedInterval[T].
        /// </summary>
        /// <param name="from">A T object representing the first end point of interval.</param>
        /// <param name="to">A T object representing the second end point of interval.</param>
        [JsonConstructor]
        public UnitizedInterval(T from, T to)
        {
            this.T0 = from;
            this.T1 = to;
        }

        public UnitizedInterval(T to)
        {
            // The start point is a clone of the end point with value 0, so it keeps the end
            // point's unit. For example, an end of 5 gives the interval [0,5].
            this.T0 = (T)to.ReassignClone(0.0);
            this.T1 = to;
        }


        /// <summary>
        /// Gets or Sets the first end point.
        /// </summary>
        /// <value><c>T0</c> an object of type T.</value>
        [DataMember]
        public T T0 { get; set; }

        /// <summary>
        /// Gets or Sets the the second end point.
        /// </summary>
        /// <value><c>T1</c> an object of type T.</value>
        [DataMember]
        public T T1 { get; set; }

        /// <summary>
        /// Gets the Length.
        /// </summary>
        /// <value>The length of the interval.</value>
        public T Length => (T)T0.ReassignClone(T1.Value > T0.Value ? T1.Value - T0.Value : T0.Value - T1.Value);

        /// <summary>
        /// Gets the minimum of the two end points.
        /// </summary>
        public T Min => T1.Value <= T0.Value ? T1 : T0;

        /// <summary>
        /// Gets the mid of the two end points.
        /// </summary>
        public T Mid => (T)T0.ReassignClone((T0.Value + T1.Value) * 0.5);

        /// <summary>
        /// Gets the maximum of the two end points.
        /// </summary>
        public T Max => T1.Value < T0.Value ? T0 : T1;

        /// <summary>
        /// Gets the sign of the distance between the two end points.
        /// </summary>
        public int Sign => T1.Value > T0.Value ? 1 : -1;

        /// <summary>
        /// Gets a value indicating whether the interval is valid.
        /// </summary>
        public bool IsValid => !double.IsNaN(T0.Value) && !double.IsNaN(T1.Value);

        IUnitizedValue IInterval.T0
        {
            get => T0;
            set
            {
                // A value of any other IUnitizedValue type is silently ignored and T0 keeps its
                // old value.
                if (value is T t)
                {
                    T0 = t;
                }
            }
        }

        IUnitizedValue IInterval.T1
        {
            get => T1;
            set
            {
                // As with T0, a value that is not a T leaves T1 unchanged without any error.
                if (value is T t)
                {
                    T1 = t;
                }
            }
        }

        IUnitizedValue IInterval.Length => this.Length;
        IUnitizedValue IInterval.Min => this.Min;
        IUnitizedValue IInterval.Mid => this.Mid;
        IUnitizedValue IInterval.Max => this.Max;


        /// <summary>
        /// A function thats get the interpolated value within the interval.
        /// </summary>
        /// <param name="parameter">The range in the interval is from [0,1]. If the parameter is 0, then the function will return the minimum of the <see cref="T0"/> and <see cref="T1"/> . If the parameter is 1, then the function will return the maximum of the <see cref="T0"/> and <see cref="T1"/>.</param>
        public IUnitizedValue GetValueAt(double parameter) => (T)T0.ReassignClone(RENDALOR.Numerics.Helpers.Interpolate(parameter, Min.Value, Max.Value));

        /// <summary>
        /// A function that gets the parameter values within the range of [0,1].
        /// </summary>
        /// <param name="value">An object of T type, the value for which we want the parameter.</param>
        public double GetParameterAt(T value) => (value.Value - Min.Value) / (Max.Value - Min.Value);

        /// <summary>
        /// A function that checked if an object is contained within the interval.
        /// </summary>
        /// <param name="t">An object of T type.</param>
        /// <param name="strictAtStart">A boolean flag that by default is set to True. It ensures that the object's value should be greater than the minimum. </param>
        /// <param name="strictAtEnd">A boolean flag that by default is set to True. It ensures that the object's value should be less than the maximum.</param>
        public bool Contains(T t, bool strictAtStart = true, bool strictAtEnd = true) => Contains(t, out bool _, out bool _, strictAtStart, strictAtEnd);

        public bool Contains(T t, out bool afterStart, out bool beforeEnd, bool strictAtStart = true, bool strictAtEnd = true)
        {
            // Bounds are tested against Min and Max, so the order of T0 and T1 does not matter.
            // Both out flags are set even when the result is
            // false, so a caller can tell which side the value fell on.
            afterStart = strictAtStart ? t.GreaterThan(Min) : t.GreaterThanOrEqual(Min);
            beforeEnd = strictAtEnd ? t.LessThan(Max) : t.LessThanOrEqual(Max);
            // Clamp relies on afterStart from this call to choose between Min and Max.
            return afterStart && beforeEnd;
        }

        /// <summary>
        /// The cast throws InvalidCastException when t is an IUnitizedValue of a different type
        /// than T.
        /// </summary>
        bool IInterval.Contains(IUnitizedValue t, bool strictAtStart, bool strictAtEnd) => Contains((T)t, strictAtStart, strictAtEnd);

        bool IInterval.Contains(IUnitizedValue t, out bool afterStart, out bool beforeEnd, bool strictAtStart, bool strictAtEnd) => Contains((T)t, out afterStart, out beforeEnd, strictAtStart, strictAtEnd);

        /// <summary>
        /// A function to clamp the given input within the interval.
        /// </summary>
        /// <param name="value">An object of type <see cref="IUnitizedValue"/>, the value to be clamped within the interval.</param>
        public IUnitizedValue Clamp(IUnitizedValue value) =>
            !Contains((T)value, out bool afterStart, out bool _, false, false) ? !afterStart ? (IUnitizedValue)Min : (IUnitizedValue)Max : value;

        public override string ToString()
        {
            // An infinite end is shown with an outward bracket, for example ]-Infinity,3].
            string start = double.IsInfinity(T0.Value) ? "]" : "[";
            string end = double.IsInfinity(T1.Value) ? "[" : "]";
            // Values are formatted without their units, using the current culture's number format.
            return string.Format("{0}{1},{2}{3}", start, T0.Value, T1.Value, end);
        }

        /// <summary>
        /// Null, or an object that is not an IInterval, compares unequal.
        /// </summary>
        public override bool Equals(object other) => Equals(other as IInterval);

        public bool Equals(UnitizedInterval<T> other) => Equals((IInterval)other);

        public bool Equals(IInterval other)
        {
            if (other == null)
            {
                return false;
            }
            // The same instance is always equal to itself, so the end-point comparison is skipped.
            if ((object)this == (object)other)
            {
                return true;
            }
            // Ends are compared in order, so [1,2] and [2,1] are not equal. An interval of another
            // type with equal ends can still compare equal.
            return T0.Equals(other.T0) && T1.Equals(other.T1);
        }

        /// <summary>
        /// Multiplication binds tighter than XOR, so this is (T0 * 397) ^ T1. Swapping the ends
        /// changes the hash, which matches the ordered comparison in Equals.
        /// </summary>
        public override int GetHashCode() => T0.GetHashCode() * 397 ^ T1.GetHashCode();
    }
}
