namespace RENDALOR.Communication.Messaging.Messages
{
    /// <summary>
    /// Any message sent or received through a message handler.
    /// </summary>
    public interface IMessage
    {
    }
}
