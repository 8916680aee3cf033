/*
 * Converts joint-position vectors between a mechanism and its sub-mechanisms and between real and
 * virtual (driver-relative) joint values, and locates vertices, targets and frames in base or
 * world coordinates. A joint vector is laid out as consecutive slices, one per mechanical group in
 * MechanicalGroups order, so the sub-mechanism methods walk the groups with a running offset. Base
 * location is found by resolving the vertex to its equivalent vertex and optional offset, locating
 * it in root, and then letting the first nested group that can locate it supply the location.
 * World location premultiplies the base result by BaseLocation, and the forward-solver methods
 * read skeleton frames from solver results instead of the current graph state.
 */
using RENDALOR.Kinematics.Solvers.Forward;
using RENDALOR.Motion.Settings;
using RENDALOR.Objects;
using RENDALOR.Spatial;
using QuikGraph;
using System;
using System.Collections.Generic;
using System.Linq;
using RENDALOR.Alerts;
using RENDALOR.Helpers;
using RENDALOR.Motion;
using RENDALOR.Numerics;
using RENDALOR.Objects.Mechanisms;
using RENDALOR.Units;

namespace RENDALOR.Kinematics
{
    public partial class KinematicGraph : Mechanism
    {
        /// <summary>
        /// Gets set of joint parameters for a sub-mechanism
        /// </summary>
        /// <param name="jointPosition">Real joint positions of mechanism</param>
        /// <param name="subMechanism">Identification of sub-mechanism</param>
        /// <returns></returns>
        public JointPositions GetSubMechanismJointPosition(JointPositions jointPosition, Identifier subMechanism)
        {
            // The whole mechanism requested: the input vector is returned as is, without checking
            // its length.
            if (Identity.Equals(subMechanism)) return jointPosition;

            if (jointPosition.Count != ActiveJoints.Count)
                throw new ArgumentInvalidAlert("Joint positions must match their hosts.", nameof(jointPosition));

            // Offset of the current group's first joint in the parent vector, advanced by each
            // group's active-joint count.
            var jointCounter = 0;

            // Only direct groups are searched. With groups A (6 joints) and B (2 joints), asking
            // for B skips 6 values and takes values 6 and 7.
            foreach (var kinematic in MechanicalGroups)
            {
                if (object.Equals(kinematic.Identity, subMechanism))
                    return new JointPositions(kinematic.ActiveJoints,
                        jointPosition.Values.Skip(jointCounter).Take(kinematic.ActiveJoints.Count).ToArray(), true);

                jointCounter += kinematic.ActiveJoints.Count;
            }

            // The identifier matched neither this mechanism nor any direct group.
            return null;
        }

        /// <summary>
        /// Set joint parameters for sub-mechanism to a multi-host mechanism
        /// </summary>
        /// <param name="jointPosition"></param>
        /// <param name="subMechanism"></param>
        /// <returns></returns>
        internal JointPositions UpdateJointPosition(JointPositions jointPosition,
            JointPositions subMechanismJointPosition, KinematicGraph subMechanism)
        {
            if (jointPosition.Count != ActiveJoints.Count)
                throw new ArgumentInvalidAlert("Joint positions must match their hosts.", nameof(jointPosition));

            // When the target is this mechanism, its vector replaces the whole input; otherwise
            // the recursive search writes the slice in place.
            if (Identity.Equals(subMechanism.Identity))
                jointPosition = subMechanismJointPosition;
            else
                jointPosition = TryUpdateJointPosition(0, jointPosition, this,
                    subMechanismJointPosition, subMechanism, out _);

            return jointPosition;
        }

        private JointPositions TryUpdateJointPosition(int initialJointCounter,
            JointPositions jointPosition, KinematicGraph parentKinematicGraph, JointPositions subMechanismJointPosition,
            KinematicGraph subMechanism, out int finalJointCounter)
        {
            // Stays at the start offset when the target is found here, so only leaf groups without
            // a match advance the counter.
            finalJointCounter = initialJointCounter;

            if (parentKinematicGraph.Identity.Equals(subMechanism.Identity))
            {
                var i = 0;
                foreach (var subMechanismJoint in subMechanism.ActiveJoints)
                {
                    // Writes one value per active joint of the sub-mechanism, starting at its
                    // offset, into the values of the vector passed in.
                    jointPosition.Values[initialJointCounter + i] = subMechanismJointPosition.Values[i];
                    i++;
                }

                return jointPosition;
            }

            // A leaf graph that is not the target: skip its joints by adding its active-joint
            // count to the offset.
            if (parentKinematicGraph.MechanicalGroups.Count == 0)
            {
                finalJointCounter = finalJointCounter + parentKinematicGraph.ActiveJoints.Count;
                return jointPosition;
            }

            foreach (var kinematic in parentKinematicGraph.MechanicalGroups)
            {
                jointPosition = TryUpdateJointPosition(initialJointCounter, jointPosition, kinematic,
                    subMechanismJointPosition, subMechanism, out finalJointCounter);
                // The next group starts where the previous recursion left the counter.
                initialJointCounter = finalJointCounter;
            }

            return jointPosition;
        }


        public virtual JointPositions GetVirtualJointPositions(JointPositions realJointPositions)
        {
            JointPositions result = realJointPositions.Clone();
            int i = 0;
            while (i < ActiveJoints.Count)
            {
                Joint currentJoint = ActiveJoints[i];
                Joint driver = currentJoint.Driver;
                // Only joints with an active driver present in ActiveJoints are converted; every
                // other value is copied from the real vector.
                if (driver != null && !driver.IsPassive)
                {
                    Int32 driverIndex;
                    driverIndex = ((List<Joint>)ActiveJoints).IndexOf(driver);
                    if (driverIndex >= 0)
                    {
                        // An inverted driver adds its value instead of subtracting it. Real 30
                        // with driver 10 gives 20, or 40 when inverted.
                        double driverScalar = currentJoint.DriverWithInvertedOrientation
                            ? -realJointPositions.Values[driverIndex]
                            : realJointPositions.Values[driverIndex];

                        double relativePosition = realJointPositions.Values[i] - driverScalar;

                        // Stored within the virtual position's range; a joint without a virtual
                        // position keeps its real value.
                        if (currentJoint.VirtualPosition != null)
                            result.SetValue(i, relativePosition,
                                ((IMeasurement)currentJoint.VirtualPosition).Range.Min.Value,
                                ((IMeasurement)currentJoint.VirtualPosition).Range.Max.Value);
                    }
                }
                i++;
            }
            // Clamp runs on the whole result after all joints are set.
            result.Clamp();

            return result;
        }
        
        public virtual JointPositions GetRealJointPositions(JointPositions virtualJointPositions)
        {
            JointPositions result = virtualJointPositions.Clone();
            int i = 0;
            while (i < ActiveJoints.Count)
            {
                Joint currentJoint = ActiveJoints[i];
                Joint driver = currentJoint.Driver;
                if (driver != null)
                {
                    Int32 driverIndex;
                    driverIndex = ((List<Joint>)ActiveJoints).IndexOf(driver);
                    // Unlike the virtual conversion, passive drivers and joints without a virtual
                    // position are both filtered in one test.
                    if (driverIndex >= 0 && !driver.IsPassive && currentJoint.VirtualPosition != null)
                    {
                        // Reads the driver from result, not from the input, so a driver placed
                        // earlier in ActiveJoints has already been turned back into its real
                        // value.
                        double driverScalar = currentJoint.DriverWithInvertedOrientation
                            ? -result.Values[driverIndex]
                            : result.Values[driverIndex];

                        // Inverse of the virtual conversion: virtual 20 with driver 10 gives 30
                        // again, and virtual 40 with an inverted driver 10 gives 30.
                        double absolutePosition = virtualJointPositions.Values[i] + driverScalar;

                        result.SetValue(i, absolutePosition,
                            ((IMeasurement)currentJoint.Position).Range.Min.Value,
                            ((IMeasurement)currentJoint.Position).Range.Max.Value);
                    }
                }
                i++;
            }
            result.Clamp();
            
            return result;
        }

        /// <summary>
        /// Locates given object graph vertex in base location.
        /// </summary>
        /// <param name="vertex"></param>
        /// <returns></returns>
        public MatrixFrame LocateInBase(IObjectGraphVertex vertex)
        {
            // Swaps the vertex for its equivalent in this graph; relativeLocation holds the extra
            // offset from that equivalent to the original vertex.
            vertex = GetEquivalentVertex(vertex, out var relativeLocation);

            if (vertex == null) return null;

            MatrixFrame location = LocateInRoot(vertex, false);

            // A nested group that can locate the vertex overrides the root-based location; the
            // first such group wins.
            if (MechanicalGroups.Count != 0)
            {
                foreach (KinematicGraph kinematic in MechanicalGroups)
                {
                    MatrixFrame groupLocation = kinematic.LocateInBase(vertex);

                    if (groupLocation == null) continue;

                    location = groupLocation;

                    // A group with its own base location is mapped through it and then expressed
                    // relative to this mechanism's base.
                    if (kinematic.BaseLocation != null)
                    {
                        location = kinematic.BaseLocation.Multiply(location);

                        if (BaseLocation != null)
                            location = location.RelativeTo(BaseLocation);
                    }
                    else
                        location = LocateInRoot(kinematic.Base, false).Multiply(location);

                    break;
                }
            }

            // The offset from GetEquivalentVertex is applied last, and only when a location was
            // found.
            if (relativeLocation != null)
                location = location?.Multiply(relativeLocation);

            return location;
        }

        /// <summary>
        /// Locates given object graph vertex in world location.
        /// </summary>
        /// <param name="vertex"></param>
        /// <returns></returns>
        public MatrixFrame LocateInWorld(IObjectGraphVertex vertex)
        {
            MatrixFrame result = LocateInBase(vertex);
            // Vertices this graph cannot locate fall back to their own world location.
            if (result == null)
                return ((ILocatable)vertex).LocationInWorld(false);

            if (BaseLocation != null)
            {
                result = BaseLocation.Multiply(result);
            }
            return result;
        }

        /// <summary>
        /// Locates given target in base location.
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        public MatrixFrame LocateInBase(Target target)
        {
            return LocateInBase(target?.Frame?.CartesianFrame);
        }

        /// <summary>
        /// Locates given target in world location.
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        public MatrixFrame LocateInWorld(Target target)
        {
            return LocateInWorld(target?.Frame?.CartesianFrame);
        }

        /// <summary>
        /// Locates given object frame in base location.
        /// </summary>
        /// <param name="frame"></param>
        /// <returns></returns>
        public MatrixFrame LocateInBase(ReferencedFrame frame)
        {
            // A frame with no host is treated as already expressed in base coordinates.
            if (frame?.Host == null) return frame?.Frame;

            // A world-hosted frame is moved into base coordinates by taking it relative to
            // BaseLocation.
            if (frame.Host.IsWorld) return frame.Frame.RelativeTo(BaseLocation);

            MatrixFrame location = LocateInBase((IObjectGraphVertex)frame.Host);
            if (location == null) return null;

            // The host was located, but with no frame there is nothing to compose with it.
            if (frame.Frame == null) return null;

            return location.Multiply(frame.Frame);
        }

        /// <summary>
        /// Locates given object frame in world location.
        /// </summary>
        /// <param name="frame"></param>
        /// <returns></returns>
        public MatrixFrame LocateInWorld(ReferencedFrame frame)
        {
            if (frame == null) return null;

            if (frame.Host?.IsWorld == true) return frame.Frame;

            // Frames hosted outside this graph are located by the frame itself rather than through
            // the kinematic chain.
            if (frame.Host != null && !base.ContainsVertex((IObjectGraphVertex)frame.Host)) return frame.LocationInWorld(false);

            MatrixFrame location = LocateInBase(frame);

            if (location == null) return null;

            // Without a base location, base and world coordinates coincide.
            if (BaseLocation == null) return location;

            return BaseLocation.Multiply(location);
        }

        public MatrixFrame LocationFromForwardSolver(IObjectGraphVertex vertex, ForwardSolverResults forwardSolverResults)
        {
            MatrixFrame result;

            vertex = GetEquivalentVertex(vertex, out var relativeLocation);

            if (vertex == null) return null;

            // Returns null when the vertex has no in-edge entry in the graph.
            if (!TryGetInEdges(vertex, out var inEdges)) return null;

            // Only the first incoming connection is used to place the vertex.
            var inEdge = inEdges.FirstOrDefault();

            if (inEdge != null)
            {
                // Finds the skeleton frame that the solver produced for this connection.
                var targetFrame = forwardSolverResults.SkeletonFramesDictionary.FirstOrDefault(pair => pair.Key.Equals(inEdge));

                MatrixFrame skeletonFrames = new MatrixFrame(new QuaternionFrame(targetFrame.Value));

                // Removing the connection's offset on its target turns the connection frame into
                // the vertex's own frame.
                result = skeletonFrames.Multiply(targetFrame.Key.LocationOnTarget.Inverse());
            }
            else
            {
                // A vertex with no incoming connection is located from the base instead of from
                // solver output.
                result = LocateBase(vertex);
                if (result == null) return null;

                // For the base vertex itself, a base location supplied by the solver takes
                // precedence.
                if (Base == vertex && forwardSolverResults.BaseLocation != null)
                    result = new MatrixFrame(new QuaternionFrame(forwardSolverResults.BaseLocation));
            }

            if (relativeLocation != null)
                result = result.Multiply(relativeLocation);

            return result;
        }

        public MatrixFrame LocationFromForwardSolver(ReferencedFrame frame, ForwardSolverResults forwardSolverResults)
        {
            // Locates the frame's host from solver results and composes the frame's offset on top.
            return LocationFromForwardSolver((IObjectGraphVertex)frame.Host, frame.Frame, forwardSolverResults);
        }

        public MatrixFrame LocationFromForwardSolver(IObjectGraphVertex host, MatrixFrame frame, ForwardSolverResults forwardSolverResults)
        {
            return LocationFromForwardSolver(host, forwardSolverResults).Multiply(frame);
        }


        /// <summary>
        /// Gets relative reference location from active end point.
        /// </summary>
        /// <returns></returns>
        public MatrixFrame GetRelativeReferenceLocationFromActiveEndPoint(IObjectGraphVertex vertex)
        {
            // Resolves the equivalent vertex and its extra offset, as the base-location methods
            // do.
            IObjectGraphVertex dip = GetEquivalentVertex(vertex, out var location);

            if (dip == null) return null;

            Connection endConnection = ActiveEndPoint;
            // The active end point's frame is its source's location in this mechanism followed by
            // the connection offset on that source.
            MatrixFrame currentLocation = ((ILocatable)endConnection.Source)
                .LocationIn(this, true).Multiply(endConnection.LocationOnSource);
            MatrixFrame dipLocation = ((ILocatable)dip).LocationIn(this, true);

            if (location != null)
                dipLocation = dipLocation.Multiply(location);

            // Expresses the vertex location in the end point's frame, so an identity result means
            // the vertex sits exactly at the end point.
            return dipLocation.RelativeTo(currentLocation);
        }
    }
}
