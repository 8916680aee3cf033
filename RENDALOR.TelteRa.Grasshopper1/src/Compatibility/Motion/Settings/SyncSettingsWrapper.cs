namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Motion.Settings {
    /// <summary>
    /// Provides a Grasshopper wrapper for a sync settings instance.
    /// </summary>
    public class SyncSettingsWrapper : Wrapper<RENDALOR.Motion.Settings.SyncSettings> {
        /// <summary>
        /// Initializes the sync settings wrapper.
        /// </summary>
        public SyncSettingsWrapper() : base("Sync Settings", "Set of settings synchronizing the motion of multiple mechanisms together.") { }
    }
}
