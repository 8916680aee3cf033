/*
 * A socket bound to one serial-compatible protocol; when it receives a SerialMessage, it has the
 * message route itself onward from this socket, and it ignores other message types.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using RENDALOR.Alerts;
using RENDALOR.Runtime;

namespace RENDALOR.Communications
{
    public class SerialSocket : Socket
    {
        public SerialSocket(Identifier identity, Direction direction, Protocol protocol) : base(identity, new List<Protocol> { protocol }, direction)
        {
            // A protocol that isn't compatible with the serial protocol makes construction fail
            // with a CommunicationAlert.
            if (!protocol.IsCompatibleWith(Communications.Protocols.Serial.Instance))
                throw new CommunicationAlert(AlertLevel.Error, "Communication graph error", $"Serial socket doesn't support {protocol}");
        }

        public SerialSocket(SerialSocket clonee) : base(clonee)
        {
        }

        public override async Task HandleMessageAsync(object message)
        {
            if (!(message is SerialMessage msg))
                return;

            await msg.SendAsync(Session.Current.CommunicationGraph, this).ConfigureAwait(false);
        }

        /// <summary>
        /// Cloning goes through the copy constructor, which does not repeat the protocol check.
        /// </summary>
        public override ISocket Clone()
        {
            return new SerialSocket(this);
        }
    }
}
