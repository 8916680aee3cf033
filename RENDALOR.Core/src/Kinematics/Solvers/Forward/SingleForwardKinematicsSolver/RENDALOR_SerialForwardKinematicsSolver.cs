/*
 * Computes the forward kinematics of a serial chain by walking its ordered edges from a root frame
 * and composing each edge's source location, its joint's actuation and the inverse of its target
 * location. Input positions are clamped by the mechanism's drivers, then turned into virtual joint
 * positions, possibly by an override graph stored in the creator's extension properties. Passive
 * joints that have a driver are not read from the input; they take their driver's value negated.
 * It returns the frame of the last edge and reports every edge frame plus real and virtual joint
 * positions.
 */
namespace RENDALOR.Kinematics.Solvers.Forward.SingleForwardKinematicsSolver
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Motion;
    using Numerics;
    using Objects;
    using Objects.Mechanisms;

    internal class RENDALOR_SerialForwardKinematicsSolver : RENDALOR_SingleForwardKinematicsSolverBase
    {
        public override DualQuaternion SolveDual(ForwardSolverSettings solverSettings, out ForwardSolverResults solverResults)
        {
            Dictionary<IObjectGraphEdge, DualQuaternion> pointsFrames = new Dictionary<IObjectGraphEdge, DualQuaternion>();
            Dictionary<Joint, double> jointPositionsDictionary = new Dictionary<Joint, double>();
            Dictionary<Joint, double> virtualJointPositionsDictionary = new Dictionary<Joint, double>();
            JointPositions jointPositionsToActuate = this.ForwardSolvingArgumentsValidation(solverSettings, true);

            KinematicGraph mechanism = solverSettings.KinematicGraph;

            // The mechanism's creator may provide a kinematic graph overriding the virtual joint positions ("mechanism options")
            KinematicGraph kinematicGraphOverride = null;
            if (solverSettings.KinematicGraph.Creator != null)
            {
                // With fewer than two mechanical groups the graph's own creator holds the
                // override; otherwise the first group's creator is consulted.
                Mechanism creator = solverSettings.KinematicGraph.MechanicalGroups.Count < 2
                    ? solverSettings.KinematicGraph.Creator
                    : solverSettings.KinematicGraph.MechanicalGroups[0].Creator;
                if (creator.ExtensionProperties.TryGetValue("KinematicGraphOverride", out object obj))
                    kinematicGraphOverride = obj as KinematicGraph;
            }

            // Clamping comes before the virtual conversion, so both the virtual values and the
            // recorded real positions come from the clamped input.
            jointPositionsToActuate.ApplyDriverClamp(mechanism);

            JointPositions virtualAnglesToActuate = (kinematicGraphOverride ?? mechanism).GetVirtualJointPositions(jointPositionsToActuate);

            // Every joint not driven by another one needs a virtual joint position
            if (virtualAnglesToActuate.Count != mechanism.Joints.Count(j => !j.IsPassive || j.Driver == null))
                throw new NotSupportedException("Mechanism " + mechanism.Identity.Alias +
                                                " contains passive joints without 'Drivers' that aren't accounted for in the joint positions given.");

            DualQuaternion rootFrame = solverSettings.RootFrame ?? new DualQuaternion(mechanism.BaseLocation);

            int i = 0;
            // i advances only on joints that are not driven, so input and virtual values are
            // consumed in edge order among those joints; non-joint edges add only their fixed
            // locations.
            foreach (IObjectGraphEdge edge in mechanism.OrderedEdges)
            {
                DualQuaternion edgeFrame = edge.DualLocationOnSource;

                if (edge is Joint joint && joint.IsPassive && joint.Driver != null)
                {
                    // A driven joint follows its driver in the opposite direction
                    Joint mainJoint = joint.Driver;
                    // The driver's value is looked up by the driver's position among ActiveJoints,
                    // so the input positions are expected in ActiveJoints order.
                    int mainJointIndex = mechanism.ActiveJoints.ToList().IndexOf(mainJoint);
                    // A driver at 0.3 gives the driven joint -0.3, which is both actuated and
                    // recorded as its real and virtual position.
                    double mainJointValue = -jointPositionsToActuate.Values[mainJointIndex];
                    edgeFrame = edgeFrame.
                        Multiply(joint.ActuateDual(mainJointValue), true);
                    jointPositionsDictionary[joint] = mainJointValue;
                    virtualJointPositionsDictionary[joint] = mainJointValue;
                }
                else if (edge is Joint actuatedJoint)
                {
                    DualQuaternion jointFrame = actuatedJoint.ActuateDual(virtualAnglesToActuate.Values[i]);

                    // The same index i serves the input and the virtual values, so both lists must
                    // share the order of the non-driven joints.
                    jointPositionsDictionary[actuatedJoint] = jointPositionsToActuate.Values[i];
                    virtualJointPositionsDictionary[actuatedJoint] = virtualAnglesToActuate.Values[i];

                    edgeFrame = edgeFrame.Multiply(jointFrame, true);
                    i++;
                }

                // The frame after the edge's source location and actuation is stored for the edge;
                // removing the edge's location on its target then gives the next body's own frame,
                // the base for the following edge.
                rootFrame = rootFrame.Multiply(edgeFrame, true);
                pointsFrames[edge] = rootFrame;
                rootFrame = rootFrame.Multiply(edge.DualLocationOnTarget.Inverse(), true);
            }

            // Last throws on a mechanism with no ordered edges.
            pointsFrames.TryGetValue(mechanism.OrderedEdges.Last(), out DualQuaternion atEndpoint);

            // Finally we make the solution's current state eligible for being the returned value
            solverResults = new ForwardSolverResults(mechanism, atEndpoint, pointsFrames,
                jointPositionsDictionary, virtualJointPositionsDictionary, null,
                solverSettings.RootFrame);

            return atEndpoint;
        }
    }
}
