using RENDALOR.Units;
using OxyPlot;

namespace RENDALOR.UI.WPF.ViewModels.Motion.Planning.Plotting.Annotations
{
    /// <summary>
    /// Draws a two-pixel divider at Time: one line in StrokeFirst and the one to its right in
    /// StrokeSecond.
    /// </summary>
    public class SequenceDivider : TimelineAnnotationBase
    {
        public SequenceDivider(RENDALOR.Units.Time.s time) : base(time) { }

        public OxyColor StrokeFirst { get; set; }

        public OxyColor StrokeSecond { get; set; }

        public override void Render(IRenderContext renderContext)
        {
            base.Render(renderContext);
            try
            {
                double x = XAxis.Transform(Time.Value);

                if (x < PlotModel.PlotArea.Left || x > PlotModel.PlotArea.Right)
                    return;

                var y1 = YAxis.Transform(YAxis.ActualMaximum);
                var y2 = YAxis.Transform(YAxis.ActualMinimum);
                // Rounding puts both lines on whole pixel columns, so the two colours stay sharp
                // side by side and don't blend.
                x = System.Math.Round(x);
                renderContext.DrawLine(x, y1, x, y2, new OxyPen(StrokeFirst), EdgeRenderingMode.PreferGeometricAccuracy);
                renderContext.DrawLine(x + 1, y1, x + 1, y2, new OxyPen(StrokeSecond), EdgeRenderingMode.PreferGeometricAccuracy);
            }
            catch (System.Exception)
            {
                // An exception could occur if the transform does not match the point with an axis
                // This will happen e.g. if we panned or zoomed after creating this annotation
                // In this case we don't actually want to render this annotation as it would have moved outside the current view
            }
        }
    }
}
