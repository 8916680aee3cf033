/*
 * A duplex board that speaks only the serial protocol: it hands each SerialMessage it receives to
 * the message queue of its controller bus's target in the session's communication graph, and
 * ignores everything else.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using RENDALOR.Alerts;
using RENDALOR.Runtime;
using RENDALOR.Spatial;

namespace RENDALOR.Communications
{
    public class SerialBoard : Board
    {
        public SerialBoard(Identifier identity, Body body) : base(identity, body, Direction.Duplex, new List<Protocol> { Communications.Protocols.Serial.Instance })
        {
        }

        public override async Task HandleMessageAsync(object message)
        {
            if (!(message is SerialMessage msg))
                return;

            var bus = Session.Current.CommunicationGraph.GetControllerBus(this);
            // A missing or disabled controller bus drops the message without error.
            if (bus?.Enabled == true)
                await bus.Target.MessageQueue.Enqueue(msg).ConfigureAwait(false);
        }
    }
}
