using System;
using System.IO;
using RENDALOR.Alerts;
using RENDALOR.Resources;
using Xunit;

namespace RENDALOR.Tests.Framework {
    public class AlertTests {
        private static string Logged(Action log) {
            var previous = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try { log(); } finally { Console.SetOut(previous); }
            return output.ToString();
        }

        [Fact]
        public void RaisedAlertIsLoggedWithItsLevel() {
            var alert = new ArgumentInvalidAlert(AlertTopics.Argument, AlertLevel.Error, "bad value", "the value is negative");
            Alert logged = null;

            var output = Logged(() => logged = alert.Log(new ConsoleLogger()));

            Assert.Same(alert, logged);
            Assert.Contains("[ERROR] Bad value The value is negative", output);
        }

        [Fact]
        public void LoggerSkipsAlertsBelowItsSeverity() {
            var logger = new ConsoleLogger { Severity = (int)AlertLevel.Error };
            var warning = new ArgumentInvalidAlert(AlertTopics.Argument, AlertLevel.Warning, "odd value", "check it");

            Assert.Equal("", Logged(() => Assert.False(logger.Log(warning))));
        }
    }
}
