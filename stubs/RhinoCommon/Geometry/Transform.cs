// Stand-in for RhinoCommon (the Rhino host program's SDK), not the real one: a 4x4 transformation matrix.
using System;

namespace Rhino.Geometry
{
    public enum TransformSimilarityType { OrientationReversing = -1, NotSimilarity = 0, OrientationPreserving = 1 }

    [Serializable]
    public struct Transform : IEquatable<Transform>
    {
        public double M00, M01, M02, M03;
        public double M10, M11, M12, M13;
        public double M20, M21, M22, M23;
        public double M30, M31, M32, M33;

        public Transform(double diagonalValue) : this()
        {
            M00 = M11 = M22 = diagonalValue;
            M33 = 1.0;
        }

        public Transform(Transform other) : this() { this = other; }

        public static Transform Identity => new Transform(1.0);
        public static Transform ZeroTransformation => new Transform();
        public static Transform Unset
        {
            get
            {
                var t = new Transform();
                for (int r = 0; r < 4; r++) for (int c = 0; c < 4; c++) t[r, c] = RhinoMath.UnsetValue;
                return t;
            }
        }

        public double this[int row, int column]
        {
            get
            {
                switch (row * 4 + column)
                {
                    case 0: return M00; case 1: return M01; case 2: return M02; case 3: return M03;
                    case 4: return M10; case 5: return M11; case 6: return M12; case 7: return M13;
                    case 8: return M20; case 9: return M21; case 10: return M22; case 11: return M23;
                    case 12: return M30; case 13: return M31; case 14: return M32; case 15: return M33;
                    default: throw new IndexOutOfRangeException();
                }
            }
            set
            {
                switch (row * 4 + column)
                {
                    case 0: M00 = value; break; case 1: M01 = value; break; case 2: M02 = value; break; case 3: M03 = value; break;
                    case 4: M10 = value; break; case 5: M11 = value; break; case 6: M12 = value; break; case 7: M13 = value; break;
                    case 8: M20 = value; break; case 9: M21 = value; break; case 10: M22 = value; break; case 11: M23 = value; break;
                    case 12: M30 = value; break; case 13: M31 = value; break; case 14: M32 = value; break; case 15: M33 = value; break;
                    default: throw new IndexOutOfRangeException();
                }
            }
        }

        public bool IsValid
        {
            get
            {
                for (int r = 0; r < 4; r++) for (int c = 0; c < 4; c++) if (!RhinoMath.IsValidDouble(this[r, c])) return false;
                return true;
            }
        }

        public bool IsIdentity => Equals(Identity);

        /// <summary>Whether the transform keeps shapes (rotation, uniform scale, translation), and whether it mirrors them.</summary>
        public TransformSimilarityType SimilarityType
        {
            get
            {
                if (M30 != 0 || M31 != 0 || M32 != 0 || M33 != 1) return TransformSimilarityType.NotSimilarity;
                var x = new Vector3d(M00, M10, M20); var y = new Vector3d(M01, M11, M21); var z = new Vector3d(M02, M12, M22);
                var s = x.Length;
                const double tolerance = 1e-9;
                if (s <= 0 || Math.Abs(y.Length - s) > tolerance * s || Math.Abs(z.Length - s) > tolerance * s) return TransformSimilarityType.NotSimilarity;
                if (Math.Abs(x * y) > tolerance * s * s || Math.Abs(y * z) > tolerance * s * s || Math.Abs(z * x) > tolerance * s * s) return TransformSimilarityType.NotSimilarity;
                return Vector3d.CrossProduct(x, y) * z > 0 ? TransformSimilarityType.OrientationPreserving : TransformSimilarityType.OrientationReversing;
            }
        }
        public bool IsZero
        {
            get
            {
                for (int r = 0; r < 4; r++) for (int c = 0; c < 4; c++) if (this[r, c] != 0) return false;
                return true;
            }
        }

        public static Transform Translation(Vector3d motion)
        {
            var t = Identity;
            t.M03 = motion.X; t.M13 = motion.Y; t.M23 = motion.Z;
            return t;
        }

        public static Transform Translation(double dx, double dy, double dz) => Translation(new Vector3d(dx, dy, dz));

        public static Transform Scale(Point3d anchor, double scaleFactor) => Scale(new Plane(anchor, Vector3d.XAxis, Vector3d.YAxis), scaleFactor, scaleFactor, scaleFactor);

        public static Transform Scale(Plane plane, double xScaleFactor, double yScaleFactor, double zScaleFactor)
        {
            var s = Identity;
            s.M00 = xScaleFactor; s.M11 = yScaleFactor; s.M22 = zScaleFactor;
            return PlaneToPlane(Plane.WorldXY, plane) * s * PlaneToPlane(plane, Plane.WorldXY);
        }

        public static Transform Rotation(double angleRadians, Point3d rotationCenter) => Rotation(angleRadians, Vector3d.ZAxis, rotationCenter);

        public static Transform Rotation(double angleRadians, Vector3d rotationAxis, Point3d rotationCenter)
        {
            var axis = rotationAxis;
            axis.Unitize();
            double c = Math.Cos(angleRadians), s = Math.Sin(angleRadians), t = 1 - c;
            double x = axis.X, y = axis.Y, z = axis.Z;
            var r = Identity;
            r.M00 = t * x * x + c; r.M01 = t * x * y - s * z; r.M02 = t * x * z + s * y;
            r.M10 = t * x * y + s * z; r.M11 = t * y * y + c; r.M12 = t * y * z - s * x;
            r.M20 = t * x * z - s * y; r.M21 = t * y * z + s * x; r.M22 = t * z * z + c;
            var p = (Vector3d)rotationCenter;
            return Translation(p) * r * Translation(-p);
        }

        public static Transform Rotation(Vector3d startDirection, Vector3d endDirection, Point3d rotationCenter)
        {
            var a = startDirection; a.Unitize();
            var b = endDirection; b.Unitize();
            var axis = Vector3d.CrossProduct(a, b);
            var angle = Vector3d.VectorAngle(a, b);
            if (axis.IsTiny())
            {
                if (a * b > 0) return Identity;
                axis.PerpendicularTo(a);
            }
            return Rotation(angle, axis, rotationCenter);
        }

        /// <summary>Maps the frame <paramref name="plane0"/> onto the frame <paramref name="plane1"/>.</summary>
        public static Transform PlaneToPlane(Plane plane0, Plane plane1)
        {
            var to = FromFrame(plane1);
            var from = FromFrame(plane0);
            from.TryGetInverse(out var inverse);
            return to * inverse;
        }

        /// <summary>Maps coordinates in <paramref name="plane0"/> to coordinates in <paramref name="plane1"/>.</summary>
        public static Transform ChangeBasis(Plane plane0, Plane plane1)
        {
            var from = FromFrame(plane0);
            var to = FromFrame(plane1);
            to.TryGetInverse(out var inverse);
            return inverse * from;
        }

        static Transform FromFrame(Plane plane)
        {
            var t = Identity;
            t.M00 = plane.XAxis.X; t.M01 = plane.YAxis.X; t.M02 = plane.ZAxis.X; t.M03 = plane.Origin.X;
            t.M10 = plane.XAxis.Y; t.M11 = plane.YAxis.Y; t.M12 = plane.ZAxis.Y; t.M13 = plane.Origin.Y;
            t.M20 = plane.XAxis.Z; t.M21 = plane.YAxis.Z; t.M22 = plane.ZAxis.Z; t.M23 = plane.Origin.Z;
            return t;
        }

        public static Transform Multiply(Transform a, Transform b) => a * b;

        public static Transform operator *(Transform a, Transform b)
        {
            var r = new Transform();
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++)
                {
                    double sum = 0;
                    for (int k = 0; k < 4; k++) sum += a[i, k] * b[k, j];
                    r[i, j] = sum;
                }
            return r;
        }

        public static Point3d operator *(Transform m, Point3d p)
        {
            double x = m.M00 * p.X + m.M01 * p.Y + m.M02 * p.Z + m.M03;
            double y = m.M10 * p.X + m.M11 * p.Y + m.M12 * p.Z + m.M13;
            double z = m.M20 * p.X + m.M21 * p.Y + m.M22 * p.Z + m.M23;
            double w = m.M30 * p.X + m.M31 * p.Y + m.M32 * p.Z + m.M33;
            if (w != 0 && w != 1) { x /= w; y /= w; z /= w; }
            return new Point3d(x, y, z);
        }

        public static Vector3d operator *(Transform m, Vector3d v)
        {
            v.Transform(m);
            return v;
        }

        public bool TryGetInverse(out Transform inverseTransform)
        {
            // Gauss-Jordan elimination with partial pivoting.
            var a = new double[4, 8];
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 4; j++) a[i, j] = this[i, j];
                a[i, 4 + i] = 1;
            }
            for (int c = 0; c < 4; c++)
            {
                int pivot = c;
                for (int r = c + 1; r < 4; r++) if (Math.Abs(a[r, c]) > Math.Abs(a[pivot, c])) pivot = r;
                if (Math.Abs(a[pivot, c]) < 1e-300)
                {
                    inverseTransform = ZeroTransformation;
                    return false;
                }
                if (pivot != c) for (int j = 0; j < 8; j++) { var tmp = a[c, j]; a[c, j] = a[pivot, j]; a[pivot, j] = tmp; }
                var d = a[c, c];
                for (int j = 0; j < 8; j++) a[c, j] /= d;
                for (int r = 0; r < 4; r++)
                {
                    if (r == c) continue;
                    var f = a[r, c];
                    if (f == 0) continue;
                    for (int j = 0; j < 8; j++) a[r, j] -= f * a[c, j];
                }
            }
            inverseTransform = new Transform();
            for (int i = 0; i < 4; i++) for (int j = 0; j < 4; j++) inverseTransform[i, j] = a[i, 4 + j];
            return true;
        }

        public double Determinant
        {
            get
            {
                double det = 0;
                for (int c = 0; c < 4; c++) det += (c % 2 == 0 ? 1 : -1) * this[0, c] * Minor(0, c);
                return det;
            }
        }

        double Minor(int row, int column)
        {
            var m = new double[3, 3];
            for (int i = 0, mi = 0; i < 4; i++)
            {
                if (i == row) continue;
                for (int j = 0, mj = 0; j < 4; j++)
                {
                    if (j == column) continue;
                    m[mi, mj++] = this[i, j];
                }
                mi++;
            }
            return m[0, 0] * (m[1, 1] * m[2, 2] - m[1, 2] * m[2, 1]) - m[0, 1] * (m[1, 0] * m[2, 2] - m[1, 2] * m[2, 0]) + m[0, 2] * (m[1, 0] * m[2, 1] - m[1, 1] * m[2, 0]);
        }

        public float[] ToFloatArray(bool rowDominant)
        {
            var result = new float[16];
            for (int i = 0; i < 4; i++) for (int j = 0; j < 4; j++) result[i * 4 + j] = (float)(rowDominant ? this[i, j] : this[j, i]);
            return result;
        }

        public double[] ToDoubleArray(bool rowDominant)
        {
            var result = new double[16];
            for (int i = 0; i < 4; i++) for (int j = 0; j < 4; j++) result[i * 4 + j] = rowDominant ? this[i, j] : this[j, i];
            return result;
        }

        public bool Equals(Transform other)
        {
            for (int r = 0; r < 4; r++) for (int c = 0; c < 4; c++) if (this[r, c] != other[r, c]) return false;
            return true;
        }

        public static bool operator ==(Transform a, Transform b) => a.Equals(b);
        public static bool operator !=(Transform a, Transform b) => !a.Equals(b);
        public override bool Equals(object obj) => obj is Transform t && Equals(t);
        public override int GetHashCode() => M00.GetHashCode() ^ M11.GetHashCode() ^ M22.GetHashCode() ^ M03.GetHashCode() ^ M13.GetHashCode() ^ M23.GetHashCode();
        public override string ToString() => string.Format(System.Globalization.CultureInfo.InvariantCulture, "R0=({0},{1},{2},{3}), R1=({4},{5},{6},{7}), R2=({8},{9},{10},{11}), R3=({12},{13},{14},{15})", M00, M01, M02, M03, M10, M11, M12, M13, M20, M21, M22, M23, M30, M31, M32, M33);
    }
}
