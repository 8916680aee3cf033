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
// DegreesPerSecond: An immutable container struct representing a double value as degrees/second.
//
[DataContract]
public struct deg_s: IComparable, IUnitizedValue, IAngularSpeed,
                             IEquatable<DegreesPerSecond>, IEquatable<IAngularSpeed>,
                             IComparable<DegreesPerSecond>, IComparable<IAngularSpeed>
{
   #region Construction

   /// <summary>
   /// The only stored state, in °/s. A default instance holds 0 °/s, and the arithmetic methods
   /// return new instances instead of changing this field.
   /// </summary>
   private double _value;

   /// <summary>
   /// Parameter constructor specifying a value in '<see cref="double"/>' units.
   /// </summary>
   /// <param name="value">A valid angular speed value in °/s.</param>
   [JsonConstructor]
   public deg_s(double value)
   {
      // Json.NET deserializes through this constructor, matching the value parameter to the
      // serialized Value member by name.
      _value = value;
  }

  /// <summary>
  /// Parameter constructor specifying another <see cref="IAngularSpeed"/> instance.
  /// </summary>
  /// <param name="measurement">A valid <see cref="IAngularSpeed"/> units based measurment
  /// converted to °/s.</param>
  public deg_s(IAngularSpeed measurement)
   {
      // Other units arrive through their rad/s system value, so 1 rad/s becomes 1 / (π/180) ≈
      // 57.2958 °/s. A null measurement throws NullReferenceException.
      _value = ConvertFromSystemUnit(measurement.InSystemUnits());
  }

   /// <summary>
   /// Both speed types report typeof(IAngularSpeed), so a category check treats °/s and rad/s as
   /// one kind of unit.
   /// </summary>
   private static readonly Type _categroyType = typeof(IAngularSpeed);
   #endregion

   #region Properties

   /// <summary>
   /// Accessor of the '<see cref="double"/>' value in °/s.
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
   /// The unit suffix '<see cref="string.Format(string, object[])">°/s</see>'.
   /// </summary>
   public static string Suffix => "°/s";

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
   /// Converts a value stated in °/s
   /// to system units expressed in <see cref="double"/> radians/s based on the
   /// ratio π/180.
   /// </summary>
   /// <param name="value">A valid value in °/s</param>
   /// <returns>A representative valid value in system units of radians/s.</returns>
   public static double ConvertToSystemUnit(double value) => (value * Math.PI / 180.0);

   /// <summary>
   /// Converts a value in system units expressed in <see cref="double"/> radians/s
   /// to °/s based on the ratio π/180.
   /// </summary>
   ///
   /// <param name="value">A valid value in system units of <see cref="double"/> radians/s</param>
   /// <returns>A representative <see cref="double"/> value in °/s.</returns>
   public static double ConvertFromSystemUnit(double value) => (value / (Math.PI / 180.0));

   /// <summary>
   /// Converts a value in °/s to system units of radians/s.
   /// </summary>
   /// <param name="value">A valid value in °/s</param>
   /// <returns>A valid representative value in radians/s.</returns>
   public double ConvertToSystemUnitFromInstance(double value) => ConvertToSystemUnit(value);

   /// <summary>
   /// Converts a valid value in internal system units of radians/s to °/s.
   /// </summary>
   /// <param name="value">A valid value in system units of double</param>
   /// <returns>A valid '<see cref="double"/>' °/s representative value.</returns>
   public double ConvertFromSystemUnitFromInstance(double value) => ConvertFromSystemUnit(value);

   #endregion

   #region Operators

   /// <summary>
   /// Implicit cast operator from a '<see cref="double"/>' to the
   /// '<see cref="DegreesPerSecond"/>' data type.
   /// </summary>
   /// <param name="number">Number based angular speed type in °/s.</param>
   public static implicit operator DegreesPerSecond(double number) => new DegreesPerSecond(number);

   /// <summary>
   /// Explicit cast operator from '<see cref="DegreesPerSecond"/>' to '<see cref="RadiansPerSecond"/>'.
   /// </summary>
   /// <param name="measurement">A valid '<see cref="DegreesPerSecond"/>' units based measurement value.</param>
   /// <returns>A new valid <see cref="RadiansPerSecond"/> instance representative of the double value with units
   /// converted to double radians/second.</returns>
   public static explicit operator RadiansPerSecond(DegreesPerSecond measurement) => new RadiansPerSecond(
      RadiansPerSecond.ConvertFromSystemUnit(measurement.InSystemUnits()));

   /// <summary>
   /// Explicit cast operator from '<see cref="DegreesPerSecond"/>' to '<see cref="rot_s"/>'.
   /// </summary>
   /// <param name="measurement">A valid '<see cref="DegreesPerSecond"/>' units based measurement value.</param>
   /// <returns>A new valid <see cref="rot_s"/> instance representative of the double value with
   /// units converted to double revs/second.</returns>
   public static explicit operator rot_s(DegreesPerSecond measurement) => new rot_s(
      rot_s.ConvertFromSystemUnit(measurement.InSystemUnits()));

   /// <summary>
   /// Explicit cast operator from '<see cref="DegreesPerSecond"/>' to '<see cref="deg_min"/>'.
   /// </summary>
   /// <param name="measurement">A valid '<see cref="DegreesPerSecond"/>' units based measurement value.</param>
   /// <returns>A new valid <see cref="deg_min"/> instance representative of the double value with
   /// units converted to double degrees/minute.</returns>
   public static explicit operator deg_min(DegreesPerSecond measurement) => new deg_min(
      deg_min.ConvertFromSystemUnit(measurement.InSystemUnits()));

   /// <summary>
   /// Explicit cast operator from '<see cref="DegreesPerSecond"/>' to '<see cref="rad_min"/>'.
   /// </summary>
   /// <param name="measurement">A valid '<see cref="DegreesPerSecond"/>' units based measurement value.</param>
   /// <returns>A new valid <see cref="rad_min"/> instance representative of the double value with
   /// units converted to double radians/minute.</returns>
   public static explicit operator rad_min(DegreesPerSecond measurement) => new rad_min(
      rad_min.ConvertFromSystemUnit(measurement.InSystemUnits()));

   /// <summary>
   /// Explicit cast operator from '<see cref="DegreesPerSecond"/>' to '<see cref="rot_min"/>'.
   /// </summary>
   /// <param name="measurement">A valid '<see cref="DegreesPerSecond"/>' units based measurement value.</param>
   /// <returns>A new valid <see cref="rot_min"/> instance representative of the double value with
   /// units converted to double revs/minute.</returns>
   public static explicit operator rot_min(DegreesPerSecond measurement) => new rot_min(
      rot_min.ConvertFromSystemUnit(measurement.InSystemUnits()));

   /// <summary>
   /// Unary plus operator.
   /// </summary>
   /// <param name="object1">The object to apply the operator to.</param>
   /// <returns>A valid <see cref="DegreesPerSecond"/> angular speed value as <paramref name="object1"/></returns>
   public static DegreesPerSecond operator +(DegreesPerSecond object1) => object1;

   /// <summary>
   /// Unary negation operator.
   /// </summary>
   /// <param name="object1">The object to apply the operator to.</param>
   /// <returns>The negated <paramref name="object1"/> as a <see cref="DegreesPerSecond"/>.</returns>
   public static DegreesPerSecond operator -(DegreesPerSecond object1) => new DegreesPerSecond(-object1.Value);

   #endregion

   //
   // Instance and type conversion methods
   public double InSystemUnits() => ConvertToSystemUnit(Value);
   /// <summary>
   /// Ignores the current value and wraps newValue, read as °/s. The arithmetic methods rely on
   /// this to keep their results in °/s.
   /// </summary>
   public DegreesPerSecond ReassignClone(double newValue) => new DegreesPerSecond(newValue);
   public DegreesPerSecond Clone() => new DegreesPerSecond(Value);
   /// <summary>
   /// Interface callers receive a boxed DegreesPerSecond.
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
      // Decimals are optional. A count of 2 gives "#0.##", so 57.29578 prints as "57.3" with the
      // trailing zero dropped. Zero or a negative count gives "#0" and rounds to a whole number.
      var format = decimalPlaces > 0 ? "#0." + new string('#', decimalPlaces) : "#0";
      // Uses the current culture, unlike ToString(), so the decimal separator may be a comma and
      // the text may not parse back under the invariant culture.
      return $"{Value.ToString(format)} {Suffix}";
   }

   //
   // IUnitizedValue interface implementation methods
   IUnitizedValue IUnitizedValue.Add(IUnitizedValue addend)
   {
      // Tested before IAbsolute, so a type implementing both interfaces is converted. The sum is
      // taken in rad/s and turned back into °/s, so 90 °/s plus 1 rad/s gives 90 + 57.2958 =
      // 147.2958 °/s.
      if (addend is IAngularSpeed)
         return ReassignClone(ConvertFromSystemUnit(InSystemUnits() + addend.InSystemUnits()));
      // A unitless value is added as it is and read as °/s.
      if (addend is IAbsolute)
         return ReassignClone(Value + addend.Value);

      // Any other unit ends here. A null addend also ends here, because both type tests are false
      // for null.
      throw new ArgumentInvalidAlert("Incompatible units.",
                                     $"{addend} cannot be added to {this}.");
   }

   /// <summary>
   /// Same order and rules as Add. Angular speeds are converted through rad/s, unitless values are
   /// read as °/s, and anything else, including null, throws.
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
   /// Adds the <paramref name="addend"/> to this <see cref="DegreesPerSecond"/> and
   /// returns a <see cref="DegreesPerSecond"/> unit sum in current units.
   /// </summary>
   /// <param name="addend">The <see cref="DegreesPerSecond"/> to add to this <see cref="DegreesPerSecond"/>.</param>
   /// <returns>A new valid <see cref="DegreesPerSecond"/>.</returns>
   public DegreesPerSecond Add(DegreesPerSecond addend)
      => ReassignClone(Value + addend.Value);

   /// <summary>
   /// Subtracts the <paramref name="subtrahend"/> from this <see cref="DegreesPerSecond"/> and
   /// returns a <see cref="DegreesPerSecond"/> unit difference in current units.
   /// </summary>
   /// <param name="subtrahend">The <see cref="DegreesPerSecond"/> to subtract from this <see cref="DegreesPerSecond"/>.</param>
   /// <returns>A new valid <see cref="DegreesPerSecond"/>.</returns>
   public DegreesPerSecond Subtract(DegreesPerSecond subtrahend)
      => ReassignClone(Value - subtrahend.Value);

   public DegreesPerSecond Multiply(double multiplier) => ReassignClone(Value * multiplier);

   /// <summary>
   /// A zero divisor gives infinity without an exception, or NaN for 0 / 0. Only NaN makes IsValid
   /// false.
   /// </summary>
   public DegreesPerSecond Divide(double divisor) => ReassignClone(Value / divisor);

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
   public bool Equals(DegreesPerSecond testValue) => Equals(testValue.Value);

   public bool NotEqual(DegreesPerSecond testValue) => !Equals(testValue);

   public bool LessThan(DegreesPerSecond testValue) => LessThan(testValue.Value);

   public bool LessThanOrEqual(DegreesPerSecond testValue) => LessThanOrEqual(testValue.Value);

   public bool GreaterThan(DegreesPerSecond testValue) => GreaterThan(testValue.Value);

   public bool GreaterThanOrEqual(DegreesPerSecond testValue) => GreaterThanOrEqual(testValue.Value);

   /// <summary>
   /// Converts the other speed to °/s and applies the tolerance to °/s values. CompareTo applies
   /// the same epsilon to rad/s values, so near the edge Equals and CompareTo == 0 can give
   /// different answers.
   /// </summary>
   public bool Equals(IAngularSpeed value) => Equals(ConvertFromSystemUnit(value.InSystemUnits()));
   /// <summary>
   /// The cast throws InvalidCastException for a unitized value that is not an angular speed, and a
   /// null value throws NullReferenceException. The same holds for the IUnitizedValue comparisons
   /// below.
   /// </summary>
   public bool Equals(IUnitizedValue value) => Equals((DegreesPerSecond)ConvertFromSystemUnit(((IAngularSpeed)value).InSystemUnits()));
   public bool NotEqual(IUnitizedValue value) => !Equals((DegreesPerSecond)ConvertFromSystemUnit(((IAngularSpeed)value).InSystemUnits()));

   public bool LessThan(IUnitizedValue value) => LessThan((DegreesPerSecond)ConvertFromSystemUnit(((IAngularSpeed)value).InSystemUnits()));

   public bool LessThanOrEqual(IUnitizedValue value) =>
      LessThanOrEqual((DegreesPerSecond)ConvertFromSystemUnit(((IAngularSpeed)value).InSystemUnits()));

   public bool GreaterThan(IUnitizedValue value) => GreaterThan((DegreesPerSecond)ConvertFromSystemUnit(((IAngularSpeed)value).InSystemUnits()));

   public bool GreaterThanOrEqual(IUnitizedValue value) =>
      GreaterThanOrEqual((DegreesPerSecond)ConvertFromSystemUnit(((IAngularSpeed)value).InSystemUnits()));

   /// <summary>
   /// The cast happens before comparing. A non-speed object throws InvalidCastException, and null
   /// throws NullReferenceException rather than sorting first.
   /// </summary>
   public int CompareTo(object other) => CompareTo((IAngularSpeed)other);

   /// <summary>
   /// Boxed and compared through IAngularSpeed in rad/s, so ordering is consistent across mixed
   /// speed units.
   /// </summary>
   public int CompareTo(DegreesPerSecond other) => CompareTo((IAngularSpeed)other);

   /// <summary>
   /// Returns 0 when both rad/s values lie within AngularSpeed.DefaultEpsilon of each other.
   /// Otherwise it returns a negative or positive result by raw order.
   /// </summary>
   public int CompareTo(IAngularSpeed other) =>
      Precision.CompareTo(InSystemUnits(), other.InSystemUnits(), AngularSpeed.DefaultEpsilon);
}
