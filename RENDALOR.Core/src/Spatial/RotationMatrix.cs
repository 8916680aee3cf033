using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using RENDALOR.Numerics;
using RENDALOR.Units.Angle;
using MathNet.Numerics;
using Newtonsoft.Json;

namespace RENDALOR.Spatial
{
    /// <summary>
    ///     3×3 rotation matrix, stored column-wise like <see cref="MatrixFrame" />: columns 0, 1 and 2 are the
    ///     X, Y and Z axes of the rotated frame.
    /// </summary>
    [DataContract]
    public class RotationMatrix : IRotation, IEquatable<RotationMatrix>
    {
        private const int Dimension = 3;

        [Browsable(false)]
        [DataMember]
        private readonly double[][] values;

        private ReadOnlyCollection<ReadOnlyCollection<double>> _readOnlyValues;

        /// <summary>
        ///     The identity rotation.
        /// </summary>
        public static RotationMatrix Identity => new RotationMatrix(SquareMatrixHelpers.Identity(Dimension));

        #region Constructors

        public RotationMatrix() : this(SquareMatrixHelpers.Identity(Dimension))
        {
        }

        /// <summary>
        ///     Builds from the three columns (X, Y and Z axes). A null array gives the identity.
        /// </summary>
        [JsonConstructor]
        public RotationMatrix(double[][] values)
        {
            this.values = values == null
                ? SquareMatrixHelpers.Identity(Dimension)
                : values.Select(column => new[] { column[0], column[1], column[2] }).ToArray();
        }

        /// <summary>
        ///     Builds from nine values, read column by column unless <paramref name="fromColumnWise" /> is false.
        /// </summary>
        public RotationMatrix(double[] values, bool fromColumnWise = true) : this(fromColumnWise
            ? values.FromColumnWiseArray(Dimension)
            : values.FromRowWiseArray(Dimension))
        {
        }

        public RotationMatrix(RotationMatrix rotation) : this(rotation.values)
        {
        }

        /// <summary>
        ///     Builds from the three axes; with <paramref name="normalize" /> each axis is scaled to unit length.
        /// </summary>
        public RotationMatrix(in Vector3D xAxis, in Vector3D yAxis, in Vector3D zAxis, bool normalize = true)
        {
            var x = normalize ? xAxis.Normalize() : xAxis;
            var y = normalize ? yAxis.Normalize() : yAxis;
            var z = normalize ? zAxis.Normalize() : zAxis;

            values = new[]
            {
                new[] { x.X, x.Y, x.Z },
                new[] { y.X, y.Y, y.Z },
                new[] { z.X, z.Y, z.Z }
            };
        }

        /// <summary>
        ///     Rotation of <paramref name="angle" /> about <paramref name="axis" /> (Rodrigues' formula). The axis is
        ///     normalized first.
        /// </summary>
        public RotationMatrix(Vector3D axis, rad angle)
        {
            values = AxisAngleToColumns(axis.Normalize(), angle.Value);
        }

        public RotationMatrix(Vector3D axis, Angle angle) : this(axis, (rad)angle.Value.InSystemUnits())
        {
        }

        /// <summary>
        ///     With <paramref name="isNormal" /> the Z axis is aligned with the vector and the X and Y axes are chosen
        ///     arbitrarily perpendicular to it. Otherwise the vector is read as a rotation vector: its direction is the
        ///     axis and its length the angle in radians.
        /// </summary>
        public RotationMatrix(Vector3D vector, bool isNormal)
        {
            if (isNormal)
            {
                var z = vector.Normalize();

                // The world axis least aligned with the normal gives a well-conditioned X axis.
                var helper = Math.Abs(z.X) <= Math.Abs(z.Y) && Math.Abs(z.X) <= Math.Abs(z.Z)
                    ? Vector3D.XAxis
                    : Math.Abs(z.Y) <= Math.Abs(z.Z)
                        ? Vector3D.YAxis
                        : Vector3D.ZAxis;

                var x = Vector3D.CrossProduct(helper, z).Normalize();
                var y = Vector3D.CrossProduct(z, x);

                values = new[]
                {
                    new[] { x.X, x.Y, x.Z },
                    new[] { y.X, y.Y, y.Z },
                    new[] { z.X, z.Y, z.Z }
                };
            }
            else
            {
                var angle = vector.Magnitude;

                values = angle.AlmostEqual(0d)
                    ? SquareMatrixHelpers.Identity(Dimension)
                    : AxisAngleToColumns(vector / angle, angle);
            }
        }

        /// <summary>
        ///     Builds from a quaternion, normalized first.
        /// </summary>
        public RotationMatrix(Quaternion quaternion)
        {
            var q = quaternion.Normalize();
            double w = q.Real, x = q.X, y = q.Y, z = q.Z;

            values = new[]
            {
                new[] { 1 - 2 * (y * y + z * z), 2 * (x * y + w * z), 2 * (x * z - w * y) },
                new[] { 2 * (x * y - w * z), 1 - 2 * (x * x + z * z), 2 * (y * z + w * x) },
                new[] { 2 * (x * z + w * y), 2 * (y * z - w * x), 1 - 2 * (x * x + y * y) }
            };
        }

        public RotationMatrix(EulerRotation eulerRotation) : this(new Quaternion(eulerRotation))
        {
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        ///     Column-wise values: Values[i][j] is row j of axis column i.
        /// </summary>
        [Browsable(false)]
        public ReadOnlyCollection<ReadOnlyCollection<double>> Values
            => _readOnlyValues ?? (_readOnlyValues =
                   new ReadOnlyCollection<ReadOnlyCollection<double>>(
                       values.Select(v => Array.AsReadOnly(v)).ToList()));

        /// <summary>
        ///     The axis column at <paramref name="column" /> (0 X, 1 Y, 2 Z).
        /// </summary>
        public Vector3D this[int column] => new Vector3D(values[column][0], values[column][1], values[column][2]);

        public Vector3D X => this[0];

        public Vector3D Y => this[1];

        public Vector3D Z => this[2];

        public bool IsValid => values.All(column => column.All(value => !double.IsNaN(value)));

        public double Determinant => values.GetDeterminant(Dimension);

        #endregion Properties

        #region Operations

        /// <summary>
        ///     The nine values, column by column.
        /// </summary>
        public double[] ToArray() => values.ToColumnWiseArray(Dimension);

        /// <summary>
        ///     Matrix product this · <paramref name="other" />: <paramref name="other" /> is applied in this
        ///     rotation's own axes.
        /// </summary>
        public RotationMatrix Multiply(RotationMatrix other) => new RotationMatrix(Product(values, other.values));

        /// <summary>
        ///     Applies <paramref name="rotation" /> in world axes: rotation · this.
        /// </summary>
        public RotationMatrix Rotate(RotationMatrix rotation) => rotation.Multiply(this);

        /// <summary>
        ///     Turns by <paramref name="angle" /> about <paramref name="axis" />, given in world axes.
        /// </summary>
        public RotationMatrix Rotate(Vector3D axis, rad angle) => Rotate(new RotationMatrix(axis, angle));

        /// <summary>
        ///     Turns by <paramref name="angle" /> about the Z axis of <paramref name="frame" />.
        /// </summary>
        public RotationMatrix Rotate(MatrixFrame frame, rad angle) => Rotate(new RotationMatrix(frame.Rotation.Z, angle));

        /// <summary>
        ///     Turns by <paramref name="angle" /> about this rotation's own X axis.
        /// </summary>
        public RotationMatrix RotateAroundX(rad angle) => Multiply(new RotationMatrix(Vector3D.XAxis, angle));

        public RotationMatrix RotateAroundY(rad angle) => Multiply(new RotationMatrix(Vector3D.YAxis, angle));

        public RotationMatrix RotateAroundZ(rad angle) => Multiply(new RotationMatrix(Vector3D.ZAxis, angle));

        /// <summary>
        ///     The inverse rotation, which for a rotation matrix is its transpose.
        /// </summary>
        public RotationMatrix Inverse() => new RotationMatrix(values.Transpose(Dimension));

        public RotationMatrix Transpose() => Inverse();

        public RotationMatrix Clone() => new RotationMatrix(values);

        public Vector3D Multiply(Vector3D vector) => X * vector.X + Y * vector.Y + Z * vector.Z;

        public static RotationMatrix operator *(RotationMatrix first, RotationMatrix second) => first.Multiply(second);

        public static Vector3D operator *(RotationMatrix rotation, Vector3D vector) => rotation.Multiply(vector);

        public static explicit operator Quaternion(RotationMatrix rotation) => new Quaternion(rotation);

        public static explicit operator EulerRotation(RotationMatrix rotation) => new EulerRotation(rotation);

        private static double[][] AxisAngleToColumns(Vector3D u, double angle)
        {
            var c = Math.Cos(angle);
            var s = Math.Sin(angle);
            var t = 1 - c;

            return new[]
            {
                new[] { t * u.X * u.X + c, t * u.X * u.Y + s * u.Z, t * u.X * u.Z - s * u.Y },
                new[] { t * u.X * u.Y - s * u.Z, t * u.Y * u.Y + c, t * u.Y * u.Z + s * u.X },
                new[] { t * u.X * u.Z + s * u.Y, t * u.Y * u.Z - s * u.X, t * u.Z * u.Z + c }
            };
        }

        /// <summary>
        ///     Product of two column-wise matrices: column j of the result is a applied to column j of b.
        /// </summary>
        private static double[][] Product(double[][] a, double[][] b)
        {
            var result = new double[Dimension][];

            for (var j = 0; j < Dimension; j++)
            {
                result[j] = new double[Dimension];

                for (var i = 0; i < Dimension; i++)
                    result[j][i] = a[0][i] * b[j][0] + a[1][i] * b[j][1] + a[2][i] * b[j][2];
            }

            return result;
        }

        #endregion Operations

        #region Equality

        public bool Equals(RotationMatrix other)
        {
            if (other is null) return false;

            if (ReferenceEquals(this, other)) return true;

            return X.Equals(other.X) && Y.Equals(other.Y) && Z.Equals(other.Z);
        }

        public bool Equals(RotationMatrix other, int precision) =>
            !(other is null) && X.Equals(other.X, precision) && Y.Equals(other.Y, precision) && Z.Equals(other.Z, precision);

        public override bool Equals(object obj) => Equals(obj as RotationMatrix);

        public override int GetHashCode() => (((X.GetHashCode() * 397) ^ Y.GetHashCode()) * 397) ^ Z.GetHashCode();

        public override string ToString() =>
            IsValid ? $"[X:{X}, Y:{Y}, Z:{Z}]" : "Invalid Rotation Matrix";

        #endregion Equality
    }
}
