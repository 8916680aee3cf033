using System;
using RENDALOR.Graphs;

namespace RENDALOR.Objects
{
    /// <summary>
    /// Marks an object which is a vertex of the object graph and can be located in it.
    /// </summary>
    public interface IObjectGraphVertex : IObjectGraphEntity, IGraphItem<IObjectGraphVertex>, ILocatable, IEquatable<IObjectGraphVertex>
    {
    }
}
