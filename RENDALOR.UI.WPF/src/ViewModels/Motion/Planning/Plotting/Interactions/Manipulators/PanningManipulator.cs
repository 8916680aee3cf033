/*
 * Drags the plot to pan the timeline horizontally by the pointer's X movement, and also pans the Y
 * axis when that axis allows panning. Started records the start point and whether vertical panning
 * is on. Each Delta pans by the distance since the previous event and then makes the current point
 * the new start, so the small moves add up. Completed restores the default cursor and clears the
 * plot's mouse-down flag.
 */
using OxyPlot;

namespace RENDALOR.UI.WPF.ViewModels.Motion.Planning.Plotting.Interactions.Manipulators
{
    using System.Windows.Input;
    using OxyPlot.Axes;
    using Cursors = System.Windows.Input.Cursors;

    /// <summary>
    ///     Panning manipulator.
    /// </summary>
    public sealed class PanningManipulator : PlotMouseManipulatorBase
    {
        /// <inheritdoc />
        public PanningManipulator(IPlotView plotView, VM_PlotBase plot) : base(plotView, plot) { }

        private ScreenPoint From { get; set; }

        private bool IsVerticalPanEnabled { get; set; }

        /// <inheritdoc />
        public override void Started(OxyMouseEventArgs e)
        {
            base.Started(e);

            this.From = e.Position;
            // This is decided once per drag, so a change to IsPanEnabled only takes effect on the
            // next drag.
            this.IsVerticalPanEnabled = this.YAxis != null && this.YAxis.IsPanEnabled;

            ((OxyPlot.SkiaSharp.Wpf.PlotView)base.PlotView).Cursor = this.GetPanningCursor();

            e.Handled = true;
        }

        /// <inheritdoc />
        public override void Delta(OxyMouseEventArgs e)
        {
            base.Delta(e);

            // The offset is measured from the previous event, not from the drag start, because
            // From is moved on every Delta.
            Plot.Timeline.HorizontalPan(e.Position.X - this.From.X);

            if (this.IsVerticalPanEnabled)
            {
                this.YAxis?.Pan(this.From, e.Position);
            }

            ((OxyPlot.SkiaSharp.Wpf.PlotView)base.PlotView).Cursor = this.GetPanningCursor();
            base.PlotView.InvalidatePlot(false);

            this.From = e.Position;

            e.Handled = true;
        }

        /// <inheritdoc />
        public override void Completed(OxyMouseEventArgs e)
        {
            base.Completed(e);

            base.View.SetCursorType(OxyPlot.CursorType.Default);

            Plot.IsMouseDown = false;
            e.Handled = true;
        }

        private Cursor GetPanningCursor()
        {
            // SizeAll signals that both directions pan; SizeWE signals horizontal only.
            return this.IsVerticalPanEnabled
                ? Cursors.SizeAll
                : Cursors.SizeWE;
        }
    }
}
