using RENDALOR.Communications;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Tasks;
using RENDALOR.Units.Electrical;
using V = RENDALOR.Units.Electrical.Voltage;
using System.Threading;
using System.Threading.Tasks;

namespace RENDALOR.Control.Subsystems.Signals
{
    /// <summary>
    /// Capability marker for writing signals. It has two overloads: one takes a V value for general
    /// signals and one takes a bool, for digital signals. Both return false when the write fails.
    /// </summary>
    [ControllerCapability(name: "Write", description: "Writes signal states.", group: "Signals", weight: 0x01)]
    public interface ISettableSignalSubsystem : ISignalSubsystem
    {
        /// <summary>
        /// WHAT: Asynchronously sets the value of the specified signal on the controller.
        /// </summary>
        Task<bool> TrySetSignalValueAsync(ElectricSignal signal, V value, CancellationToken? cancel = null, BackgroundProgress progress = null);

        /// <summary>
        /// WHAT: Asynchronously sets the value of the specified signal on the controller.
        /// </summary>
        Task<bool> TrySetSignalValueAsync(ElectricSignal signal, bool value, CancellationToken? cancel = null, BackgroundProgress progress = null);
    }
}
