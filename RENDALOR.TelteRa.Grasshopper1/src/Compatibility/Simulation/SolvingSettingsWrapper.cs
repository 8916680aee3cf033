/*
 * Wraps motion-planning solving settings for Grasshopper; the constructor passes only a display
 * name and description to the base wrapper.
 */
using RENDALOR.TelteRa.Grasshopper1.Resources;
using RENDALOR.Motion.Planning.Settings;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Simulation
{
    public class SolvingSettingsWrapper : Wrapper<SolvingSettings>
    {
        public SolvingSettingsWrapper()
            : base("Solving Settings", "Simulation solving settings.")
        {

        }
    }
}
