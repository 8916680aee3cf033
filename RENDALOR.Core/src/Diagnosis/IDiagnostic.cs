using RENDALOR.Alerts;

namespace RENDALOR.Diagnosis
{
    /// <summary>
    /// WHAT: The result if the diagnosis.
    /// </summary>
    public interface IDiagnostic : IIdentifiable
    {
        /// <summary>
        /// WHAT: The level of precision of a diagnosing tool.
        /// HOW: Default: Representative.
        /// </summary>
        DiagnosisPrecision Precision { get; }
    }
}
