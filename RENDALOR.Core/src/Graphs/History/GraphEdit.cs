using RENDALOR.History;

namespace RENDALOR.Graphs.History
{
    /// <summary>
    /// History record of an edit done in a graph.
    /// </summary>
    public abstract class GraphEdit<TVertex, TEdge, TGraph> : Edit where TVertex : class, IGraphItem<TVertex> where TEdge : class, IGraphConnection<TVertex, TEdge> where TGraph : Graph<TVertex, TEdge, TGraph>, new()
    {
        /// <summary>Creates a new record. This record must be added to the primary <see cref="ListLog"/> through 
        /// <see cref="Log.RegisterEdit(Edit)"/> to take effect.</summary>
        /// <param name="graph">The graph object being recorded.</param>
        protected GraphEdit(TGraph graph)
        {
            // The graph reference is fixed for the record's life, so undo always acts on the graph
            // the edit was recorded against.
            Graph = graph;
        }

        /// <summary>
        /// The graph being edited.
        /// </summary>
        public TGraph Graph { get; }
        public override string ToString()
        {
            return $"{Graph} edit";
        }
    }
}
