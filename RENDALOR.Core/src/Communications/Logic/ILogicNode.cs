using RENDALOR.Extensibility;
using RENDALOR.Graphs;
using RENDALOR.Procedures;
using System;
using System.ComponentModel;

namespace RENDALOR.Communications.Logic
{
    /// <summary>
    /// WHAT: Defines a node in the logic graph.
    /// </summary>
    public interface ILogicNode: IIdentifiable, INotifyPropertyChanged, IExtensible, IGraphItem, IGraphItem<ILogicNode>, ICloneable<ILogicNode>
    {
        /// <summary>
        /// WHAT: The state of the logic node.
        /// </summary>
        LogicStateTypes State { get; }
        /// <summary>
        /// WHAT: The procedure that gets invoked when the state of the logic node becomes (or is) active.
        /// </summary>
        Procedure ActiveAction { get; set; }

        /// <summary>
        /// WHAT: The procedure that gets invoked when the state of the logic node becomes (or is) inactive.
        /// </summary>
        Procedure InactiveAction { get; set; }

        /// <summary>
        /// WHAT: The procedure that gets invoked when logic node is visited.
        /// </summary>
        Procedure OnVisitAction { get; set; }

        /// <summary>
        /// WHAT: Executes this logic node in a program scope.
        /// </summary>
        void Execute(LogicGraph graph);

        /// <summary>
        /// WHAT: Processes the execution of the [on visit] procedure.
        /// </summary>
        void ExecuteOnVisit();

        /// <summary>
        /// WHAT: Processes the execution of the [active] or [inactive] procedure depending on the result of the visit.
        /// </summary>
        void ExecuteOnStateChange();

        /// <summary>
        /// WHAT: Sets the logic of this node.
        /// </summary>
        void SetState(LogicStateTypes newState);
    }
}
