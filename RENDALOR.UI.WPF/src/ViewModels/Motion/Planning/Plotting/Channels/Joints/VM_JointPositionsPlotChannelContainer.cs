/*
 * Groups one position channel per active joint under "Positions". The base container calls
 * CreateJointChannel for each active joint with its running index.
 */
namespace RENDALOR.UI.WPF.ViewModels.Motion.Planning.Plotting.Channels.Joints
{
    public sealed class VM_JointPositionsPlotChannelContainer : VM_JointMeasurementPlotChannelContainerBase
    {
        public VM_JointPositionsPlotChannelContainer(VM_ProcedurePlot plot) 
            : base(plot, "Positions", "Robot joint positions")
        {
        }

        protected override VM_JointMeasurementPlotChannelBase CreateJointChannel(Objects.Joint joint, int jointIndex)
        {
            return new VM_JointPositionPlotChannel(Plot, joint, jointIndex);
        }
    }
}
