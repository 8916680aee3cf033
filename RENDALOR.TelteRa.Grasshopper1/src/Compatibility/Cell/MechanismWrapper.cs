using RENDALOR.Control;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Cell {
    /// <summary>
    /// Provides a Grasshopper wrapper for a mechanism instance.
    /// </summary>
    public class MechanismWrapper : Wrapper<IControllableObject> {
        /// <summary>
        /// Initializes the mechanism wrapper.
        /// </summary>
        public MechanismWrapper() : base("Mechanism", "Mechanism.") { }
    }
}
