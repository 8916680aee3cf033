using System.Linq;
using RENDALOR.Units;
using RENDALOR.Units.Time;
using Action = RENDALOR.Procedures.Actions.Action;

namespace RENDALOR.Procedures.Executors
{
    /// <summary>
    /// Stepping helpers for managers that execute several procedures together: a step is the
    /// smallest one among the executors of the managed procedures, so they stay in step.
    /// </summary>
    public static class MultiProcedureExecutionHelpers
    {
        /// <summary>
        /// The duration of the next step forwards or backwards: the shortest step to an action
        /// boundary among the procedures, or null when no procedure can step.
        /// </summary>
        /// <param name="manager">The manager of the procedures.</param>
        /// <param name="forward">Whether the step goes forwards.</param>
        /// <param name="adjacentAction">The action the step reaches.</param>
        /// <param name="adjacentProcedure">The procedure of that action.</param>
        /// <param name="toKnownDurationAction">Whether steps go to actions of known duration only.</param>
        public static s? GetStepDuration(IProcedureExecutionManager manager, bool forward, out Action adjacentAction,
            out Procedure adjacentProcedure, bool toKnownDurationAction = true)
        {
            adjacentAction = null;
            adjacentProcedure = null;
            s? result = null;

            foreach (var procedure in manager.Procedures.Where(p => p?.Executor != null))
            {
                var executor = procedure.Executor;
                var step = forward
                    ? executor.GetForwardsStepDuration(out var action, out _, toKnownDurationAction)
                    : executor.GetBackwardsStepDuration(out action, out _, toKnownDurationAction);

                if (step.HasValue && (!result.HasValue || Time.LessThan(step.Value, result.Value)))
                {
                    result = step;
                    adjacentAction = action;
                    adjacentProcedure = procedure;
                }
            }

            return result;
        }

        /// <summary>
        /// Whether a manager's execution already lies past a time in the direction of travel;
        /// without a direction, the travel is forwards.
        /// </summary>
        /// <param name="manager">The manager of the procedures.</param>
        /// <param name="time">The time to reach.</param>
        /// <param name="direction">True forwards, false backwards, null unspecified.</param>
        public static bool IsPast(IProcedureExecutionManager manager, s time, bool? direction)
        {
            return direction != false && Time.GreaterThan(manager.ExecutionTime, time);
        }

        /// <summary>
        /// The longest step forwards towards a time that no procedure of the manager takes past an
        /// action it must stop at; null when no procedure can step.
        /// </summary>
        /// <param name="manager">The manager of the procedures.</param>
        /// <param name="time">The time to step towards.</param>
        /// <param name="adjacentAction">The action the step stops at, if it stops before the time.</param>
        /// <param name="adjacentProcedure">The procedure of that action.</param>
        /// <param name="action">An action at which the step stops, if any.</param>
        /// <param name="stopAtSync">Whether the step stops at synchronizing actions.</param>
        /// <param name="stopAtObjectGraphModification">Whether the step stops at actions changing the object graph.</param>
        public static s? GetMaximumForwardStepDuration(IProcedureExecutionManager manager, s time, out Action adjacentAction,
            out Procedure adjacentProcedure, Action action = null, bool stopAtSync = true, bool stopAtObjectGraphModification = true)
        {
            adjacentAction = null;
            adjacentProcedure = null;
            s? result = null;

            foreach (var procedure in manager.Procedures.Where(p => p?.Executor != null))
            {
                var executor = procedure.Executor;
                Action stop = null;
                s? step;

                // The time is reached directly when no stopping action lies before it; otherwise
                // the step ends at the next action boundary.
                if (executor.GetForwardStepActions(time, action, stopAtSync, stopAtObjectGraphModification) != null)
                    step = time - executor.CurrentVisitTime;
                else
                    step = executor.GetForwardsStepDuration(out stop, out _, false);

                if (step.HasValue && (!result.HasValue || Time.LessThan(step.Value, result.Value)))
                {
                    result = step;
                    adjacentAction = stop;
                    adjacentProcedure = stop != null ? procedure : null;
                }
            }

            return result;
        }
    }
}
