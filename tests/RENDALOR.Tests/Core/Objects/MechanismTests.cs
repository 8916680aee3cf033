using System;
using System.Collections.Generic;
using System.Linq;
using RENDALOR.Kinematics;
using RENDALOR.Motion;
using RENDALOR.Objects;
using RENDALOR.Objects.Mechanisms;
using RENDALOR.Objects.Parts;
using RENDALOR.Runtime;
using RENDALOR.Spatial;
using RENDALOR.Units.Angle;
using RENDALOR.Units.Length;
using Xunit;

namespace RENDALOR.Tests.Core.Objects
{
    /// <summary>A six-axis preset built from classic DH values (UR5), as a catalog would hand it.</summary>
    internal static class DHRobot
    {
        // θ offset, d, α, a per axis.
        private static readonly double[][] Table =
        {
            new[] { 0, 0.089159, Math.PI / 2, 0 },
            new[] { 0, 0, 0, -0.425 },
            new[] { 0, 0, 0, -0.39225 },
            new[] { 0, 0.10915, Math.PI / 2, 0 },
            new[] { 0, 0.09465, -Math.PI / 2, 0 },
            new[] { 0, 0.0823, 0, 0 },
        };

        /// <summary>The link-to-link frame of axis i at its zero position.</summary>
        public static MatrixFrame Link(int i)
        {
            DHParameters.ToMatrixFrame((rad)Table[i][0], (m)Table[i][1], (rad)Table[i][2], (m)Table[i][3], null, out var frame);
            return frame;
        }

        public static Mechanism Preset(string alias)
        {
            var links = Enumerable.Range(0, 7).Select(i => new Part(new Identifier(alias + " link " + i), null)).ToArray();
            var components = new List<IObjectGraphEntity>(links);
            for (int i = 0; i < 6; i++)
                components.Add(new Joint(new Identifier(alias + " axis " + (i + 1)), JointType.Revolute, links[i], i == 0 ? new MatrixFrame() : Link(i - 1),
                    links[i + 1], new MatrixFrame(), new Angle((rad)0, (rad)(-2 * Math.PI), (rad)(2 * Math.PI)), speed: null));
            var flange = new Connection(links[6], null, Link(5), null, new Identifier(alias + " flange"), true);
            components.Add(flange);
            var robot = new Mechanism(new Identifier(alias), null, components.ToArray());
            robot.SetActiveEndPoint(flange, RENDALOR.Graphs.Persistence.Permanent);
            return robot;
        }

        public static Mechanism Place(string alias, MatrixFrame location, double[] position = null)
        {
            var instance = Preset(alias);
            Mechanism.PlaceRobot(ref instance, alias, location, position, null, out var robot);
            return robot;
        }
    }

    [Collection("Core session")]
    public class MechanismTests
    {
        public MechanismTests() => CoreSession.Start();

        [Fact]
        public void RobotStandsAtItsLocationWithTheFlangeOfItsDHTable()
        {
            var robot = DHRobot.Place("robot", CoreSession.At(1, 0, 0), new[] { 0.0 });

            Assert.Equal(6, robot.DegreesOfFreedom);
            Assert.True(robot.Base.LocationInWorld().Equals(CoreSession.At(1, 0, 0), 9));
            // UR5 at zero: x = a2 + a3, y = -(d4 + d6), z = d1 - d5.
            var flange = robot.GetActiveEndPointLocation(false, true).Position;
            Assert.Equal(new[] { 1 - 0.81725, -0.19145, 0.089159 - 0.09465 }, new[] { flange.X, flange.Y, flange.Z }, new ToleranceComparer(1e-6));
        }

        [Fact]
        public void PositionerIsPlacedAtItsGivenJointValues()
        {
            var instance = DHRobot.Preset("positioner");

            Mechanism.PlacePositioner(ref instance, "positioner", CoreSession.At(0, 3, 0), new[] { 0.1, 0.2, 0.3, 0.4, 0.5, 0.6 }, null, out var positioner);

            Assert.Equal(new[] { 0.1, 0.2, 0.3, 0.4, 0.5, 0.6 }, positioner.ActiveJoints.Select(j => j.Position.ToDouble()), new ToleranceComparer(1e-9));
        }

        [Fact]
        public void JointGivesItsActualWorldFrameAfterItsNeutralOne()
        {
            var robot = DHRobot.Place("turned robot", CoreSession.At(0, 0, 0), new[] { 0.5, 0.5, 0, 0, 0, 0 });
            var joint = robot.ActiveJoints[2];

            var neutral = joint.LocationInWorld(true);
            var actual = joint.LocationInWorld(false);

            Assert.True(actual.Equals(joint.LocationIn(Session.Current.ObjectGraph, false), 9));
            Assert.False(actual.Equals(neutral, 3));
        }

        [Fact]
        public void JointPreviewLeavesItsPositionAndFrame()
        {
            var joint = DHRobot.Preset("previewing robot").ActiveJoints[0];

            var preview = joint.Actuate(0.5, false);

            Assert.Equal(0, joint.Position.ToDouble(), 9);
            Assert.False(preview.Equals(joint.ActuatedFrame, 3));
        }

        [Fact]
        public void RelocateMechanismMovesTheWholeRobot()
        {
            var robot = DHRobot.Place("moved robot", CoreSession.At(0, 0, 0), new[] { 0.0 });
            var flange = robot.GetActiveEndPointLocation(false, true).Position;
            Mechanism instance = null; List<IObjectGraphEdge> prior = null, old = null;

            Mechanism.Relocate(ref instance, ref prior, ref old, robot, CoreSession.At(0, 0, 2), out var moved);

            var movedFlange = moved.GetActiveEndPointLocation(false, true).Position;
            Assert.Equal(new[] { flange.X, flange.Y, flange.Z + 2 }, new[] { movedFlange.X, movedFlange.Y, movedFlange.Z }, new ToleranceComparer(1e-9));
        }

        [Fact]
        public void AttachMechanismToPartCarriesTheRobotWithThePart()
        {
            var table = CoreSession.Box("table", CoreSession.At(0, 5, 1));
            var robot = DHRobot.Place("table robot", CoreSession.At(0, 5, 0), new[] { 0.0 });
            Mechanism instance = null; Part oldChild = null; List<IObjectGraphEdge> oldConnections = null, newConnections = null;

            Mechanism.Attach(ref instance, ref oldChild, ref oldConnections, ref newConnections, table, robot, CoreSession.At(0, 5, 1), true, out _);
            Part moved = null; IObjectGraphEdge prior = null, old = null;
            Part.Relocate(ref moved, ref prior, ref old, table, CoreSession.At(3, 5, 1), out _);

            Assert.Same(table, Session.Current.ObjectGraph.InEdges(robot.Base).Single().Source);
            Assert.True(robot.Base.LocationInWorld().Equals(CoreSession.At(3, 5, 1), 9));
        }

        [Fact]
        public void AttachPartToMechanismHangsThePartOnTheFlange()
        {
            var robot = DHRobot.Place("carrying robot", CoreSession.At(0, -5, 0), new[] { 0.0 });
            var box = CoreSession.Box("carried", CoreSession.At(0, 0, 0));
            Mechanism instance = null; Part oldChild = null; IObjectGraphEdge oldConnection = null, newConnection = null;

            Mechanism.Attach(ref instance, ref oldChild, ref oldConnection, ref newConnection, robot, box, null, null, true, out var mechanism, out var part);

            Assert.Equal("carrying robot link 6", Session.Current.ObjectGraph.InEdges(box).Single().Source.Identity.Alias);
            Assert.True(box.LocationInWorld().Equals(robot.GetActiveEndPointLocation(false, true), 9));
        }
    }

    internal class ToleranceComparer : IEqualityComparer<double>
    {
        private readonly double _tolerance;
        public ToleranceComparer(double tolerance) => _tolerance = tolerance;
        public bool Equals(double x, double y) => Math.Abs(x - y) <= _tolerance;
        public int GetHashCode(double obj) => 0;
    }
}
