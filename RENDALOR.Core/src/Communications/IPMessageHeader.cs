/*
 * Header for IP messages: recipient, protocol and creation time are fixed at construction, while
 * the forwarder list can grow.
 */
using System;
using System.Collections.Generic;

namespace RENDALOR.Communications
{
    public class IPMessageHeader : IMessageHeader<IPIdentifier>
    {
        public IPMessageHeader(IPIdentifier recipient, Protocol protocol)
        {
            Recipient = recipient;
            Protocol = protocol;
            // Taken in UTC.
            Timestamp = DateTime.UtcNow;
        }

        public IPIdentifier Recipient { get; }
        public Protocol Protocol { get; }
        public DateTime Timestamp { get; }
        public List<ISocket> Forwarders { get; set; } = new List<ISocket>();
    }
}
