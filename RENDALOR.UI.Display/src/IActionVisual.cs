using System;
using RENDALOR.Helpers;
using RENDALOR.Procedures;
using RENDALOR.Procedures.Actions;
using RENDALOR.UI.Primitives;
using Action = RENDALOR.Procedures.Actions.Action;
using IAction = RENDALOR.Procedures.Actions.IAction;

namespace RENDALOR.UI.Display {
    /// <summary>
    /// Visual for a single action within a procedure.
    /// </summary>
    public interface IActionVisual :  IVisual {
        /// <summary>
        /// Action represented by this visual.
        /// </summary>
        // ReSharper disable once ExplicitlyPublicInterfaceMemberModifier
        IAction Action { get; }

        /// <summary>
        /// Simulation state graph for the action.
        /// </summary>
        // ReSharper disable once ExplicitlyPublicInterfaceMemberModifier
        SimulationGraph SimulationGraph { get; }

        /// <summary>
        /// Sets the simulation graph structure used to represent the procedure
        /// to which the action that is represented by this visual belongs
        /// </summary>
        void SetProcedure(Procedure procedure);
    }
}
