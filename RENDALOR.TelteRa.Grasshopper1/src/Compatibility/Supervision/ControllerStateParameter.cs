/*
 * Registers a Grasshopper parameter for controller state values held in ControllerStateWrapper,
 * giving the base a fixed Guid, the Monitoring toolbar category, primary exposure and its icon.
 */
using System;
using RENDALOR.TelteRa.Grasshopper1.Resources.ParameterIcons;
using RENDALOR.Control;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Supervision
{
  public class ControllerStateParameter : Parameter<ControllerStateWrapper, IControllerState>
  {
    public ControllerStateParameter()
      : base
      (
        new Guid("{0199B5B5-02F5-4D29-88F3-0B1B0C0BCE55}"),
        false,
        Resources.Toolbar.CategoryName_Monitoring,
        Grasshopper.Kernel.GH_Exposure.primary,
        TelteRa.Grasshopper1.Resources.ParameterIcons.ParameterIcons.ControllerStateParameter
      )
    {
    }
  }
}
