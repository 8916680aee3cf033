/*
 * Reads bytes from an IReadPipeline, either an exact count or everything currently buffered, and
 * can copy them out of pipe memory. ReadAsync<TItem> chooses the unframed or framed path and then
 * deserializes the bytes. A completed, cancelled or disconnected reader surfaces as
 * OperationCanceledException.
 */
using System;
using System.Buffers;
using System.IO.Pipelines;
using System.Threading;
using System.Threading.Tasks;

using RENDALOR.Communication.Messaging.Serializers;
using RENDALOR.Communication.Framing;

#nullable enable
namespace RENDALOR.Communication.Pipelines
{
    public static class ReadPipelineExtensions
    {
        /// <summary>
        /// Loops until at least count bytes are buffered, then returns the first count bytes and
        /// consumes only those, so any surplus is left for the next read.
        /// </summary>
        public static async ValueTask<ReadOnlySequence<byte>> ReadBytesAsync(
            this IReadPipeline pipeline, 
            int count, 
            bool copyBuffer,
            CancellationToken cancel
        )
        {
            if (pipeline.Reader is null)
            {
                throw new ArgumentNullException(paramName:"Pipeline.Reader", message:"Pipeline Reader cannot be null.");
            }

            ReadResult read;
            ReadOnlySequence<byte> readPart;

            do
            {
                read = await pipeline.Reader.ReadAsync(cancel);
                readPart = read.Buffer;

                if (readPart.Length < count)
                {
                    // This check runs only when the buffer is short. A completed pipe that still
                    // holds count bytes returns them, and one that ends with fewer bytes throws.
                    ValidatePipeReadResult(pipeline, read);

                    // Nothing is consumed here, but everything is marked as examined, so the next
                    // ReadAsync waits for more data instead of returning the same buffer. For
                    // example, with count 8 and 5 bytes buffered the loop waits; when 12 bytes
                    // arrive, the first 8 are returned and 4 remain.
                    pipeline.Reader.AdvanceTo(readPart.Start, readPart.End);
                }
            }
            while (readPart.Length < count);

            readPart = read.Buffer;
            ReadOnlySequence<byte> buffer = readPart.Slice(0, count);

            if (copyBuffer)
            {
                // The copy must come before AdvanceTo because the pipe can reuse that memory once
                // it is consumed.
                buffer = Clone(buffer);
            }

            pipeline.Reader.AdvanceTo(readPart.GetPosition(count));

            return buffer;
        }

        public static async ValueTask<ReadOnlySequence<byte>> ReadAllBytesAsync(
            this IReadPipeline pipeline, 
            bool copyBuffer,
            CancellationToken cancel
        )
        {
            if (pipeline.Reader is null)
            {
                throw new ArgumentNullException(paramName:"Pipeline.Reader", message:"Pipeline Reader cannot be null.");
            }

            ReadResult read = await pipeline.Reader.ReadAsync(cancel);
            // Unlike ReadBytesAsync, every read is validated here, so a result flagged as
            // completed throws even if it carries bytes.
            ValidatePipeReadResult(pipeline, read);

            ReadOnlySequence<byte> buffer = read.Buffer;

            if (copyBuffer)
            {
                buffer = Clone(buffer);
            }

            pipeline.Reader.AdvanceTo(read.Buffer.End);

            return buffer;
        }

        /// <summary>
        /// Either returns true or throws; it never returns false.
        /// </summary>
        private static bool ValidatePipeReadResult(IReadPipeline pipeline, ReadResult result)
        {
            if (
                pipeline.Reader is null ||
                !pipeline.IsConnected ||
                result.IsCanceled || result.IsCompleted
            )
            {
                throw new OperationCanceledException("Pipeline reader closed during read.");
            }

            return true;
        }

        public static async Task<TItem> ReadAsync<TItem>(
            this IReadPipeline pipeline, 
            ISerializer serializer,
            IFramingStrategy? framingStrategy,
            CancellationToken cancel
        )
        {
            ReadOnlySequence<byte> read;

            if (framingStrategy is null)
            {
                // A copy is made because the pipe memory is released once the read advances.
                read = await pipeline.ReadAllBytesAsync(true, cancel);
            }
            else
            {
                // The framed path also asks for a copy, for the same reason as the unframed read
                // above.
                read = await framingStrategy.ReadAsync(pipeline, true, cancel);
            }

            return serializer.Deserialize<TItem>(read);
        }

        internal static ReadOnlySequence<byte> Clone(this ReadOnlySequence<byte> sequence)
        {
            // ToArray allocates one contiguous array, so the clone has a single segment that does
            // not depend on pipe memory.
            return new ReadOnlySequence<byte>(sequence.ToArray());
        }
    }
}
