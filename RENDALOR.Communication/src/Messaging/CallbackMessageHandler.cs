using System;
using System.Buffers;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using RENDALOR.Communication.Messaging.Messages;
using RENDALOR.Communication.Messaging.Serializers;

#nullable enable
namespace RENDALOR.Communication.Messaging
{
    /// <summary>
    /// Dispatches each deserialized message to the callback registered for its action code. There
    /// is at most one callback per code.
    /// </summary>
    public class CallbackMessageHandler<TMessage> : SerializedMessageHandler<TMessage> 
        where TMessage : ICodedMessage
    {
        protected Dictionary<int, Action<TMessage>> Callbacks { get; } = new Dictionary<int, Action<TMessage>>();

        public CallbackMessageHandler(MessageQueue<ReadOnlySequence<byte>> queue, ISerializer serializer) : base(queue, serializer)
        {
        }

        /// <summary>
        /// Add an <see cref="Action{TMessage}"/> callback that is mapped to the <paramref name="actionCode"/>.
        /// </summary>
        /// <param name="actionCode">The action code to map the <paramref name="callback"/> to.</param>
        /// <param name="callback"><see cref="Action{TMessage}"/> that is executed when a message is recieved on the server with an action code equal to <paramref name="actionCode"/>.</param>
        /// <param name="overwrite">Overwrite existing callbacks?</param>
        /// <returns>Was the <paramref name="callback"/> successfully registered?</returns>
        public bool AddCallback(int actionCode, Action<TMessage> callback, bool overwrite = true)
        {
            if (callback is null)
            {
                return false;
            }

            // When overwrite is false, an existing code is kept and registration fails.
            if (!overwrite && Callbacks.ContainsKey(actionCode))
            {
                return false;
            }

            Callbacks[actionCode] = callback;

            return true;
        }

        /// <summary>
        /// Remove the action callback mapped to the <paramref name="actionCode"/>.
        /// </summary>
        /// <param name="actionCode">The action code of the callback to remove.</param>
        /// <returns>Was the callback successfully removed?</returns>
        public bool RemoveCallback(int actionCode)
        {
            return Callbacks.Remove(actionCode);
        }

        public override async Task OnMessageReceivedAsync(TMessage received, CancellationToken cancel)
        {
            // Messages with no registered code are ignored here but still passed to the base
            // handlers. The callback runs synchronously on the receive loop, so a slow callback
            // delays later messages.
            if (Callbacks.TryGetValue(received.ActionCode, out Action<TMessage>? callback) && callback is not null)
            {
                callback.Invoke(received);
            }

            await base.OnMessageReceivedAsync(received, cancel);
        }
    }
}
