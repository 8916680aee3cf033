/*
 * Builds the root group of end-point channels. The plot channel register creates the end-point
 * measurement containers for this plot. They are then reordered so that position speeds come
 * first, followed by orientation speeds, position accelerations, orientation accelerations and any
 * other containers.
 */
using System.Collections.Generic;
using System.Linq;
using RENDALOR.UI.WPF.Runtime;

namespace RENDALOR.UI.WPF.ViewModels.Motion.Planning.Plotting.Channels.EndPoints
{
    public sealed class VM_EndPointPlotChannelContainer : VM_RootPlotChannelContainerBase
    {
        public VM_EndPointPlotChannelContainer(VM_ProcedurePlot plot)
            : base(plot, "End points", "Robot end points")
        {
        }

        protected override IList<VM_PlotChannelBase> CreateNestedChannels()
        {
            var channels = UIClient.PlotChannelRegister
                .CreatePlotChannelContainerTree<VM_EndPointMeasurementPlotChannelContainerBase>(Plot, this)
                ?.ToList();

            // A null tree from the register is passed on as null rather than turned into an empty
            // list.
            return channels != null
                ? SortNestedChannels(channels)
                : null;
        }

        private IList<VM_PlotChannelBase> SortNestedChannels(IList<VM_PlotChannelBase> channels)
        {
            if (channels == null)
                return null;

            var positionSpeeds = new List<VM_PlotChannelBase>();
            var orientationSpeeds = new List<VM_PlotChannelBase>();
            var positionAccelerations = new List<VM_PlotChannelBase>();
            var orientationAccelerations = new List<VM_PlotChannelBase>();
            var others = new List<VM_PlotChannelBase>();

            // Each group keeps the input order. For example, [orientation acceleration, position
            // speed, other, orientation speed] becomes [position speed, orientation speed,
            // orientation acceleration, other]. The order of the cases does not matter, because
            // each case matches a distinct sealed type.
            foreach (var channel in channels)
            {
                switch (channel)
                {
                    case VM_EndPointPositionSpeedsPlotChannelContainer _: positionSpeeds.Add(channel); break;
                    case VM_EndPointPositionAccelerationsPlotChannelContainer _: positionAccelerations.Add(channel); break;
                    case VM_EndPointOrientationSpeedsPlotChannelContainer _: orientationSpeeds.Add(channel); break;
                    case VM_EndPointOrientationAccelerationsPlotChannelContainer _: orientationAccelerations.Add(channel); break;
                    default: others.Add(channel); break;
                }
            }
            
            var result = new List<VM_PlotChannelBase>(positionSpeeds);
            result.AddRange(orientationSpeeds);
            result.AddRange(positionAccelerations);
            result.AddRange(orientationAccelerations);
            result.AddRange(others);

            return result;
        }
    }
}
