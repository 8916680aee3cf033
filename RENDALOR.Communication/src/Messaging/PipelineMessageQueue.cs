using System;
using System.Buffers;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using RENDALOR.Alerts;
using RENDALOR.Communication.Framing;
using RENDALOR.Communication.Pipelines;
using RENDALOR.Helpers;

namespace RENDALOR.Communication.Messaging
{
    /// <summary>
    /// Runs one background loop that pulls messages from the reader and writes each non-empty one
    /// to the channel; the channel is completed when the loop ends.
    /// </summary>
    public class PipelineMessageQueue : MessageQueue<ReadOnlySequence<byte>>
    {
        /// <summary>
        /// Cancels the running read loop of this queue. A new source is created each time the queue is started.
        /// </summary>
        protected CancellationTokenSource Cancel = new();

        /// <summary>
        /// Set inside the loop task, not in Start, so two quick Start calls can both pass the check
        /// before either loop begins.
        /// </summary>
        private bool _isRunning;

        private Task _loop = Task.CompletedTask;

        private readonly IFramingStrategy? _framingStrategy;
        protected IReader Reader;

        #region Constructors

        /// <summary>
        /// Creates a MessageQueue with reader that reads bytes from a stream, socket, device, etc. and given buffer, capaciiyt, and strategy when the queue is full.
        /// </summary>
        /// <param name="reader">Thing that reads bytes. Cannot be null.</param>
        /// <param name="separator">Strategy for delimiting buffer into a value</param>
        /// <param name="queueCapacity">Maximum number of bytes that can be queued to read. Use 0 or -1 for unlimited in either direction.</param>
        /// <param name="queueFullStrategy">Strategy to use if queue is reaches capacity. Default is to wait to write messages.</param>
        public PipelineMessageQueue(IReader reader, IFramingStrategy separator,
            int queueCapacity, QueueFullStrategy queueFullStrategy = QueueFullStrategy.Wait)
            : this(reader, separator, queueCapacity, queueFullStrategy, false)
        {
        }

        /// <summary>
        /// Creates an unbounded MessageQueue with reader that reads bytes from a stream, socket, device, etc. and given buffer.
        /// </summary>
        /// <param name="reader">Thing that reads bytes. Cannot be null.</param>
        /// <param name="separator">Strategy for delimiting buffer into a value</param>
        public PipelineMessageQueue(IReader reader, IFramingStrategy separator)
            : this(reader, separator, -1)
        {
        }

        /// <summary>
        /// Creates a MessageQueue with IFrameReader reader that reads discrete frames from a stream, socket, device, etc. with given buffer size.
        /// 
        /// NOTE: IFrameReaders do not require a separation strategy be supplied.
        /// </summary>
        /// <param name="queueCapacity">Maximum number of bytes that can be queued to read. Use 0 or -1 for unlimited in either direction.</param>
        /// <param name="reader">Thing that reads bytes. Cannot be null.</param>
        /// <param name="queueFullStrategy">Strategy to use if queue is reaches capacity. Default is to wait to write messages.</param>
        public PipelineMessageQueue(IFrameReader reader, int queueCapacity,
            QueueFullStrategy queueFullStrategy = QueueFullStrategy.Wait)
            : this(reader, null, queueCapacity, queueFullStrategy)
        {
        }

        /// <summary>
        /// Creates an unbounded MessageQueue with IFrameReader reader that reads discrete frames from a stream, socket, device, etc. with given buffer size.
        /// 
        /// NOTE: IFrameReaders do not require a separation strategy be supplied.
        /// </summary>
        /// <param name="reader">Thing that reads bytes. Cannot be null.</param>
        public PipelineMessageQueue(IFrameReader reader)
            : this(reader, -1)
        {
        }

        /// <summary>
        /// When useThisIfReaderIsNull is true and no reader is given, a subclass that itself
        /// implements IReader serves as its own reader.
        /// </summary>
        protected PipelineMessageQueue(IReader? reader, IFramingStrategy? separator,
            int queueCapacity, QueueFullStrategy queueFullStrategy, bool useThisIfReaderIsNull)
            : base(queueCapacity, queueFullStrategy)
        {
            // Non-short-circuit '&' evaluates both operands; the result is the same as '&&' for
            // two bools.
            if (reader == null & useThisIfReaderIsNull)
            {
                reader = this as IReader;
            }
            if (reader == null)
            {
                throw new ArgumentNullException(nameof(Reader), "Reader cannot be null in a MessageQueue");
            }

            Reader = reader;
            _framingStrategy = separator;
            // Without framing, only an IFrameReader yields whole messages, so any other reader
            // needs a strategy.
            if (_framingStrategy == null && Reader is not IFrameReader)
            {
                throw new NotSupportedException("An IMessageSeparationStrategy must be supplied to the MessageQueue if" +
                                                " the reader is not an IFrameReader to avoid unpredictable behavior and" +
                                                " infinite reads.");
            }
        }
        #endregion

        public override void Start()
        {
            // Start is a no-op while a loop is running and not cancelled; after Stop the new loop
            // waits for the old loop to exit.
            if (_isRunning && !Cancel.IsCancellationRequested)
            {
                return;
            }

            if (_framingStrategy != null && Reader is not IReadPipeline)
            {
                throw new ArgumentInvalidAlert("Framing strategies can only be applied to IReadPipelines.", nameof(Reader));
            }

            var previous = _loop;

            // A fresh source is needed because a cancelled token cannot be reset for a new run.
            Cancel = new CancellationTokenSource();
            // The new channel is in place before Start returns, so reads after Start never meet
            // the channel the old loop completes.
            InitializeChannel();
            // Exceptions from the loop, including the checks below, are not seen by the caller of
            // Start.
            _loop = RunAfterAsync(previous, _channel, Cancel.Token);
            AsyncHelpers.FireAndForget(_loop);
        }

        private async Task RunAfterAsync(Task previous, Channel<ReadOnlySequence<byte>> channel, CancellationToken cancel)
        {
            await Task.WhenAny(previous).ConfigureAwait(false);
            await RunContinuousMessageSplitting(channel, cancel).ConfigureAwait(false);
        }

        public override void Stop()
        {
            // Only signals cancellation; the loop exits at its next await or check, and completes
            // the channel then.
            Cancel?.Cancel();
        }

        private async Task RunContinuousMessageSplitting(Channel<ReadOnlySequence<byte>> channel, CancellationToken cancel)
        {
            _isRunning = true;

            // Framed reads need the pipeline interface; unframed reads use IReader.ReadAsync
            // directly.
            var pipeReader = Reader as IReadPipeline;
            if (_framingStrategy != null && pipeReader == null)
            {
                throw new ArgumentInvalidAlert("Framing strategies can only be applied to IReadPipelines.", nameof(Reader));
            }

            try
            {
                // The loop also ends without cancellation once the reader reports disconnected.
                while (!cancel.IsCancellationRequested && Reader.IsConnected)
                {
                    ReadOnlySequence<byte> data;
                    if (_framingStrategy == null)
                    {
                        data = await Reader.ReadAsync(cancel).ConfigureAwait(false);
                    }
                    else
                    {
                        data = await _framingStrategy.ReadAsync(pipeReader!, true, cancel).ConfigureAwait(false);
                    }

                    // Empty reads are dropped so consumers only ever receive non-empty messages.
                    if (!data.IsEmpty)
                    {
                        // With the Wait strategy on a bounded channel this await blocks until
                        // space frees, so a full queue slows reading.
                        await channel.Writer.WriteAsync(data, cancel).ConfigureAwait(false);
                    }
                }
            }
            catch (OperationCanceledException)
            {
                // Task cancelled; exit out of gracefully
            }
            finally
            {
                // Completing signals consumers that no more messages follow; a later write to this
                // channel would fail, which is why each Start initializes the channel again.
                channel.Writer.Complete();
                _isRunning = false;
            }
        }
    }
}
