// Stand-in for the product's sign-in and licence server (not the real one). It answers every
// request - sign-in, token refresh, licence check-out and check-in - with 401 Unauthorized, so
// no user signs in and no licence is ever granted.
using System;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace RENDALOR.Stubs.LicenseServer
{
    public sealed class LicenseServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();

        /// <summary>
        /// Listens on a free port of 127.0.0.1.
        /// </summary>
        public LicenseServer()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            Address = new Uri($"http://127.0.0.1:{port}/");
            _listener.Prefixes.Add(Address.ToString());
            _listener.Start();
            Task.Run(ServeAsync);
        }

        /// <summary>
        /// The server's address, ending in a slash.
        /// </summary>
        public Uri Address { get; }

        /// <summary>
        /// The method and path of each request refused so far, e.g. "POST /api/token".
        /// </summary>
        public ConcurrentQueue<string> Refused { get; } = new ConcurrentQueue<string>();

        private async Task ServeAsync()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await _listener.GetContextAsync().ConfigureAwait(false); }
                catch (Exception) { return; }

                Refused.Enqueue($"{context.Request.HttpMethod} {context.Request.Url.AbsolutePath}");
                var body = Encoding.UTF8.GetBytes("Refused.");
                context.Response.StatusCode = (int)HttpStatusCode.Unauthorized;
                context.Response.ContentType = "text/plain";
                context.Response.ContentLength64 = body.Length;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            if (_listener.IsListening) _listener.Stop();
            _listener.Close();
        }
    }
}
