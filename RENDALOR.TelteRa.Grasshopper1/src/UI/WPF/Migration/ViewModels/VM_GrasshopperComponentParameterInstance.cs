/*
 * A parameter view model for parameter instances that passes the parameter and nickname choice to
 * its base and always sets the base's third flag to true.
 */
using RENDALOR.TelteRa.Grasshopper1.UI.WPF.Documentation.ComponentBrowser.ViewModels;
using Grasshopper.Kernel;

namespace RENDALOR.TelteRa.Grasshopper1.UI.WPF.Migration.ViewModels
{
    public class VM_GrasshopperComponentParameterInstance : VM_GrasshopperComponentParameter
    {
        public VM_GrasshopperComponentParameterInstance(IGH_Param parameter, bool showNickname = true)
            : base(parameter, showNickname, true)
        {
            // nothing to do here
        }
    }
}
