/*
 * An abstract event source whose handlers return Boolean. All subscriptions live in one multicast
 * delegate, which the add and remove accessors update with a compare-and-swap loop, so concurrent
 * subscribers don't overwrite each other's changes and no lock is taken. OnTriggered invokes the
 * whole chain and reports whether it ran without throwing.
 */
using RENDALOR.Extensibility;
using System;
using System.Threading;

namespace RENDALOR.Events
{
    public abstract class Trigger
    {
        /// <summary>
        /// When several handlers are combined, invoking the delegate yields only the last handler's
        /// Boolean; OnTriggered discards it.
        /// </summary>
        public delegate Boolean Handler(Object sender, Arguments e);

        private Handler _triggered;
        public event Handler Triggered
        {
            add
            {
                Handler oldHandler;
                Handler newHandler;
                Handler currentHandler = this._triggered;
                // Retries until no other thread changed _triggered between the read and the
                // exchange. CompareExchange returns the value it found, and when that equals
                // oldHandler, the new chain was stored.
                do
                {
                    oldHandler = currentHandler;
                    newHandler = (Handler)Delegate.Combine(oldHandler, value);
                    currentHandler = Interlocked.CompareExchange(ref this._triggered, newHandler, oldHandler);
                }
                while (currentHandler != oldHandler);
            }
            remove
            {
                Handler oldHandler;
                Handler newHandler;
                Handler currentHandler = this._triggered;
                do
                {
                    oldHandler = currentHandler;
                    // If value isn't in the chain, Delegate.Remove returns it unchanged; removing
                    // the last handler yields null.
                    newHandler = (Handler)Delegate.Remove(oldHandler, value);
                    currentHandler = Interlocked.CompareExchange(ref this._triggered, newHandler, oldHandler);
                }
                while (currentHandler != oldHandler);
            }
        }

        public Boolean IsEventInitialized => _triggered != null;

        public Boolean OnTriggered(Object sender, Arguments e)
        {
            // Returns false both when there are no subscribers and when a handler throws; an
            // exception stops the later handlers in the chain from running.
            if (IsEventInitialized && _triggered != null)
            {
                try
                {
                    _triggered(sender, e);
                    return true;
                }
                catch
                {
                    return false;
                }
            }
            return false;
        }
    }
}
