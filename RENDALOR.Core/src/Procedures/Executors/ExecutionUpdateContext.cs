/*
 * Seven kinds of execution update; Unkown is listed first and is therefore the default value 0.
 */
namespace RENDALOR.Procedures.Executors
{
    public enum ExecutionUpdateContext
    {
        Unkown,
        Reset,
        Start,
        Stop,
        Step,
        Progress,
        Complete
    }
}
