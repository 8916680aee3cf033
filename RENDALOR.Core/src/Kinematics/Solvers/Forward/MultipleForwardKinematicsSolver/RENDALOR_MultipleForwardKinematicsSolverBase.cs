/*
 * Shared base for solvers that chain or branch several mechanical groups: Solve calls the
 * subclass's SolveDual, then turns the resulting dual quaternion into the requested return type.
 * ForwardSolvingArgumentsValidation checks the settings before the subclass solves.
 */
using RENDALOR.Alerts;
using RENDALOR.Kinematics.Solvers.Forward;
using RENDALOR.Motion;
using RENDALOR.Numerics;
using System.Collections.Generic;
using System.Linq;

namespace RENDALOR.Kinematics.Solvers.Forward.MultipleForwardKinematicsSolver
{
    internal abstract class RENDALOR_MultipleForwardKinematicsSolverBase : IForwardKinematicsSolver
    {
        public TReturned Solve<TReturned>(ForwardSolverSettings solverSettings, out ForwardSolverResults solverResults) where TReturned : class, IEligibleForFkReturn, new()
        {
            DualQuaternion dq = SolveDual(solverSettings, out solverResults);
            // A new TReturned is filled from the dual quaternion and cast back, so
            // FromDualQuaternion has to yield a TReturned or the cast throws.
            return (TReturned)(new TReturned()).FromDualQuaternion(dq);
        }

        public JointPositions ForwardSolvingArgumentsValidation(ForwardSolverSettings solverSettings, bool useActiveJoints = true)
        {
            IReadOnlyList<Objects.Joint> joints;

            if (solverSettings.KinematicGraph == null)
                throw new ArgumentInvalidAlert("Forward kinematic solving failed.", "mechanism");

            if (solverSettings.JointPositions == null)
                throw new ArgumentInvalidAlert("Forward kinematic solving failed.", "position");

            // Active joints are counted by default; passing false counts every joint of the graph.
            if (useActiveJoints)
                joints = solverSettings.KinematicGraph.ActiveJoints;
            else
                joints = solverSettings.KinematicGraph.Joints;

            // With three counted joints, exactly three positions pass; two or four raise the
            // motion alert.
            if (solverSettings.JointPositions.Count != joints.Count)
                throw new RENDALOR_MotionSolvingAlert("Forward kinematic solving failed.", "Incorrect number of joint positions.");

            return new JointPositions(joints, solverSettings.JointPositions.Values, true);
        }

        public abstract DualQuaternion SolveDual(ForwardSolverSettings solverSettings, out ForwardSolverResults solverResults);

    }
}
