/*
 * Holds one kind of joint measurement per joint as parallel arrays indexed by joint: joint types,
 * current values, range minimums and range maximums. T selects position, acceleration or speed.
 * The constructors fill these arrays from joints, typed measurements, raw arrays or another
 * instance. Later methods change them in place: clamping, setting ranges, interpolating and
 * resetting to subclass defaults. ToMeasurement turns an entry back into a typed TAngular or
 * TLinear object. Subclasses supply the default measurements and the tolerances that Equals uses,
 * and every method assumes each array is Count long.
 */
using RENDALOR.Alerts;
using RENDALOR.Numerics;
using RENDALOR.Objects;
using RENDALOR.Objects.Mechanisms;
using RENDALOR.Units;
using RENDALOR.Units.Absolute;
using RENDALOR.Units.Angle;
using RENDALOR.Units.Length;
using MathNet.Numerics;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace RENDALOR.Motion
{
  [DataContract] // do not reveal inheriting class type!
  public abstract partial class JointMeasurements<T, TAngular, TLinear> : IEquatable<JointMeasurements<T, TAngular, TLinear>>, IJointMeasurements where T : IJointMeasurement where TAngular : class, T, new() where TLinear : class, T, new()
  {
    #region Fields

    /// <summary>
    /// RebuildAsDefault reads these two defaults, and a null default leaves that joint's value and
    /// range untouched.
    /// </summary>
    protected abstract IJointMeasurement RevoluteJointDefault { get; }

    protected abstract IJointMeasurement PrismaticJointDefault { get; }

    /// <summary>
    /// Equals picks LinearTolerance for prismatic entries and AngularTolerance for revolute
    /// entries.
    /// </summary>
    internal abstract double LinearTolerance { get; }

    internal abstract double AngularTolerance { get; }

    #endregion

    #region Constructors

    /// <summary>
    /// Being private, this blocks parameterless construction, so subclasses must chain to one of
    /// the protected constructors.
    /// </summary>
    private JointMeasurements() { }

    /// <summary>
    /// Initializes a new instance of the <see cref="JointMeasurements{T, TAngular, TLinear}"/> class based on a collection of <see cref="Joint"/>s and the desired <see cref="IJointMeasurement"/> type.
    /// </summary>
    /// <param name="joints">The joints to take position and range information from.</param>
    /// <param name="values">Optional different positions to take instead from the joints.</param>
    /// <param name="clamp">Determines whether the positions must be clamped to the so assigned ranges (default = <c>true</c>).</param>
    /// <exception cref="ArgumentInvalidAlert">Joint measurement set construction failed. Type provided is not supported.</exception>
    /// <exception cref="ArgumentInvalidAlert">Joint measurement set construction failed. Array contains NaNs.</exception>
    /// <exception cref="IndexOutOfRangeException">Joint measurement set construction failed: collections of joints and value have different length.</exception>
    protected JointMeasurements(IReadOnlyList<Joint> joints, double[] values = null, bool clamp = true)
    {
      var useAbsValues = false;
      var index = 0;
      var getPosition = false;
      var getAcceleration = false;
      // T must be exactly IJointPosition, IJointAcceleration or IJointSpeed; speed is the branch
      // taken when neither flag is set, and any other interface type throws.
      Type type = typeof(T);
      if (type == typeof(IJointPosition)) getPosition = true;
      else if (type == typeof(IJointAcceleration)) getAcceleration = true;
      else if (type != typeof(IJointSpeed)) 
        throw new ArgumentInvalidAlert("Joint measurement set construction failed.", "measurement type");

      Count = joints.Count;
      JointTypes = new JointType[Count];

      // Explicit values are checked for length and NaN before any array is allocated, so a bad
      // input leaves nothing half built.
      if (values != null)
      {
        useAbsValues = true;
        if (values.Length != Count)
          throw new IndexOutOfRangeException("positions");
        if (values.Any(double.IsNaN))
          throw new ArgumentInvalidAlert("Joint measurement set construction failed.", "NaN values");
      }

      Values = new double[Count];
      Minimum = new double[Count];
      Maximum = new double[Count];

      foreach (var joint in joints)
      {
        // Ranges and joint types always come from the joint's own measurement, even when explicit
        // values replace its reading.
        IJointMeasurement measurement = getPosition ? joint.Position : getAcceleration ? joint.Acceleration : joint.Speed;
        Minimum[index] = measurement.Range.Min.Value;
        Maximum[index] = measurement.Range.Max.Value;
        JointTypes[index] = joint.Type;
        var possPosition = useAbsValues ? values[index] : measurement.ToDouble();
        Values[index] = possPosition;
        index++;
      };

      // Only explicit values are clamped; values read from the joints are stored as they are.
      if (useAbsValues && clamp) Clamp();
    }

    [JsonConstructor]
    protected JointMeasurements(IList<T> measurements)
    {
      // A null list yields an empty set with Count 0 and zero-length arrays rather than throwing.
      Count = measurements != null ? measurements.Count : 0;
      JointTypes = new JointType[Count];
      Values = new double[Count];
      Minimum = new double[Count];
      Maximum = new double[Count];
      if (measurements == null) return;
      var index = 0;
      foreach (var position in measurements)
      {
        // The kind is inferred from the runtime class, so any entry that is not a TAngular is
        // recorded as prismatic.
        JointTypes[index] = position is TAngular ? JointType.Revolute : JointType.Prismatic;
        Values[index] = position.ToDouble();
        Minimum[index] = position.Range.Min.Value;
        Maximum[index] = position.Range.Max.Value;
        index++;
      }
    }

    /// <summary>
    /// jointTypes is stored by reference, while ToArray gives values, min and max fresh arrays; a
    /// clone therefore shares its JointTypes array with the source but not the other three.
    /// </summary>
    protected JointMeasurements(JointType[] jointTypes, IEnumerable<double> values, IEnumerable<double> min, IEnumerable<double> max)
    {
      JointTypes = jointTypes;
      Values = values.ToArray();
      if (JointTypes.Length != Values.Length)
        throw new IndexOutOfRangeException("Joint measurement set creation failed: joints and values have different length.");

      Count = Values.Length;
      Minimum = min.ToArray();
      Maximum = max.ToArray();

      if (Minimum.Length != Count) 
        throw new IndexOutOfRangeException("Joint measurement set creation failed: joints and ranges have different length.");
      if (Maximum.Length != Count) 
        throw new IndexOutOfRangeException("Joint measurement set creation failed: joints and ranges have different length.");
    }

    protected JointMeasurements(JointMeasurements<T, TAngular, TLinear> clonee) : this(clonee.JointTypes, clonee.Values, clonee.Minimum, clonee.Maximum) { }

    protected JointMeasurements(Mechanism mechanism, TAngular revolute, TLinear prismatic) : 
      this(mechanism.ActiveJoints.Select(j => j.Type).ToArray(), revolute, prismatic) { }

    /// <summary>
    /// The cast to T fails with an invalid cast if an element is not a T, and the length is checked
    /// only after construction against the mechanism's active joints.
    /// </summary>
    protected JointMeasurements(Mechanism mechanism, IEnumerable<IMeasurement> values) : 
      this(values.Cast<T>().ToList())
    {
      if (Values.Length != mechanism.ActiveJoints.Count)
        throw new IndexOutOfRangeException("positions");
    }

    /// <summary>
    /// The values are converted to system units and clamped to the joint ranges by the chained
    /// constructor; the loop then requires an IAngle on revolute joints and an ILength on prismatic
    /// joints, enumerating values a second time.
    /// </summary>
    protected JointMeasurements(Mechanism mechanism, IEnumerable<IUnitizedValue> values) : 
      this(mechanism.ActiveJoints, values.Select(v => v.InSystemUnits()).ToArray())
    {
      int index = 0;
      if (Values.Length != mechanism.ActiveJoints.Count)
        throw new IndexOutOfRangeException("positions");

      foreach (var value in values)
      {
        var joint = mechanism.ActiveJoints[index];
        if ((joint.Type == JointType.Revolute && !(value is IAngle)) || (joint.Type == JointType.Prismatic && !(value is ILength)))
          throw new ArgumentInvalidAlert("Joint measurement set construction failed.", $"measurement type on joint {index}");
        index++;
      }
    }

    #endregion

    #region Properties

    [DataMember()]
    public int Count { get; protected set; }

    [DataMember()]
    public JointType[] JointTypes { get; protected set; }

    [DataMember()]
    public double[] Minimum { get; protected set; }

    [DataMember()]
    public double[] Maximum { get; protected set; }

    [DataMember()]
    public double[] Values { get; protected set; }

    #endregion

    #region Methods

    /// <summary>
    /// Each value is pulled to the nearest bound, e.g. with range -90..90 a value of 120 becomes 90
    /// and -100 becomes -90; if min exceeds max, the below-min test wins.
    /// </summary>
    public void Clamp()
    {
      var index = 0;
      double val, min, max;

      for (; index < Count; index++)
      {
        val = Values[index];
        min = Minimum[index];
        max = Maximum[index];

        if (val < min) val = min;        
        else if (val > max) val = max;
        Values[index] = val;
      }
    }

    /// <summary>
    /// The absolute difference keeps lengths positive for reversed ranges, e.g. min 10 and max -20
    /// give 30.
    /// </summary>
    public double[] GetRangeLengths()
    {
      if (Minimum == null || Maximum == null) throw new ArgumentNullException("Ranges are not set");
      double[] lengths = new double[Count];
      for (int i = 0; i < Count; i++)
        lengths[i] = Math.Abs(Maximum[i] - Minimum[i]);
      return lengths;
    }

    /// <summary>
    /// All bounds are replaced before clamping, so each value is checked against its new range;
    /// with clamp false, values may lie outside it.
    /// </summary>
    public void SetRanges(IInterval[] ranges, bool clamp = true)
    {
      int index = 0;
      double min, max;

      if (ranges.Length != Count)
        throw new IndexOutOfRangeException("ranges");

      for (; index < ranges.Length; index++)
      {
        var range = ranges[index];
        min = range.Min.Value;
        max = range.Max.Value;
        Minimum[index] = min;
        Maximum[index] = max;
      }

      if (clamp)
        Clamp();
    }

    public void SetToMin()
    {
      int index = 0;

      if (Minimum == null) throw new ArgumentNullException("Minimum");

      for (; index < Values.Length; index++)
        Values[index] = Minimum[index];
    }

    public void SetToMax()
    {
      int index = 0;

      if (Maximum == null) throw new ArgumentNullException("Maximum");

      for (; index < Values.Length; index++)
        Values[index] = Maximum[index];
    }

    /// <summary>
    /// Only the upper bound of index is checked here, and a negative index fails at the array
    /// access instead. Neither the value nor any new bounds are clamped.
    /// </summary>
    public void SetValue(int index, double value, double? min = null, double? max = null)
    {
      if(index > Count - 1) throw new IndexOutOfRangeException("index");
      Values[index] = value;
      if (min.HasValue) Minimum[index] = min.Value;
      if (max.HasValue) Maximum[index] = max.Value;
    }

    /// <summary>
    /// The caller's array is kept by reference, so clamping and later edits change that same array.
    /// </summary>
    public void SetValues(double[] values, bool clamp = true)
    {
      if (values.Length != Count)
        throw new IndexOutOfRangeException("values");
      Values = values;
      if (clamp) Clamp();
    }

    /// <summary>
    /// When either range array is null, the measurement is built from the value alone. Otherwise a
    /// range-carrying instance is made first and ReassignClone puts the value on a copy of it.
    /// </summary>
    public T ToMeasurement(int index)
    {
      T t;

      if (Minimum == null || Maximum == null)
        if (JointTypes[index] == JointType.Revolute) return (T)MeasurementHelpers.FromDouble<TAngular>(Values[index]);
        else return (T)MeasurementHelpers.FromDouble<TLinear>(Values[index]);
      else
      {
        IInterval range;

        if (JointTypes[index] == JointType.Revolute)
        {
          range = MeasurementHelpers.CreateRange<TAngular>(Minimum[index], Maximum[index]);
          t = new TAngular() { Range = range };
        }
        else
        {
          range = MeasurementHelpers.CreateRange<TLinear>(Minimum[index], Maximum[index]);
          t = new TLinear() { Range = range };
        }
      };
      return (T)t.ReassignClone(Values[index]);
    }

    public T[] ToMeasurements()
    {
      int index = 0;
      var measurements = new T[Count];
      for (; index < Count; index++)
        measurements[index] = ToMeasurement(index);

      return measurements;
    }

    /// <summary>
    /// Returns the smallest value-to-maximum ratio in percent, starting from 100 so the result
    /// never exceeds 100; e.g. values {45, 10} with maxima {90, 100} give min(50, 10) = 10.
    /// </summary>
    public double GetLimitingPercentage()
    {
      int joint = 0;
      double percentage = 100; 
      for (; joint < Count; joint++)
      {
        var pos = Values[joint];
        var max = Maximum[joint];
        var current = pos / max * 100;
        if (current < percentage) percentage = current;
      }
      return percentage;
    }

    /// <summary>
    /// Only values are interpolated, joint by joint between from and to; ranges keep their current
    /// bounds, and clamping is off by default.
    /// </summary>
    public void InterpolateValues(double parameter, JointMeasurements<T, TAngular, TLinear> from, JointMeasurements<T, TAngular, TLinear> to, bool clamp = false)
    {
      if (from.Count != Count) throw new ArgumentInvalidAlert("Cannot interpolate joint measurements with unequal item counts.", "from");
      if (to.Count != Count) throw new ArgumentInvalidAlert("Cannot interpolate joint measurements with unequal item counts.", "to");

      var index = 0;
      for (; index < Count; index++) Values[index] = Numerics.Helpers.Interpolate(parameter, from.Values[index], to.Values[index]);

      if (clamp) Clamp();
    }

    /// <summary>
    /// Uses MathNet's AlmostEqual against zero; with includeRanges, every minimum and maximum must
    /// also be near zero for a true result.
    /// </summary>
    public bool IsZeroed(bool includeRanges = true)
    {
      var index = 0;
      for (; index < Values.Length; index++)
      {
        if (!Precision.AlmostEqual(0, Values[index])) return false;
        if (includeRanges) if (!Precision.AlmostEqual(0, Minimum[index])) return false;
        if (includeRanges) if (!Precision.AlmostEqual(0, Maximum[index])) return false;
      }
      return true;
    }

    public void RebuildAsDefault()
    {
      IJointMeasurement measurement;
      for (int i = 0; i < Values.Length; i++)
      {
        // Any joint type other than revolute takes the prismatic default.
        measurement = JointTypes[i] == JointType.Revolute ? RevoluteJointDefault : PrismaticJointDefault;
        // Without a configured default the joint keeps its current value and range.
        if (measurement == null) continue;
        Minimum[i] = measurement.Range.Min.Value;
        Maximum[i] = measurement.Range.Max.Value;
        Values[i] = measurement.Value.Value;
      }
    }

    public override string ToString()
    {
      // Only values are listed, comma separated; ranges and joint types are left out.
      return string.Join(", ", Values);
    }

    public override bool Equals(object obj)
    {
      return Equals(obj as JointMeasurements<T, TAngular, TLinear>);
    }

    /// <summary>
    /// Checks run in order: count, then exact joint types, then values, minimums and maximums, each
    /// within a per-joint tolerance.
    /// </summary>
    public bool Equals(JointMeasurements<T, TAngular, TLinear> other)
    {
      if (other is null) return false;
      if (ReferenceEquals(this, other)) return true;
      if (other.Count != Count) return false;
      if (!JointTypes.SequenceEqual(other.JointTypes)) return false;
      if (!CompareSet(Values, other.Values, JointTypes, LinearTolerance, AngularTolerance)) return false;
      if (!CompareSet(Minimum, other.Minimum, JointTypes, LinearTolerance, AngularTolerance)) return false;
      return CompareSet(Maximum, other.Maximum, JointTypes, LinearTolerance, AngularTolerance);

      bool CompareSet(double[] first, double[] second, JointType[] jointTypes, double linearTolerance = 1e-6, double angularTolerance = 1e-6)
      {
        double tolerance;
        JointType type;

        // Two null arrays count as equal, but a non-null first array with a null second would
        // throw at the length check.
        if (first is null) return second is null;
        if (first.Length != second.Length) return false;
        for (int i = 0; i < first.Length; i++)
        {
          type = jointTypes[i];
          // Joint types that are neither prismatic nor revolute fall back to
          // Absolute.DefaultEpsilon.
          if (type == JointType.Prismatic) tolerance = linearTolerance;
          else if (type == JointType.Revolute) tolerance = angularTolerance;
          else tolerance = Absolute.DefaultEpsilon;
          // A difference equal to the tolerance still counts as equal, e.g. with 1e-6 the values
          // 0.5 and 0.5000005 differ by 5e-7 and match.
          if (tolerance < Math.Abs(first[i] - second[i])) return false;
        }

        return true;
      }
    }

    #endregion
  }
}
