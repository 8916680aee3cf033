using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using QuikGraph;
using System.Linq;
using RENDALOR.Spatial;
using RENDALOR.Objects.Parts;
using RENDALOR.Control;
using RENDALOR.Helpers;
using RENDALOR.Resources;
using RENDALOR.Alerts;
using RENDALOR.Motion;
using Newtonsoft.Json.Converters;

namespace RENDALOR.Objects.Mechanisms
{
    /// <summary>
    /// Represents a 3D model of a physical mechanism
    /// </summary>
    public partial class Mechanism : ObjectGraph, IControllableObject
    {
        /// <summary>
        /// Depth-first walk from root. The shared edge set makes each edge get cached once, so
        /// cycles and re-joining branches end the recursion, and _orderedEdges comes out in
        /// pre-order.
        /// </summary>
        private void CacheEdges(IObjectGraphVertex root, ref HashSet<IObjectGraphEdge> cachedEdges)
        {
            foreach (var edge in OrderedOutEdges(root))
            {
                if (!cachedEdges.Contains(edge))
                {
                    _orderedEdges.Add(edge);
                    cachedEdges.Add(edge);
                    CacheEdges(edge.Target, ref cachedEdges);
                }
            }
        }

        /// <summary>
        /// Orders the cache to ensure that the _joints list is ordered in correct 
        /// training order and that the connection list is ordered in path order
        /// </summary>
        protected void OrderCaches()
        {
            // Every list here is rebuilt from _orderedEdges, so this must run after CacheEdges has
            // filled it.
            _joints.Clear();
            _joints.AddRange(_orderedEdges.OfType<Joint>());
            _connections.Clear();
            _connections.AddRange(_orderedEdges.OfType<Connection>());

            _activeJoints.Clear();
            _activeJoints.AddRange(_joints.Where(j => !j.IsPassive));

            // Dropping the joint map forces it to be rebuilt against the new active joint order.
            _mappedJoints = null;
        }

        private Joint[] FillJointMap()
        {
            // Incrementally assign values to the unassigned Joints based on the order
            // in the _activeJoints list

            // We could go with Keys.Count to get the number of active joints but
            // we are going with the Max values in the dictionary here for added
            // flexibility as in the edge case there's nothing stopping us from
            // having 3 degrees of freedom but then adding two joints at max selected value.

            var unknownJointsCount = Math.Max(_activeJoints.Count, JointMapping.Count > 0 ? JointMapping.Values.Max() + 1 : 0);

            // Example: 3 active joints with the highest mapped channel at 4 gives 5 slots. Slots
            // no joint takes stay null.
            Joint[] mappedJoints = new Joint[unknownJointsCount];

            // First Pass: Put in known indices
            List<Joint> unknownIndices = new List<Joint>();
            // Joints with an explicit channel are placed first, so that the auto-assigned joints
            // can fill the gaps around them.
            foreach (var joint in _activeJoints)
            {
                if (JointMapping.TryGetValue(joint, out var index))
                    mappedJoints[index] = joint;
                else unknownIndices.Add(joint);
            }

            // Second pass: Put in unknown indices
            var iterator = 0;
            // Unmapped joints take the lowest free slots in _activeJoints order. Example: with
            // channels 0 and 2 taken, the next two joints get 1 and 3.
            foreach (var joint in unknownIndices)
            {
                // Skip all assigned ones
                while (mappedJoints[iterator] != null)
                    iterator++;

                // The assigned channel is written back into the mapping, so later rebuilds give
                // the joint the same channel.
                _jointMapping[joint] = iterator;
                mappedJoints[iterator] = joint;
                iterator++;
            }

            return mappedJoints;
        }

        /// <summary>
        /// Maps existing joint mapping to remapped subsection
        /// </summary>
        protected Dictionary<Joint,int> RemapJoints(Dictionary<IObjectGraphEdge, IObjectGraphEdge> edgeMap, IReadOnlyDictionary<Joint, int> originalMapping)
        {
            // A null mapping passes through as null instead of becoming an empty map.
            if (originalMapping == null) return null;
            Dictionary<Joint, int> map = new Dictionary<Joint, int>();
            // Every joint in the original mapping must have an entry in edgeMap. A joint without
            // one makes the dictionary lookup throw.
            foreach (var pair in originalMapping)
                map[(Joint)edgeMap[pair.Key]] = pair.Value;

            return map;
        }

            /// <summary>
            /// Maps a joint to a channel number
            /// </summary>
            /// <param name="joint">the joint to be mapped</param>
            /// <param name="index">a channel number on the robot's operating system</param>
            private void MapJoint(Joint joint, int? index)
        {
            // A null index unmaps the joint. A negative index changes nothing, but the map is
            // still invalidated below.
            if (index == null)
            {
                _jointMapping.Remove(joint);
            }
            else if (index >= 0)
            {
                _jointMapping[joint] = index.Value;
            }

            _mappedJoints = null;
        }

        private void ClearJointMap()
        {
            _jointMapping.Clear();
            _mappedJoints = null;
        }
        
        /// <summary>
        /// Gets the current position of the mechanism
        /// </summary>
        /// <returns>A composite frame consisting of joint and pose</returns>
        public CompositeFrame GetCurrentPosition(bool jointPosition = true, bool cartesianPosition = false, bool locationInWorld = false)
        {
            // Each part is filled only when it is requested. Parts that are not requested stay
            // unset.
            CompositeFrame frame = new CompositeFrame();
            
            if (jointPosition)
                frame.JointFrame = new JointPositions(ActiveJoints, null, true);

            // Given in world coordinates, or relative to Base when locationInWorld is false.
            if (cartesianPosition)
                frame.CartesianFrame = locationInWorld ? new ReferencedFrame(GetActiveEndPointLocation(false, locationInWorld)) : new ReferencedFrame(Base, GetActiveEndPointLocation(false, locationInWorld), false);
            
            return frame;
        } 

        /// <summary>
        /// Pulls back the part and connection of the last connection, multiplied by length
        /// </summary>
        /// <param name="neutral">Whether or not to use the neutral position of the preceding joints or actual</param>
        /// <param name="locationInWorld"> Whether or not to use the mechanism's base as reference. Default to world </param>
        /// <returns>A rotation and translation encapsulated in MatrixFrame</returns>
        public MatrixFrame GetActiveEndPointLocation(bool neutral = false, bool locationInWorld = false)
        {
            // With a stationary tool, the end point comes from the first non-static sub-mechanism.
            // If there is no such sub-mechanism, First throws.
            var endPoint = (!HasStationaryTool ? ActiveEndPoint : SubMechanisms.Keys.First(m => !m.IsStatic).ActiveEndPoint);
            if (endPoint == null) return null;
            //Get active endpoint of this mechanism (or of closes descendant that has one if this one does not
            if (locationInWorld) return ((ILocatable)endPoint.Source).LocationInWorld(neutral).Multiply(endPoint?.LocationOnSource);
            if (endPoint == null) return null;
            //Otherwise, calculate only with respect to this Mechanism
            return ((ILocatable)endPoint.Source).LocationWithRespectTo(Base, this, neutral).Multiply(endPoint?.LocationOnSource);
        }

        /// <summary>
        /// Ensures that initial joint positions are set for mechanism subclasses.
        /// </summary>
        private void EnsureInitialJointPositions()
        {
            // Nothing is done when there are no degrees of freedom, or when the initial positions
            // already match the degrees of freedom. Otherwise positions, speeds and accelerations
            // are all reset from the current active joints.
            if (DegreesOfFreedom <= 0 || InitialJointPositions?.Count == DegreesOfFreedom) return;

            InitialJointPositions = new JointPositions(ActiveJoints, null, true);
            InitialJointSpeeds = new JointSpeeds(ActiveJoints, null, true);
            InitialJointAccelerations = new JointAccelerations(ActiveJoints, null, true);
        }

        /// <summary>
        /// Enumerates cycles to avoid bad loops
        /// </summary>
        private void EnsureDirectedMechanism()
        {
            // Cycles elsewhere in the graph are allowed. Only a cycle that holds the active end
            // point or the base is rejected, and without an end point no check is made.
            var cyclicMechanisms = MechanismMorphologyAnalyzer.CyclesDetection(this);
            if (cyclicMechanisms.Count >= 1 && ActiveEndPoint != null && cyclicMechanisms.Any(c => (c.ContainsEdge(ActiveEndPoint) || c.ContainsVertex(Base))))
                throw new ArgumentConflictAlert(AlertTopics.Modeling,
                    AlertLevel.Error,
                    "Cyclic mechanism",
                    "Active end point or base of this mechanism is part of a cycle causing a recursive graph.");
        }

        /// <summary>
        /// Actuates all joints to follow an ordered list of joint positions within this mechanism.
        /// </summary>
        /// <param name="position">List of joint positions</param>
        /// <param name="kinematicGraph">Kinematic graoh of this mechanism, provided specifically to ensure mapping is set correctly</param>
        /// <param name="speeds">Optional index of joint speeds that go along with the joint positions, </param>
        /// <param name="accelerations">Optional index of joint accelerations that go along with teh joint positions</param>
        /// <exception cref="ArgumentInvalidAlert"></exception>
        public void Jog(JointPositions position, Kinematics.KinematicGraph kinematicGraph,
            JointSpeeds? speeds = null,
            JointAccelerations? accelerations = null)
        {
            // One position value is required per degree of freedom.
            if (position.Count != DegreesOfFreedom)
                throw new ArgumentInvalidAlert("Jogging failed due to joint - joint position mismatch.", nameof(position));

            Mechanism? creator = null;
            if (kinematicGraph?.Creator != null)
                creator = kinematicGraph.MechanicalGroups.Count >= 2
                    ? kinematicGraph.MechanicalGroups[0].Creator
                    : kinematicGraph.Creator;

            var unvisitedModel = creator != null &&
                                 creator.ExtensionProperties.TryGetValue("KinematicGraphOverride", out var model) &&
                                 model is Kinematics.KinematicGraph;

            // Passive joints, driven joints or an override model need forward kinematics to work
            // out every joint. Only a plain all-active chain can use the positions directly.
            if (Joints.Count > ActiveJoints.Count || Joints.Any(j => j.Driver != null) || unvisitedModel)
            {
                if (kinematicGraph?.ForwardSolver == null)
                    throw new ArgumentInvalidAlert("Jogging failed due to unknown passive solvers.",
                        "kinematic graph");

                kinematicGraph.SolveForwardKinematics<QuaternionFrame>(position, out var forwardSolverResults);
                // k counts only the joints that are actually actuated, so the speed and
                // acceleration entries line up with those joints, not with Joints.
                var k = 0;
                foreach (var joint in Joints)
                {
                    // Joints without a joint equivalent in the kinematic graph, or without solver
                    // results, are left where they are.
                    if (!(kinematicGraph.GetEquivalentEdge(joint) is Joint eqEdge))
                        continue;

                    if (!CollectionHelpers.TryGetValueById(forwardSolverResults.VirtualJointPositionsDictionary, eqEdge,
                            out var store, out _))
                        continue;

                    if (!CollectionHelpers.TryGetValueById(forwardSolverResults.JointPositionsDictionary, eqEdge,
                            out var newPos, out _))
                        continue;

                    // Speeds or accelerations that are missing or too short give null for the
                    // remaining joints.
                    double? s = speeds?.Values?.Length > k ? speeds.Values[k] : (double?)null;
                    double? a = accelerations?.Values?.Length > k ? accelerations.Values[k] : (double?)null;

                    joint.Actuate(newPos, true, false, s, a, store);
                    k++;
                }
            }
            else
            {
                var positionValues = position.Values;
                var speedValues = speeds?.Values;
                var accelerationValues = accelerations?.Values;

                // In this branch no joint is passive, so Joints and ActiveJoints have the same
                // count.
                for (var i = 0; i < Joints.Count; i++)
                {
                    double? s = speedValues?.Length > i ? speedValues[i] : (double?)null;
                    double? a = accelerationValues?.Length > i ? accelerationValues[i] : (double?)null;

                    ActiveJoints[i].Actuate(positionValues[i], true, true, s, a);
                }
            }

            // Cached state is expired after every jog, on both paths.
            ExpireCache();
        }
    }
}
