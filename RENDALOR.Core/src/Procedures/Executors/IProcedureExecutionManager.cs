/*
 * Extends IExecutionManager with control over a read-only collection of procedures: loop and
 * real-time flags, a time ratio, the elapsed execution time, and stepping backward, forward or to
 * a given action or time.
 */
using System.Collections.Generic;
using RENDALOR.Control.Subsystems.Execution;
using RENDALOR.Procedures;
using RENDALOR.Units;
using RENDALOR.Units.Time;

namespace RENDALOR.Procedures.Executors
{
    public interface IProcedureExecutionManager : IExecutionManager
    {
        IReadOnlyCollection<Procedure> Procedures { get; }
        ProcedureVisitState ExecutionState { get; }
        bool UseRealTime { get; set; }
        bool Loop { get; set; }
        double TimeRatio { get; set; }
        s ExecutionTime { get; }
        bool CanExecutionStep();
        bool StepPrevious();
        /// <summary>
        /// Both step-duration queries return a nullable s and pass back the adjacent action and
        /// procedure as out values; toKnownDurationAction defaults to true.
        /// </summary>
        s? GetBackwardsStepDuration(out Actions.Action adjacentAction, out Procedure adjacentProcedure, bool toKnownDurationAction = true);
        bool StepNext();
        s? GetForwardsStepDuration(out Actions.Action adjacentAction, out Procedure adjacentProcedure, bool toKnownDurationAction = true);
        bool StepTo(Actions.Action action, Procedure procedure);
        /// <summary>
        /// The action, procedure and direction are optional here, and the direction is a nullable
        /// bool that may be left unset.
        /// </summary>
        bool StepTo(s time, RENDALOR.Procedures.Actions.Action action = null, Procedure procedure = null, bool? direction = null);
    }
}
