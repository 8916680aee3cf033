/*
 * Represents a wait step that completes once a set time has elapsed since the current action
 * started. Duration comes from the time settings, or zero when they are absent. Execute compares
 * the elapsed executor time against Duration on each call.
 */
using RENDALOR.Procedures.Executors;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Units.Time;
using System;
using System.Linq;
using System.Runtime.Serialization;

namespace RENDALOR.Procedures.Actions
{
    [DataContract]
    public class WaitTimeAction : KnownDurationAction<WaitTimeSettings>, IWaitAction
    {
        public override string TypeAlias => "Wait";

        [Newtonsoft.Json.JsonConstructor]
        protected WaitTimeAction(WaitTimeSettings settings, string alias = null)
            : base(settings, alias)
        {
        }

        private WaitTimeAction(WaitTimeAction clonee, bool keepIdentity = false)
            :base(clonee, keepIdentity)
        {
        }

        public WaitTimeAction(Time time, string alias = null)
            : base(new WaitTimeSettings(time), alias)
        {
        }

        public override Units.Time.s Duration
        {
            get
            {
                return Settings?.Time?.Value ?? 0.0;
            }
        }

        public override Action Clone()
        {
            return new WaitTimeAction(this);
        }

        public override string GetDescription()
        {
            return $"Wait for {Settings}";
        }

        public override bool Execute(ProcedureExecutorBase executor)
        {
            if (!executor.IsCurrent(this) && !System.Linq.Enumerable.Contains(executor.Procedure.OutVertices(executor.CurrentAction), this))
            {
                // An unreached step interrupts the executor and returns its earlier completion
                // state without measuring time.
                executor.Interrupt(this);
                return IsExecutionComplete;
            }

            Units.Time.s actionDuration = executor.CurrentVisitTime - executor.CurrentActionStartTime;
            // For example, a start of 2 s and a visit at 5 s give 3 s elapsed. A 3 s wait then
            // completes and a 4 s wait does not.
            IsExecutionComplete = actionDuration.GreaterThanOrEqual(this.Duration);

            // Execution starts..
            this.IsExecuting = true;

            return IsExecutionComplete;
        }
    }
}
