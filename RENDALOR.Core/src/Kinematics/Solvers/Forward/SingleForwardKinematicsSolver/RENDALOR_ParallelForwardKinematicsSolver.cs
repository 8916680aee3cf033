/*
 * Rejects forward solving of parallel mechanisms by always throwing NotImplementedException, so no
 * frames or joint positions are ever produced for them.
 */
namespace RENDALOR.Kinematics.Solvers.Forward.SingleForwardKinematicsSolver
{
    using System;
    using Numerics;
    using Objects.Mechanisms;
    using Resources;

    internal class RENDALOR_ParallelForwardKinematicsSolver : RENDALOR_SingleForwardKinematicsSolverBase
    {
        public override DualQuaternion SolveDual(ForwardSolverSettings solverSettings, out ForwardSolverResults solverResults)
        {
            throw new NotImplementedException(Messages.ComingSoon + " Parallel mechanisms not taken in charge.");
        }
    }
}
