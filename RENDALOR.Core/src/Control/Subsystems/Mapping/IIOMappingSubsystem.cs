using RENDALOR.Communications;
using RENDALOR.Reflection.Attributes;

namespace RENDALOR.Control.Subsystems.Mapping
{
    /// <summary>
    /// Capability marker for producing the string paths that read or write a signal on the
    /// controller.
    /// </summary>
    [ControllerCapability(name: "Read", description: "Gets the paths to the signals and produces string outputs.", group: "Messaging", weight: 0x00)]
    public interface IIOMappingSubsystem : IControllerSubsystem
    {
        /// <summary>
        /// WHAT: Gets the execution-safe path to the target socket state value on the controller.
        /// </summary>
        string GetMapping(ISocket socket);
    }
}
