using RENDALOR.History;
using System.Collections.Generic;

namespace RENDALOR.Graphs
{
    /// <summary>
    /// WHAT: Defines a simulatable graph.
    /// </summary>
    public interface ISimulatableGraph
    {
        /// <summary>
        /// WHAT: Resets existing changes to the graph.
        /// </summary>
        void ResetAllSimulatedContent();
        
        /// <summary>
        /// Holds the edits made during simulation, latest on top, so that a reset can undo them in
        /// reverse order.
        /// </summary>
        Stack<Edit> SimulationUndoStack { get; }
    }

    /// <summary>
    /// WHAT: Defines a simulatable graph.
    /// </summary>
    public interface ISimulatableGraph<TVertex, TEdge>: ISimulatableGraph
    {
        /// <summary>
        /// WHAT: Registers the replacement edge for happening during simulation (for undo).
        /// </summary>
        void RegisterSimulatedEdgeReplacement(TEdge existingEdge, TEdge newEdge, bool registerInSession = false);
    }
}
