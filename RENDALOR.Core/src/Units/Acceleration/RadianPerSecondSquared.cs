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
    /// Represents a angular acceleration in radians per second-squared.
    /// </summary>
    [DataContract]
    public struct rad_s2 : IComparable, IUnitizedValue, IAngularAcceleration,
        IEquatable<IAngularAcceleration>, IComparable<IAngularAcceleration>,
        IEquatable<RadianPerSecondSquared>, IComparable<RadianPerSecondSquared> {
        /// <summary>
        /// The category type corresponding to this unit type.
        /// </summary>
        private static readonly Type _categroyType = typeof(IAngularAcceleration);

        /// <summary>
        /// Initializes a new instance of <see cref="RadianPerSecondSquared"/>.
        /// </summary>
        /// <param name="value">The value for the new instance.</param>
        [JsonConstructor]
        public rad_s2(double value) => Value = value;

        /// <summary>
        /// Initializes a new instance of <see cref="RadianPerSecondSquared"/> from an 
        /// <see cref="IAngularAcceleration"/>.
        /// </summary>
        /// <param name="measurement">The measurement used to create this 
        /// new instance.</param>
        public rad_s2(IAngularAcceleration measurement)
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
        public static string Suffix => "rad/s²";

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
        /// <para>1 Rad/s² = 1 Rad/s²</para>
        /// </summary>
        /// <returns>Returns the converted value in SI system.</returns>
        public static double ConvertToSystemUnit(double value) => value;

        /// <summary>
        /// Converts a value from the SI system.
        /// 
        /// <para>1 Rad/s² = 1 Rad/s²</para>
        /// </summary>
        /// <returns>Returns the converted value from SI system.</returns>
        public static double ConvertFromSystemUnit(double value) => value;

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
        /// Conversion operator from the value to a <see cref="RadianPerSecondSquared"/> (this).
        /// </summary>
        /// <param name="number">Value to be converted to <see cref="RadianPerSecondSquared"/>.</param>
        public static implicit operator RadianPerSecondSquared(double number) => new RadianPerSecondSquared(number);

        /// <summary>
        /// Conversion operator from <see cref="RadianPerSecondSquared"/> to <see cref="DegreePerSecondSquared"/>.
        /// </summary>
        /// <param name="measurement"><see cref="RadianPerSecondSquared"/> measurement to convert from.</param>
        public static explicit operator DegreePerSecondSquared(RadianPerSecondSquared measurement) => new DegreePerSecondSquared(
            DegreePerSecondSquared.ConvertFromSystemUnit(measurement.InSystemUnits()));
        #endregion

        #region Operators
        /// <summary>
        /// Unitary positive operator. Returns the same object (not a new instance of the object).
        /// </summary>
        public static RadianPerSecondSquared operator +(RadianPerSecondSquared object1) => object1;

        /// <summary>
        /// Unitary negation operator. Returns a <see cref="RadianPerSecondSquared"/> with a negated <see cref="Value"/>.
        /// </summary>
        public static RadianPerSecondSquared operator -(RadianPerSecondSquared object1) => new RadianPerSecondSquared(-object1.Value);

        /// <summary>
        /// Addition operator. Returns a <see cref="RadianPerSecondSquared"/> with the added <see cref="Value"/>.
        /// </summary>
        public static RadianPerSecondSquared operator +(RadianPerSecondSquared object1, RadianPerSecondSquared object2) => new RadianPerSecondSquared(object1.Value + object2.Value);

        /// <summary>
        /// Subtract operator. Returns a <see cref="RadianPerSecondSquared"/> with the subtracted <see cref="Value"/>.
        /// </summary>
        public static RadianPerSecondSquared operator -(RadianPerSecondSquared object1, RadianPerSecondSquared object2) => new RadianPerSecondSquared(object1.Value - object2.Value);

        /// <summary>
        /// Multiplication operator. Returns a <see cref="RadianPerSecondSquared"/> with the multiplied <see cref="Value"/>.
        /// </summary>
        public static RadianPerSecondSquared operator *(RadianPerSecondSquared object1, double object2) => new RadianPerSecondSquared(object1.Value * object2);

        /// <summary>
        /// Division operator. Returns a <see cref="RadianPerSecondSquared"/> with the divided <see cref="Value"/>.
        /// </summary>
        public static RadianPerSecondSquared operator /(RadianPerSecondSquared object1, double object2) => new RadianPerSecondSquared(object1.Value / object2);

        /// <summary>
        /// Equals operator. Returns a <see cref="bool"/> true if equal, false if not equal. Accounts for unit conversion.
        /// </summary>
        public override bool Equals(object obj) => obj switch
        {
            null => false,
            IAngularAcceleration measurement => Equals(measurement),
            _ => false
        };

        /// <summary>
        /// Override GetHashCode operator. Returns the hash code of the <see cref="Value"/>.
        /// </summary>
        public override int GetHashCode() => Value.GetHashCode();

        /// <summary>
        /// Equality operator. Returns a <see cref="bool"/> true if equal, false if not equal.
        /// </summary>
        public static bool operator ==(RadianPerSecondSquared object1, RadianPerSecondSquared object2) =>
            MathNet.Numerics.Precision.AlmostEqual(
                object1.Value, object2.Value, AngularAcceleration.DefaultEpsilon);

        /// <summary>
        /// Inequality operator. Returns a <see cref="bool"/> true if not equal, false if equal.
        /// </summary>
        public static bool operator !=(RadianPerSecondSquared object1, RadianPerSecondSquared object2) => !(object1 == object2);

        /// <summary>
        /// Greater than operator. Returns a <see cref="bool"/> true if greater, false if not.
        /// </summary>
        public static bool operator >(RadianPerSecondSquared object1, RadianPerSecondSquared object2) => object1.Value > object2.Value;

        /// <summary>
        /// Greater than or equal operator. Returns a <see cref="bool"/> true if greater, false if not.
        /// </summary>
        public static bool operator >=(RadianPerSecondSquared object1, RadianPerSecondSquared object2) => object1.Value >= object2.Value;

        /// <summary>
        /// Less than operator. Returns a <see cref="bool"/> true if less, false if not.
        /// </summary>
        public static bool operator <(RadianPerSecondSquared object1, RadianPerSecondSquared object2) => object1.Value < object2.Value;

        /// <summary>
        /// Less than or equal operator. Returns a <see cref="bool"/> true if less, false if not.
        /// </summary>
        public static bool operator <=(RadianPerSecondSquared object1, RadianPerSecondSquared object2) => object1.Value <= object2.Value;

        /// <summary>
        /// Converts this into the SI system
        /// </summary>
        /// <returns>Returns the SI value</returns>
        public double InSystemUnits() => ConvertToSystemUnit(Value);

        /// <summary>
        /// Reassigns the <see cref="Value"/> of this object.
        /// </summary>
        /// <param name="newValue">The new value.</param>
        public RadianPerSecondSquared ReassignClone(double newValue) => new RadianPerSecondSquared(newValue);

        /// <summary>
        /// Clones this instance.
        /// </summary>
        public RadianPerSecondSquared Clone() => new RadianPerSecondSquared(Value);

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
            // ConvertToSystemUnit and ConvertFromSystemUnit are both identities for this type, so
            // this branch amounts to Value plus the addend's value in radians per second squared.
            // The result is always expressed in radians. For example, 1 rad/s² plus 90 °/s²
            // becomes 1 + 1.5708 = 2.5708 rad/s², while the same pair added from the degree side
            // yields about 147.2958 °/s², so the operand order decides the unit and the stored
            // Value. Keeping the conversion calls, rather than adding Value directly, is what
            // scales addends of other angular units, such as degrees, correctly. This check must
            // come before the IAbsolute check, so that a type implementing both interfaces is
            // converted rather than added as a bare number. No scaling happens on this side, so
            // the sum overflows only when the radian totals themselves exceed double range; for
            // example, 1e308 + 1e308 gives positive infinity. A NaN on either side gives a result
            // whose IsValid is false.
            if (addend is IAngularAcceleration)
                return ReassignClone(
                    ConvertFromSystemUnit(
                        InSystemUnits() + addend.InSystemUnits()));

            // An IAbsolute addend is added as a plain number taken to be in radians per second
            // squared. For example, 2 rad/s² plus an absolute value of 0.5 gives 2.5 rad/s². The
            // addend's Value is read directly, and InSystemUnits is not called on this path. The
            // angular check runs first, so only addends that are not angular accelerations get
            // here. The sum is wrapped in a new RadianPerSecondSquared by ReassignClone, so this
            // instance keeps its Value. Overflow yields infinity rather than an exception.
            if (addend is IAbsolute)
                return ReassignClone(Value + addend.Value);

            // Any other addend ends here, including a null addend, because neither is test matches
            // null. There is no fallback result for mixed categories, so code calling
            // IUnitizedValue.Add with values of unknown category needs to handle
            // ArgumentInvalidAlert. The detail text interpolates both operands, which calls their
            // ToString. This instance appears as its invariant-culture number plus suffix, for
            // example "1.5 rad/s²", and the addend appears in whatever form its own ToString
            // produces.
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

            // The difference is taken in radians per second squared as this instance minus the
            // subtrahend. Because the conversions of this type are identities, the result stays in
            // radians without rescaling. For example, 2 rad/s² minus 90 °/s² gives 2 − 1.5708 =
            // 0.4292 rad/s². Computed from the degree side, 90 °/s² minus 2 rad/s² gives about
            // −24.5916 °/s², so the operand order fixes both the sign and the unit of the result.
            // This branch must stay ahead of the IAbsolute check, so that types implementing both
            // interfaces are converted. Subtracting two equal infinities gives NaN, making IsValid
            // false on the result. Test differences of nearly equal values with the
            // tolerance-based Equals overloads, which use AngularAcceleration.DefaultEpsilon,
            // rather than comparing them to zero exactly.
            if (subtrahend is IAngularAcceleration)
                return ReassignClone(
                    ConvertFromSystemUnit(
                        InSystemUnits() - subtrahend.InSystemUnits()));

            // An IAbsolute subtrahend is removed as a plain number in radians per second squared,
            // without conversion. For example, 2 rad/s² minus an absolute value of 0.5 gives 1.5
            // rad/s². No range check follows, so a negative result such as 0.5 − 2 = −1.5 rad/s²
            // is returned as is. The subtraction produces a new RadianPerSecondSquared through
            // ReassignClone and leaves this instance unchanged.
            if (subtrahend is IAbsolute)
                return ReassignClone(Value - subtrahend.Value);

            // A null subtrahend, or one that is neither an angular acceleration nor an IAbsolute,
            // always ends in ArgumentInvalidAlert; no value is returned and this instance is not
            // changed. The summary text is the same as in Add. The detail text names the
            // subtrahend first and this instance second, each through ToString, so the rendered
            // order is the reverse of the computed order, this instance minus the subtrahend.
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
        /// Adds the specified <see cref="IUnitizedValue"/> to the specified <see cref="RadianPerSecondSquared"/>.
        /// </summary>
        /// <param name="addend">
        /// A <see cref="IUnitizedValue"/> that adds to this instance.
        /// </param>
        /// <returns>
        /// The value of <paramref name="addend"/> added to <see cref="Value"/> 
        /// as a <see cref="RadianPerSecondSquared"/>.
        /// </returns>
        public RadianPerSecondSquared Add(RadianPerSecondSquared addend) => ReassignClone(Value + addend.Value);

        /// <summary>
        /// Subtracts the specified <see cref="IUnitizedValue"/> from 
        /// the specified <see cref="RadianPerSecondSquared"/>.
        /// </summary>
        /// <param name="subtrahend">
        /// An <see cref="IUnitizedValue"/> that is to be subtracted.
        /// </param>
        /// <returns>
        /// The value of <paramref name="subtrahend"/> added to 
        /// <see cref="Value"/> as a <see cref="RadianPerSecondSquared"/>.
        /// </returns>
        public RadianPerSecondSquared Subtract(RadianPerSecondSquared subtrahend) => ReassignClone(Value - subtrahend.Value);

        /// <summary>
        /// Multiplies the value of this instance by the specified
        /// instance of <see cref="Double"/>.
        /// </summary>
        /// <param name="multiplier">A multiplier.</param>
        /// <returns>
        /// The value of <see cref="Value"/> times <paramref name="multiplier"/> 
        /// as a <see cref="RadianPerSecondSquared"/>.
        /// </returns>
        public RadianPerSecondSquared Multiply(double multiplier) => ReassignClone(Value * multiplier);

        /// <summary>
        /// Divides the value of this instance by <paramref name="divisor"/>.
        /// </summary>
        /// <param name="divisor">A divisor.</param>
        /// <returns>
        /// The value of <see cref="Value"/> divided by <paramref name="divisor"/>
        /// as a <see cref="RadianPerSecondSquared"/>.
        /// </returns>
        public RadianPerSecondSquared Divide(double divisor) => ReassignClone(Value / divisor);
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
        /// <param name="testValue">A <see cref="RadianPerSecondSquared"/>.</param>
        /// <returns>
        /// <c>true</c> if the value of this instance equals the value of the | Value parameter; otherwise, <c>false</c>.
        /// </returns>
        public bool Equals(RadianPerSecondSquared testValue) => Equals(testValue.Value);

        /// <summary>
        /// Determines if the value of this instance does not equal the value of a
        /// specified instance.
        /// </summary>
        /// <param name="testValue">A <see cref="RadianPerSecondSquared"/>.</param>
        /// <returns>
        /// <c>true</c> if the value of this instance does not equal the value of 
        /// <paramref name="testValue"/>; otherwise, <c>false</c>.
        /// </returns>
        public bool NotEqual(RadianPerSecondSquared testValue) => !Equals(testValue);

        /// <summary>
        /// Determines if the value of this instance is less than the value of a specified 
        /// instance.
        /// </summary>
        /// <param name="testValue">A <see cref="RadianPerSecondSquared"/>.</param>
        /// <returns>
        /// <c>true</c> if the value of this instance is less than the value of 
        /// <paramref name="testValue"/>; otherwise, <c>false</c>.
        /// </returns>
        public bool LessThan(RadianPerSecondSquared testValue) => LessThan(testValue.Value);

        /// <summary>
        /// Determines if the value of this instance is less than or equal the value of a
        /// specified instance.
        /// </summary>
        /// <param name="testValue">A <see cref="RadianPerSecondSquared"/>.</param>
        /// <returns>
        /// <c>true</c> if the value of this instance is less than or equal the value of
        /// <paramref name="testValue"/>; otherwise, <c>false</c>.
        /// </returns>
        public bool LessThanOrEqual(RadianPerSecondSquared testValue) => LessThanOrEqual(testValue.Value);

        /// <summary>
        /// Determines if the value of this instance is greater than the value of a 
        /// specified instance.
        /// </summary>
        /// <param name="testValue">A <see cref="RadianPerSecondSquared"/>.</param>
        /// <returns>
        /// <c>true</c> if the value of this instance is greater than the value of 
        /// <paramref name="testValue"/>; otherwise, <c>false</c>.
        /// </returns>
        public bool GreaterThan(RadianPerSecondSquared testValue) => GreaterThan(testValue.Value);

        /// <summary>
        /// Determines if the value of this instance is greater than or equal the value of
        /// a specified instance.
        /// </summary>
        /// <param name="testValue">A <see cref="RadianPerSecondSquared"/>.</param>
        /// <returns>
        /// <c>true</c> if the value of this instance is greater than or equal the value of
        /// <paramref name="testValue"/>; otherwise, <c>false</c>.
        /// </returns>
        public bool GreaterThanOrEqual(RadianPerSecondSquared testValue) => GreaterThanOrEqual(testValue.Value);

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
            => Equals((RadianPerSecondSquared)ConvertFromSystemUnit(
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
            => !Equals((RadianPerSecondSquared)ConvertFromSystemUnit(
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
            => LessThan((RadianPerSecondSquared)ConvertFromSystemUnit(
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
            => LessThanOrEqual((RadianPerSecondSquared)ConvertFromSystemUnit(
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
            => GreaterThan((RadianPerSecondSquared)ConvertFromSystemUnit(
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
            => GreaterThanOrEqual((RadianPerSecondSquared)ConvertFromSystemUnit(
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
        /// Compares this instance to a specified <see cref="RadianPerSecondSquared"/> and returns an 
        /// indication of their relative values.
        /// </summary>
        /// <param name="other">
        /// An <see cref="RadianPerSecondSquared"/>.
        /// </param>
        /// <returns>
        /// A signed number indicating the relative values of this instance and 
        /// <paramref name="other"/>.
        /// 
        /// <para>a negative integer if this instance is less than    <paramref name="other"/></para>
        /// <para>zero                if this instance is equal to    <paramref name="other"/></para>
        /// <para>a positive integer  if this instance is greater than <paramref name="other"/></para>
        /// </returns>
        public int CompareTo(RadianPerSecondSquared other) => CompareTo((IAngularAcceleration)other);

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
