using OxyPlot;
using OxyPlot.Axes;

namespace RENDALOR.UI.WPF.ViewModels.Motion.Planning.Plotting.Annotations
{
    /// <summary>
    /// Places the time axis title relative to the top of the plot and axis area, one font height
    /// down less the vertical margin, and clips it to the whole plot bounds.
    /// </summary>
    public sealed class TimeAxisTitle : AxisTitle
    {
        public TimeAxisTitle(LinearAxis axis) : base(axis) { }

        public override OxyRect GetClippingRect() => PlotModel.PlotBounds;

        /// <summary>
        /// Calculates the Y position of the axis title.
        /// </summary>
        /// <returns>The Y position.</returns>
        protected override double GetTitleYPosition() => PlotModel.PlotAndAxisArea.Top + FontSize - VerticalMargin;
    }
}
