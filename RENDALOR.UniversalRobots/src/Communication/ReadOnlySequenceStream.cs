using System;
using System.Buffers;
using System.IO;

namespace RENDALOR.Communication
{
    /// <summary>
    /// A read-only, forward-only stream over the bytes of a <see cref="ReadOnlySequence{T}"/>.
    /// </summary>
    internal class ReadOnlySequenceStream : Stream
    {
        private readonly long _length;
        private ReadOnlySequence<byte> _remaining;

        public ReadOnlySequenceStream(in ReadOnlySequence<byte> sequence)
        {
            _remaining = sequence;
            _length = sequence.Length;
        }

        public override bool CanRead => true;
        public override bool CanSeek => false;
        public override bool CanWrite => false;
        public override long Length => _length;
        public override long Position { get => _length - _remaining.Length; set => throw new NotSupportedException(); }

        public override int Read(byte[] buffer, int offset, int count)
        {
            var read = (int)Math.Min(count, _remaining.Length);
            _remaining.Slice(0, read).CopyTo(buffer.AsSpan(offset, read));
            _remaining = _remaining.Slice(read);
            return read;
        }

        public override void Flush() { }
        public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
        public override void SetLength(long value) => throw new NotSupportedException();
        public override void Write(byte[] buffer, int offset, int count) => throw new NotSupportedException();
    }
}
