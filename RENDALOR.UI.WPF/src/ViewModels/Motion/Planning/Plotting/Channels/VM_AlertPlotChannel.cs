/*
 * Turns a solved procedure's simulated alerts into a plot channel of three stepped lines, one per
 * severity, drawn on a small vertical axis beside the time axis. CacheSimulatedData walks each
 * motion action's trajectory samples and passes each sample's notifications through
 * PlotNotifications and PopulateAlertSeries. Three previous-point fields carry open lines from one
 * sample to the next. ResizeVertically then fits the axis to the levels that received points.
 * Annotations added through AddAlert respond to clicks by stepping the simulation dashboard to the
 * alert's time, and ToggleSimulatedStage shows or hides series and annotations together.
 */
using RENDALOR.Alerts;
using RENDALOR.Helpers;
using RENDALOR.Procedures;
using RENDALOR.Procedures.Actions;
using RENDALOR.UI.WPF.ViewModels.Motion.Planning.Plotting.Annotations;
using RENDALOR.UI.WPF.ViewModels.Simulation;
using OxyPlot;
using OxyPlot.Annotations;
using OxyPlot.Axes;
using OxyPlot.Series;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace RENDALOR.UI.WPF.ViewModels.Motion.Planning.Plotting.Channels
{
    public sealed class VM_AlertPlotChannel : VM_PlotChannelBase
    {
        /// <summary>
        /// The axis is created with this key and every series sets it as YAxisKey, which ties the
        /// three lines to this channel's axis rather than to another channel's.
        /// </summary>
        internal static readonly string Key = typeof(Alert).Name;

        public VM_AlertPlotChannel(VM_ProcedurePlot plot)
            : base(plot, "Alerts", "Procedure errors, warnings and notifications")
        {
            ErrorSeries = new LineSeries();
            PlotHelpers.ApplyErrorStyle(ErrorSeries);
            ErrorSeries.YAxisKey = Key;
            Series.Add(ErrorSeries);

            WarningSeries = new LineSeries();
            PlotHelpers.ApplyWarningStyle(WarningSeries);
            WarningSeries.YAxisKey = Key;
            Series.Add(WarningSeries);

            InfoSeries = new LineSeries();
            PlotHelpers.ApplyInfoStyle(InfoSeries);
            InfoSeries.YAxisKey = Key;
            Series.Add(InfoSeries);

            _axis = new VerticalAxis(Key, plot.TimeAxis, 0, AxisPosition.Left);
            PlotHelpers.ApplyAlertStyle(Axis);
            IsPlotted = true;

            Axis.ExtraGridlineStyle = LineStyle.Solid;
            Axis.ExtraGridlineThickness = 1;

            // The channel color is fixed once here from the styled error series color, converted
            // from an OxyPlot color to a WPF color.
            Color = System.Windows.Media.Color.FromArgb(ErrorSeries.Color.A, ErrorSeries.Color.R, ErrorSeries.Color.G,
                ErrorSeries.Color.B);
        }

        internal LineSeries ErrorSeries { get; }
        internal LineSeries WarningSeries { get; }
        internal LineSeries InfoSeries { get; }

        private VerticalAxis _axis = null!;
        /// <summary>
        /// Each field holds the last point of that level's open line, or null when the level has no
        /// open line; they carry state between calls to PlotNotifications.
        /// </summary>
        private DataPoint? _previousError;
        private DataPoint? _previousWarning;
        private DataPoint? _previousInfo;

        public VerticalAxis Axis
        {
            get => _axis;
            internal set
            {
                if (Equals(_axis, value)) return;
                _axis = value;
                OnPropertyChanged(nameof(Axis));
            }
        }

        public override System.Windows.Media.Color? Color { get; }

        protected override bool CacheSimulatedData()
        {
            // An unsolved procedure caches nothing, and false tells the caller that no data was
            // produced.
            if (!Plot.Procedure.IsSolved) return false;

            var timeOffset = 0d;
            foreach (var a in Plot.Procedure.SimulationGraph.Vertices.OfType<IKnownDurationAction>())
            {
                // The offset is updated by every motion sample, so after the loop it holds the time
                // of the last sample of the last motion action, or 0 if there is no motion action.
                if (a is not MotionAction motion)
                    continue;

                var trajectorySamples = motion.Timeline.TrajectorySamples;
                for (var i = 0; i < trajectorySamples.Length; i++)
                {
                    var s = trajectorySamples[i];
                    // Sample times are relative to their action, so the action's start time is
                    // added to place them on the procedure's timeline.
                    var time = a.StartTime.Value + s.Time.Value;
                    var notifications = s.Notifications;
                    PlotNotifications(notifications, time);
                    timeOffset = time;
                }
            }

            // A line still open after the last sample is closed by one more pass with no alerts at
            // that sample's time; an error at the final sample t=5 gets a second (5,3) point and a
            // break.
            if (_previousError.HasValue || _previousWarning.HasValue || _previousInfo.HasValue)
                PlotNotifications(new List<Alert>(), timeOffset);

            ResizeVertically();
            return true;
        }

        private void PlotNotifications(List<Alert> notifications, double x)
        {
            var errors = notifications.Where((alert) => alert.Severity == AlertLevel.Error).ToList();
            var warnings = notifications.Where((alert) => alert.Severity == AlertLevel.Warning).ToList();
            var infos = notifications.Where((alert) => alert.Severity == AlertLevel.Info).ToList();

            // Each level draws at its own height: 3 for errors, 2 for warnings and 1 for
            // information. The returned point is stored as the new previous point for the next
            // sample.
            _previousError = PopulateAlertSeries(errors, ErrorSeries, 3, ref _previousError, x);
            _previousWarning = PopulateAlertSeries(warnings, WarningSeries, 2, ref _previousWarning, x);
            _previousInfo = PopulateAlertSeries(infos, InfoSeries, 1, ref _previousInfo, x);
        }

        /// <summary>
        /// Draws the level as a line while alerts of its kind go on: a first alert opens the line at x, the next
        /// sample extends it, and a sample without alerts closes it there and breaks the line. Returns the
        /// last point of an open line, null when the line is closed.
        /// </summary>
        private static DataPoint? PopulateAlertSeries(List<Alert> alerts, LineSeries series, double level, ref DataPoint? previous, double x)
        {
            // Errors at t=0 and t=1 and none at t=2 give (0,3), (1,3), then the closing (2,3) and
            // Undefined, so the line spans 0 to 2 and a later error starts a new segment.
            if (alerts.Count > 0)
            {
                var point = new DataPoint(x, level);
                series.Points.Add(point);
                return point;
            }

            if (previous.HasValue)
            {
                series.Points.Add(new DataPoint(x, level));
                // DataPoint.Undefined has NaN coordinates, which a LineSeries treats as a gap
                // instead of joining across it.
                series.Points.Add(DataPoint.Undefined);
            }
            return null;
        }

        /// <summary>
        /// The annotation only joins the channel's collection; ToggleSimulatedStage is what adds
        /// that collection to the plot or removes it.
        /// </summary>
        public void AddAlert(Alert alert, double time)
        {
            var annotation = WrapAlert(alert, time);
            Annotations.Add(annotation);
            return;

            Annotation WrapAlert(Alert alert, double timePosition)
            {
                var ann = new AlertAnnotation(alert, (RENDALOR.Units.Time.s) timePosition)
                {
                    YAxisKey = Axis.Key
                };
                // Removing before adding leaves exactly one SelectAnnotation handler on the
                // annotation.
                ann.MouseDown -= SelectAnnotation;
                ann.MouseDown += SelectAnnotation;
                return ann;
            }
        }

        internal void ResizeVertically()
        {
            // remove channel lines
            var hasErrors = ErrorSeries.Points.Count > 0;
            var hasWarnings = WarningSeries.Points.Count > 0;
            var hasInfos = InfoSeries.Points.Count > 0;

            // Only horizontal line annotations are removed, which clears the guide lines from an
            // earlier resize while leaving other axis annotations in place.
            Axis.Annotations.RemoveAll((a) => a is LineAnnotation {Type: LineAnnotationType.Horizontal});
            // The guide lines use keys 1 to 3, matching the series heights. The axis range below
            // is taken from the first and last keys in insertion order, so they must be added in
            // ascending order.
            var channels = new Dictionary<double, OxyColor>(3);
            if (hasInfos)
                channels[1] = InfoSeries.Color;
            if (hasWarnings)
                channels[2] = WarningSeries.Color;
            if (hasErrors)
                channels[3] = ErrorSeries.Color;

            if (channels.Count > 0)
            {
                foreach (var c in channels)
                {
                    Axis.Annotations.Add(new LineAnnotation
                        {Type = LineAnnotationType.Horizontal, Color = c.Value, Y = c.Key, YAxisKey = Axis.Key, LineStyle = LineStyle.Solid, EdgeRenderingMode = EdgeRenderingMode.PreferSharpness, Layer = AnnotationLayer.BelowAxes});
                }

                // With only warnings and errors, the keys are 2 and 3, so DesiredHeight is 16*2 +
                // 1*2 = 34, Minimum is 1.5 and Maximum is 3.5. Each level gets 16, with 2 between
                // neighbours.
                Axis.DesiredHeight = 16 * channels.Count + (channels.Count - 1) * 2;
                Axis.Minimum = channels.First().Key - .5;
                Axis.Maximum = channels.Last().Key + .5;
            }
            else
            {
                // With no points at all, the axis collapses to zero height but keeps a valid range
                // of 0 to 1.
                Axis.DesiredHeight = 0;
                Axis.Minimum = 0;
                Axis.Maximum = 1;
            }
        }

        private void SelectAnnotation(object? s, OxyMouseDownEventArgs e)
        {
            Plot.Timeline.ExecutionCursor.IsSelectable = false;

            // The step runs later on the dashboard's UI context, while cursor selection stays off
            // until that work and a short delay are over.
            AsyncHelpers.BeginInvoke(Plot.Timeline.SimulationDashboard.UISyncContext, DeferredSelect);
            return;

            void DeferredSelect()
            {
                // The finally block re-enables the cursor even when stepping or the lookup throws.
                try
                {
                    // The sender is the clicked AlertAnnotation, because this handler is attached
                    // only by AddAlert's wrapper.
                    var time = ((AlertAnnotation) s!).Time;
                    Plot.Timeline.SimulationDashboard.StepTo(time, null, Plot.Procedure, true);

                    // Only the dashboard entry for this plot's procedure gets its alert manager
                    // pointed at the action that is current after the step.
                    var ep = Plot.Timeline.SimulationDashboard.Procedures.FirstOrDefault((p) =>
                        Equals(Plot.Procedure, p.Procedure));
                    if (ep is not null)
                        ep.AlertManager.SelectedAction = ep.CurrentAction;
                }
                finally
                {
                    // avoid triggering OxyMouseDown + drag-selection simultaneously
                    Task.Run(async () =>
                    {
                        await Task.Delay(20);
                        Plot.Timeline.ExecutionCursor.IsSelectable = true;
                    });
                }
            }
        }

        protected override void ToggleSimulatedStage(bool? value)
        {
            base.ToggleSimulatedStage(value);
            // After the base call, VisualizeSimulatedData decides the visibility of all three
            // levels at once.
            ErrorSeries.IsVisible = WarningSeries.IsVisible = InfoSeries.IsVisible = VisualizeSimulatedData!.Value;
            Plot.UpdateVerticalAxesVisibility();
            // Annotations follow the same flag, so hidden simulated data leaves no clickable
            // markers on the plot.
            if (VisualizeSimulatedData == true)
                Plot.AddAnnotations(Annotations);
            else
                Plot.RemoveAnnotations(Annotations);
            Plot.Refresh(false);
        }

        public override void Dispose()
        {
            // Handlers are unhooked before the annotations leave the plot, so a disposed channel
            // no longer reacts to clicks on them.
            foreach (var ann in Annotations)
                ann.MouseDown -= SelectAnnotation;
            Plot.RemoveAnnotations(Annotations);
        }
    }
}
