using System;
using System.IO;
using System.Linq;

namespace RENDALOR.UniversalRobots.Control.Subsystems.Communication.RTDE.Helpers
{
    /// <summary>
    /// Reads big-endian values from the stream and turns them into host-order numbers. Disposing
    /// this reader disposes the BinaryReader and with it the stream.
    /// </summary>
    internal class BigEndianStreamReader : IDisposable
    {
        private readonly BinaryReader _binaryReader;

        public BigEndianStreamReader(Stream stream) => _binaryReader = new BinaryReader(stream);

        /// <summary>
        /// Converts next 8 bytes in the stream (treating them as big endian) to a double.
        /// </summary>
        public double ReadDouble()
        {
            // ReadBytes returns fewer bytes at the end of the stream. The BitConverter call then
            // throws on too short an array, or reads the wrong bytes after the reversal.
            var doubleBytes = _binaryReader.ReadBytes(8);
            doubleBytes = ToLocalEndianness(doubleBytes);
            return BitConverter.ToDouble(doubleBytes, 0);
        }

        /// <summary>
        /// Converts next 4 bytes in the stream (treating them as big endian) to a uint.
        /// </summary>
        public uint ReadUInt32()
        {
            var uintBytes = _binaryReader.ReadBytes(4);
            uintBytes = ToLocalEndianness(uintBytes);
            return BitConverter.ToUInt32(uintBytes, 0);
        }

        /// <summary>
        /// Converts next 8 bytes in the stream (treating them as big endian) to a ulong.
        /// </summary>
        public ulong ReadUInt64()
        {
            var bytes = _binaryReader.ReadBytes(8);
            bytes = ToLocalEndianness(bytes);
            return BitConverter.ToUInt64(bytes, 0);
        }

        /// <summary>
        /// Converts next 48 bytes (treated as big endian) to double[6]
        /// </summary>
        public double[] ReadVector6D()
        {
            // The six values are read in array order, so index 0 is the first value on the wire.
            return new[] {ReadDouble(), ReadDouble(), ReadDouble(), ReadDouble(), ReadDouble(), ReadDouble()};
        }

        /// <summary>
        /// Takes bigEndianBytes and returns bytes that correspond to the architecture. Most architectures will use little endianness.
        /// Implementation from: https://stackoverflow.com/a/9681481
        /// </summary>
        private static byte[] ToLocalEndianness(byte[] bigEndianBytes)
        {
            // Only little-endian hosts need the bytes reversed. On big-endian hosts the wire order
            // is already the host order.
            return BitConverter.IsLittleEndian 
                ? Enumerable.Reverse(bigEndianBytes).ToArray() 
                : bigEndianBytes;
        }

        public void Dispose() => _binaryReader.Dispose();
    }
}
