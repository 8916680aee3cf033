/*
 * Records this board as a forwarder on each CAN message it receives, then queues the message onto
 * the controller bus target only when the bus exists, is enabled and the message's recipient
 * matches this board.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using RENDALOR.Communications;
using RENDALOR.Communications.Protocols;
using RENDALOR.Spatial;
using RENDALOR.Runtime;

namespace RENDALOR.Communications
{
    public class CANBoard : Board
    {
        public CANBoard(Identifier identity, Body body) : 
            base(identity, body, Direction.Duplex, new List<Protocol> { CAN.Instance })
        {
        }

        public override async Task HandleMessageAsync(object message)
        {
            // Anything that is not a CAN message is silently ignored.
            var canMessage = message as CANMessage;
            if (canMessage != null)
            {
                // Added before the bus checks, so dropped messages still list this board.
                canMessage.Header.Forwarders.Add(this);
                var bus = Session.Current.CommunicationGraph.GetControllerBus(this);
                if (bus != null && bus.Enabled)
                {
                    // Messages addressed elsewhere are not passed on.
                    if (canMessage.Header.Recipient.Equals(Identity))
                    {
                        await bus.Target.MessageQueue.Enqueue(canMessage).ConfigureAwait(false);
                    }
                }
            }
        }
    }
}
