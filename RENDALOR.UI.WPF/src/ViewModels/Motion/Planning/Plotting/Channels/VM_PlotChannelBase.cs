/*
 * Base view model for one channel of a procedure plot: it holds the OxyPlot line series and
 * annotations the channel draws and tracks whether it is plotted, filtered, browsable, faded and
 * cached. Its commands set IsPlotted or toggle a planning stage, and a toggle then asks the owning
 * plot to update its vertical axes and refresh. Cache runs only when the channel is plotted and
 * the plot's procedure is solved, calls overridable per-stage hooks and stores their combined
 * result in IsCached. ClearCache empties the points, removes the annotations from the plot and
 * resets that flag, and subclasses supply Dispose and the real caching.
 */
using System;
using System.Collections.Generic;
using OxyPlot.Series;
using OxyPlot.Axes;
using RENDALOR.Procedures;
using System.Windows.Media;
using RENDALOR.UI.ViewModels;
using RENDALOR.UI.WPF.Helpers;
using System.ComponentModel;
using System.Windows.Input;
using Prism.Commands;
using OxyPlot.Annotations;

namespace RENDALOR.UI.WPF.ViewModels.Motion.Planning.Plotting.Channels
{
    public abstract class VM_PlotChannelBase : VM_Base, IDisposable
    {
        //--------------------------------------------------------------------------------------------------
        #region CTOR, DTOR, INIT
        protected VM_PlotChannelBase(VM_ProcedurePlot plot, string alias, string description)
        {
            //------------------
            Plot = plot;
            _alias = alias;
            Description = description;

            // Simulated data starts visible and monitored data hidden, so a new channel's Cache
            // fills only the simulated stage until the monitored stage is toggled on.
            _visualizeSimulatedData = true;
            _visualizeMonitoredData = false;

            //------------------
            AddToPlotCommand = new DelegateCommand(() => IsPlotted = true);
            RemoveFromPlotCommand = new DelegateCommand(() => IsPlotted = false);
            // After flipping the stage, the plot's vertical axis visibility and its display are
            // refreshed so the change shows at once.
            ToggleSeriesVisibilityCommand = new DelegateCommand<PlanningStage?>(s => { ToggleSeriesVisibility(s.Value); Plot.UpdateVerticalAxesVisibility(); Plot.Refresh(false); });
        }

        #endregion
        //--------------------------------------------------------------------------------------------------
        #region PROPERTIES

        protected internal HashSet<Annotation> Annotations { get; } = new HashSet<Annotation>();
        /// <summary>
        /// ClearCache empties the points of these series but keeps the series objects, while
        /// annotations are removed from the plot and dropped from the set.
        /// </summary>
        protected internal HashSet<LineSeries> Series { get; } = new HashSet<LineSeries>();
        protected VM_ProcedurePlot Plot { get; }
        bool _isVisibleFromFilter = true;

        //------------------
        string _alias;
        public string Alias
        {
            get => _alias;
            set
            {
                // Ordinal comparison means a change only in letter case still counts as a change
                // and raises the notification.
                if (String.Equals(_alias, value, StringComparison.Ordinal)) return;
                _alias = value;
                OnPropertyChanged(nameof(Alias));
            }
        }
        public string Description { get; }

        private Color? _channelColor;
        private static Color? _defaultColor;
        /// <summary>
        /// On the first read with no channel color, the shared gray resource is looked up once and
        /// kept in the static field; if the lookup fails, both stay null and the next read tries
        /// again.
        /// </summary>
        public virtual Color? Color
        {
            get
            {
                if (!_channelColor.HasValue)
                {
                    if (!_defaultColor.HasValue && ResourceHelpers.TryGetResource("COL_Gray1", out Color c))
                        _defaultColor = c;
                    _channelColor = _defaultColor;
                }
                return _channelColor;
            }
        }

        private bool _visualizeSimulatedData;
        /// <summary>
        /// The base returns a definite value from its field, and Cache treats only true as visible,
        /// so a null from an override counts as hidden there.
        /// </summary>
        public virtual bool? VisualizeSimulatedData { get => _visualizeSimulatedData; }

        private bool _visualizeMonitoredData;
        public virtual bool? VisualizeMonitoredData { get => _visualizeMonitoredData; } 

        //------------------
        bool _isPlotted = false;
        public virtual bool IsPlotted
        {
            get => _isPlotted;
            set
            {
                // This setter raises notifications even when the value is unchanged; IsSelectable
                // is notified too because it depends on IsPlotted.
                _isPlotted = value;
                OnPropertyChanged(nameof(IsSelectable));
                OnPropertyChanged(nameof(IsPlotted));
            }
        }
        /// <summary>
        /// A channel can be picked only when it is not already plotted and the filter does not hide
        /// it, so a plotted channel gives false whatever the filter says.
        /// </summary>
        public virtual bool IsSelectable { get => !IsPlotted && IsVisibleFromFilter; }
        public bool IsVisibleFromFilter
        {
            get => _isVisibleFromFilter;
            protected internal set
            {
                if (_isVisibleFromFilter == value) return;
                _isVisibleFromFilter = value;
                OnPropertyChanged(nameof(IsSelectable));
                OnPropertyChanged(nameof(IsVisibleFromFilter));
            }
        }

        bool _isVisibleFromBrowser = true;
        public virtual bool IsVisibleFromBrowser 
        {
            get => _isVisibleFromBrowser; 
            set
            {
                if (_isVisibleFromBrowser == value) return;
                _isVisibleFromBrowser = value;
                OnPropertyChanged(nameof(IsVisibleFromBrowser));
            }
        }

        //------------------
        bool _isFainted = false;
        public bool IsFainted
        {
            get => _isFainted;
            internal set
            {
                if (_isFainted == value) return;
                _isFainted = value;
                OnPropertyChanged(nameof(IsFainted));
            }
        }

        //------------------
        ICommand _toggleIsolationCommand;
        public ICommand ToggleIsolationCommand
        {
            get => _toggleIsolationCommand;
            protected set
            {
                // object.Equals also handles null on either side, so clearing the command to null
                // works.
                if (object.Equals(_toggleIsolationCommand, value)) return;
                _toggleIsolationCommand = value;
                OnPropertyChanged(nameof(ToggleIsolationCommand));
            }
        }

        //------------------
        bool _isCached;
        public virtual bool IsCached
        {
            get => _isCached;
            protected set
            {
                if (_isCached == value) return;
                _isCached = value;
                OnPropertyChanged(nameof(IsCached));
            }
        }

        //------------------
        public ICommand AddToPlotCommand { get; }
        public ICommand RemoveFromPlotCommand { get; }
        public ICommand ToggleSeriesVisibilityCommand { get; }

        #endregion
        //--------------------------------------------------------------------------------------------------
        #region IMPLEMENT: IDisposable
        public abstract void Dispose();
        #endregion
        //--------------------------------------------------------------------------------------------------
        #region PLOTTING

        public virtual void ClearCache()
        {
            // Annotations are removed from the plot before the local set is cleared, so the plot
            // still receives the ones to remove.
            foreach (var ls in Series) ls.Points.Clear();
            Plot.RemoveAnnotations(Annotations);
            Annotations.Clear();
            IsCached = false;
        }
        public virtual void Cache()
        {
            if (!IsPlotted) return;
            // Both guards leave IsCached as it was. Past them, the status starts true and is ANDed
            // with each enabled stage's result, so one failing stage marks the channel uncached,
            // and with no stage enabled it stays true.
            if (!Plot.Procedure.IsSolved) return;

            //------------------
            bool cacheStatus = true;

            //------------------
            if (VisualizeSimulatedData == true)
                cacheStatus &= CacheSimulatedData();

            //------------------
            if (VisualizeMonitoredData == true)
                cacheStatus &= CacheMonitoredData();

            //------------------
            IsCached = cacheStatus;
        }
        /// <summary>
        /// The default hooks report success without caching anything, so a subclass that overrides
        /// neither ends with IsCached true.
        /// </summary>
        protected virtual bool CacheSimulatedData() => true;
        protected virtual bool CacheMonitoredData() => true;

        internal protected virtual bool? GetSeriesVisibility(PlanningStage stage)
        {
            switch(stage)
            {
                case PlanningStage.Simulated:
                    return VisualizeSimulatedData;
                case PlanningStage.Monitored:
                    return VisualizeMonitoredData;
                default:
                    // Stages other than simulated and monitored have no visibility of their own.
                    return null;
            }
        }
        /// <summary>
        /// A null value flips the stage and true or false sets it. Any other stage changes nothing
        /// but still reaches RefreshSeriesVisibility, which then refreshes only the timeline view.
        /// </summary>
        internal protected virtual void ToggleSeriesVisibility(PlanningStage stage, bool? value = null)
        {
            switch (stage)
            {
                case PlanningStage.Simulated:
                    ToggleSimulatedStage(value);
                    break;
                case PlanningStage.Monitored:
                    ToggleMonitoredStage(value);
                    break;
            }
            RefreshSeriesVisibility(stage);
        }
        protected virtual void ToggleSimulatedStage(bool? value)
        {
            // For example, with null while visible the result is hidden; with false it is hidden
            // whatever it was before.
            _visualizeSimulatedData = value ?? !_visualizeSimulatedData;
        }
        protected virtual void ToggleMonitoredStage(bool? value)
        {
            _visualizeMonitoredData = value ?? !_visualizeMonitoredData;
        }
        protected virtual void RefreshSeriesVisibility(PlanningStage? stage = null)
        {
            // A null stage notifies both visibility properties, which refreshes bindings for every
            // stage at once.
            if (stage == null || stage == PlanningStage.Simulated) OnPropertyChanged(nameof(VisualizeSimulatedData));
            if (stage == null || stage == PlanningStage.Monitored) OnPropertyChanged(nameof(VisualizeMonitoredData));
            
            // The timeline's unit selectors view is re-evaluated so its listing reflects the new
            // visibility.
            Plot.Timeline.UnitSelectorsView.Refresh();
        }
        #endregion
    }
}
