using System.Collections.Generic;
using RENDALOR.Objects.Mechanisms.Processes;
using RENDALOR.Objects.Mechanisms.Processes.Grasping;
using RENDALOR.Runtime;
using RENDALOR.Spatial;
using Xunit;

namespace RENDALOR.Tests.Core.Objects
{
    [Collection("Core session")]
    public class ToolTests
    {
        public ToolTests() => CoreSession.Start();

        private static List<Mesh> Body() => new List<Mesh> { Mesh.CreateCenterBox(MatrixFrame.Identity, 0.05, 0.05, 0.1) };

        [Fact]
        public void ToolEndsAtItsToolFrame()
        {
            Tool instance = null;

            Tool.Create(ref instance, "spindle", CoreSession.At(0, 0, 1), Body(), null, null, null, CoreSession.At(0, 0, 1.2), out var tool);

            Assert.True(Session.Current.ObjectGraph.ContainsVertex(tool.Base));
            Assert.True(tool.GetActiveEndPointLocation(false, true).Equals(CoreSession.At(0, 0, 1.2), 9));
        }

        [Fact]
        public void GripperEndsAtItsToolFrame()
        {
            Gripper instance = null;

            Gripper.Create(ref instance, "gripper", CoreSession.At(1, 0, 1), Body(), null, null, null, CoreSession.At(1, 0, 1.15), out var gripper);

            Assert.Equal("gripper", gripper.Identity.Alias);
            Assert.True(gripper.GetActiveEndPointLocation(false, true).Equals(CoreSession.At(1, 0, 1.15), 9));
        }
    }
}
