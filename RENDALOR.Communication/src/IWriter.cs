/*
 * Connection that writes one block of bytes asynchronously, with cancellation.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace RENDALOR.Communication
{
    public interface IWriter : IConnection
    {
         Task WriteAsync(ReadOnlyMemory<byte> bytes, CancellationToken cancel);
    }
}
