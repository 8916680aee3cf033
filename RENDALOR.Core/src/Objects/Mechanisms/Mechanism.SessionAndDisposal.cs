using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

using RENDALOR.Communications;
using RENDALOR.Control;
using RENDALOR.Graphs;
using RENDALOR.Motion;
using RENDALOR.Objects.Parts;
using RENDALOR.Runtime;

using MathNet.Numerics.LinearAlgebra;
using Unity;
using RENDALOR.Catalogs;

namespace RENDALOR.Objects.Mechanisms
{
    public partial class Mechanism : ObjectGraph,
                             ICached,
                             INotifyStateChanged<IMechanismState>,
                             IControllableObject
    {
        #region Private Methods


        #region General Member Cleaning

        /// <summary>
        /// Purges (from any existing subnetworks) and then ensures the proper assignment of object graph elements associated with this main command mechanism.
        /// </summary>
        /// <seealso cref="RefreshContentCaches"/>
        public void CleanDissociatedElements()
        {
            // Only a mechanism with sub-mechanisms is pruned; one with none keeps every edge and
            // vertex and does not refresh its caches here.
            if (SubMechanisms.Count > 0)
            {
                // Union of the GUIDs of every edge and vertex held by any sub-mechanism; anything
                // of this graph that is not in the set gets removed below.
                var identities = new HashSet<Guid>();
                // Each sub-mechanism is cleaned first, so the set holds its members after its own
                // pruning.
                foreach (var mechanism in SubMechanisms.Keys)
                {
                    // do the same for sub-mechanisms
                    mechanism.CleanDissociatedElements();
                    // get all edges / vertices for just this sub-mechanism
                    foreach (var edge in mechanism.Edges) identities.Add(edge.Identity.GUID);
                    foreach (var vertex in mechanism.Vertices) identities.Add(vertex.Identity.GUID);
                }

                // work on concrete (ToList()) copies of this collections (which are inherently dynamic)
                foreach (var edge in Edges.ToList()) if (!identities.Contains(edge.Identity.GUID)) RemoveEdge(edge);
                // Edges are removed before vertices, so a vertex is removed only after the edges
                // checked above have been handled.
                foreach (var vertex in Vertices.ToList()) if (!identities.Contains(vertex.Identity.GUID)) RemoveVertex(vertex);

                // finally - clean any active end points (and refresh the object graph accordingly)
                if (_activeEndPoint != null
                    && !identities.Contains(_activeEndPoint.Identity.GUID))
                {
                    // The end point is recomputed only when the old one was pruned; a surviving
                    // end point is kept as it is.
                    _activeEndPoint = null;
                    EnsureEndPoint();
                }

                // Caches must be rebuilt after pruning, because the removals leave segments and
                // edge order out of date.
                RefreshContentCaches();
            }
        }
        /// <summary>
        /// Refreshes all internal caches.
        /// </summary>
        internal void RefreshContentCaches()
        {
            // Sub-mechanisms refresh first, so their caches are already current when this graph
            // reorders.
            foreach (var mechanism in SubMechanisms.Keys)
                mechanism.RefreshContentCaches();
            // Stray vertices must go before the segment list is built, or they would turn up as
            // segments.
            RemoveIsolatedVertices(); // get rid of any vertices that might otherwise be stray
            _segments.Clear();
            // parsing order matters here (the following calls will produce
            // unpredicatable results if not called in this exact order):
            _segments.AddRange(Vertices.OfType<Part>());
            OrderEdges();
        }

        /// <summary>
        /// Clearing the graph empties every derived cache, so none keeps elements that have left
        /// the graph.
        /// </summary>
        private void OnCleared(object sender, EventArgs e)
        {
            _segments.Clear();
            _joints.Clear();
            _activeJoints.Clear();
            _connections.Clear();
            _orderedEdges.Clear();
        }


        #endregion


        #endregion
        #region Public Methods


        #region Session Manipulation

        /// <summary>
        /// Returns a value indicting whether this mechanism is in the active RENDALOR session.
        /// </summary>
        /// <param name="simpleCheck">A value indicating whether only the first vertex is checked; otherwise
        /// the "in session" determination is performed using a check of all vertices and edges.</param>
        public bool IsInSession(bool simpleCheck = true) => !IsBeingDisposed && VertexCount > 0 && (
            simpleCheck
            ? Session.Current.ObjectGraph.ContainsVertex(Vertices.ElementAt(0))
            : Vertices.All(v => Session.Current.ObjectGraph.ContainsVertex(v))
              && Edges.All(e => Session.Current.ObjectGraph.ContainsEdge(e)));

        #endregion

        #region Serialization


        /// <exclude/>
        [OnDeserializing]
        internal void OnDeserializing(StreamingContext context)
        {
            // Session graph upkeep is paused while members are restored and comes back in
            // TerminateDeserialization.
            _wasMaintainingSessionGraph = MaintainSessionGraph;
            MaintainSessionGraph = false;
        }
        /// <exclude/>
        protected override void TerminateDeserialization(StreamingContext context)
        {
            MaintainSessionGraph = _wasMaintainingSessionGraph;
            OrderEdges(); // enforce the proper order of the segments collection
            EnsureEndPoint(); // recompute the "end point" element
            // The loaded joint state becomes the initial state, built from the active joints only
            // after edges and the end point are in place.
            InitialJointPositions = new JointPositions(ActiveJoints, null, true);
            InitialJointSpeeds = new JointSpeeds(ActiveJoints, null, true);
            InitialJointAccelerations = new JointAccelerations(ActiveJoints, null, true);
        }


        #endregion

        /// <exclude/>
        public override void RemoveFromSession(ObjectGraph objectGraph = null, CommunicationGraph communicationGraph = null)
        {
            // A runtime assembly is never detached from the session here.
            if (IsRuntimeAssembly) return;

            // The controller is dropped before the base removal runs.
            Controller = null;
            base.RemoveFromSession(objectGraph, communicationGraph);
        }

        #endregion
        #region Dispose

        /// <exclude/>
        protected override void Dispose(bool disposeManagedResources)
        {
            if (disposeManagedResources)
            {
                // Unhooked first, so clearing during disassembly does not fire OnCleared on a
                // graph being torn down.
                base.Cleared -= OnCleared; // whack this early
                // The flag is saved so a parent mechanism that is already disposing keeps its own
                // state.
                var wasBeingDisposed = IsBeingDisposed; // in case we are being disposed as a submechanism
                try
                {
                    IsBeingDisposed = true;
                    ResetAllSimulatedContent();
                    this.Disassemble(); //disassemble the mechanism immediately, to prevent unnecessary graph calls while disposing other subcomponents
                    Controller = null;
                }
                finally
                {
                    IsBeingDisposed = wasBeingDisposed; // set it back to whatever it was before
                    // The base dispose runs even when the reset or disassembly throws.
                    base.Dispose(disposeManagedResources);
                }
            }
        }

        #endregion
    }
}
