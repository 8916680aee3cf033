/*
 * Carries the result of a server call as a status code, a typed payload and optional response
 * headers.
 */
using System.Net;
using System.Net.Http.Headers;

namespace RENDALOR.Web
{
    public class ServerResponse<T> : IServerResponse
    {
        public ServerResponse()
        {

        }

        public ServerResponse(HttpStatusCode status, T payload, HttpResponseHeaders headers = null)
        {
            Status = status;
            Payload = payload;
            Headers = headers;
        }

        public HttpStatusCode Status { get; internal set; }
        public T Payload { get; internal set; }
        /// <summary>
        /// Explicit interface member, so callers holding only IServerResponse can read the payload
        /// without knowing T.
        /// </summary>
        object IServerResponse.Payload => Payload;
        public HttpResponseHeaders Headers { get; internal set; }
    }
}
