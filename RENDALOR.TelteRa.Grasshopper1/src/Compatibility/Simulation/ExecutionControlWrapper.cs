/*
 * Wraps an execution control for Grasshopper, passing only a display name and description to the
 * base wrapper.
 */
using RENDALOR.TelteRa.Grasshopper1.Resources;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Simulation
{
    public class ExecutionControlWrapper : Wrapper<ExecutionControl>
    {
        public ExecutionControlWrapper()
            : base("Execution Control", "Controls the execution of a program.")
        {

        }
    }
}
