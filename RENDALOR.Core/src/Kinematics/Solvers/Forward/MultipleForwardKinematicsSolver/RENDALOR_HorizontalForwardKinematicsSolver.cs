using RENDALOR.Helpers;
using RENDALOR.Numerics;
using RENDALOR.Spatial;
using System.Collections.Generic;
using System.Linq;

namespace RENDALOR.Kinematics.Solvers.Forward.MultipleForwardKinematicsSolver
{
    /// <summary>
    /// Solves sub-mechanisms placed side by side. Each one starts from the root frame, or from a
    /// frame located on results gathered earlier in the loop.
    /// </summary>
    internal class RENDALOR_HorizontalForwardKinematicsSolver : RENDALOR_MultipleForwardKinematicsSolverBase
    {
        public override DualQuaternion SolveDual(ForwardSolverSettings solverSettings, out ForwardSolverResults solverResults)
        {
            ForwardSolvingArgumentsValidation(solverSettings);

            /// Initialisation
            KinematicGraph workingOn = solverSettings.KinematicGraph;
            solverResults = new ForwardSolverResults(workingOn);
            DualQuaternion subDq = null;
            // These identities tell bases that are extra roots apart from bases that sit on an
            // earlier sub-mechanism.
            HashSet<Identifier> rootsIdentities = CollectionHelpers.ToHashSet(workingOn.Roots.Select(r => r.Identity));
            // MechanicalGroups order matters. A sub-mechanism based on another one's body must
            // come after it, so that its location is already in solverResults.
            foreach (var subMechanism in workingOn.MechanicalGroups)
            {
                /// By default, the sub-mechanism starts on the root frame of the parent mechanism.
                subDq = solverSettings.RootFrame;

                if (!subMechanism.Base.Equals(workingOn.Base))
                {
                    /// If the base of the sub-mechanism is not a root, its frame is evaluated from the results gathered so far.
                    if (!rootsIdentities.Contains(subMechanism.Base.Identity))
                        subDq = new DualQuaternion(workingOn.LocationFromForwardSolver(subMechanism.Base, solverResults));

                    /// If it is another root, the root frame is moved by the relative location of the sub-mechanism base.
                    else if (subDq != null)
                        subDq = new Numerics.DualQuaternion(new MatrixFrame(new QuaternionFrame(solverSettings.RootFrame)).Multiply(subMechanism.BaseLocation.RelativeTo(workingOn.BaseLocation)));
                }

                // Each sub-mechanism must have settings in the dictionary. A missing entry leaves
                // a null and the next line throws.
                solverSettings.MechanicalGroupSettings.TryGetValue(subMechanism, out ForwardSolverSettings subMechanismSettings);
                subMechanismSettings.RootFrame = subDq;

                /// Evaluate the sub-mechanism, and gather its results.
                subMechanism.ForwardSolver.Solve<DualQuaternion>(subMechanismSettings, out ForwardSolverResults subMechanismResults);
                solverResults.AddSubMechanismResults(subMechanismResults);
            }

            // The end point frame comes from the gathered sub-results, not from the last
            // sub-solver's return value.
            return solverResults.EndPointFrame;
        }
    }
}
