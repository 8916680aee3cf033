// Stand-in for RhinoCommon (the Rhino host program's SDK), not the real one: point and vector values with their plain arithmetic.
using System;
using System.Globalization;

namespace Rhino.Geometry
{
    [Serializable]
    public struct Point3d : IEquatable<Point3d>
    {
        public double X, Y, Z;

        public Point3d(double x, double y, double z) { X = x; Y = y; Z = z; }
        public Point3d(Point3d point) : this(point.X, point.Y, point.Z) { }
        public Point3d(Vector3d vector) : this(vector.X, vector.Y, vector.Z) { }
        public Point3d(Point3f point) : this(point.X, point.Y, point.Z) { }

        public static Point3d Origin => new Point3d(0, 0, 0);
        public static Point3d Unset => new Point3d(RhinoMath.UnsetValue, RhinoMath.UnsetValue, RhinoMath.UnsetValue);
        public bool IsValid => RhinoMath.IsValidDouble(X) && RhinoMath.IsValidDouble(Y) && RhinoMath.IsValidDouble(Z);

        public double this[int index]
        {
            get => index == 0 ? X : index == 1 ? Y : index == 2 ? Z : throw new IndexOutOfRangeException();
            set { if (index == 0) X = value; else if (index == 1) Y = value; else if (index == 2) Z = value; else throw new IndexOutOfRangeException(); }
        }

        public double DistanceTo(Point3d other) => (this - other).Length;

        /// <summary>Keeps each point that lies farther than the tolerance from every point kept before it.</summary>
        public static Point3d[] CullDuplicates(System.Collections.Generic.IEnumerable<Point3d> points, double tolerance)
        {
            var kept = new System.Collections.Generic.List<Point3d>();
            foreach (var p in points)
                if (!kept.Exists(k => k.DistanceTo(p) <= tolerance)) kept.Add(p);
            return kept.ToArray();
        }
        public double DistanceToSquared(Point3d other) => (this - other).SquareLength;

        public void Transform(Transform xform) => this = xform * this;

        public bool EpsilonEquals(Point3d other, double epsilon) => Math.Abs(X - other.X) <= epsilon && Math.Abs(Y - other.Y) <= epsilon && Math.Abs(Z - other.Z) <= epsilon;

        public static Point3d operator +(Point3d a, Point3d b) => new Point3d(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        public static Point3d operator +(Point3d a, Vector3d b) => new Point3d(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        public static Point3d operator +(Vector3d a, Point3d b) => new Point3d(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        public static Vector3d operator -(Point3d a, Point3d b) => new Vector3d(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        public static Point3d operator -(Point3d a, Vector3d b) => new Point3d(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        public static Point3d operator -(Point3d a) => new Point3d(-a.X, -a.Y, -a.Z);
        public static Point3d operator *(Point3d a, double t) => new Point3d(a.X * t, a.Y * t, a.Z * t);
        public static Point3d operator *(double t, Point3d a) => new Point3d(a.X * t, a.Y * t, a.Z * t);
        public static Point3d operator /(Point3d a, double t) => new Point3d(a.X / t, a.Y / t, a.Z / t);
        public static bool operator ==(Point3d a, Point3d b) => a.X == b.X && a.Y == b.Y && a.Z == b.Z;
        public static bool operator !=(Point3d a, Point3d b) => !(a == b);
        public static explicit operator Vector3d(Point3d point) => new Vector3d(point.X, point.Y, point.Z);
        public static implicit operator Point3d(Point3f point) => new Point3d(point.X, point.Y, point.Z);

        public static Point3d Add(Point3d a, Vector3d b) => a + b;

        public bool Equals(Point3d other) => this == other;
        public override bool Equals(object obj) => obj is Point3d p && this == p;
        public override int GetHashCode() => X.GetHashCode() ^ (Y.GetHashCode() * 397) ^ (Z.GetHashCode() * 7919);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "{0},{1},{2}", X, Y, Z);
    }

    [Serializable]
    public struct Point3f : IEquatable<Point3f>
    {
        public float X, Y, Z;

        public Point3f(float x, float y, float z) { X = x; Y = y; Z = z; }

        public static Point3f Origin => new Point3f(0, 0, 0);
        public static explicit operator Point3f(Point3d point) => new Point3f((float)point.X, (float)point.Y, (float)point.Z);
        public bool Equals(Point3f other) => X == other.X && Y == other.Y && Z == other.Z;
        public override bool Equals(object obj) => obj is Point3f p && Equals(p);
        public override int GetHashCode() => X.GetHashCode() ^ (Y.GetHashCode() * 397) ^ (Z.GetHashCode() * 7919);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "{0},{1},{2}", X, Y, Z);
    }

    [Serializable]
    public struct Vector3f
    {
        public float X, Y, Z;

        public Vector3f(float x, float y, float z) { X = x; Y = y; Z = z; }

        public static implicit operator Vector3d(Vector3f vector) => new Vector3d(vector.X, vector.Y, vector.Z);
        public static explicit operator Vector3f(Vector3d vector) => new Vector3f((float)vector.X, (float)vector.Y, (float)vector.Z);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "{0},{1},{2}", X, Y, Z);
    }

    [Serializable]
    public struct Vector3d : IEquatable<Vector3d>
    {
        public double X, Y, Z;

        public Vector3d(double x, double y, double z) { X = x; Y = y; Z = z; }
        public Vector3d(Point3d point) : this(point.X, point.Y, point.Z) { }
        public Vector3d(Vector3d vector) : this(vector.X, vector.Y, vector.Z) { }
        public Vector3d(Vector3f vector) : this(vector.X, vector.Y, vector.Z) { }

        public static Vector3d Zero => new Vector3d(0, 0, 0);
        public static Vector3d XAxis => new Vector3d(1, 0, 0);
        public static Vector3d YAxis => new Vector3d(0, 1, 0);
        public static Vector3d ZAxis => new Vector3d(0, 0, 1);
        public static Vector3d Unset => new Vector3d(RhinoMath.UnsetValue, RhinoMath.UnsetValue, RhinoMath.UnsetValue);

        public double this[int index]
        {
            get => index == 0 ? X : index == 1 ? Y : index == 2 ? Z : throw new IndexOutOfRangeException();
            set { if (index == 0) X = value; else if (index == 1) Y = value; else if (index == 2) Z = value; else throw new IndexOutOfRangeException(); }
        }

        public double Length => Math.Sqrt(X * X + Y * Y + Z * Z);
        public double SquareLength => X * X + Y * Y + Z * Z;
        public bool IsValid => RhinoMath.IsValidDouble(X) && RhinoMath.IsValidDouble(Y) && RhinoMath.IsValidDouble(Z);
        public bool IsZero => X == 0 && Y == 0 && Z == 0;
        public bool IsUnitVector => Math.Abs(Length - 1.0) <= RhinoMath.SqrtEpsilon;
        public bool IsTiny() => IsTiny(RhinoMath.ZeroTolerance);
        public bool IsTiny(double tolerance) => Math.Abs(X) <= tolerance && Math.Abs(Y) <= tolerance && Math.Abs(Z) <= tolerance;

        public bool Unitize()
        {
            var length = Length;
            if (length <= 0 || !IsValid) return false;
            X /= length; Y /= length; Z /= length;
            return true;
        }

        public bool Reverse() { X = -X; Y = -Y; Z = -Z; return true; }

        public void Transform(Transform xform)
        {
            var x = xform.M00 * X + xform.M01 * Y + xform.M02 * Z;
            var y = xform.M10 * X + xform.M11 * Y + xform.M12 * Z;
            var z = xform.M20 * X + xform.M21 * Y + xform.M22 * Z;
            X = x; Y = y; Z = z;
        }

        public bool Rotate(double angleRadians, Vector3d rotationAxis)
        {
            Transform(Geometry.Transform.Rotation(angleRadians, rotationAxis, Point3d.Origin));
            return true;
        }

        public bool PerpendicularTo(Vector3d other)
        {
            // A vector perpendicular to other, as the host picks it: swap the two largest components.
            double ax = Math.Abs(other.X), ay = Math.Abs(other.Y), az = Math.Abs(other.Z);
            if (ax <= ay && ax <= az) this = new Vector3d(0, -other.Z, other.Y);
            else if (ay <= ax && ay <= az) this = new Vector3d(-other.Z, 0, other.X);
            else this = new Vector3d(-other.Y, other.X, 0);
            return !IsZero;
        }

        public int IsParallelTo(Vector3d other) => IsParallelTo(other, RhinoMath.DefaultAngleTolerance);

        public int IsParallelTo(Vector3d other, double angleTolerance)
        {
            double l = Length * other.Length;
            if (l <= 0) return 0;
            double cos = (this * other) / l;
            double cosTolerance = Math.Cos(angleTolerance);
            return cos >= cosTolerance ? 1 : cos <= -cosTolerance ? -1 : 0;
        }

        public bool IsPerpendicularTo(Vector3d other) => IsPerpendicularTo(other, RhinoMath.DefaultAngleTolerance);
        public bool IsPerpendicularTo(Vector3d other, double angleTolerance)
        {
            double l = Length * other.Length;
            return l > 0 && Math.Abs((this * other) / l) <= Math.Sin(angleTolerance);
        }

        public static Vector3d CrossProduct(Vector3d a, Vector3d b) => new Vector3d(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);
        public static double Multiply(Vector3d a, Vector3d b) => a * b;
        public static Vector3d Multiply(Vector3d a, double t) => a * t;
        public static Vector3d Add(Vector3d a, Vector3d b) => a + b;

        public static double VectorAngle(Vector3d a, Vector3d b)
        {
            if (!a.Unitize() || !b.Unitize()) return RhinoMath.UnsetValue;
            double dot = Math.Max(-1.0, Math.Min(1.0, a * b));
            return Math.Acos(dot);
        }

        public static double VectorAngle(Vector3d a, Vector3d b, Plane plane)
        {
            // Signed angle in the plane, from 0 to 2 pi, measured around the plane's normal.
            Point3d pa = plane.Origin + a, pb = plane.Origin + b;
            plane.RemapToPlaneSpace(pa, out var ra);
            plane.RemapToPlaneSpace(pb, out var rb);
            double angle = Math.Atan2(rb.Y, rb.X) - Math.Atan2(ra.Y, ra.X);
            if (angle < 0) angle += 2 * Math.PI;
            return angle;
        }

        public static Vector3d operator +(Vector3d a, Vector3d b) => new Vector3d(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        public static Vector3d operator -(Vector3d a, Vector3d b) => new Vector3d(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        public static Vector3d operator -(Vector3d a) => new Vector3d(-a.X, -a.Y, -a.Z);
        public static double operator *(Vector3d a, Vector3d b) => a.X * b.X + a.Y * b.Y + a.Z * b.Z;
        public static Vector3d operator *(Vector3d a, double t) => new Vector3d(a.X * t, a.Y * t, a.Z * t);
        public static Vector3d operator *(double t, Vector3d a) => new Vector3d(a.X * t, a.Y * t, a.Z * t);
        public static Vector3d operator /(Vector3d a, double t) => new Vector3d(a.X / t, a.Y / t, a.Z / t);
        public static bool operator ==(Vector3d a, Vector3d b) => a.X == b.X && a.Y == b.Y && a.Z == b.Z;
        public static bool operator !=(Vector3d a, Vector3d b) => !(a == b);
        public static explicit operator Point3d(Vector3d vector) => new Point3d(vector.X, vector.Y, vector.Z);

        public bool EpsilonEquals(Vector3d other, double epsilon) => Math.Abs(X - other.X) <= epsilon && Math.Abs(Y - other.Y) <= epsilon && Math.Abs(Z - other.Z) <= epsilon;
        public bool Equals(Vector3d other) => this == other;
        public override bool Equals(object obj) => obj is Vector3d v && this == v;
        public override int GetHashCode() => X.GetHashCode() ^ (Y.GetHashCode() * 397) ^ (Z.GetHashCode() * 7919);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "{0},{1},{2}", X, Y, Z);
    }
}
