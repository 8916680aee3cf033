using System;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;

using MathNet.Numerics;
using Newtonsoft.Json;

using RENDALOR.Alerts;
using RENDALOR.Units.Absolute;


namespace RENDALOR.Units.Speed;

///////////////////////////////////////////////////////////////////////////
//
// RadiansPerSecond: An immutable container struct representing a double value as radians/second.
//
[DataContract]
public struct rad_s: IComparable, IUnitizedValue, IAngularSpeed,
                             IEquatable<IAngularSpeed>, IComparable<IAngularSpeed>,
                             IEquatable<RadiansPerSecond>, IComparable<RadiansPerSecond>
{
   #region Construction

   /// <summary>
   /// The only stored state, in rad/s. A default instance holds 0 rad/s, and the arithmetic methods
   /// and operators return new instances instead of changing this field.
   /// </summary>
   private double _value;

   /// <summary>
   /// Parameter constructor specifying a value in '<see cref="double"/>' units.
   /// </summary>
   /// <param name="value">A valid angular speed value in rad/s.</param>
   [JsonConstructor]
   public rad_s(double value)
   {
      // Json.NET deserializes through this constructor, matching the value parameter to the
      // serialized Value member by name.
      _value = value;
  }

  /// <summary>
  /// Parameter constructor specifying another <see cref="IAngularSpeed"/> instance.
  /// </summary>
  /// <param name="measurement">A valid <see cref="IAngularSpeed"/> units based measurment
  /// converted to rad/s.</param>
  public rad_s(IAngularSpeed measurement)
   {
      // Other units arrive through their rad/s system value, so 180 °/s becomes π ≈ 3.1416 rad/s.
      // A null measurement throws NullReferenceException.
      _value = ConvertFromSystemUnit(measurement.InSystemUnits());
  }

   /// <summary>
   /// Shares typeof(IAngularSpeed) with DegreesPerSecond, so a category check treats both as one
   /// kind of unit.
   /// </summary>
   private static readonly Type _categroyType = typeof(IAngularSpeed);
   #endregion

   #region Properties

   /// <summary>
   /// Accessor of the '<see cref="double"/>' value in rad/s.
   /// </summary>
   [DataMember]
   public double Value
   {
      // Marked readonly so reading Value from a readonly field or an in parameter needs no
      // defensive copy of the struct.
      readonly get => _value;
      // Private, so outside code can only get another value by building a new instance. The
      // DataMember attribute still lets DataContract serialization assign it.
      private set => _value = value;
   }

   /// <summary>
   /// The unit suffix '<see cref="string.Format(string, object[])">rad/s</see>'.
   /// </summary>
   public static string Suffix => "rad/s";

   /// <summary>
   /// Explicit <see cref="IUnitizedValue"/> interface implementation.
   /// </summary>
   string IUnitizedValue.Suffix => Suffix;

   /// <summary>
   /// Property reflecting valid internal <see cref="double"/> '<see cref="Value"/>'
   /// independent of range limits.
   /// </summary>
   public bool IsValid => !double.IsNaN(Value);

   /// <summary>
   /// Accessor of the unit category '<see cref="System.Type"/>' of this object.
   /// </summary>
   public Type CategoryType => _categroyType;
   #endregion

   #region Methods

   /// <summary>
   /// Converts a value stated in rad/s
   /// to system units expressed in <see cref="double"/> radians/second; both units are the same.
   /// </summary>
   /// <param name="value">A valid value in rad/s</param>
   /// <returns>The same value in system units.</returns>
   public static double ConvertToSystemUnit(double value) => value;

   /// <summary>
   /// Converts a value in system units expressed in <see cref="double"/> radians/second
   /// to rad/s; both units are the same.
   /// </summary>
   ///
   /// <param name="value">A valid value in system units of <see cref="double"/> radians/second</param>
   /// <returns>The same <see cref="double"/> value.</returns>
   public static double ConvertFromSystemUnit(double value) => value;

   /// <summary>
   /// Converts a value in rad/s to system units of radians/s.
   /// </summary>
   /// <param name="value">A valid value in rad/s</param>
   /// <returns>A valid representative value in system units.</returns>
   public double ConvertToSystemUnitFromInstance(double value) => ConvertToSystemUnit(value);

   /// <summary>
   /// Converts a valid value in internal system units to rad/s.
   /// </summary>
   /// <param name="value">A valid value in system units of double</param>
   /// <returns>A valid '<see cref="double"/>' rad/s representative value.</returns>
   public double ConvertFromSystemUnitFromInstance(double value) => ConvertFromSystemUnit(value);

   #endregion

   #region Operators

   /// <summary>
   /// Implicit cast operator from a '<see cref="double"/>' to the
   /// '<see cref="RadiansPerSecond"/>' data type.
   /// </summary>
   /// <param name="number">Number based angular speed type in rad/s.</param>
   public static implicit operator RadiansPerSecond(double number) => new RadiansPerSecond(number);

   /// <summary>
   /// Explicit cast operator from '<see cref="RadiansPerSecond"/>' to '<see cref="DegreesPerSecond"/>'.
   /// </summary>
   /// <param name="measurement">A valid '<see cref="RadiansPerSecond"/>' units based measurement value.</param>
   /// <returns>A new valid <see cref="DegreesPerSecond"/> instance representative of the double value with units
   /// converted to double degrees/second.</returns>
   public static explicit operator DegreesPerSecond(RadiansPerSecond measurement) => new DegreesPerSecond(
      DegreesPerSecond.ConvertFromSystemUnit(measurement.InSystemUnits()));

   /// <summary>
   /// Explicit cast operator from '<see cref="RadiansPerSecond"/>' to '<see cref="rot_s"/>'.
   /// </summary>
   /// <param name="measurement">A valid '<see cref="RadiansPerSecond"/>' units based measurement value.</param>
   /// <returns>A new valid <see cref="rot_s"/> instance representative of the double value with
   /// units converted to double revs/second.</returns>
   public static explicit operator rot_s(RadiansPerSecond measurement) => new rot_s(
      rot_s.ConvertFromSystemUnit(measurement.InSystemUnits()));

   /// <summary>
   /// Explicit cast operator from '<see cref="RadiansPerSecond"/>' to '<see cref="deg_min"/>'.
   /// </summary>
   /// <param name="measurement">A valid '<see cref="RadiansPerSecond"/>' units based measurement value.</param>
   /// <returns>A new valid <see cref="deg_min"/> instance representative of the double value with
   /// units converted to double degrees/minute.</returns>
   public static explicit operator deg_min(RadiansPerSecond measurement) => new deg_min(
      deg_min.ConvertFromSystemUnit(measurement.InSystemUnits()));

   /// <summary>
   /// Explicit cast operator from '<see cref="RadiansPerSecond"/>' to '<see cref="rad_min"/>'.
   /// </summary>
   /// <param name="measurement">A valid '<see cref="RadiansPerSecond"/>' units based measurement value.</param>
   /// <returns>A new valid <see cref="rad_min"/> instance representative of the double value with
   /// units converted to double radians/minute.</returns>
   public static explicit operator rad_min(RadiansPerSecond measurement) => new rad_min(
      rad_min.ConvertFromSystemUnit(measurement.InSystemUnits()));

   /// <summary>
   /// Explicit cast operator from '<see cref="RadiansPerSecond"/>' to '<see cref="rot_min"/>'.
   /// </summary>
   /// <param name="measurement">A valid '<see cref="RadiansPerSecond"/>' units based measurement value.</param>
   /// <returns>A new valid <see cref="rot_min"/> instance representative of the double value with
   /// units converted to double revs/minute.</returns>
   public static explicit operator rot_min(RadiansPerSecond measurement) => new rot_min(
      rot_min.ConvertFromSystemUnit(measurement.InSystemUnits()));

   /// <summary>
   /// Unary plus operator.
   /// </summary>
   /// <param name="object1">The object to apply the operator to.</param>
   /// <returns>A valid <see cref="RadiansPerSecond"/> angular speed value as <paramref name="object1"/></returns>
   public static RadiansPerSecond operator +(RadiansPerSecond object1) => object1;

   /// <summary>
   /// Unary negation operator.
   /// </summary>
   /// <param name="object1">The object to apply the operator to.</param>
   /// <returns>The negated <paramref name="object1"/> as a <see cref="RadiansPerSecond"/>.</returns>
   public static RadiansPerSecond operator -(RadiansPerSecond object1) => new RadiansPerSecond(-object1.Value);

   /// <summary>
   /// Binary operator for adding angular speed '<see cref="RadiansPerSecond"/>' values.
   /// </summary>
   /// <param name="object1">The first angular speed to be added.</param>
   /// <param name="object2">The second angular speed to be added.</param>
   /// <returns>A new valid <see cref="RadiansPerSecond"/> specifying the sum.</returns>
   public static RadiansPerSecond operator +(RadiansPerSecond object1, RadiansPerSecond object2) => new RadiansPerSecond(object1.Value + object2.Value);

   /// <summary>
   /// Overload binary operator for subtracting angular speed '<see cref="RadiansPerSecond"/>' values.
   /// </summary>
   /// <param name="object1">The '<see cref="RadiansPerSecond"/>' angular speed value as the minuend.</param>
   /// <param name="object2">The '<see cref="RadiansPerSecond"/>' angular speed value as the subtrahend.</param>
   /// <returns>A new valid <see cref="RadiansPerSecond"/> radian scalar value specifying the difference between
   /// <paramref name="object1"/> and <paramref name="object2"/>.</returns>
   public static RadiansPerSecond operator -(RadiansPerSecond object1, RadiansPerSecond object2) => new RadiansPerSecond(object1.Value - object2.Value);

   /// <summary>
   /// Overload binary operator for the multiplication by '<see cref="double"/>' values.
   /// </summary>
   /// <param name="object1">The '<see cref="RadiansPerSecond"/>' angular speed.</param>
   /// <param name="object2">The '<see cref="double"/>' multiplicand.</param>
   /// <returns>A new valid <see cref="RadiansPerSecond"/> radian scalar value specifying <paramref name="object1"/>
   /// multiplied by <paramref name="object2"/>.</returns>
   public static RadiansPerSecond operator *(RadiansPerSecond object1, double object2) => new RadiansPerSecond(object1.Value * object2);

   /// <summary>
   /// Overload binary operator for the division by '<see cref="double"/>' values.
   /// </summary>
   /// <param name="object1">The '<see cref="RadiansPerSecond"/>' angular speed dividend.</param>
   /// <param name="object2">The '<see cref="double"/>' divisor.</param>
   /// <returns>A new valid <see cref="RadiansPerSecond"/> radian scalar value specifying <paramref name="object1"/>
   /// divided by <paramref name="object2"/>.</returns>
   public static RadiansPerSecond operator /(RadiansPerSecond object1, double object2) => new RadiansPerSecond(object1.Value / object2);

   /// <summary>
   /// Angular speed value equality testing override method.
   /// Compares with any <see cref="IAngularSpeed"/> referenced to the same system units.
   /// </summary>
   /// <param name="obj">The object to be compared with this angular speed.</param>
   /// <returns><see langword="true"/> if <paramref name="obj"/> is an <see cref="IAngularSpeed"/>
   /// whose value compares equal to the value of '<see langword="this"/>' angular speed.</returns>
   public override bool Equals(object obj)
   {
      // Accepts any boxed IAngularSpeed, so a boxed DegreesPerSecond of 180 equals π rad/s within
      // the tolerance. Null and objects of other types give false instead of throwing.
      if (obj != null)
      {
         var speed = obj as IAngularSpeed;
         return (speed != null) ? Equals(speed) : false;
      }

      return false;
   }

   /// <summary>
   /// Support method providing computation of a hash code for the angular speed as an <see langword="int"/>.
   /// </summary>
   /// <returns>A valid <see langword="int"/> root hash for the angular speed value in the
   /// current units.</returns>
   public override int GetHashCode() => Value.GetHashCode();

   //
   // Binary comparison operators
   public static bool operator ==(RadiansPerSecond object1, RadiansPerSecond object2) =>
      Precision.AlmostEqual(object1.Value, object2.Value, AngularSpeed.DefaultEpsilon);

   /// <summary>
   /// Negates the tolerant ==. The ordering operators below compare raw values, so two values
   /// closer than AngularSpeed.DefaultEpsilon can be both == and &lt;.
   /// </summary>
   public static bool operator !=(RadiansPerSecond object1, RadiansPerSecond object2) => !(object1 == object2);

   public static bool operator >(RadiansPerSecond object1, RadiansPerSecond object2) => object1.Value > object2.Value;

   /// <summary>
   /// A raw comparison without the tolerance band that GreaterThanOrEqual adds. For nearly equal
   /// values the operator and the method can differ.
   /// </summary>
   public static bool operator >=(RadiansPerSecond object1, RadiansPerSecond object2) => object1.Value >= object2.Value;

   public static bool operator <(RadiansPerSecond object1, RadiansPerSecond object2) => object1.Value < object2.Value;

   /// <summary>
   /// A raw comparison without the tolerance band that LessThanOrEqual adds, so it can differ from
   /// that method for nearly equal values.
   /// </summary>
   public static bool operator <=(RadiansPerSecond object1, RadiansPerSecond object2) => object1.Value <= object2.Value;
   #endregion

   //
   // Instance and type conversion methods
   public double InSystemUnits() => ConvertToSystemUnit(Value);
   /// <summary>
   /// Ignores the current value and wraps newValue, read as rad/s. The arithmetic methods rely on
   /// this to keep their results in rad/s.
   /// </summary>
   public RadiansPerSecond ReassignClone(double newValue) => new RadiansPerSecond(newValue);
   public RadiansPerSecond Clone() => new RadiansPerSecond(Value);
   /// <summary>
   /// Interface callers receive a boxed RadiansPerSecond.
   /// </summary>
   IUnitizedValue IUnitizedValue.ReassignClone(double newValue) => ReassignClone(newValue);
   IUnitizedValue IUnitizedValue.Clone() => Clone();

   /// <summary>
   /// Override of the default <see cref="object.ToString()"/> method providing an
   /// invariant culture formatting as a '<see cref="double"/>' value followed by the
   /// units suffix.
   /// </summary>
   ///
   ///<returns>
   /// A valid '<see cref="double"/>' value in invariant culture format
   /// with the units suffix.
   /// </returns>
   public override string ToString() => Value.ToString(CultureInfo.InvariantCulture) + " " + Suffix;

   /// <summary>
   /// Overload of the '<see cref="ToString()"/>' method providing a formatting as a
   /// '<see cref="double"/>' value with up to '<paramref name="decimalPlaces"/>' decimal places
   /// followed by the units suffix.
   /// </summary>
   ///
   /// <param name="decimalPlaces">The number of decimal places to be included appended to the "#0.".</param>
   ///
   ///<returns>
   /// A valid '<see cref="string"/>' value with format as defined by "#0." and the decimal places.
   /// </returns>
   public string ToString(int decimalPlaces)
   {
      // Decimals are optional. A count of 3 gives "#0.###", so 3.14159 prints as "3.142". Zero or
      // a negative count gives "#0", so the same value prints as "3".
      var format = decimalPlaces > 0 ? "#0." + new string('#', decimalPlaces) : "#0";
      // Uses the current culture, unlike ToString(), so the decimal separator may be a comma and
      // the text may not parse back under the invariant culture.
      return $"{Value.ToString(format)} {Suffix}";
   }

   //
   // IUnitizedValue interface implementation methods
   IUnitizedValue IUnitizedValue.Add(IUnitizedValue addend)
   {
      // Tested before IAbsolute, so a type implementing both interfaces is converted. Conversion
      // to and from rad/s is the identity here, so 1 rad/s plus 90 °/s gives 1 + 1.5708 = 2.5708
      // rad/s.
      if (addend is IAngularSpeed)
         return ReassignClone(ConvertFromSystemUnit(InSystemUnits() + addend.InSystemUnits()));
      // A unitless value is added as it is and read as rad/s.
      if (addend is IAbsolute)
         return ReassignClone(Value + addend.Value);

      // Any other unit ends here. A null addend also ends here, because both type tests are false
      // for null.
      throw new ArgumentInvalidAlert("Incompatible units.",
                                     $"{addend} cannot be added to {this}.");
   }

   /// <summary>
   /// Same order and rules as Add. Angular speeds enter as their rad/s value, unitless values are
   /// read as rad/s, and anything else, including null, throws.
   /// </summary>
   IUnitizedValue IUnitizedValue.Subtract(IUnitizedValue subtrahend)
   {
      if (subtrahend is IAngularSpeed)
         return ReassignClone(ConvertFromSystemUnit(InSystemUnits() - subtrahend.InSystemUnits()));
      if (subtrahend is IAbsolute)
         return ReassignClone(Value - subtrahend.Value);

      throw new ArgumentInvalidAlert("Incompatible units.",
                                     $"{subtrahend} cannot be subtracted from {this}.");
   }

   IUnitizedValue IUnitizedValue.Multiply(double multiplier) => Multiply(multiplier);
   IUnitizedValue IUnitizedValue.Divide(double divisor) => Divide(divisor);

   //
   // Methods operating on physical dimension units
   /// <summary>
   /// Adds the <paramref name="addend"/> to this <see cref="RadiansPerSecond"/> and
   /// returns a <see cref="RadiansPerSecond"/> unit sum in current units.
   /// </summary>
   /// <param name="addend">The <see cref="RadiansPerSecond"/> to add to this <see cref="RadiansPerSecond"/>.</param>
   /// <returns>A new valid <see cref="RadiansPerSecond"/>.</returns>
   public RadiansPerSecond Add(RadiansPerSecond addend)
      => ReassignClone(Value + addend.Value);

   /// <summary>
   /// Subtracts the <paramref name="subtrahend"/> from this <see cref="RadiansPerSecond"/> and
   /// returns a <see cref="RadiansPerSecond"/> unit difference in current units.
   /// </summary>
   /// <param name="subtrahend">The <see cref="RadiansPerSecond"/> to subtract from this <see cref="RadiansPerSecond"/>.</param>
   /// <returns>A new valid <see cref="RadiansPerSecond"/>.</returns>
   public RadiansPerSecond Subtract(RadiansPerSecond subtrahend)
      => ReassignClone(Value - subtrahend.Value);

   public RadiansPerSecond Multiply(double multiplier) => ReassignClone(Value * multiplier);

   /// <summary>
   /// A zero divisor gives infinity without an exception, or NaN for 0 / 0. Only NaN makes IsValid
   /// false.
   /// </summary>
   public RadiansPerSecond Divide(double divisor) => ReassignClone(Value / divisor);

   //
   // Evaluation operators
   //
   // Value comparisons, equality and mathematical operators
   //
   // Arithmetic operators use epsilon comparison equality.
   public bool Equals(double testValue) =>
      Precision.AlmostEqual(Value, testValue, AngularSpeed.DefaultEpsilon);

   /// <summary>
   /// The exact negation of the tolerant Equals, so values closer than AngularSpeed.DefaultEpsilon
   /// are never NotEqual.
   /// </summary>
   public bool NotEqual(double testValue) => !Equals(testValue);

   /// <summary>
   /// A strict raw comparison with no tolerance, so a value just below testValue is both LessThan
   /// and Equals. Only the OrEqual forms add the tolerance band.
   /// </summary>
   public bool LessThan(double testValue) => Value < testValue;

   /// <summary>
   /// Less than or equals operator for angular speeds with the 'double' type.
   /// </summary>
   /// <param name="testValue">The speed scalar to be tested as less than or equal to this </param>
   /// <returns><see langword="true"/> if the unit scalar value in the same units is
   /// less than or equal to the scalar '<paramref name="testValue"/>' value.</returns>
   public bool LessThanOrEqual(double testValue) => LessThan(testValue) || Equals(testValue);

   /// <summary>
   /// A strict raw comparison, as in LessThan.
   /// </summary>
   public bool GreaterThan(double testValue) => Value > testValue;

   /// <summary>
   /// Greater than or equal to operator for angular speeds with the 'double' type.
   /// </summary>
   /// <param name="testValue">The speed scalar to be tested as greater than or equal to the this speed </param>
   /// <returns><see langword="true"/> if the unit scalar value in the same units is
   /// greater than or equal to the scalar '<paramref name="testValue"/>' value.</returns>
   public bool GreaterThanOrEqual(double testValue) => GreaterThan(testValue) || Equals(testValue);

   //
   // IEquatable overloaded operators.
   public bool Equals(RadiansPerSecond testValue) => Equals(testValue.Value);

   public bool NotEqual(RadiansPerSecond testValue) => !Equals(testValue);

   public bool LessThan(RadiansPerSecond testValue) => LessThan(testValue.Value);

   public bool LessThanOrEqual(RadiansPerSecond testValue) => LessThanOrEqual(testValue.Value);

   public bool GreaterThan(RadiansPerSecond testValue) => GreaterThan(testValue.Value);

   public bool GreaterThanOrEqual(RadiansPerSecond testValue) => GreaterThanOrEqual(testValue.Value);

   /// <summary>
   /// The tolerance applies to rad/s values here. DegreesPerSecond applies the same
   /// AngularSpeed.DefaultEpsilon to °/s values, so the band here is about 57.3 times wider in
   /// physical speed.
   /// </summary>
   public bool Equals(IAngularSpeed value) => Equals(ConvertFromSystemUnit(value.InSystemUnits()));
   /// <summary>
   /// The cast throws InvalidCastException for a unitized value that is not an angular speed, and a
   /// null value throws NullReferenceException. The same holds for the IUnitizedValue comparisons
   /// below.
   /// </summary>
   public bool Equals(IUnitizedValue value) => Equals((RadiansPerSecond)ConvertFromSystemUnit(((IAngularSpeed)value).InSystemUnits()));
   public bool NotEqual(IUnitizedValue value) => !Equals((RadiansPerSecond)ConvertFromSystemUnit(((IAngularSpeed)value).InSystemUnits()));

   public bool LessThan(IUnitizedValue value) => LessThan((RadiansPerSecond)ConvertFromSystemUnit(((IAngularSpeed)value).InSystemUnits()));

   public bool LessThanOrEqual(IUnitizedValue value) =>
      LessThanOrEqual((RadiansPerSecond)ConvertFromSystemUnit(((IAngularSpeed)value).InSystemUnits()));

   public bool GreaterThan(IUnitizedValue value) => GreaterThan((RadiansPerSecond)ConvertFromSystemUnit(((IAngularSpeed)value).InSystemUnits()));

   public bool GreaterThanOrEqual(IUnitizedValue value) =>
      GreaterThanOrEqual((RadiansPerSecond)ConvertFromSystemUnit(((IAngularSpeed)value).InSystemUnits()));

   /// <summary>
   /// The cast happens before comparing. A non-speed object throws InvalidCastException, and null
   /// throws NullReferenceException rather than sorting first.
   /// </summary>
   public int CompareTo(object other) => CompareTo((IAngularSpeed)other);

   /// <summary>
   /// Boxed and compared through IAngularSpeed, so ordering matches the comparison against any
   /// other speed unit.
   /// </summary>
   public int CompareTo(RadiansPerSecond other) => CompareTo((IAngularSpeed)other);

   /// <summary>
   /// Returns 0 when both rad/s values lie within AngularSpeed.DefaultEpsilon of each other.
   /// Otherwise it returns a negative or positive result by raw order.
   /// </summary>
   public int CompareTo(IAngularSpeed other) =>
      Precision.CompareTo(InSystemUnits(), other.InSystemUnits(), AngularSpeed.DefaultEpsilon);
}
