using System.Threading;
using System.Threading.Tasks;

namespace RENDALOR.Communication.Messaging
{
    /// <summary>
    /// A queue filled in process through Enqueue. Start opens a fresh channel; Stop completes it,
    /// after which Enqueue returns false until the next Start.
    /// </summary>
    public class RuntimeMessageQueue<TReceived> : MessageQueue<TReceived>
    {
        public RuntimeMessageQueue(int queueCapacity = -1, QueueFullStrategy queueFullStrategy = QueueFullStrategy.Wait)
            : base(queueCapacity, queueFullStrategy)
        {
        }

        public override void Start()
        {
            InitializeChannel();
        }

        public override void Stop()
        {
            _channel?.Writer.TryComplete();
        }

        public async Task<bool> Enqueue(TReceived message, CancellationToken cancel = default)
        {
            var channel = _channel;
            if (channel == null)
                return false;

            while (await channel.Writer.WaitToWriteAsync(cancel).ConfigureAwait(false))
            {
                if (channel.Writer.TryWrite(message))
                    return true;
            }

            return false;
        }
    }
}
