/*
 * Wraps an IDiagnostic for Grasshopper, labelled "Diagnostic" with a description.
 */
using RENDALOR.Diagnosis;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Supervision
{
  public class DiagnosticWrapper : Wrapper<IDiagnostic>
  {
    public DiagnosticWrapper() : base("Diagnostic", "Diagnosis result.")
    {
    }
  }
}
