/*
 * Declares a Messaging capability that is itself a message handler and lets further handlers be
 * registered with it.
 */
using RENDALOR.Communication.Messaging;
using RENDALOR.Communications;
using RENDALOR.Reflection.Attributes;

namespace RENDALOR.Control.Subsystems.Messaging
{
    [ControllerCapability(name: "Read", description: "Reads and processes incoming messages.", group: "Messaging", weight: 0x00)]
    public interface IMessageHandlingSubsystem : IMessageHandler, IControllerSubsystem
    {
        void RegisterHandler(IMessageHandler handler);

   }
}
