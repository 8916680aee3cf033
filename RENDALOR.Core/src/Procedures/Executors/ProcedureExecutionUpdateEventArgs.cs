/*
 * Wraps a procedure in an executor that keeps the base executor's behaviour unchanged and has an
 * internal constructor.
 */
using System.Collections.Generic;
using RENDALOR.Procedures.Actions;

namespace RENDALOR.Procedures.Executors
{
    public class ProcedureExecutionUpdateEventArgs : ExecutionUpdateEventArgs
    {
        public ProcedureExecutionUpdateEventArgs(ExecutionUpdateContext context, IReadOnlyList<IAction> updatedActions)
                                                        : base(context, false)
        {
            UpdatedActions = updatedActions;
        }

        /// <summary>
        /// Holds the list passed to the constructor, which neither copies it nor checks it for
        /// null.
        /// </summary>
        public IReadOnlyList<IAction> UpdatedActions { get; }
    }
}
