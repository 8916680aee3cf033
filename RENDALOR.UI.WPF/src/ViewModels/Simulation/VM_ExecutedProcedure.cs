/*
 * Wraps a solved procedure for the simulation UI. It flattens the procedure's nested action sets
 * into a list of per-action wrappers, shows that list through two live-filtered views (completed
 * and remaining) and tracks which wrapper the executor is on. Executor Resetting and Progressed
 * events only record the touched actions in a concurrent set. RefreshActionsProgress later raises
 * IsExecutionComplete changes for those actions, the live filters move the wrappers between views,
 * and the view change handlers update the counts on the dashboard's UI sync context. RebuildAsync
 * reuses earlier wrappers keyed by action and recreates the views and the search, breakpoint and
 * alert managers. Dispose detaches the executor and view handlers.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using RENDALOR.Collections;
using RENDALOR.Helpers;
using RENDALOR.Procedures;
using RENDALOR.Procedures.Actions;
using RENDALOR.Procedures.Executors;
using RENDALOR.UI.Interactivity;
using RENDALOR.UI.Primitives;
using RENDALOR.UI.ViewModels;
using RENDALOR.UI.WPF.Interactivity.Notifications;
using RENDALOR.UI.WPF.Runtime;
using RENDALOR.UI.WPF.ViewModels.Simulation;
using Prism.Commands;
using static RENDALOR.Helpers.DebugHelpers;
using Action = RENDALOR.Procedures.Actions.Action;
namespace RENDALOR.UI.WPF.ViewModels.Simulation
{
   public class VM_ExecutedProcedure : VM_Base,
      IEquatable<Procedure>,
      IEquatable<VM_ExecutedProcedure>,
      IDisposable {

      /// <summary>
      /// Held while the action list and wrapper map are built, and passed to
      /// EnableCollectionSynchronization so WPF takes the same lock when it reads Actions.
      /// </summary>
      private readonly object
         _lock = new object();

      private readonly object
         _updatedActionsLock = new object();

      /// <summary>
      /// Used as a concurrent set; the byte value is always 0. The executor event handlers add
      /// entries and RefreshActionsProgress drains them.
      /// </summary>
      private ConcurrentDictionary<IAction, byte>
         UpdatedActions { get; } = new ConcurrentDictionary<IAction, byte>();

      private int
         _controllerIndex,
         _index;

      /// <summary>
      /// Keys are only leaf actions, because CacheActionSet recurses into nested sets instead of
      /// adding them. The whole map is swapped on each rebuild.
      /// </summary>
      private Dictionary<IAction, VM_ExecutedAction>
         _wrappedActions = new Dictionary<IAction, VM_ExecutedAction>();

      private ObservableCollection<VM_ExecutedAction>
         _actions;

      private CollectionViewSource
         _pastActionsViewSource;

      private int
         _pastActionsCount;

      private CollectionViewSource
         _futureActionsViewSource;

      private int
         _futureActionsCount;

      private VM_ExecutedAction
         _currentAction;

      private ICommand
         _setExecutedActionCommand;

      private VM_AlertManager
         _alertManager;

      private VM_BreakpointManager
         _breakpointManager;

      private VM_ExecutedProcedureSearch
         _search;

      private int
         _selectedUtilityTab;

      /// <summary>
      /// The past and future flags make the view change handlers ignore events raised while their
      /// own queued update is running.
      /// </summary>
      private bool
         _isRebuilding,
         _isRefreshing,
         _isPastUpdating,
         _isFutureUpdating;

      public VM_ExecutedProcedure(VM_SimulationDashboard dashboard, Procedure procedure)
      {
         SimulationDashboard = dashboard;
         Procedure = procedure;
         // Both handlers are removed again in Dispose.
         Procedure.Executor.Resetting += OnExecutionReset;
         Procedure.Executor.Progressed += OnExecutionProgress;
         ShowErrors =
            new DelegateCommand(() => SelectedUtilityTab = 0);
         ShowBreakpoint =
            new DelegateCommand(() => SelectedUtilityTab = 1);
         ShowSearch =
            new DelegateCommand(() => SelectedUtilityTab = 2);
         _setExecutedActionCommand =
            new DelegateCommand<VM_ExecutedAction>(SetExecutedAction);
         // RebuildAsync contains no await, so it runs to completion on the constructor's thread;
         // the returned task is discarded and its errors are logged inside. If the procedure is
         // not solved, Actions and both views stay null.
         RebuildAsync();
      }

      protected internal VM_SimulationDashboard SimulationDashboard { get; }

      public int ControllerIndex
      {
         get => _controllerIndex;
         internal set
         {
            if (_controllerIndex == value)
               return;
            _controllerIndex = value;
            OnPropertyChanged(nameof(ControllerIndex));
         }
      }

      public int Index
      {
         get => _index;
         internal set
         {
            if (_index == value)
               return;
            _index = value;
            // Alias is raised too because its last fallback reads Index.
            OnPropertyChanged(nameof(Alias));
            OnPropertyChanged(nameof(Index));
         }
      }

      protected internal Procedure Procedure { get; }

      [DependsOn(nameof(Procedure))]
      public string Alias
      {
         // Tries the procedure alias, then the alias of the first motion's actor in the simulation
         // graph, then the index; an unnamed procedure with no motions at Index 3 gives "Procedure
         // #3".
         get
         {
            var alias =
               Procedure?.Identity.Alias;
            if (string.IsNullOrEmpty(alias))
               alias = Procedure.SimulationGraph?.Motions?.FirstOrDefault()?.Actor?.Identity.Alias;
            if (string.IsNullOrEmpty(alias))
               alias = $"Procedure #{Index}";
            return alias;
         }
      }

      protected internal Dictionary<IAction, VM_ExecutedAction> WrappedActions
      {
         get => _wrappedActions;
         private set
         {
            if (object.Equals(_wrappedActions, value))
               return;
            _wrappedActions = value;
            OnPropertyChanged(nameof(WrappedActions));
         }
      }

      internal ObservableCollection<VM_ExecutedAction> Actions
      {
         get => _actions;
         private set
         {
            if (object.Equals(_actions, value))
               return;
            _actions = value;
            OnPropertyChanged(nameof(Actions));
         }
      }

      /// <summary>
      /// Null until SetActions has run at least once.
      /// </summary>
      public ICollectionView PastActionsView => _pastActionsViewSource?.View;

      public int PastActionsCount
      {
         get => _pastActionsCount;
         internal set {
            if (_pastActionsCount == value)
               return;
            _pastActionsCount = value;
            OnPropertyChanged(nameof(PastActionsMessage));
            OnPropertyChanged(nameof(PastActionsCount));
         }
      }

      [DependsOn(nameof(PastActionsCount))]
      public string PastActionsMessage
      {
         // Examples: 0 gives "no completed actions", 1 gives "1 completed action", 5 gives "5
         // completed actions".
         get
         {
            if (PastActionsCount == 0)
               return "no completed actions";
            var s = PastActionsCount > 1 ? "s" : "";
            return $"{PastActionsCount} completed action{s}";
         }
      }

      public ICollectionView FutureActionsView => _futureActionsViewSource?.View;

      public int FutureActionsCount
      {
         get => _futureActionsCount;
         internal set
         {
            if (_futureActionsCount == value)
               return;
            _futureActionsCount = value;
            OnPropertyChanged(nameof(FutureActionsMessage));
            OnPropertyChanged(nameof(FutureActionsCount));
         }
      }

      [DependsOn(nameof(FutureActionsCount))]
      public string FutureActionsMessage
      {
         get
         {
            // Uses the same pluralisation as PastActionsMessage, with "remaining" wording.
            if (FutureActionsCount == 0)
               return "no remaining actions";
            var s = FutureActionsCount > 1 ? "s" : "";
            return $"{FutureActionsCount} remaining action{s}";
         }
      }

      public VM_ExecutedAction CurrentAction
      {
         get => _currentAction;
         // The old wrapper is unmarked before the new one is marked, so at most one wrapper from
         // this setter is executing; both view filters exclude an executing wrapper.
         protected internal set
         {
            if (object.Equals(_currentAction, value))
               return;
            if (_currentAction != null)
               _currentAction.IsExecuting = false;
            _currentAction = value;
            OnPropertyChanged(nameof(CurrentAction));
            if (_currentAction != null)
               _currentAction.IsExecuting = true;
            RefreshActionsProgress();
         }
      }

      public ICommand SetExecutedActionCommand
      {
         get => _setExecutedActionCommand;
         private set
         {
            if (object.Equals(_setExecutedActionCommand, value))
               return;
            _setExecutedActionCommand = value;
            OnPropertyChanged(nameof(SetExecutedActionCommand));
         }
      }

      public VM_AlertManager AlertManager {
         get => _alertManager;
         private set {
            if (object.Equals(_alertManager, value))
               return;
            _alertManager = value;
            OnPropertyChanged(nameof(AlertManager));
         }
      }

      public VM_BreakpointManager BreakpointManager
      {
         get => _breakpointManager;
         private set
         {
            if (object.Equals(_breakpointManager, value))
               return;
            _breakpointManager = value;
            OnPropertyChanged(nameof(BreakpointManager));
         }
      }

      public VM_ExecutedProcedureSearch Search
      {
         get => _search;
         private set {
            if (object.Equals(_search, value))
               return;
            // The replaced search object is disposed here; the breakpoint and alert setters do not
            // dispose their old values.
            _search?.Dispose();
            _search = value;
            OnPropertyChanged(nameof(Search));
         }
      }

      public ICommand ShowErrors { get; }

      public ICommand ShowBreakpoint { get; }

      public ICommand ShowSearch { get; }

      /// <summary>
      /// 0 is errors, 1 is breakpoints and 2 is search, matching the three Show commands.
      /// </summary>
      public int SelectedUtilityTab
      {
         get => _selectedUtilityTab;
         set
         {
            if (_selectedUtilityTab == value)
               return;
            _selectedUtilityTab = value;
            OnPropertyChanged(nameof(SelectedUtilityTab));
         }
      }

      /// <summary>
      /// For example "[2] Procedure #2" for an unnamed procedure without motions.
      /// </summary>
      public override string ToString() => $"[{Index}] {Alias}";

      /// <summary>
      /// Rebuild the collection of executed actions wrapping the procedure
      /// and bind them to observable collections for UI updates.
      /// </summary>
      internal async Task RebuildAsync(CancellationToken? cancel = null) {
         // On an unsolved procedure the earlier wrappers, views and managers are all left as they
         // were.
         if (!Procedure.IsSolved)
            return;
         try
         {
            _isRebuilding = true;
            // The root is cast to ActionSet; any other root type throws, and the catch below logs
            // it.
            var currentActions =
               new VM_ExecutedActionSet(0, -1, Procedure, (ActionSet)Procedure.Root);
            // The counts are zeroed here; the view change handlers set them again from the new
            // views.
            PastActionsCount = FutureActionsCount = 0;
            cancel?.ThrowIfCancellationRequested();
            // A copy of the old map, so existing wrapper objects can be reused for actions that
            // are still present.
            var priorActions =
               WrappedActions.ToDictionary(entry => entry.Key, entry => entry.Value);
            lock (_lock) {
               var actions =
                  new List<VM_ExecutedAction>(Procedure.SimulationGraph.VertexCount);
               var updatedActions =
                  new Dictionary<IAction, VM_ExecutedAction>(actions.Capacity);
               CacheActionSet(currentActions, priorActions, ref actions, ref updatedActions);
               SetActions(actions);
               WrappedActions = updatedActions;
            }
            // Cancellation throws OperationCanceledException, which is logged by the catch;
            // whatever was replaced before that point stays replaced.
            cancel?.ThrowIfCancellationRequested();
            OnPropertyChanged(nameof(Alias));
            RefreshActionsProgress();
            // The current action is cleared and then set again, moving the executor back to it
            // only if it is elsewhere, so the new wrapper, not the stale one, is marked executing.
            var currentAction = CurrentAction;
            CurrentAction = null;
            if (currentAction != null && Procedure.Executor.IsCurrent(currentAction.Action))
               CurrentAction = WrappedActions.TryGetValue(currentAction.Action, out var rewrapped) ? rewrapped : null;
            else if (currentAction != null)
               SetExecutedAction(currentAction);
            cancel?.ThrowIfCancellationRequested();
            // The managers are created after WrappedActions and the views are replaced, so they
            // are built against the new wrappers.
            Search = new VM_ExecutedProcedureSearch(this);
            cancel?.ThrowIfCancellationRequested();
            BreakpointManager = new VM_BreakpointManager(this);
            cancel?.ThrowIfCancellationRequested();
            AlertManager = new VM_AlertManager(this);
            cancel?.ThrowIfCancellationRequested();
         }
         catch (Exception e) {
            // Errors are logged and not rethrown, so the returned task does not fault from these.
            WriteLine(typeof(VM_ExecutedProcedure), $"{e}", nameof(RebuildAsync));
         }
         finally {
            _isRebuilding = false;
         }
      }

      private void SetActions(List<VM_ExecutedAction> actions) {
         // A new collection is created each time, so new views are built instead of the old ones
         // being refreshed.
         Actions =
            new ObservableCollection<VM_ExecutedAction>(actions);
         // Lets WPF read and update bindings on Actions from threads other than the UI thread,
         // locking on _lock.
         BindingOperations.EnableCollectionSynchronization(Actions, _lock);
         _pastActionsViewSource =
            new CollectionViewSource
            {
               Source = Actions,
               IsLiveFilteringRequested = true
            };
         // When a wrapper raises PropertyChanged for IsExecutionComplete, the view runs its filter
         // again for that item without a full refresh.
         _pastActionsViewSource.LiveFilteringProperties.Add("IsExecutionComplete");
         _futureActionsViewSource =
            new CollectionViewSource
            {
               Source = Actions,
               IsLiveFilteringRequested = true
            };
         _futureActionsViewSource.LiveFilteringProperties.Add("IsExecutionComplete");
         // Views are reachable only through these properties, so bindings are told about the new
         // instances before filters are attached.
         OnPropertyChanged(nameof(PastActionsView));
         OnPropertyChanged(nameof(FutureActionsView));
         PastActionsView.Filter =
            a => {
               var action = (VM_ExecutedAction)a;
               // Completed and not executing; the future filter takes not complete and not
               // executing, so the executing wrapper appears in neither list.
               return !action.IsExecuting && action.IsExecutionComplete;
            };
         PastActionsView.CollectionChanged +=
            OnPastActionsChanged;
         FutureActionsView.CollectionChanged +=
            OnFutureActionsChanged;
         FutureActionsView.Filter =
            a => {
               var action = (VM_ExecutedAction)a;
               return !action.IsExecuting && !action.IsExecutionComplete;
            };
      }

      /// <summary>
      /// Walks the set depth-first and appends leaves in order, so a root [A, set[B, C], D] yields
      /// A, B, C, D. A reused wrapper gets Rebuild so it reflects the new procedure state while
      /// keeping its identity for bindings. If the same action appears twice, the map holds one
      /// entry but the list gets both.
      /// </summary>
      private static void CacheActionSet(VM_ExecutedActionSet set, Dictionary<IAction, VM_ExecutedAction> priorActions, ref List<VM_ExecutedAction> actions, ref Dictionary<IAction, VM_ExecutedAction> wrappedActions, CancellationToken? cancel = null) {
         foreach (var action in set.Actions) {
            cancel?.ThrowIfCancellationRequested();
            if (action is VM_ExecutedActionSet child) {
               CacheActionSet(child, priorActions, ref actions, ref wrappedActions, cancel);
               continue;
            }
            if (priorActions.TryGetValue(action.Action, out var cachedAction)) {
               cachedAction.Rebuild();
               wrappedActions[action.Action] = cachedAction;
               actions.Add(cachedAction);
            }
            else {
               wrappedActions[action.Action] = action;
               actions.Add(action);
            }
         }
      }

      /// <summary>
      /// Only records which actions changed; the views update on the next RefreshActionsProgress.
      /// Silent resets and other argument types are ignored.
      /// </summary>
      private void OnExecutionReset(object sender, EventArgs e) {
         var args =
            e as ProcedureExecutionUpdateEventArgs;
         if (args?.IsSilent ?? false)
            return;
         if (args == null)
            return;
         foreach (var action in args.UpdatedActions)
            UpdatedActions[action] = 0;
      }

      private void OnExecutionProgress(object sender, EventArgs e) {
         var args =
            e as ProcedureExecutionUpdateEventArgs;
         // A null argument also returns here, because the null-coalesced IsSilent becomes true.
         if (args?.IsSilent ?? true)
            return;
         foreach (var action in args.UpdatedActions)
            UpdatedActions[action] = 0;
      }

      private void SetExecutedAction(VM_ExecutedAction toExecute) {
         // Selection is ignored while the dashboard cannot execute.
         if (!(SimulationDashboard?.CanExecute ?? false))
            return;
         // Clicking the action that is already current steps once instead of seeking to its start.
         if (Procedure.Executor.IsCurrent(toExecute.Action) && SimulationDashboard.CanStep) {
            SimulationDashboard.Step(null, true);
            return;
         }
         try {
            // note small bias post-action to 
            // make the action *current* (in time)
            var ε = 0.0;
            // Known-duration actions longer than 1e-3 are targeted just past their start; an
            // action starting at 4.0 with duration 2.0 is stepped to 4.001. Shorter or unsized
            // actions use the exact start time.
            if (toExecute.Action is
               IKnownDurationAction sized && sized.Duration > 1e-3)
               ε = 1e-3;
            SimulationDashboard.StepTo((toExecute.Action.StartTime + ε), toExecute.Action, Procedure, true);
            RefreshActionsProgress();
         }
         catch (Exception e) {
            // Failures are shown to the user as an alert instead of being logged.
            UIClient.Notify(new AlertNotification("action selection failed", e.Message));
         }
      }

      internal void OnControlGroupExecutionProgressed() {
         // A current action with no wrapper, or no current action, clears CurrentAction; the
         // setter then refreshes progress.
         var current = Procedure.Executor.CurrentAction;
         CurrentAction =
            current != null && WrappedActions.TryGetValue(
               current, out var action) ? action : null;
      }

      private void RefreshActionsProgress(CancellationToken? cancel = null) {
         try {
            _isRefreshing = true;
            var options = new ParallelOptions
            {
               CancellationToken = cancel ?? CancellationToken.None
            };
            // ToList takes a snapshot, so actions added by executor events during the loop stay in
            // the set for a later call.
            Parallel.ForEach(UpdatedActions.ToList(), options, action => {
               if (WrappedActions.TryGetValue(action.Key, out var executed)) {
                  executed.OnPropertyChanged("IsExecutionComplete");
                  // An entry is removed only after its wrapper is notified; actions with no
                  // wrapper stay queued, for example until a rebuild adds one.
                  UpdatedActions.TryRemove(action.Key, out var _);
                  options.CancellationToken.ThrowIfCancellationRequested();
               }
            });
            // Breakpoints are checked against the executor's current visit time after every
            // refresh.
            BreakpointManager.BreakIfNeeded(Procedure.Executor.CurrentVisitTime);
         }
         catch (Exception e) {
            // Cancellation and other failures are logged and not rethrown.
            WriteLine(typeof(VM_ExecutedProcedure), $"{e}", nameof(RefreshActionsProgress));
         }
         finally {
            _isRefreshing = false;
         }
      }

      private void OnPastActionsChanged(object sender, NotifyCollectionChangedEventArgs args) {
         if (_isPastUpdating)
            return;
         // The work is posted to the dashboard's UI sync context because view Count and currency
         // must be read there.
         AsyncHelpers.BeginInvoke(SimulationDashboard.UISyncContext, () => {
            try {
               _isPastUpdating = true;
               var view = (CollectionView)PastActionsView;
               // When the completed list is expanded, the most recently completed action becomes
               // the view's current item.
               if (SimulationDashboard.ArePastActionsExpanded)
                  view.MoveCurrentToLast();
               PastActionsCount = view.Count;
            }
            catch (Exception e) {
               WriteLine(typeof(VM_ExecutedProcedure), $"{e}", nameof(OnPastActionsChanged));
            }
            finally {
               _isPastUpdating = false;
            }
         });
      }

      private void OnFutureActionsChanged(object sender, NotifyCollectionChangedEventArgs args) {
         if (_isFutureUpdating)
            return;
         AsyncHelpers.BeginInvoke(SimulationDashboard.UISyncContext, () => {
            try {
               _isFutureUpdating = true;
               var view = (CollectionView)FutureActionsView;
               // When the remaining list is expanded, the next remaining action becomes the view's
               // current item.
               if (SimulationDashboard.AreFutureActionsExpanded)
                  view.MoveCurrentToFirst();
               FutureActionsCount = view.Count;
            }
            catch (Exception e) {
               WriteLine(typeof(VM_ExecutedProcedure), $"{e}", nameof(OnFutureActionsChanged));
            }
            finally {
               _isFutureUpdating = false;
            }
         });
      }

      /// <summary>
      /// Equality goes through the underlying Procedure, so a wrapper equals its own procedure and
      /// any other wrapper of the same procedure.
      /// </summary>
      public override bool Equals(object other) {
         var wrapper =
            other as VM_ExecutedProcedure;
         return wrapper != null
            ? Equals(wrapper)
            : Equals(other as Procedure);
      }

      public bool Equals(Procedure other) {
         return Procedure.Equals(other);
      }

      public bool Equals(VM_ExecutedProcedure other) {
         return Equals(other?.Procedure);
      }

      public override int GetHashCode() {
         // The hash comes from the procedure's identity GUID, not from the wrapper instance.
         return Procedure.Identity.GUID.GetHashCode();
      }

      public void Dispose() {
         // Only Search is disposed here; the breakpoint and alert managers are left as they are.
         Search?.Dispose();
         if (Procedure.Executor != null) {
            Procedure.Executor.Resetting -= OnExecutionReset;
            Procedure.Executor.Progressed -= OnExecutionProgress;
         }
         if (PastActionsView != null)
            PastActionsView.CollectionChanged -= OnPastActionsChanged;
         if (FutureActionsView != null)
            FutureActionsView.CollectionChanged -= OnFutureActionsChanged;
      }
   }
}
