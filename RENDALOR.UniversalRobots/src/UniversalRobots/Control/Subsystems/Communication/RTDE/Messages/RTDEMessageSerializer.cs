/*
 * Serialize writes the message's type byte followed by its payload. Deserialize reverses this,
 * taking byte 0 as the MessageType and the rest as the payload, then converts the resulting
 * Message to TItem.
 */
using System;
using System.Buffers;
using System.Linq;
using RENDALOR.Communication.Messaging.Serializers;

namespace RENDALOR.UniversalRobots.Control.Subsystems.Communication.RTDE.Messages
{
    internal class RTDEMessageSerializer : ISerializer
    {
        public ReadOnlyMemory<byte> Serialize(object value)
        {
            if (!(value is Message m)) throw new ArgumentException("Can only serialize Message objects");
            var messageType = new[] {(byte) m.MessageType};
            var payload = m.Payload;
            return new ReadOnlyMemory<byte>(messageType.Concat(payload.ToArray()).ToArray());
        }

        public TItem Deserialize<TItem>(in ReadOnlySequence<byte> bytes)
        {
            // An empty sequence makes this slice throw.
            var messageType = bytes.Slice(0, 1);
            var message = new Message((MessageType)messageType.ToArray()[0], bytes.Slice(1));
            return (TItem)Convert.ChangeType(message, typeof(TItem));
        }
    }
}
