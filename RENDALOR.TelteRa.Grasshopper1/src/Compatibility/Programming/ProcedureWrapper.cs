/*
 * Wraps a procedure for Grasshopper; the constructor passes only a display name and description to
 * the base wrapper.
 */
using RENDALOR.TelteRa.Grasshopper1.Resources;
using RENDALOR.Procedures;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Programming
{
    public class ProcedureWrapper : Wrapper<Procedure>
    {
        public ProcedureWrapper()
            : base("Procedure", "Procedure, as a graph of actions depicting the behavior of a controllable object.")
        {
            
        }
    }
}
