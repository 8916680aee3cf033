using System;
using System.Buffers;
using System.Threading;
using System.Threading.Tasks;
using RENDALOR.Communication.Pipelines;

namespace RENDALOR.Communication.Framing
{
    public interface IFramingStrategy
    {
        Task WriteAsync(IWritePipeline pipeline, ReadOnlyMemory<byte> message, CancellationToken cancel);
        ValueTask<ReadOnlySequence<byte>> ReadAsync(IReadPipeline pipeline, bool copyBuffer, CancellationToken cancel);
    }

    public enum LengthCorrectionStrategy
    {
        Throw,
        PadStart,
        PadEnd,
        Truncate
    }
}
