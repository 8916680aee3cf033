/*
 * A logic graph node that, when executed, switches itself High, runs its on-visit procedure, then
 * calls Execute on each of its out-edges in the given graph. Each procedure is solved and then run
 * to completion on the calling thread, with a fresh clock for every run. ActiveAction and
 * InactiveAction run only through ExecuteOnStateChange; SetState changes the state without
 * starting any procedure.
 */
using RENDALOR.Extensibility;
using RENDALOR.Graphs;
using RENDALOR.Motion.Planning.Settings;
using RENDALOR.Procedures;
using RENDALOR.Procedures.Executors;
using RENDALOR.Timing;

namespace RENDALOR.Communications.Logic
{
	public class LogicNode : Extensible, ILogicNode
	{
		public LogicNode(Identifier identifier) : base(identifier)
		{
		}

		public LogicNode(string name) : this(new Identifier(name))
		{
		}

		private LogicStateTypes state;
		 
		public LogicStateTypes State
		{
			get { return state; }
			private set
			{
				// Equal values return early so PropertyChanged does not fire for redundant sets.
				if (state == value) return;
				state = value;
				OnPropertyChanged(nameof(State));
			}
		}

		private Procedure activeAction;
		 
		public Procedure ActiveAction
		{
			get { return activeAction; }
			set
			{
				if (Equals(activeAction, value)) return;
				activeAction = value;
				OnPropertyChanged(nameof(ActiveAction));
			}
		}

		private Procedure inactiveAction;
		 
		public Procedure InactiveAction
		{
			get { return inactiveAction; }
			set
			{
				if (Equals(inactiveAction, value)) return;
				inactiveAction = value;
				OnPropertyChanged(nameof(InactiveAction));
			}
		}

		private Procedure onVisitAction;
		 
		public Procedure OnVisitAction
		{
			get { return onVisitAction; }
			set
			{
				if (Equals(onVisitAction, value)) return;
				onVisitAction = value;
				OnPropertyChanged(nameof(OnVisitAction));
			}
		}

		public ILogicNode Clone()
		{
			// Only the alias carries over; the state and all three procedures start empty on the
			// clone.
			return new LogicNode(Identity.Alias);
		}

		public void Execute(LogicGraph graph)
		{
			if (State != LogicStateTypes.High)
			{
				SetState(LogicStateTypes.High);
			}

			if (OnVisitAction != null)
			{
				ExecuteOnVisit();
			}

			// A node with no out-edges stops after its own visit.
			if (!graph.TryGetOutEdges(this, out var edges)) return;

			foreach (var edge in edges)
			{
				edge.Execute(graph);
			}
		}

		public void ExecuteOnVisit()
		{
			ExecuteProcedure(OnVisitAction);
		}

		public void ExecuteOnStateChange()
		{
			// High selects ActiveAction and any other state selects InactiveAction; if the
			// selected procedure is null, nothing runs.
			ExecuteProcedure(State == LogicStateTypes.High ? ActiveAction : InactiveAction);
		}

		private void ExecuteProcedure(Procedure procedure)
		{
			if (procedure == null) return;

			// The procedure is solved before its executor is started.
			var solver = new SolvingSettings().CreateSolver(null, procedure);
			solver.Solve();

			using (var clock = new Clock())
			using (var executor = new RuntimeMultiProcedureExecutor(clock, procedure))
			{
				executor.StartExecution();
				// Blocks until the executor signals completion, so the caller waits for the whole
				// procedure before the clock and executor are disposed.
				executor.Completed.Wait();
			}
		}

		public void SetState(LogicStateTypes newState)
		{
			State = newState;
		}
	}
}
