using RENDALOR.Kinematics;
using RENDALOR.Kinematics.Solvers.Forward;
using RENDALOR.Spatial;
using Newtonsoft.Json;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace RENDALOR.Numerics
{
    [DataContract]
    public partial class DualQuaternion : IEligibleForFkReturn
    {
        /// <summary>
        /// Uninitialized dual quaternion
        /// </summary>
        public static DualQuaternion Unset => new DualQuaternion();

        /// <summary>
        /// Dual part of the dual quaternion
        /// </summary>
        [DataMember]
        [Browsable(false)]
        public Quaternion Dual { get; set; }

        /// <summary>
        /// Real part of the dual quaternion
        /// </summary>
        [Browsable(false)]
        [DataMember]
        public Quaternion Real { get; set; }

        /// <summary>
        /// Indicates whether the dual quaternion is in its default form
        /// </summary>
        [Browsable(false)]
        public bool IsValid => Dual.IsValid && Real.IsValid;

        /// <summary>
        /// Returns a string that represents this dual quaternion
        /// </summary>
        public override string ToString()
        {
            // The text shows the parts only when both the dual and the real part report valid.
            // Otherwise it shows a fixed label and never formats either part.
            return IsValid ? $"Dual Quaternion (D{Dual}, R{Real})" : "Invalid Dual Quaternion";
        }

        /// <summary>
        /// Computes the conjugate of the dual quaternion
        /// </summary>
        public DualQuaternion Conjugate()
        {
            // Quaternion conjugation is applied to each part on its own. For a rigid transform
            // this is the form whose real part is the inverse rotation.
            return new DualQuaternion(Dual.Conjugate(), Real.Conjugate());
        }

        /// <summary>
        /// Computes the complex conjugate of the dual quaternion
        /// </summary>
        public DualQuaternion ComplexConjugate()
        {
            // Only the dual part changes sign, and the real part is reused as is: (r + εd) becomes
            // (r − εd).
            return new DualQuaternion(Dual.Negate(), Real);
        }

        /// <summary>
        /// Computes the full conjugate of the dual quaternion
        /// </summary>
        public DualQuaternion FullConjugate()
        {
            // This combines the two conjugates above. Both parts are conjugated, and the dual part
            // is also negated.
            var dual = Dual.Conjugate().Negate();
            var real = Real.Conjugate();
            return new DualQuaternion(dual, real);
        }

        /// <summary>
        /// Computes the dual quaternion's inverse
        /// </summary>
        public DualQuaternion Inverse()
        {
            // For a dual quaternion with a unit-length real part, the inverse of (r + εd) is r* −
            // ε r* d r*. This relies on r* being the inverse of r, which is only true when |r| =
            // 1.
            var real = Real.Conjugate();
            // Quaternion products do not commute, so d r* is formed first and then multiplied by
            // r* on the left. Swapping either product gives a different dual part.
            var dual = Dual.Multiply(real, false);
            dual = real.Multiply(dual, false);
            // The negation comes from the minus sign in r* − ε r* d r*.
            return new DualQuaternion(dual.Negate(), real);
        }

        /// <summary>
        /// Converts an eligible frame to a dual quaternion
        /// </summary>
        /// <param name="frame">The frame to convert</param>
        public static DualQuaternion Convert(IEligibleForFkReturn frame)
        {
            // The frame is dispatched on its runtime type. A DualQuaternion is returned as the
            // same instance, not a new one. A MatrixFrame is converted through a QuaternionFrame.
            switch (frame)
            {
                case DualQuaternion dq:
                    return dq;
                case QuaternionFrame qf:
                    return new DualQuaternion(qf);
                case MatrixFrame mf:
                    return new DualQuaternion(new QuaternionFrame(mf));
                // Null, or any other implementation of the interface, matches no type pattern, so
                // callers must handle a null result.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Adds another dual quaternion to this one
        /// </summary>
        /// <param name="q">The quaternion to add</param>
        /// <returns>The sum of the two quaternions</returns>
        public DualQuaternion Add(DualQuaternion q) => new DualQuaternion(q.Dual.Add(Dual, false), q.Real.Add(Real, false));

        /// <summary>
        /// Subtracts another dual quaternion from this one
        /// </summary>
        /// <param name="q">The quaternion to subtract</param>
        /// <returns>The difference of the two quaternions</returns>
        public DualQuaternion Subtract(DualQuaternion q) => new DualQuaternion(Dual.Subtract(q.Dual, false), Real.Subtract(q.Real, false));

        /// <summary>
        /// Multiplies the dual quaternion by a scalar factor
        /// </summary>
        /// <param name="scalar">The scalar</param>
        /// <returns>The (scaled) product</returns>
        public DualQuaternion Multiply(double scalar) => new DualQuaternion(Dual.Multiply(scalar, false), Real.Multiply(scalar, false));

        /// <summary>
        /// Multiplies the dual quaternion by another dual quaternion
        /// </summary>
        /// <param name="q">The quaternion to multiply by</param>
        /// <param name="normalize">Whether to normalize the resulting dual quaternion</param>
        /// <returns>The product of the two quaternions</returns>
        public DualQuaternion Multiply(DualQuaternion q, bool normalize = true)
        {
            // This is the dual-number product (r1 + εd1)(r2 + εd2) = r1r2 + ε(r1d2 + d1r2), where
            // the d1d2 term drops because ε² = 0.
            var d11 = Real.Multiply(q.Dual, false);
            // The order of each factor matters here. It must be this.Real × q.Dual and this.Dual ×
            // q.Real, not the reverse.
            var d12 = Dual.Multiply(q.Real, false);
            var dual = d11.Add(d12, false);
            // The real part of the product is just the product of the two real parts.
            return new DualQuaternion(dual, Real.Multiply(q.Real, false), false);
        }

        /// <summary>
        /// Creates a dual quaternion from a frame matrix.
        /// </summary>
        /// <param name="matrixFrame">The matrix frame source</param>
        public DualQuaternion(MatrixFrame matrixFrame) : this(new QuaternionFrame(matrixFrame)){}

        /// <summary>
        /// Converts a transformation matrix to a dual quaternion
        /// </summary>
        /// <param name="matrix">The matrix to convert</param>
        public IEligibleForFkReturn FromMatrix(MatrixFrame matrix) => new DualQuaternion(matrix);

        /// <summary>
        /// Creates a dual quaternion from a configuration
        /// </summary>
        /// <param name="dualQuaternion">The configuration to create from</param>
        public IEligibleForFkReturn FromDualQuaternion(DualQuaternion dualQuaternion) => dualQuaternion;

        /// <summary>
        /// Adds a dual quaternion to another
        /// </summary>
        /// <param name="q1">The quaternions to add</param>
        /// <param name="q2">The quaternions to add</param>
        public static DualQuaternion operator +(DualQuaternion q1, DualQuaternion q2) => new DualQuaternion(q1.Add(q2));

        /// <summary>
        /// Subtracts a dual quaternion from another
        /// </summary>
        /// <param name="q1">The quaternion to be subtracted from</param>
        /// <param name="q2">The quaternion to be subtracted</param>
        public static DualQuaternion operator -(DualQuaternion q1, DualQuaternion q2) => new DualQuaternion(q1.Subtract(q2));

        /// <summary>
        /// Multiplies a dual quaternion to another
        /// </summary>
        /// <param name="q1">The quaternion to be multiplied</param>
        /// <param name="q2">The quaternion to be multiplied with</param>
        public static DualQuaternion operator *(DualQuaternion q1, DualQuaternion q2) => new DualQuaternion(q1.Multiply(q2));

        /// <summary>
        /// Multiplies a quaternion by a scale factor
        /// </summary>
        /// <param name="q">The quaternion</param>
        /// <param name="scalar">The scale factor</param>
        public static DualQuaternion operator *(DualQuaternion q, double scalar) => new DualQuaternion(q.Multiply(scalar));
    }
}
