using System;
using System.Collections.Generic;
using System.Linq;

namespace RENDALOR.Spatial.MeshAnalysis.ConvexHull
{
    /// <summary>
    /// Convex hull of a point set, built incrementally: starting from a tetrahedron, each point outside the current
    /// hull replaces the faces it sees by a cone of faces from the horizon to the point.
    /// </summary>
    public class ConvexHullAlgorithm
    {
        private readonly Vector3D[] _points;
        private readonly double _tolerance;

        /// <summary>
        /// A negative <paramref name="tolerance"/> is derived from the extent of the points.
        /// </summary>
        public ConvexHullAlgorithm(IEnumerable<Vector3D> points, double tolerance = -1d)
        {
            _points = points.ToArray();

            if (tolerance < 0)
            {
                var extent = _points.Length == 0
                    ? 0
                    : _points.Max(p => Math.Max(Math.Abs(p.X), Math.Max(Math.Abs(p.Y), Math.Abs(p.Z))));
                tolerance = 3 * double.Epsilon + extent * 1e-10 * 3;
            }

            _tolerance = tolerance;
        }

        private sealed class Face
        {
            public int A, B, C;
            public Vector3D Normal;
            public double Offset;
        }

        private Face CreateFace(int a, int b, int c)
        {
            var normal = Vector3D.CrossProduct(_points[b] - _points[a], _points[c] - _points[a]).Normalize();
            return new Face { A = a, B = b, C = c, Normal = normal, Offset = Vector3D.DotProduct(normal, _points[a]) };
        }

        private double Distance(Face face, int point) => Vector3D.DotProduct(face.Normal, _points[point]) - face.Offset;

        /// <summary>
        /// The hull as a mesh with outward facing triangles. Throws when the points do not span a volume.
        /// </summary>
        public Mesh GetConvexHull()
        {
            var n = _points.Length;

            if (n < 4) throw new InvalidOperationException("A convex hull needs at least four points.");

            // Initial tetrahedron: two extreme points, the point farthest from their line, the point farthest from
            // their plane.
            int i0 = 0, i1 = 0;
            for (var i = 1; i < n; i++)
            {
                if (_points[i].X < _points[i0].X) i0 = i;
                if (_points[i].X > _points[i1].X) i1 = i;
            }

            if (i0 == i1) i1 = Enumerable.Range(0, n).OrderByDescending(i => _points[i].SquaredDistanceTo(_points[i0]).Value).First();

            var axis = _points[i1] - _points[i0];
            var i2 = Enumerable.Range(0, n).OrderByDescending(i => Vector3D.CrossProduct(_points[i] - _points[i0], axis).SquaredNorm).First();
            var planeNormal = Vector3D.CrossProduct(axis, _points[i2] - _points[i0]);
            var i3 = Enumerable.Range(0, n).OrderByDescending(i => Math.Abs(Vector3D.DotProduct(_points[i] - _points[i0], planeNormal))).First();

            if (Math.Abs(Vector3D.DotProduct(_points[i3] - _points[i0], planeNormal.Normalize())) <= _tolerance)
                throw new InvalidOperationException("The points are coplanar; they have no convex hull volume.");

            var faces = new List<Face>();
            var initial = new[] { i0, i1, i2, i3 };
            var centroid = (_points[i0] + _points[i1] + _points[i2] + _points[i3]) / 4;

            foreach (var (a, b, c) in new[] { (i0, i1, i2), (i0, i1, i3), (i0, i2, i3), (i1, i2, i3) })
            {
                var face = CreateFace(a, b, c);
                // Orient every face away from the inside of the tetrahedron.
                if (Vector3D.DotProduct(face.Normal, centroid) - face.Offset > 0) face = CreateFace(a, c, b);
                faces.Add(face);
            }

            for (var p = 0; p < n; p++)
            {
                if (initial.Contains(p)) continue;

                var visible = faces.Where(face => Distance(face, p) > _tolerance).ToList();
                if (visible.Count == 0) continue;

                // Horizon: directed edges of visible faces whose reverse edge is not on a visible face.
                var edges = new HashSet<(int, int)>();
                foreach (var face in visible)
                {
                    edges.Add((face.A, face.B));
                    edges.Add((face.B, face.C));
                    edges.Add((face.C, face.A));
                }

                foreach (var face in visible) faces.Remove(face);

                foreach (var (a, b) in edges)
                    if (!edges.Contains((b, a)))
                        faces.Add(CreateFace(a, b, p));
            }

            // Keep only the points used by the hull, renumbered.
            var map = new Dictionary<int, int>();
            var vertices = new List<Vector3D>();
            int Index(int point)
            {
                if (!map.TryGetValue(point, out var index))
                {
                    index = vertices.Count;
                    map[point] = index;
                    vertices.Add(_points[point]);
                }

                return index;
            }

            var meshFaces = faces.Select(face => new MeshFace(Index(face.A), Index(face.B), Index(face.C))).ToArray();

            return new Mesh(vertices.ToArray(), meshFaces);
        }
    }
}
