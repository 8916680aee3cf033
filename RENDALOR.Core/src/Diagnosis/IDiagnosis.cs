using RENDALOR.Alerts;
using RENDALOR.Control;
using RENDALOR.Extensibility;
using RENDALOR.Motion.Planning;
using System.Threading;

namespace RENDALOR.Diagnosis
{
    /// <summary>
    /// WHAT: Defines a generic diagnosis taken on a sequence.
    /// </summary>
    public interface IDiagnosis
    {
        #region Properties

        /// <summary>
        /// WHAT: The alert level at which this diagnosis is classified.
        /// </summary>
        AlertLevel StopLevel { get; }

        /// <summary>
        /// WHAT: The level at which this diagnosis is certifying its result.
        /// </summary>
        DiagnosisPrecision Precision { get; }

        /// <summary>
        /// WHAT: Property that controls whether this diagnosing routine should be run before a sequence is committed to execution.
        /// </summary>
        bool RunDuringExecution { get; }

        /// <summary>
        /// WHAT: Property that controls whether this diagnosing routine should be run after solving during each online planning run.
        /// </summary>        
        bool RunDuringSolving { get; }
        #endregion //Properties

        #region Methods

        /// <summary>
        /// WHAT: Diagnoses a sequence of steps.
        /// </summary>
        /// <param name="sequence">The ordered list of steps to diagnose.</param>
        Diagnostic DiagnoseSequence(Sequence sequence, CancellationToken? cancel);

        /// <summary>
        /// Diagnoses a controller state snapshot instead of a step sequence; null token means no
        /// cancellation.
        /// </summary>
        Diagnostic DiagnoseState(IControllerState state, CancellationToken? cancel);
        #endregion //Methods
    }
}
