using System.Collections.Generic;
using System.Linq;
using RENDALOR.Catalogs;
using RENDALOR.Communication;
using RENDALOR.Control;
using RENDALOR.Graphs;
using RENDALOR.Motion.Settings;
using QuikGraph;
using System;
using RENDALOR.Alerts;
using RENDALOR.Objects.Mechanisms.Processes;
using RENDALOR.Objects.Mechanisms.History;
using RENDALOR.Objects.Parts;
using RENDALOR.Runtime;

namespace RENDALOR.Objects.Mechanisms
{
    public partial class Mechanism : ObjectGraph, ICataloguable, INotifyStateChanged<IMechanismState>
    {
        #region Parts, Joints and Connections

        /// <summary>
        ///     A collection of <see cref="Part" />(s) in the <see cref="Mechanism" />
        /// </summary>
        private readonly List<Part> _segments = new List<Part>();

        /// <summary>
        ///     A collection of Joint(s) in the <see cref="Mechanism" />
        /// </summary>
        private protected readonly List<Joint> _joints = new List<Joint>();

        /// <summary>
        ///     A collection of active Joint(s) in the <see cref="Mechanism" />
        /// </summary>
        private protected readonly List<Joint> _activeJoints = new List<Joint>();

        /// <summary>
        ///     A collection of <see cref="Connection" />(s) in the <see cref="Mechanism" />
        /// </summary>
        private protected readonly List<Connection> _connections = new List<Connection>();

        /// <summary>
        /// A cache of edges ordered by distance to the end effector. 
        /// </summary>
        protected List<IObjectGraphEdge> _orderedEdges = new List<IObjectGraphEdge>();

        /// <summary>
        ///     A collection of submechanisms
        /// </summary>
        private Dictionary<Mechanism, Persistence> _subMechanisms = new Dictionary<Mechanism, Persistence>();

        private bool _isCacheExpired = true;

        /// <summary>
        ///     The <see cref="Joint" />(s) of the mechanism and their indices.
        /// </summary>
        protected internal Dictionary<Joint, int> _jointMapping = new Dictionary<Joint, int>(new IdentityComparer());

        private bool _isJointMappingExpired = true;

        #endregion

        #region Constructors

        /// <summary>
        ///     Creates a new instance of <see cref="Mechanism" />  with default <see cref="Identifier" />.
        /// </summary>
        protected Mechanism()
        {
            // A mechanism does not dispose of its content, because its parts can also belong to
            // sub-mechanisms or to the session graph.
            DisposesOfContent = false;
        }

        /// <summary>
        ///     Creates a newly populated instance of <see cref="Mechanism" />
        /// </summary>
        public Mechanism(Identifier identity) : this()
        {
            Identity = identity;
            // The handler is removed before it is added so that it is never registered twice on
            // this instance.
            Cleared -= OnCleared;
            Cleared += OnCleared;
        }

        /// <summary>
        ///     Creates a newly populated instance of <see cref="Mechanism" /> from a set of components.
        /// </summary>
        public Mechanism(Identifier identity, params IObjectGraphEntity[] components) : this(identity, null, components)
        {
        }

        #endregion

        #region Sub-mechanism Components

        /// <summary>
        ///     Removes a sub-<see cref="Mechanism" /> from the current mechanism.
        ///     Mechanism will not be removed if flagged as <see cref="Persistence.Permanent" /> and the mechanism is not
        ///     being disposed, in which case an exception is thrown.
        /// </summary>
        /// <param name="mechanism">The sub-<see cref="Mechanism" /> to remove</param>
        /// <param name="persistence">
        ///     Can only remove sub-mechanism if it is not permanently attached or is removed with its stored persistence.
        ///     If it is not able to remove the sub-mechanism, an exception is thrown.
        /// </param>
        public bool RemoveSubMechanism(Mechanism mechanism, Persistence persistence = Persistence.Permanent)
        {
            // A null mechanism, no sub-mechanisms, or a mechanism that is not a sub-mechanism all
            // count as success, so repeated removal is harmless.
            if (mechanism == null || SubMechanisms == null || SubMechanisms.Count == 0) return true;

            if (!SubMechanisms.TryGetValue(mechanism, out var storedPersistence)) return true;

            // The removal is refused only when the stored persistence is Permanent, the caller
            // asked for a different persistence, and the mechanism is not being disposed. Passing
            // Persistence.Permanent removes a permanent sub-mechanism; Detachable or Simulated
            // entries are removed whatever persistence is passed.
            if (storedPersistence != persistence && storedPersistence == Persistence.Permanent && !IsBeingDisposed)
                throw new ArgumentInvalidAlert(
                    $"{mechanism.Identity.Alias} is permanently part of {Identity.Alias} and cannot be removed. If this is incorrect, try ensuring that the persistence of the connection is marked as 'Detachable' or 'Simulated'.",
                    mechanism.Identity.ToString());

            var isEndEffector = Equals(mechanism, EndEffector);
            if (isEndEffector)
            {
                EndEffector = null;
                _activeEndPoint = null;
            }

            // An active end point whose source vertex lies inside the removed mechanism would
            // point at a vertex that is about to be removed, so it is cleared here and rebuilt by
            // EnsureEndPoint below.
            if (_activeEndPoint != null && mechanism.ContainsVertex(_activeEndPoint.Source)) _activeEndPoint = null;

            SubMechanisms.Remove(mechanism);

            // Edges shared with a sub-mechanism that is still attached stay in the graph; only
            // edges owned solely by the removed mechanism are dropped. The mechanism is taken out
            // of SubMechanisms first so it does not count itself as a holder.
            foreach (var edge in mechanism.Edges)
            {
                var persisted = false;
                foreach (var subMechanism in SubMechanisms.Keys)
                    if (subMechanism.ContainsEdge(edge))
                    {
                        persisted = true;
                        break;
                    }

                if (persisted) continue;
                RemoveEdge(edge, false);
            }

            // base connection is an edge that forms the permanent connection between the base mechanism and the attached sub-mechanism
            IObjectGraphEdge baseConnection = null;

            // The base link is found before the base vertex is removed, because once RemoveVertex
            // runs the incoming edge from outside the removed mechanism can no longer be looked
            // up.
            if (mechanism.IsInSession(true))
            {
                // if the mechanism contains the base, it has an incoming edge where it is the target
                if (base.ContainsVertex(mechanism.Base))
                    baseConnection = InEdges(mechanism.Base)?.FirstOrDefault(_ => !mechanism.ContainsVertex(_.Source));

                if (baseConnection != null && RENDALOR.Runtime.Session.Current.ObjectGraph.ContainsVertex(mechanism.Base))
                    RENDALOR.Runtime.Session.Current.ObjectGraph.Disconnect(baseConnection.Source, baseConnection.Target, out _, persistence);

                RemoveVertex(mechanism.Base, false);

                // if the mechanism has been removed a connection must be recreated between its neighbouring vertices
                if (baseConnection != null)
                {
                    // The first edge leaving the removed mechanism towards the rest of the graph
                    // is swapped for the base connection, so the vertex before the removed part is
                    // joined to the vertex after it and the chain stays unbroken.
                    var replacedEdge = Edges.FirstOrDefault(_ => mechanism.ContainsVertex(_.Source) && !mechanism.ContainsVertex(_.Target));
                    if (replacedEdge != null) ReplaceEdge(baseConnection, replacedEdge);

                    // Only simulated removals are pushed onto the session's simulation undo stack,
                    // together with the stored persistence and end-effector flag, so the removal
                    // can be reversed with its original settings.
                    if (persistence == Persistence.Simulated)
                    {
                        RENDALOR.Runtime.Session.Current.ObjectGraph.SimulationUndoStack.Push(new SubMechanismRemoval(this, mechanism, baseConnection as Connection, isEndEffector, storedPersistence));
                        if (replacedEdge != null) RegisterSimulatedEdgeReplacement(baseConnection, replacedEdge, true);
                    }
                }
            }

            // The vertex list is copied with ToList because RemoveVertex changes the graph while
            // it is being walked. Vertices still held by another sub-mechanism are kept.
            foreach (var vertex in mechanism.Vertices.ToList())
            {
                var persisted = false;
                foreach (var subMechanism in SubMechanisms.Keys)
                    if (subMechanism.ContainsVertex(vertex))
                    {
                        persisted = true;
                        break;
                    }

                if (persisted) continue;
                RemoveVertex(vertex, false);
            }

            // Caches are rebuilt before the end point is chosen again, and both are done before
            // joints are remapped, so later steps see the reduced graph.
            RefreshContentCaches();
            EnsureEndPoint();

            // remove submechanism joints from mechanism references, non-continuous bounds dictionary
            foreach (var joint in JointMapping.Keys.Where(_ => mechanism.ContainsEdge(_)).ToList())
            {
                MapJoint(joint, null);
            }

            // Sub-mechanisms that themselves contain the removed mechanism are removed as well,
            // with the same persistence. Each call can change SubMechanisms, so the matching keys
            // are copied first.
            foreach (var subMechanism in SubMechanisms.Keys.Where(_ => _.SubMechanisms?.ContainsKey(mechanism) == true).ToList())
            {
                RemoveSubMechanism(subMechanism, persistence);
            }

            return true;
        }

        #endregion

        #region Mechanism Assembly Methods

        /// <summary>
        ///     Combines a collection of sub-<see cref="Mechanism" />(s) in a new user <see cref="Mechanism" />.
        /// </summary>
        public static Mechanism Assemble(Identifier identity, IEnumerable<Mechanism> mechanisms)
        {
            var newMechanism = new Mechanism(identity);

            if (mechanisms != null)
            {
                var isFirst = true;
                foreach (var mechanism in mechanisms)
                {
                    newMechanism.AddSubMechanism(mechanism, null, out _);
                    // An end point is set after the first sub-mechanism is added, so that later
                    // sub-mechanisms attach to a defined end point.
                    if (isFirst)
                    {
                        newMechanism.EnsureEndPoint();
                        isFirst = false;
                    }
                }
            }

            // A tool is made the simulated end effector only when exactly two mechanisms were
            // assembled and exactly one of them is a Tool. SingleOrDefault throws if two tools are
            // passed, and this line also runs when mechanisms is null.
            if (newMechanism.SubMechanisms.Count == 2 && mechanisms.OfType<Tool>().SingleOrDefault() is Tool defaultTool) newMechanism.SetEndEffector(defaultTool, Persistence.Simulated, true);

            newMechanism.EnsureEndPoint();
            newMechanism.ExpireCache();

            return newMechanism;
        }

        /// <summary>
        ///     Reverses the process performed by <see cref="Assemble" /> by removing all sub-mechanisms.
        /// </summary>
        public void Disassemble()
        {
            // The keys are copied because each removal changes SubMechanisms. The default
            // Permanent persistence lets permanent sub-mechanisms be removed.
            foreach (var subMechanism in SubMechanisms.Keys.ToList()) RemoveSubMechanism(subMechanism);
        }

        #endregion

        #region Content Cache and State Notification

        /// <summary>
        ///     Occurs after the cache has been updated.
        /// </summary>
        public event EventHandler CacheExpired;

        /// <summary>
        ///     Notifies the mechanism that the cache has been updated.
        /// </summary>
        protected virtual void NotifyCacheExpiration()
        {
            CacheExpired?.Invoke(this, null);
        }

        /// <summary>
        ///     Raised when the mechanism changes.
        /// </summary>
        public event EventHandler StateChanged;

        /// <summary>
        ///     Notify that the mechanism current state has changed.
        /// </summary>
        public void NotifyStateChanged() => NotifyStateChanged(null);

        /// <summary>
        ///     Notify that the mechanism current state has changed.
        /// </summary>
        public void NotifyStateChanged(IMechanismState state)
        {
            // When no state is passed, a new snapshot of the current state is taken at the moment
            // of notification.
            StateChanged?.Invoke(this, new StateChangedEventArguments(state ?? GetCurrentState()));
        }

        /// <summary>
        ///     Clears all <see cref="StateChanged" />(s) subscriptions.
        /// </summary>
        public void ClearStateChangeSubscriptions()
        {
            // Setting the event to null drops every subscriber at once, including those added by
            // other objects.
            StateChanged = null;
        }

        /// <summary>
        ///     Returns the mechanism state.
        /// </summary>
        /// <returns>
        ///     <see cref="IMechanismState" />
        /// </returns>
        IState INotifyStateChanged.GetCurrentState()
        {
            return GetCurrentState();
        }

        /// <summary>
        ///     Returns the mechanism state.
        /// </summary>
        /// <returns>
        ///     <see cref="IMechanismState" />
        /// </returns>
        public virtual IMechanismState GetCurrentState()
        {
            return new MechanismState(this);
        }

        #endregion
    }
}
