/*
 * Draws a mechanism in Rhino by handing every display and caching call to the visuals of its
 * segments, joints and connections. TrySetRepresentedObject registers the graph's vertices and
 * edges with the mapper, tags each resulting component visual with the mechanism's GUID, then
 * refreshes locations. GetComponentsVisuals is the one place that picks which component visuals
 * count, so rendering, caching and location refresh all work on the same set. A component appears
 * only after the mapper holds a visual for it.
 */
using RENDALOR.Objects;
using RENDALOR.Objects.Mechanisms;
using RENDALOR.Objects.Parts;
using RENDALOR.UI.Attributes;
using RENDALOR.UI.Display;
using RENDALOR.UI.Shells;
using Rhino.Display;
using System.Collections.Generic;
using System.Linq;

namespace RENDALOR.TelteRa.RhinoCommon5.Display.Visuals.Objects {
	[VisualAttribute(typeof(Mechanism))]
	public class MechanismVisual :
		RhinoVisual<Mechanism>
		{
		#region Fields
		bool _isRefreshingLocation;
		#endregion

		#region Properties
		public override bool CanBeOptimized {
			get;
			protected set;
		}
		#endregion

		#region Methods
		/// <summary>
		/// Both aggregates are seeded with true, so once the base call succeeds ret stays true
		/// whatever the individual Add calls return.
		/// </summary>
		public override bool TrySetRepresentedObject(
			IVisualMapper mapper,
			Mechanism represented
			) {
			mapper.Remove(represented);
			var ret = base.TrySetRepresentedObject(mapper, represented);

			#region Graph
			if (ret) {
				ret |= represented.Vertices.
					Where(v => !(v is Placeholder)).
					Aggregate(
						true,
						(current, vertex)
							=> mapper.Add((IIdentifiable)vertex, true) | current);
				ret |= represented.Edges.Aggregate(
					true,
					(current, edge)
						=> mapper.Add((IIdentifiable)edge, true) | current);
			}
			#endregion
			
			#region Parents
			if (ret == false) return false;
			// Must run after vertices and edges are added, because component visuals are only
			// found through the mapper.
			foreach (var child in GetComponentsVisuals(
				out _,
				out _,
				out _
				)) { child.ParentMechanismIdentities.Add(Represented.Identity.GUID); }
			#endregion

			RefreshLocation(true);
			return ret;
		}
		public override bool TryOptimize(IShell parentShell = null) { return true; }
		/// <summary>
		/// Edges are removed before vertices; every result is ANDed, so one failed removal makes
		/// the whole call return false.
		/// </summary>
		public override bool InitializeRemoval() {
			var ret = true;
			foreach (var edge in Represented.Edges) { ret &= Mapper.Remove(edge); }
			foreach (var vertex in Represented.Vertices) { ret &= Mapper.Remove(vertex); }
			return ret & base.InitializeRemoval();
		}
		
		/// <summary>
		/// Returns segments, then joints, then connections; entities without a visual of the
		/// expected type are skipped.
		/// </summary>
		public List<IRhinoObjectGraphEntityVisual> GetComponentsVisuals(
			out HashSet<PartVisual> segments,
			out HashSet<JointVisual> joints,
			out HashSet<ConnectionVisual> connections
			) {
			segments = new HashSet<PartVisual>();
			joints = new HashSet<JointVisual>();
			connections = new HashSet<ConnectionVisual>();
			var discarded = new HashSet<IObjectGraphEntity>();
			// With fewer than two sub-mechanisms the mechanism's own flange part is hidden;
			// otherwise each non-Supply sub-mechanism's flange is hidden unless some sub-mechanism
			// uses it as its base.
			if (Represented.SubMechanisms.Count < 2) {
				var flange = Represented.Flange?.Target as Part;
				if (flange != null) discarded.Add(flange);
			} else {
				foreach (var pair in
					Represented.SubMechanisms.
						ToList().
						Where(kv => kv.Value != Graphs.Persistence.Supply)) {
					var flange = pair.Key.Flange?.Target as Part;
					if (flange == null) continue;
					if (Represented.SubMechanisms.Keys.Any(m => ReferenceEquals(flange, m.Base))) continue;
					discarded.Add(flange);
				}
			}

			foreach (
				var s
				in
				Represented.Segments.
					Where(s => !discarded.Contains(s))
				) {
				IVisual visual;
				if (!Mapper.TryGetVisual(s, out visual)) continue;
				var v = visual as PartVisual;
				if (v == null) continue;
				segments.Add(v);
			}

			foreach (var j in Represented.Joints) {
				IVisual visual;
				if (!Mapper.TryGetVisual(j, out visual)) continue;
				var v = visual as JointVisual;
				if (v == null) continue;
				joints.Add(v);
			}

			foreach (var s in Represented.Connections) {
				IVisual visual;
				if (!Mapper.TryGetVisual(s, out visual)) continue;
				var v = visual as ConnectionVisual;
				if (v == null) continue;
				connections.Add(v);
			}

			// Capacity counts every entity, including discarded or unmapped ones, so it is an
			// upper bound.
			var ret = new List<IRhinoObjectGraphEntityVisual>(
				Represented.Segments.Count +
					Represented.Joints.Count +
					Represented.Connections.Count
				);
			if (segments.Count > 0) ret.AddRange(segments);
			if (joints.Count > 0) ret.AddRange(joints);
			if (connections.Count > 0) ret.AddRange(connections);
			return ret;
		}
		public void RefreshLocation(bool resetCache = false) {
			// Guards against re-entry while a segment refresh leads back here; the finally block
			// clears the flag even if a refresh throws.
			if (_isRefreshingLocation) return;
			try {
				_isRefreshingLocation = true;
				HashSet<PartVisual> segments;
				HashSet<JointVisual> joints;
				HashSet<ConnectionVisual> connections;
				GetComponentsVisuals(out segments, out joints, out connections);
				foreach (var s in segments) s.RefreshLocation(resetClientCache: resetCache);

				// Connections only drop their cache here; joints are not touched.
				foreach (var j in connections) j.ClearCache();
			} finally { _isRefreshingLocation = false; }
		}

		/// <summary>
		/// Mapper must be a RhinoVisualMapper with a RhinoReferencedVisualManager, or the casts
		/// below throw.
		/// </summary>
		public override void ClearCache() {
			CanBeOptimized = false;
			HashSet<PartVisual> segments;
			HashSet<JointVisual> joints;
			HashSet<ConnectionVisual> connections;
			GetComponentsVisuals(out segments, out joints, out connections);
			foreach (var p in joints) p.ClearCache();
			foreach (var root in Represented.Roots.OfType<Reference>())
				((RhinoReferencedVisualManager)((RhinoVisualMapper)Mapper).ReferencedVisuals).ClearCacheFrom(root, false);
		}
		/// <inheritdoc />
		public override bool Cache() {
			var ret = true;
			foreach (var visual in GetComponentsVisuals(
				out _,
				out _,
				out _
				)) {
				ret &= visual.EnsureCache();
				// CanBeOptimized only turns true here; any single optimizable component is enough,
				// and only ClearCache resets it.
				if (visual.CanBeOptimized) CanBeOptimized = true;
			}
			return ret;
		}
		/// <summary>
		/// The overrides without a neutral flag render in non-neutral mode.
		/// </summary>
		protected override void RenderWireframe(DisplayPipeline pipeline) { RenderWireframe(pipeline, false); }
		public virtual void RenderWireframe(
			DisplayPipeline pipeline, bool neutral
			) {
			foreach (var visual in GetComponentsVisuals(out _, out _, out _)) visual.TryRenderWireframe(pipeline, neutral);
		}

		protected override void RenderMeshes(
			DisplayPipeline pipeline,
			DisplayMaterial material = null
			) { RenderMeshes(pipeline, false, material); }
		public virtual void RenderMeshes(
			DisplayPipeline pipeline,
			bool neutral,
			DisplayMaterial material = null
			) {
			foreach (var visual in
				GetComponentsVisuals(out _, out _, out _)) visual.TryRenderMeshes(pipeline, neutral, material);
		}
		#endregion
	}
}
