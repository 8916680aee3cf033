// Stand-in for RhinoCommon (the Rhino host program's SDK), not the real one: surfaces and boundary representations.
// A brep keeps its faces as surfaces and a tessellation that closest-point queries run on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Rhino.DocObjects;
using Rhino.Geometry.Collections;

namespace Rhino.Geometry
{
    public enum BrepSolidOrientation { None = 0, Outward = 1, Inward = -1, Unknown = 2 }

    [Serializable]
    public abstract class Surface : GeometryBase
    {
        public override ObjectType ObjectType => ObjectType.Surface;
        public abstract Interval Domain(int direction);
        public abstract Point3d PointAt(double u, double v);

        public virtual Vector3d NormalAt(double u, double v)
        {
            FrameAt(u, v, out var frame);
            return frame.ZAxis;
        }

        public virtual bool FrameAt(double u, double v, out Plane frame)
        {
            var hu = Math.Max(Math.Abs(Domain(0).Length), 1e-9) * 1e-6;
            var hv = Math.Max(Math.Abs(Domain(1).Length), 1e-9) * 1e-6;
            var du = PointAt(Math.Min(Domain(0).Max, u + hu), v) - PointAt(Math.Max(Domain(0).Min, u - hu), v);
            var dv = PointAt(u, Math.Min(Domain(1).Max, v + hv)) - PointAt(u, Math.Max(Domain(1).Min, v - hv));
            frame = new Plane(PointAt(u, v), du, dv);
            return frame.IsValid;
        }

        public virtual bool ClosestPoint(Point3d testPoint, out double u, out double v)
        {
            // Grid sampling followed by local refinement.
            const int n = 32;
            double bestU = Domain(0).Mid, bestV = Domain(1).Mid, best = double.MaxValue;
            for (int i = 0; i <= n; i++)
                for (int j = 0; j <= n; j++)
                {
                    double su = Domain(0).ParameterAt(i / (double)n), sv = Domain(1).ParameterAt(j / (double)n);
                    var d = PointAt(su, sv).DistanceToSquared(testPoint);
                    if (d < best) { best = d; bestU = su; bestV = sv; }
                }
            double stepU = Domain(0).Length / n, stepV = Domain(1).Length / n;
            for (int k = 0; k < 60; k++)
            {
                bool moved = false;
                foreach (var (du, dv) in new[] { (stepU, 0.0), (-stepU, 0.0), (0.0, stepV), (0.0, -stepV) })
                {
                    double su = Math.Max(Domain(0).Min, Math.Min(Domain(0).Max, bestU + du)), sv = Math.Max(Domain(1).Min, Math.Min(Domain(1).Max, bestV + dv));
                    var d = PointAt(su, sv).DistanceToSquared(testPoint);
                    if (d < best) { best = d; bestU = su; bestV = sv; moved = true; }
                }
                if (!moved) { stepU /= 2; stepV /= 2; }
            }
            u = bestU;
            v = bestV;
            return true;
        }

        public virtual bool TryGetPlane(out Plane plane) { plane = Plane.Unset; return false; }
        public Brep ToBrep() => Brep.CreateFromSurface(this);

        public override BoundingBox GetBoundingBox(bool accurate)
        {
            const int n = 16;
            var points = new List<Point3d>();
            for (int i = 0; i <= n; i++) for (int j = 0; j <= n; j++) points.Add(PointAt(Domain(0).ParameterAt(i / (double)n), Domain(1).ParameterAt(j / (double)n)));
            return new BoundingBox(points);
        }

        internal Mesh Tessellate(int n)
        {
            var mesh = new Mesh();
            for (int j = 0; j <= n; j++) for (int i = 0; i <= n; i++) mesh.Vertices.Add(PointAt(Domain(0).ParameterAt(i / (double)n), Domain(1).ParameterAt(j / (double)n)));
            for (int j = 0; j < n; j++) for (int i = 0; i < n; i++) { int a = j * (n + 1) + i; mesh.Faces.AddFace(a, a + 1, a + n + 2, a + n + 1); }
            mesh.Normals.ComputeNormals();
            return mesh;
        }
    }

    [Serializable]
    public class PlaneSurface : Surface
    {
        Plane _plane;
        Interval _x, _y;

        public PlaneSurface(Plane plane, Interval xExtents, Interval yExtents) { _plane = plane; _x = xExtents; _y = yExtents; }

        public override Interval Domain(int direction) => direction == 0 ? _x : _y;
        public override Point3d PointAt(double u, double v) => _plane.PointAt(u, v);
        public override Vector3d NormalAt(double u, double v) => _plane.ZAxis;
        public override bool FrameAt(double u, double v, out Plane frame) { frame = _plane; frame.Origin = PointAt(u, v); return true; }
        public override bool TryGetPlane(out Plane plane) { plane = _plane; return true; }
        public override bool ClosestPoint(Point3d testPoint, out double u, out double v)
        {
            _plane.ClosestParameter(testPoint, out u, out v);
            u = Math.Max(_x.Min, Math.Min(_x.Max, u));
            v = Math.Max(_y.Min, Math.Min(_y.Max, v));
            return true;
        }
        public override bool Transform(Transform xform)
        {
            // Scaling is carried by the extents, measured from the moved origin along the moved axes.
            var o = xform * _plane.Origin;
            var ux = (xform * (_plane.Origin + _plane.XAxis) - o).Length;
            var uy = (xform * (_plane.Origin + _plane.YAxis) - o).Length;
            _plane.Transform(xform);
            _x = _x * ux;
            _y = _y * uy;
            return true;
        }
        public override GeometryBase Duplicate() => new PlaneSurface(_plane, _x, _y);
    }

    /// <summary>A surface swept between two edges (a ruled surface), or made of four edges (a Coons patch).</summary>
    [Serializable]
    class EdgeSurface : Surface
    {
        readonly Curve[] _edges;
        public EdgeSurface(IEnumerable<Curve> edges) { _edges = edges.Select(c => c.DuplicateCurve()).ToArray(); }

        public override Interval Domain(int direction) => new Interval(0, 1);

        Point3d On(int i, double s) => _edges[i].PointAt(_edges[i].Domain.ParameterAt(s));

        public override Point3d PointAt(double u, double v)
        {
            if (_edges.Length == 2)
                return On(0, u) + (On(1, u) - On(0, u)) * v;
            if (_edges.Length == 3)
                return On(0, u) + (On(2, 1 - u) - On(0, u)) * v;
            // Bilinear Coons patch with edges 0 (v=0), 1 (u=1), 2 (v=1, reversed) and 3 (u=0, reversed).
            var c0 = (Vector3d)On(0, u); var c1 = (Vector3d)On(2, 1 - u); var d0 = (Vector3d)On(3, 1 - v); var d1 = (Vector3d)On(1, v);
            var p00 = (Vector3d)On(0, 0); var p10 = (Vector3d)On(0, 1); var p01 = (Vector3d)On(2, 1); var p11 = (Vector3d)On(2, 0);
            var result = c0 * (1 - v) + c1 * v + d0 * (1 - u) + d1 * u - (p00 * (1 - u) * (1 - v) + p10 * u * (1 - v) + p01 * (1 - u) * v + p11 * u * v);
            return (Point3d)result;
        }

        public override bool Transform(Transform xform) => _edges.All(e => e.Transform(xform));
        public override GeometryBase Duplicate() => new EdgeSurface(_edges);
    }

    [Serializable]
    public class BrepFace : Surface
    {
        internal Surface Surface;
        internal BrepFace(Brep brep, Surface surface, int index) { Brep = brep; Surface = surface; FaceIndex = index; }

        public Brep Brep { get; internal set; }
        public int FaceIndex { get; }
        public bool OrientationIsReversed { get; set; }
        public override Interval Domain(int direction) => Surface.Domain(direction);
        public override Point3d PointAt(double u, double v) => Surface.PointAt(u, v);
        public override Vector3d NormalAt(double u, double v) => OrientationIsReversed ? -Surface.NormalAt(u, v) : Surface.NormalAt(u, v);
        public override bool FrameAt(double u, double v, out Plane frame)
        {
            var ok = Surface.FrameAt(u, v, out frame);
            if (OrientationIsReversed) frame.Flip();
            return ok;
        }
        public override bool ClosestPoint(Point3d testPoint, out double u, out double v) => Surface.ClosestPoint(testPoint, out u, out v);
        public override bool TryGetPlane(out Plane plane) => Surface.TryGetPlane(out plane);
        public override bool Transform(Transform xform) => Surface.Transform(xform);
        public override GeometryBase Duplicate() => new BrepFace(null, (Surface)Surface.Duplicate(), FaceIndex) { OrientationIsReversed = OrientationIsReversed };
        public Brep DuplicateFace(bool duplicateMeshes) => Brep.CreateFromSurface((Surface)Surface.Duplicate());
        public Surface DuplicateSurface() => (Surface)Surface.Duplicate();
        public ComponentIndex ComponentIndex => new ComponentIndex(ComponentIndexType.BrepFace, FaceIndex);
        public Mesh GetMesh(MeshType meshType) => Tessellate(8);
        public BrepLoop OuterLoop => Brep?.Loops.FirstOrDefault(l => l.Face == this);
        public IEnumerable<BrepLoop> Loops => Brep?.Loops.Where(l => l.Face == this) ?? Enumerable.Empty<BrepLoop>();
        public int[] AdjacentEdges() => OuterLoop?.Trims.Where(t => t.Edge != null).Select(t => t.Edge.EdgeIndex).ToArray() ?? new int[0];
    }

    [Serializable]
    public class BrepVertex : Point
    {
        internal BrepVertex(Brep brep, Point3d location, int index) : base(location) { Brep = brep; VertexIndex = index; }
        public Brep Brep { get; }
        public int VertexIndex { get; }
        public ComponentIndex ComponentIndex => new ComponentIndex(ComponentIndexType.BrepVertex, VertexIndex);
    }

    public enum BrepLoopType { Unknown = 0, Outer = 1, Inner = 2, Slit = 3, CurveOnSurface = 4, PointOnSurface = 5 }

    [Serializable]
    public class BrepTrim
    {
        internal BrepTrim(BrepLoop loop, BrepEdge edge, int index) { Loop = loop; Edge = edge; TrimIndex = index; }
        public BrepLoop Loop { get; }
        public BrepEdge Edge { get; }
        public int TrimIndex { get; }
        public BrepFace Face => Loop.Face;
    }

    [Serializable]
    public class BrepLoop : GeometryBase
    {
        internal BrepLoop(Brep brep, BrepFace face, int index) { Brep = brep; Face = face; LoopIndex = index; }
        public Brep Brep { get; }
        public BrepFace Face { get; }
        public int LoopIndex { get; }
        public BrepTrimList Trims { get; } = new BrepTrimList();
        public ComponentIndex ComponentIndex => new ComponentIndex(ComponentIndexType.BrepLoop, LoopIndex);
        public Curve To3dCurve()
        {
            var joined = Curve.JoinCurves(Trims.Where(t => t.Edge != null).Select(t => t.Edge.DuplicateCurve()));
            return joined.Length > 0 ? joined[0] : null;
        }
        public override ObjectType ObjectType => ObjectType.BrepLoop;
        public override bool Transform(Transform xform) => false;
        public override BoundingBox GetBoundingBox(bool accurate) => To3dCurve()?.GetBoundingBox(accurate) ?? BoundingBox.Empty;
        public override GeometryBase Duplicate() => To3dCurve();
    }

    public enum MeshType { Default = 0, Render = 1, Analysis = 2, Preview = 3, Any = 4 }

    [Serializable]
    public class BrepEdge : Curve
    {
        internal Curve Curve;
        internal BrepEdge(Brep brep, Curve curve, int index, BrepVertex start, BrepVertex end) { Brep = brep; Curve = curve; EdgeIndex = index; Domain = curve.Domain; StartVertex = start; EndVertex = end; }

        public BrepVertex StartVertex { get; }
        public BrepVertex EndVertex { get; }

        public Brep Brep { get; }
        public int EdgeIndex { get; }
        public int[] AdjacentFaces() => Brep?.EdgeFaces(EdgeIndex) ?? new int[0];
        public ComponentIndex ComponentIndex => new ComponentIndex(ComponentIndexType.BrepEdge, EdgeIndex);
        public override Point3d PointAt(double t) => Curve.PointAt(t);
        public override Vector3d TangentAt(double t) => Curve.TangentAt(t);
        public override bool TryGetPolyline(out Polyline polyline) => Curve.TryGetPolyline(out polyline);
        public override bool Transform(Transform xform) => Curve.Transform(xform);
        public override GeometryBase Duplicate() => Curve.DuplicateCurve();
        public override Curve DuplicateCurve() => Curve.DuplicateCurve();
    }
}

namespace Rhino.Geometry.Collections
{
    [Serializable]
    public class BrepTrimList : IEnumerable<BrepTrim>
    {
        internal readonly List<BrepTrim> Items = new List<BrepTrim>();
        public int Count => Items.Count;
        public BrepTrim this[int index] => Items[index];
        public IEnumerator<BrepTrim> GetEnumerator() => Items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    [Serializable]
    public class BrepLoopList : IEnumerable<BrepLoop>
    {
        internal readonly List<BrepLoop> Items = new List<BrepLoop>();
        public int Count => Items.Count;
        public BrepLoop this[int index] => Items[index];
        public IEnumerator<BrepLoop> GetEnumerator() => Items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    [Serializable]
    public class BrepVertexList : IEnumerable<BrepVertex>
    {
        internal readonly List<BrepVertex> Items = new List<BrepVertex>();
        public int Count => Items.Count;
        public BrepVertex this[int index] => Items[index];
        public IEnumerator<BrepVertex> GetEnumerator() => Items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    [Serializable]
    public class BrepSurfaceList : IEnumerable<Surface>
    {
        readonly Brep _brep;
        internal BrepSurfaceList(Brep brep) { _brep = brep; }
        public int Count => _brep.Faces.Count;
        public Surface this[int index] => _brep.Faces[index].DuplicateSurface();
        public IEnumerator<Surface> GetEnumerator() => _brep.Faces.Select(f => f.DuplicateSurface()).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    [Serializable]
    public class BrepFaceList : IEnumerable<BrepFace>
    {
        internal readonly List<BrepFace> Items = new List<BrepFace>();
        public int Count => Items.Count;
        public BrepFace this[int index] => Items[index];
        public void Flip(bool onlyReversedFaces) { foreach (var f in Items) if (!onlyReversedFaces || f.OrientationIsReversed) f.OrientationIsReversed = !f.OrientationIsReversed; }
        public IEnumerator<BrepFace> GetEnumerator() => Items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    [Serializable]
    public class BrepEdgeList : IEnumerable<BrepEdge>
    {
        internal readonly List<BrepEdge> Items = new List<BrepEdge>();
        public int Count => Items.Count;
        public BrepEdge this[int index] => Items[index];
        public IEnumerator<BrepEdge> GetEnumerator() => Items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}

namespace Rhino.Geometry
{
    [Serializable]
    public class Brep : GeometryBase
    {
        const int FaceTessellation = 8;

        public Brep() { }

        public BrepFaceList Faces { get; } = new BrepFaceList();
        public BrepEdgeList Edges { get; } = new BrepEdgeList();
        public BrepVertexList Vertices { get; } = new BrepVertexList();
        public BrepLoopList Loops { get; } = new BrepLoopList();
        public BrepSurfaceList Surfaces => new BrepSurfaceList(this);
        public override ObjectType ObjectType => ObjectType.Brep;
        public override bool IsValid => Faces.Count > 0;
        public bool IsSolid { get; internal set; }
        public bool IsSurface => Faces.Count == 1;
        public BrepSolidOrientation SolidOrientation
        {
            get
            {
                if (!IsSolid) return BrepSolidOrientation.None;
                // A closed brep points outward when its signed volume is positive.
                double volume = 0;
                foreach (var t in Tessellation.Triangles()) volume += (Vector3d)t.a * Vector3d.CrossProduct((Vector3d)t.b, (Vector3d)t.c);
                return volume >= 0 ? BrepSolidOrientation.Outward : BrepSolidOrientation.Inward;
            }
        }

        /// <summary>The faces' triangles, in the faces' orientation.</summary>
        internal Mesh Tessellation
        {
            get
            {
                var mesh = new Mesh();
                foreach (var f in Faces)
                {
                    var m = f.Tessellate(FaceTessellation);
                    if (f.OrientationIsReversed) m.Flip(true, true, true);
                    mesh.Append(m);
                }
                return mesh;
            }
        }

        internal int AddFace(Surface surface)
        {
            var face = new BrepFace(this, surface, Faces.Count);
            Faces.Items.Add(face);
            return face.FaceIndex;
        }

        internal int AddVertex(Point3d location)
        {
            var existing = Vertices.FirstOrDefault(v => v.Location.DistanceTo(location) <= RhinoMath.SqrtEpsilon);
            if (existing != null) return existing.VertexIndex;
            Vertices.Items.Add(new BrepVertex(this, location, Vertices.Count));
            return Vertices.Count - 1;
        }

        internal int AddEdge(Curve curve)
        {
            var start = Vertices[AddVertex(curve.PointAtStart)];
            var end = Vertices[AddVertex(curve.PointAtEnd)];
            var existing = Edges.FirstOrDefault(e => (e.StartVertex == start && e.EndVertex == end) || (e.StartVertex == end && e.EndVertex == start));
            if (existing != null) return existing.EdgeIndex;
            Edges.Items.Add(new BrepEdge(this, curve, Edges.Count, start, end));
            return Edges.Count - 1;
        }

        /// <summary>Gives the face an outer loop made of the given edge curves, adding the edges and vertices they need.</summary>
        internal void AddLoop(int faceIndex, IEnumerable<Curve> edgeCurves)
        {
            var loop = new BrepLoop(this, Faces[faceIndex], Loops.Count);
            foreach (var c in edgeCurves) loop.Trims.Items.Add(new BrepTrim(loop, Edges[AddEdge(c)], loop.Trims.Count));
            Loops.Items.Add(loop);
        }

        internal int[] EdgeFaces(int edgeIndex)
        {
            var edge = Edges[edgeIndex];
            var mid = edge.PointAt(edge.Domain.Mid);
            return Faces.Where(f => { f.ClosestPoint(mid, out var u, out var v); return f.PointAt(u, v).DistanceTo(mid) <= RhinoMath.SqrtEpsilon; }).Select(f => f.FaceIndex).ToArray();
        }

        public void Flip() => Faces.Flip(false);
        public void Standardize() { }
        public void Compact() { }

        public bool ClosestPoint(Point3d testPoint, out Point3d closestPoint, out ComponentIndex ci, out double s, out double t, double maximumDistance, out Vector3d normal)
        {
            closestPoint = Point3d.Unset; ci = ComponentIndex.Unset; s = t = RhinoMath.UnsetValue; normal = Vector3d.Unset;
            double best = double.MaxValue;
            foreach (var f in Faces)
            {
                f.ClosestPoint(testPoint, out var u, out var v);
                var p = f.PointAt(u, v);
                var d = p.DistanceTo(testPoint);
                if (d >= best) continue;
                best = d; closestPoint = p; ci = f.ComponentIndex; s = u; t = v; normal = f.NormalAt(u, v);
            }
            return best < double.MaxValue && (maximumDistance <= 0 || best <= maximumDistance);
        }

        public Point3d ClosestPoint(Point3d testPoint) => ClosestPoint(testPoint, out var p, out _, out _, out _, 0, out _) ? p : Point3d.Unset;

        public override bool Transform(Transform xform)
        {
            foreach (var f in Faces) f.Surface.Transform(xform);
            foreach (var e in Edges) e.Curve.Transform(xform);
            foreach (var v in Vertices) v.Transform(xform);
            return true;
        }

        public override BoundingBox GetBoundingBox(bool accurate)
        {
            var box = BoundingBox.Empty;
            foreach (var f in Faces) box.Union(f.GetBoundingBox(accurate));
            return box;
        }

        public Brep DuplicateBrep()
        {
            var copy = new Brep { IsSolid = IsSolid };
            foreach (var f in Faces) copy.Faces.Items.Add(new BrepFace(copy, (Surface)f.Surface.Duplicate(), f.FaceIndex) { OrientationIsReversed = f.OrientationIsReversed });
            foreach (var l in Loops) copy.AddLoop(l.Face.FaceIndex, l.Trims.Select(t => t.Edge.DuplicateCurve()));
            foreach (var e in Edges) copy.AddEdge(e.Curve.DuplicateCurve());
            return copy;
        }

        public override GeometryBase Duplicate() => DuplicateBrep();
        public Curve[] DuplicateEdgeCurves() => Edges.Select(e => e.DuplicateCurve()).ToArray();
        public Curve[] DuplicateEdgeCurves(bool nakedOnly) => DuplicateEdgeCurves();

        public double GetVolume()
        {
            double volume = 0;
            foreach (var t in Tessellation.Triangles()) volume += (Vector3d)t.a * Vector3d.CrossProduct((Vector3d)t.b, (Vector3d)t.c) / 6.0;
            return Math.Abs(volume);
        }

        public static Brep CreateFromSurface(Surface surface)
        {
            var brep = new Brep();
            var face = brep.AddFace(surface);
            var u = surface.Domain(0); var v = surface.Domain(1);
            brep.AddLoop(face, new Curve[]
            {
                new PolylineCurve(Enumerable.Range(0, 9).Select(i => surface.PointAt(u.ParameterAt(i / 8.0), v.T0))),
                new PolylineCurve(Enumerable.Range(0, 9).Select(i => surface.PointAt(u.T1, v.ParameterAt(i / 8.0)))),
                new PolylineCurve(Enumerable.Range(0, 9).Select(i => surface.PointAt(u.ParameterAt(1 - i / 8.0), v.T1))),
                new PolylineCurve(Enumerable.Range(0, 9).Select(i => surface.PointAt(u.T0, v.ParameterAt(1 - i / 8.0))))
            });
            return brep;
        }

        public static Brep CreateFromBox(BoundingBox box) => CreateFromBox(new Box(box));

        public static Brep CreateFromBox(Box box)
        {
            var brep = new Brep { IsSolid = true };
            var c = box.GetCorners();
            int[][] sides = { new[] { 0, 3, 2, 1 }, new[] { 4, 5, 6, 7 }, new[] { 0, 1, 5, 4 }, new[] { 1, 2, 6, 5 }, new[] { 2, 3, 7, 6 }, new[] { 3, 0, 4, 7 } };
            foreach (var s in sides)
            {
                var plane = new Plane(c[s[0]], c[s[1]], c[s[3]]);
                var face = brep.AddFace(new PlaneSurface(plane, new Interval(0, c[s[0]].DistanceTo(c[s[1]])), new Interval(0, c[s[0]].DistanceTo(c[s[3]]))));
                brep.AddLoop(face, Enumerable.Range(0, 4).Select(k => (Curve)new LineCurve(c[s[k]], c[s[(k + 1) % 4]])));
            }
            return brep;
        }

        public static Brep CreateFromBox(IEnumerable<Point3d> corners) => CreateFromBox(new BoundingBox(corners));

        public static Brep CreateFromSphere(Sphere sphere)
        {
            var brep = new Brep { IsSolid = true };
            brep.AddFace(new SphereSurface(sphere));
            return brep;
        }

        public static Brep CreateEdgeSurface(IEnumerable<Curve> curves)
        {
            var list = curves.ToList();
            if (list.Count < 2 || list.Count > 4) return null;
            return CreateFromSurface(new EdgeSurface(list));
        }

        public static Brep TryConvertBrep(GeometryBase geometry)
        {
            switch (geometry)
            {
                case Brep brep: return brep.DuplicateBrep();
                case Surface surface: return CreateFromSurface((Surface)surface.Duplicate());
                default: return null;
            }
        }
    }

    [Serializable]
    class SphereSurface : Surface
    {
        Sphere _sphere;
        public SphereSurface(Sphere sphere) { _sphere = sphere; }
        public override Interval Domain(int direction) => direction == 0 ? new Interval(0, 2 * Math.PI) : new Interval(-Math.PI / 2, Math.PI / 2);
        public override Point3d PointAt(double u, double v) => _sphere.EquatorialPlane.PointAt(_sphere.Radius * Math.Cos(v) * Math.Cos(u), _sphere.Radius * Math.Cos(v) * Math.Sin(u), _sphere.Radius * Math.Sin(v));
        public override Vector3d NormalAt(double u, double v) { var n = PointAt(u, v) - _sphere.Center; n.Unitize(); return n; }
        public override bool Transform(Transform xform)
        {
            var edge = xform * PointAt(0, 0);
            var p = _sphere.EquatorialPlane;
            p.Transform(xform);
            _sphere = new Sphere(p, p.Origin.DistanceTo(edge));
            return true;
        }
        public override GeometryBase Duplicate() => new SphereSurface(_sphere);
    }

    [Serializable]
    public class Extrusion : Surface
    {
        readonly Curve _profile;
        readonly Vector3d _path;

        public Extrusion(Curve profile, Vector3d path) { _profile = profile; _path = path; }

        public static Extrusion Create(Curve planarCurve, double height, bool cap)
        {
            planarCurve.TryGetPlane(out var plane);
            return new Extrusion(planarCurve.DuplicateCurve(), plane.IsValid ? plane.ZAxis * height : Vector3d.ZAxis * height);
        }

        public override ObjectType ObjectType => ObjectType.Extrusion;
        public override Interval Domain(int direction) => direction == 0 ? _profile.Domain : new Interval(0, 1);
        public override Point3d PointAt(double u, double v) => _profile.PointAt(u) + _path * v;
        public override bool Transform(Transform xform)
        {
            var origin = xform * _profile.PointAtStart;
            _profile.Transform(xform);
            return true;
        }
        public override GeometryBase Duplicate() => new Extrusion(_profile.DuplicateCurve(), _path);
        public new Brep ToBrep() => Brep.CreateFromSurface((Surface)Duplicate());
        public Brep ToBrep(bool splitKinkyFaces) => ToBrep();
    }
}

namespace Rhino.Geometry.Intersect
{
    public static class Intersection
    {
        /// <summary>Intersects a line with a plane; false when they are parallel.</summary>
        public static bool LinePlane(Line line, Plane plane, out double lineParameter)
        {
            var d = line.Direction * plane.ZAxis;
            lineParameter = RhinoMath.UnsetValue;
            if (Math.Abs(d) <= RhinoMath.ZeroTolerance) return false;
            lineParameter = ((plane.Origin - line.From) * plane.ZAxis) / d;
            return true;
        }

        public static bool LineLine(Line lineA, Line lineB, out double a, out double b)
        {
            var d1 = lineA.Direction; var d2 = lineB.Direction; var r = lineA.From - lineB.From;
            double aa = d1 * d1, e = d2 * d2, f = d2 * r, c = d1 * r, bb = d1 * d2;
            double denominator = aa * e - bb * bb;
            a = b = RhinoMath.UnsetValue;
            if (Math.Abs(denominator) <= RhinoMath.ZeroTolerance) return false;
            a = (bb * f - c * e) / denominator;
            b = (aa * f - bb * c) / denominator;
            return true;
        }

        public static bool LineLine(Line lineA, Line lineB, out double a, out double b, double tolerance, bool finiteSegments)
        {
            if (!LineLine(lineA, lineB, out a, out b)) return false;
            if (finiteSegments && (a < 0 || a > 1 || b < 0 || b > 1)) return false;
            return tolerance <= 0 || lineA.PointAt(a).DistanceTo(lineB.PointAt(b)) <= tolerance;
        }

        public static Point3d[] MeshRay(Mesh mesh, Ray3d ray, out int[] faceIds)
        {
            var hits = new List<(double t, int face)>();
            foreach (var tri in mesh.Triangles())
            {
                var e1 = tri.b - tri.a; var e2 = tri.c - tri.a;
                var p = Vector3d.CrossProduct(ray.Direction, e2);
                var det = e1 * p;
                if (Math.Abs(det) < 1e-12) continue;
                var tv = ray.Position - tri.a;
                var u = (tv * p) / det;
                if (u < 0 || u > 1) continue;
                var q = Vector3d.CrossProduct(tv, e1);
                var v = (ray.Direction * q) / det;
                if (v < 0 || u + v > 1) continue;
                var t = (e2 * q) / det;
                if (t >= 0) hits.Add((t, tri.face));
            }
            hits.Sort((x, y) => x.t.CompareTo(y.t));
            faceIds = hits.Select(h => h.face).ToArray();
            return hits.Select(h => ray.PointAt(h.t)).ToArray();
        }

        public static double MeshRay(Mesh mesh, Ray3d ray)
        {
            var points = MeshRay(mesh, ray, out _);
            if (points.Length == 0) return -1;
            var d = ray.Direction.Length;
            return d > 0 ? (points[0] - ray.Position).Length / d : -1;
        }

        
        public static Point3d[] MeshLine(Mesh mesh, Line line, out int[] faceIds)
        {
            var points = MeshRay(mesh, new Ray3d(line.From, line.Direction), out var ids);
            var keep = points.Select((p, i) => (p, i)).Where(x => (x.p - line.From).Length <= line.Length + RhinoMath.SqrtEpsilon).ToList();
            faceIds = keep.Select(x => ids[x.i]).ToArray();
            return keep.Select(x => x.p).ToArray();
        }

        /// <summary>Intersects two curves through fine polylines of them; points closer than the tolerance count as crossings.</summary>
        public static CurveIntersections CurveCurve(Curve curveA, Curve curveB, double tolerance, double overlapTolerance)
        {
            const int n = 128;
            var result = new CurveIntersections();
            double[] ta = Enumerable.Range(0, n + 1).Select(i => curveA.Domain.ParameterAt(i / (double)n)).ToArray();
            double[] tb = Enumerable.Range(0, n + 1).Select(i => curveB.Domain.ParameterAt(i / (double)n)).ToArray();
            var pa = ta.Select(curveA.PointAt).ToArray();
            var pb = tb.Select(curveB.PointAt).ToArray();
            for (int i = 0; i < n; i++)
                for (int j = 0; j < n; j++)
                {
                    var la = new Line(pa[i], pa[i + 1]);
                    var lb = new Line(pb[j], pb[j + 1]);
                    if (!LineLine(la, lb, out var a, out var b)) continue;
                    if (a < 0 || a > 1 || b < 0 || b > 1) continue;
                    var p = la.PointAt(a);
                    var q = lb.PointAt(b);
                    if (p.DistanceTo(q) > tolerance) continue;
                    if (result.Items.Any(e => e.PointA.DistanceTo(p) <= tolerance)) continue;
                    result.Items.Add(new IntersectionEvent { IsPoint = true, ParameterA = ta[i] + (ta[i + 1] - ta[i]) * a, ParameterB = tb[j] + (tb[j + 1] - tb[j]) * b, PointA = p, PointB = q });
                }
            return result;
        }
    }

    [Serializable]
    public class IntersectionEvent
    {
        public bool IsPoint { get; internal set; } = true;
        public double ParameterA { get; internal set; }
        public double ParameterB { get; internal set; }
        public Point3d PointA { get; internal set; }
        public Point3d PointB { get; internal set; }
    }

    [Serializable]
    public class CurveIntersections : IEnumerable<IntersectionEvent>
    {
        internal readonly List<IntersectionEvent> Items = new List<IntersectionEvent>();
        public int Count => Items.Count;
        public IntersectionEvent this[int index] => Items[index];
        public IEnumerator<IntersectionEvent> GetEnumerator() => Items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}

namespace Rhino.Geometry
{
    [Serializable]
    public struct Ray3d
    {
        public Ray3d(Point3d position, Vector3d direction) { Position = position; Direction = direction; }
        public Point3d Position { get; }
        public Vector3d Direction { get; }
        public Point3d PointAt(double t) => Position + Direction * t;
    }
}
