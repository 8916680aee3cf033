/*
 * Declares the Events capability that reads a remote controller's execution state and, where
 * supported, waits for execution to finish.
 */
using RENDALOR.Kinematics.Solvers.Inverse;
using RENDALOR.Motion;
using RENDALOR.Motion.Planning;
using RENDALOR.Procedures;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Communications;
using System.Threading;
using System.Threading.Tasks;

namespace RENDALOR.Control.Subsystems.Execution
{
    [ControllerCapability(name: "Execution Monitoring", description: "Monitors the execution status of a remote controller.", group: "Events", weight: 0x01)]
    public interface IRemoteExecutionMonitoringSubsystem : IRemoteControllerSubsystem
    {
        Task<ProcedureVisitState> GetExecutionStateAsync(CancellationToken? cancel);

        /// <summary>
        /// Tells whether TryAwaitExecutionCompletionAsync can be used on this controller, so check
        /// it before awaiting completion.
        /// </summary>
        bool CanAwaitCompletion { get; }

        Task<bool> TryAwaitExecutionCompletionAsync(CancellationToken? cancel);

    }
}
