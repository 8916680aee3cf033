using QuikGraph;

namespace RENDALOR.Graphs.History
{
    /// <summary>
    /// History record indicating the removal of an edge from a graph.
    /// </summary>
    public abstract class EdgeRemoval<TVertex, TEdge, TGraph> : EdgeEdit<TVertex, TEdge, TGraph> where TVertex : class, IGraphItem<TVertex> where TEdge : class, IGraphConnection<TVertex, TEdge> where TGraph : Graph<TVertex, TEdge, TGraph>, new()
    {
        /// <summary>Creates a new record. This record must be added to the primary <see cref="ListLog"/> through 
        /// <see cref="Log.RegisterEdit(Edit)"/> to take effect.</summary>
        /// <param name="graph">The graph being recorded.</param>
        /// <param name="edge">The edge to be removed from the graph.</param>
        protected EdgeRemoval(TGraph graph, TEdge edge) : base(graph, edge) { }

        public override string ToString()
        {
            return $"Edge removed from {Graph}: {Edge.Identity}";
        }
        public override void Undo()
        {
            // A null edge leaves nothing to restore, so undoing the record does nothing rather
            // than adding null to the graph.
            if (Edge is null) return;
            Graph.AddEdge(Edge);
        }
    }
}
