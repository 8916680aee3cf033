/*
 * Computes the forward kinematics of a mechanism that mixes a main chain with closed loops. It
 * first runs the forward solver of the first virtual main chain and collects that chain's edge
 * frames and joint positions. If SolveAdditionalSubMechanisms is set, each passive virtual loop
 * chain is then closed onto the main chain. The loop is anchored at the frame where it starts, and
 * its serial inverse solver finds joint values that reach the frame where it rejoins a solved
 * body. Its serial forward solver then yields the loop's own frames. Results merge so that entries
 * already stored are never overwritten, and the frame of the primary mechanism's end-point
 * connection is returned.
 */
namespace RENDALOR.Kinematics.Solvers.Forward.SingleForwardKinematicsSolver
{
    using System.Collections.Generic;
    using System.Linq;
    using NuGet.Packaging;
    using Numerics;
    using Motion;
    using Spatial;
    using Solvers.Inverse;
    using Solvers.Inverse.SingleInverseKinematicsSolver;
    using Objects;
    using Objects.Mechanisms;
    using QuikGraph;

    internal class RENDALOR_HybridForwardKinematicsSolver : RENDALOR_SingleForwardKinematicsSolverBase
    {
        public override DualQuaternion SolveDual(ForwardSolverSettings solverSettings, out ForwardSolverResults solverResults)
        {
            Dictionary<Joint, double> jointPositionsDictionaryOverwall = new Dictionary<Joint, double>();
            Dictionary<Joint, double> virtualJointPositionsDictionaryOverwall = new Dictionary<Joint, double>();
            JointPositions primaryJointPositionsToActuate = this.ForwardSolvingArgumentsValidation(solverSettings, true);

            KinematicGraph primaryMechanism = solverSettings.KinematicGraph;
            // With no root frame supplied, the mechanism's base location becomes the starting
            // frame for the main chain and, through its frames, for every loop.
            DualQuaternion primaryRootFrame = solverSettings.RootFrame ?? new DualQuaternion(primaryMechanism.BaseLocation);
            // So we need kinematics on the virtual equivalent serial chain
            KinematicGraph virtualPrimaryMechanism = primaryMechanism.VirtualMainChainMechanisms[0];

            // We solve the kinematics for the virtual main chain
            ForwardSolverSettings primaryMechanismSettings = new ForwardSolverSettings(virtualPrimaryMechanism,
                primaryJointPositionsToActuate, primaryRootFrame, true);
            ForwardSolverResults primaryMechanismResults;
            // Only the out results are used; the returned end frame is ignored because every edge
            // frame is read from SkeletonFramesDictionary.
            virtualPrimaryMechanism.ForwardSolver.SolveDual(primaryMechanismSettings, out primaryMechanismResults);

            // Now we get all the connecting mechanisms' results as input for the next solvers
            Dictionary<IObjectGraphEdge, DualQuaternion> skeletonFrames = new Dictionary<IObjectGraphEdge, DualQuaternion>();
            skeletonFrames.AddRange(primaryMechanismResults.SkeletonFramesDictionary);

            jointPositionsDictionaryOverwall.AddRange(primaryMechanismResults.JointPositionsDictionary);
            virtualJointPositionsDictionaryOverwall.AddRange(primaryMechanismResults.VirtualJointPositionsDictionary);

            // We assemble the obtained inverse kinematics together
            if (solverSettings.SolveAdditionalSubMechanisms)
            {
                // We solve connecting loop chain mechanisms
                foreach (KinematicGraph additionalMechanism in primaryMechanism.VirtualLoopChainMechanisms)
                {
                    // Only the dependant (passive) mechanisms are solved here
                    if (!additionalMechanism.IsPassive)
                        continue;

                    KinematicGraph mechanism = additionalMechanism;
                    // The loop is anchored on the stored frame of the edge whose target is the
                    // source body of the loop's first edge; First throws if no solved edge reaches
                    // that body.
                    KeyValuePair<IObjectGraphEdge, DualQuaternion> set = skeletonFrames.First(pair => pair.Key.Target == mechanism.OrderedEdges[0].Source);
                    DualQuaternion rootFrame = set.Value;
                    IObjectGraphEdge endPoint = skeletonFrames.First(pair => pair.Key.Target == mechanism.OrderedEdges[0].Source).Key;

                    // We solve the connecting mechanisms (features connecting to the main "chain"(s))
                    DualQuaternion realRootFrame = rootFrame.Multiply(endPoint.DualLocationOnTarget.Inverse(), true);

                    IObjectGraphEdge lastEdge = additionalMechanism.OrderedEdges[additionalMechanism.OrderedEdges.Count - 1];
                    JointPositions targetReference = new JointPositions(additionalMechanism.Joints);
                    KeyValuePair<IObjectGraphEdge, DualQuaternion> lastEdgeKeyValuePair = skeletonFrames.First(pair => pair.Key.Target == lastEdge.Target);

                    // The goal frame is the already solved body at the loop's far end, reduced to
                    // its body frame and then moved to where the loop's last edge attaches on it.
                    // The inverse solve must make the loop end there.
                    Spatial.QuaternionFrame rootFrameInverse = new QuaternionFrame(lastEdgeKeyValuePair.Value.Multiply(lastEdgeKeyValuePair.Key.DualLocationOnTarget.Inverse(), true).Multiply(lastEdge.DualLocationOnTarget, true));
                    InverseSolverSettings inverseSolverSettings = new InverseSolverSettings(additionalMechanism, null);
                    inverseSolverSettings.AssignTarget(additionalMechanism.Identity, targetReference, rootFrameInverse);
                    inverseSolverSettings.RootFrame = realRootFrame;

                    // Solving dependant (passive) additional mechanism
                    JointPositions solution = ((RENDALOR_SerialInverseKinematicsSolver)additionalMechanism.InverseSolver).Solve(inverseSolverSettings, out _);
                    ForwardSolverSettings settings = new ForwardSolverSettings(additionalMechanism, solution, realRootFrame,
                        true);
                    ((RENDALOR_SerialForwardKinematicsSolver)additionalMechanism.ForwardSolver).SolveDual(settings,
                        out ForwardSolverResults results);

                    // Storing results in dictionaries for further use later, and eventually in higher levels
                    foreach (KeyValuePair<IObjectGraphEdge, DualQuaternion> set1 in results.SkeletonFramesDictionary)
                    {
                        // Frames already stored win, so main chain frames take precedence over
                        // loop frames, and earlier loops over later ones, for shared edges.
                        if (!skeletonFrames.ContainsKey(set1.Key))
                            skeletonFrames[set1.Key] = set1.Value;
                    }

                    // i follows the order of additionalMechanism.Joints, so the solution is
                    // expected to hold one value per joint in that same order.
                    int i = 0;
                    foreach (Joint joint in additionalMechanism.Joints)
                    {
                        if (!jointPositionsDictionaryOverwall.ContainsKey(joint))
                        {
                            // Loop joints have no separate virtual value, so the solved value is
                            // recorded as both the real and the virtual position; joints already
                            // set by the main chain or an earlier loop keep their value.
                            jointPositionsDictionaryOverwall[joint] = solution.Values[i];
                            virtualJointPositionsDictionaryOverwall[joint] = solution.Values[i];
                        }

                        i++;
                    }
                }
            }

            // Finally we make the solution's current state eligible for being the returned value
            IObjectGraphEdge endPoint1 = primaryMechanism.OrderedEdges.FirstOrDefault(edge => edge is Connection connection && connection.IsEndPoint);
            DualQuaternion atEndpoint = default;
            // If there is no such connection, or it has no stored frame, atEndpoint stays the
            // default DualQuaternion.
            if (endPoint1 != null)
                skeletonFrames.TryGetValue(endPoint1, out atEndpoint);

            // The results record solverSettings.RootFrame as given, not the base-location fallback
            // used for solving.
            solverResults = new ForwardSolverResults(primaryMechanism, atEndpoint, skeletonFrames,
                jointPositionsDictionaryOverwall, virtualJointPositionsDictionaryOverwall, null,
                solverSettings.RootFrame);
            return atEndpoint;
        }
    }
}
