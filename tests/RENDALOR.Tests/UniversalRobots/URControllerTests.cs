using System;
using System.Net;
using System.Threading.Tasks;
using RENDALOR.Control;
using RENDALOR.Stubs.URController;
using RENDALOR.Tests.Core.Objects;
using RENDALOR.UniversalRobots.Control;
using RENDALOR.UniversalRobots.Control.Subsystems.Communication.RTDE;
using Xunit;

namespace RENDALOR.Tests.UniversalRobots
{
    /// <summary>
    /// Runs against the controller stand-in on 127.0.0.1 (the code's dashboard and RTDE ports).
    /// </summary>
    [Collection("Core session")]
    public class URControllerTests
    {
        private static async Task Until(Func<bool> condition)
        {
            for (var i = 0; i < 100 && !condition(); i++)
                await Task.Delay(50);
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
    }
}
