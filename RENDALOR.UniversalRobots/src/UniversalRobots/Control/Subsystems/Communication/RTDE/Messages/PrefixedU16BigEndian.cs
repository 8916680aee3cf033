/*
 * Two-byte big-endian size prefix whose value counts the prefix itself. Write adds PrefixLength
 * and Convert subtracts it, so the two are inverses.
 */
using System;
using System.Buffers;
using System.Buffers.Binary;
using System.Linq;
using RENDALOR.Communication.Framing;

namespace RENDALOR.UniversalRobots.Control.Subsystems.Communication.RTDE.Messages
{
    // This is an implementation of the RTDE package header, from:
    // https://www.universal-robots.com/articles/ur/real-time-data-exchange-rtde-guide/
    // The protocol uses,
    // ┌────────────────────┬────────────┬──────────┐
    // │        Name        │    Type    │   Size   │
    // │                    │            |(in bits) |
    // ├────────────────────┴────────────┼──────────┤
    // │              Size               │    16    │
    // ├─────────────────────────────────┼──────────┤
    // │              Type               │    8     │
    // ├─────────────────────────────────┼──────────┤
    // │              Payload            │ Size - 3 │
    // └─────────────────────────────────┴──────────┘
    internal class PrefixedU16BigEndian : LengthPrefix
    {
        public override int PrefixLength => 2;

        /// <summary>
        /// For example, a value of 5 is written as 7 in the first two bytes of memory. Values above
        /// 65533 do not fit in the ushort.
        /// </summary>
        public override void Write(Memory<byte> memory, int value) => BinaryPrimitives.WriteUInt16BigEndian(memory.Span, (ushort) (value + PrefixLength));

        /// <summary>
        /// Reads the first two bytes as big-endian and removes the prefix's own length, so 0x0007
        /// yields 5.
        /// </summary>
        public override int Convert(ReadOnlySequence<byte> bytes) => (int)BinaryPrimitives.ReadUInt16BigEndian(bytes.ToArray()) - PrefixLength;
    }
}
