using System;
using System.Collections.Generic;
using System.Linq;
using RENDALOR.Kinematics;
using RENDALOR.Kinematics.Solvers.Inverse.Constraints;
using RENDALOR.Motion;
using RENDALOR.Motion.Settings.Kinematics;
using RENDALOR.Graphs;
using RENDALOR.Objects;
using RENDALOR.Objects.Mechanisms;
using RENDALOR.Objects.Parts;
using RENDALOR.Spatial;
using RENDALOR.Units.Angle;
using Xunit;

namespace RENDALOR.Tests.Core.Objects
{
    [Collection("Core session")]
    public class KinematicsTests
    {
        private static readonly double[] Pose = { 0.3, -1.2, 1.5, -0.4, 0.8, 0.2 };
        private static readonly double[] Seed = { 0.2, -1.1, 1.4, -0.3, 0.7, 0.1 };

        public KinematicsTests() => CoreSession.Start();

        private static JointPositions At(KinematicGraph graph, double[] values) => new JointPositions(graph.ActiveJoints, values, true);

        [Fact]
        public void ForwardKinematicsReachesTheDHFlangeAndInverseKinematicsReturnsToThePose()
        {
            var robot = DHRobot.Place("kinematic robot", CoreSession.At(0, 0, 0), new[] { 0.0 });
            var graph = new KinematicGraph(robot);
            // Flange by the DH chain written out: Rz(q1)·D1 · Rz(q2)·D2 · … · Rz(q6)·D6.
            var expected = MatrixFrame.Identity;
            for (int i = 0; i < 6; i++)
                expected = expected.Multiply(MatrixFrame.Identity.RotateAroundZ((rad)Pose[i])).Multiply(DHRobot.Link(i));

            var flange = graph.SolveForwardKinematics<MatrixFrame>(At(graph, Pose), out _);
            var solution = graph.SolveInverseKinematics(At(graph, Seed), flange, out var results);

            Assert.True(flange.Equals(expected, 6));
            Assert.Equal(Pose, solution.Values, new ToleranceComparer(1e-4));
            Assert.DoesNotContain(results.Alerts, a => a is RENDALOR.Alerts.Kinematics.PositionOutOfReachAlert);
        }

        [Fact]
        public void MechanismConstraintsKeepADisabledJointAtItsSeed()
        {
            var robot = DHRobot.Place("constrained robot", CoreSession.At(0, 0, 0), new[] { 0.0 });
            var graph = new KinematicGraph(robot);
            var flange = graph.SolveForwardKinematics<MatrixFrame>(At(graph, Pose), out _);
            MechanismConstraints.Create("first axis off", graph, new List<bool> { false, true, true, true, true, true }, null, null, out var constraints);

            var solution = graph.SolveInverseKinematics(At(graph, Seed), flange, new KinematicSettings("settings", graph, constraints), out _);

            Assert.Equal(Seed[0], solution.Values[0], 9);
            Assert.NotEqual(Seed[1], solution.Values[1], 3);
        }

        [Fact]
        public void TargetConstraintsLetTheFlangeTurnFreelyAboutItsZAxisOnly()
        {
            var robot = DHRobot.Place("free robot", CoreSession.At(0, 0, 0), new[] { 0.0 });
            var graph = new KinematicGraph(robot);
            var target = graph.SolveForwardKinematics<MatrixFrame>(At(graph, Pose), out _).Multiply(MatrixFrame.Identity.RotateAroundZ((rad)1.0));
            TargetConstraints.Create("free z", Axis.Z, new Angle((rad)(-Math.PI)), new Angle((rad)Math.PI), out var constraints);

            var solution = graph.SolveInverseKinematics(At(graph, Seed), target, new KinematicSettings("settings", graph, null, constraints), out _);

            var reached = graph.SolveForwardKinematics<MatrixFrame>(solution, out _);
            Assert.True(reached.Position.Equals(target.Position, 5));
            Assert.True(reached.Rotation.Z.Equals(target.Rotation.Z, 5));
        }

        [Fact]
        public void SubmechanismThatFeedsTwoOthersStandsApartFromTheirParallelGroup()
        {
            var stand = new Part(new Identifier("feeder stand"), null);
            var table = new Part(new Identifier("feeder table"), null);
            var axis = new Joint(new Identifier("feeder axis"), JointType.Revolute, stand, new MatrixFrame(), table, new MatrixFrame(),
                new Angle((rad)(-Math.PI), (rad)(-Math.PI), (rad)Math.PI), speed: null);
            var left = new Connection(table, null, CoreSession.At(0, 1, 0), null, new Identifier("feeder left"), true);
            var right = new Connection(table, null, CoreSession.At(0, -1, 0), null, new Identifier("feeder right"));
            var feeder = new Mechanism(new Identifier("feeder"), null, new IObjectGraphEntity[] { stand, table, axis, left, right });
            feeder.SetActiveEndPoint(left, Persistence.Permanent);
            Mechanism.PlacePositioner(ref feeder, "feeder", CoreSession.At(0, 0, 0), new[] { 0.0 }, null, out feeder);
            var cell = Mechanism.Assemble(new Identifier("fed cell"), new[] { feeder });
            cell.AddSubMechanism(DHRobot.Place("fed left", CoreSession.At(0, 1, 0), new[] { 0.0 }), feeder.Connections.Single(c => c.Identity.Alias == "feeder left"), out _, Persistence.Permanent);
            cell.AddSubMechanism(DHRobot.Place("fed right", CoreSession.At(0, -1, 0), new[] { 0.0 }), feeder.Connections.Single(c => c.Identity.Alias == "feeder right"), out _, Persistence.Permanent);
            cell.AddSubMechanism(DHRobot.Place("unfed", CoreSession.At(5, 0, 0), new[] { 0.0 }), null, out _, Persistence.Permanent);

            var graph = new KinematicGraph(cell);

            Assert.Equal(3, graph.MechanicalGroups.Count);
            Assert.Contains(graph.MechanicalGroups, group => group.Identity.Alias == "feeder");
        }
    }
}
