using System.Buffers;

using RENDALOR.Communication.Messaging.Serializers;

namespace RENDALOR.Communication.Messaging
{
    /// <summary>
    /// Handles raw frames from the queue by deserializing each one to TMessage with Serializer.
    /// </summary>
    public class SerializedMessageHandler<TMessage> : MessageHandler<ReadOnlySequence<byte>, TMessage>
    {
        public ISerializer Serializer { get; }

        public SerializedMessageHandler(MessageQueue<ReadOnlySequence<byte>> queue, ISerializer serializer) : base(queue)
        {
            Serializer = serializer;
        }

        public override TMessage ConvertMessage(ReadOnlySequence<byte> received)
        {
            return Serializer.Deserialize<TMessage>(received);
        }
    }
}
