// Stand-in for RhinoCommon (the Rhino host program's SDK), not the real one: polygon meshes holding vertices, faces and
// normals, with closest-point queries, topology and primitive constructors.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Rhino.DocObjects;
using Rhino.Geometry.Collections;

namespace Rhino.Geometry
{
    [Serializable]
    public struct MeshFace : IEquatable<MeshFace>
    {
        public MeshFace(int a, int b, int c) : this(a, b, c, c) { }
        public MeshFace(int a, int b, int c, int d) { A = a; B = b; C = c; D = d; }

        public int A { get; set; }
        public int B { get; set; }
        public int C { get; set; }
        public int D { get; set; }
        public bool IsTriangle => C == D;
        public bool IsQuad => C != D;
        public bool IsValid() => A >= 0 && B >= 0 && C >= 0 && D >= 0 && A != B && B != C && C != A && (D == C || (D != A && D != B));
        public bool IsValid(int vertexCount) => IsValid() && A < vertexCount && B < vertexCount && C < vertexCount && D < vertexCount;
        public int this[int index] => index == 0 ? A : index == 1 ? B : index == 2 ? C : D;
        public static MeshFace Unset => new MeshFace(-1, -1, -1, -1);
        public MeshFace Flip() => IsTriangle ? new MeshFace(A, C, B) : new MeshFace(A, D, C, B);
        public bool Equals(MeshFace other) => A == other.A && B == other.B && C == other.C && D == other.D;
        public override bool Equals(object obj) => obj is MeshFace f && Equals(f);
        public override int GetHashCode() => A ^ (B << 8) ^ (C << 16) ^ (D << 24);
        public override string ToString() => IsTriangle ? $"T({A}, {B}, {C})" : $"Q({A}, {B}, {C}, {D})";
    }

    [Serializable]
    public class MeshPoint
    {
        public Mesh Mesh { get; internal set; }
        public int FaceIndex { get; internal set; }
        public double[] T { get; internal set; } = new double[4];
        public Point3d Point { get; internal set; }
        public int EdgeIndex { get; internal set; } = -1;
        public double EdgeParameter { get; internal set; }
        public ComponentIndex ComponentIndex => EdgeIndex >= 0 ? new ComponentIndex(ComponentIndexType.MeshTopologyEdge, EdgeIndex) : new ComponentIndex(ComponentIndexType.MeshFace, FaceIndex);
    }

    [Serializable]
    public class Mesh : GeometryBase
    {
        public Mesh()
        {
            Vertices = new MeshVertexList(this);
            Faces = new MeshFaceList(this);
            Normals = new MeshVertexNormalList(this);
            FaceNormals = new MeshFaceNormalList(this);
            VertexColors = new MeshVertexColorList();
            TopologyVertices = new MeshTopologyVertexList(this);
            TopologyEdges = new MeshTopologyEdgeList(this);
        }

        public MeshVertexList Vertices { get; }
        public MeshFaceList Faces { get; }
        public MeshVertexNormalList Normals { get; }
        public MeshFaceNormalList FaceNormals { get; }
        public MeshVertexColorList VertexColors { get; }
        public MeshTopologyVertexList TopologyVertices { get; }
        public MeshTopologyEdgeList TopologyEdges { get; }
        public override ObjectType ObjectType => ObjectType.Mesh;
        public override bool IsValid => Vertices.Count > 0 && Faces.Count > 0 && Faces.All(f => f.IsValid(Vertices.Count));
        public bool IsClosed => TopologyEdges.Count > 0 && Enumerable.Range(0, TopologyEdges.Count).All(i => TopologyEdges.GetConnectedFaces(i).Length == 2);
        public bool IsSolid => IsClosed;

        public bool Compact()
        {
            var used = new HashSet<int>(Faces.SelectMany(f => new[] { f.A, f.B, f.C, f.D }));
            if (used.Count == Vertices.Count) return true;
            var map = new int[Vertices.Count];
            var vertices = new List<Point3f>();
            var normals = new List<Vector3f>();
            for (int i = 0; i < Vertices.Count; i++)
            {
                if (!used.Contains(i)) { map[i] = -1; continue; }
                map[i] = vertices.Count;
                vertices.Add(Vertices[i]);
                if (i < Normals.Count) normals.Add(Normals[i]);
            }
            var faces = Faces.Select(f => new MeshFace(map[f.A], map[f.B], map[f.C], map[f.D])).ToList();
            Vertices.Items.Clear(); Vertices.Items.AddRange(vertices);
            Normals.Items.Clear(); Normals.Items.AddRange(normals);
            Faces.Items.Clear(); Faces.Items.AddRange(faces);
            return true;
        }

        public void Append(Mesh other)
        {
            if (other == null) return;
            var offset = Vertices.Count;
            Vertices.Items.AddRange(other.Vertices.Items);
            if (Normals.Count == offset) Normals.Items.AddRange(other.Normals.Items);
            Faces.Items.AddRange(other.Faces.Items.Select(f => new MeshFace(f.A + offset, f.B + offset, f.C + offset, f.D + offset)));
        }

        public void Append(IEnumerable<Mesh> meshes) { foreach (var m in meshes) Append(m); }

        public Mesh DuplicateMesh()
        {
            var copy = new Mesh();
            copy.Append(this);
            copy.VertexColors.Items.AddRange(VertexColors.Items);
            copy.FaceNormals.Items.AddRange(FaceNormals.Items);
            return copy;
        }

        public override GeometryBase Duplicate() => DuplicateMesh();

        public override bool Transform(Transform xform)
        {
            for (int i = 0; i < Vertices.Count; i++) Vertices.Items[i] = (Point3f)(xform * (Point3d)Vertices.Items[i]);
            if (Normals.Count > 0) Normals.ComputeNormals();
            if (FaceNormals.Count > 0) FaceNormals.ComputeFaceNormals();
            return true;
        }

        public override BoundingBox GetBoundingBox(bool accurate) => new BoundingBox(Vertices.Items.Select(v => (Point3d)v));

        public void Flip(bool vertexNormals, bool faceNormals, bool faceOrientation)
        {
            if (faceOrientation) for (int i = 0; i < Faces.Count; i++) Faces.Items[i] = Faces.Items[i].Flip();
            if (vertexNormals) for (int i = 0; i < Normals.Count; i++) Normals.Items[i] = new Vector3f(-Normals.Items[i].X, -Normals.Items[i].Y, -Normals.Items[i].Z);
            if (faceNormals) FaceNormals.ComputeFaceNormals();
        }

        internal IEnumerable<(int face, Point3d a, Point3d b, Point3d c, int ia, int ib, int ic)> Triangles()
        {
            for (int i = 0; i < Faces.Count; i++)
            {
                var f = Faces[i];
                yield return (i, Vertices[f.A], Vertices[f.B], Vertices[f.C], f.A, f.B, f.C);
                if (f.IsQuad) yield return (i, Vertices[f.A], Vertices[f.C], Vertices[f.D], f.A, f.C, f.D);
            }
        }

        public MeshPoint ClosestMeshPoint(Point3d testPoint, double maximumDistance)
        {
            MeshPoint best = null;
            double bestDistance = double.MaxValue;
            foreach (var tri in Triangles())
            {
                var p = ClosestPointOnTriangle(testPoint, tri.a, tri.b, tri.c, out var u, out var v, out var w);
                var d = p.DistanceTo(testPoint);
                if (d >= bestDistance) continue;
                bestDistance = d;
                var f = Faces[tri.face];
                var t = new double[4];
                if (tri.ic == f.D) { t[0] = u; t[2] = v; t[3] = w; }
                else { t[0] = u; t[1] = v; t[2] = w; }
                best = new MeshPoint { Mesh = this, FaceIndex = tri.face, Point = p, T = t };
            }
            if (best == null || (maximumDistance > 0 && bestDistance > maximumDistance)) return null;
            return best;
        }

        public Point3d ClosestPoint(Point3d testPoint) => ClosestMeshPoint(testPoint, 0)?.Point ?? Point3d.Unset;

        public int ClosestPoint(Point3d testPoint, out Point3d pointOnMesh, double maximumDistance)
        {
            var mp = ClosestMeshPoint(testPoint, maximumDistance);
            pointOnMesh = mp?.Point ?? Point3d.Unset;
            return mp?.FaceIndex ?? -1;
        }

        public int ClosestPoint(Point3d testPoint, out Point3d pointOnMesh, out Vector3d normalAtPoint, double maximumDistance)
        {
            var mp = ClosestMeshPoint(testPoint, maximumDistance);
            pointOnMesh = mp?.Point ?? Point3d.Unset;
            normalAtPoint = mp == null ? Vector3d.Unset : NormalAt(mp);
            return mp?.FaceIndex ?? -1;
        }

        public Point3d PointAt(MeshPoint meshPoint) => PointAt(meshPoint.FaceIndex, meshPoint.T[0], meshPoint.T[1], meshPoint.T[2], meshPoint.T[3]);

        public Point3d PointAt(int faceIndex, double t0, double t1, double t2, double t3)
        {
            var f = Faces[faceIndex];
            var p = (Vector3d)(Point3d)Vertices[f.A] * t0 + (Vector3d)(Point3d)Vertices[f.B] * t1 + (Vector3d)(Point3d)Vertices[f.C] * t2;
            if (f.IsQuad) p += (Vector3d)(Point3d)Vertices[f.D] * t3;
            return (Point3d)p;
        }

        public Vector3d NormalAt(MeshPoint meshPoint) => NormalAt(meshPoint.FaceIndex, meshPoint.T[0], meshPoint.T[1], meshPoint.T[2], meshPoint.T[3]);

        public Vector3d NormalAt(int faceIndex, double t0, double t1, double t2, double t3)
        {
            var f = Faces[faceIndex];
            if (Normals.Count != Vertices.Count) Normals.ComputeNormals();
            var n = (Vector3d)Normals[f.A] * t0 + (Vector3d)Normals[f.B] * t1 + (Vector3d)Normals[f.C] * t2;
            if (f.IsQuad) n += (Vector3d)Normals[f.D] * t3;
            n.Unitize();
            return n;
        }

        public Mesh[] SplitDisjointPieces()
        {
            // Faces sharing a vertex belong to the same piece (union-find over vertices).
            var parent = Enumerable.Range(0, Vertices.Count).ToArray();
            int Find(int x) { while (parent[x] != x) x = parent[x] = parent[parent[x]]; return x; }
            foreach (var f in Faces) { var r = Find(f.A); parent[Find(f.B)] = r; parent[Find(f.C)] = r; parent[Find(f.D)] = r; }
            var pieces = new List<Mesh>();
            foreach (var group in Faces.GroupBy(f => Find(f.A)))
            {
                var piece = new Mesh();
                var map = new Dictionary<int, int>();
                int Map(int i) { if (!map.TryGetValue(i, out var j)) { j = map[i] = piece.Vertices.Count; piece.Vertices.Items.Add(Vertices[i]); } return j; }
                foreach (var f in group) piece.Faces.Items.Add(new MeshFace(Map(f.A), Map(f.B), Map(f.C), Map(f.D)));
                piece.Normals.ComputeNormals();
                pieces.Add(piece);
            }
            return pieces.ToArray();
        }

        /// <summary>Reduces the face count. Without the host's mesh reducer the mesh is kept as it is.</summary>
        public bool Reduce(int desiredPolygonCount, bool allowDistortion, int accuracy, bool normalizeSize) => Faces.Count <= desiredPolygonCount;

        /// <summary>Joins vertices at the same place, so that faces meeting there share them.</summary>
        public void Weld(double angleToleranceRadians)
        {
            var index = new Dictionary<Point3f, int>();
            var map = new int[Vertices.Count];
            var vertices = new List<Point3f>();
            for (int i = 0; i < Vertices.Count; i++)
            {
                if (!index.TryGetValue(Vertices[i], out var j)) { j = index[Vertices[i]] = vertices.Count; vertices.Add(Vertices[i]); }
                map[i] = j;
            }
            var faces = Faces.Select(f => new MeshFace(map[f.A], map[f.B], map[f.C], map[f.D])).ToList();
            Vertices.Items.Clear(); Vertices.Items.AddRange(vertices);
            Faces.Items.Clear(); Faces.Items.AddRange(faces);
            Normals.ComputeNormals();
        }

        public double Volume()
        {
            double volume = 0;
            foreach (var t in Triangles()) volume += (Vector3d)t.a * Vector3d.CrossProduct((Vector3d)t.b, (Vector3d)t.c) / 6.0;
            return Math.Abs(volume);
        }

        static Point3d ClosestPointOnTriangle(Point3d p, Point3d a, Point3d b, Point3d c, out double u, out double v, out double w)
        {
            // Barycentric closest point (Ericson, Real-Time Collision Detection, 5.1.5).
            var ab = b - a; var ac = c - a; var ap = p - a;
            double d1 = ab * ap, d2 = ac * ap;
            if (d1 <= 0 && d2 <= 0) { u = 1; v = 0; w = 0; return a; }
            var bp = p - b; double d3 = ab * bp, d4 = ac * bp;
            if (d3 >= 0 && d4 <= d3) { u = 0; v = 1; w = 0; return b; }
            double vc = d1 * d4 - d3 * d2;
            if (vc <= 0 && d1 >= 0 && d3 <= 0) { var s = d1 / (d1 - d3); u = 1 - s; v = s; w = 0; return a + ab * s; }
            var cp = p - c; double d5 = ab * cp, d6 = ac * cp;
            if (d6 >= 0 && d5 <= d6) { u = 0; v = 0; w = 1; return c; }
            double vb = d5 * d2 - d1 * d6;
            if (vb <= 0 && d2 >= 0 && d6 <= 0) { var s = d2 / (d2 - d6); u = 1 - s; v = 0; w = s; return a + ac * s; }
            double va = d3 * d6 - d5 * d4;
            if (va <= 0 && (d4 - d3) >= 0 && (d5 - d6) >= 0) { var s = (d4 - d3) / ((d4 - d3) + (d5 - d6)); u = 0; v = 1 - s; w = s; return b + (c - b) * s; }
            double denominator = 1.0 / (va + vb + vc);
            v = vb * denominator; w = vc * denominator; u = 1 - v - w;
            return a + ab * v + ac * w;
        }

        public static Mesh CreateFromBox(BoundingBox box, int xCount, int yCount, int zCount) => CreateFromBox(new Box(box), xCount, yCount, zCount);

        public static Mesh CreateFromBox(Box box, int xCount, int yCount, int zCount)
        {
            var c = box.GetCorners();
            var mesh = new Mesh();
            // Each side gets its own four vertices so that its normals stay flat.
            int[][] sides = { new[] { 0, 3, 2, 1 }, new[] { 4, 5, 6, 7 }, new[] { 0, 1, 5, 4 }, new[] { 1, 2, 6, 5 }, new[] { 2, 3, 7, 6 }, new[] { 3, 0, 4, 7 } };
            foreach (var side in sides)
            {
                var i = mesh.Vertices.Count;
                foreach (var k in side) mesh.Vertices.Add(c[k]);
                mesh.Faces.AddFace(i, i + 1, i + 2, i + 3);
            }
            mesh.Normals.ComputeNormals();
            return mesh;
        }

        public static Mesh CreateFromBox(IEnumerable<Point3d> corners, int xCount, int yCount, int zCount) => CreateFromBox(new BoundingBox(corners), xCount, yCount, zCount);

        public static Mesh CreateFromSphere(Sphere sphere, int xCount, int yCount)
        {
            var mesh = new Mesh();
            xCount = Math.Max(3, xCount);
            yCount = Math.Max(2, yCount);
            var plane = sphere.EquatorialPlane;
            for (int j = 0; j <= yCount; j++)
            {
                var phi = -Math.PI / 2 + Math.PI * j / yCount;
                for (int i = 0; i <= xCount; i++)
                {
                    var theta = 2 * Math.PI * i / xCount;
                    mesh.Vertices.Add(plane.PointAt(sphere.Radius * Math.Cos(phi) * Math.Cos(theta), sphere.Radius * Math.Cos(phi) * Math.Sin(theta), sphere.Radius * Math.Sin(phi)));
                }
            }
            for (int j = 0; j < yCount; j++)
                for (int i = 0; i < xCount; i++)
                {
                    int a = j * (xCount + 1) + i, b = a + 1, c = a + xCount + 2, d = a + xCount + 1;
                    if (j == 0) mesh.Faces.AddFace(a, c, d);
                    else if (j == yCount - 1) mesh.Faces.AddFace(a, b, d);
                    else mesh.Faces.AddFace(a, b, c, d);
                }
            mesh.Normals.ComputeNormals();
            return mesh;
        }

        public static Mesh[] CreateFromBrep(Brep brep) => brep == null ? null : new[] { brep.Tessellation.DuplicateMesh() };
        public static Mesh[] CreateFromBrep(Brep brep, MeshingParameters meshingParameters) => CreateFromBrep(brep);
    }

    [Serializable]
    public class MeshingParameters
    {
        public static MeshingParameters Default => new MeshingParameters();
        public double MinimumEdgeLength { get; set; }
        public bool SimplePlanes { get; set; }
    }
}

namespace Rhino.Geometry.Collections
{
    [Serializable]
    public class MeshVertexList : IEnumerable<Point3f>
    {
        readonly Mesh _mesh;
        internal readonly List<Point3f> Items = new List<Point3f>();
        internal MeshVertexList(Mesh mesh) { _mesh = mesh; }

        public int Count
        {
            get => Items.Count;
            set
            {
                while (Items.Count > value) Items.RemoveAt(Items.Count - 1);
                while (Items.Count < value) Items.Add(new Point3f());
            }
        }

        public Point3f this[int index] { get => Items[index]; set => Items[index] = value; }
        public int Add(float x, float y, float z) { Items.Add(new Point3f(x, y, z)); return Items.Count - 1; }
        public int Add(double x, double y, double z) => Add(new Point3d(x, y, z));
        public int Add(Point3d vertex) { Items.Add((Point3f)vertex); return Items.Count - 1; }
        public int Add(Point3f vertex) { Items.Add(vertex); return Items.Count - 1; }
        public bool SetVertex(int index, Point3d vertex) { Items[index] = (Point3f)vertex; return true; }
        public bool SetVertex(int index, double x, double y, double z) => SetVertex(index, new Point3d(x, y, z));
        public Point3d[] ToPoint3dArray() => Items.Select(v => (Point3d)v).ToArray();
        public float[] ToFloatArray() => Items.SelectMany(v => new[] { v.X, v.Y, v.Z }).ToArray();
        public void Clear() => Items.Clear();
        public IEnumerator<Point3f> GetEnumerator() => Items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    [Serializable]
    public class MeshFaceList : IEnumerable<MeshFace>
    {
        readonly Mesh _mesh;
        internal readonly List<MeshFace> Items = new List<MeshFace>();
        internal MeshFaceList(Mesh mesh) { _mesh = mesh; }

        public int Count
        {
            get => Items.Count;
            set
            {
                while (Items.Count > value) Items.RemoveAt(Items.Count - 1);
                while (Items.Count < value) Items.Add(new MeshFace());
            }
        }

        public MeshFace this[int index] { get => Items[index]; set => Items[index] = value; }
        public int AddFace(int a, int b, int c) { Items.Add(new MeshFace(a, b, c)); return Items.Count - 1; }
        public int AddFace(int a, int b, int c, int d) { Items.Add(new MeshFace(a, b, c, d)); return Items.Count - 1; }
        public int AddFace(MeshFace face) { Items.Add(face); return Items.Count - 1; }
        public bool SetFace(int index, int a, int b, int c) { Items[index] = new MeshFace(a, b, c); return true; }
        public bool SetFace(int index, int a, int b, int c, int d) { Items[index] = new MeshFace(a, b, c, d); return true; }
        public bool SetFace(int index, MeshFace face) { Items[index] = face; return true; }

        public bool GetFaceVertices(int faceIndex, out Point3f a, out Point3f b, out Point3f c, out Point3f d)
        {
            var f = Items[faceIndex];
            a = _mesh.Vertices[f.A]; b = _mesh.Vertices[f.B]; c = _mesh.Vertices[f.C]; d = _mesh.Vertices[f.D];
            return true;
        }

        public bool ConvertQuadsToTriangles()
        {
            var result = new List<MeshFace>();
            foreach (var f in Items)
            {
                if (f.IsTriangle) { result.Add(f); continue; }
                result.Add(new MeshFace(f.A, f.B, f.C));
                result.Add(new MeshFace(f.A, f.C, f.D));
            }
            Items.Clear();
            Items.AddRange(result);
            return true;
        }

        public int CullDegenerateFaces()
        {
            var before = Items.Count;
            Items.RemoveAll(f =>
            {
                if (!f.IsValid(_mesh.Vertices.Count)) return true;
                var a = (Point3d)_mesh.Vertices[f.A]; var b = (Point3d)_mesh.Vertices[f.B]; var c = (Point3d)_mesh.Vertices[f.C];
                return Vector3d.CrossProduct(b - a, c - a).Length <= RhinoMath.ZeroTolerance;
            });
            return before - Items.Count;
        }

        public void Clear() => Items.Clear();
        public int[] GetConnectedFaces(int faceIndex)
        {
            var f = Items[faceIndex];
            var ids = new HashSet<int> { f.A, f.B, f.C, f.D };
            return Enumerable.Range(0, Items.Count).Where(i => i != faceIndex && new[] { Items[i].A, Items[i].B, Items[i].C, Items[i].D }.Any(ids.Contains)).ToArray();
        }
        public IEnumerator<MeshFace> GetEnumerator() => Items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    [Serializable]
    public class MeshVertexNormalList : IEnumerable<Vector3f>
    {
        readonly Mesh _mesh;
        internal readonly List<Vector3f> Items = new List<Vector3f>();
        internal MeshVertexNormalList(Mesh mesh) { _mesh = mesh; }

        public int Count
        {
            get => Items.Count;
            set
            {
                while (Items.Count > value) Items.RemoveAt(Items.Count - 1);
                while (Items.Count < value) Items.Add(new Vector3f());
            }
        }

        public Vector3f this[int index] { get => Items[index]; set => Items[index] = value; }
        public int Add(Vector3d normal) { Items.Add((Vector3f)normal); return Items.Count - 1; }
        public int Add(Vector3f normal) { Items.Add(normal); return Items.Count - 1; }
        public void Clear() => Items.Clear();

        public bool ComputeNormals()
        {
            // Area-weighted average of the normals of the faces around each vertex.
            var sums = new Vector3d[_mesh.Vertices.Count];
            foreach (var t in _mesh.Triangles())
            {
                var n = Vector3d.CrossProduct(t.b - t.a, t.c - t.a);
                sums[t.ia] += n; sums[t.ib] += n; sums[t.ic] += n;
            }
            Items.Clear();
            foreach (var s in sums)
            {
                var n = s;
                n.Unitize();
                Items.Add((Vector3f)n);
            }
            return true;
        }

        public IEnumerator<Vector3f> GetEnumerator() => Items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    [Serializable]
    public class MeshFaceNormalList : IEnumerable<Vector3f>
    {
        readonly Mesh _mesh;
        internal readonly List<Vector3f> Items = new List<Vector3f>();
        internal MeshFaceNormalList(Mesh mesh) { _mesh = mesh; }

        public int Count => Items.Count;
        public Vector3f this[int index] { get => Items[index]; set => Items[index] = value; }

        public bool ComputeFaceNormals()
        {
            Items.Clear();
            foreach (var f in _mesh.Faces)
            {
                var a = (Point3d)_mesh.Vertices[f.A]; var b = (Point3d)_mesh.Vertices[f.B]; var c = (Point3d)_mesh.Vertices[f.C]; var d = (Point3d)_mesh.Vertices[f.D];
                var n = f.IsQuad ? Vector3d.CrossProduct(c - a, d - b) : Vector3d.CrossProduct(b - a, c - a);
                n.Unitize();
                Items.Add((Vector3f)n);
            }
            return true;
        }

        public IEnumerator<Vector3f> GetEnumerator() => Items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    [Serializable]
    public class MeshVertexColorList : IEnumerable<System.Drawing.Color>
    {
        internal readonly List<System.Drawing.Color> Items = new List<System.Drawing.Color>();
        public int Count => Items.Count;
        public System.Drawing.Color this[int index] { get => Items[index]; set => Items[index] = value; }
        public int Add(System.Drawing.Color color) { Items.Add(color); return Items.Count - 1; }
        public void Clear() => Items.Clear();
        public IEnumerator<System.Drawing.Color> GetEnumerator() => Items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>
    /// Topology vertices: mesh vertices at the same location count as one.
    /// </summary>
    [Serializable]
    public class MeshTopologyVertexList
    {
        readonly Mesh _mesh;
        internal MeshTopologyVertexList(Mesh mesh) { _mesh = mesh; }

        int[] Map(out List<Point3f> locations)
        {
            var map = new int[_mesh.Vertices.Count];
            var index = new Dictionary<Point3f, int>();
            locations = new List<Point3f>();
            for (int i = 0; i < map.Length; i++)
            {
                var v = _mesh.Vertices[i];
                if (!index.TryGetValue(v, out var t)) { t = index[v] = locations.Count; locations.Add(v); }
                map[i] = t;
            }
            return map;
        }

        public int Count { get { Map(out var l); return l.Count; } }
        public Point3f this[int index] { get { Map(out var l); return l[index]; } }
        public int TopologyVertexIndex(int vertexIndex) => Map(out _)[vertexIndex];
        public int[] MeshVertexIndices(int topologyVertexIndex) { var map = Map(out _); return Enumerable.Range(0, map.Length).Where(i => map[i] == topologyVertexIndex).ToArray(); }
        public int[] ConnectedFaces(int topologyVertexIndex)
        {
            var vertices = new HashSet<int>(MeshVertexIndices(topologyVertexIndex));
            return Enumerable.Range(0, _mesh.Faces.Count).Where(i => { var f = _mesh.Faces[i]; return vertices.Contains(f.A) || vertices.Contains(f.B) || vertices.Contains(f.C) || vertices.Contains(f.D); }).ToArray();
        }
    }

    [Serializable]
    public class MeshTopologyEdgeList
    {
        readonly Mesh _mesh;
        internal MeshTopologyEdgeList(Mesh mesh) { _mesh = mesh; }

        internal List<(int a, int b, List<int> faces)> Edges()
        {
            var edges = new Dictionary<(int, int), (int a, int b, List<int> faces)>();
            for (int i = 0; i < _mesh.Faces.Count; i++)
            {
                var f = _mesh.Faces[i];
                var ids = (f.IsQuad ? new[] { f.A, f.B, f.C, f.D } : new[] { f.A, f.B, f.C }).Select(_mesh.TopologyVertices.TopologyVertexIndex).ToArray();
                for (int k = 0; k < ids.Length; k++)
                {
                    int a = ids[k], b = ids[(k + 1) % ids.Length];
                    var key = (Math.Min(a, b), Math.Max(a, b));
                    if (!edges.TryGetValue(key, out var edge)) edges[key] = edge = (key.Item1, key.Item2, new List<int>());
                    edge.faces.Add(i);
                }
            }
            return edges.Values.ToList();
        }

        public int Count => Edges().Count;
        public Line EdgeLine(int topologyEdgeIndex)
        {
            var e = Edges()[topologyEdgeIndex];
            return new Line(_mesh.TopologyVertices[e.a], _mesh.TopologyVertices[e.b]);
        }
        public int[] GetConnectedFaces(int topologyEdgeIndex) => Edges()[topologyEdgeIndex].faces.ToArray();
        public int[] GetEdgesForFace(int faceIndex) { var edges = Edges(); return Enumerable.Range(0, edges.Count).Where(i => edges[i].faces.Contains(faceIndex)).ToArray(); }
    }
}

namespace Rhino.Geometry
{
}
