using System;
using System.Buffers;
using System.IO;
using System.IO.Pipelines;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using RENDALOR.Communication.Framing;
using RENDALOR.Communication.Pipelines;
using Xunit;

namespace RENDALOR.Tests.Communication
{
    public class FramingTests
    {
        /// <summary>An in-memory pipe: what is written to it is read back from it.</summary>
        internal class MemoryPipeline : DuplexPipeline
        {
            private readonly Pipe _pipe = new Pipe(new PipeOptions(minimumSegmentSize: 256));
            public override PipeReader Reader => _pipe.Reader;
            public override PipeWriter Writer => _pipe.Writer;
            public override bool IsConnected => true;

            public async Task FeedAsync(byte[] bytes) => await _pipe.Writer.WriteAsync(bytes);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public async Task LengthPrefixReassemblesSplitAndJoinedFrames(bool bigEndian)
        {
            IFramingStrategy framing = bigEndian ? new Prefixed32BigEndian() : new Prefixed32LittleEndian();
            var longBody = Enumerable.Range(0, 5000).Select(i => (byte)i).ToArray();

            var encoder = new MemoryPipeline();
            await framing.WriteAsync(encoder, longBody);
            await framing.WriteAsync(encoder, new byte[] { 42 });
            var wire = (await encoder.ReadAllBytesAsync(true, default)).ToArray();
            Assert.Equal(bigEndian ? new byte[] { 0, 0, 0x13, 0x88 } : new byte[] { 0x88, 0x13, 0, 0 }, wire.Take(4));

            // The first frame arrives split inside its prefix, its rest joined with the second frame.
            var receiver = new MemoryPipeline();
            await receiver.FeedAsync(wire.Take(2).ToArray());
            var first = framing.ReadAsync(receiver).AsTask();
            await Task.Delay(50);
            Assert.False(first.IsCompleted);
            await receiver.FeedAsync(wire.Skip(2).ToArray());

            Assert.Equal(longBody, (await first).ToArray());
            Assert.Equal(new byte[] { 42 }, (await framing.ReadAsync(receiver)).ToArray());

            await receiver.FeedAsync(new byte[] { 0xFF, 0xFF, 0xFF, 0xFF });
            await Assert.ThrowsAsync<InvalidDataException>(async () => await framing.ReadAsync(receiver));
        }

        [Fact]
        public async Task ByteSeparatorSplitsOnSeparatorAndAddsItOnlyWhenMissing()
        {
            IFramingStrategy framing = new ByteSeparator(10);
            var pipeline = new MemoryPipeline();

            await pipeline.FeedAsync(Encoding.ASCII.GetBytes("ab"));
            var first = framing.ReadAsync(pipeline).AsTask();
            await Task.Delay(50);
            Assert.False(first.IsCompleted);
            await pipeline.FeedAsync(Encoding.ASCII.GetBytes("c\nde\n"));

            Assert.Equal("abc", Encoding.ASCII.GetString((await first).ToArray()));
            Assert.Equal("de", Encoding.ASCII.GetString((await framing.ReadAsync(pipeline)).ToArray()));

            await framing.WriteAsync(pipeline, Encoding.ASCII.GetBytes("x"));
            await framing.WriteAsync(pipeline, Encoding.ASCII.GetBytes("y\n"));
            await pipeline.Writer.FlushAsync();
            Assert.Equal("x\ny\n", Encoding.ASCII.GetString((await pipeline.ReadAllBytesAsync(true, default)).ToArray()));
        }
    }
}
