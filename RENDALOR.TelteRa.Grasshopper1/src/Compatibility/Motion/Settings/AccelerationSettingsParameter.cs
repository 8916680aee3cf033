/*
 * Grasshopper parameter for acceleration settings, constructed with a fixed GUID in the Motion
 * category at secondary exposure, with its own icon. It adds no behaviour beyond the generic base
 * parameter.
 */
using System;

using Grasshopper.Kernel;

using RENDALOR.TelteRa.Grasshopper1.Resources;
using RENDALOR.TelteRa.Grasshopper1.Resources.ParameterIcons;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Motion.Settings
{
    public class AccelerationSettingsParameter : Parameter<AccelerationSettingsWrapper, RENDALOR.Motion.Settings.AccelerationSettings>
    {
        public AccelerationSettingsParameter()
            : base(
                  new Guid("{563058D7-F3FB-442C-8E84-6F71CB182C4F}"),
                  false,
                  Toolbar.CategoryName_Motion,
                  GH_Exposure.secondary,
                  ParameterIcons.AccelerationSettingsParameter
                  )
        {

        }
    }
}
