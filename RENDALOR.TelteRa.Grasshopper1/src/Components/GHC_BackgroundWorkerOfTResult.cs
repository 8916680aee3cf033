using RENDALOR.Alerts;
using RENDALOR.Runtime;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Grasshopper.Kernel;
using GH_IO.Serialization;
using System.Threading.Tasks;
using System.Threading;
using Grasshopper.Kernel.Special;

namespace RENDALOR.TelteRa.Grasshopper1.Components
{
    /// <summary>
    /// Represents a <see cref="GH_BaseWorkerComponent{TResult}"/> that runs in the background.
    /// <para>
    /// Updates are asynchronous and results are pushed back in the Grasshopper one.
    /// </para>
    /// </summary>
    /// <typeparam name="TResult">The type of the result.</typeparam>
    public abstract class GHC_BackgroundWorker<TResult> : GHC_BackgroundWorker
        where TResult : class
    {
        /// <summary>
        /// <see langword="true"/> if the inputs changed while the <see cref="GH_BaseWorkerComponent{TResult}"/> is not awaiting; otherwise, <see langword="false"/>.
        /// </summary>
        protected bool _inputsChangedWithoutRunning;

        /// <summary>
        /// <see langword="true"/> if the component is notifying a completion; otherwise, <see langword="false"/>.
        /// </summary>
        private bool _isNotifyingCompletion;

        /// <summary>
        /// <see langword="true"/> if the component is notifying a cancellation; otherwise, <see langword="false"/>.
        /// </summary>
        private bool _isNotifyingCancellation;

        /// <summary>
        /// <see langword="true"/> if the component is notifying a failure; otherwise, <see langword="false"/>.
        /// </summary>
        private bool _isNotifyingFailure;

        /// <summary>
        /// <see langword="true"/> if the component failed its execution.
        /// </summary>
        private bool _justFailed;

        /// <summary>
        /// <see langword="true"/> if the component worker was last time it resumed by reaching cancellation.
        /// </summary>
        private bool _wasCanceledBeforePause;

        /// <summary>
        /// <see langword="true"/> if the component is deserializing; otherwise, <see langword="false"/>.
        /// </summary>
        private bool _isDeserializing;

        /// <summary>
        /// Initializes a new instance of the <see cref="GHC_BackgroundWorker{TResult}"/> class.
        /// </summary>
        /// <param name="isSingleJobWorker"><see langword="true"/> if the component can only run with a single set of inputs; otherwise, <see langword="false"/>.</param>
        /// <param name="signature">The component description.</param>
        /// <param name="exposure">The component exposure.</param>
        /// <param name="icon">The component icon.</param>
        /// <param name="isObsolete"><see langword="true"/> if the component is obsolete; otherwise, <see langword="false"/>.</param>
        protected GHC_BackgroundWorker(bool isSingleJobWorker, GH_InstanceDescription signature, GH_Exposure exposure, Bitmap icon, bool isObsolete = false)
            : base(signature, exposure, icon, isObsolete)
        {
            IsSingleJobWorker = isSingleJobWorker;
            Functions = new Dictionary<int, Func<TResult>>();
            Tasks = new List<Task<TResult>>();
            // Detaching before attaching keeps OnComponentChanged subscribed exactly once, so it
            // never fires twice per change event.
            base.ObjectChanged -= OnComponentChanged;
            base.ObjectChanged += OnComponentChanged;
        }

        /// <summary>
        /// Gets or sets a value defining how much the worker progressed to its completion state in a range from 0 to 1, or <see cref="double.NaN"/> if the progression is unknown.
        /// </summary>
        protected abstract double NormalizedProgress { get; set; }

        /// <summary>
        /// Gets a value indicating whether the component can be run in the background.
        /// </summary>
        protected internal override bool CanRunInBackground { get; protected set; } = true;

        /// <summary>
        /// Gets a value defining the index of the Grasshopper input that enables the <see cref="Worker"/> if <see cref="RunInBackground"/> is <see langword="true"/>. A negative number indicates that the computation cannot be disabled, forcing its execution when in background mode.
        /// </summary>
        protected abstract int WorkEnablingInputIndex { get; }

        /// <summary>
        /// Sets the component outputs from a result.
        /// </summary>
        /// <param name="io">A wrapper for accessing the input and output streams of the component.</param>
        /// <param name="result">The result to output.</param>
        protected abstract void SetOutputs(IGH_DataAccess io, TResult result);

        /// <summary>
        /// Creates the work <see cref="Task{TResult}"/> for a set of arguments.
        /// </summary>
        /// <param name="arguments">The arguments inputs.</param>
        /// <returns>The created task.</returns>
        protected abstract Task<TResult> CreateTask(List<object> arguments);

        /// <summary>
        /// Creates the work function for a set of arguments.
        /// </summary>
        /// <param name="arguments">The arguments inputs.</param>
        /// <returns>The created function.</returns>
        protected abstract Func<TResult> CreateFunction(List<object> arguments);

        /// <summary>
        /// Reinitializes the job state of the component.
        /// </summary>
        protected abstract void ReinitializeJob();

        /// <summary>
        /// Gets a value indicating whether the component is allowed to run as a parallel background task.
        /// </summary>
        private bool _runInBackground = true;
        protected internal override bool RunInBackground
        {
            get
            {
                return CanRunInBackground && _runInBackground;
            }

            protected set
            {
                // A previously enabled background run is cancelled before the flag changes, so a
                // task started in the old mode cannot keep writing results after the switch.
                if (_runInBackground)
                    Cancel(false);

                _runInBackground = value;

                // The stored flag is forced to false when the component cannot run in the
                // background, so the getter and the stored value agree.
                if (!CanRunInBackground)
                    _runInBackground = false;

                // While deserializing, the worker state is left untouched; it is also left alone
                // when switching to synchronous mode, because Work clears it on the next solve.
                if (!_runInBackground || _isDeserializing)
                    return;

                ClearWorker();
            }                
        }

        /// <summary>
        /// Gets the collection containing all the component instance results related to iterations.
        /// </summary>
        protected List<TResult> Results { get; set; } = new List<TResult>();

        /// <summary>
        /// Gets or sets a value representing the measured processor time.
        /// </summary>
        private TimeSpan _asyncProfiledSpan = TimeSpan.Zero;

        /// <summary>
        /// Gets the processor time actively used by this component.
        /// </summary>
        public override TimeSpan ProcessorTime
        {
            get
            {
                TimeSpan profiledSpan = ProfiledSpan + _asyncProfiledSpan;

                // Parameter time is added on top of the component's own span and the measured
                // asynchronous span, so the total covers input collection, output publishing and
                // background work.
                foreach (IGH_ActiveObject inputParameter in Params.Input)
                {
                    profiledSpan += inputParameter.ProcessorTime;
                }

                foreach (IGH_ActiveObject inputParameter in Params.Output)
                {
                    profiledSpan += inputParameter.ProcessorTime;
                }

                return profiledSpan;
            }
        }

        /// <summary>
        /// Gets or sets the worker task array.
        /// </summary>
        protected Task<TResult[]> Worker { get; set; }

        /// <summary>
        /// Gets or sets the worker mode.
        /// </summary>
        protected GHC_BackgroundWorker.WorkerMode Mode { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the the computation can be run normally or is disabled.
        /// </summary>
        protected bool IsWorkEnabled { get; set; }

        /// <summary>
        /// Gets a value indicating whether a <see cref="GH_BooleanToggle"/> is required to disable the computation.
        /// </summary>
        protected bool RequiresWorkEnablingInput
        {
            get
            {
                return WorkEnablingInputIndex > -1;
            }
        }

        /// <summary>
        /// Gets the cancellation token used by the <see cref="System.Threading.Tasks.Task"/> to control its execution.
        /// </summary>
        protected virtual CancellationTokenSource CancellationTokenSource { get; set; }

        /// <summary>
        /// The collection holding the work functions by iteration index.
        /// </summary>
        protected Dictionary<int, Func<TResult>> Functions { get; }

        /// <summary>
        /// The collection holding the work <see cref="System.Threading.Tasks.Task{TResult}"/> by iteration index.
        /// </summary>
        protected List<Task<TResult>> Tasks { get; }

        /// <summary>
        /// Gets or sets a value indicating whether the worker is resuming.
        /// </summary>
        protected bool IsResuming { get; set; }

        /// <summary>
        /// Performs several preliminary tasks to check wether the component can start its execution synchronously or in the background.
        /// </summary>
        /// <param name="io">A wrapper for accessing the input and output streams of the component.</param>
        protected override void JobInitialization(IGH_DataAccess io)
        {
            base.JobInitialization(io);
            // A single-job worker rejects any iteration past index 0, so a component with one set
            // of inputs never builds more than one job.
            if (IsSingleJobWorker && io.Iteration > 0)
                throw new InvalidOperationException("This component can only run with a single set of inputs.");
        }

        /// <summary>
        /// This method is called repeatedly on each scheduled solver execution. 
        /// <para>
        /// <see cref="GH_Component.DoWork"/> first tests if the solution is aborted or 
        /// if any inputs are invalid, and records a warning if such is the case.
        /// Solving then continues by attempting to grab all the input values first.
        /// </para>
        /// <para>
        /// When all values are successfully gathered into a carrier object of the 
        /// correct object type the component can start its actual calculations.
        /// </para>
        /// </summary>
        /// <param name="io">A wrapper for accessing the input and output streams of the component.</param>
        protected override void Work(IGH_DataAccess io, out List<IAlertEmitter> alerts)
        {
            alerts = null;

            // After a failure with no exception attached, stale jobs are dropped once, so the next
            // solve rebuilds them from fresh inputs instead of rerunning the failed ones.
            if (_justFailed)
            {
                _justFailed = false;
                ClearJobs();
            }

            // With the work toggle off, the component publishes whatever result it last held for
            // this iteration, or the default value when it has none.
            if (CanRunInBackground && !IsWorkEnabled)
            {
                // We're disabled, pause any running worker and spit out
                if (Worker != null && !Worker.IsCompleted && !Worker.IsCanceled && !Worker.IsFaulted)
                    Pause();

                // The count test guards the index: with 2 stored results, iteration 2 or higher
                // gets the default value instead of an out-of-range read.
                SetOutputs(io, Results?.Count > io.Iteration ? Results[io.Iteration] : default(TResult));
                return;
            }

            bool inputsChanged = InputsChanged;

            if (CanRunInBackground)
            {
                // A missing, cancelled or faulted worker counts as changed input, so the job is
                // always rebuilt even if Grasshopper reports no change.
                if (Worker == null || Worker.IsCanceled || Worker.IsFaulted)
                {
                    inputsChanged = true;
                }
                else if (!Worker.IsCompleted && !inputsChanged)
                {
                    // If we're still calculating, spit out
                    SetOutputs(io, Results?.Count > io.Iteration ? Results[io.Iteration] : default(TResult));
                    // While the worker is still running and no input changed, the solve returns
                    // early, so no job is rebuilt and the running tasks are not cancelled.
                    return;
                }
            }

            // If no input changed, spit out the previous calculation
            if (!inputsChanged)
            {
                SetOutputs(io, Results?.Count > io.Iteration ? Results[io.Iteration] : default(TResult));
                return;
            }

            // Inputs have changed, prepare for a full recomputation
            Cancel(false);
            // Cancellation comes first, then ClearWorker swaps in a new token source, so the old
            // tasks observe the cancelled token and the new job starts with a fresh one.
            ClearWorker();

            // Run in background or sync
            if (RunInBackground)
            {
                // In background mode only the job is queued here; AfterWork starts it after the
                // solution, once every iteration has been queued.
                AddJob(InputData[io.Iteration].Select(kv => kv.Value).ToList(), io.Iteration);

                int? resultsCount = Results?.Count;
                // The stale result for this iteration is replaced by the default value, so outputs
                // stay empty until the new run completes.
                if (resultsCount > io.Iteration)
                    Results[io.Iteration] = default(TResult);
            }
            else
            {
                // Synchronous solving always uses functions, since Tasks cannot run inline (see
                // the exception below).
                Mode = GHC_BackgroundWorker.WorkerMode.RunParallelFunctions;

                AddJob(InputData[io.Iteration].Select(kv => kv.Value).ToList(), io.Iteration);

                // Results is padded up to this iteration, so the added result lines up with
                // io.Iteration.
                while (Results.Count < io.Iteration)
                    Results.Add(default(TResult));

                TResult result = default(TResult);

                // The lookup uses the component's Iteration property, while the job was stored
                // under io.Iteration; the two must match for the function to be found.
                if ((!CanRunInBackground || Mode == GHC_BackgroundWorker.WorkerMode.RunParallelFunctions) && Functions.ContainsKey(Iteration))
                {
                    Func<TResult> func = Functions[Iteration];

                    try
                    {
                        if (func != null)
                            result = func.Invoke();
                    }
                    catch (Exception)
                    {
                        // The failure message is set before rethrowing, so the component shows
                        // "Failed" while Grasshopper still receives the exception.
                        NotifyFailure();

                        throw;
                    }
                }
                else if (Mode == GHC_BackgroundWorker.WorkerMode.RunParallelTasks && Tasks.Count > Iteration)
                {
                    throw new NotImplementedException("Tasks cannot run synchronously.");
                }

                Results.Add(result);
            }

            SetOutputs(io, Results?.Count > io.Iteration ? Results[io.Iteration] : default(TResult));
        }

        /// <summary>
        /// The component post-computation callback.
        /// </summary>
        protected override void AfterWork()
        {
            base.AfterWork();

            // The flag is OR-accumulated, so a change seen during a paused or disabled solve is
            // not lost and triggers a run once work resumes.
            _inputsChangedWithoutRunning |= InputsChanged;

            if (!IsWorkEnabled)
                return;

            if (!RunInBackground)
                return;

            // The test is "!= false", so a missing token source or one that has already been
            // cancelled blocks a new start; only a live, uncancelled source lets the jobs run.
            if (CancellationTokenSource?.IsCancellationRequested != false)
                return;

            // With no pending input change and a worker that is neither cancelled nor faulted,
            // nothing is restarted, so repeated solves do not relaunch finished work.
            if (!_inputsChangedWithoutRunning && Worker != null && !Worker.IsCanceled && !Worker.IsFaulted)
                return;

            // The call is not awaited; it runs up to its first await and then returns, so the
            // completion handlers run later through the continuation.
            RunBackgroundJobs();

            if (Worker?.Status == TaskStatus.Running)
                Notify("Running...");
        }

        /// <summary>
        /// Represents the catch-all method for cleaning job menu items when the "Background Work Mode" changes.
        /// </summary>
        private void CleanJobQueue()
        {
            int lastIndex = default;

            if (Mode == GHC_BackgroundWorker.WorkerMode.RunParallelFunctions)
            {
                // This assumes function keys run contiguously from 0, so Count - 1 is the highest
                // key. For example, 5 functions with 3 iterations removes keys 4 and 3.
                lastIndex = Functions.Count - 1;
                if (lastIndex > Iterations - 1)
                {
                    for (int i = Functions.Count - 1; i > Iterations - 1; i--)
                    {
                        Functions.Remove(lastIndex);
                        lastIndex--;
                    }
                }
                // If removal still leaves more functions than iterations (keys not contiguous),
                // the whole queue is dropped instead of keeping mismatched entries.
                if (Functions.Count > Iterations) Functions.Clear();
            }
            else if (Mode == GHC_BackgroundWorker.WorkerMode.RunParallelTasks)
            {
                // Tasks past the current iteration count are cut off. For example, 5 tasks with 3
                // iterations removes the 2 at indexes 3 and 4.
                if (Tasks.Count > Iterations) Tasks.RemoveRange(Iterations, Tasks.Count - Iterations);
                if (Tasks.Count > Iterations) Tasks.Clear();
            }

            _asyncProfiledSpan = TimeSpan.Zero;
        }

        /// <summary>
        /// Represents the method for cleaning jobs.
        /// </summary>
        private void ClearJobs()
        {
            Tasks.Clear();
            Functions.Clear();
        }

        /// <summary>
        /// Represents the method for cleaning work <see cref="System.Threading.Tasks.Task"/>.
        /// </summary>
        protected virtual void ClearWorker()
        {
            // A new list is assigned rather than clearing the old one, so a caller still holding
            // the previous list is not changed under it.
            Results = new List<TResult>();
            Worker = null;
            _asyncProfiledSpan = TimeSpan.Zero;
            ResetCancellationTokenSource();
        }

        /// <summary>
        /// Represents the catch-all method for adding jobs to their respective queues.
        /// </summary>
        /// <param name="arguments">The arguments inputs.</param>
        /// <param name="iteration">The index in the iterating sequence.</param>
        protected virtual void AddJob(List<object> arguments, int iteration)
        {
            if (Mode == GHC_BackgroundWorker.WorkerMode.RunParallelTasks)
            {
                Task<TResult> task = CreateTask(arguments);

                // Tasks are indexed by iteration and must be added in order. Skipping an index
                // (Count less than iteration) is treated as corruption.
                if (Tasks.Count == iteration)
                    Tasks.Add(task);
                else if (Tasks.Count > iteration)
                    Tasks[iteration] = task;
                else
                    throw new InvalidOperationException("Job creation failed: the task collection is corrupted");

                return;
            }

            if (Mode == GHC_BackgroundWorker.WorkerMode.RunParallelFunctions)
                Functions[iteration] = CreateFunction(arguments);
        }

        /// <summary>
        /// Handles the preparation of computation functions when the job is running in parallel.
        /// </summary>
        /// <returns>The initialized start function.</returns>
        protected virtual Task<TResult[]> InitializeFunctions()
        {
            // The array is sized by the function count and indexed by key, so keys must fall
            // between 0 and Count - 1 or the write goes out of range.
            TResult[] results = new TResult[Functions.Count];

            // The token is read now and again inside each action; if ResetCancellationTokenSource
            // runs in between, the two can refer to different sources.
            ParallelOptions parallelOptions = new ParallelOptions() { MaxDegreeOfParallelism = DefaultSettings.Current.ParallelOptions.MaxDegreeOfParallelism, CancellationToken = CancellationTokenSource.Token };

            return Task<TResult[]>.Factory.StartNew(() =>
            {
                Parallel.Invoke(parallelOptions, Functions.Select(function => new Action(() =>
                {
                    CancellationToken cancellationToken = CancellationTokenSource.Token;

                    // Each function checks the token before it starts, so a cancellation requested
                    // mid-run stops functions not yet begun, while running ones finish.
                    cancellationToken.ThrowIfCancellationRequested();

                    results[function.Key] = function.Value();

                })).ToArray());

                return results;
            }, CancellationTokenSource.Token);
        }

        /// <summary>
        /// Handles the preparation of computation functions when the job is running in parallel.
        /// </summary>
        /// <returns>The initialized start function.</returns>
        protected virtual Task<TResult[]> InitializeTasks()
        {

            foreach (Task<TResult> task in Tasks)
            {
                // Tasks from CreateTask must be cold (not started); Start throws on a task that is
                // already running.
                task.Start();
            }

            // WhenAll surfaces a failure or cancellation from any single task as the outcome of
            // the whole worker.
            return Task.WhenAll(Tasks);
        }

        /// <summary>
        /// Handles the preparation of a background job during the post-computation process.
        /// </summary>
        /// <returns>A task indicating the completion of this method.</returns>
        protected virtual async Task RunBackgroundJobs()
        {
            // Messages from the previous run are cleared before the new worker starts, so old
            // remarks do not stay next to new results.
            ClearRuntimeMessages();

            // The queues are trimmed before the worker is created, so the worker only runs the
            // remaining jobs.
            CleanJobQueue();

            if (Functions.Count > 0)
                Worker = InitializeFunctions();
            else if (Tasks.Count > 0)
                Worker = InitializeTasks();

            if (Worker == null)
                return;

            Stopwatch timer = Stopwatch.StartNew();
            TResult[] results; 
            try
            {
                results = await Worker;
                timer.Stop();
                _asyncProfiledSpan = timer.Elapsed;
                OnCompletion(results);
                // The pending-change flag is reset only after success, so after a cancellation or
                // failure AfterWork will start the jobs again.
                _inputsChangedWithoutRunning = false;
            }
            catch (Exception)
            {
                timer.Stop();
                _asyncProfiledSpan = timer.Elapsed;

                // A token cancellation shows up through Parallel.Invoke as an exception, so the
                // token is checked as well as the task status to tell cancellation from failure.
                bool isCanceled = (Worker?.IsCanceled ?? false) || CancellationTokenSource.Token.IsCancellationRequested;

                if (isCanceled)
                    OnCancellation(Worker);
                else
                    OnFailure(Worker);
            }

            timer = null; 
        }

        /// <summary>
        /// Represents the catch-all method for performing actions when computation completes.
        /// </summary>
        /// <param name="results"><see cref="Task{TResult}"/> results.</param>
        protected virtual void OnCompletion(TResult[] results)
        {
            // The re-entrancy guard matters because Recompute(0) triggers a new solve that can
            // reach this method again before it returns.
            if (_isNotifyingCompletion)
                return;

            try
            {
                _isNotifyingCompletion = true;

                Results = results.ToList();
                NotifyCompletion();
                // The recompute makes Work run again and publish the new Results through its "no
                // inputs changed" path.
                Recompute(0);
            }
            finally
            {
                _isNotifyingCompletion = false;
            }
        }

        /// <summary>
        /// Represents the catch-all method for performing actions when cancellation cancels the computation.
        /// For non-canceling cancellations, consider overriding this method.
        /// </summary>
        /// <param name="task">The current task.</param>
        protected virtual void OnCancellation(Task task)
        {
            if (_isNotifyingCancellation)
                return;
            // A task that ran to completion is not reported as cancelled, even if the token was
            // cancelled after it finished.
            if (task.Status == TaskStatus.RanToCompletion) return;
            try
            {
                _isNotifyingCancellation = true;

                AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "The component task was canceled.");
                NotifyCancellation();
            }
            finally
            {
                _isNotifyingCancellation = false;
            }
        }

        /// <summary>
        /// Represents the exception handler method.
        /// </summary>
        /// <param name="task">The current task.</param>
        protected virtual void OnFailure(Task task)
        {
            if (_isNotifyingFailure)
                return;

            try
            {
                _isNotifyingFailure = true;

                // Without an attached exception only the "Failed" message is set, and the jobs are
                // cleared on the next Work; with one, its message is added instead.
                if (task?.Exception == null)
                {
                    _justFailed = true;
                    NotifyFailure();
                }
                else
                {
                    AddExceptionMessage(task.Exception);
                }
            }
            finally
            {
                _isNotifyingFailure = false;
            }
        }

        /// <summary>
        /// Pauses the component instance and set it in offline mode.
        /// </summary>
        protected virtual void Pause()
        {
            if (!RunInBackground)
                return;

            // A run still going is cancelled and recorded, so Resume restarts only a run that this
            // pause stopped.
            _wasCanceledBeforePause = !CancellationTokenSource.IsCancellationRequested && !(Worker?.IsCompleted ?? false);

            if (_wasCanceledBeforePause)
                Cancel(false);

            double progress = NormalizedProgress;
            // The format gives two digits on each side of the point: a progress of 0.4567 shows as
            // " (45.67%)". An unknown (NaN) progress shows nothing.
            string progressString = double.IsNaN(progress) ? "" : string.Format(" ({0:00.00}%)", progress * 100.0);

            string completionString = Worker?.IsCompleted ?? false ? "Complete" : progressString;

            Message = "Paused ..." + completionString;
        }

        /// <summary>
        /// Reinitializes the inpus and resumes computation after a forced pause.
        /// </summary>
        protected virtual void Resume()
        {
            if (!RunInBackground || !_wasCanceledBeforePause)
                return;

            // Resuming rebuilds the job state without expiring or notifying; the new run starts on
            // the next solve.
            IsResuming = true;
            // Reinits inputs results
            ReinitializeJobs(false, false);
        }

        /// <summary>
        /// Cancels the current computation.
        /// </summary>
        /// <param name="notify"><see langword="true"/> spits a message informing that the tasks were canceled; otherwise, <see langword="false"/>.</param>
        protected virtual async void Cancel(bool notify)
        {
            CancellationTokenSource?.Cancel();

            // Cancel is async void, so callers continue right after the token is cancelled; the
            // short delay and the notification happen later, on a thread-pool thread.
            await Task.Delay(30).ConfigureAwait(false);

            if (notify)
                NotifyCancellation();
        }

        /// <summary>
        /// The catch-all function for worker cancellation.
        /// </summary>
        protected override void OnEscape()
        {
            Cancel(false);
            base.OnEscape();
            // The "Canceled" message is set right away here, rather than waiting for the delayed
            // notification in Cancel.
            NotifyCancellation();
        }
        /// <summary>
        /// Resets the <see cref="System.Threading.CancellationTokenSource"/>.
        /// </summary>
        protected virtual void ResetCancellationTokenSource()
        {
            CancellationTokenSource = new CancellationTokenSource();
        }

        /// <summary>
        /// Bans the current instances on thread, and reinitializes the component. 
        /// </summary>
        /// <param name="notify"><see langword="true"/> spits a message informing that the tasks were reinitialized; otherwise, <see langword="false"/>.</param>
        /// <param name="expire"><see langword="true"/> to run a new Work iteration; otherwise, <see langword="false"/>.</param>
        public override void ReinitializeJobs(bool notify, bool expire)
        {
            // The order matters: cancel the old token, then ClearWorker replaces it, and only then
            // does the subclass reset its job state, so old tasks cannot write into the new state.
            Cancel(false);
            ClearWorker();
            ReinitializeJob();

            if (expire)
                Recompute(0);

            if (notify)
                NotifyReinitialization();
        }

        /// <summary>
        /// Sets how much progression is has accomplished towards its completion.
        /// </summary>
        protected virtual void NotifyProgress()
        {
            if (!RunInBackground)
                return;

            double progress = NormalizedProgress;

            string progressString = double.IsNaN(progress) ? "" : string.Format(" ({0:00.00}%)", progress * 100.0);

            // At or within epsilon of full progress, the running message is skipped, leaving the
            // completion message to be shown.
            if (1.0 - NormalizedProgress < Units.Absolute.Absolute.DefaultEpsilon)
                return;

            Notify("Running ..." + progressString);
        }

        /// <summary>
        /// Sets the <see cref="GH_Component"/> instance message with a 'Complete' value.
        /// </summary>
        protected virtual void NotifyCompletion()
        {
            Notify("Complete");
        }

        /// <summary>
        /// Sets the <see cref="GH_Component"/> instance message with a 'Cancel' value.
        /// </summary>
        protected virtual void NotifyCancellation()
        {
            Notify("Canceled");
        }

        /// <summary>
        /// Sets the <see cref="GH_Component"/> instance message with a 'Fail' value.
        /// </summary>
        protected virtual void NotifyFailure()
        {
            Notify("Failed");
        }

        /// <summary>
        /// Sets the <see cref="GH_Component"/> instance message with a 'Reinitialized' value.
        /// </summary>
        protected virtual void NotifyReinitialization()
        {
            Notify("Reinitialized");
        }

        /// <summary>
        /// Handles different situations that may require the computation to resume or pause.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">An <see cref="GH_ObjectChangedEventArgs"/> that contains the event data.</param>
        protected virtual void OnComponentChanged(IGH_DocumentObject sender, GH_ObjectChangedEventArgs e)
        {
            if (RunInBackground)
            {
                // In background mode only enable or disable events matter; a locked component
                // pauses and an unlocked one resumes.
                if (e.Type != GH_ObjectEventType.Enabled)
                    return;

                if (!Locked)
                {
                    Resume();
                    return;
                }

                if (Worker == null)
                    return;

                Pause();
            }
        }

        /// <summary>
        /// Handles the selection of the input that enables/disables the work in the background.
        /// </summary>
        /// <returns>A <see cref="GH_BooleanToggle"/> input that corresponds to the work enabling input parameter defined by the <see cref="WorkEnablingInputIndex"/> property.</returns>
        protected internal virtual GH_BooleanToggle GetWorkToggle()
        {
            if (RequiresWorkEnablingInput)
            {
                if (base.Params.Input.Count <= WorkEnablingInputIndex)
                    return null;

                IGH_Param param = base.Params.Input[WorkEnablingInputIndex];

                // Only a toggle wired as the single source counts; two or more sources mean the
                // input is not driven by one toggle.
                if (param.SourceCount != 1)
                    return null;

                GH_BooleanToggle toggle = param.Sources[0] as GH_BooleanToggle;

                // Only a floating (stand-alone) toggle is accepted, not a parameter embedded in
                // another component.
                if (toggle != null && toggle.Kind == GH_ParamKind.floating)
                    return toggle;
            }

            return null;
        }

        /// <summary>
        /// Handles tasks when the component gets added to a <see cref="GH_Document"/>.
        /// </summary>
        /// <param name="document">The <see cref="GH_Document"/> that the object has been added to.</param>
        public override void AddedToDocument(GH_Document document)
        {
            base.AddedToDocument(document);

            // During deserialization the saved document already holds its toggle wiring, so none
            // is created.
            if (_isDeserializing)
                return;

            if (!RequiresWorkEnablingInput)
                return;

            InstantiateWorkToggle(document);
        }

        /// <summary>
        /// Instantiates floating parameters to enable work when <see cref="RequiresWorkEnablingInput"/> is <see langword="true"/>
        /// </summary>
        protected virtual void InstantiateWorkToggle(GH_Document document = null)
        {
            if (document == null)
                document = ((RENDALOR.TelteRa.Grasshopper1.Runtime.GrasshopperSession)RENDALOR.Runtime.Session.Current).Document;

            if (document == null)
                return;

            // Instantiate a work enabling toggle
            if (base.Params.Input.Count <= WorkEnablingInputIndex)
                return;

            IGH_Param param = base.Params.Input[WorkEnablingInputIndex];

            GH_BooleanToggle workToggle = GetWorkToggle();
            if (workToggle != null)
                return;

            // Any existing source, even one that is not a toggle, blocks adding a toggle, so user
            // wiring is never replaced.
            if (param.Sources.Count >= 1)
                return;

            this.TryAddRelativeInputFloatingParameter(document, param, GHC_Base.BooleanToggleIdentity, out workToggle);
        }

        /// <summary>
        /// Handles required components cleanups.
        /// </summary>
        /// <param name="document"></param>
        /// <param name="context"></param>
        public override void DocumentContextChanged(GH_Document document, GH_DocumentContext context)
        {
            switch (context)
            {
                case GH_DocumentContext.Loaded:
                case GH_DocumentContext.Lock:
                    try
                    {
                        // Cancel is async void, so exceptions raised after its first await are not
                        // caught here; the try only covers the synchronous start.
                        Cancel(false);
                    }
                    catch (Exception)
                    {

                    }

                    break;             
                case GH_DocumentContext.Unloaded:
                    GH_BooleanToggle workToggle = GetWorkToggle();
                    if (workToggle != null)
                    {
                        // When the document unloads, the toggle is switched off so reopening it
                        // does not start the work right away.
                        workToggle.Value = false;

                        workToggle.ExpireSolution(false);

                        ResetCancellationTokenSource();
                    }
                    break;
                default:
                    break;
            }

            base.DocumentContextChanged(document, context);
        }

        /// <summary>
        /// Handles the component removal from a <see cref="GH_Document"/>.
        /// </summary>
        /// <param name="document">The <see cref="GH_Document"/> that the object has been removed from.</param>
        public override void RemovedFromDocument(GH_Document document)
        {
            try
            {
                Cancel(false);
            }
            finally
            {
                base.RemovedFromDocument(document);
            }
        }

        /// <summary>
        /// Appends any additional <see cref="GH_Component"/> top-level contextmenu items.
        /// </summary>
        /// <param name="menu">The <see cref="ToolStripDropDown"/> to modify.</param>
        public override void AppendAdditionalMenuItems(ToolStripDropDown menu)
        {
            base.AppendAdditionalMenuItems(menu);

            // Return if not allowed to run in background mode
            if (!CanRunInBackground)
            {
                // Then top level menu items
                GH_DocumentObject.Menu_AppendSeparator(menu);
                menu.Items.Add(new ToolStripMenuItem("Reinitialize", null, (sender, e) => ReinitializeJobs(true, true)));
                return;
            }

            // Run in background top level menu item
            GH_DocumentObject.Menu_AppendItem(menu, "Run in the background", (s, e) =>
                {
                    RunInBackground = !RunInBackground;

                    Recompute(0);

                }, null, true, RunInBackground);


            // Reinitalize/Abort inputs top level menu items
            GH_DocumentObject.Menu_AppendSeparator(menu);


            if (Worker != null)
            {
                menu.Items.Add(new ToolStripMenuItem("Reinitialize", null, (sender, e) => ReinitializeJobs(true, true)));

                if (!Worker.IsCompleted && !Worker.IsCanceled)
                {
                    menu.Items.Add(new ToolStripMenuItem("Abort", null, (sender, e) => Cancel(true)));
                }
            }

            if (!RunInBackground)
                return;

            ToolStripMenuItem modeMenuItem = new ToolStripMenuItem("Background Work Mode");


            ToolStripMenuItem parallelFunctionMode = new ToolStripMenuItem("Parallel Functions", null, (sender, args) =>
            {
                Mode = GHC_BackgroundWorker.WorkerMode.RunParallelFunctions;

                Recompute(0);
            })
            {
                Enabled = true,
                Checked = (Mode == GHC_BackgroundWorker.WorkerMode.RunParallelFunctions),
                Name = "Parallel Functions",
                ToolTipText = "The worker will execute parallel functions in the background.",
                Visible = true
            };
            modeMenuItem.DropDownItems.Add(parallelFunctionMode);

            ToolStripMenuItem parallelTaskMode = new ToolStripMenuItem("Parallel Tasks", null, (sender, args) =>
            {
                Mode = GHC_BackgroundWorker.WorkerMode.RunParallelTasks;

                Recompute(0);
            })
            {
                Enabled = true,
                Checked = Mode == GHC_BackgroundWorker.WorkerMode.RunParallelTasks,
                Name = "Parallel Tasks",
                ToolTipText = "The worker will execute parallel tasks in the background.",
                Visible = true
            };
            modeMenuItem.DropDownItems.Add(parallelTaskMode);


            // Work mode top level menu item
            if (Worker == null)
            {
                // Then top level menu items

                GH_DocumentObject.Menu_AppendSeparator(menu);
                menu.Items.Add(new ToolStripMenuItem("Reinitialize", null, (sender, e) => ReinitializeJobs(true, true)));
            }
        }
        /// <summary>
        /// Serializes this instance into the specified <see cref="GH_IWriter"/>.
        /// </summary>
        /// <param name="writer">An instance of a binary writer.</param>
        public override bool Write(GH_IWriter writer)
        {
            // The mode
            writer.SetInt32("Mode", (int)Mode);
            writer.SetBoolean("RunInBackground", RunInBackground);

            return base.Write(writer);
        }
        /// <summary>
        /// Deserializes this instance from the specified <see cref="GH_IReader"/>.
        /// </summary>
        /// <param name="reader">An instance of a binary reader.</param>
        public override bool Read(GH_IReader reader)
        {
            try
            {
                _isDeserializing = true;

                int currentMode = -1;

                // Only non-negative integers that parse as a WorkerMode are taken; anything else
                // keeps the current Mode.
                if (reader.TryGetInt32("Mode", ref currentMode) && currentMode > -1
                    && Enum.TryParse(currentMode.ToString(), out GHC_BackgroundWorker.WorkerMode mode))
                {
                    Mode = mode;
                }

                bool runInBackground = true;
                if (!reader.TryGetBoolean("RunInBackground", ref runInBackground))
                    runInBackground = true;
                // Documents without the key default to background mode. The setter sees the
                // deserializing flag and skips clearing the worker.
                RunInBackground = runInBackground;


                return base.Read(reader);
            }
            finally
            {
                _isDeserializing = false;
            }
        }

        /// <summary>
        /// Releases resources and dispose internal references.
        /// </summary>
        public override void Dispose()
        {
            CancellationTokenSource?.Dispose();
            // The handler is detached so the disposed instance no longer reacts to object changes.
            base.ObjectChanged -= OnComponentChanged;
            base.Dispose();
        }
    }
}
