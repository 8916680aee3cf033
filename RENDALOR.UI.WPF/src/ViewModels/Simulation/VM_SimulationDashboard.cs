using RENDALOR.Alerts;
using RENDALOR.Control;
using RENDALOR.Control.Subsystems.Execution;
using RENDALOR.Helpers;
using RENDALOR.Procedures;
using RENDALOR.Procedures.Executors;
using RENDALOR.Procedures.Solvers;
using RENDALOR.Resources;
using RENDALOR.Tasks;
using RENDALOR.UI.Composition;
using RENDALOR.UI.Shells;
using RENDALOR.UI.ViewModels;
using RENDALOR.UI.WPF.Interactivity.Notifications;
using RENDALOR.UI.WPF.Runtime;
using RENDALOR.UI.WPF.ViewModels.Motion.Planning;
using RENDALOR.Units.Time;

using Prism.Commands;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;

using Action = RENDALOR.Procedures.Actions.Action;

namespace RENDALOR.UI.WPF.ViewModels.Simulation
{
    /// <summary>
    /// The view model for the project dashboard.
    /// </summary>
    public class VM_SimulationDashboard : VM_Base, IDisposable, IRegionManagerAware
    {
        /// <summary>
        /// The symbol displayed for the loop operation.
        /// </summary>
        public const string LoopSymbol = "↻";

        /// <summary>
        /// The symbol displayed for the step forward operation.
        /// </summary>
        public const string NextSymbol = "⏭";

        /// <summary>
        /// The symbol displayed for the execute operation.
        /// </summary>
        public const string ExecuteSymbol = "⏯";

        /// <summary>
        /// The symbol displayed for the step back operation.
        /// </summary>
        public const string PreviousSymbol = "⏮";

        /// <summary>
        /// The symbol displayed for the reset operation.
        /// </summary>
        public const string ResetSymbol = "⌫";

        /// <summary>
        /// The synchronization context of the UI thread this view model was created on.
        /// </summary>
        internal readonly SynchronizationContext UISyncContext;

        private readonly EventHandler _progressHandler;
        private readonly EventHandler _stopHandler;
        private readonly object _lock = new object();

        /// <summary>
        /// Initializes a new instance of the <see cref="VM_SimulationDashboard"/> class.
        /// </summary>
        public VM_SimulationDashboard()
        {
            // Falls back to the main dispatcher's context when the view model is built off the UI
            // thread, so every BeginInvoke and Invoke below still marshals to the UI thread.
            UISyncContext = SynchronizationContext.Current ?? new DispatcherSynchronizationContext(UIClient.GetMainDispatcher());

            // Both handlers are stored as delegates so the exact same instances can be
            // unsubscribed later; a fresh lambda at the removal site would not match and the
            // handler would stay attached.
            _progressHandler = (s, e) => OnExecutionProgressed(s, e);
            // Stopping is routed to the progress handler so the displayed time and procedure views
            // refresh at the point where execution halted.
            _stopHandler = (s, e) => OnExecutionProgressed(s, e);

            Procedures = new ObservableCollection<VM_ExecutedProcedure>();
            // Lets WPF accept changes to Procedures made from other threads as long as they are
            // made under _lock; HandleProgress and OnProcedureCollectionChanged take the same
            // lock.
            BindingOperations.EnableCollectionSynchronization(Procedures, _lock);

            ProceduresView = CollectionViewSource.GetDefaultView(Procedures);
            // Deferring the refresh applies grouping and sorting in one pass instead of re-sorting
            // after each description is added.
            using (ProceduresView.DeferRefresh())
            {
                // Groups by controller and sorts by position within it; both values are assigned
                // in SortProcedures, so the view order is only correct after that runs.
                ProceduresView.GroupDescriptions.Add(new PropertyGroupDescription("ControllerIndex"));
                ProceduresView.SortDescriptions.Add(new SortDescription("Index", ListSortDirection.Ascending));
            }

            SolveCommand = new DelegateCommand(Solve);
            CancelSolutionCommand = new DelegateCommand(CancelSolution);

            ValidateTimeRatioCommand = new DelegateCommand<string>(input =>
            {
                // Invariant culture means "1.5" is read as one and a half whatever the user's
                // locale; text that fails to parse leaves the ratio unchanged.
                if (double.TryParse(input, NumberStyles.Any, CultureInfo.InvariantCulture, out var timeRatio))
                    TimeRatio = timeRatio;

                // Clearing focus ends editing in the textbox, so it shows the value the view model
                // holds again whether or not the input was accepted.
                Keyboard.ClearFocus();
            });

            ValidateHoursCommand = new DelegateCommand<string>(input =>
            {
                if (int.TryParse(input, out var hours))
                {
                    // Only the typed field replaces the current time and the other fields keep
                    // their current values. Out-of-range values carry over: from 00:01:30.000,
                    // typing 90 minutes gives 01:30:30, which is 5430 s.
                    var time = new TimeSpan(0, hours, ExecutionTime.Minutes, ExecutionTime.Seconds, ExecutionTime.Milliseconds);
                    // Days are dropped from the rebuilt time; the non-blocking step runs on a
                    // worker thread and is ignored if CanExecute is false or another step is still
                    // running.
                    StepTo((s)time.TotalSeconds, null, null, false);
                }

                Keyboard.ClearFocus();
            });

            ValidateMinutesCommand = new DelegateCommand<string>(input =>
            {
                if (int.TryParse(input, out var minutes))
                {
                    // From 00:02:10.250, typing 5 minutes gives 00:05:10.250, so the step goes to
                    // 310.25 s.
                    var time = new TimeSpan(0, ExecutionTime.Hours, minutes, ExecutionTime.Seconds, ExecutionTime.Milliseconds);
                    StepTo((s)time.TotalSeconds, null, null, false);
                }

                Keyboard.ClearFocus();
            });

            ValidateSecondsCommand = new DelegateCommand<string>(input =>
            {
                if (int.TryParse(input, out var seconds))
                {
                    // From 00:00:10.250, typing 75 seconds carries into the minutes and gives
                    // 00:01:15.250, which is 75.25 s.
                    var time = new TimeSpan(0, ExecutionTime.Hours, ExecutionTime.Minutes, seconds, ExecutionTime.Milliseconds);
                    StepTo((s)time.TotalSeconds, null, null, false);
                }

                Keyboard.ClearFocus();
            });

            ValidateMillisecondsCommand = new DelegateCommand<string>(input =>
            {
                if (int.TryParse(input, out var milliseconds))
                {
                    // From 00:00:10.250, typing 1500 milliseconds gives 00:00:11.500, which is
                    // 11.5 s.
                    var time = new TimeSpan(0, ExecutionTime.Hours, ExecutionTime.Minutes, ExecutionTime.Seconds, milliseconds);
                    StepTo((s)time.TotalSeconds, null, null, false);
                }

                Keyboard.ClearFocus();
            });

            ExecuteCommand = new DelegateCommand(ToggleExecution);
            StepBackCommand = new DelegateCommand<IShell>(s => Step(s, false));
            StepForwardCommand = new DelegateCommand<IShell>(s => Step(s, true));
            ResetCommand = new DelegateCommand(ResetExecution);
            LoopCommand = new DelegateCommand(LoopExecution);
            // A ratio of 1 runs the simulation at real-time speed.
            ResetTimeRatioCommand = new DelegateCommand(() => TimeRatio = 1d);
            // The command runs asynchronously because opening the timeline creates a shell on its
            // own UI thread.
            ShowTimelineCommand = new AsyncCommand<IShell>(s => ShowTimeline(s), null, null);
        }

        /// <summary>
        /// A list of procedure executions.
        /// </summary>
        internal ObservableCollection<VM_ExecutedProcedure> Procedures { get; }

        /// <summary>
        /// Gets the source view of the procedure executions.
        /// </summary>
        public ICollectionView ProceduresView { get; }

        /// <inheritdoc cref="ICollection.Count" />
        public int ProcedureCount => Procedures?.Count ?? 0;

        /// <summary>
        /// Gets a set containing the robot controllers that are currently being used in this simulation.
        /// </summary>
        private HashSet<RobotController> Controllers { get; } = new HashSet<RobotController>();

        /// <summary>
        /// Shared empty sequences stand in when event args carry no NewItems or OldItems, so the
        /// foreach loops never run over null.
        /// </summary>
        private static readonly IEnumerable<RobotController> _noControllers = Enumerable.Empty<RobotController>();
        private static readonly IEnumerable<Procedure> _noProcedures = Enumerable.Empty<Procedure>();

        /// <summary>
        /// Gets the region manager for this view model.
        /// </summary>
        public IExtendedRegionManager RegionManager
        {
            get => _regionManager;
            set
            {
                if (!Equals(_regionManager, value))
                {
                    _regionManager = value;
                    OnPropertyChanged(nameof(RegionManager));
                }
            }
        }   private IExtendedRegionManager _regionManager;

        /// <summary>
        /// Gets or sets the shell hosting the timeline.
        /// </summary>
        private IShell TimelineShell
        {
            get => _timelineShell;
            set
            {
                if (!Equals(_timelineShell, value))
                {
                    _timelineShell = value;
                    OnPropertyChanged(nameof(TimelineShell));
                }
            }
        }   private IShell _timelineShell;

        /// <summary>
        /// Gets or sets the control group whose procedures are displayed.
        /// </summary>
        private ControlGroup ControlGroup
        {
            get => _controlGroup;
            set
            {
                if (!Equals(_controlGroup, value))
                {
                    _controlGroup = value;
                    OnPropertyChanged(nameof(ControlGroup));
                    // Solver, CanExecute, Executor, IsExecuting, IsLooping and TimeRatio all read
                    // through the control group, so bindings must re-read them whenever it
                    // changes.
                    OnPropertyChanged(nameof(Solver));
                    OnPropertyChanged(nameof(CanExecute));
                    OnPropertyChanged(nameof(Executor));
                    OnPropertyChanged(nameof(IsExecuting));
                    OnPropertyChanged(nameof(IsLooping));
                    OnPropertyChanged(nameof(TimeRatio));
                }
            }
        }   private ControlGroup _controlGroup;

        /// <summary>
        /// Gets or sets a value indicating whether the past actions of the procedures are expanded.
        /// </summary>
        public bool ArePastActionsExpanded
        {
            get => _arePastActionsExpanded;
            set
            {
                if (_arePastActionsExpanded == value)
                    return;

                // The flag is written and the procedure views are walked on the UI thread, because
                // the per-procedure collection views belong to that thread.
                AsyncHelpers.Invoke(UISyncContext, () =>
                {
                    try
                    {
                        _arePastActionsExpanded = value;
                        foreach (var p in Procedures)
                        {
                            if (_arePastActionsExpanded)
                                p.PastActionsView.MoveCurrentToLast();

                            // The cast assumes each PastActionsView is a CollectionView; any other
                            // view type throws, which is caught and logged below.
                            p.PastActionsCount = ((CollectionView)p.PastActionsView).Count;
                        }
                    }
                    catch (Exception e)
                    {
                        DebugHelpers.WriteLine(typeof(VM_SimulationDashboard), e.ToString(), nameof(ArePastActionsExpanded));
                    }
                });
                // Raised after the synchronous Invoke returns, so listeners already see the
                // updated flag and counts.
                OnPropertyChanged(nameof(ArePastActionsExpanded));
            }
        }   private bool _arePastActionsExpanded;

        /// <summary>
        /// Gets or sets a value indicating whether the future actions of the procedures are expanded.
        /// </summary>
        public bool AreFutureActionsExpanded
        {
            get => _areFutureActionsExpanded;
            set
            {
                if (_areFutureActionsExpanded == value)
                    return;

                AsyncHelpers.Invoke(UISyncContext, () =>
                {
                    try
                    {
                        _areFutureActionsExpanded = value;
                        foreach (var p in Procedures)
                        {
                            if (_areFutureActionsExpanded)
                                p.FutureActionsView.MoveCurrentToFirst();

                            p.FutureActionsCount = ((CollectionView)p.FutureActionsView).Count;
                        }
                    }
                    catch (Exception e)
                    {
                        DebugHelpers.WriteLine(typeof(VM_SimulationDashboard), e.ToString(), nameof(AreFutureActionsExpanded));
                    }
                });
                OnPropertyChanged(nameof(AreFutureActionsExpanded));
            }
        }   private bool _areFutureActionsExpanded = true;

        /// <summary>
        /// Gets or sets the refresh throttling of the dashboard.
        /// </summary>
        public int RefreshThrottling
        {
            get => _refreshThrottling;
            set
            {
                if (_refreshThrottling != value)
                {
                    _refreshThrottling = value;
                    OnPropertyChanged(nameof(RefreshThrottling));
                }
            }
        }   private int _refreshThrottling = 5;

        /// <summary>
        /// Gets the solver associated with the control group.
        /// </summary>
        private ProcedureSolutionManager Solver => ControlGroup?.Solver;

        /// <summary>
        /// Gets a value indicating whether the robot controllers are currently solving their respective procedures.
        /// </summary>
        public bool IsSolving
        {
            get => _isSolving;
            private set
            {
                if (_isSolving != value)
                {
                    _isSolving = value;
                    OnPropertyChanged(nameof(IsSolving));
                }
            }
        }   private bool _isSolving;

        /// <summary>
        /// Gets a value indicating whether the robot controllers are processing their respective simulation results.
        /// </summary>
        public bool IsProcessingSimulationResults 
        {
            get => _isProcessingSimulationResults;
            private set
            {
                if (_isProcessingSimulationResults != value)
                {
                    _isProcessingSimulationResults = value;
                    OnPropertyChanged(nameof(IsProcessingSimulationResults));
                }
            }
        }   private bool _isProcessingSimulationResults;

        /// <summary>
        /// Gets or sets the percent of the current procedure solution being solved.
        /// </summary>
        public string SolvingProgress
        {
            get => _solvingProgress;
            private set
            {
                if (!string.Equals(_solvingProgress, value, StringComparison.Ordinal))
                {
                    _solvingProgress = value;
                    OnPropertyChanged(nameof(SolvingProgress));
                }
            }
        }   private string _solvingProgress;

        /// <summary>
        /// Occurs when the solvers are instructed to start in unison.
        /// </summary>
        public ICommand SolveCommand { get; }

        /// <summary>
        /// Occurs when the solvers are ordered to cancel.
        /// </summary>
        public ICommand CancelSolutionCommand { get; }
        
        /// <summary>
        /// Gets the executor associated with the control group.
        /// </summary>
        internal ControlGroupExecutor Executor => ControlGroup?.Executor;

        /// <summary>
        /// Gets a value indicating whether all controllers have a solution attached.
        /// </summary>
        public bool CanExecute => Solver?.CanExecute ?? false;

        /// <summary>
        /// Gets a value indicating whether step-wise operations are allowed.
        /// </summary>
        public bool CanStep => ProcedureCount < 2;

        /// <summary>
        /// Gets a value indicating whether the executor has been initiated.
        /// </summary>
        public bool IsExecuting => Executor?.IsExecuting ?? false;

        /// <summary>
        /// Gets or sets a value indicating whether the collection of controller controls have looping enabled.
        /// </summary>
        public bool IsLooping
        {
            get => Executor?.Loop ?? false;
            set
            {
                if (IsLooping != value)
                {
                    Executor.Loop = value;
                    OnPropertyChanged(nameof(IsLooping));
                }
            }
        }

        /// <summary>
        /// Gets the current execution time.
        /// </summary>
        public TimeSpan ExecutionTime
        {
            get => _elapsedTime;
            private set
            {
                if (!TimeSpan.Equals(_elapsedTime, value))
                {
                    _elapsedTime = value;
                    OnPropertyChanged(nameof(ExecutionTime));
                }
            }
        }   private TimeSpan _elapsedTime;

        /// <summary>
        /// Gets the time needed to complete the current procedure in the longest queue.
        /// </summary>
        public TimeSpan SimulationDuration
        {
            get => _estimatedCompletionTime;
            private set
            {
                if (!TimeSpan.Equals(_estimatedCompletionTime, value))
                {
                    _estimatedCompletionTime = value;
                    OnPropertyChanged(nameof(SimulationDuration));
                }
            }
        }   private TimeSpan _estimatedCompletionTime = TimeSpan.Zero;

        /// <summary>
        /// The ratio of time that has elapsed in both the simulated environment and real time.
        /// </summary>
        public double TimeRatio
        {
            get => Executor?.TimeRatio ?? 0;
            set
            {
                if (TimeRatio != value)
                {
                    if (Executor != null)
                        Executor.TimeRatio = Math.Round(value, 2);
                    OnPropertyChanged(nameof(TimeRatio));
                }
            }
        }

        /// <summary>
        /// Occurs when the time ratio value is entered or leaves the Time Ratio textbox.
        /// </summary>
        public ICommand ValidateTimeRatioCommand { get; }

        /// <summary>
        /// Occurs when an hour value is entered or leaves the Execution Hours textbox.
        /// </summary>
        public ICommand ValidateHoursCommand { get; }

        /// <summary>
        /// Occurs when a minute value is entered or leaves the Execution Minutes textbox.
        /// </summary>
        public ICommand ValidateMinutesCommand { get; }

        /// <summary>
        /// Occurs when a seconds value is entered or leaves the Execution Seconds textbox.
        /// </summary>
        public ICommand ValidateSecondsCommand { get; }

        /// <summary>
        /// Occurs when a milliseconds value is entered or leaves the Execution Milliseconds textbox.
        /// </summary>
        public ICommand ValidateMillisecondsCommand { get; }

        /// <summary>
        /// Occurs when the executors are reset.
        /// </summary>
        public ICommand ResetCommand { get; }

        /// <summary>
        /// Occurs when the executors are started or stopped.
        /// </summary>
        public ICommand ExecuteCommand { get; }

        /// <summary>
        /// Occurs when the executors are instructed to aim for the previous action in the queue.
        /// </summary>
        public ICommand StepBackCommand { get; }

        /// <summary>
        /// Occurs when the executors are instructed to aim for the next action in the queue.
        /// </summary>
        public ICommand StepForwardCommand { get; }

        /// <summary>
        /// Occurs when the executors are instructed to loop the procedures back to the beginning.
        /// </summary>
        public ICommand LoopCommand { get; }

        /// <summary>
        /// Occurs when the executors are instructed to change their execution speeds.
        /// </summary>
        public ICommand ResetTimeRatioCommand { get; }

        /// <summary>
        /// Gets the timeline for this dashboard.
        /// </summary>
        public VM_Timeline Timeline
        {
            get => _timeline;
            private set
            {
                if (!Equals(_timeline, value))
                {
                    _timeline = value;
                    OnPropertyChanged(nameof(Timeline));
                }
            }
        }   private VM_Timeline _timeline;

        /// <summary>
        /// Indicates whether the initialization of the timeline is ongoing.
        /// </summary>
        public bool IsTimelineInitializing
        {
            get => _isTimelineInitializing;
            private set
            {
                if (_isTimelineInitializing != value)
                {
                    _isTimelineInitializing = value;
                    OnPropertyChanged(nameof(IsTimelineInitializing));
                }
            }
        }   private bool _isTimelineInitializing;
        
        /// <summary>
        /// Occurs when the dashboard's timeline is instructed to be reloaded.
        /// </summary>
        public ICommand ShowTimelineCommand { get; }

        /// <summary>
        /// Occurs when the collection of controllers for the assigned control group are updated.
        /// </summary>
        public void UpdateSubscriptions(ControlGroup controlGroup = null)
        {
            // Ignores a second call that comes in while a rebuild of the subscriptions is still
            // queued, so a burst of calls gives one rebuild; a control group passed with a skipped
            // call is not applied.
            if (_isUpdatingSubscriptions)
                return;

            _isUpdatingSubscriptions = true;
            // The rewire runs later on the UI thread; the flag is cleared in the finally block so
            // a failure does not block every later update.
            AsyncHelpers.BeginInvoke(UISyncContext, () =>
            {
                try
                {
                    // Everything attached to the old group is detached before switching, so
                    // handlers are never attached twice and the old group no longer updates this
                    // dashboard.
                    if (ControlGroup != null)
                    {
                        if (Solver != null)
                        {
                            Solver.SolvingStarted -= OnSolvingStarted;
                            Solver.SolvingProgressed -= OnSolvingProgressed;

                            Solver.SolvingCompleted -= OnSolvingCompleted;
                            Solver.SolvingReset -= OnSolvingReset;
                        }

                        if (Executor != null)
                        {
                            ((ExecutionManagerBase)Executor).TimeRatioChanged -= OnExecutionTimeRatioChanged;
                        }

                        ControlGroup.ControllersChanged -= OnControlGroupChanged;

                        if (Executor != null)
                        {
                            ((ExecutionManagerBase)Executor).ExecutionStarted -= OnExecutionStarted;
                            ((ExecutionManagerBase)Executor).ExecutionProgressed -= _progressHandler;
                            ((ExecutionManagerBase)Executor).ExecutionStopped -= _stopHandler;
                            ((ExecutionManagerBase)Executor).ExecutionCompleted -= OnExecutionCompleted;
                            ((ExecutionManagerBase)Executor).ExecutionReset -= OnExecutionReset;
                            ((ExecutionManagerBase)Executor).LoopModeChanged -= OnExecutionLoopModeChanged;
                        }
                        
                        // ToList takes a snapshot because Remove changes Controllers during the
                        // loop.
                        foreach (var controller in Controllers.ToList())
                            Remove(controller);
                    }

                    // With no argument, the current session's control group is used. Solver and
                    // Executor below are read from the new group and must be non-null; otherwise
                    // the exception is logged and later subscriptions are skipped.
                    ControlGroup = controlGroup ?? RENDALOR.Runtime.Session.Current.ControlGroup;

                    foreach (var controller in ControlGroup.Controllers.OfType<RobotController>())
                        Add(controller);

                    ControlGroup.ControllersChanged += OnControlGroupChanged;

                    // Assigns controller and procedure indices for the grouped, sorted view after
                    // the initial fill.
                    SortProcedures();

                    Solver.SolvingStarted += OnSolvingStarted;
                    Solver.SolvingProgressed += OnSolvingProgressed;

                    Solver.SolvingCompleted += OnSolvingCompleted;
                    Solver.SolvingReset += OnSolvingReset;

                    ((ExecutionManagerBase)Executor).TimeRatioChanged += OnExecutionTimeRatioChanged;
                    
                    ((ExecutionManagerBase)Executor).ExecutionStarted += OnExecutionStarted;
                    ((ExecutionManagerBase)Executor).ExecutionProgressed += _progressHandler;
                    ((ExecutionManagerBase)Executor).ExecutionStopped += _stopHandler;
                    ((ExecutionManagerBase)Executor).ExecutionCompleted += OnExecutionCompleted;
                    ((ExecutionManagerBase)Executor).ExecutionReset += OnExecutionReset;
                    ((ExecutionManagerBase)Executor).LoopModeChanged += OnExecutionLoopModeChanged;
                }
                catch (Exception e)
                {
                    DebugHelpers.WriteLine(typeof(VM_SimulationDashboard), e.ToString(), nameof(UpdateSubscriptions));
                }
                finally
                {
                    _isUpdatingSubscriptions = false;
                }
            });
        }

        private bool _isUpdatingSubscriptions;

        /// <summary>
        /// Occurs when a controller group is assigned to a session.
        /// </summary>
        private async void OnControlGroupChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Collection events can come from any thread, so the handling is moved to the UI
            // thread where Controllers and Procedures are changed.
            AsyncHelpers.BeginInvoke(UISyncContext, () =>
            {
                try
                {
                    switch (e.Action)
                    {
                        case NotifyCollectionChangedAction.Add:
                            foreach (var controller in e.NewItems?.OfType<RobotController>() ?? _noControllers)
                                Add(controller);

                            break;
                        case NotifyCollectionChangedAction.Remove:
                            foreach (var controller in e.OldItems?.OfType<RobotController>() ?? _noControllers)
                                Remove(controller);

                            break;
                        // A reset only removes controllers; any that remain in the group are not
                        // added again by this handler.
                        case NotifyCollectionChangedAction.Reset:
                            foreach (var controller in Controllers.ToList())
                                Remove(controller);

                            break;
                        case NotifyCollectionChangedAction.Replace:
                        // Replace and Move are not handled here, and SortProcedures below still
                        // brings the indices up to date.
                        case NotifyCollectionChangedAction.Move:
                        default:
                            break;
                    }

                    SortProcedures();
                }
                catch (Exception exception)
                {
                    DebugHelpers.WriteLine(typeof(VM_SimulationDashboard), exception.ToString(), nameof(OnControlGroupChanged));
                }
            });
        }

        private void Add(RobotController controller)
        {
            try
            {
                // A controller that is already tracked is skipped, so its procedures are never
                // added twice.
                if (Controllers.FirstOrDefault(c => c.Equals(controller)) == null)
                {
                    Controllers.Add(controller);
                    foreach (Procedure p in controller.ProcedureManager.Procedures)
                        Add(p);
                }
                else return;

                // Removing the handler before adding it makes sure it is attached only once, even
                // if the same handler is already on this collection.
                controller.ProcedureManager.Procedures.CollectionChanged -= OnProcedureCollectionChanged;
                controller.ProcedureManager.Procedures.CollectionChanged += OnProcedureCollectionChanged;
            }
            catch (Exception exception)
            {
                DebugHelpers.WriteLine(typeof(VM_SimulationDashboard), exception.ToString(), nameof(Add));
            }
        }

        private void Add(Procedure procedure)
        {
            try
            {
                // Each procedure gets its own wrapper that holds a reference back to this
                // dashboard.
                Procedures.Add(new VM_ExecutedProcedure(this, procedure));
            }
            catch (Exception exception)
            {
                DebugHelpers.WriteLine(typeof(VM_SimulationDashboard), exception.ToString(), nameof(Add));
            }
        }

        private void Remove(RobotController controller)
        {
            try
            {
                if (!Controllers.Contains(controller))
                    return;

                // Detaching comes first so later changes to this controller's procedures no longer
                // reach the dashboard.
                controller.ProcedureManager.Procedures.CollectionChanged -= OnProcedureCollectionChanged;

                foreach (Procedure p in controller.ProcedureManager.Procedures)
                    Remove(p);

                Controllers.Remove(controller);
            }
            catch (Exception exception)
            {
                DebugHelpers.WriteLine(typeof(VM_SimulationDashboard), exception.ToString(), nameof(Remove));
            }
        }

        private void Remove(Procedure procedure)
        {
            try
            {
                // Matches on the wrapped procedure and removes only the first match.
                var executedProcedure = Procedures.FirstOrDefault(p => p.Procedure.Equals(procedure));

                if (executedProcedure != null)
                    Procedures.Remove(executedProcedure);
            }
            catch (Exception exception)
            {
                DebugHelpers.WriteLine(typeof(VM_SimulationDashboard), exception.ToString(), nameof(Remove));
            }
        }

        /// <summary>
        /// Occurs when the collection of procedures is updated.
        /// </summary>
        private async void OnProcedureCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            AsyncHelpers.BeginInvoke(UISyncContext, () =>
            {
                // Changes to Procedures are made under the same lock that was passed to
                // EnableCollectionSynchronization and that HandleProgress uses for its snapshot.
                lock (_lock)
                {
                    try
                    {
                        switch (e.Action)
                        {
                            case NotifyCollectionChangedAction.Add:
                                foreach (var procedure in e.NewItems?.OfType<Procedure>() ?? _noProcedures)
                                    Add(procedure);

                                break;
                            case NotifyCollectionChangedAction.Remove:
                                foreach (var procedure in e.OldItems?.OfType<Procedure>() ?? _noProcedures)
                                    Remove(procedure);

                                break;
                            case NotifyCollectionChangedAction.Reset:
                                // A reset of one controller's procedure list removes every tracked
                                // controller, not just the sender.
                                foreach (var controller in Controllers.ToList())
                                    Remove(controller);

                                break;
                            case NotifyCollectionChangedAction.Replace:
                            case NotifyCollectionChangedAction.Move:
                            default:
                                break;
                        }

                        SortProcedures();
                    }
                    catch (Exception exception)
                    {
                        DebugHelpers.WriteLine(typeof(VM_SimulationDashboard), exception.ToString(), nameof(OnProcedureCollectionChanged));
                    }
                }
            });
        }

        /// <summary>
        /// Reorders the source collection based on the action indices and IDs.
        /// </summary>
        private void SortProcedures()
        {
            try
            {
                int i = 0;
                // i counts robot controllers in group order, so ControllerIndex matches the
                // controller's position among them and not among all controllers. A procedure
                // found in no controller keeps its old indices.
                foreach (var controller in ControlGroup.Controllers.OfType<RobotController>())
                {
                    foreach (var procedure in Procedures)
                    {
                        var index = controller.ProcedureManager.Procedures.IndexOf(procedure.Procedure);
                        if (index != -1)
                        {
                            procedure.ControllerIndex = i;
                            procedure.Index = index;
                        }
                    }

                    i++;
                }

                // ProcedureCount is computed from the collection and has no setter, so its change
                // is announced here; CanStep depends on it too.
                OnPropertyChanged(nameof(ProcedureCount));

                // Grouping and sorting read properties that were changed in place, so the view has
                // to be refreshed to reorder.
                ProceduresView.Refresh();
            }
            catch (Exception exception)
            {
                DebugHelpers.WriteLine(typeof(VM_SimulationDashboard), exception.ToString(), nameof(SortProcedures));
            }
        }

        /// <summary>
        /// Instructs robot controllers to start solving their respective procedures.
        /// </summary>
        private void Solve()
        {
            // Clears the progress text before a new run so no value from the previous solution is
            // shown.
            SolvingProgress = default;

            // Solving is started on a worker thread so the UI stays responsive; its state comes
            // back through the solver events.
            Task.Run(() =>
            {
                try
                {
                    Solver.StartSolution(null);
                }
                catch (Exception exception)
                {
                    DebugHelpers.WriteLine(typeof(VM_SimulationDashboard), exception.ToString(), nameof(Solve));
                }
            });
        }

        /// <summary>
        /// Instructs robot controllers to cancel solving their respective procedures.
        /// </summary>
        private void CancelSolution()
        {
            Task.Run(() =>
            {
                try
                {
                    Solver.CancelSolution();

                    // The flags are reset on the UI thread once the cancel returns, because the
                    // solver may not send a completion event.
                    AsyncHelpers.BeginInvoke(UISyncContext, () =>
                    {
                        IsSolving = default;
                        SolvingProgress = default;
                    });
                }
                catch (Exception exception)
                {
                    DebugHelpers.WriteLine(typeof(VM_SimulationDashboard), exception.ToString(), nameof(CancelSolution));
                }
            });
        }

        private bool _isNotifyingSolvingStateChange;
        private bool _isNotifyingSolvingProgress;
        private CancellationTokenSource _rebuildCts;

        private void OnSolvingStarted(object sender, EventArgs e)
        {
            // Drops further start notifications until the pending UI update has run, so the UI
            // queue does not fill up.
            if (_isNotifyingSolvingStateChange)
                return;

            _isNotifyingSolvingStateChange = true;

            AsyncHelpers.BeginInvoke(UISyncContext, () =>
            {
                IsSolving = true;
                OnPropertyChanged(nameof(CanExecute));
                _isNotifyingSolvingStateChange = false;
            });
        }

        private void OnSolvingProgressed(object sender, EventArgs e)
        {
            if (_isNotifyingSolvingProgress)
                return;

            _isNotifyingSolvingProgress = true;

            // Shows the fraction as a percentage with up to two decimals, for example 0.4567
            // becomes "45.67%"; a missing solver or progress shows "0%".
            AsyncHelpers.BeginInvoke(UISyncContext, () => { SolvingProgress = $"{(Solver?.SolvingProgress?.Progress ?? 0) * 100:0.##}%"; _isNotifyingSolvingProgress = false; }); // Give some time to the UI to update before the next progress notification.
        }

        private void OnSolvingCompleted(object sender, EventArgs e)
        {
            // Any rebuild still running for the previous solution is cancelled before a new one is
            // queued.
            _rebuildCts?.Cancel(); // Cancel any rebuilds that might have been in the queue prematurely.

            AsyncHelpers.BeginInvoke(UISyncContext, () =>
            {
                IsSolving = default;
                SolvingProgress = default;
                // Not awaited: the rebuild continues on the UI thread and handles its own errors.
                RebuildAsync();
            });
        }

        private void OnSolvingReset(object sender, EventArgs e)
        {
            _rebuildCts?.Cancel(); // Cancel any rebuilds that might have been in the queue prematurely.

            AsyncHelpers.BeginInvoke(UISyncContext, () =>
            {
                OnPropertyChanged(nameof(CanExecute));
            });
        }

        /// <summary>
        /// Rebuilds the executed procedures and the timeline after a solution has been completed.
        /// </summary>
        private async Task RebuildAsync()
        {
            // Cancels the running rebuild so its remaining procedures stop early; the loop below
            // then waits for it to clear the processing flag.
            _rebuildCts?.Cancel();

            while (IsProcessingSimulationResults) // Wait for any ongoing rebuild to finish.
                await Task.Delay(10);

            try
            {
                // Turns on caching in the timeline on its own UI thread while its data is rebuilt.
                if (Timeline != null)
                    AsyncHelpers.Invoke(Timeline.UISyncContext, () => Timeline.IsCaching = true);

                IsProcessingSimulationResults = true;
                _rebuildCts = new CancellationTokenSource();

                foreach (var procedure in Procedures)
                    await procedure.RebuildAsync(_rebuildCts.Token);

                // The simulation lasts as long as its longest procedure; with no procedures it is
                // 0 s.
                var duration = Procedures.Count > 0 ? Procedures.Max(p => p.Procedure.Duration) : (s)0d;
                // The token is kept before the awaits that follow so that a cancellation from a
                // newer rebuild is seen below.
                var token = _rebuildCts.Token;

                SimulationDuration = TimeSpan.FromSeconds(duration.Value);
                ExecutionTime = TimeSpan.Zero;

                // Once cancelled, the timeline is not rebuilt and the exception goes to the catch
                // block.
                token.ThrowIfCancellationRequested();

                Timeline?.Rebuild();
            }
            catch (Exception exception)
            {
                DebugHelpers.WriteLine(typeof(VM_SimulationDashboard), exception.ToString(), nameof(RebuildAsync));

                if (Timeline != null)
                    Timeline.IsCaching = false;
            }
            finally
            {
                OnPropertyChanged(nameof(CanExecute));
                OnPropertyChanged(nameof(ExecutionTime));
                OnPropertyChanged(nameof(SimulationDuration));

                // Cleared last, which releases any rebuild waiting in the loop at the top.
                IsProcessingSimulationResults = default;
            }
        }

        /// <summary>
        /// Starts the execution, or stops it if it is running.
        /// </summary>
        private void ToggleExecution()
        {
            try
            {
                if (CanExecute)
                {
                    if (Executor.IsExecuting)
                        Task.Run(() => Executor.StopExecution());
                    else
                        Task.Run(() =>
                        {
                            // Starting after a finished run rewinds first, so the toggle replays
                            // from the start and does not stop at once.
                            if (Executor.IsExecutionComplete)
                                Executor.ResetExecution();

                            Executor.StartExecution();
                        });
                }
            }
            catch (Exception exception)
            {
                DebugHelpers.WriteLine(typeof(VM_SimulationDashboard), exception.ToString(), nameof(ToggleExecution));
            }
        }

        /// <summary>
        /// Instructs the executor to advance the queue by one step.
        /// </summary>
        /// <param name="shell">The shell from which this operation was requested.</param>
        /// <param name="direction">A value indicating whether to advance forward in the queue.</param>
        internal void Step(IShell shell, bool direction)
        {
            // Nothing happens until every controller has a solution.
            if (!CanExecute) return;

            try
            {
                if (direction)
                    Task.Run(() => Executor.StepNext());
                else
                    Task.Run(() => Executor.StepPrevious());

                // Raised when the step is queued, not when it finishes; the execution events raise
                // it again later.
                OnPropertyChanged(nameof(IsExecuting));
            }
            catch (Exception e)
            {
                DebugHelpers.WriteLine(typeof(VM_SimulationDashboard), e.ToString(), nameof(Step));

                // If the exception is already an alert it is shown as it is; otherwise it is
                // wrapped in a generic simulation error.
                if (!((e as Alert) is Alert alert))
                    alert = new Alert(AlertTopics.Simulation, AlertLevel.Error, "Execution operation failed.", "Stepping failed.", e, default);

                UIClient.Notify(new AlertNotification(alert), null, shell, true, null);
            }
        }

        private bool _isStepping;
        private bool _isUpdating;
        private bool _isBlockingUpdateAwaited;

        /// <summary>
        /// Instructs the executor to prepare the procedures at the specified location, without drawing its graphs.
        /// </summary>
        /// <param name="action">The action.</param>
        /// <param name="procedure">The procedure.</param>
        /// <param name="blocking">A value indicating whether the step is performed on the UI thread.</param>
        internal void StepTo(Action action, Procedure procedure, bool blocking = false)
        {
            if (!CanExecute) return;

            // Requests that arrive while a step is pending are dropped, not queued, so quick
            // scrubbing only applies some of the positions.
            if (_isStepping)
                return;

            try
            {
                _isStepping = true;

                if (blocking)
                {
                    // Tells the next progress event to handle the update on the calling thread
                    // instead of a worker, so the views are current when this blocking call
                    // returns.
                    _isBlockingUpdateAwaited = true;

                    // Invoke runs on the UI thread and returns only after StepTo has finished
                    // there.
                    AsyncHelpers.Invoke(UISyncContext, () =>
                    {
                        Executor.StepTo(action, procedure);
                        _isStepping = false;
                    });
                }
                else
                    Task.Run(() =>
                    {
                        // If StepTo throws on the worker, the exception is logged and _isStepping
                        // is still cleared, so later steps are not ignored.
                        try
                        {
                            Executor.StepTo(action, procedure);
                        }
                        catch (Exception e)
                        {
                            DebugHelpers.WriteLine(typeof(VM_SimulationDashboard), e.ToString(), nameof(StepTo));
                        }
                        finally
                        {
                            _isStepping = false;
                        }
                    });
            }
            catch (Exception exception)
            {
                _isStepping = false;
                DebugHelpers.WriteLine(typeof(VM_SimulationDashboard), exception.ToString(), nameof(StepTo));
            }
        }

        /// <summary>
        /// Instructs the executor to prepare the procedures at the specified location.
        /// </summary>
        /// <param name="time">The time.</param>
        /// <param name="action">The action.</param>
        /// <param name="procedure">The procedure.</param>
        /// <param name="blocking">A value indicating whether the step is performed on the UI thread.</param>
        internal void StepTo(s time, Action action = default, Procedure procedure = default, bool blocking = false)
        {
            if (!CanExecute) return;

            if (_isStepping)
                return;

            try
            {
                _isStepping = true;

                if (blocking)
                {
                    // The same blocking handoff as the action overload: the progress event then
                    // handles the update inline.
                    _isBlockingUpdateAwaited = true;

                    AsyncHelpers.Invoke(UISyncContext, () =>
                    {
                        Executor.StepTo(time, action, procedure, null);
                        _isStepping = false;
                    });
                }
                else
                    Task.Run(() =>
                    {
                        try
                        {
                            Executor.StepTo(time, action, procedure, null);
                        }
                        catch (Exception e)
                        {
                            DebugHelpers.WriteLine(typeof(VM_SimulationDashboard), e.ToString(), nameof(StepTo));
                        }
                        finally
                        {
                            _isStepping = false;
                        }
                    });
            }
            catch (Exception exception)
            {
                _isStepping = false;
                DebugHelpers.WriteLine(typeof(VM_SimulationDashboard), exception.ToString(), nameof(StepTo));
            }
        }

        /// <summary>
        /// Instructs the executor to reset the session.
        /// </summary>
        private void ResetExecution()
        {
            if (!CanExecute)
                return;

            // Taken before the stop so a running execution starts again after the reset.
            var wasRunning = Executor.IsExecuting;

            Task.Run(async () =>
            {
                try
                {
                    Executor.StopExecution();

                    // The short pauses give the executor time to settle between stopping,
                    // resetting and starting again.
                    await Task.Delay(20);

                    Executor.ResetExecution();

                    await Task.Delay(20);

                    if (wasRunning)
                        Executor.StartExecution();

                    // Raised on the UI thread in case the reset left the stored time unchanged and
                    // no event reported it.
                    AsyncHelpers.BeginInvoke(UISyncContext, () => OnPropertyChanged(nameof(ExecutionTime)));
                }
                catch (Exception exception)
                {
                    DebugHelpers.WriteLine(typeof(VM_SimulationDashboard), exception.ToString(), nameof(ResetExecution));
                }
            });
        }

        /// <summary>
        /// Occurs when a request to set the looping the execution is made.
        /// </summary>
        private void LoopExecution()
        {
            if (CanExecute)
                IsLooping = !IsLooping;
        }

        /// <summary>
        /// Occurs when the executors are initiated.
        /// </summary>
        private void OnExecutionStarted(object sender, EventArgs e)
        {
            AsyncHelpers.BeginInvoke(UISyncContext, () => OnPropertyChanged(nameof(IsExecuting)));
        }

        /// <summary>
        /// Occurs when an executor has completed another action in its respective queue.
        /// </summary>
        private void OnExecutionProgressed(object sender, EventArgs args)
        {
            // Silent updates do not change the dashboard at all.
            if (args is ExecutionUpdateEventArgs eventArgs && eventArgs.IsSilent)
                return;

            // The displayed time never goes past the solved duration; for example 12.3 s of
            // execution in a 12 s simulation shows 12 s.
            var executionTime = Executor.ExecutionTime > (s)SimulationDuration.TotalSeconds ? (s)SimulationDuration.TotalSeconds : Executor.ExecutionTime;

            // While the user is dragging the timeline cursor, the executor does not move it.
            if (Timeline != null && Timeline.ExecutionCursor.IsSelected != true)
                Timeline.UpdateExecutionTime(executionTime);

            AsyncHelpers.BeginInvoke(UISyncContext, () =>
            {
                try
                {
                    ExecutionTime = TimeSpan.FromSeconds(executionTime.Value);

                    OnPropertyChanged(nameof(IsExecuting));
                }
                catch (Exception)
                {
                }
            });

            // While the cursor is held, the procedure views are not refreshed either, so they
            // follow the user's drag.
            if (Timeline != null && Timeline.ExecutionCursor.IsSelected)
                return;

            // Only one refresh runs at a time; progress that arrives during it is dropped, and the
            // next event catches up.
            if (_isUpdating)
                return;

            _isUpdating = true;

            // After a blocking StepTo this refresh runs on the calling thread, which is the UI
            // thread, so the views are current when StepTo returns.
            if (_isBlockingUpdateAwaited)
            {
                HandleProgress();
                _isBlockingUpdateAwaited = false;
            }
            else
                Task.Run(() => HandleProgress());
        }

        private void HandleProgress()
        {
            try
            {
                List<VM_ExecutedProcedure> list;

                // Takes a snapshot under the lock, so the collection can change while the
                // procedures are notified outside it.
                lock (_lock)
                    list = Procedures.ToList();

                foreach (var p in list)
                    p.OnControlGroupExecutionProgressed();
            }
            catch (Exception exception)
            {
                DebugHelpers.WriteLine(typeof(VM_SimulationDashboard), exception.ToString(), nameof(HandleProgress));
            }
            finally
            {
                // Cleared even when a procedure throws, so later progress can still trigger a
                // refresh.
                _isUpdating = default;
            }
        }

        /// <summary>
        /// Occurs when all procedures loaded into a simulation are completed.
        /// </summary>
        private void OnExecutionCompleted(object sender, EventArgs e)
        {
            AsyncHelpers.BeginInvoke(UISyncContext, () =>
            {
                // On completion the displayed time is set to the full duration, whatever the last
                // progress event showed.
                ExecutionTime = SimulationDuration;

                OnPropertyChanged(nameof(IsExecuting));
            });
        }

        /// <summary>
        /// Occurs when the executors are reset.
        /// </summary>
        private void OnExecutionReset(object sender, EventArgs e)
        {
            // A reset is treated as progress so the time and the procedure views go back to the
            // reset position.
            OnExecutionProgressed(sender, e);
        }

        private void OnExecutionLoopModeChanged(object sender, EventArgs e)
        {
            AsyncHelpers.BeginInvoke(UISyncContext, () => OnPropertyChanged(nameof(IsLooping)));
        }

        /// <summary>
        /// Occurs when the executor's <see cref="ControlGroupExecutor.TimeRatio"/> is modified.
        /// </summary>
        private void OnExecutionTimeRatioChanged(object sender, EventArgs e)
        {
            AsyncHelpers.BeginInvoke(UISyncContext, () => OnPropertyChanged(nameof(TimeRatio)));
        }

        /// <summary>
        /// Opens the timeline viewer.
        /// </summary>
        private async Task ShowTimeline(IShell shell)
        {
            // A timeline that is already open is brought forward, not created a second time.
            if (TimelineShell != null)
            {
                try
                {
                    // A null property name tells bindings that every property has changed, so the
                    // refreshed state is shown when the timeline comes forward.
                    OnPropertyChanged((string)null);
                    TimelineShell.Show();
                }
                catch (Exception e)
                {
                    DebugHelpers.WriteLine(typeof(VM_SimulationDashboard), e.ToString(), nameof(ShowTimeline));
                }

                return;
            }

            IsTimelineInitializing = true;

            // The timeline gets its own shell on a new UI thread, so its rendering does not block
            // this dashboard.
            TimelineShell = await ((ShellService)UIClient.ShellService).OpenShellOnNewUIThreadAsync(null, "Timeline", false, false, "Timeline", null, null, null, true, shell, false);

            try
            {
                await Task.Run(() =>
                {
                    // The timeline view model is taken from the shell's "Content" region and
                    // linked back to this dashboard so it can read time and procedures.
                    Timeline = (VM_Timeline)TimelineShell.GetRegionViewModel("Content");
                    Timeline.SimulationDashboard = this;

                    TimelineShell.Show();
                });
            }
            catch (Exception e)
            {
                DebugHelpers.WriteLine(typeof(VM_SimulationDashboard), e.ToString(), nameof(ShowTimeline));
    
                if (!((e as Alert) is Alert alert))
                    alert = new Alert(AlertTopics.Simulation, AlertLevel.Error, "Timeline initialization failed", "The timeline initialization failed.", e, default);

                UIClient.Notify(new AlertNotification(alert), null, shell, true, null);
            }
            finally
            {
                // The initializing flag is cleared even if setup failed. The shell stays assigned,
                // so a later call only shows it again.
                IsTimelineInitializing = false;
            }
        }

        /// <summary>
        /// Cleans up all system resources controlled by this instance.
        /// </summary>
        public void Dispose()
        {
            // Detaches from the executor, solver and control group so they do not keep this view
            // model alive or call it after disposal. Handlers on the procedure collections and the
            // timeline shell are not released here.
            if (ControlGroup != null)
            {
                if (Executor != null)
                {
                    ((ExecutionManagerBase)Executor).ExecutionStarted -= OnExecutionStarted;
                    ((ExecutionManagerBase)Executor).ExecutionProgressed -= _progressHandler;
                    ((ExecutionManagerBase)Executor).ExecutionStopped -= _stopHandler;
                    ((ExecutionManagerBase)Executor).ExecutionCompleted -= OnExecutionCompleted;
                    ((ExecutionManagerBase)Executor).ExecutionReset -= OnExecutionReset;
                    ((ExecutionManagerBase)Executor).LoopModeChanged -= OnExecutionLoopModeChanged;
                    ((ExecutionManagerBase)Executor).TimeRatioChanged -= OnExecutionTimeRatioChanged;
                }

                if (Solver != null)
                {
                    Solver.SolvingStarted -= OnSolvingStarted;
                    Solver.SolvingProgressed -= OnSolvingProgressed;

                    Solver.SolvingCompleted -= OnSolvingCompleted;
                    Solver.SolvingReset -= OnSolvingReset;
                }

                ControlGroup.ControllersChanged -= OnControlGroupChanged;
            }
        }
    }
}
