/*
 * Plots one active joint's position across a solved procedure, read straight from each sample's
 * joint positions at the joint index. Prismatic joints are measured as length and all others as
 * angle. A shared zero-valued prototype of the matching type is returned for unit handling. The
 * channel starts out plotted.
 */
using System;
using RENDALOR.Motion.Discretization;
using RENDALOR.Procedures.Actions;
using RENDALOR.UI.WPF.Runtime;
using RENDALOR.Units;
using RENDALOR.Units.Angle;
using RENDALOR.Units.Length;
using RENDALOR.Units.Time;

namespace RENDALOR.UI.WPF.ViewModels.Motion.Planning.Plotting.Channels.Joints
{
    public sealed class VM_JointPositionPlotChannel : VM_JointMeasurementPlotChannelBase
    {
        #region Created Instance Data

        private static readonly IMeasurement _angularMeasurementPrototype  = new Angle((rad) 0.0);
        private static readonly IMeasurement _prismaticMeasurementPrototype = new Length((m) 0.0);

        #endregion Created Instance Data

        #region Construction

        public VM_JointPositionPlotChannel(VM_ProcedurePlot plot, Objects.Joint joint, int index)
            : base(plot, joint, index, "Position of " + joint.Identity.Alias + ".", joint.Type == Objects.JointType.Prismatic ? typeof(Length) : typeof (Angle))
        {
            // These are the same values the base constructor stored, so the setters' equality
            // checks return early without notifying.
            Joint = joint;
            JointIndex = index;
            IsPlotted = true;
        }

        #endregion Construction

        #region Overrides of VM_JointMeasurementPlotChannelBase

        protected override double GetMinimumRangeSi()
        {
            // Fixed minimum range in SI units, used for both length and angle.
            return 0.53999;
        }
        
        public override RENDALOR.Units.IMeasurement GetMeasurementPrototype()
        {
            return MeasurementType == typeof (Angle) ? _angularMeasurementPrototype : _prismaticMeasurementPrototype;
        }

        protected override double GetValue(Sample sample)
        {
            // Positions come from the sample itself, not from its solved motion state as speed and
            // acceleration do.
            return sample.JointPositions.Values[JointIndex];
        }

        #endregion Overrides of VM_JointMeasurementPlotChannelBase
    }
}
