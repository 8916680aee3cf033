/*
 * Maintains an RTDE link to a Universal Robots controller and exposes its state and signals
 * through the subsystem interfaces. The first call that needs the link opens a TCP client,
 * negotiates the output and input recipes, and creates an RTDEMessageHandler that receives
 * incoming state messages. Start, GetStateAsync and the signal getters and setters all pass
 * through EnsureInitialization first. Signal writes skip the handler: they frame and send an input
 * data package stamped with the negotiated recipe id straight to the client. Changing the address
 * or the mechanism calls Stop(true), which discards the client and handler so that the next call
 * reconnects.
 */
using RENDALOR.Alerts;
using RENDALOR.Communication;
using RENDALOR.Communication.Framing;
using RENDALOR.Communication.Messaging.Pipelines.TCP;
using RENDALOR.Communications;
using RENDALOR.Control;
using RENDALOR.Control.Subsystems;
using RENDALOR.Control.Subsystems.Communication;
using RENDALOR.Control.Subsystems.Signals;
using RENDALOR.Helpers;
using RENDALOR.Objects.Mechanisms;
using RENDALOR.Reflection;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Tasks;
using RENDALOR.Units;
using RENDALOR.Units.Electrical;
using V = RENDALOR.Units.Electrical.Voltage;
using RENDALOR.Units.Time;
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Net;
using System.Runtime.Serialization;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using RENDALOR.Communication.Messaging.Serializers;
using RENDALOR.UniversalRobots.Control.Subsystems.Communication.RTDE.Messages;

using static System.FormattableString;

namespace RENDALOR.UniversalRobots.Control.Subsystems.Communication.RTDE
{
    [ControllerCapabilityImplementation("RTDE", "Communicates with a Universal Robots controller via the Real-time Data Exchange (RTDE) protocol.", typeof(URController), "3.3.0.145", true)]
    [DataContract]
    public partial class RTDEManager : StateReceivingSubsystem, ICloneable<IControllerSubsystem>, IRemoteControllerSubsystem, IGettableSignalSubsystem, ISettableSignalSubsystem
    {
        #region Variables

        /// <summary>
        /// Outgoing messages are serialized first and then framed. The single incoming reply read
        /// during setup is unframed and then deserialized, so both objects must agree on the
        /// message layout.
        /// </summary>
        private readonly IFramingStrategy framingStrategy;
        private readonly ISerializer serializer;
        
        /// <summary>
        /// The handler's presence is the initialization flag. It is created and cleared together
        /// with Client, so a null handler always goes with a missing client.
        /// </summary>
        private RTDEMessageHandler _handler;
        private Mechanism _mechanism;
        /// <summary>
        /// Holds the id from the most recent input setup reply. Every input data package built in
        /// SetSignalValue carries it.
        /// </summary>
        private byte _inputRecipeId;
        private bool _monitorSignals;

        /// <summary>
        /// Filled only by TryMapSignalAsync and never checked for duplicates, so a signal mapped
        /// twice appears twice.
        /// </summary>
        internal readonly IList<ElectricSignal> MappedSignals;
        
        #endregion

        #region Properties

        [DataMember]
        private IPAddress? IP { get; set; }
        [DataMember]
        internal Mechanism? Mechanism
        {
            get => _mechanism;
            // Stop returns early while nothing is initialized, so before the first connection this
            // setter only stores the value.
            private set
            {
                _mechanism = value;
                Stop(true);
            }
        }
        private bool IsInitialized => _handler is not null;
        public override bool IsRunning => _handler?.IsRunning == true;
        protected TCPClient? Client { get; private set; }

        /// <summary>
        /// With no handler, the streaming state reads as Paused, so Start always sends a start
        /// request after a reconnect.
        /// </summary>
        private RTDEStreamingState StreamingState => _handler is null ? RTDEStreamingState.Paused : _handler.StreamingState;
        #endregion

        #region Constructors

        /// <summary>
        /// Messages are framed by RTDE's two-byte big-endian size and serialized as a type byte
        /// followed by the payload.
        /// </summary>
        public RTDEManager(IPAddress? ip = null, Mechanism? mechanism = null)
        {
            framingStrategy = new PrefixedU16BigEndian();
            serializer = new RTDEMessageSerializer();
            MappedSignals = new List<ElectricSignal>();
            IP = ip;
            _mechanism = mechanism;
        }

        #endregion

        #region Methods

        /// <summary>
        /// The parsed port is discarded and the controller is always reached on 30004. A hint that
        /// fails to parse leaves IP untouched. A new address closes the current connection so that
        /// the next call connects to it.
        /// </summary>
        public override bool TrySetNetworkIdentity(string? hint)
        {
            if (!this.TryParseIPAndPort(hint, out var ip, out var _))
                return false;

            // An unchanged address keeps the existing connection.
            if (ip.Equals(IP))
                return true;

            this.IP = ip;
            Stop(true);

            return true;
        }

        /// <summary>
        /// Connects to port 30004 and sets up the output and input recipes once per connection.
        /// IsInitialized is true as soon as the handler exists; a failed connect or read releases
        /// the client and handler again, so the next call connects anew.
        /// </summary>
        private async Task<bool> EnsureInitialization()
        {
            if (IsInitialized)
                return true;

            // A null IP is not guarded here, and the failure would surface inside TCPClient or at
            // ConnectAsync.
            Client = new TCPClient(IP!, 30004);
            _handler = new RTDEMessageHandler(this, Client);

            try
            {
                await Client.ConnectAsync();
                //set up recipe
                var msg = new Message(MessageType.SetupOutputs, new ReadOnlySequence<byte>(Encoding.UTF8.GetBytes(OutputDataPackage.SetupPayload)));
                await framingStrategy.WriteAsync(Client, serializer.Serialize(msg));

                //dont care about the result
                await framingStrategy.ReadAsync(Client);

                // The output setup's reply is discarded; the input recipe id is taken from the reply
                // to the input setup.
                msg = new Message(MessageType.SetupInputs, new ReadOnlySequence<byte>(Encoding.UTF8.GetBytes(InputDataPackage.SetupPayload)));
                await framingStrategy.WriteAsync(Client, serializer.Serialize(msg));

                var results = await framingStrategy.ReadAsync(Client);
                var available = serializer.Deserialize<Message>(ref results);
                // The first payload byte of the input setup reply is the recipe id stamped on every
                // input data package sent by SetSignalValue.
                _inputRecipeId = available.Payload.Slice(0, 1).ToArray()[0];
            }
            catch
            {
                Client.Disconnect();
                Client = null;
                _handler = null;
                throw;
            }

            // Reaching this line means the handler exists, so the method returns true or throws;
            // it never returns false.
            return IsInitialized;
        }
        public override async Task Start()
        {
            // A running handler means the stream was already started, so no second start request
            // is sent.
            if (IsRunning)
                return;

            if (!await EnsureInitialization())
                return;

            // The handler starts receiving before the start request is written, so the confirming
            // message is read by the handler.
            _handler!.Start();

            // A stream already confirmed as Started needs no new request; only the handler had to
            // be restarted.
            if (StreamingState == RTDEStreamingState.Started)
                return;

            _handler.StreamingState = RTDEStreamingState.Starting;
            // The wait is set up before the request is sent, so a quick reply is not missed.
            var confirmed = _handler.AwaitStreamingMessage((s)1d);
            await framingStrategy.WriteAsync(Client!, serializer.Serialize(new Message(MessageType.Start)));
            await confirmed;
        }

        /// <summary>
        /// The Pause request is sent without awaiting, so a write failure does not reach the
        /// caller. Without closeConnection, the client and handler survive, and a later Start
        /// reuses the connection.
        /// </summary>
        public override void Stop(bool closeConnection = false)
        {
            if (!IsInitialized)
                return;

            _handler!.StreamingState = RTDEStreamingState.Pausing;
            _handler!.Stop(closeConnection);
            AsyncHelpers.FireAndForget(framingStrategy.WriteAsync(Client!, serializer.Serialize(new Message(MessageType.Pause))));

            if (!closeConnection)
                return;

            Client!.Disconnect();
            Client = null;
            _handler = null;
        }

        /// <summary>
        /// Only the address and mechanism are copied. The clone starts unconnected, with no mapped
        /// signals and with monitoring off.
        /// </summary>
        public override IControllerSubsystem Clone() => new RTDEManager(IP, Mechanism);

        public bool MonitorSignals
        {
            get => _monitorSignals;
            set
            {
                // Setting the current value again does nothing, so the handler is not restarted or
                // stopped twice.
                if (value == _monitorSignals)
                    return;

                _monitorSignals = value;

                // Before the first connection there is no handler; the flag is kept and
                // monitoring runs once the handler is started.
                if (_monitorSignals)
                    _handler?.Start();
                else if (IsRunning)
                    _handler!.Stop();
            }
        }

        /// <summary>
        /// Uses the signal's own mapping string and checks it the same way an explicit string
        /// override is checked.
        /// </summary>
        public async Task<bool> TryMapSignalAsync(ElectricSignal signal, CancellationToken? cancel = default, BackgroundProgress? progress = default)
            => await TryMapSignalAsync(signal, signal.GetMapping());
        /// <summary>
        /// Numeric overrides are rejected with NotSupportedException and never return false.
        /// </summary>
        public Task<bool> TryMapSignalAsync(ElectricSignal signal, int mappingOverride, CancellationToken? cancel = null, BackgroundProgress? progress = default)
            => throw new NotSupportedException("Signal mapping failure: the mapping cannot be overriden.");
        public Task<bool> TryMapSignalAsync(ElectricSignal signal, string? mappingOverride, CancellationToken? cancel = default, BackgroundProgress? progress = default)
        {
            if (!IsValidMapping(signal, mappingOverride!))
                return Task.FromResult(false);

            MappedSignals.Add(signal);
            return Task.FromResult(true);
        }

        /// <summary>
        /// A mapping is valid only when it parses and both its quantization and its direction match
        /// the signal's. For example, an analog output mapping on a digital signal is refused.
        /// </summary>
        private static bool IsValidMapping(ElectricSignal signal, string? mapping)
            => SignalIdentifier.TryParse(mapping!, out var matched) && signal.Quantization == matched.Quantization &&
                signal.Direction == matched.Direction;

        /// <summary>
        /// An unparsable mapping yields NaN. Otherwise the method waits for one state message and
        /// then returns the value already held on the signal, which the handler's state processing
        /// is expected to refresh.
        /// </summary>
        public async Task<V> GetSignalValueAsync(ElectricSignal signal, CancellationToken? cancel = default, BackgroundProgress? progress = default)
        {
            if (!await EnsureInitialization())
                return (V)double.NaN;

            if (!SignalIdentifier.TryParse(signal.GetMapping(), out var matched))
                return (V)double.NaN;

            await _handler!.AwaitStateMessage((s)1d);

            return signal.State.Value;
        }
        public async Task<bool> TrySetSignalValueAsync(ElectricSignal signal, V value, CancellationToken? cancel = default, BackgroundProgress? progress = default)
        {
            if (!await EnsureInitialization())
                return false;
            if (!SignalIdentifier.TryParse(signal.GetMapping()!, out var matched))
                return false;

            // Only controller outputs can be written; input mappings return false without sending
            // anything.
            if (matched.Direction != Direction.Out)
                return false;

            // Analog outputs receive a fraction of 10 V, while digital outputs receive true for
            // any voltage strictly above 0 V.
            if (matched.Quantization == SignalQuantization.Analog)
            {
                // Only the upper bound is clamped: 5 V becomes 0.5, and 12 V becomes 10 / 10 =
                // 1.0.
                var normalized = System.Math.Min(value.Value, 10d) / 10d;
                await SetSignalValue(matched, normalized, cancel);
            }
            else
                await SetSignalValue(matched, value > (V)0d, cancel);

            return true;
        }
        public async Task<bool> TrySetSignalValueAsync(ElectricSignal signal, bool value, CancellationToken? cancel = default, BackgroundProgress? progress = default)
        {
            if (!await EnsureInitialization())
                return false;
            if (!SignalIdentifier.TryParse(signal.GetMapping()!, out var matched))
                return false;

            if (matched.Direction != Direction.Out)
                return false;

            if (matched.Quantization == SignalQuantization.Analog)
            {
                // A true value drives an analog output to full scale (1.0), and false drives it to
                // 0.
                var asDouble = value ? 1d : 0d;
                await SetSignalValue(matched, asDouble, cancel);
            }
            else
                await SetSignalValue(matched, value, cancel);

            return true;
        }

        private async Task SetSignalValue(SignalIdentifier signal, object value, CancellationToken? cancel)
        {
            // The recipe id must come from a completed input setup, which every caller ensures by
            // awaiting EnsureInitialization first.
            var package = new InputDataPackage(_inputRecipeId, signal, value);

            var message = new Message(MessageType.DataPackage, package.Bytes);
            // A missing token becomes CancellationToken.None, so the write cannot be cancelled.
            await framingStrategy.WriteAsync(Client!, serializer.Serialize(message), cancel ?? CancellationToken.None);
        }

        public override async Task<IControllerState?> GetStateAsync(CancellationToken? cancel = default, BackgroundProgress? progress = default)
        {
            if (!await EnsureInitialization())
                return null;

            // While the handler is running, State is assumed current and is returned at once.
            // Otherwise the method waits for one state message first. A State that is not an
            // IControllerState yields null.
            if (!_handler!.IsRunning)
                await _handler.AwaitStateMessage((s)1d);

            return State as IControllerState;
        }
        #endregion
    }
}
