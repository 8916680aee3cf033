/*
 * Plots the end point's orientation acceleration as an AngularAcceleration, reading it from each
 * sample's solved motion state. GetMinimumRangeSi hands the base class a value of 0.5.
 */
using RENDALOR.Motion.Discretization;
using RENDALOR.Units.Acceleration;

namespace RENDALOR.UI.WPF.ViewModels.Motion.Planning.Plotting.Channels.EndPoints
{
    public sealed class VM_EndPointOrientationAccelerationPlotChannel : VM_EndPointMeasurementPlotChannelBase
    {
        public VM_EndPointOrientationAccelerationPlotChannel(VM_ProcedurePlot plot, string alias, string description)
            : base(plot, alias, description, typeof(AngularAcceleration))
        {
        }

        protected override double GetMinimumRangeSi() => 0.5;

        protected override double GetValue(Sample sample) => sample.SolvedMotionState.OrientationAcceleration.Value;
    }
}
