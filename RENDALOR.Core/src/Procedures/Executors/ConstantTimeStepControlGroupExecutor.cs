/*
 * Runs a control group's procedures in simulation by advancing a fixed time step instead of real
 * time. Starting the executor loops on StepNext until it reports false. Both step-duration queries
 * return that fixed step only if the time one step away stays inside the window from StartTime (or
 * zero) to EndTime (or the longest procedure duration); otherwise they return null.
 */
using RENDALOR.Control;
using RENDALOR.Procedures.Actions;
using RENDALOR.Units.Time;
using System.Linq;

namespace RENDALOR.Procedures.Executors
{
    public class ConstantTimeStepControlGroupExecutor : ControlGroupExecutor
    {
        public ConstantTimeStepControlGroupExecutor(ControlGroup controlGroup, s timeStep) : base(controlGroup)
        {
            TimeStep = timeStep;
        }

        /// <summary>
        /// Constant time step with which the executor executes each action in simulation mode.
        /// </summary>
        public s TimeStep { get; }

        /// <summary>
        /// Always FALSE because this executor steps with a constant time step instead of real time.
        /// </summary>
        public override bool UseRealTime => false;

        /// <summary>
        /// Steps synchronously, so the call returns only once StepNext reports no further step.
        /// </summary>
        protected override void StartControllerExecutors()
        {
            while (StepNext()) ;
        }

        public override s? GetBackwardsStepDuration(out Action adjacentAction, out Procedure adjacentProcedure, bool toKnownDurationAction = true)
        {
            // Steps are fixed, so no adjacent action or procedure is reported.
            adjacentAction = null;
            adjacentProcedure = null;

            s potentialExecutionTime = ExecutionTime - TimeStep;
            // The loop body returns at once, so this acts as an if: with ExecutionTime 5, step 2
            // and no StartTime, 3 ≥ 0 gives 2; at ExecutionTime 1, −1 < 0 gives null.
            while ((s)(StartTime ?? (s)0d) <= potentialExecutionTime && (EndTime ?? Procedures.Max(p => p.Duration)) >= potentialExecutionTime)
            {
                return TimeStep;
            }

            return null;
        }

        public override s? GetForwardsStepDuration(out Action adjacentAction, out Procedure adjacentProcedure, bool toKnownDurationAction = true)
        {
            adjacentAction = null;
            adjacentProcedure = null;

            // Mirrors the backwards check, testing one step ahead against the same window.
            s potentialExecutionTime = ExecutionTime + TimeStep;
            while ((s)(StartTime ?? (s)0d) <= potentialExecutionTime && (EndTime ?? Procedures.Max(p => p.Duration)) >= potentialExecutionTime)
            {
                return TimeStep;
            }

            return null;
        }
    }
}
