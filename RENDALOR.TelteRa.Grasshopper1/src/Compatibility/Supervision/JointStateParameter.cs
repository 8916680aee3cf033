/*
 * Registers a Grasshopper parameter for JointState values wrapped in JointStateWrapper, under the
 * Monitoring category with primary exposure and a fixed Guid.
 */
using System;
using RENDALOR.TelteRa.Grasshopper1.Resources.ParameterIcons;
using RENDALOR.Objects;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Supervision
{
  public class JointStateParameter : Parameter<JointStateWrapper, JointState>
  {
    public JointStateParameter()
      : base
      (
        new Guid("{FABC88D6-ACB7-4576-8E5F-2216D20B4E5A}"),
        false,
        Resources.Toolbar.CategoryName_Monitoring,
        Grasshopper.Kernel.GH_Exposure.primary,
        TelteRa.Grasshopper1.Resources.ParameterIcons.ParameterIcons.JointStateParameter
      )
    {
    }
  }
}
