/*
 * Wraps a single-reader, single-writer channel whose capacity and full-queue behaviour are fixed
 * at construction, leaving subclasses to create and feed it. The constructor only builds options,
 * so a subclass must call InitializeChannel, typically from Start, before reading. ReadAsync and
 * TryRead throw while no channel exists. Dispose calls the subclass's Stop once.
 */
using RENDALOR.Alerts;
using System;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;

namespace RENDALOR.Communication.Messaging
{
    public abstract class MessageQueue<TReceived> : IDisposable
    {
        protected Channel<TReceived> _channel;
        protected readonly ChannelOptions _channelOptions;

        protected MessageQueue(int queueCapacity, QueueFullStrategy queueFullStrategy)
        {
            // A capacity of zero or below gives an unbounded channel and ignores
            // queueFullStrategy; a capacity of 100 gives a queue holding 100 items.
            if (queueCapacity <= 0)
                _channelOptions = new UnboundedChannelOptions() { SingleReader = true, SingleWriter = true };
            else
                _channelOptions = new BoundedChannelOptions(queueCapacity)
                {
                    FullMode = (BoundedChannelFullMode)queueFullStrategy,
                    SingleReader = true,
                    SingleWriter = true
                };
        }

        protected void InitializeChannel()
        {
            // Each call replaces the channel with a new empty one, so items left in the old
            // channel can no longer be read here.
            _channel = _channelOptions switch
            {
                BoundedChannelOptions boundedOptions => Channel.CreateBounded<TReceived>(boundedOptions),
                UnboundedChannelOptions unboundedOptions => Channel.CreateUnbounded<TReceived>(unboundedOptions),
                _ => throw new ArgumentInvalidAlert("Unknown channel options type.", nameof(_channelOptions))
            };
        }

        public async ValueTask<TReceived> ReadAsync(CancellationToken cancellationToken = default)
        {
            if (_channel == null)
                throw new ArgumentNullException(nameof(_channel), "MessageQueue must be started before reading.");
            // Waits until an item arrives and throws if cancelled.
            return await _channel.Reader.ReadAsync(cancellationToken);
        }

        public bool TryRead(out TReceived item)
        {
            if (_channel == null)
                throw new ArgumentNullException(nameof(_channel), "MessageQueue must be started before reading.");

            // Returns false at once when the queue is empty.
            return _channel.Reader.TryRead(out item);
        }

        #region IDisposable Support
        private bool disposedValue = false;

        protected virtual void Dispose(bool disposing)
        {
            // Repeated Dispose calls stop the queue only once.
            if (!disposedValue)
            {
                if (disposing)
                {
                    Stop();
                }
                disposedValue = true;
            }
        }

        public abstract void Start();
        public abstract void Stop();

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
