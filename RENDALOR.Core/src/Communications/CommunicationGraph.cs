/*
 * Models communication as a directed graph whose vertices are sockets and whose edges are buses. A
 * duplex bus is stored as two edges: AddEdge also inserts a reversed "Mirrored" copy, and
 * RemoveEdge removes that copy and stops a socket's message queue once its last incoming bus is
 * gone. Path finding builds one bus-weight table and one Floyd–Warshall table for each protocol
 * type, only when first asked, and ClearShortestPathCache drops both together. The static Connect,
 * Reinstate and Get helpers act on Session.Current.CommunicationGraph, or on a given graph.
 * Simulation edits are pushed onto an undo stack, which ResetAllSimulatedContent undoes before
 * RemoveFromSession tears the graph down.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using RENDALOR.Alerts;
using RENDALOR.Communications.History;
using RENDALOR.Communications.Protocols;
using RENDALOR.Control;
using RENDALOR.Graphs;
using RENDALOR.Helpers;
using RENDALOR.History;
using RENDALOR.Objects;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Runtime;
using QuikGraph;
using QuikGraph.Algorithms.ShortestPath;

namespace RENDALOR.Communications
{
    /// <summary>
    /// <para>
    /// <b>Description: </b>
    ///     Defines a graph (V,E) consisting of communicating sockets (V) and busses (E).
    /// </para>
    /// </summary>
    [DataContract]
    public class CommunicationGraph : Graph<ISocket, Bus, CommunicationGraph>, IIdentifiable, ISessionObject, ISimulatableGraph<ISocket, Bus>
    {
        #region Properties

        /// <summary>
        /// Keyed by the protocol's runtime type, so two protocol instances of the same type share
        /// one computed path table. GetShortestPathAlgorithm fills it and ClearShortestPathCache
        /// empties it.
        /// </summary>
        private readonly Dictionary<Type, FloydWarshallAllShortestPathAlgorithm<ISocket, Bus>> protocolPaths =
                   new Dictionary<Type, FloydWarshallAllShortestPathAlgorithm<ISocket, Bus>>();
        /// <summary>
        /// Holds the bus weights behind each entry of protocolPaths, under the same key.
        /// GetShortestPath indexes it directly, so it must be filled whenever protocolPaths is.
        /// </summary>
        private readonly Dictionary<Type, Dictionary<Bus, double>> protocolWeights =
                   new Dictionary<Type, Dictionary<Bus, double>>();

        protected override bool AllowsParallelDefaultEdges { get; } = true;

        private const string ConnectSuite = "{D8276B21-87A6-4DB9-B3C8-8D8EA6A5C72D}";

        /// <summary>
        /// Disabled or incompatible buses are not removed from path finding; they get this large
        /// weight instead. Floyd–Warshall can still return a route through them, so GetShortestPath
        /// rejects any path holding such a bus. Example: a three-hop valid route costs 3, while any
        /// route using one invalid bus costs at least 10000, so valid routes win whenever one
        /// exists.
        /// </summary>
        private const double InvalidEdgeWeight = 10000d;

        /// <summary>
        /// Used to track Communication Graph changes for edit purposes.
        /// </summary>
        public Stack<Edit> SimulationUndoStack { get; } = new Stack<Edit>();

        #endregion
        #region Constructors

        public CommunicationGraph() : this("")
        {
        }

        /// <summary>
        /// Identity is built here from the alias, which may be null.
        /// </summary>
        public CommunicationGraph(string alias = null)
        {
            Identity = new Identifier(alias);
        }

        #endregion

        public override string ToString()
        {
            var s = StringHelpers.TypeToString(true, "Communication Graph", Identity?.Alias);
            // Example: 1 vertex and 0 edges gives " [1 socket, no buses]"; 3 vertices and 1 edge
            // gives " [3 sockets, 1 bus]".
            var edgeString = $" [{VertexCount} socket{(VertexCount == 1 ? "" : "s")}, {(EdgeCount > 0 ? EdgeCount.ToString() : "no")} bus{(EdgeCount == 1 ? "" : "es")}]";
            return s + edgeString;
        }

        /// <summary>
        /// Only sockets whose Direction is Out are started, while StopCommunication below stops
        /// every vertex.
        /// </summary>
        public void StartCommunication()
        {
            foreach (var vertex in Vertices)
            {
                if (vertex.Direction == Direction.Out)
                    vertex.StartCommunication();
            }
        }

        public void StopCommunication()
        {
            foreach (var vertex in Vertices)
            {
                vertex.StopCommunication();
            }
        }

        /// <summary>
        /// With a null target list and Duplex, every incoming and outgoing bus of the socket is
        /// matched. An empty protocols array means no protocol filter, so every bus touching the
        /// socket is switched. Matching uses protocol compatibility, not the exact type.
        /// </summary>
        public void EnableCommunications(ISocket socket, params Protocol[] protocols)
        {
            foreach (var bus in GetAllBuses(socket, null, Direction.Duplex, true, protocols))
                bus.Enabled = true;
        }

        public void DisableCommunications(ISocket socket, params Protocol[] protocols)
        {
            foreach (var bus in GetAllBuses(socket, null, Direction.Duplex, true, protocols))
                bus.Enabled = false;
        }

        /// <summary>
        /// Only source is checked. The alias uses null-conditional access, so sockets without an
        /// identity give blank name parts.
        /// </summary>
        public override Bus CreateDefaultEdge(ISocket source, ISocket target)
        {
            if (source == null)
                throw new ArgumentInvalidAlert("Default connection creation failed.", nameof(source));

            return new Bus(source, target, direction: Direction.Duplex, protocol: InternalProtocol.Instance, identifier: new Identifier($"{source?.Identity?.Alias} to {target?.Identity?.Alias}"));
        }

        /// <summary>
        /// For a duplex bus, the reversed copy is added first and then the bus itself. Example:
        /// duplex A→B with alias "X" also adds B→A named "X - Mirrored". The return value reflects
        /// only the base add of the bus passed in.
        /// </summary>
        public override bool AddEdge(Bus edge)
        {
            // complete communication graph by adding mirrored edges for all duplex connections
            if (edge.Direction == Direction.Duplex)
            {
                var mirrored = new Bus(edge.Target, edge.Source, Direction.Duplex, edge.Protocol, new Identifier(edge.Identity.Alias + " - Mirrored"));
                base.AddEdge(mirrored);
            }

            return base.AddEdge(edge);
            }

        public override bool RemoveEdge(Bus edge)
        {
            // Deactivation happens before the membership check, so a bus not in the graph is still
            // deactivated, and the method then returns true.
            edge.Deactivate();

            var bus = Edges.FirstOrDefault(e => e.Equals(edge));
            if (bus == null)
                return true;

            // GetAllBuses returns both in- and out-edges of the target, so counting those whose
            // Target is that socket gives its incoming count. A count of 1 means this bus is the
            // last feed, and the target's queue is stopped.
            var allIncomingBuses = GetAllBuses(edge.Target);
            if (allIncomingBuses.Count(e => e.Target == edge.Target) == 1)
                edge.Target.MessageQueue.Stop();

            var removed = true;

            // The Graph probably contains mirrored edges
            if (edge.Direction == Direction.Duplex)
            {
                // The mirror is found only by swapped endpoints, taking the first match whatever
                // its protocol.
                var mirrorEdge = Edges.FirstOrDefault(e => e.Source == edge.Target && e.Target == edge.Source);

                if (mirrorEdge != null && GetAllBuses(edge.Source).Count(e => e.Target == edge.Source) == 1)
                    edge.Source.MessageQueue.Stop();

                if (mirrorEdge != null)
                    removed &= base.RemoveEdge(mirrorEdge);
            }

            // The stored instance found by Equals is removed, not necessarily the argument object.
            // The result is true only if every base removal succeeded.
            removed &= base.RemoveEdge(bus);

            return removed;
        }

        #region Communication Helpers

        /// <summary>
        /// An Out request is always normalized to In. The endpoints are swapped only when source is
        /// already a vertex. Example: Connect(A, B, Out) with A present stores B→A with
        /// Direction.In. An existing edge between the final endpoints is reused when its direction
        /// and protocol match; otherwise an ArgumentException is thrown. The method returns true on
        /// every path that does not throw.
        /// </summary>
        public bool Connect(ISocket source, ISocket target, Direction direction, Protocol protocol, out Bus edge, Identifier identifier = null)
        {
            if (direction == Direction.Out)
            {
                if (ContainsVertex(source))
                {
                    var temp = source;
                    source = target;
                    target = temp;
                }

                direction = Direction.In;
            }

            if (TryGetEdge(source, target, out var existingEdge))
            {
                if (existingEdge.Direction != direction)
                    throw new ArgumentException($"Connection between {source.Identity.Alias} and {target.Identity.Alias} already exists!");

                if (!existingEdge.Protocol.Equals(protocol))
                    throw new ArgumentException($"Connection between {source.Identity.Alias} and {target.Identity.Alias} already exists!");

                edge = existingEdge;
                return true;
            }

            edge = new Bus(source, target, direction, protocol, identifier ?? new Identifier($"{source.Identity.Alias} to {target.Identity.Alias}"));
            AddEdge(edge);

            return true;
        }



        /// <summary>
        /// edges is always left null and the result is always true. Every bus between from and the
        /// given sockets is removed, in both orientations; a null or empty list means all
        /// neighbours, and a null protocol means any protocol.
        /// </summary>
        public bool Disconnect(ISocket from, IEnumerable<ISocket> to, out List<Bus> edges, Protocol protocol = null)
        {
            edges = null;
            Protocol[] protocols = protocol == null ? null : new [] { protocol };

            var buses = GetAllBuses(from, to, Direction.Duplex, protocols: protocols);
            // The bus list is built before the loop, so removals do not disturb it. A mirror
            // removed together with its partner may appear again here; RemoveEdge then does not
            // find it in the graph and returns true.
            foreach (var bus in buses)
                RemoveEdge(bus);

            return true;
        }

        public ISocket FindSocket(Identifier recipient)
        {
            // Returns null when no socket's identity equals recipient.
            return Vertices.FirstOrDefault(socket => socket.Identity.Equals(recipient));
        }

        /// <summary>
        /// When oldEdge is set, nothing new is connected. The method hands back priorEdgeInstance
        /// as bus, removes it, re-adds oldEdge, then clears both refs so the next call connects
        /// afresh with the Electrical protocol.
        /// </summary>
        public static void ConnectSignals([CachedAttribute(true), HiddenAttribute] ref Bus priorEdgeInstance, [CachedAttribute(false), HiddenAttribute] ref Bus oldEdge, ElectricSignal source, ElectricSignal target, 
                                                 [DefaultAttribute(Direction.Out)] Direction direction, out Bus bus)
        {
            if (oldEdge != null)
            {
                bus = priorEdgeInstance;
                ReinstateEdge(ref priorEdgeInstance, ref oldEdge);
                priorEdgeInstance = null;
                oldEdge = null;
                return;
            }
            
            Session.Current.CommunicationGraph.Connect(source, target, direction, Electrical.Instance, out bus);
        }

        /// <summary>
        /// Same flow as ConnectSignals, but with the protocol supplied by the caller.
        /// </summary>
        public static void ConnectSockets([CachedAttribute(true), HiddenAttribute] ref Bus priorEdgeInstance, [CachedAttribute(false), HiddenAttribute] ref Bus oldEdge, ISocket source, ISocket target,
                                                 Protocol protocol, [DefaultAttribute(Direction.Out)] Direction direction, out Bus bus)
        {
            if (oldEdge != null)
            {
                bus = priorEdgeInstance;
                ReinstateEdge(ref priorEdgeInstance, ref oldEdge);

                priorEdgeInstance = null;
                oldEdge = null;
                return;
            }
           
            Session.Current.CommunicationGraph.Connect(source, target, direction, protocol, out bus);
        }

        /// <summary>
        /// The old edge is re-added only if both of its endpoints are still vertices; otherwise it
        /// is silently dropped. Re-adding goes through AddEdge, so a duplex edge gets a new mirror.
        /// </summary>
        internal static void ReinstateEdge(ref Bus edgeToRemove, ref Bus edgeToReinstate)
        {
            Session.Current.CommunicationGraph.RemoveEdge(edgeToRemove);

            if (Session.Current.CommunicationGraph.ContainsVertex(edgeToReinstate.Source) &&
                Session.Current.CommunicationGraph.ContainsVertex(edgeToReinstate.Target))
            {
                Session.Current.CommunicationGraph.AddEdge(edgeToReinstate);
            }
        }

        /// <summary>
        /// A null graph falls back to the session graph. Both outputs are list snapshots taken at
        /// call time.
        /// </summary>
        public static void GetComponents([DefaultAttribute(null)] CommunicationGraph communicationGraph,  out List<ISocket> vertices, out List<Bus> edges)
        {
            communicationGraph = communicationGraph ?? Session.Current.CommunicationGraph;

            vertices = communicationGraph.Vertices.ToList();
            edges = communicationGraph.Edges.ToList();
        }

        public static void GetVertexProperties(ISocket vertex, [DefaultAttribute(null)] CommunicationGraph communicationGraph, 
                                               out List<ISocket> inVertices, out List<ISocket> outVertices,
                                               out List<Bus> inEdges, out List<Bus> outEdges)
        {
            inVertices = null;
            communicationGraph = communicationGraph ?? Session.Current.CommunicationGraph;

            inVertices = communicationGraph.GetAllParents(vertex);
            outVertices = communicationGraph.OutVertices(vertex).ToList();

            // If the lookup fails, for example because the vertex is not in the graph, the edge
            // lists are null rather than empty.
            inEdges = communicationGraph.TryGetInEdges(vertex, out var bi)  ? bi.ToList() : null;
            outEdges = communicationGraph.TryGetOutEdges(vertex, out var bo) ? bo.ToList() : null;
        }

        /// <summary>
        /// When edge is null, the outputs stay null, null and false.
        /// </summary>
        public static void GetEdgeProperties(Bus edge, out ISocket source, out ISocket target, out bool isDefaultRootConnection)
        {
            source = null;
            target = null;
            isDefaultRootConnection = false;

            if (edge != null)
            {
                source = edge.Source;
                target = edge.Target;
                isDefaultRootConnection = edge.IsDefaultRootConnection;
            }
        }

        public Bus GetControllerBus(Board source)
        {
            // Single throws unless exactly one outgoing bus compatible with InternalProtocol leads
            // from the board to a Controller vertex.
            return GetAllBuses(source, Vertices.OfType<Controller>(), Direction.Out, true, InternalProtocol.Instance).Single();
        }

        /// <summary>
        /// direction picks edge orientation relative to from (In = edges ending at from), not
        /// Bus.Direction. The method returns an empty list when from is not a vertex. A null or
        /// empty to list means any neighbour, and null entries are ignored. With no protocols there
        /// is no protocol filter. Otherwise a bus is kept if its protocol is compatible with any
        /// given one, or, when acceptCompatibleProtocols is false, if its runtime type matches
        /// exactly. In-edges come before out-edges, so a duplex pair A↔B queried from A yields both
        /// halves.
        /// </summary>
        public List<Bus> GetAllBuses(ISocket from, IEnumerable<ISocket> to = null, Direction direction = Direction.Duplex, bool acceptCompatibleProtocols = true, params Protocol[] protocols)
        {
            var buses = new List<Bus>();
            if (!ContainsVertex(from))
                return buses;

            var nonFiltered = to == null || !to.Any();

            var protocolTypes = protocols == null || protocols.Length < 1 ? null : protocols.Select(p => p.GetType()).ToList();
            var isFiltered = protocolTypes != null && protocolTypes.Any();

            var inEdgesTarget = (direction == Direction.In || direction == Direction.Duplex) && TryGetInEdges(from, out var inEdges) ? inEdges.Where(e => nonFiltered || to.Any(t => t != null && t.Equals(e.Source))) : Enumerable.Empty<Bus>();

            // filter in edges
            buses.AddRange(inEdgesTarget.Where(e => !isFiltered || (acceptCompatibleProtocols ? protocols.Any(p => e.Protocol.IsCompatibleWith(p)) : protocolTypes.Contains(e.Protocol.GetType()))));

            var outEdgesSource = (direction == Direction.Out || direction == Direction.Duplex) && TryGetOutEdges(from, out var outEdges) ? outEdges.Where(e => nonFiltered || to.Any(t => t != null && t.Equals(e.Target))) : Enumerable.Empty<Bus>();

            // filter out edges
            buses.AddRange(outEdgesSource.Where(e => !isFiltered || (acceptCompatibleProtocols ? protocols.Any(p => e.Protocol.IsCompatibleWith(p)) : protocolTypes.Contains(e.Protocol.GetType()))));

            return buses;
        }

        /// <summary>
        /// The result can hold duplicates: with a duplex pair A↔B, querying A with Duplex lists B
        /// twice, once as a source and once as a target.
        /// </summary>
        public List<ISocket> GetAllConnectedSockets(ISocket from, Direction direction = Direction.Duplex, bool acceptCompatibleProtocols = true, params Protocol[] protocols)
        {
            var result = new List<ISocket>();

            if (!ContainsVertex(from))
                return result;

            if (direction == Direction.In || direction == Direction.Duplex)
            {
                foreach (var bus in GetAllBuses(from, null, Direction.In, acceptCompatibleProtocols, protocols))
                    result.Add(bus.Source);
            }

            if (direction == Direction.Out || direction == Direction.Duplex)
            {
                foreach (var bus in GetAllBuses(from, null, Direction.Out, acceptCompatibleProtocols, protocols))
                    result.Add(bus.Target);
            }

            return result;
        }

        public List<Board> GetAllBoards(Controller controller) => GetAllNext<Board>(controller);

        /// <summary>
        /// Stack enumeration runs newest first, so edits are undone in reverse order of recording.
        /// The stack is left intact here and is emptied only in Dispose.
        /// </summary>
        public void ResetAllSimulatedContent()
        {
            foreach (var edit in SimulationUndoStack)
                edit.Undo();
        }

        /// <summary>
        /// The replacement is always pushed onto the session graph's stack, recorded against this
        /// graph. When registerInSession is true and this is a different graph, a second
        /// replacement against the session graph is also pushed, so both graphs are restored on
        /// reset.
        /// </summary>
        public void RegisterSimulatedEdgeReplacement(Bus existingEdge, Bus newEdge, bool registerInSession = false)
        {
            Session.Current.CommunicationGraph.SimulationUndoStack.Push(new EdgeReplacement(this, existingEdge, newEdge));

            if (registerInSession && !Identity.Equals(Session.Current.CommunicationGraph.Identity))
                Session.Current.CommunicationGraph.SimulationUndoStack.Push(new EdgeReplacement(Session.Current.CommunicationGraph, existingEdge, newEdge));
        }

        public void Reset()
        {
            // Each signal gets a Clone of Default rather than Default itself.
            foreach (var signal in Vertices.OfType<ElectricSignal>())
                signal.State = signal.Default.Clone();
        }

        /// <summary>
        /// Returns the shortest path for sending a message from source to target of a specific Communication Protocol.
        /// </summary>
        /// <param name="source">Source of the path.</param>
        /// <param name="target">Target of the path.</param>
        /// <param name="protocol">The Communication protocol of the edges to use.</param>
        public IEnumerable<Bus> GetShortestPath(ISocket source, ISocket target, Protocol protocol)
        {
            // A null protocol throws here. The result is null when no path exists, or when the
            // cheapest path crosses any bus at or above InvalidEdgeWeight. Example: if B is
            // reachable from A only through a disabled bus, Floyd–Warshall returns that
            // 10000-weight path and the loop below rejects it.
            var protocolType = protocol.GetType();
            if (!GetShortestPathAlgorithm(protocol).TryGetPath(source, target, out var path))
                return null;

            // Safe to index directly, because GetShortestPathAlgorithm above fills protocolWeights
            // for this type whenever it builds paths.
            var weights = protocolWeights[protocolType];
            foreach(var edge in path)
            {
                if (weights[edge] >= InvalidEdgeWeight) return null;
            }

            return path;
        }

        protected override void ClearShortestPathCache()
        {
            // Both protocol caches are cleared together so that weights and path tables never fall
            // out of step.
            base.ClearShortestPathCache();

            protocolPaths.Clear();
            protocolWeights.Clear();
        }

        /// <summary>
        /// Returns the all shortest path algorithm for a specific protocol.
        /// </summary>
        /// <param name="protocol">The Communication protocol of the edges to use.</param>
        protected FloydWarshallAllShortestPathAlgorithm<ISocket, Bus> GetShortestPathAlgorithm(Protocol protocol)
        {
            var protocolType = protocol.GetType();
            var graph = this;

            // The table is computed once per protocol type; later calls reuse it until the cache
            // is cleared, even with a different protocol instance.
            if (!protocolPaths.TryGetValue(protocolType, out var paths))
            {
                var busWeights = ComputeShortestPathWeights(protocol);
                // The weight function reads from the dictionary captured here, which covers only
                // the edges present at this moment.
                protocolPaths[protocolType] = paths = new FloydWarshallAllShortestPathAlgorithm<ISocket, Bus>(graph, w => busWeights[w]);

                paths.Compute();
            }

            return paths;
        }

        /// <summary>
        /// Changes the weights of all edges that are incompatible to the given protocol
        /// so that they are ignored in path finding.
        /// </summary>
        /// <param name="protocol">The Communication protocol of the graph.</param>
        private Dictionary<Bus, double> ComputeShortestPathWeights(Protocol protocol)
        {
            // Usable buses weigh 1, so the shortest path is the route with the fewest usable hops.
            // A bus's Enabled state is read only when these weights are built.
            protocolWeights[protocol.GetType()] = 
                       Edges.ToDictionary(e => e, edge => edge.Enabled && protocol.IsCompatibleWith(edge.Protocol) ? 1 : InvalidEdgeWeight);

            return protocolWeights[protocol.GetType()];
        }

        #region ISessionObject methods

        public virtual void RemoveFromSession(ObjectGraph objectGraph = null, CommunicationGraph communicationGraph = null)
        {
            // Simulated edge replacements are undone first, so the restored edges are among those
            // torn down below. Edges are handled before vertices.
            ResetAllSimulatedContent();

            // Restore temporarily altered items used during simulation to their defaults
            foreach (var edge in Edges) 
                edge.RemoveFromSession(objectGraph, communicationGraph);

            foreach (var vertex in Vertices)
                vertex.RemoveFromSession(objectGraph, communicationGraph);
        }

        protected override void Dispose(bool disposing)
        {
            // The IsBeingDisposed guard keeps the body from running again. The undo stack is
            // emptied before base disposal.
            if (disposing && !IsBeingDisposed)
            {
                SimulationUndoStack.Clear();
                base.Dispose(disposing);
            }
        }

        #endregion

        #endregion
    }
}
