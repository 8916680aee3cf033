/*
 * Resolves a target that lies partway between a kinematic graph's starting endpoint and a target
 * drawn from the group's coordinated settings. Resolve first runs forward kinematics at the
 * group's initial joint positions to find the starting endpoint. It then builds one world target
 * per coordinated setting, relocating those whose reference is movable, and either averages them
 * or keeps the first. The frame and any waypoints are interpolated from the starting endpoint by
 * Parameter. Finally the result becomes Frame and Waypoints according to the positioner type:
 * through inverse and then forward kinematics for rotary, through a zero offset for prismatic, or
 * unchanged otherwise.
 */
using RENDALOR.Alerts;
using RENDALOR.Kinematics.SolverManagers;
using RENDALOR.Kinematics.Solvers.Forward;
using RENDALOR.Kinematics.Solvers.Inverse;
using RENDALOR.Motion.Geometry;
using RENDALOR.Numerics;
using RENDALOR.Spatial;
using RENDALOR.Spatial.Curves;
using RENDALOR.Units;
using Length = RENDALOR.Units.Length;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace RENDALOR.Motion.Settings.Kinematics
{
    [DataContract]
    public class WeightedTargetResolver : TargetResolver, IEquatable<WeightedTargetResolver>
    {
        /// <summary>
        /// This value is passed to Line.PositionAt and Line.RotationAt for the main frame and for
        /// every waypoint, and it defaults to 1.0.
        /// </summary>
        private double parameter;
        /// <summary>
        /// When true, all coordinated targets are averaged; when false, only the first one is used.
        /// </summary>
        private bool average;

        /// <summary>
        /// Newtonsoft.Json builds instances through this constructor, matching JSON keys to the
        /// parameter names.
        /// </summary>
        [JsonConstructor]
        public WeightedTargetResolver(string alias, double parameter = 1.0, bool average = true) : 
            base(alias)
        {
            this.parameter = parameter;
            this.average = average;
        }

        /// <summary>
        /// Clone uses this constructor; it copies both weighting settings after the base has copied
        /// its own state.
        /// </summary>
        protected WeightedTargetResolver(WeightedTargetResolver clonee) : base(clonee) 
        {
            this.parameter = clonee.Parameter;
            this.average = clonee.Average;
        }

        [DataMember]
        public double Parameter 
        { 
            get => parameter;
            set
            {
                // The comparison is exact, so change notification fires only when the stored value
                // actually differs.
                if (parameter == value)
                {
                    return;
                }

                parameter = value;
                OnPropertyChanged(nameof(Parameter));
            }
        }

        [DataMember]
        public bool Average
        {
            get => average;
            set
            {
                if (average == value)
                {
                    return;
                }

                average = value;
                OnPropertyChanged(nameof(Average));
            }
        }

        /// <summary>
        /// Failure is reported only by exception, as an ArgumentInvalidAlert when the group has no
        /// coordinated settings for this graph. On success the method sets Frame and marks the
        /// resolver solved.
        /// </summary>
        public override bool Resolve(InverseSolverSettings resolvedInverseSolverSettings, InverseSolverSettings groupInverseSolverSettings)
        {
            // ForwardSolverResults that gives information about the starting point.
            groupInverseSolverSettings.KinematicGraph.SolveForwardKinematics<MatrixFrame>(
                groupInverseSolverSettings.InitialJointPositions,
                out ForwardSolverResults initialGroupForwardResult);

            var kinematicGraph = resolvedInverseSolverSettings.KinematicGraph;

            // This is the resolved graph's endpoint at the group's initial joints, and every
            // interpolation below starts from it.
            var initialActiveEndpointLocation = initialGroupForwardResult.GetEndPoint<MatrixFrame>(kinematicGraph);

            if (!groupInverseSolverSettings.TryGetCoordinatedSettings(
                resolvedInverseSolverSettings.KinematicGraph, out List<InverseSolverSettings>  kinematicSettings))
            {
                throw new ArgumentInvalidAlert(
                    "Target resolver solving failed.", "Missing coordinated target.");
            }
            
            // One Target is collected per coordinated setting, in the order
            // TryGetCoordinatedSettings returned them.
            var frames = new List<Target>();

            // The result of each kinematic setting will be staged here.
            foreach (var kinematicSetting in kinematicSettings)
            {
                // Targets on a movable reference are relocated relative to its initial endpoint.
                if (kinematicGraph.IsReferenceMovable(kinematicSetting.Target))
                {
                    // The setting's target and any waypoints are re-expressed relative to the
                    // resolved graph's initial endpoint, using the secondary graph's initial
                    // endpoint as the reference for the mapping.
                    var targetSecondaryEndpointLocation = initialGroupForwardResult.GetEndPoint<MatrixFrame>(kinematicSetting.KinematicGraph);

                    var groupInitialSecondaryEndpointLocation = ReferencedFrameInWorld(
                        kinematicSetting.Target, initialGroupForwardResult, out var secondaryFrames);

                    Func<MatrixFrame, MatrixFrame> initialTargetLocation =
                        f => initialActiveEndpointLocation.Relocate(f, targetSecondaryEndpointLocation);

                    var lerp = new CompositeFrame(
                        new ReferencedFrame(initialActiveEndpointLocation.Relocate(groupInitialSecondaryEndpointLocation, targetSecondaryEndpointLocation)));

                    if (secondaryFrames != null)
                    {
                        var secondaryWaypoints = secondaryFrames
                            .Select(initialTargetLocation)
                            .Select(f => new CompositeFrame(new ReferencedFrame(f))).ToList();
                        
                        frames.Add(new Target(secondaryWaypoints, lerp, null));
                    }
                    else
                    {
                        frames.Add(new Target(lerp, null));
                    }
                }
                else
                {
                    // This dictionary is keyed by kinematic graph, so ToDictionary throws if
                    // Decompose yields the same graph twice. It is rebuilt on every pass through
                    // the loop.
                    var initialForwardResults = groupInverseSolverSettings.Decompose()
                        .ToDictionary(r => r.KinematicGraph, r => r.Target);

                    frames.Add(PathPlanner.GetTargetInWorld(kinematicSetting.KinematicGraph, initialForwardResults,
                        out _, out _, out _, out _, out _, true));
                }
            }

            Target averageTarget;

            // With Average off, frames[0] throws if the coordinated settings list came back empty.
            if (Average)
            {
                averageTarget = Target.GetAverage(frames.ToArray());
            }
            else
            {
                averageTarget = frames[0];
            }

            var target = averageTarget;
            
            var initialLocation = new QuaternionFrame(initialActiveEndpointLocation);
            var targetLocation = new QuaternionFrame(target.Frame.CartesianFrame.Frame);
            
            // Parameter picks both the position and the rotation on this line from the initial
            // endpoint to the chosen target.
            var line = new Line(initialLocation, targetLocation);

            var lerpFrame = new MatrixFrame(new QuaternionFrame(line.PositionAt(Parameter), line.RotationAt(Parameter), true));
            
            var lerpCompositeFrame = new CompositeFrame(new ReferencedFrame(lerpFrame));
            
            List<CompositeFrame> waypoints = null;

            // Each waypoint gets its own line starting from the same initial endpoint, not from
            // the previous waypoint. If there are no waypoints the list stays null.
            if (target.Waypoints?.Count > 0)
            {
                waypoints = target.Waypoints
                    .Select(f => new Line(new QuaternionFrame(initialActiveEndpointLocation), new QuaternionFrame(f.CartesianFrame.Frame)))
                    .Select(l => new CompositeFrame(new ReferencedFrame(new MatrixFrame(new QuaternionFrame(l.PositionAt(Parameter), l.RotationAt(Parameter), true))))).ToList();
            }
            // Compose new target.
            var resolvedTarget = new Target(waypoints, lerpCompositeFrame, null);

            // For rotary positioners, inverse kinematics runs with position left free and is
            // rooted at the graph root's initial location when one is found. Forward kinematics
            // from the resulting joints then gives the endpoint those joints actually reach, and
            // Frame stores it together with the joint positions. Waypoints are not assigned in
            // this branch.
            if (kinematicGraph.PositionerType == PositionerType.Rotary)
            {
                var weightedTargetResolverFormIk = new InverseSolverSettings(kinematicGraph,
                    resolvedInverseSolverSettings.InitialJointPositions, resolvedTarget,
                    null, null, null) { TargetConstraints = { IsPositionFree = true } };
                
                var initialKinematicEndLocation = 
                    initialGroupForwardResult.KinematicGraph.LocationFromForwardSolver(kinematicGraph.Root, initialGroupForwardResult);

                if (!(initialKinematicEndLocation is null))
                {
                    weightedTargetResolverFormIk.RootFrame = new DualQuaternion(initialKinematicEndLocation);
                }

                kinematicGraph.SolveInverseKinematics(weightedTargetResolverFormIk, out var ikResults);

                // Calculate FK for evaluation.
                var forwardSolverSettings = new ForwardSolverSettings(kinematicGraph, ikResults.JointPositions, initialKinematicEndLocation, true);
                
                kinematicGraph.ForwardSolver.Solve<MatrixFrame>(forwardSolverSettings, out var results);

                var resolvedJointPositions = ikResults.GetJointPositions(kinematicGraph);
                
                var resolvedEndpointLocation = results.GetEndPoint<MatrixFrame>(kinematicGraph);
                
                // Assign FK to actual task targets,
                Frame = new CompositeFrame(
                    new ReferencedFrame(resolvedEndpointLocation),
                    resolvedJointPositions);
            }
            else if (kinematicGraph.PositionerType == PositionerType.Prismatic)
            {
                // For prismatic positioners, the frame and each waypoint pass through the offset
                // resolver with a zero offset.
                Frame = OffsetTargetResolver.OffsetFrameResolver(resolvedInverseSolverSettings, resolvedTarget.Frame, (Length.m)0.0);

                // Waypoints are assigned only when some exist, so otherwise whatever Waypoints
                // held before remains.
                if (resolvedTarget.Waypoints?.Count > 0)
                {
                    Waypoints = resolvedTarget.Waypoints
                        .Select(f => OffsetTargetResolver.OffsetFrameResolver(resolvedInverseSolverSettings, f, (Length.m)0.0)).ToList();
                }
            }
            else
            {
                // Any other positioner type takes the interpolated target unchanged.
                Frame = resolvedTarget.Frame;
                Waypoints = resolvedTarget.Waypoints;
            }

            return IsSolved = true;
        }

        public override Target Clone()
        {
            return new WeightedTargetResolver(this);
        }

        /// <summary>
        /// A resolver of another type becomes null through the cast and is then handled by the
        /// typed overload.
        /// </summary>
        public override bool Equals(TargetResolver other)
        {
            return this.Equals(other as WeightedTargetResolver);
        }

        public bool Equals(WeightedTargetResolver other)
        {
            if (!base.Equals(other))
            {
                return false;
            }
            // After the base comparison passes, both Parameter and Average must match exactly.
            return this.Parameter.Equals(other.Parameter) && this.Average.Equals(other.Average);
        }
    }
}
