using System;
using Newtonsoft.Json;

namespace RENDALOR.Communication.Messaging.Messages
{
    /// <summary>
    /// Identifies a message: a unique id, its action code and its creation time in Unix seconds.
    /// </summary>
    public class Header : IHeader, IEquatable<Header>
    {
        public Header(int action)
            : this(Guid.NewGuid().ToString(), action, (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds())
        { }

        [JsonConstructor]
        public Header(string messageId, int action, int timestamp)
        {
            MessageId = messageId;
            Action    = action;
            Timestamp = timestamp;
        }

        public string MessageId { get; }
        public int Action       { get; }
        public int Timestamp    { get; }

        public bool Equals(Header other)
        {
            return other != null && MessageId == other.MessageId && Action == other.Action && Timestamp == other.Timestamp;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as Header);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                return ((MessageId?.GetHashCode() ?? 0) * 397 ^ Action) * 397 ^ Timestamp;
            }
        }
    }
}
