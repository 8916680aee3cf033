/*
 * Declares the Live Link capability named Stream, which tries to push a state to the remote
 * controller and reports the outcome as a Boolean.
 */
using System.Threading;
using System.Threading.Tasks;
using RENDALOR.Objects;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Tasks;

namespace RENDALOR.Control.Subsystems.Communication
{
    [ControllerCapability(name: "Stream", description: "Enables state streaming.", group: "Live Link", weight: 0x02)]
    public interface ISettableStateSubsystem : IRemoteControllerSubsystem
    {
        Task<bool> TrySetStateAsync(IState state, CancellationToken? cancel = null, BackgroundProgress progress = null);
   }
}
