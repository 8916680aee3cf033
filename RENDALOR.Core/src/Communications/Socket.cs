/*
 * Abstract base for a communication endpoint that holds a set of protocols and a direction,
 * decides whether it can talk to another socket, resolves a display name from a communication
 * graph, and runs a background read loop. StartCommunication starts the message queue, creates a
 * cancellation source and fires ReadContinuously. That loop reads each message from MessageQueue
 * and hands it to the subclass's HandleMessageAsync until StopCommunication cancels the source.
 * Subclasses supply message handling and cloning, and equality defers to the base class.
 */
using RENDALOR.Communication.Messaging;
using RENDALOR.Extensibility;
using RENDALOR.Graphs;
using RENDALOR.Helpers;
using RENDALOR.Objects;
using RENDALOR.Runtime;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;

namespace RENDALOR.Communications
{
    [DataContract]
    public abstract class Socket : Extensible, ISocket
    {

        #region Properties

        public RuntimeMessageQueue<object> MessageQueue { get; } = new RuntimeMessageQueue<object>();

        protected CancellationTokenSource CancelCommunications
        {
            get => _cancelCommunications;
            set
            {
                // Only a different source raises the change notification, so reassigning the same
                // instance stays silent.
                if (!object.Equals(_cancelCommunications, value))
                {
                    _cancelCommunications = value;
                    OnPropertyChanged(nameof(CancelCommunications));
                }
            }
        }

        [DataMember]
        public HashSet<Protocol> Protocols
        {
            get => _protocols;
            protected set
            {
                // HashSet does not override Equals, so this compares set references, not contents.
                if (!object.Equals(_protocols, value))
                {
                    _protocols = value;
                    OnPropertyChanged(nameof(Protocols));
                }
            }
        }

        [DataMember]
        public Direction Direction
        {
            get => _direction;
            protected set
            {
                if (_direction != value)
                {
                    _direction = value;
                    OnPropertyChanged(nameof(Direction));
                }
            }
        }

        #endregion

        #region Fields

        private CancellationTokenSource _cancelCommunications;

        private Direction _direction;

        private HashSet<Protocol> _protocols = new HashSet<Protocol>();

        #endregion

        #region Constructors

        [JsonConstructor]
        protected Socket()
        {
        }

        protected Socket(Identifier identifier, IEnumerable<Protocol> protocols, Direction direction = Direction.Duplex) : base(identifier)
        {
            // A null protocol list leaves the set empty, and any duplicates collapse according to
            // Protocol equality.
            if (protocols != null)
            {
                foreach (Protocol p in protocols)
                {
                    Protocols.Add(p);
                }
            }

            // Assigning the field directly skips the change notification during construction.
            _direction = direction;
        }

        protected Socket(Socket clonee) : base(clonee, false)
        {
            // The clone shares the same HashSet instance as the source, so adding a protocol to
            // one also shows in the other.
            _protocols = clonee.Protocols;
            _direction = clonee.Direction;
        }

        #endregion

        #region Communication

        public virtual bool IsCompatibleWith(ISocket other)
        {
            if (other == null)
                return false;

            // An In socket only pairs with a Duplex peer, so In with Out gives false. Out and
            // Duplex sockets pass this check for any peer direction.
            if (Direction == Direction.In && other.Direction != Direction.Duplex)
                return false;

            // At least one pair of protocols must be compatible, so an empty set on either side
            // gives false.
            return Protocols.Any(p => (other.Protocols.Any(p.IsCompatibleWith)));

        }

        public virtual ISocketState GetSocketState()
        {
            return new SocketState(this);
        }

        public string GetMapping(CommunicationGraph graph)
        {
            if (graph != null)
            {
                // The socket's own alias wins when set; a graph is only consulted when there is
                // none.
                if (!string.IsNullOrEmpty(Identity?.Alias))
                {
                    return Identity.Alias.ToConcatenated();
                }

                if (graph.TryGetInEdges(this, out System.Collections.Generic.IEnumerable<Bus> buses))
                {
                    // The first incoming bus's alias is returned unchanged, without
                    // ToConcatenated, and an empty string also matches here.
                    if (buses.FirstOrDefault()?.Identity?.Alias is string alias)
                    {
                        return alias;
                    }

                    if (!string.IsNullOrEmpty(Identity?.Alias))
                    {
                        return Identity.Alias.ToConcatenated();
                    }

                    return "Unknown";
                }

            }


            // Reached with no graph, or when the graph reports no incoming edges.
            if (!string.IsNullOrEmpty(Identity?.Alias))
            {
                return Identity.Alias.ToConcatenated();
            }

            return "Unknown";
        }

        public string GetMapping()
        {
            // Uses the current session's graph, so a session must be active.
            return GetMapping(Session.Current.CommunicationGraph);
        }

        public virtual void EnableCommunications(CommunicationGraph graph, params Protocol[] protocols)
        {
            graph.EnableCommunications(this, protocols);
        }

        public virtual void DisableCommunications(CommunicationGraph graph, params Protocol[] protocols)
        {
            graph.DisableCommunications(this, protocols);
        }

        public virtual async ValueTask<object> ReadAsync(CancellationToken cancellationToken = default)
        {
            return await MessageQueue.ReadAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// A non-null CancelCommunications marks the loop as running, so a second call does
        /// nothing. The token source must exist before the loop is fired, because ReadContinuously
        /// takes it once when it starts.
        /// </summary>
        public virtual void StartCommunication()
        {
            if (CancelCommunications != null)
            {
                return;
            }

            MessageQueue.Start();
            CancelCommunications = new CancellationTokenSource();

            AsyncHelpers.FireAndForget(ReadContinuously());
        }

        public virtual void StopCommunication()
        {
            MessageQueue.Stop();
            // If communication was never started, the queue is still stopped and the null source
            // is skipped.
            CancelCommunications?.Cancel();
            // Clearing the property lets a later StartCommunication create a fresh source and
            // loop.
            CancelCommunications = null;
        }

        public virtual async Task ReadContinuously()
        {
            // The source is captured once, so clearing the property does not end the loop. Only
            // Cancel on this instance does, and it is checked after the pending read and handler
            // complete.
            CancellationTokenSource cancel = CancelCommunications;

            while (cancel != null && !cancel.IsCancellationRequested)
            {
                object message = await ReadAsync(cancel.Token).ConfigureAwait(false);

                await HandleMessageAsync(message).ConfigureAwait(false);
            }
        }

        public abstract Task HandleMessageAsync(object message);

        #endregion

        #region ObjectGraph

        public virtual void RemoveFromSession(ObjectGraph objectGraph = null, CommunicationGraph communicationGraph = null)
        {
            // Falls back to the current session's graph when none is passed.
            communicationGraph = communicationGraph ?? Session.Current.CommunicationGraph;

            communicationGraph.RemoveVertex(this);
        }

        #endregion

        #region Diagnostics

        public override bool Equals(object other)
        {
            // Anything that is not an ISocket is compared as null.
            return Equals(other as ISocket);
        }

        /// <summary>
        /// Calling base.Equals avoids recursing into the override above.
        /// </summary>
        public bool Equals(ISocket other) => base.Equals(other);

        #endregion

        #region Clone

        public abstract ISocket Clone();

        #endregion

    }
}
