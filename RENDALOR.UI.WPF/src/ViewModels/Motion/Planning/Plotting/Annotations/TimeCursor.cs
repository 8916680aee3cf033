/*
 * Draws a vertical line at Time spanning the Y axis range, dashed according to Pattern. The line
 * is skipped when Time is at or before the X axis minimum.
 */
using RENDALOR.Units;
using OxyPlot;
using OxyPlot.Annotations;

namespace RENDALOR.UI.WPF.ViewModels.Motion.Planning.Plotting.Annotations
{
    public class TimeCursor : ShapeAnnotation
    {
        public TimeCursor(RENDALOR.Units.Time.s time)
        {
            Time = time;
        }

        public RENDALOR.Units.Time.s Time { get; set; }

        public double[] Pattern { get; set; }

        public override void Render(IRenderContext renderContext)
        {
            var top = XAxis.Transform(Time.Value, YAxis.ActualMaximum, YAxis);
            // A cursor exactly at the visible minimum is hidden as well.
            if (Time.Value <= XAxis.ActualMinimum)
                return;

            var bottom = XAxis.Transform(Time.Value, YAxis.ActualMinimum, YAxis);

            renderContext.DrawLine(new[] { top, bottom }, Stroke, StrokeThickness, EdgeRenderingMode.Adaptive, Pattern);
        }
    }
}
