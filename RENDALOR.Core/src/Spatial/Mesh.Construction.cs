using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using RENDALOR.Units.Length;

namespace RENDALOR.Spatial
{
    public partial class Mesh
    {
        public Mesh(Vector3D[] vertices, MeshFace[] faces, Display.MeshDisplayStyle displayStyle = null) : base(vertices)
        {
            Faces = new FaceTable(faces);
            DisplayStyle = displayStyle;
        }

        [JsonConstructor]
        protected Mesh(VertexTable vertices, FaceTable faces, Display.MeshDisplayStyle displayStyle) : base(vertices)
        {
            Faces = faces;
            DisplayStyle = displayStyle;
        }

        /// <summary>
        /// A prism of <paramref name="edgeSegments"/> sides along the Z axis of <paramref name="location"/>, from its
        /// origin to <paramref name="length"/>. With <paramref name="cap"/> both ends are closed by a fan of faces
        /// around a centre vertex.
        /// </summary>
        public static Mesh CreateCylinder(MatrixFrame location, m length, m radius, int edgeSegments, bool cap, bool circumscribe)
        {
            var end = location.Translate(location, length);
            var vertices = new List<Vector3D>(edgeSegments * 2 + 2);
            vertices.AddRange(GetRingVertices(location, radius, edgeSegments, circumscribe));
            vertices.AddRange(GetRingVertices(end, radius, edgeSegments, circumscribe));

            var faces = GetRingConnectingFaces(edgeSegments, 0, edgeSegments);

            if (cap)
            {
                var bottom = vertices.Count;
                vertices.Add(location.Position);
                var top = vertices.Count;
                vertices.Add(end.Position);

                for (var i = 0; i < edgeSegments; i++)
                {
                    var next = (i + 1) % edgeSegments;
                    faces.Add(new MeshFace(bottom, next, i));
                    faces.Add(new MeshFace(top, edgeSegments + i, edgeSegments + next));
                }
            }

            return new Mesh(vertices.ToArray(), faces.ToArray());
        }
    
        /// <summary>
        /// Convex hull of <paramref name="mesh"/> (or the mesh itself without <paramref name="createInitialHull"/>)
        /// pushed out by <paramref name="offset"/>: each vertex moves along the mean normal of its faces, and the hull
        /// of the moved vertices is returned.
        /// </summary>
        public static Mesh CreateOffsetConvexHull(Mesh mesh, m offset, bool createInitialHull = true)
        {
            var hull = createInitialHull ? CreateConvexHull(mesh) : mesh;

            if (offset.Value.Equals(0d)) return createInitialHull ? hull : CreateConvexHull(hull);

            var vertices = hull.Vertices.Vertices;
            var normals = new Vector3D[vertices.Length];

            foreach (var face in hull.Faces.Faces)
            {
                var normal = hull.GetFaceTriangle(face).Normal.Normalize();
                foreach (var index in face.Indices)
                    normals[index] = normals[index] + normal;
            }

            return CreateConvexHull(vertices.Select((vertex, i) => vertex + normals[i].Normalize() * offset.Value));
        }
    }
}
