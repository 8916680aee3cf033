using RENDALOR.Alerts;
using RENDALOR.Objects;
using System;

namespace RENDALOR.Objects
{
    /// <summary>
    /// Represents the state of a kinematic Joint
    /// </summary>
    public interface IJointState : IState<Joint>
    {
        /// <summary>
        /// Joint values carry their own units rather than a fixed unit.
        /// </summary>
        RENDALOR.Units.IUnitizedValue Position {get;}
        RENDALOR.Units.IUnitizedValue Velocity {get;}
        RENDALOR.Units.IUnitizedValue Acceleration {get;}
    }

    /// <summary>
    /// Marks a type which holds a reference to a dynamically changing item with respect
    /// to time
    /// </summary>
    public interface IState : IIdentifiable, INotificationSource
    {
        /// <summary>
        /// Time that the contents were updated/acquired
        /// </summary>
        DateTime Timestamp {get;}

        Identifier SourceIdentity {get;}

        /// <summary>
        /// Attempts to assign the items
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        bool TryAssign(object item);
    }

    /// <summary>
    /// Marks a type which holds a reference to a dynamically changing item with respect
    /// to time
    /// </summary>
    public interface IState<T> : IState where T : IIdentifiable
    {
        /// <summary>
        /// Source of the reference
        /// </summary>
        T Source { get; }
        /// <summary>
        /// Whether the state is valid
        /// </summary>
        bool IsValid { get; }

        /// <summary>
        /// This overloads the object-typed TryAssign inherited from IState, so implementers must
        /// provide both versions.
        /// </summary>
        bool TryAssign(T item);
    }
}
