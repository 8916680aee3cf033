using RENDALOR.Procedures.Executors;

namespace RENDALOR.Control.Subsystems.Execution
{
    /// <summary>
    /// WHAT: Defines an executing subsystem that runs the procedures of its controller.
    /// </summary>
    public interface IProcedureExecutingSubsystem : IExecutingSubsystem, IProcedureExecutionManager
    {
    }
}
