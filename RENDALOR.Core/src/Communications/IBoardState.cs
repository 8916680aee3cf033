using RENDALOR.Alerts;
using RENDALOR.Communications;
using RENDALOR.Objects;
using RENDALOR.Reflection.Attributes;

namespace RENDALOR.Communications
{
    /// <summary>
    /// WHAT: Defines a serialisable representation of a board.
    /// </summary>
    public interface IBoardState : IIdentifiable, INotificationSource, IState<Board>, ISocketState
    {
        #region Properties

        /// <summary>
        /// WHAT: The serialisable state of the children of the board.
        /// </summary>
        ISocketState[] ChildStates { get; }
        #endregion //Properties

    }
}
