/*
 * Wraps a double measured in centimetres per second squared and lets it work with every other
 * ILinearAcceleration through a shared system unit. InSystemUnits scales Value by 0.01, and a
 * target unit's ConvertFromSystemUnit scales the result back. Explicit conversions, interface
 * arithmetic, cross-unit Equals and CompareTo all take this route. Arithmetic returns a new struct
 * via ReassignClone and never changes Value. Equality uses MathNet's AlmostEqual with
 * LinearAcceleration.DefaultEpsilon, while LessThan and GreaterThan compare strictly and use the
 * tolerance only in their OrEqual forms.
 */
using Newtonsoft.Json;
using System;
using System.Runtime.Serialization;
using MathNet.Numerics;
using System.Collections.Concurrent;
using System.Globalization;
using RENDALOR.Units.Absolute;

namespace RENDALOR.Units.Acceleration {
    [DataContract]
    public struct CentimetresPerSecondSquared : IComparable, IUnitizedValue, ILinearAcceleration, IEquatable<ILinearAcceleration>, IComparable<ILinearAcceleration>, IEquatable<CentimetresPerSecondSquared>, IComparable<CentimetresPerSecondSquared> {
        #region Static members

            public static string Suffix => "cm/s²";

            string IUnitizedValue.Suffix => Suffix;

            /// <summary>
            /// Only NaN makes a value invalid; infinities still count as valid.
            /// </summary>
            public bool IsValid => !double.IsNaN(Value);

            public Type CategoryType => _categroyType;

            private static readonly Type _categroyType = typeof(ILinearAcceleration);

            /// <summary>
            /// One centimetre per second squared is 0.01 system units; ConvertFromSystemUnit
            /// reverses this, so 1.5 system units becomes roughly 150 here, subject to double
            /// rounding.
            /// </summary>
            public static double ConvertToSystemUnit(double value) => value * 0.01;

            public static double ConvertFromSystemUnit(double value) => value / 0.01;

            public double ConvertToSystemUnitFromInstance(double value) => ConvertToSystemUnit(value);

            public double ConvertFromSystemUnitFromInstance(double value) => ConvertFromSystemUnit(value);


            /// <summary>
            /// A bare number is taken as already being in centimetres per second squared and is not
            /// scaled.
            /// </summary>
            public static implicit operator CentimetresPerSecondSquared(double number) => new CentimetresPerSecondSquared(number);

            /// <summary>
            /// Each explicit conversion goes through system units, e.g. 250 cm/s² becomes 2.5
            /// system units and then about 2500 mm/s² in the target type.
            /// </summary>
            public static explicit operator MillimetresPerSecondSquared(CentimetresPerSecondSquared measurement) => new MillimetresPerSecondSquared(MillimetresPerSecondSquared.ConvertFromSystemUnit(measurement.InSystemUnits()));

            public static explicit operator MeterPerSecondSquared(CentimetresPerSecondSquared measurement) => new MeterPerSecondSquared(MeterPerSecondSquared.ConvertFromSystemUnit(measurement.InSystemUnits()));

            public static explicit operator inch_s2(CentimetresPerSecondSquared measurement) => new inch_s2(inch_s2.ConvertFromSystemUnit(measurement.InSystemUnits()));

            public static explicit operator FootPerSecondSquared(CentimetresPerSecondSquared measurement) => new FootPerSecondSquared(FootPerSecondSquared.ConvertFromSystemUnit(measurement.InSystemUnits()));

            public static CentimetresPerSecondSquared operator +(CentimetresPerSecondSquared object1) => object1;

            public static CentimetresPerSecondSquared operator -(CentimetresPerSecondSquared object1) => new CentimetresPerSecondSquared(-object1.Value);

        #endregion

        #region Constructors

        [JsonConstructor]
        public CentimetresPerSecondSquared(double value) => Value = value;


        /// <summary>
        /// Accepts any linear acceleration and rescales it from system units; a null argument
        /// throws NullReferenceException when InSystemUnits is called.
        /// </summary>
        public CentimetresPerSecondSquared(ILinearAcceleration measurement) => Value = ConvertFromSystemUnit(measurement.InSystemUnits());

        #endregion Constructors


        #region Public properties

        /// <summary>
        /// The only stored state, and a default struct holds 0; DataMember lets the data-contract
        /// serializer write it despite the private setter.
        /// </summary>
        [DataMember]
        public double Value { get; private set; }

        public double InSystemUnits() => ConvertToSystemUnit(Value);

        #endregion Public properties

        #region Cloning

        public CentimetresPerSecondSquared ReassignClone(double newValue) => new CentimetresPerSecondSquared(newValue);

        public CentimetresPerSecondSquared Clone() => new CentimetresPerSecondSquared(Value);

        IUnitizedValue IUnitizedValue.ReassignClone(double newValue) => ReassignClone(newValue);

        IUnitizedValue IUnitizedValue.Clone() => Clone();

        #endregion Cloning


        #region Public methods

        /// <summary>
        /// Uses the invariant culture, so the decimal separator is a period whatever the thread's
        /// culture.
        /// </summary>
        public override string ToString() => Value.ToString(CultureInfo.InvariantCulture) + " " + Suffix;


        /// <summary>
        /// Unlike the parameterless overload, this uses the current culture. "#0." plus n '#'
        /// characters shows up to n decimals without trailing zeros, so 3.14159 with 2 gives "3.14
        /// cm/s²". A count of 0 or less gives "#0", which rounds 3.7 to "4 cm/s²".
        /// </summary>
        public string ToString(int decimalPlaces) => Value.ToString(decimalPlaces > 0 ? "#0." + new string('#', decimalPlaces) : "#0") + " " + Suffix;


        /// <summary>
        /// An acceleration of any unit is summed in system units and converted back, e.g. 50 cm/s²
        /// plus 200 mm/s² gives 0.5 + 0.2 = 0.7 system units, about 70 cm/s².
        /// </summary>
        IUnitizedValue IUnitizedValue.Add(IUnitizedValue addend) {
            if (addend is ILinearAcceleration) return ReassignClone(ConvertFromSystemUnit(InSystemUnits() + addend.InSystemUnits()));
            // A dimensionless IAbsolute is added to Value with no scaling; this check runs only
            // after the acceleration check fails, and anything else throws ArgumentInvalidAlert.
            if (addend is IAbsolute) return ReassignClone(Value + addend.Value);
            throw new Alerts.ArgumentInvalidAlert("Incompatible units.", $"{addend} cannot be added to {this}.");
        }


        IUnitizedValue IUnitizedValue.Subtract(IUnitizedValue subtrahend) {
            if (subtrahend is ILinearAcceleration) return ReassignClone(ConvertFromSystemUnit(InSystemUnits() - subtrahend.InSystemUnits()));
            if (subtrahend is IAbsolute) return ReassignClone(Value - subtrahend.Value);
            throw new Alerts.ArgumentInvalidAlert("Incompatible units.", $"{subtrahend} cannot be subtracted from {this}.");
        }

        IUnitizedValue IUnitizedValue.Multiply(double multiplier) => Multiply(multiplier);

        IUnitizedValue IUnitizedValue.Divide(double divisor) => Divide(divisor);

        public CentimetresPerSecondSquared Add(CentimetresPerSecondSquared addend) => ReassignClone(Value + addend.Value);

        public CentimetresPerSecondSquared Subtract(CentimetresPerSecondSquared subtrahend) => ReassignClone(Value - subtrahend.Value);

        public CentimetresPerSecondSquared Multiply(double multiplier) => ReassignClone(Value * multiplier);

        /// <summary>
        /// A zero divisor follows double rules: a nonzero Value gives an infinity, and 0 gives NaN,
        /// which IsValid reports as invalid.
        /// </summary>
        public CentimetresPerSecondSquared Divide(double divisor) => ReassignClone(Value / divisor);

        #endregion

        /// <summary>
        /// True when both numbers lie within LinearAcceleration.DefaultEpsilon of each other in
        /// centimetres per second squared; testValue must already be in this unit.
        /// </summary>
        public bool Equals(double testValue) => Value.AlmostEqual(testValue, LinearAcceleration.DefaultEpsilon);


        public bool NotEqual(double testValue) => !Equals(testValue);


        public bool LessThan(double testValue) => Value < testValue;


        /// <summary>
        /// Joins a strict comparison with the tolerant Equals, so a value just above testValue but
        /// within the epsilon still counts as less than or equal.
        /// </summary>
        public bool LessThanOrEqual(double testValue) => LessThan(testValue) || Equals(testValue);


        public bool GreaterThan(double testValue) => Value > testValue;


        public bool GreaterThanOrEqual(double testValue) => GreaterThan(testValue) || Equals(testValue);


        public bool Equals(CentimetresPerSecondSquared testValue) => Equals(testValue.Value);


        public bool NotEqual(CentimetresPerSecondSquared testValue) => !Equals(testValue);


        public bool LessThan(CentimetresPerSecondSquared testValue) => LessThan(testValue.Value);


        public bool LessThanOrEqual(CentimetresPerSecondSquared testValue) => LessThanOrEqual(testValue.Value);


        public bool GreaterThan(CentimetresPerSecondSquared testValue) => GreaterThan(testValue.Value);


        public bool GreaterThanOrEqual(CentimetresPerSecondSquared testValue) => GreaterThanOrEqual(testValue.Value);


        #region IEquatable<ILinearAcceleration> members

        public bool Equals(ILinearAcceleration value) => Equals(ConvertFromSystemUnit(value.InSystemUnits()));

        #endregion

        #region IUnitizedValue comparison Members

        /// <summary>
        /// Casts to ILinearAcceleration before converting, so a value of another category throws
        /// InvalidCastException instead of returning false; the same holds for each comparison
        /// below.
        /// </summary>
        public bool Equals(IUnitizedValue value) => Equals((CentimetresPerSecondSquared)ConvertFromSystemUnit(((ILinearAcceleration)value).InSystemUnits()));


        public bool NotEqual(IUnitizedValue value) => !Equals((CentimetresPerSecondSquared)ConvertFromSystemUnit(((ILinearAcceleration)value).InSystemUnits()));


        public bool LessThan(IUnitizedValue value) => LessThan((CentimetresPerSecondSquared)ConvertFromSystemUnit(((ILinearAcceleration)value).InSystemUnits()));


        public bool LessThanOrEqual(IUnitizedValue value) => LessThanOrEqual((CentimetresPerSecondSquared)ConvertFromSystemUnit(((ILinearAcceleration)value).InSystemUnits()));


        public bool GreaterThan(IUnitizedValue value) => GreaterThan((CentimetresPerSecondSquared)ConvertFromSystemUnit(((ILinearAcceleration)value).InSystemUnits()));


        public bool GreaterThanOrEqual(IUnitizedValue value) => GreaterThanOrEqual((CentimetresPerSecondSquared)ConvertFromSystemUnit(((ILinearAcceleration)value).InSystemUnits()));


        #endregion IUnitizedValue comparison Members

        #region IComparable Members

        /// <summary>
        /// Accepts only linear accelerations; other types throw InvalidCastException, and null
        /// reaches InSystemUnits and throws NullReferenceException.
        /// </summary>
        public int CompareTo(object other) => CompareTo((ILinearAcceleration)other);

        #endregion IComparable Members

        #region IComparable<CentimetresPerSecondSquared> Members

        public int CompareTo(CentimetresPerSecondSquared other) => CompareTo((ILinearAcceleration)other);


        /// <summary>
        /// Compares in system units with MathNet's tolerance-aware CompareTo, which returns 0 when
        /// the two lie within the epsilon; here the epsilon spans system units, whereas Equals
        /// applies it to centimetre values.
        /// </summary>
        public int CompareTo(ILinearAcceleration other) => InSystemUnits().CompareTo(other.InSystemUnits(), LinearAcceleration.DefaultEpsilon);


        #endregion IComparable<CentimetresPerSecondSquared> Members
    }
}
