/*
 * Represents a procedure step that blocks until an electric signal condition holds. It also offers
 * a factory that wraps one such step in its own procedure. Execute decides by the executor's
 * position. When this step is neither the current action nor a direct successor of it, the step is
 * only marked as executing. Otherwise the signal settings are evaluated, and a false result
 * interrupts the executor. WaitSignal builds a new Procedure on each call, keeping the previous
 * instance's identity.
 */
using RENDALOR.Communications;
using RENDALOR.Graphs;
using RENDALOR.Procedures.Executors;
using RENDALOR.Reflection.Attributes;
using System;
using System.Linq;
using System.Runtime.Serialization;

namespace RENDALOR.Procedures.Actions
{
    [DataContract]
    public class WaitSignalAction : BlockingAction<WaitSignalSettings>, IWaitAction
    {
        public override string TypeAlias => "Wait";

        [Newtonsoft.Json.JsonConstructor]
        public WaitSignalAction(WaitSignalSettings settings, string alias = null)
            : base(settings, alias)
        {
        }

        private WaitSignalAction(WaitSignalAction clonee, bool keepIdentity = false)
            : base(clonee, keepIdentity)
        {
        }

        public WaitSignalAction(ElectricSignal signal, string expression, string alias = null)
            : this(new WaitSignalSettings(signal, expression), alias)
        {
        }

        public override string GetDescription()
        {
            return $"Wait for {Settings}";
        }

        public override Action Clone()
        {
            return new WaitSignalAction(this);
        }

        public override bool Execute(ProcedureExecutorBase executor)
        {
            // The step counts as reached when it is the current action or one of the current
            // action's out-vertices in the procedure graph.
            if (!executor.IsCurrent(this) && !System.Linq.Enumerable.Contains(executor.Procedure.OutVertices(executor.CurrentAction), this))
            {
                this.IsExecuting = true;
            }
            else
            {
                if (Settings.Evaluate())
                {
                    IsExecutionComplete = true;
                }
                else
                {
                    // A false evaluation leaves IsExecutionComplete unchanged and interrupts the
                    // executor at this step.
                    executor.Interrupt(this);
                }
            }
            
            return IsExecutionComplete;
        }

        const string WaitSignalSet = "4E7CC594-0399-4B71-B713-1C681AB1BDDD";
        public static void WaitSignal([Cached(true)][Hidden] ref Procedure instance, [Default("Wait Signal")] string alias, ElectricSignal signal, bool waitValue,
                                        out Procedure action)
        {
            WaitSignalSettings settings = default;
            if (string.IsNullOrEmpty(alias))
            {
                alias = $"Wait Signal({signal.Identity.Alias})";
            }

            // The previous instance may be null. When it exists, its Identity is passed on, and
            // the alias is applied to the new procedure's identity.
            instance = new Procedure((ActionSet)null, instance?.Identity) { Identity = { Alias = alias } };
            settings = new WaitSignalSettings(signal, waitValue);
            instance.AddDefaultRootLinkedVertex(new WaitSignalAction(settings, instance.Identity.Alias), false);
            instance.UpdateSimulationGraph(false, null);
            // The same new procedure is returned through both the ref and the out parameter.
            action = instance;
        }
    }
}
