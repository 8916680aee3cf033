using RENDALOR.Diagnosis;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Supervision
{
  /// <summary>
  /// Wraps a diagnosis run against a controller's state.
  /// </summary>
  public class DiagnosisWrapper : Wrapper<IDiagnosis>
  {
    /// <summary>
    /// Constructs a new wrapper.
    /// </summary>
    public DiagnosisWrapper() : base("Diagnosis", "Diagnoses the state of a controller.")
    {
    }
  }
}
