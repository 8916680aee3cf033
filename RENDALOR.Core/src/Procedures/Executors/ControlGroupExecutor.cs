/*
 * Runs all controllers of a control group as one execution: their executors are started, stopped,
 * reset and stepped together, and the shared session communication graph is managed alongside
 * them. UpdateControlGroup fills three caches: the controllers, those controllers' procedure
 * executors, and every procedure those executors hold. It also subscribes to each controller's
 * ExecutionProgressed event and to observable procedure lists so the caches stay current. Progress
 * events from non-silent controllers pass through a gate built on two per-controller flag maps, so
 * the group reports progress once per round rather than once per controller. Loop, TimeRatio and
 * UseRealTime are pushed to every cached procedure executor. Stepping works out a step size with
 * the MultiProcedureExecutionHelpers methods and drives every procedure executor to the target
 * time, with the _isStepping flag guarding against reentry.
 */
using RENDALOR.Alerts;
using RENDALOR.Control;
using RENDALOR.Control.Subsystems;
using RENDALOR.Control.Subsystems.Execution;
using RENDALOR.Procedures.Actions;
using RENDALOR.Resources;
using RENDALOR.Units.Time;
using RENDALOR.Utilities;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Threading;
using static RENDALOR.Procedures.Executors.MultiProcedureExecutionHelpers;

namespace RENDALOR.Procedures.Executors
{
    public class ControlGroupExecutor : ExecutionManagerBase, IProcedureExecutionManager
    {
        public ProcedureVisitState ExecutionState { get; protected set; } = ProcedureVisitState.Stopped;

        protected ControlGroup ControlGroup { get; set; }

        internal IEnumerable<Controller> Controllers => _controllers;

        public IReadOnlyCollection<Procedure> Procedures => _procedures;

        private IReadOnlyCollection<IProcedureExecutingSubsystem> ProcedureExecutors => _procedureExecutors;

        /// <summary>
        /// Maps each controller identity to whether that controller was executing when last seen.
        /// Only entries holding true are waited on by the progress gate.
        /// </summary>
        private ConcurrentDictionary<Identifier, bool> _awaitedExecutionSteps { get; } = new ConcurrentDictionary<Identifier, bool>();

        /// <summary>
        /// Maps each controller identity to whether it has reported progress while still executing
        /// in the current round; OnExecutionProgressed sets every value back to false.
        /// </summary>
        private ConcurrentDictionary<Identifier, bool> _caughtExecutionSteps { get; } = new ConcurrentDictionary<Identifier, bool>();

        protected HashSet<Controller> _controllers = new HashSet<Controller>();

        private HashSet<Procedure> _procedures = new HashSet<Procedure>();

        private HashSet<IProcedureExecutingSubsystem> _procedureExecutors = new HashSet<IProcedureExecutingSubsystem>();

        private bool _loop = false;

        /// <summary>
        /// Reentry guard for Step and StepTo: while it is set, both return true at once. Each of
        /// them clears it in a finally block.
        /// </summary>
        protected bool _isStepping;

        public ControlGroupExecutor(ControlGroup controlGroup)
        {
            UpdateControlGroup(controlGroup);
        }

        /// <summary>
        /// Setting Loop pushes the value to every cached procedure executor; executors subscribed
        /// later receive it in SubscribeToControllers.
        /// </summary>
        public bool Loop
        {
            get { return _loop; }
            set
            {
                _loop = value;
                foreach (IProcedureExecutingSubsystem executor in ProcedureExecutors)
                {
                    executor.Loop = _loop;
                }
                if (!IsSilent) NotifyLoopModeChanged();
            }
        }

        public override bool IsExecuting => ExecutionState == ProcedureVisitState.Running;

        public override bool IsExecutionComplete => ExecutionState == ProcedureVisitState.Complete;

        private double _timeRatio = 1;
        public double TimeRatio
        {
            get { return _timeRatio; }
            set
            {
                _timeRatio = value;
                foreach (IProcedureExecutingSubsystem executor in ProcedureExecutors)
                {
                    executor.TimeRatio = _timeRatio;
                }
                if (!IsSilent) NotifyTimeRatioChanged();
            }
        }

        private bool _useRealTime = true;
        /// <summary>
        /// Like TimeRatio it is pushed to each procedure executor, but changing it raises no
        /// notification.
        /// </summary>
        public virtual bool UseRealTime
        {
            get { return _useRealTime; }
            set
            {
                _useRealTime = value;
                foreach (IProcedureExecutingSubsystem executor in ProcedureExecutors)
                {
                    executor.UseRealTime = _useRealTime;
                }
            }
        }

        /// <summary>
        /// The furthest visit time among all procedures. For example, procedures at 3 s and 5 s
        /// give 5 s, and an empty procedure set gives 0.
        /// </summary>
        public s ExecutionTime => Procedures?.Count > 0 ? Procedures.Max(p => p.Executor.CurrentVisitTime) : 0;

        public Time StartTime { get; set; }

        public Time EndTime { get; set; }

        /// <summary>
        /// A null group only clears ControlGroup and leaves every cache as it was. Otherwise the
        /// old controllers must be unsubscribed while _controllers still holds them, before the
        /// caches are cleared and rebuilt from the new set.
        /// </summary>
        internal void UpdateControlGroup(ControlGroup controlGroup)
        {
            ControlGroup = controlGroup;
            if (controlGroup != null)
            {
                // Copies the group's controllers into a new set, so later changes to the group's
                // own collection do not alter the cached set.
                var subscribedControllers = new HashSet<Controller>(controlGroup.Controllers);
                UnsubscribeFromControllers(_controllers);
                _procedures.Clear();
                _procedureExecutors.Clear();
                _controllers.Clear();
                _controllers = subscribedControllers;
                SubscribeToControllers(Controllers);
                ResetAwaitedControllers();
            }
        }

        /// <summary>
        /// A controller is awaited only when its executor exists and is not silent: a null executor
        /// makes the comparison null, which is not equal to false.
        /// </summary>
        protected void ResetAwaitedControllers()
        {
            _awaitedExecutionSteps.Clear();
            foreach (Controller controller in Controllers)
            {
                _awaitedExecutionSteps[controller.Identity] = controller.Executor?.IsSilent == false;
                _caughtExecutionSteps[controller.Identity] = false;
            }
        }

        private void SubscribeToControllers(IEnumerable<Controller> controllers)
        {
            if (controllers == null) return;

            foreach (Controller controller in controllers)
            {
                // Removing the handler before adding it keeps exactly one subscription per
                // executor, even if a controller is subscribed twice.
                controller.Executor.ExecutionProgressed -= OnControllerExecutionProgressed;
                controller.Executor.ExecutionProgressed += OnControllerExecutionProgressed;
                // Executors that are not procedure executors still feed the progress gate, but
                // they are neither configured nor cached.
                if (!(controller.Executor is IProcedureExecutingSubsystem procedureExecutor)) continue;
                // New procedure executors take on the group's current settings, so every executor
                // matches the group.
                procedureExecutor.TimeRatio = _timeRatio;
                procedureExecutor.Loop = _loop;
                procedureExecutor.UseRealTime = _useRealTime;
                _procedureExecutors.Add(procedureExecutor);
                foreach (Procedure procedure in procedureExecutor.Procedures)
                {
                    _procedures.Add(procedure);
                }
                // Only a MultiProcedureExecutorBase exposes an observable procedure list; watching
                // it keeps _procedures in step with procedures added or removed later.
                if (procedureExecutor is MultiProcedureExecutorBase multiExecutor)
                {
                    multiExecutor.Procedures.CollectionChanged -= OnProcedureCollectionChanged;
                    multiExecutor.Procedures.CollectionChanged += OnProcedureCollectionChanged;
                }
            }
        }

        /// <summary>
        /// Mirrors SubscribeToControllers: it detaches both handlers and removes each executor and
        /// its procedures from the caches.
        /// </summary>
        private void UnsubscribeFromControllers(IEnumerable<Controller> controllers)
        {
            if (controllers == null) return;

            foreach (Controller controller in controllers)
            {
                controller.Executor.ExecutionProgressed -= OnControllerExecutionProgressed;
                if (!(controller.Executor is IProcedureExecutingSubsystem procedureExecutor)) continue;
                foreach (Procedure procedure in procedureExecutor.Procedures)
                {
                    _procedures.Remove(procedure);
                }
                if (procedureExecutor is MultiProcedureExecutorBase multiExecutor)
                {
                    multiExecutor.Procedures.CollectionChanged -= OnProcedureCollectionChanged;
                }
                _procedureExecutors.Remove(procedureExecutor);
            }
        }

        /// <summary>
        /// Only Add and Remove actions are mirrored into _procedures; every other collection action
        /// is ignored.
        /// </summary>
        private void OnProcedureCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    if (e.NewItems != null)
                    {
                        foreach (Procedure procedure in e.NewItems.OfType<Procedure>())
                        {
                            _procedures.Add(procedure);
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    if (e.OldItems != null)
                    {
                        foreach (Procedure procedure in e.OldItems.OfType<Procedure>())
                        {
                            _procedures.Remove(procedure);
                        }
                    }
                    break;
                default:
                    return;
            }
        }

        /// <summary>
        /// Silent executors skip the gate and trigger group progress directly. For a non-silent
        /// one, the awaited flag becomes its current IsExecuting value. Its caught flag is set to
        /// true unless it has just stopped executing. Example: A and B are both executing. A
        /// reports and sets caught[A] = true, but B is still awaited and uncaught, so the method
        /// returns. When B reports, every awaited entry is caught and group progress fires.
        /// </summary>
        private void OnControllerExecutionProgressed(object sender, EventArgs e)
        {
            // The sender must implement IExecutingSubsystem; any other sender makes this cast
            // throw InvalidCastException.
            IExecutingSubsystem controllerExecutor = (IExecutingSubsystem)sender;

            if (!controllerExecutor.IsSilent)
            {
                Identifier controllerId = controllerExecutor.Controller.Identity;
                bool hadAwaitedExecutionStep = _awaitedExecutionSteps.TryGetValue(controllerId, out bool wasInProgress);
                bool isInProgress = controllerExecutor.IsExecuting;
                _awaitedExecutionSteps[controllerId] = isInProgress;
                // A controller with no entry counts as previously in progress. So its first report
                // while idle counts as finished, and one while executing does not.
                bool wasFinished = (!hadAwaitedExecutionStep || wasInProgress) && !isInProgress;
                _caughtExecutionSteps[controllerId] = !wasFinished;
                // Group progress waits until every controller still awaited has a caught flag of
                // true.
                if (!_awaitedExecutionSteps.All(s => !s.Value || (_caughtExecutionSteps.TryGetValue(s.Key, out bool caught) && caught))) return;
            }

            OnExecutionProgressed();
        }

        private void OnExecutionProgressed()
        {
            // Clears the caught flags to start a new round; keys remain, so the gate above
            // checks the flag values.
            foreach (KeyValuePair<Identifier, bool> step in _caughtExecutionSteps)
            {
                _caughtExecutionSteps[step.Key] = false;
            }
            if (!IsSilent)
            {
                NotifyProgressed();
            }
            // Completion needs every cached procedure executor to be Complete; with no executors,
            // All returns true and the group completes.
            if (!ProcedureExecutors.All(p => p.ExecutionState == ProcedureVisitState.Complete)) return;
            OnExecutionFinished();
        }

        /// <summary>
        /// ExecutionState becomes Complete even when looping; only the stop notification depends on
        /// Loop being off.
        /// </summary>
        private void OnExecutionFinished()
        {
            if (!IsSilent) NotifyCompleted();
            ExecutionState = ProcedureVisitState.Complete;
            if (!Loop)
            {
                if (!IsSilent) NotifyStopped();
            }
        }

        /// <summary>
        /// Throws when any controller's executor or its procedures are missing from the cached
        /// sets; a controller whose executor is not a procedure executor is skipped, since it is
        /// never stored in the set.
        /// </summary>
        protected void TestCacheIntegrity()
        {
            foreach (Controller controller in _controllers)
            {
                IProcedureExecutingSubsystem procedureExecutor = controller.Executor as IProcedureExecutingSubsystem;
                if (procedureExecutor == null) continue;
                if (!_procedureExecutors.Contains(procedureExecutor))
                {
                    throw new Alert(AlertTopics.Simulation, AlertLevel.Error, "Control group executor cache mismatch", $"The controller executor cache was not updated properly. Missing procedure executor: {controller.Executor}");
                }
                foreach (Procedure procedure in procedureExecutor.Procedures)
                {
                    if (!_procedures.Contains(procedure))
                    {
                        throw new Alert(AlertTopics.Simulation, AlertLevel.Error, "Control group executor cache mismatch", $"The controller executor cache was not updated properly. Missing procedure: {procedure}");
                    }
                }
            }
        }

        /// <summary>
        /// Preconditions: at least one controller, a solver that can execute, and consistent
        /// caches. The communication graph is reset and started before any controller executor
        /// starts.
        /// </summary>
        public override void StartExecution()
        {
            if (_controllers.Count < 1)
                throw new ArgumentInvalidAlert("Can't start execution.", "There are no controllers to execute.");

            if (!ControlGroup.Solver.CanExecute)
                throw new ArgumentInvalidAlert("Can't start execution.", "Procedures are not solved.");

            TestCacheIntegrity();

            Runtime.Session.Current.CommunicationGraph.Reset();
            Runtime.Session.Current.CommunicationGraph.StartCommunication();
            foreach (Controller controller in Controllers)
            {
                // Every controller executor receives the diagnoses setting from the solver's
                // settings before it starts.
                controller.Executor.Diagnoses = ControlGroup.Solver.SolvingSettings.Diagnoses;
            }
            // ExecutionState is already Running while the controller executors start, so
            // IsExecuting reports true during their startup.
            ExecutionState = ProcedureVisitState.Running;
            StartControllerExecutors();
            if (!IsSilent)
            {
                NotifyStarted();
            }
        }

        /// <summary>
        /// Overridable hook that starts each controller executor in turn.
        /// </summary>
        protected virtual void StartControllerExecutors()
        {
            foreach (Controller controller in Controllers)
            {
                controller.Executor.StartExecution();
            }
        }

        /// <summary>
        /// Communication stops before the controller executors do, and the group state becomes
        /// Stopped afterwards.
        /// </summary>
        public override void StopExecution()
        {
            Runtime.Session.Current.CommunicationGraph.StopCommunication();
            foreach (Controller controller in Controllers)
            {
                controller.Executor.StopExecution();
            }
            ExecutionState = ProcedureVisitState.Stopped;
            if (!IsSilent)
            {
                NotifyStopped();
            }
        }

        /// <summary>
        /// Resets every controller executor and then the session's communication and object graphs.
        /// The reset notification is always raised, with the silent flag carried in its arguments.
        /// When a StartTime is set, the method then steps to that time; inside an active step it
        /// does so only if _isStepping has been cleared first.
        /// </summary>
        public override void ResetExecution()
        {
            foreach (Controller controller in Controllers)
            {
                controller.Executor.ResetExecution();
            }

            Runtime.Session.Current.CommunicationGraph.Reset();
            ResetStates();
            NotifyReset(new ExecutionUpdateEventArgs(ExecutionUpdateContext.Reset, IsSilent));
            if (StartTime != null)
            {
                StepTo((s)StartTime);
            }
        }

        private void ResetStates()
        {
            Runtime.Session.Current.ObjectGraph.ResetAllSimulatedContent();
            Runtime.Session.Current.CommunicationGraph.ResetAllSimulatedContent();
        }

        public bool CanExecutionStep()
        {
            // Returns false when there are no procedure executors, and otherwise requires every
            // executor to allow stepping.
            return ProcedureExecutors.Count > 0 && ProcedureExecutors.All(e => e.CanExecutionStep());
        }

        /// <summary>
        /// A step is accepted only if ExecutionTime minus the step stays within the range from
        /// StartTime (or 0) to EndTime (or the longest procedure duration). For example, at 10 s a
        /// 4 s step lands at 6 s and is returned, while a 12 s step lands at -2 s and yields null.
        /// </summary>
        public virtual s? GetBackwardsStepDuration(out Actions.Action adjacentAction, out Procedure adjacentProcedure, bool toKnownDurationAction = true)
        {
            s? stepSize = MultiProcedureExecutionHelpers.GetStepDuration(this, false, out adjacentAction, out adjacentProcedure, toKnownDurationAction);
            if (!stepSize.HasValue)
            {
                return default(s?);
            }
            else
            {
                s targetTime = ExecutionTime - stepSize.Value;
                if (Time.LessThanOrEqual((s)(StartTime ?? (Time)(s)0), targetTime) && Time.GreaterThanOrEqual((s)(EndTime ?? (Time)Procedures.Max(p => p.Duration)), targetTime))
                {
                    return stepSize;
                }
                else
                {
                    return default(s?);
                }
            }
        }

        /// <summary>
        /// Forward counterpart of the backwards check. For example, at 8 s with a 3 s step and a
        /// longest duration of 10 s, the target of 11 s is out of range and null is returned.
        /// </summary>
        public virtual s? GetForwardsStepDuration(out Actions.Action adjacentAction, out Procedure adjacentProcedure, bool toKnownDurationAction = true)
        {
            s? stepSize = MultiProcedureExecutionHelpers.GetStepDuration(this, true, out adjacentAction, out adjacentProcedure, toKnownDurationAction);
            if (!stepSize.HasValue) return default(s?);
            s targetTime = ExecutionTime + stepSize.Value;
            if (Time.LessThanOrEqual((s)(StartTime ?? (Time)(s)0), targetTime) && Time.GreaterThanOrEqual((s)(EndTime ?? (Time)Procedures.Max(p => p.Duration)), targetTime))
            {
                return stepSize;
            }
            return default(s?);
        }

        public virtual bool StepPrevious()
        {
            return Step(false);
        }

        public bool StepNext()
        {
            return Step(true);
        }


        /// <summary>
        /// A direction of true steps forward and false steps backward. Returns true straight away
        /// if a step is already running.
        /// </summary>
        protected virtual bool Step(bool direction)
        {
            if (_isStepping) return true;

            try
            {
                _isStepping = true;

                TestCacheIntegrity();
                // Throws when there are no procedure executors or any of them refuses stepping.
                if (!CanExecutionStep()) throw ProcedureVisitor.AsynchronousProcedureSteppingException;

                // A running execution is stopped before the position is moved; a short pause
                // follows.
                if (IsExecuting)
                {
                    StopExecution();
                    Thread.Sleep(10);
                }

                Actions.Action adjacentAction;
                Procedure adjacentProcedure;
                s? stepSize = default(s?);
                if (!direction)
                {
                    stepSize = GetBackwardsStepDuration(out adjacentAction, out adjacentProcedure, true);
                }
                else
                {
                    stepSize = GetForwardsStepDuration(out adjacentAction, out adjacentProcedure, true);
                }

                // With no valid step, a backward step or a looping group resets to the start,
                // while a forward step at the end without looping just returns false. _isStepping
                // is cleared first so that ResetExecution's own StepTo to StartTime is not blocked
                // by the guard.
                if (!stepSize.HasValue)
                {
                    if (!direction || Loop)
                    {
                        _isStepping = false;
                        ResetExecution();
                    }
                    return false;
                }

                // Negating the size lets both directions use ExecutionTime plus the step; for
                // example, at 10 s a backward size of 4 becomes -4, giving StepTo(6).
                if (!direction)
                {
                    s? resultSize = -stepSize;
                    stepSize = resultSize;
                }

                // Cleared so StepTo gets past its own reentry guard.
                _isStepping = false;
                bool isStepping = StepTo(ExecutionTime + stepSize.Value, adjacentAction, adjacentProcedure, direction);

                return isStepping;
            }
            finally
            {
                _isStepping = false;
            }
        }

        /// <summary>
        /// Targets the action's start time, passing the action and procedure on to every executor.
        /// </summary>
        public bool StepTo(Actions.Action action, Procedure procedure)
        {
            return StepTo(action.StartTime, action, procedure);
        }

        /// <summary>
        /// Moves every procedure executor to the given time and returns false if any executor's
        /// StepTo returned false. A time of zero or below with no action resets instead. The group
        /// always ends in the Stopped state.
        /// </summary>
        public bool StepTo(s time, Actions.Action action = null, Procedure targetProcedure = null, bool? direction = default(bool?))
        {
            if (_isStepping) return true;

            try
            {
                _isStepping = true;

                TestCacheIntegrity();
                if (!CanExecutionStep())
                {
                    return false;
                }

                bool stepping = true;

                if (time > 0 || action != null)
                {
                    // If any executor is already past the target, everything is reset silently
                    // first and the direction is dropped, since stepping then starts again from
                    // the beginning.
                    if (ProcedureExecutors.Any(pe => MultiProcedureExecutionHelpers.IsPast(pe, time, direction))) // Step back to reset
                    {
                        try
                        {
                            IsSilent = true;
                            ResetExecution();
                            direction = default(bool?);
                        }
                        finally
                        {
                            IsSilent = false;
                        }
                    }

                    // Backward moves go straight to the target in each executor; forward moves
                    // advance in increments so all executors pass each intermediate event
                    // together.
                    if (direction == false || Time.LessThan(time, ExecutionTime))
                    {
                        foreach (IProcedureExecutingSubsystem executor in ProcedureExecutors)
                        {
                            stepping &= executor.StepTo(time, action, targetProcedure, direction);
                        }
                    }
                    else
                    {
                        try
                        {
                            IsSilent = true;
                            while (true)
                            {
                                // Each round picks the smallest maximum forward step any executor
                                // reports. If none reports one, the step stays infinite and the
                                // next check ends the loop. For example, at 2 s with a target of 9
                                // s and steps of 3 and 5, all executors move to 5 s.
                                s smallestNextStep = double.PositiveInfinity;
                                Actions.Action nextAction = null;
                                Procedure nextProcedure = null;

                                foreach (var executor in ProcedureExecutors)
                                {
                                    s? nextStep = MultiProcedureExecutionHelpers.GetMaximumForwardStepDuration(executor, time, out var nextExecutorAction, out var nextExecutorProcedure, action, false, true);
                                    if (nextStep.HasValue && Time.LessThan(nextStep.Value, smallestNextStep))
                                    {
                                        smallestNextStep = nextStep.Value;
                                        nextAction = nextExecutorAction;
                                        nextProcedure = nextExecutorProcedure;
                                    }
                                }

                                s nextTime = ExecutionTime + smallestNextStep;
                                // The increments stop once the next event would reach or pass the
                                // target; the final StepTo after the loop covers the rest.
                                if (Time.GreaterThanOrEqual(nextTime, time))
                                {
                                    break;
                                }

                                foreach (IProcedureExecutingSubsystem executor in ProcedureExecutors)
                                {
                                    stepping &= executor.StepTo(nextTime, nextAction, nextProcedure, direction);
                                }

                                // Also stops once every procedure either ends before the target or
                                // already sits at it, so the loop ends when no further progress is
                                // possible.
                                if (Procedures.All(p => time > p.Duration || Time.Equal(time, p.Executor.CurrentVisitTime)))
                                {
                                    break;
                                }
                            }
                        }
                        finally
                        {
                            IsSilent = false;
                        }

                        // A final step lands every executor exactly on the target time, using the
                        // requested action and procedure.
                        foreach (IProcedureExecutingSubsystem executor in ProcedureExecutors)
                        {
                            stepping &= executor.StepTo(time, action, targetProcedure, direction);
                        }
                    }
                }
                else
                {
                    // A StartTime above zero is reached through the reset's own StepTo call.
                    if (StartTime != null && (s)StartTime > 0) _isStepping = false;
                    ResetExecution();
                }

                // After any step the group counts as Stopped, even if it was running before.
                ExecutionState = ProcedureVisitState.Stopped;
                return stepping;
            }
            finally
            {
                _isStepping = false;
            }
        }

        /// <summary>
        /// Detaches all event handlers from the controller executors and procedure lists before
        /// base disposal, and does so only when managed resources are being disposed.
        /// </summary>
        protected override void Dispose(bool disposeManagedResources)
        {
            if (disposeManagedResources)
            {
                UnsubscribeFromControllers(_controllers);
                base.Dispose(disposeManagedResources);
            }
        }
    }
}
