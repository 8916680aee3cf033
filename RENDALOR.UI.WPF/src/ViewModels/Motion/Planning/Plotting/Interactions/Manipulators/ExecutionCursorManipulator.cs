/*
 * Drags the timeline's execution cursor with the mouse. On press, it selects the cursor, stops any
 * running simulation and shows the time under the pointer as a tooltip. On each move, it clamps
 * that time to the visible axis range and posts a throttled ExecuteAt call to the dashboard's UI
 * sync context. On release, it deselects the cursor, clears the tooltip and resets
 * Plot.IsMouseDown, which the hover handler checks.
 */
using RENDALOR.Helpers;
using RENDALOR.Units.Time;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.SkiaSharp.Wpf;
using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace RENDALOR.UI.WPF.ViewModels.Motion.Planning.Plotting.Interactions.Manipulators
{
    public class ExecutionCursorManipulator : PlotMouseManipulatorBase
    {
        /// <summary>
        /// Set by the posted callback before ExecuteAt and cleared about 20 ms after it ends; Delta
        /// posts nothing while it is true.
        /// </summary>
        private bool _isDragged = false;

        public ExecutionCursorManipulator(IPlotView plotView, VM_PlotBase plot)
            : base(plotView, plot)
        {

        }

        public override void Started(OxyMouseEventArgs e)
        {
            base.Started(e);
            Plot.Timeline.ExecutionCursor.IsSelected = true;

            // A running simulation is stopped before the drag starts moving the cursor.
            if (Plot.Timeline.IsSimulationRunning)
                Plot.Timeline.SimulationDashboard.Executor.StopExecution();

            ((PlotView)PlotView).Cursor = Cursors.ScrollWE;
            // InverseTransform maps screen X to an axis value, which is read as seconds.
            Plot.ToolTip = TimeSpan.FromSeconds(Plot.TimeAxis.InverseTransform(e.Position.X)).ToString(PlotHelpers.TimeSpanFormat);

            e.Handled = true;
        }

        public override void Delta(OxyMouseEventArgs e)
        {
            base.Delta(e);

            if (Plot.Timeline.ExecutionCursor.IsSelected)
            {
                var time = Plot.TimeAxis.InverseTransform(e.Position.X);
                
                // Clamps the time to the visible range, so with an axis of 0 to 60 a pointer
                // mapping to 63.2 gives 60.
                if (time > Plot.TimeAxis.ActualMaximum) time = Plot.TimeAxis.ActualMaximum;
                if (time < Plot.TimeAxis.ActualMinimum) time = Plot.TimeAxis.ActualMinimum;               

                if (!_isDragged)
                {
                    AsyncHelpers.BeginInvoke(Plot.Timeline.SimulationDashboard.UISyncContext, () =>
                    {
                        _isDragged = true;

                        try
                        {
                            Plot.Timeline.ExecuteAt((s)time);
                        }
                        finally
                        {
                            // Clearing happens in finally, so an exception from ExecuteAt still
                            // lets later moves post again.
                            Task.Run(async () =>
                            {
                                await Task.Delay(20);
                                _isDragged = false;
                            });
                        }
                        
                    });
                }

                ((PlotView)PlotView).Cursor = Cursors.ScrollWE;
                Plot.ToolTip = TimeSpan.FromSeconds(time).ToString(PlotHelpers.TimeSpanFormat);
                Plot.TooltipHorizontalOffset = e.Position.X;
                Plot.TooltipVerticalOffset = e.Position.Y;

            }

            // Marked handled even when the cursor is not selected.
            e.Handled = true;
        }

        public override void Completed(OxyMouseEventArgs e)
        {
            base.Completed(e);
            PlotView.SetCursorType(OxyPlot.CursorType.Default);

            // Once deselected, any further Delta calls stop moving the cursor.
            Plot.Timeline.ExecutionCursor.IsSelected = false;
            Plot.ToolTip = null;
            Plot.IsMouseDown = false;
            e.Handled = true;
        }
    }
}
