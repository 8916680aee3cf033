/*
 * Plots one active joint's acceleration across a solved procedure, read from each sample's solved
 * motion state at the channel's joint index. The measurement type is fixed at construction from
 * the joint type. A matching zero-valued prototype is returned for unit handling.
 */
using System;
using RENDALOR.Motion.Discretization;
using RENDALOR.Procedures.Actions;
using RENDALOR.UI.WPF.Runtime;
using RENDALOR.Units;
using RENDALOR.Units.Acceleration;
using RENDALOR.Units.Time;

namespace RENDALOR.UI.WPF.ViewModels.Motion.Planning.Plotting.Channels.Joints
{
    public sealed class VM_JointAccelerationPlotChannel : VM_JointMeasurementPlotChannelBase
    {
        #region Construction

        /// <summary>
        /// Only Prismatic joints get LinearAcceleration. Every other joint type gets
        /// AngularAcceleration.
        /// </summary>
        public VM_JointAccelerationPlotChannel(VM_ProcedurePlot plot, Objects.Joint joint, int index)
            : base(plot, joint, index, "Acceleration of " + joint.Identity.Alias + ".", joint.Type == Objects.JointType.Prismatic ? typeof(LinearAcceleration) : typeof (AngularAcceleration))
        { }

        #endregion Construction

        #region Overrides of VM_JointMeasurementPlotChannelBase

        /// <summary>
        /// Fixed minimum range in SI units, the same for both joint kinds.
        /// </summary>
        protected override double GetMinimumRangeSi()
        {
            return 0.5;
        }

        protected override double GetValue(Sample sample)
        {
            // JointIndex must be a valid position in the acceleration values. The containers pass
            // the joint's position among the mechanism's active joints.
            return sample.SolvedMotionState.JointAccelerations.Values[JointIndex];
        }

        #endregion Overrides of VM_JointMeasurementPlotChannelBase

        private static readonly IMeasurement _angularMeasurementPrototype  = new AngularAcceleration((rad_s2) 0.0);
        private static readonly IMeasurement _prismaticMeasurementPrototype = new LinearAcceleration((m_s2) 0.0);

        /// <summary>
        /// Both prototypes are static, so every instance returns one of the same two objects.
        /// </summary>
        public override IMeasurement GetMeasurementPrototype()
        {
            return MeasurementType == typeof (AngularAcceleration) ? _angularMeasurementPrototype : _prismaticMeasurementPrototype;
        }
    }
}
