using RENDALOR.Motion.Settings;
using System;
using RENDALOR.TelteRa.Grasshopper1.Compatibility.Units;
using RENDALOR.Runtime;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Motion.Settings {
    /// <summary>
    /// Provides a Grasshopper wrapper for a speed settings instance.
    /// </summary>
    public class SpeedSettingsWrapper : Wrapper<SpeedSettings> {
        /// <summary>
        /// Initializes the speed settings wrapper.
        /// </summary>
        public SpeedSettingsWrapper() : base("Speed Settings", "Set of speed settings constraining a motion.") { }

        /// <summary>
        /// Attempts to cast from the given source data. 
        /// </summary>
        /// <param name="source">Source to attempt to cast from.</param>
        /// <returns>Success of the operation.</returns>
        public override bool CastFrom(object source) {
            // value settings
            if (source is SpeedSettings s) {
                Value = s;
                return true;
            }

            // wrapper
            if (source is SpeedSettingsWrapper w) {
                Value = w.Value;
                return true;
            }

            // linear speed value
            try {
                var dialog = new LinearSpeedParameter();
                var wrapper = new LinearSpeedWrapper();

                // The number must cast to a linear speed before it is added to the throwaway
                // speed parameter and taken as a speed.
                if (wrapper.CastFrom(source)) {
                    dialog.AddVolatileData(new Grasshopper.Kernel.Data.GH_Path(0), 0, wrapper);
                    dialog.SelectedUnit = dialog.DefaultUnit;

                    // Only the position speed comes from the number; every other speed limit keeps
                    // its default value.
                    Value = DefaultSettings.Get<SpeedSettings>(true);
                    Value.PositionSpeed = wrapper.Value;
                    return true;
                }
            }
            catch (Exception) { }

            // generic case
            return base.CastFrom(source);
        }
    }
}
