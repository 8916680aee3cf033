/*
 * Message with a string payload. Its JSON constructor lets Newtonsoft.Json rebuild it from a
 * serialized header and payload.
 */
using Newtonsoft.Json;

namespace RENDALOR.Communication.Messaging.Messages
{
    public class StringMessage : Message<string>
    {
        public StringMessage(int action, string payload)
            : base(action, payload)
        { }

        [JsonConstructor]
        public StringMessage(Header header, string payload)
            : base(header, payload)
        { }
    }
}
