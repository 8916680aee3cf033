/*
 * Goo wrapper for ElectricSignal values named "Electric Signal"; all casting and storage come from
 * the Wrapper base.
 */
using System.Windows.Forms;
using GH_IO.Serialization;
using Grasshopper.Kernel.Types;
using RENDALOR.Communications;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Cell
{
    public class SignalWrapper : Wrapper<ElectricSignal>
    {
        public SignalWrapper()
            : base("Electric Signal", "Electric Signal.")
        { }
    }
}
