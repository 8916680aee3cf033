using RENDALOR.Spatial;

namespace RENDALOR.Numerics
{
    public partial class DualQuaternion
    {
        /// <summary>
        /// The identity transformation: unit real part, zero dual part. The solvers start their
        /// products from it.
        /// </summary>
        public DualQuaternion()
        {
            Real = Quaternion.Unit;
        }

        /// <summary>
        /// Builds r + εd. With <paramref name="normalize"/> both parts are divided by the length of
        /// the real part, so the real part becomes a unit quaternion.
        /// </summary>
        public DualQuaternion(Quaternion dual, Quaternion real, bool normalize = true)
        {
            if (normalize && real.Length > 0)
            {
                var scale = 1 / real.Length;
                Real = real.Multiply(scale, false);
                Dual = dual.Multiply(scale, false);
            }
            else
            {
                Real = real;
                Dual = dual;
            }
        }

        public DualQuaternion(DualQuaternion dualQuaternion) : this(dualQuaternion.Dual, dualQuaternion.Real, false)
        {
        }

        /// <summary>
        /// The real part is the rotation q (made unit with <paramref name="normalize"/>), the dual
        /// part ½·t·q with t the position as a pure quaternion.
        /// </summary>
        public DualQuaternion(QuaternionFrame frame, bool normalize = true)
        {
            Real = normalize ? frame.Rotation.Normalize() : frame.Rotation;
            Dual = frame.PositionQuaternion.Multiply(Real, false).Multiply(0.5, false);
        }
    }
}
