namespace RENDALOR.Communications
{
    /// <summary>
    /// WHAT: Marks an entity of the communication graph: a socket (vertex) or a bus (edge).
    /// </summary>
    public interface ICommunicationGraphEntity
    {
    }
}
