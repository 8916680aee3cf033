/*
 * Models a voltage signal socket that holds a current and a default ElectricTension, and forwards
 * each new state to the buses leaving it in the session's communication graph. Setting State
 * raises a property change, queues the new tension on each outgoing bus target through
 * NotifyCommunicationGraph, then raises StateChanged with a fresh ElectricSignalState snapshot.
 * HandleMessageAsync takes tensions arriving as messages, stores them without going through the
 * State setter, and forwards them the same way. The static function block methods all route
 * through Create, which builds and registers a signal on the first call and afterwards only
 * relabels the cached instance.
 */
using RENDALOR.Alerts;
using RENDALOR.Helpers;
using RENDALOR.Objects;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Runtime;
using RENDALOR.Units.Electrical;
using V = RENDALOR.Units.Electrical.Voltage;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Threading.Tasks;

namespace RENDALOR.Communications
{
	/// <summary>
	/// Provides an electric interface between objects that conforms to the practical assumption
	/// that the current flow from the source to the sink is independent of the impedances
	/// connected to it.
	/// </summary>
	[DataContract]
	public class ElectricSignal : Socket, INotifyStateChanged<ElectricSignalState>, INotifyStateChanged
	{
		#region Fields
		/// <summary>
		/// Current tension; it is written through State everywhere except in HandleMessageAsync,
		/// which writes the field directly.
		/// </summary>
		private ElectricTension _state;
		private SignalQuantization _quantization;
		/// <summary>
		/// Tension kept as the socket's default; IsValid is derived from it alone.
		/// </summary>
		private ElectricTension _default;
		private const string DigitalSet = "f01a3b25-d7d9-4200-af62-13ff331db3ed";
		private const string AnalogSet = "76602967-f708-4f1f-8241-22b2c6c76421";
		#endregion

		#region Events
		/// <summary>
		/// Handler invoked when the state changes.
		/// </summary>
		public event EventHandler StateChanged;
		#endregion

		#region Event Handlers
		/// <inheritdoc />
		public void NotifyStateChanged()
		{
			// Passing null makes the other overload read the stored _state and build a new
			// snapshot with GetCurrentState.
			NotifyStateChanged((ElectricSignalState)null);
		}

		/// <inheritdoc />
		public void NotifyStateChanged(ElectricSignalState state)
		{
			// A supplied state's value wins, otherwise the stored tension is used; the graph is
			// sent the tension before subscribers hear of the change.
			NotifyCommunicationGraph((ElectricTension)(state?.Value ?? _state.Value));
			this.StateChanged?.Invoke(this, new StateChangedEventArguments(state ?? GetCurrentState()));
		}

		/// <inheritdoc />
		public void ClearStateChangeSubscriptions()
		{
			// Drops every subscriber at once.
			this.StateChanged = null;
		}
		#endregion

		#region Methods
		/// <inheritdoc />
		IState INotifyStateChanged.GetCurrentState()
		{
			return GetCurrentState();
		}

		/// <inheritdoc cref="INotifyStateChanged{T}.GetCurrentState" />
		public ElectricSignalState GetCurrentState()
		{
			// Builds a new snapshot on each call rather than caching one, so each event carries
			// the state as of that moment.
			return new ElectricSignalState(this, (IEnumerable<Alert>)null, null);
		}
		#endregion

		#region Constructors
		private ElectricSignal()
		{
		}

		/// <summary>
		/// Initializes a new instance of a <see cref="ElectricSignal" />.
		/// </summary>
		/// <param name="identity">The tag and global id combination that uniquely identifies this
		/// instance.</param>
		public ElectricSignal(Identifier identity, SignalQuantization quantization, Direction direction, V min, V max, V? @default = (V?)null)
			: base(identity, new List<Protocol>() { Communications.Protocols.Electrical.Instance }, direction)
		{
			this._quantization = quantization;
			// A missing default falls back to min: for example, min 0 V, max 24 V and no default
			// give a tension of 0 V within 0 to 24 V.
			this._default = new ElectricTension(@default ?? min, min, max);
			// Assigned through the property, so construction already raises the property change
			// and notifies the graph and subscribers.
			this.State = new ElectricTension(@default ?? min, min, max);
		}

		/// <summary>
		/// Initializes a new instance of a <see cref="ElectricSignal" />.
		/// </summary>
		/// <param name="identity">The tag and global id combination that uniquely identifies this
		/// instance.</param>
		[Newtonsoft.Json.JsonConstructor]
		public ElectricSignal(Identifier identity, SignalQuantization quantization, Direction direction, ElectricTension state)
			: base(identity, new List<Protocol>() { Communications.Protocols.Electrical.Instance }, direction)
		{
			this._quantization = quantization;
			// Cloned so that Default and State are distinct objects and neither is shared with the
			// caller's state; a null state falls back to 0 V within 0 to 24 V.
			this._default = state?.Clone() ?? new ElectricTension((V)0d, (V)0d, (V)24d);
			this.State = state?.Clone() ?? new ElectricTension((V)0d, (V)0d, (V)24d);
		}

		/// <inheritdoc />
		protected ElectricSignal(ElectricSignal clonee) : base(clonee)
		{
			this._quantization = clonee.Quantization;
			// Copies rather than shares, so changing the clone's tensions leaves the source's
			// tensions alone.
			this._default = clonee.Default.Clone();
			this.State = clonee.State.Clone();
		}
		#endregion

		#region Properites
		[DataMember]
		public SignalQuantization Quantization
		{
			get => this._quantization;
			private set
			{
				// Only a real change, as judged by the != operator, raises PropertyChanged.
				if (this._quantization != value)
				{
					this._quantization = value;
					OnPropertyChanged();
				}
			}
		}

		/// <summary>
		/// The default state of the socket.
		/// </summary>
		[DataMember]
		public ElectricTension Default
		{
			get => this._default;
			set
			{
				if (this._default != value)
				{
					this._default = value;
					// IsValid reads Default, so its change is announced alongside.
					OnPropertyChanged(nameof(IsValid));
					OnPropertyChanged();
				}
			}
		}

		/// <summary>
		/// The current state of the socket.
		/// </summary>
		[DataMember]
		public ElectricTension State
		{
			get => _state;
			set
			{
				if (_state != value)
				{
					_state = value;
					// The property change is raised before the graph and StateChanged
					// notifications.
					OnPropertyChanged();
					NotifyStateChanged();
				}
			}
		}

		/// <inheritdoc />
		public bool IsValid => Default?.IsValid ?? false;
		#endregion

		#region Event Handlers
		public void NotifyCommunicationGraph(ElectricTension newState)
		{
			// Yields null when there is no current session or graph, which ends the method with
			// nothing sent.
			List<Bus> busses = Runtime.Session.Current?.CommunicationGraph?.GetAllBuses(this, null, Direction.Out, true, Communications.Protocols.Electrical.Instance);

			if (busses == null)
				return;

			foreach (var bus in busses)
			{
				// An exact-type test: targets whose type is ElectricalBoard are skipped, but
				// subclasses of it still receive the state.
				if (bus.Target.GetType() == typeof(ElectricalBoard))
					continue;

				// Only output signals forward; a signal with any other direction sends nothing to
				// any bus.
				if (Direction != Direction.Out)
					continue;

				// The tension itself is queued, which is the same message type HandleMessageAsync
				// accepts.
				bus.Target.MessageQueue.Enqueue(newState);
			}
		}
		#endregion

		#region Methods
		/// <inheritdoc />
		public override string ToString()
		{
			return StringHelpers.ToStringFromAlias(this, SignalQuantizationDescriptions.Description(Quantization) + " Electric Signal", true);
		}

		/// <inheritdoc />
		public override ISocket Clone()
		{
			return new ElectricSignal(this);
		}

		/// <inheritdoc />
		public override ISocketState GetSocketState()
		{
			return new ElectricSignalState(this, (IEnumerable<Alert>)null, null);
		}

		/// <inheritdoc />
		public override async Task HandleMessageAsync(object message)
		{
			if (message is ElectricTension newState)
			{
				// Written to the field, not to State, so no PropertyChanged is raised and
				// NotifyCommunicationGraph is not called; the loop below does the forwarding
				// instead.
				this._state = newState;
			}

			List<Bus> busses = Runtime.Session.Current.CommunicationGraph.GetAllBuses(this, null, Direction.Out, true, Communications.Protocols.Electrical.Instance);
			foreach (var bus in busses)
			{
				if (bus.Target.GetType() == typeof(ElectricalBoard))
					continue;

				if (this.Direction != Direction.Out)
					continue;

				// Messages of other types are received but not forwarded, though StateChanged
				// still fires below.
				if (message is ElectricTension)
					await bus.Target.MessageQueue.Enqueue(message).ConfigureAwait(false);
			}

			// Raised for every message, even one that was not a tension and left the state
			// unchanged.
			this.StateChanged?.Invoke(this, new StateChangedEventArguments(GetCurrentState()));
		}
		#endregion

		#region Function Block Methods
		/// <summary>
		/// Each factory passes its ref instance to Create, so a non-null instance is reused and
		/// only relabelled.
		/// </summary>
		[FunctionCategory("21f4935c-521f-4deb-8f6b-f9580e897a03")]
		[FunctionSubcategory("fd2dfc1b-5fc9-467f-9ec2-982ccb6d55a3")]
		[FunctionSuite("{9A4C2BBD-0206-41EF-B456-25715E4E40BC}", "Create Signal", "Signal", "Creates an electric signal.", icon: "Signal")]
		[FunctionSet(DigitalSet, "Digital Signal", "Signal", "Creates a digital signal.", 0, "", null)]
		[Function("{4476C2F9-15EC-4708-AB48-88B8F6026D5D}", "Digital Output", "DOutput", "Creates a digital output signal.", 0, "", false, null)]
		public static void CreateOutput([Cached(true), Hidden] ref ElectricSignal instance, string alias, [Default(0d)] ElectricTension low, [Default(24d)] ElectricTension high, [Default(false)] bool @default, out ElectricSignal signal)
		{
			// The bool picks the level: with low 0 V, high 24 V and default true, Default becomes
			// 24 V.
			Create(ref instance, alias, SignalQuantization.Digital, Direction.Out, low, high, @default ? high : low, out signal);
		}

		[FunctionSet(DigitalSet)]
		[Function("{C45A8040-B4F5-4AFF-92EA-339657C8890C}", "Digital Input", "DInput", "Creates a digital input signal.", 1, "", false, null)]
		public static void DigitalInput([Hidden, Cached(true)] ref ElectricSignal instance, string alias, [Default(0d)] ElectricTension low, [Default(24d)] ElectricTension high, out ElectricSignal signal)
		{
			// Inputs pass no default, so the constructor's fallback to low applies.
			Create(ref instance, alias, SignalQuantization.Digital, Direction.In, low, high, null, out signal);
		}

		[FunctionSet(AnalogSet, "Analog Signal", "Signal", "Creates an analog signal.", 1, "", null)]
		[Function("{69EDD324-3D0E-4E3A-A773-784C90C95F98}", "Analog Output", "AOutput", "Creates an analog output signal.", 0, "", false, null)]
		[FunctionSuite("{9A4C2BBD-0206-41EF-B456-25715E4E40BC}")]
		public static void AnalogOutput([Hidden, Cached(true)] ref ElectricSignal instance, string alias, [Default(0d)] ElectricTension min, [Default(24d)] ElectricTension max, [Default(0d)] ElectricTension @default, out ElectricSignal signal)
		{
			Create(ref instance, alias, SignalQuantization.Analog, Direction.Out, min, max, @default, out signal);
		}

		[FunctionSet(AnalogSet)]
		[Function("{CCACD45F-315A-4D11-9D8A-CBDCD7B6E2A6}", "Analog Input", "AInput", "Creates an analog input signal.", 1, "", false, null)]
		public static void AnalogInput([Hidden, Cached(true)] ref ElectricSignal instance, string alias, [Default(0d)] ElectricTension min, [Default(24d)] ElectricTension max, out ElectricSignal signal)
		{
			Create(ref instance, alias, SignalQuantization.Analog, Direction.In, min, max, null, out signal);
		}

		/// <summary>
		/// Shared by the four factories; only the null-instance path builds the signal, sets its
		/// tensions and registers it.
		/// </summary>
		private static void Create(ref ElectricSignal instance, string alias, SignalQuantization quantization, Direction direction, ElectricTension min, ElectricTension max, ElectricTension @default, out ElectricSignal signal)
		{
			if (instance == null)
			{
				instance = new ElectricSignal(new Identifier(alias), quantization, direction, (V)min, (V)max, (V)@default);
				// Overrides the State that the constructor set, so a new signal always starts at
				// min even when Default is higher; for example, a digital output with default true
				// starts at 0 V with Default 24 V.
				instance.State = new ElectricTension((V)min, (V)min, (V)max);
				// The passed object becomes Default, so a later change to @default also shows
				// through Default. Inputs pass none and keep the constructor's default.
				instance.Default = @default ?? instance.Default;
				// Registered in the graph only after its tensions are set.
				Session.Current.CommunicationGraph.AddVertex(instance);
			}
			else
			{
				// A reused instance keeps its earlier min, max, Default and State; only alias,
				// quantization and direction follow the new arguments.
				instance.Identity.Alias = alias;
				instance.Quantization = quantization;
				instance.Direction = direction;
			}

			signal = instance;
		}
		#endregion
	}
}
