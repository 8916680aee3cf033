using RENDALOR.Numerics;
using RENDALOR.Units.Length;

namespace RENDALOR.Spatial
{
    public partial struct Vector3D
    {
        /// <summary>
        /// The vector from <paramref name="start"/> to <paramref name="end"/>.
        /// </summary>
        public Vector3D(in Vector3D start, in Vector3D end) : this(end.X - start.X, end.Y - start.Y, end.Z - start.Z) { }

        /// <summary>
        /// The rotation vector (axis scaled by the angle in radians) of a quaternion.
        /// </summary>
        public Vector3D(Quaternion quaternion) : this(QuaternionToAxisAngle(quaternion)) { }

        /// <summary>
        /// The rotation vector (axis scaled by the angle in radians) of a rotation matrix.
        /// </summary>
        public Vector3D(RotationMatrix rotationMatrix) : this(MatrixToAxisAngle(rotationMatrix)) { }

        /// <summary>
        /// The rotation vector (axis scaled by the angle in radians) of an Euler rotation.
        /// </summary>
        public Vector3D(EulerRotation eulerRotation) : this(EulerToAxisAngle(eulerRotation)) { }

        /// <summary>
        /// Linear interpolation: start + parameter * (end - start).
        /// </summary>
        public static Vector3D Interpolate(in Vector3D start, in Vector3D end, double parameter) =>
            new Vector3D(RENDALOR.Numerics.Helpers.Interpolate(parameter, start.X, end.X),
                         RENDALOR.Numerics.Helpers.Interpolate(parameter, start.Y, end.Y),
                         RENDALOR.Numerics.Helpers.Interpolate(parameter, start.Z, end.Z));

        /// <summary>
        /// Interpolation with zero speed and acceleration at both ends (see <see cref="Helpers.InterpolateBlend"/>).
        /// </summary>
        public static Vector3D InterpolateBlend(in Vector3D start, in Vector3D end, double parameter) =>
            new Vector3D(RENDALOR.Numerics.Helpers.InterpolateBlend(start.X, end.X, parameter),
                         RENDALOR.Numerics.Helpers.InterpolateBlend(start.Y, end.Y, parameter),
                         RENDALOR.Numerics.Helpers.InterpolateBlend(start.Z, end.Z, parameter));

        public Vector3D Add(in Vector3D vector) => this + vector;

        public Vector3D Subtract(in Vector3D vector) => this - vector;

        public Vector3D Multiply(double scalar) => this * scalar;

        public Vector3D Divide(double scalar) => this / scalar;

        public static Vector3D operator *(double scalar, in Vector3D vector) => vector * scalar;

        /// <summary>
        /// Moves the point by <paramref name="vector"/>.
        /// </summary>
        public Vector3D Translate(in Vector3D vector) => this + vector;

        /// <summary>
        /// Moves the point by <paramref name="distance"/> along the Z axis of <paramref name="frame"/>.
        /// </summary>
        public Vector3D Translate(MatrixFrame frame, m distance) => this + frame.Rotation.Z * distance.Value;
    }
}
