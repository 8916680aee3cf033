/*
 * Wraps a two-way (InOut) named pipe client stream in an IDuplexPipe so callers can read and write
 * through PipeReader and PipeWriter. ConnectAsync runs the base step, connects the stream unless
 * it is already connected, then builds the duplex pipe with StreamConnection.GetDuplex, so Reader
 * and Writer stay null until then. Disconnect closes and disposes the stream, completes both pipe
 * ends and clears the pipe, which makes Reader and Writer null again. The server and name fields
 * only feed the text of the alerts.
 */
using System.IO.Pipelines;
using System.IO.Pipes;
using System.Threading.Tasks;
using RENDALOR.Alerts;
using RENDALOR.Communication.Pipelines;
using Pipelines.Sockets.Unofficial;

using PipeOptions = System.IO.Pipes.PipeOptions;

namespace RENDALOR.Communication.Protocols.NamedPipe
{
    public class NamedPipeClient : DuplexPipeline
    {
        private readonly NamedPipeClientStream _namedPipe;
        /// <summary>
        /// Server and pipe name, kept only for alert text; both are empty when the stream
        /// constructor is used directly.
        /// </summary>
        private readonly string _server;
        private readonly string _name;
        private IDuplexPipe _pipe;


        /// <summary>
        /// The stream constructor runs first and sets both labels to empty, then this body
        /// overwrites them; for example name "data" with the default server "." gives alerts ending
        /// in "./data".
        /// </summary>
        public NamedPipeClient(string name, string server = ".", PipeOptions options = PipeOptions.None, ILogger logger = null)
            : this(new NamedPipeClientStream(server, name, PipeDirection.InOut, options), logger)
        {
            _server = server;
            _name   = name;
        }

        /// <summary>
        /// Takes ownership of the given stream, since Disconnect closes and disposes it. The stream
        /// may already be connected, in which case ConnectAsync skips the connect step.
        /// </summary>
        public NamedPipeClient(NamedPipeClientStream pipeClientStream, ILogger logger = null)
            : base(logger)
        {
            _namedPipe = pipeClientStream;
            _server    = string.Empty;
            _name      = string.Empty;
        }

        public NamedPipeClientStream Stream => _namedPipe;

        public override PipeReader Reader => _pipe?.Input;

        public override PipeWriter Writer => _pipe?.Output;

        /// <summary>
        /// Reports the stream's state, not whether the pipe exists, so a stream passed in already
        /// connected reads as connected while Reader and Writer are still null until ConnectAsync
        /// runs.
        /// </summary>
        public override bool IsConnected => Stream.IsConnected;

        public override async Task ConnectAsync()
        {
            await base.ConnectAsync();
            if (!_namedPipe.IsConnected)
            {
                await _namedPipe.ConnectAsync();
            }

            // Each call builds a new duplex pipe over the same stream and replaces the field.
            _pipe = StreamConnection.GetDuplex(_namedPipe);
            Logger?.Log(PipelineConnectedAlert);
        }

        public override void Disconnect()
        {
            base.Disconnect();
            // The readonly stream is disposed here, so the same instance cannot be connected
            // again; reconnecting needs a new client object.
            _namedPipe?.Close();
            _namedPipe?.Dispose();
            _pipe?.Output?.Complete();
            _pipe?.Input?.Complete();
            _pipe = null;
            Logger?.Log(PipelineDisconnectedAlert);
        }

        protected override Alert PipelineConnectingAlert => new
                                                            CommunicationAlert(
                                                                AlertLevel.Info,
                                                                $"Connecting named pipe client reader and writer {_server}/{_name}",
                                                                "Connecting via explicit connection method.");

        protected override Alert PipelineConnectedAlert => new
                                                           CommunicationAlert(
                                                               AlertLevel.Info,
                                                               $"Connected named pipe client reader and writer {_server}/{_name}",
                                                               "Connected via explicit connection method.");

        protected override Alert PipelineDisconnectingAlert => new
                                                               CommunicationAlert(
                                                                   AlertLevel.Info,
                                                                   $"Disconnecting named pipe client reader and writer {_server}/{_name}",
                                                                   "Disconnecting via explicit disconnection method.");

        protected override Alert PipelineDisconnectedAlert => new
                                                              CommunicationAlert(
                                                                  AlertLevel.Info,
                                                                  $"Disconnected named pipe client reader and writer {_server}/{_name}",
                                                                  "Disconnected via explicit disconnection method.");
    }
}
