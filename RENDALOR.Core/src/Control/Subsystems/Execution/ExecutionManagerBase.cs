using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Runtime.Serialization;

using RENDALOR.Control;
using RENDALOR.Diagnosis;
using RENDALOR.Helpers;
using RENDALOR.Procedures;
using RENDALOR.Procedures.Executors;


namespace RENDALOR.Control.Subsystems.Execution
{
    /// <summary>
    /// An abstract class that facilitates the execution of a procedure.
    /// </summary>
    [DataContract]
    public abstract class ExecutionManagerBase
        : IDisposable, IExecutionManager
    {
        #region Execution Manager Base Members

        /// <summary>
        /// Assesses whether the execution is currently running.
        /// </summary>
        public abstract bool IsExecuting { get; }
        /// <summary>
        /// assesses whether the execution has completed.
        /// </summary>
        public abstract bool IsExecutionComplete { get; }

        /// <summary>
        /// Resets the execution, restoring all tracking to its initial state.
        /// </summary>
        public abstract void ResetExecution();
        /// <summary>
        /// Begins procedure execution or resumes it after having been paused.
        /// </summary>
        public abstract void StartExecution();
        /// <summary>
        /// Stops execution, and pauses it if a procedure is currently running.
        /// </summary>
        public abstract void StopExecution();

        #endregion

        //----------------------------------------------------------------------

        #region Execution Manager Events

        /// <summary>
        /// An event for notifying subscribers that the execution loop ratio
        /// has been changed.
        /// </summary>
        public event EventHandler TimeRatioChanged;
        /// <summary>
        /// An event for notifying subscribers that the execution loop mode
        /// has been changed.
        /// </summary>
        public event EventHandler LoopModeChanged;
        /// <summary>
        /// An event for notifying subscribers that the execution has started.
        /// </summary>
        public event EventHandler ExecutionStarted;
        /// <summary>
        /// An event for notifying subscribers that the execution has progressed.
        /// </summary>
        public event EventHandler ExecutionProgressed;
        /// <summary>
        /// An event for notifying subscribers that the execution has stopped.
        /// </summary>
        public event EventHandler ExecutionStopped;
        /// <summary>
        /// An event for notifying subscribers that the execution has completed.
        /// </summary>
        public event EventHandler ExecutionCompleted;
        /// <summary>
        /// An event for notifying subscribers that the execution has been
        /// reset to its initial condition.
        /// </summary>
        public event EventHandler ExecutionReset;


        /// <summary>
        /// Notifies subscribers of the <see cref="TimeRatioChanged"/> event.
        /// </summary>
        /// <remarks>
        /// args will often times not contain any information. Even if it did,
        /// using EventArgs is just boilerplate code.
        /// </remarks>
        /// <param name="args">Event arguments.</param>
        protected virtual void NotifyTimeRatioChanged(
            EventArgs args = default)
        {
            // The null-conditional call skips raising when there are no subscribers. Unlike the
            // execution notifications, no default args are substituted, so handlers may receive
            // null.
            this.TimeRatioChanged?.Invoke(this, args);
        }

        /// <summary>
        /// Notifies subscribers of the <see cref="LoopModeChanged"/> event.
        /// </summary>
        /// <remarks>
        /// args will often times not contain any information. Even if it did,
        /// using EventArgs is just boilerplate code.
        /// </remarks>
        /// <param name="args">Event arguments.</param>
        protected virtual void NotifyLoopModeChanged(
            EventArgs args = default)
        {
            // Handlers may receive null args, as with NotifyTimeRatioChanged.
            this.LoopModeChanged?.Invoke(this, args);
        }

        /// <summary>
        /// Notifies subscribers of the <see cref="ExecutionStarted"/> event.
        /// </summary>
        /// <remarks>
        /// It is expected that args may contain an ExecutionUpdateEventArgs
        /// instance, otherwise a default instance will not appropriately
        /// describe the type of execution being notified. This is not true 
        /// in all classes that derive from this, thus the EventArgs interface.
        /// </remarks>
        /// <param name="args">Event arguments.</param>
        protected virtual void NotifyStarted(
            EventArgs args = default)
        {
            // A null args gets a Start update with visualization off. A caller passing a plain
            // EventArgs gets no such context.
            this.ExecutionStarted?.Invoke(this, args
                ?? new ExecutionUpdateEventArgs(
                    ExecutionUpdateContext.Start, visualize: false));
        }

        /// <summary>
        /// Notifies subscribers of the <see cref="ExecutionProgressed"/> event.
        /// </summary>
        /// <remarks>
        /// It is expected that args may contain an ExecutionUpdateEventArgs
        /// instance, otherwise a default instance will not appropriately
        /// describe the type of execution being notified. This is not true 
        /// in all classes that derive from this, thus the EventArgs interface.
        /// </remarks>
        /// <param name="args">Event arguments.</param>
        protected internal virtual void NotifyProgressed(
            EventArgs args = default)
        {
            // Kept protected internal so executors within the assembly can report progress without
            // a public trigger.
            this.ExecutionProgressed?.Invoke(this, args
                ?? new ExecutionUpdateEventArgs(
                    ExecutionUpdateContext.Progress, visualize: false));
        }

        /// <summary>
        /// Notifies subscribers of the <see cref="ExecutionStopped"/> event.
        /// </summary>
        /// <remarks>
        /// It is expected that args may contain an ExecutionUpdateEventArgs
        /// instance, otherwise a default instance will not appropriately
        /// describe the type of execution being notified. This is not true 
        /// in all classes that derive from this, thus the EventArgs interface.
        /// </remarks>
        /// <param name="args">Event arguments.</param>
        protected virtual void NotifyStopped(
            EventArgs args = default)
        {
            // Completing Stopped before raising the event lets code awaiting Stopped resume even
            // if a handler throws. The source is not replaced here, so a second stop does nothing
            // to the task until PrepareStoppedTask runs again.
            this._stoppedTokenSource?.Cancel();
            this.ExecutionStopped?.Invoke(this, args
                ?? new ExecutionUpdateEventArgs(
                    ExecutionUpdateContext.Stop, visualize: false));
        }

        /// <summary>
        /// Notifies subscribers of the <see cref="ExecutionCompleted"/> event.
        /// </summary>
        /// <remarks>
        /// It is expected that args may contain an ExecutionUpdateEventArgs
        /// instance, otherwise a default instance will not appropriately
        /// describe the type of execution being notified. This is not true 
        /// in all classes that derive from this, thus the EventArgs interface.
        /// </remarks>
        /// <param name="args">Event arguments.</param>
        protected virtual void NotifyCompleted(
            EventArgs args = default)
        {
            // Completed finishes here, before subscribers run, so an exception from a handler
            // cannot leave awaiters of Completed waiting. Repeated calls leave the already
            // finished task as it is.
            this._completedTokenSource?.Cancel();
            this.ExecutionCompleted?.Invoke(this, args
                ?? new ExecutionUpdateEventArgs(
                    ExecutionUpdateContext.Complete, visualize: false));
        }

        /// <summary>
        /// Notifies subscribers of the <see cref="ExecutionReset"/> event.
        /// </summary>
        /// <remarks>
        /// It is expected that args may contain an ExecutionUpdateEventArgs
        /// instance, otherwise a default instance will not appropriately
        /// describe the type of execution being notified. This is not true 
        /// in all classes that derive from this, thus the EventArgs interface.
        /// </remarks>
        /// <param name="args">Event arguments.</param>
        protected virtual void NotifyReset(
            EventArgs args = default)
        {
            // Reset neither completes nor replaces the Completed or Stopped tasks. Any task still
            // pending stays pending until a later stop or completion.
            this.ExecutionReset?.Invoke(this, args
                ?? new ExecutionUpdateEventArgs(
                    ExecutionUpdateContext.Reset, visualize: false));
        }

        #endregion

        //----------------------------------------------------------------------

        #region Execution Manager Members

        private CancellationTokenSource _completedTokenSource;
        /// <summary>
        /// Prepares a task that will complete when the execution completes.
        /// </summary>
        protected void PrepareCompletedTask()
        {
            // A new source is made only when none exists or the last task has already finished.
            // Calling this twice before a completion keeps the same pending task, so earlier
            // awaiters are not stranded on an abandoned token.
            if (this._completedTokenSource == null ||
                this.Completed == null || this.Completed.IsCompleted)
            {
                // The old source is dropped without disposal. It is only replaced once its task
                // has finished or never existed.
                this._completedTokenSource = new CancellationTokenSource();
                this.Completed = this._completedTokenSource.Token
                    .WhenCanceled();
            }
        }

        /// <summary>
        /// Null until PrepareStoppedTask runs. Until then NotifyStopped completes no task, and
        /// Stopped stays null.
        /// </summary>
        private CancellationTokenSource _stoppedTokenSource;
        /// <summary>
        /// Prepares a task that will complete when the execution is stopped.
        /// </summary>
        protected void PrepareStoppedTask()
        {
            // Same rule as PrepareCompletedTask. A pending Stopped task is kept, and a finished
            // one is replaced, so each run can be awaited anew once prepared.
            if (this._stoppedTokenSource == null ||
                this.Stopped == null || this.Stopped.IsCompleted)
            {
                this._stoppedTokenSource = new CancellationTokenSource();
                this.Stopped = this._stoppedTokenSource.Token.WhenCanceled();
            }
        }

        #endregion

        //----------------------------------------------------------------------

        #region Execution Manager Properties

        /// <summary>
        /// Gets the controller reference.
        /// </summary>
        [DataMember]
        public virtual IController Controller { get; set; }
        /// <summary>
        /// Gets whether the error visualization dialog is silenced.
        /// </summary>
        public bool IsSilent { get; protected internal set; }

        /// <summary>
        /// Never initialized here, so this is null until a caller or subclass assigns a list.
        /// Readers must allow for null.
        /// </summary>
        private List<IDiagnosis> _diagnoses;
        /// <summary>
        /// A list of diagnoses of issues that were encountered during execution
        /// of a procedure.
        /// </summary>
        public List<IDiagnosis> Diagnoses
        {
            get { return this._diagnoses; }
            set { this._diagnoses = value; }
        }

        /// <summary>
        /// A task that will be completed when execution completes.
        /// </summary>
        public Task Completed { get; private set; }
        /// <summary>
        /// A task that will be completed when execution is stopped.
        /// </summary>
        public Task Stopped { get; private set; }

        #endregion

        //----------------------------------------------------------------------

        #region IDisposable

        /// <summary>
        /// Whether this instance is in the process of being disposed.
        /// </summary>
        protected bool IsBeingDisposed = false;
        /// <summary>
        /// Dispose of resources.
        /// </summary>
        public virtual void Dispose()
        {
            // The flag is set before the work so a Dispose reached again through StopExecution or
            // a handler returns at once. It is never reset, so an instance disposes only once.
            if (!this.IsBeingDisposed)
            {
                this.IsBeingDisposed = true;
                this.Dispose(disposeManagedResources: true);
            }
        }

        /// <summary>
        /// Dispose of resources.
        /// </summary>
        /// <param name="disposeManagedResources">
        /// Supply true to dispose managed resources.
        /// </param>
        protected virtual void Dispose(bool disposeManagedResources)
        {
            // StopExecution runs while handlers are still attached, so a stop notification can
            // still reach subscribers. The handlers are cleared only afterwards.
            if (disposeManagedResources)
            {
                // free managed resources
                this.StopExecution();

                // Clearing the controller and every event lets subscribers and the controller be
                // collected even if this instance stays referenced. Raising an event after this
                // reaches no one.
                this.Controller = null;
                this.TimeRatioChanged = null;
                this.LoopModeChanged = null;
                this.ExecutionStarted = null;
                this.ExecutionProgressed = null;
                this.ExecutionStopped = null;
                this.ExecutionCompleted = null;
                this.ExecutionReset = null;
            }
        }
        #endregion
    }
}
