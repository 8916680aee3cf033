using QuikGraph;

namespace RENDALOR.Graphs.History
{
    /// <summary>
    /// Generic history record indicating an edit to an edge in a graph.
    /// </summary>
    public abstract class EdgeEdit<TVertex, TEdge, TGraph> : GraphEdit<TVertex, TEdge, TGraph> where TVertex : class, IGraphItem<TVertex> where TEdge : class, IGraphConnection<TVertex, TEdge> where TGraph : Graph<TVertex, TEdge, TGraph>, new()
    {
        /// <summary>Creates a new record. This record must be added to the primary <see cref="Log"/> through 
        /// <see cref="Log.RegisterEdit(Edit)"/> to take effect.</summary>
        protected EdgeEdit(TGraph graph, TEdge edge) : base(graph)
        {
            // Set once in the constructor; Undo in the subclasses depends on this reference, and
            // the property has no setter.
            Edge = edge;
        }

        /// <summary>
        /// The edge to be edited in the graph, or added/removed.
        /// </summary>
        public TEdge Edge { get; }
        public override string ToString()
        {
            return $"Edge modified in {Graph}: {Edge.Identity}";
        }
    }
}
