using QuikGraph;

namespace RENDALOR.Graphs.History
{
    /// <summary>
    /// History record indicating the addition of an edge to a graph.
    /// </summary>
    public abstract class EdgeAddition<TVertex, TEdge, TGraph> : EdgeEdit<TVertex, TEdge, TGraph> where TVertex : class, IGraphItem<TVertex> where TEdge : class, IGraphConnection<TVertex, TEdge> where TGraph : Graph<TVertex, TEdge, TGraph>, new()
    {
        /// <summary>Creates a new record. This record must be added to the primary <see cref="ListLog"/> through</summary>
        /// <param name="graph">The graph being recorded.</param>
        /// <param name="edge">The edge to be added to the graph.</param>
        protected EdgeAddition(TGraph graph, TEdge edge) : base(graph, edge) { }

        public override string ToString()
        {
            // Reads Edge.Identity without the null check Undo uses, so a record built with a null
            // edge throws here.
            return $"Edge added to {Graph}: {Edge.Identity}";
        }
        public override void Undo()
        {
            // A null edge leaves nothing to remove, so undoing the record does nothing rather than
            // passing null to the graph.
            if (Edge is null) return;
            Graph.RemoveEdge(Edge);
        }
    }
}
