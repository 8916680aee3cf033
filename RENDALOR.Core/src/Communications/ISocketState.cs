/*
 * Exposes a socket state's value untyped, for callers that handle any socket.
 */
using RENDALOR.Objects;

namespace RENDALOR.Communications
{
    public partial interface ISocketState : IState<ISocket>
	{
        object Value { get; }
	}
}
