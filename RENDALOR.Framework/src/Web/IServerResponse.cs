/*
 * A server reply made of an HTTP status code and an untyped payload.
 */
using System.Net;

namespace RENDALOR.Web
{
    public interface IServerResponse
    {
        HttpStatusCode Status { get; }

        object Payload { get; }
    }
}
