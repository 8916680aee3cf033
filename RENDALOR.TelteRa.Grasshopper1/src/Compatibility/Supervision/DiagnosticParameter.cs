/*
 * Grasshopper parameter for diagnosis results that also rebuilds its preview cache from the
 * current volatile data. Each diagnostic for which the session visualizer can create a visual adds
 * both that visual and its value, so Visuals and Wrappers stay index-aligned.
 */
using System;
using System.Linq;
using RENDALOR.Helpers;
using RENDALOR.UI.Display;
using RENDALOR.Diagnosis;
using RENDALOR.TelteRa.Grasshopper1.Resources.ParameterIcons;
using RENDALOR.TelteRa.Grasshopper1.Runtime;
using Grasshopper.Kernel;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Supervision
{
  public class DiagnosticParameter : Parameter<DiagnosticWrapper, IDiagnostic>
  {
    public DiagnosticParameter()
      : base
      (
        new Guid("{80D0AEFF-DFA7-48BE-8CDB-A841B3B61E43}"),
        true,
        Resources.Toolbar.CategoryName_Control,
        GH_Exposure.secondary,
        TelteRa.Grasshopper1.Resources.ParameterIcons.ParameterIcons.DiagnosticParameter
      )
    {
    }

    protected override void GetCache()
    {
      Visuals.Clear();
      Wrappers.Clear();
      if (!CanDraw)
        return;

      var visualizer = GrasshopperSession.Current.Visuals;
      // Nulls are skipped, and Cast throws if any item is not a DiagnosticWrapper.
      foreach (var wrapper in VolatileData.AllData(true).Cast<DiagnosticWrapper>())
      {
        var visual = visualizer.CreateVisualInstance(wrapper.Value);
        if (visual is null)
          continue;

        Visuals.Add(visual);
        Wrappers.Add(wrapper.Value);
      }
    }
  }
}
