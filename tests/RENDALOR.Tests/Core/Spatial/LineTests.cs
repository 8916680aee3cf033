using RENDALOR.Spatial;
using RENDALOR.Spatial.Curves;
using Xunit;

namespace RENDALOR.Tests.Core.Spatial
{
    public class LineTests
    {
        [Fact]
        public void LineThatKeepsItsOrientationIsValid()
        {
            Assert.True(new Line(new Vector3D(0, 0, 0), new Vector3D(1, 0, 0)).IsValid);
            Assert.False(new Line(new Vector3D(1, 0, 0), new Vector3D(1, 0, 0)).IsValid);
        }
    }
}
