/*
 * A read-only view of a procedure executor's state: it is identifiable, raises notifications and
 * compares with identifiables, and it exposes the current and completed actions, several times in
 * s, blocking and interruption flags, the actor's mechanism state and the visit state.
 */
using RENDALOR.Objects;
using RENDALOR.Procedures.Actions;
using RENDALOR.Units;
using RENDALOR.Units.Time;
using System;
using Action = RENDALOR.Procedures.Actions.Action;

namespace RENDALOR.Procedures.Executors
{
    public interface IProcedureExecutorState : IIdentifiable, Alerts.INotificationSource, IEquatable<IIdentifiable>, IState<ProcedureExecutorBase>, IState
    {
        Action CurrentAction { get; }
        MotionAction CurrentMotion { get; }
        Action[] CompletedActions { get; }
        s CurrentActionStartTime { get; }
        s ExecutionTime { get; }
        s CurrentActionExecutionTime { get; }
        bool IsAtStart { get; }
        bool IsBlocked { get; }
        bool IsInterruptionRequested { get; }
        Objects.Mechanisms.IMechanismState ActorState { get; }
        ProcedureVisitState VisitState { get; }
        /// <summary>
        /// CurrentMotionSample is the only member here with a setter.
        /// </summary>
        RENDALOR.Motion.Discretization.Sample CurrentMotionSample { get; set; }
    }
}
