/*
 * Locates a point on a mesh by a topology index plus parameters, and rebuilds it from the parent
 * mesh when asked. One entry is a topology vertex index. Two are a topology edge index and a
 * position along that edge's line. Five are a face index followed by the four corner weights that
 * Mesh.PointAt expects. MeshHelpers.ClosestPoint turns a point in space into such an array, and
 * equality compares the parent and the array contents.
 */
using System;
using System.Runtime.Serialization;

using Newtonsoft.Json;

using Rhino;
using Rhino.Geometry;

using RENDALOR.Alerts;
using RENDALOR.Helpers;

using static Rhino.Geometry.Intersect.Intersection;
using static RENDALOR.TelteRa.RhinoCommon5.Spatial.Helpers.MeshHelpers;


namespace RENDALOR.TelteRa.RhinoCommon5.Spatial.BasedObjects
{
    [DataContract]
    public class PointOnMesh : PointOn<Mesh>, IEquatable<PointOnMesh>
    {
        private double[] _parameters;

        protected PointOnMesh(Guid? parentIdentity) : base(parentIdentity)
        {
        }

        public PointOnMesh(Mesh parent, Point3d point, Guid? parentIdentity = null,
            bool useSnaps = true) : base(parent, parentIdentity)
        {
            // The MeshPoint output is not used; only the returned array is stored.
            _parameters = Helpers.MeshHelpers.ClosestPoint(parent, point, out MeshPoint meshPoint, useSnaps);
        }

        public PointOnMesh(Mesh parent, Guid? parentIdentity = null,
            params double[] parameters) : base(parent, parentIdentity)
        {
            // Only emptiness is checked here, so lengths three and four pass but match no case in
            // ToString or GetValue.
            if (parameters.Length < 1) throw
                new ArgumentInvalidAlert("Point on Mesh creation failed.",
                    nameof(parameters));
            _parameters = parameters;
        }

        [JsonConstructor]
        protected PointOnMesh(double[] parameters, Guid? parentIdentity) : base(parentIdentity)
        {
            _parameters = parameters;
        }

        [DataMember]
        public double[] Parameters
        {
            get => _parameters;
            set
            {
                _parameters = value;
                ResetValue();
            }
        }

        public override string ToString()
        {
            string body = default, parent = default;
            Guid? identity = ParentIdentity;
            if (identity.HasValue) parent = $" {identity.Value}";
            // Lengths other than 1, 2 and 5 leave body null, which the interpolation renders as
            // empty text.
            switch (Parameters.Length)
            {
                case 1:
                    body = $"Vertex #{Convert.ToInt32(Parameters[0])} from Mesh{parent}";
                    break;
                case 2:
                    body = $"Point @{Parameters[1]} on Edge #" +
                        $"{Convert.ToInt32(Parameters[0])} from Mesh{parent}";
                    break;
                case 5:
                    body = $"Point @[{Parameters[1]},{Parameters[2]}," +
                        $"{Parameters[3]},{Parameters[4]}] on Face #" +
                        $"{Convert.ToInt32(Parameters[0])} from Mesh{parent}";
                    break;
            }
            return $"[Point] {body}";
        }

        protected override Point GetValue()
        {
            Line line = default;
            Point value = null;
            if (Parameters.Length == 1)
            {
                // Topology vertices merge coincident mesh vertices, so this index counts those
                // shared positions, not entries of Mesh.Vertices.
                value = new Point(Parent.TopologyVertices[Convert.ToInt32(Parameters[0])]);
            }
            else if (Parameters.Length == 2)
            {
                line = Parent.TopologyEdges.EdgeLine(Convert.ToInt32(Parameters[0]));
                // Line.PointAt is normalized along the segment: 0 gives the start, 1 the end. For
                // example, an edge from (0,0,0) to (4,0,0) with 0.5 gives (2,0,0).
                value = new Point(line.PointAt(Parameters[1]));
            }
            else if (Parameters.Length == 5)
            {
                // The four weights apply to the face corners in order; a triangle face repeats its
                // third corner as the fourth.
                value = new Point(Parent.PointAt(Convert.ToInt32(Parameters[0]),
                  Parameters[1], Parameters[2], Parameters[3], Parameters[4]));
            }
            return value;
        }

        public override bool Equals(RENDALOR.UI.Interactivity.Selections.ISelectable other)
        {
            return Equals(other as PointOnMesh);
        }

        public bool Equals(PointOnMesh other)
        {
            return SharesParentWith(other) ?
                Parameters.ContentEquals<double>(other?.Parameters) : false;
        }
    }
}
