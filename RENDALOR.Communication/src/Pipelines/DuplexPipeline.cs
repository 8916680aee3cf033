/*
 * Reads and writes through one object whose derived class supplies both a PipeReader and a
 * PipeWriter. ReadAsync and WriteAsync reuse the static helpers of ReadPipeline and WritePipeline,
 * so null checks and flushing behave the same as in the one-direction pipelines.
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
    public abstract class DuplexPipeline : Pipeline, IDuplexPipeline
    {
        public abstract PipeReader Reader { get; }
        public abstract PipeWriter Writer { get; }

        public DuplexPipeline(ILogger? logger = null) : base(logger)
        {
        }

        public async ValueTask<ReadOnlySequence<byte>> ReadAsync(CancellationToken cancel)
        {
            return await ReadPipeline.ReadAsync(Reader, cancel);
        }

        public async Task WriteAsync(ReadOnlyMemory<byte> bytes, CancellationToken cancel)
        {
            await WritePipeline.WriteAsync(Writer, bytes, cancel);
        }
    }
}
