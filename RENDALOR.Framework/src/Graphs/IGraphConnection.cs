/*
 * Defines graph edge contracts. A connection is ordered, identifiable and can be flagged as a
 * default root. The typed form is a QuikGraph edge that clones itself, optionally onto new
 * endpoints.
 */
namespace RENDALOR.Graphs
{
    public interface IGraphConnection : IIdentifiable, Extensibility.IExtensible
    {
        int Ordinal { get; set; }

        bool IsDefaultRootConnection { get; set; }
    }
    public interface IGraphConnection<TVertex, out TSelf>
        : IGraphConnection
        , Extensibility.IExtensible
        , QuikGraph.IEdge<TVertex>
        where TSelf : IGraphConnection, QuikGraph.IEdge<TVertex>
    {  
        TSelf CloneEdge();
        TSelf CloneEdgeTo(TVertex source, TVertex target, bool retainGuid = true);
    }
}
