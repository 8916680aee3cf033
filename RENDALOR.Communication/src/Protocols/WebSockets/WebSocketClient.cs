/*
 * Wraps a ClientWebSocket as a connection that reads and writes whole messages. ConnectAsync
 * replaces a socket that has already ended with a fresh one carrying the same credentials, then
 * connects only if the socket is neither open nor connecting. ReadAsync gathers 1024-byte receives
 * into one sequence until the message ends, and WriteAsync splits a payload into 1024-byte
 * fragments of a single message. Connect, close and every send share the Cancel token source,
 * which Disconnect cancels and ConnectAsync renews; Dispose disconnects once and then disposes the
 * socket.
 */
using RENDALOR.Alerts;
using System;
using System.Buffers;
using System.IO;
using System.Net;
using System.Net.WebSockets;
using System.Threading;
using System.Threading.Tasks;

namespace RENDALOR.Communication.Protocols.WebSockets
{
    public class WebSocketClient : IConnection, IDisposable, IFrameReader, IReader, IWriter
    {
        private ClientWebSocket _websocket;
        private readonly ICredentials _credentials;
        private readonly Uri _uri;
        private const int ReceiveChunkSize = 1024;
        private const int SendChunkSize = 1024;
        private bool disposedValue;

        protected ILogger Logger;
        /// <summary>
        /// Disconnect cancels this source and ConnectAsync replaces it, so sends issued after a
        /// disconnect see a cancelled token until the next connect.
        /// </summary>
        protected CancellationTokenSource Cancel = new CancellationTokenSource();
        public virtual WebSocketMessageType MessageType { get; set; } = WebSocketMessageType.Binary;

        public WebSocketClient(string uri, ICredentials credentials = null)
        {
            _uri = new Uri(uri);
            _credentials = credentials;
            _websocket = new ClientWebSocket();
            if (credentials != null)
            {
                _websocket.Options.Credentials = credentials;
            }
        }
        public WebSocketClient(string ip, int port = 80, bool useSSL = false, string path = "", ICredentials credentials = null) : this(string.Format("{0}://{1}:{2}/{3}", GetUrlPrefix(useSSL), ip, port, path.Trim('/')).TrimEnd('/'), credentials)
        {
        }

        public virtual bool IsConnected => _websocket.State == WebSocketState.Open;
        protected virtual WebSocket Socket => _websocket;

        public async Task ConnectAsync()
        {
            Logger?.Log(ConnectingAlert);

            // A fresh source is needed because a token cancelled by an earlier Disconnect would
            // abort this connect at once.
            Cancel = new CancellationTokenSource();
            // A socket that has connected once cannot connect again, so once it is closing,
            // closed or aborted a new one takes its place.
            if (_websocket.State != WebSocketState.None && IsWebSocketDisconnected(_websocket))
            {
                _websocket.Dispose();
                _websocket = new ClientWebSocket();
                if (_credentials != null)
                {
                    _websocket.Options.Credentials = _credentials;
                }
            }
            // An Open or Connecting socket is left alone, so calling ConnectAsync twice does not
            // start a second handshake; ConnectedAlert is logged either way.
            if (IsWebSocketDisconnected(_websocket))
            {
                await _websocket.ConnectAsync(_uri, Cancel.Token).ConfigureAwait(false);
            }

            Logger?.Log(ConnectedAlert);
        }
        public void Disconnect()
        {
            Logger?.Log(DisconnectingAlert);

            // Close is attempted only when the socket is Open, and the call blocks until the close
            // handshake finishes; the token is cancelled only afterwards so the close itself is
            // not aborted.
            if (_websocket != null && IsWebSocketConnected(_websocket))
                _websocket.CloseAsync(WebSocketCloseStatus.NormalClosure, "Disconnected.", Cancel.Token).ConfigureAwait(false).GetAwaiter().GetResult();
            Cancel.Cancel();

            Logger?.Log(DisconnectedAlert);
        }

        //IReader
        public async ValueTask<ReadOnlySequence<byte>> ReadAsync(CancellationToken cancel)
        {
            if (!IsWebSocketConnected(_websocket))
            {
                throw new ArgumentInvalidAlert("WebSocket is not connected.", "WebSocket Client");
            }

            // The seed result has EndOfMessage false so the loop body runs at least once.
            WebSocketReceiveResult receiveResult = new WebSocketReceiveResult(0, WebSocketMessageType.Close, false);
            MemoryStream compoundBuffer = new MemoryStream();
            while (!receiveResult.EndOfMessage)
            {
                // Each receive fills a new 1024-byte buffer, and only receiveResult.Count bytes of
                // it are appended, since a receive may return fewer bytes than the buffer holds.
                byte[] messageBuffer = new byte[ReceiveChunkSize];
                receiveResult = await _websocket.ReceiveAsync(new ArraySegment<byte>(messageBuffer), cancel).ConfigureAwait(false);
                compoundBuffer.Write(messageBuffer, 0, receiveResult.Count);
            }
            return new ReadOnlySequence<byte>(compoundBuffer.ToArray());
        }

        //IWriter
        public async Task WriteAsync(ReadOnlyMemory<byte> bytes, CancellationToken cancel)
        {
            // For 2500 bytes, Ceiling(2.44) gives 3 fragments of 1024, 1024 and 452 bytes; an
            // empty payload gives 0 and is sent as one empty message.
            int messageCount = (int)Math.Ceiling(bytes.Length / (double)SendChunkSize);
            if (messageCount <= 1)
            {
                //single message - no need to divide buffer
                await _websocket.SendAsync(new ArraySegment<byte>(bytes.ToArray()), this.MessageType, true, Cancel.Token).ConfigureAwait(false);
            }
            else
            {
                //buffer is too large to send in a single message - break into chunks and send in multiple messages
                for (int fragmentIndex = 0; fragmentIndex < messageCount; fragmentIndex++)
                {
                    int bufferOffset = (SendChunkSize * fragmentIndex);
                    bool isFinalFragment = (fragmentIndex == messageCount - 1);
                    // Only the last fragment takes the remainder and sets endOfMessage true, so
                    // the receiver sees one message.
                    int count = isFinalFragment ? bytes.Length - bufferOffset : SendChunkSize;
                    await _websocket.SendAsync(new ArraySegment<byte>(bytes.Slice(bufferOffset, count).ToArray()), this.MessageType, isFinalFragment, Cancel.Token).ConfigureAwait(false);
                }
            }
        }

        //socket state checks
        private static bool IsWebSocketConnected(WebSocket socket) => socket.State == WebSocketState.Open;
        /// <summary>
        /// Connecting counts as not disconnected, which stops ConnectAsync from replacing or
        /// reconnecting a socket mid-handshake.
        /// </summary>
        private static bool IsWebSocketDisconnected(WebSocket socket) => !(socket.State == WebSocketState.Open || socket.State == WebSocketState.Connecting);
        private static string GetUrlPrefix(bool useSSL) => useSSL ? "wss" : "ws";

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    this.Disconnect();
                    // The socket is disposed only after Disconnect has tried to close it.
                    _websocket?.Dispose();
                }
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        //logger alerts
        protected virtual Alert ConnectingAlert => new CommunicationAlert(AlertLevel.Info, "Connecting WebSocket client " + _uri.AbsoluteUri, "Connecting via explicit connection method.");
        protected virtual Alert ConnectedAlert => new CommunicationAlert(AlertLevel.Info, "Connected WebSocket client " + _uri.AbsoluteUri, "Connected via explicit connection method.");
        protected virtual Alert DisconnectingAlert => new CommunicationAlert(AlertLevel.Info, "Disconnecting WebSocket client " + _uri.AbsoluteUri, "Disconnecting via explicit disconnection method.");
        protected virtual Alert DisconnectedAlert => new CommunicationAlert(AlertLevel.Info, "Disconnected WebSocket client " + _uri.AbsoluteUri, "Disconnected via explicit disconnection method.");
    }
}
