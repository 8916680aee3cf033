using RENDALOR.Numerics;

namespace RENDALOR.Spatial
{
    public partial class QuaternionFrame
    {
        /// <summary>
        /// With <paramref name="normalize"/> the rotation is scaled to a unit quaternion.
        /// </summary>
        public QuaternionFrame(Vector3D position, Quaternion rotation, bool normalize = true)
        {
            Position = position;
            Rotation = normalize ? rotation.Normalize() : rotation;
        }

        /// <summary>
        /// The rotation is the real part; the position is the vector part of 2·d·r*.
        /// </summary>
        public QuaternionFrame(DualQuaternion dualQuaternion)
        {
            var translation = dualQuaternion.Dual.Multiply(dualQuaternion.Real.Conjugate(false), false).Multiply(2, false);

            Position = new Vector3D(translation.X, translation.Y, translation.Z);
            Rotation = dualQuaternion.Real;
        }
    }
}
