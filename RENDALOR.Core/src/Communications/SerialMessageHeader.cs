/*
 * Addressing data for a serial message: recipient, protocol and a UTC timestamp are set once at
 * construction, and the forwarder list starts empty and is appended to by SerialMessage.SendAsync
 * at each hop.
 */
using System;
using System.Collections.Generic;

namespace RENDALOR.Communications
{
    public class SerialMessageHeader : IMessageHeader<Identifier>, IMessageHeader
    {
        public Identifier Recipient { get; }
        public Protocol Protocol { get; }
        public DateTime Timestamp { get; }
        public List<ISocket> Forwarders { get; set; } = new List<ISocket>();

        public SerialMessageHeader(Identifier recipient, Protocol protocol)
        {
            Recipient = recipient;
            Protocol = protocol;
            Timestamp = DateTime.UtcNow;
        }
    }
}
