using RENDALOR.Motion;
using RENDALOR.Numerics;
using RENDALOR.Spatial;
using System.Linq;

namespace RENDALOR.Kinematics.Solvers.Forward.MultipleForwardKinematicsSolver
{
    /// <summary>
    /// Solves sub-mechanisms stacked end to end. Each root frame is the previous one's end frame,
    /// and the first uses the root frame or base location.
    /// </summary>
    internal class RENDALOR_VerticalForwardKinematicsSolver : RENDALOR_MultipleForwardKinematicsSolverBase
    {
        public override DualQuaternion SolveDual(ForwardSolverSettings solverSettings, out ForwardSolverResults solverResults)
        {
            ForwardSolvingArgumentsValidation(solverSettings);

            /// Initialisation
            KinematicGraph workingOn = solverSettings.KinematicGraph;
            solverResults = new ForwardSolverResults(workingOn);
            DualQuaternion subDq = null;
            DualQuaternion rootDq = solverSettings.RootFrame ?? new DualQuaternion(workingOn.BaseLocation);

            KinematicGraph previousSubMechanism = null;
            foreach (var subMechanism in workingOn.MechanicalGroups)
            {
                /// If the sub mechanism begins on the end of the previous one, then the root frame is taken
                /// from the frame of the previous mechanism's end point.
                if (!(previousSubMechanism is null) && previousSubMechanism.ActiveEndPoint.Target == subMechanism.Root)
                {
                    Objects.IObjectGraphEdge endEdge = workingOn.OrderedEdges.First(e => e.Equals(previousSubMechanism.ActiveEndPoint));
                    solverResults.SkeletonFramesDictionary.TryGetValue(endEdge, out rootDq);
                    // The stored end frame sits before the target offset. Applying the inverse
                    // target location moves it onto the target vertex, matching the tree solver.
                    rootDq = rootDq?.Multiply(endEdge.DualLocationOnTarget.Inverse(), true);
                }

                /// Get the resulting mechanism's frame, which becomes the root frame of the next one.
                solverSettings.MechanicalGroupSettings.TryGetValue(subMechanism, out ForwardSolverSettings subMechanismSettings);
                subMechanismSettings.RootFrame = rootDq;
                subDq = subMechanism.ForwardSolver.Solve<DualQuaternion>(subMechanismSettings, out ForwardSolverResults subMechanismResults);
                solverResults.AddSubMechanismResults(subMechanismResults);
                rootDq = subDq;
                previousSubMechanism = subMechanism;
            }
            // Returns the last sub-mechanism's end frame, which is null if there are no groups.
            return subDq;
        }
    }
}
