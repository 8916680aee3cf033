/*
 * Acts as the base for read-only pipelines: a derived class supplies the PipeReader, and ReadAsync
 * returns whatever buffer the reader currently holds. The alert properties describe each
 * connection stage for logging.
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
    public abstract class ReadPipeline : Pipeline, IReadPipeline
    {

        /// <summary>
        /// The Created, Connecting and Disconnecting alerts are built once per instance, while the
        /// Connected and Disconnected alerts at the bottom are built anew on each access.
        /// </summary>
        protected override Alert PipelineCreatedAlert { get; } = new CommunicationAlert
        (
            AlertLevel.Info,
            "Created read pipeline",
            "Created by construction."
        );

        protected override Alert PipelineConnectingAlert { get; } = new CommunicationAlert
        (
            AlertLevel.Info,
            "Connecting read pipeline",
            "Connecting via explicit connection method."
        );

        protected override Alert PipelineDisconnectingAlert { get; } = new CommunicationAlert
        (
            AlertLevel.Info,
            "Disconnecting read pipeline",
            "Disconnecting via explicit disconnection method."
        );

        public abstract PipeReader Reader { get; }

        public ReadPipeline(ILogger? logger = null) : base(logger)
        {
        }

        public async ValueTask<ReadOnlySequence<byte>> ReadAsync(CancellationToken cancel)
        {
            return await ReadAsync(Reader, cancel);
        }

        /// <summary>
        /// DuplexPipeline shares this helper. The buffer is returned without AdvanceTo, so the
        /// caller must advance the reader before reading again, and the sequence points into pipe
        /// memory rather than a copy.
        /// </summary>
        internal static async ValueTask<ReadOnlySequence<byte>> ReadAsync(PipeReader reader, CancellationToken cancel)
        {
            if (reader is null)
            {
                throw new ArgumentNullException("No reader defined");
            }

            // IsCanceled and IsCompleted are not checked here, so an empty buffer can come back
            // once the writing side has completed.
            ReadResult read = await reader.ReadAsync(cancel);

            return read.Buffer;
        }

        protected override Alert PipelineConnectedAlert => new CommunicationAlert
        (
            AlertLevel.Info,
            "Connected read pipeline",
            "Connected via explicit connection method."
        );

        protected override Alert PipelineDisconnectedAlert => new CommunicationAlert
        (
            AlertLevel.Info,
            "Disconnected read pipeline",
            "Disconnected via explicit disconnection method."
        );
    }
}
