/*
 * Plots the end point's position speed as a LinearSpeed, reading it from each sample's solved
 * motion state. GetMinimumRangeSi hands the base class a value of 0.5.
 */
using RENDALOR.Motion.Discretization;
using RENDALOR.Units.Speed;

namespace RENDALOR.UI.WPF.ViewModels.Motion.Planning.Plotting.Channels.EndPoints
{
    public sealed class VM_EndPointPositionSpeedPlotChannel : VM_EndPointMeasurementPlotChannelBase
    {
        public VM_EndPointPositionSpeedPlotChannel(VM_ProcedurePlot plot, string alias, string description)
            : base(plot, alias, description, typeof(LinearSpeed))
        {
            // This is the only one of the four end-point channels here that starts out plotted.
            IsPlotted = true;
        }

        protected override double GetMinimumRangeSi() => 0.5;

        protected override double GetValue(Sample sample) => sample.SolvedMotionState.PositionSpeed.Value;
    }
}
