/*
 * Solves inverse kinematics for a group of mechanisms arranged side by side as one primary and a
 * list of secondaries, with one method per solving strategy. The three composite strategies solve
 * the primary first and then walk the secondaries in list order, so each secondary can take its
 * root frame, and often its target, from a forward solve of the primary at the joint positions
 * just found. The coordinated-decentralized strategy also works the other way, deriving the
 * primary's target and rotational freedom from where the secondaries' targets sit at their initial
 * joints. The centralized strategy instead rewrites the group's target for its active mechanism
 * and solves only that mechanism. The helpers share no fields: they pass frames along and write
 * RootFrame, SolvedTarget and TargetConstraints back into the caller's settings objects, which
 * later solves then read.
 */
using RENDALOR.Alerts;
using RENDALOR.Kinematics.SolverManagers;
using RENDALOR.Kinematics.Solvers.Forward;
using RENDALOR.Kinematics.Solvers.Inverse.Constraints;
using RENDALOR.Kinematics.Solvers.Inverse.SingleInverseKinematicsSolver;
using RENDALOR.Motion;
using RENDALOR.Motion.Settings;
using RENDALOR.Numerics;
using RENDALOR.Objects;
using RENDALOR.Spatial;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RENDALOR.Kinematics.Solvers.Inverse.MultipleInverseKinematicsSolver
{
    /// <summary>
    /// Holds no state of its own, so one instance can serve any number of calls; all data shared
    /// between steps travels in the settings and results objects.
    /// </summary>
    internal class RENDALOR_HorizontalInverseKinematicsSolver : RENDALOR_MultipleInverseKinematicsSolverBase
    {

        /// <summary>
        /// Primary first, then each secondary in list order; every secondary depends on
        /// primaryResults, so this order cannot be swapped. The returned positions come from the
        /// combined results object that is also handed out through solverResults.
        /// </summary>
        public override JointPositions CoordinatedInverseSolve(CompositeInverseSolverSettings solverSettings, out InverseSolverResults solverResults)
        {
            InverseSolverSettings primarySettings = solverSettings.PrimarySolverSettings;
            KinematicGraph kinematicGraph = primarySettings.KinematicGraph;
            // Solved with its own settings only; nothing from the secondaries feeds into the
            // primary under this strategy.
            kinematicGraph.InverseSolver.Solve(primarySettings, out InverseSolverResults primaryResults);
            List<InverseSolverResults> secondaryResultsList = new List<InverseSolverResults>();

            foreach (InverseSolverSettings secondarySettings in solverSettings.SecondariesSolverSettings)
            {
                KinematicGraph secondaryKinematicGraph = secondarySettings.KinematicGraph;

                // The secondary's root is re-placed on the primary's solved chain when the
                // composite graph has exactly one root or the secondary holds a stationary tool;
                // otherwise its RootFrame is left as supplied.
                if (solverSettings.KinematicGraph.Roots.Count() == 1 || secondaryKinematicGraph.HasStationaryTool)
                {
                    // Forward solve of the primary at the joints just found, starting from the
                    // primary's own root frame, so the secondary's base is located where the
                    // primary now places it.
                    ForwardSolverSettings forwardSolverSettings = new ForwardSolverSettings(kinematicGraph, primaryResults.JointPositions, primarySettings.RootFrame, true);
                    kinematicGraph.ForwardSolver.Solve<DualQuaternion>(forwardSolverSettings, out ForwardSolverResults forwardSolverResults);

                    // Overwrites the secondary settings in place, so the caller's object still
                    // carries this root frame after the call returns.
                    secondarySettings.RootFrame = new DualQuaternion(kinematicGraph.LocationFromForwardSolver(secondaryKinematicGraph.Base, forwardSolverResults));
                }

                CompositeInverseSolverSettings compositeSettings = secondarySettings as CompositeInverseSolverSettings;

                if (compositeSettings == null)
                {
                    // A target is derived only when the caller gave neither a Cartesian nor a
                    // joint target. Because SolvedTarget is tested for null, one filled by an
                    // earlier call on the same settings object is kept and reused.
                    // GetConnectedTarget returns null when the target's host is not found on the
                    // primary.
                    if (secondarySettings.SolvedTarget == null && secondarySettings.JointTarget == null)
                        secondarySettings.SolvedTarget = GetConnectedTarget(secondarySettings, primarySettings, primaryResults);
                }

                else if (compositeSettings.KinematicGraph.InverseSolver is RENDALOR_VerticalInverseKinematicsSolver
                    && compositeSettings.SecondariesSolverSettings[0].SolvedTarget == null && compositeSettings.SecondariesSolverSettings[0].JointTarget == null)
                    compositeSettings.SecondariesSolverSettings[0].SolvedTarget = GetConnectedTarget(compositeSettings.SecondariesSolverSettings[0], primarySettings, primaryResults);

                // For a nested composite driven by the vertical solver, only its first nested
                // secondary received a derived target above; the nested solver is then run with
                // the whole composite settings.
                secondaryKinematicGraph.InverseSolver.Solve(secondarySettings, out InverseSolverResults secondaryResults);
                secondaryResultsList.Add(secondaryResults);
            }
            
            // Combines the primary results with the secondaries' results, in list order, under the
            // composite graph.
            solverResults = new InverseSolverResults(solverSettings.KinematicGraph, primaryResults, secondaryResultsList);

            return solverResults.JointPositions;
        }

        /// <summary>
        /// Same walk as the coordinated strategy, but no secondary target is derived from the
        /// primary: each secondary is solved against the target it already carries, and only its
        /// root frame may be moved.
        /// </summary>
        public override JointPositions IndependentInverseSolve(CompositeInverseSolverSettings solverSettings, out InverseSolverResults solverResults)
        {
            InverseSolverSettings primarySettings = solverSettings.PrimarySolverSettings;
            KinematicGraph kinematicGraph = primarySettings.KinematicGraph;
            kinematicGraph.InverseSolver.Solve(primarySettings, out InverseSolverResults primaryResults);
            List<InverseSolverResults> secondaryResultsList = new List<InverseSolverResults>();

            foreach (InverseSolverSettings secondarySettings in solverSettings.SecondariesSolverSettings)
            {
                KinematicGraph secondaryKinematicGraph = secondarySettings.KinematicGraph;

                // Unlike the coordinated strategy, a stationary tool alone does not re-place the
                // root; only a single-rooted composite graph does.
                if (solverSettings.KinematicGraph.Roots.Count() == 1)
                {
                    ForwardSolverSettings forwardSolverSettings = new ForwardSolverSettings(kinematicGraph, primaryResults.JointPositions, primarySettings.RootFrame, true);
                    kinematicGraph.ForwardSolver.Solve<DualQuaternion>(forwardSolverSettings, out ForwardSolverResults forwardSolverResults);

                    secondarySettings.RootFrame = new DualQuaternion(kinematicGraph.LocationFromForwardSolver(secondaryKinematicGraph.Base, forwardSolverResults));
                }

                secondaryKinematicGraph.InverseSolver.Solve(secondarySettings, out InverseSolverResults secondaryResults);
                secondaryResultsList.Add(secondaryResults);
            }

            solverResults = new InverseSolverResults(solverSettings.KinematicGraph, primaryResults, secondaryResultsList);

            return solverResults.JointPositions;
        }

        /// <summary>
        /// Reverses the coordinated flow for the primary: its target comes from the secondaries'
        /// targets at their initial joints, then each secondary is solved against the primary's
        /// result. An inactive primary or secondary is not solved and contributes an empty results
        /// object.
        /// </summary>
        public override JointPositions CoordinatedDecentralizedInverseSolve(CompositeInverseSolverSettings solverSettings, out InverseSolverResults solverResults)
        {
            InverseSolverSettings primarySettings = solverSettings.PrimarySolverSettings;
            KinematicGraph kinematicGraph = primarySettings.KinematicGraph;

            // Default kept when the primary graph is inactive, so the secondary loop still has a
            // results object to read joint positions from.
            InverseSolverResults primaryResults = new InverseSolverResults(kinematicGraph);

            if (kinematicGraph.IsActive)
            {
                CompositeInverseSolverSettings compositePrimarySettings = primarySettings as CompositeInverseSolverSettings;

                if (compositePrimarySettings == null)
                {
                    // A joint target skips solving: the results are built straight from those
                    // joint positions.
                    if (primarySettings.JointTarget != null)
                        primaryResults = new InverseSolverResults(kinematicGraph, primarySettings.JointTarget, null, 0, 0, null);

                    else
                    {
                        // The equivalent target is the inverse of the connected secondaries'
                        // target (averaged when there are several) expressed from the primary
                        // base, or null when none is connected; GetPrimaryTarget composes it onto
                        // the composite target.
                        QuaternionFrame connectedEquivalentTarget = GetConnectedSecondaryEquivalentTarget(solverSettings);
                        primarySettings.SolvedTarget = GetPrimaryTarget(solverSettings, primarySettings, connectedEquivalentTarget);

                        // Only the first secondary's positioner type decides whether the primary's
                        // rotational freedom is remapped; for a prismatic positioner
                        // AdditionalFreedom is kept as it is. A clone is remapped and the result
                        // replaces AdditionalFreedom on the primary settings.
                        if (solverSettings.SecondariesSolverSettings.First().KinematicGraph.PositionerType != PositionerType.Prismatic)
                            primarySettings.TargetConstraints.AdditionalFreedom = GetPrimaryCartesianConstraints(solverSettings.SecondariesSolverSettings.First(),
                                (CartesianConstraints)primarySettings.TargetConstraints.AdditionalFreedom.Clone(), connectedEquivalentTarget);

                        // Solved only after SolvedTarget and AdditionalFreedom have been written,
                        // since the solver reads both from these settings.
                        kinematicGraph.InverseSolver.Solve(primarySettings, out primaryResults);
                    }
                }

                else
                {
                    // For a nested composite primary driven by the vertical solver, the derived
                    // target goes to its first nested secondary, while the narrowed freedom, built
                    // from that nested secondary's freedom, is written onto the outer primary
                    // settings. Other composite primaries are solved as supplied.
                    if (kinematicGraph.InverseSolver is RENDALOR_VerticalInverseKinematicsSolver)
                    {
                        QuaternionFrame connectedEquivalentTarget = GetConnectedSecondaryEquivalentTarget(solverSettings);
                        compositePrimarySettings.SecondariesSolverSettings[0].SolvedTarget = GetPrimaryTarget(solverSettings, compositePrimarySettings.SecondariesSolverSettings[0], connectedEquivalentTarget);

                        if (solverSettings.SecondariesSolverSettings.First().KinematicGraph.PositionerType != PositionerType.Prismatic)
                            primarySettings.TargetConstraints.AdditionalFreedom = GetPrimaryCartesianConstraints(solverSettings.SecondariesSolverSettings.First(),
                                (CartesianConstraints)compositePrimarySettings.SecondariesSolverSettings[0].TargetConstraints.AdditionalFreedom.Clone(), connectedEquivalentTarget);
                    }

                    // Runs for every active composite primary, whether or not the branch above
                    // adjusted its settings.
                    kinematicGraph.InverseSolver.Solve(primarySettings, out primaryResults);
                }
            }

            List<InverseSolverResults> secondaryResultsList = new List<InverseSolverResults>();

            foreach (InverseSolverSettings settings in solverSettings.SecondariesSolverSettings)
            {
                KinematicGraph secondaryKinematicGraph = settings.KinematicGraph;
                // Empty results kept for an inactive secondary, so the results list still has one
                // entry per secondary, in order.
                InverseSolverResults secondaryResults = new InverseSolverResults(secondaryKinematicGraph);

                // Done before the activity check, so even an inactive secondary gets its root
                // frame moved onto the primary's solved chain.
                if (solverSettings.KinematicGraph.Roots.Count() == 1)
                {
                    ForwardSolverSettings forwardSolverSettings = new ForwardSolverSettings(kinematicGraph, primaryResults.JointPositions, primarySettings.RootFrame, true);
                    kinematicGraph.ForwardSolver.Solve<DualQuaternion>(forwardSolverSettings, out ForwardSolverResults forwardSolverResults);

                    settings.RootFrame = new DualQuaternion(kinematicGraph.LocationFromForwardSolver(secondaryKinematicGraph.Base, forwardSolverResults));
                }

                if (secondaryKinematicGraph.IsActive)
                {
                    CompositeInverseSolverSettings secondarySettings = settings as CompositeInverseSolverSettings;

                    if (secondarySettings == null)
                    {
                        if (settings.JointTarget != null)
                            secondaryResults = new InverseSolverResults(secondaryKinematicGraph, settings.JointTarget, null, 0, 0, null);

                        else
                        {
                            // The target is taken from the primary's solved pose, through either
                            // of the two hosting cases in GetSecondaryTarget; it is null when
                            // neither target is hosted on the other mechanism.
                            settings.SolvedTarget = GetSecondaryTarget(solverSettings, settings, primarySettings, primaryResults);
                            secondaryKinematicGraph.InverseSolver.Solve(settings, out secondaryResults);
                        }
                    }

                    else if (secondarySettings.KinematicGraph.InverseSolver is RENDALOR_VerticalInverseKinematicsSolver)
                    {
                        // As for the primary, only the first nested secondary of a vertical-solver
                        // composite gets a derived target before the whole composite is solved.
                        secondarySettings.SecondariesSolverSettings[0].SolvedTarget = GetSecondaryTarget(solverSettings, secondarySettings.SecondariesSolverSettings[0], primarySettings, primaryResults);
                        secondaryKinematicGraph.InverseSolver.Solve(settings, out secondaryResults);
                    }

                    else
                        secondaryKinematicGraph.InverseSolver.Solve(settings, out secondaryResults);
                }

                // Added for every secondary, active or not, so the list length matches
                // SecondariesSolverSettings.
                secondaryResultsList.Add(secondaryResults);
            }

            solverResults = new InverseSolverResults(solverSettings.KinematicGraph, primaryResults, secondaryResultsList);

            return solverResults.JointPositions;
        }

        /// <summary>
        /// Solves the group as one by solving only its active mechanism: the caller's target or
        /// joint target is re-expressed for that mechanism, and a root frame is chosen from the
        /// given root frame or from the static mechanism's end point.
        /// </summary>
        public override JointPositions CoordinatedCentralizedInverseSolve(InverseSolverSettings solverSettings, out InverseSolverResults solverResults)
        {
            // The first static and the first active group members are picked. activeMechanism is
            // read in every branch, so the group must contain one; staticMechanism is read only
            // when no root frame is given.
            KinematicGraph staticMechanism = solverSettings.KinematicGraph.MechanicalGroups.FirstOrDefault(m => m.IsStatic);
            KinematicGraph activeMechanism = solverSettings.KinematicGraph.MechanicalGroups.FirstOrDefault(m => m.IsActive);

            JointPositions solution = null;
            InverseSolverSettings activeSettings = null;
            DualQuaternion rootFrame = null;

            if (solverSettings.RootFrame != null)
            {

                if (solverSettings.JointTarget == null)
                {
                    // The target's host location relative to the group base, carried into the
                    // given root frame.
                    var compositeHost = new MatrixFrame(new QuaternionFrame(solverSettings.RootFrame)).Multiply(solverSettings.Target.Frame.CartesianFrame.Host.LocationInWorld().RelativeTo(solverSettings.KinematicGraph.BaseLocation));

                    var relativeReferenceTargetFromCentralizedEndPoint = activeMechanism.GetRelativeReferenceLocationFromActiveEndPoint
                        (solverSettings.Target.Frame.CartesianFrame.Host);

                    // Chain: root frame and host location, then the inverse of the target's frame
                    // on its host, then the inverse of the reference location measured from the
                    // active end point.
                    var relativeTarget = compositeHost.Multiply(solverSettings.Target.Frame.CartesianFrame.Frame.Inverse()).Multiply(relativeReferenceTargetFromCentralizedEndPoint.Inverse());

                    // rootFrame stays null on this branch, so the active settings get a null
                    // RootFrame below; the given root frame is already folded into the target.
                    activeSettings = new InverseSolverSettings(activeMechanism, solverSettings.InitialJointPositions, 
                        new Target(new CompositeFrame(new ReferencedFrame(relativeTarget)), null), 
                        solverSettings.MechanismConstraints, solverSettings.TargetConstraints, solverSettings.SolverConstraints);
                }
                else
                {

                    rootFrame = solverSettings.RootFrame;

                    // With a stationary tool the root frame moves to the active mechanism's end
                    // point: given root frame, then the group base location, then the active end
                    // point location.
                    if (solverSettings.KinematicGraph.HasStationaryTool)
                    {
                        var compositeHost = new MatrixFrame(new QuaternionFrame(solverSettings.RootFrame)).
                            Multiply(solverSettings.KinematicGraph.BaseLocation);

                        rootFrame = new DualQuaternion(new MatrixFrame(
                            new QuaternionFrame(compositeHost.
                            Multiply(activeMechanism.GetActiveEndPointLocation())))
                            );
                     }
                    // A joint target needs no Cartesian rework; the initial joint positions are
                    // copied across.
                    activeSettings = new InverseSolverSettings
                        (activeMechanism, solverSettings.JointTarget, solverSettings.MechanismConstraints,
                        solverSettings.TargetConstraints, solverSettings.SolverConstraints) { InitialJointPositions = solverSettings.InitialJointPositions };
                }
            }

            else
            {
                // No root frame given and the static mechanism shares the group base: the root
                // frame is built from the static mechanism's base and its active end point. This
                // branch always builds a Cartesian target and does not read JointTarget.
                if (staticMechanism.Base.Equals(solverSettings.KinematicGraph.Base))
                {
                    var relativeLocation = activeMechanism.BaseLocation.RelativeTo(solverSettings.KinematicGraph.BaseLocation);

                    var compositeRoot = new MatrixFrame(staticMechanism.BaseLocation);


                    // An identity frame composed with relativeLocation, so the host is just the
                    // active base expressed from the group base.
                    var compositeHost = new MatrixFrame(new QuaternionFrame()).Multiply(relativeLocation);

                    rootFrame = new DualQuaternion(new MatrixFrame(new QuaternionFrame(compositeRoot.Multiply(staticMechanism.GetActiveEndPointLocation(false, false)))));

                    var relativeReferenceTargetFromCentralizedEndPoint = activeMechanism.GetRelativeReferenceLocationFromActiveEndPoint
                        (solverSettings.Target.Frame.CartesianFrame.Host);

                    var relativeTarget = compositeHost.Multiply(solverSettings.Target.Frame.CartesianFrame.Frame.Inverse()).Multiply(relativeReferenceTargetFromCentralizedEndPoint.Inverse());

                    activeSettings = new InverseSolverSettings(activeMechanism, solverSettings.InitialJointPositions,
                    new Target(new CompositeFrame(new ReferencedFrame(relativeTarget)), null),
                    solverSettings.MechanismConstraints, solverSettings.TargetConstraints, solverSettings.SolverConstraints);
                }
            
                else
                {
                    // Static mechanism on a different base: rootFrame stays null, and a Cartesian
                    // target is expressed from an identity host.
                    if (solverSettings.JointTarget == null)
                    {
                        var compositeHost = new MatrixFrame(new QuaternionFrame());

                        var relativeReferenceTargetFromCentralizedEndPoint = activeMechanism.GetRelativeReferenceLocationFromActiveEndPoint
                        (solverSettings.Target.Frame.CartesianFrame.Host);

                        var relativeTarget = compositeHost.Multiply(solverSettings.Target.Frame.CartesianFrame.Frame.Inverse()).Multiply(relativeReferenceTargetFromCentralizedEndPoint.Inverse());

                        activeSettings = new InverseSolverSettings(activeMechanism, solverSettings.InitialJointPositions,
                        new Target(new CompositeFrame(new ReferencedFrame(relativeTarget)), null),
                        solverSettings.MechanismConstraints, solverSettings.TargetConstraints, solverSettings.SolverConstraints);
                    }

                    else
                    {
                        activeSettings = new InverseSolverSettings
                       (activeMechanism, solverSettings.JointTarget, solverSettings.MechanismConstraints,
                       solverSettings.TargetConstraints, solverSettings.SolverConstraints) { InitialJointPositions = solverSettings.InitialJointPositions };
                    }
                }
            }

            // Only a null InitialTarget is solved; any other value raises ArgumentInvalidAlert, so
            // callers of this strategy must leave InitialTarget unset.
            switch (solverSettings.InitialTarget)
            {
                case null:
                    // rootFrame is null on the first and last branches above and set on the other
                    // two.
                    activeSettings.RootFrame = rootFrame;
                    ((RENDALOR_SingleInverseKinematicsSolverBase)activeMechanism.CoordinatedCentralizedInverseSolver).Solve(activeSettings, out solverResults);
                    // The same solution is returned and also left in solverResults.
                    solution = solverResults.JointPositions;
                    break;
                default:
                    throw new ArgumentInvalidAlert("Inverse kinematics solving failed.", "Unable to find a suitable inverse kinematics solver for the group mechanism with Coordinated-Centralized solving strategy");
            }
            return solution;
        }

        /// <summary>
        /// Narrows the primary's additional freedom for a positioner that is not prismatic: its
        /// joints move the secondary target along arcs, so the translation freedom is locked, and
        /// each rotation freedom is carried over to the axis of the primary target it is best
        /// aligned with once expressed through the connected equivalent target.
        /// </summary>
        private CartesianConstraints GetPrimaryCartesianConstraints(InverseSolverSettings secondarySettings, CartesianConstraints freedom, QuaternionFrame connectedEquivalentTarget)
        {
            // A null freedom stays null, so the caller's AdditionalFreedom is replaced by null.
            if (freedom == null)
                return null;

            var rotations = new[] { freedom.XRotation, freedom.YRotation, freedom.ZRotation };
            var mapped = new Units.UnitizedInterval<Units.Angle.rad>[3];
            // With no connected equivalent target the unit quaternion is used, the axes equal the
            // primary axes, and each rotation maps onto its own axis.
            var axes = new RotationMatrix(connectedEquivalentTarget?.Rotation ?? Quaternion.Unit);
            var secondaryAxes = new[] { axes.X, axes.Y, axes.Z };
            var primaryAxes = new[] { Vector3D.XAxis, Vector3D.YAxis, Vector3D.ZAxis };
            for (int i = 0; i < 3; i++)
            {
                if (rotations[i] == null)
                    continue;
                int best = 0;
                // Picks the primary axis with the largest absolute dot product, so the sign is
                // ignored, and the strict comparison makes a tie keep the lower index. Example: a
                // secondary X axis of (0, 0.8, 0.6) scores 0, 0.8 and 0.6, so the X rotation
                // interval lands on Y.
                for (int j = 1; j < 3; j++)
                {
                    if (Math.Abs(secondaryAxes[i].DotProduct(primaryAxes[j])) > Math.Abs(secondaryAxes[i].DotProduct(primaryAxes[best])))
                        best = j;
                }
                // If two rotations pick the same axis, the later index overwrites the earlier one,
                // and any axis nobody picks stays null like the translations.
                mapped[best] = rotations[i];
            }

            // Identity is copied so the narrowed constraints keep the original's identity.
            var narrowed = new CartesianConstraints(null, null, null, mapped[0], mapped[1], mapped[2]);
            narrowed.Identity = freedom.Identity;
            return narrowed;
        }

        /// <summary>
        /// Returns the inverse of where the connected secondaries' targets sit from the primary
        /// base, or null when no secondary target is hosted on the primary.
        /// </summary>
        private QuaternionFrame GetConnectedSecondaryEquivalentTarget(CompositeInverseSolverSettings solverSettings)
        {
            List<QuaternionFrame> connectedTargetsList = new List<QuaternionFrame>();

            foreach (InverseSolverSettings settings in solverSettings.SecondariesSolverSettings)
            {
                CompositeInverseSolverSettings secondarySettings = settings as CompositeInverseSolverSettings;

                // A nested composite counts when its first nested secondary's target is hosted on
                // the primary graph and the secondary's graph runs the vertical solver; the host
                // offset is then composed with that nested initial target.
                if (secondarySettings != null && ConnectedTarget(secondarySettings.SecondariesSolverSettings[0], solverSettings.PrimarySolverSettings.KinematicGraph,
                    out _, out MatrixFrame secondaryOffsetHostLocationInPrimaryBase, out _))
                {
                    QuaternionFrame secondaryCompositeTargetExpressedInHostTcpFrame = new QuaternionFrame(secondaryOffsetHostLocationInPrimaryBase);

                    if (settings.KinematicGraph.InverseSolver is RENDALOR_VerticalInverseKinematicsSolver)
                        connectedTargetsList.Add(secondaryCompositeTargetExpressedInHostTcpFrame.Multiply(secondarySettings.SecondariesSolverSettings[0].InitialTarget, true));
                }

                // Each secondary whose own target host is found in the primary graph adds host
                // offset times its initial target, so one secondary can add two frames, one from
                // each check.
                if (ConnectedTarget(settings, solverSettings.PrimarySolverSettings.KinematicGraph, out _, out MatrixFrame offsetHostLocationInPrimaryBase, out _))
                {
                    QuaternionFrame secondaryTargetExpressedInHostTcpFrame = new QuaternionFrame(offsetHostLocationInPrimaryBase);
                    connectedTargetsList.Add(secondaryTargetExpressedInHostTcpFrame.Multiply(settings.InitialTarget, true));
                }
            }

            // One frame is simply inverted; several are averaged first and the average is
            // inverted, so two connected secondaries yield one averaged, inverted frame.
            if (connectedTargetsList.Count == 1)
                return connectedTargetsList[0].Inverse();

            else if (connectedTargetsList.Count > 1)
                return new QuaternionFrame().Average(connectedTargetsList).Inverse();

            else
                return null;
        }

        private QuaternionFrame GetPrimaryTarget(CompositeInverseSolverSettings solverSettings, InverseSolverSettings primarySettings, QuaternionFrame equivalentTarget)
        {
            QuaternionFrame primaryEffectiveTarget = null;
            QuaternionFrame compositeTarget = null;

            // A primary target with no host is used as it stands.
            if (primarySettings.InitialTarget != null && primarySettings.TargetHost == null)
                compositeTarget = primarySettings.InitialTarget;

            else if (solverSettings.SecondariesSolverSettings.Count == 1)
            {
                DualQuaternion secondaryRootRelationWithPrimary = null;

                // The root relation is set only for a single-rooted composite graph whose first
                // secondary already has a RootFrame; otherwise the secondary's forward solve
                // starts from a null root frame.
                if (solverSettings.KinematicGraph.Roots.Count() == 1 && solverSettings.SecondariesSolverSettings.First().RootFrame != null)
                {
                    ForwardSolverSettings forwardSolverSettings = new ForwardSolverSettings
                        (primarySettings.KinematicGraph, primarySettings.InitialJointPositions, primarySettings.RootFrame, true);
                    primarySettings.KinematicGraph.ForwardSolver.Solve<DualQuaternion>(forwardSolverSettings, out ForwardSolverResults forwardSolverResults);
                    secondaryRootRelationWithPrimary = new DualQuaternion(primarySettings.KinematicGraph.LocationFromForwardSolver
                        (solverSettings.SecondariesSolverSettings.First().KinematicGraph.Base, forwardSolverResults));
                }

                InverseSolverSettings secondarySettings = solverSettings.SecondariesSolverSettings.First();
                ForwardSolverSettings secondaryForwardSolverSettings = new ForwardSolverSettings(secondarySettings.KinematicGraph,
                    secondarySettings.InitialJointPositions, secondaryRootRelationWithPrimary, true);

                // The first secondary's tool pose at its initial joints becomes the composite
                // target.
                compositeTarget = secondarySettings.KinematicGraph.ForwardSolver.Solve<QuaternionFrame>(secondaryForwardSolverSettings, out _);
            }

            // With several secondaries and no unhosted primary target, compositeTarget stays null
            // and so does the result.
            if (compositeTarget != null)
            {
                if (equivalentTarget != null)
                    primaryEffectiveTarget = compositeTarget.Multiply(equivalentTarget, true);

                else
                    primaryEffectiveTarget = compositeTarget;
            }

            return primaryEffectiveTarget;
        }

        private QuaternionFrame GetConnectedTarget(InverseSolverSettings secondarySettings, InverseSolverSettings primarySettings, InverseSolverResults primaryResults)
        {
            QuaternionFrame connectedTarget = null;

            KinematicGraph kinematicGraph = primarySettings.KinematicGraph;
            // A hosted target is placed by forward solving the primary at its solved joints; an
            // unhosted target is returned unchanged.
            if (secondarySettings.TargetHost != null)
            {
                ForwardSolverSettings forwardSolverSettings = new ForwardSolverSettings(kinematicGraph, primaryResults.JointPositions, primarySettings.RootFrame, true);
                kinematicGraph.ForwardSolver.Solve<QuaternionFrame>(forwardSolverSettings, out ForwardSolverResults forwardSolverResults);

                // When the host is not found in the primary graph the result stays null.
                if (ConnectedTarget(secondarySettings, kinematicGraph, out IObjectGraphVertex equivalentVertex, out MatrixFrame offsetInEquivalentVertexSource,
                    out IEnumerable<IObjectGraphEdge> inEdgesInEquivalentVertexKinematicGraph))
                {
                    QuaternionFrame forwardSolverTargetRelationFrame = new QuaternionFrame(kinematicGraph.LocationFromForwardSolver(equivalentVertex, forwardSolverResults));
                    // Chain: location of the equivalent vertex on the solved primary, then the
                    // host's offset in that vertex, then the secondary's initial target.
                    connectedTarget = forwardSolverTargetRelationFrame.Multiply(new QuaternionFrame(offsetInEquivalentVertexSource), true).Multiply(secondarySettings.InitialTarget, true);
                }
            }

            else
                connectedTarget = secondarySettings.InitialTarget;

            return connectedTarget;
        }

        private QuaternionFrame GetSecondaryTarget(InverseSolverSettings solverSettings, InverseSolverSettings secondarySettings, 
            InverseSolverSettings primarySettings, InverseSolverResults primaryResults)
        {
            QuaternionFrame secondaryEffectiveTarget = null;

            // A secondary target with no host is used as it stands.
            if (secondarySettings.InitialTarget != null && secondarySettings.TargetHost == null)
                secondaryEffectiveTarget = secondarySettings.InitialTarget;

            else
            {
                // Built before the branch and used by both hosting cases; the forward solve itself
                // runs only in the case taken.
                ForwardSolverSettings forwardSolverSettings = new ForwardSolverSettings(primarySettings.KinematicGraph,
                    primaryResults.JointPositions, primarySettings.RootFrame, true);

                // Case one, the secondary's target hangs on the primary: the host's location on
                // the solved primary is composed with the initial target. Case two, the primary's
                // target hangs on the secondary: the primary's solved tool pose is composed with
                // the inverse of host offset times the primary's initial target.
                if (ConnectedTarget(secondarySettings, primarySettings.KinematicGraph, out _, out _, out _))
                {
                    primarySettings.KinematicGraph.ForwardSolver.Solve<QuaternionFrame>(forwardSolverSettings, out ForwardSolverResults forwardSolverResults);
                    secondaryEffectiveTarget = new QuaternionFrame(primarySettings.KinematicGraph.LocationFromForwardSolver(secondarySettings.TargetHost, forwardSolverResults))
                        .Multiply(secondarySettings.InitialTarget, true);
                }

                else if (ConnectedTarget(primarySettings, secondarySettings.KinematicGraph, out _, out MatrixFrame offsetInEquivalentVertexSource, out _))
                    secondaryEffectiveTarget = primarySettings.KinematicGraph.ForwardSolver.Solve<QuaternionFrame>(forwardSolverSettings, out _)
                        .Multiply(new QuaternionFrame(offsetInEquivalentVertexSource).Multiply(primarySettings.InitialTarget, true).Inverse(), true);
            }

            // Null when the target is hosted but neither case above applies.
            return secondaryEffectiveTarget;
        }

        /// <summary>
        /// True only when the target and its host are both set, the graph contains a reference to
        /// the host, and TryGetInEdges yields a non-null edge set.
        /// </summary>
        private bool ConnectedTarget(InverseSolverSettings solverSettings, KinematicGraph kinematicGraph, out IObjectGraphVertex equivalentVertex, out MatrixFrame offset,
            out IEnumerable<IObjectGraphEdge> inEdgesInMechanism)
        {
            // Outs are reset first; equivalentVertex and offset can still hold values from
            // ContainsReference when the method returns false.
            equivalentVertex = null;
            offset = null;
            inEdgesInMechanism = null;

            if (solverSettings.InitialTarget != null && solverSettings.TargetHost != null 
                && kinematicGraph.ContainsReference(solverSettings.TargetHost, out equivalentVertex, out offset))
                kinematicGraph.TryGetInEdges(equivalentVertex, out inEdgesInMechanism);

            return inEdgesInMechanism != null;
        }

        /// <summary>
        /// Keeps the position and swaps the rotation's X and Y axes, taking Y × X as the new Z; for
        /// a right-handed frame that is the original Z negated, so the result stays right-handed.
        /// </summary>
        public QuaternionFrame GetReversedTarget(QuaternionFrame target)
        {
            RotationMatrix rotationMatrix = new RotationMatrix(target.Rotation);
            Vector3D yVector = rotationMatrix.Y;
            Vector3D xVector = rotationMatrix.X;
            Vector3D zVector = rotationMatrix.Y;

            Vector3D x = rotationMatrix.X;
            // zVector starts as the Y axis and becomes Y × X here.
            zVector = zVector.CrossProduct(x);

            RotationMatrix newRotationMatrix = new RotationMatrix(yVector, xVector, zVector, true);
            Quaternion newRotation = new Quaternion(newRotationMatrix);

            return new QuaternionFrame(target.Position, newRotation, true);
        }
    }
}
