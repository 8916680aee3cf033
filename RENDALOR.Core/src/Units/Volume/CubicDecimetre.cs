namespace RENDALOR.Units.Volume
{
    /// <summary>
    /// Defines the <see cref="CubicDecimetre" /> <see cref="IVolume"/> unit representation.
    /// </summary>
    [System.Runtime.Serialization.DataContract()]
    public struct CubicDecimetre : System.IEquatable<IVolume>, System.IComparable<IVolume>, System.IComparable, RENDALOR.Units.IUnitizedValue, IVolume, System.IEquatable<CubicDecimetre>, System.IComparable<CubicDecimetre>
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
        /// Initializes a new instance of the <see cref="CubicDecimetre"/> structure.
        /// </summary>
        [Newtonsoft.Json.JsonConstructor]
        public CubicDecimetre(double value)
        {
            // The value is stored unchanged, as dm3, with no range check, so NaN and infinities
            // are accepted. The parameter name must keep matching the "Value" property for the
            // Newtonsoft constructor binding.
            _value = value;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CubicDecimetre"/> structure from <paramref name="measurement"/>.
        /// </summary>
        /// <param name="measurement">The item to convert to <see cref="CubicDecimetre"/>.</param>
        public CubicDecimetre(IVolume measurement)
        {
            // The measurement is converted through the system unit. For example, 1500 cm3 becomes
            // 0.0015, then 1.5 dm3. A null measurement throws NullReferenceException.
            _value = ConvertFromSystemUnit(measurement.InSystemUnits());
        }

        /// <summary>
        /// Gets the value inside this instance.
        /// </summary>
        [System.Runtime.Serialization.DataMember()]
        public double Value
        {
            get { return _value; }
            // The private setter keeps callers from changing the value while the DataMember on
            // Value can still be written during data-contract deserialization.
            private set { _value = value; }
        }

        /// <summary>
        /// Gets The <see cref="string"/> after the value that provides insight into
        /// the unit being represented by this object.
        /// </summary>
        public static string Suffix
        {
            get { return "dm3"; }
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
            // Only NaN is invalid. Infinities from dividing by zero still count as valid.
            get { return !double.IsNaN(Value); }
        }

        /// <summary>
        /// Gets the <see cref="System.Type"/> of this volume.
        /// </summary>
        public System.Type CategoryType
        {
            // The category is the shared IVolume type, the same for every volume unit.
            get { return _categroyType; }
        }

        /// <summary>
        /// Converts the passed <paramref name="value"/> to the system unit.
        /// </summary>
        /// <param name="value">The item to convert to the system unit.</param>
        /// <returns>The newly converted <see cref="double"/> system unit.</returns>
        public static double ConvertToSystemUnit(double value)
        {
            // One system unit is 1000 dm3. For example, 2 dm3 gives 0.002.
            return value * 0.001;
        }

        /// <summary>
        /// Converts the passed <paramref name="value"/> from the system unit.
        /// </summary>
        /// <param name="value">The item to convert from the system unit.</param>
        /// <returns>The newly converted <see cref="double"/>.</returns>
        public static double ConvertFromSystemUnit(double value)
        {
            // Dividing by the same literal keeps this the inverse of ConvertToSystemUnit. Since
            // 0.001 is not exact in binary, a round trip can move the last bits, so equality
            // relies on a tolerance.
            return value / 0.001;
        }

        /// <summary>
        /// Converts using the current instance of the volume.
        /// </summary>
        /// <param name="value">The item to convert to the system unit.</param>
        /// <returns>The newly converted <see cref="double"/> system unit.</returns>
        public double ConvertToSystemUnitFromInstance(double value)
        {
            // The instance state is unused. This only forwards to the static factor for callers
            // holding an IVolume.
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
        /// to a <see cref="CubicDecimetre"/> object.
        /// </summary>
        /// <param name="number">The double to convert.</param>
        /// <returns>The newly converted object.</returns>
        public static implicit operator CubicDecimetre(double number)
        {
            // A bare double is read as dm3. The IUnitizedValue comparisons depend on this cast
            // after converting into dm3.
            return new CubicDecimetre(number);
        }

        /// <summary>
        /// Converts the <paramref name="measurement"/>
        /// from a <see cref="CubicDecimetre"/> to a <see cref="MicroLitre"/> volume. This
        /// is an explicit operation as it has no implicit conversions.
        /// </summary>
        /// <param name="measurement">The unit to convert from.</param>
        /// <returns>The converted object.</returns>
        public static explicit operator RENDALOR.Units.Volume.MicroLitre(CubicDecimetre measurement)
        {
            // Every cast converts into system units and out with the target's factor, so two
            // floating-point steps can introduce small rounding.
            return new RENDALOR.Units.Volume.MicroLitre(RENDALOR.Units.Volume.MicroLitre.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        /// <summary>
        /// Converts the <paramref name="measurement"/>
        /// from a <see cref="CubicDecimetre"/> to a <see cref="MilliLitre"/> volume. This
        /// is an explicit operation as it has no implicit conversions.
        /// </summary>
        /// <param name="measurement">The unit to convert from.</param>
        /// <returns>The converted object.</returns>
        public static explicit operator RENDALOR.Units.Volume.MilliLitre(CubicDecimetre measurement)
        {
            return new RENDALOR.Units.Volume.MilliLitre(RENDALOR.Units.Volume.MilliLitre.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        /// <summary>
        /// Converts the <paramref name="measurement"/>
        /// from a <see cref="CubicDecimetre"/> to a <see cref="CentiLitre"/> volume. This
        /// is an explicit operation as it has no implicit conversions.
        /// </summary>
        /// <param name="measurement">The unit to convert from.</param>
        /// <returns>The converted object.</returns>
        public static explicit operator RENDALOR.Units.Volume.CentiLitre(CubicDecimetre measurement)
        {
            return new RENDALOR.Units.Volume.CentiLitre(RENDALOR.Units.Volume.CentiLitre.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        /// <summary>
        /// Converts the <paramref name="measurement"/>
        /// from a <see cref="CubicDecimetre"/> to a <see cref="Deciliter"/> volume. This
        /// is an explicit operation as it has no implicit conversions.
        /// </summary>
        /// <param name="measurement">The unit to convert from.</param>
        /// <returns>The converted object.</returns>
        public static explicit operator RENDALOR.Units.Volume.Deciliter(CubicDecimetre measurement)
        {
            return new RENDALOR.Units.Volume.Deciliter(RENDALOR.Units.Volume.Deciliter.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        /// <summary>
        /// Converts the <paramref name="measurement"/>
        /// from a <see cref="CubicDecimetre"/> to a <see cref="Liter"/> volume. This
        /// is an explicit operation as it has no implicit conversions.
        /// </summary>
        /// <param name="measurement">The unit to convert from.</param>
        /// <returns>The converted object.</returns>
        public static explicit operator RENDALOR.Units.Volume.Liter(CubicDecimetre measurement)
        {
            return new RENDALOR.Units.Volume.Liter(RENDALOR.Units.Volume.Liter.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        /// <summary>
        /// Converts the <paramref name="measurement"/>
        /// from a <see cref="CubicDecimetre"/> to a <see cref="CubicMillimeter"/> volume. This
        /// is an explicit operation as it has no implicit conversions.
        /// </summary>
        /// <param name="measurement">The unit to convert from.</param>
        /// <returns>The converted object.</returns>
        public static explicit operator RENDALOR.Units.Volume.CubicMillimeter(CubicDecimetre measurement)
        {
            return new RENDALOR.Units.Volume.CubicMillimeter(RENDALOR.Units.Volume.CubicMillimeter.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        /// <summary>
        /// Converts the <paramref name="measurement"/>
        /// from a <see cref="CubicDecimetre"/> to a <see cref="CubicCentimetre"/> volume. This
        /// is an explicit operation as it has no implicit conversions.
        /// </summary>
        /// <param name="measurement">The unit to convert from.</param>
        /// <returns>The converted object.</returns>
        public static explicit operator RENDALOR.Units.Volume.CubicCentimetre(CubicDecimetre measurement)
        {
            // For example, 1.5 dm3 gives 0.0015 system units, then 1500 cm3, possibly off in the
            // last bits.
            return new RENDALOR.Units.Volume.CubicCentimetre(RENDALOR.Units.Volume.CubicCentimetre.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        /// <summary>
        /// Converts the <paramref name="measurement"/>
        /// from a <see cref="CubicDecimetre"/> to a <see cref="CubicMeter"/> volume. This
        /// is an explicit operation as it has no implicit conversions.
        /// </summary>
        /// <param name="measurement">The unit to convert from.</param>
        /// <returns>The converted object.</returns>
        public static explicit operator RENDALOR.Units.Volume.CubicMeter(CubicDecimetre measurement)
        {
            return new RENDALOR.Units.Volume.CubicMeter(RENDALOR.Units.Volume.CubicMeter.ConvertFromSystemUnit(measurement.InSystemUnits()));
        }

        /// <summary>
        /// Defines the unary plus-sign operator.
        /// </summary>
        /// <param name="object1">Defines the object to provide the unary + sign on.</param>
        /// <returns>The non-modified object.</returns>
        public static CubicDecimetre operator +(CubicDecimetre object1)
        {
            return object1;
        }

        /// <summary>
        /// Defines the unary minus-sign operator.
        /// </summary>
        /// <param name="object1">Defines the object to provide the unary - sign on.</param>
        /// <returns>The negated object.</returns>
        public static CubicDecimetre operator -(CubicDecimetre object1)
        {
            // Negating zero yields -0, which Equals still treats as 0.
            return new CubicDecimetre(-object1.Value);
        }

        /// <summary>
        /// Gets the value of this instance in system units.
        /// </summary>
        /// <returns>The value converted to the system unit.</returns>
        public double InSystemUnits()
        {
            // All cross-unit work depends on this value, so it must stay the exact counterpart of
            // ConvertFromSystemUnit.
            return ConvertToSystemUnit(Value);
        }

        /// <summary>
        /// Creates a clone of this instance in the same units holding the new value.
        /// </summary>
        /// <param name="newValue">The item to assign to the value of the <see cref="CubicDecimetre"/> unit.</param>
        /// <returns>The assigned instance that is assigned.</returns>
        public CubicDecimetre ReassignClone(double newValue)
        {
            // The current value plays no part. The copy holds newValue as dm3.
            return new CubicDecimetre(newValue);
        }

        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns>The assigned instance that is assigned.</returns>
        public CubicDecimetre Clone()
        {
            return new CubicDecimetre(Value);
        }

        /// <summary>
        /// Creates a clone of this instance in the same units holding the new value.
        /// </summary>
        /// <param name="newValue">The item to assign to the value of the <see cref="CubicDecimetre"/> unit.</param>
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
            // The invariant culture fixes '.' as the separator, for example "0.75 dm3", whatever
            // the thread culture is.
            return Value.ToString(System.Globalization.CultureInfo.InvariantCulture) + " " + Suffix;
        }

        /// <summary>
        /// Converts this object to a string representation.
        /// </summary>
        /// <param name="decimalPlaces">The number of decimal places to show.</param>
        /// <returns>The string representation of this object with the decimal places specified.</returns>
        public string ToString(int decimalPlaces)
        {
            // This uses the current culture, unlike ToString(). The '#' places drop trailing
            // zeros, so 0.75 with 4 places gives "0.75 dm3". Zero or negative places give a whole
            // number through "#0".
            return Value.ToString(decimalPlaces > 0 ? "#0." + new string('#', decimalPlaces) : "#0") + " " + Suffix;
        }

        /// <summary>
        /// Adds an object of the specified type and returns the value.
        /// </summary>
        /// <param name="addend">Defines the addend to add to this quantity.</param>
        RENDALOR.Units.IUnitizedValue RENDALOR.Units.IUnitizedValue.Add(RENDALOR.Units.IUnitizedValue addend)
        {
            // The IVolume test comes first, and the IAbsolute branch does the same arithmetic,
            // treating its system value as a volume. A null addend matches neither test and
            // reaches the ArgumentInvalidAlert.
            if (addend is RENDALOR.Units.Volume.IVolume)
            {
                // The sum is formed in system units and turned back into dm3. For example, 0.5 dm3
                // + 250 cm3 gives 0.0005 + 0.00025 = 0.00075, which becomes 0.75 dm3 apart from
                // binary rounding.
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
            // The same branch order and null handling apply as in Add. For example, 1 dm3 minus
            // 250 cm3 gives 0.001 - 0.00025, which is 0.75 dm3.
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
            // The struct result is boxed as IUnitizedValue.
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
        /// Add a <see cref="CubicDecimetre"/> in this instance.
        /// </summary>
        /// <param name="addend">Defines the addend added to instance.</param>
        public CubicDecimetre Add(CubicDecimetre addend)
        {
            // Both values are already dm3, so no system-unit conversion or its rounding is
            // involved. The result can differ slightly from the interface Add on the same inputs.
            return ReassignClone(Value + addend.Value);
        }

        /// <summary>
        /// Subtracts a <see cref="CubicDecimetre"/> from this instance.
        /// </summary>
        /// <param name="subtrahend">Defines the subtrahend to remove from this instance.</param>
        public CubicDecimetre Subtract(CubicDecimetre subtrahend)
        {
            return ReassignClone(Value - subtrahend.Value);
        }

        /// <summary>
        /// Multiplies a value <see cref="double"/> in this instance.
        /// </summary>
        /// <param name="multiplier">Defines the multiplier to multiply in this instance.</param>
        public CubicDecimetre Multiply(double multiplier)
        {
            return ReassignClone(Value * multiplier);
        }

        /// <summary>
        /// Divides a value <see cref="double"/> in this instance.
        /// </summary>
        /// <param name="divisor">Defines the divisor to divide from this instance.</param>
        public CubicDecimetre Divide(double divisor)
        {
            // A zero divisor gives an infinity, or NaN when the value is also 0, and never an
            // exception.
            return ReassignClone(Value / divisor);
        }

        /// <summary>
        /// Indicates when this instance equals the <paramref name="testValue"/>.
        /// </summary>
        /// <param name="testValue">the value to test against this instance .</param>
        /// <returns>true if the the specified <paramref name="testValue"/> is equal; otherwise, false.</returns>
        public bool Equals(double testValue)
        {
            // The tolerance is an absolute band on the raw dm3 values, which is a different scale
            // from the system-unit band used by CompareTo. A NaN on either side never compares
            // equal.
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
            // This is a raw strict comparison. It can be true while Equals(double) is also true.
            return Value < testValue;
        }

        /// <summary>
        /// Indicates when this instance less than or equal the value <paramref name="testValue"/>.
        /// </summary>
        /// <param name="testValue">the value to test against this instance .</param>
        /// <returns>true if this instance is less than or equal to the specified <paramref name="testValue"/>; otherwise, false.</returns>
        public bool LessThanOrEqual (double testValue)
        {
            // This falls back to the tolerant Equals, so a value slightly above testValue but
            // within DefaultEpsilon still counts as less than or equal.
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
            // A value slightly below testValue but within DefaultEpsilon still counts as greater
            // than or equal.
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
        public bool Equals(CubicDecimetre testValue)
        {
            return Equals(testValue.Value);
        }

        /// <summary>
        /// Indicates when this instance does not equal the <paramref name="testValue"/>.
        /// </summary>
        /// <param name="testValue">the value to test against this instance .</param>
        /// <returns>true if the the specified <paramref name="testValue"/> is not equal; otherwise, false.</returns>
        public bool NotEqual(CubicDecimetre testValue)
        {
            return !Equals(testValue);
        }

        /// <summary>
        /// Indicates when this instance less than to a <paramref name="testValue"/>.
        /// </summary>
        /// <param name="testValue">the value to test against this instance .</param>
        /// <returns>true if this instance is less than the specified <paramref name="testValue"/>; otherwise, false.</returns>
        public bool LessThan(CubicDecimetre testValue)
        {
            return LessThan(testValue.Value);
        }

        /// <summary>
        /// Indicates when this instance less than or equal the <paramref name="testValue"/>.
        /// </summary>
        /// <param name="testValue">the value to test against this instance .</param>
        /// <returns>true if this instance is less than or equal to the specified <paramref name="testValue"/>; otherwise, false.</returns>
        public bool LessThanOrEqual(CubicDecimetre testValue)
        {
            return LessThanOrEqual(testValue.Value);
        }

        /// <summary>
        /// Indicates when this instance is greater than the <paramref name="testValue"/>.
        /// </summary>
        /// <param name="testValue">the value to test against this instance .</param>
        /// <returns>true if this instance is greater than the specified <paramref name="testValue"/>; otherwise, false.</returns>
        public bool GreaterThan(CubicDecimetre testValue)
        {
            return GreaterThan(testValue.Value);
        }

        /// <summary>
        /// Indicates when this instance is greater than or equal the <paramref name="testValue"/>.
        /// </summary>
        /// <param name="testValue">the value to test against this instance .</param>
        /// <returns>true if this instance is greater than or equal to the specified <paramref name="testValue"/>; otherwise, false.</returns>
        public bool GreaterThanOrEqual(CubicDecimetre testValue)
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
            // The other volume is first brought into dm3, so the tolerance compares dm3 values.
            return Equals(ConvertFromSystemUnit(value.InSystemUnits()));
        }

        /// <summary>
        /// Determines if this instance equals <paramref name="value"/>.
        /// </summary>
        /// <param name="value">The value to compare with the current instance.</param>
        /// <returns><c>True</c> if <paramref name="value"/> is equal to this instance's value; otherwise <c>False</c>.</returns>
        public bool Equals(RENDALOR.Units.IUnitizedValue value)
        {
            // Only IVolume passes this cast. An IAbsolute, which Add and Subtract accept, throws
            // InvalidCastException here, as does any other IUnitizedValue.
            return this.Equals((RENDALOR.Units.Volume.CubicDecimetre)ConvertFromSystemUnit(((RENDALOR.Units.Volume.IVolume)value).InSystemUnits()));
        }

        /// <summary>
        /// Determines if this instance not equals <paramref name="value"/>.
        /// </summary>
        /// <param name="value">The value to compare with the current instance.</param>
        /// <returns><c>True</c> if <paramref name="value"/> is not equal to this instance's value; otherwise <c>False</c>.</returns>
        public bool NotEqual(RENDALOR.Units.IUnitizedValue value)
        {
            return !this.Equals((RENDALOR.Units.Volume.CubicDecimetre)ConvertFromSystemUnit(((RENDALOR.Units.Volume.IVolume)value).InSystemUnits()));
        }

        /// <summary>
        /// Determines if this instance less than <paramref name="value"/>.
        /// </summary>
        /// <param name="value">The value to compare with the current instance.</param>
        /// <returns><c>True</c> if this instance's value is less than <paramref name="value"/>; otherwise <c>False</c>.</returns>
        public bool LessThan(RENDALOR.Units.IUnitizedValue value)
        {
            // After conversion to dm3 this is a strict comparison with no tolerance.
            return LessThan((RENDALOR.Units.Volume.CubicDecimetre)ConvertFromSystemUnit(((RENDALOR.Units.Volume.IVolume)value).InSystemUnits()));
        }

        /// <summary>
        /// Determines if this instance less than or equal <paramref name="value"/>.
        /// </summary>
        /// <param name="value">The value to compare with the current instance.</param>
        /// <returns><c>True</c> if this instance's value is less than or equal to <paramref name="value"/>; otherwise <c>False</c>.</returns>
        public bool LessThanOrEqual(RENDALOR.Units.IUnitizedValue value)
        {
            return LessThanOrEqual((RENDALOR.Units.Volume.CubicDecimetre)ConvertFromSystemUnit(((RENDALOR.Units.Volume.IVolume)value).InSystemUnits()));
        }

        /// <summary>
        /// Determines if this instance is greater than <paramref name="value"/>.
        /// </summary>
        /// <param name="value">The value to compare with the current instance.</param>
        /// <returns><c>True</c> if this instance's value is greater than <paramref name="value"/>; otherwise <c>False</c>.</returns>
        public bool GreaterThan(RENDALOR.Units.IUnitizedValue value)
        {
            return GreaterThan((RENDALOR.Units.Volume.CubicDecimetre)ConvertFromSystemUnit(((RENDALOR.Units.Volume.IVolume)value).InSystemUnits()));
        }

        /// <summary>
        /// Determines if this instance is greater than or equal <paramref name="value"/>.
        /// </summary>
        /// <param name="value">The value to compare with the current instance.</param>
        /// <returns><c>True</c> if this instance's value is greater than or equal to <paramref name="value"/>; otherwise <c>False</c>.</returns>
        public bool GreaterThanOrEqual(RENDALOR.Units.IUnitizedValue value)
        {
            return GreaterThanOrEqual((RENDALOR.Units.Volume.CubicDecimetre)ConvertFromSystemUnit(((RENDALOR.Units.Volume.IVolume)value).InSystemUnits()));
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
            // A non-IVolume object throws InvalidCastException. A null gets through the cast and
            // then fails with NullReferenceException.
            return CompareTo((RENDALOR.Units.Volume.IVolume)other);
        }

        /// <summary>
        /// Compares the current instance with another object of the same type and returns an integer that indicates whether
        /// the current instance precedes, follows, or occurs in the same position in the sort order as the other object.
        /// </summary>
        /// <param name="other">An object to compare with this instance.</param>
        /// <returns>Less than zero if this instance precedes other in the sort order, zero if this instance occurs in the same position in the sort order as
        /// other, greater than zero if this instance follows other.</returns>
        public int CompareTo(CubicDecimetre other)
        {
            // Boxing routes same-unit comparisons through the system-unit comparison, tolerance
            // included.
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
            // The comparison runs in system units, so the tolerance is applied after scaling by
            // 0.001. Two dm3 values compare as 0 whenever they differ by less than DefaultEpsilon
            // × 1000 dm3, while Equals(CubicDecimetre) applies the tolerance to dm3 directly.
            return  MathNet.Numerics.Precision.CompareTo(this.InSystemUnits(), other.InSystemUnits(), RENDALOR.Units.Volume.Volume.DefaultEpsilon);
        }
    } // structure CubicDecimetre
} // namespace RENDALOR.Units.Volume
