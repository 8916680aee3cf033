/*
 * Frames messages with a single terminating byte. WriteAsync writes the message and then the
 * separator, unless the message already ends with that byte. ReadAsync searches the buffered data
 * for the first separator and returns the bytes before it. It then consumes the separator as well.
 * The read loop runs only while the pipeline is connected and returns an empty sequence after a
 * disconnect.
 */
using System;
using System.Buffers;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using RENDALOR.Communication.Pipelines;

namespace RENDALOR.Communication.Framing
{
    public class ByteSeparator : IFramingStrategy
    {
        private readonly byte[] _separatorArray;
        public readonly byte Separator;

        public ByteSeparator(byte separator)
        {
            Separator   = separator;
            // One-element array kept so each separator write reuses it instead of allocating.
            _separatorArray = new [] { Separator };
        }

        public async Task WriteAsync(IWritePipeline pipeline, ReadOnlyMemory<byte> message, CancellationToken cancel)
        {
            if (pipeline.Writer == null)
                throw new ArgumentNullException("Pipeline.Writer", "Pipeline Writer cannot be null.");

            await pipeline.Writer.WriteAsync(message, cancel);
            // An empty message still gets a separator. A message whose last byte already equals
            // Separator is sent unchanged, so no second separator is added.
            if (message.Length == 0 || message.Span[message.Length - 1] != Separator)
                await pipeline.Writer.WriteAsync(_separatorArray, cancel);
        }

        public async ValueTask<ReadOnlySequence<byte>> ReadAsync(IReadPipeline pipeline, bool copyBuffer, CancellationToken cancel)
        {
            if (pipeline.Reader == null)
                throw new ArgumentNullException("Pipeline.Reader", "Pipeline Reader cannot be null.");
            while (pipeline.IsConnected)
            {
                var result = await pipeline.Reader.ReadAsync(cancel);
                SequencePosition? position = result.Buffer.PositionOf(Separator);

                if (!position.HasValue)
                {
                    // Marks everything as examined but nothing as consumed, so the next ReadAsync
                    // waits for more bytes instead of returning the same incomplete buffer.
                    pipeline.Reader.AdvanceTo(result.Buffer.Start, result.Buffer.End);
                }
                else
                {
                    var data = result.Buffer.Slice(0, position.Value);
                    // Without a copy, the slice points into pipe memory that the AdvanceTo below
                    // hands back to the reader.
                    if (copyBuffer)
                        data = data.Clone();
                    // Moves one byte past the separator, so the separator is consumed and does not
                    // start the next frame.
                    var next = result.Buffer.GetPosition(1, position.Value);
                    pipeline.Reader.AdvanceTo(next);
                    return data;
                }
            }

            return ReadOnlySequence<byte>.Empty;
        }
    }
}
