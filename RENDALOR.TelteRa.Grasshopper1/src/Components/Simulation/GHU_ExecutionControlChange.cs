/*
 * Undo record for one change made through the execution control: a time ratio change, a single
 * step, or a start, stop or loop toggle. Each undo puts the recorded state back, keeps the
 * control's state from just before, and inverts the step direction, so redo reuses the same
 * method.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Undo;
using RENDALOR.TelteRa.Grasshopper1.Compatibility.Simulation;

namespace RENDALOR.TelteRa.Grasshopper1.Components.Simulation
{
    public class GHU_ExecutionControlChange : GH_ObjectUndoAction
    {
        private ExecutionControl Control { get; }
        private bool Looping { get; set; }
        private int Shift { get; set; }
        private bool Started { get; set; }
        private double TimeRatio { get; set; }
        private bool TimeRatioChanged { get; }

        /// <summary>
        /// Records the control's state before a change: a time ratio change when the dashboard
        /// already shows a new ratio, else a step by shift (1 next, -1 previous) or, with 0, a start,
        /// stop or loop toggle.
        /// </summary>
        public GHU_ExecutionControlChange(GHP_ExecutionControl parameter, int shift = 0) : base(parameter.InstanceGuid)
        {
            Control = parameter.Control;
            Looping = Control.Loop;
            // A control without an executor counts as not executing.
            Started = Control.Executor?.IsExecuting ?? false;
            Shift = shift;
            TimeRatio = Control.TimeRatio;
            var dashboard = (parameter.Attributes as GHPA_ExecutionControl)?.Dashboard;
            // A ratio change is recorded only for shift 0 and only when the dashboard's ratio
            // already differs from the control's, as compared by Time.Equal.
            TimeRatioChanged = shift == 0 && dashboard != null && !RENDALOR.Units.Time.Time.Equal(Control.TimeRatio, dashboard.TimeRatio);
        }

        protected override void Object_Undo(GH_Document doc, IGH_DocumentObject obj)
        {
            if (!(obj is GHP_ExecutionControl parameter))
                return;

            try
            {
                // The flag marks the parameter while state is reapplied and is cleared in finally
                // even if a call fails.
                parameter.IsBeingUndone = true;

                if (TimeRatioChanged)
                {
                    // The dashboard gets the recorded ratio while the record keeps the control's
                    // current one, so the next call swaps them back.
                    var ratio = Control.TimeRatio;

                    var attributes = (GHPA_ExecutionControl) parameter.Attributes;
                    attributes.Dashboard.TimeRatio = TimeRatio;

                    TimeRatio = ratio;
                    return;
                }

                // Current state is captured before any change so it can become the recorded state
                // for the next undo or redo.
                var looping = Control.Loop;
                var started = Control.Executor.IsExecuting;

                Control.Loop = Looping;

                // Example: a step next is recorded with shift 1; undo calls StepPrevious and
                // stores -1, then redo calls StepNext and stores 1 again.
                if (Shift == 1)
                {
                    Control.StepPrevious();
                    Shift = -1;
                }
                else if (Shift == -1)
                {
                    Control.StepNext();
                    Shift = 1;
                }
                else
                {
                    // With shift 0 the running state is toggled from what the executor reports
                    // now, not from the recorded Started value.
                    if (started)
                        Control.Stop();
                    else
                        Control.Start();

                    Shift = 0;
                }

                Looping = looping;
                Started = started;
            }
            finally
            {
                parameter.IsBeingUndone = false;
            }
        }

        protected override void Object_Redo(GH_Document doc, IGH_DocumentObject obj)
        {
            // Redo reuses undo because each call applies the inverse and stores the state it
            // replaced.
            Object_Undo(doc, obj);
        }
    }
}
