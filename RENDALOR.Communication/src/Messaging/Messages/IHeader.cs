/*
 * Header fields: a string identifier, an integer action and an integer timestamp.
 */
namespace RENDALOR.Communication.Messaging.Messages
{
    public interface IHeader
    {
        string MessageId { get; }
        int Action       { get; }
        int Timestamp    { get; }
    }
}
