/*
 * Grasshopper parameter for motion-planning solving settings, constructed with a fixed GUID in the
 * Simulation category at primary exposure, with its own icon. It adds no behaviour over the
 * generic base.
 */
using System;

using Grasshopper.Kernel;

using RENDALOR.TelteRa.Grasshopper1.Resources;
using RENDALOR.TelteRa.Grasshopper1.Resources.ParameterIcons;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Simulation
{
    public class SolvingSettingsParameter : Parameter<SolvingSettingsWrapper, RENDALOR.Motion.Planning.Settings.SolvingSettings>
    {
        public SolvingSettingsParameter()
            : base(
                  new Guid("{8EF38990-2DFF-4230-9798-E4C7B7F68143}"),
                  false,
                  Toolbar.CategoryName_Simulation,
                  GH_Exposure.primary,
                  ParameterIcons.SolvingSettingsParameter
                  )
        {

        }
    }
}
