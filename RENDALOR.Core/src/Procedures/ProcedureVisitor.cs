namespace RENDALOR.Procedures
{
    #region Using Directives
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Threading;
    using Actions;
    using Executors;
    using Extensibility;    
    using Motion.Settings;
    using Action = Actions.Action;
    #endregion


    /// <summary>
    /// Represents a procedure visitation object that is bound to a specified procedure object.
    /// </summary>   
    /// <remarks>
    /// Visitors are used to traverse procedure graphs and execute actions. Anytime a <see cref="Procedure"/> is
    /// instructed to run, it binds itself to a device-specific visitor to process its actions and complete
    /// the procedure. As long as the procedure remains the same, the visitor can be used to
    /// re-execute the same exact procedure, accessing all the results from the previous procedure visit
    /// without needing to recreate all new <see cref="Action"/> and <see cref="MotionAction"/> objects.
    /// </remarks>
    [DataContract]
    public abstract class ProcedureVisitor: Extensible, IDisposable
    {
        /// <summary>
        /// Cleared whenever an action visit starts or ends; setting it is left to derived types.
        /// </summary>
        protected bool IsStepping;

        #region Event Handling

        private EventHandler _resetting;

        /// <summary>
        /// Allows this object's consumer to take action right after the associated <see cref="Procedure"/>
        /// object got reset.
        /// </summary>
        /// <seealso cref="Progressed"/>
        /// <seealso cref="Completed"/>
        public event EventHandler Resetting
        {
            add
            {
                // Lock-free subscription: the new delegate is built from a snapshot and published
                // only if the field still holds that snapshot; otherwise the loop retries with the
                // value another thread wrote. Delegates are immutable, so a lost race leaves no
                // partial list.
                EventHandler current = _resetting, previous;
                do
                {
                    previous = current;
                    // CompareExchange returns the value it found; equality with the snapshot means
                    // the swap took effect.
                    current = Interlocked.CompareExchange(ref _resetting, (EventHandler)Delegate.Combine(previous, value), current);
                } while (current != previous);
            }
            remove
            {
                EventHandler current = _resetting, previous;
                do
                {
                    previous = current;
                    // Delegate.Remove takes off the last matching registration only, so a handler
                    // added twice needs two removals.
                    current = Interlocked.CompareExchange(ref _resetting, (EventHandler)Delegate.Remove(previous, value), current);
                } while (current != previous);
            }
        }

        private EventHandler _progressed;

        /// <summary>
        /// Allows this object's consumer to take action right after executing the current or previously
        /// selected action, before the next one is selected for execution in case the procedure is not 
        /// <see cref="ProcedureVisitState.Complete">complete</see>.
        /// </summary>
        /// <seealso cref="Resetting"/>
        /// <seealso cref="Completed"/>
        public event EventHandler Progressed
        {
            add
            {
                EventHandler current = _progressed, previous;
                do
                {
                    previous = current;
                    current = Interlocked.CompareExchange(ref _progressed, (EventHandler)Delegate.Combine(previous, value), current);
                } while (current != previous);
            }
            remove
            {
                EventHandler current = _progressed, previous;
                do
                {
                    previous = current;
                    current = Interlocked.CompareExchange(ref _progressed, (EventHandler)Delegate.Remove(previous, value), current);
                } while (current != previous);
            }
        }

        private EventHandler _completed;

        /// <summary>
        /// Allows objects interested in the end of the current procedure visit to take action after the most
        /// downstream action in the procedure gets completed. </summary>
        /// <seealso cref="Resetting"/>
        /// <seealso cref="Progressed"/>
        public event EventHandler Completed
        {
            add
            {
                EventHandler current = _completed, previous;
                do
                {
                    previous = current;
                    current = Interlocked.CompareExchange(ref _completed, (EventHandler)Delegate.Combine(previous, value), current);
                } while (current != previous);
            }
            remove
            {
                EventHandler current = _completed, previous;
                do
                {
                    previous = current;
                    current = Interlocked.CompareExchange(ref _completed, (EventHandler)Delegate.Remove(previous, value), current);
                } while (current != previous);
            }
        }

        /// <summary>
        /// Raises the <see cref="Resetting"/> event.
        /// </summary>
        /// <param name="args">
        /// Optional <see cref="EventArgs"/> to pass to event subscribers.
        /// </param>
        protected internal virtual void NotifyReset(EventArgs args = null)
        {
            // The field is read twice, so a concurrent removal between the check and the call can
            // leave a null and throw. Copying it to a local first would read it once.
            if (_resetting != null)
                _resetting(this, args);
        }

        /// <summary>
        /// Raises the <see cref="Progressed"/> event after stepping to a new action in the graph.
        /// </summary>
        /// <param name="args">
        /// Optional <see cref="EventArgs"/> to pass to event subscribers.
        /// </param>
        protected internal virtual void NotifyProgressed(EventArgs args = null)
        {
            if (_progressed != null)
                _progressed(this, args);
        }

        /// <summary>
        /// Unless <see cref="IsSilent"/> is set, raises the <see cref="Progressed"/> event and, if the
        /// <see cref="State"/> is <see cref="ProcedureVisitState.Complete"/>, also the <see cref="Completed"/> event.
        /// </summary>
        protected virtual void NotifyStep()
        {
            // IsSilent defaults to true, so no Progressed or Completed events are raised unless a
            // consumer or derived type clears it.
            if (IsSilent)
                return;

            NotifyProgressed(null);

            // Completed always follows Progressed for the same step, never alone.
            if (State == ProcedureVisitState.Complete)
                NotifyCompleted(null);
        }

        /// <summary>
        /// Raises the <see cref="Completed"/> event.
        /// </summary>
        /// <param name="args">
        /// Optional <see cref="EventArgs"/> to pass to event subscribers.
        /// </param>
        protected virtual void NotifyCompleted(EventArgs args = null)
        {
            if (_completed != null)
                _completed(this, args);
        }

        #endregion


        #region Constructors and destructors

        /// <summary>
        /// Creates a new instance of a <see cref="ProcedureVisitor"/>.
        /// </summary>
        /// <param name="procedure">
        /// The procedure to start visiting. This must be a valid procedure object.
        /// </param>
        internal ProcedureVisitor(Procedure procedure):
            base(String.IsNullOrEmpty(procedure.Identity.Alias) ? null : $"{procedure.Identity.Alias}'s visitor")
        {
            this.Procedure = procedure;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets a reference to the associated procedure object.
        /// </summary>
        /// <remarks>
        /// It cannot be modified once an instance of a <see cref="ProcedureVisitor"/> is constructed.
        /// </remarks>
        public Procedure Procedure { get; }

        /// <summary>
        /// Gets the simulation graph of the procedure this visitor is visiting.
        /// </summary>
        public SimulationGraph SimulationGraph => Procedure.SimulationGraph;

        private bool _ignoreEdgeConditions = false;

        /// <summary>
        /// Gets or sets a value to indicate whether all outbound edge conditions from any given action should
        /// be ignored.
        /// </summary>
        /// <value>
        /// If value is <c>true</c>, any command instructing to select an outbound edge will always select the
        /// first outbound edge that is reachable. No evaluation of any outbound edge conditions will be done.
        /// Default value is <c>false</c>.
        /// </value>
        [DataMember]
        protected bool IgnoreEdgeConditions
        {
            get => _ignoreEdgeConditions;
            set
            {
                if (_ignoreEdgeConditions != value)
                {
                    _ignoreEdgeConditions = value;
                    // Change notification is raised only on an actual change of value.
                    OnPropertyChanged(nameof(IgnoreEdgeConditions));
                }
            }
        }

        private Boolean _isSilent = true;

        /// <summary>
        /// Gets or sets a value whether alert messages on advancements and completions of actions are to be
        /// raised to the consumers of this object.
        /// </summary>
        /// <value>
        /// If not overridden by derived types, the default value is <c>true</c>.
        /// </value>
        /// <remarks>
        /// Setting this value to <c>true</c> only disables generation of alert messages on advancements;
        /// procedures with terminating actions may still terminate even when this is set to <c>true</c>.
        /// </remarks>
        public Boolean IsSilent
        {
            get => _isSilent;
            set
            {
                if (_isSilent != value)
                {
                    _isSilent = value;
                    OnPropertyChanged(nameof(IsSilent));
                }
            }
        }

        /// <summary>
        /// Gets the execution state of this procedure.
        /// </summary>
        public ProcedureVisitState State
        {
            get => _state;
            internal set
            {
                if (_state == value)
                    return;

                // Only a transition out of Running triggers termination, OnStopping and step
                // notifications; Stopped to Complete, for example, only stores the value.
                if (_state == ProcedureVisitState.Running)
                {
                    // TerminateVisit runs while the field still reads Running, so overrides see
                    // the state being left, not the one being entered. A plain Stop does not
                    // terminate the visit.
                    if (value == ProcedureVisitState.Complete || value == ProcedureVisitState.Aborted)
                        TerminateVisit();

                    _state = value;
                    OnPropertyChanged(nameof(State));

                    // OnStopping and NotifyStep run after the new state is stored, so handlers of
                    // Progressed and Completed read the new State.
                    OnStopping();

                    NotifyStep();
                }

                // This assignment always runs, so leaving Running sets the field and raises the
                // State change twice. Before the second write, OnStopping and NotifyStep have
                // already seen the new state, so NotifyStep can raise Completed when the new state
                // is Complete.
                _state = value;
                OnPropertyChanged(nameof(State));
            }
        }
        private ProcedureVisitState _state = ProcedureVisitState.Stopped;

        /// <summary>
        /// Gets the current action this procedure visitor selected as the next action to visit.
        /// </summary>
        public Action CurrentAction
        {
            get => _currentAction;
            set
            {
                // Equals, not reference equality, decides whether anything changes; setting an
                // equal action runs no hooks and does not reset IsStepping.
                if (!Equals(_currentAction, value))
                {
                    // Order seen by overrides: OnCurrentChanging still sees the old action in the
                    // field, IsAtStart is announced before OnCurrentChanged, and
                    // InitializeActionVisit runs last so per-action preparation starts after all
                    // change notifications.
                    OnCurrentChanging(_currentAction, value);
                    var previous = _currentAction;
                    _currentAction = value;
                    // IsAtStart is derived from CurrentAction, so its change is announced with
                    // every switch of action.
                    OnPropertyChanged(nameof(IsAtStart));
                    OnCurrentChanged(_currentAction, previous);
                    OnPropertyChanged(nameof(CurrentAction));
                    InitializeActionVisit();
                }
            }
        }
        private Action _currentAction;

        private List<Action> _visitedActions = new List<Action>();
        /// <summary> Gets a list of actions this visitor visited including duplicates if applicable. </summary>
        public List<Action> VisitedActions
        {
            get => _visitedActions;
            private set
            {
                if (!Equals(_visitedActions, value))
                {
                    _visitedActions = value;
                    OnPropertyChanged(nameof(VisitedActions));
                }
            }
        }

        private List<MotionAction> _visitedMotionActions = new List<MotionAction>();
        /// <summary> A collection of all the motion actions visited so far. </summary>
        internal List<MotionAction> VisitedMotionActions
        {
            get => _visitedMotionActions;
            private set
            {
                if (!Equals(_visitedMotionActions, value))
                {
                    _visitedMotionActions = value;
                    OnPropertyChanged(nameof(VisitedMotionActions));
                }
            }
        }

        /// <summary>
        /// Checks whether the current action of this visitor is the root of the simulation graph.
        /// </summary>
        protected internal virtual Boolean IsAtStart
        {
            // False while no action is selected, so a visitor that has never been reset is not at
            // start.
            get => CurrentAction != null && CurrentAction.Equals(SimulationGraph.Root);
        }

        public override String ToString()
        {
            // Procedure is never null after construction, so the "None" branch is reached only if
            // construction allowed a null.
            String graphName = Procedure == null ? "None" :
                String.IsNullOrEmpty(Procedure.Identity.Alias) ? "Unknown Graph" : Procedure.Identity.Alias,
            actionName = CurrentAction != null && CurrentAction.IsExecutionComplete ? "complete" : "incomplete";
            return String.Format("Visitor (state: {0}, procedure: {1}) action visit: {2}", State, graphName, actionName);
        }

        #endregion


        #region Protected Methods

        /// <summary>
        /// Begins a new procedure visit.
        /// </summary>
        /// <remarks>
        /// Sets the current action back to the root of the simulation graph and starts new lists of
        /// visited actions.
        /// </remarks>
        protected virtual void InitializeVisit()
        {
            // Setting the root goes through the CurrentAction setter, so the change hooks and
            // InitializeActionVisit run; if the root already equals the current action none of
            // them run.
            CurrentAction = SimulationGraph.Root;
            // Fresh lists are created rather than cleared, so a list reference taken before the
            // reset keeps the old history. Capacity is the graph's vertex count, which fits one
            // visit per action; revisits grow the list.
            VisitedActions = new List<Action>(SimulationGraph.VertexCount);
            VisitedMotionActions = new List<MotionAction>(SimulationGraph.VertexCount);
        }

        /// <summary>
        /// Performs any clean up that needs to be done after the procedure has been stopped.
        /// </summary>
        protected virtual void TerminateVisit() { /* no generic procedure visitor termination required */ }

        /// <summary>
        /// Performs any preparations that need to be done before interacting with an action.
        /// </summary>
        protected virtual void InitializeActionVisit() { IsStepping = false; }

        /// <summary>
        /// Performs any clean up that needs to be done after the visit to the current action has 
        /// ended, before moving on to the next action to visit.
        /// </summary>
        protected virtual void TerminateActionVisit() { IsStepping = false;  }

        /// <summary>
        /// Tests whether the specified action is the same as the action this procedure is currently set to work with.
        /// </summary>
        public Boolean IsCurrent(Action action) => CurrentAction != null && CurrentAction.Equals(action);
        #endregion


        #region Public Methods

        /// <summary>
        /// Empty by default; overrides prepare for a run before Run is called.
        /// </summary>
        public virtual void PrepareRun() {  }

        /// <summary>
        /// Starts automatic execution of this procedure, without any wait time in between action visits.
        /// </summary>
        public void Run() => State = ProcedureVisitState.Running;

        /// <summary>
        /// Stops the procedure without visiting any more actions.
        /// </summary>
        public void Stop() => State = ProcedureVisitState.Stopped;

        /// <summary>
        /// Called when <see cref="State"/> changes away from <see cref="ProcedureVisitState.Running"/>.
        /// </summary>
        protected virtual void OnStopping() { }

        /// <summary>
        /// Called before a new <see cref="Action"/> is set as the <see cref="CurrentAction"/>.
        /// </summary>
        /// <param name="current">The action that is current before resetting to the specified action.</param>
        /// <param name="incoming">The action that is to be current after resetting this visitor.</param>
        protected virtual void OnCurrentChanging(Action current, Action incoming) { }

        /// <summary>
        /// Called after a new <see cref="Action"/> is set as the <see cref="CurrentAction"/>.
        /// </summary>
        /// <param name="current">The action that was set as <see cref="CurrentAction"/>.</param>
        /// <param name="previous">The action that was current before the the new one is set.</param>
        protected virtual void OnCurrentChanged(Action current, Action previous) { }

        /// <summary>
        /// Clears any action visit history on this visitor object and sets the current action back to the start.
        /// </summary>
        /// <param name="terminate">
        /// Whether the current visit should be terminated before resetting.
        /// </param>
        public void Reset(Boolean terminate)
        {
            // Reset does not touch State and raises no Resetting event by itself.
            if (terminate)
                TerminateVisit();

            // The action is set back to the root before the history lists are replaced, so
            // OnCurrentChanged overrides still see the previous visit's lists.
            InitializeVisit();
        }

        /// <summary> Determines whether all procedures in the given list have synchronous current actions. </summary>
        /// <param name="procedures"> The procedures whose synchronous states to test. </param>
        /// <param name="exception">
        /// A <see cref="Exception"/> object to receive an exception if two or more procedures are asynchronous
        /// to each other.
        /// </param>
        /// <returns>
        /// <c>true</c> if there are fewer than two procedures specified or the current action in every procedure
        /// in the given list is a synchronous motion action; otherwise <c>false</c>.
        /// </returns>
        /// <seealso cref="AreAllSynchronous(IReadOnlyList{ProcedureVisitor}, out Exception)"/>
        public static Boolean AreAllSynchronous(IReadOnlyList<Procedure> procedures, out Exception exception) =>
            AreAllSynchronous(procedures.Select(p => p.Executor).ToList(), out exception);

        /// <summary>
        /// Determines whether all visitors in the given list have synchronous current actions.
        /// </summary>
        /// <param name="visitors">The visitors whose synchronous states to test.</param>
        /// <param name="exception">
        /// A <see cref="Exception"/> object to receive an exception if two or more procedures are
        /// asynchronous to each other.
        /// </param>
        /// <returns>
        /// <c>true</c> if there are fewer than two visitors specified or the current action in every visitor
        /// in the given list is a synchronous motion action; otherwise <c>false</c>.
        /// </returns>
        public static Boolean AreAllSynchronous(IReadOnlyList<ProcedureVisitor> visitors, out Exception exception)
        {
            exception = null;
            // With zero or one visitor there is nothing to compare, so stepping counts as
            // synchronous.
            if (visitors.Count < 2) return true;
            var curActions = visitors.Select(p => p.CurrentAction).ToList();
            var curMotions = curActions.OfType<MotionAction>().ToList();
            // Any current action that is not a MotionAction, including a null one, makes the
            // counts differ and fails the check.
            if (curActions.Count != curMotions.Count)
            {
                exception = AsynchronousProcedureSteppingException;
                return false;
            }
            if (curMotions.All(m => m.IsSynchronous))
            {
                // Every motion must be synchronous and all must share the same Sync value; for
                // example two visitors at syncs A and A pass, A and B fail.
                if (curMotions.Select(m => m.Sync).Distinct().Count() == 1) return true;
            }
            exception = AsynchronousProcedureSteppingException;
            return false;
        }

        /// <summary>
        /// A new exception object is built on each read, so callers never share one instance.
        /// </summary>
        internal static Exception AsynchronousProcedureSteppingException =>
            new NotSupportedException("Stepping is not supported through multiple asynchronous procedures.");
        #endregion

        #region Disposable Implementation

        /// <summary>
        /// Gets a <see cref="Boolean"/> flag that indicates whether this object is already being disposed.
        /// </summary>
        protected Boolean IsBeingDisposed;

        /// <summary>
        /// Dispose this object, if the object was not already being disposed.
        /// </summary>
        public void Dispose()
        {
            // The flag is set before Dispose(true) runs, so a second call, including one made from
            // Stop handlers during disposal, returns at once.
            if (IsBeingDisposed) return;
            IsBeingDisposed = true;
            Dispose(true);
        }

        protected virtual void Dispose(Boolean disposeManagedResources)
        {
            if (!disposeManagedResources) return;
            // Stopping first lets Progressed and Completed reach their subscribers one last time
            // before the subscriptions are cleared.
            Stop();
            ClearAllSubscriptions();
        }

        /// <summary>
        /// Removes all subscribers from the events of this object.
        /// </summary>
        public virtual void ClearAllSubscriptions() { _resetting = null; _progressed = null; _completed = null; }
        #endregion
    }
}
