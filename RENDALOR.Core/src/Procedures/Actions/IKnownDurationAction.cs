/*
 * Adds to blocking actions a fixed Duration in s, an ExecutionProgress value and a map from
 * trigger actions to double values.
 */
using RENDALOR;
using RENDALOR.Graphs;
using RENDALOR.Procedures;
using RENDALOR.Procedures.Actions;
using RENDALOR.Units;
using RENDALOR.Units.Time;
using System.Collections.Generic;
using Action = RENDALOR.Procedures.Actions.Action;

namespace RENDALOR.Procedures.Actions
{
    public interface IKnownDurationAction : IAction, IBlockingAction
    {
        s Duration { get; }
        ActionExecutionProgress ExecutionProgress { get; }
        /// <summary>
        /// Keyed by TriggerAction, so a Dictionary holds each trigger at most once.
        /// </summary>
        Dictionary<TriggerAction, double> Events { get; }
    }

}
