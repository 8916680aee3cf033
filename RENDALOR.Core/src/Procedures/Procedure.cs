/*
 * Procedure is an action graph that can be merged from other procedures, solved into a
 * SimulationGraph and executed. Every constructor chains to the root constructor, which binds an
 * offline executor to the new procedure. Combine merges procedures, then either overrides the
 * root's simulation or builds a simulation graph that may reuse a prior instance's graph. Solving,
 * IsSolved, Duration and the target getters all read that SimulationGraph. Edge and vertex changes
 * record changed items and mark two lazily recomputed flags, and state changes are pushed to
 * StateChanged subscribers.
 */
using System;
using System.Threading;
using RENDALOR.Alerts;
using RENDALOR.Catalogs;
using RENDALOR.Linguistics.Export;
using RENDALOR.Motion.Planning;
using RENDALOR.Motion.Settings;
using RENDALOR.Objects;
using Unity.Builder;
using System.Collections.Concurrent;
using System.Collections.Generic;
using RENDALOR.Helpers;
using System.Linq;
using RENDALOR.Procedures.Actions;
using RENDALOR.Procedures.Executors;
using RENDALOR.Procedures.Solvers;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Units.Time;
using Action = RENDALOR.Procedures.Actions.Action;
using CachedAttribute = RENDALOR.Reflection.Attributes.CachedAttribute;
using RenderedAttribute = RENDALOR.Reflection.Attributes.RenderedAttribute;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace RENDALOR.Procedures
{
	/// <summary>
	/// Graph of actions which can be solved and executed.
	/// </summary>
	[DataContract]
	public class Procedure : 
		ActionGraph, 
		ICloneable<ICataloguable>, ICataloguable,
		INotifyStateChanged<IProcedureState>,
		INotifyStateChanged
	{
		#region Event Handling

		/// <summary>
		/// Backing delegate for StateChanged, updated lock-free by the accessors below.
		/// </summary>
		EventHandler stateChanged;

		/// <summary>
		/// Raised when the state of the procedure changes.
		/// </summary>
		public event EventHandler StateChanged
		{
			// Compare-and-swap loop: combine the handler into the delegate last read, then publish
			// it only if the field still holds that delegate; if another thread changed it
			// meanwhile, CompareExchange returns the newer delegate and the loop retries from it.
			add
			{
				var prevHandler = stateChanged;
				EventHandler expectedHandler;
				do
				{
					expectedHandler = prevHandler;
					var newHandler = (EventHandler) Delegate.Combine(expectedHandler, value);
					prevHandler = Interlocked.CompareExchange(ref stateChanged, newHandler, expectedHandler);
				} while (!ReferenceEquals(prevHandler, expectedHandler));
			}
			// Same retry loop as add; removing a handler that is not subscribed leaves the
			// delegate unchanged, so the swap succeeds at once.
			remove
			{
				var prevHandler = stateChanged;
				EventHandler expectedHandler;
				do
				{
					expectedHandler = prevHandler;
					var newHandler = (EventHandler) Delegate.Remove(expectedHandler, value);
					prevHandler = Interlocked.CompareExchange(ref stateChanged, newHandler, expectedHandler);
				} while (!ReferenceEquals(prevHandler, expectedHandler));
			}
		}

		public void NotifyStateChanged()
		{
			// A null state makes the overload below build a fresh snapshot with GetCurrentState.
			NotifyStateChanged(null);
		}

		public void NotifyStateChanged(IProcedureState state)
		{
			// The state snapshot is only built when no state is passed, and the event is raised on
			// the calling thread.
			stateChanged?.Invoke(this, new StateChangedEventArguments(state ?? GetCurrentState()));
		}

		public void ClearStateChangeSubscriptions()
		{
			// Drops every subscriber at once; Dispose also clears the delegate.
			stateChanged = null;
		}

		IState INotifyStateChanged.GetCurrentState()
		{
			return GetCurrentState();
		}

		/// <summary>
		/// Each call creates a new ProcedureState for this procedure, and derived types may return
		/// their own state.
		/// </summary>
		public virtual IProcedureState GetCurrentState()
		{
			return new ProcedureState(this);
		}

		#endregion
		
		#region Static

		#region Functions

		/// <summary>
		/// Lazily filled per source action by EdgeRequiresTemplate and cleared on Dispose.
		/// </summary>
		internal ConcurrentDictionary<Action,List<ProcedureEdge>> OrderedOutEdgesCache = new ConcurrentDictionary<Action, List<ProcedureEdge>>();

		/// <summary>
		/// Combines a list of procedures into a single one.
		/// </summary>
		[Function("46fe1c68-39ee-4c2b-a732-2faebfd1e2e6", "Combine Actions", "Combine")]
		[FunctionSuite("{69A88E66-9D47-4EC2-9B00-E62895E3F650}", "Combine Actions", "Combine", "Combines multiple actions into a single one.", -1, "Combine")]
		[FunctionCategory("a1d340cf-f935-4134-b483-54de01828f3a")]
		[FunctionSubcategory("329e8bdf-98c1-4080-8a23-75edad856691")]
		public static void Combine([Hidden][Cached] ref Procedure instance,
			[Default(null)]string alias, List<Procedure> combined, 
			[Default(true)]bool compact, 
			[Rendered]out Procedure action)
		{
			// Passes no simulation list, so the combined procedure always gets a simulation graph
			// built from its own actions.
			Combine(ref instance, alias, combined, null, compact, out action);
		}
		
		/// <summary>
		/// Combines a list of procedures into a single one.
		/// </summary>
		[Function("{ED9D8B39-CD0E-4E21-88A8-DD1299C1BB8D}", "Combine Actions", "Combine", "", 1)]
		[FunctionSuite("{69A88E66-9D47-4EC2-9B00-E62895E3F650}")]
		public static void Combine([Cached] [Hidden] ref Procedure instance,
			[Default(null)]string alias, 
			List<Procedure> combined,
			[Default(null)]List<Procedure> simulation,
			[Default(true)]bool compact, 
			[Rendered]out Procedure action)
		{
			// Flattens the inputs when compact is true, passes the cached instance's identity or
			// null, and sets the alias on the resulting Identity.
			action = new Procedure(combined, instance?.Identity, flatten: compact)
			{
				Identity =
				{
					Alias = alias
				}
			};
			
			// A non-empty simulation list replaces the root's simulation; otherwise a graph is
			// built, and because priorInstance is passed, UpdateSimulationGraph always creates a
			// new one, reusing the prior instance's graph when it has one.
			if(simulation is not null && simulation.Any())
				((ActionSet)action.Root).SimulationOverride = simulation;
			else
				action.UpdateSimulationGraph(priorInstance: instance);

			// The cached ref parameter now holds the new result, so the next call treats it as the
			// prior instance.
			instance = action;
		}

		[Function("{A0324354-9C91-49BC-9807-03C0B467DDDB}", "Get End Targets", "EndTargets")]
		[FunctionSet(TargetFromProcedureSet, "Extract Targets", "Targets", "Extract targets from the procedure motions.", -1)]
		[FunctionSuite("{BE495D1A-5DFD-4F7F-B456-FFE6E7842721}", "Procedure Properties", "Procedure", "Retrieves properties from an existing procedure.", 1, "ProcedureProperties")]
		[FunctionCategory("a1d340cf-f935-4134-b483-54de01828f3a")]
		[FunctionSubcategory("329e8bdf-98c1-4080-8a23-75edad856691")]
		public static void GetEndTargets(Procedure procedure, [Rendered]out Target first, 
			[Rendered]out Target last)
		{
			// Takes the first and last motion of the simulation graph; each output is null when
			// there is no motion.
			first = procedure.SimulationGraph.Motions.FirstOrDefault()?.Settings.Target;
			last = procedure.SimulationGraph.Motions.LastOrDefault()?.Settings.Target;
		}

		[Function("{25FEDA2D-CF79-40CA-BAEE-096D3BAE9B01}", "Get All Targets", "Targets", "", 1)]
		[FunctionSet(TargetFromProcedureSet)]
		public static void GetAllTargets(Procedure procedure, 
			[Rendered]out List<Target> target)
		{
			// One target per simulated motion, in the graph's motion order.
			target = procedure.SimulationGraph.Motions.Select(m => m.Settings.Target).ToList();
		}
		
		public static void GetProperties(Procedure procedure,
			out Action root,
			out List<Action> roots, out List<Action> vertices, out List<ProcedureEdge> edges,
			out SimulationGraph simulationGraph, out List<Action> changedItems)
		{
			// All outputs start as null, so a null procedure returns nulls for every output.
			root = null;
			roots = null;
			vertices = null;
			edges = null;
			simulationGraph = null;
			changedItems = null;

			if(procedure is null)
				return;

			root = procedure.Root;
			roots = procedure.Roots.ToList();
			vertices = procedure.Vertices.ToList();
			edges = procedure.Edges.ToList();
			simulationGraph = procedure.SimulationGraph;
			// Null when the procedure has no simulation graph.
			changedItems = simulationGraph?.ChangedItems;
		}
		#endregion
		#endregion
		#region Instance
		
		/// <summary>
		/// Parameterless constructor for clone operations.
		/// </summary>
		public Procedure() : this((Identifier) null)
		{
			
		}

		public Procedure(Identifier identity) : this((ActionSet) null, identity)
		{

		}

		public Procedure(string alias) : this(alias, null as Action[])
		{

		}

		public Procedure(string alias, params Action[] actions) : this(alias, actions as IEnumerable<Action>)
		{

		}

		/// <summary>
		/// A null alias gives a null identity rather than an identity with an empty alias.
		/// </summary>
		public Procedure(string alias, IEnumerable<Action> actions) : 
			this(alias == null ? null : new Identifier(alias))
		{
			if(actions is null)
			return;

			// Containment checks are off while the actions are linked under the default root and
			// are set back to true afterwards.
			IsContainmentCheckEnabled = false;

			foreach (var action in actions)
				AddDefaultRootLinkedVertex(action);
			
			IsContainmentCheckEnabled = true;
		}

		readonly ProcedureExecutorBase executor;

		/// <summary>
		/// Starts true while the dirty flag starts false, so until an added or removed edge marks
		/// it dirty, HasExplicitExecution reports true.
		/// </summary>
		private bool _hasExplicitExecution = true;

		public Procedure(ActionSet root, Identifier identity = null) : base(root, identity)
		{
			executor = new OfflineProcedureExecutor(this);
		}
			
		public Procedure(List<Procedure> graphs, Identifier identity, bool flatten = false) : 
			this((ActionSet) null, identity)
		{
			// Null graphs are skipped; without flattening, or when a graph's root is an ActionSet
			// with a render override, the whole graph is nested as a subgraph.
			foreach (var graph in graphs.Where(g=>g is not null))
			{
				if (!flatten || graph.Root is ActionSet { RenderContentOverride: not null })
				{
					AddSubGraph(graph);
					continue;
				}

				// When flattening, the graph's root is dropped; if it carries a simulation
				// override it is kept as a vertex linked to the default root so the override
				// survives.
				var subGraphRoot = graph.Root as ActionSet;

				if(subGraphRoot.HasSimulationOverride)
					AddDefaultRootLinkedVertex(subGraphRoot);
				
				foreach (var vertex in graph.Vertices.Where(v => v != subGraphRoot))
					AddVertex(vertex);

				foreach (var edge in graph.Edges.Where(e => e.Source != subGraphRoot))
					AddEdge(edge);

				if (!graph.TryGetOutEdges(subGraphRoot, out var outEdges))
					continue;

				// The current containment setting is saved and restored around the re-pointed root
				// edges.
				var isContainmentcheckEnabled = IsContainmentCheckEnabled;
				IsContainmentCheckEnabled = false;

				foreach (var outEdge in outEdges)
				{
					// Each edge that left the dropped root is recreated from this procedure's Root
					// with the same target and Ordinal -1.
					var newEdge = outEdge.CloneEdgeTo(Root, outEdge.Target);
					newEdge.Ordinal = -1;
					AddEdge(newEdge);
				}

				IsContainmentCheckEnabled = isContainmentcheckEnabled;
			}
		}

		public ProcedureExecutorBase Executor => executor;

		ProcedureSolverBase solver;

		public ProcedureSolverBase Solver
		{
			get => solver;
			private set
			{
				// Raises PropertyChanged only when the solver instance actually changes.
				if (Equals(solver, value)) return;
				solver = value;
				OnPropertyChanged();
			}
		}

		public override bool IsSolved => SimulationGraph?.IsSolved??false;

		SimulationGraph _solutionGraph;

		public SimulationGraph SimulationGraph
		{
			get => _solutionGraph;
			internal set
			{
				if (Equals(_solutionGraph, value)) return;
				_solutionGraph = value;
				// IsSolved and Duration are derived from the graph, so their change notifications
				// are raised too.
				OnPropertyChanged(nameof(IsSolved));
				OnPropertyChanged(nameof(Duration));
				OnPropertyChanged();
			}
		}

		bool _hasExplicitExecutionCacheChanged;

		public bool HasExplicitExecution
		{
			get 
			{ 
				if (_hasExplicitExecutionCacheChanged)
				{
					// Example: one repeating edge among unconditional ones makes this true; it is
					// recomputed only after an edge change marks the cache dirty.
					_hasExplicitExecution = Edges.Any(e => e.Repeat || e.EdgeType == ProcedureEdgeType.Conditional);
					_hasExplicitExecutionCacheChanged = false;
				}
				
				return _hasExplicitExecution;
			}
		}

		bool _dependsOnOtherProcedures;
		bool _dependsOnOtherProceduresCacheChanged;

		public bool DependsOnOtherProcedures
		{
			get
			{
				if (_dependsOnOtherProceduresCacheChanged)
				{
					// True when any motion vertex is synchronous; AddVertex marks this dirty when
					// a motion with a Sync value is added.
					_dependsOnOtherProcedures = Vertices.OfType<MotionAction>().Any(v => v.IsSynchronous);
					_dependsOnOtherProceduresCacheChanged = false;
				}

				return _dependsOnOtherProcedures;
			}
		}

		/// <summary>
		/// Zero seconds when no simulation graph exists.
		/// </summary>
		public s Duration => SimulationGraph?.Duration??(s) 0;

		public const string ProcedurePropertiesSuite = "{BE495D1A-5DFD-4F7F-B456-FFE6E7842721}";

		public const string TargetFromProcedureSet = "{577DEE2D-3E76-45CA-AB65-0CE8563BB7BB}";

		public override string ToString()
		{
			return this.ToStringFromAlias(withState: true);
		}

		#region Clone

		ICataloguable ICloneable<ICataloguable>.Clone()
		{
			return Clone();
		}

		#endregion

		#endregion

		#region Pipeline encoding

		
		public void SetRenderOverride(string expression)
		{
			// In the merging constructor, a graph whose root has this override is nested rather
			// than flattened.
			Root.RenderContentOverride = expression;
		}

		#endregion

		/// <summary>
		/// Gets the template style associated with an edge connecting the source to a target.
		/// </summary>
		/// <param name="edge"></param>
		/// <returns></returns>
		internal RENDALOR_FlowControlTemplateStyle EdgeRequiresTemplate(ProcedureEdge edge)
		{
			// With explicit execution no template applies; otherwise the result starts as
			// Conditional for a conditional edge and adds flags from its neighbours, using Ordinal
			// as the index into the source's ordered out edges.
			if (HasExplicitExecution) return RENDALOR_FlowControlTemplateStyle.None;

			var res = edge.EdgeType == ProcedureEdgeType.Conditional
				? RENDALOR_FlowControlTemplateStyle.Conditional
				: RENDALOR_FlowControlTemplateStyle.None;

			if (!OrderedOutEdgesCache.TryGetValue(edge.Source, out var edges))
				OrderedOutEdgesCache[edge.Source] = edges = OrderedOutEdges(edge.Source).ToList();

			// Example: out edges [A conditional, B unconditional] with ordinals 0 and 1 give A
			// Conditional plus LinkedAtEnd, and B only LinkedAtStart; a single out edge keeps just
			// the Conditional check.
			if (edges.Count <= 1) return res;

			var pseudoEdge = edge.Ordinal <= 0 ? null : edges[edge.Ordinal - 1];
			var postEdge = edge.Ordinal >= edges.Count - 1 ? null : edges[edge.Ordinal + 1];

			if (pseudoEdge is not null)
				res |= pseudoEdge.EdgeType == ProcedureEdgeType.Conditional
					? RENDALOR_FlowControlTemplateStyle.LinkedAtStart
					: RENDALOR_FlowControlTemplateStyle.None;

			if (postEdge is not null)
				res |= edge.EdgeType == ProcedureEdgeType.Conditional && postEdge.EdgeType == ProcedureEdgeType.Unconditional
					? RENDALOR_FlowControlTemplateStyle.LinkedAtEnd
					: RENDALOR_FlowControlTemplateStyle.None;

			return res;
		}

		public override bool AddVertex(Action vertex)
		{
			// Marks the dependency flag dirty so DependsOnOtherProcedures recomputes on its next
			// read.
			if (vertex is MotionAction {Sync: { }})
				_dependsOnOtherProceduresCacheChanged = true;

			return base.AddVertex(vertex);
		}

		public override bool AddEdge(ProcedureEdge edge)
		{
			var res = base.AddEdge(edge);
			// Both endpoints are recorded in ChangedItems whatever the base returns;
			// UpdateSimulationGraph clears them.
			ChangedItems.Add(edge.Source);
			ChangedItems.Add(edge.Target);
			// Only repeating or non-unconditional edges can change HasExplicitExecution, so only
			// they mark it dirty.
			if (edge.Repeat || edge.EdgeType != ProcedureEdgeType.Unconditional)
				_hasExplicitExecutionCacheChanged = true;
			return res;
		}

		public override bool RemoveEdge(ProcedureEdge edge)
		{
			// Endpoints are recorded before the base removes the edge.
			ChangedItems.Add(edge.Source);
			ChangedItems.Add(edge.Target);
			if (edge.Repeat || edge.EdgeType != ProcedureEdgeType.Unconditional)
				_hasExplicitExecutionCacheChanged = true;
			return base.RemoveEdge(edge);
		}

		public void ComputeActionSetChildCounts()
		{
			bool changed;
			var depths = CalculateVertexDepths();
			// Depths are processed from the deepest up, so nested sets are counted before the sets
			// that contain them; the loop stops at the first depth with no vertices.
			var curDepth = depths.Values.Max();

			do
			{
				changed = false;

				foreach (var kvp in depths.Where(kvp => kvp.Value == curDepth))
				{
					changed = true;
					if (!(kvp.Key is ActionSet actionSet)) continue;

					// ChildCount is the number of direct children plus their ChildCount, and
					// AtomicChildCount counts non-set children plus each child set's atomic count.
					var children = CollectionHelpers.ToHashSet(OutVertices(actionSet));
					actionSet.ChildCount = children.Count;
					actionSet.AtomicChildCount = 0;

					foreach (var a in children)
					{
						if (!(a is ActionSet childSet))
						{
							actionSet.AtomicChildCount++;
							continue;
						}

						actionSet.ChildCount      += childSet.ChildCount;
						actionSet.AtomicChildCount += childSet.AtomicChildCount;
						// Example: S with children a, b and set T holding atomic c gives T 1 and
						// 1, then S ChildCount 3+1=4 and AtomicChildCount 2+1=3.
						if (actionSet.AtomicChildCount <= 0)
							actionSet.AtomicChildCount++;
					}
				}

				curDepth--;
			} while (changed);
		}

		public void UpdateSimulationGraph(bool rebuild = false, Procedure priorInstance = null)
		{
			// Builds a new graph when none exists, a prior instance is given, or a rebuild is
			// asked for; the prior graph is passed only when not rebuilding and the prior instance
			// has one.
			if (SimulationGraph is null || priorInstance is not null || rebuild)
			{
				var prior = !rebuild && priorInstance?.SimulationGraph is not null ? priorInstance : null;
				SimulationGraph = new SimulationGraph(this, prior, true);
			}

			// Changed items are cleared whether or not a new graph was built.
			ChangedItems.Clear();
		}

		public void InitializeActions()
		{
			var actions = SimulationGraph?.Vertices;
			if (actions is null) return;

			// Only vertices implementing IInitializableAction are initialized; nothing happens
			// without a simulation graph.
			foreach (var action in actions.OfType<IInitializableAction>())
				action.Initialize();
		}

		public void ResetExecution()
		{
			var actions = SimulationGraph?.Vertices;
			if (actions is null) return;

			// Each simulated vertex is reset before subscribers are notified; without a graph the
			// method returns with no notification.
			foreach(var act in actions)
				act.ResetExecution();

			NotifyStateChanged();
		}

		public void ResetSolving()
		{
			SimulationGraph?.ResetSolving();
			// Notifies subscribers even when there is no simulation graph.
			NotifyStateChanged();
		}
		
		public void TerminateActions()
		{
			var actions = SimulationGraph?.Vertices;
			if (actions == null) return;

			foreach (var action in actions.OfType<IInitializableAction>())
				action.Terminate();
		}

		public void Solve(Motion.Planning.Settings.SolvingSettings settings)
		{
			if (!IsSolved)
			{
				// A solver is created only when the procedure is not solved yet. SimulationGraph
				// must be set after solving, because it is read below.
				Solver = settings.CreateSolver(procedures: this);
				Solver.Solve();
			}

			// Already solved procedures skip solving and only notify; an unsolved graph after
			// solving raises ArgumentInvalidAlert.
			NotifyStateChanged();

			if (!SimulationGraph.IsSolved)
				throw new ArgumentInvalidAlert("Procedure Solving Failed.", nameof(SimulationGraph));
		}

		protected override void Dispose(bool disposing)
		{
			// Managed resources are released only when disposing and IsBeingDisposed is set; the
			// base Dispose always runs.
			if (disposing && IsBeingDisposed)
			{
				stateChanged = null;
				OrderedOutEdgesCache.Clear();
				SimulationGraph?.Dispose();
			}

			base.Dispose(disposing);
		}
	}
}
