/*
 * Specializes the generic edge replacement for communication graphs of sockets and buses, adding
 * no behavior.
 */
using RENDALOR.Graphs.History;

namespace RENDALOR.Communications.History
{
	public class EdgeReplacement : EdgeReplacement<ISocket, Bus, CommunicationGraph>
	{
		public EdgeReplacement(CommunicationGraph graph, Bus originalEdge, Bus newEdge) : base(graph, originalEdge, newEdge)
		{
		}
	}
}
