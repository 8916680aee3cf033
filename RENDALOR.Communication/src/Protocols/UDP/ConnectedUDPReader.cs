/*
 * Receives UDP datagrams from one remote endpoint and hands each back as a ReadOnlySequence<byte>.
 * ConnectAsync creates an unbound UdpClient, optionally sizes its receive buffer, and connects it
 * to EndPoint, which makes that endpoint the client's default remote host and drops datagrams from
 * other addresses. ReadAsync returns one datagram per call and records its sender. Disconnect
 * closes and clears the client, so ReadAsync throws until the next ConnectAsync.
 */
using System;
using System.Buffers;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using RENDALOR.Alerts;

namespace RENDALOR.Communication.Protocols.UDP
{
    public class ConnectedUDPReader : UDPConnection, IFrameReader
    {
        private UdpClient _listener;
        /// <summary>
        /// Receive buffer size in bytes; zero or the default -1 leaves the socket's own size
        /// unchanged.
        /// </summary>
        private int _bufferSize;

        public ConnectedUDPReader(IPAddress ip, int port, ILogger logger = null, int bufferSize = -1)
            : base(ip, port, logger)
        {
            _bufferSize = bufferSize;
        }

        /// <summary>
        /// Sender of the most recent datagram returned by ReadAsync; null until the first read.
        /// </summary>
        public IPEndPoint LastReceivedEndPoint { get; protected set; }

        /// <summary>
        /// Follows the current client, so it is null while disconnected.
        /// </summary>
        protected override Socket Socket => _listener?.Client;

        public UdpClient Listener => _listener;

        public override Task ConnectAsync()
        {
            Logger?.Log(ConnectingAlert);
            // Each call creates a new client and replaces the field.
            _listener = new UdpClient();

            if (_bufferSize > 0)
            {
                // Applied only for a positive size; for example 65536 sets the socket's receive
                // buffer option to 65536 bytes.
                _listener.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveBuffer, _bufferSize);
            }

            _listener.Connect(EndPoint);

            Logger?.Log(ConnectedAlert);
            IsConnected = true;
            return Task.CompletedTask;
        }

        public override void Disconnect()
        {
            base.Disconnect();
            _listener?.Close();
            _listener = null;
            Logger?.Log(DisconnectedAlert);
            IsConnected = false;
        }

        public async ValueTask<ReadOnlySequence<byte>> ReadAsync(CancellationToken cancel)
        {
            // Calling before ConnectAsync or after Disconnect reaches this branch.
            if (_listener == null)
            {
                throw new ArgumentNullException("UDP Client", "UDP Reader is not connected.");
            }

            // Completes with one whole datagram; its array is wrapped, not copied, into a
            // single-segment sequence.
            UdpReceiveResult result = await _listener.ReceiveAsync();
            LastReceivedEndPoint = result.RemoteEndPoint;
            return new ReadOnlySequence<byte>(result.Buffer);
        }

        protected override Alert ConnectingAlert => new
                                                    CommunicationAlert(
                                                        AlertLevel.Info,
                                                        $"Connecting UDP reader {EndPoint}",
                                                        "Connecting via explicit connection method.");

        protected override Alert ConnectedAlert => new
                                                   CommunicationAlert(
                                                       AlertLevel.Info,
                                                       $"Connected UDP reader {EndPoint}",
                                                       "Connected via explicit connection method.");

        protected override Alert DisconnectingAlert => new
                                                       CommunicationAlert(
                                                           AlertLevel.Info,
                                                           $"Disconnecting UDP reader {EndPoint}",
                                                           "Disconnecting via explicit disconnection method.");

        protected override Alert DisconnectedAlert => new
                                                      CommunicationAlert(
                                                          AlertLevel.Info,
                                                          $"Disconnected UDP reader {EndPoint}",
                                                          "Disconnected via explicit disconnection method.");
    }
}
