using Newtonsoft.Json;
using System;
using System.Runtime.Serialization;
using RENDALOR.Alerts;
using RENDALOR.Units;
using RENDALOR.Units.Absolute;
using MathNet.Numerics;


namespace Measurement.Units.Density2
{
    /// <summary>Unit of g (gram) divided by cc (mill-liters).</summary>
    [DataContract]
    public struct GramPerCubicCentimetre : IComparable, IUnitizedValue, IDensity, IEquatable<IDensity>, IComparable<IDensity>, IEquatable<GramPerCubicCentimetre>, IComparable<GramPerCubicCentimetre>
    {
        /// <summary>
        /// Newtonsoft.Json constructs instances through here and pairs the parameter name with the
        /// Value member case-insensitively, so renaming the parameter breaks deserialization. Under
        /// [DataContract], only the [DataMember] Value is serialized, as a bare number in g/cc.
        /// </summary>
        [JsonConstructor]
        public GramPerCubicCentimetre(double value)
        {
            // The number is stored as given in g/cc with no range check, so negative, infinite and
            // NaN numbers are kept.
            Value = value;
        }

        /// <summary>
        /// Passing through kg/m³ lets any density unit seed this one. For example, a density of 850
        /// kg/m³ gives 0.85 g/cc. A null measurement throws NullReferenceException.
        /// </summary>
        public GramPerCubicCentimetre(IDensity measurement)
        {
            Value = ConvertFromSystemUnit(measurement.InSystemUnits());
        }

        /// <summary>The value of the density in whatever unit type.</summary>
        [DataMember] public double Value { get; private set; }

        /// <summary>Compact suffix of 'g/cc'.</summary>
        public static string Suffix => "g/cc";

        /// <summary>Suffix of this instance, as required by <see cref="IUnitizedValue"/>.</summary>
        string IUnitizedValue.Suffix => Suffix;

        /// <summary>Determines whether this instance has a valid value. It must not be empty, null, NaN, Infinity, and must be supported by this unit type.</summary>
        /// <value><c>true</c> if is valid; otherwise, <c>false</c>.</value>
        public bool IsValid => !double.IsNaN(Value);

        /// <summary>
        /// All three density structs report typeof(IDensity), which places them in one category.
        /// </summary>
        private static readonly Type _categroyType = typeof(IDensity);
        /// <summary>Gets the class category type.</summary>
        /// <value>The type of the category.</value>
        public Type CategoryType => _categroyType;

        /// <summary>Converts a density in g/cc into a density in the system unit: kg/m<sup>3</sup>.</summary>
        /// <param name="value">The density in g/cc.</param>
        /// <returns>A density in kg/m<sup>3</sup>.</returns>
        public static double ConvertToSystemUnit(double value)
        {
            // 1 g is 0.001 kg and 1 cm³ is 0.000001 m³, so 1 g/cc is 1000 kg/m³. For example,
            // 0.998 g/cc gives 998 kg/m³.
            return value * 1000.0;
        }

        /// <summary>Converts a density in kg/m<sup>3</sup> into a density in g/cc.</summary>
        /// <param name="value">The density in a density in kg/m<sup>3</sup>.</param>
        /// <returns>density in g/cc.</returns>
        public static double ConvertFromSystemUnit(double value)
        {
            // This is the inverse of ConvertToSystemUnit, so 1200 kg/m³ gives 1.2 g/cc. A round
            // trip through both may change the last bits of the double.
            return value / 1000.0;
        }

        /// <summary>Converts a density of g/cc into a density in <see href="http://en.wikipedia.org/wiki/International_System_of_Units">the System Units</see>:
        /// kg/m<sup>3</sup>.</summary>
        /// <param name="value">The as a density in g/cc.</param>
        /// <returns>The density in the system unit: kg/m<sup>3</sup>.</returns>
        public double ConvertToSystemUnitFromInstance(double value)
        {
            // Only the argument is converted; this instance's Value is ignored.
            return ConvertToSystemUnit(value);
        }

        /// <summary>Converts a density in <see href="http://en.wikipedia.org/wiki/International_System_of_Units">the System Units</see>
        /// (kg/m<sup>3</sup>) to a density in g/cc.</summary>
        /// <param name="value">The density as a density in kg/m<sup>3</sup>.</param>
        /// <returns>The density in g/cc.</returns>
        public double ConvertFromSystemUnitFromInstance(double value)
        {
            return ConvertFromSystemUnit(value);
        }

        /// <summary>Performs an implicit conversion from <see cref="System.Double"/> instances to <see cref="GramPerCubicCentimetre"/> instances.</summary>
        /// <param name="number">Density in g/cc unnamed double so it can be implicitly converted.</param>
        /// <returns>An instance of GramPerCubicCentimetre</returns>
        public static implicit operator GramPerCubicCentimetre(double number) => new GramPerCubicCentimetre(number);

        /// <summary>Performs an explicit conversion from <see cref="GramPerCubicCentimetre"/> instances to <see cref="KilogramPerCubicDecimetre"/> instances.</summary>
        /// <param name="measurement">The measurement.</param>
        /// <returns>An instance of KilogramPerCubicDecimetre</returns>
        public static explicit operator KilogramPerCubicDecimetre(GramPerCubicCentimetre measurement)
        {
            // All explicit conversions pass through kg/m³, so each target needs only its own
            // ConvertFromSystemUnit.
            return new KilogramPerCubicDecimetre(KilogramPerCubicDecimetre.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        /// <summary>Performs an explicit conversion from <see cref="GramPerCubicCentimetre"/> instances to <see cref="KilogramPerCubicMetre"/> instances.</summary>
        /// <param name="measurement">The measurement.</param>
        /// <returns>An instance of KilogramPerCubicMetre</returns>
        public static explicit operator KilogramPerCubicMetre(GramPerCubicCentimetre measurement)
        {
            return new KilogramPerCubicMetre(KilogramPerCubicMetre.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        /// <summary>Performs an explicit conversion from <see cref="GramPerCubicCentimetre"/> instances to <see cref="KilogramPerLitre"/> instances.</summary>
        /// <param name="measurement">The measurement.</param>
        /// <returns>An instance of KilogramPerLitre</returns>
        public static explicit operator KilogramPerLitre(GramPerCubicCentimetre measurement)
        {
            // 1.2 g/cc becomes 1200 kg/m³ and then 1.2 kg/L. The number is unchanged because both
            // units share the factor 1000.
            return new KilogramPerLitre(KilogramPerLitre.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        /// <summary>Performs an explicit conversion from <see cref="GramPerCubicCentimetre"/> instances to <see cref="GramPerMillilitre"/> instances.</summary>
        /// <param name="measurement">The measurement.</param>
        /// <returns>An instance of GramPerMillilitre</returns>
        public static explicit operator GramPerMillilitre(GramPerCubicCentimetre measurement)
        {
            return new GramPerMillilitre(GramPerMillilitre.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        /// <summary>Performs an explicit conversion from <see cref="GramPerCubicCentimetre"/> instances to <see cref="TonnePerCubicMetre"/> instances.</summary>
        /// <param name="measurement">The measurement.</param>
        /// <returns>An instance of TonnePerCubicMetre</returns>
        public static explicit operator TonnePerCubicMetre(GramPerCubicCentimetre measurement)
        {
            return new TonnePerCubicMetre(TonnePerCubicMetre.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        /// <summary>Implements the unary plus operator.</summary>
        /// <param name="object1">The object.</param>
        /// <returns>The result of the operator.</returns>
        public static GramPerCubicCentimetre operator +(GramPerCubicCentimetre object1)
        {
            return object1;
        }

        /// <summary>Implements the unary negation operator.</summary>
        /// <param name="object1">The object.</param>
        /// <returns>The result of the operator.</returns>
        public static GramPerCubicCentimetre operator -(GramPerCubicCentimetre object1)
        {
            // Negation can produce a negative density; nothing stops it.
            return new GramPerCubicCentimetre(-object1.Value);
        }

        #region interface implementation
        /// <summary>Gets a value converted into the system unit value, which is kg/m<sup>3</sup>.</summary>
        public double InSystemUnits()
        {
            return ConvertToSystemUnit(Value);
        }

        /// <summary>Reassigns the newValue, then clone the object.</summary>
        /// <param name="newValue">The new value.</param>
        /// <returns>The cloned type.</returns>
        public GramPerCubicCentimetre ReassignClone(double newValue)
        {
            // This returns a new struct and leaves this one untouched; newValue is read as g/cc.
            return new GramPerCubicCentimetre(newValue);
        }

        /// <summary>Clones the object.</summary>
        /// <returns>The cloned object.</returns>
        public GramPerCubicCentimetre Clone()
        {
            return new GramPerCubicCentimetre(Value);
        }

        /// <summary>Reassigns the newValue, then clone the object.</summary>
        /// <param name="newValue">The new value.</param>
        /// <returns>The cloned type.</returns>
        IUnitizedValue IUnitizedValue.ReassignClone(double newValue)
        {
            return ReassignClone(newValue);
        }

        /// <summary>Clones the object.</summary>
        /// <returns>The cloned object.</returns>
        IUnitizedValue IUnitizedValue.Clone()
        {
            return Clone();
        }

        /// <summary>Returns a <see cref="System.String" /> that represents this instance.</summary>
        /// <returns>A <see cref="System.String" /> that represents this instance.</returns>
        public override string ToString()
        {
            // Invariant culture keeps '.' as the decimal separator under any thread culture, as in
            // "1.2 g/cc".
            return Value.ToString(System.Globalization.CultureInfo.InvariantCulture) + " " + Suffix;
        }

        /// <summary>Returns a <see cref="System.String" /> that represents this instance and display the requested number of decimal points.</summary>
        /// <param name="decimalPlaces">The number of decimal places to display.</param>
        /// <returns>A <see cref="System.String" /> that represents this instance to the requested number of decimal points.</returns>
        public string ToString(int decimalPlaces)
        {
            // Without a culture argument, the current culture sets the separator. The '#' digits
            // round and drop trailing zeros. For example, 1.23456 with 2 places gives "1.23 g/cc",
            // and 1.5 with 3 places gives "1.5 g/cc". With 0 or fewer places, 1.2 rounds to "1
            // g/cc".
            return Value.ToString(decimalPlaces > 0 ? "#0." + new string('#', decimalPlaces) : "#0") + " " + Suffix;
        }

        /// <summary>Adds a another IUnitizedValue into this instance, which is manditory for basic arithmetic.</summary>
        /// <param name="addend">The value to add to this instance.</param>
        /// <returns>A new instance of GramPerCubicCentimetre.</returns>
        /// <exception cref="RENDALOR.Alerts.ArgumentInvalidAlert">Incompatible units.</exception>
        IUnitizedValue IUnitizedValue.Add(IUnitizedValue addend)
        {
            // Densities are summed in kg/m³ so that different units combine correctly. For
            // example, 1.2 g/cc plus 0.8 g/mL gives 1200 + 800 = 2000 kg/m³, returned as 2.0 g/cc.
            // The density test runs first, so a type that is also IAbsolute is converted.
            if (addend is IDensity density)
                return ReassignClone(ConvertFromSystemUnit(InSystemUnits() + density.InSystemUnits()));

            // An IAbsolute addend's Value is added unconverted and read as g/cc. Null or any other
            // type matches neither pattern and throws ArgumentInvalidAlert, not
            // NullReferenceException.
            return addend is IAbsolute 
               ? ReassignClone(Value + addend.Value) 
               : throw new ArgumentInvalidAlert("Incompatible units.", $"{addend} cannot be added to {this}.");
        }

        /// <summary>Subtracts a another IUnitizedValue into this instance, which is manditory for basic arithmetic.</summary>
        /// <param name="subtrahend">The value to subtract to this instance.</param>
        /// <returns>A new instance of GramPerCubicCentimetre.</returns>
        /// <exception cref="RENDALOR.Alerts.ArgumentInvalidAlert">Incompatible units.</exception>
        IUnitizedValue IUnitizedValue.Subtract(IUnitizedValue subtrahend)
        {
            // This uses the same kg/m³ route as Add. For example, 1.2 g/cc minus 0.2 g/mL is 1200
            // − 200 = 1000 kg/m³, or 1.0 g/cc. The result may be negative.
            if (subtrahend is IDensity density)
                return ReassignClone(ConvertFromSystemUnit(InSystemUnits() - density.InSystemUnits()));

            // An IAbsolute subtrahend is read as g/cc with no conversion. Null or any other type
            // throws ArgumentInvalidAlert.
            return subtrahend is IAbsolute 
                ? ReassignClone(Value - subtrahend.Value) 
                : throw new ArgumentInvalidAlert("Incompatible units.", $"{subtrahend} cannot be subtracted from {this}.");
        }

        /// <summary>Multiplies a unitized value by a multiplier, which is manditory for basic arithmetic.</summary>
        /// <param name="multiplier">The multiplier to multiply this instance.</param>
        /// <returns>A new instance of GramPerCubicCentimetre.</returns>
        IUnitizedValue IUnitizedValue.Multiply(double multiplier)
        {
            return Multiply(multiplier);
        }

        /// <summary>Divides a unitized value by a divisor, which is manditory for basic arithmetic.</summary>
        /// <param name="divisor">The divisor to divide this instance.</param>
        /// <returns>A new instance of GramPerCubicCentimetre.</returns>
        IUnitizedValue IUnitizedValue.Divide(double divisor)
        {
            // A zero divisor yields infinity or NaN under double rules, not an exception.
            return Divide(divisor);
        }
        #endregion

        #region Basic Math
        /// <summary>Adds a another GramPerCubicCentimetre into this instance, which is manditory for basic arithmetic.</summary>
        /// <param name="addend">The value to add to this instance.</param>
        /// <returns>A new instance of GramPerCubicCentimetre.</returns>
        public GramPerCubicCentimetre Add(GramPerCubicCentimetre addend)
        {
            // Both operands are already in g/cc, so they add without conversion.
            return ReassignClone(Value + addend.Value);
        }

        /// <summary>Subtracts a another GramPerCubicCentimetre into this instance, which is manditory for basic arithmetic.</summary>
        /// <param name="subtrahend">The value to subtract to this instance.</param>
        /// <returns>A new instance of GramPerCubicCentimetre.</returns>
        public GramPerCubicCentimetre Subtract(GramPerCubicCentimetre subtrahend)
        {
            return ReassignClone(Value - subtrahend.Value);
        }

        /// <summary>Multiplies this instance by a multiplier, which is manditory for basic arithmetic.</summary>
        /// <param name="multiplier">The multiplier to multiply this instance.</param>
        /// <returns>A new instance of GramPerCubicCentimetre.</returns>
        public GramPerCubicCentimetre Multiply(double multiplier)
        {
            return ReassignClone(Value * multiplier);
        }

        /// <summary>Divides this instance by a divisor, which is manditory for basic arithmetic.</summary>
        /// <param name="divisor">The divisor to divide this instance.</param>
        /// <returns>A new instance of GramPerCubicCentimetre.</returns>
        public GramPerCubicCentimetre Divide(double divisor)
        {
            return ReassignClone(Value / divisor);
        }
        #endregion

        #region Comparison
        /// <summary>Returns if a value is almost equal this instance.</summary>
        /// <param name="testValue">Another instance to compare it the value of this instance.</param>
        /// <returns>True if value of testValue is equal to the value of this instance.</returns>
        public bool Equals(double testValue)
        {
            // The tolerance is an absolute gap in g/cc, the unit of Value, and does not scale with
            // the magnitude of the numbers. MathNet never reports NaN as equal, so a NaN Value
            // equals nothing, another NaN included.
            return Precision.AlmostEqual(Value, testValue, Density.DefaultEpsilon);
        }

        /// <summary>Are the two values not equal.</summary>
        /// <param name="testValue">Another instance to compare it the value of this instance.</param>
        /// <returns>True if value of testValue is not equal to the value of this instance.</returns>
        public bool NotEqual(double testValue)
        {
            return !Equals(testValue);
        }

        /// <summary>Does this instance's value is less than the testValue.</summary>
        /// <param name="testValue">Another instance to compare it the value of this instance.</param>
        /// <returns>True if value of this instance is less than the value of testValue.</returns>
        public bool LessThan(double testValue)
        {
            // No tolerance is used, so when the gap is below the tolerance LessThan and Equals are
            // both true.
            return (Value < testValue);
        }

        /// <summary>Does this instance's value is less than or almost equal to the testValue.</summary>
        /// <param name="testValue">Another instance to compare it the value of this instance.</param>
        /// <returns>True if value of this instance is less than or equal to the value of testValue.</returns>
        public bool LessThanOrEqual(double testValue)
        {
            // A Value slightly above testValue that is still within tolerance is let through by
            // the Equals branch.
            return LessThan(testValue) || Equals(testValue);
        }

        /// <summary>Does this instance's value is greater than the testValue.</summary>
        /// <param name="testValue">Another instance to compare it the value of this instance.</param>
        /// <returns>True if value of this instance is greater than the value of testValue.</returns>
        public bool GreaterThan(double testValue)
        {
            // This is strict with no tolerance; a Value just above testValue is reported greater
            // even when Equals also holds.
            return (Value > testValue);
        }

        /// <summary>Does this instance's value is greater than or almost equal to the testValue.</summary>
        /// <param name="testValue">Another instance to compare it the value of this instance.</param>
        /// <returns>True if value of this instance is greater than or equal to the value of testValue.</returns>
        public bool GreaterThanOrEqual(double testValue)
        {
            return GreaterThan(testValue) || Equals(testValue);
        }

        /// <summary>Returns if a value is almost equal this instance.</summary>
        /// <param name="testValue">Another instance to compare it the value of this instance.</param>
        /// <returns>True if value of testValue is equal to the value of this instance.</returns>
        public bool Equals(GramPerCubicCentimetre testValue)
        {
            return Equals(testValue.Value);
        }

        /// <summary>Are the two values not equal.</summary>
        /// <param name="testValue">Another instance to compare it the value of this instance.</param>
        /// <returns>True if value of testValue is not equal to the value of this instance.</returns>
        public bool NotEqual(GramPerCubicCentimetre testValue)
        {
            return !Equals(testValue);
        }

        /// <summary>Does this instance's value is less than the testValue.</summary>
        /// <param name="testValue">Another instance to compare it the value of this instance.</param>
        /// <returns>True if value of this instance is less than the value of testValue.</returns>
        public bool LessThan(GramPerCubicCentimetre testValue)
        {
            return LessThan(testValue.Value);
        }

        /// <summary>Does this instance's value is less than or almost equal to the testValue.</summary>
        /// <param name="testValue">Another instance to compare it the value of this instance.</param>
        /// <returns>True if value of this instance is less than or equal to the value of testValue.</returns>
        public bool LessThanOrEqual(GramPerCubicCentimetre testValue)
        {
            return LessThanOrEqual(testValue.Value);
        }

        /// <summary>Does this instance's value is greater than the testValue.</summary>
        /// <param name="testValue">Another instance to compare it the value of this instance.</param>
        /// <returns>True if value of this instance is greater than the value of testValue.</returns>
        public bool GreaterThan(GramPerCubicCentimetre testValue)
        {
            return GreaterThan(testValue.Value);
        }

        /// <summary>Does this instance's value is greater than or almost equal to the testValue.</summary>
        /// <param name="testValue">Another instance to compare it the value of this instance.</param>
        /// <returns>True if value of this instance is greater than or equal to the value of testValue.</returns>
        public bool GreaterThanOrEqual(GramPerCubicCentimetre testValue)
        {
            return GreaterThanOrEqual(testValue.Value);
        }
        #endregion

        #region interface comparison
        /// <summary>Returns if a value is almost equal this instance, which is manditory for comparisons. This compares values that may be
        /// different dimentialities, so <see cref="Equals(double)"/> may not be possible.</summary>
        /// <param name="value">Another instance to compare it the value of this instance.</param>
        /// <returns>True if value of testValue is equal to the value of this instance.</returns>
        public bool Equals(IDensity value)
        {
            // The other density is read in kg/m³ and converted to g/cc, so the tolerance is in
            // g/cc here, unlike CompareTo. A null value throws NullReferenceException.
            return Equals(ConvertFromSystemUnit(value.InSystemUnits()));
        }

        /// <summary>Returns if a value is almost equal this instance, which is manditory for comparisons. This compares values that may be
        /// different dimentialities, so <see cref="Equals(double)"/> may not be possible.</summary>
        /// <param name="value">Another instance to compare it the value of this instance.</param>
        /// <returns>True if value of testValue is equal to the value of this instance.</returns>
        public bool Equals(IUnitizedValue value)
        {
            // The cast throws InvalidCastException when the value is not a density, and null ends
            // in NullReferenceException. The kg/m³ number comes back to g/cc through the implicit
            // double conversion before the tolerance check.
            return Equals((GramPerCubicCentimetre)ConvertFromSystemUnit(((IDensity)value).InSystemUnits()));
        }

        /// <summary>Are the two values not equal, which is manditory for comparisons. This compares values that may be
        /// different dimentialities, so <see cref="NotEqual(double)"/> may not be possible.</summary>
        /// <param name="value">Another instance to compare it the value of this instance.</param>
        /// <returns>True if value of testValue is not equal to the value of this instance.</returns>
        public bool NotEqual(IUnitizedValue value)
        {
            return !Equals((GramPerCubicCentimetre)ConvertFromSystemUnit(((IDensity)value).InSystemUnits()));
        }

        /// <summary>Does this instance's value is less than the testValue, which is manditory for comparisons. This compares values that may be
        /// different dimentialities, so <see cref="LessThan(double)"/> may not be possible.</summary>
        /// <param name="value">Another instance to compare it the value of this instance.</param>
        /// <returns>True if value of this instance is less than the value of testValue.</returns>
        public bool LessThan(IUnitizedValue value)
        {
            // The other density is converted to g/cc first and then compared strictly, with no
            // tolerance.
            return LessThan((GramPerCubicCentimetre)ConvertFromSystemUnit(((IDensity)value).InSystemUnits()));
        }

        /// <summary>Does this instance's value is less than or almost equal to the testValue, which is manditory for comparisons. This compares values that may be
        /// different dimentialities, so <see cref="LessThanOrEqual(double)"/> may not be possible.</summary>
        /// <param name="value">Another instance to compare it the value of this instance.</param>
        /// <returns>True if value of this instance is less than or equal to the value of testValue.</returns>
        public bool LessThanOrEqual(IUnitizedValue value)
        {
            return LessThanOrEqual((GramPerCubicCentimetre)ConvertFromSystemUnit(((IDensity)value).InSystemUnits()));
        }

        /// <summary>Does this instance's value is greater than the testValue, which is manditory for comparisons. This compares values that may be
        /// different dimentialities, so <see cref="GreaterThan(double)"/> may not be possible.</summary>
        /// <param name="value">Another instance to compare it the value of this instance.</param>
        /// <returns>True if value of this instance is greater than the value of testValue.</returns>
        public bool GreaterThan(IUnitizedValue value)
        {
            return GreaterThan((GramPerCubicCentimetre)ConvertFromSystemUnit(((IDensity)value).InSystemUnits()));
        }

        /// <summary>Does this instance's value is greater than or almost equal to the testValue, which is manditory for comparisons. This compares values that may be
        /// different dimentialities, so <see cref="GreaterThanOrEqual(double)"/> may not be possible.</summary>
        /// <param name="value">Another instance to compare it the value of this instance.</param>
        /// <returns>True if value of this instance is greater than or equal to the value of testValue.</returns>
        public bool GreaterThanOrEqual(IUnitizedValue value)
        {
            // A value slightly below the other density but inside the tolerance still counts as
            // greater or equal.
            return GreaterThanOrEqual((GramPerCubicCentimetre)ConvertFromSystemUnit(((IDensity)value).InSystemUnits()));
        }
        #endregion
        #region implements IComparable
        public int CompareTo(object other)
        {
            // An argument that is not an IDensity throws InvalidCastException. Null throws
            // NullReferenceException at the InSystemUnits call.
            return CompareTo((IDensity)other);
        }

        /// <summary>Returns less than zero if instances's value is less than the testValue; zero if equal; or greater than zero.</summary>
        /// <param name="other">Another instance to compare it the value of this instance.</param>
        /// <returns>Returns a signed number indicating the relative values of this instance and the testValue parameter</returns>
        public int CompareTo(GramPerCubicCentimetre other)
        {
            // The cast boxes the struct so that the kg/m³ tolerance comparison in
            // CompareTo(IDensity) is the one applied.
            return CompareTo((IDensity)other);
        }

        /// <summary>Returns less than zero if instances's value is less than the testValue; zero if equal; or greater than zero.</summary>
        /// <param name="other">Another instance to compare it the value of this instance.</param>
        /// <returns>Returns a signed number indicating the relative values of this instance and the testValue parameter</returns>
        public int CompareTo(IDensity other)
        {
            // The tolerance is applied to kg/m³ values, 1000 times the g/cc numbers that
            // Equals(double) checks. Densities that Equals treats as equal may therefore compare
            // nonzero here. MathNet returns 0 only for an absolute gap below
            // Density.DefaultEpsilon, and otherwise returns the usual double ordering. For
            // example, 1.2 g/cc against 1.21 kg/L compares 1200 with 1210 and yields a negative
            // value.
            return Precision.CompareTo(InSystemUnits(), other.InSystemUnits(), Density.DefaultEpsilon);
        }
        #endregion
    }
}
