/*
 * Message that exposes an integer action code.
 */
namespace RENDALOR.Communication.Messaging.Messages
{
    public interface ICodedMessage : IMessage
    {
        int ActionCode { get; }
    }
}
