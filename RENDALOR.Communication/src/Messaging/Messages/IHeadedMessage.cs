/*
 * Coded message made of a header and an untyped payload.
 */
namespace RENDALOR.Communication.Messaging.Messages
{
    public interface IHeadedMessage : ICodedMessage
    {
        IHeader Header  { get; }
        object  Payload { get; }
    }
}
