using RENDALOR.Communications;
using RENDALOR.Extensibility;
using RENDALOR.Graphs;
using RENDALOR.Numerics;
using RENDALOR.Runtime;
using RENDALOR.Spatial;
using System;
using System.Runtime.Serialization;

namespace RENDALOR.Objects
{
    /// <summary>
    /// Base class for edges in a connected article object graph.
    /// </summary>
    [DataContract]
    public abstract class ObjectGraphEdgeBase : Extensible, ICached, IObjectGraphEdge
    {
        #region Protected Members

        /// <summary>
        /// Local location of the graph connection with respect to the edge subject.
        /// </summary>
        [DataMember]
        protected MatrixFrame _locationOnSource;

        /// <summary>
        /// Dual quaternion of the local location on the source vertex.
        /// </summary>
        protected DualQuaternion _dualLocationOnSource;

        /// <summary>
        /// Local location of the graph connection with respect to the edge target.
        /// </summary>
        [DataMember]
        protected MatrixFrame _locationOnTarget;

        /// <summary>
        /// Dual quaternion of the local location on the target vertex.
        /// </summary>
        protected DualQuaternion _dualLocationOnTarget;

        /// <summary>
        /// Location of the edge target with respect to its parent.
        /// </summary>
        protected MatrixFrame _targetLocationInParent;

        /// <summary>
        /// Dual quaternion of the location of the edge target with respect to its parent.
        /// </summary>
        protected DualQuaternion _dualTargetLocationInParent;

        /// <summary>
        /// Source vertex of the edge.
        /// </summary>
        private IObjectGraphVertex _source = null;

        /// <summary>
        /// Target vertex of the edge.
        /// </summary>
        private IObjectGraphVertex _target = null;

        /// <summary>
        /// Flag indicating whether the edge is a fallback connection to the root.
        /// </summary>
        private bool _isDefaultRootConnection = false;

        #endregion

        #region Public Properties

        /// <summary>
        /// Source vertex of the edge.
        /// </summary>
        [DataMember]
        public IObjectGraphVertex Source
        {
            get => _source;
            protected set
            {
                // The static object.Equals is used here, so a null on either side is handled and
                // otherwise the vertex's own Equals decides. For vertices built on
                // ObjectGraphVertexBase that means identity, so swapping in a different instance
                // with the same identity raises no change notification.
                if (!Equals(_source, value))
                {
                    _source = value;
                    OnPropertyChanged(nameof(Source));
                }
            }
        }

        /// <summary>
        /// Target vertex of the edge.
        /// </summary>
        [DataMember]
        public IObjectGraphVertex Target
        {
            get => _target;
            protected set
            {
                // As with Source, a different instance with the same identity counts as unchanged
                // and raises no notification.
                if (!Equals(_target, value))
                {
                    _target = value;
                    OnPropertyChanged(nameof(Target));
                }
            }
        }

        /// <summary>
        /// Ordering hint to influence sorting in articulation sequential iteration. Lower numbers are positioned
        /// first, nonspecified ordinals are positioned last.
        /// </summary>
        [DataMember]
        public int Ordinal
        {
            get => _ordinal;
            set
            {
                if (_ordinal != value)
                {
                    _ordinal = value;
                    OnPropertyChanged(nameof(Ordinal));
                }
            }
        }
        private int _ordinal = -1;

        /// <summary>
        /// Flag indicating whether the edge is a fallback connection to the root.
        /// </summary>
        [DataMember]
        public bool IsDefaultRootConnection
        {
            get => _isDefaultRootConnection;
            set
            {
                if (_isDefaultRootConnection != value)
                {
                    _isDefaultRootConnection = value;
                    OnPropertyChanged(nameof(IsDefaultRootConnection));
                }
            }
        }

        /// <summary>
        /// Local location of the graph connection with respect to the edge subject.
        /// </summary>
        public MatrixFrame LocationOnSource
        {
            get => _locationOnSource;
            set
            {
                if (_locationOnSource != value)
                {
                    _locationOnSource = value;
                    // The derived caches are cleared before any notification, so a listener that
                    // reads TargetLocationInParent or a dual quaternion gets values rebuilt from
                    // the new frame, not stale ones.
                    ExpireCache();
                    OnPropertyChanged(nameof(LocationOnSource));
                    // TargetLocationInParent is built from both locations, so it and its dual
                    // change too. DualLocationOnTarget does not depend on the source frame and is
                    // not announced, though the cache clear above resets it as well.
                    OnPropertyChanged(nameof(TargetLocationInParent));
                    OnPropertyChanged(nameof(DualLocationOnSource));
                    OnPropertyChanged(nameof(DualTargetLocationInParent));
                }
            }
        }

        /// <summary>
        /// Local location of the graph connection with respect to the edge target.
        /// </summary>
        public MatrixFrame LocationOnTarget
        {
            get => _locationOnTarget;
            set
            {
                if (_locationOnTarget != value)
                {
                    _locationOnTarget = value;
                    ExpireCache();
                    OnPropertyChanged(nameof(LocationOnTarget));
                    // Same ordering as the source setter: clear first, then announce every
                    // property derived from the target frame.
                    OnPropertyChanged(nameof(TargetLocationInParent));
                    OnPropertyChanged(nameof(DualTargetLocationInParent));
                    OnPropertyChanged(nameof(DualLocationOnTarget));
                }
            }
        }

        /// <summary>
        /// Location of the edge target with respect to its parent.
        /// </summary>
        public virtual MatrixFrame TargetLocationInParent => _targetLocationInParent ?? (_targetLocationInParent = LocationOnSource.Multiply(LocationOnTarget.Inverse()));

        /// <summary>
        /// Dual quaternion of the local location on the source vertex.
        /// </summary>
        public DualQuaternion DualLocationOnSource => _dualLocationOnSource ?? (_dualLocationOnSource = new DualQuaternion(LocationOnSource));

        /// <summary>
        /// Dual quaternion of the local location on the target vertex.
        /// </summary>
        public DualQuaternion DualLocationOnTarget => _dualLocationOnTarget ?? (_dualLocationOnTarget = new DualQuaternion(LocationOnTarget));

        /// <summary>
        /// Dual quaternion of the location of the edge target with respect to its parent.
        /// </summary>
        public DualQuaternion DualTargetLocationInParent => _dualTargetLocationInParent ?? (_dualTargetLocationInParent = new DualQuaternion(TargetLocationInParent));

        #endregion

        #region Event-backing Members

        /// <summary>
        /// Handler delegate for the <see cref="CacheExpired"/> event.
        /// </summary>
        private EventHandler _cacheExpiredEvent = null;

        /// <summary>
        /// Handler delegate for the <see cref="Replaced"/> event.
        /// </summary>
        private EventHandler _replacedEvent = null;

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
                    // Lock-free subscription. Take a snapshot of the current delegate and build
                    // the combined delegate from it. Publish it only if the field still holds that
                    // snapshot, otherwise retry. Delegates are immutable, so a concurrent add or
                    // remove is never lost.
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
                    // Same compare-and-swap loop as add. Removing a handler that was never added
                    // leaves the delegate unchanged and the loop exits after one pass.
                    handler = _cacheExpiredEvent;
                    desired = (EventHandler)Delegate.Remove(handler, value);
                }
                while (handler != System.Threading.Interlocked.CompareExchange(ref _cacheExpiredEvent, desired, handler));
            }
        }

        /// <summary>
        /// Event fired when a vertex or edge replaces another with the same identity.
        /// </summary>
        public event EventHandler Replaced
        {
            add
            {
                EventHandler handler, desired;
                do
                {
                    // Same lock-free pattern as CacheExpired, applied to the Replaced handlers.
                    handler = _replacedEvent;
                    desired = (EventHandler)Delegate.Combine(handler, value);
                }
                while (handler != System.Threading.Interlocked.CompareExchange(ref _replacedEvent, desired, handler));
            }
            remove
            {
                EventHandler handler, desired;
                do
                {
                    handler = _replacedEvent;
                    desired = (EventHandler)Delegate.Remove(handler, value);
                }
                while (handler != System.Threading.Interlocked.CompareExchange(ref _replacedEvent, desired, handler));
            }
        }

        #endregion

        #region Event Invocation

        /// <summary>
        /// Calls the event notifying that the object graph vertex has expired its cache.
        /// </summary>
        protected virtual void NotifyCacheExpiration()
        {
            // The field is read once by the null-conditional call, so an unsubscribe on another
            // thread cannot null it between the check and the invoke. Listeners receive null event
            // arguments.
            _cacheExpiredEvent?.Invoke(this, null);
        }

        /// <summary>
        /// Calls the event notifying that the vertex or edge has been replaced.
        /// </summary>
        /// <param name="replacing">Instance of the object graph vertex or edge that is replacing this one.</param>
        public void NotifyReplacement(IObjectGraphEdge replacing)
        {
            // Unlike cache expiry, listeners get both the replaced edge and its replacement in the
            // arguments.
            _replacedEvent?.Invoke(this, new ReplacedEdgeArguments(this, replacing));
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Base constructor for deserialization.
        /// </summary>
        protected ObjectGraphEdgeBase() : this(string.Empty) { }

        /// <summary>
        /// Alias constructor.
        /// </summary>
        /// <param name="alias">Alias of the graph edge.</param>
        protected ObjectGraphEdgeBase(string alias) : this(new Identifier(alias)) { }

        /// <summary>
        /// Base constructor with identity parameter.
        /// </summary>
        /// <param name="identity">Identity of the object graph edge.</param>
        protected ObjectGraphEdgeBase(Identifier identity)
        {
            // A null identity is replaced with an empty-alias identifier, so the constructor never
            // leaves Identity null. Equality relies on it.
            Identity = identity ?? new Identifier(string.Empty);
        }

        /// <summary>
        /// Base constructor for clones.
        /// </summary>
        /// <param name="clonee">Instance of the edge to clone.</param>
        /// <param name="keepIdentity">True to retain the identity of the clonee.</param>
        protected ObjectGraphEdgeBase(Identified clonee, bool keepIdentity = false) : this(clonee.Identity.Clone(keepIdentity)) { }

        #endregion

        #region Cloning

        /// <summary>
        /// Deep clones the edge retaining its identity.
        /// </summary>
        /// <returns>Clone of the edge.</returns>
        public abstract IObjectGraphEdge CloneEdge();

        /// <summary>
        /// Deep clones the edge with the specified target vertex retaining its identity.
        /// </summary>
        /// <returns>Clone of the edge.</returns>
        public abstract IObjectGraphEdge CloneEdgeTo(IObjectGraphVertex source, IObjectGraphVertex target, bool retainGuid = true);

        #endregion

        #region Graph Item Implementation

        /// <summary>
        /// Removes the object graph edge from the session, rendering it dereferenced, unless another subject and parent
        /// combination is pointed to it.
        /// </summary>
        /// <param name="objectGraph">Object graph to remove the graph edge from.</param>
        /// <param name="communicationGraph">Communication graph to remove the graph edge from.</param>
        public virtual void RemoveFromSession(ObjectGraph objectGraph = null, CommunicationGraph communicationGraph = null)
        {
            (objectGraph ?? Session.Current.ObjectGraph).RemoveEdge(this);
        }

        #endregion

        #region Object Overrides

        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <param name="other">Object to compare with the current object.</param>
        /// <returns>True if the specified object is equal to the current object.</returns>
        public override bool Equals(object other)
        {
            // Any object that is not an IObjectGraphEdge is passed on as null.
            return Equals(other as IObjectGraphEdge);
        }

        #endregion

        #region Equality Implementation

        /// <summary>
        /// Determines whether the specified object instance is equal to the current object.
        /// </summary>
        /// <param name="other">Object instance to consider.</param>
        /// <returns>True if the provided object is equal to the current object instance;
        /// false otherwise.</returns>
        public bool Equals(IObjectGraphEdge other)
        {
            // Only identities are compared. Source, target, locations and ordinal play no part, so
            // two edges with the same identity are equal even if they join different vertices.
            return base.Equals(other?.Identity);
        }

        #endregion

        #region Cache

        /// <summary>
        /// Expires the location cache of this and all upstream graph entities.
        /// </summary>
        public virtual void ExpireCache()
        {
            // Expire the subject cache
            _targetLocationInParent = null;
            // Every cached value is derived from the two stored locations, so all of them are
            // cleared together. The location frames themselves are the source data and are kept.
            _dualLocationOnSource = null;
            _dualLocationOnTarget = null;
            _dualTargetLocationInParent = null;

            // Expire the parent's cache
            ((ICached)Target).ExpireCache();
            // Listeners are told only after the target has dropped its cache. Target must be set
            // and implement ICached by then, or the cast above throws; this also holds whenever
            // either location setter runs.
            NotifyCacheExpiration();
        }

        #endregion
    }
}
