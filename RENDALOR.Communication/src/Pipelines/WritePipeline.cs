/*
 * Acts as the base for write-only pipelines: a derived class supplies the PipeWriter, and
 * WriteAsync writes the bytes and then flushes. The alert properties describe each connection
 * stage for logging.
 */
using System;
using System.Buffers;
using System.IO.Pipelines;
using System.Threading;
using System.Threading.Tasks;

using RENDALOR.Alerts;

#nullable enable
namespace RENDALOR.Communication.Pipelines
{
    public abstract class WritePipeline : Pipeline, IWritePipeline
    {

        /// <summary>
        /// The Created, Connecting and Disconnecting alerts are built once per instance, while the
        /// Connected and Disconnected alerts at the bottom are built anew on each access.
        /// </summary>
        protected override Alert PipelineCreatedAlert { get; } = new CommunicationAlert
        (
            AlertLevel.Info,
            "Created write pipeline",
            "Created by construction."
        );

        protected override Alert PipelineConnectingAlert { get; } = new CommunicationAlert
        (
            AlertLevel.Info,
            "Connecting write pipeline",
            "Connecting via explicit connection method."
        );

        protected override Alert PipelineDisconnectingAlert { get; } = new CommunicationAlert
        (
            AlertLevel.Info,
            "Disconnecting write pipeline",
            "Disconnecting via explicit disconnection method."
        );

        public abstract PipeWriter Writer { get; }

        public WritePipeline(ILogger? logger = null) : base(logger)
        {
        }

        public async Task WriteAsync(ReadOnlyMemory<byte> bytes, CancellationToken cancel)
        {
            await WriteAsync(Writer, bytes, cancel);
        }

        /// <summary>
        /// DuplexPipeline shares this helper. Every call ends with its own flush, so the bytes are
        /// handed on before the task completes, and many small writes cost one flush each.
        /// </summary>
        internal static async Task WriteAsync(PipeWriter writer, ReadOnlyMemory<byte> bytes, CancellationToken cancel)
        {
            if (writer is null)
            {
                throw new ArgumentNullException("No writer defined");
            }

            await writer.WriteAsync(bytes, cancel);
            await writer.FlushAsync(cancel);
        }

        protected override Alert PipelineConnectedAlert => new CommunicationAlert
        (
            AlertLevel.Info,
            "Connected write pipeline",
            "Connected via explicit connection method."
        );

        protected override Alert PipelineDisconnectedAlert => new CommunicationAlert
        (
            AlertLevel.Info,
            "Disconnected write pipeline",
            "Disconnected via explicit disconnection method."
        );
    }
}
