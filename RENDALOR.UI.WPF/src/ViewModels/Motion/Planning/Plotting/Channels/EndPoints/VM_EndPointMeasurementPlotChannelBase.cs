/*
 * Plots one scalar per trajectory sample of every motion action in a solved procedure, placing
 * each point at the action's start time plus the sample's own time so all actions share one time
 * axis. Subclasses choose the scalar through GetValue. The series is built once and reused while
 * it holds points. An empty or null alias falls back to "End Point".
 */
using System;
using System.Linq;
using RENDALOR.Motion.Discretization;
using RENDALOR.Procedures.Actions;
using RENDALOR.UI.WPF.Runtime;
using RENDALOR.Units;
using RENDALOR.Units.Time;

namespace RENDALOR.UI.WPF.ViewModels.Motion.Planning.Plotting.Channels.EndPoints
{
    public abstract class VM_EndPointMeasurementPlotChannelBase : VM_MeasurementPlotChannelBase
    {
        #region Construction

        protected VM_EndPointMeasurementPlotChannelBase(VM_ProcedurePlot plot, string alias, string description, Type measurementType)
            : base(plot, string.IsNullOrEmpty(alias) ? "End Point" : alias, description, measurementType)
        { }

        #endregion Construction
        
        #region Overrides of PlotChannelBase

        protected override bool CacheSimulatedData()
        {
            // An unsolved procedure returns false before any data is built.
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
                    time = action.StartTime.Value + sample.Time.Value;
                    value = GetValue(sample);
                    AddSimulatedDataPoint(time, value, false);
                }
			}
			// After the loop the last time and value are passed again with the final flag true.
			// With no motion samples this is time 0 and value 0.
			AddSimulatedDataPoint(time, value, true);

            return true;
        }

        #endregion Overrides of PlotChannelBase

        protected abstract double GetValue(Sample sample);
    }
}
