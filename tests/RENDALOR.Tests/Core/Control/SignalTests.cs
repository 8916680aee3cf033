using System.Collections.Generic;
using System.Linq;
using RENDALOR.Communications;
using RENDALOR.Procedures.Actions;
using RENDALOR.Runtime;
using RENDALOR.Tests.Core.Objects;
using RENDALOR.Units.Electrical;
using Xunit;

namespace RENDALOR.Tests.Core.Control
{
    [Collection("Core session")]
    public class SignalTests
    {
        public SignalTests() => CoreSession.Start();

        [Fact]
        public void SignalsStandInTheGraphWithTheirDirectionRangeAndDefault()
        {
            ElectricSignal dOut = null, dIn = null, aOut = null, aIn = null;
            ElectricSignal.CreateOutput(ref dOut, "lamp", new Voltage(0), new Voltage(24), true, out var lamp);
            ElectricSignal.DigitalInput(ref dIn, "button", new Voltage(0), new Voltage(24), out var button);
            ElectricSignal.AnalogOutput(ref aOut, "valve", new Voltage(0), new Voltage(10), new Voltage(5), out var valve);
            ElectricSignal.AnalogInput(ref aIn, "gauge", new Voltage(0), new Voltage(10), out var gauge);

            Assert.Equal(new[] { "Out", "In", "Out", "In" }, new[] { lamp, button, valve, gauge }.Select(s => s.Direction.ToString()));
            Assert.Equal(SignalQuantization.Digital, button.Quantization);
            Assert.Equal(SignalQuantization.Analog, gauge.Quantization);
            Assert.Equal(24, ((Voltage)lamp.Default).Value);
            Assert.Equal(10, gauge.State.Range.Max.Value);
            Assert.True(Session.Current.CommunicationGraph.ContainsVertex(valve));
            lamp.State = new Voltage(0);
            Session.Current.CommunicationGraph.Reset();
            Assert.Equal(24, ((Voltage)lamp.State).Value);
        }

        [Fact]
        public void SetSignalActionsPlanTheLevelAndApplyItOnExecution()
        {
            ElectricSignal dOut = null, aOut1 = null, aOut2 = null;
            ElectricSignal.CreateOutput(ref dOut, "lamp", new Voltage(0), new Voltage(24), false, out var lamp);
            ElectricSignal.AnalogOutput(ref aOut1, "valve1", new Voltage(0), new Voltage(10), new Voltage(0), out var valve1);
            ElectricSignal.AnalogOutput(ref aOut2, "valve2", new Voltage(0), new Voltage(10), new Voltage(0), out var valve2);

            RENDALOR.Procedures.Procedure on = null, open = null;
            SignalAction.SetDigitalState(ref on, null, lamp, SignalEffect.Set, true, out var switchOn);
            SignalAction.SetAnalogState(ref open, "open", new List<ElectricSignal> { valve1, valve2 }, SignalEffect.Set,
                new List<ElectricTension> { new Voltage(3), new Voltage(7) }, out var opening);

            var lampAction = switchOn.Vertices.OfType<SignalAction>().Single();
            Assert.Equal(0, ((Voltage)lamp.State).Value);
            lampAction.Execute(null);
            Assert.Equal(24, ((Voltage)lamp.State).Value);
            foreach (var action in opening.Vertices.OfType<SignalAction>())
                action.Execute(null);
            Assert.Equal(new double[] { 3, 7 }, new[] { valve1, valve2 }.Select(v => ((Voltage)v.State).Value));
        }
    }
}
