/*
 * Gives hover feedback over the plot while no mouse button is held. It hit-tests within 6 units of
 * the pointer and looks only at the first hit element. For a line on the "Alert" axis, it shows
 * the alert annotation nearest at or before the point, and for an alert annotation, its own alert.
 * Execution cursor segments only get a hand cursor, and anything else resets the cursor and clears
 * the tooltip. Completion clears any tooltip still shown.
 */
using RENDALOR.Alerts;
using RENDALOR.UI.WPF.ViewModels.Motion.Planning.Plotting.Annotations;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.SkiaSharp.Wpf;
using OxyPlot.Series;
using System.Linq;
using System.Windows.Input;

namespace RENDALOR.UI.WPF.ViewModels.Motion.Planning.Plotting.Interactions.Manipulators
{
    public sealed class HoverManipulator : PlotMouseManipulatorBase
    {
        public HoverManipulator(IPlotView plotView, VM_PlotBase plot)
            : base(plotView, plot)
        {

        }

        public override void Delta(OxyMouseEventArgs e)
        {
            base.Delta(e);

            // While Plot.IsMouseDown is true, the cursor and tooltip are left as they are and the
            // event is not marked handled.
            if (!Plot.IsMouseDown)
            {
                var results = PlotView.ActualModel.HitTest(new HitTestArguments(e.Position, 6)).ToList();

                if (results != null)
                {
                    var plotView = PlotView as PlotView;

                    if (plotView != null)
                    {
                        // Only the first hit counts; an empty list gives null, which falls to the
                        // last branch.
                        var element = System.Linq.Enumerable.FirstOrDefault(results)?.Element;

                        if (element is LineSeries line)
                        {
                            plotView.Cursor = Cursors.Hand;

                            if (line.YAxisKey == "Alert")
                            {
                                // With interpolate false, the nearest actual data point of the
                                // series is taken rather than an interpolated one.
                                var pos = line.GetNearestPoint(e.Position, false);
                                var tolerance = 1.0;

                                AlertAnnotation nearest = null;

                                // Alerts whose Y is within 1.0 of the point are scanned in
                                // collection order until one is later than the point. For matching
                                // alerts at times 2, 5 and 9 in that order and point X 6, nearest
                                // becomes 2, then 5, and the loop stops at 9.
                                foreach (var alert in Plot.PlotModel.Annotations.OfType<AlertAnnotation>().Where(a => System.Math.Abs(a.Y - pos.DataPoint.Y) < tolerance))
                                {
                                    if (alert.Time.Value > pos.DataPoint.X)
                                        break;

                                    nearest = alert;
                                }

                                // If no alert matches, the previous tooltip stays.
                                if (nearest != null)
                                {
                                    // The annotation's Tag is cast to Alert and becomes the
                                    // tooltip content.
                                    Plot.ToolTip = (Alert)nearest.Tag;

                                    Plot.TooltipHorizontalOffset = e.Position.X;
                                    Plot.TooltipVerticalOffset = e.Position.Y;
                                }
                            }
                        }
                        else if (element is AlertAnnotation alertAnotation)
                        {
                            plotView.Cursor = Cursors.Hand;
                            Plot.ToolTip = (Alert)alertAnotation.Tag;
                            Plot.TooltipHorizontalOffset = e.Position.X;
                            Plot.TooltipVerticalOffset = e.Position.Y;
                        }
                        else if (element is ExecutionCursorSegment)
                        {
                            plotView.Cursor = Cursors.Hand;
                        }
                        else
                        {
                            PlotView.SetCursorType(OxyPlot.CursorType.Default);
                            Plot.ToolTip = null;
                        }

                        // Only reached when the view is a WPF PlotView; otherwise the event stays
                        // unhandled.
                        e.Handled = true;
                    }
                }
            }
        }

        public override void Completed(OxyMouseEventArgs e)
        {
            base.Completed(e);

            if (Plot.ToolTip != null)
                Plot.ToolTip = null;

            e.Handled = true;
        }
    }
}
