using RENDALOR.Runtime;
using QuikGraph;
using System;
using System.ComponentModel;

namespace RENDALOR.Objects
{
    /// <summary>
    /// Marks an object which is a connection between two object graph vertices
    /// </summary>
    public interface IObjectGraphEdge : IIdentifiable, INotifyPropertyChanged, Graphs.IGraphConnection, Extensibility.IExtensible, Graphs.IGraphConnection<IObjectGraphVertex, IObjectGraphEdge>, IEdge<IObjectGraphVertex>, IEquatable<IObjectGraphEdge>, ISessionObject, ICached, IObjectGraphEntity
    {     
        /// <summary>
        /// Event triggereed when the edge is replaced with another
        /// </summary>
        event EventHandler Replaced;

        /// <summary>
        /// Instructs the edge to notify subscribers that it has been replaced in the graph
        /// </summary>
        void NotifyReplacement(IObjectGraphEdge replacing);

        /// <summary>
        /// Indicates that when evaluated as the right side of an expression
        /// or a target of a vector, the source
        /// </summary>
        RENDALOR.Spatial.MatrixFrame LocationOnSource { get; set; }
        /// <summary>
        /// Indicates that when evaluated as the right side of an expression
        /// or a target of a vector, the target
        /// </summary>
        RENDALOR.Spatial.MatrixFrame LocationOnTarget { get; set; }

        /// <summary>
        /// Returns the negated/offset display location at the child node if the user
        /// were to change the current axis of motion
        /// </summary>
        RENDALOR.Spatial.MatrixFrame TargetLocationInParent { get; }

        /// <summary>
        /// Returns the position of the edge on the end of the source
        /// </summary>
        RENDALOR.Numerics.DualQuaternion DualLocationOnSource { get; }

        /// <summary>
        /// Returns the position of the edge on the end of the target
        /// </summary>
        RENDALOR.Numerics.DualQuaternion DualLocationOnTarget { get; }

        /// <summary>
        /// Returns the display location of the target if the user
        /// were to change the current axis of motion
        /// </summary>
        RENDALOR.Numerics.DualQuaternion DualTargetLocationInParent { get; }
    }
}
