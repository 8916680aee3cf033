using RENDALOR.Alerts;
using RENDALOR.Communications;
using RENDALOR.Kinematics.Solvers.Forward;
using RENDALOR.Kinematics.Solvers.Inverse;
using RENDALOR.Objects;
using RENDALOR.Objects.Mechanisms;
using RENDALOR.Procedures;
using RENDALOR.Reflection.Attributes;

namespace RENDALOR.Control
{
    /// <summary>
    /// WHAT: Defines a portable serialisable state of the controller.
    /// </summary>
    public interface IControllerState : IIdentifiable, INotificationSource, IState<Controller>, IBoardState
    {
        #region Properties

        /// <summary>
        /// WHAT: The local controller IOBoards (communication) state.
        /// </summary>
        BoardState CommunicationState { get;  }

        /// <summary>
        /// WHAT: The local controller controlled objects (mechanical).
        /// </summary>
        IMechanismState[] MechanicalState { get;}

        /// <summary>
        /// WHAT: The local controller procedures program.
        /// </summary>
        IProcedureState[] ProcedureStates { get; }
        #endregion //Properties
    }
}
