using RENDALOR.Alerts;
using RENDALOR.Objects;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Runtime;

namespace RENDALOR.Communications
{
    /// <summary>
    /// WHAT: Represents a serialisable version of the socket, for network transmission.
    /// </summary>
    public interface ISocketState : IIdentifiable, INotificationSource, IState<ISocket>
    {
        #region Properties

        /// <summary>
        /// WHAT: The value of the vertex state.
        /// </summary>
        object Value { get; }
        #endregion //Properties
    }
}
