/*
 * Builds the orientation acceleration group. It holds one end-point orientation acceleration
 * channel, with no alias, when the procedure's actor is a Mechanism.
 */
using System.Collections.Generic;
using RENDALOR.Objects.Mechanisms;

namespace RENDALOR.UI.WPF.ViewModels.Motion.Planning.Plotting.Channels.EndPoints
{
    public sealed class VM_EndPointOrientationAccelerationsPlotChannelContainer : VM_EndPointMeasurementPlotChannelContainerBase
    {
        public VM_EndPointOrientationAccelerationsPlotChannelContainer(VM_ProcedurePlot plot)
            : base(plot, "Orientation Acceleration", "robot endpoint orientation acceleration")
        {
        }

        protected override IList<VM_PlotChannelBase> CreateNestedChannels()
        {
            var channels = new List<VM_PlotChannelBase>();

            // Any other actor, including a null one, fails the type test and yields an empty list
            // rather than null.
            if (Plot.Procedure.Actor is Mechanism)
                channels.Add(new VM_EndPointOrientationAccelerationPlotChannel(Plot, null, "End point orientation acceleration"));

            return channels;
        }
    }
}
