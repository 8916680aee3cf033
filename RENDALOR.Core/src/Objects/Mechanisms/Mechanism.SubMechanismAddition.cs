/*
 * Merges another mechanism into this one by folding its vertices, edges, initial joint state,
 * ordered edges and joint mapping into this graph, then optionally re-attaching its base through a
 * cloned connection. On the first addition, this mechanism's own parts are wrapped into a
 * permanent sub-mechanism with the same alias; if it has no segments, it adopts the incoming base
 * instead. Simulated additions push undo records onto the session's simulation undo stack.
 * TryConnectSubMechanism clones the given connection so it points at the new base, replaces the
 * old edge locally and in the session graph, and drops the base's other incoming edges.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RENDALOR.Alerts;
using RENDALOR.Graphs;
using RENDALOR.Helpers;
using RENDALOR.Motion;
using RENDALOR.Objects.History;
using RENDALOR.Objects.Mechanisms.History;
using RENDALOR.Objects.Parts;
using RENDALOR.Resources;
using RENDALOR.Runtime;
using RENDALOR.Spatial;
using RENDALOR.Units;

namespace RENDALOR.Objects.Mechanisms
{
	public partial class Mechanism : ObjectGraph
	{
		#region Connection

		#region Mechanism addition

		/// <summary>
		/// Returns false for a null or already registered mechanism and otherwise true unless the
		/// joint mapping check throws; added stays null unless the bases differ and a connection is
		/// made.
		/// </summary>
		public bool AddSubMechanism (
			Mechanism                     mechanism,
			Connection                    connection,
			out Connection                added,
			Persistence                   persistence = Persistence.Simulated,
			MatrixFrame                   offset      = null
		)
		{
			added = null;

			if (mechanism == null)
				return false;

			if (SubMechanisms.ContainsKey (mechanism))
				return false;

			if (SubMechanisms.Count == 0)
			{
				if (Segments != null && Segments.Count > 0)
				{
					// Add part for base, joints, and segments.
					var parts = new List<IObjectGraphEntity> { Base };
					parts.AddRange (Segments);
					parts.AddRange (Joints);

					// Add the placeholder for the connection.
					foreach (var conn in Connections)
					{
						parts.Add (conn);
						var ph = conn.Target as Placeholder;
						if (ph != null)
							parts.Add (ph);
					}

					// The copy of the old mechanism in the tree should have the same identity as the
					// object and be combined into an ensemble mechanism.
					var permane = new Mechanism (new Identifier (Identity.Alias), parts.ToArray());
					// The snapshot is always registered as Permanent, whatever persistence the
					// caller passes.
					SubMechanisms[permane] = Persistence.Permanent;

					if (_activeEndPoint != null)
						permane.SetActiveEndPoint (_activeEndPoint, Persistence.Permanent);

					// Defaults are built from the current active joints so that the merge below
					// has values for this mechanism's own joints before the new ones are appended.
					if (InitialJointPositions == null)
						InitialJointPositions = new JointPositions (ActiveJoints, (double[]) null, true);

					if (InitialJointSpeeds == null)
						InitialJointSpeeds = new JointSpeeds (ActiveJoints, (double[]) null, true);

					if (InitialJointAccelerations == null)
						InitialJointAccelerations = new JointAccelerations (ActiveJoints, (double[]) null, true);
				}
				else
				{
					Base = mechanism.Base;
				}
			}

			// Re-adding the same mechanism is already rejected above, so this entry is new.
			SubMechanisms[mechanism] = persistence;

			if (persistence == Persistence.Simulated)
				Session.Current.ObjectGraph.SimulationUndoStack
					. Push (new SubMechanismAddition (this, mechanism, persistence));

			if (mechanism.Vertices != null)
			{
				foreach (var vertex in mechanism.Vertices.Where (vertex
					=> !Vertices.Contains (vertex)))
					AddVertex (vertex);
			}

			if (mechanism.Edges != null)
			{
				// Edges are filtered against Joints, not against every edge of this graph.
				foreach (var edge in mechanism.Edges.Where (edge
					=> !Joints.Contains (edge)))
					AddEdge (edge);
			}

			if (mechanism.Joints != null)
			{
				if (mechanism.Joints.Count > 0)
				{
					// The fallback pads zeros for DegreesOfFreedom minus the added mechanism's
					// count; for example, 8 and 2 give 6 zeros, and the added mechanism's 2 values
					// are appended after them.
					var initialJointPositions = new List<double> (DegreesOfFreedom);

					initialJointPositions.AddRange (InitialJointPositions?.Values
						?? CollectionHelpers.FillArray (0d, DegreesOfFreedom - mechanism.DegreesOfFreedom));

					IEnumerable<double> newJointPositions = mechanism.InitialJointPositions?.Values;

					// Without stored initial positions, the added joints' current positions are
					// used as their initial values.
					if (newJointPositions == null)
						newJointPositions = mechanism.ActiveJoints
							. Select (j => ((IMeasurement) j.Position).ToDouble());

					initialJointPositions.AddRange (newJointPositions);

					// Update the initial state to account for the new joints.
					InitialJointPositions = new JointPositions (ActiveJoints,
						initialJointPositions.ToArray(), true);
					// Initial speeds and accelerations are rebuilt with null values for all active
					// joints, so earlier initial speeds and accelerations are discarded.
					InitialJointSpeeds = new JointSpeeds (ActiveJoints, (double[]) null, true);
					InitialJointAccelerations = new JointAccelerations (ActiveJoints, (double[]) null, true);
				}
			}

			// When the first addition adopted the incoming base, the bases match and no connection
			// is made.
			if (Base != mechanism.Base)
				TryConnectSubMechanism (mechanism, connection, offset, persistence, out added);

			// Ordered edges are appended before OrderCaches runs so the caches see the merged
			// order.
			_orderedEdges.AddRange (mechanism.OrderedEdges);

			OrderCaches();

			// If the mechanism has any preset joint mappings, they are merged into this one.
			if (mechanism.JointMapping?.Count > 0)
			{
				// The merged mapping counts as generated only if both mappings were generated.
				IsJointMappingGenerated &= mechanism.IsJointMappingGenerated;

				if (!IsJointMappingGenerated)
				{
					// Entries that came from a generated mapping are passed as -1 rather than
					// their stored index.
					foreach (var assignment in mechanism.JointMapping)
						MapJoint (assignment.Key,
							mechanism.IsJointMappingGenerated ? -1 : assignment.Value);
				}
				else
				{
					ApplyJointMapping (null);
				}

				// The addition above has already been applied when this check runs and throws.
				if (EnforceJointMapping && !IsMappingValid)
					throw new ArgumentConflictAlert (
						AlertTopics.Configuration, AlertLevel.Error,
						"Joint mapping misconfiguration",
						"Joint mappings for " + Identity.Alias + " are invalid after the addition of "
							+ mechanism.Identity.Alias + ".");
			}

			EnsureDirectedMechanism();

			return true;
		}

		/// <summary>
		/// The default offset is the added base's world location relative to the active end point's
		/// target, taken from their current placement.
		/// </summary>
		public bool AddSubMechanismToEndPoint (
			Mechanism    mechanism,
			out Connection    added,
			Persistence  persistence              = Persistence.Simulated,
			MatrixFrame  locationOnActiveEndpoint = null
		)
		{
			return AddSubMechanism (mechanism, ActiveEndPoint, out added, persistence,
			                        locationOnActiveEndpoint ?? mechanism.Base
			                                                            .LocationInWorld (false)
			                                                            .RelativeTo (((ILocatable) ActiveEndPoint.Target)
				                                                            .LocationInWorld (
					                                                            false)));
		}

		#endregion Mechanism addition

		/// <summary>
		/// Returns false and leaves added null when no connection is given or when a connection
		/// from the same source to this base already exists.
		/// </summary>
		private bool TryConnectSubMechanism (
			Mechanism     mechanism,
			Connection    connection,
			MatrixFrame   offset,
			Persistence   persistence,
			out Connection    added
		)
		{
			// Reset
			added = null;

			if (connection == null)
				return false;

			// The mechanism is already connected there.
			if (Connections.FirstOrDefault (c => c.Source == connection.Source && c.Target == mechanism.Base) != null)
				return false;

			// The clone keeps the original source and targets the added mechanism's base; its
			// cache is expired so stale transforms are not reused.
			added = (Connection) connection.CloneEdgeTo (connection.Source, mechanism.Base, true);
			added.ExpireCache();

			// Connection between original and added object should have a transform.
			if (offset == null)
				added.LocationOnTarget = MatrixFrame.Identity;
			else
				added.LocationOnTarget = offset.Inverse();

			// A simulated replacement is recorded whether or not the session graph is maintained,
			// as RemoveSubMechanism does, so a reset puts the original connection back.
			if (persistence == Persistence.Simulated)
				RegisterSimulatedEdgeReplacement (connection, added, true);

			// Any other identified incoming edges of the base are removed from the session graph,
			// and the old and new connections are kept by identity.
			if (MaintainSessionGraph)
			{
				var newConnectionIdentity = added.Identity;
				var oldConnectionIdentity = connection.Identity;

				var redundantConnections = Session.Current.ObjectGraph.InEdges (mechanism.Base)
					. Where (edge => edge is Identified identified
						&& !identified.Identity.Equals (oldConnectionIdentity)
						&& !identified.Identity.Equals (newConnectionIdentity))
					. ToList();

				foreach (var redundant in redundantConnections)
				{
					Session.Current.ObjectGraph.RemoveEdge (redundant);

					if (persistence == Persistence.Simulated)
						Session.Current.ObjectGraph.SimulationUndoStack.Push (
							new EdgeRemoval (Session.Current.ObjectGraph, redundant));
				}
			}

			// Connect original part to recreation of connection.
			ReplaceEdge (connection, added);

			// Otherwise, the session graph is only changed when it already holds the original
			// connection.
			if (MaintainSessionGraph)
				Session.Current.ObjectGraph.ExpireChildCaches (added.Target);
			else if (Session.Current.ObjectGraph.ContainsEdge (connection))
			{
				// The session graph follows the replacement, as RemoveSubMechanism disconnects the
				// base there; its former parents are dropped last, so a reset restores them first.
				var parents = Session.Current.ObjectGraph.InEdges (mechanism.Base).ToList();
				Session.Current.ObjectGraph.ReplaceEdge (connection, added);
				foreach (var parent in parents)
				{
					Session.Current.ObjectGraph.RemoveEdge (parent);
					if (persistence == Persistence.Simulated)
						Session.Current.ObjectGraph.SimulationUndoStack.Push (new EdgeRemoval (Session.Current.ObjectGraph, parent));
				}
			}

			return true;
		}

		#endregion Connection
	}
}
