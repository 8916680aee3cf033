/*
 * Exposes playback control of the current session's control-group executor to Grasshopper. Every
 * member fetches the executor again from the session, so the object keeps no state of its own.
 * Commands are queued on the thread pool and return at once, without waiting for the executor or
 * reporting its result.
 */
using System.Threading.Tasks;

using RENDALOR.Procedures;
using RENDALOR.Procedures.Executors;
using RENDALOR.Runtime;

using RENDALOR_Action = RENDALOR.Procedures.Actions.Action;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Simulation
{
    public class ExecutionControl
    {
        public ExecutionControl()
        {

        }

        /// <summary>
        /// This is looked up on each access, so it always follows whatever control group the
        /// session holds at that moment.
        /// </summary>
        internal ControlGroupExecutor Executor
        {
            get
            {
                return Session.Current.ControlGroup.Executor;
            }
        }

        public bool Loop
        {
            get
            {
                return Executor.Loop;
            }
            set
            {
                Executor.Loop = value;
            }
        }

        public double TimeRatio
        {
            get
            {
                return Executor.TimeRatio;
            }
            set
            {
                Executor.TimeRatio = value;
            }
        }

        public void Reset()
        {
            // The task is never awaited, so any exception the executor throws stays inside it.
            // Several commands issued in quick succession may run concurrently and in no fixed
            // order.
            Task.Run(() =>
            {
                Executor.ResetExecution();
            });
        }

        public void Start()
        {
            Task.Run(() =>
            {
                Executor.StartExecution();
            });
        }

        public void Stop()
        {
            Task.Run(() =>
            {
                Executor.StopExecution();
            });
        }

        public void StepPrevious()
        {
            Task.Run(() =>
            {
                // Whatever StepPrevious returns becomes the task's result, but the task is
                // discarded, so the caller cannot tell whether the step happened.
                return Executor.StepPrevious();
            });
        }

        public void StepNext()
        {
            Task.Run(() =>
            {
                return Executor.StepNext();
            });
        }

        public override string ToString()
        {
            string state;

            // Running shows as looping or executing depending on Loop, and Jumping has its own
            // text. Every other state reads as Stopped.
            switch (Executor.ExecutionState)
            {
                case ProcedureVisitState.Running:
                    if (Loop)
                    {
                        state = "Looping...";
                    }
                    else
                    {
                        state = "Executing...";
                    }
                    break;

                case ProcedureVisitState.Jumping:
                    state = "Jumping to the specified action";
                    break;

                default:
                    state = "Stopped";
                    break;
            }

            return "Execution Control: " + state;
        }
    }
}
