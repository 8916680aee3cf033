namespace RENDALOR.Communication.Pipelines
{
    public interface IPipeline : IConnection
    {
    }
}
