using System;

namespace RENDALOR.Procedures.Executors
{
    /// <summary>
    /// Describes an update raised during the execution of procedures.
    /// </summary>
    public class ExecutionUpdateEventArgs : EventArgs
    {
        /// <param name="context">The reason of the update.</param>
        /// <param name="visualize">Whether the update is silent, that is views need not show it.</param>
        public ExecutionUpdateEventArgs(ExecutionUpdateContext context, bool visualize)
        {
            Context = context;
            IsSilent = visualize;
        }

        /// <summary>
        /// The reason of the update.
        /// </summary>
        public ExecutionUpdateContext Context { get; }

        /// <summary>
        /// Whether the update is silent, that is views need not show it.
        /// </summary>
        public bool IsSilent { get; }
    }
}
