using RENDALOR.Kinematics.Solvers.Forward;
using RENDALOR.Kinematics.Solvers.Inverse.Constraints;
using RENDALOR.Motion;
using RENDALOR.Numerics;
using RENDALOR.Objects;
using RENDALOR.Resources;
using RENDALOR.Spatial;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RENDALOR.Kinematics.Solvers.Inverse.SingleInverseKinematicsSolver
{
    /// <summary>
    /// Inverse kinematic solver for serial mechanisms
    /// </summary>
    internal class RENDALOR_SerialInverseKinematicsSolver : RENDALOR_SingleInverseKinematicsSolverBase
    {
        /// <summary>
        /// Builds a 7-row Jacobian with one column per joint value: rows 0-2 hold the translation
        /// in the end-effector frame, rows 3-6 the rotation quaternion.
        /// </summary>
        public override Matrix AnalyticJacobian(
             KinematicGraph mechanism, MechanismConstraints mechanismConstraints, JointPositions jointPosition, QuaternionFrame endEffector, ForwardSolverResults forwardSolverResults,
             DualQuaternion rootFrameOffset = null, DualQuaternion endPointFrameOffset = null)
        {
            // With virtual main chains present, only the first chain's edges form the skeleton;
            // otherwise the mechanism's own ordered edges are used.
            var skeletonEdges = mechanism.VirtualMainChainMechanisms.Count == 0
                ? mechanism.OrderedEdges.ToList()
                : mechanism.VirtualMainChainMechanisms[0].OrderedEdges.ToList();


            //Transform to spatial jacobian matrix
            var analyticJacobian = new Matrix(7, jointPosition.Count);
            //Global transforms hold the root frame followed by the skeleton frame of each edge.
            List<DualQuaternion> globalTransform = new List<DualQuaternion>();
            // Entry 0 is the root frame, so globalTransform[index] is the frame preceding edge
            // index.
            globalTransform.Add(rootFrameOffset ?? new DualQuaternion(mechanism.BaseLocation));

            foreach (var edge in skeletonEdges)
            {
                // An edge missing from the dictionary yields a default frame here rather than an
                // error.
                forwardSolverResults.SkeletonFramesDictionary.TryGetValue(edge, out DualQuaternion frame);
                globalTransform.Add(frame);
            }

            //Provide an offset translation 
            DualQuaternion sceneOffset = endPointFrameOffset ?? new DualQuaternion();

            //This is the index we will use among jointspaceMatrix rows
            int indexOfVelocity = jointPosition.Count - 1;

            //We go in decreasing order
            for (int index = skeletonEdges.Count - 1; index >= 0; index--)
            {
                // Obtain joint localisation (dual quaternion) with respect to parent joint frame (j_n),
                // at the current joint index
                IObjectGraphEdge edge = skeletonEdges[index];
               
                DualQuaternion localDualT = edge.DualLocationOnSource;

                // Inverse of the edge location on its target, except for the last edge
                DualQuaternion edgeTargetDualT = index == skeletonEdges.Count - 1
                    ? new DualQuaternion()
                    : edge.DualLocationOnTarget.Inverse();

                // Obtain the target frame transform of the previous edge
                DualQuaternion targetDualT = index == 0
                    ? new DualQuaternion()
                    : skeletonEdges[index - 1].DualLocationOnTarget.Inverse();

                //Write down the amount of actuation informed
                DualQuaternion actuateDual = new DualQuaternion();

                //Process the joints
                Joint joint = edge as Joint;
                if (joint != null)
                {
                    // Passive joints only take a column when the whole mechanism is passive;
                    // otherwise they are handled through their driver below.
                    if (!joint.IsPassive || mechanism.IsPassive)
                    {
                        // Columns are filled from the last joint value backwards, in step with the
                        // reversed edge walk.
                        DualQuaternion jointDualT = joint.ActuateDual(jointPosition.Values[indexOfVelocity], false, true, false);

                        // Composes the previous edge's target inverse, this edge's source
                        // location, the joint motion and this edge's target inverse.
                        DualQuaternion currentDualT = targetDualT.Multiply(localDualT, true).Multiply(jointDualT, false).Multiply(edgeTargetDualT, false);

                        // sceneOffset carries the motion of every edge already visited beyond this
                        // one.
                        DualQuaternion twist = globalTransform[index].Multiply(currentDualT, false).Multiply(sceneOffset, false);

                        //Extract the translation part
                        var endPointTV = twist.Dual.Multiply(2.0, false);

                        // Subtracting the end-effector position times the rotation leaves the
                        // displacement relative to the current tool point.
                        var endPointPositionQuaternion = endEffector.PositionQuaternion;
                        var endPointRotationQuaternion = twist.Real;
                        endPointTV = endPointTV.Subtract(endPointPositionQuaternion.Multiply(endPointRotationQuaternion, false), false);

                        //Express it in the end-effector frame
                        var endEffectorRotation = endEffector.Rotation;
                        endEffectorRotation = endEffectorRotation.Conjugate(true);
                        // Multiplying by the conjugated end-effector rotation expresses the
                        // translation in the tool frame.
                        Quaternion localTV = endPointTV.Multiply(endEffectorRotation, false);

                        Vector3D localTranslation = new Vector3D(localTV.X, localTV.Y, localTV.Z);
                        Quaternion twistRotation = twist.Real;

                        //Perform joint clamping
                        if (mechanismConstraints.JointClamp != null && mechanismConstraints.JointClamp[indexOfVelocity])
                        {
                            // A clamped joint gets an all-zero column, so it takes no part in the
                            // solve.
                            localTranslation = Vector3D.Default;
                            twistRotation = Quaternion.Zero;
                        }

                        //Perform joint range limit clamping on prismatic joints
                        if (JointRangeLimitDetected != null && JointRangeLimitDetected[indexOfVelocity] && joint.Type == JointType.Prismatic)
                        {
                            // Only prismatic joints at a range limit are zeroed; revolute joints
                            // at a limit keep their column.
                            localTranslation = Vector3D.Default;
                            twistRotation = Quaternion.Zero;
                        }

                        //Populate the columns of the jointspace jacobian transform matrix
                        var curVelocity = new[] { localTranslation.X, localTranslation.Y, localTranslation.Z, twistRotation.Real, twistRotation.X, twistRotation.Y, twistRotation.Z };
                        // indexOfVelocity tracks joint values, which can differ from edge indices
                        // when passive or non-joint edges sit in the chain.
                        analyticJacobian.SetColumn(indexOfVelocity, curVelocity);

                        //Accordingly setup the next velocity track record
                        actuateDual = joint.ActuateDual(jointPosition.Values[indexOfVelocity], false, false, false);

                        // Stops once column 0 is written; remaining edges cannot contribute
                        // further columns.
                        if (indexOfVelocity <= 0)
                            return analyticJacobian;

                        indexOfVelocity--;
                    }
                    else if (joint.Driver != null)
                    {
                        //Get corresponding index of velocity to be used
                        int jointIndex = ((List<Joint>)mechanism.ActiveJoints).IndexOf(joint.Driver);
                        // Driven joints use the negated value of their driver, found by its
                        // position in ActiveJoints.
                        actuateDual = joint.ActuateDual(-jointPosition.Values[jointIndex], false, false, false);
                    }
                }

                //And add it to the current dual quaternion
                sceneOffset = localDualT.Multiply(actuateDual, false).Multiply(edgeTargetDualT, false).Multiply(sceneOffset, false);
            }//for
            // Reached when the edges run out before column 0 is written; unfilled columns are left
            // as created.
            return analyticJacobian;
        }

    }
}
