/*
 * Fits a solver for tree-shaped kinematic graphs into the single inverse kinematics solver
 * hierarchy by overriding the analytic Jacobian step, which throws rather than returning a matrix.
 */
using RENDALOR.Motion;
using RENDALOR.Numerics;
using RENDALOR.Resources;
using System;

namespace RENDALOR.Kinematics.Solvers.Inverse.SingleInverseKinematicsSolver
{
    class RENDALOR_TreeInverseKinematicsSolver : RENDALOR_SingleInverseKinematicsSolverBase
    {
        /// <summary>
        /// Every call throws NotImplementedException with the shared coming-soon message, whatever
        /// the arguments.
        /// </summary>
        public override Matrix AnalyticJacobian(KinematicGraph mechanism, Constraints.MechanismConstraints mechanismConstraints, JointPositions jointPosition, Spatial.QuaternionFrame endEffector, Forward.ForwardSolverResults forwardSolverResults, DualQuaternion rootFrameOffset = null, DualQuaternion endPointFrameOffset = null)
        {
            throw new NotImplementedException(Messages.ComingSoon + " Tree mechanisms not taken in charge.");
        }
    }
}
