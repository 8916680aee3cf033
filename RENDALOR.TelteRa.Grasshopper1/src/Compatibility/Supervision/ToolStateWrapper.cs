/*
 * Wraps tool states with a name and description; casting is left to the base wrapper.
 */
namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Supervision {
    using RENDALOR.Objects.Mechanisms.Processes;

    public class ToolStateWrapper : Wrapper<IToolState> {
        public ToolStateWrapper() : base("Tool State", "Tool state.") {
        }
    } // Supervision.ToolStateWrapper
} // ToolStateWrapper!
