/*
 * Overrides only the analytic Jacobian step of the single inverse kinematics solver base for
 * parallel mechanisms, and none of its inputs, including the optional root and end-point frame
 * offsets, is ever read.
 */
using RENDALOR.Kinematics.Solvers.Forward;
using RENDALOR.Kinematics.Solvers.Inverse.Constraints;
using RENDALOR.Motion;
using RENDALOR.Numerics;
using RENDALOR.Resources;
using RENDALOR.Spatial;
using System;
using System.Threading.Tasks;

namespace RENDALOR.Kinematics.Solvers.Inverse.SingleInverseKinematicsSolver
{
    internal class RENDALOR_ParallelInverseKinematicsSolver : RENDALOR_SingleInverseKinematicsSolverBase
    {
        public override Matrix AnalyticJacobian(KinematicGraph mechanism, MechanismConstraints mechanismConstraints, JointPositions jointPosition, QuaternionFrame endEffector,
            ForwardSolverResults forwardSolverResults, DualQuaternion rootFrameOffset = null, DualQuaternion endPointFrameOffset = null)
        {
            // Each call throws NotImplementedException, whose message appends a fixed note to the
            // shared coming-soon resource text.
            throw new NotImplementedException(Messages.ComingSoon + 
                                              " Parallel mechanisms not taken in charge.");
        }
    }
}
