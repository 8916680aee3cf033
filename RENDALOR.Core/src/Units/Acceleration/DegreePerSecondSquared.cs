using RENDALOR.Alerts;
using RENDALOR.Units.Absolute;
using RENDALOR.Units.Acceleration;
using Newtonsoft.Json;
using System;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;

namespace RENDALOR.Units.Acceleration {
    /// <summary>
    /// Represents a angular acceleration in degrees per second-squared.
    /// </summary>
    [DataContract]
    public struct deg_s2 : IComparable, IUnitizedValue, IAngularAcceleration,
        IEquatable<DegreePerSecondSquared>, IEquatable<IAngularAcceleration>,
        IComparable<DegreePerSecondSquared>, IComparable<IAngularAcceleration> {
        /// <summary>
        /// The category type corresponding to this unit type.
        /// </summary>
        private static readonly Type _categroyType = typeof(IAngularAcceleration);

        /// <summary>
        /// Initializes a new instance of <see cref="DegreePerSecondSquared"/>.
        /// </summary>
        /// <param name="value">The value for the new instance.</param>
        [JsonConstructor]
        public deg_s2(double value) => Value = value;

        /// <summary>
        /// Initializes a new instance of <see cref="DegreePerSecondSquared"/> from an 
        /// <see cref="IAngularAcceleration"/>.
        /// </summary>
        /// <param name="measurement">The measurement used to create this 
        /// new instance.</param>
        public deg_s2(IAngularAcceleration measurement)
            => Value = ConvertFromSystemUnit(measurement.InSystemUnits());

        #region Properties

        /// <summary>
        /// The value the acceleration is expressed with.
        /// </summary>
        [DataMember]
        public double Value { readonly get; private set; }

        /// <summary>
        /// The suffix used when displaying the acceleration.
        /// </summary>
        public static string Suffix => "°/s²";

        /// <summary>
        /// The suffix used when displaying the value.
        /// </summary>
        string IUnitizedValue.Suffix => Suffix;

        /// <summary>
        /// If the value is valid (i.e not Nan).
        /// </summary>
        public bool IsValid => !double.IsNaN(Value);

        /// <summary>
        /// The category type corresponding to this unit type.
        /// </summary>
        public Type CategoryType => _categroyType;
        #endregion

        #region Overriden Conversions

        /// <summary>
        /// Converts a value to the SI system.
        /// 
        /// <para>1 Deg/s² = PI / 180 Rad/s²</para>
        /// </summary>
        /// <returns>Returns the converted value in SI system.</returns>
        public static double ConvertToSystemUnit(double value) => value * (Math.PI / 180);

        /// <summary>
        /// Converts a value from the SI system.
        /// 
        /// <para>1 Rad/s² = 180 / PI Deg/s²</para>
        /// </summary>
        /// <returns>Returns the converted value from SI system.</returns>
        public static double ConvertFromSystemUnit(double value) => value / (Math.PI / 180);

        /// <summary>
        /// Converts a value to the SI system. This method is for interfaces.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public double ConvertToSystemUnitFromInstance(double value) => ConvertToSystemUnit(value);

        /// <summary>
        /// Converts a value from system system. This method is for interfaces.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public double ConvertFromSystemUnitFromInstance(double value) => ConvertFromSystemUnit(value);
        #endregion

        #region Overriden Operators
        // https://www.geeksforgeeks.org/conversion-operators-in-c-sharp/

        /// <summary>
        /// Conversion operator from the value to a <see cref="DegreePerSecondSquared"/> (this).
        /// </summary>
        /// <param name="number">Value to be converted to <see cref="DegreePerSecondSquared"/>.</param>
        public static implicit operator DegreePerSecondSquared(double number) => new DegreePerSecondSquared(number);

        /// <summary>
        /// Conversion operator from <see cref="DegreePerSecondSquared"/> to <see cref="RadianPerSecondSquared"/>.
        /// </summary>
        /// <param name="measurement"><see cref="DegreePerSecondSquared"/> measurement to convert from.</param>
        public static explicit operator RadianPerSecondSquared(DegreePerSecondSquared measurement) => new RadianPerSecondSquared(
            RadianPerSecondSquared.ConvertFromSystemUnit(measurement.InSystemUnits()));
        #endregion

        #region Operators
        /// <summary>
        /// Unitary positive operator. Returns the same object (not a new instance of the object).
        /// </summary>
        public static DegreePerSecondSquared operator +(DegreePerSecondSquared object1) => object1;

        /// <summary>
        /// Unitary negation operator. Returns a <see cref="DegreePerSecondSquared"/> with a negated <see cref="Value"/>.
        /// </summary>
        public static DegreePerSecondSquared operator -(DegreePerSecondSquared object1) => new DegreePerSecondSquared(-object1.Value);

        /// <summary>
        /// Converts this into the SI system
        /// </summary>
        /// <returns>Returns the SI value</returns>
        public double InSystemUnits() => ConvertToSystemUnit(Value);

        /// <summary>
        /// Reassigns the <see cref="Value"/> of this object.
        /// </summary>
        /// <param name="newValue">The new value.</param>
        public DegreePerSecondSquared ReassignClone(double newValue) => new DegreePerSecondSquared(newValue);

        /// <summary>
        /// Clones this instance.
        /// </summary>
        public DegreePerSecondSquared Clone() => new DegreePerSecondSquared(Value);

        /// <summary>
        /// Reassigns the <see cref="Value"/> of this object and returns it as
        /// an <see cref="IUnitizedValue"/>.
        /// </summary>
        /// <param name="newValue">The new value.</param>
        IUnitizedValue IUnitizedValue.ReassignClone(double newValue) => ReassignClone(newValue);

        /// <summary>
        /// Clones this instance and returns it as an <see cref="IUnitizedValue"/>.
        /// </summary>
        IUnitizedValue IUnitizedValue.Clone() => Clone();
        #endregion

        #region Display
        /// <summary>
        /// Converts the value of this instance to its equivalent string representation.
        /// </summary>
        /// <returns>The string representation of the value of this instance,
        /// consisting of a sequence of digits ranging from 0 to 9 with a decimal
        /// point separating the integral and fractional parts</returns>
        public override string ToString() => Value.ToString(System.Globalization.CultureInfo.InvariantCulture) + " " + Suffix;

        /// <summary>
        /// Converts the value of this instance to its equivalent string representation.
        /// </summary>
        /// <param name="decimalPlaces">Number of decimal places in the string.</param>
        /// <returns>The string representation of the value of this instance,
        /// consisting of a sequence of digits ranging from 0 to 9 with a decimal
        /// point separating the integral and fractional parts</returns>
        public string ToString(int decimalPlaces)
            => Value.ToString(decimalPlaces > 0 ?
                "#0." + new string('#', decimalPlaces) : "#0") + " " + Suffix;
        #endregion

        #region Algebraic Addition/Subtraction
        /// <summary>
        /// Adds the specified <see cref="IUnitizedValue"/> to the value of this instance.
        /// 
        /// <para>
        /// Care should be taken if comparing instances of different types. Adding a to b
        /// may be a different value than adding b to a.
        /// </para>
        /// </summary>
        /// <param name="addend">
        /// An <see cref="IUnitizedValue"/> that adds to this instance.
        /// </param>
        /// <exception cref="ArgumentInvalidAlert">
        /// Invalid units (i.e. <paramref name="addend"/> neither of type 
        /// <see cref="IAngularAcceleration"/> nor <see cref="IAbsolute"/>).
        /// </exception>
        /// <returns>
        /// The result of <see cref="Value"/> plus <paramref name="addend"/> as an
        /// <see cref="IUnitizedValue"/>.
        /// </returns>
        IUnitizedValue IUnitizedValue.Add(IUnitizedValue addend) {
            // Angular accelerations are summed in radians per second squared and the total is
            // converted back to degrees, so the result is always in this instance's unit, whatever
            // unit the addend carries. For example, 90 °/s² plus 1 rad/s² becomes 1.5708 + 1 =
            // 2.5708 rad/s², returned as about 147.2958 °/s². The same pair added the other way
            // round yields 2.5708 rad/s², so the order of operands decides the unit and the stored
            // Value. This check must stay ahead of the IAbsolute check, so that a type
            // implementing both interfaces is converted rather than added as a bare number. The
            // round trip multiplies by PI / 180 and divides by it again, so the result can differ
            // from a plain degree sum in the last bits; compare results through the
            // tolerance-based Equals overloads. Dividing by PI / 180 also enlarges magnitudes
            // about 57.3 times, so a radian total of 1e307 overflows to positive infinity in
            // degrees. A NaN on either side yields a result whose IsValid is false.
            if (addend is IAngularAcceleration)
                return ReassignClone(
                    ConvertFromSystemUnit(
                        InSystemUnits() + addend.InSystemUnits()));

            // An IAbsolute addend is treated as a plain number in degrees per second squared, and
            // its Value is added without conversion. For example, 90 °/s² plus an absolute value
            // of 10 gives 100 °/s². InSystemUnits is not called on this path, so the addend's own
            // system-unit value has no effect on the result. Because this branch comes second,
            // only addends that are not angular accelerations reach it. The result is a new
            // DegreePerSecondSquared built by ReassignClone, and this instance keeps its Value.
            // Overflow follows double arithmetic and produces infinity rather than an exception;
            // for example, 1e308 + 1e308 gives positive infinity.
            if (addend is IAbsolute)
                return ReassignClone(Value + addend.Value);

            // This is reached for any addend that is neither an IAngularAcceleration nor an
            // IAbsolute, including a null addend, because both is checks are false for null.
            // Nothing is returned on this path, so callers of IUnitizedValue.Add must be ready to
            // handle ArgumentInvalidAlert rather than test the result. The detail message is built
            // by string interpolation, which calls ToString on both operands. This instance
            // renders with the invariant culture and its suffix, for example "90 °/s²", while the
            // addend renders through its own ToString.
            throw new ArgumentInvalidAlert(
                    "Incompatible units.",
                    $"{addend} cannot be added to {this}.");
        }

        /// <summary>
        /// Subtracts the specified <see cref="IUnitizedValue"/> from the value of this 
        /// instance.
        /// 
        /// <para>
        /// Care should be taken if comparing instances of different types. Subtracting
        /// a from b may be a different value than subtracting b from a.
        /// </para>
        /// </summary>
        /// <param name="subtrahend">
        /// An <see cref="IUnitizedValue"/> that is to be subtracted.
        /// </param>
        /// <exception cref="ArgumentInvalidAlert">
        /// Invalid units (i.e. <paramref name="subtrahend"/> neither of type 
        /// <see cref="IAngularAcceleration"/> nor <see cref="IAbsolute"/>).
        /// </exception>
        /// <returns>
        /// The result of <see cref="Value"/> minus <paramref name="subtrahend"/> as an
        /// <see cref="IUnitizedValue"/>.
        /// </returns>
        IUnitizedValue IUnitizedValue.Subtract(IUnitizedValue subtrahend) {

            // Subtraction follows the same rule as addition: both sides are taken to radians per
            // second squared, the subtrahend is taken from this instance, and the difference is
            // converted back into degrees. For example, 90 °/s² minus 1 rad/s² gives 1.5708 − 1 =
            // 0.5708 rad/s², returned as about 32.7042 °/s². Reversing the operands gives −0.5708
            // rad/s², so both the sign and the unit of the result depend on which operand is this
            // instance. This branch must precede the IAbsolute check, so that a type implementing
            // both interfaces is converted. Subtracting two equal infinities yields NaN, which
            // leaves IsValid false on the result. Test a difference for zero with the
            // tolerance-based Equals overloads, since the conversion round trip works in floating
            // point.
            if (subtrahend is IAngularAcceleration)
                return ReassignClone(
                    ConvertFromSystemUnit(
                        InSystemUnits() - subtrahend.InSystemUnits()));

            // An IAbsolute subtrahend is taken away as a plain number without unit conversion. For
            // example, 90 °/s² minus an absolute value of 10 gives 80 °/s². The operand order is
            // fixed as this instance minus the subtrahend. A negative result is possible and is
            // kept as is, with no clamping or range check. The result is a fresh
            // DegreePerSecondSquared built by ReassignClone, leaving this instance untouched.
            if (subtrahend is IAbsolute)
                return ReassignClone(Value - subtrahend.Value);

            // A null subtrahend, or one that is neither an angular acceleration nor an IAbsolute,
            // always ends here with ArgumentInvalidAlert, and no partial result is returned. The
            // first argument is the same short summary used by Add. The second names both operands
            // through their ToString output, with this instance formatted as, for example, "90
            // °/s²".
            throw new ArgumentInvalidAlert(
                    "Incompatible units.",
                    $"{subtrahend} cannot be subtracted from {this}.");
        }

        /// <summary>
        /// Multiplies the value of this instance by a multiplier.
        /// </summary>
        /// <param name="multiplier">A multiplier.</param>
        /// <returns>
        /// The result of <see cref="Value"/> times <paramref name="multiplier"/> as an
        /// <see cref="IUnitizedValue"/>.
        /// </returns>
        IUnitizedValue IUnitizedValue.Multiply(double multiplier) => Multiply(multiplier);

        /// <summary>
        /// Divides the value of this instance by a divisor.
        /// </summary>
        /// <param name="divisor">A divisor.</param>
        /// <returns>
        /// The result of <see cref="Value"/> divided by <paramref name="divisor"/>
        /// as an <see cref="IUnitizedValue"/>.
        /// </returns>
        IUnitizedValue IUnitizedValue.Divide(double divisor) => Divide(divisor);
        #endregion

        #region Algebraic Math
        /// <summary>
        /// Adds the specified <see cref="IUnitizedValue"/> to the specified <see cref="DegreePerSecondSquared"/>.
        /// </summary>
        /// <param name="addend">
        /// A <see cref="IUnitizedValue"/> that adds to this instance.
        /// </param>
        /// <returns>
        /// The value of <paramref name="addend"/> added to <see cref="Value"/> 
        /// as a <see cref="DegreePerSecondSquared"/>.
        /// </returns>
        public DegreePerSecondSquared Add(DegreePerSecondSquared addend) => ReassignClone(Value + addend.Value);

        /// <summary>
        /// Subtracts the specified <see cref="IUnitizedValue"/> from 
        /// the specified <see cref="DegreePerSecondSquared"/>.
        /// </summary>
        /// <param name="subtrahend">
        /// An <see cref="IUnitizedValue"/> that is to be subtracted.
        /// </param>
        /// <returns>
        /// The value of <paramref name="subtrahend"/> added to 
        /// <see cref="Value"/> as a <see cref="DegreePerSecondSquared"/>.
        /// </returns>
        public DegreePerSecondSquared Subtract(DegreePerSecondSquared subtrahend) => ReassignClone(Value - subtrahend.Value);

        /// <summary>
        /// Multiplies the value of this instance by the specified
        /// instance of <see cref="Double"/>.
        /// </summary>
        /// <param name="multiplier">A multiplier.</param>
        /// <returns>
        /// The value of <see cref="Value"/> times <paramref name="multiplier"/> 
        /// as a <see cref="DegreePerSecondSquared"/>.
        /// </returns>
        public DegreePerSecondSquared Multiply(double multiplier) => ReassignClone(Value * multiplier);

        /// <summary>
        /// Divides the value of this instance by <paramref name="divisor"/>.
        /// </summary>
        /// <param name="divisor">A divisor.</param>
        /// <returns>
        /// The value of <see cref="Value"/> divided by <paramref name="divisor"/>
        /// as a <see cref="DegreePerSecondSquared"/>.
        /// </returns>
        public DegreePerSecondSquared Divide(double divisor) => ReassignClone(Value / divisor);
        #endregion

        #region Comparison
        #region Equals
        /// <summary>
        /// Determines if the value of this instance equals the value of a specified 
        /// instance.
        /// </summary>
        /// <param name="testValue">A <see cref="double"/>.</param>
        /// <returns>
        /// <c>true</c> if the value of this instance equals the value of the | Value parameter; otherwise, <c>false</c>.
        /// </returns>
        public bool Equals(double testValue)
            => MathNet.Numerics.Precision.AlmostEqual(Value, testValue, AngularAcceleration.DefaultEpsilon);

        /// <summary>
        /// Determines if the value of this instance does not equal the value of a
        /// specified instance.
        /// </summary>
        /// <param name="testValue">A <see cref="double"/>.</param>
        /// <returns>
        /// <c>true</c> if the value of this instance does not equal the value of 
        /// <paramref name="testValue"/>; otherwise, <c>false</c>.
        /// </returns>
        public bool NotEqual(double testValue) => !Equals(testValue);

        /// <summary>
        /// Determines if the value of this instance is less than the value of a specified 
        /// instance.
        /// </summary>
        /// <param name="testValue">A <see cref="double"/>.</param>
        /// <returns>
        /// <c>true</c> if the value of this instance is less than the value of 
        /// <paramref name="testValue"/>; otherwise, <c>false</c>.
        /// </returns>
        public bool LessThan(double testValue) => Value < testValue;

        /// <summary>
        /// Determines if the value of this instance is less than or equal the value of a
        /// specified instance.
        /// </summary>
        /// <param name="testValue">A <see cref="double"/>.</param>
        /// <returns>
        /// <c>true</c> if the value of this instance is less than or equal the value of
        /// <paramref name="testValue"/>; otherwise, <c>false</c>.
        /// </returns>
        public bool LessThanOrEqual(double testValue) => LessThan(testValue) || Equals(testValue);

        /// <summary>
        /// Determines if the value of this instance is greater than the value of a 
        /// specified instance.
        /// </summary>
        /// <param name="testValue">A <see cref="double"/>.</param>
        /// <returns>
        /// <c>true</c> if the value of this instance is greater than the value of 
        /// <paramref name="testValue"/>; otherwise, <c>false</c>.
        /// </returns>
        public bool GreaterThan(double testValue) => Value > testValue;

        /// <summary>
        /// Determines if the value of this instance is greater than or equal the value of
        /// a specified instance.
        /// </summary>
        /// <param name="testValue">A <see cref="double"/>.</param>
        /// <returns>
        /// <c>true</c> if the value of this instance is greater than or equal the value of
        /// <paramref name="testValue"/>; otherwise, <c>false</c>.
        /// </returns>
        public bool GreaterThanOrEqual(double testValue) => GreaterThan(testValue) || Equals(testValue);

        /// <summary>
        /// Determines if the value of this instance equals the value of a specified 
        /// instance.
        /// </summary>
        /// <param name="testValue">A <see cref="DegreePerSecondSquared"/>.</param>
        /// <returns>
        /// <c>true</c> if the value of this instance equals the value of the | Value parameter; otherwise, <c>false</c>.
        /// </returns>
        public bool Equals(DegreePerSecondSquared testValue) => Equals(testValue.Value);

        /// <summary>
        /// Determines if the value of this instance does not equal the value of a
        /// specified instance.
        /// </summary>
        /// <param name="testValue">A <see cref="DegreePerSecondSquared"/>.</param>
        /// <returns>
        /// <c>true</c> if the value of this instance does not equal the value of 
        /// <paramref name="testValue"/>; otherwise, <c>false</c>.
        /// </returns>
        public bool NotEqual(DegreePerSecondSquared testValue) => !Equals(testValue);

        /// <summary>
        /// Determines if the value of this instance is less than the value of a specified 
        /// instance.
        /// </summary>
        /// <param name="testValue">A <see cref="DegreePerSecondSquared"/>.</param>
        /// <returns>
        /// <c>true</c> if the value of this instance is less than the value of 
        /// <paramref name="testValue"/>; otherwise, <c>false</c>.
        /// </returns>
        public bool LessThan(DegreePerSecondSquared testValue) => LessThan(testValue.Value);

        /// <summary>
        /// Determines if the value of this instance is less than or equal the value of a
        /// specified instance.
        /// </summary>
        /// <param name="testValue">A <see cref="DegreePerSecondSquared"/>.</param>
        /// <returns>
        /// <c>true</c> if the value of this instance is less than or equal the value of
        /// <paramref name="testValue"/>; otherwise, <c>false</c>.
        /// </returns>
        public bool LessThanOrEqual(DegreePerSecondSquared testValue) => LessThanOrEqual(testValue.Value);

        /// <summary>
        /// Determines if the value of this instance is greater than the value of a 
        /// specified instance.
        /// </summary>
        /// <param name="testValue">A <see cref="DegreePerSecondSquared"/>.</param>
        /// <returns>
        /// <c>true</c> if the value of this instance is greater than the value of 
        /// <paramref name="testValue"/>; otherwise, <c>false</c>.
        /// </returns>
        public bool GreaterThan(DegreePerSecondSquared testValue) => GreaterThan(testValue.Value);

        /// <summary>
        /// Determines if the value of this instance is greater than or equal the value of
        /// a specified instance.
        /// </summary>
        /// <param name="testValue">A <see cref="DegreePerSecondSquared"/>.</param>
        /// <returns>
        /// <c>true</c> if the value of this instance is greater than or equal the value of
        /// <paramref name="testValue"/>; otherwise, <c>false</c>.
        /// </returns>
        public bool GreaterThanOrEqual(DegreePerSecondSquared testValue) => GreaterThanOrEqual(testValue.Value);

        /// <summary>
        /// Determines if the value of this instance equals the value of a specified 
        /// instance. Accounts for unit conversion.
        /// </summary>
        /// <param name="value">An <see cref="IAngularAcceleration"/>.</param>
        /// <returns>
        /// <c>true</c> if the value of this instance equals the value of the | Value parameter; otherwise, <c>false</c>.
        /// </returns>
        public bool Equals(IAngularAcceleration value) => Equals(ConvertFromSystemUnit(value.InSystemUnits()));

        /// <summary>
        /// Determines if the value of this instance equals the value of a specified 
        /// instance. Accounts for unit conversion.
        /// </summary>
        /// <param name="value">An <see cref="IAngularAcceleration"/>.</param>
        /// <returns>
        /// <c>true</c> if the value of this instance equals the value of the | Value
        /// parameter; otherwise, <c>false</c>.
        /// </returns>
        public bool Equals(IUnitizedValue value)
            => Equals((DegreePerSecondSquared)ConvertFromSystemUnit(
                ((IAngularAcceleration)value).InSystemUnits()));

        /// <summary>
        /// Determines if this instance does not equal value of a specified 
        /// <see cref="IUnitizedValue"/>. This method accounts for converting units.
        /// </summary>
        /// <param name="value">
        /// An <see cref="IAngularAcceleration"/> to test.
        /// </param>
        /// <returns>
        /// <c>true</c> if this instance does not equal the value of <paramref name="value"/>;
        /// otherwise, <c>false</c>.
        /// </returns>
        public bool NotEqual(IUnitizedValue value)
            => !Equals((DegreePerSecondSquared)ConvertFromSystemUnit(
                ((IAngularAcceleration)value).InSystemUnits()));

        /// <summary>
        /// Determines if this instance does less than the value of a specified 
        /// <see cref="IUnitizedValue"/>. This method accounts for converting units.
        /// </summary>
        /// <param name="value">
        /// An <see cref="IAngularAcceleration"/> to test.
        /// </param>
        /// <returns>
        /// <c>true</c> if this instance less than the value of <paramref name="value"/>;
        /// otherwise, <c>false</c>.
        /// </returns>
        public bool LessThan(IUnitizedValue value)
            => LessThan((DegreePerSecondSquared)ConvertFromSystemUnit(
                ((IAngularAcceleration)value).InSystemUnits()));

        /// <summary>
        /// Determines if this instance does less than or equal the value of a specified 
        /// <see cref="IUnitizedValue"/>. This method accounts for converting units.
        /// </summary>
        /// <param name="value">
        /// An <see cref="IAngularAcceleration"/> to test.
        /// </param>
        /// <returns>
        /// <c>true</c> if this instance less than or equal the value of <paramref name="value"/>;
        /// otherwise, <c>false</c>.
        /// </returns>
        public bool LessThanOrEqual(IUnitizedValue value)
            => LessThanOrEqual((DegreePerSecondSquared)ConvertFromSystemUnit(
                ((IAngularAcceleration)value).InSystemUnits()));

        /// <summary>
        /// Determines if this instance does greater than the value of a specified 
        /// <see cref="IUnitizedValue"/>. This method accounts for converting units.
        /// </summary>
        /// <param name="value">
        /// An <see cref="IAngularAcceleration"/> to test.
        /// </param>
        /// <returns>
        /// <c>true</c> if this instance greater than the value of <paramref name="value"/>;
        /// otherwise, <c>false</c>.
        /// </returns>
        public bool GreaterThan(IUnitizedValue value)
            => GreaterThan((DegreePerSecondSquared)ConvertFromSystemUnit(
                ((IAngularAcceleration)value).InSystemUnits()));

        /// <summary>
        /// Determines if this instance does greater than or equal the value of a specified 
        /// <see cref="IUnitizedValue"/>. This method accounts for converting units.
        /// </summary>
        /// <param name="value">
        /// An <see cref="IAngularAcceleration"/> to test.
        /// </param>
        /// <returns>
        /// <c>true</c> if this instance greater than or equal the value of <paramref name="value"/>;
        /// otherwise, <c>false</c>.
        /// </returns>
        public bool GreaterThanOrEqual(IUnitizedValue value)
            => GreaterThanOrEqual((DegreePerSecondSquared)ConvertFromSystemUnit(
                ((IAngularAcceleration)value).InSystemUnits()));
        #endregion

        #region CompareTo
        /// <summary>
        /// Compares this instance to a specified object and returns an indication of
        /// their relative values.
        /// </summary>
        /// <param name="other">
        /// An object to compare, or a null reference.
        /// </param>
        /// <returns>
        /// A signed number indicating the relative values of this instance and 
        /// <paramref name="other"/>.
        /// 
        /// <para>a negative integer if this instance is less than    <paramref name="other"/></para>
        /// <para>zero                if this instance is equal to    <paramref name="other"/></para>
        /// <para>a positive integer  if this instance is greater than <paramref name="other"/></para>
        /// </returns>
        public int CompareTo(object other) => CompareTo((IAngularAcceleration)other);

        /// <summary>
        /// Compares this instance to a specified <see cref="DegreePerSecondSquared"/> and returns an 
        /// indication of their relative values.
        /// </summary>
        /// <param name="other">
        /// An <see cref="DegreePerSecondSquared"/>.
        /// </param>
        /// <returns>
        /// A signed number indicating the relative values of this instance and 
        /// <paramref name="other"/>.
        /// 
        /// <para>a negative integer if this instance is less than    <paramref name="other"/></para>
        /// <para>zero                if this instance is equal to    <paramref name="other"/></para>
        /// <para>a positive integer  if this instance is greater than <paramref name="other"/></para>
        /// </returns>
        public int CompareTo(DegreePerSecondSquared other) => CompareTo((IAngularAcceleration)other);

        /// <summary>
        /// Compares this instance to an <see cref="IAngularAcceleration"/> and returns 
        /// an indication of their relative values. Unit conversion is accounted for.
        /// </summary>
        /// <param name="other">
        /// An <see cref="IAngularAcceleration"/>.
        /// </param>
        /// <returns>
        /// A signed number indicating the relative values of this instance and 
        /// <paramref name="other"/>.
        /// 
        /// <para>a negative integer if this instance is less than    <paramref name="other"/></para>
        /// <para>zero                if this instance is equal to    <paramref name="other"/></para>
        /// <para>a positive integer  if this instance is greater than <paramref name="other"/></para>
        /// </returns>
        public int CompareTo(IAngularAcceleration other)
            => MathNet.Numerics.Precision.CompareTo(
                InSystemUnits(), other.InSystemUnits(), AngularAcceleration.DefaultEpsilon);

        #endregion
        #endregion
    }
}
