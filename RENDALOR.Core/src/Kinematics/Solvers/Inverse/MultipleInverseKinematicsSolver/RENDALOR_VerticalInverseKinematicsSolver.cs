using RENDALOR.Alerts;
using RENDALOR.Kinematics.Solvers.Forward;
using RENDALOR.Kinematics.Workspace;
using RENDALOR.Motion;
using RENDALOR.Numerics;
using RENDALOR.Objects;
using RENDALOR.Spatial;
using RENDALOR.Spatial.Curves;
using System.Collections.Generic;
using System.Linq;

namespace RENDALOR.Kinematics.Solvers.Inverse.MultipleInverseKinematicsSolver
{
    /// <summary>
    /// The <c>RENDALOR</c> type providing the solution for multiple group mechanism inverse solving
    /// </summary>
    internal abstract class RENDALOR_MultipleInverseKinematicsSolverBase : IInverseKinematicsSolver
    {
        /// <summary>
        /// Internal alert reporting object
        /// </summary>
        public virtual AlertRegistry Alerts { get; set; } = new AlertRegistry();

        public abstract JointPositions CoordinatedInverseSolve(CompositeInverseSolverSettings solverSettings, out InverseSolverResults solverResults);

        public abstract JointPositions IndependentInverseSolve(CompositeInverseSolverSettings solverSettings, out InverseSolverResults solverResults);

        public JointPositions Solve(InverseSolverSettings solverSettings, out InverseSolverResults solverResults)
        {
            // Initialised up front so the method still returns joint positions, from this fresh
            // result, when no case below matches the strategy.
            solverResults = new InverseSolverResults(solverSettings.KinematicGraph);

            switch (solverSettings.SolvingStrategy)
            {
                case Kinematics.SolverManagers.MechanismGroupSolvingStrategy.Coordinated:
                    // Coordinated, Independent and CoordinatedDecentralized need composite
                    // settings; plain settings raise NotImplementedException rather than being
                    // solved.
                    CompositeInverseSolverSettings crdSolverSettings = solverSettings as CompositeInverseSolverSettings;
                    if (crdSolverSettings != null)
                        CoordinatedInverseSolve(crdSolverSettings, out solverResults);
                    else throw new System.NotImplementedException("Incompatible inverse solver settings.");
                    break;
                case Kinematics.SolverManagers.MechanismGroupSolvingStrategy.Independent:
                    CompositeInverseSolverSettings indSolverSettings = solverSettings as CompositeInverseSolverSettings;
                    if (indSolverSettings != null)
                        IndependentInverseSolve(indSolverSettings, out solverResults);
                    else throw new System.NotImplementedException("Incompatible inverse solver settings.");
                    break;
                case Kinematics.SolverManagers.MechanismGroupSolvingStrategy.CoordinatedDecentralized:
                    CompositeInverseSolverSettings crdDecSolverSettings = solverSettings as CompositeInverseSolverSettings;
                    if (crdDecSolverSettings != null)
                        CoordinatedDecentralizedInverseSolve(crdDecSolverSettings, out solverResults);
                    else throw new System.NotImplementedException("Incompatible inverse solver settings.");
                    break;
                case Kinematics.SolverManagers.MechanismGroupSolvingStrategy.CoordinatedCentralized:
                    // The centralized strategy takes plain settings, so no cast to composite
                    // settings is made here.
                    CoordinatedCentralizedInverseSolve(solverSettings, out solverResults);
                    break;
            }

            return solverResults.JointPositions;
        }

        public abstract JointPositions CoordinatedDecentralizedInverseSolve(CompositeInverseSolverSettings solverSettings, out InverseSolverResults solverResults);

        public abstract JointPositions CoordinatedCentralizedInverseSolve(InverseSolverSettings solverSettings, out InverseSolverResults solverResults);

        private int MechanismJointNumber { get; set; }

        private IReadOnlyList<Joint> MechanismJoints { get; set; }

        /// <summary>
        /// Inverse solving arguments validation
        /// </summary>
        public JointPositions InverseSolvingArgumentsValidation(InverseSolverSettings solverSettings)
        {
            // Alerts from an earlier validation are dropped so each run reports only its own.
            Alerts.Clear();

            if (solverSettings == null)
                throw new ArgumentInvalidAlert("Inverse kinematic solving failed.", "solverSettings");
            if (solverSettings.KinematicGraph == null)
                throw new ArgumentInvalidAlert("Inverse kinematic solving failed.", "mechanism");
            if (solverSettings.InitialJointPositions == null)
                throw new ArgumentInvalidAlert("Inverse kinematic solving failed.", "position");

            solverSettings.InitialJointPositions.Clone();

            // position validation
            MechanismJoints = solverSettings.KinematicGraph.ActiveJoints;
            MechanismJointNumber = MechanismJoints.Count;
            // The initial positions must match the active joints exactly, one value per joint; any
            // other count is rejected.
            if (solverSettings.InitialJointPositions.Count != MechanismJointNumber)
                throw new RENDALOR_MotionSolvingAlert("Inverse kinematic solving failed.", "Incorrect number of joint positions.");

            return new JointPositions(MechanismJoints, solverSettings.InitialJointPositions.Values, true);
        }

        /// <summary>
        /// Returns a line segment representing a workspace along a prismatic joint axis relative to to its frame of inception
        /// </summary>
        /// <param name="mechanism">Kinematic mechanism</param>
        /// <param name="jointPosition">Joint position</param>
        /// <param name="nJoint">Prismatic joint index</param>
        /// <param name="rootFrameOffset">Root location offset (relative to the reference frame of the kinematic graph)</param>
        /// <param name="endFrameOffset">tool end location offset (relative to the point of rotation)</param>
        public Line GetPrismaticAxisWorkspace(KinematicGraph mechanism, JointPositions jointPosition, int nJoint, DualQuaternion rootFrameOffset = null, DualQuaternion endFrameOffset = null)
        {
            // Every joint except nJoint stays at zero, so the segment is swept along that one axis
            // with the rest of the mechanism at its zero pose. nJoint must be a valid active joint
            // index or the array access throws.
            double[] min = new double[mechanism.ActiveJoints.Count];
            min[nJoint] = jointPosition.Minimum[nJoint];
            double[] max = new double[mechanism.ActiveJoints.Count];
            max[nJoint] = jointPosition.Maximum[nJoint];

            JointPositions lowerLimits = new JointPositions(mechanism.ActiveJoints, min, true);
            JointPositions upperLimits = new JointPositions(mechanism.ActiveJoints, max, true);

            ForwardSolverSettings settings = new ForwardSolverSettings(mechanism, lowerLimits, rootFrameOffset, true);
            // Forward solving at the lower limit gives the first end of the segment, and at the
            // upper limit the second.
            QuaternionFrame firstPoint = mechanism.ForwardSolver.Solve<QuaternionFrame>(settings, out _);
            // The tool offset is applied after the forward solve, so it is expressed in the end
            // frame rather than the root frame.
            if (endFrameOffset != null)
                firstPoint = firstPoint.Multiply(new QuaternionFrame(endFrameOffset), true);

            settings = new ForwardSolverSettings(mechanism, upperLimits, rootFrameOffset, true);
            QuaternionFrame secondPoint = mechanism.ForwardSolver.Solve<QuaternionFrame>(settings, out _);
            if (endFrameOffset != null)
                secondPoint = secondPoint.Multiply(new QuaternionFrame(endFrameOffset), true);

            return new Line(firstPoint, secondPoint);
        }
    }

    /// <summary>
    /// The <c>RENDALOR</c> type providing the solution for multiple group mechanism inverse solving for
    /// a 'primary' group mechanism of the active mechanism type, and a 'secondary' group mechanism of
    /// the passive mechanism type adapted to orient and position the active mechanism, in a vertical workspace
    /// </summary>
    internal class RENDALOR_VerticalInverseKinematicsSolver : RENDALOR_MultipleInverseKinematicsSolverBase
    {
        /// <summary>
        /// Multiple independent group mechanism inverse solving according to the coordinated strategy for a 'primary' group mechanism of the active mechanism type, and a 'secondary' group mechanism of
        /// the passive mechanism type
        /// </summary>
        public override JointPositions CoordinatedInverseSolve(CompositeInverseSolverSettings solverSettings, out InverseSolverResults solverResults)
        {
            // The coordinated strategy is solved exactly as the independent one for this mechanism
            // pair.
            return IndependentInverseSolve(solverSettings, out solverResults);
        }

        /// <summary>
        /// Multiple independent group mechanism inverse solving according to the independent strategy for a 'primary' group mechanism, and a 'secondary' group mechanism which docks to
        /// the 'primary' group mechanism
        /// </summary>
        public override JointPositions IndependentInverseSolve(CompositeInverseSolverSettings solverSettings, out InverseSolverResults solverResults)
        {
            // Only one secondary mechanism is handled; zero or several secondaries are rejected.
            if (solverSettings.SecondariesSolverSettings.Count != 1)
                throw new ArgumentInvalidAlert("Inverse kinematic solving failed.", "Unsupported group mechanism hierarchy");

            // verify the initial joint position
            InverseSolverSettings primarySettings = solverSettings.PrimarySolverSettings;
            KinematicGraph primaryMechanism = primarySettings.KinematicGraph;
            InverseSolverResults primaryResults = new InverseSolverResults(primaryMechanism);
            // An explicit joint target takes precedence over solving. A passive primary without a
            // target keeps the default results created above.
            if (primarySettings.JointTarget != null)
                primaryResults = new InverseSolverResults(primaryMechanism, primarySettings.JointTarget);
            else if (primaryMechanism.IsActive)
                primaryMechanism.InverseSolver.Solve(primarySettings, out primaryResults);

            InverseSolverSettings secondarySettings = solverSettings.SecondariesSolverSettings[0];
            KinematicGraph secondaryMechanism = secondarySettings.KinematicGraph;
            InverseSolverResults secondaryResults = new InverseSolverResults(secondaryMechanism);

            // solve for the secondary
            ForwardSolverSettings primaryForwardSolverSettings = new ForwardSolverSettings(primaryMechanism, primaryResults.JointPositions, primarySettings.RootFrame, true);
            // The primary must be forward solved first, because the secondary's root frame is read
            // from these results.
            primaryMechanism.ForwardSolver.Solve<DualQuaternion>(primaryForwardSolverSettings, out ForwardSolverResults primaryForwardSolverResults);
            // The secondary is rooted where its base sits on the solved primary, so the secondary
            // is solved relative to the primary's current pose.
            secondarySettings.RootFrame = new DualQuaternion(primaryMechanism.LocationFromForwardSolver(secondaryMechanism.Base, primaryForwardSolverResults));
            // A secondary joint target bypasses the solver; a passive secondary without a target
            // keeps the default results.
            if (secondarySettings.JointTarget == null)
            {
                if (secondaryMechanism.IsActive)
                    secondaryMechanism.InverseSolver.Solve(secondarySettings, out secondaryResults);
            }
            else
                secondaryResults = new InverseSolverResults(secondaryMechanism, secondarySettings.JointTarget);

            solverResults = new InverseSolverResults(solverSettings.KinematicGraph, primaryResults, new List<InverseSolverResults>() { secondaryResults });

            return solverResults.JointPositions;
        }

        /// <summary>
        /// Multiple independent group mechanism inverse solving according to the coordinated decentralized strategy for two group mechanism's conforming to a given kinematic mechanism hierarchy.
        /// Both analysis presented below are from the point of view of the primary mechanism's base. i) Using the input solver settings, 
        /// for a solved secondary mechanism, we compute F(a) as the world frame of the primary mechanism's active endpoint, forward solved 
        /// relative to the primary mechanism base. ii) Then, we compute the desired secondary mechanism's root location as the product between 
        /// the input target to the secondary mechanism as seen from the primary mechanism frame, and the inverse of the forward-solved primary 
        /// mechanism's active endpoint location. We then proceed to solving for the primary mechanism and subsequently, we solve the 
        /// secondary mechanism.
        /// </summary>
        public override JointPositions CoordinatedDecentralizedInverseSolve(CompositeInverseSolverSettings solverSettings, out InverseSolverResults solverResults)
        {
            // Only one secondary mechanism is handled; zero or several secondaries are rejected.
            if (solverSettings.SecondariesSolverSettings.Count != 1)
                throw new ArgumentInvalidAlert("Inverse kinematic solving failed.", "Unsupported group mechanism hierarchy");

            InverseSolverSettings primarySettings = solverSettings.PrimarySolverSettings;
            KinematicGraph primaryMechanism = primarySettings.KinematicGraph;
            InverseSolverResults primaryResults = new InverseSolverResults(primaryMechanism);

            ForwardSolverResults forwardSolverResults;

            InverseSolverSettings secondarySettings = solverSettings.SecondariesSolverSettings[0];
            KinematicGraph secondaryMechanism = secondarySettings.KinematicGraph;
            InverseSolverResults secondaryResults = new InverseSolverResults(secondaryMechanism);

            QuaternionFrame secondaryTarget = secondarySettings.SolvedTarget;

            // The secondary is forward solved from an identity root, so its end frame is expressed
            // relative to its own base.
            ForwardSolverSettings secondaryForwardSolverSettings = new ForwardSolverSettings(secondaryMechanism, secondarySettings.InitialJointPositions, new DualQuaternion(), true);
            ForwardSolverSettings primaryForwardSolverSettings = new ForwardSolverSettings(primaryMechanism, primarySettings.InitialJointPositions, primarySettings.RootFrame, true);

            // Passive secondary: only the primary moves. It is driven so that the secondary, held
            // at its initial joints, reaches the target.
            if (!secondaryMechanism.IsActive)
            {
                // figure out the target
                QuaternionFrame secondaryFrame = secondaryMechanism.ForwardSolver.Solve<QuaternionFrame>(secondaryForwardSolverSettings, out forwardSolverResults);
                // Primary target = secondary target × inverse(secondary end relative to its base).
                // Placing the primary endpoint there puts the secondary's end on the secondary
                // target.
                primarySettings.SolvedTarget = secondaryTarget.Multiply(secondaryFrame.Inverse(), true);
                primaryMechanism.InverseSolver.Solve(primarySettings, out primaryResults);
            }
            else if (!primaryMechanism.IsActive)
            {
                // The forward-solved end frame becomes the secondary's root frame.
                secondarySettings.RootFrame = primaryMechanism.ForwardSolver.Solve<DualQuaternion>(primaryForwardSolverSettings, out forwardSolverResults);
                secondaryMechanism.InverseSolver.Solve(secondarySettings, out secondaryResults);
            }
            else if (primaryMechanism.PositionerType == default(Kinematics.SolverManagers.PositionerType))
            {
                // figure out the target
                QuaternionFrame secondaryFrame = secondaryMechanism.ForwardSolver.Solve<QuaternionFrame>(secondaryForwardSolverSettings, out forwardSolverResults);
                primarySettings.SolvedTarget = secondaryTarget.Multiply(secondaryFrame.Inverse(), true);
                primaryMechanism.InverseSolver.Solve(primarySettings, out primaryResults);

                ForwardSolverSettings settings = new ForwardSolverSettings(primaryMechanism, primaryResults.JointPositions, primarySettings.RootFrame, true);
                secondarySettings.RootFrame = primaryMechanism.ForwardSolver.Solve<DualQuaternion>(settings, out forwardSolverResults);
                secondaryMechanism.InverseSolver.Solve(secondarySettings, out secondaryResults);
            }
            else if (primaryMechanism.PositionerType == Kinematics.SolverManagers.PositionerType.Prismatic)
            {
                // verify the root frame
                MatrixFrame primaryBaseFrame = primarySettings.RootFrame == null
                    ? primaryMechanism.BaseLocation
                    : new MatrixFrame(new QuaternionFrame(primarySettings.RootFrame));
                MatrixFrame primaryEndFrame = primaryBaseFrame.Multiply(primaryMechanism.LocateInBase(primaryMechanism.ActiveEndPoint.Target));

                // figure out the track position
                MatrixFrame targetFrame = new MatrixFrame(secondaryTarget);
                // The additional freedom is cloned, when present, so building track constraints
                // does not alter the caller's constraint object; null stays null.
                Constraints.CartesianConstraints additionalFreedom = (Constraints.CartesianConstraints)secondarySettings.TargetConstraints.AdditionalFreedom?.Clone();
                Constraints.CartesianConstraints trackConstraints = InverseWorkspaceAnalysis.GetCartesianConstraintsFromTrack(primaryMechanism, primaryBaseFrame, primaryEndFrame, additionalFreedom);
                // The secondary settings are cloned so the track-constrained solve leaves the
                // caller's secondary settings untouched.
                InverseSolverSettings trackSettings = (InverseSolverSettings)secondarySettings.Clone();
                trackSettings.TargetConstraints = new Constraints.TargetConstraints(null, trackConstraints, false, false);
                trackSettings.RootFrame = new DualQuaternion(primaryEndFrame);
                // The secondary is solved as if mounted at the primary's current end frame, with
                // freedom along the track, to find a pose it can hold.
                secondaryMechanism.SolveInverseKinematics(trackSettings, out InverseSolverResults trackResults);

                ForwardSolverSettings trackForwardSolverSettings = new ForwardSolverSettings(secondaryMechanism, trackResults.JointPositions, null, true);
                trackForwardSolverSettings.RootFrame = new DualQuaternion(primaryEndFrame);
                secondaryMechanism.ForwardSolver.Solve<MatrixFrame>(trackForwardSolverSettings, out ForwardSolverResults trackForwardSolverResults);
                // With a stationary tool, the end point belongs to the first active group rather
                // than the secondary itself. Either way it is re-expressed relative to the primary
                // end frame.
                MatrixFrame secondaryEndFrame = (secondaryMechanism.HasStationaryTool
                    ? trackForwardSolverResults.GetEndPoint<MatrixFrame>(trackForwardSolverResults.KinematicGraph.MechanicalGroups.FirstOrDefault(m => m.IsActive))
                    : trackForwardSolverResults.GetEndPoint<MatrixFrame>(secondaryMechanism)).RelativeTo(primaryEndFrame);
                // Required primary end frame = target × inverse(secondary end relative to primary
                // end). Its position is then converted into track joint positions.
                MatrixFrame trackEndFrame = targetFrame.Multiply(secondaryEndFrame.Inverse());
                JointPositions trackJointPositions = InverseWorkspaceAnalysis.GetTrackJointPositions(primaryMechanism, trackEndFrame.Position, out _, primaryBaseFrame);

                // update the root frame with the new data
                primarySettings.JointTarget = trackJointPositions;
                primarySettings.RootFrame = new DualQuaternion(primaryBaseFrame);
                primaryMechanism.InverseSolver.Solve(primarySettings, out primaryResults);

                // The primary is forward solved at its solved joints so the secondary can be
                // docked at the actual end frame.
                ForwardSolverSettings primaryTrackSettings = new ForwardSolverSettings(primaryMechanism, primaryResults.JointPositions, null, true);
                primaryTrackSettings.RootFrame = new DualQuaternion(primaryBaseFrame);
                primaryMechanism.ForwardSolver.Solve<MatrixFrame>(primaryTrackSettings, out ForwardSolverResults fkRes);
                MatrixFrame secondaryTargetFrame = fkRes.GetEndPoint<MatrixFrame>(primaryMechanism);

                // A clone again keeps the caller's secondary settings unchanged while the root
                // frame is replaced.
                InverseSolverSettings dockedSecondarySettings = (InverseSolverSettings)secondarySettings.Clone();
                dockedSecondarySettings.RootFrame = new DualQuaternion(secondaryTargetFrame);
                secondaryMechanism.SolveInverseKinematics(dockedSecondarySettings, out secondaryResults);
            }

            // When none of the branches above applies, the results keep the default primary and
            // secondary results created at the start.
            solverResults = new InverseSolverResults(solverSettings.KinematicGraph, primaryResults, new List<InverseSolverResults>() { secondaryResults });

            return solverResults.JointPositions;
        }

        /// <summary>
        /// Multiple independent group mechanism inverse solving according to the coordinated centralized strategy for a 'primary' group mechanism of the active mechanism type, and a 'secondary' group mechanism of
        /// the passive mechanism type
        /// </summary>
        public override JointPositions CoordinatedCentralizedInverseSolve(InverseSolverSettings solverSettings, out InverseSolverResults solverResults)
        {
            // Without a centralized solver registered on the graph, solving stops here with an
            // alert.
            if (solverSettings.KinematicGraph.CoordinatedCentralizedInverseSolver == null)
                throw new ArgumentInvalidAlert("Inverse kinematics solving failed.",
                    "Unable to find a suitable inverse kinematics solver for the group mechanism with Coordinated-Centralized solving strategy");

            // The registered solver must derive from the single-solver base; any other type makes
            // this cast throw.
            return ((SingleInverseKinematicsSolver.RENDALOR_SingleInverseKinematicsSolverBase)solverSettings.KinematicGraph.CoordinatedCentralizedInverseSolver).Solve(solverSettings, out solverResults);
        }
    }
}
