/*
 * Declares the Live Link capability named Monitor, whose one method fetches the remote
 * controller's state asynchronously, with optional cancellation and progress reporting.
 */
using System.Threading;
using System.Threading.Tasks;
using RENDALOR.Objects;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Tasks;

namespace RENDALOR.Control.Subsystems.Communication
{
    [ControllerCapability(name: "Monitor", description: "Monitors the controller state.", group: "Live Link", weight: 0x01)]
    public interface IGettableStateSubsystem : IRemoteControllerSubsystem
    {
       Task<IControllerState> GetStateAsync(CancellationToken? cancel = null, BackgroundProgress progress = null);
    }
}
