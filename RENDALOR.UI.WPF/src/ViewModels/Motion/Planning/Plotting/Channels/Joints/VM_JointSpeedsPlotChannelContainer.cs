/*
 * Groups one speed channel per active joint under "Speeds", created through CreateJointChannel
 * with each joint's running index.
 */
namespace RENDALOR.UI.WPF.ViewModels.Motion.Planning.Plotting.Channels.Joints
{
    public sealed class VM_JointSpeedsPlotChannelContainer : VM_JointMeasurementPlotChannelContainerBase
    {
        public VM_JointSpeedsPlotChannelContainer(VM_ProcedurePlot plot) 
            : base(plot, "Speeds", "Robot joint speeds")
        {
        }

        protected override VM_JointMeasurementPlotChannelBase CreateJointChannel(Objects.Joint joint, int jointIndex)
        {
            return new VM_JointSpeedPlotChannel(Plot, joint, jointIndex);
        }
    }
}
