/*
 * Presents one procedure as a stack of vertical axes that share a hidden time axis, and draws that
 * procedure's row on the timeline's overview plot. The channel tree (the alert channel first, then
 * the tree from the channel register) is walked by Rebuild, which shows every channel and then
 * hides those not plotted. Shown measurement channels of one measurement type share one vertical
 * axis and one unit selector taken from the timeline's list. DistributeVerticalAxesHeight stacks
 * the axes using their desired heights, MinimumHeight and the spacing. Index sets the overview
 * row, and double-click bindings isolate channels and move the timeline.
 */
using RENDALOR.Alerts;
using RENDALOR.Helpers;
using RENDALOR.Motion.Discretization;
using RENDALOR.Procedures;
using RENDALOR.Procedures.Actions;
using RENDALOR.UI.WPF.ViewModels.Motion.Planning.Plotting.Annotations;
using RENDALOR.UI.WPF.ViewModels.Motion.Planning.Plotting.Channels;
using RENDALOR.UI.WPF.ViewModels.Procedures;
using RENDALOR.UI.WPF.ViewModels.Units;
using RENDALOR.Units;
using OxyPlot;
using OxyPlot.Annotations;
using OxyPlot.Axes;
using OxyPlot.Series;
using QuikGraph;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace RENDALOR.UI.WPF.ViewModels.Motion.Planning.Plotting
{
    /// <summary>
    ///     Rapresents a plot of one or more <see cref="Channels.VM_PlotChannelBase"/>s of a <see cref="Procedure"/>.
    /// </summary>
    /// <remarks>
    ///     See also: <seealso cref="RENDALOR.Motion.Planning.Sequence"/>, <seealso cref="VM_Procedure"/>.
    /// </remarks>
    public sealed class VM_ProcedurePlot : VM_PlotBase, IDisposable
    {

        /// <summary>
        /// Created in the constructor and bound to this plot; ToggleLegendVisiblity shows or hides
        /// it.
        /// </summary>
        private VM_PlotChannelBrowser _Browser;
        /// <summary>
        /// Milliseconds (Task.Delay takes an int in ms) to wait before the execution cursor becomes
        /// selectable again after a double-click jump.
        /// </summary>
        private const int TASK_DELAY = 20;

        /// <summary>
        ///     Gets or sets the channel browser.
        /// </summary>
        public VM_PlotChannelBrowser Browser
        {
            get => _Browser;
            set 
            {
                // Prevent assigning the same value a second time.
                if (Equals(_Browser, value) )return;

                // Assign and notify.
                _Browser = value;
                OnPropertyChanged( nameof( Browser ) );

                return;
            }
        }

        /// <summary>
        /// Gets each <see cref="VM_PlotChannelBase"/> in this plot.
        /// </summary>
        /// <value>
        /// A collection of channels.
        /// </value>
        public ObservableCollection<VM_PlotChannelBase> Channels { get; } = new ObservableCollection<VM_PlotChannelBase>();

        /// <summary>
        /// Measurement channels now on the plot. ShowMeasurementChannel adds to it and HideChannel
        /// removes from it; axis sharing, scaling, distribution, caching and isolation read it.
        /// </summary>
        internal HashSet<VM_MeasurementPlotChannelBase> ShownMeasurementChannels { get; } = new HashSet<VM_MeasurementPlotChannelBase>();

        /// <summary>
        /// Created in the constructor and kept as the first element of Channels.
        /// </summary>
        private VM_AlertPlotChannel _AlertChannel;

        /// <summary>
        /// Gets the <see cref="VM_AlertPlotChannel"/> in this plot which visualizes alerts.
        /// </summary>
        public VM_AlertPlotChannel AlertChannel
        {
            get => _AlertChannel;
            private set
            {
                // Prevent assigning the same value a second time.
                if (Equals(_AlertChannel, value)) return;

                // Assign and notify.
                _AlertChannel = value;
                OnPropertyChanged("AlertChannel");

                return;
            }
        }

        /// <summary>
        /// Default desired height, passed to each new measurement axis in AddNewMeasurementAxis.
        /// </summary>
        private int _AxisHeight = 125;

        /// <summary>
        ///     Gets or sets the height of each vertical axis.
        /// </summary>
        /// <value>
        /// The height of the vertical axis.
        /// </value>
        public int AxisHeight
        {
            get => _AxisHeight;
            set
            {
                if (_AxisHeight == value) return;

                _AxisHeight = value;

                OnPropertyChanged(nameof(AxisHeight));

                // The alert channel's axis keeps its own desired height; only the other visible
                // vertical axes take the new value.
                foreach (VerticalAxis axis in GetVisibleVerticalAxes().Where(a => !Equals(AlertChannel.Axis, a)))
                    axis.DesiredHeight = _AxisHeight;

                // Axis end positions are derived from DesiredHeight divided by MinimumHeight, so
                // they must be recomputed after heights change.
                DistributeVerticalAxesHeight();

                return;
            }
        }

        /// <summary>
        /// Same units as DesiredHeight; DistributeVerticalAxesHeight turns it into a fraction of
        /// MinimumHeight.
        /// </summary>
        private double _VerticalAxisSpacing = 12;

        /// <summary>
        ///     Gets or sets the amount of vertical space between each <see cref="Procedure"/>'s vertical axes.
        /// </summary>
        /// <value>
        /// The spacing between the vertical axes.
        /// </value>
        private double VerticalAxisSpacing
        {
            get => _VerticalAxisSpacing;
            set
            {
                if (_VerticalAxisSpacing == value) return;

                _VerticalAxisSpacing = value;

                // MinimumHeight includes this spacing once per axis plus once more, so it changes
                // too.
                OnPropertyChanged(nameof(MinimumHeight));
                OnPropertyChanged(nameof(VerticalAxisSpacing));

                return;
            }
        }

        /// <summary>
        /// Aliases of isolated measurement channels. An empty set means no isolation, and
        /// IsolateChannels then passes null to each channel.
        /// </summary>
        private HashSet<string> _IsolatedChannels = new HashSet<string>();

        private HashSet<string> IsolatedChannels
        {
            get => _IsolatedChannels;
            set
            {
                // Prevent assigning the same value a second time.
                if (Equals(_IsolatedChannels, value) ) return;

                // Assign and notify.
                _IsolatedChannels = value;
                OnPropertyChanged( nameof(IsolatedChannels) );

                return;
            }
        }

        /// <summary>
        /// Series this plot put on the timeline's overview plot, kept so RemoveOverviewPlotSeries
        /// can take them off again.
        /// </summary>
        internal List<LineSeries> OverviewSeries { get; } = new List<LineSeries>();

        /// <summary>
        /// Alert markers this plot put on the overview plot, removed by RemoveOverviewPlotSeries.
        /// </summary>
        internal List<global::OxyPlot.Annotations.Annotation> OverviewAnnotations { get; } = new List<global::OxyPlot.Annotations.Annotation>();


        /// <summary>
        /// One stored delegate, so the handler subscribed to a UnitChanged event can later be
        /// unsubscribed with -=; a fresh lambda would not match it.
        /// </summary>
        private readonly EventHandler _axisUnitChangedHandler;

        /// <summary>
        /// Initializes a new instance of the <see cref="VM_ProcedurePlot" /> class.
        /// </summary>
        /// <param name="timeline">The timeline.</param>
        /// <param name="procedure">The procedure.</param>
        public VM_ProcedurePlot(VM_Timeline timeline, Procedure procedure) : base(timeline) 
        {
            _axisUnitChangedHandler = (s, e) => OnAxisUnitChanged();

            PlotHelpers.ApplyDefaultStyle(PlotModel);
            Procedure = procedure;

            TimeAxis.IsAxisVisible = false;

            // Assigned through the field, so no property change is raised during construction.
            _Legend = new ProcedureLegend(this);
            PlotHelpers.ApplyProcedureLegendStyle(Legend);

            _Browser = new VM_PlotChannelBrowser(this);

            // The alert channel is added before the register's channel tree, so both walks over
            // Channels visit it first.
            _AlertChannel = new VM_AlertPlotChannel(this);
            Channels.Add(AlertChannel);
            Channels.AddRange(Runtime.UIClient.PlotChannelRegister.CreatePlotChannelContainerTree(this));

            // Shows the plotted channels and lays out their axes before the plot is first
            // displayed.
            Rebuild();
        }

        /// <summary>
        ///     Gets the <see cref="Procedure"/> that this plot rapresents.
        /// </summary>
        public Procedure Procedure { get; }

        /// <summary>
        /// Gets this plot's title.
        /// </summary>
        /// <value>
        /// The title.
        /// </value>
        public string Alias
        {
            get
            {
                // Get the alias of Procedure
                string alias = Procedure?.Identity.Alias;

                // If there is no alias, get the alias of the first motion in the procedure.
                if (string.IsNullOrEmpty(alias))
                {
                    // Fallback to the alias of the actor of the first motion in the simulation
                    // graph.
                    alias = Procedure.SimulationGraph?.Motions?.FirstOrDefault()?.Actor?.Identity.Alias;
                }

                // If that fails, just return use an incremented integer.
                if (string.IsNullOrEmpty(alias)) 
                {
                    // For example, with Index 3 and no aliases found, the title is "Procedure #3".
                    alias = string.Format("Procedure #{0}", Index);
                }

                return alias;
            }
        }

        /// <summary>
        /// Gets the amount of time represented in this plot.
        /// </summary>
        /// <value>
        /// The duration.
        /// </value>
        public RENDALOR.Units.Time.s Duration => Procedure.Duration;

        /// <summary>
        /// A byte, so the index ranges from 0 to 255.
        /// </summary>
        private byte _index;
        /// <summary>
        /// Gets or sets the index of this plot.
        /// </summary>
        /// <value>The index.</value>
        public byte Index
        {
            get => _index;
            internal set
            {
                if (_index == value) return;

                _index = value;
                OnPropertyChanged(nameof(Index));
                // Alias can fall back to the index, so its binding is refreshed as well.
                OnPropertyChanged(nameof(Alias));
                // Redraws this plot's row on the overview plot at the row for the new index.
                OnIndexChanged();

                return;
            }
        }

        /// <summary>
        /// Gets this plot's minimum height, based on its visible vertical axes and the spacing between them.
        /// </summary>
        public double MinimumHeight
        {
            get
            {
                // Worked example: two visible axes of desired height 125 with spacing 12 give 12 +
                // 2 × (125 + 18 + 12) = 322. The fixed 18 per axis is the same gap
                // DistributeVerticalAxesHeight forces between axes.
                var axes = GetVisibleVerticalAxes().ToList();

                // Zero when no axis is visible; DistributeVerticalAxesHeight divides by this
                // value.
                if (axes.Count < 1)
                    return 0;

                // Add the spacing between each series
                return VerticalAxisSpacing + axes.Sum(x => x.DesiredHeight + 18d + VerticalAxisSpacing);
            }
        }

        private ProcedureLegend _Legend;

        /// <summary>
        /// Gets the legend.
        /// </summary>
        /// <value>The legend.</value>
        public ProcedureLegend Legend
        {
            get => _Legend;
            private set
            {
                if (Equals(_Legend, value)) return;

                _Legend = value;
                OnPropertyChanged(nameof(Legend));

                return;
            }
        }

        /// <summary>
        ///     Rebuilds this <see cref="VM_ProcedurePlot"/> from its collection of <see cref="Channels"/>.
        /// </summary>
        public void Rebuild()
        {
            // ShowChannels shows and caches each measurement channel whether or not it is plotted,
            // then HideChannels removes the unplotted ones. The order matters: reversing it would
            // leave unplotted measurement channels on the plot.
            ShowChannels();
            HideChannels(); 
            UpdateVerticalAxesVisibility();
            // ShowMeasurementChannel may have inserted new unit selectors into the timeline's
            // list, so its view is refreshed.
            Timeline.UnitSelectorsView.Refresh();
            Refresh(redistributeVerticalAxes: true);

            // IsCached depends on the set of shown measurement channels, which Rebuild may have
            // changed.
            OnPropertyChanged("IsCached");
        }

        /// <summary>
        /// Null means start at the root Channels; containers recurse into their nested channels.
        /// </summary>
        private void ShowChannels(IList<VM_PlotChannelBase> channels = null)
        {
            foreach (var channel in channels ?? Channels)
            { 
                switch (channel)
                {
                    case VM_PlotChannelContainerBase container: ShowChannels(container.NestedChannels); continue;
                    // Shown and cached regardless of IsPlotted; HideChannels afterwards hides
                    // those that are not plotted.
                    case VM_MeasurementPlotChannelBase measurementChannel: ShowMeasurementChannel(measurementChannel); measurementChannel.Cache(); continue;
                    case VM_AlertPlotChannel alertChannel: ShowAlertChannel(alertChannel); alertChannel.Cache(); continue;
                    // Other channel kinds only have their simulated series turned on, and only
                    // when plotted.
                    default: if (channel.IsPlotted) channel.ToggleSeriesVisibility(PlanningStage.Simulated, value: true); continue;
                }
            }
        }

        /// <summary>
        /// True when every shown measurement channel is cached, which includes the case where none
        /// is shown.
        /// </summary>
        public override bool IsCached => ShownMeasurementChannels.All(c => c.IsCached);

        private void ShowMeasurementChannel(VM_MeasurementPlotChannelBase channel) 
        {
            // Each VM_MeasurementPlotChannelBase and its VM_UnitSelector
            // receive and share a reference to a VerticalAxis. The VM_MeasurementPlotChannelBase
            // adds its series to the axis, while the VM_UnitSelector notifies the plot 
            // when its unit changes.

            if (ShownMeasurementChannels.Contains(channel))
                return;

            // Looks for a unit selector already on the timeline for this measurement type, so
            // channels of one type share a single selector.
            VM_UnitSelector timelineUnitSelector = null;
            if (Timeline.UnitSelectors.Count > 0)
            {
                timelineUnitSelector = Timeline.UnitSelectors.FirstOrDefault(us => Equals(channel.MeasurementType, us.MeasurementType));
            }

            if (timelineUnitSelector is null)
            {
                timelineUnitSelector = new VM_UnitSelector();

                // Starts at -1, so by default the new selector is inserted at position 0.
                var timelineUnitSelectorsInsertPosition = -1;

                timelineUnitSelector.Initialize(channel.GetMeasurementPrototype());

                // Walks the shown channels in set order. The position becomes the last index whose
                // existing selector has a different measurement type from the shown channel at
                // that index. For example, if the type at index 1 differs, the new selector goes
                // in at 2.
                for (var index = 0; index < ShownMeasurementChannels.Count; index++)
                {
                    var shownMeasurementChannel = ShownMeasurementChannels.ElementAt(index);

                    if (ReferenceEquals(shownMeasurementChannel, channel))
                        break;
                    else if (index >= Timeline.UnitSelectors.Count)
                        continue;
                    else if (!Equals(shownMeasurementChannel.MeasurementType, Timeline.UnitSelectors[index].MeasurementType))
                        timelineUnitSelectorsInsertPosition = index;
                }

                Timeline.UnitSelectors.Insert(timelineUnitSelectorsInsertPosition + 1, timelineUnitSelector);
            }

            // Set before the axis is made, because AddNewMeasurementAxis reads the channel's unit
            // selector.
            channel.UnitSelector = timelineUnitSelector;

            // Looked up before the channel joins the set, so only another, already shown channel
            // of the same type can match. Its axis is then reused.
            var sameTypeChannel = ShownMeasurementChannels.FirstOrDefault(x => x.MeasurementType == channel.MeasurementType);

            ShownMeasurementChannels.Add(channel);

            channel.Axis = sameTypeChannel?.Axis ?? AddNewMeasurementAxis(channel);

            // A null flag counts as false, so nothing is added for it.
            bool? visualizeSimulatedData = channel.VisualizeSimulatedData;
            if (visualizeSimulatedData ?? false)
                AddSeries(channel.SimulatedSeries);

            bool? visualizeMonitoredData = channel.VisualizeMonitoredData;
            if (visualizeMonitoredData ?? false)
                AddSeries(channel.MonitoredSeries);

            // Removing before adding keeps the alert annotations from being added a second time by
            // repeated calls.
            RemoveAnnotations(AlertChannel.Annotations);

            AddAnnotations(AlertChannel.Annotations);

            channel.IsVisibleFromBrowser = true;
        }

        private void ShowAlertChannel(VM_AlertPlotChannel channel)
        {
            // The alert channel is shown only when at least one of its series has points;
            // otherwise nothing is added and IsVisibleFromBrowser is left unchanged.
            if (channel.Series.Count(x => x.Points.Count > 0) >= 1)
            {
                // Added only once, without redistribution; Rebuild redistributes all axes at its
                // end.
                if (!PlotModel.Axes.Contains(AlertChannel.Axis)) AddAxis(AlertChannel.Axis, false);

                foreach (LineSeries series in AlertChannel.Series)
                    AddSeries(series);

                RemoveAnnotations(AlertChannel.Annotations);

                AddAnnotations(AlertChannel.Annotations);

                channel.IsVisibleFromBrowser = true;
            }
        }

        /// <summary>
        /// Null means start at the root Channels. Only channels whose IsPlotted is false are
        /// hidden, and containers are walked, not hidden.
        /// </summary>
        private void HideChannels(IList<VM_PlotChannelBase> channels = null)
        {
            foreach (var channel in channels ?? Channels)
            {
                switch (channel)
                {
                    case VM_PlotChannelContainerBase container: HideChannels(container.NestedChannels); break;
                    default: if (!channel.IsPlotted) HideChannel(channel); break;
                }
            }
        }

        /// <summary>
        /// Takes a channel's series and annotations off the plot. For a measurement channel, the
        /// unit handler is detached only when no other shown channel still shares the same
        /// selector, since that selector still drives a shown axis. Axes left empty are dropped by
        /// the RemoveEmptyAxes call at the end.
        /// </summary>
        private void HideChannel( VM_PlotChannelBase channel) 
        {
            foreach (var series in channel.Series)
            {
                RemoveSeries(series, false);
            }

            RemoveAnnotations(channel.Annotations);

            channel.IsVisibleFromBrowser = false;

            if (channel is VM_MeasurementPlotChannelBase measurementChannel)
            {
                if (measurementChannel.UnitSelector != null
                    && !ShownMeasurementChannels.Any(c => !ReferenceEquals(c, measurementChannel) && Equals(c.UnitSelector, measurementChannel.UnitSelector)))
                    measurementChannel.UnitSelector.UnitChanged -= _axisUnitChangedHandler;

                ShownMeasurementChannels.Remove(measurementChannel);
            }

            RemoveEmptyAxes();
        }

        /// <summary>
        /// Each vertical axis gets a sequence divider at the start time of every sequence that
        /// starts after 0, keyed to that axis, so the dividers repeat on every stacked axis. A null
        /// sequence list adds no dividers.
        /// </summary>
        protected override void AddAxis(Axis axis, bool redistributeVerticalAxes)
        {
            if (axis is VerticalAxis verticalAxis)
            {
                // Get all the sequences that didn't start at time 0.
                var sequences = Procedure.SimulationGraph.Sequences
                        ?.Where(s => s.StartTime > (RENDALOR.Units.Time.s)0d) ?? Enumerable.Empty<RENDALOR.Motion.Planning.Sequence>();

                foreach (var sequence in sequences)
                {
                    // Create a divider after each sequence
                    var divider = new Annotations.SequenceDivider(sequence.StartTime);
                    PlotHelpers.ApplySequenceDividerStyle(divider);
                    divider.YAxisKey = axis.Key;
                    verticalAxis.Annotations.Add(divider);
                }
            }

            base.AddAxis(axis, redistributeVerticalAxes);

            // The number of visible axes may have changed, and MinimumHeight depends on it.
            OnPropertyChanged(nameof(MinimumHeight));
        }

        private VerticalAxis AddNewMeasurementAxis(VM_MeasurementPlotChannelBase channel)
        {
            // The measurement type name serves as the axis key, and an unconcatenated form of it
            // as the title.
            var measurementType = channel.MeasurementType.Name;

            // The success flag is ignored; when no prototype is found, the axis has no unit
            // suffix.
            channel.UnitSelector.TryGetUnitPrototype(out var unitPrototype);

            var axis = new VerticalAxis(measurementType, TimeAxis, AxisHeight, AxisPosition.Left)
            {
                Title = measurementType.ApplyStringConvention(StringConvention.Unconcatenate),
                Unit = unitPrototype?.Suffix,
                MinimumRange = channel.MinimumRange
            };

            PlotHelpers.ApplyMeasurementAxisStyle(axis);

            AddAxis(axis, false);

            if (channel.UnitSelector != null)
            {
                // Detach then attach, so a selector shared with an axis made earlier carries the
                // handler only once.
                channel.UnitSelector.UnitChanged -= _axisUnitChangedHandler;
                channel.UnitSelector.UnitChanged += _axisUnitChangedHandler;
            }

            return axis;
        }

        /// <summary>
        /// A unit change rescales every visible axis to its series, then refreshes with
        /// redistribution.
        /// </summary>
        private void OnAxisUnitChanged()
        {
            ScaleVerticalAxesToFitSeries();
            Refresh(redistributeVerticalAxes: true);
        }

        /// <summary>
        /// Keeps MinimumHeight bindings in step with the axis count, as AddAxis does.
        /// </summary>
        protected override void RemoveAxis(Axis axis, bool redistributeVerticalAxes)
        {
            base.RemoveAxis(axis, redistributeVerticalAxes);

            OnPropertyChanged(nameof(MinimumHeight));
        }

        /// <summary>
        /// For each visible vertical axis, the range runs from the lowest MinimumY to the highest
        /// MaximumY of the shown measurement channels on it. The minimum range comes from the first
        /// of those channels. Axes with no measurement channel, such as the alert axis, keep their
        /// zoom.
        /// </summary>
        protected internal override void ScaleVerticalAxesToFitSeries()
        {
            foreach (VerticalAxis axis in GetVisibleVerticalAxes())
            {
                var measurementChannels = ShownMeasurementChannels
                    .Where(c => c.Axis == axis)
                    .ToList();

                if (measurementChannels.Count >= 1)
                {
                    var max = measurementChannels.Max(c => c.MaximumY);
                    var min = measurementChannels.Min(c => c.MinimumY);

                    var minimumRange = measurementChannels[0].MinimumRange;

                    ScaleAxisToFitSeries(axis, min, max, minimumRange);
                }

            }
        }

        /// <summary>
        /// Shows the range [min, max] on the axis, widened about its middle to the minimum range when narrower.
        /// </summary>
        private static void ScaleAxisToFitSeries(Axis axis, double min, double max, double minimumRange)
        {
            // Non-finite bounds leave the axis zoom unchanged.
            if (double.IsNaN(min) || double.IsNaN(max) || double.IsInfinity(min) || double.IsInfinity(max))
                return;

            // Example: min 4, max 6, minimumRange 10 give middle 5 and zoom 0 to 10.
            if (max - min < minimumRange)
            {
                var middle = (min + max) / 2;
                min = middle - minimumRange / 2;
                max = middle + minimumRange / 2;
            }
            axis.Zoom(min, max);
        }

        protected override void DistributeVerticalAxesHeight()
        {
            // Positions are fractions of the plot height. The spacing, the forced gap of 18 and
            // each desired height are divided by MinimumHeight to turn them into fractions.
            var min = MinimumHeight;

            var spacing = VerticalAxisSpacing / min;
            var visibleForcedSpacing = 18d / min;

            var visibleVerticalAxes = new HashSet<VerticalAxis>();

            // A hash set, so an axis shared by several measurement channels is placed only once.
            if (AlertChannel.IsPlotted || (AlertChannel?.Axis?.IsAxisVisible ?? false)) visibleVerticalAxes.Add(AlertChannel.Axis);
            foreach (var c in ShownMeasurementChannels.Where(c => c.Axis.IsAxisVisible))
            {
                visibleVerticalAxes.Add(c.Axis);
            }

            var visibleVerticalAxesList = visibleVerticalAxes.ToList();

            // A lone axis gets the fixed span 0.05 to 0.9, whatever its desired height.
            if (visibleVerticalAxesList.Count == 1)
            {
                visibleVerticalAxesList[0].StartPosition = 0.05;
                visibleVerticalAxesList[0].EndPosition = 0.9;
            }
            else
            {
                VerticalAxis previousAxis = null;

                // Stacks from the last axis in the list up to the first. Worked example with min
                // 322, spacing 12 and two axes of height 125: the last axis spans about 0.037 to
                // 0.426, and the first spans 0.426 + 0.056 + 0.037 ≈ 0.519 to about 0.907, leaving
                // 18 + 12 units at the end.
                for (var index = visibleVerticalAxesList.Count - 1; index >= 0; index--)
                {
                    VerticalAxis visibleVerticalAxis = visibleVerticalAxesList[index];

                    double nextStartPosition = previousAxis is null ? 0d : previousAxis.EndPosition + visibleForcedSpacing;

                    visibleVerticalAxis.StartPosition = nextStartPosition + spacing;
                    visibleVerticalAxis.EndPosition = visibleVerticalAxis.StartPosition + visibleVerticalAxis.DesiredHeight / min;

                    previousAxis = visibleVerticalAxis;
                }
            }

            OnPropertyChanged(nameof(MinimumHeight));
            Refresh(redistributeVerticalAxes: false);
        }

        /// <summary>
        /// With no hint the browser's visibility is flipped; otherwise it is set to the hint.
        /// </summary>
        protected internal override void ToggleLegendVisiblity(bool? hint = default)
        {
            if (!hint.HasValue)
                Browser.IsVisible = !Browser.IsVisible;
            else
                Browser.IsVisible = hint.Value;

            return;
        }

        /// <summary>
        ///     Returns the <see cref="Alias"/> of this <see cref="VM_ProcedurePlot"/>.
        /// </summary>
        public override string ToString()
        {
            // Lets lists and other text displays of plots show the plot's title.
            return Alias;
        }

        /// <summary>
        /// Iterates a snapshot of the top-level channels. Each channel tree is hidden
        /// children-first, and then only the top-level channel is disposed.
        /// </summary>
        public void Dispose()
        {
            // Hide and dispose each channel
            foreach (var channel in Channels.ToList()) 
            {
                HideChannelTree(channel);
                channel.Dispose();            
            }
        }

        /// <summary>
        /// Hides every channel in the tree whatever its IsPlotted value, so unit handlers are
        /// detached and axes cleaned up.
        /// </summary>
        private void HideChannelTree(VM_PlotChannelBase channel)
        {
            if (channel is VM_PlotChannelContainerBase container)
                foreach (var nested in container.NestedChannels.ToList())
                    HideChannelTree(nested);

            HideChannel(channel);
        }

        /// <summary>
        /// Only shown measurement channels are cleared.
        /// </summary>
        internal void ClearCache()
        {
            foreach (var channel in ShownMeasurementChannels)
                channel.ClearCache();

            OnPropertyChanged(nameof(IsCached));
        }

        /// <summary>
        /// Removing before creating moves this plot's overview series and alert markers to the row
        /// of the new index.
        /// </summary>
        private void OnIndexChanged()
        {
            RemoveOverviewPlotSeries();
            CreateOverviewPlotSeries();
        }

        /// <summary>
        /// The overview row is at y = -Index, so index 0 is at 0, index 1 at -1, and so on. The
        /// legend height is set even when the procedure is unsolved. Each sequence becomes a
        /// horizontal segment from its start to start plus duration, followed by an undefined point
        /// that breaks the line. For example, with Index 1 and sequences at 0–2 s and 5–7 s, the
        /// points are (0,-1), (2,-1), break, (5,-1), (7,-1), break.
        /// </summary>
        protected internal void CreateOverviewPlotSeries()
        {
            Legend.Height = -Index;

            if (!Procedure.IsSolved) 
                return;

            LineSeries procedureSeries = null;

            foreach (var sequence in Procedure.SimulationGraph.Sequences)
            {
                LineSeries stateSeries = null;

                if (sequence.SyncSettings != null)
                {
                    // Waiting sequences of synchronized procedures are not plotted.
                    if (sequence.IsWait) 
                        continue;

                    var synchronizedProcedures = sequence.SyncSettings.SynchronizedProcedures.ToList();

                    // A synchronized sequence is drawn by this plot only if this procedure is
                    // among its synchronized procedures.
                    if (!synchronizedProcedures.Contains(Procedure))
                        continue;

                    // Plot the synchronized sequence in its own series, tagged with each procedure it is synchronized with.
                    stateSeries = new LineSeries
                    {
                        YAxisKey = Timeline.OverviewPlot.ProcedureAxis.Key,
                        Tag = synchronizedProcedures,
                        Title = Alias,
                    };

                    PlotHelpers.ApplySynchronousStyle(stateSeries, CollectionHelpers.ToHashSet(synchronizedProcedures));

                    Timeline.OverviewPlot.AddSeries(stateSeries);

                    OverviewSeries.Add(stateSeries);

                    stateSeries.Points.Add(new DataPoint(sequence.StartTime.Value, Legend.Height));
                    stateSeries.Points.Add(new DataPoint(sequence.StartTime.Value + sequence.Duration.Value, Legend.Height));
                    stateSeries.Points.Add(DataPoint.Undefined);

                    continue;
                }

                // If this is the first unsynchronized sequence of this procedure, use it to create the series representing the procedure.
                if (procedureSeries is null)
                {
                    procedureSeries = new LineSeries
                    {
                        YAxisKey = Timeline.OverviewPlot.ProcedureAxis.Key,
                        Tag = new List<Procedure>() { Procedure },
                        Title = Alias,
                    };

                    PlotHelpers.ApplyAsynchronousStyle(procedureSeries);

                    Timeline.OverviewPlot.AddSeries(procedureSeries);

                    OverviewSeries.Add(procedureSeries);
                }

                // Add the sequence to the procedure series, separated from the next one.
                stateSeries = procedureSeries;

                stateSeries.Points.Add(new DataPoint(sequence.StartTime.Value, Legend.Height));
                stateSeries.Points.Add(new DataPoint(sequence.StartTime.Value + sequence.Duration.Value, Legend.Height));
                stateSeries.Points.Add(DataPoint.Undefined);
            }

            // Alert markers are placed after the series, at the same row index.
            PopulateAlerts();
        }

        /// <summary>
        /// Visualizes the alerts in the overview plot.
        /// </summary>
        private void PopulateAlerts()
        {
            if (!Procedure.IsSolved)
                return;

            // Marks one alert per run of consecutive samples that carry notifications. Example:
            // notification counts 0, 2, 1, 0, 3 give markers at the second and fifth samples. The
            // flag carries over from one action to the next, so a run continuing into the next
            // action's first samples gets no new marker.
            var arrowDisplayed = false;

            // Check each motion in the procedure's simulationgraph for any connected alerts.
            foreach (MotionAction action in Procedure.SimulationGraph.Vertices.OfType<MotionAction>()) 
            {
                // Get the trajectory
                Sample[] references = action.Timeline.TrajectorySamples;
                
                // For each timestep of the trajectory...
                for (int index = 0; index < references.Length; index++)
                {
                    // Check each sample for notifications containing an alert.
                    Sample sample = references[index];
                    // Sample times are relative to their action, so the action's start time is
                    // added to place the marker on the procedure's time scale.
                    double absoluteStartTime = action.StartTime.Value + sample.Time.Value;
                    List<Alert> notifications = sample.Notifications;

                    // Plot a marker at the first timestep of each run of timesteps with connected alerts.
                    if (notifications.Count > 0)
                    {
                        if (!arrowDisplayed)
                        {
                            OverviewAnnotations.Add(Timeline.OverviewPlot.PlotNotifications(Index, notifications, absoluteStartTime));

                            arrowDisplayed = true;
                        }
                    }
                    else
                    {
                        arrowDisplayed = false;
                    }
                }
            }
        }

        /// <summary>
        /// Undoes CreateOverviewPlotSeries on the overview plot: its series and alert markers are
        /// removed.
        /// </summary>
        protected internal void RemoveOverviewPlotSeries()
        {
            foreach (var series in OverviewSeries)
                Timeline.OverviewPlot.RemoveSeries(series, removeEmptyAxes: true);

            Timeline.OverviewPlot.RemoveAnnotations(OverviewAnnotations);
        }

        protected override PlotController InitializePlotController()
        {
            var controller = base.InitializePlotController();

            // Plain double-click, hit-tested within 6 units of the pointer. On a measurement
            // series, it isolates that channel alone and then moves the timeline to the clicked
            // time. Anywhere else, it does nothing.
            controller.BindMouseDown(OxyMouseButton.Left, OxyModifierKeys.None, 2, new DelegatePlotCommand<OxyMouseDownEventArgs>((view, _, args) =>
            {
                var series = view.ActualModel.GetSeriesFromPoint(args.Position, 6);

                if (series != null && series.TrackerKey == "Measurement")
                {
                    if (series.Tag is VM_MeasurementPlotChannelBase channel)
                    {
                        ToggleChannelIsolation(channel, allowMultiple: false);
                    }
                }
                else { return; }

                // Runs on the dashboard's UI sync context. The cursor stays unselectable while
                // ExecuteAt runs and becomes selectable again TASK_DELAY ms later on a thread-pool
                // task, even if ExecuteAt throws.
                AsyncHelpers.BeginInvoke(Timeline.SimulationDashboard.UISyncContext, () =>
                {
                    try
                    {
                        // Make the timeline cursor temporarily unselectable
                        Timeline.ExecutionCursor.IsSelectable = false;
                        // Do the operation
                        Timeline.ExecuteAt((RENDALOR.Units.Time.s)TimeAxis.InverseTransform(args.Position.X));
                    }
                    finally
                    {
                        // Make the timeline cursor selectable again
                        Task.Run(async () => 
                        {
                            await Task.Delay(TASK_DELAY);
                            Timeline.ExecutionCursor.IsSelectable = true;
                        });
                    }
                });
            }));

            // Shift double-click on a measurement series toggles that channel in the isolated set
            // without clearing the others; it does not move the timeline.
            controller.BindMouseDown(OxyMouseButton.Left, OxyModifierKeys.Shift, 2, 
            new DelegatePlotCommand<OxyMouseDownEventArgs>((view, _, args) =>
            {
                var series = view.ActualModel.GetSeriesFromPoint(args.Position, 6);

                if (series != null && series.TrackerKey == "Measurement")
                {
                    if (series.Tag is VM_MeasurementPlotChannelBase channel)
                    {
                        ToggleChannelIsolation(channel, allowMultiple: true);
                    }
                }
                else { return; }
            }));

            // Ctrl double-click anywhere clears all isolation.
            controller.BindMouseDown(OxyMouseButton.Left, OxyModifierKeys.Control, 2, new DelegatePlotCommand<OxyMouseDownEventArgs>((view, _, args) =>
            {
                IsolatedChannels.Clear();
                IsolateChannels();
                Refresh(redistributeVerticalAxes: false);
            }));

            return controller;
        }

        /// <summary>
        /// Channels are keyed by alias, so channels sharing an alias isolate together. In single
        /// mode, clicking the only isolated channel ends isolation; otherwise isolation is reset
        /// and then only the clicked channel is isolated. In multiple mode, the clicked alias is
        /// toggled in the set.
        /// </summary>
        internal void ToggleChannelIsolation(VM_MeasurementPlotChannelBase channel, bool allowMultiple) 
        {
            if (!allowMultiple)
            {
                if (IsolatedChannels.Count == 1)
                {
                    if (IsolatedChannels.Contains(channel.Alias))
                    {
                        IsolatedChannels.Remove(channel.Alias);
                        IsolateChannels();
                    }
                    else
                    {
                        // IsolateChannels runs on the empty set first, resetting every channel to
                        // null before the single alias is applied.
                        IsolatedChannels.Clear();
                        IsolateChannels();
                        IsolatedChannels.Add(channel.Alias);
                        IsolateChannels();
                    }
                }
                else
                {
                    IsolatedChannels.Clear();
                    IsolateChannels();
                    IsolatedChannels.Add(channel.Alias);
                    IsolateChannels();
                }
            }

            else 
            {
                if (IsolatedChannels.Contains(channel.Alias)) 
                {
                    IsolatedChannels.Remove(channel.Alias);
                }

                else 
                {
                    IsolatedChannels.Add(channel.Alias);
                }

                IsolateChannels();
            }

            Refresh(redistributeVerticalAxes: false);
        }

        /// <summary>
        /// Each shown measurement channel receives null when nothing is isolated; otherwise it
        /// receives true or false according to whether its alias is in the set.
        /// </summary>
        private void IsolateChannels() 
        {
            var no_isolated_channels = IsolatedChannels.Count == 0;

            foreach (var channel in ShownMeasurementChannels) 
            {
                channel.Isolate(no_isolated_channels ? null : (bool?)IsolatedChannels.Contains(channel.Alias));
            }
        }
    }
}
