/*
 * Caches the scale from the active Rhino document's model units to metres, together with the
 * matching toolkit length unit type, and makes that type the toolkit's default unit for Length.
 * LengthFactor and LengthUnitType compute lazily through GetLengthFactor on first read.
 * ResetUnitConversionCache and OnNewDocSettings force a recompute. OnNewDocSettings compares the
 * factor before and after and raises OnSolutionExpired only when it changed. The cache is static
 * and shared by every caller, and each recompute reads RhinoDoc.ActiveDoc, so a document must be
 * active at that point.
 */
using System;
using System.Windows;
using Rhino;

namespace RENDALOR.TelteRa.RhinoCommon5.Compatibility
{
    using RENDALOR.Runtime;
    using RENDALOR.Runtime.Converters;
    using RENDALOR.Units.Length;
    using um = RENDALOR.Units.Length.Micrometer;
    using cm = RENDALOR.Units.Length.Centimetre;
    using km = RENDALOR.Units.Length.Kilometre;
    using inch = RENDALOR.Units.Length.Inch;
    using ft = RENDALOR.Units.Length.Foot;
    using mi = RENDALOR.Units.Length.Mile;
    using nm = RENDALOR.Units.Length.Nanometer;
    using dm = RENDALOR.Units.Length.Decimetre;
    using dam = RENDALOR.Units.Length.Decametre;
    using hm = RENDALOR.Units.Length.Hectometre;
    using yd = RENDALOR.Units.Length.Yard;
    using nmi = RENDALOR.Units.Length.NauticalMile;

    public class RhinoConverters : ConverterManager
    {
        public delegate void SolutionExpiredHandler();

        /// <summary>
        /// Raised only by OnNewDocSettings, and only when the recomputed length factor differs from
        /// the previous one.
        /// </summary>
        public static event SolutionExpiredHandler OnSolutionExpired;

        /// <summary>
        /// Set true on the first computation and never cleared, so after that only
        /// GetLengthFactor(true) refreshes the values.
        /// </summary>
        private static bool _isLengthFactorKnown;

        private static double _lengthFactor;

        private static Type _lengthUnitType;

        /// <summary>
        /// A first read runs the full computation, which also sets LengthUnitType and the toolkit's
        /// default length unit.
        /// </summary>
        public static double LengthFactor =>
            _isLengthFactorKnown ? _lengthFactor : GetLengthFactor();

        public static Type LengthUnitType
        {
            // When the type is still unknown, the computation runs as a side effect, which also
            // fills the factor cache.
            get { if (_lengthUnitType == null) GetLengthFactor(); return _lengthUnitType; }
            private set =>
                _lengthUnitType = value;
        }

        public static void ResetUnitConversionCache()
        {
            GetLengthFactor(true);
        }

        protected internal static double GetLengthFactor(bool clearCache = false)
        {
            // Returns the cached factor unless the caller asks for a recompute or nothing has been
            // computed yet.
            if (!clearCache && _isLengthFactorKnown) return _lengthFactor;

            UnitSystem modelUnit = RhinoDoc.ActiveDoc.ModelUnitSystem;
            Type lengthType = null;
            // Maps the Rhino unit enum to a toolkit unit type. Any unit not listed falls back to
            // metres for the type, while the factor below still comes from Rhino's own scale.
            switch (modelUnit)
            {
                case UnitSystem.Microns:
                    lengthType = typeof(um);
                    break;
                case UnitSystem.Millimeters:
                    lengthType = typeof(mm);
                    break;
                case UnitSystem.Centimeters:
                    lengthType = typeof(cm);
                    break;
                case UnitSystem.Meters:
                    lengthType = typeof(m);
                    break;
                case UnitSystem.Kilometers:
                    lengthType = typeof(km);
                    break;
                case UnitSystem.Inches:
                    lengthType = typeof(inch);
                    break;
                case UnitSystem.Feet:
                    lengthType = typeof(ft);
                    break;
                case UnitSystem.Miles:
                    lengthType = typeof(mi);
                    break;
                case UnitSystem.Nanometers:
                    lengthType = typeof(nm);
                    break;
                case UnitSystem.Decimeters:
                    lengthType = typeof(dm);
                    break;
                case UnitSystem.Dekameters:
                    lengthType = typeof(dam);
                    break;
                case UnitSystem.Hectometers:
                    lengthType = typeof(hm);
                    break;
                case UnitSystem.Yards:
                    lengthType = typeof(yd);
                    break;
                case UnitSystem.NauticalMile:
                    lengthType = typeof(nmi);
                    break;
                default:
                    lengthType = typeof(m);
                    break;
            }

            // This is how many metres one model unit is. For Millimeters, UnitScale gives 0.001,
            // so 250 model units become 0.25 m.
            _lengthFactor =
                RhinoMath.UnitScale(RhinoDoc.ActiveDoc.ModelUnitSystem, UnitSystem.Meters);
            _isLengthFactorKnown = true;
            LengthUnitType = lengthType;

            double result = _lengthFactor;
            // Makes the document's unit the toolkit's default unit type for Length measurements.
            DefaultSettings.Current.Measurements.TrySetDefaultUnitType(
                typeof(Length)
                , lengthType
                , true
            );
            return result;
        }

        public static void OnNewDocSettings(object sender, DocumentEventArgs e)
        {
            // If nothing was cached yet, this read computes the factor itself, so the old and new
            // values match and no event fires.
            double previousFactor = LengthFactor;
            GetLengthFactor(true);
            // When unit factor is changed, solution expiration is required. 
            if (RENDALOR.Units.Absolute.Absolute.Equal(
                    previousFactor
                    , LengthFactor
                ) == false)
            {
                // With no subscribers, nothing happens.
                OnSolutionExpired?.Invoke();
            }
        }

    }
}
