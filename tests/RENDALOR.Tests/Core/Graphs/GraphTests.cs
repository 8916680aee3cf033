using RENDALOR.Catalogs;
using RENDALOR.Graphs;
using RENDALOR.Objects;
using RENDALOR.Tests.Core.Objects;
using System.Linq;
using Xunit;

namespace RENDALOR.Tests.Core.Graphs
{
    [Collection("Core session")]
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

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void ReplacedVertexTakesOverItsEdges(bool containmentCheck)
        {
            var graph = new GenericGraph { IsContainmentCheckEnabled = containmentCheck };
            GenericVertex first = new GenericVertex("first"), existing = new GenericVertex("old"), last = new GenericVertex("last");
            graph.AddEdge(new GenericEdge(first, existing));
            graph.AddEdge(new GenericEdge(existing, last));
            var replacement = new GenericVertex("new");

            Assert.True(graph.ReplaceVertex(existing, replacement));
            Assert.Equal(new[] { replacement }, graph.OutEdges(first).Select(edge => edge.Target));
            Assert.Equal(new[] { last }, graph.OutEdges(replacement).Select(edge => edge.Target));
            Assert.Equal(2, graph.EdgeCount);
        }

        [Fact]
        public void DepthFromCountsTheEdgesFromTheRoot()
        {
            GenericVertex root = new GenericVertex("root"), middle = new GenericVertex("middle"), leaf = new GenericVertex("leaf");
            var graph = new GenericGraph(root);
            graph.AddEdge(new GenericEdge(root, middle));
            graph.AddEdge(new GenericEdge(middle, leaf));

            Assert.Equal(new uint[] { 0, 1, 2 }, new[] { root, middle, leaf }.Select(graph.DepthFrom));
        }

        [Fact]
        public void LeastCommonAncestorIsTheNearestVertexAboveBoth()
        {
            GenericVertex root = new GenericVertex("root"), parent = new GenericVertex("parent"), middle = new GenericVertex("middle"),
                leaf = new GenericVertex("leaf"), sibling = new GenericVertex("sibling");
            var graph = new GenericGraph(root);
            graph.AddEdge(new GenericEdge(root, parent));
            graph.AddEdge(new GenericEdge(parent, middle));
            graph.AddEdge(new GenericEdge(middle, leaf));
            graph.AddEdge(new GenericEdge(parent, sibling));

            Assert.Same(parent, graph.LeastCommonAncestor(leaf, sibling, out var pathToLeaf, out var pathToSibling));
            Assert.Equal(new[] { middle }, pathToLeaf);
            Assert.Empty(pathToSibling);
            Assert.Same(parent, graph.LeastCommonAncestor(leaf, parent, out pathToLeaf, out _));
            Assert.Equal(new[] { middle }, pathToLeaf);
        }

        [Fact]
        public void ThreadSafeGraphLocatesOverNoRemovedEdge()
        {
            CoreSession.Start();
            Reference root = new Reference("root"), near = new Reference("near"), step = new Reference("step"), far = new Reference("far"), part = new Reference("part");
            var graph = new ObjectGraph(root);
            typeof(ObjectGraph).GetProperty(nameof(ObjectGraph.IsThreadSafe)).SetValue(graph, true);
            var direct = new Connection(root, part, CoreSession.At(5, 0, 0));
            graph.AddEdge(direct);
            graph.AddEdge(new Connection(root, near, CoreSession.At(1, 0, 0)));
            graph.AddEdge(new Connection(near, part));
            graph.AddEdge(new Connection(root, step, CoreSession.At(2, 0, 0)));
            graph.AddEdge(new Connection(step, far));
            graph.AddEdge(new Connection(far, part));
            Assert.True(graph.LocateInRoot(part).Equals(CoreSession.At(5, 0, 0), 9));

            graph.RemoveEdge(direct);

            Assert.True(graph.LocateInRoot(part).Equals(CoreSession.At(1, 0, 0), 9));
        }
    }
}
