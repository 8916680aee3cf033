using System.IO.Pipelines;
using System.Net;
using System.Threading.Tasks;
using RENDALOR.Alerts;
using RENDALOR.Communication.Pipelines;
using Pipelines.Sockets.Unofficial;

namespace RENDALOR.Communication.Messaging.Pipelines.TCP
{
    /// <summary>
    /// Duplex client over one TCP connection. Reader and Writer are null until ConnectAsync
    /// completes, and again after Disconnect.
    /// </summary>
    public class TCPClient : DuplexPipeline
    {
        private readonly IPEndPoint _endPoint;
        private SocketConnection _connection;

        public TCPClient(IPAddress ip, int port, ILogger logger = null)
            : base(logger)
        {
            _endPoint = new IPEndPoint(ip, port);
        }

        public override PipeReader Reader => _connection?.Input;

        public override PipeWriter Writer => _connection?.Output;

        public override bool IsConnected => _connection?.Socket?.Connected == true;

        public override async Task ConnectAsync()
        {
            await base.ConnectAsync();
            _connection = await SocketConnection.ConnectAsync(_endPoint);
            Logger?.Log(PipelineConnectedAlert);
        }

        public override void Disconnect()
        {
            base.Disconnect();
            _connection?.Dispose();
            _connection = null;
            Logger?.Log(PipelineDisconnectedAlert);
        }

        protected override Alert PipelineConnectingAlert => new
                                                            CommunicationAlert(
                                                                AlertLevel.Info,
                                                                $"Connecting TCP client {_endPoint}",
                                                                "Connecting via explicit connection method.");

        protected override Alert PipelineConnectedAlert => new
                                                           CommunicationAlert(
                                                               AlertLevel.Info,
                                                               $"Connected TCP client {_endPoint}",
                                                               "Connected via explicit connection method.");

        protected override Alert PipelineDisconnectingAlert => new
                                                               CommunicationAlert(
                                                                   AlertLevel.Info,
                                                                   $"Disconnecting TCP client {_endPoint}",
                                                                   "Disconnecting via explicit disconnection method.");

        protected override Alert PipelineDisconnectedAlert => new
                                                              CommunicationAlert(
                                                                  AlertLevel.Info,
                                                                  $"Disconnected TCP client {_endPoint}",
                                                                  "Disconnected via explicit disconnection method.");
    }
}
