using System;
using System.Collections.Generic;
using System.Linq;
using RENDALOR.Graphs;
using RENDALOR.Helpers;
using RENDALOR.Objects;
using RENDALOR.Objects.Mechanisms;
using RENDALOR.Spatial;

namespace RENDALOR.Kinematics
{
	public partial class KinematicGraph : Mechanism
	{
		#region Clone

		/// <summary>
		/// Returns a deep copy of the <see cref="KinematicGraph"/>, optionally persisting the original <see cref="IIdentifiable.Identity"/>.
		/// NOTE: Does not clone adornment lists or font.
		/// </summary>
		/// <param name="retainGuid">If true, the cloned <see cref="KinematicGraph"/> will reuse the original <see cref="Guid"/>.</param>
		/// <returns>A deep copy of the <see cref="KinematicGraph"/>.</returns>
		public override Mechanism Clone(bool retainGuid)
		{
			var clone = (KinematicGraph) Clone(out var vertexClones, out var edgeClones, out var subMechanismClones,
			                                   retainGuid, _maximumFidelity);

			// Clone remaining Dictionaries.
			var edgeMap = new Dictionary<IObjectGraphEdge, IObjectGraphEdge>(_edgeMap.Count);
			// Keys stay as the original edges; only the values are redirected to the cloned edges.
			foreach (var kvp in _edgeMap)
			{
				// Edge map entries whose target edge was not cloned are dropped rather than
				// pointing back into the source graph.
				if (edgeClones.TryGetValue(kvp.Value, out var clonedEdge))
					edgeMap[kvp.Key] = clonedEdge;
			}

			var vertexMap = new Dictionary<IObjectGraphVertex, IObjectGraphVertex>(_vertexMap.Count);
			var vertexHistory = new Dictionary<IObjectGraphVertex, IObjectGraphVertex>(_vertexHistory.Count);
			var vertexOffsets = new Dictionary<IObjectGraphVertex, MatrixFrame>(_vertexOffsets.Count);
			foreach (var kvp in _vertexMap)
			{
				var originalVertex = kvp.Value;

				// A vertex with no clone keeps the original instance, so the clone's vertex map
				// can still reference vertices of the source graph.
				var targetVertex = vertexClones.TryGetValue(kvp.Value, out var clonedEdge) ? clonedEdge : kvp.Value;

				vertexMap[kvp.Key] = targetVertex;

				if (_vertexHistory.TryGetValue(originalVertex, out var pointer))
				{
					// Assumes every vertex in _vertexHistory points to a vertex that was cloned;
					// the indexer throws KeyNotFoundException if the pointer has no clone, unlike
					// the TryGetValue lookups above.
					vertexHistory[targetVertex] = vertexClones[pointer];
					vertexOffsets[targetVertex] = _vertexOffsets[originalVertex];
				}
			}

			// Apply the maps to the clone and its known subMechanisms (mechanical groups, sub-mechanisms, loop chains).
			clone.SetMaps(edgeClones, edgeMap, vertexMap, vertexHistory, vertexOffsets);

			return clone;
		}

		/// <summary>
		/// Shares the same dictionary instances with every group and virtual chain, so all of them
		/// see one set of maps.
		/// </summary>
		private void SetMaps(Dictionary<IObjectGraphEdge, IObjectGraphEdge> edgeClones,
		                     Dictionary<IObjectGraphEdge, IObjectGraphEdge> edgeMap,
		                     Dictionary<IObjectGraphVertex, IObjectGraphVertex> vertexMap,
		                     Dictionary<IObjectGraphVertex, IObjectGraphVertex> vertexHistory,
		                     Dictionary<IObjectGraphVertex, MatrixFrame> vertexOffsets)
		{
			_edgeMap = edgeMap;
			_vertexMap = vertexMap;
			_vertexHistory = vertexHistory;
			_vertexOffsets = vertexOffsets;

			// Groups are updated before the virtual chains; each nested graph then recurses into
			// its own groups and chains.
			foreach (var mechanicalGroup in MechanicalGroups)
				mechanicalGroup.SetMaps(edgeClones, edgeMap, vertexMap, vertexHistory, vertexOffsets);

			// The virtual chain lists may be null when morphology has not been analyzed, hence the
			// checks.
			if (VirtualMainChainMechanisms != null)
				foreach (var chainMechanism in VirtualMainChainMechanisms)
					chainMechanism.SetMaps(edgeClones, edgeMap, vertexMap, vertexHistory, vertexOffsets);

			if (VirtualSubMechanisms != null)
				foreach (var subMechanism in VirtualSubMechanisms)
					subMechanism.SetMaps(edgeClones, edgeMap, vertexMap, vertexHistory, vertexOffsets);

			if (VirtualLoopChainMechanisms != null)
				foreach (var loopMechanism in VirtualLoopChainMechanisms)
					loopMechanism.SetMaps(edgeClones, edgeMap, vertexMap, vertexHistory, vertexOffsets);

			// Map ordered edges and regenerate caches.
			_orderedEdges = _orderedEdges.Select(edge => edgeClones[edge]).ToList();
			OrderCaches();
		}

		/// <summary>
		/// Clones the <see cref="Mechanism"/> graph and substructures, populating dictionaries of cloned
		/// elements along the way. NOTE: This implementation does not clone adornments or font.
		/// </summary>
		/// <param name="vertices">Dictionary populated with entries containing <see cref="IObjectGraphVertex"/>
		/// in this <see cref="Mechanism"/> as the key and its clone as the value.</param>
		/// <param name="edges">Dictionary populated with entries containing <see cref="IObjectGraphEdge"/> in
		/// this <see cref="Mechanism"/> as the key and its clone as the value.</param>
		/// <param name="subMechanisms">Dictionary populated with entries containing <see cref="Mechanism"/> in
		/// this <see cref="Mechanism"/> as the key and its clone as the value.</param>
		/// <param name="retainGuid">If true, the cloned <see cref="Mechanism"/> will reuse the original <see cref="Guid"/>.</param>
		/// <param name="host">If cloning a part of an existing graph, populate this with its clone.</param>
		/// <returns>A deep copy of the <see cref="Mechanism"/>.</returns>
		protected override Mechanism Clone(ref Dictionary<IObjectGraphVertex, IObjectGraphVertex> vertices,
		                                   ref Dictionary<IObjectGraphEdge, IObjectGraphEdge> edges,
		                                   ref Dictionary<Mechanism, Mechanism> subMechanisms, bool retainGuid,
		                                   Mechanism host = null)
		{
			// When a host is supplied its content is filled in place, so a host that is not a
			// KinematicGraph falls back to a fresh empty clone.
			var cloneMechanism = host as KinematicGraph ?? (KinematicGraph) CloneWithoutContent(retainGuid);

			foreach (var vertex in Vertices)
				cloneMechanism.AddVertex(vertices[vertex]);

			foreach (var originalEdge in Edges)
			{
				var edge = edges[originalEdge];
				cloneMechanism.AddEdge(edge);

				// Only joints with a driver need rewiring; the clone still points at the source
				// graph's driver until it is replaced below.
				if (!(edge is Joint joint) || joint.Driver == null) continue;

				// A driver outside the cloned edge set is left pointing at the original joint.
				if (edges.TryGetValue(joint.Driver, out var driver))
					joint.Driver = (Joint) driver;
			}

			foreach (var mechanicalGroup in MechanicalGroups)
			{
				var cloneMLink =
					(KinematicGraph) mechanicalGroup.Clone(ref vertices, ref edges, ref subMechanisms, retainGuid);

				cloneMechanism.MechanicalGroups.Add(cloneMLink);
				// Registers the group as a permanent sub-mechanism as well, so the clone tracks it
				// both in MechanicalGroups and in SubMechanisms, as AddMechanicalGroup does.
				cloneMechanism.SubMechanisms[cloneMLink] = Persistence.Permanent;
			}

			if (Base != null)
				cloneMechanism.Base = (Objects.Parts.Part) vertices.First(v => v.Key.Identity.Equals(Base.Identity)).Value;

			if (EndEffector != null)
				cloneMechanism.EndEffector =
					cloneMechanism.MechanicalGroups.FirstOrDefault(mG => mG.Identity.Equals(EndEffector.Identity));

			if (_activeEndPoint != null)
				cloneMechanism._activeEndPoint =
					(Connection) edges.First(e => e.Key.Identity.Equals(_activeEndPoint.Identity)).Value;

			// Regenerate joint map
			cloneMechanism._jointMapping = RemapJoints(edges, JointMapping);
			cloneMechanism.IsJointMappingGenerated = IsJointMappingGenerated;

			// Explicitly clone main chain.
			if (VirtualMainChainMechanisms != null)
			{
				cloneMechanism.VirtualMainChainMechanisms = new List<KinematicGraph>();
				foreach (var mlink in VirtualMainChainMechanisms)
					cloneMechanism.VirtualMainChainMechanisms.Add(
						(KinematicGraph) mlink.Clone(ref vertices, ref edges, ref subMechanisms, retainGuid));
			}

			// Explicitly clone virtual subMechanisms.
			if (VirtualSubMechanisms != null)
			{
				cloneMechanism.VirtualSubMechanisms = new List<KinematicGraph>();
				foreach (var mlink in VirtualSubMechanisms)
					cloneMechanism.VirtualSubMechanisms.Add(
						(KinematicGraph) mlink.Clone(ref vertices, ref edges, ref subMechanisms, retainGuid));
			}

			// Explicitly clone virtual loop chains.
			if (VirtualLoopChainMechanisms != null)
			{
				cloneMechanism.VirtualLoopChainMechanisms = new List<KinematicGraph>();
				foreach (var mlink in VirtualLoopChainMechanisms)
					cloneMechanism.VirtualLoopChainMechanisms.Add(
						(KinematicGraph) mlink.Clone(ref vertices, ref edges, ref subMechanisms, retainGuid));
			}

			// Create solvers
			cloneMechanism.CreateSolvers();

			return cloneMechanism;
		}

		protected override Mechanism CloneWithoutContent(bool retainGuid)
		{
			return new KinematicGraph
			               {
				               // Preserve internal fields, too
				               Identity                   = Identity.Clone(retainGuid),
				               Creator                    = Creator,
				               BaseLocation               = BaseLocation?.Clone(),
				               CyclomaticComplexity       = CyclomaticComplexity,
				               MobilityDegree             = MobilityDegree,
				               KinematicsEquations        = KinematicsEquations,
				               KinematicsUnknowns         = KinematicsUnknowns,
				               HyperstaticDegree          = HyperstaticDegree,
				               RedundancyDegree           = RedundancyDegree,
				               Morphology                 = Morphology,
				               GroupMorphology            = GroupMorphology,
				               PositionerType             = PositionerType,
				               SolvingHierarchy           = SolvingHierarchy,
				               InitialJointPositions      = InitialJointPositions?.Clone(),
				               InitialJointSpeeds         = InitialJointSpeeds?.Clone(),
				               InitialJointAccelerations  = InitialJointAccelerations?.Clone(),
				               _jointMapping              = new Dictionary<Joint, int>(_jointMapping),
				               IsJointMappingGenerated    = IsJointMappingGenerated,
				               _maximumFidelity           = _maximumFidelity,
				               _orderedEdges              = _orderedEdges
			               };
		}

		#endregion

		#region Analysis

		/// <summary>
		/// Overwrites the morphology results and all three virtual chain lists with fresh values
		/// from the analyzer.
		/// </summary>
		private void AnalyzeMorphology()
		{
			var analyzer = new MechanismMorphologyAnalyzer(this);
			Morphology = analyzer.Morphology;
			GroupMorphology = analyzer.GroupMorphology;
			PositionerType = analyzer.PositionerType;
			CyclomaticComplexity = analyzer.CyclomaticComplexity;
			VirtualMainChainMechanisms = analyzer.VirtualMainChainMechanisms;
			VirtualSubMechanisms = analyzer.VirtualSubMechanisms;
			VirtualLoopChainMechanisms = analyzer.VirtualLoopChainMechanisms;
			RedundancyDegree = analyzer.RedundancyDegree;
		}

		#endregion

		#region Mechanical Group Management

		/// <summary>
		/// Add a <see cref="KinematicGraph"/> to the <see cref="KinematicGraph"/>.
		/// <para>NOTE: Does not update <see cref="RENDALOR.Kinematics.SolverManagers.TaskManager"/>s.</para>
		/// </summary>
		/// <param name="mechanicalGroup"><see cref="KinematicGraph"/> to be added.</param>
		/// <returns><see cref="KinematicGraph"/> was successfully added.</returns>
		public bool AddMechanicalGroup(KinematicGraph mechanicalGroup)
		{
			// Short-circuit: when the group is already present, AddSubMechanism is not called and
			// false is returned.
			var wasAdded = (MechanicalGroups.AddIfUnique(mechanicalGroup)) &&
			               (AddSubMechanism(mechanicalGroup, null, out var _, Persistence.Permanent));

			// The base location and end effector are taken from a group even when it was not
			// added, but only if they are still unset.
			if (BaseLocation == null)
				BaseLocation = mechanicalGroup.BaseLocation;

			if (EndEffector == null)
				EndEffector = mechanicalGroup.EndEffector;

			return wasAdded;
		}

		#endregion
	}
}
