/*
 * Draws an axis title, lowercased, followed by the axis unit in Courier New, just above the top of
 * an axis at the plot area's left edge. The constructor binds the annotation to the given axis
 * through its key, and Render places the unit at the measured end of the title.
 */
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.SkiaSharp;

namespace RENDALOR.UI.WPF.ViewModels.Motion.Planning.Plotting.Annotations
{
    public class AxisTitle : OxyPlot.Annotations.TextualAnnotation
    {
        public double UnitMargin { get; set; } = 6;

        public AxisTitle(LinearAxis axis)
        {
            Axis = axis;

            // Binding by key is what makes YAxis or XAxis resolve to this axis. A vertical axis
            // sets YAxisKey, and any other axis sets XAxisKey.
            if (Axis.IsVertical())
                YAxisKey = Axis.Key;
            else
                XAxisKey = Axis.Key;
        }

        protected LinearAxis Axis { get; }
        public OxyColor TitleColor { get; set; }
        public OxyColor UnitColor { get; set; }
        public double VerticalMargin { get; set; }

        /// <summary>
        /// The text sits above the plot area, so clipping to PlotAndAxisArea keeps it from being
        /// cut off.
        /// </summary>
        public override OxyRect GetClippingRect()
        {
            return PlotModel.PlotAndAxisArea;
        }

        protected virtual double GetTitleXPosition() => PlotModel.PlotArea.Left;

        /// <summary>
        /// Places the text above the screen position of the axis maximum. For example, a maximum at
        /// y 40 with FontSize 12 and VerticalMargin 4 gives y = 40 - 6 - 4 = 30.
        /// </summary>
        protected virtual double GetTitleYPosition() => YAxis.Transform(YAxis.ActualMaximum) - FontSize / 2 - VerticalMargin;
        
        public override void Render(IRenderContext renderContext)
        {
            if (YAxis.IsAxisVisible)
            {
                var x = GetTitleXPosition();
                var y = GetTitleYPosition();
                
                var titleText = Axis.Title?.ToLowerInvariant();
                var p = new ScreenPoint(x, y);
                var lastX = x;
                
                if (!string.IsNullOrEmpty(titleText))
                {
                    // The cast needs a SkiaRenderContext, and any other render context throws
                    // here.
                    PlotHelpers.DrawText((SkiaRenderContext)renderContext,
                        p,
                        titleText,
                        TitleColor,
                        Font,
                        FontSize,
                        FontWeight,
                        0,
                        TextHorizontalAlignment,
                        TextVerticalAlignment,
                        null);

                    // The width is measured at weight 700 whatever FontWeight is. With x at 60 and
                    // a title 50 wide, the unit starts at 60 + 50 + 6 = 116. With no title, the
                    // unit starts at x.
                    lastX += renderContext.MeasureText(titleText, Font, FontSize, 700, 0).Width + UnitMargin;
                }


                if (!string.IsNullOrEmpty(Axis.Unit))
                {
                    // The unit is drawn one pixel lower than the title.
                    var unitPosition = new ScreenPoint(lastX, y + 1);

                    renderContext.DrawText(unitPosition,
                        Axis.Unit,
                        UnitColor,
                        "Courier New",
                        FontSize,
                        FontWeight,
                        0,
                        TextHorizontalAlignment,
                        TextVerticalAlignment);
                }
            }
        }
    }
}
