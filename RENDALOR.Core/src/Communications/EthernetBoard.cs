/*
 * A duplex Ethernet board that passes each incoming IP message to its controller bus in the
 * session's communication graph.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using RENDALOR.Alerts;

namespace RENDALOR.Communications
{
    public class EthernetBoard : Board
    {
        public EthernetBoard(IPIdentifier identity, Spatial.Body body) : base(identity, body, Direction.Duplex, new List<Protocol>{Communications.Protocols.Ethernet.Instance}) { }

        public override async Task HandleMessageAsync(object message)
        {
            if (message is IPMessage m)
            {
                var bus = Runtime.Session.Current.CommunicationGraph.GetControllerBus(this);
                // Messages are dropped when no bus exists or it is disabled; non-IP messages are
                // ignored.
                if (bus != null && bus.Enabled)
                {
                    await bus.Target.MessageQueue.Enqueue(m).ConfigureAwait(false);
                }
            }
        }
    }
}
