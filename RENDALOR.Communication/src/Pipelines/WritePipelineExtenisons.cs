/*
 * Writes raw memory, a multi-segment sequence or a serialized object to an IWritePipeline. The
 * object overload serializes the value and then either writes the bytes directly or passes them to
 * a framing strategy.
 */
using System;
using System.Buffers;
using System.Threading;
using System.Threading.Tasks;

using RENDALOR.Communication.Framing;
using RENDALOR.Communication.Messaging.Serializers;

#nullable enable
namespace RENDALOR.Communication.Pipelines
{
    public static class WritePipelineExtenisons
    {
        public static async Task WriteAsync(this IWritePipeline pipeline, ReadOnlyMemory<byte> message, CancellationToken cancel)
        {
            if (pipeline.Writer is null)
            {
                throw new ArgumentNullException(paramName:"Pipeline.Writer", message:"Pipeline Writer cannot be null.");
            }

            // This overload calls PipeWriter.WriteAsync directly and issues no separate
            // FlushAsync, unlike the sequence overload below.
            await pipeline.Writer.WriteAsync(message, cancel);
        }

        public static async Task WriteAsync(this IWritePipeline pipeline, ReadOnlySequence<byte> message, CancellationToken cancel)
        {
            if (pipeline.Writer is null)
            {
                throw new ArgumentNullException(paramName:"Pipeline.Writer", message:"Pipeline Writer cannot be null.");
            }
            
            // Each segment is copied into memory of at least its length and then exactly that
            // length is committed. For example, segments of 3 and 5 bytes commit 8 bytes, which
            // are flushed once after the loop.
            foreach (ReadOnlyMemory<byte> segment in message)
            {
                Memory<byte> allowed = pipeline.Writer.GetMemory(segment.Length);
                
                segment.CopyTo(allowed);

                pipeline.Writer.Advance(segment.Length);
            }

            await pipeline.Writer.FlushAsync(cancel);
        }

        public static async Task WriteAsync(
            this IWritePipeline pipeline, 
            object value, 
            ISerializer serializer,
            IFramingStrategy? framingStrategy,
            CancellationToken cancel
        )
        {
            if (pipeline.Writer is null)
            {
                throw new ArgumentNullException(paramName:"Pipeline.Writer", message:"Pipeline Writer cannot be null.");
            }

            ReadOnlyMemory<byte> bytes = serializer.Serialize(value);

            if (framingStrategy is null)
            {
                await WriteAsync(pipeline, bytes, cancel);
            }
            else
            {
                // ToArray allocates a new array, so the frame does not share memory with what
                // Serialize returned.
                ReadOnlyMemory<byte> frame = new ReadOnlyMemory<byte>(bytes.ToArray());
                await framingStrategy.WriteAsync(pipeline, frame, cancel);
            }
        }
    }
}
