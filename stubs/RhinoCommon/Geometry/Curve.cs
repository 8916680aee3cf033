// Stand-in for RhinoCommon (the Rhino host program's SDK), not the real one: curves evaluated by their plain math
// (lines, arcs, polylines, NURBS by de Boor's algorithm, poly curves); lengths and closest points are computed numerically.
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.DocObjects;
using Rhino.Geometry.Collections;

namespace Rhino.Geometry
{
    [Flags]
    public enum CurveSimplifyOptions { None = 0, SplitAtFullyMultipleKnots = 1, RebuildLines = 2, RebuildArcs = 4, RebuildRationals = 8, AdjustG1 = 16, Merge = 32, All = 63 }

    public enum CurveKnotStyle { Uniform = 0, Chord = 1, ChordSquareRoot = 2, UniformPeriodic = 3, ChordPeriodic = 4, ChordSquareRootPeriodic = 5 }
    public enum Continuity { None = 0, C0_continuous = 1, C1_continuous = 2, C2_continuous = 3, G1_continuous = 4, G2_continuous = 5, C0_locus_continuous = 6, C1_locus_continuous = 7, C2_locus_continuous = 8, G1_locus_continuous = 9, G2_locus_continuous = 10, Cinfinity_continuous = 11, Gsmooth_continuous = 12 }

    [Serializable]
    public abstract class Curve : GeometryBase
    {
        const int Samples = 64;

        public override ObjectType ObjectType => ObjectType.Curve;
        public virtual Interval Domain { get; set; } = new Interval(0, 1);
        public virtual int Degree => 3;
        public virtual bool IsClosed => PointAtStart.DistanceTo(PointAtEnd) <= RhinoMath.ZeroTolerance;
        public virtual int SpanCount => 1;
        public Point3d PointAtStart => PointAt(Domain.T0);
        public Point3d PointAtEnd => PointAt(Domain.T1);
        public Vector3d TangentAtStart => TangentAt(Domain.T0);
        public Vector3d TangentAtEnd => TangentAt(Domain.T1);

        public abstract Point3d PointAt(double t);

        public virtual Vector3d TangentAt(double t)
        {
            var h = Math.Max(Math.Abs(Domain.Length), 1e-9) * 1e-6;
            var t0 = Math.Max(Domain.Min, t - h);
            var t1 = Math.Min(Domain.Max, t + h);
            var v = PointAt(t1) - PointAt(t0);
            if (Domain.IsDecreasing) v = -v;
            v.Unitize();
            return v;
        }

        public virtual bool FrameAt(double t, out Plane plane)
        {
            var tangent = TangentAt(t);
            var h = Math.Max(Math.Abs(Domain.Length), 1e-9) * 1e-4;
            var curvature = TangentAt(Math.Min(Domain.Max, t + h)) - TangentAt(Math.Max(Domain.Min, t - h));
            var normal = curvature - tangent * (curvature * tangent);
            if (normal.IsTiny(1e-12)) normal.PerpendicularTo(tangent);
            plane = new Plane(PointAt(t), tangent, normal);
            return plane.IsValid;
        }

        public virtual bool PerpendicularFrameAt(double t, out Plane plane)
        {
            if (!FrameAt(t, out var frame))
            {
                plane = Plane.Unset;
                return false;
            }
            plane = new Plane(frame.Origin, frame.YAxis, frame.ZAxis);
            return plane.IsValid;
        }

        public double GetLength() => GetLength(new Interval(Domain.Min, Domain.Max));

        public double GetLength(Interval subdomain)
        {
            double length = 0;
            var previous = PointAt(subdomain.T0);
            var n = Samples * Math.Max(1, SpanCount);
            for (int i = 1; i <= n; i++)
            {
                var p = PointAt(subdomain.ParameterAt(i / (double)n));
                length += previous.DistanceTo(p);
                previous = p;
            }
            return length;
        }

        public bool LengthParameter(double segmentLength, out double t)
        {
            t = Domain.T0;
            if (segmentLength < 0) return false;
            var n = Samples * Math.Max(1, SpanCount) * 4;
            double length = 0;
            var previous = PointAtStart;
            for (int i = 1; i <= n; i++)
            {
                var ti = Domain.ParameterAt(i / (double)n);
                var p = PointAt(ti);
                var step = previous.DistanceTo(p);
                if (length + step >= segmentLength)
                {
                    var tPrevious = Domain.ParameterAt((i - 1) / (double)n);
                    t = step > 0 ? tPrevious + (ti - tPrevious) * (segmentLength - length) / step : ti;
                    return true;
                }
                length += step;
                previous = p;
            }
            t = Domain.T1;
            return Math.Abs(length - segmentLength) <= RhinoMath.SqrtEpsilon;
        }

        public virtual bool ClosestPoint(Point3d testPoint, out double t)
        {
            // Coarse sampling, then a golden-section refinement around the best sample.
            var n = Samples * Math.Max(1, SpanCount);
            int best = 0;
            double bestDistance = double.MaxValue;
            for (int i = 0; i <= n; i++)
            {
                var d = PointAt(Domain.ParameterAt(i / (double)n)).DistanceToSquared(testPoint);
                if (d < bestDistance) { bestDistance = d; best = i; }
            }
            double a = Domain.ParameterAt(Math.Max(0, best - 1) / (double)n), b = Domain.ParameterAt(Math.Min(n, best + 1) / (double)n);
            const double g = 0.6180339887498949;
            for (int k = 0; k < 60; k++)
            {
                var c = b - g * (b - a);
                var d = a + g * (b - a);
                if (PointAt(c).DistanceToSquared(testPoint) < PointAt(d).DistanceToSquared(testPoint)) b = d; else a = c;
            }
            t = (a + b) / 2;
            return true;
        }

        /// <summary>A maximum distance of 0 or less sets no limit.</summary>
        public bool ClosestPoint(Point3d testPoint, out double t, double maximumDistance)
        {
            ClosestPoint(testPoint, out t);
            return maximumDistance <= 0 || PointAt(t).DistanceTo(testPoint) <= maximumDistance;
        }

        public Point3d ClosestPoint(Point3d testPoint)
        {
            ClosestPoint(testPoint, out var t);
            return PointAt(t);
        }

        public double[] DivideByCount(int segmentCount, bool includeEnds)
        {
            if (segmentCount < 1) return null;
            var length = GetLength();
            var result = new List<double>();
            for (int i = includeEnds ? 0 : 1; i <= (includeEnds ? segmentCount : segmentCount - 1); i++)
            {
                if (IsClosed && includeEnds && i == segmentCount) break;
                LengthParameter(length * i / segmentCount, out var t);
                result.Add(t);
            }
            return result.ToArray();
        }

        public double[] DivideByCount(int segmentCount, bool includeEnds, out Point3d[] points)
        {
            var result = DivideByCount(segmentCount, includeEnds);
            points = result?.Select(PointAt).ToArray();
            return result;
        }

        public double[] DivideByLength(double segmentLength, bool includeEnds)
        {
            if (segmentLength <= 0) return null;
            var length = GetLength();
            var result = new List<double>();
            for (double s = includeEnds ? 0 : segmentLength; s <= length + RhinoMath.SqrtEpsilon; s += segmentLength)
            {
                LengthParameter(Math.Min(s, length), out var t);
                result.Add(t);
            }
            return result.ToArray();
        }

        public double[] DivideByLength(double segmentLength, bool includeEnds, out Point3d[] points)
        {
            var result = DivideByLength(segmentLength, includeEnds);
            points = result?.Select(PointAt).ToArray();
            return result;
        }

        public virtual bool TryGetPolyline(out Polyline polyline)
        {
            polyline = null;
            return false;
        }

        public bool TryGetArc(out Arc arc) => TryGetArc(out arc, RhinoMath.SqrtEpsilon);

        public virtual bool TryGetArc(out Arc arc, double tolerance)
        {
            arc = Arc.Unset;
            var candidate = new Arc(PointAtStart, PointAt(Domain.Mid), PointAtEnd);
            if (!candidate.IsValid) return false;
            for (int i = 1; i < Samples; i++)
            {
                var p = PointAt(Domain.ParameterAt(i / (double)Samples));
                if (candidate.ClosestPoint(p).DistanceTo(p) > tolerance) return false;
            }
            arc = candidate;
            return true;
        }

        public bool IsArc() => IsArc(RhinoMath.SqrtEpsilon);
        public bool IsArc(double tolerance) => TryGetArc(out _, tolerance);

        public bool IsLinear() => IsLinear(RhinoMath.SqrtEpsilon);
        public bool IsLinear(double tolerance)
        {
            var chord = new Line(PointAtStart, PointAtEnd);
            if (!chord.IsValid) return false;
            for (int i = 1; i < Samples; i++)
            {
                var p = PointAt(Domain.ParameterAt(i / (double)Samples));
                if (chord.DistanceTo(p, true) > tolerance) return false;
            }
            return true;
        }

        /// <summary>A simpler curve of the same shape: a line or an arc where the curve is one; null where it is neither.</summary>
        public Curve Simplify(CurveSimplifyOptions options, double distanceTolerance, double angleToleranceRadians)
        {
            if (this is LineCurve || this is ArcCurve) return null;
            if (IsLinear(distanceTolerance)) return new LineCurve(PointAtStart, PointAtEnd);
            if (TryGetArc(out var arc, distanceTolerance)) return new ArcCurve(arc);
            return null;
        }

        public bool TryGetCircle(out Circle circle) => TryGetCircle(out circle, RhinoMath.SqrtEpsilon);

        public bool TryGetCircle(out Circle circle, double tolerance)
        {
            circle = Circle.Unset;
            if (!IsClosed) return false;
            var c = new Circle(PointAtStart, PointAt(Domain.ParameterAt(1 / 3.0)), PointAt(Domain.ParameterAt(2 / 3.0)));
            if (!c.IsValid) return false;
            for (int i = 1; i < Samples; i++)
            {
                var p = PointAt(Domain.ParameterAt(i / (double)Samples));
                if (c.ClosestPoint(p).DistanceTo(p) > tolerance) return false;
            }
            circle = c;
            return true;
        }

        public bool TryGetPlane(out Plane plane) => TryGetPlane(out plane, RhinoMath.SqrtEpsilon);

        public bool TryGetPlane(out Plane plane, double tolerance)
        {
            plane = Plane.Unset;
            var points = Enumerable.Range(0, Samples + 1).Select(i => PointAt(Domain.ParameterAt(i / (double)Samples))).ToList();
            var origin = points[0];
            var x = points.Select(p => p - origin).OrderByDescending(v => v.Length).First();
            Vector3d normal = Vector3d.Zero;
            foreach (var p in points)
            {
                var n = Vector3d.CrossProduct(x, p - origin);
                if (n.Length > normal.Length) normal = n;
            }
            if (normal.IsTiny(RhinoMath.ZeroTolerance)) normal.PerpendicularTo(x);
            var candidate = new Plane(origin, x, Vector3d.CrossProduct(normal, x));
            if (points.Any(p => Math.Abs(candidate.DistanceTo(p)) > tolerance)) return false;
            plane = candidate;
            return true;
        }

        public virtual NurbsCurve ToNurbsCurve()
        {
            if (TryGetPolyline(out var polyline)) return NurbsCurve.Create(false, 1, polyline);
            var points = Enumerable.Range(0, Samples + 1).Select(i => PointAt(Domain.ParameterAt(i / (double)Samples)));
            var nurbs = NurbsCurve.Create(false, 1, points);
            nurbs.Domain = Domain;
            return nurbs;
        }

        public PolylineCurve ToPolyline(double tolerance, double angleTolerance, double minimumLength, double maximumLength)
        {
            if (TryGetPolyline(out var polyline)) return new PolylineCurve(polyline);
            var n = Math.Max(2, (int)Math.Ceiling(GetLength() / Math.Max(maximumLength > 0 ? maximumLength : GetLength() / Samples, RhinoMath.SqrtEpsilon)));
            return new PolylineCurve(Enumerable.Range(0, n + 1).Select(i => PointAt(Domain.ParameterAt(i / (double)n))));
        }

        public PolylineCurve ToPolyline(int mainSegmentCount, int subSegmentCount, double maxAngleRadians, double maxChordLengthRatio,
            double maxAspectRatio, double tolerance, double minEdgeLength, double maxEdgeLength, bool keepStartPoint)
            => ToPolyline(tolerance, maxAngleRadians, minEdgeLength, maxEdgeLength);

        public virtual Curve DuplicateCurve() => (Curve)Duplicate();

        public virtual bool Reverse() => false;

        public virtual Curve Trim(double t0, double t1) => new SubCurve(DuplicateCurve(), new Interval(t0, t1));
        public Curve Trim(Interval domain) => Trim(domain.T0, domain.T1);

        public Curve[] Split(double t) => Split(new[] { t });

        public Curve[] Split(IEnumerable<double> t)
        {
            var parameters = new[] { Domain.Min }.Concat(t.Where(v => Domain.IncludesParameter(v, true)).OrderBy(v => v)).Concat(new[] { Domain.Max }).ToArray();
            var pieces = new List<Curve>();
            for (int i = 1; i < parameters.Length; i++) pieces.Add(Trim(parameters[i - 1], parameters[i]));
            return pieces.ToArray();
        }

        public virtual Curve[] DuplicateSegments() => new[] { DuplicateCurve() };

        public virtual bool GetNextDiscontinuity(Continuity continuityType, double t0, double t1, out double t)
        {
            t = RhinoMath.UnsetValue;
            return false;
        }

        public override bool Transform(Transform xform) => false;

        public override BoundingBox GetBoundingBox(bool accurate)
        {
            var n = Samples * Math.Max(1, SpanCount);
            return new BoundingBox(Enumerable.Range(0, n + 1).Select(i => PointAt(Domain.ParameterAt(i / (double)n))));
        }

        public static Curve CreateControlPointCurve(IEnumerable<Point3d> points, int degree) => NurbsCurve.Create(false, degree, points);
        public static Curve CreateControlPointCurve(IEnumerable<Point3d> points) => CreateControlPointCurve(points, 3);

        public static Curve CreateInterpolatedCurve(IEnumerable<Point3d> points, int degree) => CreateInterpolatedCurve(points, degree, CurveKnotStyle.Uniform);

        public static Curve CreateInterpolatedCurve(IEnumerable<Point3d> points, int degree, CurveKnotStyle knots)
        {
            var list = points.ToList();
            if (list.Count < 2) return null;
            if (degree <= 1 || list.Count == 2) return new PolylineCurve(list);
            return new CatmullRomCurve(list);
        }

        public static Curve CreateInterpolatedCurve(IEnumerable<Point3d> points, int degree, CurveKnotStyle knots, Vector3d startTangent, Vector3d endTangent) => CreateInterpolatedCurve(points, degree, knots);

        public static Curve[] JoinCurves(IEnumerable<Curve> inputCurves) => JoinCurves(inputCurves, RhinoMath.SqrtEpsilon);

        public static Curve[] JoinCurves(IEnumerable<Curve> inputCurves, double joinTolerance) => JoinCurves(inputCurves, joinTolerance, false);

        public static Curve[] JoinCurves(IEnumerable<Curve> inputCurves, double joinTolerance, bool preserveDirection)
        {
            // Chains curves whose ends meet within the tolerance, reversing pieces where allowed.
            var remaining = inputCurves.Where(c => c != null).Select(c => c.DuplicateCurve()).ToList();
            var result = new List<Curve>();
            while (remaining.Count > 0)
            {
                var chain = new PolyCurve();
                chain.Append(remaining[0]);
                remaining.RemoveAt(0);
                bool grown = true;
                while (grown)
                {
                    grown = false;
                    for (int i = 0; i < remaining.Count; i++)
                    {
                        var c = remaining[i];
                        if (c.PointAtStart.DistanceTo(chain.PointAtEnd) <= joinTolerance) { chain.Append(c); }
                        else if (!preserveDirection && c.PointAtEnd.DistanceTo(chain.PointAtEnd) <= joinTolerance) { c.Reverse(); chain.Append(c); }
                        else continue;
                        remaining.RemoveAt(i);
                        grown = true;
                        break;
                    }
                }
                result.Add(chain.SegmentCount == 1 ? chain.SegmentCurve(0) : chain);
            }
            return result.ToArray();
        }
    }

    [Serializable]
    public class LineCurve : Curve
    {
        public LineCurve() { }
        public LineCurve(Line line) { Line = line; }
        public LineCurve(Point3d from, Point3d to) : this(new Line(from, to)) { }
        public LineCurve(Line line, double t0, double t1) : this(line) { Domain = new Interval(t0, t1); }

        public Line Line { get; set; }
        public override int Degree => 1;
        public override bool IsValid => Line.IsValid;
        public override Point3d PointAt(double t) => Line.PointAt(Domain.NormalizedParameterAt(t));
        public override Vector3d TangentAt(double t) => Line.UnitTangent;
        public override bool TryGetPolyline(out Polyline polyline) { polyline = new Polyline(new[] { Line.From, Line.To }); return true; }
        public override bool Transform(Transform xform) { var l = Line; l.Transform(xform); Line = l; return true; }
        public override GeometryBase Duplicate() => new LineCurve(Line) { Domain = Domain };
        public override bool Reverse() { var l = Line; l.Flip(); Line = l; return true; }
    }

    [Serializable]
    public class ArcCurve : Curve
    {
        public ArcCurve() { }
        public ArcCurve(Arc arc) { Arc = arc; Domain = arc.AngleDomain; }
        public ArcCurve(Circle circle) : this(new Arc(circle, 2 * Math.PI)) { }
        public ArcCurve(Arc arc, double t0, double t1) { Arc = arc; Domain = new Interval(t0, t1); }

        public Arc Arc { get; set; }
        public double Radius => Arc.Radius;
        public bool IsCompleteCircle => Arc.IsCircle;
        public double AngleDegrees => Arc.AngleDegrees;
        public override int Degree => 2;
        public override bool IsValid => Arc.IsValid;
        public override Point3d PointAt(double t) => Arc.PointAt(Arc.AngleDomain.ParameterAt(Domain.NormalizedParameterAt(t)));
        public override Vector3d TangentAt(double t) => Arc.TangentAt(Arc.AngleDomain.ParameterAt(Domain.NormalizedParameterAt(t)));
        public override bool TryGetArc(out Arc arc, double tolerance) { arc = Arc; return true; }
        public override bool Transform(Transform xform) { var a = Arc; a.Transform(xform); Arc = a; return true; }
        public override GeometryBase Duplicate() => new ArcCurve(Arc, Domain.T0, Domain.T1);
        public override bool Reverse() { var a = Arc; a.Reverse(); Arc = a; return true; }
    }

    [Serializable]
    public class PolylineCurve : Curve
    {
        Polyline _points;

        public PolylineCurve() { _points = new Polyline(); }
        public PolylineCurve(IEnumerable<Point3d> points) { _points = new Polyline(points); Domain = new Interval(0, Math.Max(1, _points.Count - 1)); }

        public override int Degree => 1;
        public override int SpanCount => Math.Max(1, _points.SegmentCount);
        public override bool IsValid => _points.Count >= 2;
        public Point3d Point(int index) => _points[index];
        public Polyline ToPolyline() => new Polyline(_points);
        public override Point3d PointAt(double t) => _points.PointAt(Domain.NormalizedParameterAt(t) * _points.SegmentCount);
        public override bool TryGetPolyline(out Polyline polyline) { polyline = new Polyline(_points); return true; }
        public override bool Transform(Transform xform) { _points.Transform(xform); return true; }
        public override GeometryBase Duplicate() => new PolylineCurve(_points) { Domain = Domain };
        public override Curve[] DuplicateSegments() => _points.GetSegments()?.Select(l => (Curve)new LineCurve(l)).ToArray() ?? new Curve[0];
        public override bool Reverse() { _points.Reverse(); return true; }
    }

    [Serializable]
    public class ControlPoint
    {
        public ControlPoint(Point3d location) : this(location, 1.0) { }
        public ControlPoint(Point3d location, double weight) { Location = location; Weight = weight; }
        public Point3d Location { get; set; }
        public double Weight { get; set; }
    }

    [Serializable]
    public class NurbsCurve : Curve
    {
        readonly int _degree;
        internal readonly List<ControlPoint> ControlPoints;
        internal readonly List<double> KnotList;

        public NurbsCurve(int degree, int pointCount)
        {
            _degree = degree;
            ControlPoints = Enumerable.Range(0, pointCount).Select(i => new ControlPoint(Point3d.Origin)).ToList();
            KnotList = ClampedUniformKnots(degree, pointCount);
            base.Domain = new Interval(KnotList[degree - 1], KnotList[KnotList.Count - degree]);
        }

        NurbsCurve(int degree, IEnumerable<ControlPoint> points, IEnumerable<double> knots)
        {
            _degree = degree;
            ControlPoints = points.Select(p => new ControlPoint(p.Location, p.Weight)).ToList();
            KnotList = knots.ToList();
            base.Domain = new Interval(KnotList[degree - 1], KnotList[KnotList.Count - degree]);
        }

        public NurbsCurvePointList Points => new NurbsCurvePointList(this);
        public override int Degree => _degree;
        public int Order => _degree + 1;
        public override int SpanCount => Math.Max(1, ControlPoints.Count - _degree);
        public override bool IsValid => ControlPoints.Count > _degree && KnotList.Count == ControlPoints.Count + _degree - 1;

        public override Interval Domain
        {
            get => base.Domain;
            set
            {
                // Rescales the knots so that the domain becomes the given one.
                var old = base.Domain;
                if (old.Length == 0) return;
                for (int i = 0; i < KnotList.Count; i++) KnotList[i] = value.ParameterAt(old.NormalizedParameterAt(KnotList[i]));
                base.Domain = value;
            }
        }

        static List<double> ClampedUniformKnots(int degree, int pointCount)
        {
            // Rhino's knot vector has (point count + degree - 1) entries: no superfluous end knots.
            var knots = new List<double>();
            var spans = pointCount - degree;
            for (int i = 0; i < degree - 1; i++) knots.Add(0);
            for (int i = 0; i <= spans; i++) knots.Add(i);
            for (int i = 0; i < degree - 1; i++) knots.Add(spans);
            return knots;
        }

        public static NurbsCurve Create(bool periodic, int degree, IEnumerable<Point3d> points)
        {
            var list = points.ToList();
            degree = Math.Max(1, Math.Min(degree, list.Count - 1));
            var curve = new NurbsCurve(degree, list.Count);
            for (int i = 0; i < list.Count; i++) curve.ControlPoints[i].Location = list[i];
            return curve;
        }

        public static NurbsCurve CreateFromLine(Line line) => Create(false, 1, new[] { line.From, line.To });

        public static NurbsCurve CreateFromArc(Arc arc)
        {
            // The exact rational quadratic form: one span per quarter turn at most.
            int spans = Math.Max(1, (int)Math.Ceiling(Math.Abs(arc.Angle) / (Math.PI / 2) - 1e-9));
            double step = arc.Angle / spans;
            double w = Math.Cos(step / 2);
            var points = new List<ControlPoint>();
            var knots = new List<double> { 0, 0 };
            for (int i = 0; i < spans; i++)
            {
                double a0 = arc.StartAngle + i * step, a1 = a0 + step;
                var p0 = arc.PointAt(a0);
                var p2 = arc.PointAt(a1);
                var mid = arc.PointAt((a0 + a1) / 2);
                var p1 = arc.Center + (mid - arc.Center) / w;
                if (i == 0) points.Add(new ControlPoint(p0, 1));
                points.Add(new ControlPoint(p1, w));
                points.Add(new ControlPoint(p2, 1));
                knots.Add(i + 1);
                knots.Add(i + 1);
            }
            return new NurbsCurve(2, points, knots);
        }

        public static NurbsCurve CreateFromCircle(Circle circle) => CreateFromArc(new Arc(circle, 2 * Math.PI));

        int FindSpan(double t)
        {
            // Knot index k with KnotList[k] <= t < KnotList[k + 1], in Rhino's shortened knot vector.
            int first = _degree - 1, last = KnotList.Count - _degree - 1;
            if (t >= KnotList[last + 1]) return last;
            for (int k = first; k <= last; k++) if (t < KnotList[k + 1]) return k;
            return first;
        }

        public override Point3d PointAt(double t)
        {
            // de Boor's algorithm on homogeneous points. The full knot vector adds one knot at each end.
            t = Math.Max(Domain.Min, Math.Min(Domain.Max, t));
            var full = new List<double> { KnotList[0] };
            full.AddRange(KnotList);
            full.Add(KnotList[KnotList.Count - 1]);
            int k = FindSpan(t) + 1;
            var d = new double[_degree + 1, 4];
            for (int j = 0; j <= _degree; j++)
            {
                var cp = ControlPoints[j + k - _degree];
                d[j, 0] = cp.Location.X * cp.Weight; d[j, 1] = cp.Location.Y * cp.Weight; d[j, 2] = cp.Location.Z * cp.Weight; d[j, 3] = cp.Weight;
            }
            for (int r = 1; r <= _degree; r++)
                for (int j = _degree; j >= r; j--)
                {
                    var denominator = full[j + 1 + k - r] - full[j + k - _degree];
                    var alpha = denominator == 0 ? 0 : (t - full[j + k - _degree]) / denominator;
                    for (int c = 0; c < 4; c++) d[j, c] = (1 - alpha) * d[j - 1, c] + alpha * d[j, c];
                }
            var wt = d[_degree, 3];
            return new Point3d(d[_degree, 0] / wt, d[_degree, 1] / wt, d[_degree, 2] / wt);
        }

        public override bool TryGetPolyline(out Polyline polyline)
        {
            polyline = null;
            if (_degree != 1) return false;
            polyline = new Polyline(ControlPoints.Select(p => p.Location));
            return true;
        }

        public Polyline ControlPolygon() => new Polyline(ControlPoints.Select(p => p.Location));
        public override bool Transform(Transform xform) { foreach (var p in ControlPoints) p.Location = xform * p.Location; return true; }
        public override GeometryBase Duplicate() => new NurbsCurve(_degree, ControlPoints, KnotList);
        public override NurbsCurve ToNurbsCurve() => (NurbsCurve)Duplicate();

        public override bool Reverse()
        {
            ControlPoints.Reverse();
            var t0 = Domain.T0;
            var t1 = Domain.T1;
            for (int i = 0; i < KnotList.Count; i++) KnotList[i] = t0 + t1 - KnotList[i];
            KnotList.Reverse();
            return true;
        }
    }
}

namespace Rhino.Geometry.Collections
{
    [Serializable]
    public class NurbsCurvePointList : IEnumerable<ControlPoint>
    {
        readonly NurbsCurve _curve;
        internal NurbsCurvePointList(NurbsCurve curve) { _curve = curve; }

        public int Count => _curve.ControlPoints.Count;
        public ControlPoint this[int index]
        {
            get => _curve.ControlPoints[index];
            set => _curve.ControlPoints[index] = value;
        }
        public Polyline ControlPolygon() => _curve.ControlPolygon();
        public IEnumerator<ControlPoint> GetEnumerator() => _curve.ControlPoints.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }
}

namespace Rhino.Geometry
{
    [Serializable]
    public class PolyCurve : Curve
    {
        readonly List<Curve> _segments = new List<Curve>();

        public PolyCurve() { }

        public int SegmentCount => _segments.Count;
        public override int SpanCount => Math.Max(1, _segments.Sum(s => s.SpanCount));
        public override bool IsValid => _segments.Count > 0 && _segments.All(s => s.IsValid);
        public Curve SegmentCurve(int index) => _segments[index];
        public override Interval Domain { get => new Interval(0, Math.Max(1, _segments.Count)); set { } }

        public bool Append(Curve curve)
        {
            if (curve == null) return false;
            if (curve is PolyCurve poly) _segments.AddRange(poly._segments.Select(s => s.DuplicateCurve()));
            else _segments.Add(curve);
            return true;
        }

        public bool Append(Line line) => Append(new LineCurve(line));
        public bool Append(Arc arc) => Append(new ArcCurve(arc));

        void Locate(double t, out Curve segment, out double segmentParameter)
        {
            if (_segments.Count == 0) { segment = null; segmentParameter = 0; return; }
            int i = Math.Max(0, Math.Min(_segments.Count - 1, (int)Math.Floor(t)));
            segment = _segments[i];
            segmentParameter = segment.Domain.ParameterAt(t - i);
        }

        public double PolyCurveParameter(int segmentIndex, double segmentCurveParameter) => segmentIndex + _segments[segmentIndex].Domain.NormalizedParameterAt(segmentCurveParameter);

        public override Point3d PointAt(double t) { Locate(t, out var s, out var u); return s?.PointAt(u) ?? Point3d.Unset; }
        public override Vector3d TangentAt(double t) { Locate(t, out var s, out var u); return s?.TangentAt(u) ?? Vector3d.Unset; }

        public Curve[] Explode() => _segments.Select(s => s.DuplicateCurve()).ToArray();
        public bool RemoveNesting() => true;

        public override Curve[] DuplicateSegments() => _segments.SelectMany(s => s.DuplicateSegments()).ToArray();

        public override bool TryGetPolyline(out Polyline polyline)
        {
            polyline = new Polyline();
            foreach (var s in _segments)
            {
                if (!s.TryGetPolyline(out var p)) { polyline = null; return false; }
                polyline.AddRange(polyline.Count > 0 ? p.Skip(1) : p);
            }
            return polyline.Count > 1;
        }

        public override bool GetNextDiscontinuity(Continuity continuityType, double t0, double t1, out double t)
        {
            for (int i = 1; i < _segments.Count; i++)
                if (i > t0 && i <= t1) { t = i; return true; }
            t = RhinoMath.UnsetValue;
            return false;
        }

        public override bool Transform(Transform xform) => _segments.All(s => s.Transform(xform));

        public override GeometryBase Duplicate()
        {
            var copy = new PolyCurve();
            foreach (var s in _segments) copy.Append(s.DuplicateCurve());
            return copy;
        }

        public override bool Reverse()
        {
            _segments.Reverse();
            foreach (var s in _segments) s.Reverse();
            return true;
        }
    }

    /// <summary>A curve passing through its points: a centripetal Catmull-Rom spline.</summary>
    [Serializable]
    class CatmullRomCurve : Curve
    {
        readonly List<Point3d> _points;

        public CatmullRomCurve(IEnumerable<Point3d> points) { _points = points.ToList(); Domain = new Interval(0, _points.Count - 1); }

        public override int SpanCount => Math.Max(1, _points.Count - 1);

        public override Point3d PointAt(double t)
        {
            var u = Domain.NormalizedParameterAt(t) * (_points.Count - 1);
            int i = Math.Max(0, Math.Min(_points.Count - 2, (int)Math.Floor(u)));
            var s = u - i;
            var p1 = _points[i];
            var p2 = _points[i + 1];
            var p0 = i > 0 ? _points[i - 1] : p1 + (p1 - p2);
            var p3 = i + 2 < _points.Count ? _points[i + 2] : p2 + (p2 - p1);
            double s2 = s * s, s3 = s2 * s;
            return new Point3d(
                0.5 * (2 * p1.X + (-p0.X + p2.X) * s + (2 * p0.X - 5 * p1.X + 4 * p2.X - p3.X) * s2 + (-p0.X + 3 * p1.X - 3 * p2.X + p3.X) * s3),
                0.5 * (2 * p1.Y + (-p0.Y + p2.Y) * s + (2 * p0.Y - 5 * p1.Y + 4 * p2.Y - p3.Y) * s2 + (-p0.Y + 3 * p1.Y - 3 * p2.Y + p3.Y) * s3),
                0.5 * (2 * p1.Z + (-p0.Z + p2.Z) * s + (2 * p0.Z - 5 * p1.Z + 4 * p2.Z - p3.Z) * s2 + (-p0.Z + 3 * p1.Z - 3 * p2.Z + p3.Z) * s3));
        }

        public override bool Transform(Transform xform) { for (int i = 0; i < _points.Count; i++) _points[i] = xform * _points[i]; return true; }
        public override GeometryBase Duplicate() => new CatmullRomCurve(_points) { Domain = Domain };
        public override bool Reverse() { _points.Reverse(); return true; }
    }

    /// <summary>A part of another curve, over a subdomain of it.</summary>
    [Serializable]
    class SubCurve : Curve
    {
        readonly Curve _curve;
        readonly Interval _subdomain;

        public SubCurve(Curve curve, Interval subdomain) { _curve = curve; _subdomain = subdomain; Domain = subdomain; }

        public override int SpanCount => _curve.SpanCount;
        public override Point3d PointAt(double t) => _curve.PointAt(_subdomain.ParameterAt(Domain.NormalizedParameterAt(t)));
        public override bool Transform(Transform xform) => _curve.Transform(xform);
        public override GeometryBase Duplicate() => new SubCurve(_curve.DuplicateCurve(), _subdomain) { Domain = Domain };
    }
}
