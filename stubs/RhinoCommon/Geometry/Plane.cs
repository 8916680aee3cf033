// Stand-in for RhinoCommon (the Rhino host program's SDK), not the real one: a plane (frame) with origin and orthonormal axes.
using System;
using System.Globalization;

namespace Rhino.Geometry
{
    [Serializable]
    public struct Plane : IEquatable<Plane>
    {
        Point3d _origin;
        Vector3d _x, _y, _z;

        public Plane(Point3d origin, Vector3d normal)
        {
            _origin = origin;
            _z = normal;
            _z.Unitize();
            _x = new Vector3d();
            _x.PerpendicularTo(_z);
            _x.Unitize();
            _y = Vector3d.CrossProduct(_z, _x);
            _y.Unitize();
        }

        public Plane(Point3d origin, Vector3d xDirection, Vector3d yDirection)
        {
            // The X axis keeps its direction; Y is made perpendicular to it in the plane of both.
            _origin = origin;
            _x = xDirection;
            _x.Unitize();
            _y = yDirection - _x * (yDirection * _x);
            _y.Unitize();
            _z = Vector3d.CrossProduct(_x, _y);
            _z.Unitize();
        }

        public Plane(Point3d origin, Point3d xPoint, Point3d yPoint) : this(origin, xPoint - origin, yPoint - origin) { }

        public Plane(Plane other) : this() { this = other; }

        public Plane(double a, double b, double c, double d) : this(new Point3d(), new Vector3d(a, b, c))
        {
            var n = new Vector3d(a, b, c);
            var l2 = n.SquareLength;
            _origin = l2 > 0 ? (Point3d)(n * (-d / l2)) : Point3d.Origin;
        }

        public Point3d Origin { get => _origin; set => _origin = value; }
        public double OriginX { get => _origin.X; set => _origin.X = value; }
        public double OriginY { get => _origin.Y; set => _origin.Y = value; }
        public double OriginZ { get => _origin.Z; set => _origin.Z = value; }
        public Vector3d XAxis { get => _x; set => _x = value; }
        public Vector3d YAxis { get => _y; set => _y = value; }
        public Vector3d ZAxis { get => _z; set => _z = value; }
        public Vector3d Normal => _z;

        public static Plane WorldXY => new Plane(Point3d.Origin, Vector3d.XAxis, Vector3d.YAxis);
        public static Plane Unset => new Plane { _origin = Point3d.Unset, _x = Vector3d.Unset, _y = Vector3d.Unset, _z = Vector3d.Unset };

        public bool IsValid
        {
            get
            {
                if (!_origin.IsValid || !_x.IsValid || !_y.IsValid || !_z.IsValid) return false;
                if (!_x.IsUnitVector || !_y.IsUnitVector || !_z.IsUnitVector) return false;
                return Math.Abs(_x * _y) <= RhinoMath.SqrtEpsilon && Math.Abs(_y * _z) <= RhinoMath.SqrtEpsilon && Math.Abs(_z * _x) <= RhinoMath.SqrtEpsilon;
            }
        }

        public Point3d PointAt(double u, double v) => _origin + _x * u + _y * v;
        public Point3d PointAt(double u, double v, double w) => _origin + _x * u + _y * v + _z * w;

        public bool ClosestParameter(Point3d point, out double s, out double t)
        {
            var v = point - _origin;
            s = v * _x;
            t = v * _y;
            return true;
        }

        public Point3d ClosestPoint(Point3d point)
        {
            ClosestParameter(point, out var s, out var t);
            return PointAt(s, t);
        }

        public double DistanceTo(Point3d point) => (point - _origin) * _z;

        public bool RemapToPlaneSpace(Point3d ptSample, out Point3d ptPlane)
        {
            var v = ptSample - _origin;
            ptPlane = new Point3d(v * _x, v * _y, v * _z);
            return true;
        }

        public bool Flip()
        {
            var x = _x;
            _x = _y;
            _y = x;
            _z = -_z;
            return true;
        }

        public bool Rotate(double angle, Vector3d axis) => Transform(Geometry.Transform.Rotation(angle, axis, _origin));
        public bool Rotate(double angle, Vector3d axis, Point3d centerOfRotation) => Transform(Geometry.Transform.Rotation(angle, axis, centerOfRotation));
        public bool Translate(Vector3d delta) { _origin += delta; return true; }

        public bool Transform(Transform xform)
        {
            var origin = xform * _origin;
            var xPoint = xform * (_origin + _x);
            var yPoint = xform * (_origin + _y);
            this = new Plane(origin, xPoint - origin, yPoint - origin);
            return IsValid;
        }

        public Plane Clone() => this;

        public bool EpsilonEquals(Plane other, double epsilon) => _origin.EpsilonEquals(other._origin, epsilon) && _x.EpsilonEquals(other._x, epsilon) && _y.EpsilonEquals(other._y, epsilon) && _z.EpsilonEquals(other._z, epsilon);

        public static bool operator ==(Plane a, Plane b) => a.Equals(b);
        public static bool operator !=(Plane a, Plane b) => !a.Equals(b);
        public bool Equals(Plane other) => _origin == other._origin && _x == other._x && _y == other._y && _z == other._z;
        public override bool Equals(object obj) => obj is Plane p && Equals(p);
        public override int GetHashCode() => _origin.GetHashCode() ^ _x.GetHashCode() ^ _y.GetHashCode();
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "Origin={0} XAxis={1}, YAxis={2}, ZAxis={3}", _origin, _x, _y, _z);
    }
}
