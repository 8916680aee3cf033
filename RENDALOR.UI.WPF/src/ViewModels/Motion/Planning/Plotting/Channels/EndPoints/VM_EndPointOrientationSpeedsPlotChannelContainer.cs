/*
 * Builds the orientation speed group. It holds one end-point orientation speed channel, with no
 * alias, when the procedure's actor is a Mechanism.
 */
using System.Collections.Generic;
using RENDALOR.Objects.Mechanisms;

namespace RENDALOR.UI.WPF.ViewModels.Motion.Planning.Plotting.Channels.EndPoints
{
    public sealed class VM_EndPointOrientationSpeedsPlotChannelContainer : VM_EndPointMeasurementPlotChannelContainerBase
    {
        public VM_EndPointOrientationSpeedsPlotChannelContainer(VM_ProcedurePlot plot)
            : base(plot, "Orientation speed", "Robot end point orientation speed")
        {
        }

        protected override IList<VM_PlotChannelBase> CreateNestedChannels()
        {
            var channels = new List<VM_PlotChannelBase>();

            // Any other actor, including a null one, yields an empty list rather than null.
            if (Plot.Procedure.Actor is Mechanism)
                channels.Add(new VM_EndPointOrientationSpeedPlotChannel(Plot, null, "End point orientation speed"));

            return channels;
        }
    }
}
