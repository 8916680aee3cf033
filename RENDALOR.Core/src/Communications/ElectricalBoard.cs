/*
 * Defines a duplex board that speaks only the electrical protocol and forwards each incoming
 * message to the queue of its controller bus target, if that bus exists and is enabled.
 */
using System.Threading.Tasks;

namespace RENDALOR.Communications
{
    public class ElectricalBoard : Board
    {
        public ElectricalBoard(Identifier identity, Spatial.Body body) : base(identity, body, Direction.Duplex, new System.Collections.Generic.List<Protocol>() { Communications.Protocols.Electrical.Instance })
        {

        }

        public override ISocketState GetSocketState()
        {
            return new BoardState(this, null, default(System.DateTime?));
        }

        public override async Task HandleMessageAsync(object message)
        {
            Bus controllerBus = Runtime.Session.Current.CommunicationGraph.GetControllerBus(this);
            // With no controller bus, or a disabled one, the message is dropped without error.
            if (controllerBus != null)
                if (controllerBus.Enabled)
                    await controllerBus.Target.MessageQueue.Enqueue(message).ConfigureAwait(false);
        }
    }
}
