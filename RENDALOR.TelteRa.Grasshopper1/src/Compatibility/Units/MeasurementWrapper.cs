using System;
using System.Linq;

using Grasshopper.Kernel.Types;

using RENDALOR.Helpers;
using RENDALOR.Utilities;
using RENDALOR.Units;

using GH_IO.Serialization;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Units
{
    /// <summary>
    /// Abstract class for all <see cref="Measurement{TUnit,TMeasurement}"/> wrappers.
    /// </summary>
    /// <typeparam name="TMeasurement"> The type of the <see cref="Measurement{TUnit,TMeasurement}"/>. </typeparam>
    /// <typeparam name="TUnit"> The type of the measurement's units. </typeparam>
    public abstract class MeasurementWrapper<TMeasurement, TUnit> : Wrapper<TMeasurement>, IMeasurementWrapper
        where TMeasurement : Measurement<TUnit, TMeasurement>, new()
        where TUnit : struct, IUnitizedValue
    {
        private IUnitizedValue _unitHelper;

        /// <summary>
        /// Create a new measurement wrapper.
        /// </summary>
        protected MeasurementWrapper() : base(typeof(TMeasurement).Name, string.Empty)
        {
            // Every wrapper starts with a default measurement, so Value is never null after
            // construction.
            Value = Activator.CreateInstance<TMeasurement>();
        }

        /// <inheritdoc />
        public override string TypeDescription => typeof(TMeasurement).Name.ApplyStringConvention(StringConvention.Unconcatenate).ApplyStringConvention(StringConvention.Sentence).ToSentenceCase().TrimEnd('.') + " measurement.";

        /// <summary>
        /// Whether the value is in the unit helper's units, so that assigning a helper converts it to the system unit.
        /// </summary>
        public bool IsUnitizedValueExplicit { get; set; }

        /// <summary>
        /// The unit helper that was initialized at indirection, containing the <see cref="IUnitizedValue.Suffix"/>.
        /// </summary>
        public IUnitizedValue UnitHelper
        {
            get => _unitHelper;
            set
            {
                // Assigning a helper while the value is explicit converts the stored value again,
                // so setting it twice converts twice.
                _unitHelper = value; // Assign value

                // Force the value to be updated to the system unit.
                if (IsUnitizedValueExplicit)
                    Value = Value.ReassignClone(_unitHelper.ConvertToSystemUnitFromInstance(Value.ToDouble()));
            }
        }

        /// <inheritdoc />
        public override string ToString()
        {
            // Shows the value converted out of the system unit, in the helper's units; with no
            // helper both parts print empty.
            var unit = _unitHelper?.ConvertFromSystemUnitFromInstance(Value.ToDouble());

            return $"{unit} {_unitHelper?.Suffix}";
        }

        /// <inheritdoc/>
        public override Grasshopper.Kernel.Types.IGH_Goo Duplicate()
        {
            // Create a new MeasurementWrapper
            var dup = (MeasurementWrapper<TMeasurement, TUnit>)New.Instance(GetType());

            // And duplicate the value and helpers
            dup.Value = Value.Clone();
            // Cleared before assigning the helper so its setter leaves the cloned value, already in
            // the system unit, as it is; the real flag is restored afterwards.
            dup.IsUnitizedValueExplicit = false;
            if (UnitHelper != null)
                dup.UnitHelper = UnitHelper.Clone();
            dup.IsUnitizedValueExplicit = IsUnitizedValueExplicit;

            return dup;
        }

        /// <inheritdoc/>
        public override bool CastFrom(object source)
        {
            switch (source)
            {
                // Numbers are taken in the system unit, text as a number with or without units.
                case GH_Number ghNumber:
                    return FromDouble(ghNumber.Value);
                case GH_Integer ghInteger:
                    return FromDouble(ghInteger.Value);
                case double @double:
                    return FromDouble(@double);
                case int @int:
                    return FromDouble(@int);
                case GH_String ghString:
                    return FromString(ghString.Value);
                case string @string:
                    return FromString(@string);
                default:
                    return base.CastFrom(source);
            }
        }

        /// <summary>
        /// The value of the underlying measurement will always be in the system units. Here it is converted from the given double explicity. As such this method will always return true.
        /// </summary>
        /// <param name="double"> The double to convert from, in the system unit </param>
        /// <returns> Returns true always </returns>
        protected internal bool FromDouble(double @double)
        {
            // The number is taken as already in the system unit; the explicit-units flag is left
            // unchanged.
            Value.Value = RENDALOR.Units.Helpers.FromDouble<TUnit>(@double);
            return true;
        }

        private bool FromString(string @string)
        {
            // Succeeds for bare numbers and for numbers with units; a bare number gives a unitless
            // result.
            if (!RENDALOR.Units.Helpers.TryParseUnitizedValue(@string, true, out var isUnitless, out var genericUnit))
                // Must have been the wrong sort of string to convert
                return false;

            // A plain number is taken as it is
            if (isUnitless)
                return FromDouble(genericUnit.Value);

            // A value with compatible units is converted to the system unit
            if (Value.CompatibilityInterface.IsInstanceOfType(genericUnit))
            {
                // Already in the system unit, so a helper assigned later must not convert it again.
                IsUnitizedValueExplicit = false;
                Value.Value = RENDALOR.Units.Helpers.FromDouble<TUnit>(genericUnit.InSystemUnits());
                return true;
            }

            // Units were given but do not match this measurement
            return false;
        }

        /// <inheritdoc/>
        public override bool CastTo<T>(ref T result)
        {
            // If the target type is compatible with the underlying measurement, copy and return it
            if (typeof(T).IsAssignableFrom(typeof(TMeasurement)))
            {
                TMeasurement copy = Activator.CreateInstance<TMeasurement>();
                copy.Value = Value.Value;
                // The copy gets an unbounded range rather than this value's range, so it never
                // rejects its value.
                copy.Range = (UnitizedInterval<TUnit>)RENDALOR.Units.MeasurementHelpers.CreateRange<TMeasurement>(double.NegativeInfinity, double.PositiveInfinity);
                result = (T)(object)copy;

                return true;
            }

            // If the target type is compatible with the underlying unit, copy and return its value
            if (typeof(T).IsAssignableFrom(typeof(TUnit)))
            {
                TMeasurement copy = Activator.CreateInstance<TMeasurement>();
                copy.Value = Value.Value;
                result = (T)(object)copy.Value;
                return true;
            }

            // Set up for special type conversions to types not directly related to <see cref="Measurement< TUnit, TMeasurement >"/>, first to GH_ types.
            var systemUnitValue = _unitHelper?.ConvertFromSystemUnitFromInstance(Value.ToDouble()) ?? Value.ToDouble();

            if (typeof(T).IsAssignableFrom(typeof(GH_Number)))
            {
                // Result in UI units
                result = (T)(object)new GH_Number(systemUnitValue);
                return true;
            }

            if (typeof(T).IsAssignableFrom(typeof(GH_Interval)))
            {
                // The interval runs from zero to the value, e.g. 5 gives [0, 5], and a negative
                // value gives a reversed interval.
                Rhino.Geometry.Interval range = new Rhino.Geometry.Interval(0, systemUnitValue);
                result = (T)(object)new GH_Interval(range);
                return true;
            }

            // A failed cast of the boxed double falls through to the general measurement cast.
            try
            {
                // Give it a go with a direct cast...
                result = (T)(object)systemUnitValue;
                return true;
            }
            catch (Exception)
            {
                // Now resort to the general cast of the underlying measurement
                return RENDALOR_Utilities.CastTo<T, TMeasurement>(out result, Value);
            }
        }
    }
}
