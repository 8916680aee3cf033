using System.Drawing;
using RENDALOR.Tests.Core.Objects;
using RENDALOR.UI.Display;
using Xunit;

namespace RENDALOR.Tests.UI {
    [Collection("Core session")]
    public class DisplaySettingsTests {
        public DisplaySettingsTests() => CoreSession.Start();

        [Fact]
        public void NewAndClonedSettingsGiveTheirColours() {
            var settings = new DisplaySettings { WarningColor = Color.Gold };

            var copy = (DisplaySettings)settings.Clone();

            Assert.Equal(Color.Gray, settings.InformationColor);
            Assert.Equal(Color.Gold, copy.WarningColor);
            Assert.Equal(Color.Gray, copy.MediumColor);
        }
    }
}
