using System;
using System.IO;
using System.Linq;

namespace RENDALOR.UniversalRobots.Control.Subsystems.Communication.RTDE.Helpers
{
    /// <summary>
    /// Only byte and double are written here, and each double is written in wire (big-endian)
    /// order.
    /// </summary>
    internal class RENDALOR_BigEndianBinaryWriter : IDisposable
    {
        private readonly BinaryWriter _binaryWriter;

        /// <summary>
        /// Disposing this writer disposes the BinaryWriter and with it the stream.
        /// </summary>
        public RENDALOR_BigEndianBinaryWriter(Stream stream) => _binaryWriter = new BinaryWriter(stream);

        /// <summary>
        /// Writes using uint8, doesn't need to be BE since it's only a single byte.
        /// </summary>
        public void Write(Byte value) => _binaryWriter.Write(value);

        /// <summary>
        /// Writes using big endian convention into the underlying stream.
        /// </summary>
        public void Write(double value) => _binaryWriter.Write(ToBigEndian(BitConverter.GetBytes(value)));

        /// <summary>
        /// Takes localArchitectureBytes and returns bytes that are big endian.
        /// Implementation from: https://stackoverflow.com/a/9681481
        /// </summary>
        private static byte[] ToBigEndian(byte[] localArchitectureBytes)
        {
            // BitConverter gives host-order bytes, so little-endian hosts reverse them to get wire
            // order.
            return BitConverter.IsLittleEndian 
                ? Enumerable.Reverse(localArchitectureBytes).ToArray() 
                : localArchitectureBytes;
        }

        public void Dispose() => _binaryWriter.Dispose();
    }
}
