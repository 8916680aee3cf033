using RENDALOR.Alerts;
using MathNet.Numerics;
using Newtonsoft.Json;
using System;
using System.Globalization;
using System.Runtime.Serialization;

namespace RENDALOR.Units.Electrical
{
    /// <summary>
    /// This struct provides a unit of measure for electrical resistivity in ohm-metres.
    /// </summary>
    [DataContract]
    public struct ohm_m : IComparable, IUnitizedValue, IElectricResistivity, IEquatable<OhmMeter>, IEquatable<IElectricResistivity>, IComparable<OhmMeter>, IComparable<IElectricResistivity>
    {
        //Category type definition - this is used to help disambiguate math and other context appropriate calls.
        private static readonly Type _categroyType = typeof(IElectricResistivity);

        #region ... Constructors ...

        /// <summary>
        /// Initializes this object with the passed value assuming a NONE metric.
        /// </summary>
        /// <param name="value">Number received.</param>
        [JsonConstructor]
        public ohm_m(double value)
        {
            // The property setter is private, so Json.NET matches the serialized Value member to
            // this parameter by name and deserializes through this constructor. The number is
            // stored as ohm-metres without conversion. NaN is accepted here and only shows up
            // through IsValid returning false.
            Value = value;
        }

        /// <summary>
        /// Initializes this object with the passed resistivity measurement assuming whatever unit of measure it has as its base.
        /// </summary>
        /// <param name="measurement">ElectricResistivity to use.</param>
        public ohm_m(IElectricResistivity measurement) : this()
        {
            // The measurement is read through its system-unit value, so a resistivity in any unit
            // is rescaled into ohm-metres rather than copied by raw number. A null measurement
            // throws NullReferenceException.
            Value = ConvertFromSystemUnit(measurement.InSystemUnits());
        }
        #endregion

        #region ... Properties ...
        /// <summary>
        /// The current value as a double floating point number.
        /// </summary>
        [DataMember]
        public double Value { readonly get; private set; }

        /// <summary>
        /// The suffix that will be appended to fine grained ToString() calls.
        /// </summary>
        public static string Suffix => "Ω/m";

        /// <summary>
        /// Returns suffix since virtual properties can't be assigned to statics.
        /// </summary>
        string IUnitizedValue.Suffix => Suffix;

        /// <summary>
        /// Returns true if this unit is in a valid (e.g. non-NaN) state.
        /// </summary>
        public bool IsValid => !double.IsNaN(Value);

        /// <summary>
        /// Returns the category type reference.  
        /// </summary>
        public Type CategoryType => _categroyType;
        #endregion


        #region ... Static Methods ...
        /// <summary>
        /// Converts the current unit into its system-equivalent value of type <see cref="OhmMeter"/>.
        /// </summary>
        /// <returns></returns>
        public static double ConvertToSystemUnit(double value) => value;

        /// <summary>
        /// Converts the current unit from a <see cref="OhmMeter"/> into its scaled value.
        /// </summary>
        /// <returns></returns>
        public static double ConvertFromSystemUnit(double value) => value;

        /// <summary>
        /// Converts the passed in value to system units according to the instance type.
        /// </summary>
        /// <param name="value">Value to convert</param>
        /// <returns>Value converted to system units.</returns>
        public double ConvertToSystemUnitFromInstance(double value)
        {
            // This forwards to the static conversion so code holding only an instance, such as
            // through an interface, can reach it. The conversion is identity, so the value comes
            // back unchanged.
            return ConvertToSystemUnit(value);
        }

        /// <summary>
        /// Converts the passed in value from system units according to the instance type.
        /// </summary>
        /// <param name="value">Value to convert</param>
        /// <returns>Value converted from system units.</returns>
        public double ConvertFromSystemUnitFromInstance(double value)
        {
            // This forwards to the static conversion for the same reason as the method above. The
            // conversion is identity, so 42 returns 42.
            return ConvertFromSystemUnit(value);
        }
        #endregion

        #region ... Casting Operators ...

        //Implicit conversion - this permits auto-casting, which allows math operations.

        /// <summary>
        /// Autocast from a double to a generic unit type.
        /// </summary>
        /// <param name="number">Number to convert.</param>
        public static implicit operator OhmMeter(double number) => new OhmMeter(number);

        #endregion

        #region  Operator Overrides
        /// <summary>
        /// Return instance unchanged.
        /// </summary>
        /// <param name="object1">Type used for operation.</param>
        /// <returns>Passed in object type.</returns>
        public static OhmMeter operator +(OhmMeter object1) => object1;

        /// <summary>
        /// Return instance negated.
        /// </summary>
        /// <param name="object1">Type used for operation.</param>
        /// <returns>Passed in object type.</returns>
        public static OhmMeter operator -(OhmMeter object1) => new OhmMeter(object1.Value * -1);

        /// <summary>
        /// Add two instances together and return a new instance.
        /// </summary>
        /// <param name="object1">First type used for operation.</param>
        /// <param name="object2">Second type used for operation.</param>
        /// <returns>the sum of internal values.</returns>
        public static OhmMeter operator +(OhmMeter object1, OhmMeter object2) => new OhmMeter(object1.Value + object2.Value);

        /// <summary>
        /// Subtract two instances together and return a new instance.
        /// </summary>
        /// <param name="object1">First type used for operation.</param>
        /// <param name="object2">Second type used for operation.</param>
        /// <returns>the difference between the two internal values.</returns>
        public static OhmMeter operator -(OhmMeter object1, OhmMeter object2) => new OhmMeter(object1.Value - object2.Value);

        /// <summary>
        /// Multiply this instance by the given multiplier.
        /// </summary>
        /// <param name="object1">First type used for operation.</param>
        /// <param name="object2">Second type used for operation.</param>
        /// <returns></returns>
        public static OhmMeter operator *(OhmMeter object1, double object2) => new OhmMeter(object1.Value * object2);

        /// <summary>
        /// Divides this instance by the given divisor.
        /// </summary>
        /// <param name="object1">First type used for operation.</param>
        /// <param name="object2">Second type used for operation.</param>
        /// <returns></returns>
        public static OhmMeter operator /(OhmMeter object1, double object2) => new OhmMeter(object1.Value / object2);
        #endregion

        #region  These are used to force implementation, but can be removed as needed. These improve readability in non-math scenarios.
        /// <summary>
        /// Implementation of IEquatable
        /// </summary>
        /// <param name="obj"><see cref="object"/> to test.</param>
        /// <returns><see cref="bool"/> that is whether this instance equals the one passed.</returns>
        public override bool Equals(object obj) => obj is IElectricResistivity measurement && Equals(measurement);

        /// <summary>
        /// Implementation of GetHashCode
        /// </summary>
        /// <returns><see cref="int"/> that is the hashcode of this instance.</returns>
        public override int GetHashCode() => Value.GetHashCode();

        /// <summary>
        /// Overload for == operator.
        /// </summary>
        /// <param name="object1">First object for evaluation.</param>
        /// <param name="object2">Second object for evaluation.</param>
        /// <returns></returns>
        public static bool operator ==(OhmMeter object1, OhmMeter object2) => Precision.AlmostEqual(object1.Value, object2.Value, ElectricResistivity.DefaultEpsilon);

        /// <summary>
        /// Overload for != operator.
        /// </summary>
        /// <param name="object1">First object for evaluation.</param>
        /// <param name="object2">Second object for evaluation.</param>
        /// <returns></returns>
        public static bool operator !=(OhmMeter object1, OhmMeter object2) => !(object1 == object2);

        /// <summary>
        /// Overload for &gt; operator.
        /// </summary>
        /// <param name="object1">First object for evaluation.</param>
        /// <param name="object2">Second object for evaluation.</param>
        /// <returns></returns>
        public static bool operator >(OhmMeter object1, OhmMeter object2) => object1.Value > object2.Value;

        /// <summary>
        /// Overload for &gt;= operator.
        /// </summary>
        /// <param name="object1">First object for evaluation.</param>
        /// <param name="object2">Second object for evaluation.</param>
        /// <returns></returns>
        public static bool operator >=(OhmMeter object1, OhmMeter object2) => object1.Value >= object2.Value;

        /// <summary>
        /// Overload for &lt; operator.
        /// </summary>
        /// <param name="object1">First object for evaluation.</param>
        /// <param name="object2">Second object for evaluation.</param>
        /// <returns></returns>
        public static bool operator <(OhmMeter object1, OhmMeter object2) => object1.Value < object2.Value;

        /// <summary>
        /// Overload for &lt;= operator.
        /// </summary>
        /// <param name="object1">First object for evaluation.</param>
        /// <param name="object2">Second object for evaluation.</param>
        /// <returns></returns>
        public static bool operator <=(OhmMeter object1, OhmMeter object2) => object1.Value <= object2.Value;
        #endregion

        #region ... Conversion After... ...
        /// <summary>
        /// Returns the current measurement as its base unit of measure.
        /// </summary>
        /// <returns><see cref="double"/> value of the current measurement transformed into system units.</returns>
        public double InSystemUnits()
        {
            // Ohm-metres are the system unit and the conversion is identity, so this always
            // returns Value unchanged.
            return ConvertToSystemUnit(Value);
        }

        #endregion

        #region ... Object operations ...

        /// <summary>
        /// / / Create a clone of of the current instance as the given type. 
        /// </summary>
        /// <param name="newValue">Value to use for new instance.</param>
        /// <returns><see cref="OhmMeter"/>Reassigned copy of the current instance.</returns>
        public OhmMeter ReassignClone(double newValue) => new OhmMeter(newValue);

        /// <summary>
        /// / / Create a clone of of the current instance as the given type. 
        /// </summary>        
        /// <returns><see cref="OhmMeter"/>copy of the current instance.</returns>
        public OhmMeter Clone() => new OhmMeter(Value);

        /// <summary>
        /// This explicit interface implementation returns the new struct boxed as IUnitizedValue.
        /// Direct calls on an OhmMeter still bind to the typed public ReassignClone, which returns
        /// the struct unboxed.
        /// </summary>
        IUnitizedValue IUnitizedValue.ReassignClone(double newValue) => ReassignClone(newValue);

        /// <summary>
        /// The copy is boxed as IUnitizedValue in the same way as ReassignClone, and it carries the
        /// same Value as this instance.
        /// </summary>
        IUnitizedValue IUnitizedValue.Clone() => Clone();


        /// <summary>
        /// Converts instance to string representation.
        /// </summary>
        /// <returns></returns>
        public override string ToString() => $"{Value.ToString(CultureInfo.InvariantCulture)} {Suffix}";

        /// <summary>
        /// Converts instance to a formatted string, with the desired number of decimal places.
        /// </summary>
        /// <param name="decimalPlaces">Required precision.</param>
        /// <returns><see cref="string"/> that is the formatted conversion.</returns>

        public string ToString(int decimalPlaces)
        {
            // The leading "0" keeps at least one integer digit, and each '#' is an optional
            // decimal, so trailing zeros are dropped. With 3 places the format is "#0.###": 0.1234
            // prints "0.123" and 2.5 prints "2.5". Zero or a negative count selects "#0" and
            // rounds to a whole number, so 2.7 prints "3". The branch also keeps a negative count
            // away from new string, which would throw ArgumentOutOfRangeException.
            var format = decimalPlaces > 0 ? "#0." + new string('#', decimalPlaces) : "#0";
            var numericString = Value.ToString(format);
            // The suffix follows after one space, the same layout as the parameterless ToString().
            return $"{numericString} {Suffix}";
        }

        #region ... Math Operations ...

        /// <summary>
        /// EXPLICIT units interface implementation for Add.
        /// </summary>
        /// <param name="addend">Value to add.</param>
        /// <returns><see cref="IUnitizedValue"/> result.</returns>
        IUnitizedValue IUnitizedValue.Add(IUnitizedValue addend)
        {
            // The resistivity test runs before the absolute-unit test, so a value that is a
            // resistivity is always added through system units and never reaches the rejection
            // below. A null addend fails both pattern tests and falls through to the last branch.
            if (addend is IElectricResistivity) {
                // Both operands go to system units, are summed, and come back in this unit. Both
                // conversions here are identity, so 5 Ω·m plus a resistivity whose InSystemUnits()
                // is 42 gives 47.
                return ReassignClone(ConvertFromSystemUnit(InSystemUnits() + addend.InSystemUnits()));
            }
            else if (addend is Units.Absolute.IAbsolute) {
                // Absolute units of another category are refused rather than summed by raw number.
                // The message text is built from ToString() of both operands.
                throw new Alerts.ArgumentInvalidAlert("Incompatible units.",$"{addend} cannot be added to {this}.");
            }
            else {
                // Any other unit belongs to a different category and is rejected as incompatible.
                throw new Alerts.ArgumentInvalidAlert("Incompatible units.",$"{addend} cannot be added to {this}.");
            }
        }
        /// <summary>
        /// EXPLICIT units interface implementation for Subtract.
        /// </summary>
        /// <param name="subtrahend">Value to subtract.</param>
        /// <returns><see cref="IUnitizedValue"/> result.</returns>
        IUnitizedValue IUnitizedValue.Subtract(IUnitizedValue subtrahend)
        {
            // The branch order matches Add: resistivities first, absolute units rejected, and
            // everything else rejected too. A null subtrahend falls through to the last branch.
            if (subtrahend is IElectricResistivity) {
                // The result is this minus the subtrahend, computed in system units. For example,
                // 5 minus a resistivity of 42 gives -37.
                return ReassignClone(ConvertFromSystemUnit(InSystemUnits() - subtrahend.InSystemUnits()));
            }
            else if (subtrahend is Units.Absolute.IAbsolute) {
                // Absolute units of another category cannot be subtracted. The message text is
                // built from ToString() of both operands.
                throw new Alerts.ArgumentInvalidAlert("Incompatible units.", $"{subtrahend} cannot be subtracted from {this}.");
            }
            else {
                // Any other unit belongs to a different category and cannot be subtracted.
                throw new Alerts.ArgumentInvalidAlert("Incompatible units.", $"{subtrahend} cannot be subtracted from {this}.");
            }
        }

        /// <summary>
        /// EXPLICIT units interface implementation for Multiply.
        /// </summary>
        /// <param name="multiplier">Value to multiply by.</param>
        /// <returns><see cref="IUnitizedValue"/> result.</returns>
        IUnitizedValue IUnitizedValue.Multiply(double multiplier) => Multiply(multiplier);

        /// <summary>
        /// EXPLICIT units interface implementation for Divide.
        /// </summary>
        /// <param name="divisor">Value to add.</param>
        /// <returns><see cref="IUnitizedValue"/> result.</returns>
        IUnitizedValue IUnitizedValue.Divide(double divisor) => Divide(divisor);

        /// <summary>
        /// Method for adding2two instances together and returns a new instance of that type. This can be accessed via operationally via
        /// calls as follows:<br />
        /// <c><![CDATA[var result = new OhmMeter(5d) + new OhmMeter(42d);]]></c><br />
        /// <i><b>Or</b></i><br />
        /// <c><![CDATA[var result = new OhmMeter(5d).Add(new OhmMeter(42d));]]></c><br />
        /// </summary>
        /// <param name="addend">Value to add.</param>
        /// <returns><see cref="OhmMeter"/> result.</returns>
        public OhmMeter Add(OhmMeter addend) => ReassignClone(Value + addend.Value);

        /// <summary>
        /// Method to subtract2two instances together and returns a new instance of that type. This can be accessed via operationally via
        /// calls as follows:<br />
        /// <c><![CDATA[var result = new OhmMeter(5d) - new OhmMeter(42d);]]></c><br />
        /// <i><b>Or</b></i><br />
        /// <c><![CDATA[var result = new OhmMeter(5d).Subtract(new OhmMeter(42d));]]></c><br />
        /// </summary>
        /// <param name="subtrahend">Value to subtract.</param>
        /// <returns><see cref="OhmMeter"/> result.</returns>
        public OhmMeter Subtract(OhmMeter subtrahend) => ReassignClone(Value - subtrahend.Value);

        /// <summary>
        /// This can be accessed via operationally via
        /// calls as follows:<br />
        /// <c><![CDATA[var result = new OhmMeter(5d) * 42d;]]></c><br />
        /// <i><b>Or</b></i><br />
        /// <c><![CDATA[var result = new OhmMeter(5d).Multiply(42d);]]></c><br />
        /// </summary>
        /// <param name="multiplier">Value to multiply by.</param>
        /// <returns></returns>
        public OhmMeter Multiply(double multiplier) => ReassignClone(Value * multiplier);

        /// <summary>
        /// This can be accessed via operationally via
        /// calls as follows:<br />
        /// <c><![CDATA[var result = new OhmMeter(5d) / 42d;]]></c><br />
        /// <i><b>Or</b></i><br />
        /// <c><![CDATA[var result = new OhmMeter(5d).Divide(42d);]]></c><br />
        /// </summary>
        /// <param name="divisor">Magnitude to divide by.</param>
        /// <returns></returns>
        public OhmMeter Divide(double divisor) => ReassignClone(Value / divisor);
        #endregion

        #region ... Comparison Methods ... 
        /// <summary>
        /// Determines whether one instance of <see cref="OhmMeter" /> is almost equal to another value using double precision.
        /// </summary>
        /// <param name="testValue">Double used for comparison</param>
        /// <returns>
        /// <para>
        /// True/False whether one instance of <see cref="OhmMeter" /> is almost equal to another value using the DefaultEpsilon set for type.
        /// </para>
        /// </returns>
        /// <remarks>
        /// Comparison made using double rather than instance.
        /// </remarks>
        public bool Equals(double testValue) => Precision.AlmostEqual(Value, testValue, ElectricResistivity.DefaultEpsilon);

        /// <summary>
        /// Determines whether one instance of <see cref="OhmMeter" /> is almost not equal to another value using double precision.
        /// </summary>
        /// <param name="testValue">Double used for comparison</param>
        /// <returns>
        /// <para>
        /// True/False whether one instance of <see cref="OhmMeter" /> is almost not equal to another value using the DefaultEpsilon set for type.
        /// </para>
        /// </returns>
        /// <remarks>
        /// Comparison made using double rather than instance.
        /// </remarks>
        public bool NotEqual(double testValue) => !Equals(testValue);

        /// <summary>
        /// Determines if one instance of <see cref="OhmMeter" /> is less than another value using double precision.
        /// </summary>
        /// <param name="testValue">Value for comparison</param>
        /// <returns>
        /// <para>
        /// True/False whether one instance of the type is lower than another.
        /// </para>
        /// </returns>
        /// <remarks>
        /// Comparison made using double rather than instance.
        /// </remarks>
        public bool LessThan(double testValue) => Value < testValue;

        /// <summary>
        /// Determines if one instance of <see cref="OhmMeter"/> is less than or almost equal to another value using double precision.
        /// </summary>
        /// <param name="testValue">Value for comparison</param>
        /// <returns>
        /// <para>
        /// True/False whether one instance of the type is lower than or equal to another.
        /// </para>
        /// </returns>
        /// <remarks>
        /// Comparison made using double rather than instance.
        /// </remarks>
        public bool LessThanOrEqual(double testValue)
        {
            // The strict comparison is tried first, and the tolerance test runs only when it
            // fails. A Value just above testValue but within DefaultEpsilon therefore still counts
            // as less than or equal. NaN fails both tests and yields false.
            if (!LessThan(testValue))
            {
                // Not strictly less, so the result depends only on whether the two values are
                // almost equal under DefaultEpsilon.
                return Equals(testValue);
            }

            // Reached only when Value is strictly below testValue, so no tolerance check is
            // needed.
            return true;
        }

        /// <summary>
        /// Determines if one instance of <see cref="OhmMeter"/> is greater than another value using double precision.
        /// </summary>
        /// <param name="testValue">Value for comparison</param>
        /// <returns>
        /// <para>
        /// True/False whether one instance of <see cref="OhmMeter"/> is greater than another.
        /// </para>
        /// </returns>
        /// <remarks>
        /// Comparison made using double rather than instance.
        /// </remarks>
        public bool GreaterThan(double testValue) => Value > testValue;

        /// <summary>
        /// Determines if one instance of <see cref="OhmMeter"/> is greater than or almost equal to another value using double precision.
        /// </summary>
        /// <param name="testValue">Value for comparison</param>
        /// <returns>
        /// <para>
        /// True/False whether one instance of the type is greater than or equal to another.
        /// </para>
        /// </returns>
        /// <remarks>
        /// Comparison made using default epsilon delta of managed double type for comparison.
        /// </remarks>
        public bool GreaterThanOrEqual(double testValue)
        {
            // The strict comparison is tried first, and the tolerance test runs only when it
            // fails. A Value just below testValue but within DefaultEpsilon therefore still counts
            // as greater than or equal. NaN fails both tests and yields false.
            if (!GreaterThan(testValue))
            {
                // Not strictly greater, so the result depends only on whether the two values are
                // almost equal under DefaultEpsilon.
                return Equals(testValue);
            }

            // Reached only when Value is strictly above testValue, so no tolerance check is
            // needed.
            return true;
        }

        /// <summary>
        /// Determines whether one instance of <see cref="OhmMeter" /> is almost equal to another value using double precision.
        /// </summary>
        /// <param name="testValue">Instance of type used for comparison</param>
        /// <returns>
        /// <para>
        /// True/False whether one instance of <see cref="OhmMeter" /> is almost not equal to another value using the DefaultEpsilon set for type.
        /// </para>
        /// </returns>
        public bool Equals(OhmMeter testValue) => Equals(testValue.Value);

        /// <summary>
        /// Determines whether one instance of <see cref="OhmMeter" /> is almost not equal to another value using double precision.
        /// </summary>
        /// <param name="testValue">Instance of type used for comparison</param>
        /// <returns>
        /// <para>
        /// True/False whether one instance of <see cref="OhmMeter" /> is almost not equal to another value using the DefaultEpsilon set for type.
        /// </para>
        /// </returns>
        public bool NotEqual(OhmMeter testValue) => !Equals(testValue);

        /// <summary>
        /// Determines if one instance of <see cref="OhmMeter"/> is less than another value using double precision.
        /// </summary>
        /// <param name="testValue">Value for comparison</param>
        /// <returns>
        /// <para>
        /// True/False whether one instance of <see cref="OhmMeter"/> is lower than another.
        /// </para>
        /// </returns>
        public bool LessThan(OhmMeter testValue) => LessThan(testValue.Value);

        /// <summary>
        /// Determines if one instance of <see cref="OhmMeter"/> is less than or almost equal to another value using double precision.
        /// </summary>
        /// <param name="testValue">Value for comparison</param>
        /// <returns>
        /// <para>
        /// True/False whether one instance of <see cref="OhmMeter"/> is lower than or equal to another.
        /// </para>
        /// </returns>
        public bool LessThanOrEqual(OhmMeter testValue) => LessThanOrEqual(testValue.Value);

        /// <summary>
        /// Determines if one instance of <see cref="OhmMeter"/> is greater than another value using double precision.
        /// </summary>
        /// <param name="testValue">Instance of type used for comparison</param>
        /// <returns>
        /// <para>
        /// True/False whether one instance of <see cref="OhmMeter"/> is greater than another.
        /// </para>
        /// </returns>
        public bool GreaterThan(OhmMeter testValue) => GreaterThan(testValue.Value);

        /// <summary>
        /// Determines if one instance of <see cref="OhmMeter"/> is greater than or almost equal to another value using double precision.
        /// </summary>
        /// <param name="testValue">Instance of type used for comparison</param>
        /// <returns>
        /// <para>
        /// True/False whether one instance of the type is greater than or equal to another.
        /// </para>
        /// </returns>
        /// <remarks>
        /// Comparison made using default epsilon delta of managed double type for comparison.
        /// </remarks>
        public bool GreaterThanOrEqual(OhmMeter testValue) => GreaterThanOrEqual(testValue.Value);

        /// <summary>
        /// Determines whether one instance of <see cref="OhmMeter" /> is almost equal to another value using double precision.
        /// </summary>
        /// <param name="value">Instance of the category type used for comparison</param>
        /// <returns>
        /// <para>
        /// True/False whether one instance of <see cref="OhmMeter" /> is almost not equal to another value using the DefaultEpsilon set for type.
        /// </para>
        /// </returns>
        public bool Equals(IElectricResistivity value) => Equals(ConvertFromSystemUnit(value.InSystemUnits()));

        /// <summary>
        /// Determines whether one instance of <see cref="OhmMeter" /> is almost equal to another value using double precision.
        /// </summary>
        /// <param name="value">Instance of the category type used for comparison</param>
        /// <returns>
        /// <para>
        /// True/False whether one instance of <see cref="OhmMeter" /> is almost not equal to another value using the DefaultEpsilon set for type.
        /// </para>
        /// </returns>
        public bool Equals(IUnitizedValue value) => Equals((OhmMeter)ConvertFromSystemUnit(((IElectricResistivity)value).InSystemUnits()));

        /// <summary>
        /// Determines whether one instance of <see cref="OhmMeter" /> is almost not equal to another value using double precision.
        /// </summary>
        /// <param name="value">Instance of type used for comparison</param>
        /// <returns>
        /// <para>
        /// True/False whether one instance of <see cref="OhmMeter" /> is almost not equal to another value using the DefaultEpsilon set for type.
        /// </para>
        /// </returns>
        public bool NotEqual(IUnitizedValue value) => !Equals((OhmMeter)ConvertFromSystemUnit(((IElectricResistivity)value).InSystemUnits()));

        /// <summary>
        /// Determines if one instance of <see cref="OhmMeter"/> is less than another value using double precision.
        /// </summary>
        /// <param name="value">Instance of the category type used for comparison</param>
        /// <returns>
        /// <para>
        /// True/False whether one instance of <see cref="OhmMeter"/> is lower than another.
        /// </para>
        /// </returns>
        public bool LessThan(IUnitizedValue value) => LessThan((OhmMeter)ConvertFromSystemUnit(((IElectricResistivity)value).InSystemUnits()));

        /// <summary>
        /// Determines if one instance of <see cref="OhmMeter"/> is less than or almost equal to another value using double precision.
        /// </summary>
        /// <param name="value">Instance of the category type used for comparison</param>
        /// <returns>
        /// <para>
        /// True/False whether one instance of <see cref="OhmMeter"/> is lower than or equal to another.
        /// </para>
        /// </returns>
        public bool LessThanOrEqual(IUnitizedValue value) => LessThanOrEqual((OhmMeter)ConvertFromSystemUnit(((IElectricResistivity)value).InSystemUnits()));

        /// <summary>
        /// Determines if one instance of <see cref="OhmMeter"/> is greater than another value using double precision.
        /// </summary>
        /// <param name="value">Instance of type used for comparison</param>
        /// <returns>
        /// <para>
        /// True/False whether one instance of <see cref="OhmMeter"/> is greater than another.
        /// </para>
        /// </returns>
        public bool GreaterThan(IUnitizedValue value) => GreaterThan((OhmMeter)ConvertFromSystemUnit(((IElectricResistivity)value).InSystemUnits()));

        /// <summary>
        /// Determines if one instance of <see cref="OhmMeter"/> is greater than or almost equal to another value using double precision.
        /// </summary>
        /// <param name="value">Instance of type used for comparison</param>
        /// <returns>
        /// <para>
        /// True/False whether one instance of <see cref="OhmMeter"/> is greater than or equal to another.
        /// </para>
        /// </returns>
        public bool GreaterThanOrEqual(IUnitizedValue value) => GreaterThanOrEqual((OhmMeter)ConvertFromSystemUnit(((IElectricResistivity)value).InSystemUnits()));

        /// <summary>
        /// Interface implementation for IComparable for sortation with custom types.<br />
        /// WARNING: Only useful for typing enforcement unless performing a comparison against the same type.
        /// </summary>
        /// <param name="other"><see cref="IUnitizedValue"/> value or any castable instance of IUnitized value.</param>
        /// <returns>int whether this is equal, less, or greater than the passed instance.</returns>
        public int CompareTo(object other) => CompareTo((IElectricResistivity)other);

        /// <summary>
        /// Interface implementation for IComparable for sortation with custom types.<br />
        /// WARNING: Only useful for typing enforcement unless performing a comparison against the same type.
        /// </summary>
        /// <param name="other"><see cref="OhmMeter"/> value.</param>
        /// <returns>int whether this is equal, less, or greater than the passed instance.</returns>
        public int CompareTo(OhmMeter other) => CompareTo((IElectricResistivity)other);

        /// <summary>
        /// Interface implementation for IComparable for sortation with custom types.
        /// </summary>
        /// <param name="other"><see cref="IElectricResistivity"/> value.</param>
        /// <returns>int whether this is equal, less, or greater than the passed instance.</returns>
        public int CompareTo(IElectricResistivity other) => InSystemUnits().CompareTo(other.InSystemUnits(), ElectricResistivity.DefaultEpsilon);

        #endregion
        #endregion

    }
}
