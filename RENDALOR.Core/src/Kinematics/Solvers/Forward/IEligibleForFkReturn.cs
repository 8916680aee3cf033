using RENDALOR.Numerics;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Spatial;

namespace RENDALOR.Kinematics.Solvers.Forward
{
    /// <summary>
    /// WHAT: Defines the primary requirements for the generic TReturned of a forward kinematics method.
    /// </summary>
    public interface IEligibleForFkReturn
    {
        #region Methods

        /// <summary>
        /// Builds a forward kinematics result from a matrix frame.
        /// </summary>
        IEligibleForFkReturn FromMatrix(MatrixFrame matrix);

        /// <summary>
        /// Builds a forward kinematics result from a dual quaternion.
        /// </summary>
        IEligibleForFkReturn FromDualQuaternion(DualQuaternion dualQuaternion);
        #endregion //Methods
    }
}
