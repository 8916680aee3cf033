/*
 * Sends each buffer as one UDP datagram to EndPoint over a socket with broadcast enabled, with no
 * connection handshake. ConnectAsync creates the socket and Disconnect closes and clears it, so
 * WriteAsync must run between the two.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using RENDALOR.Alerts;

namespace RENDALOR.Communication.Protocols.UDP
{
    public class UDPWriter : UDPConnection, IWriter
    {
        public UDPWriter(IPAddress ip, int port, ILogger logger = null)
            : base(ip, port, logger) { }

        public override async Task ConnectAsync()
        {
            await base.ConnectAsync();
            // EnableBroadcast lets EndPoint be a broadcast address; the socket is neither bound
            // nor connected here.
            Socket = new Socket(SocketType.Dgram, ProtocolType.Udp)
                     {
                         EnableBroadcast = true
                     };
            IsConnected = true;
            Logger?.Log(ConnectedAlert);
        }

        public override void Disconnect()
        {
            base.Disconnect();
            if ((Socket?.IsBound).GetValueOrDefault())
            {
                Socket?.Close();
            }

            // Cleared so WriteAsync cannot use a closed socket.
            Socket = null;
            Logger?.Log(DisconnectedAlert);
            IsConnected = false;
        }

        public async Task WriteAsync(ReadOnlyMemory<byte> bytes, CancellationToken cancel)
        {
            // ToArray copies the bytes into a new array on every call because SendToAsync takes an
            // ArraySegment here.
            await Socket.SendToAsync(new ArraySegment<byte>(bytes.ToArray()), SocketFlags.None, EndPoint);
        }

        protected override Alert ConnectedAlert => new
                                                   CommunicationAlert(
                                                       AlertLevel.Info,
                                                       $"Connected UDP {EndPoint}",
                                                       "No connection necessary.");
    }
}
