using OxyPlot;

namespace RENDALOR.UI.WPF.ViewModels.Motion.Planning.Plotting.Interactions.Manipulators
{
    /// <inheritdoc />
    /// <summary>
    ///     Represents the base for mouse manipulators.
    /// </summary>
    public abstract class PlotMouseManipulatorBase : MouseManipulator
    {
        /// <inheritdoc />
        protected PlotMouseManipulatorBase(IPlotView plotView, VM_PlotBase plot) : base(plotView)
        {
            // Kept alongside the view so manipulators can reach the view model's timeline, tooltip
            // and annotations.
            this.Plot = plot;
        }

        /// <summary>
        ///     Gets the plot associated with the mouse event.
        /// </summary>
        protected VM_PlotBase Plot { get; }
    }
}
