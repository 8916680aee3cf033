using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;
using RENDALOR.Alerts;
using RENDALOR.Resources;
using RENDALOR.Units.Absolute;
using RENDALOR.Units.Angle;
using RENDALOR.Units.Length;
using MathNet.Numerics;
using Newtonsoft.Json;
using Matrix = RENDALOR.Numerics.Matrix;
using Quaternion = RENDALOR.Numerics.Quaternion;
using Vector = RENDALOR.Numerics.Vector;

namespace RENDALOR.Spatial
{
    /// <summary>
    /// Data structure representing a 3-dimensional vector.
    /// </summary>
    [DataContract]
    public partial struct Vector3D : IDirection, IPosition, IRotation, ISpatialObject, ISpatialObject0D, IEquatable<Vector3D>
    {
        #region Private fields

        /// <summary>
        /// Specifies the number of decimal significant digits used for displaying three-dimensional vector values.
        /// </summary>
        private static readonly int DisplayPrecision = 6;

        /// <summary>
        /// Defines the dimension of a three-dimensional vector.
        /// </summary>
        private const int Dimension = 3;

        /// <summary>
        /// Three-dimensional vector represented as a value array.
        /// </summary>
        private double[] _values;

        /// <summary>
        /// <see langword="True"/> if values are set in the value array, otherwise <see langword="false"/>.
        /// </summary>
        private bool _areValuesSet;

        /// <summary>
        /// L1 or Manhattan norm of the three-dimensional vector.
        /// </summary>
        private double _l1Norm;

        /// <summary>
        /// L2 or Euclidean norm of the three-dimensional vector.
        /// </summary>
        /// <remarks>
        /// The L2 or Euclidean norm (or length) of a n-dimensional vector x is defined as:
        ///     |x| = (x1^2 + ... + xn^2)^½;
        /// </remarks>
        private double _l2Norm;

        /// <summary>
        /// Squared L2 or Euclidean norm of the three-dimensional vector.
        /// </summary>
        /// <remarks>
        /// The L2 or Euclidean norm (or length) of a n-dimensional vector x is defined as:
        ///     |x| = (x1^2 + ... + xn^2)^½;
        /// </remarks>
        private double _squaredNorm;

        /// <summary>
        /// <see langword="True"/> if the L1 Manhattan norm of the three-dimensional vector has already been computed.
        /// </summary>
        private bool _isL1NormComputed;

        /// <summary>
        /// <see langword="True"/> if the L2 Euclidean norm of the three-dimensional vector has already been computed.
        /// </summary>
        /// <remarks>
        /// The L2 or Euclidean norm (or length) of a n-dimensional vector x is defined as:
        ///     |x| = (x1^2 + ... + xn^2)^½;
        /// </remarks>
        private bool _isL2NormComputed;

        /// <summary>
        /// <see langword="True"/> if the squared L2 Euclidean norm of the three-dimensional vector has already been computed.
        /// </summary>
        /// <remarks>
        /// The L2 or Euclidean norm (or length) of a n-dimensional vector x is defined as:
        ///     |x| = (x1^2 + ... + xn^2)^½;
        /// </remarks>
        private bool _isSquaredNormComputed;

        #endregion

        #region Public static fields

        /// <summary>
        /// Represents the default <see cref="Vector3D"/> = (0, 0, 0) value.
        /// </summary>
        public static readonly Vector3D Default = new Vector3D(0, 0, 0);

        /// <summary>
        /// Represents a unit length vector in the positive direction of the x-axis in a Cartesian coordinate system.
        /// </summary>
        public static readonly Vector3D XAxis = new Vector3D(1, 0, 0);
        
        /// <summary>
        /// Represents a unit length vector in the positive direction of the y-axis in a Cartesian coordinate system.
        /// </summary>
        public static readonly Vector3D YAxis = new Vector3D(0, 1, 0);

        /// <summary>
        /// Represents a unit length vector in the positive direction of the z-axis in a Cartesian coordinate system.
        /// </summary>
        public static readonly Vector3D ZAxis = new Vector3D(0, 0, 1);

        /// <summary>
        /// Represents an invalid three-dimensional vector.
        /// </summary>
        public static readonly Vector3D Invalid = new Vector3D(double.NaN, double.NaN, double.NaN);

        #endregion

        #region Public fields

        /// <summary>
        /// X value of the three-dimensional vector.
        /// </summary>
        public readonly double X;

        /// <summary>
        /// Y value of the three-dimensional vector.
        /// </summary>
        public readonly double Y;

        /// <summary>
        /// Z value of the three-dimensional vector.
        /// </summary>
        public readonly double Z;

        /// <summary>
        /// Comparer class for comparing two three-dimensional vectors according to a given Cartesian axis.
        /// </summary>
        public class AxisComparer : IComparer<Vector3D>
        {
            /// <summary>
            /// Create a new axis comparer according to the given Cartesian axis.
            /// </summary>
            /// <param name="axis">X, Y, or Z axis to compare three-dimensional vectors with.</param>
            public AxisComparer(Axis axis)
            {
                Axis = axis;
            }

            /// <summary>
            /// Cartesian axis to sort three-dimensional vectors with.
            /// </summary>
            public Axis Axis { get; }

            /// <summary>
            /// Compare two three-dimensional vectors according to a given Cartesian axis.
            /// </summary>
            /// <param name="a">First three-dimensional vector.</param>
            /// <param name="b">Second three-dimensional vector.</param>
            public int Compare(Vector3D a, Vector3D b)
            {
                var comparison = 0;
                double value;
                
                switch (Axis)
                {
                    case Axis.X:
                        value = a.X;
                        comparison = value.CompareTo(b.X);
                        break;
                    case Axis.Y:
                        value = a.Y;
                        comparison = value.CompareTo(b.Y);
                        break;
                    case Axis.Z:
                        value = a.Z;
                        comparison = value.CompareTo(b.Z);
                        break;
                }

                return comparison;
            }
        }
        #endregion

        #region Public trait properties

        /// <summary>
        /// Number of values in a three-dimensional vector.
        /// </summary>
        public int Count => Dimension;

        /// <summary>
        /// Explicit X coordinate value.
        /// </summary>
        public m XCoordinate => (m)X;

        /// <summary>
        /// Explicit Y coordinate value.
        /// </summary>
        public m YCoordinate => (m)Y;

        /// <summary>
        /// Explicit Z coordinate value.
        /// </summary>
        public m ZCoordinate => (m)Z;

        /// <summary>
        /// L1 or Manhattan norm of the three-dimensional vector.
        /// </summary>
        public double ManhattanNorm
        {
            get
            {
                // Caching in a struct writes to this instance only. Reading the property on a
                // readonly field or an in parameter works on a defensive copy, so the result is
                // recomputed each time.
                if (!_isL1NormComputed)
                {
                    _l1Norm = GetL1Norm();
                    _isL1NormComputed = true;
                }

                return _l1Norm;
            }
        }

        /// <summary>
        /// L2 or Euclidean norm of the three-dimensional vector.
        /// </summary>
        /// <remarks>
        /// The L2 or Euclidean norm (or length) of a n-dimensional vector x is defined as:
        ///     |x| = (x1^2 + ... + xn^2)^½;
        /// </remarks>
        public double EuclideanNorm
        {
            get
            {
                if (!_isL2NormComputed)
                {
                    // Reuses the cached squared norm, so the squared and Euclidean norms are
                    // computed from the same sum.
                    _l2Norm = Math.Sqrt(SquaredNorm);
                    _isL2NormComputed = true;
                }

                return _l2Norm;
            }
        }

        /// <summary>
        /// Squared L2 or Euclidean norm of the three-dimensional vector.
        /// </summary>
        /// <remarks>
        /// The L2 or Euclidean norm (or length) of a n-dimensional vector x is defined as:
        ///     |x| = (x1^2 + ... + xn^2)^½;
        /// </remarks>
        public double SquaredNorm
        {
            get
            {
                if (!_isSquaredNormComputed)
                {
                    _squaredNorm = GetSquaredL2Norm();
                    _isSquaredNormComputed = true;
                }

                return _squaredNorm;
            }
        }

        /// <summary>
        /// Magnitude of <see cref="Vector3D"/>.
        /// </summary>
        public double Magnitude => EuclideanNorm;

        /// <summary>
        /// Value array representing the three-dimensional vector.
        /// </summary>
        public ReadOnlyCollection<double> Values
        {
            get
            {
                // The value array is built lazily on first access. Vectors made with the
                // three-value constructor have no array until then.
                if (!_areValuesSet)
                {
                    SetValues();
                }

                return Array.AsReadOnly(_values);
            }
        }

        /// <summary>
        /// Internal value array representing the three-dimensional vector.
        /// </summary>
        [DataMember]
        internal double[] values
        {
            get
            {
                if (!_areValuesSet)
                {
                    SetValues();
                }

                return _values;
            }
        }

        /// <summary>
        /// <see langword="True"/> if the vector is a valid vector, <see langword="false"/> if not.
        /// </summary>
        public bool IsValid => !double.IsNaN(X) && !double.IsNaN(Y) && !double.IsNaN(Z);

        /// <summary>
        /// Specifies the number of parameters of the three dimensional vector.
        /// </summary>
        /// <remarks>
        /// A three-dimensional vector always has 0 parameter dimensions.
        /// </remarks>
        public int ParameterDimensions => _parameterDimensions;
        #endregion

        #region Public constructors

        /// <summary>
        /// Create a new 3-dimensional vector from a value set <code>(x, y, z)</code>.
        /// </summary>
        /// <param name="x">X value of the three-dimensional vector.</param>
        /// <param name="y">Y value of the three-dimensional vector.</param>
        /// <param name="z">Z value of the three-dimensional vector.</param>
        public Vector3D(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;

            _values = null;
            _areValuesSet = false;
            _isL1NormComputed = false;
            _isL2NormComputed = false;
            _isSquaredNormComputed = false;
            _l1Norm = 0;
            _l2Norm = 0;
            _squaredNorm = 0;
        }

        /// <summary>
        /// Create a new 3-dimensional vector from a value array with values <code>[x, y, z]</code>.
        /// </summary>
        /// <param name="values">Values array.</param>
        [JsonConstructor]
        public Vector3D(double[] values)
        {
            // A null array falls back to a fresh copy of the default (0, 0, 0) array. Any other
            // array is stored as given and must have at least three elements.
            _values = values ?? Default.values;
            _areValuesSet = true;
            // X, Y and Z are readonly copies taken here; a write through the indexer rebuilds
            // the whole vector.
            X = _values[0];
            Y = _values[1];
            Z = _values[2];
            _isL1NormComputed = false;
            _isL2NormComputed = false;
            _isSquaredNormComputed = false;
            _l1Norm = 0;
            _l2Norm = 0;
            _squaredNorm = 0;
        }

        /// <summary>
        /// Create a new 3-dimensional vector from the given length values <code>[x, y, z]</code>.
        /// </summary>
        /// <param name="components">Values array.</param>
        public Vector3D(m[] components) : this(components[0], components[1], components[2]) { }

        /// <summary>
        /// Create a new 3-dimensional vector from the three given length values <code>(x, y, z)</code>.
        /// </summary>
        /// <param name="x">X value of the three-dimensional vector.</param>
        /// <param name="y">Y value of the three-dimensional vector.</param>
        /// <param name="z">Z value of the three-dimensional vector.</param>
        public Vector3D(m x, m y, m z) : this(x.Value, y.Value, z.Value) { }

        /// <summary>
        /// Create a new 3-dimensional vector of the same value for all values of the vector.
        /// </summary>
        /// <param name="initValue">Value for all vector values.</param>
        /// <remarks>
        /// The resulting vector will be a 3d vector of form <code>[initValue, initValue, initValue]</code>.
        /// </remarks>
        public Vector3D(double initValue) : this(initValue, initValue, initValue) { }

        /// <summary>
        /// Create a new 3-dimensional vector as a copy of an existing 3-dimensional vector.
        /// </summary>
        public Vector3D(in Vector3D vector) : this(vector.X, vector.Y, vector.Z) { }
        #endregion

        #region Public functions

        /// <summary>
        /// Specifies the number of parameters of the three dimensional vector.
        /// </summary>
        /// <remarks>
        /// A three-dimensional vector always has 0 parameter dimensions.
        /// </remarks>
        private const int _parameterDimensions = 0;

        /// <summary>
        /// Computes the angle between <code><b>this</b></code> and the given vector.
        /// </summary>
        /// <param name="vector">Vector to compute the angle with.</param>
        /// <returns>The angle between <code><b>this</b></code> and the given vector in range <code>[0; PI] (in rads) </code>.</returns>
        /// <remarks>
        /// <see href="https://www.dotnetperls.com/acos"/>
        /// </remarks>
        public rad Angle(in Vector3D vector)
        {
            var cos = default(double);

            // Normalize returns a zero vector unchanged, so a zero input gives a cosine of 0 and
            // an angle of PI/2 instead of NaN.
            var thisVector = Normalize();
            cos = thisVector.DotProduct(vector.Normalize());

            // Rounding can push the dot product of two unit vectors slightly outside [-1, 1],
            // where Math.Acos returns NaN. Values at or near the bounds are snapped to them.
            if (cos >= 1)
            {
                cos = 1;
            }
            else if (cos <= -1)
            {
                cos = -1;
            }
            else if (cos.AlmostEqual(1))
            {
                cos = 1;
            }
            else if (cos.AlmostEqual(-1))
            {
                cos = -1;
            }

            return (rad)Math.Acos(cos);
        }

        /// <summary>
        /// Computes the angle between <code><b>this</b></code> and the given vector with respect to a rotation axis.
        /// </summary>
        /// <param name="vector">Vector to compute the angle with.</param>
        /// <param name="axis">Rotation axis vector which <code><b>this</b></code> and <code>vector</code> are rotated about.</param>
        /// <returns>The angle between <code><b>this</b></code> and the given vector with respect to a rotation axis in range <code>[0; 2 * PI] (in rads) </code>.</returns>
        public rad OrientedAngle(in Vector3D vector, in Vector3D axis)
        {
            // The sign of vector against axis × this picks the side of the plane. On the positive
            // side the angle is kept, otherwise it is mirrored to 2*PI minus the angle.
            var crossProduct = CrossProduct(axis, this).Normalize();

            // Math.Sign returns an int, so a positive or zero dot product keeps the direct
            // angle, and only a negative one falls through to the mirrored branch.
            if (System.Math.Sign(DotProduct(crossProduct, vector)) >= 0)
            {
                return Angle(vector);
            }

            return (rad)(2 * Math.PI) - Angle(vector);
        }

        /// <summary>
        /// Tests whether the vector is parallel to the given vector (internal use only).
        /// </summary>
        /// <param name="other">Other vector to test against.</param>
        /// <returns><see langword="True"/> if <code><b>this</b></code> and the given vector are parallel, otherwise <see langword="false"/>.</returns>
        public bool IsParallelTo(in Vector3D other) =>
            1d.AlmostEqual(DotProduct(Normalize(), other.Normalize()));

        /// <summary>
        /// Tests whether the vector is perpendicular to the given vector (internal use only).
        /// </summary>
        /// <param name="other">Other vector to test against.</param>
        /// <returns><see langword="True"/> if <code><b>this</b></code> and the given vector are perpendicular, otherwise <see langword="false"/>.</returns>
        /// <remarks>Computation is performed using the dot product of the two vectors.</remarks>
        public bool IsPerpendicularTo(in Vector3D other) =>
            0d.AlmostEqual(DotProduct(this, other));

        /// <summary>
        /// Tests whether the vector is colinear to the given vector (internal use only).
        /// </summary>
        /// <param name="other">Other vector to test against.</param>
        /// <returns><see langword="True"/> if <code><b>this</b></code> and the given vector are colinear, otherwise <see langword="false"/>.</returns>
        public bool IsColinearTo(in Vector3D other) =>
            1d.AlmostEqual(Math.Abs(DotProduct(Normalize(), other.Normalize())));

        /// <summary>
        /// Computes the distance between this vector and a given point.
        /// </summary>
        /// <param name="point">The given point.</param>
        /// <returns>The distance between the point and this position according to a given norm.</returns>
        public m DistanceTo(in Vector3D point) =>
            (m)new Vector3D(this, point).Magnitude;

        /// <summary>
        /// Computes the squared distance between this point and a given point.
        /// </summary>
        /// <param name="point">The given point.</param>
        /// <remarks>The squared distance avoids computing the square root of the sum of squared differences, and is useful when comparing.</remarks>
        /// <returns>The squared distance between the point and this vector.</returns>
        public m SquaredDistanceTo(in Vector3D point) =>
            (m)new Vector3D(this, point).SquaredNorm;

        /// <summary>
        /// Computes the Euclidean distance between this position and the other one.
        /// </summary>
        /// <param name="other">The other position implementing <see cref="ISpatialObject" />.</param>
        /// <returns>The distance between the two positions.</returns>
        double ISpatialObject0D.DistanceTo(ISpatialObject0D other)
        {
            double distance;
            switch (other)
            {
                // A quaternion argument is measured through its X, Y and Z parts only, and the
                // real part is ignored. Any other type gives NaN.
                case Vector3D _:
                    var position = (Vector3D)other;
                    distance = DistanceTo(position).Value;
                    break;
                case Quaternion _:
                    var quaternion = (Quaternion)other;
                    var quaternionPosition = new Vector3D(quaternion.X, quaternion.Y, quaternion.Z);
                    distance = DistanceTo(quaternionPosition).Value;
                    break;
                default:
                    distance = double.NaN;
                    break;
            }

            return distance;
        }

        /// <summary>
        /// Computes the L_p norm of the three-dimensional vector.
        /// </summary>
        /// <param name="p">L_p norm parameter.</param>
        /// <returns>The L_p norm of the Euclidean vector.</returns>
        public double Norm(double p) =>
            p < 0
                ? throw new ArgumentOutOfRangeException(nameof(p), "Norm computation failed.")
                : p.AlmostEqual(2)
                    ? EuclideanNorm
                    : p.AlmostEqual(1)
                        ? ManhattanNorm
                        : double.IsPositiveInfinity(p)
                            ? throw new NotSupportedException()
                            : Math.Pow(Math.Pow(Math.Abs(X), p) + Math.Pow(Math.Abs(Y), p) + Math.Pow(Math.Abs(Z), p), 1 / p);

        /// <summary>
        /// Computes the L1 (Manhattan) norm of the three-dimensional vector.
        /// </summary>
        /// <returns>The L1 norm of the three-dimensional vector.</returns>
        private double GetL1Norm() =>
            Math.Abs(X) + Math.Abs(Y) + Math.Abs(Z);

        /// <summary>
        /// Computes the squared L2 (Euclidean) norm of a three-dimensional vector.
        /// </summary>
        /// <returns>The squared L2 norm of the three-dimensional vector.</returns>
        private double GetSquaredL2Norm() =>
            X*X + Y*Y + Z*Z;
        
        /// <summary>
        /// Computes the orthonormal basis with respect to <code>w</code>.
        /// </summary>
        /// <param name="w">Vector for which to compute an orthonormal basis.</param>
        /// <param name="u">Complementary basis vector of <code>w</code>.</param>
        /// <param name="v">Complementary basis vector of <code>u</code>.</param>
        public static void GetComplementBasis(in Vector3D w, out Vector3D u, out Vector3D v)
        {
            double r;
            // Drops the smaller of X and Y from the first complement vector so the square root
            // stays away from zero. The input w must be unit length for u, v, w to be orthonormal.
            if (Math.Abs(w.X) >= Math.Abs(w.Y))
            {
                r = InverseSqrt(w.X * w.X + w.Z * w.Z);
                // u is perpendicular to w and has unit length because of r. For example, w = (1,
                // 0, 0) gives u = (0, 0, 1) and v = (0, -1, 0).
                u = new Vector3D(-w.Z * r, 0, w.X * r);
                v = new Vector3D(w.Y * u.Z, w.Z * u.X - w.X * u.Z, -w.Y * u.X);
            }
            else
            {
                r = InverseSqrt(w.Y * w.Y + w.Z * w.Z);
                u = new Vector3D(0, w.Z * r, -w.Y * r);
                v = new Vector3D(w.Y * u.Z - w.Z * u.Y, -w.X * u.Z, w.X * u.Y);
            }
        }

        /// <summary>
        /// Computes the inverse square root of a value.
        /// </summary>
        /// <param name="value">Value from which to take the inverse square root.</param>
        /// <returns>The inverse square root of <code>value</code>.</returns>
        private static double InverseSqrt(double value) =>
            1 / Math.Sqrt(value);

        /// <summary>
        /// Compute the distance between two space positions.
        /// </summary>
        /// <param name="from"><see cref="IPosition" /> to compute distance from.</param>
        /// <param name="to"><see cref="IPosition" /> to compute distance to.</param>
        /// <param name="distance">Distance between the two points.</param>
        public static void TestDistanceTo(IPosition from, IPosition to, out Length distance) =>
            distance = (Length)((Vector3D)from).DistanceTo((Vector3D)to);

        /// <summary>
        /// Blend between two space position.
        /// </summary>
        /// <param name="from">Initial position.</param>
        /// <param name="to">Final position.</param>
        /// <param name="parameter">Parameter value between 0 and 1.</param>
        /// <param name="point">Linearly interpolated spatial point between <code>from</code> and <code> to</code>.</param>
        public static void Blend(IPosition from, IPosition to, double parameter, out IPosition point) =>
            point = InterpolateBlend((Vector3D)from, (Vector3D)to, parameter);

        /// <summary>
        /// Finds the transformation between two sets of points.
        /// </summary>
        /// <param name="setA">Initial set of points (source).</param>
        /// <param name="setB">Second set of points (target).</param>
        /// <param name="transform">Optimal transformation between the two given sets of points.</param>
        public static void FindTransformation(List<Vector3D> setA, List<Vector3D> setB, out MatrixFrame transform) =>
            transform = FindTransformation(setA, setB);

        /// <summary>
        /// Builds a displayable string from the current <see cref="Vector3D"/>.
        /// </summary>
        /// <returns>
        /// String version of the current <see cref="Vector3D"/> value.
        /// </returns>
        public override string ToString() =>
            IsValid
                ? $"[X: {Math.Round(X, DisplayPrecision)}, Y: {Math.Round(Y, DisplayPrecision)}, Z: {Math.Round(Z, DisplayPrecision)}]"
                : "Invalid 3D vector.";

        /// <summary>
        /// Converts a quaternion to axis-angle representation.
        /// </summary>
        /// <param name="quaternion">Quaternion to get axis-angle representation from.</param>
        /// <returns>Vector3D axis-angle representation of the quaternion.</returns>
        /// <exception cref="ArgumentInvalidAlert">Quaternion to axis-angle conversion failed.</exception>
        private static Vector3D QuaternionToAxisAngle(Quaternion quaternion)
        {
            if (!quaternion.IsValid)
                throw new ArgumentInvalidAlert(AlertTopics.Argument, AlertLevel.Error, "Quaternion to axis-angle conversion failed.", nameof(quaternion));

            double x, y, z, angle, scale;

            // The real part is cos(angle/2), so the angle is in [0, 2*PI]. A real part of 1 gives
            // angle 0 and a zero vector no matter what the axis is.
            angle = 2 * Math.Acos(quaternion.Real);
            // The scale is sin(angle/2), the length of the imaginary part of a unit quaternion.
            // When it is zero the imaginary part is used unscaled, which avoids dividing by zero.
            scale = Math.Sqrt(1 - (quaternion.Real * quaternion.Real));

            if (Absolute.Equal(scale, 0))
            {
                x = quaternion.X;
                y = quaternion.Y;
                z = quaternion.Z;
            }
            else
            {
                x = quaternion.X / scale;
                y = quaternion.Y / scale;
                z = quaternion.Z / scale;
            }
            
            // Axis-angle form is the unit axis scaled by the angle in radians. For example, a half
            // turn about Z gives (0, 0, PI).
            return new Vector3D(x * angle, y * angle, z * angle);
        }

        /// <summary>
        /// Converts a rotation matrix to axis-angle representation.
        /// </summary>
        /// <param name="rotationMatrix">Matrix to get axis-angle representation from.</param>
        /// <returns>Vector3D axis-angle representation of the matrix.</returns>
        /// <exception cref="ArgumentInvalidAlert">Matrix to axis-angle conversion failed.</exception>
        private static Vector3D MatrixToAxisAngle(RotationMatrix rotationMatrix)
        {
            var values = rotationMatrix.ToArray();

            // Rejects a matrix containing NaN and the all-zero matrix; both fall through to the
            // throw below.
            if (!values.Any(double.IsNaN) && !values.All(value => value.Equals(0d)))
            {
                double x, y, z, angle;

                var one = rotationMatrix.X.X;
                var two = rotationMatrix.X.Y;
                var three = rotationMatrix.X.Z;
                var four = rotationMatrix.Y.X;
                var five = rotationMatrix.Y.Y;
                var six = rotationMatrix.Y.Z;
                var seven = rotationMatrix.Z.X;
                var eight = rotationMatrix.Z.Y;
                var nine = rotationMatrix.Z.Z;

                double epsilonOne = 0.01;
                double epsilonTwo = 0.1;

                // Symmetric matrix: rotation angle is either zero or PI
                if ((Math.Abs(four - two) < epsilonOne) &&
                    (Math.Abs(seven - three) < epsilonOne) &&
                    (Math.Abs(eight - six) < epsilonOne))
                {
                    // Identity matrix: zero angle about an arbitrary axis
                    if ((Math.Abs(four + two) < epsilonTwo) &&
                        (Math.Abs(seven + three) < epsilonTwo) &&
                        (Math.Abs(eight + six) < epsilonTwo) &&
                        (Math.Abs(one + five + nine - 3) < epsilonTwo))
                    {
                        angle = 0;
                        x = 1;
                        y = 0;
                        z = 0;
                    }
                    else
                    {
                        angle = Math.PI;

                        var xx = (one + 1) / 2;
                        var yy = (five + 1) / 2;
                        var zz = (nine + 1) / 2;
                        var xy = (four + two) / 4;
                        var xz = (seven + three) / 4;
                        var yz = (eight + six) / 4;

                        // Takes the square root of the largest diagonal term so that the other two
                        // components are divided by the biggest available value.
                        if ((xx > yy) && (xx > zz))
                        {
                            // The hard-coded 0.7071 components are about 1/sqrt(2), so each
                            // fallback axis has unit length.
                            if (xx < epsilonOne)
                            {
                                x = 0;
                                y = 0.7071;
                                z = 0.7071;
                            }
                            else
                            {
                                x = Math.Sqrt(xx);
                                y = xy / x;
                                z = xz / x;
                            }
                        }
                        else if (yy > zz)
                        {
                            if (yy < epsilonOne)
                            {
                                x = 0.7071;
                                y = 0;
                                z = 0.7071;
                            }
                            else
                            {
                                y = Math.Sqrt(yy);
                                x = xy / y;
                                z = yz / y;
                            }
                        }
                        else
                        {
                            if (zz < epsilonOne)
                            {
                                x = 0.7071;
                                y = 0.7071;
                                z = 0;
                            }
                            else
                            {
                                z = Math.Sqrt(zz);
                                x = xz / z;
                                y = yz / z;
                            }
                        }
                    }
                }
                else
                {
                    // This norm is 2 * |sin(angle)| from the antisymmetric part. Values below
                    // 0.001 are set to 1 so the division below stays finite.
                    var norm = Math.Sqrt(((six - eight) * (six - eight)) + ((seven - three) * (seven - three)) + ((two - four) * (two - four)));

                    if (Math.Abs(norm) < 0.001)
                        norm = 1;

                    // The trace equals 1 + 2 * cos(angle). For example, a 90° rotation has trace
                    // 1, so the angle is acos(0) = PI/2.
                    angle = Math.Acos((one + five + nine - 1) / 2);
                    x = (six - eight) / norm;
                    y = (seven - three) / norm;
                    z = (two - four) / norm;
                }

                return new Vector3D(x * angle, y * angle, z * angle);
            }

            throw new ArgumentInvalidAlert(AlertTopics.Argument, AlertLevel.Error, "Matrix to axis-angle conversion failed.", "matrix");
        }

        /// <summary>
        /// Converts an Euler rotation to axis-angle representation.
        /// </summary>
        /// <param name="eulerRotation">Euler rotation to get axis-angle representation from.</param>
        /// <returns>Vector3D axis-angle representation of the Euler rotation.</returns>
        private static Vector3D EulerToAxisAngle(EulerRotation eulerRotation)
        {
            var quaternion = new Quaternion(eulerRotation);
            return QuaternionToAxisAngle(quaternion);
        }

        #region Cast operators
        /// <summary>
        /// Each cast passes the vector as a rotation vector in axis-angle form. Euler angles use Z,
        /// Y, X axis order.
        /// </summary>
        public static explicit operator Quaternion(Vector3D vector) =>
            new Quaternion(vector, true);

        public static explicit operator RotationMatrix(Vector3D vector) =>
            new RotationMatrix(vector, false);

        public static explicit operator EulerRotation(Vector3D vector) =>
            new EulerRotation(vector, Axis.Z, Axis.Y, Axis.X);
        #endregion

        /// <summary>
        /// Cast <see cref="Vector3D"/> to <see cref="Vector"/>.
        /// </summary>
        /// <param name="vector">Vector 3D to cast.</param>
        /// <returns>Generic RENDALOR vector with (X, Y, Z) value array.</returns>
        /// <remarks>
        /// See https://msdn.microsoft.com/en-us/library/yb3fd3tf.aspx for official documentation about explicit field type conversion implementation.
        /// </remarks>
        public static explicit operator Vector(Vector3D vector) =>
            new Vector(new[] { vector.X, vector.Y, vector.Z });

        /// <summary>
        /// Cast <see cref="Vector3D"/> to <see cref="MathNet.Numerics.LinearAlgebra.Double.DenseVector"/>.
        /// </summary>
        /// <param name="vector">Vector 3D to cast.</param>
        /// <returns>Generic MathNet dense vector with (X, Y, Z) value array.</returns>
        public static explicit operator MathNet.Numerics.LinearAlgebra.Double.DenseVector(Vector3D vector) =>
            new MathNet.Numerics.LinearAlgebra.Double.DenseVector(vector.values);
        #endregion

        #region Public indexer
        /// <summary>
        /// Value at the given index in the value array.
        /// </summary>
        /// <param name="i">Index of the value.</param>
        /// <returns>The value of the <code><b>this</b></code> three-dimensional vector at the given index in its value array.</returns>
        /// <exception cref="IndexOutOfRangeException">If the index is out of range.</exception>
        public double this[int i]
        {
            // The indexer goes through values, which fills the cache on first use. On a copy of
            // the struct, a write changes only that copy.
            get => values[i];
            // Writing here rebuilds the vector, so X, Y, Z and the cached norms follow the new value.
            set
            {
                var newValues = (double[])values.Clone();
                newValues[i] = value;
                this = new Vector3D(newValues);
            }
        }
        #endregion

        #region Public functions

        /// <summary>
        /// Get the value of <code><b>this</b></code> three-dimensional vector at the given index.
        /// </summary>
        /// <param name="index">Index.</param>
        /// <returns>The value of <code><b>this</b></code> three-dimensional vector at the given index in its value array.</returns>
        /// <exception cref="IndexOutOfRangeException">If the index is out of range.</exception>
        public double At(int index) => Values[index];
        #endregion

        #region Public overrides
        /// <summary>
        /// Implements value equality on the current <see cref="Vector3D"/> type.
        /// </summary>
        /// <param name="other">Object to test current object against for equality.</param>
        /// <returns>
        /// <see langword="True"/> if the object have the same value and are of the same type,
        /// <see langword="false"/> otherwise.
        /// </returns>
        public bool Equals(Vector3D other) =>
            Length.Equal(X, other.X) && Length.Equal(Y, other.Y) && Length.Equal(Z, other.Z);

        /// <summary>
        /// Implements value equality on the current <see cref="Vector3D"/> type.
        /// </summary>
        /// <param name="other">Object to test current object against for equality.</param>
        /// <param name="precision">Value precision.</param>
        /// <returns>
        /// <see langword="True"/> if the object have the same value and are of the same type,
        /// <see langword="false"/> otherwise.
        /// </returns>
        public bool Equals(Vector3D other, int precision) =>
            X.AlmostEqual(other.X, precision) &&
            Y.AlmostEqual(other.Y, precision) &&
            Z.AlmostEqual(other.Z, precision);

        /// <summary>
        /// Implements value equality on general objects (used to specialize on the
        /// current <see cref="Vector3D"/> type and call that implementation).
        /// </summary>
        /// <param name="obj">Object to test current object against for equality.</param>
        /// <returns>
        /// <see langword="True"/> if the object have the same value and are of the same type,
        /// <see langword="false"/> otherwise.
        /// </returns>
        /// <remarks>
        /// See https://msdn.microsoft.com/en-us/library/ms173147(VS.80).aspx for documentation regarding this override.
        /// </remarks>
        public override bool Equals(object obj) =>
            !(obj is null) && obj is Vector3D && Equals((Vector3D)obj);

        /// <summary>
        /// Equality operator.
        /// </summary>
        /// <param name="first">First <see cref="Vector3D"/> to test for equality.</param>
        /// <param name="second">Second <see cref="Vector3D"/> to test for equality.</param>
        /// <returns><see langword="True"/> if the two values are equal, otherwise <see langword="false"/>.</returns>
        public static bool operator ==(Vector3D first, Vector3D second) => 
            first.Equals(second);

        /// <summary>
        /// Inequality operator.
        /// </summary>
        /// <param name="first">First <see cref="Vector3D"/> to test for equality.</param>
        /// <param name="second">Second <see cref="Vector3D"/> to test for equality.</param>
        /// <returns><see langword="True"/> if the two values are different, otherwise <see langword="false"/>.</returns>
        public static bool operator !=(Vector3D first, Vector3D second) =>
            !first.Equals(second);

        /// <summary>
        /// GetHashCode implementation to reflect new type building on the previous type properties.
        /// </summary>
        /// <remarks>
        /// See https://msdn.microsoft.com/en-us/library/ms173147(VS.80).aspx for documentation regarding this override.
        /// </remarks>
        public override int GetHashCode()
        {
            unchecked
            {
                // The components are combined with a multiply and add under unchecked, so overflow
                // wraps around instead of throwing.
                var hash = -307843816;
                hash = hash * -1521134295 + X.GetHashCode();
                hash = hash * -1521134295 + Y.GetHashCode();
                hash = hash * -1521134295 + Z.GetHashCode();
                
                return hash;
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Internal method to set the values of the three-dimensional vector (the value array is set after it is accessed for the first time, to speed up look ups).
        /// </summary>
        private void SetValues()
        {
            _values = new double[3];
            _values[0] = X;
            _values[1] = Y;
            _values[2] = Z;
            _areValuesSet = true;
        }
        #endregion

        #region Vector functions

        /// <summary>
        /// Normalize the vector to unity (length = 1).
        /// </summary>
        /// <returns>Returns a unit vector of <code><b>this</b></code> three-dimensional vector with respect to the <see cref="EuclideanNorm"/> norm.</returns>
        public Vector3D Normalize() =>
            Normalize(this, Magnitude);

        /// <summary>
        /// Normalize the vector to unity (length = 1) with respect to a given norm.
        /// </summary>
        /// <param name="norm">Norm to normalize <code><b>this</b></code> three-dimensional vector to.</param>
        /// <returns>Returns a unit vector of <code><b>this</b></code> three-dimensional vector with respect to a given norm.</returns>
        public Vector3D Normalize(double norm) =>
            Normalize(this, norm);

        /// <summary>
        /// Normalize the vector to unity (length = 1).
        /// </summary>
        /// <returns>Returns a unit vector of <code>vector</code> with respect to the given norm.</returns>
        public static Vector3D Normalize(in Vector3D vector, double norm) => !norm.AlmostEqual(1) && !norm.AlmostEqual(0) ? new Vector3D(vector.X / norm, vector.Y / norm, vector.Z / norm) : vector;

        /// <summary>
        /// Negate the vector (scalar multiplication by -1).
        /// </summary>
        /// <returns>Returns opposite vector of <code><b>this</b></code> three-dimensional vector.</returns>
        public Vector3D Negate() =>
            -this;

        /// <summary>
        /// Opposite vector difference (this minus other).
        /// </summary>
        /// <param name="vector">Three-dimensional vector to compute the opposite of.</param>
        /// <returns>Returns an opposite vector of the <code>vector</code></returns>
        public static Vector3D operator -(in Vector3D vector) =>
            new Vector3D(-vector.X, -vector.Y, -vector.Z);

        /// <summary>
        /// Vector addition.
        /// </summary>
        /// <param name="firstVector">First three-dimensional vector.</param>
        /// <param name="secondVector">Second three-dimensional vector.</param>
        /// <returns>The vector sum of two three-dimensional vectors <code><b>this</b></code> and <code>other</code> (y = <code><b>this</b></code> + <code>other</code>).</returns>
        public static Vector3D operator +(in Vector3D firstVector, in Vector3D secondVector) =>
            new Vector3D(firstVector.X + secondVector.X, firstVector.Y + secondVector.Y, firstVector.Z + secondVector.Z);

        /// <summary>
        /// Scalar addition.
        /// </summary>
        /// <param name="vector">Three-dimensional vector.</param>
        /// <param name="scalar">Scalar to add.</param>
        /// <returns>Linear scalar addition of a given three-dimensional vector with a scalar value.</returns>
        public static Vector3D operator +(in Vector3D vector, double scalar) =>
            new Vector3D(vector.X + scalar, vector.Y + scalar, vector.Z + scalar);

        /// <summary>
        /// Vector subtraction.
        /// </summary>
        /// <param name="firstVector">First three-dimensional vector.</param>
        /// <param name="secondVector">Second three-dimensional vector.</param>
        /// <returns>The vector difference of two n-dimensional vectors <code><b>this</b></code> and <code>other</code> (y = <code><b>this</b></code> - <code>other</code>).</returns>
        public static Vector3D operator -(in Vector3D firstVector, in Vector3D secondVector) =>
            new Vector3D(firstVector.X - secondVector.X, firstVector.Y - secondVector.Y, firstVector.Z - secondVector.Z);

        /// <summary>
        /// Scalar subtraction.
        /// </summary>
        /// <param name="firstVector">Three-dimensional vector.</param>
        /// <param name="scalar">Scalar to subtract.</param>
        /// <returns>Linear scalar subtraction of a given n-dimensional vector with a scalar value.</returns>
        public static Vector3D operator -(in Vector3D firstVector, double scalar) =>
            new Vector3D(firstVector.X - scalar, firstVector.Y - scalar, firstVector.Z - scalar);

        /// <summary>
        /// Vector scalar multiplication.
        /// </summary>
        /// <param name="vector">Three-dimensional vector.</param>
        /// <param name="scalar">Scalar to multiple <code><b>this</b></code> vector with.</param>
        /// <returns>Returns the result of the multiplication of a given three-dimensional vector with a scalar value.</returns>
        public static Vector3D operator *(in Vector3D vector, double scalar) => new Vector3D(vector.X * scalar, vector.Y * scalar, vector.Z * scalar);

        /// <summary>
        /// Item-wise multiplication.
        /// </summary>
        /// <param name="vector">Three-dimensional vector.</param>
        /// <returns>Returns the result of the item-wise multiplication of a given three-dimensional vector with another given three-dimensional vector.</returns>
        public Vector3D MultiplyItemwise(in Vector3D vector) =>
            new Vector3D(X * vector.X, Y * vector.Y, Z * vector.Z);

        /// <summary>
        /// Vector (cross) product with respect to the Cartesian space.
        /// </summary>
        /// <param name="vector">Three-dimensional vector.</param>
        /// <returns>The orientation of a given three-dimensional vector with respect to the current vector.</returns>
        public Vector3D CrossProduct(in Vector3D vector) =>
            CrossProduct(this, vector);

        /// <summary>
        /// Vector (cross) product with respect to the Cartesian space.
        /// </summary>
        /// <param name="firstVector">First three-dimensional vector.</param>
        /// <param name="secondVector">Second three-dimensional vector.</param>
        /// <returns>The orientation of a given three-dimensional vector with respect to a second given three-dimensional vector.</returns>
        public static Vector3D CrossProduct(in Vector3D firstVector, in Vector3D secondVector) =>
            new Vector3D(firstVector.Y * secondVector.Z - firstVector.Z * secondVector.Y, -firstVector.X * secondVector.Z + firstVector.Z * secondVector.X, firstVector.X * secondVector.Y - firstVector.Y * secondVector.X);

        /// <summary>
        /// Vector (dot) product
        /// </summary>
        /// <param name="vector">three-dimensional vector.</param>
        /// <returns>The dot product resulting from multiplying a given three-dimensional vector with the current vector.</returns>
        public double DotProduct(in Vector3D vector) =>
            DotProduct(this, vector);

        /// <summary>
        /// Vector (dot) product
        /// </summary>
        /// <param name="firstVector">First three-dimensional vector.</param>
        /// <param name="secondVector">Second three-dimensional vector.</param>
        /// <returns>The dot product resulting from multiplying two three-dimensional vectors.</returns>
        public static double DotProduct(in Vector3D firstVector, in Vector3D secondVector) =>
            firstVector.X * secondVector.X + firstVector.Y * secondVector.Y + firstVector.Z * secondVector.Z;

        /// <summary>
        /// Division by scalar.
        /// </summary>
        /// <param name="vector">Three-dimensional vector to divide by the scalar.</param>
        /// <param name="scalar">Scalar to divide the vector by.</param>
        /// <returns>Returns a three-dimensional vector that is the non-zero scalar division of the given vector.</returns>
        /// <exception cref="DivideByZeroException">If <code>scalar</code> is zero.</exception>
        public static Vector3D operator /(in Vector3D vector, double scalar) =>
            !(Math.Abs(scalar) > 0)
                ? throw new DivideByZeroException("Vector division failed.")
                : new Vector3D(vector.X / scalar, vector.Y / scalar, vector.Z / scalar);

        /// <summary>
        /// Take the average of a list of three-dimensional vectors.
        /// </summary>
        /// <param name="vectors"><code>IEnumerable</code> of three-dimensional vectors whose average is to be computed.</param>
        /// <returns>Average three-dimensional vector of the set of vectors.</returns>
        public static Vector3D Average(IEnumerable<Vector3D> vectors)
        {
            var valuesX = default(double);
            var valuesY = default(double);
            var valuesZ = default(double);
            var count = 0;

            // Walks the sequence once, so lazy or single-pass enumerables are read only one time.
            using (var enumerator = vectors.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    var current = enumerator.Current;
                    valuesX += current.X;
                    valuesY += current.Y;
                    valuesZ += current.Z;
                    count++;
                }
            }

            // An empty sequence makes count 0, so every component is 0/0, which is NaN, and the
            // result is not valid.
            return new Vector3D(valuesX / count, valuesY / count, valuesZ / count);
        }

        /// <summary>
        /// Take the average of a variable number of three-dimensional vectors.
        /// </summary>
        /// <param name="vectors"><code>IEnumerable</code> of three-dimensional vectors whose average is to be computed.</param>
        /// <returns>Average three-dimensional vector of the set of vectors.</returns>
        public static Vector3D Average(params Vector3D[] vectors) =>
            Average(vectors.AsEnumerable());

        /// <summary>
        /// Interpolate blend between a given vector and the current vector, with respect to the given linear parameter value between 0 (exclusive) and 1 (inclusive).
        /// </summary>
        /// <param name="end">Three-dimensional vector.</param>
        /// <param name="parameter">Linear parameter between 0 (exclusive) and 1 (inclusive).</param>
        /// <returns>A linearly blended three-dimensional vector.</returns>
        /// <exception cref="ArgumentOutOfRangeException">If the interpolation parameter is not between 0 (exclusive) and 1 (inclusive).</exception>
        /// <remarks>The interpolation is computed according to y = this + parameter * (other - this).</remarks>
        public Vector3D InterpolateBlend(Vector3D end, double parameter) =>
            InterpolateBlend(this, end, parameter);

        /// <summary>
        /// Interpolate between a given vector and the current vector, with respect to the given linear parameter value between 0 (exclusive) and 1 (inclusive).
        /// </summary>
        /// <param name="end">Three-dimensional vector.</param>
        /// <param name="parameter">Linear parameter between 0 (exclusive) and 1 (inclusive).</param>
        /// <returns>A linearly blended three-dimensional vector.</returns>
        /// <exception cref="ArgumentOutOfRangeException">If the interpolation parameter is not between 0 (exclusive) and 1 (inclusive).</exception>
        /// <remarks>The interpolation is computed according to y = this + parameter * (other - this).</remarks>
        public Vector3D Interpolate(Vector3D end, double parameter) =>
            Interpolate(this, end, parameter);

        /// <summary>
        /// Find the transformation between two datasets of points.
        /// </summary>
        /// <param name="setA">First dataset of points (source).</param>
        /// <param name="setB">Second dataset of points (target).</param>
        /// <returns>Returns the transformation between two given datasets of points.</returns>
        public static MatrixFrame FindTransformation(List<Vector3D> setA, List<Vector3D> setB)
        {
            var vectors = CreatePointPairs(setA, setB);
            return FindTransformation(vectors);
        }

        /// <summary>
        /// Create pairs of points to compute the transformation between two datasets of points.
        /// </summary>
        /// <param name="setA">First dataset of points (source).</param>
        /// <param name="setB">Second dataset of points (target).</param>
        private static List<KeyValuePair<Vector, Vector>> CreatePointPairs(List<Vector3D> setA, List<Vector3D> setB)
        {
            // The point sets are paired by index, so unequal sizes are rejected before any pairing
            // is done.
            if (setA.Count != setB.Count)
                throw new ArgumentInvalidAlert(AlertTopics.Argument, AlertLevel.Warning, "Point Cloud Alignment Failed", "The two sets of points are not the same size.");

            // Pairs element i of setA with element i of setB, so the order of the lists defines
            // the correspondence.
            return setA.Select((t, i) => new KeyValuePair<Vector, Vector>((Vector)t, (Vector)setB[i])).ToList();
        }

        /// <summary>
        /// Find the transformation between two datasets of points.
        /// </summary>
        /// <param name="vectors"><see cref="List{T}"/> of <see cref="KeyValuePair{TKey,TValue}"/> of <see cref="Vector"/> of pairs of two source and target points.</param>
        /// <returns>Returns the transformation between two given datasets of points.</returns>
        /// <remarks>
        /// <see href="https://igl.ethz.ch/projects/ARAP/svd_rot.pdf"/>
        ///     Kabsch W., "A solution for the best rotation to relate two sets of vectors", Acta Cryst. (1976). A32, pp. 922 - 923
        /// </remarks>
        private static MatrixFrame FindTransformation(List<KeyValuePair<Vector, Vector>> vectors)
        {
            // Builds the cross-covariance of the paired points; center and central are the two
            // centroids that later fix the translation, so pairs must stay in matching order.
            var covariance = Matrix.CreateCovariance(vectors, out var center, out var central);

            // V * D * WT = SVD.Compute(Covariance);
            var svd = covariance.Svd(true);

            // R = U * VT;
            var rotation = (Matrix) svd.U.Multiply(svd.VT);

            // t = Center - R * Central;
            var translation = center - rotation.Multiply(central);

            // The translation array feeds the Vector3D array constructor, which reads indices 0 to
            // 2 and keeps the array itself rather than a copy; the rotation values go to
            // RotationMatrix with its second argument true.
            return new MatrixFrame(new Vector3D(translation.Values), new RotationMatrix(rotation.Values, true));
        }

        /// <summary>
        /// Relocate the three-dimensional vector from one spatial frame to another.
        /// </summary>
        /// <param name="reference">Ground reference frame.</param>
        /// <param name="target">Frame to relocate the three-dimensional vector to.</param>
        /// <returns>Returns the location of the three-dimensional vector in the new transformed frame.</returns>
        public Vector3D Relocate(MatrixFrame reference, MatrixFrame target) =>
            target.Multiply(reference.InverseMultiply(this));

        /// <summary>
        /// Rotate the vector between two Cartesian points using the Kabsch algorithm.
        /// </summary>
        /// <param name="rotation">rotation matrix to apply to the n-dimensional vector.</param>
        /// <returns>Rotate the X, Y, and Z components of the n-dimensional vector using the Kabsch algorithm.</returns>
        public Vector3D Rotate(RotationMatrix rotation) =>
            Transform(new MatrixFrame(Default, rotation));

        /// <summary>
        /// Rotate the three-dimensional vector about an axis and a given angle in a specified reference frame.
        /// </summary>
        /// <param name="frame">Reference axis frame to rotate the point about.</param>
        /// <param name="angle">Angle to rotate the point about the axis.</param>
        /// <returns>Rotated Cartesian point about an axis and a given angle in a specified reference frame.</returns>
        public Vector3D Rotate(MatrixFrame frame, rad angle) => Relocate(frame, new MatrixFrame(frame.Position, frame.Rotation.Rotate(frame, angle)));

        /// <summary>
        /// Rotate the three-dimensional vector around an axis defined by another vector, by a specified angle.
        /// </summary>
        /// <param name="vector">Vector representing the axis to rotate about.</param>
        /// <param name="angle">Angle to rotate about the axis.</param>
        /// <returns>Returns the current vector rotated by the given angle around the axis specified by a vector.</returns> 
        public Vector3D Rotate(Vector3D vector, Angle angle) => Transform(new MatrixFrame(Default, new RotationMatrix(vector, angle)));

        /// <summary>
        /// Rotate the three-dimensional vector using a specified angle.
        /// </summary>
        /// <param name="vector">Vector defining the axis and angle used for rotation.</param>
        /// <returns>Returns the rotated current vector around the axis and angle specified by the given vector.</returns> 
        public Vector3D Rotate(Vector3D vector) => Rotate(vector, new Angle((rad) vector.Magnitude));

        /// <summary>
        /// Transform the vector using the specified rotation matrix (currently, only supports SO(3)).
        /// </summary>
        /// <param name="transformation">Transformation frame to apply.</param>
        /// <returns>Returns the rotated vector according to the given rotation matrix.</returns>
        public Vector3D Transform(MatrixFrame transformation) =>
            transformation.Multiply(this);
        #endregion
    }
}
