using RENDALOR.Runtime;

namespace RENDALOR.Objects
{
    /// <summary>
    /// Marks a vertex or an edge of the object graph (a part, a connection, a joint).
    /// </summary>
    public interface IObjectGraphEntity : Extensibility.IExtensible, ISessionObject, ICached
    {
    }
}
