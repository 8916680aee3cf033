using RENDALOR.Spatial;
using Xunit;

namespace RENDALOR.Tests.Core.Spatial
{
    public class TriangleTests
    {
        [Fact]
        public void Triangle_with_a_vertex_moved_lies_in_its_new_plane()
        {
            var triangle = new Triangle(new Vector3D(0, 0, 0), new Vector3D(1, 0, 0), new Vector3D(0, 1, 0));
            Assert.NotNull(triangle.ContainsPoint(new Vector3D(0.2, 0.2, 0)));

            triangle[2] = new Vector3D(0, 0, 1);

            Assert.NotNull(triangle.ContainsPoint(new Vector3D(0.2, 0, 0.2)));
            Assert.Null(triangle.ContainsPoint(new Vector3D(0.2, 0.2, 0)));
            Assert.Equal(-1, triangle.Normal.Y, 9);
        }
    }
}
