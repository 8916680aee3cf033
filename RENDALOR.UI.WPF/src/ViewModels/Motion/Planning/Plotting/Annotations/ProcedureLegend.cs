/*
 * Labels a procedure's row on the overview plot with its alias, drawn ending just inside the plot
 * area's right edge over a background box based on white. The label's vertical position comes from
 * Height, mapped through the overview plot's procedure axis. IsVisible hides the label completely.
 * Clipping to the plot and axis area lets the box reach past the plot area.
 */
using RENDALOR.UI.WPF.ViewModels.Motion.Planning.Plotting;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Annotations;
using OxyPlot.SkiaSharp;

namespace RENDALOR.UI.WPF.ViewModels.Motion.Planning.Plotting.Annotations
{
    public class ProcedureLegend : TextualAnnotation
    {
        public ProcedureLegend(VM_ProcedurePlot procedure)
        {
            YAxisKey = procedure.Timeline.OverviewPlot.ProcedureAxis.Key;
            Procedure = procedure;
        }

        public bool IsVisible { get; set; } = true;

        public VM_ProcedurePlot Procedure { get; }

        public double Height { get; set; }

        /// <summary>
        /// Gives checkbox-like text: "[x]" plus the alias when visible, "[ ]" plus the alias when
        /// hidden.
        /// </summary>
        public override string ToString() => (IsVisible ? "[x]" : "[ ]") + Procedure.Alias;

        public override OxyRect GetClippingRect() => PlotModel.PlotAndAxisArea;

        /// <summary>
        /// Renders the annotation on the specified context.
        /// </summary>
        /// <param name="renderContext">The render context.</param>
        public override void Render(IRenderContext renderContext)
        {
            if (!IsVisible)
            {
                return;
            }

            Text = Procedure.Alias;
            double y = YAxis.Transform(Height);
            int borderWidth = 6;
            double x = PlotModel.PlotArea.Right - borderWidth;

            var pnt = new ScreenPoint(x, y);
            // This cast requires a SkiaSharp render context; any other renderer throws
            // InvalidCastException here.
            var skiaRenderContext = (SkiaRenderContext)renderContext;
            var textSize = PlotHelpers.MeasureSingleLineText(skiaRenderContext, Text, Font, FontSize, FontWeight);

            // Draw measured rect
            var textRect = new OxyRect(new ScreenPoint(x - textSize.Width, y - (textSize.Height / 2)), textSize);
            // Background rectangle with a little bit larger space around
            OxyRect backgroundRect = textRect.Inflate(6d, 3d);
            // The box is the text rectangle, ending at x and centred on y, grown by 6 px
            // horizontally and 3 px vertically.
            renderContext.DrawRectangle(
                backgroundRect,
                PlotHelpers.ToOpacity(OxyColors.White, 222),
                OxyColors.Transparent,
                0d,
                EdgeRenderingMode.PreferSpeed);

            // Draw the text on top
            PlotHelpers.DrawText(skiaRenderContext, pnt, Text, TextColor, Font, FontSize, FontWeight, 0, TextHorizontalAlignment, TextVerticalAlignment);

        }
    }
}
