/*
 * Abstract base for UDP connections that stores the target endpoint, built from an address and
 * port, and an optional logger. Its connect and disconnect methods only log alerts and leave
 * socket work and the IsConnected state to derived classes. Disposing routes through Disconnect at
 * most once.
 */
using RENDALOR.Alerts;
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace RENDALOR.Communication.Protocols.UDP
{
    public abstract class UDPConnection : IConnection, IDisposable
    {
        protected readonly IPEndPoint EndPoint;
        protected ILogger Logger;
        private bool disposedValue;

        /// <summary>
        /// The logger may be null, since every log call goes through ?. and logging is optional;
        /// IPEndPoint throws if the port lies outside 0 to 65535.
        /// </summary>
        public UDPConnection(IPAddress ip, int port, ILogger logger = null)
        {
            this.Logger = logger;
            this.EndPoint = new IPEndPoint(ip, port);
        }

        public virtual bool IsConnected { get; protected set; }
        protected virtual Socket Socket { get; set; }

        public virtual Task ConnectAsync()
        {
            this.Logger?.Log(this.ConnectingAlert);

            return Task.CompletedTask;
        }
        public virtual void Disconnect()
        {
            this.Logger?.Log(this.DisconnectingAlert);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The disposedValue flag makes repeated Dispose calls no-ops, so Disconnect runs only
            // on the first one.
            if (!disposedValue)
            {
                // Disconnect runs only for explicit disposal (disposing true), so a derived
                // override that passes false skips the disconnect alert and any overridden
                // Disconnect work.
                if (disposing)
                    this.Disconnect();

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        //logger alerts
        protected virtual Alert ConnectingAlert => new CommunicationAlert(AlertLevel.Info, $"Connecting UDP {this.EndPoint}", $"Connecting via explicit connection method.");
        protected virtual Alert ConnectedAlert => new CommunicationAlert(AlertLevel.Info, $"Connected UDP {this.EndPoint}", "Connected via explicit connection method.");
        protected virtual Alert DisconnectingAlert => new CommunicationAlert(AlertLevel.Info, $"Disconnecting UDP {this.EndPoint}", "Disconnecting via explicit disconnection method.");
        protected virtual Alert DisconnectedAlert => new CommunicationAlert(AlertLevel.Info, $"Disconnected UDP {this.EndPoint}", "Disconnected via explicit disconnection method.");
    }
}
