/*
 * Implements a rooted, bidirectional graph on top of QuikGraph's BidirectionalGraph, adding
 * identity, change notification, extension properties, cloning and data-contract and JSON
 * serialization. Vertex and edge adds and removes go through overrides that run directly or, when
 * IsThreadSafe is set, under EdgeLocker and VertexLocker. Removals and most additions clear the
 * cached all-pairs shortest-path result. Each out edge carries an Ordinal, and OrderedOutEdges
 * sorts by it, so GetNext, GetPrevious, the descendant searches, OutVertices and subgraph
 * extraction all walk children in that order. Root anchors traversal and depth calculation, and
 * GetParent climbs single in-edges for ancestor queries.
 */
using RENDALOR.Collections;
using RENDALOR.Extensibility;
using MathNet.Numerics.LinearAlgebra.Double;
using Newtonsoft.Json;
using QuikGraph;
using QuikGraph.Algorithms;
using QuikGraph.Algorithms.ShortestPath;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Text;
using System.Threading;

namespace RENDALOR.Graphs
{
    /// <summary>
    /// A graph base class that associates a type with this instance and supports concurrency.
    /// </summary>
    /// <typeparam name="TVertex">This graph can only hold vertices of this type.</typeparam>
    /// <typeparam name="TEdge">This graph can only hold edges of this type.</typeparam>
    /// <typeparam name="TGraph">This graph can only clone or hold subgraphs that are of this type.</typeparam>
    [DebuggerDisplay("{Identity?.Alias}: {Identity?.GUID.ToString().Substring(0, 9)}... (V: {VertexCount}, E: {EdgeCount})")]
    [DataContract]
    public abstract class Graph<TVertex, TEdge, TGraph> : BidirectionalGraph<TVertex, TEdge>, IDisposable, IIdentifiable, INotifyPropertyChanged, IExtensible, IGraph, IEquatable<IIdentifiable>, IEquatable<Identifier>
        where TVertex : class, IGraphItem<TVertex> where TEdge : class, IGraphConnection<TVertex, TEdge>
        where TGraph : Graph<TVertex, TEdge, TGraph>, new()
    {
        #region Private Fields

        /// <summary>
        /// Backing field for Root; Dispose sets it to null directly, which skips the setter and its
        /// notification.
        /// </summary>
        private TVertex _root;
        private Identifier _identity;
        private bool _isThreadSafe;
        private bool _disposesOfContent;
        private bool _maintainSerializedContentIdentity;

        /// <summary>
        /// Set at the start of Dispose and never reset in this class, so Dispose runs its body
        /// once; RemoveEdge and RemoveVertex also read it to decide whether to wait for a held lock
        /// and whether to release it.
        /// </summary>
        protected bool IsBeingDisposed;

        #endregion

        #region Abstract Members

        /// <summary>
        /// When false, adding an edge flagged IsDefaultRootConnection drops the earlier default
        /// edges from Root to the same target (see TryInternalAddEdge).
        /// </summary>
        protected abstract bool AllowsParallelDefaultEdges { get; }

        /// <summary>
        /// Factory for the edge that AddDefaultRootLinkedVertex and AddSubVertex use when no edge
        /// is supplied.
        /// </summary>
        public abstract TEdge CreateDefaultEdge(TVertex source, TVertex target);

        #endregion

        #region Shortest path cache

        /// <summary>
        /// Lazily computed all-pairs result; null means it must be recomputed before use.
        /// </summary>
        private FloydWarshallAllShortestPathAlgorithm<TVertex, TEdge> _shortestPath;

        protected FloydWarshallAllShortestPathAlgorithm<TVertex, TEdge> ShortestPath
        {
            get => _shortestPath;
            private set
            {
                // Raises PropertyChanged only on a real change, so clearing an already empty cache
                // stays silent.
                if (Equals(_shortestPath, value)) { return; }
                _shortestPath = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Called before each structural change made through this class, so a later
        /// EnsureShortestPathsComputed rebuilds distances for the new shape.
        /// </summary>
        protected virtual void ClearShortestPathCache()
        {
            ShortestPath = null;
        }

        /// <summary>
        /// The computation runs only on the first call after a cache clear; later calls reuse the
        /// stored algorithm until the next add or remove.
        /// </summary>
        protected void EnsureShortestPathsComputed()
        {
            if (ShortestPath != null)
            {
                return;
            }

            ShortestPath = GetShortestPathAlgorithm();
            ShortestPath.Compute();
        }

        protected virtual FloydWarshallAllShortestPathAlgorithm<TVertex, TEdge> GetShortestPathAlgorithm()
        {
            // Every edge weighs 1, so a computed distance is an edge count; derived classes can
            // override this to change the weights.
            return new FloydWarshallAllShortestPathAlgorithm<TVertex, TEdge>(this, w => 1);
        }

        #endregion

        #region GetNext(...)

        /// <summary>
        /// Gets the next vertex relative to the vertex provided. If the provided vertex isn't in the graph,
        /// or if there is not a next vertex, null is returned.
        /// </summary>
        /// <param name="vertex">The positional context for the search.</param>
        /// <param name="exemptVertices">The vertices that shouldn't be returned.</param>
        /// <param name="edgeValidator">Used to determine if a given edge is valid to traverse.</param>
        /// <returns></returns>
        public virtual TType GetNext<TType>(TVertex vertex, List<TVertex> exemptVertices = null, Func<TEdge, bool> edgeValidator = null)
            where TType : class, TVertex
        {
            // A null vertex skips the containment check, so the search still runs and never
            // matches a target.
            if (vertex != null && !ContainsVertex(vertex)) { return null; }
            // When the vertex is Root the search is active from the start, because Root is not
            // reached as an edge target; the first matching vertex below Root is returned.
            bool searchActive = Root.Equals(vertex);
            // The search always starts from Root, whatever vertex is given; exempt vertices
            // default to an empty list.
            return RecurForwards<TType>(Root, ref searchActive, vertex, exemptVertices ?? new List<TVertex>(), edgeValidator);
        }

        private TType RecurForwards<TType>(TVertex startVertex, ref bool searchActive, TVertex activeVertex, List<TVertex> exemptVertices, Func<TEdge, bool> edgeValidator = null)
            where TType : class, TVertex
        {
            // Walks each vertex's out edges in ascending Ordinal order.
            return Recur<TType>(true, startVertex, ref searchActive, activeVertex, exemptVertices, edgeValidator);
        }

        #endregion

        #region GetPrevious(...)

        /// <summary>
        /// Gets the previous vertex relative to the vertex provided. If the provided vertex isn't in the graph,
        /// or if there is not a previous vertex, null is returned.
        /// </summary>
        /// <param name="vertex"></param>
        /// <param name="exemptVertices"></param>
        /// <param name="edgeValidator"></param>
        /// <returns></returns>
        public virtual TType GetPrevious<TType>(TVertex vertex, List<TVertex> exemptVertices = null, Func<TEdge, bool> edgeValidator = null)
            where TType : class, TVertex
        {
            if (vertex != null && !ContainsVertex(vertex)) { return null; }
            // Starts inactive, so Root itself yields null unless some edge points back to it.
            bool searchActive = false;
            return RecurBackwards<TType>(Root, ref searchActive, vertex, exemptVertices ?? new List<TVertex>(), edgeValidator);
        }

        private TType RecurBackwards<TType>(TVertex startVertex, ref bool searchActive, TVertex activeVertex, List<TVertex> exemptVertices, Func<TEdge, bool> edgeValidator = null)
            where TType : class, TVertex
        {
            // Walks each vertex's out edges from the highest Ordinal down, so the first match
            // after the given vertex lies before it in forward order.
            return Recur<TType>(false, startVertex, ref searchActive, activeVertex, exemptVertices, edgeValidator);
        }

        #endregion

        #region Recur<TType>(...)

        /// <summary>
        /// Depth-first search shared by GetNext and GetPrevious; searchActive is passed by ref so
        /// that a flip deep in the recursion stays visible to every caller up the stack.
        /// </summary>
        private TType Recur<TType>(bool forwards, TVertex startVertex, ref bool searchActive, TVertex activeVertex, List<TVertex> exemptVertices, Func<TEdge, bool> edgeValidator = null)
            where TType : class, TVertex
        {
            // OrderedOutEdges is lazy, so the Ordinal order is read when the enumerator starts.
            var edges = OrderedOutEdges(startVertex);
            using (var enumerator = (forwards ? edges : edges.Reverse()).GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    var e = enumerator.Current;
                    if (edgeValidator != null && !edgeValidator(e)) { continue; }
                    var vertex = e.Target;
                    // Once the given vertex is met, the search becomes active and moves on to its
                    // following siblings without descending into it.
                    if (!searchActive && vertex == activeVertex) { searchActive = true; continue; }
                    // Exempt vertices are neither returned nor descended into.
                    if (exemptVertices.Contains(vertex)) { continue; }
                    var next = vertex as TType;
                    // Before the given vertex is met, vertices of the type are still descended
                    // into, so a match can appear deeper in a subtree that comes later.
                    if (next != null && searchActive) { return next; }
                    // Vertices that are not of TType, or are met while the search is inactive, are
                    // searched below in the same direction.
                    var dvol = Recur<TType>(forwards, vertex, ref searchActive, activeVertex, exemptVertices, edgeValidator);
                    if (dvol != null) { return dvol; }
                }
            }

            return null;
        }

        #endregion

        #region GetAllNext(...)

        /// <summary>
        /// Recursively selects every attribute after the starting editable object. The order the attributes are selected
        /// in is the same as the order fields would have been in a linked list.
        /// </summary>
        public virtual List<TType> GetAllNext<TType>(TVertex vertex) where TType : TVertex
        {
            List<TVertex> neighbors;
            var descendants = new List<TType>();

            // An absent or null vertex, or one without out edges, yields an empty list.
            if ((vertex == null || !ContainsVertex(vertex)) || (neighbors = OutVertices(vertex).ToList()).Count == 0)
            {
                return descendants;
            }

            if (neighbors.Count == 1 && neighbors[0] is TType)
            {
                descendants.Add((TType)neighbors[0]);
            }

            // Children are visited in Ordinal order, and each child is followed by its own
            // descendants, which gives a depth-first pre-order list.
            foreach (TVertex attribute in neighbors)
            {
                if (attribute is TType)
                {
                    var cast = (TType)attribute;

                    // A vertex of the type that is already listed is skipped along with its
                    // subtree; vertices of other types are always descended into.
                    if (descendants.Contains(cast))
                    {
                        continue;
                    }

                    descendants.Add(cast);
                }

                // Each recursive call builds its own list, which is then merged here without
                // duplicates.
                foreach (var descendant in GetAllNext<TType>(attribute))
                {
                    if (descendants.Contains(descendant))
                    {
                        continue;
                    }

                    descendants.Add(descendant);
                }
            }
            return descendants;
        }

        #endregion

        #region GetAllVertexDescendants(...)

        public virtual List<TType> GetAllVertexDescendants<TType>(TVertex vertex) where TType : TVertex
        {
            // The accumulators are created once and shared by ref across the whole recursion.
            var descendants = new List<TType>();
            var edges = new List<TEdge>();
            return GetAllVertexDescendants(vertex, ref descendants, ref edges);
        }

        private List<TType> GetAllVertexDescendants<TType>(TVertex vertex, ref List<TType> descendants, ref List<TEdge> edges) where TType : TVertex
        {
            List<TEdge> outEdges;

            // A vertex with no out edges returns before its in-edges are recorded, so a leaf
            // reached by two edges is visited through both.
            if (vertex == null || !ContainsVertex(vertex) || (outEdges = OrderedOutEdges(vertex).ToList()).Count == 0)
            {
                return descendants;
            }

            // The vertex's incoming edges count as already walked, so an edge that points back
            // into it is not followed.
            edges.AddRange(InEdges(vertex));

            foreach (TEdge edge in outEdges)
            {
                var subVertex = edge.Target;

                // A target is listed before the visited-edge check, so the list can hold one
                // vertex several times, once for each edge that reaches it.
                if (subVertex is TType)
                {
                    descendants.Add((TType)subVertex);
                }

                // The shared edge list is the only recursion guard, which lets a cycle end once
                // its edges have been walked.
                if (edges.Contains(edge))
                {
                    continue;
                }

                edges.Add(edge);
                // The returned list is ignored because descendants is the same shared object.
                GetAllVertexDescendants(subVertex, ref descendants, ref edges);
            }

            return descendants;
        }

        #endregion

        #region GetAllEdgeDescendants(...)

        public virtual List<TType> GetAllEdgeDescendants<TType>(TVertex vertex) where TType : TEdge
        {
            var descendants = new List<TType>();
            var edges = new List<TEdge>();
            return GetAllEdgeDescendants(vertex, ref descendants, ref edges);
        }

        private List<TType> GetAllEdgeDescendants<TType>(TVertex vertex, ref List<TType> descendants, ref List<TEdge> edges) where TType : TEdge
        {
            List<TEdge> outEdges;

            // A null, absent or leaf vertex returns the accumulated list unchanged.
            if (vertex == null || !ContainsVertex(vertex) || (outEdges = OrderedOutEdges(vertex).ToList()).Count == 0)
            {
                return descendants;
            }

            foreach (var edge in outEdges)
            {
                var subVertex = edge.Target;

                // The edge is listed before the visited check, so an edge met a second time
                // through a cycle is listed again but not followed.
                if (edge is TType)
                {
                    descendants.Add((TType)edge);
                }

                if (edges.Contains(edge))
                {
                    continue;
                }

                edges.Add(edge);
                // Follows the edge's target in Ordinal order, giving depth-first pre-order.
                GetAllEdgeDescendants(subVertex, ref descendants, ref edges);
            }

            return descendants;
        }

        #endregion

        #region GetAllPrevious()

        public virtual List<TType> GetAllPrevious<TType>(TVertex vertex) where TType : TVertex
        {
            List<TVertex> parents;
            List<TType> ancestors = new List<TType>();

            // Parents are the sources of all in-edges, so every parent of a vertex with several
            // parents is followed.
            if ((vertex == null || !ContainsVertex(vertex)) || (parents = GetAllParents(vertex)).Count == 0)
            {
                return ancestors;
            }

            if (parents.Count == 1 && parents[0] is TType)
            {
                ancestors.Add((TType)parents[0]);
                return ancestors;
            }

            // Each parent of the type is listed, then its ancestors are merged in, with already
            // listed entries skipped.
            foreach (TVertex parent in parents)
            {
                if (parent is TType)
                {
                    var cast = (TType)parent;

                    if (ancestors.Contains(cast))
                    {
                        continue;
                    }

                    ancestors.Add(cast);
                }

                foreach (var curAncestor in GetAllPrevious<TType>(parent))
                {
                    if (ancestors.Contains(curAncestor))
                    {
                        continue;
                    }

                    ancestors.Add(curAncestor);
                }
            }
            return ancestors;
        }

        #endregion

        #region LeastCommonAncestor

        /// <summary>
        /// Discards both path lists and returns only the ancestor, or null when none exists.
        /// </summary>
        public TVertex LeastCommonAncestor(TVertex a, TVertex b)
        {
            return LeastCommonAncestor(a, b, out _, out _);
        }

        /// <summary>
        /// Both paths exclude their start vertex and the ancestor. Example: a under p1 under r, and
        /// b under q1 under r. The climb from a builds [a], [a,p1] and [a,p1,r], then stops. From
        /// b, q1 is not in [a,p1,r] and r is at index 2, so r is returned with pathToB [q1] and
        /// pathToA [p1].
        /// </summary>
        public TVertex LeastCommonAncestor(TVertex a, TVertex b, out List<TVertex> pathToA, out List<TVertex> pathToB)
        {
            pathToA = new List<TVertex>();
            pathToB = new List<TVertex>();
            // Equal vertices return immediately with empty paths; a null a throws here.
            if (a.Equals(b)) { return a; }
            // Either vertex missing from the graph yields null.
            if (!ContainsVertex(a) || !ContainsVertex(b)) { return default; }
            var paths = new List<List<TVertex>>() { new List<TVertex>() { a } };
            var pathsToB = new List<List<TVertex>>() { new List<TVertex>() { b } };

            // ancestorPathLength holds the best combined length so far; with int.MaxValue the
            // early exit in the second climb cannot fire until a candidate is found.
            TVertex ancestor = default;
            int ancestorPathLength = int.MaxValue;
            // paths grows while it is walked, because each step appends a copy extended by one
            // parent, so the list's last entry ends up as the full chain from a to the top.
            for (int i = 0; i < paths.Count; i++)
            {
                var path = paths[i];
                var lastNode = path.Last();
                // GetParent follows single in-edges only, so both climbs follow one chain each.
                var parent = GetParent(lastNode);
                if (parent == null) { continue; }

                // This climb from a finds b only when b is itself an ancestor of a; otherwise the
                // climb from b below looks for the nearest of a's ancestors.
                if (parent == b)
                {
                    ancestor = parent;
                    ancestorPathLength = path.Count;
                    // The path from a up to just below b, excluding a itself.
                    pathToA = new List<TVertex>(path.Skip(1));
                    break;
                }

                paths.Add(new List<TVertex>(path) { parent });
            }

            // Reached only when b is an ancestor of a.
            if (ancestor != null)
            {
                return ancestor;
            }

            for (int i = 0; i < pathsToB.Count; i++)
            {
                var path = pathsToB[i];
                // Once the climb from b is as long as the best combined length, no higher ancestor
                // can be nearer.
                if (path.Count >= ancestorPathLength)
                {
                    break;
                }

                var lastNode = path.Last();
                var parent = GetParent(lastNode);
                if (parent == null) { continue; }

                // paths.Last() is the chain from a upward, so the first hit here is the lowest
                // shared vertex; index 0 means a itself is an ancestor of b.
                if (paths.Last().Contains(parent))
                {
                    var index = paths.Last().IndexOf(parent);
                    // Combined length is the steps from a (index) plus the size of b's path. For
                    // index 2 and a path of 2 the total is 4.
                    var overallLength = index + path.Count;
                    if (overallLength < ancestorPathLength)
                    {
                        ancestor = parent;
                        ancestorPathLength = overallLength;
                        pathToB = new List<TVertex>(path.Skip(1));
                        // Takes the vertices strictly between a and the ancestor; for index 0 or 1
                        // that is an empty range.
                        pathToA = paths.Last().GetRange(1, index > 1 ? index - 1 : 0);
                    }
                }

                // The climb from b keeps going after a hit so that the length check can end it.
                pathsToB.Add(new List<TVertex>(path) { parent });
            }

            return ancestor;
        }

        #endregion

        #region CalculateVertexDepths() and DepthFrom()

        /// <summary>
        /// Calculates the distance from the root of the graph to the specified vertex.
        /// </summary>
        public uint DepthFrom(TVertex vertex)
        {
            // Recomputes depths for the whole graph on each call; the dictionary indexer below
            // throws KeyNotFoundException for a vertex that is not in the graph.
            var depths = CalculateVertexDepths();
            // Depths are measured from the root, so the vertex's depth is its distance from it.
            return depths[vertex];
        }

        /// <summary>
        /// Calculates the number of edges between each vertex down to the root. So, the root has a depth of 0, its children a depth of 1...
        /// This function will detect cycles in the graph and still produce a result.
        /// </summary>
        /// <returns>Returns a dictionary with the depth of every vertex relative to the root.</returns>
        public Dictionary<TVertex, uint> CalculateVertexDepths()
        {
            // The root is read once so that every comparison below uses the same vertex.
            var root = Root;
            var depths = new Dictionary<TVertex, uint>(VertexCount);
            try
            {
                // Each edge weighs -1, so the shortest path found from the root is the one with
                // the most edges, and a depth is the longest edge count from the root. This throws
                // NonAcyclicGraphException on a cyclic graph.
                var spath = this.ShortestPathsDag(w => -1, root);
                foreach (var vertex in Vertices)
                {
                    if (vertex == root)
                    {
                        depths[vertex] = 0;
                        continue;
                    }
                    // A vertex unreachable from the root gets -1 cast to uint, which wraps to
                    // uint.MaxValue in an unchecked context.
                    depths[vertex] = (uint)(spath(vertex, out IEnumerable<TEdge> edges) ? edges.Count() : -1);
                }
            }
            catch (NonAcyclicGraphException)
            {
                // The graph has cycles preventing depth calculation using dynamic programming.
                foreach (var vertex in Vertices)
                {
                    // Each vertex in Vertices order starts a walk at depth 0. The first one fixes
                    // its own depth and the depths of the unseen vertices below it, and a vertex
                    // not reached by an earlier walk then gets depth 0.
                    CalculateVertexDepthsCyclic(ref depths, vertex);
                }
            }
            return depths;
        }

        /// <summary>
        /// Separate reader-writer locks for edge and vertex changes. IsThreadSafe decides whether
        /// the add and remove methods use them, and SubGraphFrom always takes their read locks. The
        /// parameterless constructor uses the no-recursion policy, so the IsWriteLockHeld checks
        /// keep a thread from entering a write lock it already holds.
        /// </summary>
        protected readonly ReaderWriterLockSlim EdgeLocker = new ReaderWriterLockSlim();
        protected readonly ReaderWriterLockSlim VertexLocker = new ReaderWriterLockSlim();

        /// <summary>
        /// In this class it is only cleared, inside Dispose.
        /// </summary>
        public List<TVertex> ChangedItems { get; } = new List<TVertex>();

        /// <summary>
        /// Recursion only enters vertices that are not yet in the dictionary, so each vertex keeps
        /// the depth from the first depth-first path that reaches it, and the walk ends on cycles.
        /// A null start means Root.
        /// </summary>
        public void CalculateVertexDepthsCyclic(ref Dictionary<TVertex, uint> depths, TVertex from = null, uint curDepth = 0)
        {
            TVertex vertex = from ?? Root;
            if (!depths.TryGetValue(vertex, out var max) || curDepth > max)
            {
                depths[vertex] = curDepth;
            }

            foreach (var next in OutVertices(vertex))
            {
                if (depths.TryGetValue(next, out _))
                {
                    continue;
                }

                CalculateVertexDepthsCyclic(ref depths, next, curDepth + 1);
            }
        }

        #endregion

        #region Ctor

        /// <summary>
        /// Passes true to the base constructor, which lets parallel edges exist between the same
        /// pair of vertices.
        /// </summary>
        protected Graph() : base(true)
        {
        }

        /// <summary>
        /// A null root leaves an empty graph with no Root and no Identity.
        /// </summary>
        protected Graph(TVertex root) : this()
        {
            if (root == null) { return; }
            Root = root;
            // The graph takes a new Identifier from the root's alias only when that alias is
            // non-empty; otherwise Identity stays unset.
            if (!string.IsNullOrEmpty(root.Identity?.Alias)) { Identity = new Identifier(root.Identity.Alias); }
            // Root's setter has already added the vertex, so with the containment check on, this
            // call returns early.
            AddVertex(Root);
        }

        #endregion

        #region Properties

        /// <inheritdoc />
        [DataMember]
        public Identifier Identity { get => _identity; set { if (_identity == value) { return; } _identity = value; OnPropertyChanged(); } }

        /// <summary>
        /// Data member, so deserialization sets Root through the protected setter, which also adds
        /// the vertex.
        /// </summary>
        [DataMember]
        public TVertex Root
        {
            get => _root;
            protected set
            {
                // Assigning the current root does nothing.
                if (Equals(_root, value)) { return; }
                // The old root is dropped from the graph only when it has no edges at all; a
                // connected old root stays as an ordinary vertex.
                if (_root != null && ContainsVertex(_root)
                    && TryGetOutEdges(_root, out var outs) && !outs.Any()
                    && TryGetInEdges(_root, out var ins) && !ins.Any())
                {
                    RemoveVertex(_root);
                }

                _root = value;
                OnPropertyChanged();
                // Adding the new root also clears the shortest-path cache when the vertex is new.
                AddVertex(_root);
            }
        }

        /// <summary>
        /// QuikGraph's Roots yields every vertex with no in-edges, which can include vertices other
        /// than Root.
        /// </summary>
        public IEnumerable<TVertex> Roots => AlgorithmExtensions.Roots<TVertex, TEdge>(this);

        private bool _isContainmentCheckEnabled = true;
        /// <summary>
        /// When true, adds of an item already present return early with true. When false, adds skip
        /// that check and always report true.
        /// </summary>
        public bool IsContainmentCheckEnabled
        {
            get => _isContainmentCheckEnabled;
            set
            {
                if (_isContainmentCheckEnabled == value) { return; }

                _isContainmentCheckEnabled = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Chooses between the locked and the unlocked paths of AddEdge, AddVertex, RemoveEdge and
        /// RemoveVertex; only this assembly can set it.
        /// </summary>
        public bool IsThreadSafe
        {
            get => _isThreadSafe;
            internal set
            {
                if (_isThreadSafe == value)
                {
                    return;
                }

                _isThreadSafe = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// When true, a vertex or edge that is actually removed is disposed if it implements
        /// IDisposable.
        /// </summary>
        public bool DisposesOfContent
        {
            get => _disposesOfContent;
            set
            {
                if (_disposesOfContent == value)
                {
                    return;
                }

                _disposesOfContent = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Lists each vertex by identity and type name, then each edge as source -&gt; target with
        /// its type name.
        /// </summary>
        public override string ToString()
        {
            var builder = new StringBuilder();
            builder.AppendLine("Vertices:");
            foreach (var vertex in Vertices)
            {
                builder.AppendLine($"V: {vertex.Identity} : {vertex.GetType().Name}");
            }

            builder.AppendLine("Edges:");
            foreach (var edge in Edges)
            {
                builder.AppendLine($"E: {edge.Source.Identity} -> {edge.Target.Identity} : {edge.GetType().Name}");
            }

            return builder.ToString();
        }

        #endregion

        #region Clone

        /// <summary>
        /// Builds a fresh TGraph with new maps, so every vertex and edge is cloned once.
        /// </summary>
        public virtual TGraph Clone()
        {
            var clone = new TGraph();
            var vertexMap = new Dictionary<TVertex, TVertex>();
            var edgeMap = new Dictionary<TEdge, TEdge>();
            return Clone(clone, ref vertexMap, ref edgeMap);
        }

        /// <summary>
        /// Callers pass maps to share clones across several calls: an item already mapped is added
        /// as it stands instead of being cloned again. A null map is replaced by a local dictionary
        /// that the caller does not get back.
        /// </summary>
        public virtual TGraph Clone(TGraph clone, ref Dictionary<TVertex, TVertex> vertexMap, ref Dictionary<TEdge, TEdge> edgeMap)
        {
            var vertices = vertexMap ?? new Dictionary<TVertex, TVertex>();
            // Vertices are mapped first so that every edge's endpoints can be looked up in the
            // next loop.
            foreach (var vertex in Vertices.ToList())
            {
                if (!vertices.TryGetValue(vertex, out var vertexClone))
                {
                    vertexClone = vertex.Clone();
                    clone.AddVertex(vertexClone);
                    vertices[vertex] = vertexClone;
                }
                else
                {
                    clone.AddVertex(vertexClone);
                }
            }

            var edges = edgeMap ?? new Dictionary<TEdge, TEdge>();
            foreach (var edge in Edges.ToList())
            {
                if (!edges.TryGetValue(edge, out var edgeClone))
                {
                    // Each edge is rebuilt between the cloned endpoints; the false argument goes
                    // to CloneEdgeTo unchanged.
                    edgeClone = edge.CloneEdgeTo(vertices[edge.Source], vertices[edge.Target], false);
                    clone.AddEdge(edgeClone);
                    edges[edge] = edgeClone;
                }
                else
                {
                    clone.AddEdge(edgeClone);
                }
            }

            if (Root != null)
            {
                // The clone's Root setter may drop the clone's previous root if that vertex has no
                // edges.
                clone.Root = vertices[Root];
            }

            if (IsExtended)
            {
                // Extension properties are copied only when there are any, and the copy is bound
                // to the clone.
                clone._extensionProperties = new PropertyManager(ExtensionProperties, clone);
            }

            clone.MaintainSerializedContentIdentity = MaintainSerializedContentIdentity;
            return clone;
        }

        #endregion

        #region Equality

        /// <inheritdoc />
        public override bool Equals(object obj) => Equals(obj as IIdentifiable) ? true : Equals(obj as Identifier);

        /// <inheritdoc />
        public bool Equals(IIdentifiable other) => ReferenceEquals(other, this) || Equals(other?.Identity);

        /// <inheritdoc />
        public bool Equals(Identifier other) => other != null ? Equals(Identity, other) : false;

        #endregion

        #region IDisposable

        public void Dispose() => Dispose(true);

        protected virtual void Dispose(bool disposing)
        {

            // Only the public Dispose path (disposing true) does work, and only once because of
            // IsBeingDisposed.
            if (!disposing || IsBeingDisposed)
            {
                return;
            }

            var lockHeld = false;
            try
            {
                // Set before any removal so RemoveVertex sees the write lock taken below as its
                // own and neither retakes nor releases it.
                IsBeingDisposed = true;
                while (VertexLocker.IsWriteLockHeld)
                {
                    {
                        ChangedItems.Clear();
                    }
                }

                // Held across the whole teardown; the finally releases it only if it was actually
                // entered.
                VertexLocker.EnterWriteLock();
                lockHeld = true;
                // Iterates a snapshot because RemoveVertex changes the vertex set; with
                // DisposesOfContent set, removed vertices are also disposed.
                foreach (var vertex in Vertices.ToList())
                {
                    RemoveVertex(vertex);
                }

                // Resolves to this class's Clear, so Cleared is raised during disposal.
                Clear();
                _root = null;
            }
            finally
            {
                if (lockHeld)
                {
                    VertexLocker.ExitWriteLock();
                }
            }
        }

        #endregion

        #region Protected Methods

        /// <inheritdoc />
        public override bool AddEdge(TEdge edge)
        {
            // Dispatches on IsThreadSafe; both paths share TryInternalAddEdge and the same return
            // rules.
            return IsThreadSafe ? ThreadSafeAddEdge(edge) : FastAddEdge(edge);
        }

        private bool FastAddEdge(TEdge edge)
        {
            // A true return means TryInternalAddEdge handled the edge, and its out value is the
            // final answer.
            if (TryInternalAddEdge(edge, out var result))
            {
                return result;
            }

            ClearShortestPathCache();
            // With the containment check off, the add always reports true even if the base graph
            // refused the edge.
            return base.AddEdge(edge) || !IsContainmentCheckEnabled;
        }

        private bool ThreadSafeAddEdge(TEdge edge)
        {
            var lockHeld = false;
            try
            {
                // When this thread does not hold the write lock, it takes the lock; the internal
                // checks then run as in the fast path.
                if (!EdgeLocker.IsWriteLockHeld)
                {
                    EdgeLocker.EnterWriteLock();
                    lockHeld = true;
                }

                // The internal checks and the base add run under the edge write lock when this
                // call took it.
                if (TryInternalAddEdge(edge, out var result))
                {
                    return result;
                }

                ClearShortestPathCache();
                return base.AddEdge(edge) || !IsContainmentCheckEnabled;
            }
            finally
            {
                if (lockHeld)
                {
                    EdgeLocker.ExitWriteLock();
                }
            }
        }

        private bool TryInternalAddEdge(TEdge edge, out bool result)
        {
            result = false;
            // The base ContainsEdge finds the edge object; the stored edge is then looked up by
            // Identity, and First throws if none matches.
            if (IsContainmentCheckEnabled && EdgeCount > 0 && ContainsEdge(edge))
            {
                var existing = Edges.First(e => e.Identity.Equals(edge.Identity));
                if (Equals(edge.Source, existing.Source) && Equals(edge.Target, existing.Target))
                {
                    // The same edge between the same endpoints is left as is, and the add reports
                    // false because result is still false.
                    return true;
                }

                // An edge with the same identity but different endpoints is swapped for the new
                // one; the outcome is reported as true whatever ReplaceEdge returns.
                ReplaceEdge(existing, edge);
                return result = true;
            }

            // Endpoints are added first, so an edge can bring new vertices into the graph.
            AddVertex(edge.Source);
            AddVertex(edge.Target);
            // A negative Ordinal appends the edge after the source's current out edges. A source
            // with 3 out edges gives it Ordinal 3.
            if (edge.Ordinal < 0) { edge.Ordinal = OutDegree(edge.Source); }

            // Ordinary edges, and default edges when parallel ones are allowed, return false so
            // the caller does the plain base add.
            if (!edge.IsDefaultRootConnection || AllowsParallelDefaultEdges) { return false; }
            // Collects every in-edge of the target that comes from Root, whether flagged default
            // or not.
            var defaultEdges = InEdges(edge.Target).Where(e => e.Source == Root).ToList();
            // With no Root edge to the target yet, the default edge is added here and the add is
            // handled.
            result = defaultEdges.Count == 0 && base.AddEdge(edge);
            if (result)
            {
                return true;
            }

            // Otherwise the earlier default edges from Root are removed and false is returned, so
            // the caller adds the new one. A non-default edge from Root stays alongside it.
            foreach (var removedEdge in defaultEdges.Where(e => e.IsDefaultRootConnection))
            {
                RemoveEdge(removedEdge);
            }

            return false;
        }

        /// <inheritdoc />
        public override bool RemoveEdge(TEdge edge)
        {
            bool result = false, lockHeld = false;
            try
            {
                if (IsThreadSafe)
                {
                    while (EdgeLocker.IsWriteLockHeld)
                    {
                        if (IsBeingDisposed) { break; }
                    }

                    EdgeLocker.EnterWriteLock();
                    lockHeld = true;
                }

                // Cleared even when the edge turns out not to be in the graph.
                ClearShortestPathCache();

                var removed = base.RemoveEdge(edge);
                // Only an edge that was actually removed is disposed, and only when
                // DisposesOfContent is set.
                if (removed && DisposesOfContent)
                {
                    (edge as IDisposable)?.Dispose();
                }

                return result = removed;
            }
            finally
            {
                if (IsThreadSafe && lockHeld && !IsBeingDisposed)
                {
                    EdgeLocker.ExitWriteLock();
                }
            }
        }

        internal virtual bool ReplaceEdge(TEdge oldEdge, TEdge newEdge)
        {
            // The old edge always goes first; with a null newEdge this is a plain removal,
            // otherwise only the add's result is returned.
            var result = RemoveEdge(oldEdge);
            return newEdge == null ? result : AddEdge(newEdge);
        }

        /// <summary>
        /// Ensures that each edge's Ordinal property has a number directly incrementing the previous edge for
        /// the supplied vertex. The first edge is equal to zero.
        /// </summary>
        /// <param name="vertex"></param>
        public void EnsureOutEdgeOrdinals(TVertex vertex)
        {
            // The sort keeps ties in their current order, so ordinals 2, 5, 5, 9 become 0, 1, 2,
            // 3. The vertex must be in the graph, because OrderedOutEdges returns null otherwise.
            var outs = OrderedOutEdges(vertex).ToList();
            for (int i = 0; i < outs.Count; i++)
            {
                outs[i].Ordinal = i;
            }
        }

        /// <summary>
        /// Gets the out edges from the specified vertex in ascending Ordinal order.
        /// </summary>
        public IEnumerable<TEdge> OrderedOutEdges(TVertex vertex)
        {
            // Null, rather than an empty sequence, signals a null or absent vertex, so callers
            // that enumerate the result need the vertex to be present.
            if (vertex == null || !TryGetOutEdges(vertex, out var outs))
            {
                return null;
            }

            // The sort is lazy: it reads Ordinal values when enumerated, so callers take ToList
            // when they change ordinals while iterating.
            var outEdges = outs?.OrderBy(e => e.Ordinal);
            return outEdges ?? Enumerable.Empty<TEdge>();
        }

        /// <summary>
        /// Moves the edge's ordinal position in the vertex's out edge list.
        /// Edges are expected to be contiguous and increase by 1 with no gaps inbetween.
        /// </summary>
        public void MoveEdgeTo(TEdge edge, int ordinal)
        {
            // Negative targets are ignored.
            if (ordinal < 0) { return; }
            // Renumbering first makes the ordinals 0..n-1, so the slot arithmetic below holds.
            EnsureOutEdgeOrdinals(edge.Source);
            var outs = OrderedOutEdges(edge.Source).ToList();
            int curOrdinal = 0;
            var outCount = outs.Count;
            // A target past the end just gives the edge that Ordinal, so it sorts last; a gap
            // remains until the next EnsureOutEdgeOrdinals.
            if (ordinal >= outs.Count)
            {
                edge.Ordinal = ordinal;
                return;
            }
            edge.Ordinal = -1;
            // The other edges are renumbered in order, skipping the target slot. Moving e3 of
            // e0..e3 to 1 gives e0 0, e1 2, e2 3, then e3 1.
            foreach (var tempEdge in outs)
            {
                // Once every slot has been handed out, only the moved edge can remain, so the loop
                // stops.
                if (curOrdinal >= outCount)
                {
                    break;
                }

                if (curOrdinal == ordinal)
                {
                    curOrdinal++;
                }

                // The moved edge keeps no slot in this pass; it gets the target ordinal after the
                // loop.
                if (tempEdge == edge)
                {
                    continue;
                }

                tempEdge.Ordinal = curOrdinal;
                curOrdinal++;
            }

            edge.Ordinal = ordinal;
            // Renumbers again so the result is contiguous from 0.
            EnsureOutEdgeOrdinals(edge.Source);
        }

        /// <summary>
        /// Adds all edges in the specified graph to this graph. This function is recursive for depth-first traversal of the graph.
        /// </summary>
        /// <param name="vertex"></param>
        /// <param name="graph"></param>
        protected void RecursiveCollectEdges(TVertex vertex, TGraph graph)
        {
            // Copies the edges reachable from vertex in this graph into graph, depth-first in
            // Ordinal order; the same edge objects are passed to graph.AddEdge, which adds their
            // endpoints too.
            foreach (var edge in OrderedOutEdges(vertex))
            {
                graph.AddEdge(edge);
                RecursiveCollectEdges(edge.Target, graph);
            }
        }

        /// <summary>
        /// Gets the incoming edges to the given vertex.
        /// </summary>
        public IEnumerable<TEdge> ConnectionsIn(TVertex vertex)
        {
            // Null for an absent vertex; the in-edges are not sorted by Ordinal.
            if (!TryGetInEdges(vertex, out var ins))
            {
                return null;
            }
            return ins;
        }

        /// <summary>
        /// Gets the outgoing edges from the given vertex in ascending Ordinal order.
        /// </summary>
        public IEnumerable<TEdge> ConnectionsOut(TVertex vertex)
        {
            return OrderedOutEdges(vertex);
        }

        #endregion

        #region Cleared

        /// <summary>
        /// Raised once the graph has been emptied by <see cref="Clear"/>.
        /// </summary>
        public event EventHandler Cleared;

        /// <summary>
        /// Removes every vertex and edge, then raises <see cref="Cleared"/>.
        /// </summary>
        public new void Clear()
        {
            // This hides the base Clear, so calls made through a base-typed reference do not raise
            // Cleared.
            base.Clear();
            Cleared?.Invoke(this, EventArgs.Empty);
        }

        #endregion

        #region Properties from INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling property's name when none is given.
        /// </summary>
        public virtual void OnPropertyChanged([CallerMemberName] string propertyName = null) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        #endregion

        #region IExtensible Implementation

        /// <summary>
        /// Serialized directly, so a deserialized graph gets its manager back without going through
        /// the lazy getter.
        /// </summary>
        [DataMember]
        protected internal PropertyManager _extensionProperties;

        /// <inheritdoc />
        [Browsable(false)]
        public bool IsExtended => _extensionProperties?.Count > 0;

        /// <inheritdoc />
        [Browsable(false)]
        [JsonProperty(Order = 666)]
        public PropertyManager ExtensionProperties
        {
            // Reading this creates an empty manager, but IsExtended stays false until the manager
            // holds entries.
            get => _extensionProperties ?? (_extensionProperties = new PropertyManager(this));
            private set
            {
                if (Equals(_extensionProperties, value)) { return; }
                _extensionProperties = value;
                OnPropertyChanged(nameof(IsExtended));
                // Rebinds the new manager to this graph before listeners hear of the change.
                _extensionProperties.Extended = this;
                OnPropertyChanged();
            }
        }

        #endregion

        #region Serialization References

        /// <summary>
        /// Used to ensure correct serialization of EdgeStore.
        /// </summary>
        // Replaced, not populated: the getter hands out a copy of the graph's items.
        [JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Replace)]
        [DataMember(Order = 2)] // must always be after VertexStore
        private List<TEdge> EdgeStore { get => Edges.ToList(); set { if (Equals(EdgeStore, value)) { return; } value.ForEach(e => { if (e != null) { AddEdge(e); } }); OnPropertyChanged(); } }

        /// <summary>
        /// Used to ensure correct serialization of VertexStore.
        /// </summary>
        [JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Replace)]
        [DataMember(Order = 1)] // must always be before EdgeStore
        private List<TVertex> VertexStore { get => Vertices.ToList(); set { if (Equals(VertexStore, value)) { return; } foreach (var v in value) { if (v != null) { AddVertex(v); } } OnPropertyChanged(); } }

        /// <inheritdoc />
        [DataMember]
        public bool MaintainSerializedContentIdentity { get => _maintainSerializedContentIdentity; set { if (_maintainSerializedContentIdentity == value) { return; } _maintainSerializedContentIdentity = value; OnPropertyChanged(); } }

        /// <summary>
        /// Runs after data-contract deserialization has filled VertexStore, EdgeStore and the other
        /// members.
        /// </summary>
        [OnDeserialized]
        internal void OnDeserializedMethod(StreamingContext context)
        {
            TerminateDeserialization(context);
        }

        /// <summary>
        /// Virtual so derived graphs can add their own post-deserialization steps.
        /// </summary>
        protected virtual void TerminateDeserialization(StreamingContext context)
        {
            // Restores the manager's link back to this graph, which deserialization does not set.
            if (IsExtended) { _extensionProperties.Extended = this; }
            // With the flag set, every vertex and edge receives a cloned identity.
            if (MaintainSerializedContentIdentity) { ReidentifyContent(); }
        }

        internal void ReidentifyContent()
        {
            var items = new List<Identified>();
            // Cast throws InvalidCastException for an item that is not an Identified.
            if (VertexCount > 0) { items.AddRange(Vertices.Cast<Identified>()); }
            if (EdgeCount > 0) { items.AddRange(Edges.Cast<Identified>()); }
            // Each item's identity is replaced with Identity.Clone(false).
            foreach (var item in items) { item.Identity = item.Identity.Clone(false); }
        }

        #endregion

        #region Subgraph

        /// <summary>
        /// Returns a new graph starting from the specified vertex.
        /// </summary>
        public TGraph SubGraphFrom(TVertex rootVertex)
        {
            // Uses TGraph itself as the output type.
            return SubGraphFrom<TGraph>(rootVertex);
        }

        public TOutGraph SubGraphFrom<TOutGraph>(TVertex rootVertex) where TOutGraph : TGraph, new()
        {
            // Read locks are taken even when IsThreadSafe is false.
            VertexLocker.EnterReadLock();
            try
            {
                // A vertex not in this graph yields null.
                if (ContainsVertex(rootVertex))
                {
                    var graph = new TOutGraph();
                    EdgeLocker.EnterReadLock();
                    // The new graph receives the same edge objects that are reachable from
                    // rootVertex.
                    RecursiveCollectEdges(rootVertex, graph);
                    EdgeLocker.ExitReadLock();
                    var oldRoot = graph.Root;
                    // The new graph's Root becomes rootVertex, and any root its constructor
                    // created is then removed.
                    graph.Root = rootVertex;
                    if (oldRoot != null)
                    {
                        graph.RemoveVertex(oldRoot);
                    }
                    return graph;
                }
                return null;
            }
            finally
            {
                VertexLocker.ExitReadLock();
            }

        }

        /// <summary>
        /// Returns false if a vertex or edge being added to this graph is already present in the graph.
        /// </summary>
        /// <param name="subgraph"></param>
        /// <param name="root"></param>
        /// <returns></returns>
        public bool AddSubGraph(TGraph subgraph, TVertex root)
        {
            // Edges are added in order and adding stops at the first one that reports false; edges
            // added before it stay.
            if (subgraph.Edges.Aggregate(true, (current, edge) => { if (current) { return AddEdge(edge); } return false; }))
            {
                // Every vertex of the subgraph without in-edges, including isolated ones, is then
                // linked under root by a default edge.
                return AddSubVertices(subgraph.Roots, root);
            }
            return false;
        }

        /// <summary>
        /// Returns false if a vertex or edge being added to this graph is already present in the graph.
        /// </summary>
        /// <param name="subgraph"></param>
        public bool AddSubGraph(TGraph subgraph) => AddSubGraph(subgraph, Root);

        public bool RemoveFrom(TVertex vertex, bool includeVertex = true)
        {
            // The set tracks visited vertices so that cycles end.
            var usedVertices = new HashSet<TVertex>();
            return RemoveFrom(vertex, ref usedVertices, includeVertex);
        }

        private bool RemoveFrom(TVertex vertex, ref HashSet<TVertex> usedVertices, bool includeVertex)
        {
            // An absent vertex, including one already removed through another path, makes the
            // result false.
            if (!ContainsVertex(vertex)) { return false; }
            // A vertex already being processed further up the recursion counts as success.
            if (usedVertices.Contains(vertex)) { return true; }
            usedVertices.Add(vertex);

            bool result = true;
            // Children are removed before their parent, whatever other parents they have; the list
            // is copied because removal changes the out edges.
            foreach (var outer in OutVertices(vertex).ToList())
            {
                result &= RemoveFrom(outer, ref usedVertices, true);
            }

            // Passing false keeps the start vertex, but all vertices reachable from it are still
            // removed.
            if (includeVertex)
            {
                result &= RemoveVertex(vertex);
            }

            return result;
        }

        #endregion

        #region Overrides from BidirectionalGraph

        /// <inheritdoc />
        public override bool AddVertex(TVertex vertex)
        {
            // Dispatches on IsThreadSafe; both paths report true for an existing vertex while the
            // containment check is on.
            return IsThreadSafe ? ThreadSafeAddVertex(vertex) : FastAddVertex(vertex);
        }

        private bool FastAddVertex(TVertex vertex)
        {
            // The base count check skips the lookup on an empty graph.
            if (IsContainmentCheckEnabled && base.VertexCount > 0 && ContainsVertex(vertex)) { return true; }
            ClearShortestPathCache();
            var result = base.AddVertex(vertex);
            // Listeners hear of Vertices only when a vertex was actually added.
            if (result) { OnPropertyChanged(nameof(Vertices)); }
            return result || !IsContainmentCheckEnabled;
        }

        private bool ThreadSafeAddVertex(TVertex vertex)
        {
            bool result = false, lockHeld = false;
            try
            {
                // The upgradeable read lock lets this thread check containment and then move up to
                // the write lock.
                VertexLocker.EnterUpgradeableReadLock();
                if (base.VertexCount > 0 && IsContainmentCheckEnabled && ContainsVertex(vertex))
                {
                    return true;
                }

                while (VertexLocker.IsWriteLockHeld)
                {
                }

                VertexLocker.EnterWriteLock();
                lockHeld = true;
                ClearShortestPathCache();
                var added = base.AddVertex(vertex);
                // The write lock is released before notification, so PropertyChanged handlers run
                // while only the upgradeable read lock is held.
                if (lockHeld)
                {
                    VertexLocker.ExitWriteLock();
                }

                if (added)
                {
                    OnPropertyChanged(nameof(Vertices));
                }

                return added || !IsContainmentCheckEnabled;
            }
            finally
            {
                VertexLocker.ExitUpgradeableReadLock();
            }
        }

        #endregion

        #region VertexAdding

        /// <inheritdoc />
        public bool AddRootLinkedVertex(TVertex newVertex, bool addSubscriptions = false)
        {
            // Links the vertex under Root with an edge from CreateDefaultEdge.
            return AddSubVertex(newVertex, Root, addSubscriptions);
        }

        /// <inheritdoc />
        public bool AddDefaultRootLinkedVertex(TVertex newVertex, bool addSubscriptions = false)
        {
            // Without a Root there is nothing to link to, so the vertex is added on its own.
            if (Root == null)
            {
                return AddVertex(newVertex);
            }

            var newEdge = CreateDefaultEdge(Root, newVertex);
            // The flag lets TryInternalAddEdge replace earlier default edges from Root to this
            // vertex unless AllowsParallelDefaultEdges is true.
            newEdge.IsDefaultRootConnection = true;
            return AddSubVertex(newVertex, Root, newEdge, addSubscriptions);
        }

        public bool AddSubVertex(TVertex newVertex, TVertex root, TEdge edge, bool addSubscriptions = false)
        {
            // A null parent means Root.
            if (root == null)
            {
                root = Root;
            }

            // Only without an edge is one created from root to newVertex; a supplied edge alone
            // decides the endpoints.
            if (edge == null)
            {
                root = root ?? Root;
                edge = CreateDefaultEdge(root, newVertex);
            }

            return AddEdge(edge);
        }

        /// <inheritdoc />
        public bool AddSubVertex(TVertex newVertex, TVertex root, bool addSubscriptions = false)
        {
            return AddSubVertex(newVertex, root, default, addSubscriptions);
        }

        public bool AddSubVertices(IEnumerable<TVertex> vertices, TVertex root)
        {
            // Stops adding at the first vertex that reports false; earlier vertices stay linked.
            return vertices.Aggregate(true, (current, vertex) => { if (current) { return AddSubVertex(vertex, root); } return false; });
        }

        #endregion

        #region VertexReplacing

        public override bool RemoveVertex(TVertex vertex)
        {
            bool result = false, lockHeld = false;
            try
            {
                if (IsThreadSafe)
                {
                    while (VertexLocker.IsWriteLockHeld)
                    {
                        if (IsBeingDisposed) { break; }
                    }

                    // During disposal this thread already holds the write lock that Dispose took.
                    if (!VertexLocker.IsWriteLockHeld)
                    {
                        VertexLocker.EnterWriteLock();
                        lockHeld = true;
                    }
                }

                // Cleared even when the vertex turns out not to be in the graph.
                ClearShortestPathCache();

                var removed = base.RemoveVertex(vertex);
                // Only a vertex that was actually removed is disposed, and only when
                // DisposesOfContent is set.
                if (removed && DisposesOfContent)
                {
                    (vertex as IDisposable)?.Dispose();
                }

                return result = removed;
            }
            finally
            {
                if (IsThreadSafe && lockHeld && !IsBeingDisposed)
                {
                    VertexLocker.ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Returns true if the replacement vertex was added, otherwise false.
        /// This function will still return false if the replacement vertex is already
        /// present in the graph and <see cref="IsContainmentCheckEnabled"/> is enabled.
        /// </summary>
        /// <returns></returns>
        public bool ReplaceVertex(TVertex existing, TVertex replacement)
        {
            // The existing vertex is never removed here; with all its edges moved it remains as an
            // isolated vertex.
            var result = true;
            // When the check finds the existing vertex absent, the result stays true and nothing
            // is moved; with the check off, the edges found for it are moved.
            if (IsContainmentCheckEnabled && (VertexCount <= 0 || !ContainsVertex(existing)))
            {
                result = true;
            }
            else if (TryGetOutEdges(existing, out var outEdges))
            {
                // Copied to a list because removing edges changes the collection being walked.
                foreach (var edge in outEdges.ToList())
                {
                    // The old edge is removed before its clone, which keeps its identity, is added
                    // onto the replacement; one failed step makes the whole result false.
                    result = RemoveEdge(edge) && result;
                    result = AddEdge(edge.CloneEdgeTo(replacement, edge.Target, true)) && result;
                }
            }

            // The in-edges are moved whether or not the containment check passed.
            if (TryGetInEdges(existing, out var inEdges))
            {
                foreach (var edge in inEdges.ToList())
                {
                    result = RemoveEdge(edge) && result;
                    // Each in-edge is rebuilt from its original source to the replacement.
                    result = AddEdge(edge.CloneEdgeTo(edge.Source, replacement, true)) && result;
                }
            }

            return result;
        }

        public int RemoveIsolatedVertices()
        {
            var removed = 0;
            // Vertices is read once into a list before any removal, so the loop can safely change
            // the graph.
            var nonLeaves = Vertices.Where(IsVertexIsolated).ToList();
            foreach (var v in nonLeaves)
            {
                // Only successful removals are counted.
                if (RemoveVertex(v))
                {
                    removed++;
                }
            }
            return removed;
        }

        /// <summary>
        /// Determines if the given vertex is standalone. Standalone vertices have no inEdges or outEdges.
        /// </summary>
        public bool IsVertexIsolated(TVertex vertex)
        {
            // A vertex that is not in the graph reports false.
            return ContainsVertex(vertex) && IsOutEdgesEmpty(vertex) && IsInEdgesEmpty(vertex);
        }

        #endregion

        #region Graph Searching and Recursive Functions

        public IEnumerable<TVertex> OutVertices(TVertex baseVertex)
        {
            // Targets come in Ordinal order; an absent vertex yields an empty sequence instead of
            // null.
            return ContainsVertex(baseVertex)
                ? OrderedOutEdges(baseVertex).Select(edge => edge.Target)
                : Enumerable.Empty<TVertex>();
        }

        public virtual TVertex GetParent(TVertex vertex)
        {
            TVertex parent = null;
            if (TryGetInEdges(vertex, out var ins))
            {
                // SingleOrDefault throws when the vertex has more than one in-edge; no in-edges,
                // or an absent vertex, gives null.
                parent = ins.SingleOrDefault()?.Source;
            }

            return parent;
        }

        public virtual List<TVertex> GetAllParents(TVertex vertex)
        {
            // One entry per in-edge, so parallel edges repeat a source; an absent vertex gives an
            // empty list.
            return TryGetInEdges(vertex, out var ins)
                ? ins.Select(edge => edge.Source).ToList()
                : new List<TVertex>();
        }

        #endregion
    }
}
