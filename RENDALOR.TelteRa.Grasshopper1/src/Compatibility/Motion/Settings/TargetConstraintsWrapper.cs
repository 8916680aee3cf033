using RENDALOR.Kinematics.Solvers.Inverse.Constraints;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Motion.Settings {
    /// <summary>
    /// Provides a Grasshopper wrapper for a target constraint instance.
    /// </summary>
    public class TargetConstraintsWrapper : Wrapper<TargetConstraints> {
        /// <summary>
        /// Initializes the target constraint wrapper.
        /// </summary>
        public TargetConstraintsWrapper() : base("Target Constraints", "Target constraints.") { }
    }
}
