using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using RENDALOR.Alerts;
using RENDALOR.Communications;
using RENDALOR.Control;
using RENDALOR.Control.Subsystems.Execution;
using RENDALOR.Graphs;
using RENDALOR.History;
using RENDALOR.Objects.History;
using RENDALOR.Procedures;
using RENDALOR.Procedures.Executors;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Resources;
using RENDALOR.Runtime;
using RENDALOR.Serialization;
using RENDALOR.Spatial;
using Newtonsoft.Json;
using QuikGraph;
using QuikGraph.Algorithms.Search;
using QuikGraph.Algorithms.ShortestPath;

namespace RENDALOR.Objects
{
    [DataContract]
    public class ObjectGraph : Graph<IObjectGraphVertex, IObjectGraphEdge, ObjectGraph>, ISimulatableGraph<IObjectGraphVertex, IObjectGraphEdge>
    {
        public const string DeserializeObjectGraphSet = "{CEE73A43-0F35-4701-A1C9-043F03D49880}";

        /// <summary>
        /// <para>An undo stack to rewind simulated changes to edges in this object graph.</para>
        /// <para>This must track changes that affect the shortest paths for
        /// edges between vertices in the graph.</para>
        /// </summary>
        public Stack<Edit> SimulationUndoStack { get; } = new Stack<Edit>();


        #region Construction

        public ObjectGraph()
        {
            Identity = new Identifier("");
        }

        public ObjectGraph(Reference root, string alias = null)
        : base(root)
        {
            Identity = new Identifier(alias);
            Root = root ?? new Reference(new Identifier(Common.RootAlias));
            AddVertex(Root);
            // CAVEAT EMPTOR: Do conditional initializations after setting member values.
        }

        #endregion

        #region Properties

        protected override bool AllowsParallelDefaultEdges
        {
            get { return false; }
        }

        #endregion

        #region Methods

        #region Base Overrides

        public override string ToString()
        {
            string objectPlural = VertexCount > 1 ? "s" : "";
            string edgePlural = EdgeCount != 1 ? "s" : "";
            return Helpers.StringHelpers.TypeToString(true, "Object Graph", Identity?.Alias)
                   + $" [{VertexCount} object{objectPlural}, {(EdgeCount > 0 ? $"{EdgeCount}" : $"no")} edge{edgePlural}]";
        }

        /// <summary>
        /// Override required to persist default connections from root to all object floaters when removing floaters.
        /// </summary>
        public override bool RemoveVertex(IObjectGraphVertex vertex)
        {
            bool success = true;

            if (!IsBeingDisposed)
            {
                // Reattaching to Root only happens when this graph is the session's live graph; in
                // any other graph the child edges are removed by base.RemoveVertex.
                if (TryGetOutEdges(vertex, out IEnumerable<IObjectGraphEdge> outEdges)
                    && ReferenceEquals(this, Session.Current.ObjectGraph))
                {
                    // Reconnect any unconstrained child(ren) to the root as a default connection.
                    foreach (IObjectGraphEdge outEdge in outEdges.ToList())
                    {
                        // Placeholders and children that still have another parent edge only lose
                        // this edge. A child left with no parent gets a default connection to Root
                        // at its current, non-neutral location, so it stays where it was.
                        if (outEdge.Target is Placeholder // Placeholder vertices are not reconnected.
                            || InEdges(outEdge.Target).Count() > 1) // The object is still linked to at least one parent.
                        {
                            // Remove the parent edge.
                            RemoveEdge(outEdge);
                            continue;
                        }

                        // Create the default connection to Root.
                        success = success && AddEdge(new Connection(Root as Reference,
                            outEdge.Target,
                            LocateInRoot(outEdge.Target, neutralPositions: false),
                            null,
                            outEdge.Identity.Clone(false), false, false) { IsDefaultRootConnection = true });
                    }
                }

                // Pass along a persisted replacement to any parent edges of any connections between objects.
                if (TryGetInEdges(vertex, out IEnumerable<IObjectGraphEdge> inEdges))
                {
                    foreach (IObjectGraphEdge inEdge in inEdges.ToList())
                    {
                        // Remove sockets, default connections and any other parent edges that are not connections.
                        if (!(inEdge is Connection connection) || connection.IsDefaultRootConnection || connection.IsSocket)
                            success = success && RemoveEdge(inEdge);
                        else
                        {
                            IObjectGraphEdge replacementEdge = connection.CloneEdgeTo(connection.Source, new Placeholder(), true);
                            replacementEdge.LocationOnTarget = MatrixFrame.Identity; // To prevent undefined behavior in JSON deserialization and to preserve user's edge-end locations.
                            ReplaceEdge(connection, replacementEdge); // Pass along joint detachments to the parent object, when allowed.
                        }
                    }
                }
            }

            // If any edge rewiring failed, the vertex itself is kept; the edges already changed
            // are not restored.
            if (!success) return false;
            success = base.RemoveVertex(vertex);

            if (success) OnPropertyChanged(nameof(Vertices));
            return success;
        }


        // Overrides the base version to drop any default root connection of the target before adding the edge.
        public override bool AddEdge(IObjectGraphEdge edge)
        {
            bool success = true;
            // A target can hold a default root connection and a real parent edge only for as long
            // as this runs. The default connections are removed first, so adding a real parent
            // replaces the fallback link to Root.
            if (TryGetInEdges(edge.Target, out IEnumerable<IObjectGraphEdge> inEdges))
                foreach (IObjectGraphEdge e in (inEdges.Where(e => e.IsDefaultRootConnection)
                                               ?? new List<IObjectGraphEdge>()).ToList())
                    success = success && RemoveEdge(e);

            // Continue building the graph.
            success &= base.AddEdge(edge);
            // The session graph is expired from the source, not this graph, so a child graph's
            // edit still refreshes the live positions.
            edge.ExpireCache();
            Session.Current.ObjectGraph.ExpireFrom(edge.Source);

            return success;
        }

        // Overrides the base version to also remove target Placeholders along with their edge.
        public override bool RemoveEdge(IObjectGraphEdge edge)
        {
            // Find the stored edge equal to the one to remove.
            IObjectGraphEdge storedEdge = Edges.FirstOrDefault(e => e.Equals(edge));
            if (storedEdge == null) return true;

            // Remove.
            var success = base.RemoveEdge(storedEdge);

            // Remove any placeholders when a joint has been detached
            if (storedEdge.Target is Placeholder placeholder && ContainsVertex(placeholder))
                success &= RemoveVertex(placeholder);

            Session.Current.ObjectGraph.ExpireFrom(edge.Source);
            return success;
        }

        internal override bool ReplaceEdge(IObjectGraphEdge oldEdge, IObjectGraphEdge newEdge)
        {
            // Order matters. The old edge goes first and its Connection is told about the
            // replacement, and an isolated old target is dropped before the new edge is added. A
            // null newEdge makes this a plain removal.
            var success = RemoveEdge(oldEdge);
            if (oldEdge is Connection oldConnection)
                oldConnection.NotifyReplacement(newEdge);

            if (IsVertexIsolated(oldEdge.Target))
                RemoveVertex(oldEdge.Target);
            if (newEdge != null) success &= AddEdge(newEdge);

            return success;
        }

        #endregion

        #region Abstract Overrides

        public override IObjectGraphEdge CreateDefaultEdge(IObjectGraphVertex source, IObjectGraphVertex target)
        {
            if (!(source is Reference sourceReference))
                throw new ArgumentInvalidAlert("Default connection creation failed.", nameof(source));

            // The current relative location is only taken when the target already has a parent;
            // otherwise there is no chain to compute it from, and identity is used.
            return new Connection(sourceReference, target,
                                  this.ContainsVertex(target)
                                  && this.TryGetInEdges(target, out var inEdges)
                                  && inEdges.Any()
                                      ? target.LocationWithRespectTo(sourceReference, this, false)
                                      : new MatrixFrame(),
                                  new MatrixFrame(),
                                  new Identifier($"{source?.Identity?.Alias} to {target?.Identity?.Alias}"));
        }

        #endregion

        #region Placement

        /// <summary>
        /// Sets the root to a specified reference.
        /// </summary>
        /// <param name="root"></param>
        /// <returns>True if the specified root reference was successfully assigned to the graph.</returns>
        public bool SetRoot(Reference root)
        {
            this.Root = root;
            return ReferenceEquals(Root, root);
        }

        /// <summary>
        /// Removes all vertices from the graph which lack a parent.
        /// </summary>
        public void Clean()
        {
            // A vertex with no parent is a graph root. World references are exempt, so the world
            // frame is never removed.
            foreach (var v in Roots.ToList().Where(v => !(v is Reference r) || !r.IsWorld))
                RemoveFrom(v, true);
        }

        /// <summary>
        /// <para>Provides the location of a vertex with respect to the root of its encapsulating graph.</para>
        /// <para>This method caches relative locations and expires the cache at the appropriate times.</para>
        /// </summary>
        /// <param name="vertex">The vertex whose location is to be determined.</param>
        /// <param name="neutralPositions">Whether to use the neutral configuration for each edge.</param>
        /// <returns>The location of the vertex in the root frame.</returns>
        public MatrixFrame LocateInRoot(IObjectGraphVertex vertex, bool neutralPositions = false)
        {
            if (vertex == Root)
                return new MatrixFrame(); // Identity.

            MatrixFrame location;
            IObjectGraphVertex source; // The next vertex we'll be searching from while building the chain of locations.
            #region Build the list of connections between the vertex and the root.

            var parentEdges = GetAllParents(vertex);

            // When there are several parent edges, the one used is the last edge of the
            // least-weight path from Root, with both locks held while the shared path data is
            // read. With a single parent, that edge is used directly.
            if (parentEdges.Count > 1)
            // The vertex is multiply connected to the root.
            {
                try
                {
                    EdgeLocker.EnterReadLock();
                    VertexLocker.EnterReadLock();

                    IObjectGraphEdge edge;
                    // Locate from the object's parent to the Root (this results in the object's location in the root frame).
                    EnsureShortestPathsComputed();
                    ShortestPath.TryGetPath(Root, vertex, out var path);
                    // The last edge of the shortest path from the Root ends at the vertex.
                    edge = path.Last();

                    var joint = edge as Joint;
                    location = neutralPositions && joint != null
                        ? joint.NeutralTargetLocationInParent
                        : edge.TargetLocationInParent;
                    source = edge.Source;
                }
                finally
                {
                    EdgeLocker.ExitReadLock();
                    VertexLocker.ExitReadLock();
                }
            }
            else if (parentEdges.Count == 1)
            // The vertex is singly connected to parent, which may be multiply connected to the root.
            {
                location = LocateInParent(vertex, neutral: neutralPositions);
                source = parentEdges[0];
            }
            else throw new ArgumentInvalidAlert("Vertex is not connected to the Root of the graph.", vertex.ToString());

            #endregion
            // Using our list of connections, locate the target vertex in the root reference's frame.
            return source.LocationIn(this, neutralPositions).Multiply(location);
        }

        /// <summary>
        /// <para>Provides the location of a vertex with respect to its graph-declared parent.</para>
        /// <para>This method caches relative locations and expires the cache at the appropriate times.</para>
        /// </summary>
        /// <param name="vertex">The vertex whose location in its parent is to be determined.</param>
        /// <param name="parentIndex">Index of the parent edge to use in case of multiple parenting.</param>
        /// <param name="neutral">Whether to use the neutral configuration for each edge.</param>
        /// <returns>Target location in parent frame.</returns>
        public MatrixFrame LocateInParent(IObjectGraphVertex vertex, int parentIndex = 0, bool neutral = false)
        {
            if (!TryGetInEdges(vertex, out var parentEdgesRaw))
                return new MatrixFrame();

            var parentEdges = parentEdgesRaw.ToList();
            // An index past the last parent edge gives identity rather than throwing. For example,
            // index 1 with a single parent returns an identity frame.
            if (parentEdges.Count < parentIndex + 1)
                return new MatrixFrame();

            IObjectGraphEdge edge = parentEdges[parentIndex];
            var joint = edge as Joint;
            return joint != null ?
                (neutral ? joint.NeutralTargetLocationInParent
                       : joint.TargetLocationInParent)
                : edge.TargetLocationInParent;
        }

        /// <summary>
        /// Determines whether this vertex is movable and/or can be detached.
        /// </summary>
        /// <param name="vertex"></param>
        public bool IsMovable(IObjectGraphVertex vertex)
        {
            if (vertex == null) return false;
            EnsureShortestPathsComputed();
            // A vertex outside the graph or not reachable from Root is reported as not movable.
            if (!ContainsVertex(vertex) || !ShortestPath.TryGetPath(Root, vertex, out var pathToRoot) || pathToRoot == null) return false;

            // A vertex is non-movable if it is joined to its parent along its shortest path.
            return pathToRoot.Any(edge => !(edge is Connection));
        }

        #endregion

        #region Automatic Linking Algorithms

        protected override FloydWarshallAllShortestPathAlgorithm<IObjectGraphVertex, IObjectGraphEdge>
        GetShortestPathAlgorithm()
        {
            static double GetEdgeWeight(IObjectGraphEdge w)
            {
                // Plain connections weigh 20, active joints 10 and passive joints 1, so the
                // shortest path from the root prefers a chain of joints over fixed links. For
                // example, a route over two passive joints costs 2, a single connection costs 20,
                // and the joint route wins.
                if (!(w is Joint j))
                    return 20;

                // We want movable edges counted as shorter than static edges
                int weight;
                if (j.IsPassive)
                    weight = 1;
                else
                    weight = 10;

                return weight;
            }

            // Floyd-Warshall computes all pairs of shortest paths at once, so every rebuild costs
            // on the order of the vertex count cubed; LocateInRoot and IsMovable call
            // EnsureShortestPathsComputed before they read it.
            var alg = new FloydWarshallAllShortestPathAlgorithm<IObjectGraphVertex, IObjectGraphEdge>
                (this, GetEdgeWeight);

            return alg;
        }

        public virtual bool Connect(
            Reference source,
            IObjectGraphVertex target,
            out IObjectGraphEdge edge,
            bool replaceExisting = false,
            Persistence persistence = Persistence.Permanent,
            MatrixFrame offset = null)
        {
            if (!ContainsVertex(source) || !ContainsVertex(target))
            {
                edge = null;
                return false;
            }

            // Retrieve any existing connection between these two objects.
            if (TryGetEdge(source, target, out IObjectGraphEdge existingEdge) && !replaceExisting)
            {
                edge = existingEdge;
                return true;
            }

            // Otherwise retrieve any existing parent connection of the target.
            if (existingEdge == null && TryGetInEdges(target, out var in_edges))
                existingEdge = in_edges.FirstOrDefault();

            // Configure a new connection between these two objects.
            Identifier id = replaceExisting && existingEdge != null ? new Identifier(null, existingEdge.Identity.GUID) : null;
            // With no explicit offset, the target keeps its present world pose: its world location
            // expressed in the source's frame.
            MatrixFrame target_offset = offset ?? target.LocationInWorld(false).RelativeTo(source.LocationInWorld(false));
            edge = new Connection(source, target, target_offset, null, id);

            return PersistReconnection(existingEdge, edge, persistence);
        }

        public virtual bool Disconnect(
            IObjectGraphVertex source, 
            IObjectGraphVertex target,
            out IObjectGraphEdge edge,
            Persistence persistence = Persistence.Permanent,
            MatrixFrame offset = null)
        {
            if (!ContainsVertex(source) || !ContainsVertex(target))
            {
                edge = null;
                return false;
            }

            // The target is located while still attached, in case it is left without a parent.
            var locationInWorld = offset ?? target.LocationInWorld(false);
            if (TryGetEdge(source, target, out var existingEdge))
                RemoveEdge(existingEdge);

            // If the target is still attached to a parent, only refresh the caches below that parent.
            edge = TryGetInEdges(target, out var in_edges) ? in_edges.FirstOrDefault() : null;
            // If the target still has another parent, no default root connection is added. Only
            // the caches below that parent are refreshed.
            if (edge != null)
            {
                Session.Current.ObjectGraph.ExpireFrom(edge.Source);
                return true;
            }

            // Otherwise re-establish the default connection of the target to the root.
            MatrixFrame target_offset = locationInWorld;
            edge = new Connection(
                (Reference)this.Root, target, target_offset,
                null, null)
            { IsDefaultRootConnection = true };

            return PersistReconnection(existingEdge, edge, persistence);
        }

        internal bool PersistReconnection(IObjectGraphEdge existingEdge, IObjectGraphEdge newEdge, Persistence persistence)
        {
            // A simulated change is recorded before it is applied, so ResetAllSimulatedContent can
            // undo it. A permanent change is recorded nowhere.
            if (persistence == Persistence.Simulated)
                RegisterSimulatedEdgeReplacement(existingEdge, newEdge);
            bool success = existingEdge == null || RemoveEdge(existingEdge);
            success &= this.AddEdge(newEdge);
            newEdge.ExpireCache();
            return success;
        }

        public void RegisterSimulatedEdgeReplacement(IObjectGraphEdge existingEdge,
                                                     IObjectGraphEdge newEdge,
                                                     bool registerInSession = false)
        {
            // Undo entries always go on the session graph's stack. When this graph is a different
            // one, a second entry against the session graph is pushed too, so resetting the
            // session rewinds both.
            Session.Current.ObjectGraph.SimulationUndoStack.Push(new EdgeReplacement(this, existingEdge, newEdge));
            if (!Identity.Equals(Session.Current.ObjectGraph.Identity))
                Session.Current.ObjectGraph.SimulationUndoStack.Push(new EdgeReplacement(
                                                                         Session.Current.ObjectGraph,
                                                                         existingEdge,
                                                                         newEdge));
        }

        public virtual void ResetAllSimulatedContent()
        {
            // Edits are undone last-in first-out, so later changes are unwound before the earlier
            // ones they depend on. Null entries are skipped.
            while (SimulationUndoStack.Count > 0)
            {
                var pop = SimulationUndoStack.Pop();
                if (pop == null) continue;
                pop.Undo();
            }
        }

        public void ExpireFrom(IObjectGraphVertex vertex)
        {
            vertex.ExpireCache();
            ExpireChildCaches(vertex);
        }

        public void ExpireChildCaches(IObjectGraphVertex vertex)
        {
            HashSet<IObjectGraphEdge> expiredEdges = null;
            ExpireChildCaches(vertex, ref expiredEdges);
        }

        public void ExpireChildCaches(IObjectGraphVertex vertex, ref HashSet<IObjectGraphEdge> expiredEdges)
        {
            if (!this.TryGetOutEdges(vertex, out var outEdges)) return;

            // The set is created only when the vertex has children. It is shared across the
            // recursion so each edge expires once, which also stops cycles from recursing forever.
            expiredEdges ??= new HashSet<IObjectGraphEdge>();

            foreach (IObjectGraphEdge edge in outEdges.ToList())
            {
                if (expiredEdges.Contains(edge)) continue;
                edge.ExpireCache();
                expiredEdges.Add(edge);
                ExpireChildCaches(edge.Target, ref expiredEdges);
            }
        }

        public virtual void RemoveFromSession(ObjectGraph objectGraph = null, CommunicationGraph communicationGraph = null)
        {
            // Simulated edits are rewound before the edges and vertices leave the session.
            ResetAllSimulatedContent();

            foreach (IObjectGraphEdge edge in Edges)
                edge.RemoveFromSession(objectGraph, communicationGraph);
            foreach (IObjectGraphVertex vertex in Vertices)
                vertex.RemoveFromSession(objectGraph, communicationGraph);
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            // This runs only once, and only for explicit disposal; the undo stack is emptied
            // before the base tears the graph down.
            if (!disposing || IsBeingDisposed) return;

            SimulationUndoStack.Clear();
            base.Dispose(disposing);
        }

        public static void GetIdentity(IIdentifiable identifiable, out string alias, out string guid)
        {
            alias = identifiable.Identity.Alias;
            guid = identifiable.Identity.GUID.ToString();
        }

        public static void GetComponents([Default(null)] ObjectGraph objectGraph,
                                         out List<IObjectGraphVertex> vertices,
                                         out List<IObjectGraphEdge> edges)
        {
            objectGraph = objectGraph ?? Session.Current.ObjectGraph;
            vertices = objectGraph.Vertices.ToList();
            edges = objectGraph.Edges.ToList();
        }

        public static void GetVertexProperties(IObjectGraphVertex vertex,
                                               [Default(null)] ObjectGraph objectGraph,
                                               out List<IObjectGraphVertex> inVertices,
                                               out List<IObjectGraphVertex> outVertices,
                                               out List<IObjectGraphEdge> inEdges,
                                               out List<IObjectGraphEdge> outEdges,
                                               out MatrixFrame neutralLocationInWorld,
                                               out MatrixFrame currentLocationInWorld,
                                               out MatrixFrame locationInParent)
        {
            inVertices = null;
            outVertices = null;
            inEdges = null;
            outEdges = null;
            neutralLocationInWorld = null;
            currentLocationInWorld = null;
            locationInParent = null;
            // A null vertex leaves every output null. The location in parent is only computed for
            // a vertex that belongs to the graph.
            if (vertex == null) return;

            objectGraph = objectGraph ?? Session.Current.ObjectGraph;
            inVertices = objectGraph.GetAllParents(vertex);
            outVertices = objectGraph.OutVertices(vertex).ToList();
            inEdges = objectGraph.TryGetInEdges(vertex, out var _inEdges) ? _inEdges.ToList() : null;
            outEdges = objectGraph.TryGetOutEdges(vertex, out var _outEdges) ? _outEdges.ToList() : null;
            neutralLocationInWorld = vertex.LocationInWorld(true);
            currentLocationInWorld = vertex.LocationInWorld(false);

            if (!objectGraph.ContainsVertex(vertex)) return;

            var parents = objectGraph.GetAllParents(vertex);
            if (parents.Count == 0) return;
            else if (parents.Count == 1)
            {
                // A single parent is cast to Reference, so this path expects the parent to be a
                // Reference.
                locationInParent = vertex.LocationWithRespectTo((Reference)parents[0], objectGraph, true);
            }
            else
            {
                objectGraph.EnsureShortestPathsComputed();
                if (!objectGraph.ShortestPath.TryGetPath(objectGraph.Root, vertex, out var path)) return;

                var edge = path.Last();
                if (edge == null) return;
                // With several parents, the neutral joint location is used, to match the
                // single-parent case above, which passes true.
                locationInParent = edge is Joint joint ? joint.NeutralTargetLocationInParent : edge.TargetLocationInParent;
            }
        }

        public static void GetEdgeProperties(IObjectGraphEdge edge,
                                             out IObjectGraphVertex source,
                                             out IObjectGraphVertex target,
                                             out MatrixFrame locationOnSource,
                                             out MatrixFrame locationOnTarget,
                                             out MatrixFrame targetLocationInParent,
                                             out bool isDefaultRootConnection)
        {
            source = null;
            target = null;

            if (edge != null)
            {
                source = edge.Source;
                target = edge.Target;
                locationOnSource = edge.LocationOnSource;
                locationOnTarget = edge.LocationOnTarget;
                targetLocationInParent = edge.TargetLocationInParent;
                isDefaultRootConnection = edge.IsDefaultRootConnection;
            }
            else
            {
                locationOnSource = null;
                locationOnTarget = null;
                targetLocationInParent = null;
                isDefaultRootConnection = false;
            }
        }


        /// <summary>
        /// Reads an object graph from a file when requested.
        /// </summary>
        /// <param name="path"></param>
        /// <param name="read"></param>
        /// <param name="log"></param>
        /// <param name="objectGraph"></param>
        public static void Read(string path, [Default(false)]bool read, out string log, out ObjectGraph objectGraph)
        {
            objectGraph = null;
            log = null;
            // When read is false, nothing happens and both outputs stay null.
            if (!read) return;

            Serialization.Helpers.TryRead(path, out objectGraph, out log, true);
        }

        /// <summary>
        /// Serializes the session's object graph under the name of the first procedure of a programmed controller.
        /// </summary>
        public static void Serialize(string destination, bool serialize)
        {
            if (!serialize) return;

            // Only the first controller with at least one procedure is used, and the file is named
            // after that controller's first procedure's alias.
            var c = Session.Current.ObjectGraph.Vertices.OfType<Controller>().FirstOrDefault(
                candidate =>
                    candidate.Executor is IProcedureExecutingSubsystem e
                    && e.Procedures.Count > 0);

            if (c == null) throw new Exception("No controller found in the scene with any assigned procedures. A programmed controller is required.");
            Helpers.SerializationHelpers.SerializeJsonAndCompress(((IProcedureExecutingSubsystem)c.Executor).Procedures.First().Identity.Alias, destination, Session.Current.ObjectGraph, FileExt.Procedure);
        }

        #endregion
    }
}
