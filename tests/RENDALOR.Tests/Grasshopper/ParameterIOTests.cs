using GH_IO.Serialization;
using RENDALOR.TelteRa.Grasshopper1.Compatibility.Units;
using RENDALOR.Tests.Core.Objects;
using RENDALOR.Units.Angle;
using Xunit;

namespace RENDALOR.Tests.Grasshopper
{
    // Parameters register with GrasshopperClient (a WPF UIClient) when made, so the value's wrapper is saved directly.
    [Collection("Core session")]
    public class ParameterIOTests
    {
        public ParameterIOTests() => CoreSession.Start();

        [Fact]
        public void ParameterValueIsWrittenAndReadBackThroughGhIo()
        {
            var chunk = new GH_Chunk("Item");
            Assert.True(new AngleWrapper { Value = new Angle((rad)1.25) }.Write(chunk));

            var read = new AngleWrapper();
            Assert.True(read.Read(chunk));

            Assert.Equal(1.25, read.Value.ToDouble(), 9);
        }
    }
}
