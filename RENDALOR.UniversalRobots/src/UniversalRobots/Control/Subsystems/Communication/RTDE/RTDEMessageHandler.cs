using System;
using System.Buffers;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using RENDALOR.Communication.Messaging;
using RENDALOR.Communication.Messaging.Pipelines.TCP;
using RENDALOR.Kinematics;
using RENDALOR.Objects;
using RENDALOR.Objects.Mechanisms;
using RENDALOR.Spatial;
using RENDALOR.UniversalRobots.Control.Subsystems.Communication.RTDE.Messages;
using RENDALOR.Units.Time;

namespace RENDALOR.UniversalRobots.Control.Subsystems.Communication.RTDE
{
    /// <summary>
    /// Decodes RTDE messages from a length-prefixed TCP pipeline, forwards robot state to the
    /// owning manager, and releases callers waiting on a state or start/pause message.
    /// </summary>
    internal class RTDEMessageHandler
         : SerializedMessageHandler<Message>
    {
        /// <summary>
        /// This <see langword="property" /> is set internally when streaming is
        /// started or paused, and should not be modified externally.
        /// </summary>
        public RTDEStreamingState StreamingState { get; internal set; }
            = RTDEStreamingState.Paused;

        private readonly RTDEManager _manager;
        /// <summary>
        /// Each wait replaces this task with a new unstarted one, so a message only releases the
        /// most recent waiter.
        /// </summary>
        private Task _executionReceived;
        private Task _stateReceived;

        // Private constructor used by the public constructor.  This is because we need to create
        // a serialization strategy for the message handler's message queue.
        private RTDEMessageHandler(PipelineMessageQueue queue)
            : base(queue, new RTDEMessageSerializer())
        {}

        /// <summary>
        /// Creates and initialises an instance of the <see cref="RTDEMessageHandler" />
        /// class with a <see cref="TCPClient" />, a <see cref="RTDEManager" />
        /// reference and an optional queue size value.
        /// </summary>
        /// <param name="subsystem">
        /// The <see cref="RTDEManager" /> subsystem which owns this
        /// handler.
        /// </param>
        /// <param name="client">
        /// The client .
        /// </param>
        /// <param name="queueSize">
        /// The maximum queue size which the message handler will accept before it
        /// starts to apply it's configured <see cref="QueueFullStrategy" />.
        /// </param>
        public RTDEMessageHandler(
            RTDEManager subsystem, TCPClient client, int queueSize = 1)
            : this(new PipelineMessageQueue(
                client,
                new PrefixedU16BigEndian(),
                queueSize,
                QueueFullStrategy.DropOldest))
        {
            _manager = subsystem;

            // An explicitly assigned mechanism wins; otherwise the first mechanism the controller
            // controls is used, and this may be null if there is none.
            var mechanism = subsystem.Mechanism
                            ?? subsystem.Controller.Controlled.OfType<Mechanism>().FirstOrDefault();

            var graph = mechanism as KinematicGraph;
            // A mechanism that is already a graph is used as is, so no second graph wraps it; a
            // null mechanism leaves this property null.
            Mechanism = graph ?? (mechanism is not null
                                     ? new KinematicGraph(mechanism, default(RepresentationLevel))
                                     : null);
        }

        public KinematicGraph Mechanism { get; }

        public override async Task OnMessageReceivedAsync(
            Message received, CancellationToken cancel)
        {
            // The base handling runs first, so the message has been fully processed by the base
            // before state is applied or waiters are released.
            await base.OnMessageReceivedAsync(received, cancel);
            await OnMessageReceivedInternal(received);
        }

        private Task OnMessageReceivedInternal(Message received)
        {
            if (received is not null)
            {
                // Message types other than these three are ignored.
                switch (received.MessageType)
                {
                    case MessageType.Start:
                        OnStartMessageReceived();
                        break;
                    case MessageType.Pause:
                        OnPauseMessageReceived();
                        break;
                    case MessageType.DataPackage:
                        OnStateMessageReceived(received);
                        break;
                }
            }

            return Task.CompletedTask;
        }

        private void OnStateMessageReceived(Message received)
        {
            // The state is pushed to the manager before the waiter is released, so an awaiting
            // caller sees the updated state.
            var state = new OutputDataPackage(received.Payload).GetState(Mechanism, _manager);
            _manager.UpdateState(state);

            // Unblock anything waiting on this message before we continue.
            StartIfPending(_stateReceived);
        }

        private void OnStartMessageReceived()
        {
            // The state is set before the waiter is released, so the caller reads the new value
            // once its wait ends.
            StreamingState = RTDEStreamingState.Started;
            StartIfPending(_executionReceived);
        }

        private void OnPauseMessageReceived()
        {
            StreamingState = RTDEStreamingState.Paused;
            // Unblock whatever is awaiting this message before we continue.
            StartIfPending(_executionReceived);
        }

        private static void StartIfPending(Task task)
        {
            // Only a task still in the Created state is started, so a task that has already run or
            // been cancelled by its timeout is never started twice.
            if (task?.Status == TaskStatus.Created) task.Start();
        }

        /// <summary>
        /// Asynchronously awaits the next streaming message or,
        /// whichever is first, the timeout of this method occurring.
        /// </summary>
        /// <param name="maxTime">A timeout for awaiting the next received message.</param>
        /// <returns>
        /// A <see cref="Task" /> which asynchronously waits until the
        /// next streaming message is received or the timeout occurs.
        /// </returns>
        public async Task AwaitStreamingMessage(s maxTime)
        {
            // The task is never started by anything but an incoming message, so if none arrives
            // the token cancels it and the await throws a TaskCanceledException.
            var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(maxTime.Value));
            _executionReceived = new Task(() => { }, timeout.Token);

            await AwaitSingleMessage(_executionReceived);
        }

        /// <summary>
        /// This <see langword="method" /> can be used to await the next state message
        /// sent by the <see cref="RTDEClient" />, though it may time out if it
        /// waits for too long or the handler is stopped.
        /// </summary>
        /// <returns>
        /// A <see cref="Task" /> which completes when the message has been read,
        /// or times out if the maximum run time has been reached.
        /// </returns>
        public async Task AwaitStateMessage(s maxTime)
        {
            // The maxTime value is read as seconds, so a value of 2 gives a two second timeout.
            var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(maxTime.Value));
            _stateReceived = new Task(() => { }, timeout.Token);
            await AwaitSingleMessage(_stateReceived);
        }

        /// <summary>
        /// The caller's task completes only when a matching message starts it or its token cancels
        /// it.
        /// </summary>
        private async Task AwaitSingleMessage(Task task)
        {
            // The running state is captured first, so the handler is stopped again only if this
            // method started it.
            var isRunning = IsRunning;

            // Only a running handler reads the message that completes the task.
            if (!isRunning) Start();

            try
            {
                await task;
            }
            finally
            {
                // Leave the handler as it was found, also if we got to this point
                // through a timeout, to make sure the queue isn't in an invalid state.
                if (!isRunning) Stop(false);
            }
        }
    }
}
