using System.Collections.Generic;
using System.Linq;
using RENDALOR.Communications;
using RENDALOR.Control;
using RENDALOR.Procedures;
using RENDALOR.Procedures.Actions;
using RENDALOR.Runtime;
using RENDALOR.Tests.Core.Objects;
using RENDALOR.Units.Electrical;
using RENDALOR.Units.Time;
using Xunit;

namespace RENDALOR.Tests.Core.Control
{
    [Collection("Core session")]
    public class ControllerTests
    {
        public ControllerTests() => CoreSession.Start();

        [Fact]
        public void ControllerTakesItsMechanismProcedureAndSignals()
        {
            var robot = DHRobot.Place("ctrl robot", CoreSession.At(0, 0, 0));
            var procedure = new Procedure("pause", new WaitTimeAction(new s(1)));
            ElectricSignal lamp = null;
            ElectricSignal.CreateOutput(ref lamp, "ctrl lamp", new Voltage(0), new Voltage(24), false, out lamp);
            Controller instance = null;

            Controller.Create(ref instance, "cell", new List<IControllableObject> { robot }, new List<Procedure> { procedure },
                new List<ElectricSignal> { lamp }, out var controller);

            Assert.Same(controller, robot.Controller);
            Assert.Contains(robot, controller.Controlled);
            Assert.Contains(procedure, ((RobotController)controller).ProcedureManager.Procedures);
            Assert.True(Session.Current.ObjectGraph.ContainsVertex(controller));
            Assert.NotEmpty(Session.Current.CommunicationGraph.GetAllBuses(controller, new[] { lamp }, Direction.Out));
        }
    }
}
