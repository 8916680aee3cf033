using System.Collections.Generic;
using System.Linq;
using RENDALOR.Numerics;
using RENDALOR.Units.Length;

namespace RENDALOR.Spatial
{
    public partial class MatrixFrame
    {
        public MatrixFrame(QuaternionFrame frame) : this(frame.Position, new RotationMatrix(frame.Rotation))
        {
        }

        /// <summary>
        ///     Projects a point onto the frame's XY plane.
        /// </summary>
        public Vector3D Pull(in Vector3D point) => point - Rotation.Z * DistanceTo(point).Value;

        /// <summary>
        ///     Signed distance of a point to the frame's XY plane, positive on the side the Z axis points to.
        /// </summary>
        public m DistanceTo(in Vector3D point) => (m)Vector3D.DotProduct(point - Position, Rotation.Z);

        /// <summary>
        ///     Another frame expressed in this frame's coordinates; other objects give null.
        /// </summary>
        ISpatialObject2D ISpatialObject2D.Reparametrize(ISpatialObject2D other) =>
            other is MatrixFrame frame ? InverseMultiply(frame) : null;

        /// <summary>
        ///     Moves the frame by <paramref name="distance" /> along the Z axis of <paramref name="frame" />.
        /// </summary>
        public MatrixFrame Translate(MatrixFrame frame, m distance) => Translate(frame.Rotation.Z * distance.Value);

        /// <summary>
        ///     Mean position, and mean rotation taken through quaternions.
        /// </summary>
        public static MatrixFrame Average(IEnumerable<MatrixFrame> matrices)
        {
            var frames = matrices.ToList();

            return new MatrixFrame(Vector3D.Average(frames.Select(frame => frame.Position)),
                new RotationMatrix(Quaternion.Average(frames.Select(frame => new Quaternion(frame.Rotation)).ToArray())));
        }

        /// <summary>
        ///     Turns <paramref name="frame" /> about its origin so that <paramref name="axis" /> points along
        ///     <paramref name="direction" /> (against it with <paramref name="flip" />), with the smallest rotation. With
        ///     <paramref name="project" /> the direction is first projected onto the plane normal to the preceding axis
        ///     (Z for X, X for Y, Y for Z), so that axis is kept.
        /// </summary>
        public static MatrixFrame AlignAxis(MatrixFrame frame, Axis axis, bool flip, Vector3D direction, bool project)
        {
            var current = frame.Rotation[(int)axis];
            var target = flip ? -direction : direction;

            if (project)
            {
                var kept = frame.Rotation[((int)axis + 2) % 3];
                target = target - kept * Vector3D.DotProduct(target, kept);
            }

            if (target.Magnitude == 0 || current.Magnitude == 0) return new MatrixFrame(frame);

            target = target.Normalize();
            current = current.Normalize();

            var cross = Vector3D.CrossProduct(current, target);
            var cos = Vector3D.DotProduct(current, target);
            var sin = cross.Magnitude;

            RotationMatrix delta;

            if (sin > 1e-12)
                delta = new RotationMatrix(cross, (Units.Angle.rad)System.Math.Atan2(sin, cos));
            else if (cos > 0)
                return new MatrixFrame(frame);
            else
                // Opposite directions: a half turn about the next axis of the frame.
                delta = new RotationMatrix(frame.Rotation[((int)axis + 1) % 3], (Units.Angle.rad)System.Math.PI);

            return new MatrixFrame(frame.Position, frame.Rotation.Rotate(delta));
        }
    }
}
