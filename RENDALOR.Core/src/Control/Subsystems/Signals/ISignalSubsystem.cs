using RENDALOR.Communications;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Tasks;
using RENDALOR.Units.Electrical;
using System.Threading;
using System.Threading.Tasks;

namespace RENDALOR.Control.Subsystems.Signals
{
    /// <summary>
    /// Base for signal subsystems. A signal is mapped on the remote controller before it is read or
    /// written, either by default or with an integer or string override of the mapping. Each call
    /// returns false when the mapping fails.
    /// </summary>
    public interface ISignalSubsystem : IRemoteControllerSubsystem
    {

        /// <summary>
        /// WHAT: Asynchronously maps the specified signal on the remote controller.
        /// </summary>
        Task<bool> TryMapSignalAsync(ElectricSignal signal, CancellationToken? cancel = null, BackgroundProgress progress = null);

        /// <summary>
        /// WHAT: Asynchronously maps the specified signal on the remote controller.
        /// </summary>
        Task<bool> TryMapSignalAsync(ElectricSignal signal, int mappingOverride, CancellationToken? cancel = null, BackgroundProgress progress = null);

        /// <summary>
        /// WHAT: Asynchronously maps the specified signal on the remote controller.
        /// </summary>
        Task<bool> TryMapSignalAsync(ElectricSignal signal, string mappingOverride, CancellationToken? cancel = null, BackgroundProgress progress = null);
    }
}
