using MathNet.Numerics;
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using System.Globalization;
using RENDALOR.Alerts;
using RENDALOR.Units.Absolute;

namespace RENDALOR.Units.Electrical {
    [DataContract]
    public struct W : IComparable, IUnitizedValue, IElectricPower, IEquatable<Watts>, IEquatable<IElectricPower>, IComparable<Watts>, IComparable<IElectricPower> {
        /// <summary>
        /// This field is static, so CategoryType returns the same Type for every instance.
        /// </summary>
        private static readonly Type _categroyType = typeof(IElectricPower);
        /// <summary>
        ///     Initializes a new instance of the <see cref="Watts" /> struct.
        /// </summary>
        /// <param name="value">
        ///     The value.
        /// </param>
        [JsonConstructor]
        public W(double value) {
            // The JSON constructor matches the "value" parameter to the serialized Value property
            // by name, so renaming either one breaks deserialization.
            Value = value;
        }
        /// <summary>
        ///     Initializes a new instance of the <see cref="Watts" /> struct.
        /// </summary>
        /// <param name="measurement">
        ///     The value.
        /// </param>
        public W(IElectricPower measurement) {
            // Going through system units lets any IElectricPower be taken in. A null measurement
            // throws when InSystemUnits is called.
            Value = ConvertFromSystemUnit(measurement.InSystemUnits());
        }
        /// <summary>
        /// The private setter still lets the data-contract serializer assign this member. The
        /// static category field is not a DataMember, so it is never serialized.
        /// </summary>
        [DataMember]
        public double Value { get; private set; }

        public static string Suffix {
            get {
                return "W";
            }
        }

        string IUnitizedValue.Suffix {
            get {
                return Suffix;
            }
        }

        /// <summary>
        ///     Macro to test if this instance truly represents a value.
        /// </summary>
        public bool IsValid {
            get {
                // NaN is the only invalid marker. default(Watts) holds 0 and counts as valid.
                return !double.IsNaN(Value);
            }
        }
        /// <summary>
        ///     Type of the category of this ussit (which is also type of system uint).
        /// </summary>
        public Type CategoryType {
            get {
                return _categroyType;
            }
        }

        /// <summary>
        ///     Converts to the base SI unit from the Customary value.
        /// </summary>
        /// <param name="value">
        ///     The value.
        /// </param>
        /// <returns>
        ///     The converted value.
        /// </returns>
        public static double ConvertToSystemUnit(double value) {
            // Watts is itself the system unit, so both directions are the identity and never
            // change the value.
            return value;
        }

        /// <summary>
        ///     Converts from the base SI unit into the Customary value.
        /// </summary>
        /// <param name="value">
        ///     The value.
        /// </param>
        /// <returns>
        ///     The converted value.
        /// </returns>
        public static double ConvertFromSystemUnit(double value) {
            return value;
        }
        /// <summary>
        ///     Converts to the base SI unit from the Customary value.
        /// </summary>
        /// <param name="value">
        ///     The value.
        /// </param>
        /// <returns>
        ///     The converted value.
        /// </returns>
        public double ConvertToSystemUnitFromInstance(double value) {
            return ConvertToSystemUnit(value);
        }

        /// <summary>
        ///     Converts from the base SI unit into the Customary value.
        /// </summary>
        /// <param name="value">
        ///     The value.
        /// </param>
        /// <returns>
        ///     The converted value.
        /// </returns>
        public double ConvertFromSystemUnitFromInstance(double value) {
            return ConvertFromSystemUnit(value);
        }

        /// <summary>
        /// The implicit conversion lets plain doubles stand in for Watts, and the casts in the
        /// IUnitizedValue comparisons rely on it.
        /// </summary>
        public static implicit operator Watts(double number) {
            return new Watts(number);
        }

        // Should have only the basic operators
        #region Basic Math Overloads

        /// <summary>
        ///     Unary plus
        /// </summary>
        /// <param name="object1"></param>
        /// <returns>
        ///     NOTE: return object1 does NOT use Clone because you want to return the same amount (Watts is immutable just like
        ///     decimal and int which are well behaved)
        /// </returns>
        public static Watts operator +(Watts object1) {
            // The struct is returned by value, so the caller already gets its own copy.
            return object1;
        }

        public static Watts operator -(Watts object1) {
            return new Watts(-object1.Value);
        }

        public static Watts operator +(Watts object1, Watts object2) {
            return new Watts(object1.Value + object2.Value);
        }

        public static Watts operator -(Watts object1, Watts object2) {
            return new Watts(object1.Value - object2.Value);
        }

        //We only need these two for scaler multiplication and division Watts each type (like Watts)
        public static Watts operator *(Watts object1, double object2) {
            return new Watts(object1.Value * object2);
        }

        public static Watts operator /(Watts object1, double object2) {
            // A zero divisor follows double rules and gives an infinity or NaN instead of
            // throwing.
            return new Watts(object1.Value / object2);
        }

        public override bool Equals(object obj) {
            // Anything that is not an IElectricPower, including null, is unequal. A boxed Watts is
            // one, so it compares through system units with tolerance.
            var loadValue = obj as IElectricPower;
            if (obj != null && loadValue != null) return Equals(loadValue);
            return false;
        }


        public override int GetHashCode() {
            return Value.GetHashCode();
        }
        #endregion
        #region Conditional operators - Watts only
        /// <summary>
        ///     Returns true if the compared objects are equal and false if they are not.
        /// </summary>
        /// <param name="object1"></param>
        /// <param name="object2"></param>
        /// <returns></returns>
        public static bool operator ==(Watts object1, Watts object2) {
            // Equality is tolerant: values within ElectricPower.DefaultEpsilon of each other
            // compare equal, so == is not transitive across a chain of close values.
            return object1.Value.AlmostEqual(object2.Value, ElectricPower.DefaultEpsilon);
        }

        public static bool operator !=(Watts object1, Watts object2) {
            return !(object1 == object2);
        }

        /// <summary>
        ///     Greater than
        /// </summary>
        /// <param name="object1"></param>
        /// <param name="object2"></param>
        /// <returns></returns>
        public static bool operator >(Watts object1, Watts object2) {
            // Ordering operators compare exactly, unlike ==, so two values within epsilon can give
            // both a == b and a > b as true.
            return object1.Value > object2.Value;
        }

        public static bool operator >=(Watts object1, Watts object2) {
            return object1.Value >= object2.Value;
        }

        public static bool operator <(Watts object1, Watts object2) {
            return object1.Value < object2.Value;
        }

        public static bool operator <=(Watts object1, Watts object2) {
            return object1.Value <= object2.Value;
        }
        #endregion
        /// <summary>
        ///     Gets the value of this instance in system units.
        /// </summary>
        /// <returns>
        ///     The value converted to the system unit.
        /// </returns>
        public double InSystemUnits() {
            return ConvertToSystemUnit(Value);
        }
        /// <summary>
        ///     Utilitity function to make a new instance using the immutable instance
        ///     as a template (only changing value).
        /// </summary>
        /// <param name="newValue">
        ///     The new value.
        /// </param>
        /// <returns>
        ///     The new instance (Watts) holding the passed in value
        /// </returns>
        public Watts ReassignClone(double newValue) {
            // Value is the only state, so a new instance holding newValue is the whole template
            // copy.
            return new Watts(newValue);
        }


        /// <summary>
        ///     Utilitity function to make a new instance using the immutable instance
        ///     as a template (only changing value).
        /// </summary>
        /// <param name="newValue">
        ///     The new value.
        /// </param>
        /// <returns>
        ///     The new instance (Watts) holding the passed in value
        /// </returns>
        IUnitizedValue IUnitizedValue.ReassignClone(double newValue) {
            return ReassignClone(newValue);
        }
        
        /// <summary>
        ///     Creates an (immutable) copy of this instance.
        /// </summary>
        /// <returns>
        ///     New instance of the object.
        /// </returns>
        public Watts Clone() {
            return new Watts(Value);
        }

        /// <summary>
        ///     Creates an (immutable) copy of this instance.
        /// </summary>
        /// <returns>
        ///     New instance of the object.
        /// </returns>
        IUnitizedValue IUnitizedValue.Clone() {
            return Clone();
        }

        #region Generic support
        public override string ToString() {
            // Invariant culture keeps '.' as the decimal separator whatever the thread culture is.
            return Value.ToString(CultureInfo.InvariantCulture) + " " + Suffix;
        }
        /// <summary>
        ///     Returns a <see cref="System.String" /> that represents this instance using a value specific number of decimals.
        /// </summary>
        /// <param name="decimalPlaces">How many decimal places?</param>
        /// <returns>
        ///     A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public string ToString(int decimalPlaces) {
            // No culture is passed, so the current culture picks the separator, unlike ToString().
            // '#' drops trailing zeros: 1234.5678 with 2 gives "1234.57 W", 2.5 with 3 gives "2.5
            // W", and 0 or less gives "1235 W".
            return Value.ToString(decimalPlaces > 0 ? "#0." + new string('#', decimalPlaces) : "#0") + " " + Suffix;
        }

        #endregion

        #region Generic For Derived

        /// <summary>
        ///     Adds another unitized value to this instance.
        /// </summary>
        /// <param name="addend">The addend.</param>
        /// <returns>The sum as a new instance.</returns>
        /// <exception cref="ArgumentInvalidAlert">Incompatible units.</exception>
        IUnitizedValue IUnitizedValue.Add(IUnitizedValue addend) {
            // The IElectricPower check comes first, so a value implementing both interfaces takes
            // this branch and is added after conversion through system units.
            if (addend is IElectricPower) return ReassignClone(Value + ConvertFromSystemUnit(addend.InSystemUnits()));
            // Absolute values are combined in system units and converted back, so the result stays
            // in watts.
            if (addend is IAbsolute) return ReassignClone(ConvertFromSystemUnit(InSystemUnits() + addend.InSystemUnits()));
            // A null addend matches neither type test and also ends here.
            throw new ArgumentInvalidAlert("Incompatible units.", string.Format("{0} cannot be added to {1}.", addend,this));
        }

        /// <summary>
        ///     Subtracts another unitized value from this instance.
        /// </summary>
        /// <param name="subtrahend">The subtrahend.</param>
        /// <returns>The difference as a new instance.</returns>
        /// <exception cref="ArgumentInvalidAlert">Incompatible units.</exception>
        IUnitizedValue IUnitizedValue.Subtract(IUnitizedValue subtrahend) {
            if (subtrahend is IElectricPower) return ReassignClone(Value - ConvertFromSystemUnit(subtrahend.InSystemUnits()));
            if (subtrahend is IAbsolute) return ReassignClone(ConvertFromSystemUnit(InSystemUnits() - subtrahend.InSystemUnits()));
            throw new ArgumentInvalidAlert("Incompatible units.", string.Format("{0} cannot be subtracted from {1}.", subtrahend, this));
        }

        /// <summary>
        ///     Multiplies this instance by a scalar.
        /// </summary>
        /// <param name="multiplier">The multiplier.</param>
        /// <returns>The product as a new instance.</returns>
        IUnitizedValue IUnitizedValue.Multiply(double multiplier) {
            return Multiply(multiplier);
        }

        /// <summary>
        ///     Divides this instance by a scalar.
        /// </summary>
        /// <param name="divisor">The divisor.</param>
        /// <returns>The quotient as a new instance.</returns>
        IUnitizedValue IUnitizedValue.Divide(double divisor) {
            return Divide(divisor);
        }
        #endregion

        #region Additional math functions
        /// <summary>Adds the specified addend.</summary>
        /// <param name="addend">The addend.</param>
        public Watts Add(Watts addend) {
            return ReassignClone(Value + addend.Value);
        }

        /// <summary>Subtracts the specified subtrahend.</summary>
        /// <param name="subtrahend">The subtrahend.</param>
        /// <returns></returns>
        public Watts Subtract(Watts subtrahend) {
            return ReassignClone(Value - subtrahend.Value);
        }

        /// <summary>Multiplies the specified multiplier.</summary>
        /// <param name="multiplier">The multiplier.</param>
        public Watts Multiply(double multiplier) {
            return ReassignClone(Value * multiplier);
        }

        /// <summary>
        ///     Divides the specified divisor.
        /// </summary>
        /// <param name="divisor">The divisor.</param>
        /// <returns></returns>
        public Watts Divide(double divisor) {
            return ReassignClone(Value / divisor);
        }
        #endregion

        #region Comparison Members
        public bool Equals(double testValue) {
            // The tolerance is absolute, not relative, so the same epsilon applies to small and
            // large magnitudes.
            return Value.AlmostEqual(testValue, ElectricPower.DefaultEpsilon); 
        }

        public bool NotEqual(double testValue) {
            return !Equals(testValue);
        }

        public bool LessThan(double testValue) {
            return Value < testValue;
        }

        public bool LessThanOrEqual(double testValue) {
            // Strictly less is true at once. Otherwise tolerant equality decides, so a value
            // slightly above testValue but within epsilon still counts as less-or-equal, which the
            // <= operator would reject.
            if (!LessThan(testValue)) return Equals(testValue);
            return true;
        }

        public bool GreaterThan(double testValue) {
            return Value > testValue;
        }

        public bool GreaterThanOrEqual(double testValue) {
            // Same rule mirrored: a value slightly below testValue but within epsilon counts as
            // greater-or-equal.
            if (!GreaterThan(testValue)) return Equals(testValue);
            return true;
        }

        //Watts
        public bool Equals(Watts testValue) {
            // This typed overload avoids boxing and keeps the same tolerant rule as the double
            // overload.
            return Equals(testValue.Value);
        }

        public bool NotEqual(Watts testValue) {
            return !Equals(testValue);
        }

        public bool LessThan(Watts testValue) {
            return LessThan(testValue.Value);
        }

        public bool LessThanOrEqual(Watts testValue) {
            return LessThanOrEqual(testValue.Value);
        }

        public bool GreaterThan(Watts testValue) {
            return GreaterThan(testValue.Value);
        }

        public bool GreaterThanOrEqual(Watts testValue) {
            return GreaterThanOrEqual(testValue.Value);
        }


        //IUnitizedValue
        public bool Equals(IUnitizedValue value) {
            // The cast throws InvalidCastException for a non-power unit, and a null value fails
            // when InSystemUnits is called.
            return Equals((Watts)ConvertFromSystemUnit(((IElectricPower)value).InSystemUnits()));
        }

        public bool NotEqual(IUnitizedValue value) {
            return !Equals((Watts)ConvertFromSystemUnit(((IElectricPower)value).InSystemUnits()));
        }

        public bool LessThan(IUnitizedValue value) {
            return LessThan((Watts)ConvertFromSystemUnit(((IElectricPower)value).InSystemUnits()));
        }

        public bool LessThanOrEqual(IUnitizedValue value) {
            return LessThanOrEqual((Watts)ConvertFromSystemUnit(((IElectricPower)value).InSystemUnits()));
        }

        public bool GreaterThan(IUnitizedValue value) {
            return GreaterThan((Watts)ConvertFromSystemUnit(((IElectricPower)value).InSystemUnits()));
        }

        public bool GreaterThanOrEqual(IUnitizedValue value) {
            return GreaterThanOrEqual((Watts)ConvertFromSystemUnit(((IElectricPower)value).InSystemUnits()));
        }

        //IElectricPower
        public bool Equals(IElectricPower value) {
            // Converting through system units lets any power unit be compared. A null value throws
            // when InSystemUnits is called.
            return Equals(ConvertFromSystemUnit(value.InSystemUnits()));
        }

        #endregion
        #region Sorting
        public int CompareTo(object other) {
            // A non-power object throws InvalidCastException here, and null throws when
            // InSystemUnits is called on it.
            return CompareTo((IElectricPower)other);
        }

        public int CompareTo(Watts other) {
            // Converting to the interface boxes this struct, so every typed comparison allocates.
            return CompareTo((IElectricPower)other);
        }

        public int CompareTo(IElectricPower other) {
            // MathNet's epsilon CompareTo returns 0 for values within
            // ElectricPower.DefaultEpsilon, so sorting agrees with == but not with the > and <
            // operators.
            return InSystemUnits().CompareTo(other.InSystemUnits(), ElectricPower.DefaultEpsilon);
        }
        #endregion
    }
}
