/*
 * Lets a board attach sockets through a communication graph: AddChild falls back to the session's
 * graph, registers the socket, and makes a duplex bus only when a board protocol accepts the
 * requested one.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

using RENDALOR.Communications;
using RENDALOR.Objects;
using RENDALOR.Runtime;
using RENDALOR.Spatial;

using Newtonsoft.Json;

namespace RENDALOR.Communications
{
    [DataContract]
    public abstract partial class Board : CommunicatingObject, IBoard
    {
        #region Constructors
        [JsonConstructor]
        protected Board(Identifier identity, Body body, Direction direction, IEnumerable<Protocol> protocols)
            : base(identity, body, direction, protocols)
        {
        }

        protected Board(Board clonee)
            : base(clonee)
        {
        }
        #endregion

        #region Methods
        public virtual Bus AddChild(ISocket socket, Protocol protocol, CommunicationGraph graph = null)
        {
            Bus bus;

            graph = graph ?? Session.Current.CommunicationGraph;  

            if (!graph.ContainsVertex(socket))
                graph.AddVertex(socket);

            // Returns null on no match, but the socket added above stays in the graph as an
            // unconnected vertex.
            if (!Protocols.Any(p => p.IsCompatibleWith(protocol)))
                return null;

            graph.Connect(this, socket, Direction.Duplex, protocol, out bus);

            return bus;
        }
        #endregion
    }
}
