/*
 * Grasshopper parameter for process features, constructed with a fixed GUID in the Process
 * category. It is hidden from the toolbar and has no icon, and all of its behaviour comes from the
 * generic base.
 */
using System;

using Grasshopper.Kernel;

using RENDALOR.TelteRa.Grasshopper1.Resources;
using RENDALOR.TelteRa.Grasshopper1.Resources.ParameterIcons;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Processes
{
    public class FeatureParameter : Parameter<FeatureWrapper, RENDALOR.Processes.ProcessFeature>
    {
        public FeatureParameter()
            : base(
                  new Guid("a005a654-110a-41f9-8ac2-944ce2d19975"),
                  true,
                  Toolbar.CategoryName_Process,
                  GH_Exposure.hidden,
                  null
                  )
        {

        }
    }
}
