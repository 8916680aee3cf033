/*
 * Four-byte signed little-endian length prefix: 258 is written as 02 01 00 00. Convert flattens
 * the sequence into an array because the prefix may span segments.
 */
using System;
using System.Buffers;
using System.Buffers.Binary;

namespace RENDALOR.Communication.Framing
{
    public class Prefixed32LittleEndian : LengthPrefix
    {
        public override int PrefixLength => 4;

        public override void Write(Memory<byte> memory, int value)
        {
            BinaryPrimitives.WriteInt32LittleEndian(memory.Span, value);
        }

        public override int Convert(ReadOnlySequence<byte> bytes)
        {
            return BinaryPrimitives.ReadInt32LittleEndian(bytes.ToArray());
        }
    }
}
