/*
 * Frames every message as exactly Length bytes. Reading asks the pipeline for Length bytes.
 * Writing sends messages of the right size as they are. Longer messages either throw or are cut to
 * Length, depending on LongCorrectionStrategy. Shorter messages either throw or are zero-padded at
 * the start or the end, depending on ShortCorrectionStrategy; padded frames are built in writer
 * memory, then committed and flushed. A strategy that does not fit the case throws
 * ArgumentException.
 */
using System;
using System.Buffers;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using RENDALOR.Alerts;
using RENDALOR.Communication.Pipelines;

namespace RENDALOR.Communication.Framing
{
    public class FixedLength : IFramingStrategy
    {
        /// <summary>
        /// Frame size in bytes, used both for reading and for writing.
        /// </summary>
        public int Length { get; }

        // This should be set per protocol
        public LengthCorrectionStrategy ShortCorrectionStrategy { get; }
        public LengthCorrectionStrategy LongCorrectionStrategy  { get; }

        public async ValueTask<ReadOnlySequence<byte>> ReadAsync(IReadPipeline pipeline, bool copyBuffer, CancellationToken cancel)
        {
            return await pipeline.ReadBytesAsync(Length, copyBuffer, cancel);
        }

        public async Task WriteAsync(IWritePipeline pipeline, ReadOnlyMemory<byte> message, CancellationToken cancel)
        {
            if(pipeline.Writer == null)
                throw new ArgumentInvalidAlert("Pipeline Writer not initialized.", "Pipeline.Writer");

            // Exact-length messages go through the pipeline's own WriteAsync rather than its
            // Writer.
            if (message.Length == Length) await pipeline.WriteAsync(message, cancel);
            else
            {
                if (message.Length > Length)
                {
                    switch (LongCorrectionStrategy)
                    {
                        case LengthCorrectionStrategy.Throw:   throw new ArgumentException($"Message length, {message.Length}, greater than fixed length requirement, {Length}.");
                        // Keeps the first Length bytes. For example, with Length 4 a 6-byte
                        // message sends bytes 0 to 3 and drops the last two.
                        case LengthCorrectionStrategy.Truncate: await pipeline.WriteAsync(message.Slice(0, Length), cancel); break;
                        default:
                            // PadStart and PadEnd end up here, because padding cannot shorten a
                            // message.
                            throw new ArgumentException($"Incompatible message length correction strategy. {LongCorrectionStrategy} cannot be applied to a long message.");
                    }
                }
                else
                {
                    // Truncate on a short message falls to the default case and throws.
                    switch (ShortCorrectionStrategy)
                    {
                        case LengthCorrectionStrategy.Throw: throw new ArgumentException($"Message length, {message.Length}, less than fixed length requirement, {Length}.");
                        case LengthCorrectionStrategy.PadEnd:
                        case LengthCorrectionStrategy.PadStart:
                            // Requests room for the whole frame so that the padding and the
                            // message fit in one block.
                            var memory = pipeline.Writer.GetMemory(Length);

                            // For example, Length 8 and a 5-byte message give 3 zero bytes.
                            // PadStart writes the zeros at 0 to 2 and the message at 3 to 7.
                            // PadEnd writes the message at 0 to 4 and the zeros at 5 to 7.
                            var paddingLength = Length - message.Length;
                            var padding       = new ReadOnlyMemory<byte>(Enumerable.Repeat<byte>(0, paddingLength).ToArray());

                            if (ShortCorrectionStrategy == LengthCorrectionStrategy.PadStart)
                            {
                                padding.CopyTo(memory.Slice(0));
                                message.CopyTo(memory.Slice(paddingLength));
                            }
                            else if (ShortCorrectionStrategy == LengthCorrectionStrategy.PadEnd)
                            {
                                message.CopyTo(memory.Slice(0));
                                padding.CopyTo(memory.Slice(message.Length));
                            }
                            // Commits exactly Length bytes. The flush then makes them visible to
                            // the reading side.
                            pipeline.Writer.Advance(Length);

                            await pipeline.Writer.FlushAsync(cancel);
                            break;
                        default:
                            throw new ArgumentException($"Incompatible message length correction strategy. {ShortCorrectionStrategy} cannot be applied to a short message.");
                    }
                }
            }
        }
    }
}
