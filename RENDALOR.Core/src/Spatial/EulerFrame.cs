using System;
using System.Runtime.Serialization;

namespace RENDALOR.Spatial
{
    /// <summary>
    ///     Frame whose rotation is held as Euler angles, e.g. X, Y, Z, A, B, C of a robot controller.
    /// </summary>
    [DataContract]
    public class EulerFrame : ITransformation, IFrame<EulerFrame, Vector3D, EulerRotation>, IEquatable<EulerFrame>
    {
        public EulerFrame() : this(Vector3D.Default, EulerRotation.Default)
        {
        }

        public EulerFrame(Vector3D position, EulerRotation rotation)
        {
            Position = position;
            Rotation = rotation;
        }

        public EulerFrame(EulerFrame frame) : this(frame.Position, frame.Rotation)
        {
        }

        /// <summary>
        ///     The rotation is decomposed in the default Z, Y, X order.
        /// </summary>
        public EulerFrame(MatrixFrame frame) : this(frame.Position, new EulerRotation(frame.Rotation))
        {
        }

        [DataMember]
        public Vector3D Position { get; set; }

        [DataMember]
        public EulerRotation Rotation { get; set; }

        public bool IsValid => Position.IsValid && Rotation.IsValid;

        public bool Equals(EulerFrame other) =>
            !(other is null) && (ReferenceEquals(this, other) || Position.Equals(other.Position) && Rotation.Equals(other.Rotation));

        public override bool Equals(object obj) => Equals(obj as EulerFrame);

        public override int GetHashCode() => (Position.GetHashCode() * 397) ^ Rotation.GetHashCode();

        public override string ToString() => $"{Position} {Rotation}";
    }
}
