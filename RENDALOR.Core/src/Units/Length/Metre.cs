/*
 * Defines the struct m, a length held as a double whose conversion to and from the system unit is
 * the identity, so its Value is already in system units. Like other ILength structs, it moves
 * between units through InSystemUnits and ConvertFromSystemUnit, and its arithmetic returns new
 * instances through ReassignClone. It also adds binary arithmetic and comparison operators and
 * overrides Equals(object) and GetHashCode. Equality allows a tolerance of Length.DefaultEpsilon,
 * while strict ordering compares raw values.
 */
namespace RENDALOR.Units.Length
{
    using Newtonsoft.Json;
    using System.Runtime.Serialization;

    /// <summary>
    /// Only Value is marked DataMember, so it is the single member DataContract serialization
    /// writes.
    /// </summary>
    [DataContract]
    public struct m : ILength, System.IEquatable<ILength>, System.IComparable<ILength>, System.IEquatable<Metre>, System.IComparable<Metre>, System.IComparable
    {
        #region Fields

        /// <summary>
        /// This static is shared by every instance, so CategoryType always reports ILength.
        /// </summary>
        private static readonly System.Type _categroyType = typeof(ILength);

        private double _value;

        #endregion Fields

        #region Class Constructor

        /// <summary>
        /// Newtonsoft binds the serialized Value property to this constructor's "value" parameter
        /// by name.
        /// </summary>
        [JsonConstructor]
        public m(double value)
        {
            _value = value;
        }

        /// <summary>
        /// Because ConvertFromSystemUnit is the identity, _value ends up as the source's
        /// system-unit value; a Decimetre of 5 gives about 0.5.
        /// </summary>
        public m(ILength measurement)
        {
            _value = ConvertFromSystemUnit(measurement.InSystemUnits());
        }

        #endregion Class Constructor

        #region Properties

        /// <summary>
        /// The private setter and readonly getter leave deserialization as the only way to change
        /// the value after construction.
        /// </summary>
        [DataMember]
        public double Value { readonly get => _value; private set => _value = value; }
        public static string Suffix => "m";
        string IUnitizedValue.Suffix => Suffix;
        /// <summary>
        /// Only NaN is rejected; infinities from dividing by zero still count as valid.
        /// </summary>
        public bool IsValid => !double.IsNaN(Value);

        public System.Type CategoryType => _categroyType;

        #endregion Properties

        #region Converters

        /// <summary>
        /// Both converters return their input unchanged, which makes Value and InSystemUnits equal
        /// for this struct.
        /// </summary>
        public static double ConvertToSystemUnit(double value) => value;

        public static double ConvertFromSystemUnit(double value) => value;

        public double ConvertToSystemUnitFromInstance(double value) => ConvertToSystemUnit(value);

        public double ConvertFromSystemUnitFromInstance(double value) => ConvertFromSystemUnit(value);

        #endregion Converters

        #region Operators

        /// <summary>
        /// A double is taken as a value in this unit with no scaling.
        /// </summary>
        public static implicit operator Metre(double number) => new(number);
        /// <summary>
        /// Each explicit cast converts the source to system units and then calls the target type's
        /// ConvertFromSystemUnit; for Decimetre, 2 system units become 2 / 0.1, about 20.
        /// </summary>
        public static explicit operator Nanometer(Metre measurement) => new(Nanometer.ConvertFromSystemUnit(measurement.InSystemUnits()));
        public static explicit operator Micrometer(Metre measurement) => new(Micrometer.ConvertFromSystemUnit(measurement.InSystemUnits()));
        public static explicit operator Millimetre(Metre measurement) => new(Millimetre.ConvertFromSystemUnit(measurement.InSystemUnits()));
        public static explicit operator Centimetre(Metre measurement) => new(Centimetre.ConvertFromSystemUnit(measurement.InSystemUnits()));
        public static explicit operator Decimetre(Metre measurement) => new(Decimetre.ConvertFromSystemUnit(measurement.InSystemUnits()));
        public static explicit operator Decametre(Metre measurement) => new(Decametre.ConvertFromSystemUnit(measurement.InSystemUnits()));
        public static explicit operator Hectometre(Metre measurement) => new(Hectometre.ConvertFromSystemUnit(measurement.InSystemUnits()));
        public static explicit operator Kilometre(Metre measurement) => new(Kilometre.ConvertFromSystemUnit(measurement.InSystemUnits()));
        public static explicit operator Thou(Metre measurement) => new(Thou.ConvertFromSystemUnit(measurement.InSystemUnits()));
        public static explicit operator Inch(Metre measurement) => new(Inch.ConvertFromSystemUnit(measurement.InSystemUnits()));
        public static explicit operator Foot(Metre measurement) => new(Foot.ConvertFromSystemUnit(measurement.InSystemUnits()));
        public static explicit operator Yard(Metre measurement) => new(Yard.ConvertFromSystemUnit(measurement.InSystemUnits()));
        public static explicit operator Mile(Metre measurement) => new(Mile.ConvertFromSystemUnit(measurement.InSystemUnits()));
        public static explicit operator NauticalMile(Metre measurement) => new(NauticalMile.ConvertFromSystemUnit(measurement.InSystemUnits()));
        public static Metre operator +(Metre object1) => object1;
        /// <summary>
        /// Negation flips only the sign of Value.
        /// </summary>
        public static Metre operator -(Metre object1) => new(-object1.Value);
        /// <summary>
        /// The binary operators work on raw Value and return new instances; / by 0 gives infinity,
        /// or NaN for 0 / 0.
        /// </summary>
        public static Metre operator +(Metre object1, Metre object2) => new(object1.Value + object2.Value);
        public static Metre operator -(Metre object1, Metre object2) => new(object1.Value - object2.Value);
        public static Metre operator *(Metre object1, double object2) => new(object1.Value * object2);
        public static Metre operator /(Metre object1, double object2) => new(object1.Value / object2);
        /// <summary>
        /// Any non-ILength, null included, fails the pattern match and returns false; an ILength is
        /// compared through Equals(ILength) in system units.
        /// </summary>
        public override bool Equals(object obj) => (obj is ILength other) ? Equals(other) : false;
        /// <summary>
        /// The hash comes from the exact Value, not from a value rounded to the epsilon.
        /// </summary>
        public override int GetHashCode() => Value.GetHashCode();
        /// <summary>
        /// == allows a difference of up to Length.DefaultEpsilon, and != is defined as its
        /// negation.
        /// </summary>
        public static bool operator ==(Metre object1, Metre object2) => MathNet.Numerics.Precision.AlmostEqual(object1.Value, object2.Value, Length.DefaultEpsilon);
        public static bool operator !=(Metre object1, Metre object2) => !(object1 == object2);
        /// <summary>
        /// The ordering operators compare raw values with no tolerance, so two operands within
        /// epsilon can be == and &gt; at once.
        /// </summary>
        public static bool operator >(Metre object1, Metre object2) => object1.Value > object2.Value;
        public static bool operator >=(Metre object1, Metre object2) => object1.Value >= object2.Value;
        public static bool operator <(Metre object1, Metre object2) => object1.Value < object2.Value;
        public static bool operator <=(Metre object1, Metre object2) => object1.Value <= object2.Value;

        #endregion Operators

        #region Methods

        /// <summary>
        /// Because ConvertToSystemUnit is the identity, this returns Value unchanged.
        /// </summary>
        public double InSystemUnits() => ConvertToSystemUnit(Value);

        /// <summary>
        /// The new value is taken as already in this unit, and the current Value is ignored.
        /// </summary>
        public Metre ReassignClone(double newValue) => new(newValue);

        public Metre Clone() => new(Value);

        IUnitizedValue IUnitizedValue.ReassignClone(double newValue) => ReassignClone(newValue);

        IUnitizedValue IUnitizedValue.Clone() => Clone();

        /// <summary>
        /// The invariant culture fixes the decimal point, for example "1.5 m".
        /// </summary>
        public override string ToString() => Value.ToString(global::System.Globalization.CultureInfo.InvariantCulture) + " " + Suffix;

        /// <summary>
        /// The current culture applies. With decimalPlaces 3 the pattern "#0.###" renders 2.71828
        /// as "2.718 m"; with zero or a negative count, "#0" rounds to a whole number.
        /// </summary>
        public string ToString(int decimalPlaces) => (decimalPlaces > 0 ? Value.ToString("#0." + new string('#', decimalPlaces)) : Value.ToString("#0")) + " " + Suffix;

        IUnitizedValue IUnitizedValue.Add(IUnitizedValue addend)
        {
            // ILength addends are summed in system units, so 1 plus a Decimetre of 5 is 1 + 0.5 =
            // 1.5. IAbsolute values add straight to Value. Other units throw ArgumentInvalidAlert.
            if (addend is ILength)
                return ReassignClone(ConvertFromSystemUnit(InSystemUnits() + addend.InSystemUnits()));
            else if (addend is RENDALOR.Units.Absolute.IAbsolute)
                return ReassignClone(Value + addend.Value);
            else
                throw new RENDALOR.Alerts.ArgumentInvalidAlert("Incompatible units.",
                                                             $"{addend} cannot be added to {this}.");
        }

        IUnitizedValue IUnitizedValue.Subtract(IUnitizedValue subtrahend)
        {
            // This mirrors Add: ILength values are subtracted in system units, IAbsolute values
            // straight from Value, and anything else throws.
            if (subtrahend is ILength)
                return ReassignClone(ConvertFromSystemUnit(InSystemUnits() - subtrahend.InSystemUnits()));
            else if (subtrahend is RENDALOR.Units.Absolute.IAbsolute)
                return ReassignClone(Value - subtrahend.Value);
            else
                throw new RENDALOR.Alerts.ArgumentInvalidAlert("Incompatible units.",
                                                             $"{subtrahend} cannot be subtracted from {this}.");
        }

        /// <summary>
        /// Scaling by a plain double keeps the unit and passes through to the typed Multiply and
        /// Divide.
        /// </summary>
        IUnitizedValue IUnitizedValue.Multiply(double multiplier) => Multiply(multiplier);

        IUnitizedValue IUnitizedValue.Divide(double divisor) => Divide(divisor);

        /// <summary>
        /// Same-unit arithmetic uses Value directly, matching the binary operators.
        /// </summary>
        public Metre Add(Metre addend) => ReassignClone(Value + addend.Value);

        public Metre Subtract(Metre subtrahend) => ReassignClone(Value - subtrahend.Value);

        public Metre Multiply(double multiplier) => ReassignClone(Value * multiplier);

        public Metre Divide(double divisor) => ReassignClone(Value / divisor);

        #region Value Comparisors

        /// <summary>
        /// Equals and NotEqual on doubles accept a gap of up to Length.DefaultEpsilon, and the
        /// other overloads end here.
        /// </summary>
        public bool Equals(double testValue) => MathNet.Numerics.Precision.AlmostEqual(Value, testValue, Length.DefaultEpsilon);

        public bool NotEqual(double testValue) => !Equals(testValue);

        /// <summary>
        /// The strict checks use no tolerance; the OrEqual forms below add the epsilon equality.
        /// </summary>
        public bool LessThan(double testValue) => Value < testValue;

        /// <summary>
        /// A testValue just below Value still passes, because Equals accepts it within epsilon.
        /// </summary>
        public bool LessThanOrEqual(double testValue) => LessThan(testValue) || Equals(testValue);

        public bool GreaterThan(double testValue) => Value > testValue;

        public bool GreaterThanOrEqual(double testValue) => GreaterThan(testValue) || Equals(testValue);

        #endregion Value Comparisors

        #region Object Comparisors

        /// <summary>
        /// Typed overloads pass on the other side's raw Value.
        /// </summary>
        public bool Equals(Metre testValue) => Equals(testValue.Value);

        public bool NotEqual(Metre testValue) => !Equals(testValue);

        public bool LessThan(Metre testValue) => LessThan(testValue.Value);

        public bool LessThanOrEqual(Metre testValue) => LessThanOrEqual(testValue.Value);

        public bool GreaterThan(Metre testValue) => GreaterThan(testValue.Value);

        public bool GreaterThanOrEqual(Metre testValue) => GreaterThanOrEqual(testValue.Value);

        #endregion Object Comparisors

        #region Unit Comparisors

        /// <summary>
        /// The ILength is converted to system units, which is already this struct's scale, and then
        /// compared within epsilon.
        /// </summary>
        public bool Equals(ILength value) => Equals(ConvertFromSystemUnit(value.InSystemUnits()));

        /// <summary>
        /// A non-ILength argument throws InvalidCastException at the cast, and null fails on
        /// InSystemUnits; the result is wrapped through the implicit double conversion before the
        /// typed overloads run.
        /// </summary>
        public bool Equals(IUnitizedValue value) => Equals((Metre)ConvertFromSystemUnit(((ILength)value).InSystemUnits()));

        public bool NotEqual(IUnitizedValue value) => !Equals((Metre)ConvertFromSystemUnit(((ILength)value).InSystemUnits()));

        public bool LessThan(IUnitizedValue value) => LessThan((Metre)ConvertFromSystemUnit(((ILength)value).InSystemUnits()));

        public bool LessThanOrEqual(IUnitizedValue value) => LessThanOrEqual((Metre)ConvertFromSystemUnit(((ILength)value).InSystemUnits()));

        public bool GreaterThan(IUnitizedValue value) => GreaterThan((Metre)ConvertFromSystemUnit(((ILength)value).InSystemUnits()));

        public bool GreaterThanOrEqual(IUnitizedValue value) => GreaterThanOrEqual((Metre)ConvertFromSystemUnit(((ILength)value).InSystemUnits()));

        #endregion Unit Comparisors

        #region Interface Comparisors

        /// <summary>
        /// null and non-ILength arguments throw instead of sorting first or last.
        /// </summary>
        public int CompareTo(object other) => CompareTo((ILength)other);

        public int CompareTo(Metre other) => CompareTo((ILength)other);

        /// <summary>
        /// Precision.CompareTo returns 0 when the two system-unit values are within
        /// Length.DefaultEpsilon, and otherwise orders them.
        /// </summary>
        public int CompareTo(ILength other) => MathNet.Numerics.Precision.CompareTo(InSystemUnits(), other.InSystemUnits(), Length.DefaultEpsilon);

        #endregion Interface Comparisors

        #endregion Methods
    }
}
