/*
 * Wraps a process feature for Grasshopper, giving the base wrapper only a display name and
 * description.
 */
using RENDALOR.TelteRa.Grasshopper1.Resources;
using RENDALOR.Processes;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Processes
{
    public class FeatureWrapper : Wrapper<ProcessFeature>
    {
        public FeatureWrapper()
            : base("Process Feature", "Process feature.")
        {
            
        }
    }
}
