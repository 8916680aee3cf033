using RENDALOR.TelteRa.Grasshopper1.Compatibility.Units;
using RENDALOR.Motion.Settings;
using RENDALOR.Runtime;
using RENDALOR.Units.Angle;
using RENDALOR.Units.Length;
using System;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Motion.Settings {
    /// <summary>
    /// Provides a Grasshopper wrapper for a blend settings instance.
    /// </summary>
    public class BlendSettingsWrapper : Wrapper<BlendSettings> {
        /// <summary>
        /// Initializes the blend settings wrapper.
        /// </summary>
        public BlendSettingsWrapper() : base("Blend Settings", "Set of blend settings constraining a motion.") { }

        /// <summary>
        /// Attempts to cast from the given source data. 
        /// </summary>
        /// <param name="source">Source to attempt to cast from.</param>
        /// <returns>Success of the operation.</returns>
        public override bool CastFrom(object source) {
            // value settings
            if (source is BlendSettings b) {
                // A settings instance is stored as is, so later edits to the value reach every
                // holder of it.
                Value = b;
                return true;
            }

            // wrapper
            if (source is BlendSettingsWrapper w) {
                Value = w.Value;
                return true;
            }

            // length value
            try {
                var dialog = new LengthParameter();
                var wrapper = new LengthWrapper();

                // The value is pushed into a throwaway length parameter as volatile data; both the
                // cast and that add must succeed before the number is used as a blend length.
                if (wrapper.CastFrom(source) && dialog.AddVolatileData(new Grasshopper.Kernel.Data.GH_Path(0), 0, wrapper)) {
                    dialog.SelectedUnit = dialog.DefaultUnit;

                    // A zero length gives settings with no position or angle blend instead of the
                    // defaults, so a plain 0 means stop exactly at the target.
                    if (wrapper.Value == (m)0d) {
                        Value = new BlendSettings(new Length((m)0d), new Angle((rad)0d), null, null);
                    }
                    else {
                        // Any nonzero length keeps the default blend settings and only overrides
                        // the position blend, for example 5 mm changes PositionBlend alone.
                        Value = DefaultSettings.Get<BlendSettings>(true);
                        Value.PositionBlend = wrapper.Value;
                    }

                    return true;
                }
            }
            catch (Exception) { }

            // generic case
            return base.CastFrom(source);
        }
    }
}
