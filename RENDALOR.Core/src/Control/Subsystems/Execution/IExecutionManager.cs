using RENDALOR.Extensibility;
using RENDALOR.Diagnosis;
using RENDALOR.Motion;
using RENDALOR.Motion.Planning;
using RENDALOR.Graphs;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Unity;

namespace RENDALOR.Control.Subsystems.Execution
{
    /// <summary>
    /// WHAT: Defines a sequence of steps.
    /// </summary>
    public interface IExecutionManager
    {
        #region Events

        /// <summary>
        /// WHAT: Defines an event to be thrown when the value of the TimeCoefficient property changes.
        /// </summary>
        event EventHandler TimeRatioChanged;

        /// <summary>
        /// WHAT: Defines an event to be thrown when the loop mode changes.
        /// </summary>
        event EventHandler LoopModeChanged;

        /// <summary>
        /// WHAT: Defines an event to be thrown when the execution starts.
        /// </summary>
        event EventHandler ExecutionStarted;

        /// <summary>
        /// WHAT: Defines an event to be thrown when the execution progresses.
        /// </summary>
        event EventHandler ExecutionProgressed;

        /// <summary>
        /// WHAT: Defines an event to be thrown when the execution stops.
        /// </summary>
        event EventHandler ExecutionStopped;

        /// <summary>
        /// WHAT: Defines an event to be thrown when the execution is completed.
        /// </summary>
        event EventHandler ExecutionCompleted;

        /// <summary>
        /// WHAT: Defines an event to be thrown when the execution is reset.
        /// </summary>
        event EventHandler ExecutionReset;
        #endregion //Events

        #region Properties

        /// <summary>
        /// WHAT: Controls the execution output behaviour (display or RENDALOR.Control system bus).
        /// </summary>
        bool IsSilent { get; }

        /// <summary>
        /// WHAT: Returns true if the executor is currently running a sequence.
        /// </summary>
        bool IsExecuting { get; }

        /// <summary>
        /// WHAT: Returns true if the executor has completed the execution of its sequence, false otherwise.
        /// </summary>
        bool IsExecutionComplete { get; }

        /// <summary>
        /// WHAT: A promise that will be completed when the execution is stopped (also the case when it is completed).
        /// </summary>
        Task Stopped { get; }

        /// <summary>
        /// WHAT: A promise that will be completed when the execution is complete (as opposed to stopped).
        /// </summary>
        Task Completed { get; }

        /// <summary>
        /// WHAT: The ordered sequence of diagnoses steps to be performed just before execution or when invoked manually.
        /// HOW: Set it to empty to disable diagnosis while running or running it manually in a program, set it to null to use the default diagnoses (both executing and solving).
        /// </summary>
        List<IDiagnosis> Diagnoses { get; set; }
        #endregion //Properties

        #region Methods

        /// <summary>
        /// WHAT: Asynchronously executes the sequence queried in the <see cref="TimeBase"/> time domain.
        /// </summary>
        void StartExecution();

        /// <summary>
        /// WHAT: Stops the controller execution; resettable.
        /// </summary>
        void StopExecution();

        /// <summary>
        /// WHAT: Restarts the current execution in the <see cref="TimeBase"/> time domain.
        /// </summary>
        void ResetExecution();
        #endregion //Methods
    }
}
