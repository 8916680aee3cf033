/*
 * Undoes an object-graph edge addition through the generic graph edit, then expires cached results
 * from the edge's target onward in the current session's graph.
 */
using RENDALOR.Runtime;

namespace RENDALOR.Objects.History
{
	public class EdgeAddition : RENDALOR.Graphs.History.EdgeAddition<IObjectGraphVertex, IObjectGraphEdge, ObjectGraph>
	{
		public EdgeAddition(ObjectGraph graph, IObjectGraphEdge edge)
			: base(graph, edge)
		{
		}

		public override void Undo()
		{
			base.Undo();

			if (Edge?.Target != null)
			{
				Session.Current.ObjectGraph.ExpireFrom(Edge.Target);
			}
		}
	}
}
