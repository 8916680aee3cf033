namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Motion.Settings {
    /// <summary>
    /// Provides a Grasshopper wrapper for a target resolver.
    /// </summary>
    public class TargetResolverWrapper : Wrapper<RENDALOR.Motion.Settings.Kinematics.TargetResolver> {
        /// <summary>
        /// Initializes the target resolver wrapper.
        /// </summary>
        public TargetResolverWrapper() : base("Target Resolver", "Target resolver.") { }
    }
}
