/*
 * Reader connection that exposes a System.IO.Pipelines PipeReader.
 */
using System.IO.Pipelines;

namespace RENDALOR.Communication.Pipelines
{
    public interface IReadPipeline : IPipeline, IReader
    {
         PipeReader Reader { get; }
    }
}
