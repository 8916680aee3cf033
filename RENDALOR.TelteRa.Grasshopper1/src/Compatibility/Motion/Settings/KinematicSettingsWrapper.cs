using RENDALOR.Motion.Settings.Kinematics;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Motion.Settings {
    /// <summary>
    /// Provides a Grasshopper wrapper for a kinematic settings instance.
    /// </summary>
    public class KinematicSettingsWrapper : Wrapper<KinematicSettings> {
        /// <summary>
        /// Initializes the kinematic settings wrapper.
        /// </summary>
        public KinematicSettingsWrapper() : base("Kinematic Settings", "Set of settings constraining a mechanism kinematics.") { }
    }
}
