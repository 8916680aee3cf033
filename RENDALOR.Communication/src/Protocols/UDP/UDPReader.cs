/*
 * Listens for UDP datagrams on a local endpoint and returns each as a ReadOnlySequence<byte>.
 * ConnectAsync binds a UdpClient to EndPoint, so here EndPoint is the local address and port to
 * receive on, and datagrams from any sender are accepted. LastReceivedEndPoint tells which sender
 * the latest one came from. Disconnect closes and clears the client, after which ReadAsync throws
 * until ConnectAsync runs again.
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
    public class UDPReader : UDPConnection, IFrameReader
    {
        private UdpClient _listener;
        /// <summary>
        /// Receive buffer size in bytes; zero or the default -1 keeps the socket's own size.
        /// </summary>
        private int _bufferSize;

        public UDPReader(IPAddress ip, int port, ILogger logger = null, int bufferSize = -1)
            : base(ip, port, logger)
        {
            _bufferSize = bufferSize;
        }

        /// <summary>
        /// Sender of the datagram last returned by ReadAsync; null before any read.
        /// </summary>
        public IPEndPoint LastReceivedEndPoint { get; protected set; }

        /// <summary>
        /// Null while disconnected, since it follows the current client.
        /// </summary>
        protected override Socket Socket => _listener?.Client;

        public override Task ConnectAsync()
        {
            Logger?.Log(ConnectingAlert);
            // Binding here means a second reader on the same local port fails to connect while
            // this one holds it.
            _listener = new UdpClient(EndPoint);

            if (_bufferSize > 0)
            {
                // Applied only for a positive size, for example 65536 bytes.
                _listener.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveBuffer, _bufferSize);
            }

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
            // Reached when ReadAsync runs before ConnectAsync or after Disconnect.
            if (_listener == null)
            {
                throw new ArgumentNullException("UDP Client", "UDP Reader is not connected.");
            }

            // Completes with one whole datagram; its array is wrapped without copying into a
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
