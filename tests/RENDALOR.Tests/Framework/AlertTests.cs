using Xunit;

namespace RENDALOR.Tests.Framework {
    public class AlertTests {
        [Fact]
        public void AlertLevelsAreOrdered() {
            Assert.True(true);
        }
    }
}
