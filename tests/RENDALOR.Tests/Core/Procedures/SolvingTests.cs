using System.Collections.Generic;
using System.Linq;
using RENDALOR.Kinematics.Solvers.Inverse.Constraints;
using RENDALOR.Motion.Settings;
using RENDALOR.Motion.Settings.Kinematics;
using RENDALOR.Procedures;
using RENDALOR.Spatial;
using RENDALOR.Units.Length;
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
        public void JointThatStaysStillInTheNextMoveStopsAtTheTargetBeforeIt()
        {
            var robot = RobotCell.Robot("stopping robot");
            var move = RobotCell.Move(RobotCell.Joints(robot, 0.3), RobotCell.Joints(robot, 0.3, 0.3));

            RobotCell.Solve(robot, move);

            Assert.Equal(0, move.SimulationGraph.Motions[0].GetFinalSample().SolvedMotionState.JointSpeeds.Values[0], 6);
        }

        [Fact]
        public void StateAtGivesTheSampleOfItsOwnTimeAfterASampleAtAnotherTime()
        {
            var robot = RobotCell.Robot("sampled robot");
            var move = RobotCell.Move(RobotCell.Joints(robot, 0.3));
            RobotCell.Solve(robot, move);
            var timeline = move.SimulationGraph.Motions.Single().Timeline;
            var half = (s)(timeline.Duration.Value / 2);

            timeline.StateAt(half, out _);
            timeline.SampleAt((s)(timeline.Duration.Value / 4));
            timeline.StateAt(half, out var sample);

            Assert.Equal(half.Value, sample.Time.Value, 9);
        }

        [Fact]
        public void TrajectoryBetweenTwoSamplesPlacesThemAtTheTimeStep()
        {
            var robot = RobotCell.Robot("stepped robot");
            var move = RobotCell.Move(RobotCell.Joints(robot, 0.3));
            RobotCell.Solve(robot, move);
            var samples = move.SimulationGraph.Motions.Single().Timeline.TrajectorySamples;

            RENDALOR.Motion.Planning.Trajectory.GetProperties(0.003, samples.First(), samples.Last(), out _, out _, out _, out _, out _, out _, out _, out _, out _,
                out var times, out _, out _, out _, out _, out _, out _, out _);

            Assert.Equal(samples.First().Time.Value + 0.003, times[1], 9);
        }

        [Fact]
        public void SteppingPastTheEndAgainKeepsTheRobotOnTheLastTarget()
        {
            var robot = RobotCell.Robot("past end robot");
            var move = RobotCell.Move(RobotCell.At(-0.4, -0.2, 0.3));
            RobotCell.Run(robot, move);

            RENDALOR.Runtime.Session.Current.ControlGroup.Executor.StepTo(move.SimulationGraph.Duration + (s)1);

            Assert.True(robot.GetActiveEndPointLocation(false, true).Equals(RobotCell.Frame(-0.4, -0.2, 0.3), 4));
        }

        [Fact]
        public void SteppingToZeroGoesToTheStartTime()
        {
            var robot = RobotCell.Robot("start time robot");
            var move = RobotCell.Move(RobotCell.Joints(robot, 0.5));
            RobotCell.Run(robot, move);
            var executor = RENDALOR.Runtime.Session.Current.ControlGroup.Executor;
            var start = (s)(move.SimulationGraph.Duration.Value / 2);

            try
            {
                executor.StartTime = start;
                executor.StepTo((s)0);
            }
            finally
            {
                executor.StartTime = null;
            }

            Assert.Equal(start.Value, executor.ExecutionTime.Value, 6);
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
            var far = RobotCell.Robot("sync far", 2);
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
            var second = RobotCell.Robot("wait second", 2);
            SyncSettings.Create("done", out var sync);
            Procedure firstWait = null, secondWait = null;
            WaitAction.Wait(ref firstWait, "Wait", sync, out firstWait);
            WaitAction.Wait(ref secondWait, "Wait", sync, out secondWait);
            var leading = RobotCell.Combine(RobotCell.Move(RobotCell.Joints(first, 1.5)), firstWait);
            var waiting = RobotCell.Combine(secondWait, RobotCell.Move(RobotCell.Joints(second, 0.2)));

            RobotCell.Solve(new[] { first, second }, leading, waiting);

            Assert.Equal(leading.SimulationGraph.Motions[0].Duration.Value, waiting.SimulationGraph.Motions[0].StartTime.Value, 6);
        }

        [Fact]
        public void BlendSettingsRoundTheCornerBeforeTheTarget()
        {
            var robot = RobotCell.Robot("blend robot");
            BlendSettings.Create("corner", (m)0.03, null, out var blend);
            Procedure move = null;
            MotionAction.Create(ref move, null, new List<Target> { RobotCell.At(-0.4, -0.2, 0.3), RobotCell.At(-0.5, -0.2, 0.3) }, new List<MotionSettings> { new MotionSettings { BlendSettings = blend } }, null, out move);

            RobotCell.Solve(robot, move);

            var corner = move.SimulationGraph.Motions[0].GetFinalSample().SolvedPosition.Position.DistanceTo(new Vector3D(-0.4, -0.2, 0.3)).Value;
            Assert.InRange(corner, 0.005, 0.03);
        }
    
        [Fact]
        public void KinematicSettingsKeepADisabledJointWhereItStarts()
        {
            var robot = RobotCell.Robot("locked robot");
            MechanismConstraints.Create("wrist locked", robot, new List<bool> { true, true, true, true, true, false }, null, null, out var constraints);
            KinematicSettings.Create("locked", robot, constraints, null, out var kinematics);
            Procedure move = null;
            MotionAction.Create(ref move, null, new List<Target> { RobotCell.At(-0.4, -0.2, 0.3) }, new List<MotionSettings> { new MotionSettings { KinematicSettings = kinematics } }, null, out move);

            RobotCell.Solve(robot, move);

            var end = move.SimulationGraph.Motions[0].GetFinalSample().JointPositions.Values;
            Assert.Equal(0, end[5], 5);
            Assert.NotEqual(0, end[0], 3);
        }
    
        [Fact]
        public void CompositeKinematicSettingsSolveARobotAndAResolvedTurntableTogether()
        {
            var robot = RobotCell.Robot("coordinated robot");
            var turntable = RobotCell.Positioner("coordinated turntable", CoreSession.At(-0.75, -0.1, -0.3), RENDALOR.Objects.JointType.Revolute,
                new RENDALOR.Units.Angle.Angle((RENDALOR.Units.Angle.rad)0, (RENDALOR.Units.Angle.rad)(-6.2), (RENDALOR.Units.Angle.rad)6.2), MatrixFrame.Identity, out var workpiece);
            KinematicSettings.Create("coordinated", new KinematicSettings("turntable", turntable), new List<KinematicSettings> { new KinematicSettings("robot", robot) }, out var composite);
            var settings = new List<MotionSettings> { new MotionSettings { KinematicSettings = composite } };
            SyncSettings.Create("together", out var sync);
            TargetResolver.CreateAligned("diagonal", new Vector3D(1, 1, 0), Axis.X, false, false, true, out var resolver);
            Procedure robotMove = null, turntableMove = null;
            MotionAction.Create(ref robotMove, null, new List<Target> { new Target(RobotCell.Frame(0, 0, 0.05), workpiece, "on workpiece") }, settings, new List<SyncSettings> { sync }, out robotMove);
            MotionAction.Create(ref turntableMove, "turn", robotMove, resolver, settings[0], out turntableMove);

            RobotCell.Solve(new[] { turntable, robot }, turntableMove, robotMove);

            Assert.Equal(-System.Math.PI / 4, turntableMove.SimulationGraph.Motions[0].GetFinalSample().JointPositions.Values[0], 3);
            var end = robotMove.SimulationGraph.Motions[0].GetFinalSample().SolvedPosition.Position;
            Assert.True(end.Equals(new Vector3D(-0.75 + 0.3 * System.Math.Sqrt(0.5), -0.1 - 0.3 * System.Math.Sqrt(0.5), 0.35), 3), end.ToString());
        }
    }
}
