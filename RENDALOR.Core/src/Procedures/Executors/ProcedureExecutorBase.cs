using RENDALOR.Objects;
using RENDALOR.Procedures.Actions;
using RENDALOR.Spatial;
using RENDALOR.Units;
using RENDALOR.Units.Time;
using MathNet.Numerics.LinearAlgebra;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using RENDALOR.Kinematics;
using RENDALOR.Objects.Mechanisms;
using RENDALOR.Procedures;
using Action = RENDALOR.Procedures.Actions.Action;
using RENDALOR.Motion.Discretization;

namespace RENDALOR.Procedures.Executors
{
    [DataContract]
    public abstract class ProcedureExecutorBase : ProcedureVisitor, INotifyStateChanged<IProcedureExecutorState>
    {
        protected s LastActionDuration = 0;
        protected HashSet<IAction> UpdatedActions = new HashSet<IAction>();
        private bool _isBlockable = true;
        private bool _solveKinematicsWhileExecuting;
        private s _currentActionStartTime;
        private s _currentVisitTime;
        private bool _isBlocked;
        private bool _isInterruptionRequested;
        private IMechanismState _actorState;
        private Sample _currentMotionSample;
        private bool _enforceSynchronousExecution = true;
        private Action _steppingToAction;
        private Procedure _steppingToProcedure;
        private Action _interruptAction;
        private Action _interruptedAction;
        private bool _interruptionRequested;
        private bool _autoStartTime = true;
        private bool _autoStep = true;

        // Creates a procedure visitor to visit the provided graph.
        protected internal ProcedureExecutorBase(Procedure graph) : base(graph) {}
        [DataMember]
        private bool IsBlockable
        {
            get => _isBlockable;
            set
            {
                if (_isBlockable == value) return;
                _isBlockable = value;
                OnPropertyChanged(nameof(IsBlockable));
            }
        }
        // Denotes whether kinematics should be solved when executing the current action.
        public bool SolveKinematicsWhileExecuting
        {
            get => _solveKinematicsWhileExecuting;
            set
            {
                if (_solveKinematicsWhileExecuting == value) return;
                _solveKinematicsWhileExecuting = value;
                OnPropertyChanged(nameof(SolveKinematicsWhileExecuting));
            }
        }
        // The time of the current action relative to the beginning of the procedure
        public s CurrentActionStartTime
        {
            get => _currentActionStartTime;
            internal set
            {
                if (_currentActionStartTime == value) return;
                _currentActionStartTime = value;
                OnPropertyChanged(nameof(CurrentActionStartTime));
            }
        }
        // The time relative to the beginning of the procedure
        public s CurrentVisitTime
        {
            get => _currentVisitTime;
            private set
            {
                if (_currentVisitTime == value) return;
                _currentVisitTime = value;
                // IsAtStart depends on the visit time, so its change is announced together with
                // the time.
                OnPropertyChanged(nameof(IsAtStart));
                OnPropertyChanged(nameof(CurrentVisitTime));
            }
        }
        // Determine whether or not this procedure is currently at its beginning action.
        protected internal override bool IsAtStart => base.IsAtStart && CurrentVisitTime.Equals(0d);
        // Gets whether this processor is blocked either by itself or by a synchronized procedure.
        public bool IsBlocked
        {
            get => _isBlocked;
            private set
            {
                if (_isBlocked == value) return;
                _isBlocked = value;
                OnPropertyChanged(nameof(IsBlocked));
            }
        }
        internal bool IsInterruptionRequested
        {
            get => _isInterruptionRequested;
            set
            {
                if (_isInterruptionRequested == value) return;
                _isInterruptionRequested = value;
                OnPropertyChanged(nameof(IsInterruptionRequested));
            }
        }

        // Gets the state of the actuator corresponding to the current visiting context
        public IMechanismState ActorState
        {
            get => _actorState;
            set
            {
                if (Equals(_actorState, value)) return;
                _actorState = value;
                OnPropertyChanged(nameof(ActorState));
            }
        }
        // Gets the geometric state of the actuator corresponding to the current visiting context
        public Sample CurrentMotionSample
        {
            get => _currentMotionSample;
            set
            {
                if (Equals(_currentMotionSample, value)) return;
                _currentMotionSample = value;
                OnPropertyChanged(nameof(CurrentMotionSample));
            }
        }
        // Whether or not action execution should be forced to be synchronous for all procedures and actions being visited
        public bool EnforceSynchronousExecution
        {
            get => _enforceSynchronousExecution;
            internal set
            {
                if (_enforceSynchronousExecution == value) return;
                _enforceSynchronousExecution = value;
                OnPropertyChanged(nameof(EnforceSynchronousExecution));
            }
        }
        public Action SteppingToAction
        {
            get => _steppingToAction;
            internal set
            {
                if (Equals(_steppingToAction, value)) return;
                _steppingToAction = value;
                OnPropertyChanged(nameof(SteppingToAction));
            }
        }
        public Procedure SteppingToProcedure
        {
            get => _steppingToProcedure;
            internal set
            {
                if (Equals(_steppingToProcedure, value)) return;
                _steppingToProcedure = value;
                OnPropertyChanged(nameof(SteppingToProcedure));
            }
        }

        public event EventHandler StateChanged;

        public void NotifyStateChanged() => NotifyStateChanged(null);

        public void NotifyStateChanged(IProcedureExecutorState state) => StateChanged?.Invoke(this, new StateChangedEventArguments(state ?? GetCurrentState()));

        public void ClearStateChangeSubscriptions() => StateChanged = null;

        IState INotifyStateChanged.GetCurrentState() => GetCurrentState();
        public virtual IProcedureExecutorState GetCurrentState() => new ProcedureExecutorState(this, null, null);

        protected internal override void NotifyProgressed(EventArgs args = null)
        {
            // The arguments are built before UpdatedActions is cleared, so listeners receive the
            // actions changed since the previous notification.
            base.NotifyProgressed(args ?? new ProcedureExecutionUpdateEventArgs(ExecutionUpdateContext.Progress, UpdatedActions.ToList()));
            UpdatedActions.Clear();
            NotifyStateChanged();
        }

        protected internal override void NotifyReset(EventArgs args = null)
        {
            base.NotifyReset(args ?? new ProcedureExecutionUpdateEventArgs(ExecutionUpdateContext.Progress, UpdatedActions.ToList()));
            UpdatedActions.Clear();
            NotifyStateChanged();
        }

        // Effectively cancels listening to accessory action subscriptions (i.e. vision)
        public override void ClearAllSubscriptions()
        {
            StateChanged = null;
            base.ClearAllSubscriptions();
        }

        // Describes the visit state, the visited procedure and the progress of the current action
        public override string ToString()
        {
            var procedure = Procedure == null ? "None" : string.IsNullOrEmpty(Procedure.Identity.Alias) ? "Unknown Graph" : Procedure.Identity.Alias;
            var actionVisit = CurrentAction.IsExecutionComplete ? "complete" : $"@{CurrentVisitTime - CurrentActionStartTime}";
            return $"Visitor (state: {State}, procedure: {procedure}, @{CurrentVisitTime}) action visit: {actionVisit}";
        }
        
        // Blocks, if necessary, in order to initialize the rest of the visit.
        protected override void InitializeVisit()
        {
            // Report all previously visited actions as updated
            foreach (var action in VisitedActions.ToList())
            {
                UpdatedActions.Add(action);
            }
            // Reset any variables used for action execution
            Procedure.ResetExecution();
            Procedure.InitializeActions();
            // Proceed with the standard initialization
            base.InitializeVisit();
            CurrentVisitTime = 0;
            CurrentActionStartTime = 0;
            ActorState = null;
            // Prepare visualization fields
            CurrentMotionSample = null;
            VisualizeStartPosition();
            if (!IsSilent) NotifyReset();
        }

        private void VisualizeStartPosition()
        {
            // Uses the root if it is a motion action, otherwise the first motion action after it,
            // to show the pose at time zero.
            var motionAction = SimulationGraph.Root as MotionAction;
            if (motionAction == null) motionAction = SimulationGraph.GetNext<MotionAction>(SimulationGraph.Root);
            if (motionAction != null && motionAction.IsSolved)
            {
                motionAction.ApplyStateAt(0, out Sample witness);
                CurrentMotionSample = witness;
                ActorState = motionAction.Actor.GetCurrentState();
                NotifyStep();
                return;
            }
            // Unsolved motion: place the actor at its initial joint positions instead
            var actor = motionAction?.Actor;
            if (actor == null) return;
            // Falls back to a volumetric kinematic graph when the action has no kinematic actor of
            // its own.
            actor.Jog(actor.InitialJointPositions, motionAction.KinematicActor ?? new KinematicGraph(actor, RepresentationLevel.Volumetric, false), actor.InitialJointSpeeds, actor.InitialJointAccelerations);
            ActorState = actor.GetCurrentState();
        }

        protected override void TerminateVisit()
        {
            SimulationGraph?.Procedure.TerminateActions();
        }

        // Performs any pre-action visit initialization.
        protected override void InitializeActionVisit()
        {
            CurrentAction.InitializeExecution();
            CurrentActionStartTime = CurrentAction.StartTime;
            base.InitializeActionVisit();
        }

        // Prepares the state of the visitor and the procedure for execution.
        public override void PrepareRun()
        {
            if (IsAtStart)
            {
                if (CurrentAction != null) PrepareExecution(CurrentAction); // Propagate visited flags (for process flow instance)
                else PrepareExecution();
            }
        }
        
        // Update any visualization fields when procedure execution is manually stopped.
        protected override void OnStopping()
        {
            var motionAction = CurrentAction as MotionAction;
            var time = CurrentVisitTime - CurrentActionStartTime;
            // The state is applied only while the elapsed time still lies within the motion. Past
            // its end the last displayed state is kept.
            if (motionAction != null && time <= motionAction.Duration)
            {
                motionAction.ApplyStateAt(time, out var witness);
                CurrentMotionSample = witness;
                ActorState = motionAction.Actor.GetCurrentState();
            }
        }

        // Performs any processing that is required specifically prior to the current action changing.
        protected override void OnCurrentChanging(Action current, Action incoming)
        {
            LastActionDuration = 0;
            // The duration of the action being left is kept so subclasses can use it after the
            // change. Actions without a known duration record zero.
            if (current is IKnownDurationAction action)
            {
                LastActionDuration = action.Duration;
                action.IsExecuting = false;
            }
        }

        // Performs any processing that is required specifically after the current action has changed.
        protected override void OnCurrentChanged(Action current, Action previous)
        {
            if (current is IBlockingAction action) action.IsExecuting = true;
        }

        // Prepares the state of the visitor and the procedure for execution.
        public void PrepareExecution()
        {
            IsSilent = false;
            // An unsolved graph gets no current action here. Only the silent flag is cleared.
            if (SimulationGraph.IsSolved) PrepareExecution(SimulationGraph.Root); // Propagate visited flags (for process flow instance)
        }

        // Prepares the state of the visitor and the procedure for execution.
        public void PrepareExecution(Action action)
        {
            IsSilent = false;
            CurrentAction = action;
            VisitedActions.Add(CurrentAction);
            UpdatedActions.Add(CurrentAction);
            if (CurrentAction is MotionAction motionAction) VisitedMotionActions.Add(motionAction);
        }
        
        // Invokes a single, final visit step at the end of the specified action (or current action if not specified), while also adding it as a visited action in order to track execution.
        // Mainly useful when stepping through a visit manually at action boundaries in order to determine an action state transition that is outside of execution logic.
        internal void ExecuteAtEnd(Action action)
        {
            CurrentAction = action;
            VisitedActions.Add(CurrentAction);
            UpdatedActions.Add(CurrentAction);
            if (CurrentAction is MotionAction motionAction) VisitedMotionActions.Add(motionAction);
            // A step at the action's end is taken only when it is the last visited action, which
            // completes zero-duration actions straight away.
            if (VisitedActions.Count > 0 && VisitedActions[VisitedActions.Count - 1].Equals(CurrentAction)) StepAtCurrentActionEnd(); // Visiting actions with no duration is already completed
        }
        
        /// <summary>
        /// Interrupt execution with a provided action that will execute directly before execution resumes by way of a regular step.
        /// </summary>
        internal void Interrupt(Action action)
        {
            // The interrupted action is kept so that ContinueVisit can return to it once the
            // interrupting action has no successors.
            _interruptedAction = CurrentAction;
            _interruptAction = action;
            _interruptionRequested = true;
        }

        private void RequestInterruption(bool immediate = false)
        {
            if (immediate) Stop();
        }

        /// <summary>
        /// Executes a timed iteration of forward execution, returning whether step was actually performed.
        /// </summary>
        internal bool OnTick(s time)
        {
            // Re-entrant ticks are ignored while a step is in progress, and the caller sees false
            // because nothing was stepped.
            if (IsStepping) return false;
            // A pending interruption request consumes this tick. The flag is cleared, so the next
            // tick steps normally.
            if (IsInterruptionRequested)
            {
                IsInterruptionRequested = false;
                return false;
            }
            try
            {
                IsStepping = true;
                StepCurrentActionAt(time);
                if (IsInterruptionRequested)
                {
                    IsInterruptionRequested = false;
                    IsStepping = false;
                    return true;
                }
            }
            finally
            {
                // Runs on every exit path, including exceptions from action execution, so later
                // ticks are never locked out.
                IsStepping = false;
            }
            return true;
        }

        // Executes the current action at the provided time, continuing with the following actions while they can be completed.
        public void StepCurrentActionAt(s time = default)
        {
            // The visit time is set before any action executes, so actions that read it during
            // Execute see the requested time rather than the previous one.
            CurrentVisitTime = time;
            int steps = 0;
            // Keeps executing and advancing while each action completes at this time, so several
            // zero-length or already finished actions can be passed in one call. The loop ends
            // only when the visit blocks or leaves the Running state.
            while (true)
            {
                // A pending interruption replaces the current action here, at the start of an
                // iteration, so the interrupting action runs before the regular step continues.
                if (_interruptionRequested)
                {
                    _interruptionRequested = false;
                    CurrentAction = _interruptAction;
                }
                // Blocking is evaluated before execution so that a synchronizable action that
                // cannot run yet leaves the visit blocked.
                IsBlocked = IsBlockable && !CurrentAction.IsExecutionComplete;
                if (CanCurrentActionExecute()) CurrentAction.Execute(this); // Prevent executing a synchronizable action that cannot continue execution
                IsBlocked = IsBlockable && !CurrentAction.IsExecutionComplete; // Block unless the last action being visited is still incomplete
                if (CurrentAction.IsExecutionComplete)
                {
                    // Counts completions in this call. The first two completions leave
                    // _autoStartTime false. From the third one onward it is true, so cyclic sync
                    // actions reached repeatedly in one call can still tell when they started.
                    _autoStartTime = steps > 1; // In case current action was already executed, account for any cyclical sync actions that would need to know the time they started at
                    TerminateActionVisit();
                    // StepNext, StepPrevious and StepTo turn _autoStep off so that they move
                    // exactly one action and do not run through the rest of the graph.
                    if (_autoStep) ContinueVisit();
                    _autoStartTime = true; // Continue interpolations from beginning, even if interpolation time is equal to StartTime
                    steps++;
                }
                if (IsBlocked) break;
                // Completion or a jump ends the loop even when nothing blocks, because
                // ContinueVisit sets Complete when there are no outgoing edges.
                if (State != ProcedureVisitState.Running) break;
            }
            NotifyStep();
        }

        // Determines whether or not the current action is able to be executed at the current time, and consequently prepares the blocking state of the visit
        // Returns false if the visit should be blocking and the current action should _not_ be executed
        private bool CanCurrentActionExecute()
        {
            // Only synchronizable actions can be held back. Every other action is always allowed
            // to execute.
            if (!(CurrentAction is ISynchronizableAction action)) return true; // Nothing else to do here if the action is not synchronizable
            if (EnforceSynchronousExecution || action.IsSynchronous) // Check synchronization if considering only the current action, or if the action requires it
            {
                var canExecute = action.Sync.CanExecute(this);
                // While waiting, the perceived start moves with the visit time. The action's
                // elapsed time therefore stays zero until it can run.
                if (!canExecute) CurrentActionStartTime = CurrentVisitTime; // Increment the perceived start time of the current action that is waiting until it is able to execute again, in case it needs it (i.e. for parameter defaults comparing their start time to 0 for visiting this instance for this action)
                return canExecute;
            }
            return true;
        }
        /// <summary>
        /// Jumps to the beginning of the current action, or to the beginning of the previous action if already there. Returns false if there is no previous action.
        /// </summary>
        internal bool StepPrevious()
        {
            // When the visit time is inside the current action, stepping back only rewinds to that
            // action's start and does not change actions.
            if (Time.GreaterThan(CurrentVisitTime, CurrentActionStartTime)) // Visitor is not at the beginning of the current action - go there directly
            { 
                StepAtCurrentActionStart();
                return true; 
            }
            var previousAction = SimulationGraph.GetPrevious<Action>(CurrentAction); // Visitor is at the beginning of current action, jump to the beginning of the previous action
            if (previousAction == null) // End of sequence, no action was found
            {
                // Having no previous action means the visit is at the very beginning. The visit is
                // reset and false tells the caller there was nothing to step back to.
                Reset(true); // Reset before returning. Give subclasses the ability to handle this.
                return false;
            }
            // Roll back the executor to the previous action
            VisitedActions.Remove(CurrentAction);
            var motionAction = CurrentAction as MotionAction;
            if (motionAction != null) VisitedMotionActions.Remove(motionAction);
            CurrentAction.InitializeExecution();
            CurrentAction.ResetExecution();
            CurrentAction = previousAction;
            try
            {
                // Stepping at the previous action's start must not continue into later actions, so
                // auto-stepping is disabled until the step is done.
                _autoStep = false;
                StepAtCurrentActionStart();
            }
            finally
            {
                _autoStep = true;
            }
            return true;
        }
        internal s? GetBackwardsStepDuration(out Action adjacentAction, out int steps, bool toKnownDurationAction = true)
        {
            adjacentAction = null;
            steps = 0;
            // Example: start 4 s and visit 6.5 s give 2.5 s back to the action start. steps is 1
            // only when the whole action duration has elapsed.
            if (Time.GreaterThan(CurrentVisitTime, CurrentActionStartTime)) // Visitor is not at the beginning of the current action - go there directly
            {
                var elapsed = CurrentVisitTime - CurrentActionStartTime;
                if (CurrentAction is IKnownDurationAction current && Time.Equal(elapsed, current.Duration)) steps = 1;
                return elapsed;
            }
            if (!toKnownDurationAction)
            {
                // Only the graph roots are searched, because at an action's start the current
                // action is itself a root.
                var previousActionRoot = SimulationGraph.GetPrevious<Action>(CurrentAction, SimulationGraph.Roots.ToList()); // Current action is guaranteed to be action root if at its beginning (visit time).
                adjacentAction = previousActionRoot ?? CurrentAction; // Default for "no more actions"
                // When there is no earlier root, adjacentAction is the current action, so the
                // duration is measured back to its own start.
                if (CurrentVisitTime > 0) return CurrentVisitTime - adjacentAction.StartTime;
                return CurrentVisitTime;
            }
            // Walks backwards and counts each action passed until one with a known duration is
            // found. The result is null when the walk runs off the start of the graph.
            var action = CurrentAction;
            while (true)
            {
                action = SimulationGraph.GetPrevious<Action>(action);
                steps++;
                if (action == null) return null;
                if (action is IKnownDurationAction)
                {
                    adjacentAction = action;
                    return CurrentVisitTime - action.StartTime;
                }
            }
        }
        internal bool StepNext(bool loop = false)
        {
            // The Jumping state keeps the visit from being marked complete partway through the
            // jump. It is set back to Stopped only on the successful path.
            State = ProcedureVisitState.Jumping; // Prevents premature visit completion from being pushed while jumping
            // Zero-duration actions fall through to the next action, because there is no later
            // point inside them to move to.
            if (CurrentAction is IKnownDurationAction duration && duration.Duration > 0 && Time.LessThan(CurrentVisitTime, CurrentActionStartTime + duration.Duration))
            {
                StepAtCurrentActionEnd(); // The current action did not finish yet - go to the end of it.
                return true;
            }
            var nextAction = SimulationGraph.GetNext<Action>(CurrentAction); // Visitor is at the end of the current action - jump to the end of the next action
            // Reaching the end resets the visit, and false tells callers such as the loop in
            // StepTo to stop.
            if (nextAction == null) // End of sequence, no action was found
            {
                Reset(true); // Reset before returning. Give subclasses the ability to handle this.
                return false;
            }
            CurrentAction = nextAction;
            VisitedActions.Add(CurrentAction);
            UpdatedActions.Add(CurrentAction);
            var motionAction = CurrentAction as MotionAction;
            if (motionAction != null) VisitedMotionActions.Add(motionAction);
            try
            {
                _autoStep = false;
                StepAtCurrentActionEnd();
            }
            finally
            {
                _autoStep = true;
            }
            State = ProcedureVisitState.Stopped;
            return true;
        }
        /// <summary>
        /// Returns the time from the visit time to the next end point, or null when there is no
        /// next action.
        /// </summary>
        internal s? GetForwardsStepDuration(out Action adjacentAction, out int steps,
            bool toKnownDurationAction = true)
        {
            adjacentAction = null;
            steps = 0;
            // Example: start 2 s, duration 3 s and visit 3 s give 2 s to the end. steps is 1 only
            // when the visit is exactly at the action start.
            if (CurrentAction is IKnownDurationAction current && Time.LessThan(CurrentVisitTime, CurrentActionStartTime + current.Duration))
            {
                var diff = CurrentActionStartTime + current.Duration - CurrentVisitTime;
                if (Time.Equal(diff, current.Duration)) steps = 1;
                return diff;
            }
            if (!toKnownDurationAction)
            {
                adjacentAction = SimulationGraph.GetNext<Action>(CurrentAction);
                if (adjacentAction == null) return null; // End of sequence, no action was found
                steps = 1;
                var end = adjacentAction.StartTime;
                // An action without a known duration contributes only its start time as its end.
                if (adjacentAction is IKnownDurationAction adjacentDuration) end += adjacentDuration.Duration;
                return end - CurrentVisitTime;
            }
            var action = CurrentAction;
            while (true)
            {
                action = SimulationGraph.GetNext<Action>(action);
                steps++;
                if (action == null) return null; // End of sequence, no action was found
                if (action is IKnownDurationAction duration)
                {
                    adjacentAction = action;
                    return action.StartTime + duration.Duration - CurrentVisitTime;
                }
            }
        }

        /// <summary>
        /// Lists the actions passed when moving forward to the given time. The action that contains
        /// the time is not included, and a given action that is not in the graph is ignored.
        /// </summary>
        internal List<Action> GetForwardStepActions(s time, Action action = null, bool stopAtSync = true, bool stopAtObjectGraphModification = true)
        {
            // A time earlier than the current action's start returns null. Only forward stepping
            // is supported here.
            if (Time.GreaterThan(CurrentAction.StartTime, time)) return null; // Cannot step backwards
            var list = new List<Action>();
            var scene = SimulationGraph;
            if (action != null && !scene.ContainsVertex(action)) action = null;
            // current action is already reached
            var nextAction = scene.GetNext<Action>(CurrentAction);
            // Scan actions until action end time is greater than the time argument - these actions match the request
            while (nextAction != null)
            {
                // The scan stops at the first action that starts at the time or whose known
                // duration covers it. That action is excluded from the list.
                if (Time.Equal(nextAction.StartTime, time) || (nextAction is IKnownDurationAction duration && Time.LessThanOrEqual(nextAction.StartTime, time) && Time.GreaterThanOrEqual(nextAction.StartTime + duration.Duration, time)))
                {
                    return list; // Reached the end - return action graph traversal
                }
                list.Add(nextAction);
                if (action != null && object.Equals(nextAction, action))
                {
                    return list; // Reached the specified action - return action graph traversal
                }
                // Returns null instead of the partial list when the scan stops at a sync action or
                // a graph-modifying action, because the time cannot be reached without passing
                // them.
                if (stopAtSync && nextAction is ISynchronizableAction) break;
                if (stopAtObjectGraphModification && nextAction is IObjectGraphModifyingAction) break; // Synchronous criteria checked above in same iteration
                nextAction = scene.GetNext<Action>(nextAction);
            }
            return null; // No action was found at the provided time
        }
        /// <summary>
        /// Moves to a time or a specific action. An explicit direction overrides the one inferred
        /// from time. Returns false only when the target lies past the procedure end and the
        /// remaining forward steps did not complete.
        /// </summary>
        public bool StepTo(s time, Action action = null, bool? direction = null)
        {
            State = ProcedureVisitState.Jumping;
            var backwards = Time.GreaterThan(CurrentAction.StartTime, time); // Whether the requested time lies before the current action
            var maxTimeThatAnyActionsOccupy = Procedure.Duration;
            // Times past the procedure duration are clamped to the end. When the visit is already
            // at or past the end, the remaining actions are stepped through and the requested time
            // is then set, so positions beyond the end can still be shown.
            var timeGreaterThanMaxTime = time > maxTimeThatAnyActionsOccupy;
            Action lastAction = null;
            if (timeGreaterThanMaxTime)
            {
                // Later used to stop the forward walk at the last vertex, so the loop does not
                // reset at the end of the graph.
                lastAction = Procedure.SimulationGraph.Vertices.Last();
                if (Time.LessThan(CurrentVisitTime, maxTimeThatAnyActionsOccupy)) time = maxTimeThatAnyActionsOccupy;
                else
                {
                    var completed = false;
                    try
                    {
                        // Silent mode suppresses intermediate notifications. A single progress
                        // notification is sent after the jump.
                        IsSilent = true;
                        while (!object.Equals(CurrentAction, lastAction) && StepNext()) { }
                        completed = object.Equals(CurrentAction, lastAction);
                    }
                    finally
                    {
                        IsSilent = false;
                    }
                    CurrentVisitTime = time; // Set specified time, so that user can view different positions within an action execution
                    if (completed) NotifyProgressed();
                    return completed;
                }
            }
            try
            {
                IsSilent = true;
                // An action that is not in the simulation graph could never be reached, so the
                // jump falls back to the time.
                if (action != null && !SimulationGraph.ContainsVertex(action)) action = null;
                SteppingToAction = action;
                SteppingToProcedure = Procedure;
                if (!direction.HasValue) direction = !backwards;
                // Moving backwards is done by replaying the visit forwards from its beginning.
                if (direction == false) Reset(false); // Replay the visit from its beginning in order to move backwards
                while (true)
                {
                    if (action != null
                        ? object.Equals(action, CurrentAction)
                        : Time.LessThanOrEqual(CurrentAction.StartTime, time) && (Time.Equal(CurrentAction.StartTime, time) || CurrentAction is IKnownDurationAction reached && Time.GreaterThanOrEqual(CurrentAction.StartTime + reached.Duration, time)))
                        break; // The requested action or time has been reached
                    // StepNext returning false means the visit has already been reset at the end
                    // of the graph.
                    if (object.Equals(CurrentAction, lastAction) || !StepNext()) break;
                }
                if (CurrentAction is IKnownDurationAction duration && Time.GreaterThan(CurrentAction.StartTime + duration.Duration, time))
                {
                    // The desired time lies within the current action
                    StepCurrentActionAt(CurrentAction.StartTime + (time - CurrentAction.StartTime));
                    // The sample's time is made relative to the action start, so the displayed
                    // position matches the requested time.
                    CurrentMotionSample = new Sample(CurrentMotionSample) { Time = time - CurrentActionStartTime };
                    CurrentVisitTime = time;
                }
                else
                {
                    // The previous auto-step setting is restored, not forced to true, because
                    // StepTo can run while a caller has auto-stepping turned off.
                    var autoStep = _autoStep;
                    try
                    {
                        _autoStep = false;
                        StepAtCurrentActionEnd();
                    }
                    finally
                    {
                        _autoStep = autoStep;
                    }
                }
            }
            finally { IsSilent = false; }
            NotifyProgressed(); // All final circumstances call this anyway, so put it here
            return true;
        }
        private void StepAtCurrentActionStart()
        {
            // Execution state is cleared first, so the action restarts from its beginning instead
            // of continuing.
            CurrentAction.ResetExecution();
            StepCurrentActionAt(CurrentActionStartTime); 
        }
        private void StepAtCurrentActionEnd()
        {
            if (CurrentAction is IKnownDurationAction action)
            {
                StepCurrentActionAt(CurrentActionStartTime + action.Duration);
                return;
            }
            // Without a known duration the start is the only reachable position.
            StepAtCurrentActionStart(); // No information beyond beginning is available, so take no action here
        }

        // Progresses through the sequence of actions producing side-effects in doing so.
        private void ContinueVisit()
        {
            // Continue forwards through the visit
            var outEdges = SimulationGraph?.OrderedOutEdges(CurrentAction)?.ToList();
            // A missing graph or no outgoing edges ends the visit.
            if (outEdges == null || outEdges.Count == 0)
            {
                if (_interruptAction != null) // The interrupting action has no successors - return to the action being interrupted
                {
                    _interruptAction = null;
                    CurrentAction = _interruptedAction;
                    return;
                }
                State = ProcedureVisitState.Complete;
                return;
            }
            // The action is recorded as visited only when it has a successor. The final action is
            // left to the callers.
            VisitedActions.Add(CurrentAction);
            var motionAction = CurrentAction as MotionAction;
            if (motionAction != null) VisitedMotionActions.Add(motionAction);
            UpdatedActions.Add(CurrentAction);
            // Update to the next action
            NotifyStep();
            // Follows the first executable outgoing edge in the graph's ordering. If no edge is
            // executable, First throws.
            var edge = outEdges.First(e => e.IsExecutable);
            CurrentAction = edge.Target;
        }
    }
}
