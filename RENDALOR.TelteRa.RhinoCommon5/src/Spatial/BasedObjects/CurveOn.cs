/*
 * Refers to one edge of a brep or mesh as a selectable curve, keeping only the edge index and the
 * parent's identity and rebuilding the curve from the parent in GetValue. Each concrete class can
 * be built from an explicit index, from a pick point resolved to the nearest edge, or from
 * serialized data. Every assignment to Index, including inside the constructors, calls ResetValue.
 * ClosestPoint hands the query to the matching point type on the same parent.
 */
using System;
using System.Runtime.Serialization;
using RENDALOR.Alerts;
using RENDALOR.TelteRa.RhinoCommon5.Spatial.Helpers;
using RENDALOR.Spatial;
using RENDALOR.UI.Interactivity.Selections;
using MathNet.Numerics;
using Newtonsoft.Json;
using Rhino;
using Rhino.DocObjects;
using Rhino.Geometry;
using Mesh = Rhino.Geometry.Mesh;

namespace RENDALOR.TelteRa.RhinoCommon5.Spatial.BasedObjects {
    [DataContract]
    public abstract class CurveOn<TParent> : GeometryBased<TParent, Curve> where TParent : class {
        #region Constructor(s)
        [JsonConstructor]
        protected CurveOn(Guid? parentIdentity) : base(parentIdentity, true) { }
        protected CurveOn(TParent parent, Guid? parentIdentity) : base(parent, parentIdentity, true) { }
        #endregion
        /// <summary>
        /// Gets the <see cref="ObjectType"/> of this document object.
        /// </summary>
        public override ObjectType? ReferencedDocumentObjectType => ObjectType.Curve;

        /// <summary>
        /// Returns the point found for the location and reports its distance; in both subclasses a
        /// maxDistance of 0 disables the limit.
        /// </summary>
        public abstract PointOn<TParent> ClosestPoint(Point3d point, out double distance, double maxDistance = 0);
    }

    [DataContract]
    public class CurveOnBrep : CurveOn<Brep>, IEquatable<CurveOnBrep> {
        #region Fields
        private int _index;
        #endregion
        #region Constructor(s)
        /// <summary>
        /// The brep's closest-point query reports which component was hit: an edge hit is used
        /// directly, a vertex or trim hit raises an alert, and a face or loop hit is narrowed to
        /// the nearest edge around that face.
        /// </summary>
        public CurveOnBrep(Brep parent, Point3d point, Guid? parentIdentity = null) : base(parent, parentIdentity) {
            // The 0.0 maximum distance leaves the search unbounded; only the hit point and
            // component index are used.
            parent.ClosestPoint(point, out var result, out var i, out _, out _, 0.0, out _);
            BrepEdge edge = null;
            switch (i.ComponentIndexType) {
                // A vertex hit does not identify a single edge, so an alert is raised.
                case ComponentIndexType.BrepVertex:
                    throw new ArgumentInvalidAlert("Curve on brep creation failed.", "component type");
                case ComponentIndexType.BrepTrim:
                    throw new ArgumentInvalidAlert("Curve on brep creation failed.", "component type");
                case ComponentIndexType.BrepEdge:
                    edge = parent.Edges[i.Index];
                    break;
                case ComponentIndexType.BrepFace:
                case ComponentIndexType.BrepLoop:
                    // A loop hit is mapped to its face, so both cases search the same edge set.
                    var f = i.ComponentIndexType == ComponentIndexType.BrepFace
                        ? parent.Faces[i.Index]
                        : parent.Loops[i.Index].Face;
                    var closestDistance = double.MaxValue;
                    // Edges are measured from the projected hit, not the pick point: with the hit
                    // 2 units from one edge and 5 from another, the first wins. Ties keep the
                    // earlier edge, and a distance of almost zero ends the loop.
                    foreach (var index in f.AdjacentEdges()) {
                        var candidate = parent.Edges[index];
                        candidate.ClosestPoint(result, out var uu);
                        var edgePoint = candidate.PointAt(uu);
                        var distance = result.DistanceTo(edgePoint);
                        if (distance >= closestDistance) continue;
                        closestDistance = distance;
                        edge = candidate;
                        if (Precision.AlmostEqual(closestDistance, 0d)) break;
                    }
                    break;
            }
            Index = edge.EdgeIndex;
        }
        /// <summary>
        /// Negative indices raise an alert before Index is set.
        /// </summary>
        public CurveOnBrep(Brep parent, int edgeIndex, Guid? parentIdentity = null) : base(parent, parentIdentity) {
            if (edgeIndex < 0) throw new ArgumentInvalidAlert("Curve on brep creation failed.", nameof(edgeIndex));
            Index = edgeIndex;
        }
        /// <summary>
        /// Used for deserialization: no parent geometry is given, so the serialized index is stored
        /// as is.
        /// </summary>
        [JsonConstructor]
        protected CurveOnBrep(int edgeIndex, Guid? parentIdentity) : base(parentIdentity) {
            Index = edgeIndex;
        }
        #endregion
        #region Methods

        /// <summary>
        /// With Index 3 and no parent identity this gives "[Curve] Edge #3 from BRep"; an identity
        /// is appended after a space.
        /// </summary>
        public override string ToString() {
            var id = ParentIdentity.HasValue ? $" {ParentIdentity.Value}" : "";
            return $"[Curve] Edge #{Index} from BRep{id}";
        }

        /// <summary>
        /// Reads the parent's current edge at Index each time and converts it to a NURBS curve.
        /// </summary>
        protected override Curve GetValue() {
            return Parent.Edges[Index].ToNurbsCurve();
        }

        public override PointOn<Brep> ClosestPoint(Point3d point, out double distance, double maxDistance = 0) {
            var result = new PointOnBrep(Parent, point, ParentIdentity, true);
            distance = point.DistanceTo(result.Value.Location);
            // A maxDistance of 0 always returns the point; otherwise only a distance strictly
            // below it does, so 3 against a limit of 3 gives null.
            return maxDistance.Equals(0) || distance < maxDistance ? result : null;
        }

        public override bool Equals(ISelectable other) => Equals(other as CurveOnBrep);

        /// <summary>
        /// The parent check and Index must both match; for a null argument other?.Index is null,
        /// which never equals an int.
        /// </summary>
        public bool Equals(CurveOnBrep other) {
            return SharesParentWith(other) && Equals(Index, other?.Index);
        }
        #endregion
        #region Properties
        /// <summary>
        /// Each assignment stores the new index and then calls ResetValue.
        /// </summary>
        [DataMember]
        public int Index {
            get => _index;
            set {
                _index = value;
                ResetValue();
            }
        }
        #endregion
    }

    [DataContract]
    public class CurveOnMesh : CurveOn<Mesh>, IEquatable<CurveOnMesh> {
        #region Fields
        private int _index;
        #endregion
        #region Constructor(s)
        /// <summary>
        /// Uses the mesh's closest point with no distance limit; an edge hit gives Index directly,
        /// and a face hit is resolved to the nearest topology edge of that face.
        /// </summary>
        public CurveOnMesh(Mesh parent, Point3d point, Guid? parentIdentity = null) : base(parent, parentIdentity) {
            var meshPoint = parent.ClosestMeshPoint(point, 0);

            if (meshPoint.EdgeIndex > -1) {
                Index = meshPoint.EdgeIndex;

                return;
            }

            // Each face edge is turned into a NURBS line to measure its distance to the hit; for a
            // triangle whose edges lie 1, 2 and 4 units away, the edge at 1 is chosen, and a
            // near-zero distance stops the loop.
            if (meshPoint.FaceIndex > -1) {
                var closestDistance = double.MaxValue;
                var edgesForFace = parent.TopologyEdges.GetEdgesForFace(meshPoint.FaceIndex);
                for (var i = 0; i < edgesForFace.Length; i++) {
                    var edgeIndex = edgesForFace[i];
                    var line = parent.TopologyEdges.EdgeLine(edgeIndex);
                    var nurbsCurve = line.ToNurbsCurve();
                    nurbsCurve.ClosestPoint(meshPoint.Point, out var uu);
                    var edgePoint = nurbsCurve.PointAt(uu);
                    var distance = meshPoint.Point.DistanceTo(edgePoint);
                    if (distance >= closestDistance) continue;
                    closestDistance = distance;
                    Index = edgeIndex;
                    if (Precision.AlmostEqual(closestDistance, 0d)) break;
                }

                return;
            }
        }
        public CurveOnMesh(Mesh parent, int edgeIndex, Guid? parentIdentity = null) : base(parent, parentIdentity) {
            if (edgeIndex < 0) throw new ArgumentInvalidAlert("Curve on mesh creation failed.", nameof(edgeIndex));
            Index = edgeIndex;
        }
        [JsonConstructor]
        protected CurveOnMesh(int edgeIndex, Guid? parentIdentity) : base(parentIdentity) {
            Index = edgeIndex;
        }

        #endregion
        #region Methods
        public override string ToString() {
            var id = ParentIdentity.HasValue ? $" {ParentIdentity.Value}" : "";
            return $"[Curve] Edge #{Index} from Mesh{id}";
        }

        /// <summary>
        /// Takes the straight line of the topology edge at Index and returns it as a NURBS curve.
        /// </summary>
        protected override Curve GetValue() {
            var line = Parent.TopologyEdges.EdgeLine(Index);
            return line.ToNurbsCurve();
        }
        /// <summary>
        /// Same rule as the brep version: 0 disables the limit, and the point comes from a
        /// PointOnMesh built on the same parent.
        /// </summary>
        public override PointOn<Mesh> ClosestPoint(Point3d point, out double distance, double maxDistance = 0) {
            var result = new PointOnMesh(Parent, point, ParentIdentity, true);
            distance = point.DistanceTo(result.Value.Location);
            return maxDistance.Equals(0) || distance < maxDistance ? result : null;
        }

        public override bool Equals(ISelectable other) => Equals(other as CurveOnMesh);

        public bool Equals(CurveOnMesh other) {
            return SharesParentWith(other) && Equals(Index, other?.Index);
        }
        #endregion
        #region Properties
        [DataMember]
        public int Index {
            get => _index;
            set {
                _index = value;
                ResetValue();
            }
        }
        #endregion
    }
}
