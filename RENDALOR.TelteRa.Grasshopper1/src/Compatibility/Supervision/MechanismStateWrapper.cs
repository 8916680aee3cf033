/*
 * Wraps mechanism states with a name and description only; all casting is left to the base
 * wrapper.
 */
namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Supervision {
    using RENDALOR.Objects.Mechanisms;

    public class MechanismStateWrapper : Wrapper<IMechanismState> {
        public MechanismStateWrapper() : base("Mechanism State", "Mechanism state.") {
        }
    } // Supervision.MechanismStateWrapper
} // MechanismStateWrapper!
