using System;
using System.Collections.Generic;
using System.Linq;
using Unity;
using Unity.Resolution;

using RENDALOR.Alerts;
using RENDALOR.Motion;
using RENDALOR.Numerics;
using RENDALOR.Objects;
using RENDALOR.Objects.Mechanisms;
using RENDALOR.Spatial;

namespace RENDALOR.Kinematics.Solvers.Forward
{
    /// <summary>
    /// Holds the forward-kinematics outcome for one kinematic graph; results of sub-mechanisms are
    /// merged in through AddSubMechanismResults.
    /// </summary>
    public class ForwardSolverResults : SolverResults<ForwardSolverResults>
    {
        /// <summary>
        /// The end-point frame is the end-effector mounting location (i.e. end of the kinematic chain of the primary mechanism).
        /// </summary>
        public DualQuaternion EndPointFrame { get; private set; }

        /// <summary>
        /// The frame for each node in the <see cref="KinematicGraph"/> in the current mechanism (this includes the frame for any nodes in active sub-mechanisms).
        /// </summary>
        /// <remarks>
        /// The base node is not transformed, it should be at manufacturing default (i.e. eye dual quaternion).
        /// Mechanical joint constraints (e.g. prismatic or revolute, but nut continuous) are enforced on location.
        /// Cartesian Coordinate Constraints are also enforced (i.e. cartesian joints and stationary joints).
        /// Link bindings are also enforced (belts).
        /// </remarks>
        public Dictionary<IObjectGraphEdge, DualQuaternion> SkeletonFramesDictionary { get; }

        /// <summary>
        /// The positions of each node in the <see cref="KinematicGraph"/> in the current mechanism (this includes the positions of any nodes in active sub-mechanisms).
        /// </summary>
        /// <remarks>
        /// These will be bounded by the corresponding joint limits.
        /// </remarks>
        public Dictionary<Joint, double> JointPositionsDictionary { get; }

        /// <summary>
        /// The virtual positions of each virtual node in the <see cref="KinematicGraph"/> in the current mechanism (this includes the positions of any nodes in active sub-mechanisms).
        /// </summary>
        /// <remarks>
        /// These will not be bounded by the corresponding joint limits.
        /// </remarks>
        public Dictionary<Joint, double> VirtualJointPositionsDictionary { get; }

        /// <summary>
        /// Defines the location of the target relative to the base.
        /// </summary>
        public DualQuaternion BaseLocation { get; private set; }

        /// <remarks>
        /// Initialize member properties.
        /// </remarks>
        public ForwardSolverResults(KinematicGraph kinematicGraph) : base(kinematicGraph, new List<Alert>())
        {
            // The three dictionaries are created once and never replaced, so merging only ever
            // adds or overwrites entries.
            SkeletonFramesDictionary = new Dictionary<IObjectGraphEdge, DualQuaternion>();
            JointPositionsDictionary = new Dictionary<Joint, double>();
            VirtualJointPositionsDictionary = new Dictionary<Joint, double>();
        }

        /// <summary>
        /// Results of a solved chain. The dictionaries are kept as given; null alerts start an
        /// empty list.
        /// </summary>
        public ForwardSolverResults(KinematicGraph kinematicGraph, DualQuaternion endPointFrame,
            Dictionary<IObjectGraphEdge, DualQuaternion> skeletonFramesDictionary,
            Dictionary<Joint, double> jointPositionsDictionary,
            Dictionary<Joint, double> virtualJointPositionsDictionary,
            List<Alert> alerts, DualQuaternion baseLocation) : base(kinematicGraph, alerts ?? new List<Alert>())
        {
            EndPointFrame = endPointFrame;
            SkeletonFramesDictionary = skeletonFramesDictionary ?? new Dictionary<IObjectGraphEdge, DualQuaternion>();
            JointPositionsDictionary = jointPositionsDictionary ?? new Dictionary<Joint, double>();
            VirtualJointPositionsDictionary = virtualJointPositionsDictionary ?? new Dictionary<Joint, double>();
            BaseLocation = baseLocation;
        }

        /// <summary>
        /// Adds the results of a previously solved sub-mechanism to the current one.
        /// </summary>
        public void AddSubMechanismResults(ForwardSolverResults subMechanismResults)
        {
            AddNestedResults(subMechanismResults);

            // With a stationary tool, only an active sub-mechanism may replace the end-point
            // frame; without one, the last merged sub-mechanism always wins.
            if (!KinematicGraph.HasStationaryTool || subMechanismResults.KinematicGraph.IsActive)
            {
                EndPointFrame = subMechanismResults.EndPointFrame;
            }

            foreach (var skeletonFrameKvp in subMechanismResults.SkeletonFramesDictionary)
            {
                // The indexer is used rather than Add, so a frame already present from an earlier
                // merge is overwritten by the sub-mechanism's value instead of throwing on a
                // duplicate key.
                SkeletonFramesDictionary[skeletonFrameKvp.Key] = skeletonFrameKvp.Value;
            }

            foreach (var jointSettingKvp in subMechanismResults.JointPositionsDictionary)
            {
                // As with frames, a joint that appears in several merged results keeps the value
                // from the last merge.
                JointPositionsDictionary[jointSettingKvp.Key] = jointSettingKvp.Value;
            }

            foreach (var virtualJointSettingKvp in subMechanismResults.VirtualJointPositionsDictionary)
            {
                VirtualJointPositionsDictionary[virtualJointSettingKvp.Key] = virtualJointSettingKvp.Value;
            }

            // The sub-mechanism's alerts may be null; in that case, or when the list is empty,
            // nothing is appended.
            if (subMechanismResults.Alerts != null)
            {
                if (subMechanismResults.Alerts.Any()) 
                {
                    Alerts.AddRange(subMechanismResults.Alerts);
                }
            }
        }

        /// <summary>
        /// Gets the end-point of a specific kinematic chain (base-mechanism -> sub-mechanism, -> etc.) for any <typeparamref name="TReturned"/>-objects.
        /// </summary>
        public TReturned GetEndPoint<TReturned>(Mechanism mechanism) 
            where TReturned : class, IEligibleForFkReturn, new()
        {
            // The end-point comes from the results recorded for the given mechanism, not from this
            // instance's own EndPointFrame.
            var endPointFrame = GetResultsFor(mechanism).EndPointFrame;
            return (TReturned)new TReturned().FromDualQuaternion(endPointFrame);
        }

        /// <summary>
        /// Returns the location of the provided <paramref name="vertex"/> relative to the forward-solver base in the solution.
        /// </summary>
        /// <remarks>
        /// Use <see cref="KinematicGraph.LocateBase(IObjectGraphVertex)"/> to determine how to get from the solved base object to the <see cref="KinematicGraph.Base"/> of the kinematic-graph.
        /// This defaults to <see cref="ForwardSolverResults.BaseLocation"/> (which is also the location of the base in the graph, but there are cirumstances where this is not the case).
        /// Also, sometimes the solver-base isn't included in the solution graph, hence looking at <see cref="ForwardSolverResults.BaseLocation"/> has its limitations too.
        /// </remarks>
        public MatrixFrame LocationInBase(IObjectGraphVertex vertex)
        {
            // The vertex is replaced by its equivalent in this graph; any matrix linking the two
            // is applied at the end.
            vertex = KinematicGraph.GetEquivalentVertex(vertex, out var equivalentThruMatrix);

            if (vertex == null) return null;

            if (!KinematicGraph.TryGetInEdges(vertex, out var inEdgesEnum)) return null;

            // Only the first incoming edge is used; a vertex with several in-edges is located
            // through that one alone.
            var inEdge = inEdgesEnum.FirstOrDefault();

            MatrixFrame retVal;
            if (inEdge != null)
            {
                // Entries are matched with Equals on the key rather than a dictionary lookup; a
                // missing edge yields a default pair whose null Value returns null below.
                var quaternion = SkeletonFramesDictionary.FirstOrDefault(kv => kv.Key.Equals(inEdge));

                if (quaternion.Value != null)
                {
                    var frame = new MatrixFrame(new QuaternionFrame(quaternion.Value));

                    // The skeleton frame stores the edge's target side, so multiplying by the
                    // inverse of LocationOnTarget moves back to the vertex's own frame.
                    retVal = frame.Multiply(quaternion.Key.LocationOnTarget.Inverse());
                }
                else
                    return null;
            }
            else
            {
                retVal = KinematicGraph.LocateBase(vertex); // throws exception is vertex was never part of graph

                if (retVal == null)
                    return null;

                // For the graph base, a solved BaseLocation takes priority over the location
                // derived from the graph.
                if (KinematicGraph.Base == vertex && BaseLocation != null) // the solver starts the lookup on the root-mechanism
                {
                    retVal = new MatrixFrame(new QuaternionFrame(BaseLocation));
                }
            }

            if (equivalentThruMatrix != null)
            {
                // Applied last so the result is expressed for the vertex originally passed in, not
                // for its equivalent.
                retVal = retVal.Multiply(equivalentThruMatrix);
            }

            return retVal;
        }
    }
}
