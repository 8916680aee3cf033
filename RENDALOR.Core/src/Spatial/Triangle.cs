/*
 * Models a triangle in 3D space given by three vertices and answers point, segment and triangle
 * queries against it. Derived values (normal, area, plane frame, edges, center) are computed on
 * first read and cached in fields, and the indexer setter resets those caches, so reading a
 * property can write state. The static methods turn IPosition inputs into Triangle and Line
 * objects and forward to the instance queries. Triangle intersection sorts the other triangle's
 * vertices by side of this triangle's plane and reduces each case to clipping an in-plane segment,
 * testing one point or comparing edges. Distance queries first look for an intersection, then fall
 * back to edge distances and endpoint-to-face distances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RENDALOR.Numerics;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Spatial.Curves;
using RENDALOR.Spatial.Intersections;
using RENDALOR.Units;
using Length = RENDALOR.Units.Length;

namespace RENDALOR.Spatial
{
    public partial class Triangle : ISpatialObject, ISpatialObject2D, IIntersectable<Line>, IIntersectable<Triangle>
    {
        #region Fields

        /// <summary>
        /// Vector from vertex 0 to vertex 1. Together with _secondAxisDirection it spans the
        /// triangle's plane and feeds Normal, Area and Frame, so both must be rebuilt whenever a
        /// vertex changes.
        /// </summary>
        private Vector3D _xDirection;
        private Vector3D _secondAxisDirection;
        /// <summary>
        /// Cached normal, valid only while _isNormalComputed is true. Either the Normal getter or
        /// the Frame getter can fill it, whichever runs first.
        /// </summary>
        private Vector3D _normal;
        private bool _isNormalComputed;
        /// <summary>
        /// Area uses a negative sentinel instead of a flag: the indexer writes -1 to mark it stale.
        /// </summary>
        private double _area;
        private MatrixFrame _frame;
        private bool _isFrameComputed;
        private Line[] _edges;
        private bool _isEdgesComputed;
        private Vector3D _center;
        private bool _isCenterComputed;

        private double N0dT0v0;
        private bool _isN0dT0v0Computed;
        private bool _firstDistanceCalculation;
        private double _a00;
        private double _a01;
        private double _a11;
        private double _det;
        /// <summary>
        /// Exposed through ParameterDimensions; a point on the triangle's surface is fixed by two
        /// independent parameters.
        /// </summary>
        private const int _parameterDimensions = 2;

        #endregion Fields

        #region Specs

        private const string BarycentricsSuite = "{700763C0-79E8-4542-90A2-E379B80A9D7C}";
        private const string DistanceSuite = "{2AE9C8D4-198C-4CD1-8213-E4C09C807727}";
        private const string IntersectionSuite = "{74DB445D-BD77-40C8-A629-48F9A54CAD42}";

        /// <summary>
        /// Forwards the three barycentric weights to PointAt and returns the resulting point
        /// through the out parameter.
        /// </summary>
        public static void PointAtBarycentrics(Triangle tri, double a, double b, double c,
            out IPosition pt)
        {
            pt = tri.PointAt(a, b, c);
        }

        /// <summary>
        /// Shares the name of the overload above but does the inverse: it maps a point to its
        /// barycentric coordinates.
        /// </summary>
        public static void PointAtBarycentrics(Triangle tri, Vector3D pt, out Vector3D b)
        {
            b = tri.GetBarycentricCoordinates(pt);
        }

        /// <summary>
        /// The positions are cast to Vector3D, so every input must be a Vector3D, or the casts
        /// throw. Passing false as the last argument asks the point query for the closest point and
        /// the barycentrics, and the square root turns its squared result into a plain distance.
        /// </summary>
        public static void DistanceTo(IPosition t0A, IPosition t0B, IPosition t0C, 
            IPosition p,
            out IPosition closestPoint, out IPosition barycentrics, out double distance)
        {
            Vector3D v0 = (Vector3D)t0A;
            Vector3D v1 = (Vector3D)t0B;
            Vector3D v2 = (Vector3D)t0C;
            Triangle tri0 = new Triangle(v0, v1, v2);
            Vector3D vec = (Vector3D)p;
            distance = Math.Sqrt(tri0.SquaredDistanceTo(vec, out Vector3D closest, out Vector3D bary, false));
            closestPoint = closest;
            barycentrics = bary;

        }

        /// <summary>
        /// The segment a→b is measured with strict set to true, so only the bounded segment counts.
        /// The squared distance comes back as a Length.m, and .Value unwraps it before the square
        /// root.
        /// </summary>
        public static void DistanceTo(IPosition t0A, IPosition t0B, IPosition t0C,
            IPosition a, IPosition b,
            out IPosition closestPoint, out double distance)
        {
            Vector3D v0 = (Vector3D)t0A;
            Vector3D v1 = (Vector3D)t0B;
            Vector3D v2 = (Vector3D)t0C;
            Triangle tri0 = new Triangle(v0, v1, v2);
            Line line = new Line((Vector3D)a, (Vector3D)b);
            distance = Math.Sqrt(tri0.SquaredDistanceTo(line, out Vector3D closest, out double parameter, true).Value);
            closestPoint = closest;
        }

        /// <summary>
        /// When the triangles intersect, the instance query returns zero straight away and both
        /// closest points stay Vector3D.Invalid.
        /// </summary>
        public static void DistanceTo(IPosition t0A, IPosition t0B, IPosition t0C,
            IPosition t1A, IPosition t1B, IPosition t1C,
            out IPosition closestPointOnA, out IPosition closestPointOnB,
            out double distance)
        {
            Vector3D v0 = (Vector3D)t0A;
            Vector3D v1 = (Vector3D)t0B;
            Vector3D v2 = (Vector3D)t0C;
            Triangle tri0 = new Triangle(v0, v1, v2);
            Vector3D u0 = (Vector3D)t1A;
            Vector3D u1 = (Vector3D)t1B;
            Vector3D u2 = (Vector3D)t1C;
            Triangle tri1 = new Triangle(u0, u1, u2);
            distance = Math.Sqrt(tri0.SquaredDistanceTo(tri1, out Vector3D closestOnA, out Vector3D closestOnB, true).Value);
            closestPointOnA = closestOnA;
            closestPointOnB = closestOnB;
        }

        public static void Intersect(IPosition t0A, IPosition t0B, IPosition t0C,
            IPosition a, IPosition b, [DefaultAttribute(true)]bool strict,
            out IPosition closestPoint)
        {
            // Only the first intersection is used. A second hit, such as the other endpoint also
            // lying in the triangle, is ignored.
            Intersection intersection = new Triangle((Vector3D)t0A, (Vector3D)t0B, (Vector3D)t0C)
                .Intersect(new Line((Vector3D)a, (Vector3D)b), strict).FirstOrDefault();
            if (intersection != null)
            {
                // When EventB is not an Intersection0DIn1D, the parameter falls back to 0. That
                // passes the range check below, so the result point is returned.
                double parameter = (intersection.EventB as Intersection0DIn1D)?.Parameter ?? 0;
                // A parameter outside 0..1 lies beyond the segment's ends, so no point is
                // reported.
                if (parameter < 0 || parameter > 1)
                {
                    closestPoint = Vector3D.Invalid;
                    return;
                }
                closestPoint = (Vector3D)intersection.Result;
                return;
            }
            closestPoint = Vector3D.Invalid;
        }

        public static void Intersect(IPosition t0A, IPosition t0B, IPosition t0C,
            IPosition t1A, IPosition t1B, IPosition t1C,
            out List<Line> lines, out List<IPosition> points)
        {
            // x?.Result tolerates null entries. OfType then drops nulls, and it also drops any
            // result that is neither a Line nor an IPosition.
            var intersects = new Triangle(
                (Vector3D)t0A, (Vector3D)t0B, (Vector3D)t0C).Intersect(
                    new Triangle(
                        (Vector3D)t1A, (Vector3D)t1B, (Vector3D)t1C)).Select(x => x?.Result).ToList();
            lines = intersects.OfType<Line>().ToList();
            points = intersects.OfType<IPosition>().ToList();
        }

        public static void TestIntersect(IPosition t0A, IPosition t0B, IPosition t0C,
            IPosition t1A, IPosition t1B, IPosition t1C,
            out bool intersects)
        {
            Triangle tri1 = default;
            var v0 = (Vector3D)t0A;
            var v1 = (Vector3D)t0B;
            var v2 = (Vector3D)t0C;
            var u0 = (Vector3D)t1A;
            var u1 = (Vector3D)t1B;
            var u2 = (Vector3D)t1C;
            // Only the yes/no answer of Intersects is reported. No intersection geometry is built.
            tri1 = new Triangle(u0, u1, u2);
            intersects = new Triangle(v0, v1, v2).Intersects(tri1);
        }

        #endregion Specs

        #region Properties

        public Vector3D[] Vertices { get; }
        public Vector3D this[int index]
        {
            get { return Vertices[index]; }
            // The array write comes first, so an index outside 0..2 throws before any cache is
            // touched.
            set
            {
                Vertices[index] = value;
                // The axes and every cached value follow the new vertex.
                _xDirection = Vertices[1] - Vertices[0];
                // Both axes are rebuilt from vertex 0 whichever index changed, because moving
                // vertex 0 changes both of them.
                _secondAxisDirection = Vertices[2] - Vertices[0];
                // -1 fails the Area getter's >= 0 test, which forces a recomputation on the next
                // read.
                _area = -1;
                _isNormalComputed = _isFrameComputed = _isEdgesComputed = _isCenterComputed = false;
                // Validity is rechecked over all three vertices, not only the new one.
                IsValid = Vertices.All(v => v.IsValid);
            }
        }

        /// <summary>
        /// In the code shown, only the indexer setter changes this value.
        /// </summary>
        public bool IsValid { get; private set; }
        public int ParameterDimensions => _parameterDimensions;

        public Vector3D Normal
        {
            get
            {
                if (!_isNormalComputed)
                {
                    // The cross product is not normalized, so its length is twice the area. For
                    // vertices (0,0,0), (1,0,0), (0,1,0) it is (0,0,1) with length 1.
                    _normal = Vector3D.CrossProduct(_xDirection, _secondAxisDirection);
                    _isNormalComputed = true;
                }
                return _normal;
            }
        }
        
        public double Area
        {
            get
            {
                // The negated test also treats NaN as not computed. A degenerate triangle's area
                // of 0 passes the test, so it is cached and not recomputed.
                if (!(_area >= 0))
                {
                    _area = CalculateArea();
                }
                return _area;
            }
        }

        private double CalculateArea()
        {
            // Half the parallelogram area. For the axes (1,0,0) and (0,1,0) the cross product has
            // magnitude 1, giving an area of 0.5.
            return 0.5 * Vector3D.CrossProduct(_xDirection, _secondAxisDirection).Magnitude;
        }

        public MatrixFrame Frame
        {
            get
            {
                if (!_isFrameComputed)
                {
                    _frame = CalculateFrame();
                    _isFrameComputed = true;
                    // The frame's Z axis fills the normal only when none is cached yet. An already
                    // cached cross-product normal is kept.
                    if (!_isNormalComputed)
                    {
                        _isNormalComputed = true;
                        _normal = _frame.Rotation.Z;
                    }
                }
                return _frame;
            }
        }

        private MatrixFrame CalculateFrame()
        {
            // The frame's origin is vertex 0 and its axes are built from the two edge directions.
            // Pull and DistanceTo on this frame therefore measure against the triangle's plane.
            return new MatrixFrame(Vertices[0], _xDirection, _secondAxisDirection, true);
        }
        public Line[] Edges
        {
            get
            {
                if (!_isEdgesComputed)
                {
                    // Edge i runs from vertex i to vertex i+1 (mod 3). The cached array itself is
                    // returned, so callers share it with the cache.
                    _edges = CalculateEdges();
                    _isEdgesComputed = true;
                }
                return _edges;
            }
        }

        private Line[] CalculateEdges()
        {
            return new[]
            {
                new Line(Vertices[0], Vertices[1]),
                new Line(Vertices[1], Vertices[2]),
                new Line(Vertices[2], Vertices[0])
            };
        }

        public Vector3D Center
        {
            get
            {
                if (!_isCenterComputed)
                {
                    // The centroid is the plain mean of the three vertices. For (0,0,0), (3,0,0),
                    // (0,3,0) it is (1,1,0).
                    _center = Vector3D.Average(Vertices);
                    _isCenterComputed = true;
                }
                return _center;
            }
        }

        #endregion Properties

        #region Methods

        public Vector3D PointAt(in Vector3D barycentric)
        {
            // The X, Y and Z components are passed in that order as the three weights.
            return PointAt(barycentric.X, barycentric.Y, barycentric.Z);
        }
        public Intersection ContainsPoint(in Vector3D point)
        {
            // Pulling onto the frame projects the point into the triangle's plane. A point already
            // in the plane barely moves.
            Vector3D pulled = Frame.Pull(point);
            // Squared distances are compared to avoid a square root. Any point farther from the
            // plane than DefaultEpsilon is rejected before barycentrics are computed.
            if (pulled.SquaredDistanceTo(point) > (Length.m)Length.Length.DefaultEpsilonSquared)
            {
                return null;
            }

            // The barycentrics are taken from the projected point, not from the caller's point.
            Vector3D barycentric = GetBarycentricCoordinates(pulled);
            if (!barycentric.X.IsBetween0And1())
            {
                return null;
            }
            if (!barycentric.Y.IsBetween0And1())
            {
                return null;
            }
            if (!barycentric.Z.IsBetween0And1())
            {
                return null;
            }

            // The result keeps the caller's original point and carries the barycentric coordinates
            // as its event data.
            return new Intersection(
                point, new Intersection0DIn2D(barycentric), null);
        }

        /// <summary>
        /// Only the two endpoints are tested, each through ContainsPoint. The method yields zero,
        /// one or two results, none with event data. The static Intersect relies on that when it
        /// falls back to a parameter of 0.
        /// </summary>
        public IEnumerable<Intersection> Intersect(Line line, bool strict)
        {
            if (ContainsPoint(line.PositionAtStart) != null)
            {
                yield return new Intersection(line.PositionAtStart, null, null);
            }
            if (ContainsPoint(line.PositionAtEnd) != null)
            {
                yield return new Intersection(line.PositionAtEnd, null, null);
            }
        }

        public IEnumerable<Intersection> Intersect(Line segment)
        {
            return Intersect(segment, true);
        }

        public IEnumerable<Intersection> Intersect(Triangle other)
        {
            // Each sign array entry is +1 or -1 for a vertex of the other triangle on either side
            // of this plane, or 0 when it lies within DefaultEpsilon of the plane.
            other.TrianglePlaneRelations(Frame, out double[] _, out int[] signs);
            int positive = 0;
            int negative = 0;
            int onPlane = 0;
            for (int i = 0; i < signs.Length; i++)
            {
                int sign = signs[i];
                if (sign > 0)
                {
                    positive++;
                }
                else if (sign < 0)
                {
                    negative++;
                }
                else
                {
                    onPlane++;
                }
            }
            // Three vertices on the same strict side cannot touch the plane.
            if (positive == 3 || negative == 3)
            {
                //the other triangle lies entirely on one side of the plane
                yield break;
            }
            // This is only meaningful in the final branch, the 2–1 split with no vertex on the
            // plane. Signs [1,-1,-1] give positive 1, so lonelySign is 1 and vertex 0 is the lone
            // vertex. Signs [-1,1,1] give lonelySign -1.
            int lonelySign = positive == 1 ? 1 : -1;

            if (onPlane == 3)
            {
                //the triangles are coplanar
                foreach (Intersection intersect in GetCoplanarIntersection(other))
                {
                    // Edge-to-edge tests can yield null entries, which are skipped. The remaining
                    // pieces are passed on separately, without merging.
                    if (intersect != null)
                    {
                        intersect.A = this;
                        intersect.B = other;
                        yield return intersect;
                    }
                }
            }
            else if (onPlane == 2)
            {
                //one edge of the other triangle lies on the plane
                for (int i = 0; i < 3; i++)
                {
                    // Two vertices are on the plane, so exactly one is not. Its index i picks the
                    // in-plane edge from vertex (i+2)%3 to vertex (i+1)%3. For signs [0,1,0], i is
                    // 1, and the edge runs from vertex 0 to vertex 2.
                    if (signs[i] == 0)
                    {
                        continue;
                    }
                    Intersection result = IntersectCoplanarSegment(new Line(other.Vertices[(i + 2) % 3], other.Vertices[(i + 1) % 3]));
                    if (result != null)
                    {
                        result.A = this;
                        result.B = other;
                        yield return result;
                    }
                    break;
                }
            }
            else if (onPlane == 1)
            {
                // Both the other vertices are on the same side, so only the on-plane vertex can
                // touch this triangle.
                if (positive == 0 || negative == 0)
                {
                    //only one vertex touches the plane
                    for (int i = 0; i < 3; i++)
                    {
                        if (signs[i] != 0)
                        {
                            continue;
                        }
                        // A null result means the touching vertex lies in the plane but outside
                        // the triangle.
                        Intersection result = ContainsPoint(other.Vertices[i]);
                        if (result != null)
                        {
                            result.A = this;
                            result.B = other;
                            yield return result;
                        }
                        break;
                    }
                }
                else
                {
                    //one vertex on the plane, the opposite edge crosses it
                    for (int i = 0; i < 3; i++)
                    {
                        if (signs[i] != 0)
                        {
                            continue;
                        }
                        // The edge opposite the on-plane vertex has endpoints on opposite sides,
                        // so the frame intersection is expected to give its crossing point. First
                        // throws if the sequence is empty.
                        Vector3D finalV = (Vector3D)Frame.Intersect(new Line(other.Vertices[(i + 2) % 3], other.Vertices[(i + 1) % 3])).First().Result;
                        // The segment from the on-plane vertex to the crossing point is the other
                        // triangle's trace in this plane. Intersect(Line) then reports whichever
                        // of its ends lie inside this triangle.
                        foreach (Intersection result in Intersect(new Line(other.Vertices[i], finalV)))
                        {
                            if (result != null)
                            {
                                result.A = this;
                                result.B = other;
                                yield return result;
                            }
                        }
                        break;
                    }
                }
            }
            else
            {
                //two edges of the other triangle cross the plane at the lonely vertex
                for (int i = 0; i < 3; i++)
                {
                    if (signs[i] != lonelySign)
                    {
                        continue;
                    }
                    // Both edges leaving the lone vertex cross the plane, and their crossing
                    // points bound the other triangle's trace in the plane. For signs [-1,1,1],
                    // start lies on edge 0→2 and end on edge 0→1.
                    Vector3D start = (Vector3D)Frame.Intersect(new Line(other.Vertices[i], other.Vertices[(i + 2) % 3])).First().Result;
                    Vector3D end = (Vector3D)Frame.Intersect(new Line(other.Vertices[i], other.Vertices[(i + 1) % 3])).First().Result;
                    Intersection result = IntersectCoplanarSegment(new Line(start, end));
                    if (result != null)
                    {
                        result.A = this;
                        result.B = other;
                        yield return result;
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Clips an in-plane segment to this triangle. Crossings with the three edges are gathered
        /// first, then the segment's own endpoints if fewer than two crossings were found. One
        /// distinct point gives a point result, two give a Line, and any other count gives null.
        /// </summary>
        private Intersection IntersectCoplanarSegment(Line segment)
        {
            var until = new List<Vector3D>();
            var edges = Edges;
            for (int i = 0; i < edges.Length; i++)
            {
                foreach (Intersection intr in edges[i].Intersect(segment))
                {
                    if (intr.Result is Vector3D v &&
                        until.All(p => p.SquaredDistanceTo(v) > (Length.m)Length.Length.DefaultEpsilonSquared))
                    {
                        until.Add(v);
                    }
                }
            }
            // With fewer than two crossings, at least one end of the clipped piece is an endpoint
            // of the segment inside the triangle. A segment fully inside has no crossings, so both
            // of its endpoints are added and the result equals the segment.
            if (until.Count < 2)
            {
                if (ContainsPoint(segment.PositionAtStart) != null &&
                    until.All(p => p.SquaredDistanceTo(segment.PositionAtStart) > (Length.m)Length.Length.DefaultEpsilonSquared))
                {
                    until.Add(segment.PositionAtStart);
                }
                if (ContainsPoint(segment.PositionAtEnd) != null &&
                    until.All(p => p.SquaredDistanceTo(segment.PositionAtEnd) > (Length.m)Length.Length.DefaultEpsilonSquared))
                {
                    until.Add(segment.PositionAtEnd);
                }
            }
            // A crossing within DefaultEpsilon of one already collected, for example at a vertex
            // shared by two edges, is counted once.
            List<Vector3D> contains = until.ToList();
            if (contains.Count == 1)
            {
                return new Intersection(contains[0], null, null);
            }
            if (contains.Count == 2)
            {
                return new Intersection(new Line(contains[0], contains[1]), null, null);
            }
            // Reached with no points at all, or with three or more distinct points, for example
            // from an edge that overlaps the segment.
            return null;
        }
        /// <summary>
        /// For coplanar triangles, yields every edge-to-edge intersection, then each vertex of this
        /// triangle inside the other, then each vertex of the other inside this one. The output is
        /// a set of unmerged pieces and can contain repeats and nulls.
        /// </summary>
        private IEnumerable<Intersection> GetCoplanarIntersection(Triangle other)
        {
            Line[] edges = Edges;
            for (int i = 0; i < edges.Length; i++)
            {
                Line edge = edges[i];
                Line[] otherEdges = other.Edges;
                for (int j = 0; j < otherEdges.Length; j++)
                {
                    foreach (Intersection intersect in edge.Intersect(otherEdges[j]))
                    {
                        yield return intersect;
                    }
                }
            }
            Vector3D[] vertices = Vertices;
            for (int i = 0; i < vertices.Length; i++)
            {
                Intersection result = other.ContainsPoint(vertices[i]);
                if (result != null)
                {
                    yield return result;
                }
            }
            vertices = other.Vertices;
            for (int i = 0; i < vertices.Length; i++)
            {
                Intersection result = ContainsPoint(vertices[i]);
                if (result != null)
                {
                    yield return result;
                }
            }
        }

        public double DistanceTo(in Vector3D point, out Vector3D closestPoint, out Vector3D barycentricCoordinates, bool skipPointCalculation = true)
        {
            // The square root is taken of whatever the point query returns. The flag is passed
            // through unchanged.
            return Math.Sqrt(SquaredDistanceTo(point, out closestPoint, out barycentricCoordinates, skipPointCalculation));
        }

        /// <summary>
        /// Works in three stages. Any intersection with the segment gives zero at once. Otherwise
        /// the smallest edge-to-line distance is found, and then the distances from the segment's
        /// endpoints to the face. The endpoint stage catches a segment end hovering over the
        /// interior, which no edge is closest to.
        /// </summary>
        public Length.m SquaredDistanceTo(in Line line, out Vector3D closestPoint, out double parameter, bool strict = true)
        {
            Length.m distance = (Length.m)double.MaxValue;

            closestPoint = Vector3D.Invalid;
            parameter = double.NaN;
            // Intersect(line) is the segment form with strict set to true, whatever this method's
            // strict argument is.
            foreach (Intersection intersection in Intersect(line))
            {
                if (intersection == null)
                {
                    // A null entry ends the scan of intersections and moves on to the edge stage.
                    break;
                }
                if (intersection.EventB is Intersection0DIn1D param)
                {
                    parameter = param.Parameter;
                    if (!parameter.IsBetween0And1() && strict)
                    {
                        continue;
                    }
                }
                ISpatialObject inters = intersection.Result;
                if (inters is Vector3D v)
                {
                    closestPoint = v;
                    distance = (Length.m)0d;
                    return distance;
                }
                if (inters is Line l) //handle intersections that are degenerate (that is, lines)
                {
                    closestPoint = l.PositionAtStart;
                    distance = (Length.m)0d;
                    return distance;
                }
            }
            // The edge stage sets no parameter, so in strict mode a value picked up from a skipped
            // event is cleared rather than reported.
            if(strict)
            {
                parameter = double.NaN;
            }

            {
                Line[] edges = Edges;
                Length.m tempDistance;
                Vector3D tempClosest = Vector3D.Invalid;
                for (int i = 0; i < edges.Length; i++)
                {
                    // Each edge reports its closest point to the line together with a distance.
                    // The smallest distance wins and its point becomes the candidate.
                    tempClosest = (Vector3D)edges[i].ClosestPoint(line, out tempDistance, strict).Result;
                    if (tempDistance < distance)
                    {
                        distance = tempDistance;
                        closestPoint = tempClosest;
                    }
                }
                // An edge effectively touching the line ends the search, because the endpoint
                // checks cannot do better.
                if (distance < (Length.m)Length.Length.DefaultEpsilonSquared)
                {
                    return distance;
                }
                // Triangle in z=0 with vertices (0,0,0), (1,0,0), (0,1,0), segment from
                // (0.2,0.2,1) to (0.2,0.2,3): the nearest edge point gives 1.04, while the start's
                // distance to the face gives 1. The start wins with parameter 0.
                tempDistance = (Length.m)SquaredDistanceTo(line.PositionAtStart, out Vector3D fromClosest, out Vector3D barycent, true); //t1
                if(tempDistance < distance)
                {
                    closestPoint = fromClosest;
                    parameter = 0;
                    distance = tempDistance;
                }
                tempDistance = (Length.m)SquaredDistanceTo(line.PositionAtEnd, out Vector3D toClosest, out barycent, true); //t2
                if (tempDistance < distance)
                {
                    closestPoint = toClosest;
                    parameter = 1;
                    distance = tempDistance;
                }
            }
            return distance;
        }

        /// <summary>
        /// Returns zero at once for intersecting triangles, leaving both closest points Invalid.
        /// Otherwise it measures this triangle's edges against the other face, then the other's
        /// edges against this face, keeping the best point and which triangle it lies on. The final
        /// distance is then rebuilt from that point.
        /// </summary>
        public Length.m SquaredDistanceTo(in Triangle other, out Vector3D closestOnThis, out Vector3D closestOnOther, bool skipPointCalculation = true)
        {
            closestOnThis = Vector3D.Invalid;
            closestOnOther = Vector3D.Invalid;
            Length.m distance = (Length.m)double.MaxValue;
            Vector3D closest = Vector3D.Invalid;
            if (Intersects(other))
            {
                return (Length.m)0d;
            }
            bool closestIsOnOther = false;
            {
                Line[] edges = Edges;
                for (int i = 0; i < edges.Length; i++)
                {
                    Line l = edges[i];
                    // Here the query runs on the other triangle, so edgePointer is a point on the
                    // other triangle.
                    Length.m edgeToTarget = other.SquaredDistanceTo(l, out Vector3D edgePointer, out double edgeParameter, true);
                    if (edgeToTarget < distance)
                    {
                        closest = edgePointer;
                        distance = edgeToTarget;
                        // Near-zero results return early with only closestOnOther filled;
                        // closestOnThis stays Invalid.
                        if (distance < (Length.m)Length.Length.DefaultEpsilonSquared)
                        {
                            closestOnOther = closest;
                            return distance;
                        }
                    }
                }
            }
            // Until an edge of the other triangle improves on the first loop's result, the best
            // point found so far lies on the other triangle.
            closestIsOnOther = true;
            {
                Line[] edges = other.Edges;
                for (int i = 0; i < edges.Length; i++)
                {
                    Line l = edges[i];
                    // Roles are reversed here: the query runs on this triangle, so an improvement
                    // moves the best point onto this one.
                    Length.m edgeToTarget = SquaredDistanceTo(l, out Vector3D edgePointer, out double edgeParameter, true);
                    if (edgeToTarget < distance)
                    {
                        closest = edgePointer;
                        distance = edgeToTarget;
                        closestIsOnOther = false;
                        if (distance < (Length.m)Length.Length.DefaultEpsilonSquared)
                        {
                            closestOnThis = closest;
                            return distance;
                        }
                    }
                }
            }
            // If no edge produced a valid point, the distance is still double.MaxValue and both
            // outputs stay Invalid.
            if (!closest.IsValid)
            {
                return distance;
            }
            if (closestIsOnOther)
            {
                closestOnOther = closest;
                // The found point is projected onto the opposite triangle, and the distance is
                // recomputed from that projection instead of keeping the edge-based value.
                distance = (Length.m)SquaredDistanceTo(closestOnOther, out closestOnThis, out Vector3D _, skipPointCalculation);
            }
            else
            {
                closestOnThis = closest;
                distance = (Length.m)other.SquaredDistanceTo(closestOnThis, out closestOnOther, out Vector3D _, skipPointCalculation);
            }
            return distance;
        }
        #region IIntersectable Methods

        public ISpatialObject0D Pull(ISpatialObject0D other)
        {
            if (other is Vector3D p)
            {
                // Passing false makes the point query fill v with the nearest point on the
                // triangle.
                SquaredDistanceTo(p, out Vector3D v, out Vector3D _, false); //pull the space onto the 2d triangle in 3d space
                return v;
            }
            return null;
        }

        public ISpatialObject1D Pull(ISpatialObject1D other)
        {
            if (other is Line l)
            {
                // Both endpoints are projected into the plane, and the projected segment is then
                // clipped to the triangle.
                Vector3D v0 = Frame.Pull(l.PositionAtStart);
                Vector3D v1 = Frame.Pull(l.PositionAtEnd);
                Intersection intersect = IntersectCoplanarSegment(new Line(v0, v1));
                if(intersect == null)
                {
                    return null;
                }
                if(intersect.Result == null)
                {
                    return null;
                }
                // A clip that collapses to a single point is not a Line, so the cast gives null.
                return intersect.Result as Line;
            }
            return null;
        }

        public ISpatialObject0D Reparametrize(ISpatialObject0D other)
        {
            if (other is Vector3D p)
            {
                // The barycentric coordinates are returned packed into a Vector3D.
                return GetBarycentricCoordinates(p);
            }
            return null;
        }

        public ISpatialObject1D Reparametrize(ISpatialObject1D other)
        {
            if (!(other is ICurve l))
            {
                return null;
            }
            // Only the curve's ends are used, so a curved ICurve becomes a straight Line in
            // barycentric space.
            Vector3D va = GetBarycentricCoordinates(l.PositionAtStart);
            Vector3D vb = GetBarycentricCoordinates(l.PositionAtEnd);
            return new Line(va, vb);
        }

        #endregion IIntersectable Methods

        #region Intersectors

        /// <summary>
        /// Gives the interval [fmin, fmax] that the triangle's vertices cover along the axis. For
        /// the axis (1,0,0) and vertices with x values 0, 1 and 0, the interval is [0, 1]. The
        /// method reads only its arguments, not this triangle.
        /// </summary>
        private void ProjectOntoAxis(in Triangle triangle, in Vector3D axis, out double fmin, out double fmax)
        {
            //dot triangle's corners with the axis
            double dot0 = Vector3D.DotProduct(axis, triangle.Vertices[0]);
            double dot1 = Vector3D.DotProduct(axis, triangle.Vertices[1]);
            double dot2 = Vector3D.DotProduct(axis, triangle.Vertices[2]);
            fmin = dot0; //arbitrary starting value
            fmax = dot0;

            //set up ranges
            if (dot1 < fmin)
            {
                fmin = dot1;
            }
            if (dot1 > fmax)
            {
                fmax = dot1;
            }
            if (dot2 < fmin)
            {
                fmin = dot2;
            }
            if (dot2 > fmax)
            {
                fmax = dot2;
            }
        }
        /// <summary>
        /// Signed distance of this triangle's vertices from the plane. Distances within
        /// DefaultEpsilon of zero are snapped to 0 and keep the default sign of 0 from the new
        /// array, so near-plane vertices count as on the plane. Intersect(Triangle) calls it on the
        /// other triangle with this triangle's frame.
        /// </summary>
        private void TrianglePlaneRelations(MatrixFrame plane, out double[] distance, out int[] sign)
        {
            distance = new double[3];
            sign = new int[3];
            for (int what = 0; what < 3; what++)
            {
                distance[what] = plane.DistanceTo(Vertices[what]).Value;
                if (distance[what] > Length.Length.DefaultEpsilon)
                {
                    sign[what] = 1;
                }
                else if (distance[what] < -Length.Length.DefaultEpsilon)
                {
                    sign[what] = -1;
                }
                else
                {
                    distance[what] = 0;
                }
            }
        }

        #endregion Intersectors

        #endregion Methods
    }
}
