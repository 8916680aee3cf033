// Stand-in for RhinoCommon (the Rhino host program's SDK), not the real one: intervals, lines, arcs, circles, boxes and polylines.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Rhino.Geometry
{
    [Serializable]
    public struct Interval : IEquatable<Interval>
    {
        public Interval(double t0, double t1) { T0 = t0; T1 = t1; }
        public Interval(Interval other) : this(other.T0, other.T1) { }

        public double T0 { get; set; }
        public double T1 { get; set; }
        public double this[int index]
        {
            get => index == 0 ? T0 : T1;
            set { if (index == 0) T0 = value; else T1 = value; }
        }

        public static Interval Unset => new Interval(RhinoMath.UnsetValue, RhinoMath.UnsetValue);
        public double Min => Math.Min(T0, T1);
        public double Max => Math.Max(T0, T1);
        public double Mid => (T0 + T1) / 2;
        public double Length => T1 - T0;
        public bool IsValid => RhinoMath.IsValidDouble(T0) && RhinoMath.IsValidDouble(T1);
        public bool IsIncreasing => T0 < T1;
        public bool IsDecreasing => T0 > T1;

        public double ParameterAt(double normalizedParameter) => T0 + normalizedParameter * (T1 - T0);
        public Interval ParameterIntervalAt(Interval normalizedInterval) => new Interval(ParameterAt(normalizedInterval.T0), ParameterAt(normalizedInterval.T1));
        public double NormalizedParameterAt(double intervalParameter) => T1 == T0 ? 0 : (intervalParameter - T0) / (T1 - T0);
        public bool IncludesParameter(double t) => t >= Min && t <= Max;
        public bool IncludesParameter(double t, bool strict) => strict ? t > Min && t < Max : IncludesParameter(t);
        public void Swap() { var t = T0; T0 = T1; T1 = t; }
        public void Reverse() { var t = T0; T0 = -T1; T1 = -t; }

        public static Interval operator +(Interval interval, double number) => new Interval(interval.T0 + number, interval.T1 + number);
        public static Interval operator -(Interval interval, double number) => new Interval(interval.T0 - number, interval.T1 - number);
        public static Interval operator *(Interval interval, double number) => new Interval(interval.T0 * number, interval.T1 * number);
        public static bool operator ==(Interval a, Interval b) => a.T0 == b.T0 && a.T1 == b.T1;
        public static bool operator !=(Interval a, Interval b) => !(a == b);
        public bool EpsilonEquals(Interval other, double epsilon) => Math.Abs(T0 - other.T0) <= epsilon && Math.Abs(T1 - other.T1) <= epsilon;
        public bool Equals(Interval other) => this == other;
        public override bool Equals(object obj) => obj is Interval i && this == i;
        public override int GetHashCode() => T0.GetHashCode() ^ (T1.GetHashCode() * 397);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "{0},{1}", T0, T1);
    }

    [Serializable]
    public struct Line : IEquatable<Line>
    {
        public Line(Point3d from, Point3d to) { From = from; To = to; }
        public Line(double x0, double y0, double z0, double x1, double y1, double z1) : this(new Point3d(x0, y0, z0), new Point3d(x1, y1, z1)) { }
        public Line(Point3d start, Vector3d span) : this(start, start + span) { }
        public Line(Point3d start, Vector3d direction, double length)
        {
            var d = direction;
            d.Unitize();
            From = start;
            To = start + d * length;
        }

        public Point3d From { get; set; }
        public Point3d To { get; set; }
        public double FromX { get => From.X; set => From = new Point3d(value, From.Y, From.Z); }
        public double FromY { get => From.Y; set => From = new Point3d(From.X, value, From.Z); }
        public double FromZ { get => From.Z; set => From = new Point3d(From.X, From.Y, value); }
        public double ToX { get => To.X; set => To = new Point3d(value, To.Y, To.Z); }
        public double ToY { get => To.Y; set => To = new Point3d(To.X, value, To.Z); }
        public double ToZ { get => To.Z; set => To = new Point3d(To.X, To.Y, value); }

        public static Line Unset => new Line(Point3d.Unset, Point3d.Unset);
        public bool IsValid => From.IsValid && To.IsValid && From != To;
        public double Length
        {
            get => From.DistanceTo(To);
            set
            {
                var d = UnitTangent;
                To = From + d * value;
            }
        }
        public Vector3d Direction => To - From;
        public Vector3d UnitTangent
        {
            get
            {
                var d = Direction;
                d.Unitize();
                return d;
            }
        }
        public BoundingBox BoundingBox => new BoundingBox(new[] { From, To });

        public Point3d PointAt(double t) => From + (To - From) * t;

        public double ClosestParameter(Point3d testPoint)
        {
            var d = Direction;
            var l2 = d.SquareLength;
            return l2 > 0 ? ((testPoint - From) * d) / l2 : 0;
        }

        public Point3d ClosestPoint(Point3d testPoint, bool limitToFiniteSegment)
        {
            var t = ClosestParameter(testPoint);
            if (limitToFiniteSegment) t = Math.Max(0, Math.Min(1, t));
            return PointAt(t);
        }

        public double DistanceTo(Point3d testPoint, bool limitToFiniteSegment) => ClosestPoint(testPoint, limitToFiniteSegment).DistanceTo(testPoint);

        public bool Transform(Transform xform)
        {
            From = xform * From;
            To = xform * To;
            return true;
        }

        public void Flip() { var t = From; From = To; To = t; }

        public LineCurve ToNurbsCurve() => new LineCurve(this);

        public static bool operator ==(Line a, Line b) => a.From == b.From && a.To == b.To;
        public static bool operator !=(Line a, Line b) => !(a == b);
        public bool EpsilonEquals(Line other, double epsilon) => From.EpsilonEquals(other.From, epsilon) && To.EpsilonEquals(other.To, epsilon);
        public bool Equals(Line other) => this == other;
        public override bool Equals(object obj) => obj is Line l && this == l;
        public override int GetHashCode() => From.GetHashCode() ^ (To.GetHashCode() * 397);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "{0},{1}", From, To);
    }

    [Serializable]
    public struct Circle
    {
        public Circle(double radius) : this(Plane.WorldXY, radius) { }
        public Circle(Plane plane, double radius) { Plane = plane; Radius = radius; }
        public Circle(Point3d center, double radius) : this(new Plane(center, Vector3d.XAxis, Vector3d.YAxis), radius) { }
        public Circle(Plane plane, Point3d center, double radius) : this(plane, radius) { var p = plane; p.Origin = center; Plane = p; }

        public Circle(Point3d point1, Point3d point2, Point3d point3)
        {
            // The circle through three points: its center is where the perpendicular bisectors meet.
            var a = point1 - point3;
            var b = point2 - point3;
            var axb = Vector3d.CrossProduct(a, b);
            var denominator = 2 * axb.SquareLength;
            var center = point3 + Vector3d.CrossProduct(b * a.SquareLength - a * b.SquareLength, axb) / denominator;
            Plane = new Plane(center, point1 - center, point2 - center);
            Radius = center.DistanceTo(point1);
        }

        public Plane Plane { get; set; }
        public double Radius { get; set; }
        public double Diameter { get => 2 * Radius; set => Radius = value / 2; }
        public Point3d Center { get => Plane.Origin; set { var p = Plane; p.Origin = value; Plane = p; } }
        public Vector3d Normal => Plane.ZAxis;
        public double Circumference => 2 * Math.PI * Radius;
        public bool IsValid => Plane.IsValid && Radius > 0 && RhinoMath.IsValidDouble(Radius);
        public BoundingBox BoundingBox { get { var c = this; return new BoundingBox(Enumerable.Range(0, 64).Select(i => c.PointAt(i * Math.PI / 32))); } }
        public static Circle Unset => new Circle(Plane.Unset, RhinoMath.UnsetValue);

        public Point3d PointAt(double t) => Plane.PointAt(Radius * Math.Cos(t), Radius * Math.Sin(t));
        public Vector3d TangentAt(double t)
        {
            var v = Plane.XAxis * -Math.Sin(t) + Plane.YAxis * Math.Cos(t);
            v.Unitize();
            return v;
        }
        public bool ClosestParameter(Point3d testPoint, out double t)
        {
            Plane.ClosestParameter(testPoint, out var u, out var v);
            t = Math.Atan2(v, u);
            if (t < 0) t += 2 * Math.PI;
            return true;
        }
        public Point3d ClosestPoint(Point3d testPoint) { ClosestParameter(testPoint, out var t); return PointAt(t); }
        public bool Transform(Transform xform)
        {
            var p = Plane;
            var edge = xform * PointAt(0);
            p.Transform(xform);
            Plane = p;
            Radius = p.Origin.DistanceTo(edge);
            return true;
        }
        public NurbsCurve ToNurbsCurve() => NurbsCurve.CreateFromCircle(this);
        public bool EpsilonEquals(Circle other, double epsilon) => Plane.EpsilonEquals(other.Plane, epsilon) && Math.Abs(Radius - other.Radius) <= epsilon;
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "Plane={0} Radius={1}", Plane, Radius);
    }

    [Serializable]
    public struct Arc
    {
        public Arc(Plane plane, double radius, double angleRadians) : this(new Circle(plane, radius), new Interval(0, angleRadians)) { }
        public Arc(Circle circle, double angleRadians) : this(circle, new Interval(0, angleRadians)) { }
        public Arc(Circle circle, Interval angleIntervalRadians) { Plane = circle.Plane; Radius = circle.Radius; AngleDomain = angleIntervalRadians; }
        public Arc(Plane plane, Point3d center, double radius, double angleRadians) : this(new Circle(plane, center, radius), angleRadians) { }

        public Arc(Point3d startPoint, Point3d pointOnInterior, Point3d endPoint)
        {
            var circle = new Circle(startPoint, pointOnInterior, endPoint);
            // The circle's X axis points at the start point; the sweep runs through the interior point to the end.
            circle.ClosestParameter(pointOnInterior, out var tm);
            circle.ClosestParameter(endPoint, out var te);
            var plane = circle.Plane;
            if (tm > te)
            {
                plane = new Plane(plane.Origin, plane.XAxis, -plane.YAxis);
                circle = new Circle(plane, circle.Radius);
                circle.ClosestParameter(endPoint, out te);
            }
            Plane = circle.Plane;
            Radius = circle.Radius;
            AngleDomain = new Interval(0, te);
        }

        public Arc(Point3d pointA, Vector3d tangentA, Point3d pointB)
        {
            // The arc from A, leaving along tangentA, that ends at B.
            var chord = pointB - pointA;
            var t = tangentA;
            t.Unitize();
            var normal = Vector3d.CrossProduct(t, chord);
            normal.Unitize();
            var toCenter = Vector3d.CrossProduct(normal, t);
            var radius = chord.SquareLength / (2 * (chord * toCenter));
            var center = pointA + toCenter * radius;
            var plane = new Plane(center, pointA - center, t * Math.Sign(radius));
            Radius = Math.Abs(radius);
            Plane = plane;
            AngleDomain = new Interval(0, Vector3d.VectorAngle(pointA - center, pointB - center, plane));
        }

        public Plane Plane { get; set; }
        public double Radius { get; set; }
        public Interval AngleDomain { get; set; }
        public double Diameter { get => 2 * Radius; set => Radius = value / 2; }
        public Point3d Center { get => Plane.Origin; set { var p = Plane; p.Origin = value; Plane = p; } }
        public double StartAngle { get => AngleDomain.T0; set => AngleDomain = new Interval(value, AngleDomain.T1); }
        public double EndAngle { get => AngleDomain.T1; set => AngleDomain = new Interval(AngleDomain.T0, value); }
        public double Angle { get => AngleDomain.Length; set => AngleDomain = new Interval(AngleDomain.T0, AngleDomain.T0 + value); }
        public double AngleDegrees => RhinoMath.ToDegrees(Angle);
        public double Length => Math.Abs(Angle * Radius);
        public double Circumference => 2 * Math.PI * Radius;
        public Point3d StartPoint => PointAt(AngleDomain.T0);
        public Point3d MidPoint => PointAt(AngleDomain.Mid);
        public Point3d EndPoint => PointAt(AngleDomain.T1);
        public bool IsCircle => Math.Abs(Math.Abs(Angle) - 2 * Math.PI) <= RhinoMath.ZeroTolerance;
        public bool IsValid => Plane.IsValid && Radius > 0 && AngleDomain.IsValid && Angle != 0;
        public static Arc Unset => new Arc(Circle.Unset, Interval.Unset);
        public BoundingBox BoundingBox() { var a = this; return new BoundingBox(Enumerable.Range(0, 65).Select(i => a.PointAt(a.AngleDomain.ParameterAt(i / 64.0)))); }

        public Point3d PointAt(double t) => Plane.PointAt(Radius * Math.Cos(t), Radius * Math.Sin(t));
        public Vector3d TangentAt(double t) => new Circle(Plane, Radius).TangentAt(t);
        public double ClosestParameter(Point3d testPoint)
        {
            new Circle(Plane, Radius).ClosestParameter(testPoint, out var t);
            while (t < AngleDomain.Min) t += 2 * Math.PI;
            if (t > AngleDomain.Max)
            {
                var toStart = PointAt(AngleDomain.T0).DistanceTo(testPoint);
                var toEnd = PointAt(AngleDomain.T1).DistanceTo(testPoint);
                t = toStart < toEnd ? AngleDomain.T0 : AngleDomain.T1;
            }
            return t;
        }
        public Point3d ClosestPoint(Point3d testPoint) => PointAt(ClosestParameter(testPoint));
        public bool Trim(Interval domain)
        {
            if (!domain.IsIncreasing) return false;
            AngleDomain = domain;
            return true;
        }
        public bool Transform(Transform xform)
        {
            var circle = new Circle(Plane, Radius);
            circle.Transform(xform);
            Plane = circle.Plane;
            Radius = circle.Radius;
            return true;
        }
        public void Reverse()
        {
            var p = Plane;
            Plane = new Plane(p.Origin, p.XAxis, -p.YAxis);
            AngleDomain = new Interval(-AngleDomain.T1, -AngleDomain.T0);
        }
        public NurbsCurve ToNurbsCurve() => NurbsCurve.CreateFromArc(this);
        public bool EpsilonEquals(Arc other, double epsilon) => Plane.EpsilonEquals(other.Plane, epsilon) && Math.Abs(Radius - other.Radius) <= epsilon && AngleDomain.EpsilonEquals(other.AngleDomain, epsilon);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "Plane={0} Radius={1} Angle={2}", Plane, Radius, AngleDomain);
    }

    [Serializable]
    public struct BoundingBox
    {
        public BoundingBox(Point3d min, Point3d max) { Min = min; Max = max; }
        public BoundingBox(double minX, double minY, double minZ, double maxX, double maxY, double maxZ) : this(new Point3d(minX, minY, minZ), new Point3d(maxX, maxY, maxZ)) { }
        public BoundingBox(IEnumerable<Point3d> points) : this()
        {
            this = Empty;
            foreach (var p in points) Union(p);
        }
        public BoundingBox(IEnumerable<Point3d> points, Transform xform) : this(points.Select(p => xform * p)) { }

        public Point3d Min { get; set; }
        public Point3d Max { get; set; }
        public static BoundingBox Empty => new BoundingBox(new Point3d(1, 0, 0), new Point3d(-1, 0, 0));
        public static BoundingBox Unset => new BoundingBox(Point3d.Unset, Point3d.Unset);
        public bool IsValid => Min.IsValid && Max.IsValid && Min.X <= Max.X && Min.Y <= Max.Y && Min.Z <= Max.Z;
        public Point3d Center => (Min + Max) * 0.5;
        public Vector3d Diagonal => Max - Min;
        public double Area { get { var d = Diagonal; return 2 * (d.X * d.Y + d.Y * d.Z + d.Z * d.X); } }
        public double Volume { get { var d = Diagonal; return d.X * d.Y * d.Z; } }

        public Point3d Corner(bool minX, bool minY, bool minZ) => new Point3d(minX ? Min.X : Max.X, minY ? Min.Y : Max.Y, minZ ? Min.Z : Max.Z);

        public Point3d[] GetCorners()
        {
            if (!IsValid) return null;
            return new[]
            {
                Corner(true, true, true), Corner(false, true, true), Corner(false, false, true), Corner(true, false, true),
                Corner(true, true, false), Corner(false, true, false), Corner(false, false, false), Corner(true, false, false)
            };
        }

        public bool Contains(Point3d point) => Contains(point, false);
        public bool Contains(Point3d point, bool strict) => IsValid && (strict
            ? point.X > Min.X && point.Y > Min.Y && point.Z > Min.Z && point.X < Max.X && point.Y < Max.Y && point.Z < Max.Z
            : point.X >= Min.X && point.Y >= Min.Y && point.Z >= Min.Z && point.X <= Max.X && point.Y <= Max.Y && point.Z <= Max.Z);
        public bool Contains(BoundingBox box) => Contains(box.Min) && Contains(box.Max);

        public void Union(Point3d point)
        {
            if (!IsValid) { Min = point; Max = point; return; }
            Min = new Point3d(Math.Min(Min.X, point.X), Math.Min(Min.Y, point.Y), Math.Min(Min.Z, point.Z));
            Max = new Point3d(Math.Max(Max.X, point.X), Math.Max(Max.Y, point.Y), Math.Max(Max.Z, point.Z));
        }

        public void Union(BoundingBox other)
        {
            if (!other.IsValid) return;
            if (!IsValid) { this = other; return; }
            Union(other.Min);
            Union(other.Max);
        }

        public static BoundingBox Union(BoundingBox a, BoundingBox b) { a.Union(b); return a; }
        public static BoundingBox Union(BoundingBox box, Point3d point) { box.Union(point); return box; }

        public void Inflate(double amount) => Inflate(amount, amount, amount);
        public void Inflate(double xAmount, double yAmount, double zAmount)
        {
            if (!IsValid) return;
            Min = new Point3d(Min.X - xAmount, Min.Y - yAmount, Min.Z - zAmount);
            Max = new Point3d(Max.X + xAmount, Max.Y + yAmount, Max.Z + zAmount);
        }

        public bool Transform(Transform xform)
        {
            var corners = GetCorners();
            if (corners == null) return false;
            this = new BoundingBox(corners.Select(c => xform * c));
            return true;
        }

        public Point3d ClosestPoint(Point3d point) => new Point3d(
            Math.Max(Min.X, Math.Min(Max.X, point.X)), Math.Max(Min.Y, Math.Min(Max.Y, point.Y)), Math.Max(Min.Z, Math.Min(Max.Z, point.Z)));

        public Brep ToBrep() => new Box(this).ToBrep();
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "{0} - {1}", Min, Max);
    }

    [Serializable]
    public struct Box
    {
        public Box(BoundingBox bbox) : this(Plane.WorldXY, bbox) { }
        public Box(Plane basePlane, BoundingBox bbox)
        {
            Plane = basePlane;
            X = new Interval(bbox.Min.X, bbox.Max.X);
            Y = new Interval(bbox.Min.Y, bbox.Max.Y);
            Z = new Interval(bbox.Min.Z, bbox.Max.Z);
        }
        public Box(Plane basePlane, Interval xSize, Interval ySize, Interval zSize) { Plane = basePlane; X = xSize; Y = ySize; Z = zSize; }
        public Box(Plane basePlane, GeometryBase geometry) : this(basePlane, geometry.GetBoundingBox(true).GetCorners() ?? new Point3d[0]) { }
        public Box(Plane basePlane, IEnumerable<Point3d> points) : this()
        {
            Plane = basePlane;
            var bb = BoundingBox.Empty;
            foreach (var p in points) { basePlane.RemapToPlaneSpace(p, out var q); bb.Union(q); }
            X = new Interval(bb.Min.X, bb.Max.X);
            Y = new Interval(bb.Min.Y, bb.Max.Y);
            Z = new Interval(bb.Min.Z, bb.Max.Z);
        }

        public Plane Plane { get; set; }
        public Interval X { get; set; }
        public Interval Y { get; set; }
        public Interval Z { get; set; }
        public static Box Empty => new Box(Plane.WorldXY, Interval.Unset, Interval.Unset, Interval.Unset);
        public static Box Unset => new Box(Plane.Unset, Interval.Unset, Interval.Unset, Interval.Unset);
        public bool IsValid => Plane.IsValid && X.IsValid && Y.IsValid && Z.IsValid;
        public Point3d Center => Plane.PointAt(X.Mid, Y.Mid, Z.Mid);
        public double Volume => Math.Abs(X.Length * Y.Length * Z.Length);
        public double Area => 2 * Math.Abs(X.Length * Y.Length + Y.Length * Z.Length + Z.Length * X.Length);
        public BoundingBox BoundingBox => new BoundingBox(GetCorners());

        public Point3d PointAt(double x, double y, double z) => Plane.PointAt(X.ParameterAt(x), Y.ParameterAt(y), Z.ParameterAt(z));

        public Point3d[] GetCorners() => new[]
        {
            Plane.PointAt(X.T0, Y.T0, Z.T0), Plane.PointAt(X.T1, Y.T0, Z.T0), Plane.PointAt(X.T1, Y.T1, Z.T0), Plane.PointAt(X.T0, Y.T1, Z.T0),
            Plane.PointAt(X.T0, Y.T0, Z.T1), Plane.PointAt(X.T1, Y.T0, Z.T1), Plane.PointAt(X.T1, Y.T1, Z.T1), Plane.PointAt(X.T0, Y.T1, Z.T1)
        };

        public bool Contains(Point3d point)
        {
            Plane.RemapToPlaneSpace(point, out var p);
            return X.IncludesParameter(p.X) && Y.IncludesParameter(p.Y) && Z.IncludesParameter(p.Z);
        }

        public Point3d ClosestPoint(Point3d point)
        {
            Plane.RemapToPlaneSpace(point, out var p);
            return Plane.PointAt(Math.Max(X.Min, Math.Min(X.Max, p.X)), Math.Max(Y.Min, Math.Min(Y.Max, p.Y)), Math.Max(Z.Min, Math.Min(Z.Max, p.Z)));
        }

        public bool Transform(Transform xform)
        {
            var p = Plane;
            p.Transform(xform);
            Plane = p;
            return true;
        }

        public Brep ToBrep() => Brep.CreateFromBox(this);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "Box: {0} [{1}] [{2}] [{3}]", Plane, X, Y, Z);
    }

    [Serializable]
    public struct Rectangle3d
    {
        public Rectangle3d(Plane plane, double width, double height) : this(plane, new Interval(0, width), new Interval(0, height)) { }
        public Rectangle3d(Plane plane, Interval width, Interval height) { Plane = plane; X = width; Y = height; }
        public Rectangle3d(Plane plane, Point3d cornerA, Point3d cornerB)
        {
            Plane = plane;
            plane.RemapToPlaneSpace(cornerA, out var a);
            plane.RemapToPlaneSpace(cornerB, out var b);
            X = new Interval(a.X, b.X);
            Y = new Interval(a.Y, b.Y);
        }

        public Plane Plane { get; set; }
        public Interval X { get; set; }
        public Interval Y { get; set; }
        public double Width => Math.Abs(X.Length);
        public double Height => Math.Abs(Y.Length);
        public double Area => Width * Height;
        public Point3d Center => Plane.PointAt(X.Mid, Y.Mid);
        public bool IsValid => Plane.IsValid && X.IsValid && Y.IsValid;
        public static Rectangle3d Unset => new Rectangle3d(Plane.Unset, Interval.Unset, Interval.Unset);

        public Point3d Corner(int index)
        {
            switch (index)
            {
                case 0: return Plane.PointAt(X.T0, Y.T0);
                case 1: return Plane.PointAt(X.T1, Y.T0);
                case 2: return Plane.PointAt(X.T1, Y.T1);
                case 3: return Plane.PointAt(X.T0, Y.T1);
                default: throw new IndexOutOfRangeException();
            }
        }

        public Polyline ToPolyline() => new Polyline(new[] { Corner(0), Corner(1), Corner(2), Corner(3), Corner(0) });
        public NurbsCurve ToNurbsCurve() => NurbsCurve.Create(false, 1, ToPolyline());
        public BoundingBox BoundingBox => new BoundingBox(new[] { Corner(0), Corner(1), Corner(2), Corner(3) });
        public bool Transform(Transform xform) { var p = Plane; p.Transform(xform); Plane = p; return true; }
    }

    [Serializable]
    public struct Sphere
    {
        public Sphere(Point3d center, double radius) : this(new Plane(center, Vector3d.XAxis, Vector3d.YAxis), radius) { }
        public Sphere(Plane equatorialPlane, double radius) { EquatorialPlane = equatorialPlane; Radius = radius; }

        public Plane EquatorialPlane { get; set; }
        public double Radius { get; set; }
        public Point3d Center => EquatorialPlane.Origin;
        public bool IsValid => EquatorialPlane.IsValid && Radius > 0;
        public BoundingBox BoundingBox => new BoundingBox(Center - new Vector3d(Radius, Radius, Radius), Center + new Vector3d(Radius, Radius, Radius));
        public Point3d ClosestPoint(Point3d testPoint)
        {
            var v = testPoint - Center;
            v.Unitize();
            return Center + v * Radius;
        }
        public Brep ToBrep() => Brep.CreateFromSphere(this);
    }

    /// <summary>
    /// An ordered list of points.
    /// </summary>
    [Serializable]
    public class Polyline : Rhino.Collections.Point3dList
    {
        public Polyline() { }
        public Polyline(int initialCapacity) : base(initialCapacity) { }
        public Polyline(IEnumerable<Point3d> collection) : base(collection) { }

        public bool IsValid => Count >= 2;
        public bool IsClosed => Count > 2 && First == Last;
        public int SegmentCount => Math.Max(0, Count - 1);
        public double Length
        {
            get
            {
                double length = 0;
                for (int i = 1; i < Count; i++) length += this[i - 1].DistanceTo(this[i]);
                return length;
            }
        }

        public Line SegmentAt(int index) => new Line(this[index], this[index + 1]);

        public Line[] GetSegments()
        {
            if (Count < 2) return null;
            var segments = new Line[Count - 1];
            for (int i = 0; i < segments.Length; i++) segments[i] = SegmentAt(i);
            return segments;
        }

        public Point3d PointAt(double t)
        {
            if (Count == 0) return Point3d.Unset;
            int i = (int)Math.Floor(t);
            if (i < 0) return this[0];
            if (i >= Count - 1) return this[Count - 1];
            return SegmentAt(i).PointAt(t - i);
        }

        public double ClosestParameter(Point3d testPoint)
        {
            double best = double.MaxValue, result = 0;
            for (int i = 0; i < SegmentCount; i++)
            {
                var line = SegmentAt(i);
                var t = Math.Max(0, Math.Min(1, line.ClosestParameter(testPoint)));
                var d = line.PointAt(t).DistanceTo(testPoint);
                if (d < best) { best = d; result = i + t; }
            }
            return result;
        }

        public Point3d ClosestPoint(Point3d testPoint) => PointAt(ClosestParameter(testPoint));
        public NurbsCurve ToNurbsCurve() => NurbsCurve.Create(false, 1, this);
        public new Polyline Duplicate() => new Polyline(this);
    }
}
