/*
 * Provides three server ends of a named pipe: one duplex, one read-only and one write-only, each
 * wrapping a NamedPipeServerStream. ConnectAsync waits for a client if needed and then wraps the
 * stream in pipe readers or writers through StreamConnection. Disconnect closes and disposes the
 * stream, completes the pipes and clears them, so Reader and Writer are null before ConnectAsync
 * and after Disconnect. IsConnected follows the stream, not the pipes.
 */
using System.IO.Pipelines;
using System.IO.Pipes;
using System.Threading.Tasks;

using RENDALOR.Alerts;
using RENDALOR.Communication.Pipelines;
using Pipelines.Sockets.Unofficial;

using NamedPipeStream = System.IO.Pipes.NamedPipeServerStream;

#nullable enable
namespace RENDALOR.Communication.Protocols.NamedPipe
{
    public class NamedPipeServer : DuplexPipeline
    {
        /// <summary>
        /// The stream cannot be replaced, so once Disconnect disposes it this instance has no
        /// stream left to connect with again.
        /// </summary>
        private readonly NamedPipeStream _namedPipe;
        /// <summary>
        /// Empty when the stream is passed in directly, and the alert titles then end without a
        /// name.
        /// </summary>
        private readonly string _name;
        /// <summary>
        /// Null until ConnectAsync sets it and again after Disconnect clears it.
        /// </summary>
        private IDuplexPipe? _pipe;

        /// <summary>
        /// Creates an InOut server stream allowing the given number of server instances under that
        /// name. The chained constructor sets _name to empty first, then this body overwrites it
        /// with the name.
        /// </summary>
        public NamedPipeServer(string name, int instances = 1, ILogger? logger = null) :this(new NamedPipeStream(name, PipeDirection.InOut, instances), logger)
        {
            _name = name;
        }

        /// <summary>
        /// A stream supplied here is still closed and disposed by Disconnect.
        /// </summary>
        public NamedPipeServer(NamedPipeStream namedPipe, ILogger? logger = null) : base(logger)
        {
            _namedPipe = namedPipe;
            _name = string.Empty;
        }

        public NamedPipeStream Stream => _namedPipe;
        /// <summary>
        /// Null when not connected despite the operator; ReadPipeline.ReadAsync then throws
        /// ArgumentNullException.
        /// </summary>
        public override PipeReader Reader => _pipe?.Input!;
        public override PipeWriter Writer => _pipe?.Output!;
        /// <summary>
        /// A stream passed in already connected makes this true while Reader and Writer are still
        /// null until ConnectAsync runs.
        /// </summary>
        public override bool IsConnected => Stream.IsConnected;

        public override async Task ConnectAsync()
        {
            await base.ConnectAsync();

            // WaitForConnectionAsync throws InvalidOperationException on a stream that is already
            // connected, so the wait is skipped in that case.
            if (!_namedPipe.IsConnected)
            {
                // No token or timeout is given, so this waits until a client connects.
                await _namedPipe.WaitForConnectionAsync();
            }

            // StreamConnection wraps the stream in a pipe reader and writer that move data to and
            // from it.
            _pipe = StreamConnection.GetDuplex(_namedPipe);

            Logger?.Log(PipelineConnectedAlert);
        }

        public override void Disconnect()
        {
            base.Disconnect();

            _namedPipe?.Close();
            _namedPipe?.Dispose();

            // If ConnectAsync never ran, _pipe is null and these calls do nothing, while the
            // stream above is still closed and disposed.
            _pipe?.Output?.Complete();
            _pipe?.Input?.Complete();
            // Once this is cleared, later reads and writes fail the null checks rather than using
            // completed pipes.
            _pipe = null;

            Logger?.Log(PipelineDisconnectedAlert);
        }

        /// <summary>
        /// Built on each access, so the text uses the current _name.
        /// </summary>
        protected override Alert PipelineConnectingAlert => new CommunicationAlert
        (
            AlertLevel.Info,
            $"Connecting named pipe server reader and writer {_name}",
            "Connecting via explicit connection method."
        );

        protected override Alert PipelineConnectedAlert => new CommunicationAlert
        (
            AlertLevel.Info,
            $"Connected named pipe server reader and writer {_name}",
            "Connected via explicit connection method."
        );

        protected override Alert PipelineDisconnectingAlert => new CommunicationAlert
        (
            AlertLevel.Info,
            $"Disconnecting named pipe server reader and writer {_name}",
            "Disconnecting via explicit disconnection method."
        );

        protected override Alert PipelineDisconnectedAlert => new CommunicationAlert
        (
            AlertLevel.Info,
            $"Disconnected named pipe server reader and writer {_name}",
            "Disconnected via explicit disconnection method."
        );

    }

    /// <summary>
    /// Follows the same connect and disconnect sequence as NamedPipeServer, but opens the stream
    /// for inbound data only and exposes just a PipeReader.
    /// </summary>
    public class NamedPipeServerReader : ReadPipeline
    {
        private readonly NamedPipeStream _namedPipe;
        private readonly string _name;
        private PipeReader? _reader;

        /// <summary>
        /// PipeDirection.In means data flows only from the client to this server.
        /// </summary>
        public NamedPipeServerReader(string name, int instances = 1, ILogger? logger = null) : this(new NamedPipeStream(name, PipeDirection.In, instances), logger)
        {
            _name = name;
        }

        public NamedPipeServerReader(NamedPipeStream namedPipe, ILogger? logger = null) : base(logger)
        {
            _namedPipe = namedPipe;
            _name = string.Empty;
        }

        public NamedPipeStream Stream => _namedPipe;
        /// <summary>
        /// Null before ConnectAsync and after Disconnect; ReadPipeline.ReadAsync then throws
        /// ArgumentNullException.
        /// </summary>
        public override PipeReader Reader => _reader!;
        public override bool IsConnected => Stream.IsConnected;

        public override async Task ConnectAsync()
        {
            await base.ConnectAsync();

            if (!_namedPipe.IsConnected)
            {
                await _namedPipe.WaitForConnectionAsync();
            }

            _reader = StreamConnection.GetReader(_namedPipe);

            Logger?.Log(PipelineConnectedAlert);
        }

        public override void Disconnect()
        {
            base.Disconnect();

            _namedPipe?.Close();
            _namedPipe?.Dispose();

            // Completing the reader tells the pipe that nothing more will be read from it.
            _reader?.Complete();
            _reader = null;

            Logger?.Log(PipelineDisconnectedAlert);
        }

        protected override Alert PipelineConnectingAlert => new CommunicationAlert
        (
            AlertLevel.Info,
            $"Connecting named pipe server reader {_name}",
            "Connecting via explicit connection method."
        );

        protected override Alert PipelineConnectedAlert => new CommunicationAlert
        (
            AlertLevel.Info,
            $"Connected named pipe server reader {_name}",
            "Connected via explicit connection method."
        );

        protected override Alert PipelineDisconnectingAlert => new CommunicationAlert
        (
            AlertLevel.Info,
            $"Disconnecting named pipe server reader {_name}",
            "Disconnecting via explicit disconnection method."
        );

        protected override Alert PipelineDisconnectedAlert => new CommunicationAlert
        (
            AlertLevel.Info,
            $"Disconnected named pipe server reader {_name}",
            "Disconnected via explicit disconnection method."
        );
    }

    /// <summary>
    /// Mirrors NamedPipeServerReader for outbound data: the stream is opened with PipeDirection.Out
    /// and only a PipeWriter is exposed.
    /// </summary>
    public class NamedPipeServerWriter : WritePipeline
    {
        private readonly NamedPipeStream _namedPipe;
        private readonly string _name;
        private PipeWriter? _writer;

        public NamedPipeServerWriter(string name, int instances = 1, ILogger? logger = null) : this(new NamedPipeStream(name, PipeDirection.Out, instances), logger)
        {
            _name = name;
        }

        public NamedPipeServerWriter(NamedPipeStream namedPipe, ILogger? logger = null) : base(logger)
        {
            _namedPipe = namedPipe;
            _name = string.Empty;
        }

        public NamedPipeStream Stream => _namedPipe;
        /// <summary>
        /// Null before ConnectAsync and after Disconnect; WritePipeline.WriteAsync then throws
        /// ArgumentNullException.
        /// </summary>
        public override PipeWriter Writer => _writer!;
        public override bool IsConnected => Stream.IsConnected;

        public override async Task ConnectAsync()
        {
            await base.ConnectAsync();

            if (!_namedPipe.IsConnected)
            {
                await _namedPipe.WaitForConnectionAsync();
            }
            
            _writer = StreamConnection.GetWriter(_namedPipe);

            Logger?.Log(PipelineConnectedAlert);
        }

        public override void Disconnect()
        {
            base.Disconnect();

            _namedPipe?.Close();
            _namedPipe?.Dispose();

            // Completing the writer signals that no more data will be written.
            _writer?.Complete();
            _writer = null;

            Logger?.Log(PipelineDisconnectedAlert);
        }

        protected override Alert PipelineConnectingAlert => new CommunicationAlert
        (
            AlertLevel.Info,
            $"Connecting named pipe server writer {_name}",
            "Connecting via explicit connection method."
        );

        protected override Alert PipelineConnectedAlert => new CommunicationAlert
        (
            AlertLevel.Info,
            $"Connected named pipe server writer {_name}",
            "Connected via explicit connection method."
        );

        protected override Alert PipelineDisconnectingAlert => new CommunicationAlert
        (
            AlertLevel.Info,
            $"Disconnecting named pipe server writer {_name}",
            "Disconnecting via explicit disconnection method."
        );

        protected override Alert PipelineDisconnectedAlert => new CommunicationAlert
        (
            AlertLevel.Info,
            $"Disconnected named pipe server writer {_name}",
            "Disconnected via explicit disconnection method."
        );
    }
}
