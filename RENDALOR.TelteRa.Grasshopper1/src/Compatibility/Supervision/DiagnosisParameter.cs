/*
 * Registers a Grasshopper parameter for IDiagnosis values wrapped in DiagnosisWrapper, under the
 * Control toolbar category with secondary exposure; its fixed Guid is what identifies it in saved
 * documents.
 */
using System;
using RENDALOR.Helpers;
using RENDALOR.UI.Display;
using RENDALOR.Diagnosis;
using RENDALOR.TelteRa.Grasshopper1.Resources.ParameterIcons;
using Grasshopper.Kernel;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Supervision
{
  public class DiagnosisParameter : Parameter<DiagnosisWrapper, IDiagnosis>
  {
    public DiagnosisParameter()
      : base
      (
        new Guid("{71EBB12E-687E-4A43-9858-4F271CC0D90E}"),
        true,
        Resources.Toolbar.CategoryName_Control,
        GH_Exposure.secondary,
        TelteRa.Grasshopper1.Resources.ParameterIcons.ParameterIcons.DiagnosisParameter
      )
    {
    }    
  }
}
