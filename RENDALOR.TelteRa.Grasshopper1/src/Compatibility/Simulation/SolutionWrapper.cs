/*
 * Wraps a simulation solution for Grasshopper, giving the base wrapper only a display name and
 * description.
 */
using RENDALOR.TelteRa.Grasshopper1.Resources;
using RENDALOR.Simulation;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Simulation
{
    public class SolutionWrapper : Wrapper<Solution>
    {
        public SolutionWrapper()
            : base("Solution", "Simulation solution")
        {

        }
    }
}
