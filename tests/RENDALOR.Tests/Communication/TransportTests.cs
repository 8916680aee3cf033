using System;
using System.Buffers;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using RENDALOR.Communication.Framing;
using RENDALOR.Communication.Messaging;
using RENDALOR.Communication.Messaging.Pipelines.TCP;
using RENDALOR.Communication.Protocols.HTTP;
using RENDALOR.Communication.Protocols.NamedPipe;
using RENDALOR.Communication.Protocols.UDP;
using RENDALOR.Communication.Protocols.WebSockets;
using Xunit;

namespace RENDALOR.Tests.Communication
{
    public class TransportTests
    {
        private static readonly byte[] Body = Enumerable.Range(0, 2500).Select(i => (byte)(i % 251)).ToArray();

        private static int FreeTcpPort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private static async Task<T> Within<T>(Task<T> task)
        {
            Assert.Same(task, await Task.WhenAny(task, Task.Delay(10000)));
            return await task;
        }

        [Fact]
        public async Task UdpDatagramArrivesWholeThroughMessageQueue()
        {
            int port;
            using (var probe = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
                port = ((IPEndPoint)probe.Client.LocalEndPoint).Port;

            using var reader = new UDPReader(IPAddress.Loopback, port);
            using var writer = new UDPWriter(IPAddress.Loopback, port);
            await reader.ConnectAsync();
            await writer.ConnectAsync();
            using var queue = new PipelineMessageQueue(reader);
            queue.Start();

            await writer.WriteAsync(Body, default);

            Assert.Equal(Body, (await Within(queue.ReadAsync().AsTask())).ToArray());
        }

        [Fact]
        public async Task MessageQueueRestartedRightAfterStopKeepsDelivering()
        {
            var pipeline = new FramingTests.MemoryPipeline();
            using var queue = new PipelineMessageQueue(pipeline, new ByteSeparator(10));
            queue.Start();
            queue.Stop();
            queue.Start();

            await pipeline.FeedAsync(Encoding.ASCII.GetBytes("go\n"));

            Assert.Equal("go", Encoding.ASCII.GetString((await Within(queue.ReadAsync().AsTask())).ToArray()));
        }

        [Fact]
        public async Task NamedPipeFrameArrivesWholeAtServer()
        {
            var name = "rendalor-test-" + Guid.NewGuid().ToString("N");
            IFramingStrategy framing = new Prefixed32LittleEndian();
            // One-way ends: under Mono a pipe stream runs one async call at a time, so a duplex
            // pump's pending read would hold back its writes.
            using var server = new NamedPipeServerReader(name);
            using var client = new NamedPipeClientWriter(name);

            var accepting = server.ConnectAsync();
            await client.ConnectAsync();
            await accepting;
            using var queue = new PipelineMessageQueue(server, framing);
            queue.Start();

            await framing.WriteAsync(client, Body);

            Assert.Equal(Body, (await Within(queue.ReadAsync().AsTask())).ToArray());
        }

        [Fact]
        public async Task TcpClientExchangesFramesWithServer()
        {
            IFramingStrategy framing = new Prefixed32BigEndian();
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                using var client = new TCPClient(IPAddress.Loopback, ((IPEndPoint)listener.LocalEndpoint).Port);
                var accepting = listener.AcceptTcpClientAsync();
                await client.ConnectAsync();
                using var peer = await accepting;
                var stream = peer.GetStream();

                await framing.WriteAsync(client, Encoding.ASCII.GetBytes("play"));
                var received = new byte[8];
                for (int read = 0; read < 8;)
                    read += await stream.ReadAsync(received, read, 8 - read);
                Assert.Equal(new byte[] { 0, 0, 0, 4, (byte)'p', (byte)'l', (byte)'a', (byte)'y' }, received);

                // A reply longer than the socket's receive buffers, sent in two parts.
                var reply = Enumerable.Range(0, 50000).Select(i => (byte)i).ToArray();
                var prefix = new byte[] { 0, 0, 0xC3, 0x50 };
                await stream.WriteAsync(prefix.Concat(reply.Take(100)).ToArray(), 0, 104);
                var reading = framing.ReadAsync(client).AsTask();
                await stream.WriteAsync(reply, 100, reply.Length - 100);

                Assert.Equal(reply, (await Within(reading)).ToArray());
            }
            finally
            {
                listener.Stop();
            }
        }

        private static async Task<byte[]> ReadExactly(Stream stream, int count)
        {
            var bytes = new byte[count];
            for (int read = 0; read < count;)
                read += await stream.ReadAsync(bytes, read, count - read);
            return bytes;
        }

        /// <summary>
        /// A minimal web socket server end (the host's HttpListener under Mono has none): accepts
        /// one client, reads one message of any number of frames, echoes it, answers the close.
        /// </summary>
        private static async Task<byte[]> EchoOneWebSocketMessage(TcpListener listener)
        {
            using var peer = await listener.AcceptTcpClientAsync();
            var stream = peer.GetStream();
            var request = "";
            while (!request.EndsWith("\r\n\r\n"))
                request += (char)(await ReadExactly(stream, 1))[0];
            var key = Regex.Match(request, @"Sec-WebSocket-Key:\s*(\S+)", RegexOptions.IgnoreCase).Groups[1].Value;
            var accept = Convert.ToBase64String(SHA1.Create().ComputeHash(Encoding.ASCII.GetBytes(key + "258EAFA5-E914-47DA-95CA-C5AB0DC85B11")));
            var response = Encoding.ASCII.GetBytes($"HTTP/1.1 101 Switching Protocols\r\nUpgrade: websocket\r\nConnection: Upgrade\r\nSec-WebSocket-Accept: {accept}\r\n\r\n");
            await stream.WriteAsync(response, 0, response.Length);

            var message = new MemoryStream();
            bool final;
            do
            {
                var head = await ReadExactly(stream, 2);
                final = (head[0] & 0x80) != 0;
                int length = head[1] & 0x7F;
                if (length == 126)
                {
                    var extended = await ReadExactly(stream, 2);
                    length = extended[0] << 8 | extended[1];
                }
                var mask = await ReadExactly(stream, 4);
                var payload = await ReadExactly(stream, length);
                for (int i = 0; i < length; i++)
                    message.WriteByte((byte)(payload[i] ^ mask[i % 4]));
            }
            while (!final);

            var body = message.ToArray();
            var frame = new byte[] { 0x82, 126, (byte)(body.Length >> 8), (byte)body.Length }.Concat(body).ToArray();
            await stream.WriteAsync(frame, 0, frame.Length);
            await stream.ReadAsync(new byte[256], 0, 256);
            await stream.WriteAsync(new byte[] { 0x88, 0 }, 0, 2);
            return body;
        }

        [Fact]
        public async Task WebSocketMessageArrivesWholeBothWays()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                var serving = EchoOneWebSocketMessage(listener);
                var client = new WebSocketClient("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port);
                await client.ConnectAsync();

                // Longer than the client's 1024-byte chunks, so it goes out and comes back in parts.
                await client.WriteAsync(Body, default);
                var echoed = await Within(client.ReadAsync(default).AsTask());
                client.Dispose();

                Assert.Equal(Body, await Within(serving));
                Assert.Equal(Body, echoed.ToArray());
            }
            finally
            {
                listener.Stop();
            }
        }

        [Fact]
        public async Task WebSocketClientConnectsAgainAfterDisconnect()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                using var client = new WebSocketClient("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port);
                foreach (var text in new[] { "first", "second" })
                {
                    var serving = EchoOneWebSocketMessage(listener);
                    await client.ConnectAsync();
                    await client.WriteAsync(Encoding.ASCII.GetBytes(text), default);
                    Assert.Equal(text, Encoding.ASCII.GetString((await Within(client.ReadAsync(default).AsTask())).ToArray()));
                    client.Disconnect();
                    await Within(serving);
                }
            }
            finally
            {
                listener.Stop();
            }
        }

        [Fact]
        public async Task HttpRequestBodyArrivesWholeAndIsAnsweredThroughItsContext()
        {
            var prefix = $"http://127.0.0.1:{FreeTcpPort()}/";
            using var server = new HTTPServer(prefix);
            await server.ConnectAsync();

            var posting = Task.Run(() => new WebClient().UploadData(prefix, Body));
            var received = await Within(server.ReadAsync(default).AsTask());
            Assert.Equal(Body, received.ToArray());

            var response = server.GetContext(received).Response;
            var answer = Encoding.ASCII.GetBytes("ok");
            response.OutputStream.Write(answer, 0, answer.Length);
            response.Close();

            Assert.Equal("ok", Encoding.ASCII.GetString(await Within(posting)));
        }
    }
}
