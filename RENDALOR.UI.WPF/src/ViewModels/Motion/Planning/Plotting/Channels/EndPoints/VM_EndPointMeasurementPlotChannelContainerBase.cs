
/*
 * Abstract container for end-point channels that only passes plot, alias and description on to the
 * generic container base and adds no behaviour of its own.
 */
namespace RENDALOR.UI.WPF.ViewModels.Motion.Planning.Plotting.Channels.EndPoints
{
    public abstract class VM_EndPointMeasurementPlotChannelContainerBase : VM_PlotChannelContainerBase
    {
        protected VM_EndPointMeasurementPlotChannelContainerBase(VM_ProcedurePlot plot, string alias, string description) 
            : base(plot, alias, description)
        {}
    }
}
