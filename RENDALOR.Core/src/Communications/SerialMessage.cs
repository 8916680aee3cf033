/*
 * A serial message that forwards itself one hop at a time: it finds the shortest path to its
 * recipient, enqueues itself on the sender's bus that matches the path's first element, and
 * records the sender in its header.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using RENDALOR.Alerts;

namespace RENDALOR.Communications
{
    public class SerialMessage : IMessage<SerialMessageHeader>, ICommunicationMessage
    {
        public SerialMessageHeader Header { get; set; }
        public object Payload { get; set; }

        public async Task SendAsync(CommunicationGraph graph, ISocket from)
        {
            var recipient = graph.FindSocket(Header.Recipient);
            var path = graph.GetShortestPath(from, recipient, Header.Protocol)?.ToList();
            if (path == null)
                throw new CommunicationAlert(AlertLevel.Error, "Communication graph error", $"Couldn't find a valid path between {from.Identity.Alias} and the recipient of the message: {Header.Recipient}");

            // The first path element is matched by identity against the sender's duplex buses; a
            // missing, disabled or protocol-incompatible bus drops the message silently rather
            // than raising an alert.
            var cb = graph.GetAllBuses(from, null, Direction.Duplex, true, Array.Empty<Protocol>()).FirstOrDefault((b) => b.Identity == path[0].Identity);
            if (cb == null)
                return;

            if (!cb.Enabled)
                return;

            if (!Header.Protocol.IsCompatibleWith(cb.Protocol))
                return;

            // The sender is recorded only once the hop is accepted, so Forwarders lists just the
            // sockets that actually enqueued the message.
            Header.Forwarders.Add(from);
            await cb.Target.MessageQueue.Enqueue(this).ConfigureAwait(false);
        }
    }
}
