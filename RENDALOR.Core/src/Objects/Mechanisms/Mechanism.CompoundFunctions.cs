/*
 * Attaches parts and mechanisms to each other in the session's object graph and undoes those
 * attachments. Each public Attach keeps its result in ref parameters: the mechanism, the child and
 * the edges it removed and created. On a repeat call, a non-null instance means the earlier
 * attachment is first reversed through DetachPart or DetachParts. That undo path depends on the
 * stored old and new edges lining up with one another. Every mutating path ends by calling
 * ExpireCache on the mechanism.
 */
using RENDALOR.Communication;
using RENDALOR.Alerts;
using RENDALOR.Graphs;
using RENDALOR.Objects.Parts;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Runtime;
using RENDALOR.Spatial;
using System;
using System.Collections.Generic;
using System.Linq;
using QuikGraph;

namespace RENDALOR.Objects.Mechanisms
{
    public partial class Mechanism
    {
        #region Compound Functions


		[FunctionSuite("{5F7D8604-ECEA-47CE-8D85-A6FE815D6B78}")]
		[FunctionSet("D57266F3-5D44-4B08-8032-DFDEF46DB700", "Attach Part to Mechanism", "Attach", "Attaches a part to a mechanism.", 2)]
		[Function("{AAAAD332-0ECC-4CA1-BB45-12368958277B}", "Attach Part to Mechanism", "Attach", "", 1, "", false, undoMethodName: "DetachPart")]
		[System.Obsolete]
		public static void Attach(
			[Cached(false)] [Hidden] ref Mechanism instance,
			[Cached(false)] [Hidden] ref Parts.Part oldChild,
			[Cached(false)] [Hidden] ref IObjectGraphEdge oldConnection,
			[Cached(false)] [Hidden] ref IObjectGraphEdge newConnection,
			[Signature("Mechanism", "Mechanism")] Mechanism mechanismIn,
			[Signature("Part", "Part")] Parts.Part partIn,
			[Default(null)] Connection connection,
			[Default(null)] MatrixFrame location,
			[Default(true)] bool inWorld,
			[Rendered]out Mechanism mechanism)
		{
			// Forwards to the overload that also outputs the part, discarding that part.
			Attach(ref instance, ref oldChild, ref oldConnection, ref newConnection, mechanismIn, partIn, connection,
				location, inWorld, out mechanism, out var _);
		}

		[Function("{E0FAE803-CC83-4F2B-A598-5111DCB06FFC}", "Attach Part to Mechanism", "Attach", "", 1, "", false, undoMethodName: "DetachPart")]
		[FunctionSet("D57266F3-5D44-4B08-8032-DFDEF46DB700", "Attach Part to Mechanism", "Attach", "Attaches a part to a mechanism.", 2)]
		[FunctionSuite("{5F7D8604-ECEA-47CE-8D85-A6FE815D6B78}")]
		public static void Attach(
			[Cached(false)] [Hidden] ref Mechanism instance,
			[Cached(false)] [Hidden] ref Parts.Part oldChild,
			[Cached(false)] [Hidden] ref IObjectGraphEdge oldConnection,
			[Cached(false)] [Hidden] ref IObjectGraphEdge newConnection,
			[Signature("Mechanism", "Mechanism")] Mechanism mechanismIn,
			[Signature("Part", "Part")] Parts.Part partIn,
			[Default(null)] Connection connection,
			[Default(null)] MatrixFrame location,
			[Default(true)] bool inWorld,
			[Rendered] out Mechanism mechanism,
			[Rendered] out Parts.Part part)
		{
			// A non-null instance holds the previous call's mechanism, child and edges, so that
			// attachment is reversed before building a new one.
			if (instance != null)
			{
				DetachPart(ref instance, ref oldChild, ref oldConnection, ref newConnection);
			}

			// The part must still be a vertex of the session graph, because its incoming edge is
			// read and replaced below.
			if (!Session.Current.ObjectGraph.ContainsVertex(partIn)) throw new ArgumentInvalidAlert("The part has been modified out of order and cannot be located. Please regenerate the part to continue.","Part");

			instance = mechanismIn;
			mechanism = instance;
			oldChild = partIn;
			part = oldChild;

			// Runs before any edge is changed, so the graph has not yet been modified at this
			// point.
			PreventCycle(instance.Vertices, new List<IObjectGraphVertex>{part});
			// Saves the part's first incoming edge, or null if it has none, so DetachPart can
			// later restore or discard the parent link.
			oldConnection = Session.Current.ObjectGraph.InEdges(partIn).FirstOrDefault();

			if (connection == null)
			{
				// With no connection given, the part hangs from the mechanism's active end point.
				connection = instance.ActiveEndPoint;
			}

			if (location != null)
			{
				// A world-space location is re-expressed against the active end point's location,
				// which is itself taken relative to the graph root's world location.
				if (inWorld)
					location =
						location.RelativeTo(instance.GetActiveEndPointLocation(true, false)
							.RelativeTo(Session.Current.ObjectGraph.Root.LocationInWorld(true)));
			}

			// The new edge keeps the chosen connection's source but targets the part.
			newConnection = connection.CloneEdgeTo(connection.Source, partIn, true);

			// The target-side location is stored as the inverse of the given frame.
			if (location != null)
				newConnection.LocationOnTarget = location.Inverse();

			// The part's previous incoming edge leaves the session graph before the new one is
			// added.
			Session.Current.ObjectGraph.RemoveEdge(oldConnection);
			// An existing mechanism edge is swapped in place; otherwise the new edge is appended
			// to the mechanism.
			if (instance.Connections.Contains(connection)) instance.ReplaceEdge(connection, newConnection);
			else
			{
				instance.AddEdge(newConnection);
			}

			// The session graph receives the same edge so it stays in step with the mechanism.
			Session.Current.ObjectGraph.AddEdge(newConnection);
			instance.EnsureEndPoint();
			instance.ExpireCache();
		}

		[Function("{0890BAFB-A1C6-4327-A7EC-FC094BF492AA}", "Attach Mechanism to Part", "Attach", "", 1, "", false, undoMethodName: "DetachParts")]
		[FunctionSet("BB228830-68C0-4173-BE74-AB01BCA43483", "Attach Mechanism to Part", "Attach", "Attaches a mechanism to a part.", 3)]
		[FunctionSuite("{5F7D8604-ECEA-47CE-8D85-A6FE815D6B78}")]
		public static void Attach(
			[Cached(false)] [Hidden] ref Mechanism instance,
			[Cached(false)] [Hidden] ref Parts.Part oldChild,
			[Cached(false)] [Hidden] ref List<IObjectGraphEdge> oldConnections,
			[Cached(false)] [Hidden] ref List<IObjectGraphEdge> newConnections,
			Parts.Part part,
			[Signature("Mechanism", "Mechanism")] Mechanism mechanismIn,
			[Default(null)] MatrixFrame location,
			[Default(true)] bool inWorld,
			[Rendered]out Mechanism mechanism)
		{
			// Declared here but only assigned after the mechanism's roots are read.
			List<IObjectGraphVertex> disconnectedRoots;
			if (instance != null)
			{
				DetachParts(ref instance, ref oldChild, ref oldConnections, ref newConnections);
			}

			instance = mechanismIn;
			mechanism = instance;
			oldChild = part;

			PreventCycle(mechanism.Vertices, new List<IObjectGraphVertex>{part});

			// Fresh lists, filled in pairs, so index i of oldConnections belongs with index i of
			// newConnections, which DetachParts relies on.
			oldConnections = new List<IObjectGraphEdge>();
			newConnections = new List<IObjectGraphEdge>();
			IObjectGraphEdge oldConnection;
			// The mechanism's base is attached onto the part; the base's former incoming edge
			// comes back through oldConnection.
			var connection = Parts.Part.Attach(part, mechanism.Base, location, inWorld, out oldConnection);
			newConnections.Add(connection);
			oldConnections.Add(oldConnection);

			// A mechanism with several roots would otherwise have only its base moved, so each
			// other root is attached to the part as well.
			disconnectedRoots = mechanism.Roots.ToList();
			if (disconnectedRoots.Count > 1)
				foreach (var root in disconnectedRoots)
				{
					if(!mechanism.Base.Equals(root))
					{
						RENDALOR.Spatial.MatrixFrame rootOffset, rootLocation;
						// Each root's offset is its incoming edge's source location relative to
						// the base's old source location; it is then composed with the new
						// connection's source location to place the root.
						rootOffset = Session.Current.ObjectGraph.InEdges(root).FirstOrDefault().LocationOnSource
							.RelativeTo(oldConnection.LocationOnSource);
						rootLocation = connection.LocationOnSource.Multiply(rootOffset);
						// inWorld is false because rootLocation is already expressed against the
						// part.
						var rootConnection = Parts.Part.Attach(part, (Parts.Part)root, rootLocation, false, out var oldRootConnection);
						newConnections.Add(rootConnection);
						oldConnections.Add(oldRootConnection);
					}
				}

			mechanism.ExpireCache();
		}

		/// <summary>
		/// Reverses the multi-edge attach by pairing removedConnections[i] with newConnections[i];
		/// newConnections must be at least as long as removedConnections. Returns null when
		/// assembly is null.
		/// </summary>
		private static IEnumerable<IIdentifiable> DetachParts(ref Mechanism assembly, ref Parts.Part child, ref List<IObjectGraphEdge> removedConnections, ref List<IObjectGraphEdge> newConnections)
		{
			List<IIdentifiable> createdObjects;
			if(assembly != null)
			{
				var children = 0;
				while (children < removedConnections.Count)
				{
					// The pair is copied into locals so that DetachPart's ref parameters do not
					// overwrite the list entries.
					var removedConnection = removedConnections[children];
					var newConnection = newConnections[children];
					DetachPart(ref assembly, ref child, ref removedConnection, ref newConnection);
					children++;
				}
				createdObjects = new List<IIdentifiable>(2);
				// Whether the mechanism is still present is judged only by its first vertex being
				// in the session graph.
				if (assembly.VertexCount > 0 && Session.Current.ObjectGraph.ContainsVertex(assembly.Vertices.ElementAt(0)))
				{
					createdObjects.Add(assembly);
				}
				if(child != null && Session.Current.ObjectGraph.ContainsVertex(child))
				{
					createdObjects.Add(child);
				}
				return createdObjects;
			}
			else
				return null;
		}

		/// <summary>
		/// Removes the child from the mechanism, then puts back the child's old parent link. A null
		/// removedConnection means the child had no parent, so only the new edge is dropped. An old
		/// source outside the mechanism goes through Part.ReinstateEdge. Otherwise the mechanism
		/// swaps the edges back.
		/// </summary>
		private static IEnumerable<IIdentifiable> DetachPart(ref Mechanism assembly, ref Parts.Part child, ref IObjectGraphEdge removedConnection, ref IObjectGraphEdge newConnection)
		{
			List<IIdentifiable> createdObjects;
			IIdentifiable iterator;
			if(assembly != null)
			{
				assembly.RemoveVertex(child);
				if (removedConnection == null)
					Session.Current.ObjectGraph.RemoveEdge(newConnection);
				else if(!assembly.ContainsVertex(removedConnection.Source))
				{
					// ReinstateEdge takes a ref IIdentifiable, so the child is passed through a
					// variable of that type.
					iterator = child;
					Parts.Part.ReinstateEdge(ref iterator, ref newConnection, ref removedConnection);
				}
				else
					assembly.ReplaceEdge(newConnection, removedConnection);
				// Capacity 2 matches the at most two objects added below.
				createdObjects = new List<IIdentifiable>(2);
				if (assembly.VertexCount > 0 && Session.Current.ObjectGraph.ContainsVertex(assembly.Vertices.ElementAt(0)))
				{
					createdObjects.Add(assembly);
				}
				if(child != null && Session.Current.ObjectGraph.ContainsVertex(child))
				{
					createdObjects.Add(child);
				}
				return createdObjects;
			}
			else return null;
		}

		/// <summary>
		/// Removes a sub-mechanism permanently and reports the mechanisms still in the session.
		/// </summary>
		[Obsolete]
		private static IEnumerable<IIdentifiable> DetachMechanism(ref Mechanism createdAssembly, ref Mechanism assembly, ref Mechanism child, ref Connection removedConnection)
        {
            var createdObjects = new List<Mechanism>();
            if (child.IsInSession(true)) createdObjects.Add(child);

            assembly.RemoveSubMechanism(child, Persistence.Permanent);
            // A runtime assembly left with a single sub-mechanism also has that last one removed
            // and, if it is in the session, reported.
            if (assembly.IsRuntimeAssembly && assembly.SubMechanisms.Count == 1)
            {
                var iterator = assembly.SubMechanisms.Keys.ElementAt(0);
                assembly.RemoveSubMechanism(iterator, Persistence.Permanent);
                if (iterator.IsInSession(true)) createdObjects.Add(iterator);
            }

            if (assembly.IsInSession(true)) createdObjects.Add(assembly);

            // A child that dropped out of the session but still has content has its vertices, then
            // its edges, added back to the session graph; edges go last so their endpoints exist.
            if (!child.IsInSession(true) && child.VertexCount > 0)
            {
                foreach (var vertex in child.Vertices)
                    Session.Current.ObjectGraph.AddVertex(vertex);
                foreach (var edge in child.Edges)
                    Session.Current.ObjectGraph.AddEdge(edge);
            }

            // The old edge is restored only when both of its endpoints are in the session graph.
            if (removedConnection != null)
            {
                if (Session.Current.ObjectGraph.ContainsVertex(removedConnection.Source))
                {
                    if (Session.Current.ObjectGraph.ContainsVertex(removedConnection.Target))
                    {
                        Session.Current.ObjectGraph.AddEdge(removedConnection);
                    }
                }
            }
            else if (child.IsInSession(true))
                throw new Exception("The connection does not exist anymore and child cannot be replaced in the world. This has left the session in a corrupt state. You might need to reload this session or try replacing this component.");
            return createdObjects;
        }

		/// <summary>
		/// Marked obsolete; it remains as the entry point for callers that use it.
		/// </summary>
		[FunctionSet("5DB1ECC8-B5ED-4A07-A9D9-CA8F65DF0C65")]
		[Function("{FA559C4A-2278-468B-9239-54EB4107F8D3}", "Attach", "Attach", "", 9, "", false, undoMethodName: "DetachMechanism")]
		[Obsolete]
		public static void Attach(
			[Cached(true)] [Hidden] ref Mechanism createdInstance,
			[Cached(false)] [Hidden] ref Mechanism instance,
			[Cached(false)] [Hidden] ref Mechanism oldChild,
			[Cached(false)] [Hidden] ref Connection oldConnection,
			[Default(null)] string alias,
			Mechanism parent,
			Mechanism child,
			[Default(true)] [Signature("Is End-Effector", "IsEndEffector")] bool isEndEffector,
			[Default(null)] Connection connection,
			[Default(null)] MatrixFrame location,
			[Default(true)] bool inWorld,
			[Rendered] out Mechanism mechanism)
		{
			// Forwards to the Attach overload that takes one more bool, passing false for it.
			Attach(ref createdInstance, ref instance, ref oldChild, ref oldConnection, alias, parent, child, isEndEffector, false,
				connection, location, inWorld, out mechanism);
		}
        #endregion
    }
}
