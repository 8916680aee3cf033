using RENDALOR.Communications;
using RENDALOR.Extensibility;
using RENDALOR.Graphs;
using RENDALOR.Runtime;
using RENDALOR.Spatial;
using System;
using System.Runtime.Serialization;

namespace RENDALOR.Objects
{
    /// <summary>
    /// Base class for vertices in a connected assembly object graph.
    /// </summary>
    [DataContract]
    public abstract class ObjectGraphVertexBase : Extensible, ICached, IObjectGraphVertex
    {
        #region Protected Members

        /// <summary>
        /// Location of the graph item in the world graph with respect to the scene origin.
        /// </summary>
        protected MatrixFrame _neutralLocationInWorld;

        /// <summary>
        /// Location of the graph item in the world graph taking into consideration runtime gantry transformations.
        /// </summary>
        protected MatrixFrame _realLocationInWorld;

        #endregion

        #region Backing Members

        /// <summary>
        /// Handler delegate for the <see cref="CacheExpired"/> event.
        /// </summary>
        private EventHandler _cacheExpiredEvent = null;

        #endregion

        #region Public Events

        /// <summary>
        /// Event fired when the target object graph vertex expires its cache.
        /// </summary>
        public event EventHandler CacheExpired
        {
            add
            {
                EventHandler handler, desired;
                do
                {
                    // Lock-free subscription. The combined delegate is published only if the field
                    // still holds the snapshot it was built from, otherwise the loop retries. No
                    // concurrent add or remove is lost.
                    handler = _cacheExpiredEvent;
                    desired = (EventHandler)Delegate.Combine(handler, value);
                }
                while (handler != System.Threading.Interlocked.CompareExchange(ref _cacheExpiredEvent, desired, handler));
            }
            remove
            {
                EventHandler handler, desired;
                do
                {
                    // Same compare-and-swap loop. Removing a handler that is not subscribed leaves
                    // the delegate as it was.
                    handler = _cacheExpiredEvent;
                    desired = (EventHandler)Delegate.Remove(handler, value);
                }
                while (handler != System.Threading.Interlocked.CompareExchange(ref _cacheExpiredEvent, desired, handler));
            }
        }
        #endregion

        #region Event Invocation

        /// <summary>
        /// Calls the event notifying that the object graph vertex has expired its cache.
        /// </summary>
        protected virtual void NotifyCacheExpiration()
        {
            // Listeners receive null event arguments. The field is read once, so a concurrent
            // unsubscribe cannot null it between the check and the call.
            _cacheExpiredEvent?.Invoke(this, null);
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Base constructor for deserialization and constructing root instances.
        /// </summary>
        protected ObjectGraphVertexBase() : this(string.Empty) { }

        /// <summary>
        /// Alias constructor.
        /// </summary>
        /// <param name="alias">Alias of the graph vertex.</param>
        protected ObjectGraphVertexBase(string alias) : this(new Identifier(alias)) { }

        /// <summary>
        /// Base constructor accepting identity parameter.
        /// </summary>
        /// <param name="identity">Identity of the object graph vertex.</param>
        protected ObjectGraphVertexBase(Identifier identity)
        {
            // A null identity becomes an empty-alias identifier, so the constructor never leaves
            // Identity null for the identity-based equality below.
            Identity = identity ?? new Identifier(string.Empty);
        }

        /// <summary>
        /// Base constructor for clones.
        /// </summary>
        /// <param name="clonee">Instance of the vertex to clone.</param>
        /// <param name="keepIdentity">True to retain the identity of the clonee.</param>
        protected ObjectGraphVertexBase(Identified clonee, bool keepIdentity = false) : this(clonee.Identity.Clone(keepIdentity)) { }

        #endregion

        #region Cloning

        /// <summary>
        /// Deep clones the vertex retaining its identity.
        /// </summary>
        /// <returns>Clone of the vertex.</returns>
        public abstract IObjectGraphVertex Clone();

        #endregion

        #region Graph Item Implementation

        /// <summary>
        /// Removes the object graph vertex from the session, rendering it and its subtree dereferenced.
        /// </summary>
        /// <param name="objectGraph">Object graph to remove the vertex from.</param>
        /// <param name="communicationGraph">Communication graph to remove the vertex from.</param>
        public virtual void RemoveFromSession(ObjectGraph objectGraph = null, CommunicationGraph communicationGraph = null)
        {
            (objectGraph ?? Session.Current.ObjectGraph).RemoveVertex(this);
        }

        #endregion

        #region Positioning Implementation

        /// <summary>
        /// Evaluates the location of this vertex with respect to a reference vertex.
        /// </summary>
        /// <param name="reference">Reference frame of which to evaluate the location in.</param>
        /// <param name="graph">Object graph in which the vertices are connected.</param>
        /// <param name="neutral">True to exclude runtime gantry calibration transformations from all frame evaluation.</param>
        /// <returns>Location of vertex with respect to the supplied reference frame.</returns>
        public MatrixFrame LocationWithRespectTo(IObjectGraphVertex reference, ObjectGraph graph, bool neutral = false)
        {
            // This vertex and the reference vertex are both located honouring the neutral flag.
            return LocationIn(graph, neutral).RelativeTo(reference.LocationIn(graph, neutral));
        }

        /// <summary>
        /// Evaluates the location of this vertex with respect to the scene origin.
        /// </summary>
        /// <param name="neutral">True to exclude runtime gantry calibration transformations from all frame evaluation.</param>
        /// <returns>Location of vertex with respect to the scene origin.</returns>
        public MatrixFrame LocationInWorld(bool neutral = false)
        {
            // Determine whether we should discount calibration transformations and proceed recalculation accordingly
            if (neutral)
            {
                // Neutral and real locations are cached separately because they differ when gantry
                // transformations apply. Both caches are always computed against the current
                // session's graph.
                if (_neutralLocationInWorld is null)
                    _neutralLocationInWorld = LocationIn(Session.Current.ObjectGraph, neutral);
                return _neutralLocationInWorld;
            }

            // The real location is filled lazily and kept until ExpireCache clears it.
            if (_realLocationInWorld is null)
                _realLocationInWorld = LocationIn(Session.Current.ObjectGraph, neutral);
            return _realLocationInWorld;
        }

        /// <summary>
        /// Evaluates the location of this vertex within the specified object graph.
        /// </summary>
        /// <param name="graph">Object graph to evaluate the location of the vertex in.</param>
        /// <param name="neutral">True to exclude runtime gantry calibration transformations from all frame evaluation.</param>
        /// <returns>Location of the vertex.</returns>
        public MatrixFrame LocationIn(ObjectGraph graph, bool neutral = false)
        {
            // Not cached. Each call asks the given graph to locate the vertex from its root, which
            // is what allows graphs other than the session's to be used.
            return graph.LocateInRoot(this, neutral);
        }

        #endregion

        #region Object Overrides

        /// <summary>
        /// Determines whether the specified object instance is equal to the current object.
        /// </summary>
        /// <param name="other">Object to compare with the current object.</param>
        /// <returns>True if the specified object is equal to the current object.</returns>
        public override bool Equals(object other)
        {
            // Objects that are not vertices are passed on as null.
            return Equals(other as IObjectGraphVertex);
        }

        #endregion

        #region Equality Implementation

        /// <summary>
        /// Determines whether the specified object instance is equal to the current object.
        /// </summary>
        /// <param name="other">Object instance to consider.</param>
        /// <returns>True if the provided object is equal to the current object instance;
        /// false otherwise.</returns>
        public bool Equals(IObjectGraphVertex other)
        {
            // Only identities are compared, so a replacement instance with the same identity
            // counts as equal.
            return base.Equals(other?.Identity);
        }

        #endregion

        #region Cache

        /// <summary>
        /// Expires the location cache this and all downstream graph entities.
        /// </summary>
        public virtual void ExpireCache()
        {
            // Both world locations are cleared. Downstream entities are reached only through
            // CacheExpired subscribers, not by this method directly.
            _neutralLocationInWorld = null;
            _realLocationInWorld = null;
            NotifyCacheExpiration();
        }

        #endregion
    }
}
