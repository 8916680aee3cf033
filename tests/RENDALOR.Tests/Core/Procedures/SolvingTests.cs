using System.Collections.Generic;
using System.Linq;
using RENDALOR.Motion.Settings;
using RENDALOR.Procedures;
using RENDALOR.Procedures.Actions;
using RENDALOR.Tests.Core.Objects;
using RENDALOR.Units.Time;
using Xunit;

namespace RENDALOR.Tests.Core.Procedures
{
    [Collection("Core session")]
    public class SolvingTests
    {
        public SolvingTests() => CoreSession.Start();

        [Fact]
        public void MoveIsSolvedIntoATrajectoryEndingOnItsTarget()
        {
            var robot = RobotCell.Robot();
            var move = RobotCell.Move(RobotCell.At(-0.4, -0.2, 0.3));

            RobotCell.Run(robot, move);

            Assert.True(move.IsSolved);
            Assert.True(robot.GetActiveEndPointLocation(false, true).Equals(RobotCell.Frame(-0.4, -0.2, 0.3), 4));
        }

        [Fact]
        public void MoveToJointPositionsEndsTheTrajectoryAtThem()
        {
            var robot = RobotCell.Robot();
            var target = RobotCell.Joints(robot, 0.3, 0, -0.2);
            var move = RobotCell.Move(target);

            RobotCell.Solve(robot, move);

            var end = move.SimulationGraph.Motions.Single().GetFinalSample();
            Assert.True(move.SimulationGraph.Duration.Value > 0);
            Assert.Equal(target.Frame.JointFrame.Values, end.JointPositions.Values, new ToleranceComparer(1e-6));
        }

        [Fact]
        public void UnreachableTargetIsReportedOutOfReach()
        {
            var robot = RobotCell.Robot();
            var move = RobotCell.Move(RobotCell.At(3, 0, 0.3));

            RobotCell.Solve(robot, move);

            Assert.Contains(move.SimulationGraph.Motions.Single().Notifications, a => a is RENDALOR.Alerts.Kinematics.PositionOutOfReachAlert);
        }

        [Fact]
        public void WaitTimeDelaysTheNextMotionByItsDuration()
        {
            var robot = RobotCell.Robot();
            Procedure wait = null;
            WaitAction.Wait(ref wait, "Wait", (s)1.5, out wait);
            var procedure = RobotCell.Combine(RobotCell.Move(RobotCell.Joints(robot, 0.3)), wait, RobotCell.Move(RobotCell.Joints(robot, 0.6)));

            RobotCell.Solve(robot, procedure);

            var motions = procedure.SimulationGraph.Motions;
            Assert.Equal(motions[0].StartTime.Value + motions[0].Duration.Value + 1.5, motions[1].StartTime.Value, 6);
        }
    
        [Fact]
        public void SyncSettingsMakeTheSynchronizedMotionsOfTwoRobotsLastTheSame()
        {
            var near = RobotCell.Robot("sync near");
            var far = DHRobot.Place("sync far", CoreSession.At(0, 2, 0), null);
            SyncSettings.Create("together", out var sync);
            Procedure short_ = null, long_ = null;
            MotionAction.Create(ref short_, null, new List<Target> { RobotCell.Joints(near, 0.1) }, null, new List<SyncSettings> { sync }, out short_);
            MotionAction.Create(ref long_, null, new List<Target> { RobotCell.Joints(far, 1.5) }, null, new List<SyncSettings> { sync }, out long_);

            RobotCell.Solve(new[] { near, far }, short_, long_);

            Assert.Equal(long_.SimulationGraph.Duration.Value, short_.SimulationGraph.Duration.Value, 6);
        }

        [Fact]
        public void WaitSyncHoldsAProcedureUntilTheOtherReachesTheSync()
        {
            var first = RobotCell.Robot("wait first");
            var second = DHRobot.Place("wait second", CoreSession.At(0, 2, 0), null);
            SyncSettings.Create("done", out var sync);
            Procedure firstWait = null, secondWait = null;
            WaitAction.Wait(ref firstWait, "Wait", sync, out firstWait);
            WaitAction.Wait(ref secondWait, "Wait", sync, out secondWait);
            var leading = RobotCell.Combine(RobotCell.Move(RobotCell.Joints(first, 1.5)), firstWait);
            var waiting = RobotCell.Combine(secondWait, RobotCell.Move(RobotCell.Joints(second, 0.2)));

            RobotCell.Solve(new[] { first, second }, leading, waiting);

            Assert.Equal(leading.SimulationGraph.Motions[0].Duration.Value, waiting.SimulationGraph.Motions[0].StartTime.Value, 6);
        }
    }
}
