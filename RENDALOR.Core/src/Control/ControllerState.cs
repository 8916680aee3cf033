/*
 * Captures a snapshot of a controller's mechanism states, board state and procedure states, and
 * can write that snapshot back onto a controller. A snapshot is built either from given state
 * collections or by reading a live controller, and any part that is left out stays null. Writing
 * back pairs each mechanism state with the controlled mechanism at the same position, then applies
 * the board state. The controller is told its state changed only when every mechanism accepted its
 * state. Static helpers unpack a state into its parts, or into one mechanism's joint positions and
 * end point.
 */
using RENDALOR.Alerts;
using RENDALOR.Communications;
using RENDALOR.Objects;
using RENDALOR.Objects.Mechanisms;
using RENDALOR.Procedures;
using RENDALOR.Reflection;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Spatial;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace RENDALOR.Control
{
    [DataContract]
    public class ControllerState : StateBase<Controller>, IControllerState, IBoardState, IState<ISocket>, IState<Board>
    {
        private const string ControllerStateSuite = "{90546214-16CD-4515-9F96-E96C591B5FA6}";

        /// <summary>
        /// Unpacks a controller state into its four parts; a null state gives null for every
        /// output.
        /// </summary>
        public static void GetProperties(
            [Default(null)]IControllerState state,
            out IMechanismState[] mechanism,
            out IBoardState communication,
            out IProcedureState[] procedure,
            out List<Alert> notification)
        {
            mechanism = state?.MechanicalState;
            communication = state?.CommunicationState;
            procedure = state?.ProcedureStates;
            notification = state?.Notifications;
        }

        public static void GetMechanismState(
            IControllerState controller, 
            [Default(0)]int mechanismIndex,
            out double[] joints,
            out MatrixFrame endPoint)
        {
            // A negative index or one past the last mechanism selects no mechanism, so both
            // outputs come back null instead of throwing; for example, index 2 with two mechanisms
            // gives nulls.
            var mechanism = mechanismIndex >= 0 && controller.MechanicalState.Length > mechanismIndex ? 
                controller.MechanicalState[mechanismIndex] : null;
            // Each joint contributes the value of its position, in joint order.
            joints = mechanism?.Joints?.Select(j => j.Position.Value).ToArray() ?? null;
            endPoint = mechanism?.Tool?.EndPointPosition?.LocationInWorld() ?? null;
        }

        [JsonConstructor]
        public ControllerState(
            Controller controller,
            IEnumerable<IMechanismState> mechanicalState,
            BoardState communicationState,
            IEnumerable<IProcedureState> procedureStates,
            IEnumerable<Alert> notifications = default,
            DateTime? timestamp = default) :
            base(controller, notifications: notifications, timestamp: timestamp)
        {
            // The sequences are copied into arrays once, so later changes to the source
            // enumerables do not reach the snapshot; a null sequence stays null.
            MechanicalState = mechanicalState?.ToArray() ?? null;
            CommunicationState = communicationState;
            ProcedureStates = procedureStates?.ToArray() ?? null;
        }

        /// <summary>
        /// Takes a snapshot of the controller; each flag says whether the states of its controlled
        /// mechanisms, of its board and of its procedures are read, the others stay null.
        /// </summary>
        public ControllerState(
            Controller controller,
            bool includeMechanicalState,
            bool includeCommunicationState,
            bool includeProcedureStates,
            IEnumerable<Alert> notifications = default,
            DateTime? timestamp = default) :
            this(controller,
                 includeMechanicalState ? controller?.Controlled?.OfType<Mechanism>().Select(m => m.GetCurrentState()) : null,
                 includeCommunicationState && controller != null ? new BoardState(controller) : null,
                 includeProcedureStates ? (controller?.Executor as Subsystems.Execution.IProcedureExecutingSubsystem)?.Procedures.Select(p => p.GetCurrentState()) : null,
                 notifications, timestamp)
        {
        }

        /// <summary>
        /// A state of mechanisms alone, bound to no controller.
        /// </summary>
        public ControllerState(IEnumerable<IMechanismState> mechanicalStates) : this(null, mechanicalStates, null, null)
        {
        }

        ISocket IState<ISocket>.Source => Source;

        Board IState<Board>.Source => Source;

        [DataMember]
        public IMechanismState[] MechanicalState { get; }
        
        [DataMember]
        public BoardState CommunicationState { get; }

        [DataMember]
        public IProcedureState[] ProcedureStates { get; }

        ISocketState[] IBoardState.ChildStates => CommunicationState.ChildStates;

        object ISocketState.Value => CommunicationState.ChildStates;

        /// <summary>
        /// A state holding only board data is valid exactly when that board data is; once mechanism
        /// or procedure states are present it counts as valid.
        /// </summary>
        public override bool IsValid => MechanicalState == null && ProcedureStates == null ? CommunicationState.IsValid : true;

        bool IState<ISocket>.IsValid => IsValid;
        bool IState.TryAssign(object item) => TryAssignControllerState(item as Controller);
        bool IState<ISocket>.TryAssign(ISocket item) => TryAssignBoardState(item as Board);

        /// <summary>
        /// A controller passed as a board takes the full controller path, so its mechanisms are
        /// assigned too, not only its board state.
        /// </summary>
        public bool TryAssign(Board board) => board is Controller ? TryAssignControllerState(board as Controller) : TryAssignBoardState(board);
        public sealed override bool TryAssign(Controller controller) => TryAssignControllerState(controller);
        protected virtual bool TryAssignControllerState(Controller controller)
        {
            var good = false;
            if (controller != null)
            {
                good = true;

                // Only controlled items that are mechanisms take part, in their enumeration order,
                // which must match the order the states were captured in.
                var controlledMechas = controller.Controlled?
                    .OfType<Mechanism>()
                    .ToList();
                var mechaState = MechanicalState?.ToList();

                // A missing mechanism array or a count mismatch rejects the whole assignment
                // before anything is changed; three mechanisms against two states returns false.
                if (MechanicalState == null || mechaState.Count != controlledMechas?.Count)
                    return false;

                // The non-short-circuiting & runs every mechanism's TryAssign even after one
                // fails, so the other mechanisms are still updated while the overall result turns
                // false.
                good = Enumerable
                    .Select(
                    controlledMechas,
                    (t, i) => mechaState[i].TryAssign(t)).Aggregate(
                    good,
                    (current, good) => current & good);
                // The board result does not affect the return value or the notification.
                TryAssignBoardState(controller);

                if (good)
                    controller.NotifyStateChanged(this);
                 
            }
            return good;
        }

        /// <summary>
        /// Board data is applied only when it is present and valid; otherwise nothing is assigned
        /// and the result is false.
        /// </summary>
        private bool TryAssignBoardState(Board board) => CommunicationState?.IsValid == true ? CommunicationState.TryAssign(board) : false;

        public override bool IsSimilarTo(IState other)
        {
            // Parts that are null on both sides count as matching, one null against one present
            // does not, and arrays are compared element by element in order.
            if (other is ControllerState state)
                return ((MechanicalState == null && state.MechanicalState == null) || (MechanicalState != null && state.MechanicalState != null && MechanicalState.SequenceEqual(state.MechanicalState)))
                && (ProcedureStates == null && state.ProcedureStates == null || ProcedureStates != null && state.ProcedureStates != null && ProcedureStates.SequenceEqual(state.ProcedureStates))
                && Equals(CommunicationState, state.CommunicationState) && base.IsSimilarTo(other);
            return false;
        }
        public override int GetHashCode()
        {
            unchecked
            {
                // Each part folds into the hash by multiplying the running value by 397 and
                // XOR-ing in that part's hash, with a null part contributing 0.
                var hashCode = base.GetHashCode();
                hashCode = (hashCode * 397) ^ (CommunicationState?.GetHashCode() ?? 0);
                hashCode = (hashCode * 397) ^ (MechanicalState?.GetHashCode() ?? 0);
                hashCode = (hashCode * 397) ^ (ProcedureStates?.GetHashCode() ?? 0);
                return hashCode;
            }
        }
    }
}
