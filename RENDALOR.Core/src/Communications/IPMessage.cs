/*
 * Moves an IP message one hop at a time toward its recipient. SendAsync looks up the recipient
 * socket, takes the first bus of the shortest path for the header's protocol, records the sender
 * in Forwarders and enqueues the message on that bus's target. IPSocket.HandleMessageAsync calls
 * SendAsync again for each hop.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using RENDALOR.Alerts;

namespace RENDALOR.Communications
{
    public class IPMessage : IMessage<IPMessageHeader>, ICommunicationMessage
    {
        public IPMessageHeader Header { get; set; }
        public object Payload { get; set; }

        /// <summary>
        /// Copies the message for another recipient; the copy keeps the payload, the protocol and
        /// the sockets that already forwarded the original.
        /// </summary>
        public IPMessage(IPMessage original, IPIdentifier recipient)
        {
            // A new Forwarders list is made, so forwarders added to the copy leave the original's
            // list unchanged; the copy gets a fresh timestamp.
            Header = new IPMessageHeader(recipient, original.Header.Protocol)
            {
                Forwarders = new System.Collections.Generic.List<ISocket>(original.Header.Forwarders)
            };
            Payload = original.Payload;
        }

        public async Task SendAsync(CommunicationGraph graph, ISocket from)
        {
            var recipientSocket = graph.FindSocket(Header.Recipient);

            // An unknown recipient ends the send silently, with no alert.
            if (recipientSocket != null)
            {

                var path = graph.GetShortestPath(from, recipientSocket, Header.Protocol)?.ToList();
                if (path == null || path.Count == 0)
                {
                    throw new CommunicationAlert(AlertLevel.Error, "Communication graph error", $"Couldn't find a valid path between {from.Identity.Alias} and the recipient of the message: {Header.Recipient}");
                }

                var bus = path[0];
                if (bus == null)
                {
                    return;
                }

                // The sender is recorded even when the bus is incompatible or disabled and nothing
                // is enqueued.
                Header.Forwarders.Add(from);
                if (bus.Protocol.IsCompatibleWith(Header.Protocol) && bus.Enabled)
                {
                    await bus.Target.MessageQueue.Enqueue(this).ConfigureAwait(false);
                }
            }
        }
    }

}
