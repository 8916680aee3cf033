namespace RENDALOR.Communications
{
    /// <summary>
    /// HOW: Duplicated from Vertex to avoid template specialisation to dynamic types.
    /// </summary>
    internal interface IBoard
    {
        /// <summary>
        /// Adds the socket under this board with the given protocol and returns the resulting bus
        /// in the graph.
        /// </summary>
        Bus AddChild(ISocket socket, Protocol protocol, CommunicationGraph graph);
    }
}
