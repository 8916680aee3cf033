/*
 * Runs several procedures together, driven by a Clock whose Triggered event calls OnTick. The
 * constructor subscribes to the clock, adds the procedures and then resets execution.
 */
using RENDALOR.Timing;

using System.Collections.Generic;
using System.Linq;

namespace RENDALOR.Procedures.Executors
{
    public class RuntimeMultiProcedureExecutor : MultiProcedureExecutorBase
    {
        public RuntimeMultiProcedureExecutor(Clock clock, params Procedure[] procedures) : this(clock, procedures.ToList())
        { }

        public RuntimeMultiProcedureExecutor(Clock clock, IList<Procedure> procedures)
        {
            Clock = clock;
            // Removing the handler first keeps OnTick from being attached twice.
            Clock.Triggered -= OnTick;
            Clock.Triggered += OnTick;

            foreach (var procedure in procedures)
                Procedures.Add(procedure);

            ResetExecution();
        }


        internal override Clock Clock { get; }


        protected override void Dispose(bool disposeProcedures, bool disposeManagedResources)
        {
            Clock.Triggered -= OnTick;
            // False is passed whatever the caller asked for, so the procedures are not disposed
            // here.
            base.Dispose(false, disposeManagedResources);
        }
    }
}
