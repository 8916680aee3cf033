namespace RENDALOR.Communication.Pipelines
{
    public interface IDuplexPipeline : IReadPipeline, IWritePipeline
    {
    }
}
