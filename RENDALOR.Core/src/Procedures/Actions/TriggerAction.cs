/*
 * An action that, once executed, subscribes an event built from its settings so that the event
 * runs the single action linked after it in the procedure graph. InitializePlanning builds the
 * event against this action, SetTarget rewires the outgoing edge, and Execute installs the
 * callback and subscribes.
 */
using RENDALOR.Events;
using RENDALOR.Procedures.Executors;

using System.Linq;
using RENDALOR.Procedures.Actions;
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace RENDALOR.Procedures.Actions
{
    [DataContract]
	public class TriggerAction : Action<TriggerActionSettings>
	{
		public override string TypeAlias { get; } = "Trigger";

        [JsonConstructor]
        public TriggerAction(TriggerActionSettings settings, string alias = null) : base(settings, alias) { }

		protected internal TriggerAction(TriggerAction clonee, bool keepIdentity = false) : base(clonee, keepIdentity) { }

		public TriggerAction(Procedure procedure, Action parent, TriggerActionSettings settings, string alias = null) : base(procedure, parent, settings, alias) { }

		public override string GetDescription()
		{
			return string.Format("When {0}, {1}", Settings.EventBuilder, Settings.TriggerTarget);
		}

		public override Action Clone()
		{
			return new TriggerAction(this);
		}

		public Action GetTarget(ActionGraph actionGraph)
		{
			// Only the first out-vertex counts as the target, and the result is null when nothing
			// is linked.
			return actionGraph.OutVertices(this).FirstOrDefault();
		}

		public void SetTarget(Action target, Procedure actionGraph)
		{
			// Every existing outgoing edge is dropped first, so the trigger keeps at most one
			// target.
			if(actionGraph.TryGetOutEdges(this, out var outEdges))
			{
				foreach (var edge in outEdges)
					actionGraph.RemoveEdge(edge);
			}
			actionGraph.AddEdge(new ProcedureEdge(this, target, 
				new RENDALOR.Identifier(Identity?.Alias + "->" + target.Identity?.Alias)));
			// This callback passes a null executor; Execute replaces it with one bound to the
			// running executor.
			Settings.TriggerTarget = (obj, args) => GetTarget(actionGraph).Execute(null);
		}

		public override void InitializePlanning(RENDALOR.Procedures.Solvers.ProcedureSolverBase solver)
		{
			Settings.EventBuilder.Build(this);
			PlanningStatus = RENDALOR.Motion.Planning.PlanningStep.Complete;
		}

		public override bool Execute(ProcedureExecutorBase executor)
		{
			Settings.TriggerTarget = (obj, args) => GetTarget(executor.Procedure).Execute(executor);
			Settings.EventBuilder.Subscribe();

			return true;
		}
	}
}
