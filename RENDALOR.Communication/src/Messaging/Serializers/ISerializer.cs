/*
 * Turns objects into bytes and rebuilds a typed item from a byte sequence that may span several
 * segments.
 */
using System;
using System.Buffers;

namespace RENDALOR.Communication.Messaging.Serializers
{
    public interface ISerializer
    {
        ReadOnlyMemory<byte> Serialize(object value);

        TItem Deserialize<TItem>(in ReadOnlySequence<byte> bytes);
    }
}
