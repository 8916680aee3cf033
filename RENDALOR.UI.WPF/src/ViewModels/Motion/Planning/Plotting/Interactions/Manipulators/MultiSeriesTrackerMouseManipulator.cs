/*
 * Shows a tooltip while a line series is dragged, tracking the values at the pointer's time for
 * every visible line series on the same Y axis, and marks that time with selection cursors.
 * Started finds the series under the pointer and gathers the matching series. It then builds a hit
 * result chosen by the series' TrackerKey and shows it as the plot tooltip. It also adds a time
 * cursor to the overview plot and, unless this plot is the overview plot, to this plot as well.
 * Delta moves the tooltip and updates the result and cursor times as the pointer moves inside the
 * plot area. Completed removes the cursors and clears all state set by Started, so Delta relies on
 * Started having run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RENDALOR.UI.WPF.ViewModels.Motion.Planning.Plotting.Annotations;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;
using Cursors = System.Windows.Input.Cursors;
using Time = RENDALOR.Units.Time.s;

namespace RENDALOR.UI.WPF.ViewModels.Motion.Planning.Plotting.Interactions.Manipulators
{
    /// <inheritdoc />
    /// <summary>
    ///     Manipulator that tracks multple <see cref="LineSeries"/>.
    /// </summary>
    public class MultiSeriesTrackerMouseManipulator : PlotMouseManipulatorBase
    {
        /// <inheritdoc />
        public MultiSeriesTrackerMouseManipulator(IPlotView plotView, VM_PlotBase plot) : base(plotView, plot) { }

        private TimeCursor OverviewPlotSelectedTimeCursor { get; set; }

        private TimeCursor ProcedurePlotSelectedTimeCursor { get; set; }

        private List<LineSeries> MatchingSeries { get; } = new List<LineSeries>();

        private LineSeries CurrentSeries { get; set; }

        public VM_TimedAlert AlertSeriesTrackerResult { get; set; }

        public MeasurementSeriesTrackerHitResult MeasurementSeriesTrackerResult { get; set; }

        public VM_OverviewPlotTracker ProcedureSeriesTrackerResult { get; set; }

        /// <inheritdoc />
        public override void Started(OxyMouseEventArgs e)
        {
            base.Started(e);

            // The nearest series within 30 screen units of the press, or null when there is none.
            CurrentSeries = (LineSeries)base.PlotView.ActualModel?.GetSeriesFromPoint(e.Position, 30);

            if (CurrentSeries == null)
            {
                // The return comes before e.Handled is set, so a press away from any series is
                // left unhandled.
                return;
            }

            MatchingSeries.Clear();

            // The hit series is included as well when it is visible, because it matches its own
            // YAxisKey.
            MatchingSeries.AddRange(PlotView.ActualModel.Series.OfType<LineSeries>().Where(s => s.IsVisible && s.YAxisKey == CurrentSeries.YAxisKey));

            // Null when the TrackerKey is not one of the three known keys, or when no measurement
            // series has a value at this time. In that case no tooltip or cursor is shown, but the
            // event is still handled.
            TimeTrackerHitResultBase hit = CreateSeriesTrackerResult(e.Position);

            if (hit != null)
            {
                Plot.ToolTip = hit;

                Plot.TooltipHorizontalOffset = e.Position.X;
                Plot.TooltipVerticalOffset = e.Position.Y;

                ((OxyPlot.SkiaSharp.Wpf.PlotView)base.PlotView).Cursor = Cursors.SizeWE;

                Time time = hit.Time;
                OverviewPlotSelectedTimeCursor = PlotHelpers.ApplySelectionCursorStyle(new TimeCursor(time));

                Plot.Timeline.OverviewPlot.AddAnnotation(OverviewPlotSelectedTimeCursor);

                // The overview plot already got its cursor above, so a second cursor here would
                // duplicate it on the same plot.
                if (!(Plot is VM_OverviewPlot))
                {
                    ProcedurePlotSelectedTimeCursor = PlotHelpers.ApplySelectionCursorStyle(new TimeCursor(time)
                    {
                        YAxisKey = this.CurrentSeries.YAxis.Key
                    });

                    Plot.AddAnnotation(ProcedurePlotSelectedTimeCursor);
                }

                Plot.Refresh(false);
                Plot.Timeline.OverviewPlot.Refresh(false);
            }

            e.Handled = true;
        }

        /// <inheritdoc />
        public override void Delta(OxyMouseEventArgs e)
        {
            base.Delta(e);

            // Outside the plot area nothing is updated and the event stays unhandled.
            if (base.PlotView.ActualModel.PlotArea.Contains(e.Position.X, e.Position.Y))
            {
                UpdateSeriesTrackerResult(e.Position);

                if (CurrentSeries != null)
                {
                    ((OxyPlot.SkiaSharp.Wpf.PlotView)base.PlotView).Cursor = Cursors.SizeWE;

                    Plot.TooltipHorizontalOffset = e.Position.X;
                    Plot.TooltipVerticalOffset = e.Position.Y;

                    Plot.Refresh(false);
                    Plot.Timeline.OverviewPlot.Refresh(false);

                    e.Handled = true;
                }
            }
        }

        private TimeTrackerHitResultBase CreateSeriesTrackerResult(ScreenPoint point)
        {
            TimeTrackerHitResultBase result;

            // Converts the pointer's pixel X into a value on the time axis.
            double time = Plot.TimeAxis.InverseTransform(point.X);
            string key = CurrentSeries.TrackerKey;

            if (key == "Procedure")
            {
                result = CreateProcedureHitResult(time);
            }
            else if (key == "Measurement")
            {
                result = CreateMeasurementHitResult(time);
            }
            else if (key == "Alert")
            {
                result = CreateAlertHitResult(time);
            }
            else
            {
                result = null;
            }

            return result;
        }

        private void UpdateSeriesTrackerResult(ScreenPoint point)
        {
            double time = Plot.TimeAxis.InverseTransform(point.X);

            // Only times past the axis maximum are ignored; there is no check against the minimum.
            if (time > Plot.TimeAxis.AbsoluteMaximum)
            {
                return;
            }

            // The null check covers a drag whose press hit no series; a null key falls through to
            // the final return.
            string key = CurrentSeries?.TrackerKey;
            if (key == "Measurement")
            {
                if (MeasurementSeriesTrackerResult != null)
                {
                    MeasurementSeriesTrackerResult.Time = (Time)time;
                }

                if (OverviewPlotSelectedTimeCursor != null)
                {
                    OverviewPlotSelectedTimeCursor.Time = (Time)time;
                }
            }
            else if (key == "Procedure")
            {
                if (OverviewPlotSelectedTimeCursor != null)
                {
                    OverviewPlotSelectedTimeCursor.Time = (Time)time;
                }

                // Without a procedure result the method returns here, so the procedure cursor
                // keeps its old time.
                if (ProcedureSeriesTrackerResult == null)
                {
                    return;
                }

                ProcedureSeriesTrackerResult.Time = (Time)time;
            }
            else
            {
                // Alert and unknown keys end here, so an alert tooltip and its cursors stay at the
                // alert's own time during the drag.
                return;
            }

            if (ProcedurePlotSelectedTimeCursor != null)
            {
                ProcedurePlotSelectedTimeCursor.Time = (Time)time;
            }
        }

        /// <inheritdoc />
        public override void Completed(OxyMouseEventArgs e)
        {
            base.Completed(e);
            Plot.ToolTip = null;

            if (OverviewPlotSelectedTimeCursor != null)
            {
                Plot.Timeline.OverviewPlot.RemoveAnnotation(OverviewPlotSelectedTimeCursor, true);
                OverviewPlotSelectedTimeCursor = null;
            }

            if (ProcedurePlotSelectedTimeCursor != null)
            {
                Plot.RemoveAnnotation(ProcedurePlotSelectedTimeCursor, true);
                ProcedurePlotSelectedTimeCursor = null;
            }

            MatchingSeries.Clear();

            ProcedureSeriesTrackerResult = null;
            AlertSeriesTrackerResult = null;
            // Only the measurement result gets Clean before its reference is dropped.
            MeasurementSeriesTrackerResult?.Clean();
            MeasurementSeriesTrackerResult = null;

            CurrentSeries = null;

            base.PlotView.SetCursorType(CursorType.Default);
            Plot.Timeline.Refresh(false);
            Plot.IsMouseDown = false;
            e.Handled = true;
        }

        private TimeTrackerHitResultBase CreateAlertHitResult(double time)
        {
            AlertSeriesTrackerResult = new VM_TimedAlert();

            // Requires Plot to be a VM_ProcedurePlot with at least one alert annotation, since
            // Aggregate without a seed throws on an empty sequence. The first alert seeds the
            // search, and a later one replaces it when it lies strictly before time and closer to
            // it. For alerts at 2, 5 and 9 with time 6: the seed is 2, then 5 wins (6−5=1 < 4),
            // and 9 is skipped.
            AlertAnnotation alert = ((VM_ProcedurePlot)this.Plot).AlertChannel.Annotations.OfType<AlertAnnotation>().Aggregate((min, s) => s.Time.Value < time && (time - s.Time.Value < time - min.Time.Value) ? s : min);
            AlertSeriesTrackerResult.Time = (Time)alert.Time.Value;
            AlertSeriesTrackerResult.Value = (RENDALOR.Alerts.Alert)alert.Tag;

            return AlertSeriesTrackerResult;
        }

        private TimeTrackerHitResultBase CreateProcedureHitResult(double time)
        {
            // Stored so that Delta can later move its Time.
            return ProcedureSeriesTrackerResult = new VM_OverviewPlotTracker(time, MatchingSeries);
        }

        private TimeTrackerHitResultBase CreateMeasurementHitResult(double time)
        {
            MeasurementSeriesTrackerResult = new MeasurementSeriesTrackerHitResult(Plot)
            {
                Time = (Time)time
            };

            // Series with no points are skipped, and a marker whose Y is NaN is dropped. Each kept
            // marker is added as an annotation on this plot.
            foreach (var line in MatchingSeries.Where(s => s.Points.Count > 0))
            {
                MeasurementLabeledResult labeledResult = new MeasurementLabeledResult(line, time);
                if (!double.IsNaN(labeledResult.Marker.Y))
                {
                    MeasurementSeriesTrackerResult.MeasurementResults.Add(labeledResult);

                    Plot.AddAnnotation(labeledResult.Marker);
                }
            }

            // Null when no series gave a value, so Started shows no tooltip.
            if (MeasurementSeriesTrackerResult.MeasurementResults.Count >= 1)
            {
                return MeasurementSeriesTrackerResult;
            }

            return null;
        }

    }
}
