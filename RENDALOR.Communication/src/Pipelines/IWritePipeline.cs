/*
 * Writer connection that exposes a System.IO.Pipelines PipeWriter for framing strategies.
 */
using System.IO.Pipelines;

namespace RENDALOR.Communication.Pipelines
{
    public interface IWritePipeline : IPipeline, IWriter
    {
        PipeWriter Writer { get; }
    }
}
