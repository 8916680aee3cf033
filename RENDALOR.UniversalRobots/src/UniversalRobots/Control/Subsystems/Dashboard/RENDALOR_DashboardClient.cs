using RENDALOR.Communication.Framing;
using RENDALOR.Communication.Messaging.Pipelines.TCP;
using RENDALOR.Communication.Messaging.Serializers;
using System;
using System.Buffers;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace RENDALOR.UniversalRobots.Control.Subsystems.Dashboard
{
    internal class RENDALOR_DashboardClient : IDisposable
    {
        private readonly TCPClient _tcpClient;
        private bool _isConnected;

        public RENDALOR_DashboardClient(IPAddress ipAddress)
        {
            // Port 29999 is fixed; every command uses this one connection.
            _tcpClient = new TCPClient(ipAddress, 29999);
        }

        public async Task Load(string programPath)
        {
            await WriteAndIgnoreResponse($"load {programPath}");
        }

        public async Task Play()
        {
            await WriteAndIgnoreResponse("play");
        }

        public async Task Stop()
        {
            await WriteAndIgnoreResponse("stop");
        }

        public async Task Shutdown()
        {
            await WriteAndIgnoreResponse("shutdown");
        }
        private async Task WriteAndIgnoreResponse(string value)
        {
            // The connection opens lazily on the first command, and the flag is set only after a
            // full write and read succeed, so a failed first command retries the connect next
            // time.
            if (!_isConnected) await _tcpClient.ConnectAsync();
            await _framingStrategy.WriteAsync(_tcpClient, _serializer.Serialize(value));
            // Each reply is read and discarded so replies stay matched to their commands on the
            // shared stream.
            await _framingStrategy.ReadAsync(_tcpClient);
            _isConnected = true;
        }

        public void Dispose()
        {
            _tcpClient.Dispose();
        }

        /// <summary>
        /// Messages are framed by byte 10, a line feed, so each command is one line.
        /// </summary>
        private readonly IFramingStrategy _framingStrategy = new ByteSeparator(separator: 10);
        private readonly ISerializer _serializer = new ASCIISerializer();

        private class ASCIISerializer : ISerializer
        {
            public TItem Deserialize<TItem>(in ReadOnlySequence<byte> bytes)
            {
                return (TItem)Convert.ChangeType(value: Encoding.ASCII.GetString(bytes.ToArray()), conversionType: typeof(TItem));
            }

            public ReadOnlyMemory<byte> Serialize(object value)
            {
                // Only strings are accepted; any other value throws on the cast.
                return Encoding.ASCII.GetBytes((string)value);
            }
        }
    }
}
