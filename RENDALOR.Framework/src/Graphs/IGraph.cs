namespace RENDALOR.Graphs
{
    /// <summary>
    /// Marks a graph of identified vertices and connections.
    /// </summary>
    public interface IGraph
    {
    }
}
