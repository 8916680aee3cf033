using RENDALOR.Catalogs;
using Xunit;

namespace RENDALOR.Tests.Core.Graphs
{
    public class GraphTests
    {
        [Fact]
        public void ThreadSafeGraphWithVerticesIsEmptiedOnDispose()
        {
            // The tag graph is thread-safe and starts with the default tags.
            var graph = new TagGraph();
            Assert.NotEqual(0, graph.VertexCount);

            graph.Dispose();

            Assert.Equal(0, graph.VertexCount);
        }
    }
}
