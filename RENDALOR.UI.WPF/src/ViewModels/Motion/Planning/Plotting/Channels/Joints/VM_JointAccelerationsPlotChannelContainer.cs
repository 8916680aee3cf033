/*
 * Groups one acceleration channel per active joint under the label "Accelerations". The base
 * container walks the joints and calls CreateJointChannel with each joint's running index.
 */
namespace RENDALOR.UI.WPF.ViewModels.Motion.Planning.Plotting.Channels.Joints
{
    public sealed class VM_JointAccelerationsPlotChannelContainer : VM_JointMeasurementPlotChannelContainerBase
    {
        public VM_JointAccelerationsPlotChannelContainer(VM_ProcedurePlot plot) 
            : base(plot, "Accelerations", "Robot joint accelerations")
        {
        }

        protected override VM_JointMeasurementPlotChannelBase CreateJointChannel(Objects.Joint joint, int jointIndex)
        {
            return new VM_JointAccelerationPlotChannel(Plot, joint, jointIndex);
        }
    }
}
