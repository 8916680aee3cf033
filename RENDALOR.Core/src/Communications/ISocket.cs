using RENDALOR.Alerts;
using RENDALOR.Communication.Messaging;
using RENDALOR.Extensibility;
using RENDALOR.Graphs;
using RENDALOR.Procedures;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Runtime;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;

namespace RENDALOR.Communications
{
    /// <summary>
    /// WHAT: Defines a gateway to and from a node.
    /// </summary>
    public interface ISocket: IIdentifiable, INotifyPropertyChanged, IExtensible, IGraphItem, ISessionObject, ICloneable<ISocket>, IGraphItem<ISocket>, IEquatable<ISocket>, ICommunicationGraphEntity
    {
        #region Properties

        /// <summary>
        /// WHAT: The direction of communication for this socket.
        /// </summary>
        Direction Direction { get; }

        /// <summary>
        /// WHAT: The set of protocols that the socket adheres to.
        /// </summary>
        HashSet<Protocol> Protocols { get; }

        /// <summary>
        /// WHAT: The queue of messages received by this socket.
        /// </summary>
        RuntimeMessageQueue<object> MessageQueue { get; }
        #endregion //Properties

        #region Methods

        /// <summary>
        /// WHAT: Checks if all required protocols of this socket are satisfied by the input socket.
        /// </summary>
        /// <param name="other">The other socket.</param>
        /// <returns>True if the communication can take place between sender and other, false otherwise.</returns>
        bool IsCompatibleWith(ISocket other);

        /// <summary>
        /// WHAT: Launches background services of each supported communication protocol in the context of this socket.
        /// </summary>
        void StartCommunication();

        /// <summary>
        /// WHAT: Stops background services of each supported communication protocol in the context of this socket.
        /// </summary>
        void StopCommunication();

        /// <summary>
        /// WHAT: Synchronously reads the next edge (message) in the queue.
        /// </summary>
        /// <remarks>ASSUMPTION: Single consumer is registered to the internal reactive extension, therefore access to the queue is sequential. Concurrency is anyway guaranteed in the sequential architecture by locking the queue to avoid multiple enqueue operations from other sockets.</remarks>
        ValueTask<object> ReadAsync(CancellationToken cancel);

        /// <summary>
        /// WHAT: Reads continuously from the sensor.
        /// </summary>
        /// <remarks>ASSUMPTION: Single consumer is registered to the internal reactive extension, therefore access to the queue is sequential. Concurrency is anyway guaranteed in the sequential architecture by locking the queue to avoid multiple enqueue operations from other sockets.</remarks>
        Task ReadContinuously();

        /// <summary>
        /// WHAT: Transmits the message to the sender.
        /// </summary>
        /// <remarks>ASSUMPTION: Single executor.</remarks>
        Task HandleMessageAsync(object message);

        /// <summary>
        /// WHAT: Gets a serialisable copy of this socket.
        /// </summary>
        ISocketState GetSocketState();

        /// <summary>
        /// WHAT: Gets the current mapping defined in this node edited with the inputs defined on an edge.
        /// </summary>
        /// <param name="graph">The communication graph containing the inputs.</param>
        /// <returns>The path or code to to read/write the current value of the socket.</returns>
        string GetMapping(CommunicationGraph graph);

        /// <summary>
        /// WHAT: Gets the current mapping defined in this node.
        /// </summary>
        /// <returns>The path or code to to read/write the current value of the socket.</returns>
        string GetMapping();

        /// <summary>
        /// WHAT: Enables communication on the specified protocol for this node.
        /// </summary>
        void EnableCommunications(CommunicationGraph graph, params Protocol[] protocols);

        /// <summary>
        /// WHAT: Disables communication on the specified protocol for this node.
        /// </summary>
        void DisableCommunications(CommunicationGraph graph, params Protocol[] protocols);
        #endregion //Methods
    }
}
