/*
 * Runs a background loop that takes items from a MessageQueue and hands each to
 * OnMessageReceivedAsync, which raises MessageReceived. The two-type subclass then converts each
 * item and passes it to a second overload for derived handlers. Start creates a fresh cancellation
 * source, starts the queue and launches the loop without awaiting it; Stop cancels that source and
 * can also stop the queue. IsRunning is true while the loop runs, and Stopped is raised when the
 * loop ends for any reason.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using RENDALOR.Communication.Messaging;
using RENDALOR.Helpers;

#nullable enable
namespace RENDALOR.Communication.Messaging
{
    public class MessageHandler<TReceived> : IMessageHandler
    {
        /// <summary>
        /// A new source is created on each Start, so a handler that was stopped can start again
        /// with a token that is not cancelled; Stop cancels whichever source the latest Start
        /// created.
        /// </summary>
        private CancellationTokenSource _cancel = new CancellationTokenSource();

        public event EventHandler? Stopped;
        public event MessageReceivedHandler? MessageReceived;

        public MessageQueue<TReceived> Queue { get; }
        public bool IsRunning { get; protected set; }

        public MessageHandler(MessageQueue<TReceived> queue)
        {
            Queue = queue;
        }

        public void Start()
        {
            _cancel = new CancellationTokenSource();

            Queue.Start();

            // The loop task is not awaited, so Start returns before any message is read.
            AsyncHelpers.FireAndForget(StartReceiveLoop(_cancel.Token));
        }

        public void Stop(bool stopQueue = false)
        {
            _cancel.Cancel();

            if (stopQueue)
            {
                Queue.Stop();
            }
        }

        private async Task StartReceiveLoop(CancellationToken cancel)
        {
            IsRunning = true;

            try
            {
                while (!cancel.IsCancellationRequested)
                {
                    TReceived received = await Queue.ReadAsync(cancel);

                    await OnMessageReceivedAsync(received, cancel);
                }
            }
            catch (OperationCanceledException)
            {
                // A cancellation that did not come from this loop's token is rethrown; one caused
                // by Stop ends the loop quietly.
                if (!cancel.IsCancellationRequested)
                {
                    throw;
                }
            }
            finally
            {
                // This runs on normal exit, on cancellation and on any other exception, so Stopped
                // is raised in every one of those cases.
                IsRunning = false;

                Stopped?.Invoke(this, EventArgs.Empty);
            }
        }

        public delegate void MessageReceivedHandler(MessageHandler<TReceived> handledBy, TReceived received);
        public virtual Task OnMessageReceivedAsync(TReceived received, CancellationToken cancel)
        {
            MessageReceived?.Invoke(this, received);

            return Task.CompletedTask;
        }

        /// <summary>
        /// Returns false without touching the queue when the object is not a TReceived or the queue
        /// is not a RuntimeMessageQueue; for example, a string given to MessageHandler&lt;int&gt;
        /// returns false.
        /// </summary>
        public virtual async Task<bool> TryEnqueue(object message)
        {
            if (message is TReceived received)
            {
                if (Queue is RuntimeMessageQueue<TReceived> runtimeQueue)
                {
                    return await runtimeQueue.Enqueue(received);
                }
            }

            return false;
        }
    }

    public class MessageHandler<TReceived, TMessage> : MessageHandler<TReceived>
    {
        public MessageHandler(MessageQueue<TReceived> queue) : base(queue)
        {
        }

        public virtual TMessage ConvertMessage(TReceived received)
        {
            // The default conversion goes through DynamicHelpers.Cast; override this to supply a
            // different mapping from TReceived to TMessage.
            return DynamicHelpers.Cast<TMessage>(received);
        }

        public override async Task OnMessageReceivedAsync(TReceived received, CancellationToken cancel)
        {
            // The base call comes first, so MessageReceived listeners see the raw item before the
            // converted overload runs.
            await base.OnMessageReceivedAsync(received, cancel);

            await OnMessageReceivedAsync(ConvertMessage(received), cancel);
        }

        /// <summary>
        /// Empty hook for derived handlers; by default the converted message is dropped.
        /// </summary>
        public virtual Task OnMessageReceivedAsync(TMessage received, CancellationToken cancel)
        {
            return Task.CompletedTask;
        }
    }
}
