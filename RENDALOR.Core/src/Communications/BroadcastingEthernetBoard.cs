/*
 * Forwards each incoming IP message to the boards that lie two Ethernet hops away, walking first
 * this board's outgoing sockets and then each socket's outgoing connections. The current session's
 * communication graph is read on every call, and the forwarders already recorded in the message
 * header are skipped along with this board itself. Each copy is addressed to one target board and
 * sent with this board as sender.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

using RENDALOR.Alerts;
using RENDALOR.Extensibility;

using RENDALOR.Runtime;
using RENDALOR.Spatial;
using Unity;

namespace RENDALOR.Communications
{
    public class BroadcastingEthernetBoard : EthernetBoard
    {
        public BroadcastingEthernetBoard(IPIdentifier identity)
            : base(identity, new Body())
        {
        }

        public override async Task HandleMessageAsync(object message)
        {
            var ipMessage = message as IPMessage;
            // Anything that is not an IPMessage is dropped without error.
            if (ipMessage == null) return;

            // First hop: outgoing Ethernet connections from this board.
            var sockets = Session.Current.CommunicationGraph.GetAllConnectedSockets(
                this,
                Direction.Out,
                true,
                Communications.Protocols.Ethernet.Instance
                ); 

            foreach (var socket in sockets)
            {
                // A socket that is this board, or that already appears among the message's
                // forwarders, is not expanded, so the message is not walked back along the path it
                // came from.
                if (!socket.Identity.Equals(this.Identity)
                    && !ipMessage.Header.Forwarders.Any(f => f.Identity.Equals(socket.Identity)))
                {
                    // Second hop: from each accepted socket, only connected objects that are
                    // Boards are kept as delivery targets.
                    var boards = Session.Current.CommunicationGraph
                        .GetAllConnectedSockets(
                            socket,
                            Direction.Out,
                            true,
                            Communications.Protocols.Ethernet.Instance
                         ).OfType<Board>();

                    foreach (var board in boards)
                    {
                        if (!board.Identity.Equals(this.Identity)
                            && ipMessage != null
                            && !ipMessage.Header.Forwarders.Any(f => f.Identity.Equals(board.Identity)))
                        {
                            // Each target gets its own new IPMessage built from the original and
                            // addressed to that board's identity; sends are awaited one at a time,
                            // so targets are served in enumeration order.
                            await new IPMessage(ipMessage, (board.Identity as IPIdentifier))
                                .SendAsync(Session.Current.CommunicationGraph, this)
                                .ConfigureAwait(false);
                        }
                    }
                }
            }
        }
    }
}
