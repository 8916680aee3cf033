/*
 * Plots one active joint's speed across a solved procedure, read from each sample's solved motion
 * state at the joint index. Only Prismatic joints are measured as linear speed, and all others as
 * angular speed. A shared zero-valued prototype of the matching type is returned for unit
 * handling. The channel starts out plotted.
 */
using System;
using RENDALOR.Motion.Discretization;
using RENDALOR.Procedures.Actions;
using RENDALOR.UI.WPF.Runtime;
using RENDALOR.Units;
using RENDALOR.Units.Speed;
using RENDALOR.Units.Time;

namespace RENDALOR.UI.WPF.ViewModels.Motion.Planning.Plotting.Channels.Joints
{
    public sealed class VM_JointSpeedPlotChannel : VM_JointMeasurementPlotChannelBase
    {
        #region Created Instance Data

        private static readonly IMeasurement _angularMeasurementPrototype  = new AngularSpeed((rad_s) 0.0);
        private static readonly IMeasurement _prismaticMeasurementPrototype = new LinearSpeed((m_s) 0.0);

        #endregion Created Instance Data

        #region Construction

        public VM_JointSpeedPlotChannel(VM_ProcedurePlot plot, Objects.Joint joint, int index)
            : base(plot, joint, index, "Speed of " + joint.Identity.Alias + ".", joint.Type == Objects.JointType.Prismatic ? typeof(LinearSpeed) : typeof (AngularSpeed))
        {
            IsPlotted = true;
        }

        #endregion Construction

        #region Overrides of VM_JointMeasurementPlotChannelBase

        /// <summary>
        /// Fixed minimum range in SI units for both speed kinds.
        /// </summary>
        protected override double GetMinimumRangeSi()
        {
            return 0.5;
        }

        public override IMeasurement GetMeasurementPrototype()
        {
            return MeasurementType == typeof (AngularSpeed) ? _angularMeasurementPrototype : _prismaticMeasurementPrototype;
        }

        protected override double GetValue(Sample sample)
        {
            // JointIndex must fall within the joint speed values.
            return sample.SolvedMotionState.JointSpeeds.Values[JointIndex];
        }

        #endregion Overrides of VM_JointMeasurementPlotChannelBase
    }
}
