/*
 * Builds one child channel per active joint of the procedure's actor and leaves creation of each
 * channel to the subclass. An actor that is not a Mechanism yields an empty list.
 */
using System.Collections.Generic;
using RENDALOR.Objects.Mechanisms;

namespace RENDALOR.UI.WPF.ViewModels.Motion.Planning.Plotting.Channels.Joints
{
    public abstract class VM_JointMeasurementPlotChannelContainerBase : VM_PlotChannelContainerBase
    {
        protected abstract VM_JointMeasurementPlotChannelBase CreateJointChannel(Objects.Joint joint, int jointIndex);

        protected VM_JointMeasurementPlotChannelContainerBase(VM_ProcedurePlot plot, string alias, string description) : base(plot, alias, description)
        {}

        protected override IList<VM_PlotChannelBase> CreateNestedChannels()
        {
            var channels = new List<VM_PlotChannelBase>();
            if (!(Plot.Procedure.Actor is Mechanism mechanism))
                return channels;

            // The index is the joint's position in ActiveJoints starting at 0, so the third active
            // joint gets index 2. Channels use it to index sample joint arrays.
            int jointIndex = 0;
            foreach (Objects.Joint joint in mechanism.ActiveJoints)
            {
                channels.Add(CreateJointChannel(joint, jointIndex));
                ++jointIndex;
            }
            return channels;
        }
    }
}
