/*
 * Base for channels that plot one value of one joint over time. It keeps the joint and its index
 * into the per-sample joint arrays and fills the simulated series from every motion action in a
 * solved procedure. Each sample's time is offset by its action's start time, so samples from
 * successive actions line up on one procedure-wide axis. Subclasses supply the value through
 * GetValue. The series is built once and reused while it is non-empty.
 */
using System;
using System.Linq;
using RENDALOR.Motion.Discretization;
using RENDALOR.Procedures.Actions;
using RENDALOR.UI.WPF.Runtime;
using RENDALOR.Units;
using RENDALOR.Units.Time;

namespace RENDALOR.UI.WPF.ViewModels.Motion.Planning.Plotting.Channels.Joints
{
    public abstract class VM_JointMeasurementPlotChannelBase : VM_MeasurementPlotChannelBase
    {
        private Objects.Joint _joint;
        private int _jointIndex;

        protected VM_JointMeasurementPlotChannelBase(VM_ProcedurePlot plot, Objects.Joint joint, int index, string description, Type measurementType)
            : base(plot, joint.Identity.Alias, description, measurementType)
        {
            _joint = joint;
            _jointIndex = index;
        }

        public Objects.Joint Joint
        {
            get => _joint;
            protected set
            {
                // Assigning the same joint again returns early and raises no change notification.
                if (Equals(_joint, value))
                    return;
                _joint = value;
                OnPropertyChanged();
            }
        }
        public int JointIndex
        {
            get => _jointIndex;
            protected set
            {
                if (_jointIndex == value)
                    return;
                _jointIndex = value;
                OnPropertyChanged();
            }
        }

        #region Overrides of PlotChannelBase

        protected override bool CacheSimulatedData()
        {
            // Returns false for an unsolved procedure, before any sample is read.
            if (!Plot.Procedure.IsSolved)
                return false;
            if (SimulatedSeries.Points.Count > 0)
                return true;
            double time = 0.0;
            double value = 0.0;

			foreach (var action in Plot.Procedure.SimulationGraph.Vertices.OfType<IKnownDurationAction>())
			{
                if (!(action is MotionAction motionAction))
                    continue;

                var trajectorySamples = motionAction.Timeline.TrajectorySamples;
                for (int i = 0; i < trajectorySamples.Length; i++)
                {
                    var sample = trajectorySamples[i];
                    // Example: an action starting at 2.0 with a sample at 0.5 gives a point at
                    // 2.5.
                    time = action.StartTime.Value + sample.Time.Value;
                    value = GetValue(sample);
                    AddSimulatedDataPoint(time, value, false);
                }
			}
			// After the loop the last pair is passed again with the final flag true. With no
			// motion samples this is time 0 and value 0.
			AddSimulatedDataPoint(time, value, true);

            return true;
        }

        #endregion Overrides of PlotChannelBase

        protected abstract double GetValue(Sample sample);
    }
}
