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
    /// Capability marker for reading signals. MonitorSignals turns background input monitoring on
    /// or off. Reading returns the value type V for a given signal. Cancellation and progress are
    /// optional.
    /// </summary>
    [ControllerCapability(name: "Read", description: "Reads signal states.", group: "Signals", weight: 0x00)]
    public interface IGettableSignalSubsystem : IRemoteControllerSubsystem, ISignalSubsystem
    {
        /// <summary>
        /// WHAT: Flag controlling the input monitoring background activity.
        /// </summary>
        bool MonitorSignals { get; set; }

        /// <summary>
        /// WHAT: Asynchronously gets the state of the specified signal object on the controller.
        /// </summary>
        Task<V> GetSignalValueAsync(ElectricSignal signal, CancellationToken? cancel = null, BackgroundProgress progress = null);
    }
}
