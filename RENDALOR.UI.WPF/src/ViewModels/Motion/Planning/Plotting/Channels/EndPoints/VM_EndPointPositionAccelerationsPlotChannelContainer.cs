/*
 * Builds the position acceleration group. It holds one end-point position acceleration channel,
 * with no alias, when the procedure's actor is a Mechanism.
 */
using System.Collections.Generic;
using RENDALOR.Objects.Mechanisms;

namespace RENDALOR.UI.WPF.ViewModels.Motion.Planning.Plotting.Channels.EndPoints
{
    public sealed class VM_EndPointPositionAccelerationsPlotChannelContainer : VM_EndPointMeasurementPlotChannelContainerBase
    {
        public VM_EndPointPositionAccelerationsPlotChannelContainer(VM_ProcedurePlot plot)
            : base(plot, "Position Acceleration", "Robot end point position acceleration")
        {
        }

        protected override IList<VM_PlotChannelBase> CreateNestedChannels()
        {
            var channels = new List<VM_PlotChannelBase>();
            
            // Any other actor, including a null one, yields an empty list rather than null.
            if (Plot.Procedure.Actor is Mechanism)
                channels.Add(new VM_EndPointPositionAccelerationPlotChannel(Plot, null, "End point position acceleration"));

            return channels;
        }
    }
}
