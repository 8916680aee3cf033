using System.Collections.Generic;
using System.Linq;
using RENDALOR.Kinematics;
using RENDALOR.Motion.Settings;
using RENDALOR.Procedures;
using RENDALOR.Procedures.Actions;
using RENDALOR.Tests.Core.Objects;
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
            System.Console.WriteLine(("DBG home " + robot.GetActiveEndPointLocation(false, true) + RobotCell.At(-0.4, -0.2, 0.3).Frame.CartesianFrame.Frame).Replace("\n"," "));
            var target = RobotCell.At(-0.4, -0.2, 0.3);
            Procedure move = null;
            MotionAction.Create(ref move, "Move", new List<Target> { target }, null, null, out move);

            RobotCell.Solve(robot, move);

            Assert.True(move.IsSolved);
            var end = move.SimulationGraph.Motions.Last().GetFinalSample();
            robot.Jog(end.JointPositions, new KinematicGraph(robot), null, null);
            var m = move.SimulationGraph.Motions.Last();
            System.Console.WriteLine(("DBG end " + robot.GetActiveEndPointLocation(false, true).Position + " target " + target.Frame.CartesianFrame.Frame.Position + " joints " + string.Join(",", end.JointPositions.Values) + " notes " + string.Join(";", m.Notifications) + " solvedpos " + end.SolvedPosition?.Position + " validated " + m.SolvedState.ValidatedKinematicState.ActiveEndpointPosition.Position + " vj " + string.Join(",", m.SolvedState.ValidatedKinematicState.JointPositions.Values)).Replace("\n"," "));
            Assert.True(robot.GetActiveEndPointLocation(false, true).Equals(target.Frame.CartesianFrame.Frame, 4));
        }

        [Fact]
        public void UnreachableTargetIsReportedOutOfReach()
        {
            var robot = RobotCell.Robot();
            Procedure move = null;
            MotionAction.Create(ref move, "Move", new List<Target> { RobotCell.At(3, 0, 0.3) }, null, null, out move);

            RobotCell.Solve(robot, move);

            var notifications = move.SimulationGraph.Motions.Single().Notifications;
            Assert.Contains(notifications, a => a is RENDALOR.Alerts.Kinematics.TargetOutOfReachAlert);
        }
    }
}
