using RENDALOR.Kinematics.Solvers.Inverse.Constraints;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Motion.Settings {
    /// <summary>
    /// Provides a Grasshopper wrapper for a mechanism constraint instance.
    /// </summary>
    public class MechanismConstraintsWrapper : Wrapper<MechanismConstraints> {
        /// <summary>
        /// Initializes the mechanism constraint wrapper.
        /// </summary>
        public MechanismConstraintsWrapper() : base("Mechanism Constraints", "Mechanism constraints.") { }
    }
}
