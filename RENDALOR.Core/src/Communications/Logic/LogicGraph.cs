using RENDALOR.Helpers;
using RENDALOR.Logic;
using RENDALOR.Procedures;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Units;
using QuikGraph;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace RENDALOR.Communications.Logic
{
    /// <summary>
    /// Identifiable directed graph containing logic nodes and edges between them. Includes Local and global outputs
    /// to facilitate inter-graph communication in a logic circuit. Graphs are relatively interchangeable.
    /// </summary>
    [DataContract]
    public class LogicGraph : Graphs.Graph<ILogicNode, LogicEdge, LogicGraph>
    {
        #region Construction

        /// <summary>
        /// Create a graph with an empty alias.
        /// </summary>
        public LogicGraph() : this("")
        {
        }

        /// <summary>
        /// Establish identifier and create a default node.
        /// </summary>
        /// <param name="alias">Identifying alias.</param>
        public LogicGraph(string alias = null)
        {
            Identity = new Identifier(alias);
            // Every graph begins with this root node. Execution starts from it, so it must remain
            // a vertex.
            Root = new LogicNode(new Identifier("root"));
            AddVertex(Root);
        }

        #endregion

        #region Properties
        protected override bool AllowsParallelDefaultEdges { get; }

        #endregion

        #region Procedure Execution

        /// <summary>
        /// Execute logic by mapping in signals.
        /// </summary>
        /// <param name="signalVariables">Signals to map in.</param>
        public void Execute(ConcurrentDictionary<string, ElectricSignal> signalVariables)
        {
            //Map in variables
            foreach (var edge in Edges.Where(e => e.EdgeType == ProcedureEdgeType.Conditional))
                if (edge.EvaluationSettings.EvaluableExpression is IVariableExpression variable)
                    foreach (var signal in signalVariables)
                        variable.AssignVariableValue(signal.Key, (IUnitizedValue)signal.Value.State.Value);

            //Save state of graph before beginning evaluation.
            var old = Vertices.ToDictionary(v => v, v => v.State);

            //Initialize all nodes in graph.
            foreach (var node in Vertices) node.SetState(LogicStateTypes.Low);

            //Execute the root node outgoing edges
            Root.Execute(this);

            //Notify nodes whose state differs from the saved state.
            foreach (var node in Vertices)
                if (old[node] != node.State)
                    node.ExecuteOnStateChange();
        }

        #endregion

        #region Object Overrides

        /// <summary>
        ///     Override to provide the string distinguishing this property.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // With 3 vertices and 1 edge this gives "[3 sockets, 1 bus]". With no edges it gives
            // "no buses".
            var s = StringHelpers.TypeToString(true, "Communication Graph", Identity?.Alias);
            var es = EdgeCount == 1 ? "" : "es";
            var ss = VertexCount == 1 ? "" : "s";
            var no = EdgeCount > 0 ? EdgeCount.ToString() : "no";

            return $"{s} [{VertexCount} socket{ss}, {no} bus{es}]";
        }

        #endregion

        #region Graph Interaction

        /// <summary>
        /// Include an inline connected existing node.
        /// </summary>
        /// <param name="edge"></param>
        /// <param name="node"></param>
        /// <returns></returns>
        public bool InsertEdge(LogicEdge edge, ILogicNode node, Identifier identifier,
            EvaluableEdgeSettings settings = null)
        {
            // Only the first edge with this identity that touches the node is split. If no such
            // edge exists, the graph is left unchanged.
            var edgeToSplit = Edges.Where(e => e.Identity == edge.Identity)
                .FirstOrDefault(v => v.Source == node || v.Target == node);
            if (edgeToSplit == null) return false; // can't insert edge if there isn't one

            // The old edge is removed before its two halves are added, so it never coexists with
            // them.
            base.RemoveEdge(edgeToSplit);
            var midNode = new LogicNode(new Identifier($"injectedNode for {identifier.Alias} edge")); //insert a node as a connection point
            AddVertex(midNode);
            // Whichever end the node is on, the new edge is placed on the half next to the node.
            // The original identity and settings move to the far half.
            if (edgeToSplit.Target != node)
            {
                Connect(edgeToSplit.Source, midNode, out _, identifier, settings);
                Connect(midNode, edgeToSplit.Target, out _, edgeToSplit.Identity, edgeToSplit.EvaluationSettings);
            }
            else
            {
                Connect(edgeToSplit.Source, midNode, out _, edgeToSplit.Identity, edgeToSplit.EvaluationSettings);
                Connect(midNode, edgeToSplit.Target, out _, identifier, settings);
            }

            return true;
        }


        /// <summary>
        /// Removes an edge, but will attempt to repair disconnections to maintain the graph.
        /// </summary>
        /// <param name="edgeToRemove"></param>
        /// <returns></returns>
        public override bool RemoveEdge(LogicEdge edgeToRemove)
        {
            var edge = Edges.FirstOrDefault(e => e.Equals(edgeToRemove));
            if (edge == null) return false; //can't remove edge that isn't there

            //Grab all disconnected edges to the left and right
            var downstream = Edges.Where(e => e.Target == edgeToRemove.Source).ToList();
            // Despite the names, "downstream" holds the edges entering the removed edge's source,
            // and "upstream" holds the edges leaving its target.
            var upstream = Edges.Where(e => e.Source == edgeToRemove.Target).ToList();

            // The source has no incoming edges but the target has outgoing ones, so the target's
            // outgoing edges are moved to start at the removed edge's source. This only happens
            // when the edge being removed is the target's only incoming edge, so the target's
            // other inputs keep their links.
            if (!downstream.Any() && upstream.Any())
            {
                //Replace upstream lost edge for downstream edges
                if (GetEdges(edgeToRemove.Target).Count(e => e.Target == edgeToRemove.Target) <= 1)
                    foreach (var e in upstream)
                    {
                        base.RemoveEdge(e); //remove edge to be replaced
                        // A new Identifier is built from the old alias, so the replacement edge
                        // keeps the same alias and evaluation settings as the edge it replaces.
                        Connect(edgeToRemove.Source, e.Target, out _, new Identifier(e.Identity.Alias), e.EvaluationSettings);
                    }
            }
            else if (!upstream.Any() && downstream.Any())
            {
                //replace downstream for upstream edges if no upstream edges exist
                if (GetEdges(edgeToRemove.Source).Count(e => e.Source == edgeToRemove.Source) <= 1)
                    foreach (var e in downstream)
                    {
                        base.RemoveEdge(e); //remove edge to be replaced
                        Connect(e.Source, edgeToRemove.Target, out _, new Identifier(e.Identity.Alias),
                            e.EvaluationSettings);
                    }
            }
            else if (downstream.Any() && upstream.Any()) //If edges exist on both sides, add a new connecting node.
            {
                // This counts edges between source and target in either direction. A count of at
                // most one means only the removed edge joins them, so a bridging node is needed to
                // keep both sides connected.
                if (GetEdges(edgeToRemove.Source, new List<ILogicNode> { edgeToRemove.Target }).Count <= 1)
                {
                    // The bridging node takes every incoming edge of the old source and every
                    // outgoing edge of the old target. Each moved edge keeps its alias and
                    // settings.
                    var replacementNode = new LogicNode("replacementNode");
                    AddVertex(replacementNode);

                    foreach (var e in downstream)
                    {
                        base.RemoveEdge(e); //remove edge to be replaced
                        Connect(e.Source, replacementNode, out _, new Identifier(e.Identity.Alias),
                            e.EvaluationSettings);
                    }

                    foreach (var e in upstream)
                    {
                        base.RemoveEdge(e); //remove edge to be replaced
                        Connect(replacementNode, e.Target, out _, new Identifier(e.Identity.Alias),
                            e.EvaluationSettings);
                    }
                }
            }

            // The edge is removed last, so the edge counts taken above still include it. That is
            // why each threshold is "<= 1" rather than zero.
            base.RemoveEdge(edgeToRemove);

            // This returns true whenever the edge existed, whether or not any rewiring took place.
            return true;
        }

        /// <summary>
        /// Connecting an edge to another
        /// </summary>
        /// <param name="source"></param>
        /// <param name="target"></param>
        /// <param name="edge"></param>
        /// <param name="identifier"></param>
        /// <param name="settings"></param>
        /// <returns></returns>
        public bool Connect(ILogicNode source, ILogicNode target, out LogicEdge edge, Identifier identifier,
            EvaluableEdgeSettings settings = null)
        {
            var newEdge = new LogicEdge(source, target, identifier, settings);
            // This always returns true; any rejection would come from AddEdge itself.
            AddEdge(newEdge);

            edge = newEdge;
            return true;
        }

        /// <summary>
        /// Disconnect an edge from node to nodes.
        /// </summary>
        /// <param name="from"></param>
        /// <param name="to"></param>
        /// <returns></returns>
        public bool Disconnect(ILogicNode from, IEnumerable<ILogicNode> to)
        {
            var edge = GetEdges(from, to).FirstOrDefault();
            // Only the first matching edge is removed. If the nodes are not connected, this
            // reports success without changing anything.
            return edge == null || RemoveEdge(edge);
        }
        

        #endregion

        #region Getters

        /// <summary>
        /// Get a list of all edges to nodes.
        /// </summary>
        /// <param name="from"></param>
        /// <param name="to"></param>
        /// <returns></returns>
        public List<LogicEdge> GetEdges(ILogicNode from, IEnumerable<ILogicNode> to = null)
        {
            List<LogicEdge> edges;
            IEnumerable<LogicEdge> inEdges, outEdges;

            // An unknown node yields null rather than an empty list.
            if (!ContainsVertex(from)) return null;

            // A null or empty "to" returns every edge incident to the node. Otherwise incoming
            // edges are kept by their source and outgoing edges by their target.
            var containsEdges = to != null && to.Any();

            if (!TryGetInEdges(from, out inEdges)) inEdges = Enumerable.Empty<LogicEdge>();
            if (containsEdges) inEdges = inEdges.Where(e => to.Any(t => t != null && t.Equals(e.Source)));

            if (!TryGetOutEdges(from, out outEdges))
                outEdges = Enumerable.Empty<LogicEdge>();
            if (containsEdges)
                outEdges = outEdges.Where(e => to.Any(t => t != null && t.Equals(e.Target)));

            edges = new List<LogicEdge>();
            // Incoming edges are listed first, then outgoing ones. A self-loop appears once in
            // each part.
            edges.AddRange(inEdges);
            edges.AddRange(outEdges);

            return edges;
        }

        public List<LogicEdge> GetAllEdges()
        {
            return Edges.ToList();
        }

        public ILogicNode GetStartNode()
        {
            // Single throws unless exactly one node has outgoing edges but no incoming ones. A
            // node with no edges at all is never picked.
            return Vertices.Where(v => IsStartNode(v) && !IsEndNode(v)).Single();
        }

        /// <summary>
        /// Get all nodes that exist in the graph with no outgoing connections.
        /// </summary>
        /// <returns></returns>
        public List<ILogicNode> GetEndNodes()
        {
            var leaves = new List<ILogicNode>();

            foreach (var node in Vertices)
            {
                // A node with no edges at all counts as both a start and an end node, so it is
                // left out here.
                if (IsStartNode(node)) continue; //Ignore start nodes since accurate leaves are not defined.
                if (IsEndNode(node)) leaves.Add(node);
            }

            return leaves;
        }

        /// <summary>
        /// Determines if the node has no outgoing edges.
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        public bool IsEndNode(ILogicNode node)
        {
            TryGetOutEdges(node, out var edges);

            // A node not in the graph yields no edges, so it reports as an end node. The same
            // applies to start nodes below.
            return edges == null || !edges.Any();
        }

        /// <summary>
        /// Determines if the node has no incoming edges.
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        public bool IsStartNode(ILogicNode node)
        {
            TryGetInEdges(node, out var edges);

            return edges == null || !edges.Any();
        }

        #endregion

        #region Images

        public static void ExportImage(LogicGraph graph, [DefaultAttribute("")] string path)
        {
            throw new NotImplementedException("Can't export graphs in .NETStandard.");
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Get an untyped edge from nodes.
        /// </summary>
        /// <param name="source"></param>
        /// <param name="target"></param>
        /// <returns></returns>
        public override LogicEdge CreateDefaultEdge(ILogicNode source, ILogicNode target)
        {
            // Default edges carry an empty alias and no evaluation settings.
            return new LogicEdge(source, target, new Identifier(string.Empty));
        }

        #endregion
    }
}
