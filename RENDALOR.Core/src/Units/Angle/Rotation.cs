using System;
using System.Globalization;
using RENDALOR.Alerts;
using RENDALOR.Units.Absolute;
using MathNet.Numerics;
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace RENDALOR.Units.Angle
{
    /// <summary>
    /// Unit of rotation, where 1.0 = 360 deg.
    /// </summary>
    [DataContract]
    public struct Rotation : IComparable, IUnitizedValue, IAngle, IEquatable<IAngle>, IComparable<IAngle>, IEquatable<Rotation>, IComparable<Rotation>
    {
        /// <summary>
        /// Holds the count in this type's own unit. InSystemUnits multiplies it by 2*pi, and
        /// conversions from other angles divide their system value by 2*pi.
        /// </summary>
        private double _value;

        /// <summary>
        /// Constructs an instance from a <see cref="double"/> in system units.
        /// </summary>
        /// <param name="value">
        /// The value in system units, if using a RelativeDevice or AbsoluteDevice.
        /// </param>
        [JsonConstructor]
        public Rotation(double value)
        {
            // Stored as given, with no conversion. Passing 0.25 gives Value 0.25 and InSystemUnits
            // pi/2. The double conversion and Clone rely on this.
            _value = value;
        }

        /// <summary>
        /// Constructs an instance from a <see cref="IAngle"/>.
        /// </summary>
        /// <param name="measurement">Other unit instance.</param>
        public Rotation(IAngle measurement)
        {
            // Goes through system units so any IAngle converts without knowing its type. A null
            // measurement throws NullReferenceException.
            _value = ConvertFromSystemUnit(measurement.InSystemUnits());
        }

        /// <summary>
        /// The value of this unit object.
        /// </summary>
        [DataMember]
        public double Value
        {
            get { return _value; }
            // Private so only construction and deserialization set it. The struct is otherwise
            // never changed after creation.
            private set { _value = value; }
        }

        /// <summary>
        /// The suffix or 'units' string for this unit type.
        /// </summary>
        public static string Suffix => "rot";

        /// <summary>
        /// The suffix or 'units' string for this unit type.
        /// </summary>
        string IUnitizedValue.Suffix => Suffix;

        /// <summary>
        /// Indicates whether this instance is considered valid.
        /// </summary>
        public bool IsValid
        {
            get
            {
                // NaN is the only invalid value. Infinities, such as the result of dividing by
                // zero, still count as valid.
                if (double.IsNaN(_value))
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// The unit category type of this instance.
        /// </summary>
        public Type CategoryType => _categroyType;

        /// <summary>
        /// Converts this unit object into its value in system base unit.
        /// </summary>
        /// <param name="value">Value to convert.</param>
        /// <returns>The value converted.</returns>
        public static double ConvertToSystemUnit(double value)
        {
            // One rotation is a full turn, 2*pi. Worked example: 0.25 becomes pi/2, and 1.0 becomes
            // 2*pi. ConvertFromSystemUnit must stay the exact inverse of this.
            return value * 2.0 * Math.PI;
        }

        /// <summary>
        /// Converts this unit object from its value in system base unit.
        /// </summary>
        /// <param name="value">Value to convert.</param>
        /// <returns>The value converted.</returns>
        public static double ConvertFromSystemUnit(double value)
        {
            // Inverse of ConvertToSystemUnit: pi/2 becomes 0.25.
            return value / (2.0 * Math.PI);
        }

        /// <summary>
        /// Converts a value to the base unit.
        /// </summary>
        /// <param name="value">The value to convert, as a <see cref="double"/>.</param>
        public double ConvertToSystemUnitFromInstance(double value)
        {
            return ConvertToSystemUnit(value);
        }

        /// <summary>
        /// Converts a value from the base unit.
        /// </summary>
        /// <param name="value">The value to convert, as a <see cref="double"/>.</param>
        public double ConvertFromSystemUnitFromInstance(double value)
        {
            return ConvertFromSystemUnit(value);
        }

        /// <summary>
        /// Implicit conversion of a number to a Rotation structure
        /// </summary>
        /// <param name="number">The number to convert.</param>
        public static implicit operator Rotation(double number)
        {
            // The number is taken as this type's value, not as system units. So 0.5 gives
            // InSystemUnits pi.
            return new Rotation(number);
        }

        /// <summary>
        /// Explicit converts instance to degrees
        /// </summary>
        /// <param name="measurement">The instance to convert.</param>
        public static explicit operator deg(Rotation measurement)
        {
            // Routes through system units so that the target type applies only its own factor. The
            // same pattern is used for quad and rad.
            return new deg(deg.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        /// <summary>
        /// Explicit converts instance to quads
        /// </summary>
        /// <param name="measurement">The instance to convert.</param>
        public static explicit operator quad(Rotation measurement)
        {
            return new quad(quad.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        /// <summary>
        /// Explicit converts instance to radians
        /// </summary>
        /// <param name="measurement">The instance to convert.</param>
        public static explicit operator rad(Rotation measurement)
        {
            return new rad(rad.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        /// <summary>
        /// Unary plus operator; no effect on operand.
        /// </summary>
        /// <param name="object1">A <see cref="Rotation"/> typed object.</param>
        /// <returns>A <see cref="Rotation"/> unit type object.</returns>
        public static Rotation operator +(Rotation object1)
        {
            return object1;
        }

        /// <summary>
        /// Negation operator; reverses value of operand.
        /// </summary>
        /// <param name="object1">A <see cref="Rotation"/> typed object.</param>
        /// <returns>A <see cref="Rotation"/> unit type object.</returns>
        public static Rotation operator -(Rotation object1)
        {
            // Negating NaN leaves NaN, so validity is kept.
            return new Rotation(-object1.Value);
        }

        /// <summary>
        /// Gets the value of this instance in the system base unit as a double.
        /// </summary>
        /// <returns>The value in system base units, as a <see cref="double"/>.</returns>
        public double InSystemUnits()
        {
            return ConvertToSystemUnit(Value);
        }

        /// <summary>
        /// Makes a clone of this object with a new value.
        /// </summary>
        /// <param name="newValue">The new value.</param>
        public Rotation ReassignClone(double newValue)
        {
            return new Rotation(newValue);
        }

        /// <summary>
        /// Makes a value-clone of this instance.
        /// </summary>
        /// <returns>A copy of this instance.</returns>
        public Rotation Clone()
        {
            return new Rotation(this.Value);
        }

        /// <summary>
        /// Makes a clone of this object with a new value.
        /// </summary>
        /// <param name="newValue">The new value.</param>
        /// <returns>The new instance.</returns>
        IUnitizedValue IUnitizedValue.ReassignClone(double newValue)
        {
            return ReassignClone(newValue);
        }

        /// <summary>
        /// Makes a value-clone of this instance.
        /// </summary>
        /// <returns>A copy of this instance.</returns>
        IUnitizedValue IUnitizedValue.Clone()
        {
            return Clone();
        }

        /// <summary>
        /// Gets the value of this instance as a string.
        /// </summary>
        /// <returns>The value as a string.</returns>
        public override string ToString()
        {
            // Invariant culture, so the decimal separator is always '.' whatever the thread
            // culture.
            return Value.ToString(CultureInfo.InvariantCulture) + " " + Suffix;
        }

        /// <summary>
        /// Gets the value of this instance as a string.
        /// </summary>
        /// <param name="decimalPlaces">The maximum number of decimal places.</param>
        /// <returns>The value as a string.</returns>
        public string ToString(int decimalPlaces)
        {
            var test = Value;

            // No format provider is passed, so the separator follows the current culture, unlike
            // ToString(). '#' drops trailing zeros: 0.5 with 3 places gives "0.5 rot". 0.3333 with
            // 2 gives "0.33 rot". Zero or negative places use "#0", so 1.25 gives "1 rot".
            return test.ToString(decimalPlaces > 0 ? "#0." + new string('#', decimalPlaces) : "#0") + " " + Suffix;
        }

        /// <summary>
        /// Addition operator; adds addend of like type to operand.
        /// </summary>
        /// <param name="addend">An <see cref="IAngle"/> typed object.</param>
        /// <returns>A <see cref="Rotation"/> typed object, the sum.</returns>
        IUnitizedValue IUnitizedValue.Add(IUnitizedValue addend)
        {
            // IAngle is tested before IAbsolute, so a value that implements both takes this
            // branch.
            if (addend is IAngle)
            {
                return ReassignClone(_value + ConvertFromSystemUnit(((IAngle)addend).InSystemUnits()));
            }

            if (addend is IAbsolute)
            {
                // Combined in system units, then converted back. Worked example: 0.25 plus an
                // absolute of pi/2 gives (pi/2 + pi/2) / (2*pi) = 0.5.
                return ReassignClone(ConvertFromSystemUnit(InSystemUnits() + addend.InSystemUnits()));
            }

            // Any addend that is neither an IAngle nor an IAbsolute is rejected here.
            throw new ArgumentInvalidAlert("Incompatible units.", $"{addend} cannot be added to {this}.");
        }

        /// <summary>
        /// Subtraction operator; subtracts subtrahend of like type from operand.
        /// </summary>
        /// <param name="subtrahend">An <see cref="IAngle"/> typed object.</param>
        /// <returns>A <see cref="Rotation"/> typed object, the difference.</returns>
        IUnitizedValue IUnitizedValue.Subtract(IUnitizedValue subtrahend)
        {
            // Same branch order as Add. IAngle wins over IAbsolute.
            if (subtrahend is IAngle)
            {
                return ReassignClone(_value - ConvertFromSystemUnit(((IAngle)subtrahend).InSystemUnits()));
            }

            if (subtrahend is IAbsolute)
            {
                // Example: 0.75 minus an absolute of pi gives (3*pi/2 - pi) / (2*pi) = 0.25.
                return ReassignClone(ConvertFromSystemUnit(InSystemUnits() - subtrahend.InSystemUnits()));
            }

            throw new ArgumentInvalidAlert("Incompatible units.", $"{subtrahend} cannot be subtracted from {this}.");
        }

        /// <summary>
        /// Multiplication operator.
        /// </summary>
        /// <param name="multiplier">The double multiplier of the operand.</param>
        /// <returns>A <see cref="Rotation"/> typed object product.</returns>
        IUnitizedValue IUnitizedValue.Multiply(double multiplier)
        {
            return Multiply(multiplier);
        }

        /// <summary>
        /// Division operator.
        /// </summary>
        /// <param name="divisor">The double divisor of the operand.</param>
        /// <returns>A <see cref="Rotation"/> typed object quotient.</returns>
        IUnitizedValue IUnitizedValue.Divide(double divisor)
        {
            return Divide(divisor);
        }

        /// <summary>
        /// Addition operator; adds addend of like type to operand.
        /// </summary>
        /// <param name="addend">A <see cref="Rotation"/> typed object.</param>
        /// <returns>A <see cref="Rotation"/> typed object, the sum.</returns>
        public Rotation Add(Rotation addend)
        {
            return ReassignClone(_value + addend.Value);
        }

        /// <summary>
        /// Subtraction operator; subtracts subtrahend of like type from operand.
        /// </summary>
        /// <param name="subtrahend">A <see cref="Rotation"/> typed object.</param>
        /// <returns>A <see cref="Rotation"/> typed object, the difference.</returns>
        public Rotation Subtract(Rotation subtrahend)
        {
            return ReassignClone(_value - subtrahend.Value);
        }

        /// <summary>
        /// Multiplication operator.
        /// </summary>
        /// <param name="multiplier">The double multiplier of the operand.</param>
        /// <returns>A <see cref="Rotation"/> typed object product.</returns>
        public Rotation Multiply(double multiplier)
        {
            return ReassignClone(_value * multiplier);
        }

        /// <summary>
        /// Division operator.
        /// </summary>
        /// <param name="divisor">The double divisor of the operand.</param>
        /// <returns>A <see cref="Rotation"/> typed object quotient.</returns>
        public Rotation Divide(double divisor)
        {
            // A zero divisor gives an infinity, or NaN when the value is also zero. Only NaN makes
            // IsValid false.
            return ReassignClone(_value / divisor);
        }

        /// <summary>
        /// Nearly equal operator; equals with a default <see cref="Angle.DefaultEpsilon"/>.
        /// </summary>
        /// <param name="testValue">The value to test.</param>
        /// <returns>True if this instance almost equals test value by
        /// <see cref="Angle.DefaultEpsilon"/>.</returns>
        public bool Equals(double testValue)
        {
            // Tolerant, so equality is not transitive: a can equal b and b equal c while a differs
            // from c. NaN never compares equal.
            return Precision.AlmostEqual(_value, testValue, Angle.DefaultEpsilon);
        }

        /// <summary>
        /// Negation of nearly equal operator; equals with a default <see cref="Angle.DefaultEpsilon"/>.
        /// </summary>
        /// <param name="testValue">The value to test.</param>
        /// <returns>True if this instance does not almost equal test value by
        /// <see cref="Angle.DefaultEpsilon"/>.</returns>
        public bool NotEqual(double testValue)
        {
            return !Equals(testValue);
        }

        /// <summary>
        /// Less than operator.
        /// </summary>
        /// <param name="testValue">The value to test.</param>
        /// <returns>True if this instance is less than test value.
        /// </returns>
        public bool LessThan(double testValue)
        {
            // Strict, with no tolerance. For values within epsilon, LessThan and Equals can both
            // be true.
            return _value < testValue;
        }

        /// <summary>
        /// Less than or equal operator; less than and equals with a default
        /// <see cref="Angle.DefaultEpsilon"/>.
        /// </summary>
        /// <param name="testValue">The value to test.</param>
        /// <returns>True if this instance is less than
        /// or equal to test value by or within the <see cref="Angle.DefaultEpsilon"/>.
        /// </returns>
        public bool LessThanOrEqual(double testValue)
        {
            // The strict test runs first, and the tolerant one catches values slightly above
            // testValue but within epsilon.
            return LessThan(testValue) || Equals(testValue);
        }

        /// <summary>
        /// Greater than operator.
        /// </summary>
        /// <param name="testValue">The value to test.</param>
        /// <returns>True if this instance is greater than test value.
        /// </returns>
        public bool GreaterThan(double testValue)
        {
            return _value > testValue;
        }

        /// <summary>
        /// Greater than or equal operator; greater than and equal, but less than
        /// the <see cref="Angle.DefaultEpsilon"/>.
        /// </summary>
        /// <param name="testValue">The value to test.</param>
        /// <returns>True if this instance is greater than
        /// or equal to test value by or within the by the <see cref="Angle.DefaultEpsilon"/>.
        /// </returns>
        public bool GreaterThanOrEqual(double testValue)
        {
            // Mirror of LessThanOrEqual: true also for values slightly below testValue within
            // epsilon.
            return GreaterThan(testValue) || Equals(testValue);
        }

        /// <summary>
        /// Method for the equality operator
        /// </summary>
        /// <param name="testValue">The value to test.</param>
        public bool Equals(Rotation testValue)
        {
            return Equals(testValue.Value);
        }

        /// <summary>
        /// The inequality operator
        /// </summary>
        /// <param name="testValue">The value to test.</param>
        public bool NotEqual(Rotation testValue)
        {
            return !Equals(testValue);
        }

        /// <summary>
        /// Method for the less than operator
        /// </summary>
        /// <param name="testValue">The value to test.</param>
        public bool LessThan(Rotation testValue)
        {
            return LessThan(testValue.Value);
        }

        /// <summary>
        /// Method for the less than or equal to operator.
        /// </summary>
        /// <param name="testValue">The value to test.</param>
        public bool LessThanOrEqual(Rotation testValue)
        {
            return LessThanOrEqual(testValue.Value);
        }

        /// <summary>
        /// Method for the greater than operator
        /// </summary>
        /// <param name="testValue">The value to test.</param>
        public bool GreaterThan(Rotation testValue)
        {
            return GreaterThan(testValue.Value);
        }

        /// <summary>
        /// Method for the greater than or equal to operator
        /// </summary>
        /// <param name="testValue">The value to test.</param>
        public bool GreaterThanOrEqual(Rotation testValue)
        {
            return GreaterThanOrEqual(testValue.Value);
        }

        /// <summary>
        /// Nearly equal operator; equals with a default <see cref="Angle.DefaultEpsilon"/>.
        /// </summary>
        /// <param name="value">The value to test.</param>
        /// <returns>True if this instance almost equals test value by
        /// <see cref="Angle.DefaultEpsilon"/>.</returns>
        public bool Equals(IAngle value)
        {
            // The other angle is brought into this type's unit before the tolerant test, so the
            // epsilon applies to Rotation values.
            return Equals(ConvertFromSystemUnit(value.InSystemUnits()));
        }

        /// <summary>
        /// Nearly equal operator; equals with a default <see cref="Angle.DefaultEpsilon"/>.
        /// </summary>
        /// <param name="value">The value to test.</param>
        public bool Equals(IUnitizedValue value)
        {
            // A value that is not an IAngle throws InvalidCastException rather than returning
            // false. A null value throws NullReferenceException.
            return Equals((IAngle)value);
        }

        /// <summary>
        /// Negation of nearly equal operator; equals with a default <see cref="Angle.DefaultEpsilon"/>.
        /// </summary>
        /// <param name="value">The value to test.</param>
        /// <returns>True if this instance does not almost equal test value by
        /// <see cref="Angle.DefaultEpsilon"/>.</returns>
        public bool NotEqual(IUnitizedValue value)
        {
            // Same cast rules as Equals(IUnitizedValue): non-angle values throw.
            return !Equals((IAngle)value);
        }

        /// <summary>
        /// Less than operator.
        /// </summary>
        /// <param name="value">The value to test.</param>
        /// <returns>True if this instance is less than test value.
        /// </returns>
        public bool LessThan(IUnitizedValue value)
        {
            // Converts the other angle into a Rotation via system units, then compares strictly.
            // Non-angle values throw InvalidCastException.
            return LessThan(new Rotation(ConvertFromSystemUnit(((IAngle)value).InSystemUnits())));
        }

        /// <summary>
        /// Less than or equal operator; less than and equals with a default
        /// <see cref="Angle.DefaultEpsilon"/>.
        /// </summary>
        /// <param name="value">The value to test.</param>
        /// <returns>True if this instance is less than
        /// or equal to test value by or within the <see cref="Angle.DefaultEpsilon"/>.
        /// </returns>
        public bool LessThanOrEqual(IUnitizedValue value)
        {
            // Tolerance comes from the Rotation overload, so the epsilon applies after conversion
            // to this unit.
            return LessThanOrEqual(new Rotation(ConvertFromSystemUnit(((IAngle)value).InSystemUnits())));
        }

        /// <summary>
        /// Greater than operator.
        /// </summary>
        /// <param name="value">The value to test.</param>
        /// <returns>True if this instance is greater than test value.
        /// </returns>
        public bool GreaterThan(IUnitizedValue value)
        {
            return GreaterThan(new Rotation(ConvertFromSystemUnit(((IAngle)value).InSystemUnits())));
        }

        /// <summary>
        /// Greater than or equal operator; greater than and equal, but less than
        /// the <see cref="Angle.DefaultEpsilon"/>.
        /// </summary>
        /// <param name="value">The value to test.</param>
        /// <returns>True if this instance is greater than
        /// or equal to test value by or within the by the <see cref="Angle.DefaultEpsilon"/>.
        /// </returns>
        public bool GreaterThanOrEqual(IUnitizedValue value)
        {
            return GreaterThanOrEqual(new Rotation(ConvertFromSystemUnit(((IAngle)value).InSystemUnits())));
        }

        /// <summary>
        /// Compares this instance to a specified object and returns an indication of
        /// their relative values.
        /// </summary>
        /// <param name="other">An object to compare, or Nothing.</param>
        /// <returns>
        /// A signed number indicating the relative values of this instance and value.
        ///
        /// Less than zero if this instance is less than value, zero if this instance
        /// is equal to value, or greater than zero if this instance is greater than
        /// value.
        /// </returns>
        public int CompareTo(object other)
        {
            // Null makes the next call throw NullReferenceException, and a non-IAngle object
            // throws InvalidCastException. So this never returns a value for either.
            return CompareTo((IAngle)other);
        }

        /// <summary>
        /// Compares this instance to a specified Rotation value and returns an indication of
        /// their relative values.
        /// </summary>
        /// <param name="other">A Rotation to compare.</param>
        /// <returns>
        /// A signed number indicating the relative values of this instance and value.
        ///
        /// Less than zero if this instance is less than value, zero if this instance
        /// is equal to value, or greater than zero if this instance is greater than
        /// value.
        /// </returns>
        public int CompareTo(Rotation other)
        {
            // The cast boxes the struct so all CompareTo overloads share the system-unit
            // comparison below.
            return CompareTo((IAngle)other);
        }

        /// <summary>
        /// Compares this instance to a specified IAngle value and returns an indication of
        /// their relative values.
        /// </summary>
        /// <param name="other">A IAngle to compare.</param>
        /// <returns>
        /// A signed number indicating the relative values of this instance and value.
        ///
        /// Less than zero if this instance is less than value, zero if this instance
        /// is equal to value, or greater than zero if this instance is greater than
        /// value.
        /// </returns>
        public int CompareTo(IAngle other)
        {
            // The epsilon here applies to system-unit values, which are 2*pi times the Rotation
            // values. Equals applies it to Rotation values instead.
            return Precision.CompareTo(InSystemUnits(), other.InSystemUnits(), Angle.DefaultEpsilon);
        }

        /// <summary>
        /// Initialized once for all instances. CategoryType always reports IAngle, which lets
        /// callers group this type with other angle units.
        /// </summary>
        private static readonly Type _categroyType = typeof(IAngle);

    }
}
