/*
 * Keeps a timeline view model in step with a simulation dashboard. It mirrors the dashboard's
 * procedures as procedure plots alongside one overview plot, builds one execution cursor out of a
 * segment from each plot, and applies pan, zoom, legend and refresh actions to every plot at once.
 * Setting SimulationDashboard attaches handlers to the dashboard's property changes and procedure
 * collection, and those handlers move their work onto the UI synchronization context captured in
 * the constructor. Several boolean flags guard against re-entrant updates while state is being
 * built or refreshed. Most failures are written to debug output and swallowed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Data;
using System.Windows.Input;

using Prism.Commands;

using RENDALOR.Alerts;
using RENDALOR.Helpers;
using RENDALOR.Procedures;
using RENDALOR.Resources;
using RENDALOR.Units.Time;
using RENDALOR.UI.ViewModels;
using RENDALOR.UI.WPF.Interactivity.Notifications;
using RENDALOR.UI.WPF.Runtime;
using RENDALOR.UI.WPF.ViewModels.Motion.Planning.Plotting;
using RENDALOR.UI.WPF.ViewModels.Motion.Planning.Plotting.Annotations;
using RENDALOR.UI.WPF.ViewModels.Simulation;
using RENDALOR.UI.WPF.ViewModels.Units;

namespace RENDALOR.UI.WPF.ViewModels.Motion.Planning
{
    public sealed partial class VM_Timeline : VM_Base, IDisposable
    {
        #region Members
        /// <summary>
        /// Captured from SynchronizationContext.Current in the constructor, so the timeline must be
        /// created on the UI thread for the Invoke and BeginInvoke calls below to reach that
        /// thread.
        /// </summary>
        internal readonly System.Threading.SynchronizationContext UISyncContext;
        /// <summary>
        /// True only while the constructor runs; the ActiveProcedurePlot setter checks it to skip
        /// copying the overview's time range onto a plot before the plots exist.
        /// </summary>
        internal bool _isConstructing;
        VM_SimulationDashboard _simulationDashboard;
        /// <summary>
        /// Set while the dashboard is being swapped; OnSimulationDashboardChanged and
        /// UpdateExecutionTime return early while it is true, so events raised during the swap are
        /// ignored.
        /// </summary>
        internal bool _isInitializing;
        s _duration;
        ExecutionCursor _executionCursor;
        VM_OverviewPlot _overviewPlot;
        bool _isCaching;
        VM_ProcedurePlot _activeProcedurePlot;
        /// <summary>
        /// Guards ProcedurePlots; it is registered with EnableCollectionSynchronization, so WPF
        /// bindings take the same lock when they read the collection.
        /// </summary>
        readonly object _lock = new object();
        /// <summary>
        /// Fallback for foreach when a collection change carries null NewItems or OldItems.
        /// </summary>
        readonly IEnumerable<VM_ExecutedProcedure> _noProcedures = Enumerable.Empty<VM_ExecutedProcedure>();
        /// <summary>
        /// Set while a cursor update is queued; further UpdateExecutionTime calls are dropped until
        /// that update finishes.
        /// </summary>
        bool _isUpdatingCursorLocation;
        /// <summary>
        /// Makes Refresh return at once if it is entered again while it is already looping over the
        /// plots.
        /// </summary>
        bool _isRefreshing;
        #endregion

        #region Properties
        public VM_SimulationDashboard SimulationDashboard
        {
            get => _simulationDashboard;

            // The swap runs synchronously on the UI context. The old dashboard's handlers are
            // detached and its plots are removed, then the new dashboard's procedures are added
            // before its handlers are attached. A null value leaves the timeline with no
            // procedures.
            internal set
            {
                // Assigning the same instance does nothing and raises no notifications.
                if (Equals(_simulationDashboard, value))
                    return;

                try
                {
                    AsyncHelpers.Invoke(UISyncContext, () =>
                    {
                        try
                        {
                            _isInitializing = true;
                            if (_simulationDashboard != null)
                            {
                                _simulationDashboard.PropertyChanged -= OnSimulationDashboardChanged;
                                _simulationDashboard.Procedures.CollectionChanged -= OnProcedureCollectionChanged;

                                foreach (var procedure in _simulationDashboard.Procedures)
                                    RemoveProcedure(procedure.Procedure);
                            }

                            _simulationDashboard = value;
                            if (_simulationDashboard != null)
                            {
                                foreach (var procedure in _simulationDashboard.Procedures)
                                    AddProcedure(procedure.Procedure);

                                _simulationDashboard.Procedures.CollectionChanged += OnProcedureCollectionChanged;
                                _simulationDashboard.PropertyChanged += OnSimulationDashboardChanged;
                                // Cleared before the null-named change below so that
                                // OnSimulationDashboardChanged takes its full path, because each
                                // of its branches accepts a null property name. This syncs the
                                // running state and the cursor with the new dashboard.
                                _isInitializing = false;
                                _simulationDashboard.OnPropertyChanged(null);
                            }
                        }
                        finally
                        { _isInitializing = false; }
                    });
                }
                catch (Exception ex)
                {
                    DebugHelpers.WriteLine(GetType(), ex.ToString());
                }

                // Raised after the swap even if it failed, because all of these read
                // SimulationDashboard.
                OnPropertyChanged(nameof(HasUnsolvedProcedures));
                OnPropertyChanged(nameof(CanExecute));
                OnPropertyChanged(nameof(IsSimulationRunning));
                OnPropertyChanged();
            }
        }

        public s Duration
        {
            get => _duration;
            // There is no equality check, so setting the same positive value zooms again; a value
            // of zero or less only notifies.
            private set
            {
                try
                {
                    _duration = value;
                    OnPropertyChanged();

                    // Any positive duration refits every plot through ZoomExtents.
                    if (_duration > (s)0)
                        ZoomExtents();
                }
                catch (Exception ex)
                {
                    DebugHelpers.WriteLine(GetType(), ex.ToString());
                }
            }
        }

        public ExecutionCursor ExecutionCursor
        {
            get => _executionCursor;
            set
            {
                if (!Equals(_executionCursor, value))
                {
                    _executionCursor = value;
                    OnPropertyChanged();
                }
            }
        }

        public VM_OverviewPlot OverviewPlot
        {
            get => _overviewPlot;
            private set
            {
                if (!Equals(_overviewPlot, value))
                {
                    _overviewPlot = value;
                    OnPropertyChanged();
                }
            }
        }

        public ObservableCollection<VM_ProcedurePlot> ProcedurePlots {get;}
        public int ProcedureCount => ProcedurePlots.Count;
        /// <summary>
        /// Both HasNoProcedure and CanExecute report false while caching. With no dashboard,
        /// HasUnsolvedProcedures is true, so CanExecute is false.
        /// </summary>
        public bool HasNoProcedure => IsCaching ? false : ProcedureCount == 0;
        public bool HasUnsolvedProcedures => !(SimulationDashboard?.CanExecute ?? false);
        public bool CanExecute => IsCaching ? false : !HasUnsolvedProcedures;
        public bool IsCaching
        {
            get => _isCaching;
            // Raises HasNoProcedure and CanExecute as well, since both read IsCaching.
            internal set
            {
                if (_isCaching != value)
                {
                    _isCaching = value;
                    OnPropertyChanged(nameof(HasNoProcedure));
                    OnPropertyChanged(nameof(CanExecute));
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Default view of ProcedurePlots, sorted by Index ascending in the constructor.
        /// </summary>
        public ICollectionView ProcedurePlotsView { get; }
        public VM_ProcedurePlot ActiveProcedurePlot
        {
            get => _activeProcedurePlot;
            // Assignments are ignored while CanExecute is false, which includes the whole time
            // IsCaching is set. A plot that is accepted is given the overview's range limits and
            // its visible range, so it opens on the same time window. It is then refreshed without
            // rebuilding its data cache.
            set
            {
                if (Equals(_activeProcedurePlot, value) || !CanExecute)
                    return;

                _activeProcedurePlot = value;
                OnPropertyChanged();

                if (_isConstructing || _activeProcedurePlot == null)
                    return;

                try
                {
                    _activeProcedurePlot.TimeAxis.MinimumRange = OverviewPlot.TimeAxis.MinimumRange;
                    _activeProcedurePlot.TimeAxis.MaximumRange = OverviewPlot.TimeAxis.MaximumRange;
                    _activeProcedurePlot.TimeAxis.Minimum = OverviewPlot.TimeAxis.ActualMinimum;
                    _activeProcedurePlot.TimeAxis.Maximum = OverviewPlot.TimeAxis.ActualMaximum;
                    _activeProcedurePlot.Refresh(false);
                }
                catch (Exception ex)
                {
                    DebugHelpers.WriteLine(GetType(), ex.ToString());
                }
            }
        }

        /// <summary>
        /// Its view shows only the selectors used by some shown channel that has a visible series;
        /// see IsUnitSelectorVisible.
        /// </summary>
        internal ObservableCollection<VM_UnitSelector> UnitSelectors {get;}
        public ICollectionView UnitSelectorsView { get; }
        public bool IsSimulationRunning => SimulationDashboard?.IsExecuting ?? false;

        #endregion

        #region Commands
        /// <summary>
        /// Gets the command to zoom to fit the timeline.
        /// </summary>
        public ICommand ZoomExtentsCommand {get;}

        /// <summary>
        /// Gets the command to pan to the start of the timeline.
        /// </summary>
        public ICommand PanToStartCommand {get;}

        /// <summary>
        /// Gets the command to pan to the execution cursor of the timeline.
        /// </summary>
        public ICommand PanToExecutionCursorCommand { get; }

        /// <summary>
        /// Gets the command to pan to the end of the timeline.
        /// </summary>
        public ICommand PanToEndCommand {get;}

        /// <summary>
        /// Gets the command to toggle visibility of legend.
        /// </summary>
        public ICommand ToggleLegendVisibilityCommand { get; }

        /// <summary>
        /// Gets the command to export the timeline.
        /// </summary>
        public ICommand ExportCommand {get;}

        /// <summary>
        /// Gets the command to execute the current procedure(s).
        /// </summary>
        public ICommand ExecuteCommand {get;}

        /// <summary>
        /// Gets the command to step back.
        /// </summary>
        public ICommand StepBackCommand {get;}

        
        /// <summary>
        /// Gets the command to step forward.
        /// </summary>
        public ICommand StepForwardCommand {get;}

        
        /// <summary>
        /// Gets the command to reset execution.
        /// </summary>
        public ICommand ResetCommand {get;}
        #endregion

        #region Methods
        /// <summary>
        /// Takes the longest plot duration, or zero with no plots. For plots of 10 and 25, Duration
        /// becomes 25, which also triggers ZoomExtents.
        /// </summary>
        void UpdateDuration() { Duration = ProcedurePlots.Count > 0 ? ProcedurePlots.Max(p => p.Duration) : (s)0; }

        /// <summary>
        /// Rebuilds the timeline.
        /// </summary>
        internal void Rebuild()
        {
            // Queued without waiting for completion. IsCaching stays set while the plots rebuild,
            // so CanExecute and HasNoProcedure read false, and the finally block clears it even on
            // failure.
            AsyncHelpers.BeginInvoke(UISyncContext, () =>
            {
                try
                {
                    OnPropertyChanged(nameof(HasUnsolvedProcedures));
                    IsCaching = true;
                    foreach (var plot in ProcedurePlots)
                        plot.Rebuild();
                    UpdateDuration();
                    ProcedurePlotsView.Refresh();
                }
                catch (Exception ex)
                { DebugHelpers.WriteLine(GetType(), ex.ToString()); }
                finally
                {
                    IsCaching = false;
                }
            });
        }

        /// <summary>
        /// Runs on whichever thread the dashboard raises the event from; UI-bound work is queued
        /// onto UISyncContext.
        /// </summary>
        void OnSimulationDashboardChanged(object sender, PropertyChangedEventArgs e)
        {
            if (_isInitializing)
                return;

            // While the dashboard cannot execute, only the two flags are refreshed and the cursor
            // is left where it is.
            if (!SimulationDashboard.CanExecute)
            {
                AsyncHelpers.BeginInvoke(UISyncContext, () =>
                {
                    try
                    {
                        OnPropertyChanged(nameof(HasUnsolvedProcedures));
                        OnPropertyChanged(nameof(CanExecute));
                    }
                    catch (Exception ex)
                    {
                        DebugHelpers.WriteLine(GetType(), ex.ToString());
                    }
                });
                return;
            }

            if (e.PropertyName == null || e.PropertyName.Equals(nameof(VM_SimulationDashboard.IsExecuting)))
                AsyncHelpers.BeginInvoke(UISyncContext, () =>
                {
                    try
                    {
                        OnPropertyChanged(nameof(IsSimulationRunning));
                    }
                    catch (Exception ex)
                    {
                        DebugHelpers.WriteLine(GetType(), ex.ToString());
                    }
                });

            // A null property name also reaches here, which is how a newly set dashboard pushes
            // its execution time. The TotalSeconds value is cast to s and passed on;
            // UpdateExecutionTime does its own marshalling.
            if (e.PropertyName == null || e.PropertyName.Equals(nameof(VM_SimulationDashboard.ExecutionTime)))
            {
                var time = SimulationDashboard.ExecutionTime;
                UpdateExecutionTime((s)time.TotalSeconds);
            }
        }

        internal void UpdateExecutionTime(s time)
        {
            // Updates are dropped while initializing or while CanExecute is false, so the cursor
            // does not move during caching.
            if (!_isInitializing && CanExecute)
            {
                if (_isUpdatingCursorLocation)
                    return;

                _isUpdatingCursorLocation = true;

                // Declared async void, so every exception has to be caught inside it. The catch
                // block clears the flag so that later updates are not blocked.
                async void update()
                {
                    try
                    {
                        // The cursor is moved first and the plots are then refreshed without a
                        // data cache rebuild. After that the view centres on the cursor, unless
                        // the cursor is selected.
                        ExecutionCursor.Time = time;
                        Refresh(false);

                        if(!ExecutionCursor.IsSelected)
                            PanToExecutionCursorCommand.Execute(null);

                        // The flag stays set until after this awaited delay, so updates that
                        // arrive during that window are dropped rather than queued.
                        await Task.Delay(1);
                        _isUpdatingCursorLocation = false;
                    }
                    catch (Exception ex)
                    {
                        _isUpdatingCursorLocation = false;
                        DebugHelpers.WriteLine(GetType(), ex.ToString());
                    }
                }

                AsyncHelpers.BeginInvoke(UISyncContext, update);
            }
        }

        /// <summary>
        /// Refreshes the timeline.
        /// </summary>
        public void Refresh(bool rebuildDataCache = true)
        {
            if (_isRefreshing)
                return;

            try
            {
                _isRefreshing = true;
                foreach (var plot in ProcedurePlots)
                    plot.Refresh(rebuildDataCache);
                OverviewPlot.Refresh(rebuildDataCache);
            }
            catch (Exception ex)
            { DebugHelpers.WriteLine(GetType(), ex.ToString()); }
            finally
            {
                _isRefreshing = false;
            }
        }
        #endregion

        /// <summary>
        /// Initializes a new <see cref="VM_Timeline"/>.
        /// </summary>
        public VM_Timeline()
        {
            // Every later marshalling call depends on this context.
            UISyncContext = SynchronizationContext.Current; //WPF UI.

            try
            {
                _isConstructing = true;

                //Execution Cursor first.
                _executionCursor = new ExecutionCursor(this);

                //Overview Plot.
                _overviewPlot = new VM_OverviewPlot(this);
                // The overview's cursor becomes a segment of the shared cursor. Procedure plot
                // segments are added in AddProcedure and removed in RemoveProcedure.
                ExecutionCursor.AddSegment(OverviewPlot.ExecutionCursor);

                //Procedure Plots.
                ProcedurePlots = new ObservableCollection<VM_ProcedurePlot>();
                // Lets WPF bindings read ProcedurePlots under _lock while AddProcedure and
                // RemoveProcedure change it under the same lock.
                BindingOperations.EnableCollectionSynchronization(ProcedurePlots, _lock);
                ProcedurePlotsView = CollectionViewSource.GetDefaultView(ProcedurePlots);
                ProcedurePlotsView.SortDescriptions.Add(new SortDescription(nameof(VM_ProcedurePlot.Index), ListSortDirection.Ascending));

                //Unit selectors.
                UnitSelectors = new ObservableCollection<VM_UnitSelector>();
                UnitSelectorsView = CollectionViewSource.GetDefaultView(UnitSelectors);
                // The filter runs again only when UnitSelectorsView.Refresh is called, as
                // AddProcedure and OnProcedureCollectionChanged do.
                UnitSelectorsView.Filter = o => IsUnitSelectorVisible(o as VM_UnitSelector);

                //Commands.
                ZoomExtentsCommand = new DelegateCommand(ZoomExtents);
                // The start, cursor and end pans all go through PanTo, which centres the given
                // time in the view.
                PanToStartCommand = new DelegateCommand(() => PanTo((s)0));
                PanToExecutionCursorCommand = new DelegateCommand(() => PanTo(ExecutionCursor.Time));
                PanToEndCommand = new DelegateCommand(() => PanTo(Duration));
                ExportCommand = new DelegateCommand(Export);
                ToggleLegendVisibilityCommand = new DelegateCommand<bool?>(ToggleLegendVisiblity);

                // Each execution command runs synchronously on the dashboard's own UI context and
                // calls the matching dashboard command.
                ExecuteCommand = new DelegateCommand(() => AsyncHelpers.Invoke(SimulationDashboard.UISyncContext, () => SimulationDashboard.ExecuteCommand.Execute(null)));
                StepBackCommand = new DelegateCommand(() => AsyncHelpers.Invoke(SimulationDashboard.UISyncContext, () => SimulationDashboard.StepBackCommand.Execute(null)));
                StepForwardCommand = new DelegateCommand(() => AsyncHelpers.Invoke(SimulationDashboard.UISyncContext, () => SimulationDashboard.StepForwardCommand.Execute(null)));
                ResetCommand = new DelegateCommand(() => AsyncHelpers.Invoke(SimulationDashboard.UISyncContext, () => SimulationDashboard.ResetCommand.Execute(null)));
            }
            catch (Exception ex)
            {
                DebugHelpers.WriteLine(GetType(), ex.ToString());
                // If construction fails, a system error alert is sent through UIClient on the UI
                // context as well as to debug output.
                UIClient.Notify(new AlertNotification(new Alert(AlertTopics.System, AlertLevel.Error, "Timeline creation failed", "The timeline failed to initialize.", ex)),null,null,true,UISyncContext);
            }
            finally
            {
                _isConstructing = false;
            }
        }

        /// <summary>
        /// The plot is created, listed, added to the overview and linked into the shared cursor,
        /// all under _lock. Counters, selector visibility and Duration are then updated. When this
        /// runs during OnProcedureCollectionChanged, the ActiveProcedurePlot assignment is ignored
        /// because IsCaching is set.
        /// </summary>
        void AddProcedure(Procedure procedure)
        {
            try
            {
                lock (_lock)
                {
                    var plot = new VM_ProcedurePlot(this, procedure);
                    ProcedurePlots.Add(plot);
                    OverviewPlot.AddProcedure(plot);
                    ExecutionCursor.AddSegment(plot.ExecutionCursor);

                    OnPropertyChanged(nameof(ProcedureCount));
                    OnPropertyChanged(nameof(HasNoProcedure));
                    UnitSelectorsView.Refresh();
                    UpdateDuration();

                    if(ActiveProcedurePlot == null)
                        ActiveProcedurePlot = plot;
                }
            }
            catch (Exception ex)
            { DebugHelpers.WriteLine(GetType(), ex.ToString()); }
        }

        /// <summary>
        /// Matches the first plot whose Procedure equals the argument. The plot is disposed outside
        /// the lock. The method returns true even when nothing matched, and false only when an
        /// exception was caught.
        /// </summary>
        bool RemoveProcedure(Procedure procedure)
        {
            VM_ProcedurePlot target;
            try
            {
                target = null;
                lock (_lock)
                {
                    target = ProcedurePlots.FirstOrDefault(p => p.Procedure.Equals(procedure));
                    if (target != null && ProcedurePlots.Remove(target))
                    {
                        OverviewPlot.RemoveProcedure(target);
                        ExecutionCursor.RemoveSegment(target.ExecutionCursor);
                        if (Equals(_activeProcedurePlot, target))
                        {
                            // The backing field is cleared directly because the property setter
                            // ignores assignments while CanExecute is false, and it also ignores
                            // null.
                            _activeProcedurePlot = null;
                            OnPropertyChanged(nameof(ActiveProcedurePlot));
                        }
                    }
                }

                target?.Dispose();
                OnPropertyChanged(nameof(ProcedureCount));
                return true;
            }
            catch (Exception ex)
            { DebugHelpers.WriteLine(GetType(), ex.ToString()); }

            return false;
        }

        /// <summary>
        /// Called when the procedures are added to or removed from the collection.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The event data.</param>
        void OnProcedureCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Add and Remove actions change plots. Other actions still refresh selector
            // visibility and recompute Duration. Duration is recomputed the same way
            // UpdateDuration does it.
            AsyncHelpers.BeginInvoke(UISyncContext, () =>
            {
                try
                {
                    IsCaching = true;
                    if (e.Action == NotifyCollectionChangedAction.Add)
                        foreach (VM_ExecutedProcedure p in e.NewItems?.OfType<VM_ExecutedProcedure>() ?? _noProcedures)
                            AddProcedure(p.Procedure);

                    if (e.Action == NotifyCollectionChangedAction.Remove)
                        foreach (VM_ExecutedProcedure p in e.OldItems?.OfType<VM_ExecutedProcedure>() ?? _noProcedures)
                            RemoveProcedure(p.Procedure);

                    UnitSelectorsView.Refresh();
                    Duration = ProcedurePlots.Count > 0 ? ProcedurePlots.Max(p => p.Duration) : (s)0;
                }
                catch (Exception ex)
                {
                    DebugHelpers.WriteLine(GetType(), ex.ToString());
                }
                finally
                {
                    // IsCaching is cleared before an active plot is picked. Otherwise the setter
                    // would reject the assignment, just as it rejected the ones made in
                    // AddProcedure during caching.
                    IsCaching = false;
                    if (ActiveProcedurePlot == null)
                        ActiveProcedurePlot = ProcedurePlots.FirstOrDefault();
                }
            });
        }

        bool IsUnitSelectorVisible(VM_UnitSelector selector)
        {
            try
            {
                // True when any procedure plot shows a channel that uses this selector and has at
                // least one visible series. On an exception the selector is hidden.
                return ProcedurePlots.Any(pp => pp.ShownMeasurementChannels.Any(c => Equals(selector, c.UnitSelector) && c.Series.Any(s=>s.IsVisible)));
            }
            catch(Exception ex) 
            { DebugHelpers.WriteLine(GetType(), ex.ToString()); }
            return false;
        }

        void ToggleLegendVisiblity(bool? hint = null)
        {
            try
            {
                // The same hint goes to the overview and to every procedure plot, so all legends
                // receive the same request.
                OverviewPlot.ToggleLegendVisiblity(hint);
                foreach (var plot in ProcedurePlots)
                    plot.ToggleLegendVisiblity(hint);
            }
            catch (Exception ex)
            { DebugHelpers.WriteLine(GetType(), ex.ToString()); }
        }

        /// <summary>
        /// Time axes are resized before they are reset, and each plot's vertical axes are scaled to
        /// fit its series before its visible vertical axes are reset. A final refresh redraws
        /// without rebuilding data caches.
        /// </summary>
        void ZoomExtents()
        {
            try
            {
                OverviewPlot.ResizeTimeAxis(true);
                foreach (var procedurePlot in ProcedurePlots)
                    procedurePlot.ResizeTimeAxis(true);

                OverviewPlot.TimeAxis.Reset();
                foreach (var procedurePlot in ProcedurePlots)
                {
                    procedurePlot.TimeAxis.Reset();
                    procedurePlot.ScaleVerticalAxesToFitSeries();
                    foreach (var axis in procedurePlot.GetVisibleVerticalAxes())
                        axis.Reset();
                }

                Refresh(false);
            }
            catch (Exception ex)
            { DebugHelpers.WriteLine(GetType(), ex.ToString()); }
        }

        /// <summary>
        /// Pans to the specified <see cref="s"/>.
        /// </summary>
        /// <param name="time">The time to which to pan.</param>
        public void PanTo(s time)
        {
            try
            {
                // Finds the middle of the overview's visible range in data units. For example,
                // with 0 to 100 visible the middle is 50.
                var middleX = OverviewPlot.TimeAxis.ActualMinimum + ((OverviewPlot.TimeAxis.ActualMaximum - OverviewPlot.TimeAxis.ActualMinimum) / 2);
                var transformedMiddleX = OverviewPlot.TimeAxis.Transform(middleX);

                // Both positions are converted to screen coordinates. If 50 maps to 400 and the
                // target time 80 maps to 640, the delta is -240. Every plot is panned by this
                // delta, which is computed on the overview's axis only.
                var transformedTime = OverviewPlot.TimeAxis.Transform(time.Value);

                HorizontalPan(transformedMiddleX - transformedTime);
            }
            catch(Exception ex)
            { DebugHelpers.WriteLine(GetType(), ex.ToString()); }
        }

        /// <summary>
        /// Exports the overview and every procedure plot as PNG images: the overview under the file name the
        /// user picks, the procedure plots beside it with their number appended.
        /// </summary>
        private void Export()
        {
            try
            {
                var dialog = new Microsoft.Win32.SaveFileDialog { Filter = "PNG image|*.png", DefaultExt = ".png", FileName = "timeline" };
                if (dialog.ShowDialog() != true)
                    return;

                // For "run.png", the overview is written to run.png and the plots to run_1.png,
                // run_2.png and so on in the same folder. They are numbered by their position in
                // the collection, not by the Index sort of the view.
                var directory = System.IO.Path.GetDirectoryName(dialog.FileName);
                var name = System.IO.Path.GetFileNameWithoutExtension(dialog.FileName);
                ExportPlot(OverviewPlot.PlotModel, dialog.FileName);
                for (var i = 0; i < ProcedurePlots.Count; i++)
                    ExportPlot(ProcedurePlots[i].PlotModel, System.IO.Path.Combine(directory, $"{name}_{i + 1}.png"));
            }
            catch (Exception ex)
            { DebugHelpers.WriteLine(GetType(), ex.ToString()); }

            // Plots keep the size they are shown at; one never shown yet gets 1200 by 400 pixels.
            void ExportPlot(OxyPlot.PlotModel model, string path)
            {
                // File.Create overwrites any existing file at that path.
                using (var stream = System.IO.File.Create(path))
                    new OxyPlot.SkiaSharp.PngExporter
                    {
                        // Width and height fall back independently: a model 800 wide with no
                        // height is exported at 800 by 400.
                        Width = model.Width > 0 ? (int)model.Width : 1200,
                        Height = model.Height > 0 ? (int)model.Height : 400
                    }.Export(model, stream);
            }
        }

        /// <summary>
        /// Horizontally pans the plot with the given delta.
        /// </summary>
        /// <param name="delta">The horizontal change.</param>
        public void HorizontalPan(double delta)
        {
            try
            {
                // The delta is in screen units and is applied unchanged to the overview and to
                // every procedure plot.
                OverviewPlot.TimeAxis.Pan(delta);
                foreach (var plot in ProcedurePlots)
                    plot.TimeAxis.Pan(delta);
                Refresh(false);
            }
            catch (Exception ex)
            { DebugHelpers.WriteLine(GetType(), ex.ToString()); }
        }

        /// <summary>
        /// Horizontally zooms the plot with the given scale at the given x-coordinate.
        /// </summary>
        /// <param name="scale">The scale.</param>
        /// <param name="x">The x-coordinate.</param>
        public void HorizontalZoom(double scale, double x)
        {
            try
            {
                // The same scale and x-coordinate are passed to every time axis, followed by one
                // refresh without a cache rebuild.
                OverviewPlot.TimeAxis.ZoomAt(scale, x);
                foreach (var plot in ProcedurePlots)
                    plot.TimeAxis.ZoomAt(scale, x);
                Refresh(false);
            }
            catch (Exception ex)
            { DebugHelpers.WriteLine(GetType(), ex.ToString()); }
        }

        public void ExecuteAt(s time)
        {
            try
            {
                // Clamps to the range from zero to Duration: with a Duration of 30, -5 becomes 0
                // and 42 becomes 30.
                if (time < (s)0)
                    time = (s)0;
                else if (time > Duration)
                    time = Duration;

                SimulationDashboard.StepTo(time);
            }
            catch (Exception ex)
            { DebugHelpers.WriteLine(GetType(), ex.ToString()); }
        }

        /// <summary>
        /// Detaches both dashboard handlers first, so later dashboard events no longer reach this
        /// timeline, then disposes every plot and finally the overview.
        /// </summary>
        public void Dispose()
        {
            _simulationDashboard.PropertyChanged -= OnSimulationDashboardChanged;
            _simulationDashboard.Procedures.CollectionChanged -= OnProcedureCollectionChanged;

            VM_ProcedurePlot plot;
            // Iterates over a copy, because removing items from ProcedurePlots while enumerating
            // it directly would throw.
            foreach (var procedurePlot in ProcedurePlots.ToList())
            {
                plot = procedurePlot;
                ProcedurePlots.Remove(plot);

                plot?.Dispose();
            }
            
            OverviewPlot.Dispose();
        }
    }
}
