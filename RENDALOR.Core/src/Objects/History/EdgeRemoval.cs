/*
 * Undoes an object-graph edge removal through the generic graph edit, expires the edge's own cache
 * if it has one, then expires results from its target onward in the session graph.
 */
using RENDALOR.Runtime;

namespace RENDALOR.Objects.History
{
	public class EdgeRemoval : RENDALOR.Graphs.History.EdgeRemoval<IObjectGraphVertex, IObjectGraphEdge, ObjectGraph>
	{
		public EdgeRemoval(ObjectGraph graph, IObjectGraphEdge edge)
			: base(graph, edge)
		{
		}

		public override void Undo()
		{
			base.Undo();

			if (Edge is ICached cached)
			{
				cached.ExpireCache();
			}

			if (Edge?.Target != null)
			{
				Session.Current.ObjectGraph.ExpireFrom(Edge.Target);
			}
		}
	}
}
