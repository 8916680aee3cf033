/*
 * Captures a read-only snapshot of a ProcedureExecutorBase at the moment it is constructed: visit
 * state, current and completed actions, timing, flags and the actor's mechanism state. Only
 * CurrentMotionSample can change afterwards, and it raises a property change when it does. The
 * static GetProperties unpacks any IProcedureExecutorState into separate values and supplies
 * defaults when the state is null. TryAssign always throws, so a snapshot cannot be pointed at
 * another executor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using RENDALOR.Alerts;
using RENDALOR.Motion.Discretization;
using RENDALOR.Objects;
using RENDALOR.Objects.Mechanisms;
using RENDALOR.Procedures.Actions;
using RENDALOR.Units.Time;
using Action = RENDALOR.Procedures.Actions.Action;


namespace RENDALOR.Procedures.Executors
{
    [DataContract]
    public class ProcedureExecutorState : StateBase<ProcedureExecutorBase>, IProcedureExecutorState
    {
        /// <summary>
        /// With a null state, every reference output is null, the three flags are false, the
        /// notification level is Info and the visit state is its zero value.
        /// </summary>
        public static void GetProperties(IProcedureExecutorState state, out IMechanismState actorState, out Action[] completedActions, out Action currentAction, out Time currentActionExecutionTime, out Time currentActionStartTime, out MotionAction currentMotion, out Sample currentMotionSample, out Time executionTime, out bool isAtStart, out bool isBlocked, out bool isInterruptionRequested, out AlertLevel notificationLevel, out List<Alert> notifications, out ProcedureVisitState visitState)
        {
            actorState = state?.ActorState;
            completedActions = state?.CompletedActions;
            currentAction = state?.CurrentAction;
            currentActionExecutionTime = state != null ? (Time)state.CurrentActionExecutionTime : null;
            currentActionStartTime = state != null ? (Time)state.CurrentActionStartTime : null;
            currentMotion = state?.CurrentMotion;
            currentMotionSample = state?.CurrentMotionSample;
            executionTime = state != null ? (Time)state.ExecutionTime : null;
            isAtStart = state?.IsAtStart ?? false;
            isBlocked = state?.IsBlocked ?? false;
            isInterruptionRequested = state?.IsInterruptionRequested ?? false;
            notificationLevel = state?.NotificationLevel ?? AlertLevel.Info;
            notifications = state?.Notifications;
            visitState = state?.VisitState ?? 0;
            return;
        }


        public ProcedureExecutorState(ProcedureExecutorBase executor, IEnumerable<Alert> notifications = null, DateTime? timestamp = null) : base(executor, notifications: notifications, timestamp: timestamp)
        {
            // When Source is null, the snapshot keeps the default value of every property.
            if (Source == null)
                return;

            VisitState = executor.State;

            CurrentAction = executor.CurrentAction;
            // This is the most recently visited motion action, or null when no motion action has
            // been visited.
            CurrentMotion = executor.VisitedMotionActions.LastOrDefault();
            // ToArray builds a new array, so visits recorded later by the executor do not appear
            // in this snapshot.
            CompletedActions = executor.VisitedActions.ToArray();

            CurrentActionStartTime = executor.CurrentActionStartTime.Clone();
            ExecutionTime = executor.CurrentVisitTime.Clone();

            IsAtStart = executor.IsAtStart;
            IsBlocked = executor.IsBlocked;
            IsInterruptionRequested = executor.IsInterruptionRequested;

            ActorState = executor.ActorState;
            // With no actor state on the executor, the actor is asked for its current state and
            // that state is stored as ActorState.
            if (ActorState == null && executor.SimulationGraph.Actor is INotifyStateChanged notifier)
                ActorState = notifier.GetCurrentState() as IMechanismState;

            // The field is written directly, so no PropertyChanged event is raised while the
            // object is being built.
            _currentMotionSample = executor.CurrentMotionSample;
        }


        [DataMember]
        public Action CurrentAction { get; }

        [DataMember]
        public MotionAction CurrentMotion { get; }

        [DataMember]
        public Action[] CompletedActions { get; }


        [DataMember]
        public s CurrentActionStartTime { get; }

        [DataMember]
        public s ExecutionTime { get; }

        /// <summary>
        /// This is derived on every read rather than stored. For example, an execution time of 5
        /// with a start time of 3 gives 2.
        /// </summary>
        public s CurrentActionExecutionTime => ExecutionTime - CurrentActionStartTime;


        [DataMember]
        public bool IsAtStart { get; }

        [DataMember]
        public bool IsBlocked { get; }


        [DataMember]
        public ProcedureVisitState VisitState { get; }


        [DataMember]
        public Sample CurrentMotionSample
        {
            get => _currentMotionSample;
            // object.Equals treats two nulls as equal, so assigning null over null does not raise
            // a notification.
            set { if (Equals(_currentMotionSample, value)) return; _currentMotionSample = value; OnPropertyChanged(); }
        }
        private Sample _currentMotionSample;

        [DataMember]
        public bool IsInterruptionRequested { get; }

        [DataMember]
        public IMechanismState ActorState { get; }


        public override bool TryAssign(ProcedureExecutorBase item)
        {
            // A snapshot stays bound to the executor it was created from.
            throw new NotSupportedException("Executor states cannot be re-assigned.");
        }
    }
}
