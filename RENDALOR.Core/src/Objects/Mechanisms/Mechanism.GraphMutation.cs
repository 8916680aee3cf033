using System;
using System.Collections.Generic;
using System.Linq;
using RENDALOR.Alerts;
using RENDALOR.Graphs;
using RENDALOR.Helpers;
using RENDALOR.Objects.Parts;
using RENDALOR.Runtime;
using QuikGraph;

namespace RENDALOR.Objects.Mechanisms
{
    /// <summary>
    /// A mechanism is a container of an object graph, with a base and an optional end-effector.
    /// </summary>
    public partial class Mechanism : ObjectGraph
    {
        #region Mutating Methods
        #region Vertex
        /// <inheritdoc />
        /// <remarks>
        ///  Override: This override checks to see if this mechanism should appear in the session.
        ///  It follows any necessary removals on the local mechanism to the containing session.
        ///  That being said, these operations only take place if <see cref="MaintainSessionGraph"/>
        ///  is True and if there is a session container object that contains this mechanism.
        /// </remarks>
        public bool RemoveVertex(
            IObjectGraphVertex vertex,
            bool removeFromSession)
        {
            var result = RemoveVertex(vertex);
            // The change is mirrored to the session graph only if the removal succeeded, this
            // mechanism is the session's graph, MaintainSessionGraph is set and the caller asked
            // for it.
            if (result && Identity.Equals(Session.Current.ObjectGraph.Identity) && MaintainSessionGraph && removeFromSession)
                return Session.Current.ObjectGraph.RemoveVertex(vertex);
            return result;
        }
        /// <summary>
        /// Replace a vertice with another vertice.
        /// </summary>
        internal virtual bool ReplaceVertex(
            IObjectGraphVertex oldVertex,
            IObjectGraphVertex newVertex,
            bool replaceEdges = true)
        {
            if (!ContainsVertex(oldVertex))
                return false;

            AddVertex(newVertex);

            // Replace the edges of vertex.
            if (replaceEdges)
            {
                foreach (var inEdge in InEdges(oldVertex).ToList())
                    ReplaceEdge(inEdge, inEdge.CloneEdgeTo(inEdge.Source, newVertex, true));
                // Replacing the in-edges can remove the old vertex once it becomes isolated, so
                // its out-edges are only visited while it is still in the graph.
                if (ContainsVertex(oldVertex))
                {
                    foreach (var outEdge in OutEdges(oldVertex).ToList())
                        ReplaceEdge(outEdge, outEdge.CloneEdgeTo(newVertex, outEdge.Target, true));
                }
            }

            RemoveVertex(oldVertex);

            // The base must stay a Part. A non-part replacement throws here, after the old vertex
            // has already been removed.
            if (oldVertex == Base)
            {
                Base = newVertex as Part
                       ?? throw new ArgumentInvalidAlert($"Replacing Base of {Identity.Alias} with a non-part vertex prohibited.", nameof(Base));
            }

            // Sub-mechanisms get the vertex swap without rebuilding edges, since edge replacements
            // reach them separately through ReplaceEdge.
            foreach (var subMechanism in SubMechanisms.Keys)
                subMechanism.ReplaceVertex(oldVertex, newVertex, false);

            return true;
        }
        #endregion

        #region Edge
        /// <inheritdoc />
        /// <remarks>
        ///  Extension: This is an extension of the parent function, as edges may fundamentally change
        ///  the function of a mechanism. If a joint is added/removed to the mechanism, the local
        ///  collections must be updated. Connections count as active and passive endpoints.
        /// </remarks>
        public override bool AddEdge(IObjectGraphEdge edge) => AddEdge(edge, -1, -1, -1, -1);

        /// <summary>
        /// A more controllable <see cref="AddEdge(IObjectGraphEdge)"/>.
        /// </summary>
        protected bool AddEdge(IObjectGraphEdge edge, int orderedIndex, int jointIndex, int activeJointIndex, int connectionIndex)
        {
            // 1. Add the edge to the graph.
            if (!base.AddEdge(edge)) return false;
            
            // Move the edge to the requested position in the ordered edges.
            if (orderedIndex >= 0)
            {
                // An edge already in the ordered list is taken out before inserting, so it sits
                // only at the requested position.
                if (_orderedEdges.IndexOf(edge) > -1)
                    _orderedEdges.Remove(edge);
                _orderedEdges.Insert(orderedIndex, edge);
            }

            // 2. If this edge is a joint
            if (edge is Joint j)
            {
                // Add to local collection, maintain active joint list.
                if (jointIndex >= 0)
                {
                    // Inserting at the saved index first means the later AddIfUnique call finds
                    // the joint and does not append a second copy.
                    _joints.Insert(jointIndex, j);
                }

                // When no index is given the joint is appended only if it is not already listed,
                // so re-adding an edge never duplicates it.
                _joints.AddIfUnique(j);
                if (!j.IsPassive)
                {
                    // Active joints are their own collection.
                    if (activeJointIndex >= 0)
                    {
                        _activeJoints.Insert(activeJointIndex, j);
                    }
                    _activeJoints.AddIfUnique(j); 
                }
            }
            // 2b. If this edge is a connection
            else if (edge is Connection c)
            {
                if (connectionIndex >= 0)
                {
                    _connections.Insert(connectionIndex, c);
                }
                _connections.AddIfUnique(c);
            }

            // 3. Add the edge to the session if the session is currently managing this mechanism.
            if (Identity.Equals(Session.Current.ObjectGraph.Identity) && MaintainSessionGraph)
                Session.Current.ObjectGraph.AddEdge(edge);

            return true;
        }
        /// <inheritdoc />
        public override bool RemoveEdge(IObjectGraphEdge edge)
        {
            var jr = base.RemoveEdge(edge);
            _orderedEdges.Remove(edge);

            if (edge is Joint joint)
            {
                _joints.Remove(_joints.FirstOrDefault(x => x == edge));
                // The joint's mapping is reset so a removed joint keeps no stale mapping.
                MapJoint(joint, default);
                if (!joint.IsPassive) 
                    _activeJoints.Remove(_activeJoints.FirstOrDefault(x => x == edge));
            }
            else if (edge is Connection connection)
            {
                _connections.Remove(_connections.FirstOrDefault(x => x == edge));
            }

            return jr;
        }
        /// <summary>
        /// Remove an edge from a mechanism.
        /// </summary>
        /// <remarks>
        /// When removing from a mechanism, a edge is only allowed for removal when it's
        /// respective vertexes are no longer covered by any other edge.
        /// In other words, isolated vertexes are prohibited in a valid mechanism design.
        /// </remarks>
        public bool RemoveEdge(
            IObjectGraphEdge edge, 
            bool removeFromSession)
        {
            var result = RemoveEdge(edge);
            if (result && Identity.Equals(Session.Current.ObjectGraph.Identity) && MaintainSessionGraph && removeFromSession)
                return Session.Current.ObjectGraph.RemoveEdge(edge);
            return result;
        }
        /// <summary>
        /// Replace an edge with guaranteed endpoints in vertexes.
        /// </summary>
        internal override bool ReplaceEdge(
            IObjectGraphEdge oldEdge,
            IObjectGraphEdge newEdge)
        {
            if (!base.ContainsEdge(oldEdge))
            {
                return false;
            }
            else
            {
                var orderedIndex = _orderedEdges.FindIndex(x => x == oldEdge);
                var jointIndex = -1;
                var activeJointIndex = -1;
                var connectionIndex = -1;
                var mapping = -1;
                
                // Helper objects.
                var oldJoint = oldEdge as Joint;
                var oldConnection = oldEdge as Connection;

                if (oldJoint != null)
                {
                    jointIndex = _joints.FindIndex(x => x == oldJoint);
                    if (!oldJoint.IsPassive)
                        activeJointIndex = _activeJoints.FindIndex(x => x == oldJoint);

                    // An active replacement joint takes over the mapping of the old joint.
                    if (newEdge is Joint activeJoint && !activeJoint.IsPassive && JointMapping.TryGetValue(oldJoint, out var oldMapping))
                        mapping = oldMapping;
                }
                else if (oldConnection != null && newEdge is Connection)
                    connectionIndex = _connections.FindIndex(x => x == oldConnection);

                // Removing before adding lets the replacement reuse the old slots. Passing true
                // also removes the edge from the session graph when the session is managing this
                // mechanism.
                RemoveEdge(oldEdge, true);
                // A target left with no other edges is dropped, so a mechanism never keeps an
                // isolated vertex.
                if (IsVertexIsolated(oldEdge.Target))
                    RemoveVertex(oldEdge.Target);

                // Re-adding at the saved indices keeps the replacement in the same slot of the
                // ordered edges, joints, active joints and connections; an index of -1 means no
                // joint or connection slot was found, so it is appended.
                AddEdge(newEdge, orderedIndex, jointIndex, activeJointIndex, connectionIndex);

                if (oldConnection != null)
                    oldConnection.NotifyReplacement(newEdge);

                // Only the 'Joint' type can be inactive.
                if (newEdge is Joint newJoint)
                    MapJoint(newJoint, mapping);
            }

            
            // Sub-mechanisms are updated even when this mechanism did not hold the old edge, so
            // the replacement still spreads through all of them.
            foreach (var subMechanism in SubMechanisms.Keys)
                subMechanism.ReplaceEdge(oldEdge, newEdge);


            // The active end point follows its edge only when the replacement is a connection;
            // otherwise it keeps pointing at the removed edge.
            if (oldEdge == _activeEndPoint)
            {
                 if (newEdge is Connection connection)
                    _activeEndPoint = connection;
            }
            
            return true;
        }
        #endregion
        #endregion

        /// <summary>
        /// Since the activity of a mechanism may change after changes of the structure of the mechanism (such as parts), we must manage those effects.
        /// </summary>
        public void ExpireCache()
        {
            Base.ExpireCache();

            foreach (var item in Joints)
                item.ExpireCache();

            // One set is shared across all connections so that the alias changes made while
            // expiring child caches build up over every connection.
            var alterAlias = new HashSet<IObjectGraphEdge>();
            foreach (var item in Connections)
            {
                item.ExpireCache();
                Session.Current.ObjectGraph.ExpireChildCaches(item.Source, ref alterAlias);
            }

            // Notifications are sent only after every part, joint and connection cache has been
            // expired, so listeners see a consistent state.
            NotifyCacheExpiration();
            NotifyStateChanged();
        }
    }
}
