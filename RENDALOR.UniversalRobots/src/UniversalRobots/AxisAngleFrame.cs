/*
 * Holds a pose as a position and a rotation vector whose length is read as the angle in radians,
 * and converts implicitly to and from quaternion, Euler and matrix frames. Equality compares
 * position, rotation and the Creator reference.
 */
using System;
using RENDALOR.Spatial;
using RENDALOR.Numerics;
using RENDALOR.Units.Angle;

namespace RENDALOR.UniversalRobots
{
    public partial class AxisAngleFrame : IEquatable<AxisAngleFrame>, ITransformation
    {
        protected object Creator;
        protected AxisAngleFrame() : this(new Vector3D(), new Vector3D()) { }
        public AxisAngleFrame(Vector3D position, Vector3D rotation)
        {
            Position = position;
            Rotation = rotation;
        }
        public AxisAngleFrame(QuaternionFrame frame) : this(frame.Position, new Vector3D(frame.Rotation)) { }
        public AxisAngleFrame(EulerFrame frame) : this(frame.Position, new Vector3D(frame.Rotation)) { }
        public AxisAngleFrame(MatrixFrame frame) : this(frame.Position, new Vector3D(frame.Rotation)) { }
        public Vector3D Position { get; set; }
        public Vector3D Rotation { get; set; }

        /// <summary>
        /// Angle is the vector's magnitude, so a rotation vector of length 1.57 gives an angle of
        /// 1.57 rad.
        /// </summary>
        public rad Angle => (rad)Rotation.Magnitude;

        public static implicit operator AxisAngleFrame(QuaternionFrame quaternionFrame) => new AxisAngleFrame(quaternionFrame);
        public static implicit operator AxisAngleFrame(EulerFrame eulerFrame) => new AxisAngleFrame(eulerFrame);
        public static implicit operator AxisAngleFrame(MatrixFrame matrixFrame) => new AxisAngleFrame(matrixFrame);

        /// <summary>
        /// The quaternion is built from the rotation vector plus its own magnitude as the angle.
        /// </summary>
        public static implicit operator QuaternionFrame(AxisAngleFrame axisAngleFrame) => new QuaternionFrame { Position = axisAngleFrame.Position, Rotation = new Quaternion(axisAngleFrame.Rotation, axisAngleFrame.Angle) };
        /// <summary>
        /// Euler angles are produced in Z, Y, X axis order.
        /// </summary>
        public static implicit operator EulerFrame(AxisAngleFrame axisAngleFrame) => new EulerFrame(axisAngleFrame.Position, new EulerRotation(axisAngleFrame.Rotation, Axis.Z, Axis.Y, Axis.X));
        public static implicit operator MatrixFrame(AxisAngleFrame axisAngleFrame) => new MatrixFrame(axisAngleFrame.Position, new RotationMatrix(axisAngleFrame.Rotation, false));

        public bool Equals(AxisAngleFrame other)
        {
            if (other == null) return false;
            if (ReferenceEquals(this, other)) return true;
            // Creator is compared by reference, so frames with equal position and rotation but
            // different creators are unequal.
            return Equals(Position, other.Position) && Creator == other.Creator && Equals(Rotation, other.Rotation);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as AxisAngleFrame);
        }

        public override int GetHashCode()
        {
            // Multiplication binds before XOR, so the position hash is scaled by 397 and then
            // XORed with the rotation hash; Creator is left out, which still gives equal frames
            // equal hashes.
            return Position.GetHashCode() * 397 ^ Rotation.GetHashCode();
        }
    }
}
