using System;
using System.Collections.Generic;
using RENDALOR.Kinematics;
using RENDALOR.Motion;
using RENDALOR.Motion.Settings;
using RENDALOR.Motion.Settings.Kinematics;
using RENDALOR.Objects;
using RENDALOR.Objects.Mechanisms;
using RENDALOR.Objects.Parts;
using RENDALOR.Spatial;
using RENDALOR.Tests.Core.Objects;
using RENDALOR.Tests.Core.Procedures;
using RENDALOR.Units;
using RENDALOR.Units.Angle;
using RENDALOR.Units.Length;
using Xunit;

namespace RENDALOR.Tests.Core.Motion
{
    [Collection("Core session")]
    public class ResolverTests
    {
        public ResolverTests() => CoreSession.Start();

        private static MatrixFrame Turned(double x, double y, double z, double angle) =>
            new MatrixFrame(new Vector3D(x, y, z), new RotationMatrix(new EulerRotation((rad)0, (rad)0, (rad)angle, Axis.X, Axis.Y, Axis.Z, RotationConvention.Intrinsic)));

        /// <summary>A turntable turning about world Z, with a workpiece 0.3 m off its axis.</summary>
        private static Mechanism Turntable(string alias, out Part workpiece) =>
            RobotCell.Positioner(alias, CoreSession.At(2, 0, 0), JointType.Revolute, new Angle((rad)0, (rad)(-2 * Math.PI), (rad)(2 * Math.PI)), new MatrixFrame(), out workpiece);

        [Fact]
        public void AlignedToFrameTurnsThePositionerToBringItsTargetOntoTheFrame()
        {
            var turntable = Turntable("aligning turntable", out var workpiece);
            var onWorkpiece = new Target(MatrixFrame.Identity, workpiece, "on workpiece");
            var quarterTurn = Turned(2, 0.3, 0.6, Math.PI / 2);
            TargetResolver.CreateAligned("aligned", quarterTurn, onWorkpiece, null, false, out var resolver);
            var graph = new KinematicGraph(turntable);
            var settings = new KinematicSettings("turntable", turntable).ToInverseSolverSettings(graph);

            settings.AssignTarget(turntable.Identity, new JointPositions(graph.ActiveJoints, new[] { 0.0 }, true), resolver);
            settings.ResolveTargets();

            Assert.True(resolver.IsSolved);
            Assert.Equal(Math.PI / 2, resolver.Frame.JointFrame.Values[0], 4);
        }
    
        /// <summary>Resolves the turntable's target against a robot target on its workpiece, as a composite solve does.</summary>
        private static TargetResolver Coordinated(string alias, TargetResolver resolver, Func<Part, Target> robotTarget, Mechanism turntable = null)
        {
            Part workpiece = null;
            turntable = turntable ?? Turntable(alias + " turntable", out workpiece);
            var robot = DHRobot.Place(alias + " robot", CoreSession.At(1.5, 0, 0), new[] { 0.0, -Math.PI / 2, Math.PI / 2, -Math.PI / 2, -Math.PI / 2, 0 });
            KinematicSettings.Create(alias, new KinematicSettings(alias + " turntable", turntable), new List<KinematicSettings> { new KinematicSettings(alias + " robot", robot) }, out var composite);
            var robotGraph = new KinematicGraph(robot);
            var turntableGraph = new KinematicGraph(turntable);
            var graph = KinematicGraph.Combine(new List<KinematicGraph> { turntableGraph, robotGraph }, composite, out RENDALOR.Kinematics.Solvers.Inverse.InverseSolverSettings settings);

            settings.AssignTarget(robot.Identity, new JointPositions(robotGraph.ActiveJoints, new[] { 0.0, -Math.PI / 2, Math.PI / 2, -Math.PI / 2, -Math.PI / 2, 0 }, true), robotTarget(workpiece));
            settings.AssignTarget(turntable.Identity, new JointPositions(turntableGraph.ActiveJoints, new[] { 0.0 }, true), resolver);
            settings.ResolveTargets();
            return resolver;
        }

        [Fact]
        public void AlignedToVectorTurnsThePositionerToPointTheTargetAxisAlongTheVector()
        {
            TargetResolver.CreateAligned("vector", new Vector3D(0, 1, 0), Axis.X, false, false, true, out var resolver);

            Coordinated("vector", resolver, workpiece => new Target(MatrixFrame.Identity, workpiece, "on workpiece"));

            Assert.Equal(Math.PI / 2, resolver.Frame.JointFrame.Values[0], 4);
        }
    
        [Fact]
        public void WeightedTurnsThePositionerItsShareOfTheWayToTheCoordinatedTarget()
        {
            TargetResolver.CreateWeighted("weighted", 0.5, true, out var resolver);

            Coordinated("weighted", resolver, _ => new Target(Turned(2, 0, 0.5, Math.PI / 2), null, "fixed"));

            Assert.Equal(Math.PI / 4, resolver.Frame.JointFrame.Values[0], 4);
        }
    
        [Fact]
        public void OffsetMovesATrackToTheAxisPointAtTheDistanceFromTheCoordinatedTarget()
        {
            var track = RobotCell.Positioner("offset track", CoreSession.At(2, 0, 0), JointType.Prismatic, new Length((m)0, (m)0, (m)2), new MatrixFrame(new Vector3D(), new RotationMatrix(new EulerRotation((rad)0, (rad)(Math.PI / 2), (rad)0, Axis.X, Axis.Y, Axis.Z, RotationConvention.Intrinsic))), out _);
            TargetResolver.CreateOffset("offset", (m)0.5, true, out var resolver);

            Coordinated("offset", resolver, _ => new Target(CoreSession.At(2.6, 0, 0.3), null, "fixed"), track);

            Assert.Equal(0.2, resolver.Frame.JointFrame.Values[0], 4);
        }
    }
}
