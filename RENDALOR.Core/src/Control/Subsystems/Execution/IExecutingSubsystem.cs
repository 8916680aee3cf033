namespace RENDALOR.Control.Subsystems.Execution
{
    /// <summary>
    /// WHAT: Defines a controller subsystem that executes what the controller runs; a controller's
    /// <see cref="IController.Executor"/> is the subsystem it holds under this capability.
    /// </summary>
    public interface IExecutingSubsystem : IControllerSubsystem, IExecutionManager
    {
    }
}
