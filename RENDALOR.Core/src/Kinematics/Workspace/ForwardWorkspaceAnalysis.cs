using RENDALOR.Alerts;
using RENDALOR.Kinematics.Solvers.Forward;
using RENDALOR.Kinematics.Solvers.Inverse.Constraints;
using RENDALOR.Objects;
using RENDALOR.Objects.Mechanisms;
using RENDALOR.Objects.Parts;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Spatial;
using RENDALOR.Helpers;
using RENDALOR.Motion;
using RENDALOR.Units;
using RENDALOR.Units.Angle;
using RENDALOR.Units.Length;
using MathNet.Numerics;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using RENDALOR.Motion.Settings;

namespace RENDALOR.Kinematics.Workspace
{
    /// <summary>
    /// Contains all the material that is required for the analysis of the forward workspace of a mechanism.
    /// </summary>
    [DataContract]
    public partial class ForwardWorkspaceAnalysis
    {
        internal const string ForwardWorkspaceSuite = "{B8F17037-2705-4106-AFF8-D649826B3B3E}";

        /// <summary>
        /// Creates a Forward Workspace of the provided Mechanism. This is a sequence of Locations that the Mechanism can reach. One in each of the possible configurations.
        /// </summary>
        /// <param name="mechanism">The mechanism for which the workspace should be computed.</param>
        /// <param name="configurationConstraints">The constraints of the configurationjoints of the mechanism.</param>
        /// <param name="mechanismConstraints">The constraints of the mechanism joints</param>
        /// <param name="locationOverride">If this is supplied, then the forward workspace will not be computed in relation to the base frame, but in relation to this location.</param>
        /// <param name="computeSingularityWorkspace">If set to true, then the the workspace is computed to check in which solutions the mechanism crosses a singularity.</param>
        /// <param name="workspace">The resulting forward workspace.</param>
        /// <param name="singularityWorkspace">The subset of the forward workspace containing only the locations that are extreme solutions.</param>
        public static void CreateForwardWorkspace(Mechanism mechanism,
            [Default] ConfigurationConstraints configurationConstraints,
            [Default] MechanismConstraints mechanismConstraints,
            [Default] MatrixFrame locationOverride,
            [Default(false)] bool computeSingularityWorkspace, out ForwardWorkspaceAnalysis workspace, out ForwardWorkspaceAnalysis singularityWorkspace)
        {
            // The kinematic graph is built at volumetric detail with concurrency turned off. The
            // constructor also produces the singularity subset through the out parameter.
            workspace = new ForwardWorkspaceAnalysis(
                out singularityWorkspace,
                new KinematicGraph(mechanism, RepresentationLevel.Volumetric),
                configurationConstraints,
                mechanismConstraints,
                locationOverride,
                computeSingularityWorkspace);
        }

        /// <summary>
        /// Creates a revolute forward workspace from an existing workspace (Great for animations)
        /// </summary>
        /// <param name="workspace">The cartesian workspace from which to start.</param>
        /// <param name="firstJointConfigurationStep">Since the cartesian workspace often features the same 
        /// cartesian frame multiple times (up to 32 in the universal robot), one has to filter out these duplicates and only
        /// take a single configuration for the rotation axis and the configuration of the robot. A value of 8 does only take configurations with the same 
        /// shoulder, elbow and wrist configuration. A value of four only takes configurations in the same hemishpere. A value of 2 takes two of the eight solutions possible, 
        /// one one each side. The values 32,24,20,18,17,16 are not supported.
        /// </param>
        /// <param name="revoluteWorkspace">The resulting workspace.</param>
        public static void CreateRevoluteWorkspace(ForwardWorkspaceAnalysis workspace,
            [Default(7)] int firstJointConfigurationStep, out ForwardWorkspaceAnalysis revoluteWorkspace)
        {
            // Here the first revolute angle is always clamped.
            revoluteWorkspace = ComputeRevoluteWorkspace(workspace, firstJointConfigurationStep, true);
        }

        /// <summary>
        /// Filters a forward workspace according to a target goal and target constraints and a mechanism constraint.
        /// </summary>
        /// <see cref="TargetConstraints"/>
        /// <param name="workspace">The workspace to filter.</param>
        /// <param name="toolFrameOffset">The tool's flange offset from the model's end frame. This frame is required to get the solutions
        /// with an offset to the actual part, because the target goal is often given as the transformation from base to tool flange, not to 
        /// the actual part.</param>
        /// <param name="targetGoal">The cartesian target goal.</param>
        /// <param name="targetConstraints">The constraints that the target goal has to fulfill.</param>
        /// <param name="mechanismConstraints">The constraints that the joints should fulfill. Most often these are joints that 
        /// are controlled by the inputjoints in the mechanism. An example would be the three clamping joints in the universal robot.</param>
        /// <param name="filteredWorkspace">The resulting forward workspace</param>
        /// <param name="nonmatchingWorkspace">Not computed, always null.</param>
        public static void GetFilteredWorkspace(ForwardWorkspaceAnalysis workspace,
            [Default] MatrixFrame toolFrameOffset, [Default]MatrixFrame targetGoal,
            [Default] TargetConstraints targetConstraints,
            [Default] MechanismConstraints mechanismConstraints, out ForwardWorkspaceAnalysis filteredWorkspace,
            out ForwardWorkspaceAnalysis nonmatchingWorkspace)
        {
            // The non-matching output of this overload is always null.
            filteredWorkspace = GetFilteredWorkspace(workspace, out nonmatchingWorkspace, toolFrameOffset, targetGoal, targetConstraints, mechanismConstraints);
        }

        /// <summary>
        /// Filters a forward workspace according to collisions in the environment.
        /// </summary>
        /// <param name="workspace">The workspace to filter.</param>
        /// <param name="mechanismOverride">The mechanism to use as the manipulator.</param>
        /// <param name="environment">A list of parts that are contained in the environment.</param>
        /// <param name="collisionFreeWorkspace">The resulting forward workspace.</param>
        /// <param name="nonmatchingWorkspace">The forward workspace containing collisions.</param>
        public static void GetCollisionFreeWorkspace(ForwardWorkspaceAnalysis workspace,
            [Default] Mechanism mechanismOverride, [Default] List<Part> environment,
            out ForwardWorkspaceAnalysis collisionFreeWorkspace, out ForwardWorkspaceAnalysis nonmatchingWorkspace)
        {
            // The collision-free result and the colliding result together cover every entry of the
            // input workspace.
            collisionFreeWorkspace = GetCollisionFreeWorkspace(workspace, out nonmatchingWorkspace, mechanismOverride, environment);
        }

        /// <summary>
        /// Returns the forward workspace as cartesian frames and the corresponding joint positions. This is important for animations. There one has
        /// to decide in which configuration to follow the frames.
        /// </summary>
        /// <param name="workspace">The workspace to filter.</param>
        /// <param name="workspaceFrames">The computed frames.</param>
        /// <param name="workspaceJointPositions">The corresponding joint positions.</param>
        public static void GetWorkspaceFrames(ForwardWorkspaceAnalysis workspace,
            out MatrixFrame[] workspaceFrames, out JointPositions[] workspaceJointPositions)
        {
            // The frames are returned as the workspace's own array, so changing its elements
            // changes the workspace.
            workspaceFrames = workspace.Frames;
            workspaceJointPositions = GetWorkspaceJointPositions(workspace);
        }

        /// <summary>
        /// Returns the forward workspace as a targets.
        /// </summary>
        /// <param name="workspace">The workspace to filter.</param>
        /// <param name="targets">The targets.</param>
        public static void GetWorkspaceTargets(ForwardWorkspaceAnalysis workspace, out Target[] targets)
        {
            targets = GetWorkspaceAsTargets(workspace);
        }

        /// <summary>
        /// A workspace made of the given frames and the joint positions that reach them.
        /// </summary>
        public ForwardWorkspaceAnalysis(KinematicGraph kinematicGraph, MatrixFrame[] frames, double[][] jointPositions, MatrixFrame location, bool isAxial)
        {
            KinematicGraph = kinematicGraph;
            Frames = frames;
            JointPositions = jointPositions;
            Location = location;
            IsAxial = isAxial;
        }

        /// <summary>
        /// Computes the workspace of the kinematic graph: one frame for each joint configuration the
        /// configuration constraints step through. The singularity workspace holds the
        /// configurations whose Jacobian loses rank, or is null when not asked for.
        /// </summary>
        public ForwardWorkspaceAnalysis(out ForwardWorkspaceAnalysis singularityWorkspace, KinematicGraph kinematicGraph,
            ConfigurationConstraints configurationConstraints, MechanismConstraints mechanismConstraints,
            MatrixFrame locationOverride, bool computeSingularityWorkspace)
        {
            KinematicGraph = kinematicGraph;
            Location = locationOverride ?? kinematicGraph.BaseLocation;
            JointPositions = Helpers.ComputeMechanismJointConfigurations(kinematicGraph,
                configurationConstraints ?? new ConfigurationConstraints(kinematicGraph), mechanismConstraints);
            Frames = ComputeWorkspaceFrames(kinematicGraph, JointPositions, out _, locationOverride);
            IsAxial = IsAxialMechanism(kinematicGraph);

            singularityWorkspace = null;
            if (computeSingularityWorkspace)
            {
                bool[] selector = JointPositions.Select(values => IsSingular(kinematicGraph, values, locationOverride)).ToArray();
                singularityWorkspace = GetSubsetWorkspace(this, selector);
            }
        }

        /// <summary>
        /// True when the first active joint is revolute and turns about the Z axis of the base,
        /// so the workspace can be swept about that axis of its location.
        /// </summary>
        private static bool IsAxialMechanism(KinematicGraph kinematicGraph)
        {
            Joint first = kinematicGraph.ActiveJoints.FirstOrDefault();
            if (first == null || first.Type != JointType.Revolute)
                return false;

            MatrixFrame axis = kinematicGraph.LocateInBase(first.Source)?.Multiply(first.LocationOnSource);
            if (axis == null)
                return false;
            bool parallel = Math.Abs(Math.Abs(axis.Rotation.Z.Z) - 1d) < 1e-9;
            bool onAxis = Math.Abs(axis.Position.X) < 1e-9 && Math.Abs(axis.Position.Y) < 1e-9;
            return parallel && onAxis;
        }

        /// <summary>
        /// True when the Jacobian of the end frame, taken by finite differences over the joint
        /// values, has lower rank than the joint count allows (at most six).
        /// </summary>
        private static bool IsSingular(KinematicGraph kinematicGraph, double[] jointValues, MatrixFrame locationOverride)
        {
            const double step = 1e-6;
            MatrixFrame origin = ComputeCartesianFrame(kinematicGraph, jointValues, out _, locationOverride);
            var jacobian = MathNet.Numerics.LinearAlgebra.Matrix<double>.Build.Dense(12, jointValues.Length);
            for (int j = 0; j < jointValues.Length; j++)
            {
                double[] moved = (double[])jointValues.Clone();
                moved[j] += step;
                MatrixFrame frame = ComputeCartesianFrame(kinematicGraph, moved, out _, locationOverride);
                Vector3D[] before = { origin.Position, origin.Rotation.X, origin.Rotation.Y, origin.Rotation.Z };
                Vector3D[] after = { frame.Position, frame.Rotation.X, frame.Rotation.Y, frame.Rotation.Z };
                for (int k = 0; k < 4; k++)
                {
                    jacobian[3 * k, j] = (after[k].X - before[k].X) / step;
                    jacobian[3 * k + 1, j] = (after[k].Y - before[k].Y) / step;
                    jacobian[3 * k + 2, j] = (after[k].Z - before[k].Z) / step;
                }
            }

            double[] singularValues = jacobian.Svd(false).S.ToArray();
            double largest = singularValues.Length > 0 ? singularValues.Max() : 0d;
            int rank = singularValues.Count(s => s > largest * 1e-6);
            return rank < Math.Min(jointValues.Length, 6);
        }

        /// <summary>
        /// The kinematic graph of the mechanism, which computed the workspace elements. Think of this as the blueprint of the mechanism.
        /// </summary>
        [DataMember]
        public KinematicGraph KinematicGraph { get; private set; }

        /// <summary>
        /// If the base of the mechanism is not M.E.static, then one can optionally compute the forward workspace of this mechanism in another frame.
        /// </summary>
        [DataMember]
        public MatrixFrame Location { get; private set; }

        /// <summary>
        /// If a parallel kinematic mechanism is considered, then one has to check if it is axial, i.e. have 3 joints forming a
        /// RRR configuration. In this case one can more easily compute the planigons of this mechanism by using the axes of the revolute joints.
        /// </summary>
        [DataMember]
        public bool IsAxial { get; private set; }

        /// <summary>
        /// The resulting cartesian frames.
        /// </summary>
        [DataMember]
        public MatrixFrame[] Frames { get; private set; }

        /// <summary>
        /// The joint positions of the mechanismic.
        /// </summary>
        [DataMember]
        public double[][] JointPositions { get; private set; }

        /// <summary>
        /// An axial mechanism is a mechanism consisting of three rotational joints and having these joints in the same layout as the universalrobot
        /// Then this method can be used to compute the planigon of the mechanism (i.e. drop the last joint, because the planigon is defined by two axes).
        /// This is much faster
        /// </summary>
        /// <param name="workspace">The blueprint for the mechanism.</param>
        /// <param name="firstJointConfigurationStep">How many mechanisms should be evenly spaced between 0 and 2 Pi.</param>
        /// <param name="clampRevoluteJoint">Sets if the angle of the first revolute joint of the mechanism should be clamped to 2pi</param>
        public static ForwardWorkspaceAnalysis ComputeRevoluteWorkspace(ForwardWorkspaceAnalysis workspace,
            int firstJointConfigurationStep = 7, bool clampRevoluteJoint = true)
        {
            // Only workspaces flagged as axial can be swept. Every other workspace is rejected
            // before any work is done.
            if (!workspace.IsAxial)
            {
                throw new ArgumentInvalidAlert("Workspace Creation Failed", "Incorrect workspace type.");
            }

            // The sweep values are generated from the first active revolute joint. The step and
            // clamp arguments are passed through unchanged.
            double[] revoluteValues = Helpers.ComputeIndividualJointConfigurationValues(workspace.KinematicGraph.ActiveJoints.First(j => j.Type == JointType.Revolute), firstJointConfigurationStep, clampRevoluteJoint);


            // The total number of solutions.
            int totalCount = revoluteValues.Length * workspace.Frames.Length;

            // Both arrays have size (revolute values × source frames). If either count is zero,
            // the result is an empty workspace.
            MatrixFrame[] frames = new MatrixFrame[totalCount];
            double[][] jointConfigurations = new double[totalCount][];

            for (int i = 0; i < revoluteValues.Length; i++)
            {
                for (int j = 0; j < workspace.Frames.Length; j++)
                {
                    // The frame is expressed in Location before rotating, so that the sweep turns
                    // about Location's Z axis and not the world Z axis. Line 203 maps the result
                    // back to absolute coordinates, so the order of these three steps matters.
                    MatrixFrame frameRelativeToPlanigon = workspace.Frames[j].RelativeTo(workspace.Location);
                    MatrixFrame currentRotationMatrix =
                        new MatrixFrame(Vector3D.Default, new RotationMatrix(Vector3D.ZAxis, (Angle)(rad)revoluteValues[i])).Multiply(frameRelativeToPlanigon);
                    MatrixFrame absoluteFrame = workspace.Location.Multiply(currentRotationMatrix);

                    // The clone keeps the source workspace's joint arrays unchanged when index 0
                    // is overwritten below.
                    double[] currentValues = (double[])workspace.JointPositions[j].Clone();
                    // Slot 0 receives the sweep value, so the joint values stay consistent with
                    // the rotated frame built above.
                    currentValues[0] = revoluteValues[i];

                    // Results are laid out in blocks, one block per revolute value, each holding
                    // every source frame in order. For example, with 100 source frames, revolute
                    // value 2 and frame 5 land at index 205.
                    int index = j + workspace.Frames.Length * i;

                    frames[index] = absoluteFrame;
                    jointConfigurations[index] = currentValues;
                }
            }

            // The result is marked as not axial, so passing it to this method again fails the
            // check at the top.
            return new ForwardWorkspaceAnalysis(workspace.KinematicGraph, frames, jointConfigurations, workspace.Location, false);
        }

        /// <summary>
        /// Filters a workspace according to target constraints and mechanism constraints.
        /// </summary>
        /// <param name="workspace">The forward workspace to filter.</param>
        /// <param name="nonmatchingWorkspace">Not computed, always null.</param>
        /// <param name="toolFrameOffset">The frame of the flange of the tool of the mechanism. This frame serves as the origin for the solution.</param>
        /// <param name="targetGoal">The goal to solve.</param>
        /// <param name="targetConstraints">The constraints that the target goal has to adhere to.</param>
        /// <param name="mechanismConstraints">The constraints that a joint should have to fulfill. For example, this could be used for a joint that can't rotate more
        /// than 180 because there is a power connection attached through the joint.</param>
        /// <returns>The workspace of the tool frames that fulfill all constraints.</returns>
        public static ForwardWorkspaceAnalysis GetFilteredWorkspace(
            ForwardWorkspaceAnalysis workspace, out ForwardWorkspaceAnalysis nonmatchingWorkspace,
            MatrixFrame toolFrameOffset = null, MatrixFrame targetGoal = null,
            TargetConstraints targetConstraints = null, MechanismConstraints mechanismConstraints = null)
        {
            bool[] matchingValues = new bool[workspace.JointPositions.Length];

            MatrixFrame[] toolFrames = new MatrixFrame[workspace.JointPositions.Length];

            for (int i = 0; i < matchingValues.Length; i++)
            {
                //Process the tool frame, if it is available.
                MatrixFrame toolFrame = toolFrameOffset != null ? workspace.Frames[i].Multiply(toolFrameOffset) : workspace.Frames[i];
                // The tool frame is stored before any check runs, so toolFrames stays
                // index-aligned with the mask.
                toolFrames[i] = toolFrame;

                double[] jointValues = workspace.JointPositions[i];

                //If a target is provided, then compute the difference of the tool frame to the goal and compare that with the constraints.
                if (targetGoal != null)
                {
                    Vector3D goalPosition = targetGoal.Position;
                    Vector3D toolPosition = toolFrame.Position;
                    RotationMatrix goalRotation = targetGoal.Rotation;
                    RotationMatrix toolRotation = toolFrame.Rotation;

                    if (targetConstraints != null)
                    {
                        UnitizedInterval<m> xTranslation = targetConstraints.AdditionalFreedom.XTranslation;
                        // The deviation is goal minus tool along each world axis, and it must lie
                        // within the interval with both ends included. A null interval leaves that
                        // axis unconstrained.
                        if (xTranslation != null && !xTranslation.Contains((m)(goalPosition.X - toolPosition.X), true, true))
                        {
                            // Skipping to the next entry leaves its mask entry false, so the entry
                            // is dropped. The later checks are not evaluated.
                            continue;
                        }

                        UnitizedInterval<m> yTranslation = targetConstraints.AdditionalFreedom.YTranslation;
                        if (yTranslation != null && !yTranslation.Contains((m)(goalPosition.Y - toolPosition.Y), true, true))
                        {
                            continue;
                        }

                        UnitizedInterval<m> zTranslation = targetConstraints.AdditionalFreedom.ZTranslation;
                        if (zTranslation != null && !zTranslation.Contains((m)(goalPosition.Z - toolPosition.Z), true, true))
                        {
                            continue;
                        }

                        UnitizedInterval<rad> xRotation = targetConstraints.AdditionalFreedom.XRotation;
                        if (xRotation != null)
                        {
                            RotationMatrix freeOrientation = Helpers.GetFreeOrientation(Axis.X, goalRotation, toolRotation);
                            rad angle = goalRotation.Z.OrientedAngle(freeOrientation.Z, freeOrientation.X);
                            // This moves an angle above π into the negative range, so it can be
                            // compared with intervals centred on zero. For example, 3π/2 becomes
                            // −π/2.
                            if (angle > (rad)Math.PI)
                            {
                                angle -= (rad)(2 * Math.PI);
                            }

                            // The rotation bounds are checked with both ends excluded, while the
                            // translation bounds above include their ends.
                            if (!xRotation.Contains(angle, false, false))
                            {
                                continue;
                            }
                        }

                        UnitizedInterval<rad> yRotation = targetConstraints.AdditionalFreedom.YRotation;
                        if (yRotation != null)
                        {
                            RotationMatrix freeOrientation = Helpers.GetFreeOrientation(Axis.Y, goalRotation, toolRotation);
                            rad angle = goalRotation.X.OrientedAngle(freeOrientation.X, freeOrientation.Y);
                            if (angle > (rad)Math.PI)
                            {
                                angle -= (rad)(2 * Math.PI);
                            }

                            if (!yRotation.Contains(angle, false, false))
                            {
                                continue;
                            }
                        }

                        UnitizedInterval<rad> zRotation = targetConstraints.AdditionalFreedom.ZRotation;
                        if (zRotation != null)
                        {
                            RotationMatrix freeOrientation = Helpers.GetFreeOrientation(Axis.Z, goalRotation, toolRotation);
                            rad angle = goalRotation.Y.OrientedAngle(freeOrientation.Y, freeOrientation.Z);
                            if (angle > (rad)Math.PI)
                            {
                                angle -= (rad)(2 * Math.PI);
                            }

                            if (!zRotation.Contains(angle, false, false))
                            {
                                continue;
                            }
                        }
                    }
                }

                if (mechanismConstraints != null)
                {
                    // Every joint starts as matching, so only clamped joints can fail the entry.
                    bool[] jointMatches = CollectionHelpers.FillArray(true, jointValues.Length);

                    for (int j = 0; j < jointValues.Length; j++)
                    {
                        // JointClamp and JointRange are indexed by joint position. Joints that are
                        // not clamped keep their initial true and never reject an entry.
                        if (mechanismConstraints.JointClamp[j])
                        {
                            double jointValue = jointValues[j];
                            double minimum = mechanismConstraints.JointRange[j].Min.Value;
                            double maximum = mechanismConstraints.JointRange[j].Max.Value;

                            // A value may lie up to 0.001 outside the range and still pass. For
                            // example, with a minimum of 0, a value of −0.0005 counts as matching.
                            jointMatches[j] = (jointValue > minimum || Precision.AlmostEqual(jointValue, minimum, 0.001)) &&
                                (jointValue < maximum || Precision.AlmostEqual(jointValue, maximum, 0.001));
                        }
                    }

                    if (jointMatches.Any(v => !v))
                    {
                        continue;
                    }
                }

                // This is reached only if every requested check passed. With no goal and no
                // constraints, every entry matches.
                matchingValues[i] = true;
            }

            // This overload never fills the non-matching workspace.
            nonmatchingWorkspace = null;

            List<int> filteredIndices = new List<int>();
            
            //Go through the indices and add up all matching values. Then filter the frames below and the joint configurations to return
            //a workspace with those values that match the constraints.
            for (int i = 0; i < matchingValues.Length; i++)
            {
                if (matchingValues[i])
                {
                    filteredIndices.Add(i);
                }
            }

            // The returned frames are the tool frames, with the offset applied when one is given.
            // The joint values are passed on unchanged.
            MatrixFrame[] frames = filteredIndices.Select(idx => toolFrames[idx]).ToArray();

            double[][] jointConfigurations = filteredIndices.Select(idx => workspace.JointPositions[idx]).ToArray();

            // IsAxial is carried over, so a filtered axial workspace can still be swept.
            return new ForwardWorkspaceAnalysis(workspace.KinematicGraph, frames, jointConfigurations, workspace.Location, workspace.IsAxial);
        }

        /// <summary>
        /// Filters the workspace according to the mechanism layout. Constraints are read from the mechanism.
        /// </summary>
        /// <param name="workspace">The workspace which should be filtered.</param>
        /// <param name="mechanismOverride">Sets a temporary mechanism to use for collision testing</param>
        /// <param name="environment">The environment to use for collision checking.</param>
        /// <param name="nonmatchingWorkspace">The workspace containing those solutions with collisions.</param>
        /// <returns>The resulting collision free workspace.</returns>
        public static ForwardWorkspaceAnalysis GetCollisionFreeWorkspace(ForwardWorkspaceAnalysis workspace,
            out ForwardWorkspaceAnalysis nonmatchingWorkspace, Mechanism mechanismOverride = null, List<Part> environment = null)
        {
            // An override mechanism gets its own kinematic graph for the collision test. The
            // stored frames and joint values are still taken from the original workspace.
            KinematicGraph kinematics = (mechanismOverride != null) ? new KinematicGraph(mechanismOverride,
                RepresentationLevel.Volumetric, false) : workspace.KinematicGraph;

            bool[] matchingValues = new bool[workspace.JointPositions.Length];

            //Go through the whole configuration ...
            for (int i = 0; i < workspace.JointPositions.Length; i++)
            {
                double[] jointValues = workspace.JointPositions[i];

                // The forward solve places the mechanism at each stored configuration so that
                // collisions can be tested in that pose, relative to the workspace location.
                ComputeCartesianFrame(kinematics, jointValues, out ForwardSolverResults results,
                    workspace.Location);

                //Collision check the configuration.
                bool hasCollision = Helpers.DetectCollision(results, kinematics, environment, null);

                //Set the mask.
                matchingValues[i] = !hasCollision;
            }

            // The same mask is used with the selection inverted, so the two results split the
            // workspace with no entry shared.
            nonmatchingWorkspace = GetSubsetWorkspace(workspace, matchingValues, false);

            return GetSubsetWorkspace(workspace, matchingValues);
        }

        /// <summary>
        /// Filters a whole workspace according to a mask. The size of the mask should be the same as the workspace.
        /// </summary>
        /// <param name="workspace">The forward workspace which should be filtered.</param>
        /// <param name="selector">The filter that determines which solutions stay and which are removed.</param>
        /// <param name="selectMatchingTargets">True if the matching values should stay, false otherwise.</param>
        public static ForwardWorkspaceAnalysis GetSubsetWorkspace(ForwardWorkspaceAnalysis workspace, bool[] selector, bool selectMatchingTargets = true)
        {
            List<int> indices = new List<int>();

            //Go through all mask and filter the indices.
            for (int i = 0; i < selector.Length; i++)
            {
                // An entry is kept when its mask value equals the requested flag. A mask shorter
                // than the workspace drops the trailing entries.
                if (selector[i] == selectMatchingTargets)
                {
                    indices.Add(i);
                }
            }

            // Frames and joint values are picked with the same indices, so their pairing is
            // preserved.
            MatrixFrame[] frames = indices.Select(idx => workspace.Frames[idx]).ToArray();

            double[][] jointValues = indices.Select(idx => workspace.JointPositions[idx]).ToArray();

            //Create the new forward workspace.
            return new ForwardWorkspaceAnalysis(workspace.KinematicGraph, frames, jointValues, workspace.Location, workspace.IsAxial);
        }

        /// <summary>
        /// Computes the resulting cartesian frames for a set of joint values. The workspace joint positions can be used 
        /// for that purpose, as well.
        /// </summary>
        /// <param name="kinematicGraph">The kinematic graph to use (i.e. the mechanism).</param>
        /// <param name="workspaceJointPositionValues">The joint positions to pug into the forward solver.</param>
        /// <param name="workspaceForwardSolverResults">The resulting forward results.</param>
        /// <param name="locationOverride">An optional location override for the mechanism.</param>
        public static MatrixFrame[] ComputeWorkspaceFrames(KinematicGraph kinematicGraph, double[][] workspaceJointPositionValues, out ForwardSolverResults[] workspaceForwardSolverResults, 
            MatrixFrame locationOverride = null)
        {
            // Each result corresponds to the joint configuration at the same index.
            MatrixFrame[] fkframes = new MatrixFrame[workspaceJointPositionValues.Length];

            // This is only used for the GH component. Usually one does not need the solver results.
            workspaceForwardSolverResults = new ForwardSolverResults[workspaceJointPositionValues.Length];

            //Go through each joint configuration, compute the intermediate kinematic graph, and return the end tool frame.
            for (int i = 0; i < workspaceJointPositionValues.Length; i++)
            {
                // Each configuration is solved independently through the same kinematic graph.
                MatrixFrame frame = ComputeCartesianFrame(kinematicGraph,
                    workspaceJointPositionValues[i], out ForwardSolverResults results, locationOverride);

                fkframes[i] = frame;
                workspaceForwardSolverResults[i] = results;
            }

            return fkframes;
        }

        /// <summary>
        /// Computes the cartesian frame based on the joint values.
        /// </summary>
        /// <param name="kinematicGraph">The mechanism</param>
        /// <param name="jointValues">The joint values for the mechanism configuration</param>
        /// <param name="forwardSolverResults">The forward solver results.</param>
        /// <param name="locationOverride">Optionally one can override the base location for the mechanism.</param>
        public static MatrixFrame ComputeCartesianFrame(KinematicGraph kinematicGraph, double[] jointValues, out ForwardSolverResults forwardSolverResults, 
            MatrixFrame locationOverride = null)
        {
            // Set the joint values for the desired configuration.
            JointPositions currentJointPositions = new JointPositions(kinematicGraph.ActiveJoints,
                jointValues, true);

            // Configure the forward kinematic run.
            ForwardSolverSettings forwardSolverSettings = new ForwardSolverSettings(kinematicGraph,
                currentJointPositions, locationOverride, true);

            // Solve for the new tool frame.
            kinematicGraph.ForwardSolver.Solve<MatrixFrame>(forwardSolverSettings, out forwardSolverResults);

            // With a stationary tool, the end point is taken from the first active mechanical
            // group of the solved graph. Otherwise it is taken from the whole graph.
            return forwardSolverResults.GetEndPoint<MatrixFrame>(!kinematicGraph.HasStationaryTool ? kinematicGraph :
                forwardSolverResults.KinematicGraph.MechanicalGroups.FirstOrDefault(m => m.IsActive));
        }

        /// <summary>
        /// Convert the workspace into a target list.
        /// </summary>
        /// <param name="workspace">The workspace to convert.</param>
        public static Target[] GetWorkspaceAsTargets(ForwardWorkspaceAnalysis workspace)
        {
            // There is one target per frame. Each target pairs the frame with the joint values at
            // the same index.
            Target[] targets = new Target[workspace.Frames.Length];

            for (int i = 0; i < targets.Length; i++)
            {
                targets[i] = new Target(new CompositeFrame(new ReferencedFrame(workspace.Frames[i]),
                    new JointPositions(workspace.KinematicGraph.ActiveJoints, workspace.JointPositions[i], true), null), null);
            }

            return targets;
        }

        /// <summary>
        /// Convert the workspace into a set of joint positions.
        /// </summary>
        /// <param name="workspace">The workspace to convert.</param>
        public static JointPositions[] GetWorkspaceJointPositions(ForwardWorkspaceAnalysis workspace)
        {
            // Each entry wraps the raw joint values at the same index, using the graph's active
            // joints.
            JointPositions[] jPositions = new JointPositions[workspace.JointPositions.Length];

            for (int i = 0; i < jPositions.Length; i++)
            {
                jPositions[i] = new JointPositions(workspace.KinematicGraph.ActiveJoints, workspace.JointPositions[i], true);
            }

            return jPositions;
        }
    }
}
