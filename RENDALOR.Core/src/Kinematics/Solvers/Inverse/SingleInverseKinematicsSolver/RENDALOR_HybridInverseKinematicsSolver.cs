/*
 * Overrides only the analytic Jacobian step of the single inverse kinematics solver base for
 * hybrid mechanisms, and that step reads none of its arguments.
 */
using RENDALOR.Kinematics.Solvers.Forward;
using RENDALOR.Kinematics.Solvers.Inverse.Constraints;
using RENDALOR.Motion;
using RENDALOR.Numerics;
using RENDALOR.Resources;
using RENDALOR.Spatial;
using System;

namespace RENDALOR.Kinematics.Solvers.Inverse.SingleInverseKinematicsSolver
{
    internal class RENDALOR_HybridInverseKinematicsSolver : RENDALOR_SingleInverseKinematicsSolverBase
    {
        public override Matrix AnalyticJacobian(KinematicGraph mechanism, MechanismConstraints mechanismConstraints, JointPositions jointPosition, QuaternionFrame endEffector,
            ForwardSolverResults forwardSolverResults, DualQuaternion rootFrameOffset = null, DualQuaternion endPointFrameOffset = null)
        {
            // Every call throws NotImplementedException here, so null or empty inputs never
            // matter; the message joins the shared coming-soon text with a fixed note.
            throw new NotImplementedException(Messages.ComingSoon +
                                              " Hybrid mechanisms use serial inverse kinematic solver.");
        }
    }
}
