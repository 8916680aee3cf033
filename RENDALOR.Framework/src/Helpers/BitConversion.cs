/*
 * Converts primitive values to byte arrays in a chosen byte order, and pulls bit fields out of
 * unsigned integers. Each conversion method takes the host-order bytes from BitConverter and
 * passes them to EnsureEndianness. That method reverses the bytes only when the requested order
 * differs from the machine's.
 */
using System;

namespace RENDALOR.Helpers
{
    public static class BitConversion
    {
        #region GetValue

        public static uint GetSubValue(uint initial, int startingIndex, int count)
        {
            // The mask is count one-bits, built as 2^count - 1. After the value is shifted right
            // by startingIndex, the mask keeps only the wanted field. For example, 214 (11010110)
            // with startingIndex 2 and count 3 shifts to 53 (110101) and masks with 7, giving 5
            // (101). A count of 0 gives a mask of 0 and so a result of 0.
            uint mask = (uint)(Math.Pow(2, count) - 1);
            return (initial >> startingIndex) & mask;
        }

        #endregion
        #region ToByteArrayConversion

        public static byte[] GetBigEndianBytes(this bool value) => EnsureEndianness(BitConverter.GetBytes(value), false);
        public static byte[] GetBigEndianBytes(this float value) => EnsureEndianness(BitConverter.GetBytes(value), false);
        public static byte[] GetBigEndianBytes(this double value) => EnsureEndianness(BitConverter.GetBytes(value), false);
        /// <summary>
        /// The sbyte is widened to Int16 first, so the result is two bytes with the sign extended;
        /// -1 becomes FF FF. The byte overloads widen the same way, so 5 becomes 00 05 big-endian.
        /// </summary>
        public static byte[] GetBigEndianBytes(this sbyte value) => EnsureEndianness(BitConverter.GetBytes((Int16)value), false);
        public static byte[] GetBigEndianBytes(this Int16 value) => EnsureEndianness(BitConverter.GetBytes(value), false);
        public static byte[] GetBigEndianBytes(this int value) => EnsureEndianness(BitConverter.GetBytes(value), false);
        public static byte[] GetBigEndianBytes(this Int64 value) => EnsureEndianness(BitConverter.GetBytes(value), false);
        public static byte[] GetBigEndianBytes(this byte value) => EnsureEndianness(BitConverter.GetBytes((Int16)value), false);
        public static byte[] GetBigEndianBytes(this UInt16 value) => EnsureEndianness(BitConverter.GetBytes(value), false);
        public static byte[] GetBigEndianBytes(this uint value) => EnsureEndianness(BitConverter.GetBytes(value), false);
        public static byte[] GetBigEndianBytes(this UInt64 value) => EnsureEndianness(BitConverter.GetBytes(value), false);
        public static byte[] GetBigEndianBytes(this char value) => EnsureEndianness(BitConverter.GetBytes(value), false);
        public static byte[] GetLittleEndianBytes(this bool value) => EnsureEndianness(BitConverter.GetBytes(value), true);
        public static byte[] GetLittleEndianBytes(this float value) => EnsureEndianness(BitConverter.GetBytes(value), true);
        public static byte[] GetLittleEndianBytes(this double value) => EnsureEndianness(BitConverter.GetBytes(value), true);
        public static byte[] GetLittleEndianBytes(this sbyte value) => EnsureEndianness(BitConverter.GetBytes((Int16)value), true);
        public static byte[] GetLittleEndianBytes(this Int16 value) => EnsureEndianness(BitConverter.GetBytes(value), true);
        public static byte[] GetLittleEndianBytes(this int value) => EnsureEndianness(BitConverter.GetBytes(value), true);
        public static byte[] GetLittleEndianBytes(this Int64 value) => EnsureEndianness(BitConverter.GetBytes(value), true);
        public static byte[] GetLittleEndianBytes(this byte value) => EnsureEndianness(BitConverter.GetBytes((Int16)value), true);
        public static byte[] GetLittleEndianBytes(this UInt16 value) => EnsureEndianness(BitConverter.GetBytes(value), true);
        public static byte[] GetLittleEndianBytes(this uint value) => EnsureEndianness(BitConverter.GetBytes(value), true);
        public static byte[] GetLittleEndianBytes(this UInt64 value) => EnsureEndianness(BitConverter.GetBytes(value), true);
        public static byte[] GetLittleEndianBytes(this char value) => EnsureEndianness(BitConverter.GetBytes(value), true);

        static byte[] EnsureEndianness(byte[] bytes, bool littleEndian)
        {
            // BitConverter returns bytes in host order, so they are reversed in place only on a
            // mismatch. For example, int 1 on a little-endian host comes out as 01 00 00 00, and a
            // big-endian request reverses it to 00 00 00 01. Single-byte results such as bool are
            // unchanged either way.
            if (littleEndian != BitConverter.IsLittleEndian)
                Array.Reverse(bytes);

            return bytes;
        }

        #endregion
    }
}
