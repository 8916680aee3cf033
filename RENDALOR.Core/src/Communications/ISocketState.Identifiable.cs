using RENDALOR.Alerts;
using RENDALOR.Objects;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Runtime;

namespace RENDALOR.Communications
{
    /// <summary>
    /// WHAT: Represents a serialisable version of the socket, for network transmission.
    /// </summary>
    public partial interface ISocketState : IIdentifiable, INotificationSource, IState<ISocket>
    {
    }
}
