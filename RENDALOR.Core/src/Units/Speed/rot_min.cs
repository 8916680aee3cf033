/*
 * Represents an angular speed measured in rotations per minute, stored as a raw double and
 * serializable through both DataContract and Json.NET. Every conversion to or from another unit
 * passes through system units, using this type's scale factors on one side and the other unit's on
 * the other side. Arithmetic and comparisons accept plain doubles, rot_min values, or any
 * IAngularSpeed or IUnitizedValue. Values from other units are first converted into rot/min
 * through system units. Comparisons against doubles or rot_min use a tolerance of
 * AngularSpeed.DefaultEpsilon for equality.
 */
using System;
using Newtonsoft.Json;
using System.Runtime.Serialization;
using System.Globalization;
using MathNet.Numerics;
using RENDALOR.Units.Absolute;
namespace RENDALOR.Units.Speed
{
    /// <summary>
    /// An immutable value type: Value has only a private setter, and every operation returns a new
    /// instance.
    /// </summary>
    [DataContract]
    public struct rot_min
      : IComparable, IUnitizedValue, IAngularSpeed, IEquatable<IAngularSpeed>, IComparable<IAngularSpeed>, IEquatable<rot_min>, IComparable<rot_min>
    {
        /// <summary>
        /// Json.NET calls this constructor during deserialization, so the stored number is taken as
        /// rot/min without conversion.
        /// </summary>
        [JsonConstructor]
        public rot_min(double value) : this() => Value = value;

        /// <summary>
        /// Converts any angular speed through system units; for example, an input reporting 2π
        /// system units becomes 60 rot/min.
        /// </summary>
        public rot_min(IAngularSpeed measurement) : this() => Value = ConvertFromSystemUnit(measurement.InSystemUnits());

        /// <summary>
        /// The default struct has Value 0, which counts as valid because only NaN is rejected.
        /// </summary>
        [DataMember]
        public double Value { readonly get; private set; }
        static readonly Type _categroyType = typeof(IAngularSpeed);
        public static string Suffix => "rot/min";
        string IUnitizedValue.Suffix => Suffix;

        /// <summary>
        /// Infinities pass this check; only NaN marks a value invalid.
        /// </summary>
        public bool IsValid => !double.IsNaN(Value);

        public Type CategoryType => _categroyType;

        /// <summary>
        /// Values scale by 2π/60 into system units and back, so 60 rot/min gives 2π and 2π gives 60
        /// again. Every cross-unit path below relies on this pair staying exact inverses.
        /// </summary>
        public static double ConvertToSystemUnit(double value) => value * 2.0 * Math.PI / 60.0;
        public static double ConvertFromSystemUnit(double value) => value * 60.0 / (2.0 * Math.PI);

        public double ConvertToSystemUnitFromInstance(double value) => ConvertToSystemUnit(value);

        public double ConvertFromSystemUnitFromInstance(double value) => ConvertFromSystemUnit(value);

        public static implicit operator rot_min(double number) => new rot_min(number);
        #region Convert
        /// <summary>
        /// Each conversion goes rot/min to system units to the target unit, so its accuracy depends
        /// on both pairs of scale factors.
        /// </summary>
        public static explicit operator DegreesPerSecond(rot_min measurement) => new DegreesPerSecond(DegreesPerSecond.ConvertFromSystemUnit(measurement.InSystemUnits()));
        public static explicit operator RadiansPerSecond(rot_min measurement) => new RadiansPerSecond(RadiansPerSecond.ConvertFromSystemUnit(measurement.InSystemUnits()));
        public static explicit operator rot_s(rot_min measurement) => new rot_s(rot_s.ConvertFromSystemUnit(measurement.InSystemUnits()));
        public static explicit operator deg_min(rot_min measurement) => new deg_min(deg_min.ConvertFromSystemUnit(measurement.InSystemUnits()));
        public static explicit operator rad_min(rot_min measurement) => new rad_min(rad_min.ConvertFromSystemUnit(measurement.InSystemUnits()));
        #endregion

        public static rot_min operator +(rot_min object1) => object1;
        /// <summary>
        /// Negation flips the raw value; unary plus returns the operand unchanged.
        /// </summary>
        public static rot_min operator -(rot_min object1) => new rot_min(-object1.Value);

        public double InSystemUnits() => ConvertToSystemUnit(Value);
        public rot_min ReassignClone(double newValue) => new rot_min(newValue);
        public rot_min Clone() => new rot_min(Value);
        IUnitizedValue IUnitizedValue.ReassignClone(double newValue) => ReassignClone(newValue);
        IUnitizedValue IUnitizedValue.Clone() => Clone();


        public override string ToString() => Value.ToString(CultureInfo.InvariantCulture) + " " + Suffix;
        /// <summary>
        /// For example, 2 decimal places gives the pattern "#0.##", so 1.5 prints as "1.5 rot/min"
        /// with trailing zeros dropped. Zero or negative places round to a whole number. No format
        /// provider is passed, so the current culture chooses the decimal separator, while
        /// ToString() uses the invariant culture.
        /// </summary>
        public string ToString(int decimalPlaces) => Value.ToString(decimalPlaces > 0 ? "#0." + new string('#', decimalPlaces) : "#0") + " " + Suffix;

        /// <summary>
        /// The IAngularSpeed arm is tested first, so a type implementing both interfaces is
        /// converted. For example, 1 rot/min plus a speed of 2π/60 system units gives 2 rot/min.
        /// An IAbsolute addend is taken as plain rot/min.
        /// </summary>
        IUnitizedValue IUnitizedValue.Add(IUnitizedValue addend) => addend switch
        {
            IAngularSpeed _ => ReassignClone(ConvertFromSystemUnit(InSystemUnits() + addend.InSystemUnits())),
            IAbsolute _ => ReassignClone(Value + addend.Value),
            _ => throw new Alerts.ArgumentInvalidAlert("Incompatible units.", $"{addend} cannot be added to {this}."),
        };

        /// <summary>
        /// Mirrors Add: angular speeds are subtracted in system units and converted back, while
        /// IAbsolute values are subtracted as raw rot/min.
        /// </summary>
        IUnitizedValue IUnitizedValue.Subtract(IUnitizedValue subtrahend) => subtrahend switch
        {
            IAngularSpeed _ => ReassignClone(ConvertFromSystemUnit(InSystemUnits() - subtrahend.InSystemUnits())),
            IAbsolute _ => ReassignClone(Value - subtrahend.Value),
            _ => throw new Alerts.ArgumentInvalidAlert("Incompatible units.", $"{subtrahend} cannot be subtracted from {this}."),
        };

        IUnitizedValue IUnitizedValue.Multiply(double multiplier) => Multiply(multiplier);
        IUnitizedValue IUnitizedValue.Divide(double divisor) => Divide(divisor);


        /// <summary>
        /// Both operands are already rot/min, so the raw values are combined with no conversion.
        /// </summary>
        public rot_min Add(rot_min addend) => ReassignClone(Value + addend.Value);

        public rot_min Subtract(rot_min subtrahend) => ReassignClone(Value - subtrahend.Value);
        public rot_min Multiply(double multiplier) => ReassignClone(Value * multiplier);
        public rot_min Divide(double divisor) => ReassignClone(Value / divisor);

        
        /// <summary>
        /// Uses MathNet's Precision.AlmostEqual, so values within AngularSpeed.DefaultEpsilon of
        /// each other, measured in rot/min, compare equal.
        /// </summary>
        public bool Equals(double testValue) => Precision.AlmostEqual(Value, testValue, AngularSpeed.DefaultEpsilon);

        public bool NotEqual(double testValue) => !Equals(testValue);

        /// <summary>
        /// LessThan and GreaterThan are strict and ignore the tolerance, which is why the OrEqual
        /// variants add the tolerant Equals.
        /// </summary>
        public bool LessThan(double testValue) => Value < testValue;
        
        /// <summary>
        /// A value slightly above testValue but within epsilon still returns true.
        /// </summary>
        public bool LessThanOrEqual(double testValue) => LessThan(testValue) || Equals(testValue);

        public bool GreaterThan(double testValue) => Value > testValue;

        public bool GreaterThanOrEqual(double testValue) => GreaterThan(testValue) || Equals(testValue);

        public bool Equals(rot_min testValue) => Equals(testValue.Value);

        public bool NotEqual(rot_min testValue) => !Equals(testValue);

        public bool LessThan(rot_min testValue) => LessThan(testValue.Value);

        public bool LessThanOrEqual(rot_min testValue) => LessThanOrEqual(testValue.Value);

        public bool GreaterThan(rot_min testValue) => GreaterThan(testValue.Value);

        public bool GreaterThanOrEqual(rot_min testValue) => GreaterThanOrEqual(testValue.Value);

        /// <summary>
        /// The other speed is brought into rot/min first, so the tolerance is applied in rot/min.
        /// </summary>
        public bool Equals(IAngularSpeed value) => Equals(ConvertFromSystemUnit(value.InSystemUnits()));


        /// <summary>
        /// These overloads cast to IAngularSpeed, so passing a value that is not an angular speed
        /// throws InvalidCastException.
        /// </summary>
        public bool Equals(IUnitizedValue value) => Equals((rot_min)ConvertFromSystemUnit(((IAngularSpeed)value).InSystemUnits()));

        public bool NotEqual(IUnitizedValue value) => !Equals((rot_min)ConvertFromSystemUnit(((IAngularSpeed)value).InSystemUnits()));


        public bool LessThan(IUnitizedValue value) => LessThan((rot_min)ConvertFromSystemUnit(((IAngularSpeed)value).InSystemUnits()));

        public bool LessThanOrEqual(IUnitizedValue value) => LessThanOrEqual((rot_min)ConvertFromSystemUnit(((IAngularSpeed)value).InSystemUnits()));


        public bool GreaterThan(IUnitizedValue value) => GreaterThan((rot_min)ConvertFromSystemUnit(((IAngularSpeed)value).InSystemUnits()));

        public bool GreaterThanOrEqual(IUnitizedValue value) => GreaterThanOrEqual((rot_min)ConvertFromSystemUnit(((IAngularSpeed)value).InSystemUnits()));

        /// <summary>
        /// Both overloads route to the IAngularSpeed comparison; the rot_min overload boxes the
        /// struct to do so.
        /// </summary>
        public int CompareTo(object other) => CompareTo((IAngularSpeed)other);
        public int CompareTo(rot_min other) => CompareTo((IAngularSpeed)other);

        /// <summary>
        /// Unlike Equals, the tolerance here applies to system-unit values: results within epsilon
        /// return 0, and otherwise the sign follows the ordinary double comparison.
        /// </summary>
        public int CompareTo(IAngularSpeed other) => Precision.CompareTo(InSystemUnits(), other.InSystemUnits(), RENDALOR.Units.Speed.AngularSpeed.DefaultEpsilon);

    }
}
