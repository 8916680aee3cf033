/*
 * Shared base for solvers of a single mechanism: Solve calls the subclass's SolveDual and converts
 * the dual quaternion into the requested type. ForwardSolvingArgumentsValidation rejects missing
 * graphs or positions and pairs the positions with the joints they drive.
 */
using RENDALOR.Alerts;
using RENDALOR.Kinematics.Solvers.Forward;
using RENDALOR.Motion;
using RENDALOR.Numerics;
using System.Collections.Generic;
using System.Linq;

namespace RENDALOR.Kinematics.Solvers.Forward.SingleForwardKinematicsSolver
{
    internal abstract class RENDALOR_SingleForwardKinematicsSolverBase : IForwardKinematicsSolver
    {
        public TReturned Solve<TReturned>(ForwardSolverSettings solverSettings, out ForwardSolverResults solverResults) where TReturned : class, IEligibleForFkReturn, new()
        {
            DualQuaternion dq = SolveDual(solverSettings, out solverResults);
            // The cast throws unless FromDualQuaternion yields a TReturned.
            return (TReturned)(new TReturned()).FromDualQuaternion(dq);
        }

        public JointPositions ForwardSolvingArgumentsValidation(ForwardSolverSettings solverSettings, bool useActiveJoints = true)
        {
            IReadOnlyList<Objects.Joint> joints;

            if (solverSettings.KinematicGraph == null)
                throw new ArgumentInvalidAlert("Forward kinematic solving failed.", "mechanism");

            if (solverSettings.JointPositions == null)
                throw new ArgumentInvalidAlert("Forward kinematic solving failed.", "position");

            // When every joint is passive, all joints are used, and an empty joint list also takes
            // this branch; otherwise only active joints count, so two active joints and one
            // passive joint need two positions.
            if (solverSettings.KinematicGraph.Joints.All(j => j.IsPassive))
                joints = solverSettings.KinematicGraph.Joints;
            else
                joints = solverSettings.KinematicGraph.ActiveJoints;

            if (solverSettings.JointPositions.Count != joints.Count)
                throw new RENDALOR_MotionSolvingAlert("Forward kinematic solving failed.", "Incorrect number of joint positions.");

            // The returned positions follow the order of the chosen joint list.
            return new JointPositions(joints, solverSettings.JointPositions.Values, true);
        }

        public abstract DualQuaternion SolveDual(ForwardSolverSettings solverSettings, out ForwardSolverResults solverResults);
    }
}
