using RENDALOR.Kinematics.Solvers.Forward;
using RENDALOR.Motion;
using RENDALOR.Numerics;
using QuikGraph;
using System.Collections.Generic;
using System.Linq;

namespace RENDALOR.Kinematics.Solvers.Forward.SingleForwardKinematicsSolver
{
    internal class RENDALOR_TreeForwardKinematicsSolver : RENDALOR_SingleForwardKinematicsSolverBase
    {
        public override DualQuaternion SolveDual(ForwardSolverSettings solverSettings, out ForwardSolverResults solverResults)
        {
            /// Initialisation
            Dictionary<Objects.IObjectGraphEdge, DualQuaternion> framesDictionary = new Dictionary<Objects.IObjectGraphEdge, DualQuaternion>();
            Dictionary<Objects.Joint, double> scalarsValuesDictionary = new Dictionary<Objects.Joint, double>();
            Dictionary<Objects.Joint, double> jointsValuesDictionary = new Dictionary<Objects.Joint, double>();

            JointPositions jointPositions = ForwardSolvingArgumentsValidation(solverSettings, false);

            KinematicGraph workingOn = solverSettings.KinematicGraph;

            DualQuaternion frame = solverSettings.RootFrame ?? new DualQuaternion(workingOn.BaseLocation);

            /// Propagation - From the Base to the Target.
            int i = 0;
            // OrderedEdges must list every parent edge before its children, because branch frames
            // are looked up from edges already stored.
            foreach (Objects.IObjectGraphEdge e in workingOn.OrderedEdges)
            {
                Objects.Joint j;
                if (e is Objects.Joint)
                    j = (Objects.Joint)e;
                else
                    j = null;

                /// Get the dual quaternion difference between the edge extremities with actuation.
                DualQuaternion motion = e.DualLocationOnSource;
                // Only joint edges consume a position. The index i advances once per joint, so
                // positions must follow the joint order of OrderedEdges.
                if (!(j is null))
                {
                    /// Get the motion quaternion, and actuate on it.
                    motion = motion.Multiply(j.ActuateDual(jointPositions.Values[i], false, false, true), true);
                    scalarsValuesDictionary[j] = jointPositions.Values[i];
                    jointsValuesDictionary[j] = jointPositions.Values[i];
                    i += 1;
                }

                /// Get the dual quaternion from the base frame to the considered one.
                /// If the edge does not start where the previous one ended, the frame is taken back from its parent.
                if (!workingOn.OrderedEdges[0].Equals(e) && e.Source != framesDictionary.Last().Key.Target)
                {
                    var parentVertex = e.Source;
                    // The Bases are cheked with .Equals, because the references might be unreliable
                    if (parentVertex.Equals(workingOn.Base))
                        frame = solverSettings.RootFrame ?? new DualQuaternion(workingOn.BaseLocation);
                    else
                    {
                        // First throws if no ordered edge ends on the source vertex. If the parent
                        // was not yet stored, TryGetValue leaves frame at its default.
                        Objects.IObjectGraphEdge parent = workingOn.OrderedEdges.First(ctx => ctx.Target == parentVertex);
                        framesDictionary.TryGetValue(parent, out frame);
                    }
                }

                /// Update the frame with the motion of the edge, and store it.
                frame = frame.Multiply(motion, true);
                // The stored frame is the one after the edge's motion, taken before it is moved to
                // the target extremity.
                framesDictionary[e] = frame;

                /// Move the frame to the target extremity of the edge.
                frame = frame.Multiply(e.DualLocationOnTarget.Inverse(), true);
            }

            /// Store the end frame and pack the body frames in the solver results.
            framesDictionary.TryGetValue(workingOn.ActiveEndPoint, out DualQuaternion endFrame);
            // endFrame is the default value if ActiveEndPoint was never reached among the ordered
            // edges.
            solverResults = new ForwardSolverResults(workingOn, endFrame, framesDictionary, scalarsValuesDictionary, jointsValuesDictionary, null, solverSettings.RootFrame);

            return endFrame;
        }
    }
}
