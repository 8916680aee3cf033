using QuikGraph;

namespace RENDALOR.Graphs.History
{
    /// <summary>
    /// History record indicating the replacement of an edge in a graph. Useful for specializing an edge of in the graph by association.
    /// </summary>
    public abstract class EdgeReplacement<TVertex, TEdge, TGraph> : EdgeEdit<TVertex, TEdge, TGraph> where TVertex : class, IGraphItem<TVertex> where TEdge : class, IGraphConnection<TVertex, TEdge> where TGraph : Graph<TVertex, TEdge, TGraph>, new()
    {
        /// <summary>Creates a new record. This record must be added to the primary <see cref="ListLog"/> through
        /// <see cref="Log.RegisterEdit(Edit)"/> to take effect.</summary>
        /// <param name="graph">The graph being recorded.</param>
        /// <param name="origianlEdge">The original edge being replaced.</param>
        /// <param name="newEdge">The new edge replacing the original.</param>
        protected EdgeReplacement(TGraph graph, TEdge origianlEdge, TEdge newEdge) : base(graph, origianlEdge)
        {
            NewEdge = newEdge;
        }

        /// <summary>
        /// The replacement edge.
        /// </summary>
        public TEdge NewEdge { get; }
        public override string ToString()
        {
            // Both Edge and NewEdge are read, so either being null makes this throw.
            return $"Edge replaced in {Graph}: {Edge.Identity} => {NewEdge.Identity}";
        }
        public override void Undo()
        {
            // Swaps the edges back, replacing NewEdge with the original Edge; unlike addition and
            // removal there is no null check, so both edges must be set.
            Graph.ReplaceEdge(NewEdge, Edge);
        }
    }
}
