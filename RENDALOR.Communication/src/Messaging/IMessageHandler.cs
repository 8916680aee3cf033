/*
 * Contract for a message handler that can be started and stopped, with an asynchronous enqueue
 * that reports success, plus the policies for a full queue.
 */
using System.Threading.Tasks;

namespace RENDALOR.Communication.Messaging
{
    public interface IMessageHandler
    {
        void Start();

        void Stop(bool stopQueue);

        Task<bool> TryEnqueue(object message);
    }

    public enum QueueFullStrategy
    {
        Wait,
        DropNewest,
        DropOldest,
        DropWrite
    }
}
