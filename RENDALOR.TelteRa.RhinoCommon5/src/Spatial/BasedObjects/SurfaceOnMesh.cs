/*
 * Refers to one mesh face by index and builds a surface for it from the face's edges. A point in
 * space is mapped to a face through the mesh's closest MeshPoint, while the other constructors
 * take the index directly. All constructors assign through the Index setter.
 */
using System;
using System.Runtime.Serialization;

using Newtonsoft.Json;

using Rhino;
using Rhino.Geometry;

using RENDALOR.Alerts;

using static Rhino.Geometry.Intersect.Intersection;
using static System.Linq.Enumerable;


namespace RENDALOR.TelteRa.RhinoCommon5.Spatial.BasedObjects
{
    [DataContract]
    public class SurfaceOnMesh : SurfaceOn<Mesh>, IEquatable<SurfaceOnMesh>
    {
        private int _index;

        public SurfaceOnMesh(Mesh parent, Point3d point,
            Guid? parentIdentity = null) : base(parent, parentIdentity)
        {
            // A maximum distance of 0 puts no limit on the search.
            MeshPoint meshPoint = parent.ClosestMeshPoint(point, 0);
            // The face of the closest point is used when it is known; otherwise the first face
            // attached to the edge the point lies on is used. If neither index is set, Index stays
            // 0.
            if (meshPoint.FaceIndex > -1) Index = meshPoint.FaceIndex;
            else if (meshPoint.EdgeIndex > -1)
                Index = parent.TopologyEdges.GetConnectedFaces(meshPoint.EdgeIndex)[0];
        }

        public SurfaceOnMesh(Mesh parent, int faceIndex,
            Guid? parentIdentity = null) : base(parent, parentIdentity)
        {
            if (faceIndex < 0) throw
                new ArgumentInvalidAlert("Surface on mesh creation failed.",
                    nameof(faceIndex));
            Index = faceIndex;
        }

        [JsonConstructor]
        protected SurfaceOnMesh(int index, Guid? parentIdentity) : base(parentIdentity)
        {
            Index = index;
        }

        [DataMember]
        public int Index
        {
            get => _index;
            set
            {
                _index = value;
                ResetValue();
            }
        }

        public override string ToString()
        {
            string parent = ParentIdentity.HasValue ? $" {ParentIdentity.Value}" : "";
            return $"[Surface] Face #{Index} from Mesh{parent}";
        }

        protected override Surface GetValue()
        {
            // Each call makes a new Brep from the face's edge lines, converted to NURBS curves so
            // CreateEdgeSurface can take them, and returns that Brep's first surface.
            return Brep.CreateEdgeSurface
            (
              Parent.TopologyEdges.GetEdgesForFace(Index).Select(i =>

                Parent.TopologyEdges.EdgeLine(i).ToNurbsCurve()
              )
            ).Surfaces[0];
        }

        public override bool Equals(RENDALOR.UI.Interactivity.Selections.ISelectable other)
        {
            return Equals(other as SurfaceOnMesh);
        }

        public bool Equals(SurfaceOnMesh other)
        {
            // A null other lifts Index to a null int?, which compares unequal.
            return SharesParentWith(other) ?
                Index.Equals(other?.Index) : false;
        }
    }
}
