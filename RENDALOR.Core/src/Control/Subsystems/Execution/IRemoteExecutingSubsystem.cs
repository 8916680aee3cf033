/*
 * Declares the Live Link capability that starts and stops execution on a remote controller.
 */
using System.Threading;
using System.Threading.Tasks;
using RENDALOR.Kinematics.Solvers.Inverse;
using RENDALOR.Motion;
using RENDALOR.Motion.Planning;
using RENDALOR.Procedures;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Communications;

namespace RENDALOR.Control.Subsystems.Execution
{
    [ControllerCapability(name: "Execution", description: "Executes any programs associated with a remote controller.", group: "Live Link", weight: 0x00)]
    public interface IRemoteExecutingSubsystem: IRemoteControllerSubsystem
    {
        /// <summary>
        /// Both calls return the outcome as a Boolean, and the nullable token has no default value,
        /// so callers must pass it, even as null.
        /// </summary>
        Task<bool> TryStartExecutionAsync(CancellationToken? cancel);
        Task<bool> TryStopExecutionAsync(CancellationToken? cancel);
    }
}
