using System.Buffers;
using RENDALOR.Communication.Messaging.Messages;

namespace RENDALOR.UniversalRobots.Control.Subsystems.Communication.RTDE.Messages
{
    /// <summary>
    /// A representation of an RTDE message implementing
    /// <see cref="ICodedMessage" />, containing a message type
    /// for identification and a payload of information.
    /// </summary>
    public class Message : ICodedMessage
    {
        /// <summary>
        /// A parameterless <see langword="constructor" /> for the
        /// <see cref="Message" /> class.
        /// </summary>
        public Message()
        {
        }

        /// <summary>
        /// A <see langword="constructor" /> for the <see cref="Message" />
        /// class, which allows assignment of it's message type.
        /// </summary>
        /// <param name="messageType">
        /// The type of the message being represented.
        /// </param>
        public Message(MessageType messageType) => MessageType = messageType;

        /// <summary>
        /// A <see langword="constructor" /> for the <see cref="Message" />
        /// class, which allows assignment of it's message type as well as
        /// the contents of the message payload.
        /// </summary>
        /// <param name="messageType">
        /// The type of the message being represented.
        /// </param>
        /// <param name="payload">
        /// The payload of the message.
        /// </param>
        public Message(MessageType messageType, ReadOnlySequence<byte> payload)
            : this(messageType) => Payload = payload;

        /// <summary>
        /// Gets the <see cref="MessageType" /> of this message.
        /// </summary>
        public MessageType MessageType { get; }

        /// <summary>
        /// Gets the contents of this message's payload.
        /// </summary>
        public ReadOnlySequence<byte> Payload { get; }

        /// <summary>
        /// The action code is the message type's value cast to a byte, so a message type value
        /// above 255 would be truncated.
        /// </summary>
        int ICodedMessage.ActionCode => (byte) MessageType;
    }
}
