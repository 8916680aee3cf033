using System.ComponentModel;
using RENDALOR.Extensibility;
using Xunit;

namespace RENDALOR.Tests.Framework {
    public class ExtensibleTests {
        private class Settings : Extensible {
            public Settings() : base("settings") { }
        }

        [Fact]
        public void ExtensionPropertiesAreSetAndRead() {
            var settings = new Settings();
            Assert.False(settings.IsExtended);

            settings.ExtensionProperties["RobotIndex"] = 2;

            Assert.True(settings.IsExtended);
            Assert.True(settings.ExtensionProperties.TryGetValue("robotIndex", out int index));
            Assert.Equal(2, index);
            // The property also shows through the type descriptor, as property grids read it.
            Assert.Equal(2, TypeDescriptor.GetProperties(settings)["RobotIndex"].GetValue(settings));
        }

        [Fact]
        public void InvalidPropertyNameIsRefused() {
            var settings = new Settings();
            Assert.Throws<RENDALOR.Alerts.ArgumentInvalidAlert>(() => settings.ExtensionProperties["2nd speed"] = 1);
        }
    }
}
