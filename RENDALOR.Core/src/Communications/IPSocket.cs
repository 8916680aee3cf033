/*
 * A socket limited to one Ethernet-compatible protocol that sends each IP message it receives
 * onward through the session's communication graph, naming itself as sender.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using RENDALOR.Alerts;

namespace RENDALOR.Communications
{
    public class IPSocket : Socket
    {
        public IPSocket(Identifier identity, Direction direction, Protocol protocol) : base(identity,new List<Protocol>() { protocol }, direction)
        {
            // An incompatible protocol makes construction throw.
            if (!protocol.IsCompatibleWith(Communications.Protocols.Ethernet.Instance))
            {
                throw new CommunicationAlert(AlertLevel.Error, "Communication graph error", $"IP socket doesn't support {protocol}");
            }
        }
        public IPSocket(IPSocket clonee) : base(clonee)
        {
            // Do nothing.
        }

        public override async Task HandleMessageAsync(object message)
        {
            if (message is IPMessage m)
            {
                // Only IP messages are handled; anything else is ignored.
                await m.SendAsync(Runtime.Session.Current.CommunicationGraph, this).ConfigureAwait(false);
            }
        }
        public override ISocket Clone()
        {
            return new IPSocket(this);
        }
    }
}
