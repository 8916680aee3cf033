/*
 * Contract for framing: write one message with its framing onto a write pipeline, and read one
 * framed message back from a read pipeline. Buffers are copied by default. The enum lists how
 * fixed-size frames handle messages of the wrong length.
 */
using System;
using System.Buffers;
using System.Threading;
using System.Threading.Tasks;
using RENDALOR.Communication.Pipelines;

namespace RENDALOR.Communication.Framing
{
    public interface IFramingStrategy
    {
        Task WriteAsync(IWritePipeline pipeline, ReadOnlyMemory<byte> message, CancellationToken cancel = default);
        ValueTask<ReadOnlySequence<byte>> ReadAsync(IReadPipeline pipeline, bool copyBuffer = true, CancellationToken cancel = default);
    }

    public enum LengthCorrectionStrategy
    {
        Throw,
        PadStart,
        PadEnd,
        Truncate
    }
}
