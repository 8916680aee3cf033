using Newtonsoft.Json;
using System;
using System.Runtime.Serialization;
using RENDALOR.Alerts;
using RENDALOR.Units;
using RENDALOR.Units.Absolute;
using MathNet.Numerics;


namespace Measurement.Units.Density2
{
    /// <summary>Unit of kg (kilogram) divided by L (liters).</summary>
    [DataContract]
    public struct KilogramPerLitre : IComparable, IUnitizedValue, IDensity, IEquatable<IDensity>, IComparable<IDensity>, IEquatable<KilogramPerLitre>, IComparable<KilogramPerLitre>
    {
        /// <summary>
        /// Newtonsoft.Json builds instances through this constructor, matching the parameter name
        /// to the Value member case-insensitively, so renaming the parameter breaks
        /// deserialization. Under [DataContract] only the [DataMember] Value is written, as a bare
        /// number in kg/L.
        /// </summary>
        [JsonConstructor]
        public KilogramPerLitre(double value)
        {
            // The number is stored as given in kg/L with no range check, so negative, infinite and
            // NaN numbers are kept.
            Value = value;
        }

        /// <summary>
        /// This converts through kg/m³, so any density unit can seed this one. For example, a
        /// density of 850 kg/m³ gives 0.85 kg/L. A null measurement throws NullReferenceException.
        /// </summary>
        public KilogramPerLitre(IDensity measurement)
        {
            Value = ConvertFromSystemUnit(measurement.InSystemUnits());
        }

        /// <summary>The value of the density in whatever unit type.</summary>
        [DataMember] public double Value { get; private set; }

        /// <summary>Compact suffix of 'kg/L'.</summary>
        public static string Suffix => "kg/L";

        /// <summary>Suffix of this instance, as required by <see cref="IUnitizedValue"/>.</summary>
        string IUnitizedValue.Suffix => Suffix;

        /// <summary>Determines whether this instance has a valid value. It must not be empty, null, NaN, Infinity, and must be supported by this unit type.</summary>
        /// <value><c>true</c> if is valid; otherwise, <c>false</c>.</value>
        public bool IsValid => !double.IsNaN(Value);

        /// <summary>
        /// All three density structs report typeof(IDensity), so they fall into one category.
        /// </summary>
        private static readonly Type _categroyType = typeof(IDensity);
        /// <summary>Gets the class category type.</summary>
        /// <value>The type of the category.</value>
        public Type CategoryType => _categroyType;

        /// <summary>Converts a density in kg/L into a density in the system unit: kg/m<sup>3</sup>.</summary>
        /// <param name="value">The density in kg/L.</param>
        /// <returns>A density in kg/m<sup>3</sup>.</returns>
        public static double ConvertToSystemUnit(double value)
        {
            // 1 L is 0.001 m³, so 1 kg/L is 1000 kg/m³. For example, 0.998 kg/L gives 998 kg/m³.
            return value * 1000.0;
        }

        /// <summary>Converts a density in kg/m<sup>3</sup> into a density in kg/L.</summary>
        /// <param name="value">The density in a density in kg/m<sup>3</sup>.</param>
        /// <returns>density in kg/L.</returns>
        public static double ConvertFromSystemUnit(double value)
        {
            // This is the inverse of ConvertToSystemUnit, so 1200 kg/m³ gives 1.2 kg/L. A round
            // trip through both can differ from the start in the last bits of the double.
            return value / 1000.0;
        }

        /// <summary>Converts a density of kg/L into a density in <see href="http://en.wikipedia.org/wiki/International_System_of_Units">the
        /// System Units</see>: kg/m<sup>3</sup>.</summary>
        /// <param name="value">The as a density in kg/L.</param>
        /// <returns>The density in the system unit: kg/m<sup>3</sup>.</returns>
        public double ConvertToSystemUnitFromInstance(double value)
        {
            // Only the argument is converted; this instance's Value is not used.
            return ConvertToSystemUnit(value);
        }

        /// <summary>Converts a density in <see href="http://en.wikipedia.org/wiki/International_System_of_Units">the System Units</see>
        /// (kg/m<sup>3</sup>) to a density in kg/L.</summary>
        /// <param name="value">The density as a density in kg/m<sup>3</sup>.</param>
        /// <returns>The density in kg/L.</returns>
        public double ConvertFromSystemUnitFromInstance(double value)
        {
            return ConvertFromSystemUnit(value);
        }

        /// <summary>Performs an implicit conversion from <see cref="System.Double"/> instances to <see cref="KilogramPerLitre"/> instances.</summary>
        /// <param name="number">Density in kg/L nunnamed double so it can be implicitly converted.</param>
        /// <returns>An instance of KilogramPerLitre</returns>
        public static implicit operator KilogramPerLitre(double number) => new KilogramPerLitre(number);

        /// <summary>Performs an explicit conversion from <see cref="KilogramPerLitre"/> instances to <see cref="KilogramPerCubicDecimetre"/> instances.</summary>
        /// <param name="measurement">The measurement.</param>
        /// <returns>An instance of KilogramPerCubicDecimetre</returns>
        public static explicit operator KilogramPerCubicDecimetre(KilogramPerLitre measurement)
        {
            // Every explicit conversion passes through kg/m³, so each target needs only its own
            // ConvertFromSystemUnit.
            return new KilogramPerCubicDecimetre(KilogramPerCubicDecimetre.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        /// <summary>Performs an explicit conversion from <see cref="KilogramPerLitre"/> instances to <see cref="KilogramPerCubicMetre"/> instances.</summary>
        /// <param name="measurement">The measurement.</param>
        /// <returns>An instance of KilogramPerCubicMetre</returns>
        public static explicit operator KilogramPerCubicMetre(KilogramPerLitre measurement)
        {
            return new KilogramPerCubicMetre(KilogramPerCubicMetre.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        /// <summary>Performs an explicit conversion from <see cref="KilogramPerLitre"/> instances to <see cref="GramPerMillilitre"/> instances.</summary>
        /// <param name="measurement">The measurement.</param>
        /// <returns>An instance of GramPerMillilitre</returns>
        public static explicit operator GramPerMillilitre(KilogramPerLitre measurement)
        {
            // 1.2 kg/L becomes 1200 kg/m³ and then 1.2 g/mL. The number is unchanged because both
            // units use the factor 1000.
            return new GramPerMillilitre(GramPerMillilitre.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        /// <summary>Performs an explicit conversion from <see cref="KilogramPerLitre"/> instances to <see cref="GramPerCubicCentimetre"/> instances.</summary>
        /// <param name="measurement">The measurement.</param>
        /// <returns>An instance of GramPerCubicCentimetre</returns>
        public static explicit operator GramPerCubicCentimetre(KilogramPerLitre measurement)
        {
            return new GramPerCubicCentimetre(GramPerCubicCentimetre.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        /// <summary>Performs an explicit conversion from <see cref="KilogramPerLitre"/> instances to <see cref="TonnePerCubicMetre"/> instances.</summary>
        /// <param name="measurement">The measurement.</param>
        /// <returns>An instance of TonnePerCubicMetre</returns>
        public static explicit operator TonnePerCubicMetre(KilogramPerLitre measurement)
        {
            return new TonnePerCubicMetre(TonnePerCubicMetre.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        /// <summary>Implements the unary plus operator.</summary>
        /// <param name="object1">The object.</param>
        /// <returns>The result of the operator.</returns>
        public static KilogramPerLitre operator +(KilogramPerLitre object1)
        {
            return object1;
        }

        /// <summary>Implements the unary negation operator.</summary>
        /// <param name="object1">The object.</param>
        /// <returns>The result of the operator.</returns>
        public static KilogramPerLitre operator -(KilogramPerLitre object1)
        {
            // Nothing here prevents a negative density.
            return new KilogramPerLitre(-object1.Value);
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
        public KilogramPerLitre ReassignClone(double newValue)
        {
            // This returns a new struct and leaves this one unchanged; newValue is read as kg/L.
            return new KilogramPerLitre(newValue);
        }

        /// <summary>Clones the object.</summary>
        /// <returns>The cloned object.</returns>
        public KilogramPerLitre Clone()
        {
            return new KilogramPerLitre(Value);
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
            // Invariant culture keeps '.' as the decimal separator whatever the thread culture, as
            // in "1.2 kg/L".
            return Value.ToString(System.Globalization.CultureInfo.InvariantCulture) + " " + Suffix;
        }

        /// <summary>Returns a <see cref="System.String" /> that represents this instance and display the requested number of decimal points.</summary>
        /// <param name="decimalPlaces">The number of decimal places to display.</param>
        /// <returns>A <see cref="System.String" /> that represents this instance to the requested number of decimal points.</returns>
        public string ToString(int decimalPlaces)
        {
            // No culture is passed, so the current culture picks the separator. The '#' digits
            // round and drop trailing zeros. For example, 1.23456 with 2 places gives "1.23 kg/L",
            // and 1.5 with 3 places gives "1.5 kg/L". With 0 or fewer places, 1.2 rounds to "1
            // kg/L".
            return Value.ToString(decimalPlaces > 0 ? "#0." + new string('#', decimalPlaces) : "#0") + " " + Suffix;
        }

        /// <summary>Adds a another IUnitizedValue into this instance, which is manditory for basic arithmetic.</summary>
        /// <param name="addend">The value to add to this instance.</param>
        /// <returns>A new instance of KilogramPerLitre.</returns>
        /// <exception cref="RENDALOR.Alerts.ArgumentInvalidAlert">Incompatible units.</exception>
        IUnitizedValue IUnitizedValue.Add(IUnitizedValue addend)
        {
            // Densities are summed in kg/m³ so that mixed units add correctly. For example, 1.2
            // kg/L plus 0.8 g/mL is 1200 + 800 = 2000 kg/m³, returned as 2.0 kg/L. The density
            // test comes first, so a type that is also IAbsolute gets converted.
            if (addend is IDensity density)
                return ReassignClone(ConvertFromSystemUnit(InSystemUnits() + density.InSystemUnits()));

            // An IAbsolute addend's Value is added as it stands and read as kg/L. Null or any
            // other type matches neither pattern and throws ArgumentInvalidAlert, not
            // NullReferenceException.
            return addend is IAbsolute 
               ? ReassignClone(Value + addend.Value) 
               : throw new ArgumentInvalidAlert("Incompatible units.", $"{addend} cannot be added to {this}.");
        }

        /// <summary>Subtracts a another IUnitizedValue into this instance, which is manditory for basic arithmetic.</summary>
        /// <param name="subtrahend">The value to subtract to this instance.</param>
        /// <returns>A new instance of KilogramPerLitre.</returns>
        /// <exception cref="RENDALOR.Alerts.ArgumentInvalidAlert">Incompatible units.</exception>
        IUnitizedValue IUnitizedValue.Subtract(IUnitizedValue subtrahend)
        {
            // This takes the same kg/m³ path as Add. For example, 1.2 kg/L minus 0.2 g/mL is 1200
            // − 200 = 1000 kg/m³, or 1.0 kg/L. The result can be negative.
            if (subtrahend is IDensity density)
                return ReassignClone(ConvertFromSystemUnit(InSystemUnits() - density.InSystemUnits()));

            // An IAbsolute subtrahend is read as kg/L without conversion. Null or any other type
            // throws ArgumentInvalidAlert.
            return subtrahend is IAbsolute 
                ? ReassignClone(Value - subtrahend.Value) 
                : throw new ArgumentInvalidAlert("Incompatible units.", $"{subtrahend} cannot be subtracted from {this}.");
        }

        /// <summary>Multiplies a unitized value by a multiplier, which is manditory for basic arithmetic.</summary>
        /// <param name="multiplier">The multiplier to multiply this instance.</param>
        /// <returns>A new instance of KilogramPerLitre.</returns>
        IUnitizedValue IUnitizedValue.Multiply(double multiplier)
        {
            return Multiply(multiplier);
        }

        /// <summary>Divides a unitized value by a divisor, which is manditory for basic arithmetic.</summary>
        /// <param name="divisor">The divisor to divide this instance.</param>
        /// <returns>A new instance of KilogramPerLitre.</returns>
        IUnitizedValue IUnitizedValue.Divide(double divisor)
        {
            // A zero divisor follows double rules and yields infinity or NaN rather than an
            // exception.
            return Divide(divisor);
        }
        #endregion

        #region Basic Math
        /// <summary>Adds a another KilogramPerLitre into this instance, which is manditory for basic arithmetic.</summary>
        /// <param name="addend">The value to add to this instance.</param>
        /// <returns>A new instance of KilogramPerLitre.</returns>
        public KilogramPerLitre Add(KilogramPerLitre addend)
        {
            // Both operands are already in kg/L, so no conversion is needed.
            return ReassignClone(Value + addend.Value);
        }

        /// <summary>Subtracts a another KilogramPerLitre into this instance, which is manditory for basic arithmetic.</summary>
        /// <param name="subtrahend">The value to subtract to this instance.</param>
        /// <returns>A new instance of KilogramPerLitre.</returns>
        public KilogramPerLitre Subtract(KilogramPerLitre subtrahend)
        {
            return ReassignClone(Value - subtrahend.Value);
        }

        /// <summary>Multiplies this instance by a multiplier, which is manditory for basic arithmetic.</summary>
        /// <param name="multiplier">The multiplier to multiply this instance.</param>
        /// <returns>A new instance of KilogramPerLitre.</returns>
        public KilogramPerLitre Multiply(double multiplier)
        {
            return ReassignClone(Value * multiplier);
        }

        /// <summary>Divides this instance by a divisor, which is manditory for basic arithmetic.</summary>
        /// <param name="divisor">The divisor to divide this instance.</param>
        /// <returns>A new instance of KilogramPerLitre.</returns>
        public KilogramPerLitre Divide(double divisor)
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
            // The tolerance is absolute and in kg/L, the unit of Value, and it is not scaled to
            // the size of the numbers. MathNet never treats NaN as equal, so a NaN Value equals
            // nothing, not even another NaN.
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
            // This is a strict test with no tolerance. LessThan and Equals can both be true when
            // the gap is below the tolerance.
            return (Value < testValue);
        }

        /// <summary>Does this instance's value is less than or almost equal to the testValue.</summary>
        /// <param name="testValue">Another instance to compare it the value of this instance.</param>
        /// <returns>True if value of this instance is less than or equal to the value of testValue.</returns>
        public bool LessThanOrEqual(double testValue)
        {
            // A Value slightly above testValue but within tolerance still passes through the
            // Equals branch.
            return LessThan(testValue) || Equals(testValue);
        }

        /// <summary>Does this instance's value is greater than the testValue.</summary>
        /// <param name="testValue">Another instance to compare it the value of this instance.</param>
        /// <returns>True if value of this instance is greater than the value of testValue.</returns>
        public bool GreaterThan(double testValue)
        {
            // This is strict like LessThan, so a Value just above testValue returns true here even
            // when Equals also holds.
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
        public bool Equals(KilogramPerLitre testValue)
        {
            return Equals(testValue.Value);
        }

        /// <summary>Are the two values not equal.</summary>
        /// <param name="testValue">Another instance to compare it the value of this instance.</param>
        /// <returns>True if value of testValue is not equal to the value of this instance.</returns>
        public bool NotEqual(KilogramPerLitre testValue)
        {
            return !Equals(testValue);
        }

        /// <summary>Does this instance's value is less than the testValue.</summary>
        /// <param name="testValue">Another instance to compare it the value of this instance.</param>
        /// <returns>True if value of this instance is less than the value of testValue.</returns>
        public bool LessThan(KilogramPerLitre testValue)
        {
            return LessThan(testValue.Value);
        }

        /// <summary>Does this instance's value is less than or almost equal to the testValue.</summary>
        /// <param name="testValue">Another instance to compare it the value of this instance.</param>
        /// <returns>True if value of this instance is less than or equal to the value of testValue.</returns>
        public bool LessThanOrEqual(KilogramPerLitre testValue)
        {
            return LessThanOrEqual(testValue.Value);
        }

        /// <summary>Does this instance's value is greater than the testValue.</summary>
        /// <param name="testValue">Another instance to compare it the value of this instance.</param>
        /// <returns>True if value of this instance is greater than the value of testValue.</returns>
        public bool GreaterThan(KilogramPerLitre testValue)
        {
            return GreaterThan(testValue.Value);
        }

        /// <summary>Does this instance's value is greater than or almost equal to the testValue.</summary>
        /// <param name="testValue">Another instance to compare it the value of this instance.</param>
        /// <returns>True if value of this instance is greater than or equal to the value of testValue.</returns>
        public bool GreaterThanOrEqual(KilogramPerLitre testValue)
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
            // The other density is read in kg/m³ and brought to kg/L, so here the tolerance works
            // in kg/L, unlike CompareTo. A null value throws NullReferenceException.
            return Equals(ConvertFromSystemUnit(value.InSystemUnits()));
        }

        /// <summary>Returns if a value is almost equal this instance, which is manditory for comparisons. This compares values that may be
        /// different dimentialities, so <see cref="Equals(double)"/> may not be possible.</summary>
        /// <param name="value">Another instance to compare it the value of this instance.</param>
        /// <returns>True if value of testValue is equal to the value of this instance.</returns>
        public bool Equals(IUnitizedValue value)
        {
            // The cast throws InvalidCastException for a value that is not a density, and a null
            // value ends in NullReferenceException. The kg/m³ number comes back to kg/L through
            // the implicit double conversion before the tolerance test.
            return Equals((KilogramPerLitre)ConvertFromSystemUnit(((IDensity)value).InSystemUnits()));
        }

        /// <summary>Are the two values not equal, which is manditory for comparisons. This compares values that may be
        /// different dimentialities, so <see cref="NotEqual(double)"/> may not be possible.</summary>
        /// <param name="value">Another instance to compare it the value of this instance.</param>
        /// <returns>True if value of testValue is not equal to the value of this instance.</returns>
        public bool NotEqual(IUnitizedValue value)
        {
            return !Equals((KilogramPerLitre)ConvertFromSystemUnit(((IDensity)value).InSystemUnits()));
        }

        /// <summary>Does this instance's value is less than the testValue, which is manditory for comparisons. This compares values that may be
        /// different dimentialities, so <see cref="LessThan(double)"/> may not be possible.</summary>
        /// <param name="value">Another instance to compare it the value of this instance.</param>
        /// <returns>True if value of this instance is less than the value of testValue.</returns>
        public bool LessThan(IUnitizedValue value)
        {
            // The other density is brought into kg/L first and then tested strictly, with no
            // tolerance.
            return LessThan((KilogramPerLitre)ConvertFromSystemUnit(((IDensity)value).InSystemUnits()));
        }

        /// <summary>Does this instance's value is less than or almost equal to the testValue, which is manditory for comparisons. This compares values that may be
        /// different dimentialities, so <see cref="LessThanOrEqual(double)"/> may not be possible.</summary>
        /// <param name="value">Another instance to compare it the value of this instance.</param>
        /// <returns>True if value of this instance is less than or equal to the value of testValue.</returns>
        public bool LessThanOrEqual(IUnitizedValue value)
        {
            return LessThanOrEqual((KilogramPerLitre)ConvertFromSystemUnit(((IDensity)value).InSystemUnits()));
        }

        /// <summary>Does this instance's value is greater than the testValue, which is manditory for comparisons. This compares values that may be
        /// different dimentialities, so <see cref="GreaterThan(double)"/> may not be possible.</summary>
        /// <param name="value">Another instance to compare it the value of this instance.</param>
        /// <returns>True if value of this instance is greater than the value of testValue.</returns>
        public bool GreaterThan(IUnitizedValue value)
        {
            return GreaterThan((KilogramPerLitre)ConvertFromSystemUnit(((IDensity)value).InSystemUnits()));
        }

        /// <summary>Does this instance's value is greater than or almost equal to the testValue, which is manditory for comparisons. This compares values that may be
        /// different dimentialities, so <see cref="GreaterThanOrEqual(double)"/> may not be possible.</summary>
        /// <param name="value">Another instance to compare it the value of this instance.</param>
        /// <returns>True if value of this instance is greater than or equal to the value of testValue.</returns>
        public bool GreaterThanOrEqual(IUnitizedValue value)
        {
            // Values slightly below the other density but within tolerance count as greater or
            // equal.
            return GreaterThanOrEqual((KilogramPerLitre)ConvertFromSystemUnit(((IDensity)value).InSystemUnits()));
        }
        #endregion
        #region implements IComparable
        public int CompareTo(object other)
        {
            // Any argument that is not an IDensity throws InvalidCastException. Null throws
            // NullReferenceException once InSystemUnits is called.
            return CompareTo((IDensity)other);
        }

        /// <summary>Returns less than zero if instances's value is less than the testValue; zero if equal; or greater than zero.</summary>
        /// <param name="other">Another instance to compare it the value of this instance.</param>
        /// <returns>Returns a signed number indicating the relative values of this instance and the testValue parameter</returns>
        public int CompareTo(KilogramPerLitre other)
        {
            // The cast boxes the struct so that the kg/m³ comparison in CompareTo(IDensity) is
            // used.
            return CompareTo((IDensity)other);
        }

        /// <summary>Returns less than zero if instances's value is less than the testValue; zero if equal; or greater than zero.</summary>
        /// <param name="other">Another instance to compare it the value of this instance.</param>
        /// <returns>Returns a signed number indicating the relative values of this instance and the testValue parameter</returns>
        public int CompareTo(IDensity other)
        {
            // The tolerance is applied here to kg/m³ values, which are 1000 times the kg/L numbers
            // that Equals(double) tests. Two densities that Equals accepts can therefore still
            // compare nonzero. MathNet returns 0 only when the absolute gap is under
            // Density.DefaultEpsilon, and otherwise falls back to plain double ordering. For
            // example, 1.2 kg/L against 1.21 g/mL compares 1200 with 1210 and gives a negative
            // result.
            return Precision.CompareTo(InSystemUnits(), other.InSystemUnits(), Density.DefaultEpsilon);
        }
        #endregion
    }
}
