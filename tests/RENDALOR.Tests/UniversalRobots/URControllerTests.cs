using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using RENDALOR.Motion;
using RENDALOR.Motion.Settings;
using RENDALOR.Objects;
using RENDALOR.Procedures;
using RENDALOR.Procedures.Actions;
using RENDALOR.Runtime;
using RENDALOR.Tests.Core.Procedures;
using RENDALOR.Simulation;
using RENDALOR.Control;
using RENDALOR.Communications;
using RENDALOR.Communications.Protocols;
using RENDALOR.Units.Electrical;
using RENDALOR.Control.Subsystems.Procedures;
using RENDALOR.Stubs.URController;
using RENDALOR.Tests.Core.Objects;
using RENDALOR.UniversalRobots.Control;
using RENDALOR.UniversalRobots.Control.Subsystems.Communication.RTDE;
using RENDALOR.UniversalRobots.Control.Subsystems.Dashboard;
using Xunit;

namespace RENDALOR.Tests.UniversalRobots
{
    /// <summary>
    /// Runs against the controller stand-in on 127.0.0.1 (the code's dashboard and RTDE ports) and,
    /// for the upload, the SSH server that the test run starts on 127.0.0.1 with this account.
    /// </summary>
    [Collection("Core session")]
    public class URControllerTests
    {
        private const string SshUser = "urcontroller", SshPassword = "urcontroller";

        private static async Task Until(Func<bool> condition)
        {
            for (var i = 0; i < 100 && !condition(); i++)
                await Task.Delay(50);
        }

        [Fact]
        public async Task UploadLandsScriptAndProjectThenDashboardLoadsAndPlays()
        {
            using var controller = new URControllerStandIn(IPAddress.Loopback);
            var local = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "ur-export-" + Guid.NewGuid().ToString("N"))).FullName;
            var remote = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "ur-programs-" + Guid.NewGuid().ToString("N"))).FullName;
            Process.Start("chmod", $"777 {remote}")!.WaitForExit();
            const string script = "def pick():\n  movej([0, -1.57, 1.57, 0, 0, 0], a=1.4, v=1.05)\nend\n";
            File.WriteAllText(Path.Combine(local, "pick.script"), script);

            var dashboard = new DashboardManager3_3_0();
            Assert.True(dashboard.TrySetNetworkIdentity("127.0.0.1"));
            dashboard.TrySetCredentials(new NetworkCredential(SshUser, SshPassword));
            var exported = new ProcedureExportResult(local, true);
            exported.Paths.Add(Path.Combine(local, "pick.script"));

            Assert.True(await dashboard.TryLoadProcedureAsync(exported, new ProcedureLoadingSettings(remote), autoRun: true));

            Assert.Equal(script, File.ReadAllText(Path.Combine(remote, "pick.script")));
            using (var project = new GZipStream(File.OpenRead(Path.Combine(remote, "pick.urp")), CompressionMode.Decompress))
                Assert.Contains($"<file resolves-to=\"file\">{Path.Combine(remote, "pick.script")}</file>", new StreamReader(project).ReadToEnd());
            await Until(() => controller.Commands.Count >= 3);
            Assert.Equal(new[] { "stop", "load " + Path.Combine(remote, "pick.urp"), "play" }, controller.Commands);
            Assert.Equal("PLAYING", controller.ProgramState);
        }

        [Fact]
        public void UploadFromAFolderThroughTheControllerLandsItsScript()
        {
            CoreSession.Start();
            using var standIn = new URControllerStandIn(IPAddress.Loopback);
            var local = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "ur-folder-" + Guid.NewGuid().ToString("N"))).FullName;
            var remote = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "ur-programs-" + Guid.NewGuid().ToString("N"))).FullName;
            Process.Start("chmod", $"777 {remote}")!.WaitForExit();
            File.WriteAllText(Path.Combine(local, "place.script"), "def place():\nend\n");
            var dashboard = new DashboardManager3_3_0();
            dashboard.TrySetNetworkIdentity("127.0.0.1");
            dashboard.TrySetCredentials(new NetworkCredential(SshUser, SshPassword));
            Procedure move = null;
            MotionAction.Create(ref move, "place", new List<Target> { RobotCell.At(-0.4, -0.1, 0.3) }, null, null, out move);
            Controller controller = new CB3();
            Controller.Create(ref controller, "cb3", new List<IControllableObject> { RobotCell.Robot("ur robot") }, new List<Procedure> { move }, null, out controller);
            var group = Session.Current.ControlGroup;
            foreach (var other in group.Controllers.ToList())
                group.Remove(other);
            group.Add(controller);
            group.Solver.StartSolution();
            controller.SubsystemManager.Add(dashboard, true, typeof(ILoadingCapableSubsystem));

            Controller.Upload(controller, new Solution(group), local, remote, false, false, true, CancellationToken.None, null);

            Assert.True(File.Exists(Path.Combine(remote, "place.script")));
        }

        [Fact]
        public async Task RtdeStreamsJointPositionsAndToolPose()
        {
            // The received tool pose is referenced to the running session's world.
            CoreSession.Start();
            using var controller = new URControllerStandIn(IPAddress.Loopback)
            {
                JointPositions = new[] { 0.1, -1.2, 1.3, -0.4, 1.5, 0.6 },
                TcpPose = new[] { 0.4, 0.1, 0.3, 0, 0, Math.PI / 2 },
            };
            var rtde = new RTDEManager { Controller = new CB3() };
            Assert.True(rtde.TrySetNetworkIdentity("127.0.0.1"));
            try
            {
                await rtde.Start();
                await Until(() => rtde.State != null);

                ControllerState.GetMechanismState(await rtde.GetStateAsync(), 0, out var joints, out var tool);
                Assert.Equal(controller.JointPositions, joints);
                Assert.Equal(0.4, tool.Position.X, 9);
                Assert.Equal(0.3, tool.Position.Z, 9);
                // A quarter turn about Z takes the tool's X axis onto the world Y axis.
                Assert.Equal(1, tool.Rotation.X.Y, 9);
            }
            finally
            {
                rtde.Stop(true);
            }
        }

        [Fact]
        public async Task RtdeSwitchesADigitalOutput()
        {
            CoreSession.Start();
            using var controller = new URControllerStandIn(IPAddress.Loopback);
            ElectricSignal created = null;
            ElectricSignal.CreateOutput(ref created, "ur output", new Voltage(0), new Voltage(24), false, out var output);
            // An unnamed signal takes its mapping from the bus into it, named after the controller's
            // output that drives it.
            var lamp = new ElectricSignal(new Identifier(), SignalQuantization.Digital, Direction.Out, new Voltage(0), new Voltage(24));
            Session.Current.CommunicationGraph.Connect(output, lamp, Direction.In, Electrical.Instance, out _, new Identifier("digital_out[2]"));
            var rtde = new RTDEManager { Controller = new CB3() };
            Assert.True(rtde.TrySetNetworkIdentity("127.0.0.1"));
            try
            {
                await rtde.Start();
                Assert.True(await rtde.TrySetSignalValueAsync(lamp, true));
                await Until(() => controller.DigitalOutputBits != 0);
                Assert.Equal(4ul, controller.DigitalOutputBits);
            }
            finally
            {
                rtde.Stop(true);
            }
        }

        [Fact]
        public void RtdeSignalMonitoringCanBeToggledBeforeConnecting()
        {
            var rtde = new RTDEManager();

            rtde.MonitorSignals = true;
            rtde.MonitorSignals = false;

            Assert.False(rtde.IsRunning);
        }

        [Fact]
        public async Task RtdeConnectsOnceTheControllerAnswersAfterAFailedStart()
        {
            CoreSession.Start();
            var rtde = new RTDEManager { Controller = new CB3() };
            Assert.True(rtde.TrySetNetworkIdentity("127.0.0.1"));
            await Assert.ThrowsAnyAsync<Exception>(() => rtde.Start());
            using var controller = new URControllerStandIn(IPAddress.Loopback) { JointPositions = new[] { 0.1, 0.2, 0.3, 0.4, 0.5, 0.6 } };
            try
            {
                await rtde.Start();
                await Until(() => rtde.State != null);

                ControllerState.GetMechanismState(await rtde.GetStateAsync(), 0, out var joints, out _);
                Assert.Equal(controller.JointPositions, joints);
            }
            finally
            {
                rtde.Stop(true);
            }
        }
    }
}
