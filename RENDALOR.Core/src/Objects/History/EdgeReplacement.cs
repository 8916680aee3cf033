/*
 * Binds the generic edge replacement edit to the object graph's vertex, edge and graph types,
 * adding no behaviour of its own.
 */
namespace RENDALOR.Objects.History
{
	public class EdgeReplacement : RENDALOR.Graphs.History.EdgeReplacement<IObjectGraphVertex, IObjectGraphEdge, ObjectGraph>
	{
		public EdgeReplacement(ObjectGraph graph, IObjectGraphEdge originalEdge, IObjectGraphEdge newEdge)
			: base(graph, originalEdge, newEdge)
		{
		}
	}
}
