/*
 * Draws the execution cursor on a timeline plot. On the overview plot it is a small triangle at
 * the top edge, and on other plots it is a vertical line across the plot area. Nothing is drawn
 * while Time lies before the X axis minimum, and selection thickens both forms.
 */
using RENDALOR.Units;
using OxyPlot;
using OxyPlot.Axes;
using System.Collections.Generic;

namespace RENDALOR.UI.WPF.ViewModels.Motion.Planning.Plotting.Annotations
{
    public class ExecutionCursorSegment : TimelineAnnotationBase
    {
        /// <summary>
        /// The cursor starts at time zero, and the plot kind is fixed when the cursor is created.
        /// </summary>
        public ExecutionCursorSegment(VM_PlotBase plot) : base((RENDALOR.Units.Time.s)0d) =>
            IsOverviewSegment = plot is VM_OverviewPlot;

        private bool IsOverviewSegment { get; }

        public override void Render(IRenderContext renderContext)
        {
            if (Time < (RENDALOR.Units.Time.s)XAxis.ActualMinimum)
                return;

            StrokeThickness = Selected ? 3 : 1;

            if (IsOverviewSegment)
            {
                int arrowWidth = Selected ? 6 : 4;
                var points = new List<ScreenPoint>();

                var point = XAxis.Transform(Time.Value, YAxis.ActualMaximum, YAxis);
                // The tip sits half a pixel right of and 3 px below the top. With width 4 (not
                // selected), the base corners are 4 px to either side and 6 px above the tip.
                point = new ScreenPoint(point.X + (0.5), point.Y + (3));
                points.Add(point);
                points.Add(new ScreenPoint(point.X - arrowWidth, point.Y - (1.5 * arrowWidth)));
                points.Add(new ScreenPoint(point.X + arrowWidth, point.Y - (1.5 * arrowWidth)));
                renderContext.DrawPolygon(points, Fill, Stroke, 0, EdgeRenderingMode.Adaptive);

                return;
            }

            double x = XAxis.Transform(Time.Value);
            if (Time <= (RENDALOR.Units.Time.s)XAxis.ActualMinimum)
                return;

            if (x < PlotModel.PlotArea.Left || x > PlotModel.PlotArea.Right)
                return;

            renderContext.DrawLine(x, PlotModel.PlotArea.Top, x, PlotModel.PlotArea.Bottom, new OxyPen(Stroke, StrokeThickness), EdgeRenderingMode.Adaptive);
        }
    }
}
