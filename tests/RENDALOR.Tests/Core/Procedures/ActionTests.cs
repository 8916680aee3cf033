using System.Collections.Generic;
using System.Linq;
using RENDALOR.Motion.Settings;
using RENDALOR.Procedures;
using RENDALOR.Procedures.Actions;
using RENDALOR.Spatial;
using RENDALOR.Tests.Core.Objects;
using RENDALOR.Units.Length;
using Xunit;

namespace RENDALOR.Tests.Core.Procedures
{
    [Collection("Core session")]
    public class ActionTests
    {
        public ActionTests() => CoreSession.Start();

        private static Procedure Move(params Target[] targets)
        {
            Procedure move = null;
            MotionAction.Create(ref move, null, targets.ToList(), null, null, out move);
            return move;
        }

        private static IEnumerable<Vector3D> Positions(Procedure procedure)
        {
            Procedure.GetAllTargets(procedure, out var targets);
            return targets.Select(t => t.Frame.CartesianFrame.LocationInWorld().Position);
        }

        private static Vector3D P(double x, double y, double z) => new Vector3D(x, y, z);

        [Fact]
        public void MoveMakesOneMotionPerTargetThatGetAllTargetsLists()
        {
            var a = RobotCell.At(-0.4, -0.2, 0.3, "a");
            var b = RobotCell.At(-0.5, -0.2, 0.3, "b");

            Procedure.GetAllTargets(Move(a, b), out var targets);

            Assert.Equal(new[] { a, b }, targets);
        }

        [Fact]
        public void GetEndTargetsGivesTheFirstAndLastMotionTargets()
        {
            var a = RobotCell.At(-0.4, -0.2, 0.3, "a");
            var c = RobotCell.At(-0.5, -0.1, 0.3, "c");

            Procedure.GetEndTargets(Move(a, RobotCell.At(-0.5, -0.2, 0.3, "b"), c), out var first, out var last);

            Assert.Same(a, first);
            Assert.Same(c, last);
        }

        [Fact]
        public void CombineActionsKeepsTheOrderOfTheCombinedMotions()
        {
            Procedure combined = null;
            Procedure.Combine(ref combined, "both", new List<Procedure> { Move(RobotCell.At(-0.4, -0.2, 0.3)), Move(RobotCell.At(-0.5, -0.2, 0.3)) }, true, out combined);

            Assert.Equal(new[] { P(-0.4, -0.2, 0.3), P(-0.5, -0.2, 0.3) }, Positions(combined));
        }

        [Fact]
        public void JumpDepartsAndApproachesAlongWorldZWithoutADirection()
        {
            Procedure jump = null;
            MotionAction.CreateJump(ref jump, "Jump", RobotCell.At(-0.4, -0.2, 0.3), RobotCell.At(-0.5, 0, 0.3), null, false, (m)0.1, null, null, out jump);

            Assert.Equal(new[] { P(-0.4, -0.2, 0.4), P(-0.5, 0, 0.4), P(-0.5, 0, 0.3) }, Positions(jump));
        }

        [Fact]
        public void MultiJumpInsertsAJumpBetweenEachPairOfActions()
        {
            var first = Move(RobotCell.At(-0.4, -0.2, 0.3));
            var second = Move(RobotCell.At(-0.5, 0, 0.3));
            Procedure jumps = null;

            MotionAction.CreateJump(ref jumps, "Jumps", new List<Procedure> { first, second }, null, false, (m)0.1, null, null, out jumps);

            Assert.Equal(new[] { P(-0.4, -0.2, 0.3), P(-0.4, -0.2, 0.4), P(-0.5, 0, 0.4), P(-0.5, 0, 0.3), P(-0.5, 0, 0.3) }, Positions(jumps));
        }

        [Fact]
        public void SynchronizedMakesOneMotionPerMotionOfTheOtherProcedureWithItsSync()
        {
            SyncSettings.Create("s1", out var s1);
            SyncSettings.Create("s2", out var s2);
            Procedure leader = null, follower = null;
            MotionAction.Create(ref leader, null, new List<Target> { RobotCell.At(-0.4, -0.2, 0.3), RobotCell.At(-0.5, 0, 0.3) }, null, new List<SyncSettings> { s1, s2 }, out leader);
            var target = RobotCell.At(1, 1, 0.3);

            MotionAction.Create(ref follower, "follow", leader, target, null, out follower);

            Assert.Equal(new[] { s1, s2 }, follower.SimulationGraph.Motions.Select(m => m.Sync));
            Assert.All(follower.SimulationGraph.Motions, m => Assert.Same(target, m.Settings.Target));
        }
    
        [Fact]
        public void CustomActionExportsItsQuotedCodeAndSimulatesTheGivenProcedure()
        {
            var simulated = Move(RobotCell.At(-0.4, -0.2, 0.3));
            Procedure custom = null;

            ActionSet.OverrideExportLiteral(ref custom, "Custom", "CALL X", simulated, out custom);

            Assert.Equal("\"CALL X\"", custom.Root.RenderContentOverride.SyntaxString);
            Assert.Equal(new[] { P(-0.4, -0.2, 0.3) }, Positions(RobotCell.Combine(custom)));
        }
    }
}
