namespace RENDALOR.Units.Volume
{
    /// <summary>
    /// Defines the <see cref="CubicCentimetre" /> <see cref="IVolume"/> unit representation.
    /// </summary>
    [System.Runtime.Serialization.DataContract()]
    public struct CubicCentimetre : System.IEquatable<IVolume>, System.IComparable<IVolume>, System.IComparable, RENDALOR.Units.IUnitizedValue, System.IEquatable<CubicCentimetre>, System.IComparable<CubicCentimetre>, IVolume
    {
        /// <summary>
        /// The the <see cref="System.Type"/> object that describes the category of this unit.
        /// </summary>
        private static readonly System.Type _categroyType = typeof(RENDALOR.Units.Volume.IVolume);

        /// <summary>
        /// Defines the value inside this instance.
        /// </summary>
        private double _value;

        /// <summary>
        /// Initializes a new instance of the <see cref="CubicCentimetre"/> structure.
        /// </summary>
        [Newtonsoft.Json.JsonConstructor]
        public CubicCentimetre(double value)
        {
            // The value is stored as given, taken as cm3, with no range check. A NaN is kept and
            // shows up only through IsValid. Newtonsoft binds this parameter to the "Value"
            // property by name, so the parameter must stay named "value".
            _value = value;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CubicCentimetre"/> structure from <paramref name="measurement"/>.
        /// </summary>
        /// <param name="measurement">The item to convert to <see cref="CubicCentimetre"/>.</param>
        public CubicCentimetre(IVolume measurement)
        {
            // The measurement is converted through the system unit. For example, a CubicDecimetre
            // of 2 becomes 0.002, then 2000 cm3. A null measurement throws NullReferenceException
            // on the InSystemUnits call.
            _value = ConvertFromSystemUnit(measurement.InSystemUnits());
        }

        /// <summary>
        /// Gets the value inside this instance.
        /// </summary>
        [System.Runtime.Serialization.DataMember()]
        public double Value
        {
            get { return _value; }
            // The private setter lets the DataMember on Value be written back during data-contract
            // deserialization while keeping the struct read-only to callers.
            private set { _value = value; }
        }

        /// <summary>
        /// Gets The <see cref="string"/> after the value that provides insight into
        /// the unit being represented by this object.
        /// </summary>
        public static string Suffix
        {
            get { return "cm3"; }
        }

        /// <summary>
        /// Gets the <see cref="Suffix"/> of this object.
        /// </summary>
        string RENDALOR.Units.IUnitizedValue.Suffix
        {
            get { return Suffix; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is valid.
        /// </summary>
        public bool IsValid
        {
            // Only NaN is treated as invalid. Positive and negative infinity, for example from
            // dividing by zero, still report valid.
            get { return !double.IsNaN(Value); }
        }

        /// <summary>
        /// Gets the <see cref="System.Type"/> of this volume.
        /// </summary>
        public System.Type CategoryType
        {
            // Every volume unit reports the same IVolume category type. The category marks
            // compatibility, not the concrete unit.
            get { return _categroyType; }
        }

        /// <summary>
        /// Converts the passed <paramref name="value"/> to the system unit.
        /// </summary>
        /// <param name="value">The item to convert to the system unit.</param>
        /// <returns>The newly converted <see cref="double"/> system unit.</returns>
        public static double ConvertToSystemUnit(double value)
        {
            // One system unit is 1,000,000 cm3. For example, 250 cm3 gives 0.00025.
            return value * 0.000001;
        }

        /// <summary>
        /// Converts the passed <paramref name="value"/> from the system unit.
        /// </summary>
        /// <param name="value">The item to convert from the system unit.</param>
        /// <returns>The newly converted <see cref="double"/>.</returns>
        public static double ConvertFromSystemUnit(double value)
        {
            // Dividing by the same literal used in ConvertToSystemUnit keeps the pair inverse in
            // form. Because 0.000001 is not exact in binary, a round trip can differ from the
            // input in the last bits, so equality tests rely on a tolerance.
            return value / 0.000001;
        }

        /// <summary>
        /// Converts using the current instance of the volume.
        /// </summary>
        /// <param name="value">The item to convert to the system unit.</param>
        /// <returns>The newly converted <see cref="double"/> system unit.</returns>
        public double ConvertToSystemUnitFromInstance(double value)
        {
            // The instance is ignored. This exists so code that only holds an IVolume can reach
            // the static factor.
            return ConvertToSystemUnit(value);
        }

        /// <summary>
        /// Converts using the current instance of the volume.
        /// </summary>
        /// <param name="value">The item to convert from the system unit.</param>
        /// <returns>The newly converted <see cref="double"/>.</returns>
        public double ConvertFromSystemUnitFromInstance(double value)
        {
            return ConvertFromSystemUnit(value);
        }

        /// <summary>
        /// Converts the passed <paramref name="number"/>
        /// to a <see cref="CubicCentimetre"/> object.
        /// </summary>
        /// <param name="number">The double to convert.</param>
        /// <returns>The newly converted object.</returns>
        public static implicit operator CubicCentimetre(double number)
        {
            // Any double silently becomes a cm3 value. The comparison overloads below rely on this
            // cast after converting to cm3.
            return new CubicCentimetre(number);
        }

        /// <summary>
        /// Converts the <paramref name="measurement"/>
        /// from a <see cref="CubicCentimetre"/> to a <see cref="MicroLitre"/> volume. This
        /// is an explicit operation as it has no implicit conversions.
        /// </summary>
        /// <param name="measurement">The unit to convert from.</param>
        /// <returns>The converted object.</returns>
        public static explicit operator RENDALOR.Units.Volume.MicroLitre(CubicCentimetre measurement)
        {
            // All cross-unit casts take the same path: into system units here, then out with the
            // target's own factor. That is two floating-point steps, so small rounding is
            // possible.
            return new RENDALOR.Units.Volume.MicroLitre(RENDALOR.Units.Volume.MicroLitre.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        /// <summary>
        /// Converts the <paramref name="measurement"/>
        /// from a <see cref="CubicCentimetre"/> to a <see cref="MilliLitre"/> volume. This
        /// is an explicit operation as it has no implicit conversions.
        /// </summary>
        /// <param name="measurement">The unit to convert from.</param>
        /// <returns>The converted object.</returns>
        public static explicit operator RENDALOR.Units.Volume.MilliLitre(CubicCentimetre measurement)
        {
            return new RENDALOR.Units.Volume.MilliLitre(RENDALOR.Units.Volume.MilliLitre.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        /// <summary>
        /// Converts the <paramref name="measurement"/>
        /// from a <see cref="CubicCentimetre"/> to a <see cref="CentiLitre"/> volume. This
        /// is an explicit operation as it has no implicit conversions.
        /// </summary>
        /// <param name="measurement">The unit to convert from.</param>
        /// <returns>The converted object.</returns>
        public static explicit operator RENDALOR.Units.Volume.CentiLitre(CubicCentimetre measurement)
        {
            return new RENDALOR.Units.Volume.CentiLitre(RENDALOR.Units.Volume.CentiLitre.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        /// <summary>
        /// Converts the <paramref name="measurement"/>
        /// from a <see cref="CubicCentimetre"/> to a <see cref="Deciliter"/> volume. This
        /// is an explicit operation as it has no implicit conversions.
        /// </summary>
        /// <param name="measurement">The unit to convert from.</param>
        /// <returns>The converted object.</returns>
        public static explicit operator RENDALOR.Units.Volume.Deciliter(CubicCentimetre measurement)
        {
            return new RENDALOR.Units.Volume.Deciliter(RENDALOR.Units.Volume.Deciliter.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        /// <summary>
        /// Converts the <paramref name="measurement"/>
        /// from a <see cref="CubicCentimetre"/> to a <see cref="Liter"/> volume. This
        /// is an explicit operation as it has no implicit conversions.
        /// </summary>
        /// <param name="measurement">The unit to convert from.</param>
        /// <returns>The converted object.</returns>
        public static explicit operator RENDALOR.Units.Volume.Liter(CubicCentimetre measurement)
        {
            return new RENDALOR.Units.Volume.Liter(RENDALOR.Units.Volume.Liter.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        /// <summary>
        /// Converts the <paramref name="measurement"/>
        /// from a <see cref="CubicCentimetre"/> to a <see cref="CubicMillimeter"/> volume. This
        /// is an explicit operation as it has no implicit conversions.
        /// </summary>
        /// <param name="measurement">The unit to convert from.</param>
        /// <returns>The converted object.</returns>
        public static explicit operator RENDALOR.Units.Volume.CubicMillimeter(CubicCentimetre measurement)
        {
            return new RENDALOR.Units.Volume.CubicMillimeter(RENDALOR.Units.Volume.CubicMillimeter.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        /// <summary>
        /// Converts the <paramref name="measurement"/>
        /// from a <see cref="CubicCentimetre"/> to a <see cref="CubicDecimetre"/> volume. This
        /// is an explicit operation as it has no implicit conversions.
        /// </summary>
        /// <param name="measurement">The unit to convert from.</param>
        /// <returns>The converted object.</returns>
        public static explicit operator RENDALOR.Units.Volume.CubicDecimetre(CubicCentimetre measurement)
        {
            // This goes through the system unit. For example, 1500 cm3 gives 0.0015, then 1.5 dm3,
            // give or take rounding in the last bits.
            return new RENDALOR.Units.Volume.CubicDecimetre(RENDALOR.Units.Volume.CubicDecimetre.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        /// <summary>
        /// Converts the <paramref name="measurement"/>
        /// from a <see cref="CubicCentimetre"/> to a <see cref="CubicMeter"/> volume. This
        /// is an explicit operation as it has no implicit conversions.
        /// </summary>
        /// <param name="measurement">The unit to convert from.</param>
        /// <returns>The converted object.</returns>
        public static explicit operator RENDALOR.Units.Volume.CubicMeter(CubicCentimetre measurement)
        {
            return new RENDALOR.Units.Volume.CubicMeter(RENDALOR.Units.Volume.CubicMeter.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        /// <summary>
        /// Defines the unary plus-sign operator.
        /// </summary>
        /// <param name="object1">Defines the object to provide the unary + sign on.</param>
        /// <returns>The non-modified object.</returns>
        public static CubicCentimetre operator +(CubicCentimetre object1)
        {
            return object1;
        }

        /// <summary>
        /// Defines the unary minus-sign operator.
        /// </summary>
        /// <param name="object1">Defines the object to provide the unary - sign on.</param>
        /// <returns>The negated object.</returns>
        public static CubicCentimetre operator -(CubicCentimetre object1)
        {
            // Negating 0 gives -0, which still equals 0 under Equals.
            return new CubicCentimetre(-object1.Value);
        }

        /// <summary>
        /// Gets the value of this instance in system units.
        /// </summary>
        /// <returns>The value converted to the system unit.</returns>
        public double InSystemUnits()
        {
            // Cross-unit arithmetic, comparisons and casts all go through this value, so it must
            // stay consistent with ConvertFromSystemUnit.
            return ConvertToSystemUnit(Value);
        }

        /// <summary>
        /// Creates a clone of this instance in the same units holding the new value.
        /// </summary>
        /// <param name="newValue">The item to assign to the value of the <see cref="CubicCentimetre"/> unit.</param>
        /// <returns>The assigned instance that is assigned.</returns>
        public CubicCentimetre ReassignClone(double newValue)
        {
            // The current value is ignored. The result is an independent struct holding newValue
            // in cm3.
            return new CubicCentimetre(newValue);
        }

        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns>The assigned instance that is assigned.</returns>
        public CubicCentimetre Clone()
        {
            return new CubicCentimetre(Value);
        }

        /// <summary>
        /// Creates a clone of this instance in the same units holding the new value.
        /// </summary>
        /// <param name="newValue">The item to assign to the value of the <see cref="CubicCentimetre"/> unit.</param>
        /// <returns>The assigned instance that is assigned.</returns>
        RENDALOR.Units.IUnitizedValue RENDALOR.Units.IUnitizedValue.ReassignClone(double newValue)
        {
            return ReassignClone(newValue);
        }

        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns>The assigned instance that is assigned.</returns>
        RENDALOR.Units.IUnitizedValue RENDALOR.Units.IUnitizedValue.Clone()
        {
            return Clone();
        }

        /// <summary>
        /// Converts this object to a string representation.
        /// </summary>
        /// <returns>The string representation of this object.</returns>
        public override string ToString()
        {
            // The invariant culture always gives a '.' separator, for example "1.5 cm3". This is
            // unlike ToString(int), which follows the current culture.
            return Value.ToString(System.Globalization.CultureInfo.InvariantCulture) + " " + Suffix;
        }

        /// <summary>
        /// Converts this object to a string representation.
        /// </summary>
        /// <param name="decimalPlaces">The number of decimal places to show.</param>
        /// <returns>The string representation of this object with the decimal places specified.</returns>
        public string ToString(int decimalPlaces)
        {
            // No culture is passed, so the separator follows the current thread culture. The '#'
            // places drop trailing zeros: 1.5 with 3 places gives "1.5 cm3". Zero or negative
            // places use "#0", so 0.25 gives "0 cm3".
            return Value.ToString(decimalPlaces > 0 ? "#0." + new string('#', decimalPlaces) : "#0") + " " + Suffix;
        }

        /// <summary>
        /// Adds an object of the specified type and returns the value.
        /// </summary>
        /// <param name="addend">Defines the addend to add to this quantity.</param>
        RENDALOR.Units.IUnitizedValue RENDALOR.Units.IUnitizedValue.Add(RENDALOR.Units.IUnitizedValue addend)
        {
            // IVolume is tested first, so a value that is both kinds takes this branch. Both
            // branches do the same thing: an IAbsolute is assumed to report its system value on
            // the volume scale. A null addend fails both `is` tests and reaches the throw, not a
            // NullReferenceException.
            if (addend is RENDALOR.Units.Volume.IVolume)
            {
                // Both sides are summed in system units and the result comes back in cm3. For
                // example, 500 cm3 + 1 dm3 gives 0.0005 + 0.001 = 0.0015, which becomes 1500 cm3,
                // subject to binary rounding.
                return ReassignClone(ConvertFromSystemUnit(this.InSystemUnits() + addend.InSystemUnits()));
            }
            else if (addend is RENDALOR.Units.Absolute.IAbsolute)
            {
                return ReassignClone(ConvertFromSystemUnit(this.InSystemUnits() + addend.InSystemUnits()));
            }
            else
            {
                throw new RENDALOR.Alerts.ArgumentInvalidAlert("Incompatible units.", string.Format("{0} cannot be added to {1}.", addend, this));
            }
        }

        /// <summary>
        /// Subtracts an object of the specified type and returns the value.
        /// </summary>
        /// <param name="subtrahend">Defines the subtrahend to subtract from this quantity.</param>
        RENDALOR.Units.IUnitizedValue RENDALOR.Units.IUnitizedValue.Subtract(RENDALOR.Units.IUnitizedValue subtrahend)
        {
            // The same rules apply as in Add: IVolume first, IAbsolute handled the same way, and
            // null or other types reach the throw. For example, 1 dm3 subtracted from 500 cm3
            // gives -500 cm3.
            if (subtrahend is RENDALOR.Units.Volume.IVolume)
            {
                return ReassignClone(ConvertFromSystemUnit(this.InSystemUnits() - subtrahend.InSystemUnits()));
            }
            else if (subtrahend is RENDALOR.Units.Absolute.IAbsolute)
            {
                return ReassignClone(ConvertFromSystemUnit(this.InSystemUnits() - subtrahend.InSystemUnits()));
            }
            else
            {
                throw new RENDALOR.Alerts.ArgumentInvalidAlert("Incompatible units.", string.Format("{0} cannot be subtracted from {1}.", subtrahend, this));
            }
        }

        /// <summary>
        /// Multiplies an object of the specified type and returns the value.
        /// </summary>
        /// <param name="multiplier">Defines the multiplier to apply to this quantity.</param>
        RENDALOR.Units.IUnitizedValue RENDALOR.Units.IUnitizedValue.Multiply (double multiplier)
        {
            // The result is the struct Multiply result, boxed as IUnitizedValue.
            return Multiply(multiplier);
        }

        /// <summary>
        /// Divides an object of the specified type and returns the value.
        /// </summary>
        /// <param name="divisor">Defines the divisor to apply to this quantity.</param>
        RENDALOR.Units.IUnitizedValue RENDALOR.Units.IUnitizedValue.Divide (double divisor)
        {
            return Divide(divisor);
        }

        /// <summary>
        /// Add a <see cref="CubicCentimetre"/> in this instance.
        /// </summary>
        /// <param name="addend">Defines the addend added to instance.</param>
        public CubicCentimetre Add(CubicCentimetre addend)
        {
            // The sum is taken on the stored cm3 values with no trip through system units. It can
            // therefore differ in the last bits from adding the same values through
            // IUnitizedValue.Add.
            return ReassignClone(Value + addend.Value);
        }

        /// <summary>
        /// Subtracts a <see cref="CubicCentimetre"/> from this instance.
        /// </summary>
        /// <param name="subtrahend">Defines the subtrahend to remove from this instance.</param>
        public CubicCentimetre Subtract(CubicCentimetre subtrahend)
        {
            return ReassignClone(Value - subtrahend.Value);
        }

        /// <summary>
        /// Multiplies a value <see cref="double"/> in this instance.
        /// </summary>
        /// <param name="multiplier">Defines the multiplier to multiply in this instance.</param>
        public CubicCentimetre Multiply(double multiplier)
        {
            return ReassignClone(Value * multiplier);
        }

        /// <summary>
        /// Divides a value <see cref="double"/> in this instance.
        /// </summary>
        /// <param name="divisor">Defines the divisor to divide from this instance.</param>
        public CubicCentimetre Divide(double divisor)
        {
            // A zero divisor does not throw. A non-zero value becomes an infinity, and 0 / 0 gives
            // NaN, which makes IsValid false.
            return ReassignClone(Value / divisor);
        }

        /// <summary>
        /// Indicates when this instance equals the <paramref name="testValue"/>.
        /// </summary>
        /// <param name="testValue">the value to test against this instance .</param>
        /// <returns>true if the the specified <paramref name="testValue"/> is equal; otherwise, false.</returns>
        public bool Equals(double testValue)
        {
            // The tolerance here is applied to raw cm3 values, not system units, so the same
            // DefaultEpsilon is a much tighter band than in CompareTo. The check is absolute, and
            // a NaN on either side is never equal, not even to another NaN.
            return MathNet.Numerics.Precision.AlmostEqual(this.Value, testValue, RENDALOR.Units.Volume.Volume.DefaultEpsilon);
        }

        /// <summary>
        /// Indicates when this instance does not equal the <paramref name="testValue"/>.
        /// </summary>
        /// <param name="testValue">the value to test against this instance .</param>
        /// <returns>true if the the specified <paramref name="testValue"/> is not equal; otherwise, false.</returns>
        public bool NotEqual(double testValue)
        {
            return !Equals(testValue);
        }

        /// <summary>
        /// Indicates when this instance less than the value <paramref name="testValue"/>.
        /// </summary>
        /// <param name="testValue">the value to test against this instance .</param>
        /// <returns>true if this instance is less than the specified <paramref name="testValue"/>; otherwise, false.</returns>
        public bool LessThan(double testValue)
        {
            // This is a strict raw comparison with no tolerance, so LessThan and Equals can both
            // be true for the same pair.
            return Value < testValue;
        }

        /// <summary>
        /// Indicates when this instance less than or equal the value <paramref name="testValue"/>.
        /// </summary>
        /// <param name="testValue">the value to test against this instance .</param>
        /// <returns>true if this instance is less than or equal to the specified <paramref name="testValue"/>; otherwise, false.</returns>
        public bool LessThanOrEqual (double testValue)
        {
            // A value just above testValue still counts when it is within the tolerance of
            // Equals(double). The strict test alone would miss it.
            if (!LessThan(testValue))
            {
                return Equals(testValue);
            }

            return true;
        }

        /// <summary>
        /// Indicates when this instance is greater than the value <paramref name="testValue"/>.
        /// </summary>
        /// <param name="testValue">the value to test against this instance .</param>
        /// <returns>true if this instance is greater than the specified <paramref name="testValue"/>; otherwise, false.</returns>
        public bool GreaterThan(double testValue)
        {
            return Value > testValue;
        }

        /// <summary>
        /// Indicates when this instance is greater than or equal the value <paramref name="testValue"/>.
        /// </summary>
        /// <param name="testValue">the value to test against this instance .</param>
        /// <returns>true if this instance is greater than or equal to the specified <paramref name="testValue"/>; otherwise, false.</returns>
        public bool GreaterThanOrEqual(double testValue)
        {
            // This mirrors LessThanOrEqual. A value just below testValue, within the tolerance,
            // counts as greater or equal.
            if (!GreaterThan(testValue))
            {
                return Equals(testValue);
            }

            return true;
        }

        /// <summary>
        /// Indicates when this instance equals the <paramref name="testValue"/>.
        /// </summary>
        /// <param name="testValue">the value to test against this instance .</param>
        /// <returns>true if the the specified <paramref name="testValue"/> is equal; otherwise, false.</returns>
        public bool Equals(CubicCentimetre testValue)
        {
            return Equals(testValue.Value);
        }

        /// <summary>
        /// Indicates when this instance does not equal the <paramref name="testValue"/>.
        /// </summary>
        /// <param name="testValue">the value to test against this instance .</param>
        /// <returns>true if the the specified <paramref name="testValue"/> is not equal; otherwise, false.</returns>
        public bool NotEqual(CubicCentimetre testValue)
        {
            return !Equals(testValue);
        }

        /// <summary>
        /// Indicates when this instance less than to a <paramref name="testValue"/>.
        /// </summary>
        /// <param name="testValue">the value to test against this instance .</param>
        /// <returns>true if this instance is less than the specified <paramref name="testValue"/>; otherwise, false.</returns>
        public bool LessThan(CubicCentimetre testValue)
        {
            return LessThan(testValue.Value);
        }

        /// <summary>
        /// Indicates when this instance less than or equal the <paramref name="testValue"/>.
        /// </summary>
        /// <param name="testValue">the value to test against this instance .</param>
        /// <returns>true if this instance is less than or equal to the specified <paramref name="testValue"/>; otherwise, false.</returns>
        public bool LessThanOrEqual(CubicCentimetre testValue)
        {
            return LessThanOrEqual(testValue.Value);
        }

        /// <summary>
        /// Indicates when this instance is greater than the <paramref name="testValue"/>.
        /// </summary>
        /// <param name="testValue">the value to test against this instance .</param>
        /// <returns>true if this instance is greater than the specified <paramref name="testValue"/>; otherwise, false.</returns>
        public bool GreaterThan(CubicCentimetre testValue)
        {
            return GreaterThan(testValue.Value);
        }

        /// <summary>
        /// Indicates when this instance is greater than or equal the <paramref name="testValue"/>.
        /// </summary>
        /// <param name="testValue">the value to test against this instance .</param>
        /// <returns>true if this instance is greater than or equal to the specified <paramref name="testValue"/>; otherwise, false.</returns>
        public bool GreaterThanOrEqual(CubicCentimetre testValue)
        {
            return GreaterThanOrEqual(testValue.Value);
        }

        /// <summary>
        /// Determines if this instance equals <paramref name="value"/>.
        /// </summary>
        /// <param name="value">The value to compare with the current instance.</param>
        /// <returns><c>True</c> if <paramref name="value"/> is equal to this instance's value; otherwise <c>False</c>.</returns>
        public bool Equals(RENDALOR.Units.Volume.IVolume value)
        {
            // The other volume is brought into cm3 first, so the tolerance is applied to cm3
            // values.
            return Equals(ConvertFromSystemUnit(value.InSystemUnits()));
        }

        /// <summary>
        /// Determines if this instance equals <paramref name="value"/>.
        /// </summary>
        /// <param name="value">The value to compare with the current instance.</param>
        /// <returns><c>True</c> if <paramref name="value"/> is equal to this instance's value; otherwise <c>False</c>.</returns>
        public bool Equals(RENDALOR.Units.IUnitizedValue value)
        {
            // Unlike the interface Add and Subtract, only IVolume is accepted here. An IAbsolute
            // or any other value fails the cast with InvalidCastException.
            return this.Equals((RENDALOR.Units.Volume.CubicCentimetre)ConvertFromSystemUnit(((RENDALOR.Units.Volume.IVolume)value).InSystemUnits()));
        }

        /// <summary>
        /// Determines if this instance not equals <paramref name="value"/>.
        /// </summary>
        /// <param name="value">The value to compare with the current instance.</param>
        /// <returns><c>True</c> if <paramref name="value"/> is not equal to this instance's value; otherwise <c>False</c>.</returns>
        public bool NotEqual(RENDALOR.Units.IUnitizedValue value)
        {
            return !this.Equals((RENDALOR.Units.Volume.CubicCentimetre)ConvertFromSystemUnit(((RENDALOR.Units.Volume.IVolume)value).InSystemUnits()));
        }

        /// <summary>
        /// Determines if this instance less than <paramref name="value"/>.
        /// </summary>
        /// <param name="value">The value to compare with the current instance.</param>
        /// <returns><c>True</c> if this instance's value is less than <paramref name="value"/>; otherwise <c>False</c>.</returns>
        public bool LessThan(RENDALOR.Units.IUnitizedValue value)
        {
            // After conversion to cm3 this is a strict comparison without tolerance.
            return LessThan((RENDALOR.Units.Volume.CubicCentimetre)ConvertFromSystemUnit(((RENDALOR.Units.Volume.IVolume)value).InSystemUnits()));
        }

        /// <summary>
        /// Determines if this instance less than or equal <paramref name="value"/>.
        /// </summary>
        /// <param name="value">The value to compare with the current instance.</param>
        /// <returns><c>True</c> if this instance's value is less than or equal to <paramref name="value"/>; otherwise <c>False</c>.</returns>
        public bool LessThanOrEqual(RENDALOR.Units.IUnitizedValue value)
        {
            return LessThanOrEqual((RENDALOR.Units.Volume.CubicCentimetre)ConvertFromSystemUnit(((RENDALOR.Units.Volume.IVolume)value).InSystemUnits()));
        }

        /// <summary>
        /// Determines if this instance is greater than <paramref name="value"/>.
        /// </summary>
        /// <param name="value">The value to compare with the current instance.</param>
        /// <returns><c>True</c> if this instance's value is greater than <paramref name="value"/>; otherwise <c>False</c>.</returns>
        public bool GreaterThan(RENDALOR.Units.IUnitizedValue value)
        {
            return GreaterThan((RENDALOR.Units.Volume.CubicCentimetre)ConvertFromSystemUnit(((RENDALOR.Units.Volume.IVolume)value).InSystemUnits()));
        }

        /// <summary>
        /// Determines if this instance is greater than or equal <paramref name="value"/>.
        /// </summary>
        /// <param name="value">The value to compare with the current instance.</param>
        /// <returns><c>True</c> if this instance's value is greater than or equal to <paramref name="value"/>; otherwise <c>False</c>.</returns>
        public bool GreaterThanOrEqual(RENDALOR.Units.IUnitizedValue value)
        {
            return GreaterThanOrEqual((RENDALOR.Units.Volume.CubicCentimetre)ConvertFromSystemUnit(((RENDALOR.Units.Volume.IVolume)value).InSystemUnits()));
        }

        /// <summary>
        /// Compares the current instance with another object of the same type and returns an integer that indicates whether
        /// the current instance precedes, follows, or occurs in the same position in the sort order as the other object.
        /// </summary>
        /// <param name="other">An object to compare with this instance.</param>
        /// <returns>Less than zero if this instance precedes other in the sort order, zero if this instance occurs in the same position in the sort order as
        /// other, greater than zero if this instance follows other.</returns>
        public int CompareTo(object other)
        {
            // Anything that is not an IVolume throws InvalidCastException. A null passes the cast
            // and then throws NullReferenceException inside CompareTo(IVolume).
            return CompareTo((RENDALOR.Units.Volume.IVolume)other);
        }

        /// <summary>
        /// Compares the current instance with another object of the same type and returns an integer that indicates whether
        /// the current instance precedes, follows, or occurs in the same position in the sort order as the other object.
        /// </summary>
        /// <param name="other">An object to compare with this instance.</param>
        /// <returns>Less than zero if this instance precedes other in the sort order, zero if this instance occurs in the same position in the sort order as
        /// other, greater than zero if this instance follows other.</returns>
        public int CompareTo(CubicCentimetre other)
        {
            // The struct is boxed so the same system-unit comparison is used as for any other
            // volume.
            return CompareTo((RENDALOR.Units.Volume.IVolume)other);
        }

        /// <summary>
        /// Compares the current instance with another object of the same type and returns an integer that indicates whether
        /// the current instance precedes, follows, or occurs in the same position in the sort order as the other object.
        /// </summary>
        /// <param name="other">An object to compare with this instance.</param>
        /// <returns>Less than zero if this instance precedes other in the sort order, zero if this instance occurs in the same position in the sort order as
        /// other, greater than zero if this instance follows other.</returns>
        public int CompareTo(RENDALOR.Units.Volume.IVolume other)
        {
            // The comparison runs on system units, so the tolerance is applied after scaling by
            // 0.000001. Two cm3 values compare as 0 whenever they differ by less than
            // DefaultEpsilon × 1,000,000 cm3, even when Equals(CubicCentimetre) reports them as
            // different.
            return  MathNet.Numerics.Precision.CompareTo(this.InSystemUnits(), other.InSystemUnits(), RENDALOR.Units.Volume.Volume.DefaultEpsilon);
        }
    } // structure CubicCentimetre
} // namespace RENDALOR.Units.Volume
