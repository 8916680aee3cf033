using Newtonsoft.Json;
using System;
using System.Runtime.Serialization;
using RENDALOR.Alerts;
using RENDALOR.Units;
using RENDALOR.Units.Absolute;
using MathNet.Numerics;


namespace Measurement.Units.Density2
{
    /// <summary>Unit of g (gram) divided by mL (mill-liters).</summary>
    [DataContract]
    public struct GramPerMillilitre : IComparable, IUnitizedValue, IDensity, IEquatable<IDensity>, IComparable<IDensity>, IEquatable<GramPerMillilitre>, IComparable<GramPerMillilitre>
    {
        /// <summary>
        /// Newtonsoft.Json creates instances through this constructor and matches the parameter
        /// name to the Value member case-insensitively, so renaming the parameter breaks
        /// deserialization. With [DataContract], only the [DataMember] Value is stored, as a bare
        /// number in g/mL.
        /// </summary>
        [JsonConstructor]
        public GramPerMillilitre(double value)
        {
            // The number is kept as given in g/mL with no range check, so negative, infinite and
            // NaN numbers remain.
            Value = value;
        }

        /// <summary>
        /// Going through kg/m³ lets any density unit seed this one. For example, a density of 850
        /// kg/m³ gives 0.85 g/mL. A null measurement throws NullReferenceException.
        /// </summary>
        public GramPerMillilitre(IDensity measurement)
        {
            Value = ConvertFromSystemUnit(measurement.InSystemUnits());
        }

        /// <summary>The value of the density in whatever unit type.</summary>
        [DataMember] public double Value { get; private set; }

        /// <summary>Compact suffix of 'g/mL'.</summary>
        public static string Suffix => "g/mL";

        /// <summary>Suffix of this instance, as required by <see cref="IUnitizedValue"/>.</summary>
        string IUnitizedValue.Suffix => Suffix;

        /// <summary>Determines whether this instance has a valid value. It must not be empty, null, NaN, Infinity, and must be supported by this unit type.</summary>
        /// <value><c>true</c> if is valid; otherwise, <c>false</c>.</value>
        public bool IsValid => !double.IsNaN(Value);

        /// <summary>
        /// All three density structs report typeof(IDensity), so they share one category.
        /// </summary>
        private static readonly Type _categroyType = typeof(IDensity);
        /// <summary>Gets the class category type.</summary>
        /// <value>The type of the category.</value>
        public Type CategoryType => _categroyType;

        /// <summary>Converts a density in g/mL into a density in the system unit: kg/m<sup>3</sup>.</summary>
        /// <param name="value">The density in g/mL.</param>
        /// <returns>A density in kg/m<sup>3</sup>.</returns>
        public static double ConvertToSystemUnit(double value)
        {
            // 1 g is 0.001 kg and 1 mL is 0.000001 m³, so 1 g/mL is 1000 kg/m³. For example, 0.998
            // g/mL gives 998 kg/m³.
            return value * 1000.0;
        }

        /// <summary>Converts a density in kg/m<sup>3</sup> into a density in g/mL.</summary>
        /// <param name="value">The density in a density in kg/m<sup>3</sup>.</param>
        /// <returns>density in g/mL.</returns>
        public static double ConvertFromSystemUnit(double value)
        {
            // This reverses ConvertToSystemUnit, so 1200 kg/m³ gives 1.2 g/mL. Converting there
            // and back can change the last bits of the double.
            return value / 1000.0;
        }

        /// <summary>Converts a density of g/mL into a density in <see href="http://en.wikipedia.org/wiki/International_System_of_Units">
        /// the System Units</see>: kg/m<sup>3</sup>.</summary>
        /// <param name="value">The as a density in g/mL.</param>
        /// <returns>The density in the system unit: kg/m<sup>3</sup>.</returns>
        public double ConvertToSystemUnitFromInstance(double value)
        {
            // Only the argument is converted; this instance's Value plays no part.
            return ConvertToSystemUnit(value);
        }

        /// <summary>Converts a density in <see href="http://en.wikipedia.org/wiki/International_System_of_Units">the System Units</see>
        /// (kg/m<sup>3</sup>) to a density in g/mL.</summary>
        /// <param name="value">The density as a density in kg/m<sup>3</sup>.</param>
        /// <returns>The density in g/mL.</returns>
        public double ConvertFromSystemUnitFromInstance(double value)
        {
            return ConvertFromSystemUnit(value);
        }

        /// <summary>Performs an implicit conversion from <see cref="System.Double"/> instances to <see cref="GramPerMillilitre"/> instances.</summary>
        /// <param name="number">Density in g/mL unnamed double so it can be implicitly converted.</param>
        /// <returns>An instance of GramPerMillilitre</returns>
        public static implicit operator GramPerMillilitre(double number) => new GramPerMillilitre(number);

        /// <summary>Performs an explicit conversion from <see cref="GramPerMillilitre"/> instances to <see cref="KilogramPerCubicDecimetre"/> instances.</summary>
        /// <param name="measurement">The measurement.</param>
        /// <returns>An instance of KilogramPerCubicDecimetre</returns>
        public static explicit operator KilogramPerCubicDecimetre(GramPerMillilitre measurement)
        {
            // Each explicit conversion goes through kg/m³, so every target needs only its own
            // ConvertFromSystemUnit.
            return new KilogramPerCubicDecimetre(KilogramPerCubicDecimetre.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        /// <summary>Performs an explicit conversion from <see cref="GramPerMillilitre"/> instances to <see cref="KilogramPerCubicMetre"/> instances.</summary>
        /// <param name="measurement">The measurement.</param>
        /// <returns>An instance of KilogramPerCubicMetre</returns>
        public static explicit operator KilogramPerCubicMetre(GramPerMillilitre measurement)
        {
            return new KilogramPerCubicMetre(KilogramPerCubicMetre.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        /// <summary>Performs an explicit conversion from <see cref="GramPerMillilitre"/> instances to <see cref="KilogramPerLitre"/> instances.</summary>
        /// <param name="measurement">The measurement.</param>
        /// <returns>An instance of KilogramPerLitre</returns>
        public static explicit operator KilogramPerLitre(GramPerMillilitre measurement)
        {
            // 1.2 g/mL becomes 1200 kg/m³ and then 1.2 kg/L. The number stays the same because
            // both units use the factor 1000.
            return new KilogramPerLitre(KilogramPerLitre.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        /// <summary>Performs an explicit conversion from <see cref="GramPerMillilitre"/> instances to <see cref="GramPerCubicCentimetre"/> instances.</summary>
        /// <param name="measurement">The measurement.</param>
        /// <returns>An instance of GramPerCubicCentimetre</returns>
        public static explicit operator GramPerCubicCentimetre(GramPerMillilitre measurement)
        {
            return new GramPerCubicCentimetre(GramPerCubicCentimetre.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        /// <summary>Performs an explicit conversion from <see cref="GramPerMillilitre"/> instances to <see cref="TonnePerCubicMetre"/> instances.</summary>
        /// <param name="measurement">The measurement.</param>
        /// <returns>An instance of TonnePerCubicMetre</returns>
        public static explicit operator TonnePerCubicMetre(GramPerMillilitre measurement)
        {
            return new TonnePerCubicMetre(TonnePerCubicMetre.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        /// <summary>Implements the unary plus operator.</summary>
        /// <param name="object1">The object.</param>
        /// <returns>The result of the operator.</returns>
        public static GramPerMillilitre operator +(GramPerMillilitre object1)
        {
            return object1;
        }

        /// <summary>Implements the unary negation operator.</summary>
        /// <param name="object1">The object.</param>
        /// <returns>The result of the operator.</returns>
        public static GramPerMillilitre operator -(GramPerMillilitre object1)
        {
            // Negative densities are not blocked here.
            return new GramPerMillilitre(-object1.Value);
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
        public GramPerMillilitre ReassignClone(double newValue)
        {
            // This gives a new struct and leaves this one as it was; newValue is read as g/mL.
            return new GramPerMillilitre(newValue);
        }

        /// <summary>Clones the object.</summary>
        /// <returns>The cloned object.</returns>
        public GramPerMillilitre Clone()
        {
            return new GramPerMillilitre(Value);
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
            // Invariant culture fixes '.' as the decimal separator regardless of thread culture,
            // as in "1.2 g/mL".
            return Value.ToString(System.Globalization.CultureInfo.InvariantCulture) + " " + Suffix;
        }

        /// <summary>Returns a <see cref="System.String" /> that represents this instance and display the requested number of decimal points.</summary>
        /// <param name="decimalPlaces">The number of decimal places to display.</param>
        /// <returns>A <see cref="System.String" /> that represents this instance to the requested number of decimal points.</returns>
        public string ToString(int decimalPlaces)
        {
            // With no culture given, the current culture chooses the separator. The '#' digits
            // round and omit trailing zeros. For example, 1.23456 with 2 places gives "1.23 g/mL",
            // and 1.5 with 3 places gives "1.5 g/mL". With 0 or fewer places, 1.2 rounds to "1
            // g/mL".
            return Value.ToString(decimalPlaces > 0 ? "#0." + new string('#', decimalPlaces) : "#0") + " " + Suffix;
        }

        /// <summary>Adds a another IUnitizedValue into this instance, which is manditory for basic arithmetic.</summary>
        /// <param name="addend">The value to add to this instance.</param>
        /// <returns>A new instance of GramPerMillilitre.</returns>
        /// <exception cref="RENDALOR.Alerts.ArgumentInvalidAlert">Incompatible units.</exception>
        IUnitizedValue IUnitizedValue.Add(IUnitizedValue addend)
        {
            // Densities are added in kg/m³ so that mixed units combine correctly. For example, 1.2
            // g/mL plus 0.8 kg/L gives 1200 + 800 = 2000 kg/m³, returned as 2.0 g/mL. Because the
            // density test comes first, a type that is also IAbsolute is converted.
            if (addend is IDensity density)
                return ReassignClone(ConvertFromSystemUnit(InSystemUnits() + density.InSystemUnits()));

            // An IAbsolute addend contributes its Value unconverted, read as g/mL. Null or any
            // other type fails both patterns and throws ArgumentInvalidAlert rather than
            // NullReferenceException.
            return addend is IAbsolute 
               ? ReassignClone(Value + addend.Value) 
               : throw new ArgumentInvalidAlert("Incompatible units.", $"{addend} cannot be added to {this}.");
        }

        /// <summary>Subtracts a another IUnitizedValue into this instance, which is manditory for basic arithmetic.</summary>
        /// <param name="subtrahend">The value to subtract to this instance.</param>
        /// <returns>A new instance of GramPerMillilitre.</returns>
        /// <exception cref="RENDALOR.Alerts.ArgumentInvalidAlert">Incompatible units.</exception>
        IUnitizedValue IUnitizedValue.Subtract(IUnitizedValue subtrahend)
        {
            // This follows the same kg/m³ route as Add. For example, 1.2 g/mL minus 0.2 kg/L is
            // 1200 − 200 = 1000 kg/m³, or 1.0 g/mL. A negative result is possible.
            if (subtrahend is IDensity density)
                return ReassignClone(ConvertFromSystemUnit(InSystemUnits() - density.InSystemUnits()));

            // An IAbsolute subtrahend is taken as g/mL with no conversion. Null or any other type
            // throws ArgumentInvalidAlert.
            return subtrahend is IAbsolute 
                ? ReassignClone(Value - subtrahend.Value) 
                : throw new ArgumentInvalidAlert("Incompatible units.", $"{subtrahend} cannot be subtracted from {this}.");
        }

        /// <summary>Multiplies a unitized value by a multiplier, which is manditory for basic arithmetic.</summary>
        /// <param name="multiplier">The multiplier to multiply this instance.</param>
        /// <returns>A new instance of GramPerMillilitre.</returns>
        IUnitizedValue IUnitizedValue.Multiply(double multiplier)
        {
            return Multiply(multiplier);
        }

        /// <summary>Divides a unitized value by a divisor, which is manditory for basic arithmetic.</summary>
        /// <param name="divisor">The divisor to divide this instance.</param>
        /// <returns>A new instance of GramPerMillilitre.</returns>
        IUnitizedValue IUnitizedValue.Divide(double divisor)
        {
            // Dividing by zero follows double rules and gives infinity or NaN instead of an
            // exception.
            return Divide(divisor);
        }
        #endregion

        #region Basic Math
        /// <summary>Adds a another GramPerMillilitre into this instance, which is manditory for basic arithmetic.</summary>
        /// <param name="addend">The value to add to this instance.</param>
        /// <returns>A new instance of GramPerMillilitre.</returns>
        public GramPerMillilitre Add(GramPerMillilitre addend)
        {
            // Both values are already in g/mL, so no conversion is needed.
            return ReassignClone(Value + addend.Value);
        }

        /// <summary>Subtracts a another GramPerMillilitre into this instance, which is manditory for basic arithmetic.</summary>
        /// <param name="subtrahend">The value to subtract to this instance.</param>
        /// <returns>A new instance of GramPerMillilitre.</returns>
        public GramPerMillilitre Subtract(GramPerMillilitre subtrahend)
        {
            return ReassignClone(Value - subtrahend.Value);
        }

        /// <summary>Multiplies this instance by a multiplier, which is manditory for basic arithmetic.</summary>
        /// <param name="multiplier">The multiplier to multiply this instance.</param>
        /// <returns>A new instance of GramPerMillilitre.</returns>
        public GramPerMillilitre Multiply(double multiplier)
        {
            return ReassignClone(Value * multiplier);
        }

        /// <summary>Divides this instance by a divisor, which is manditory for basic arithmetic.</summary>
        /// <param name="divisor">The divisor to divide this instance.</param>
        /// <returns>A new instance of GramPerMillilitre.</returns>
        public GramPerMillilitre Divide(double divisor)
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
            // The tolerance is an absolute gap in g/mL, the unit of Value, and is not relative to
            // the magnitude. MathNet never counts NaN as equal, so a NaN Value equals nothing,
            // including NaN.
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
            // There is no tolerance here, so a gap smaller than the tolerance makes both LessThan
            // and Equals true.
            return (Value < testValue);
        }

        /// <summary>Does this instance's value is less than or almost equal to the testValue.</summary>
        /// <param name="testValue">Another instance to compare it the value of this instance.</param>
        /// <returns>True if value of this instance is less than or equal to the value of testValue.</returns>
        public bool LessThanOrEqual(double testValue)
        {
            // A Value a little above testValue, but within tolerance, is accepted by the Equals
            // branch.
            return LessThan(testValue) || Equals(testValue);
        }

        /// <summary>Does this instance's value is greater than the testValue.</summary>
        /// <param name="testValue">Another instance to compare it the value of this instance.</param>
        /// <returns>True if value of this instance is greater than the value of testValue.</returns>
        public bool GreaterThan(double testValue)
        {
            // This is strict, with no tolerance; a Value just above testValue is greater here even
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
        public bool Equals(GramPerMillilitre testValue)
        {
            return Equals(testValue.Value);
        }

        /// <summary>Are the two values not equal.</summary>
        /// <param name="testValue">Another instance to compare it the value of this instance.</param>
        /// <returns>True if value of testValue is not equal to the value of this instance.</returns>
        public bool NotEqual(GramPerMillilitre testValue)
        {
            return !Equals(testValue);
        }

        /// <summary>Does this instance's value is less than the testValue.</summary>
        /// <param name="testValue">Another instance to compare it the value of this instance.</param>
        /// <returns>True if value of this instance is less than the value of testValue.</returns>
        public bool LessThan(GramPerMillilitre testValue)
        {
            return LessThan(testValue.Value);
        }

        /// <summary>Does this instance's value is less than or almost equal to the testValue.</summary>
        /// <param name="testValue">Another instance to compare it the value of this instance.</param>
        /// <returns>True if value of this instance is less than or equal to the value of testValue.</returns>
        public bool LessThanOrEqual(GramPerMillilitre testValue)
        {
            return LessThanOrEqual(testValue.Value);
        }

        /// <summary>Does this instance's value is greater than the testValue.</summary>
        /// <param name="testValue">Another instance to compare it the value of this instance.</param>
        /// <returns>True if value of this instance is greater than the value of testValue.</returns>
        public bool GreaterThan(GramPerMillilitre testValue)
        {
            return GreaterThan(testValue.Value);
        }

        /// <summary>Does this instance's value is greater than or almost equal to the testValue.</summary>
        /// <param name="testValue">Another instance to compare it the value of this instance.</param>
        /// <returns>True if value of this instance is greater than or equal to the value of testValue.</returns>
        public bool GreaterThanOrEqual(GramPerMillilitre testValue)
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
            // The other density is taken in kg/m³ and turned into g/mL, so the tolerance here is
            // in g/mL, unlike CompareTo. A null value throws NullReferenceException.
            return Equals(ConvertFromSystemUnit(value.InSystemUnits()));
        }

        /// <summary>Returns if a value is almost equal this instance, which is manditory for comparisons. This compares values that may be
        /// different dimentialities, so <see cref="Equals(double)"/> may not be possible.</summary>
        /// <param name="value">Another instance to compare it the value of this instance.</param>
        /// <returns>True if value of testValue is equal to the value of this instance.</returns>
        public bool Equals(IUnitizedValue value)
        {
            // A value that is not a density makes the cast throw InvalidCastException, and null
            // leads to NullReferenceException. The kg/m³ number returns to g/mL through the
            // implicit double conversion and then meets the tolerance test.
            return Equals((GramPerMillilitre)ConvertFromSystemUnit(((IDensity)value).InSystemUnits()));
        }

        /// <summary>Are the two values not equal, which is manditory for comparisons. This compares values that may be
        /// different dimentialities, so <see cref="NotEqual(double)"/> may not be possible.</summary>
        /// <param name="value">Another instance to compare it the value of this instance.</param>
        /// <returns>True if value of testValue is not equal to the value of this instance.</returns>
        public bool NotEqual(IUnitizedValue value)
        {
            return !Equals((GramPerMillilitre)ConvertFromSystemUnit(((IDensity)value).InSystemUnits()));
        }

        /// <summary>Does this instance's value is less than the testValue, which is manditory for comparisons. This compares values that may be
        /// different dimentialities, so <see cref="LessThan(double)"/> may not be possible.</summary>
        /// <param name="value">Another instance to compare it the value of this instance.</param>
        /// <returns>True if value of this instance is less than the value of testValue.</returns>
        public bool LessThan(IUnitizedValue value)
        {
            // The other density is turned into g/mL first and then compared strictly, without
            // tolerance.
            return LessThan((GramPerMillilitre)ConvertFromSystemUnit(((IDensity)value).InSystemUnits()));
        }

        /// <summary>Does this instance's value is less than or almost equal to the testValue, which is manditory for comparisons. This compares values that may be
        /// different dimentialities, so <see cref="LessThanOrEqual(double)"/> may not be possible.</summary>
        /// <param name="value">Another instance to compare it the value of this instance.</param>
        /// <returns>True if value of this instance is less than or equal to the value of testValue.</returns>
        public bool LessThanOrEqual(IUnitizedValue value)
        {
            return LessThanOrEqual((GramPerMillilitre)ConvertFromSystemUnit(((IDensity)value).InSystemUnits()));
        }

        /// <summary>Does this instance's value is greater than the testValue, which is manditory for comparisons. This compares values that may be
        /// different dimentialities, so <see cref="GreaterThan(double)"/> may not be possible.</summary>
        /// <param name="value">Another instance to compare it the value of this instance.</param>
        /// <returns>True if value of this instance is greater than the value of testValue.</returns>
        public bool GreaterThan(IUnitizedValue value)
        {
            return GreaterThan((GramPerMillilitre)ConvertFromSystemUnit(((IDensity)value).InSystemUnits()));
        }

        /// <summary>Does this instance's value is greater than or almost equal to the testValue, which is manditory for comparisons. This compares values that may be
        /// different dimentialities, so <see cref="GreaterThanOrEqual(double)"/> may not be possible.</summary>
        /// <param name="value">Another instance to compare it the value of this instance.</param>
        /// <returns>True if value of this instance is greater than or equal to the value of testValue.</returns>
        public bool GreaterThanOrEqual(IUnitizedValue value)
        {
            // A value just below the other density but within tolerance still counts as greater or
            // equal.
            return GreaterThanOrEqual((GramPerMillilitre)ConvertFromSystemUnit(((IDensity)value).InSystemUnits()));
        }
        #endregion
        #region implements IComparable
        public int CompareTo(object other)
        {
            // An argument that is not an IDensity throws InvalidCastException. Null throws
            // NullReferenceException when InSystemUnits is called.
            return CompareTo((IDensity)other);
        }

        /// <summary>Returns less than zero if instances's value is less than the testValue; zero if equal; or greater than zero.</summary>
        /// <param name="other">Another instance to compare it the value of this instance.</param>
        /// <returns>Returns a signed number indicating the relative values of this instance and the testValue parameter</returns>
        public int CompareTo(GramPerMillilitre other)
        {
            // The cast boxes the struct so that CompareTo(IDensity) does the kg/m³ tolerance
            // comparison.
            return CompareTo((IDensity)other);
        }

        /// <summary>Returns less than zero if instances's value is less than the testValue; zero if equal; or greater than zero.</summary>
        /// <param name="other">Another instance to compare it the value of this instance.</param>
        /// <returns>Returns a signed number indicating the relative values of this instance and the testValue parameter</returns>
        public int CompareTo(IDensity other)
        {
            // Here the tolerance works on kg/m³ values, which are 1000 times the g/mL numbers used
            // by Equals(double). A pair that Equals accepts may still compare as nonzero. MathNet
            // gives 0 only when the absolute gap is under Density.DefaultEpsilon, and otherwise
            // gives the ordinary double ordering. For example, 1.2 g/mL against 1.21 g/cc compares
            // 1200 with 1210 and returns a negative number.
            return Precision.CompareTo(InSystemUnits(), other.InSystemUnits(), Density.DefaultEpsilon);
        }
        #endregion
    }
}
