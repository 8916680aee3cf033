/*
 * Delays every incoming message by the switch's latency; an IPMessage then routes itself onward
 * from this switch through the current session's communication graph, while other message types
 * are simply dropped after the delay.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using RENDALOR.Alerts;
using RENDALOR.Runtime;
using RENDALOR.Spatial;

namespace RENDALOR.Communications
{
    public class ManagedEthernetSwitch : UnmanagedEthernetSwitch
    {
        public ManagedEthernetSwitch(IPIdentifier identity, Body body, IEnumerable<Protocol> protocols, Units.Time.Time latency) : base(identity, body, protocols, latency)
        {
        }

        public override async Task HandleMessageAsync(object message)
        {
            var msg = message as IPMessage;
            // The latency is cast to milliseconds so that its value, truncated to an int, can
            // serve as the Task.Delay argument.
            var p = (Units.Time.ms)Latency.Value;
            await Task.Delay((int)p.Value).ConfigureAwait(false);
            if (msg != null)
                await msg.SendAsync(Session.Current.CommunicationGraph, this).ConfigureAwait(false);
        }
    }
}
