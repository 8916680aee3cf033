/*
 * Represents a rigid transformation as a 4x4 homogeneous matrix held as four column arrays:
 * columns 0-2 carry the rotation axes with a trailing 0, and column 3 carries the origin with a
 * trailing 1. A separate position vector and rotation matrix are kept in step with those columns.
 * Factory methods build frames from axis-angle data, three axes, Denavit-Hartenberg parameters, or
 * Euler and quaternion frames, optionally expressed in a reference frame, and the Decompose
 * methods undo that by first moving the frame into the reference. Arithmetic goes through array
 * extension methods and rebuilds a new frame from the resulting columns, while the Position and
 * Rotation setters mutate in place. A lazily computed determinant and a lazily built read-only
 * view are cached, and both must be invalidated when columns change.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Kinematics;
using RENDALOR.Kinematics.Solvers.Forward;
using RENDALOR.Numerics;
using RENDALOR.Spatial.Curves;
using RENDALOR.Spatial.Intersections;
using RENDALOR.Units.Absolute;
using RENDALOR.Units.Angle;
using RENDALOR.Units.Length;
using MathNet.Numerics;
using Newtonsoft.Json;

namespace RENDALOR.Spatial
{
    /// <inheritdoc cref="IFrame{TFrame,TPosition,TRotation}" />
    /// <summary>
    ///     element of the land of rotation and translation
    /// </summary>
    /// <remarks>
    ///     <see href="https://en.wikipedia.org/wiki/Rigid_transformation#Mathematical_representation">Wikipedia</see>
    /// </remarks>
    [DataContract]
    public partial class MatrixFrame
        : ISpatialObject2D,
          IFrame<MatrixFrame, Vector3D, RotationMatrix>,
          IHAL_Transformable<MatrixFrame, MatrixFrame, Vector3D, RotationMatrix>,
          IIntersectable<Line>,
          IIntersectable<Arc>,
          IIntersectable<Circle>,
          IIntersectable<MatrixFrame>,
          IEligibleForFkReturn
    {
        /// <summary>
        /// Value returned by ParameterDimensions for the ISpatialObject2D contract.
        /// </summary>
        private const int _parameterDimensions = 2;


        #region FunctionSuites

        /// <summary>
        /// Identifier that the Function and FunctionSet attributes of the four axis-angle Create
        /// overloads share, so they land in one function set; the neighbouring constants are opaque
        /// identifiers used the same way.
        /// </summary>
        private const string AxisAngleFunctionSet = "e4493092-5b55-4b8b-8302-6f1e9486e827";
        /// <summary>
        /// Groups the two matrix-form Decompose overloads into one function set.
        /// </summary>
        private const string DecomposeMatrixSet = "2d03be3c-5934-4cf1-a94f-0b6469d081c1";
        private const string MatrixFrameComponent = "{904B7C52-A0AB-4A65-9FDF-6AC38E26F809}";
        private const string MatrixFramePropertiesComponent = "{D69B43CD-9518-440C-94D7-656B4CA23DA7}";
        private const string MatrixFrameOperationComponent = "{65010FE3-6861-4688-AAB7-C1581D7CDB95}";
        private const string MultiplyMatrixFrame = "433ec1fa-8550-47b6-af18-6c575909cb06";

        #endregion FunctionSuites

        /// <summary>
        /// Size of the homogeneous matrix; passed to every array helper so that they treat values
        /// as 4x4.
        /// </summary>
        private const int Dimension = 4;
        /// <summary>
        /// Determinant cache: _determinant holds NaN until the Determinant getter computes it and
        /// sets this flag, and the Rotation setter clears the flag because it replaces columns 0-2.
        /// </summary>
        private bool _isDeterminantComputed;
        private double _determinant;

        /// <summary>
        /// Set only by the object initializer of Identity; it makes the Position and Rotation
        /// setters throw, so the shared instance cannot be changed through them.
        /// </summary>
        private bool _isIdentityConstant;

        #region Constants

        /// <summary>
        ///     Wrapper around general matrix. General matrices are assumed to be rectangular, while this one is square.
        /// </summary>
        [Browsable(false)]
        [DataMember]
        private readonly double[][] values;

        /// <summary>
        ///     Read-only version of the matrix values.
        /// </summary>
        /// <value>
        ///     The values.
        /// </value>
        private ReadOnlyCollection<ReadOnlyCollection<double>> _readOnlyValues;

        /// <summary>
        /// Mirrors the first three entries of column 3 of values; every constructor and the
        /// Position setter write both together.
        /// </summary>
        private Vector3D _position;

        /// <summary>
        /// Mirrors columns 0-2 of values, column i holding the i-th axis; the Rotation setter
        /// writes both together.
        /// </summary>
        private RotationMatrix _rotation;

        /// <summary>
        /// True only when both the origin and the rotation report themselves valid.
        /// </summary>
        [Browsable(false)]
        public bool IsValid => Position.IsValid && Rotation.IsValid;

        [Browsable(false)]
        public int ParameterDimensions => _parameterDimensions;

        /// <summary>
        ///     ax+by+cz+d=0
        /// </summary>
        public double[] GetPlaneEquation()
        {
            // The plane normal (a, b, c) is the frame's Z axis, and d = -(n·p) places the origin
            // on the plane. Example: identity rotation at (0, 0, 5) gives {0, 0, 1, -5}, the plane
            // z = 5.
            var a = Rotation.Z.X;
            var b = Rotation.Z.Y;
            var c = Rotation.Z.Z;
            var d = -a * Position.X - b * Position.Y - c * Position.Z;
            return new[] { a, b, c, d };
        }

        /// <summary>
        ///     https://mathworld.wolfram.com/Hessian.html
        /// </summary>
        public double[] GetHessianNormalForm()
        {
            // Divides the plane equation by the length of its normal, so (e, f, g) is a unit
            // vector and h is the signed distance term. With a unit Z axis the result equals
            // GetPlaneEquation, and a zero-length Z axis gives NaN in every entry.
            var eq = GetPlaneEquation();
            var a = eq[0];
            var b = eq[1];
            var c = eq[2];
            var d = eq[3];
            var e = a / Math.Sqrt(a*a+b*b+c*c);
            var f = b / Math.Sqrt(a * a + b * b + c * c);
            var g = c / Math.Sqrt(a * a + b * b + c * c);
            var h = d / Math.Sqrt(a * a + b * b + c * c);
            return new[] { e, f, g, h };
        }

        #endregion Constants

        /// <summary>
        /// Maps both end points through the point overload of Pull and builds a new line from them.
        /// </summary>
        public Line Pull(Line line)
        {
            return new Line(Pull(line.PositionAtStart), Pull(line.PositionAtEnd));
        }

        /// <summary>
        /// Expresses a world point in this frame's coordinates by applying the inverse matrix;
        /// throws ArgumentException when the determinant is near zero.
        /// </summary>
        public Vector3D Reparametrize(in Vector3D point) => InverseMultiply(point);

        /// <summary>
        /// Re-expresses both end points in frame coordinates and returns a new line; the argument
        /// is left as it is.
        /// </summary>
        public Line Reparametrize(Line line)
        {
            return new Line(Reparametrize(line.PositionAtStart), Reparametrize(line.PositionAtEnd));
        }

        /// <summary>
        /// Only Vector3D points are handled; any other 0D object, null included, gives null.
        /// </summary>
        ISpatialObject0D ISpatialObject2D.Pull(ISpatialObject0D other)
        {
            if (other is Vector3D vector) return Pull(vector);

            return null;
        }

        /// <summary>
        /// Only Line instances are pulled; any other 1D object, or null, gives null.
        /// </summary>
        ISpatialObject1D ISpatialObject2D.Pull(ISpatialObject1D other)
        {
            var line = other as Line;

            return line == null ? null : Pull(line);
        }

        /// <summary>
        /// Unlike the Pull counterpart, a non-Vector3D input returns Vector3D.Invalid rather than
        /// null.
        /// </summary>
        ISpatialObject0D ISpatialObject2D.Reparametrize(ISpatialObject0D other)
        {
            if (!(other is Vector3D vector)) return Vector3D.Invalid;

            return Reparametrize(vector);
        }

        /// <summary>
        /// Only Line instances are reparametrized; anything else returns null.
        /// </summary>
        ISpatialObject1D ISpatialObject2D.Reparametrize(ISpatialObject1D other)
        {
            var line = other as Line;

            return line == null ? null : Reparametrize(line);
        }

        /// <summary>
        ///     Creates a frame with specified position data and an axis angle rotation.
        /// </summary>
        /// <param name="origin">The origin vector part of the frame.</param>
        /// <param name="axisAngle">The axis angle part of the frame.</param>
        /// <param name="reference">
        ///     The <see cref="MatrixFrame" /> that can optionally be used to locate the position and rotation of
        ///     the newly created frame in space.
        /// </param>
        /// <param name="frame">The built frame.</param>
        [FunctionSuite("{3B6D71E3-31C4-48FB-9406-1BA60015A674}", "Frame", "Frame",
            "Creates a frame from data expressed in a specified transformation formalism.", -1, "Frame")]
        [FunctionSet(AxisAngleFunctionSet, "Axis-angle Frame", "Axis-angle Frame",
            "Creates a frame with a rotation specified as an axis-angle rotation.", 1)]
        [FunctionCategory("cbf6e3ca-9b89-4b65-ba82-ec5a56893ece")]
        [FunctionSubcategory("79c0dc9d-80a6-4d7f-90e7-ffebf23a4368")]
        [Function("{183AE74D-9C4A-4F5B-A20F-8694E27A51B3}", "Axis-angle Frame", "Axis-angle Frame", order: -1)]
        public static void Create([Default(null)] IPosition origin, [Default(null)] Vector3D axisAngle,
            [Default(null)] MatrixFrame reference, out MatrixFrame frame)
        {

            // The vector is read as axis times angle: its direction is the axis and its magnitude
            // is the angle in radians. Example: (0, 0, π/2) gives a quarter turn about Z. A vector
            // equal to Vector3D.Default keeps the Z axis with zero angle, which also avoids
            // normalizing a zero-length vector.
            var direction = Vector3D.ZAxis;

            var angle = 0d.Radian();

            if (!Vector3D.Default.Equals(axisAngle))
            {
                direction = axisAngle.Normalize();

                angle = axisAngle.Magnitude.Radian();
            }
            // A null origin falls back to Vector3D.Default. When a reference is given, the frame
            // is premultiplied by it (reference * frame), so the origin and rotation are read as
            // coordinates in that reference.
            frame = new MatrixFrame((Vector3D?)origin ?? Vector3D.Default, new RotationMatrix(direction, angle));

            if (reference != null)
            {
                frame = frame.Transform(reference);
            }
        }

        /// <summary>
        ///     Creates a frame with a specified position data and an axis angle rotation.
        /// </summary>
        /// <param name="origin">The origin vector part of the frame.</param>
        /// <param name="axis">The axis direction about which the frame is rotated.</param>
        /// <param name="angle">The angle that specifies the angle of rotation about the axis.</param>
        /// <param name="reference">
        ///     The <see cref="MatrixFrame" /> that can optionally be used to locate the position and rotation of
        ///     the newly created frame in space.
        /// </param>
        /// <param name="frame">The built frame.</param>
        [Function("{111D7E21-26A7-49B8-A810-C3244619B35E}", "Axis-angle Frame", "Axis-angle Frame")]
        [FunctionSet(AxisAngleFunctionSet)]
        public static void Create([Default(null)] IPosition origin, [Default(null)] IDirection axis,
            [Default(0.0)] Angle angle, [Default(null)] MatrixFrame reference, out MatrixFrame frame)
        {
            // A null axis falls back to Z. The axis is handed to RotationMatrix without
            // normalization here, unlike in the axis-angle vector overload.
            var axisAngle = (Vector3D?)axis ?? Vector3D.ZAxis;


            frame = new MatrixFrame((Vector3D?)origin ?? Vector3D.Default, new RotationMatrix(axisAngle, angle));

            if (reference != null)
            {
                frame = frame.Transform(reference);
            }
        }

        [Function("{F6767040-4715-4D9C-A96D-060A54C2A37A}", "Axis-angle Frame", "Axis-angle Frame")]
        [FunctionSet(AxisAngleFunctionSet)]
        public static void Create([Default(null)] IPosition origin, [Default(0.0)] Absolute ax,
            [Default(0.0)] Absolute ay, [Default(0.0)] Absolute az, [Default(null)] MatrixFrame reference,
            out MatrixFrame frame)
        {
            var heading = new Vector3D(ax.ToDouble(), ay.ToDouble(), az.ToDouble());

            frame = new MatrixFrame((Vector3D?)origin ?? Vector3D.Default,
                new RotationMatrix(Vector3D.Default.Equals(heading) ? Vector3D.ZAxis : heading.Normalize(),
                    heading.Magnitude.Radian()));

            if (reference != null)
            {
                frame = frame.Transform(reference);
            }
        }

        /// <summary>
        /// Converts the three lengths to metres to form the origin and forwards to the
        /// Absolute-component overload, so the reference handling is identical.
        /// </summary>
        [Function("{9BF36A63-747C-4D22-80C7-AC066AAF3749}", "Axis-angle Frame", "Axis-angle Frame")]
        [FunctionSet(AxisAngleFunctionSet)]
        public static void Create([Default(0.0)] Length x, [Default(0.0)] Length y, [Default(0.0)] Length z,
            [Default(0.0)] Absolute ax, [Default(0.0)] Absolute ay, [Default(0.0)] Absolute az,
            [Default(null)] MatrixFrame reference, out MatrixFrame frame)
        {
            Create(new Vector3D((Metre)x, (Metre)y, (Metre)z), ax, ay, az, reference, out frame);
        }

        #region AxisAngle Functions

        /// <summary>
        /// Inverse of the axis-angle Create: with a reference, the frame is first turned into its
        /// pose relative to that reference.
        /// </summary>
        [FunctionSuite("a5886f51-51cb-41db-bc90-63f01e6f159b", "Decompose Frame", "Decompose",
            "Decomposes a frame into data expressed in a specified transformation formalism.", -1, "Decompose Frame")]
        [Function("8ffb0740-1e50-4fec-b9fa-0cb5be1922c6", "Axis-angle Frame", "Axis-angle Frame", order: 0)]
        [FunctionSet("20cce4d4-6ea1-49d0-b94a-fe5f3dee1038", "Axis-angle Frame", "Axis-angle Frame",
            "Converts a matrix frame to a frame with a rotation specified as an axis-angle rotation.", 1)]
        [FunctionSubcategory("79c0dc9d-80a6-4d7f-90e7-ffebf23a4368")]
        public static void Decompose(
            MatrixFrame frame, [Default(null)] MatrixFrame reference, out IPosition origin, out IDirection axis,
            out Angle angle)
        {
            // reference^-1 * frame undoes the reference * frame step of Create; Inverse throws
            // when the reference's determinant is near zero.
            if (reference != null) frame = frame.Transform(reference.Inverse());

            origin = frame.Position;

            var rotation = frame.Rotation;

            // The rotation becomes an axis-angle vector whose magnitude is reported as the angle
            // in radians; a zero vector reports the Z axis, mirroring the Create overloads.
            var heading = new Vector3D(rotation);

            axis = Vector3D.Default.Equals(heading) ? Vector3D.ZAxis : heading.Normalize();

            angle = (Angle)(rad)heading.Magnitude;
        }

        [FunctionSet(DecomposeMatrixSet, "Matrix Frame", "Matrix Frame", "Decomposes a matrix frame.", 3)]
        [Function("eda61666-754f-4b40-b423-d8506334abe9", "Decompose", "Decompose", order: 0)]
        [FunctionSuite("a5886f51-51cb-41db-bc90-63f01e6f159b")]
        [FunctionSubcategory("79c0dc9d-80a6-4d7f-90e7-ffebf23a4368")]
        public static void Decompose(
            MatrixFrame frame, [Default(null)] MatrixFrame reference, out IPosition o, out IDirection x, out IDirection y,
            out IDirection z)
        {
            // Same relative step as the axis-angle Decompose; the outputs are the origin and the
            // three axis columns of the rotation.
            if (reference != null) frame = frame.Transform(reference.Inverse());

            o = frame.Position;

            var rotation = frame.Rotation;

            x = rotation.X;

            y = rotation.Y;

            z = rotation.Z;
        }

        [FunctionSet(DecomposeMatrixSet, "Matrix Frame", "Matrix Frame", "Decomposes a matrix frame.", 3)]
        [Function("2445816b-8edf-4317-a06b-4f696ba8e223", "Decompose", "Decompose", order: 1)]
        [FunctionSuite("a5886f51-51cb-41db-bc90-63f01e6f159b")]
        [FunctionSubcategory("79c0dc9d-80a6-4d7f-90e7-ffebf23a4368")]
        public static void Decompose(
            MatrixFrame frame, [Default(null)] MatrixFrame reference, out Length ox, out Length oy, out Length oz,
            out double xx, out double xy, out double xz, out double yx, out double yy, out double yz, out double zx,
            out double zy, out double zz)
        {
            // Outputs the origin as three lengths and the rotation's nine entries, named axis
            // first and component second: xy is the Y component of the X axis.
            if (reference != null) frame = frame.Transform(reference.Inverse());

            var o = frame.Position;

            ox = o.XCoordinate;

            oy = o.YCoordinate;

            oz = o.ZCoordinate;

            var m = frame.Rotation;

            var x = m.X;

            xx = x.X;

            xy = x.Y;

            xz = x.Z;

            var y = m.Y;

            yx = y.X;

            yy = y.Y;

            yz = y.Z;

            var z = m.Z;

            zx = z.X;

            zy = z.Y;

            zz = z.Z;
        }

        #endregion AxisAngle Functions

        #region Constructors

        /// <summary>
        /// Passes the normalize flag on to RotationMatrix; the three axes are only cast to Vector3D
        /// here, not orthogonalized.
        /// </summary>
        public static void Create(IPosition o, IDirection x, IDirection y, IDirection z,
            [Default(false)] bool normalize, out MatrixFrame matrix)
        {
            matrix = new MatrixFrame((Vector3D)o, (Vector3D)x, (Vector3D)y, (Vector3D)z, normalize);
        }


        public static void Create(IPosition position, RotationMatrix rotation, out MatrixFrame matrix)
        {
            matrix = new MatrixFrame((Vector3D)position, rotation);
        }


        /// <summary>
        /// The determinant comes from the cached getter, so repeated calls on the same frame
        /// compute it only once.
        /// </summary>
        public static void GetProperties(MatrixFrame frame, out IPosition origin, out IDirection x, out IDirection y,
            out IDirection z, out double determinant)
        {
            origin = frame.Position;

            x = frame.Rotation.X;

            y = frame.Rotation.Y;

            z = frame.Rotation.Z;

            determinant = frame.Determinant;
        }

        /// <summary>
        /// Returns the 16 entries from ToArray, in the column-wise order that the double[]
        /// constructor reads by default.
        /// </summary>
        public static void ToColumnWiseArray(MatrixFrame matrix, out List<double> element)
        {
            element = matrix.ToArray().ToList();
        }

        #endregion

        #region Functions

        /// <summary>
        /// The static Functions wrappers expose the instance operations through out parameters,
        /// each forwarding to the matching instance method.
        /// </summary>
        public static void Add(MatrixFrame a, MatrixFrame b, out MatrixFrame result)
        {
            result = a.Add(b);
        }

        public static void Subtract(MatrixFrame a, MatrixFrame b, out MatrixFrame result)
        {
            result = a.Subtract(b);
        }

        public static void Multiply(MatrixFrame a, MatrixFrame b, out MatrixFrame result)
        {
            result = a.Multiply(b);
        }

        public static void Multiply(MatrixFrame matrix, Vector3D vector, out Vector3D result)
        {
            result = matrix.Multiply(vector);
        }

        public static void Multiply(MatrixFrame matrix, double scalar, out MatrixFrame result)
        {
            result = matrix.Multiply(scalar);
        }

        /// <summary>
        /// Throws ArgumentException when the determinant is near zero, as the instance Inverse
        /// does.
        /// </summary>
        public static void Inverse(MatrixFrame matrix, out MatrixFrame result)
        {
            result = matrix.Inverse();
        }

        public static void Transpose(MatrixFrame matrix, out MatrixFrame result)
        {
            result = matrix.Transpose();
        }

        #endregion Functions

        #region EligibleForFKReturn Interface

        /// <summary>
        /// Copies the given frame through the copy constructor; the instance this is called on is
        /// not used.
        /// </summary>
        public IEligibleForFkReturn FromMatrix(MatrixFrame matrix)
        {
            return new MatrixFrame(matrix);
        }

        public IEligibleForFkReturn FromQuaternionFrame(QuaternionFrame quaternionFrame)
        {
            return new MatrixFrame(quaternionFrame);
        }

        /// <summary>
        /// Converts in two steps, dual quaternion to QuaternionFrame and then to MatrixFrame.
        /// </summary>
        public IEligibleForFkReturn FromDualQuaternion(DualQuaternion dualQuaternion)
        {
            return new MatrixFrame(new QuaternionFrame(dualQuaternion));
        }

        /// <summary>
        /// Converts the argument to a MatrixFrame when it is a MatrixFrame, QuaternionFrame or
        /// DualQuaternion, tested in that order, and returns this * argument. Any other type, or
        /// null, returns null.
        /// </summary>
        public IEligibleForFkReturn Multiply(IEligibleForFkReturn multiplied)
        {
            var frame = multiplied as MatrixFrame;

            if (frame != null) return Multiply(frame);

            var quaternionFrame = multiplied as QuaternionFrame;

            if (quaternionFrame != null) return Multiply(new MatrixFrame(quaternionFrame));

            var dualQuaternion = multiplied as DualQuaternion;

            if (dualQuaternion == null) return null;

            return Multiply(new MatrixFrame(new QuaternionFrame(dualQuaternion)));
        }

        #endregion EligibleForFKReturn Interface

        #region Conversions

        /// <summary>
        /// Flattens the four column arrays into 16 values through the column-wise extension.
        /// </summary>
        public double[] ToArray()
        {
            return values.ToColumnWiseArray(Dimension);
        }

        public override string ToString()
        {
            return values.ToString(Dimension);
        }

        [Browsable(false)]
        public string AsHumanReadableString => values.Render(Dimension);

        /// <summary>
        /// Builds the standard Denavit-Hartenberg link transform Rz(θ)·Tz(d)·Tx(a)·Rx(α) as four
        /// columns, with the angles fed to Math.Cos and Math.Sin as radians. The origin is (a·cosθ,
        /// a·sinθ, d). Example: θ = 0 and α = 0 give an identity rotation with origin (a, 0, d).
        /// </summary>
        private static double[][] DHToMatrix(DHParameters dh)
        {
            var θ = dh.Rz1.Value;
            var α = dh.Rx2.Value;
            var d = dh.Tz1.Value;
            var a = dh.Tx2.Value;

            var cosθ = Math.Cos(θ);
            var cosα = Math.Cos(α);
            var sinα = Math.Sin(α);
            var sinθ = Math.Sin(θ);

            return new[]
            {
                new[] { cosθ, sinθ, 0, 0 },
                new[] { -cosα * sinθ, cosα * cosθ, sinα, 0 },
                new[] { sinα * sinθ, -sinα * cosθ, cosα, 0 },
                new[] { a * cosθ, a * sinθ, d, 1 }
            };
        }

        /// <summary>
        /// Builds the modified form Rx(α)·Tx(a)·Rz(θ)·Tz(d) as four columns: here the Z axis lies
        /// in the YZ plane and d is carried along that tilted axis, giving origin (a, -d·sinα,
        /// d·cosα). Example: α = 0 gives origin (a, 0, d) and a rotation of θ about Z.
        /// </summary>
        private static double[][] ModifiedDHToMatrix(ModifiedDHParameters dhFrame)
        {
            var θ = dhFrame.Rz2.Value;
            var α = dhFrame.Rx1.Value;
            var a = dhFrame.Tx1.Value;
            var d = dhFrame.Tz2.Value;

            var cosθ = Math.Cos(θ);
            var cosα = Math.Cos(α);
            var sinα = Math.Sin(α);
            var sinθ = Math.Sin(θ);

            return new[]
            {
                new[] { cosθ, cosα * sinθ, sinα * sinθ, 0 },
                new[] { -sinθ, cosα * cosθ, sinα * cosθ, 0 },
                new[] { 0, -sinα, cosα, 0 },
                new[] { a, -d * sinα, d * cosα, 1 }
            };
        }

        public static explicit operator MatrixFrame(QuaternionFrame frame)
        {
            return new MatrixFrame(frame);
        }

        public static explicit operator QuaternionFrame(MatrixFrame frame)
        {
            return new QuaternionFrame(frame);
        }

        public static explicit operator MatrixFrame(EulerFrame frame)
        {
            return new MatrixFrame(frame);
        }

        public static explicit operator EulerFrame(MatrixFrame frame)
        {
            return new EulerFrame(frame);
        }

        public static explicit operator MatrixFrame(DHParameters frame)
        {
            return new MatrixFrame(frame);
        }

        public static explicit operator DHParameters(MatrixFrame frame)
        {
            return new DHParameters(frame);
        }

        /// <summary>
        /// Hands the column-wise array to a 4x4 Matrix; the reverse operator below rebuilds the
        /// frame from the matrix's column arrays.
        /// </summary>
        public static explicit operator Matrix(MatrixFrame frame)
        {
            return new Matrix(4, 4, frame.ToArray());
        }

        public static explicit operator MatrixFrame(Matrix matrix)
        {
            return new MatrixFrame(matrix.ToColumnArrays());
        }

        #endregion Conversions

        #region Constructors

        /// <summary>
        /// Starts from a fresh identity array, so, unlike the Identity constant, the result can be
        /// modified.
        /// </summary>
        public MatrixFrame() : this(Dimension.Identity())
        {
        }

        /// <summary>
        /// Copies through Position and Rotation, so the new frame gets its own column arrays, and
        /// any fourth row other than 0, 0, 0, 1 in the source is not carried over.
        /// </summary>
        public MatrixFrame(MatrixFrame frame) : this(frame.Position, frame.Rotation)
        {
        }

        /// <summary>
        /// Reads 16 values column-wise by default, or row-wise when fromColumnWise is false, and
        /// forwards the resulting columns.
        /// </summary>
        public MatrixFrame(double[] values, bool fromColumnWise = true) : this(fromColumnWise
            ? values.FromColumnWiseArray(Dimension)
            : values.FromRowWiseArray(Dimension))
        {
        }

        /// <summary>
        /// Used by JSON deserialization. The outer array is assigned as given, and a null argument
        /// falls back to the arrays of Identity.
        /// </summary>
        [JsonConstructor]
        public MatrixFrame(double[][] values)
        {
            this.values = values ?? Identity.values;

            var x = new double[3];
            var y = new double[3];
            var z = new double[3];
            var o = new double[3];

            // Only the first three entries of each column are read. Columns 0-2 become the
            // rotation axes and column 3 the origin, so the fourth row stays in values but plays
            // no part in Position or Rotation.
            for (var i = 0; i < 3; i++)
            {
                x[i] = this.values[0][i];
                y[i] = this.values[1][i];
                z[i] = this.values[2][i];

                o[i] = this.values[3][i];
            }

            _rotation = new RotationMatrix(new[] { x, y, z });

            _position = new Vector3D(o);

            // NaN marks the determinant as not yet computed; the getter fills it in on first use.
            _determinant = double.NaN;

            _isDeterminantComputed = false;
        }

        /// <summary>
        ///     Builds a frame with an origin and a normal. The frame is built in such a way that the z axis is
        ///     aligned with the normal. Because infinitely many rotation matrices map z to the normal, the rotation cannot be
        ///     uniquely determined and thus the other two axes are determined in an arbitrary way.
        /// </summary>
        public MatrixFrame(Vector3D position, Vector3D normal) : this(position, new RotationMatrix(normal, true))
        {
        }

        /// <summary>
        /// Writes column i = (axis i, 0) for i &lt; 3 and column 3 = (position, 1), the homogeneous
        /// layout that the rest of the class assumes.
        /// </summary>
        public MatrixFrame(Vector3D position, RotationMatrix rotation)
        {
            values = new double[4][];

            for (var i = 0; i < 4; i++)
            {
                var column = new double[4];

                if (i < 3)
                {
                    column[0] = rotation.Values[i][0];
                    column[1] = rotation.Values[i][1];
                    column[2] = rotation.Values[i][2];
                }
                else
                {
                    column[0] = position.X;
                    column[1] = position.Y;
                    column[2] = position.Z;
                }

                column[3] = i < 3
                    ? 0
                    : 1;

                values[i] = column;
            }

            _position = position;

            _rotation = rotation;

            _determinant = double.NaN;

            _isDeterminantComputed = false;
        }

        /// <summary>
        /// Builds a right-handed frame from an X axis and a second vector lying in the XY plane: Z
        /// = x × s, then Y = Z × x. Example: x = (1, 0, 0) and s = (1, 1, 0) give Z = (0, 0, 1) and
        /// Y = (0, 1, 0).
        /// </summary>
        public MatrixFrame(in Vector3D position, Vector3D xAxis, Vector3D secondVector, bool normalize = true)
        {
            var cross = Vector3D.CrossProduct(xAxis, secondVector);

            var yAxis = Vector3D.CrossProduct(cross, xAxis);

            _rotation = new RotationMatrix(xAxis, yAxis, cross, normalize);

            var col0 = new double[4];

            var col1 = new double[4];

            var col2 = new double[4];

            var col3 = new double[4];

            // Columns are copied from Rotation rather than from the raw inputs, so they reflect
            // any normalization RotationMatrix applied. The fourth entry of columns 0-2 stays 0
            // from array initialization.
            for (var i = 0; i < 3; i++)
            {
                col0[i] = Rotation.Values[0][i];

                col1[i] = Rotation.Values[1][i];

                col2[i] = Rotation.Values[2][i];

                col3[i] = position[i];
            }

            col3[3] = 1;

            values = new[]
            {
                col0, col1, col2, col3
            };

            _position = position;

            _determinant = double.NaN;

            _isDeterminantComputed = false;
        }

        public MatrixFrame(
            Vector3D position, Vector3D xAxis, Vector3D yAxis, Vector3D zAxis, bool normalize) : this(position,
            new RotationMatrix(xAxis, yAxis, zAxis, normalize)) { }


        /// <summary>
        /// Converts through DHToMatrix and then the column constructor.
        /// </summary>
        public MatrixFrame(DHParameters dh) : this(DHToMatrix(dh))
        {
        }

        public MatrixFrame(ModifiedDHParameters modifiedDH) : this(ModifiedDHToMatrix(modifiedDH))
        {
        }

        public MatrixFrame(EulerFrame eulerFrame) :
            this(eulerFrame.Position, new RotationMatrix(eulerFrame.Rotation))
        {
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Built lazily from values and then cached, with each inner collection wrapping one column
        /// array. Because the setters replace whole column arrays, they call ExpireValues so that
        /// the next read wraps the new arrays.
        /// </summary>
        [Browsable(false)]
        public ReadOnlyCollection<ReadOnlyCollection<double>> Values
            => _readOnlyValues ?? (_readOnlyValues =
                   new ReadOnlyCollection<ReadOnlyCollection<double>>(
                       values.Select(
                           v => Array.AsReadOnly(v)).ToList()));


        ///<inheritdoc cref="IFrame{TFrame,TPosition,TRotation}.Position" />
        public Vector3D Position
        {
            get => _position;
            set
            {
                // The guard runs before anything is changed, so a throw leaves the Identity
                // instance untouched.
                if (_isIdentityConstant) throw SettingIdentityMatrixException;

                ExpireValues();

                _position = value;

                // Replaces column 3 with a new array. The determinant cache is kept, since the
                // translation column of a matrix whose fourth row is 0, 0, 0, 1 does not change
                // its determinant.
                values[3] = new double[] { _position.X, _position.Y, _position.Z, 1 };
            }
        }

        /// <inheritdoc cref="IFrame{TFrame,TPosition,TRotation}.Rotation" />
        public RotationMatrix Rotation
        {
            get => _rotation;
            set
            {
                if (_isIdentityConstant) throw SettingIdentityMatrixException;

                ExpireValues();

                _rotation = value;

                // Columns 0-2 are about to change, so the cached determinant must be recomputed on
                // the next read.
                _isDeterminantComputed = false;

                for (var i = 0; i < 3; i++)
                {
                    var column = _rotation[i];

                    // The entries of _rotation[i] become column i, ending with 0 to keep the
                    // homogeneous fourth row.
                    values[i] = new[] { column[0], column[1], column[2], 0 };
                }
            }
        }

        /// <inheritdoc cref="IFrame{TFrame,TPosition,TRotation}.Determinant" />
        [Browsable(false)]
        public double Determinant
        {
            get
            {
                // Computed from the full 4x4 values on the first read and reused until the
                // Rotation setter clears the flag.
                if (!_isDeterminantComputed)
                {
                    _determinant = values.GetDeterminant(Dimension);

                    _isDeterminantComputed = true;
                }

                return _determinant;
            }
        }

        #endregion Properties

        #region Methods

        #region IFrame Interface

        #region ISpatialObject

        /// <inheritdoc />
        /// <summary>
        ///     Clones the frame by creating a new, but equal one.
        /// </summary>
        public MatrixFrame Clone()
        {
            // Rebuilt from Position and Rotation, so the clone has new arrays and is never flagged
            // as the identity constant, even when Identity itself is cloned.
            return new MatrixFrame(Position, Rotation);
        }

        #endregion ISpatialObject

        #region IComparable

        /// <summary>
        /// Delegates the precision-based comparison to the position and rotation comparisons.
        /// </summary>
        public bool Equals(MatrixFrame other, int precision)
        {
            return Position.Equals(other.Position, precision) && Rotation.Equals(other.Rotation, precision);
        }

        public override bool Equals(object other)
        {
            return Equals(other as MatrixFrame);
        }

        /// <summary>
        /// Exact comparison of position, then rotation. The values arrays are not compared
        /// directly, so a differing fourth row does not affect equality.
        /// </summary>
        public bool Equals(MatrixFrame other)
        {
            if (other is null) return false;

            if (ReferenceEquals(this, other)) return true;

            if (Position.Equals(other.Position)) return Rotation.Equals(other.Rotation);

            return false;
        }

        public override int GetHashCode()
        {
            // Combines the two hashes with the multiply-by-397-and-xor pattern, over the same two
            // parts that the exact Equals compares.
            return (Position.GetHashCode() * 397) ^ Rotation.GetHashCode();
        }

        public static bool operator ==(MatrixFrame left, MatrixFrame right)
        {
            // Null on the left equals only null on the right.
            if (left is null) return right is null;

            // Equals handles case of null on right side.
            return left.Equals(right);
        }

        public static bool operator !=(MatrixFrame left, MatrixFrame right)
        {
            return !(left == right);
        }

        #endregion IComparable

        /// <summary>
        /// Drops only the read-only view; the setters handle the determinant flag separately.
        /// </summary>
        private void ExpireValues()
        {
            _readOnlyValues = null;
        }

        #region IIntersectable

        /// <summary>
        ///     Gets all intersections of a plane with a circle.
        /// </summary>
        /// <param name="circle">The circle.</param>
        /// <returns>The intersections.</returns>
        public IEnumerable<Intersection> Intersect(Circle circle)
        {
            // Delegates to the circle's own intersection with this frame.
            return circle.Intersect(this);
        }

        /// <summary>
        ///     Gets all intersections of a plane with an arc.
        /// </summary>
        /// <param name="arc">The arc.</param>
        /// <returns>The intersections.</returns>
        public IEnumerable<Intersection> Intersect(Arc arc)
        {
            // Delegates to the arc's own intersection with this frame.
            return arc.Intersect(this);
        }

        public IEnumerable<Intersection> Intersect(Line line)
        {
            yield break;
        }

        public IEnumerable<Intersection> Intersect(MatrixFrame frame)
        {
            yield break;
        }

        #endregion IIntersectable

        #endregion IFrame Interface

        #region Math Operations

        #region Multiplication

        /// <summary>
        /// The sum is re-read by the column constructor, so Position and Rotation come from the
        /// first three rows of the result, and any fourth row stays only in values.
        /// </summary>
        public MatrixFrame Add(MatrixFrame matrix)
        {
            return new MatrixFrame(values.Add(matrix.values, Dimension));
        }

        public static MatrixFrame operator +(MatrixFrame firstMatrix, MatrixFrame secondMatrix)
        {
            return firstMatrix.Add(secondMatrix);
        }

        public MatrixFrame Subtract(MatrixFrame matrix)
        {
            return new MatrixFrame(values.Subtract(matrix.values, Dimension));
        }

        public static MatrixFrame operator -(MatrixFrame firstMatrix, MatrixFrame secondMatrix)
        {
            return firstMatrix.Subtract(secondMatrix);
        }

        /// <summary>
        ///     Cumulates independent transformations. In other words, the this-matrix is multiplied relative to the frame
        ///     that is set previously by the other matrix.
        /// </summary>
        public MatrixFrame Multiply(MatrixFrame matrix)
        {
            // Column-major product this * matrix, so matrix is applied first and this second.
            // Example: a translation T times a rotation R rotates in place and then moves by T.
            return new MatrixFrame(values.Multiply(matrix.values, Dimension));
        }

        public static MatrixFrame operator *(MatrixFrame firstMatrix, MatrixFrame secondMatrix)
        {
            return firstMatrix.Multiply(secondMatrix);
        }

        public Vector3D Multiply(in Vector3D vector)
        {
            // Transforms a 3D point through the 4x4 array with Multiply4x4MatrixVector3.
            return new Vector3D(values.Multiply4x4MatrixVector3(vector.values));
        }

        public static Vector3D operator *(MatrixFrame matrix, Vector3D vector) => matrix.Multiply(vector);

        /// <summary>
        /// The scaled array is re-read by the column constructor, which takes rotation and position
        /// from the first three rows.
        /// </summary>
        public MatrixFrame Multiply(double scalar)
        {
            return new MatrixFrame(values.Multiply(scalar, Dimension));
        }

        public static MatrixFrame operator *(MatrixFrame matrix, double scalar) => matrix.Multiply(scalar);

        public static MatrixFrame operator *(double scalar, MatrixFrame matrix) => matrix.Multiply(scalar);

        #endregion Multiplication

        #region Inversion

        /// <summary>
        /// Precision.AlmostEqual compares the cached determinant with 0 at its default tolerance,
        /// and the throw expression takes the place of the result. The same check guards all three
        /// inversion methods.
        /// </summary>
        public MatrixFrame Inverse()
        {
            return Precision.AlmostEqual(Determinant, default)
                ? throw new ArgumentException("Matrix inversion failed: determinant is 0.", nameof(Determinant))
                : new MatrixFrame(values.Inverse(Dimension));
        }

        /// <summary>
        /// Returns this^-1 * matrix, which is matrix expressed in this frame's coordinates;
        /// RelativeTo and Relocate build on it.
        /// </summary>
        public MatrixFrame InverseMultiply(MatrixFrame matrix)
        {
            return Precision.AlmostEqual(Determinant, default)
                ? throw new ArgumentException("Matrix inversion failed: determinant is 0.", nameof(Determinant))
                : new MatrixFrame(values.Inverse(Dimension).Multiply(matrix.values, Dimension));
        }

        /// <summary>
        /// Applies the inverse to a point, computing the inverse again on every call.
        /// </summary>
        public Vector3D InverseMultiply(in Vector3D vector)
        {
            return Precision.AlmostEqual(Determinant, default)
                ? throw new ArgumentException("Matrix inversion failed: determinant is 0.", nameof(Determinant))
                : new Vector3D(values.Inverse(Dimension).Multiply4x4MatrixVector3(vector.values));
        }

        #endregion Inversion

        #region Other Methods

        /// <summary>
        ///     Transposes a matrix
        /// </summary>
        /// <returns>Transposed matrix</returns>
        public MatrixFrame Transpose()
        {
            // Transposes the full 4x4 array. For a rigid frame the result holds the transposed
            // rotation, and its column 3 reads (0, 0, 0), because the translation moves into the
            // fourth row.
            return new MatrixFrame(values.Transpose(Dimension));
        }

        public static MatrixFrame Average(params MatrixFrame[] matrices)
        {
            // The cast selects the IEnumerable overload instead of recursing into this one.
            return Average((IEnumerable<MatrixFrame>)matrices);
        }

        public MatrixFrame Relocate(MatrixFrame from, MatrixFrame to)
        {
            // Computes to * from^-1 * this: the pose of this relative to from is carried over to
            // to, so this frame moves rigidly with the change from from to to. When the two are
            // equal, a copy is returned and no inversion happens.
            return !from.Equals(to) ? to.Multiply(from.InverseMultiply(this)) : new MatrixFrame(this);
        }

        public MatrixFrame Rotate(RotationMatrix rotation)
        {
            // Keeps the position and changes only the orientation.
            return new MatrixFrame(Position, Rotation.Rotate(rotation));
        }

        public MatrixFrame Rotate(MatrixFrame frame, rad angle)
        {
            // Rotates the argument frame about itself by angle, then relocates this frame by that
            // change, so this frame swings along with the argument.
            return Relocate(frame, new MatrixFrame(frame.Position, frame.Rotation.Rotate(frame, angle)));
        }

        public MatrixFrame Rotate(MatrixFrame frame, RotationMatrix rotationMatrix)
        {
            // Post-multiplies the argument's rotation, so rotationMatrix acts in the argument's
            // own axes, and Relocate carries this frame along.
            return Relocate(frame, new MatrixFrame(frame.Position, frame.Rotation.Multiply(rotationMatrix)));
        }

        public MatrixFrame Rotate(Vector3D axis, rad angle) => Rotate(new RotationMatrix(axis, angle));

        /// <summary>
        /// Premultiplies by a pure translation, so the shift runs along world axes whatever this
        /// frame's orientation.
        /// </summary>
        public MatrixFrame Translate(Vector3D vector) => Transform(new MatrixFrame(vector, RotationMatrix.Identity));

        /// <summary>
        /// Returns transformation * this; Create and Decompose use it with a reference and with its
        /// inverse.
        /// </summary>
        public MatrixFrame Transform(MatrixFrame transformation) => transformation.Multiply(this);

        #region Main Axes Operations

        public MatrixFrame RotateAroundZ(rad angle, bool derivative = false)
        {
            // Without derivative, the frame is rotated through Rotate(this, angle), that is,
            // relative to itself.
            if (!derivative) return Rotate(this, angle);

            var θ = Rotation;

            var ax = θ.Z.X;

            var ay = θ.Z.Y;

            var az = θ.Z.Z;

            // The derivative path returns Vector3D.Default as position and a rotation built from
            // the nine cross-product (skew-symmetric) entries of the current Z axis; angle is not
            // used on this path.
            var data = new[] { 0, -az, ay, az, 0, -ax, -ay, ax, 0 };

            var d = new RotationMatrix(data, true);

            return new MatrixFrame(Vector3D.Default, d);
        }

        public MatrixFrame TranslateAlongZ(Metre distance, bool derivative = false)
        {
            // Only the plain translation is supported; asking for the derivative throws
            // NotSupportedException.
            if (derivative) throw new NotSupportedException();

            return Translate(this, distance);
        }

        public MatrixFrame RotateAroundWorldX(rad angle) => RotateAroundWorldAxis(angle, Axis.X);

        public MatrixFrame RotateAroundWorldY(rad angle) => RotateAroundWorldAxis(angle, Axis.Y);

        public MatrixFrame RotateAroundWorldZ(rad angle) => RotateAroundWorldAxis(angle, Axis.Z);

        public MatrixFrame RotateAroundWorldAxis(rad angle, Axis axis)
        {
            // The delta is identity rotated about the chosen world axis and is applied through
            // Rotate(RotationMatrix), so the position stays where it is; an axis value other than
            // X, Y or Z throws NotSupportedException.
            var delta = RotationMatrix.Identity;

            switch (axis)
            {
                case Axis.X:
                    delta = delta.RotateAroundX(angle);

                    break;
                case Axis.Y:
                    delta = delta.RotateAroundY(angle);

                    break;
                case Axis.Z:
                    delta = delta.RotateAroundZ(angle);

                    break;
                default:
                    throw new NotSupportedException($"Unknown {nameof(Axis)} {axis}");
            }

            return Clone().Rotate(delta);
        }

        #endregion Main Axes Operations

        #endregion Other Methods

        #endregion Math Operations

        /// <summary>
        ///     Returns the relative Transformation of the current Transformation with respect to the passed reference frame.
        /// </summary>
        /// <returns>
        ///     The transformation this frame has relative to the passed frame of reference. This is equal to the inverse of the
        ///     matrix multiplication in their order.
        /// </returns>
        /// <example>
        ///     Let A be ths matrix and R the reference matrix: R^-1 * A = RA
        /// </example>
        public MatrixFrame RelativeTo(MatrixFrame reference)
        {
            // Computes reference^-1 * this. Example: if this = reference * B, the result is B.
            return reference.InverseMultiply(this);
        }

        internal MatrixFrame Interpolate(MatrixFrame end, double parameter)
        {
            return Interpolate(this, end, parameter);
        }

        /// <summary>
        /// Position is interpolated as a vector and rotation through quaternions of both rotations:
        /// one parameter, two separate interpolations, recombined into a new frame.
        /// </summary>
        internal static MatrixFrame Interpolate(MatrixFrame start, MatrixFrame end, double parameter)
        {
            var originDelta = Vector3D.Interpolate(start.Position, end.Position, parameter);

            var rotationDelta =
                new Quaternion(start.Rotation).Interpolate(new Quaternion(end.Rotation), parameter);

            return new MatrixFrame(originDelta, new RotationMatrix(rotationDelta));
        }

        #endregion Methods

        /// <summary>
        /// Shared instance flagged as constant after construction, so its setters throw; the
        /// double[][] constructor also falls back to its arrays for a null argument.
        /// </summary>
        [Browsable(false)]
        public static readonly MatrixFrame Identity =
            new MatrixFrame(Dimension.Identity()) { _isIdentityConstant = true };

        /// <summary>
        /// A single exception instance, thrown by both the Position and Rotation setters when they
        /// are called on Identity.
        /// </summary>
        private static readonly Exception SettingIdentityMatrixException =
            new NotSupportedException(
                "Cannot set the properties of the identity matrix. Use the empty constructor or clone to create a modifiable matrix.");
    }
}
