namespace RENDALOR.Graphs
{
    /// <summary>
    /// Marks an object that can be held as a vertex of a graph.
    /// </summary>
    public interface IGraphItem : IIdentifiable
    {
    }

    /// <summary>
    /// A graph vertex that clones to its own vertex type, so a cloned graph keeps the vertex type.
    /// </summary>
    public interface IGraphItem<out T> : IGraphItem, ICloneable<T>
    {
    }
}
