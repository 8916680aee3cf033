/*
 * Frames each message as a PrefixLength-byte header holding the payload length, followed by the
 * payload. Subclasses set the prefix size and encode the integer through Write and decode it
 * through Convert. WriteAsync reserves the prefix and payload as one block of writer memory, fills
 * it, commits it and flushes. ReadAsync reads the prefix first, rejects negative lengths, then
 * reads exactly that many payload bytes.
 */
using System;
using System.Buffers;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using RENDALOR.Alerts;
using RENDALOR.Communication.Pipelines;

namespace RENDALOR.Communication.Framing
{
    public abstract class LengthPrefix : IFramingStrategy
    {
        public abstract int  PrefixLength { get; }

        public async Task WriteAsync(IWritePipeline pipeline, ReadOnlyMemory<byte> message, CancellationToken cancel)
        {
            if(pipeline.Writer == null)
                throw new ArgumentInvalidAlert("Pipeline Writer not initialized.", "Pipeline.Writer");

            // For example, a 10-byte message with a 4-byte prefix reserves and commits 14 bytes.
            var totalLength   = message.Length + PrefixLength;

            var buffer        = pipeline.Writer.GetMemory(totalLength);

            // The prefix stores only the payload length, not the prefix size.
            Write(buffer, message.Length);

            message.CopyTo(buffer.Slice(PrefixLength));

            pipeline.Writer.Advance(totalLength);

            await pipeline.Writer.FlushAsync(cancel);
        }

        public async ValueTask<ReadOnlySequence<byte>> ReadAsync(IReadPipeline pipeline, bool copyBuffer, CancellationToken cancel)
        {
            var expected = await ReadPrefixAsync(pipeline, cancel);

            // A zero length passes this check and asks for zero payload bytes.
            if (expected < 0)
                throw new InvalidDataException($"Length prefix, {expected}, cannot be negative.");

            return await pipeline.ReadBytesAsync(expected, copyBuffer, cancel);
        }

        public abstract void Write(Memory<byte> memory, int value);

        public abstract int Convert(ReadOnlySequence<byte> bytes);

        protected virtual async Task<int> ReadPrefixAsync(IReadPipeline pipeline, CancellationToken cancel)
        {
            var data = await pipeline.ReadBytesAsync(PrefixLength, true, cancel);

            return Convert(data);
        }
    }
}
