using System.Collections.Generic;
using System.Linq;
using RENDALOR.Objects;
using RENDALOR.Objects.Mechanisms;
using RENDALOR.Objects.Mechanisms.Processes;
using RENDALOR.Motion.Settings;
using RENDALOR.Objects.Parts;
using RENDALOR.Procedures;
using RENDALOR.Procedures.Actions;
using RENDALOR.Procedures.Actions.Processes.Grasping;
using RENDALOR.Spatial;
using RENDALOR.Tests.Core.Objects;
using Xunit;

namespace RENDALOR.Tests.Core.Procedures
{
    /// <summary>Actions that change the object graph, played to the end of the simulation.</summary>
    [Collection("Core session")]
    public class GraphActionTests
    {
        public GraphActionTests() => CoreSession.Start();

        private static Part Flange(Mechanism robot) => (Part)robot.ActiveEndPoint.Source;

        private static MatrixFrame OnFlange(Part part, Mechanism robot) => part.LocationInWorld().RelativeTo(robot.GetActiveEndPointLocation(false, true));

        [Fact]
        public void ConnectHangsThePartOnTheRobotSoItFollowsTheMove()
        {
            var robot = RobotCell.Robot("connect robot");
            var block = CoreSession.Box("connected block", RobotCell.Frame(-0.4869, -0.10915, 0.3));
            var held = OnFlange(block, robot);
            Procedure connect = null;
            ObjectGraphAction.Connect(ref connect, "Connect", Flange(robot), block, out connect);

            RobotCell.Run(robot, RobotCell.Combine(connect, RobotCell.Move(RobotCell.Joints(robot, 0.5))));

            Assert.True(OnFlange(block, robot).Equals(held, 6));
            Assert.False(block.LocationInWorld().Position.Equals(new Vector3D(-0.4869, -0.10915, 0.3), 3));
        }

        [Fact]
        public void RelocateMovesThePartToTheGivenFrame()
        {
            var robot = RobotCell.Robot("relocate robot");
            var block = CoreSession.Box("relocated block", CoreSession.At(1, 1, 0));
            Procedure relocate = null;
            ObjectGraphAction.Relocate(ref relocate, "Relocate", block, CoreSession.At(1, 2, 0), out relocate);

            RobotCell.Run(robot, RobotCell.Combine(relocate, RobotCell.Move(RobotCell.Joints(robot, 0.2))));

            Assert.True(block.LocationInWorld().Equals(CoreSession.At(1, 2, 0), 6));
        }

        [Fact]
        public void TakeThenReleaseCarriesThePartOnlyBetweenThem()
        {
            var robot = RobotCell.Robot("take robot");
            var block = CoreSession.Box("taken block", RobotCell.Frame(-0.4869, -0.10915, 0.3));
            Procedure take = null, release = null;
            GraspingAPI.Take(ref take, "Take", robot, block, null, out take);
            GraspingAPI.Release(ref release, "Release", robot, block, null, out release);

            RobotCell.Run(robot, RobotCell.Combine(take, RobotCell.Move(RobotCell.Joints(robot, 0.5)), release, RobotCell.Move(RobotCell.Joints(robot, 0.8))));

            Assert.True(block.LocationInWorld().Equals(RobotCell.Frame(-0.4869, -0.10915, 0.3).Transform(MatrixFrame.Identity.RotateAroundZ((RENDALOR.Units.Angle.rad)0.5)), 4));
        }
    
        [Fact]
        public void DisconnectLeavesThePartWhereItWas()
        {
            var robot = RobotCell.Robot("disconnect robot");
            var block = CoreSession.Box("disconnected block", RobotCell.Frame(-0.4869, -0.10915, 0.3));
            Part attached = null; IObjectGraphEdge prior = null, old = null;
            Part.Attach(ref attached, ref prior, ref old, Flange(robot), block, block.LocationInWorld(), true, out _, out _);
            Procedure disconnect = null;
            ObjectGraphAction.Disconnect(ref disconnect, "Disconnect", Flange(robot), block, false, out disconnect);

            RobotCell.Run(robot, RobotCell.Combine(disconnect, RobotCell.Move(RobotCell.Joints(robot, 0.5))));

            Assert.True(block.LocationInWorld().Equals(RobotCell.Frame(-0.4869, -0.10915, 0.3), 6));
        }

        private static Tool Spindle(string alias)
        {
            Tool instance = null;
            var flange = RobotCell.Frame(-0.4869, -0.10915, 0.431859);
            Tool.Create(ref instance, alias, flange, new List<Mesh> { Mesh.CreateCenterBox(MatrixFrame.Identity, 0.05, 0.05, 0.1) }, null, null, null,
                flange.Multiply(new MatrixFrame(new Vector3D(0, 0, 0.1), RotationMatrix.Identity)), out var tool);
            return tool;
        }

        [Fact]
        public void AttachToolCarriesTheToolAsTheRobotEndPoint()
        {
            var robot = RobotCell.Robot("attach robot");
            var tool = Spindle("attached spindle");
            Procedure attach = null;
            AssemblyAction.AttachTool(ref attach, "Attach Tool", robot, tool, out attach);

            RobotCell.Run(robot, RobotCell.Combine(attach, RobotCell.Move(RobotCell.Joints(robot, 0.5))));

            var tcp = tool.GetActiveEndPointLocation(false, true);
            Assert.True(robot.GetActiveEndPointLocation(false, true).Equals(tcp, 6));
            Assert.False(tcp.Position.Equals(new Vector3D(-0.4869, -0.10915, 0.331859), 3));
        }

        [Fact]
        public void ChangeToolMakesAnAttachedToolTheEndPoint()
        {
            var robot = RobotCell.Robot("change robot");
            var tool = Spindle("changed spindle");
            Procedure attach = null, change = null;
            AssemblyAction.AttachTool(ref attach, "Attach Tool", robot, tool, false, true, null, out attach);
            AssemblyAction.ChangeTool(ref change, "Change Tool", robot, tool, out change);

            RobotCell.Run(robot, RobotCell.Combine(attach, change, RobotCell.Move(RobotCell.Joints(robot, 0.5))));

            Assert.True(robot.GetActiveEndPointLocation(false, true).Equals(tool.GetActiveEndPointLocation(false, true), 6));
        }

        [Fact]
        public void DetachToolLeavesTheToolWhereItWasDetached()
        {
            var robot = RobotCell.Robot("detach robot");
            var tool = Spindle("detached spindle");
            Procedure attach = null, detach = null;
            AssemblyAction.AttachTool(ref attach, "Attach Tool", robot, tool, out attach);
            AssemblyAction.DetachTool(ref detach, "Detach Tool", robot, tool, out detach);

            RobotCell.Run(robot, RobotCell.Combine(attach, detach, RobotCell.Move(RobotCell.Joints(robot, 0.5))));

            Assert.True(tool.GetActiveEndPointLocation(false, true).Position.Equals(new Vector3D(-0.4869, -0.10915, 0.331859), 6));
            Assert.False(robot.GetActiveEndPointLocation(false, true).Position.Equals(new Vector3D(-0.4869, -0.10915, 0.331859), 3));
        }
    
        [Fact]
        public void TransferHandsThePartFromOneRobotToTheOther()
        {
            var giver = RobotCell.Robot("giving robot");
            var taker = RobotCell.Robot("taking robot", 2);
            var block = CoreSession.Box("transferred block", RobotCell.Frame(-0.4869, -0.10915, 0.3));
            SyncSettings.Create("handover", out var handover);
            Procedure take = null, release = null, takeOver = null, giverWait = null, takerWait = null;
            GraspingAPI.Take(ref take, "Take", giver, block, null, out take);
            GraspingAPI.Transfer(ref release, ref takeOver, "Transfer", giver, taker, block, null, null, out release, out takeOver);
            WaitAction.Wait(ref giverWait, "Wait", handover, out giverWait);
            WaitAction.Wait(ref takerWait, "Wait", handover, out takerWait);
            var giving = RobotCell.Combine(take, RobotCell.Move(RobotCell.Joints(giver, 0.5)), giverWait, release, RobotCell.Move(RobotCell.Joints(giver, 0.8)));
            var taking = RobotCell.Combine(takerWait, takeOver, RobotCell.Move(RobotCell.Joints(taker, 0.3)));

            RobotCell.Solve(new[] { giver, taker }, giving, taking);
            RENDALOR.Runtime.Session.Current.ControlGroup.Executor.StepTo(giving.SimulationGraph.Duration);

            Assert.Same(Flange(taker), RENDALOR.Runtime.Session.Current.ObjectGraph.InEdges(block).Single().Source);
        }
    }
}
