/*
 * Connection that reads incoming bytes as a sequence, with cancellation.
 */
using System.Buffers;
using System.Threading;
using System.Threading.Tasks;

namespace RENDALOR.Communication
{
    public interface IReader : IConnection
    {
        ValueTask<ReadOnlySequence<byte>> ReadAsync(CancellationToken cancel);
    }
}
