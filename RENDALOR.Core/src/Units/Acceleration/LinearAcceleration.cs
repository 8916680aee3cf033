/*
 * Wraps a metres-per-second-squared value as a measurement with an optional range and a tolerance
 * interval, and adds comparison helpers that allow for floating-point noise. The static helpers
 * compare raw doubles or unit values: two values count as equal when their difference is under a
 * fixed epsilon or a caller-given threshold, and NaN equals only NaN. Instance operators against a
 * bare unit value use the tolerance interval for equality but plain system-unit comparison for
 * strict ordering. Arithmetic operators clone the measurement, which keeps its range and
 * tolerance, and replace only its value, while implicit conversions turn the listed unit types
 * into this measurement through MeterPerSecondSquared.
 */
using System;
using System.Runtime.Serialization;

using RENDALOR;


namespace RENDALOR.Units.Acceleration
{
  [DataContract]
  public class LinearAcceleration
    : Measurement<MeterPerSecondSquared, LinearAcceleration>
    , IJointAcceleration
  {
    /// <summary>
    /// Absolute threshold in system units used by the static comparison overloads that take no
    /// tolerance argument.
    /// </summary>
    public static readonly double DefaultEpsilon = 1e-6;
    /// <summary>
    /// Square of DefaultEpsilon, 1e-12.
    /// </summary>
    public static readonly double DefaultEpsilonSquared = DefaultEpsilon * DefaultEpsilon;
    /// <summary>
    /// Symmetric interval from -1e-6 to 1e-6 around zero, built from DefaultEpsilon.
    /// </summary>
    public static readonly UnitizedInterval<MeterPerSecondSquared> EpsilonTolerance = new UnitizedInterval<MeterPerSecondSquared>(new MeterPerSecondSquared(-DefaultEpsilon), new MeterPerSecondSquared(DefaultEpsilon));

    public LinearAcceleration()
      : this(new MeterPerSecondSquared())
    {
    }

    /// <summary>
    /// Reads the source in system units, so any ILinearAcceleration implementation is accepted
    /// whatever unit it holds internally.
    /// </summary>
    public LinearAcceleration(ILinearAcceleration value)
      : this(new MeterPerSecondSquared(value.InSystemUnits()))
    {
    }

    public LinearAcceleration(MeterPerSecondSquared value)
      : base(value)
    {
    }

    public LinearAcceleration(MeterPerSecondSquared value, MeterPerSecondSquared min, MeterPerSecondSquared max)
      : base(value, min, max)
    {
    }

    protected LinearAcceleration(LinearAcceleration clonee)
      : base(clonee)
    {
    }

    [DataMember]
    public override UnitizedInterval<MeterPerSecondSquared> Tolerance
    {
      set
      {
        _tolerance = value;
      }
      // Lazily fills in a default the first time the property is read while no tolerance is set. A
      // magnitude t from ToleranceSettings is mirrored into [-t, t], so t = 0.01 gives [-0.01,
      // 0.01]. The result is cached, and setting null makes the next read load the default again.
      get
      {
        if (_tolerance == null)
        {
          var temp = ToleranceSettings.Get<LinearAcceleration, MeterPerSecondSquared>();
          _tolerance = new UnitizedInterval<MeterPerSecondSquared>(new MeterPerSecondSquared(-temp.InSystemUnits()), new MeterPerSecondSquared(temp.InSystemUnits()));
        }

        return _tolerance;
      }
    }

    public override System.Type CompatibilityInterface
    {
      get
      {
        return _compatibilityInterface;
      }
    }

    /// <summary>
    /// Rebuilds the measurement from its value and range bounds. The tolerance comes from the
    /// UnitizedInterval constructor applied to the current Tolerance, and reading it can trigger
    /// the lazy default.
    /// </summary>
    public override LinearAcceleration Clone()
    {
      return new LinearAcceleration(Value, Range.Min, Range.Max)
      {
        Tolerance = new UnitizedInterval<MeterPerSecondSquared>(Tolerance)
      };
    }

    /// <summary>
    /// NaN is handled first because NaN comparisons are always false. Otherwise the check is
    /// strictly below epsilon: Equal(1.0, 1.0000005) is true with a difference of 5e-7, and
    /// Equal(1.0, 1.000002) is false.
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
      else
      {
        return (Math.Abs(a - b) < DefaultEpsilon);
      }
    }

    public static bool NotEqual(double a, double b)
    {
      return !Equal(a, b);
    }

    /// <summary>
    /// Strict order must also clear epsilon, so LessThan(1.0, 1.0000005) is false while
    /// LessThanOrEqual is true through Equal. With NaN, a &lt; b is false, so only
    /// LessThanOrEqual(NaN, NaN) can be true.
    /// </summary>
    public static bool LessThan(double a, double b)
    {
      return (a < b) && NotEqual(a, b);
    }

    public static bool LessThanOrEqual(double a, double b)
    {
      return (LessThan(a, b) || Equal(a, b));
    }

    public static bool GreaterThan(double a, double b)
    {
      return (a > b) && NotEqual(a, b);
    }

    public static bool GreaterThanOrEqual(double a, double b)
    {
      return (GreaterThan(a, b) || Equal(a, b));
    }

    /// <summary>
    /// Same NaN and epsilon rules as the double overloads, applied to the unit's Value.
    /// </summary>
    public static bool Equal(MeterPerSecondSquared a, MeterPerSecondSquared b)
    {
      if (double.IsNaN(a.Value))
      {
        return double.IsNaN(b.Value);
      }
      else if (double.IsNaN(b.Value))
      {
        return false;
      }
      else
      {
        return (Math.Abs(a.Value - b.Value) < DefaultEpsilon);
      }
    }

    public static bool NotEqual(MeterPerSecondSquared a, MeterPerSecondSquared b)
    {
      return !Equal(a, b);
    }

    /// <summary>
    /// Uses the unit type's own &lt; operator, then rejects pairs that lie within epsilon.
    /// </summary>
    public static bool LessThan(MeterPerSecondSquared a, MeterPerSecondSquared b)
    {
      return (a < b) && NotEqual(a, b);
    }

    public static bool LessThanOrEqual(MeterPerSecondSquared a, MeterPerSecondSquared b)
    {
      return (LessThan(a, b) || Equal(a, b));
    }

    public static bool GreaterThan(MeterPerSecondSquared a, MeterPerSecondSquared b)
    {
      return (a > b) && NotEqual(a, b);
    }

    public static bool GreaterThanOrEqual(MeterPerSecondSquared a, MeterPerSecondSquared b)
    {
      return (GreaterThan(a, b) || Equal(a, b));
    }

    /// <summary>
    /// The caller-given threshold replaces DefaultEpsilon. Because the test is strict, a threshold
    /// of zero makes any two non-NaN values unequal, identical ones included.
    /// </summary>
    public static bool Equal(MeterPerSecondSquared a, MeterPerSecondSquared b, double toleranceOverride)
    {
      if (double.IsNaN(a.Value))
      {
        return double.IsNaN(b.Value);
      }
      else if (double.IsNaN(b.Value))
      {
        return false;
      }
      else
      {
        return (Math.Abs(a.Value - b.Value) < toleranceOverride);
      }
    }

    public static bool NotEqual(MeterPerSecondSquared a, MeterPerSecondSquared b, double toleranceOverride)
    {
      return !Equal(a, b, toleranceOverride);
    }

    public static bool LessThan(MeterPerSecondSquared a, MeterPerSecondSquared b, double toleranceOverride)
    {
      return (a < b) && NotEqual(a, b, toleranceOverride);
    }

    public static bool LessThanOrEqual(MeterPerSecondSquared a, MeterPerSecondSquared b, double toleranceOverride)
    {
      return (LessThan(a, b, toleranceOverride) || Equal(a, b, toleranceOverride));
    }

    public static bool GreaterThan(MeterPerSecondSquared a, MeterPerSecondSquared b, double toleranceOverride)
    {
      return (a > b) && NotEqual(a, b, toleranceOverride);
    }

    public static bool GreaterThanOrEqual(MeterPerSecondSquared a, MeterPerSecondSquared b, double toleranceOverride)
    {
      return (GreaterThan(a, b, toleranceOverride) || Equal(a, b, toleranceOverride));
    }

    /// <summary>
    /// Converts the unit tolerance to system units and delegates to the double-threshold overload;
    /// the other unit-tolerance overloads follow the same pattern.
    /// </summary>
    public static bool Equal(MeterPerSecondSquared a, MeterPerSecondSquared b, MeterPerSecondSquared toleranceOverride)
    {
      return Equal(a, b, toleranceOverride.InSystemUnits());
    }

    public static bool NotEqual(MeterPerSecondSquared a, MeterPerSecondSquared b, MeterPerSecondSquared toleranceOverride)
    {
      return NotEqual(a, b, toleranceOverride.InSystemUnits());
    }

    public static bool LessThan(MeterPerSecondSquared a, MeterPerSecondSquared b, MeterPerSecondSquared toleranceOverride)
    {
      return LessThan(a, b, toleranceOverride.InSystemUnits());
    }

    public static bool LessThanOrEqual(MeterPerSecondSquared a, MeterPerSecondSquared b, MeterPerSecondSquared toleranceOverride)
    {
      return LessThanOrEqual(a, b, toleranceOverride.InSystemUnits());
    }

    public static bool GreaterThan(MeterPerSecondSquared a, MeterPerSecondSquared b, MeterPerSecondSquared toleranceOverride)
    {
      return GreaterThan(a, b, toleranceOverride.InSystemUnits());
    }

    public static bool GreaterThanOrEqual(MeterPerSecondSquared a, MeterPerSecondSquared b, MeterPerSecondSquared toleranceOverride)
    {
      return GreaterThanOrEqual(a, b, toleranceOverride.InSystemUnits());
    }

    /// <summary>
    /// Needs an exact value match through the unit's ==, then matching Range and Tolerance. Two
    /// null ranges match through ReferenceEquals, and reading Tolerance on both sides can fill in
    /// lazy defaults before the comparison.
    /// </summary>
    public override bool Equals(LinearAcceleration other)
    {
      if (ReferenceEquals(other, null))
      {
        return false;
      }
      else if (Value == other.Value)
      {
        return (ReferenceEquals(Range, other.Range) || (Range?.Equals(other.Range) ?? false)) &&
          (ReferenceEquals(Tolerance, other.Tolerance) || (Tolerance?.Equals(other.Tolerance) ?? false));
      }
      else
      {
        return false;
      }
    }

    public override bool Equals(object other)
    {
      return Equals(other as LinearAcceleration);
    }

    /// <summary>
    /// Taken from the base class, so it does not read the Range or Tolerance that Equals compares.
    /// </summary>
    public override int GetHashCode()
    {
      return base.GetHashCode();
    }

    /// <summary>
    /// Two nulls are equal, and a null on only one side is unequal.
    /// </summary>
    public static bool operator ==(LinearAcceleration object1, LinearAcceleration object2)
    {
      return
        !ReferenceEquals(object1, null) ? object1.Equals(object2) : ReferenceEquals(object2, null);
    }

    public static bool operator !=(LinearAcceleration object1, LinearAcceleration object2)
    {
      return
        !ReferenceEquals(object1, null) ? !object1.Equals(object2) : !ReferenceEquals(object2, null);
    }

    /// <summary>
    /// Subtracts in system units and asks the tolerance interval whether the difference lies
    /// inside, with both Contains flags true. For example, a value of 2.0, an operand of 2.005 and
    /// a tolerance of [-0.01, 0.01] give a difference of -0.005, so the two compare equal.
    /// </summary>
    public static bool operator ==(LinearAcceleration object1, MeterPerSecondSquared object2)
    {
      if (ReferenceEquals(object1, null)) return false;
      if (object1.Tolerance == null) return object1.Value.Equals(object2);

      return object1.Tolerance.Contains(
        new MeterPerSecondSquared(
          object1.Value.InSystemUnits() - object2.InSystemUnits()),
        true,
        true);
    }

    public static bool operator !=(LinearAcceleration object1, MeterPerSecondSquared object2)
    {
      return !(object1 == object2);
    }

    /// <summary>
    /// Compares raw system units with no tolerance, so in the 2.0 against 2.005 case above, both ==
    /// and &lt; are true.
    /// </summary>
    public static bool operator >(LinearAcceleration object1, MeterPerSecondSquared object2)
    {
      if (ReferenceEquals(object1, null)) return false;

      return object1.Value.InSystemUnits() > object2.InSystemUnits();
    }

    /// <summary>
    /// Tolerance-based equality comes first, so 2.0 &gt;= 2.005 holds when the tolerance is [-0.01,
    /// 0.01].
    /// </summary>
    public static bool operator >=(LinearAcceleration object1, MeterPerSecondSquared object2)
    {
      if (ReferenceEquals(object1, null)) return false;

      return
        (object1 == object2) || (
          object1.Value.InSystemUnits() >= object2.InSystemUnits());
    }

    public static bool operator <(LinearAcceleration object1, MeterPerSecondSquared object2)
    {
      if (ReferenceEquals(object1, null)) return false;

      return object1.Value.InSystemUnits() < object2.InSystemUnits();
    }

    /// <summary>
    /// Mirrors &gt;=: true within tolerance, or when the raw value is not above the operand.
    /// </summary>
    public static bool operator <=(LinearAcceleration object1, MeterPerSecondSquared object2)
    {
      if (ReferenceEquals(object1, null)) return false;

      return (
          object1 == object2) || (
          object1.Value.InSystemUnits() <= object2.InSystemUnits());
    }

    /// <summary>
    /// Cloning keeps the range and tolerance, and only the value is replaced with the system-unit
    /// sum. For example, 1.5 plus 0.5 gives a measurement of 2.0 with the same range.
    /// </summary>
    public static LinearAcceleration operator +(LinearAcceleration object1, MeterPerSecondSquared object2)
    {
      var temp = object1.Clone();

      temp.Value = temp.Value.ReassignClone(
        object1.Value.InSystemUnits() + object2.InSystemUnits());

      return temp;
    }

    public static LinearAcceleration operator -(LinearAcceleration object1, MeterPerSecondSquared object2)
    {
      var temp = object1.Clone();

      temp.Value = temp.Value.ReassignClone(
        object1.Value.InSystemUnits() - object2.InSystemUnits());

      return temp;
    }

    public static LinearAcceleration operator *(LinearAcceleration object1, double object2)
    {
      var temp = object1.Clone();

      temp.Value = temp.Value.ReassignClone(
        object1.Value.InSystemUnits() * object2);

      return temp;
    }

    /// <summary>
    /// The quotient follows double rules, so a zero divisor gives an infinite or NaN value instead
    /// of an exception at this line.
    /// </summary>
    public static LinearAcceleration operator /(LinearAcceleration object1, double object2)
    {
      var temp = object1.Clone();

      temp.Value = temp.Value.ReassignClone(
        object1.Value.InSystemUnits() / object2);

      return temp;
    }

    /// <summary>
    /// Each unit type goes through its explicit cast to MeterPerSecondSquared before wrapping.
    /// </summary>
    public static implicit operator LinearAcceleration(MillimetresPerSecondSquared value)
    {
      return new LinearAcceleration((MeterPerSecondSquared)value);
    }

    public static implicit operator LinearAcceleration(CentimetresPerSecondSquared value)
    {
      return new LinearAcceleration((MeterPerSecondSquared)value);
    }
    public static implicit operator LinearAcceleration(MeterPerSecondSquared value)
    {
      return new LinearAcceleration(value);
    }

    public static implicit operator LinearAcceleration(inch_s2 value)
    {
      return new LinearAcceleration((MeterPerSecondSquared)value);
    }

    public static implicit operator LinearAcceleration(FootPerSecondSquared value)
    {
      return new LinearAcceleration((MeterPerSecondSquared)value);
    }

    /// <summary>
    /// A null measurement becomes a default MeterPerSecondSquared instead of throwing.
    /// </summary>
    public static implicit operator MeterPerSecondSquared(LinearAcceleration measurement)
    {
      return
        !ReferenceEquals(measurement, null) ? measurement.Value : new MeterPerSecondSquared();
    }

    /// <summary>
    /// Interface type returned by CompatibilityInterface.
    /// </summary>
    private static readonly Type _compatibilityInterface = typeof(ILinearAcceleration);
  }
}
