/*
 * Forwards messages, Start and Stop to every registered handler, so a group of handlers acts as
 * one handler; a clone gets its own handler set.
 */
using RENDALOR.Communication.Messaging;
using RENDALOR.Helpers;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace RENDALOR.Control.Subsystems.Messaging
{
    public class MessageHandlingSubsystem : IMessageHandler, IMessageHandlingSubsystem
    {
        /// <summary>
        /// A handler equal to one already registered is not added again, so it gets each message
        /// once.
        /// </summary>
        private HashSet<IMessageHandler> _handlers = new HashSet<IMessageHandler>();
        public IReadOnlyCollection<IMessageHandler> Handlers => _handlers;

        public MessageHandlingSubsystem() { }
        protected MessageHandlingSubsystem(MessageHandlingSubsystem clonee)
        {
            // New set holding the same handler objects, so handlers registered later on either
            // instance don't reach the other.
            _handlers = clonee._handlers.ToHashSet();
        }

        public IController Controller { get; set; }

        public void RegisterHandler(IMessageHandler handler)
        {
            _handlers.Add(handler);
        }

        public async Task<bool> TryEnqueue(object message)
        {
            bool handled = false;
            foreach (var handler in Handlers)
            {
                // Once any handler accepts, the result stays true, yet each handler is still
                // offered the message, one after another.
                handled |= await handler.TryEnqueue(message).ConfigureAwait(false);
            }
            return handled;
        }

        public void Start()
        {
            foreach (var handler in Handlers)
            {
                handler.Start();
            }
        }

        public void Stop(bool stopQueues = false)
        {
            foreach (var handler in Handlers)
            {
                handler.Stop(stopQueues);
            }
        }

        public IControllerSubsystem Clone()
        {
            // Only the handlers are carried over; the clone's Controller starts unset.
            return new MessageHandlingSubsystem(this);
        }
    }
}
