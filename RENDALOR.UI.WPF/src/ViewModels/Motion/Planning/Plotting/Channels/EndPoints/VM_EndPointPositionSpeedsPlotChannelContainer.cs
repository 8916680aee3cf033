/*
 * Builds the position speed group. It holds one end-point position speed channel, with no alias,
 * when the procedure's actor is a Mechanism.
 */
using System.Collections.Generic;
using RENDALOR.Objects.Mechanisms;

namespace RENDALOR.UI.WPF.ViewModels.Motion.Planning.Plotting.Channels.EndPoints
{
    public sealed class VM_EndPointPositionSpeedsPlotChannelContainer : VM_EndPointMeasurementPlotChannelContainerBase
    {
        public VM_EndPointPositionSpeedsPlotChannelContainer(VM_ProcedurePlot plot)
            : base(plot, "Position Speed", "Robot end point position speed")
        {
        }

        protected override IList<VM_PlotChannelBase> CreateNestedChannels()
        {
            var channels = new List<VM_PlotChannelBase>();

            // Any other actor, including a null one, yields an empty list rather than null.
            if (Plot.Procedure.Actor is Mechanism)
                channels.Add(new VM_EndPointPositionSpeedPlotChannel(Plot, null, "End point position speed"));

            return channels;
        }
    }
}
