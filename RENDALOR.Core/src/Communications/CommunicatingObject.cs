using RENDALOR.Communication.Messaging;
using RENDALOR.Extensibility;
using RENDALOR.Graphs;
using RENDALOR.Helpers;
using RENDALOR.Objects.Parts;
using RENDALOR.Runtime;
using RENDALOR.Spatial;
using RENDALOR.Units.Mass;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace RENDALOR.Communications
{
    /// <summary>
    /// Represents a base class for objects that can communicate with their environment.
    /// </summary>
    [DataContract]
    public abstract class CommunicatingObject : Part, ISocket
	{
		/// <summary>
		/// Message queue.
		/// </summary>
		public RuntimeMessageQueue<object> MessageQueue { get; } = new RuntimeMessageQueue<object>();

        /// <summary>
        /// Cancellation token source for the communications.
        /// </summary>
        protected CancellationTokenSource _cancelCommunications;

		/// <summary>
		/// Protocols.
		/// </summary>
		[DataMember]
		public HashSet<Protocol> Protocols { get; } = new HashSet<Protocol>();

		/// <summary>
		/// Constructs a new communicating object.
		/// </summary>
		/// <param name="identity"></param>
		/// <param name="body"></param>
		/// <param name="direction"></param>
		/// <param name="protocols"></param>
		[JsonConstructor]
		protected CommunicatingObject(Identifier identity, Body body, Direction direction, IEnumerable<Protocol> protocols) : base(identity, body, null, null)
		{
			// A null protocol list leaves the set empty, and such a socket is never compatible
			// with any other.
			if (protocols != null)
			{
				foreach (var p in protocols) Protocols.Add(p);
			}

			// The field is set directly, so construction raises no property-changed event.
			_direction = direction;
		}

		/// <summary>
		/// Constructs a communicating object based on its clonee.
		/// </summary>
		/// <param name="clonee"></param>
		protected CommunicatingObject(CommunicatingObject clonee) : base(clonee, RepresentationLevel.High, false)
		{
			_direction = clonee.Direction;
			foreach (var p in clonee.Protocols) Protocols.Add(p);
		}

		private Direction _direction;
		/// <summary>
		/// Direction.
		/// </summary>
		[DataMember]
		public Direction Direction
		{
			get { return _direction; }
			protected set
			{
				// Assigning the current value raises no change notification.
				if (_direction == value) return;
				_direction = value;
				OnPropertyChanged(nameof(Direction));
			}
		}

		ISocket ICloneable<ISocket>.Clone()
		{
			return Clone() as ISocket;
		}

		/// <summary>
		/// Gets a serializable clone of this socket that can be stored as a <see cref="SocketState"/>.
		/// </summary>
		/// <returns></returns>
		public virtual ISocketState GetSocketState()
		{
			return new SocketState(this);
		}

		/// <summary>
		/// Enables the specified protocols. If none are specified, all are enabled.
		/// </summary>
		/// <param name="graph">Communication graph to use.</param>
		/// <param name="protocols">Protocols to enable.</param>
		public virtual void EnableCommunications(CommunicationGraph graph, params Protocol[] protocols)
		{
			graph.EnableCommunications(this, protocols);
		}

		/// <summary>
		/// Disables the specified protocols. If none are specified, all are disabled.
		/// </summary>
		/// <param name="graph">Communication graph to use.</param>
		/// <param name="protocols">Protocols to disable.</param>
		public virtual void DisableCommunications(CommunicationGraph graph, params Protocol[] protocols)
		{
			 graph.DisableCommunications(this, protocols);
		}

		/// <summary>
		/// Gets the mapping for the socket.
		/// </summary>
		/// <param name="graph">Graph to search.</param>
		/// <returns></returns>
		public string GetMapping(CommunicationGraph graph)
		{
			if (graph == null) return !string.IsNullOrEmpty(Identity?.Alias) ? Identity.Alias.ToConcatenated() : "Unknown";
			if (!graph.TryGetInEdges(this, out var buses)) return !string.IsNullOrEmpty(Identity?.Alias) ? Identity.Alias.ToConcatenated() : "Unknown";
			// A bus alias from the first in-edge comes back unchanged. Only the socket's own alias
			// is concatenated, and "Unknown" is used when there is no alias.
			return buses.FirstOrDefault()?.Identity?.Alias ?? (!string.IsNullOrEmpty(Identity?.Alias) ? Identity.Alias.ToConcatenated() : "Unknown");
		}

		/// <summary>
		/// Gets the mapping for the socket in the current session.
		/// </summary>
		/// <returns></returns>
		public string GetMapping() => GetMapping(Session.Current.CommunicationGraph);

		/// <summary>
		/// Determines whether this socket is compatible with the specified socket.
		/// </summary>
		/// <param name="other">Socket to compare against.</param>
		/// <returns></returns>
		public virtual bool IsCompatibleWith(ISocket other)
		{
			if (other == null) return false;
			// A Duplex socket pairs with any direction. An In socket needs an Out peer, and an Out
			// socket needs an In peer, so an In or Out socket never matches a Duplex peer.
			if (this.Direction != Direction.Duplex)
			{
				if (this.Direction == Direction.In)
				{
					if (other.Direction != Direction.Out) return false;
				}
				else if (this.Direction != Direction.Out || other.Direction != Direction.In) return false;
			}
			// At least one protocol pair must be compatible, so an empty protocol set on either
			// side always gives false.
			return Protocols.Any(p => other.Protocols.Any(p.IsCompatibleWith));
		}

		/// <summary>
		/// Reads the next message to arrive on this socket.
		/// </summary>
		/// <returns></returns>
		public async ValueTask<object> ReadAsync(CancellationToken cancellationToken = default)
		{
			return await ((MessageQueue<object>)MessageQueue).ReadAsync(cancellationToken).ConfigureAwait(false);
		}

		/// <summary>
		/// Starts communication.
		/// </summary>
		public virtual void StartCommunication()
		{
			// A non-null token source means the read loop is already running, so a second start
			// does nothing.
			if (_cancelCommunications != null) return;
			((MessageQueue<object>)MessageQueue).Start();
			// The source must exist before the loop starts, because the loop exits at once while
			// this field is null.
			_cancelCommunications = new CancellationTokenSource();
			AsyncHelpers.FireAndForget(ReadContinuously());
		}

		/// <summary>
		/// Stops communication.
		/// </summary>
		public virtual void StopCommunication()
		{
			((MessageQueue<object>)MessageQueue).Stop();
            // Cancelling ends the loop's pending read, and clearing the field lets a later
            // StartCommunication begin a fresh loop.
            _cancelCommunications?.Cancel();
			_cancelCommunications = null;
		}

        /// <summary>
        /// Handles the specified message arriving on this socket.
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public abstract Task HandleMessageAsync(object message);

        /// <summary>
        /// Writes data to the specified channel.
        /// </summary>
        /// <param name="mapping"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public async Task WriteChannelAsync(Identifier mapping, object data, CancellationToken cancellationToken = default)
        {
            // Only the enabled outgoing bus named by the mapping, among those that share this
            // socket's protocols, receives the data.
            var sockets = Session.Current.CommunicationGraph.GetAllBuses(this, direction: Direction.Out, protocols: Protocols.ToArray());
            foreach (var s in sockets)
            {
                if (!s.Enabled || !Equals(s.Identity, mapping)) continue;
                // Enqueues run one at a time, so a queue that waits here holds up the remaining
                // targets.
                await s.Target.MessageQueue.Enqueue(data, cancellationToken).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Reads all incoming messages and handles them continuously.
        /// </summary>
        /// <returns></returns>
        public virtual async Task ReadContinuously()
        {
            // StopCommunication clears or cancels this source, which ends the loop; the token
            // passed to ReadAsync also lets a pending read stop waiting.
            var cancel = _cancelCommunications;
            while(cancel != null && !cancel.IsCancellationRequested)
            {
                var message = await ReadAsync(cancel.Token).ConfigureAwait(false);
                // Each message is handled before the next read, so a slow handler delays every
                // later message.
                await HandleMessageAsync(message).ConfigureAwait(false);
            }
        }

		/// <summary>
		/// Determines whether this instance is equal to the specified object.
		/// </summary>
		/// <param name="other"></param>
		/// <returns></returns>
		public override bool Equals(object other)
		{
			return Equals(other as ISocket);
		}

		/// <summary>
		/// Determines whether this instance is equal to the specified socket.
		/// </summary>
		/// <param name="other"></param>
		/// <returns></returns>
		public bool Equals(ISocket other)
		{
			// Equality is decided by the base identity comparison alone, not by direction or
			// protocols.
			return base.Equals((IIdentifiable)other);
		}
	}
}
