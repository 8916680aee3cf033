using RENDALOR.Motion.Planning;
using RENDALOR.Motion.Settings;
using RENDALOR.Procedures.Actions;
using RENDALOR.Procedures.Solvers;
using RENDALOR.Units.Time;
using System;
using System.Collections.Generic;
using System.Linq;
using Action = RENDALOR.Procedures.Actions.Action;

namespace RENDALOR.Procedures
{
    /// <summary>
    /// The <see cref="SimulationGraph"/> is an <see cref="ActionGraph"/> that is used for simulation, planning and compiling. It is based on an original <see cref="Procedure"/> object.
    /// While the procedure represents user intent, the <see cref="SimulationGraph"/> represents an execution of the procedure based on the user intent with simulation and planning
    /// data. It is a directed acyclic graph representing the workhorse of RENDALOR, that is created by using a <see cref="Procedure"/> instance as a <em>blueprint</em> and exploding sub-ActionSets to expose
    /// the atomic actions for dispersion, divergence and asynchronous planning. The <see cref="SimulationGraph"/> includes a number of datastructures designed to work with planning and compiling
    /// processes.
    /// <br/><br/>
    /// Note that the <see cref="SimulationGraph"/> does not have the capabilities to take feedback loops in its flow, or create or break links with the Procedure; it is always created using the
    /// <see cref="Procedure"/> as input, never the other way around.<br/>
    /// A new simulation graph is built every frame (it is a lightweight object) to allow RENDALOR to evaluate the <see cref="Procedure"/> as blueprint every frame.
    /// </summary>
    public class SimulationGraph : ActionGraph
	{
		private List<Sequence> _sequences;

		/// <summary>
		/// Explodes the contents of the given <see cref="SimulationGraph"/> into its directly-referenced constituents.
		/// </summary>
		/// <param name="simulationGraph">The <see cref="SimulationGraph"/> to disassemble.</param>
		/// <param name="isSolved">Whether or not the simulation graph has been solved.</param>
		/// <param name="vertices">The simulation graph's nodes.</param>
		/// <param name="edges">The simulation graph's edges.</param>
		/// <param name="structure">The structure of the <see cref="SimulationGraph"/>.</param>
		/// <param name="changedItems">A list of <see cref="Action"/>s that have been changed since the last solve cycle.</param>
		public static void ExplodeSimulationGraph(SimulationGraph simulationGraph, out bool isSolved, out List<Action> vertices, out List<ProcedureEdge> edges, out Dictionary<ActionSet, List<Action>> structure, out List<Action> changedItems)
		{
			isSolved = false;
			vertices = null;
			edges = null;
			structure = null;
			changedItems = null;
			if (simulationGraph != null)
			{
				isSolved = simulationGraph.IsSolved;
				vertices = simulationGraph.Vertices.ToList();
				edges = simulationGraph.Edges.ToList();
				structure = simulationGraph.Structure;
				changedItems = simulationGraph.ChangedItems;
			}
		}

		/// <summary>
		/// Returns the <see cref="Procedure"/> instance this simulation graph is based on.
		/// </summary>
		internal Procedure Procedure { get; }

		/// <summary>
		/// Returns a dictionary that associates each action within the <see cref="Procedure"/> graph with one or more actions contained within this simulation graph.<br/>
		/// The lists contained are <em>breadth-first</em>, i.e. the first element associated to a key is the running instance of the corresponding procedural algorithm.
		/// </summary>
		public Dictionary<Action, List<Action>> ActionMap { get; }

		/// <summary>
		/// Returns a list containing all <see cref="MotionAction"/>s in this simulation graph, in ascending order.
		/// </summary>
		public List<MotionAction> Motions { get; }

		/// <summary>
		/// Returns a dictionary that allows referencing <see cref="MotionAction"/>s based on the identity of their corresponding protocol.
		/// </summary>
		public Dictionary<Identifier, MotionAction> MotionRegister { get; }

		/// <summary>
		/// Returns a dictionary that enumerates the flat structure of this <see cref="SimulationGraph"/>, with its root being the single key, and each ActionSet being a key to indicate its expanded structure.
		/// </summary>
		public Dictionary<ActionSet, List<Action>> Structure { get; }

		/// <summary>
		/// Gets the list of <see cref="Sequence"/>s of this <see cref="SimulationGraph"/> that can be executed in sequence.
		/// </summary>
		public List<Sequence> Sequences
        {
            get => _sequences;
            private set
            {
				// Assigning the same list instance raises no notifications. This is why
				// UpdateSequences mutates an existing list in place, and in that case IsSolved,
				// Duration and Sequences are not re-notified.
				if (!object.Equals(_sequences, value))
				{
					_sequences = value;
                    // IsSolved and Duration both derive from Sequences, so they are notified
                    // together with it.
                    OnPropertyChanged(nameof(IsSolved));
                    OnPropertyChanged(nameof(Duration));
                    OnPropertyChanged(nameof(Sequences));
                }
			}
		}

		/// <summary>
		/// Represents the <see cref="ProcedureVisitor"/> used by this <see cref="SimulationGraph"/>.
		/// </summary>
		public ProcedureVisitor Visitor => Procedure.Executor;

		/// <summary>
		/// Represents the current state of solving for the <see cref="SimulationGraph"/>.
		/// </summary>
		public SimulationGraphSolvingState SolvingState { get; }
		
		/// <summary>
		/// Returns a boolean indicating whether this simulation graph is solved.<br/>
		/// A solved graph has valid sequences, and all nodes are in a <see cref="PlanningStep.Complete"/> state.
		/// </summary>
		public override bool IsSolved
		{
			get
			{
				// A graph with pending changed items, no sequences, or a dispose in progress is
				// never solved. Exceptions thrown while checking the vertices also count as not
				// solved.
				if (IsBeingDisposed || (!(ChangedItems is null) && ChangedItems.Count > 0) || Sequences is null) return false;

				try
				{
					return Vertices.All(action => action.IsSolved);
				}
				catch (Exception)
				{
					return false;
				}
			}
		}

		/// <summary>
		/// Gets the <see cref="Time.s"/> duration of the <see cref="SimulationGraph"/> according to its active <see cref="Sequences"/>, which is the start time of the final <see cref="Action"/> in the graph, plus its total duration.<br/>
		/// This allows any parent <see cref="SimulationGraph"/> to fast forward its planning process if it contains this graph.
		/// </summary>
		public s Duration
		{
			get
			{
				// The duration is the start time of the last action in the last sequence, plus
				// that action's duration when it is an IKnownDurationAction. With no sequences the
				// result is 0.
				var lastAction = Sequences?.LastOrDefault()?.Actions?.LastOrDefault();
				return (lastAction?.StartTime ?? 0) + ((lastAction as IKnownDurationAction)?.Duration ?? 0);
			}
		}

		internal SimulationGraph(Procedure procedure, Procedure priorInstance, bool fill = true)
		{
			ActionMap = new Dictionary<Action, List<Action>>();
			SolvingState = new SimulationGraphSolvingState();

			// Any Clear on the base graph throws through OnCleared, because Motions,
			// MotionRegister and Structure would fall out of step with the vertices.
			base.Cleared += OnCleared;
			Procedure = procedure;
			Procedure.SimulationGraph = this;

			Motions = new List<MotionAction>(procedure.EdgeCount);
			MotionRegister = new Dictionary<Identifier, MotionAction>(procedure.EdgeCount);
			Structure = new Dictionary<ActionSet, List<Action>>(procedure.Vertices.OfType<ActionSet>().Count());

			PlanningStep rootExpiry;
			// Without a prior graph the root is cloned and counts as unplanned. Otherwise the
			// prior root object is reused and counts as complete, unless a step below lowers the
			// planning request.
			if (priorInstance?.SimulationGraph is null)
			{
				Root = Procedure.Root.Clone();
				rootExpiry = PlanningStep.Unplanned;
			}
			else
			{
				Root = priorInstance.SimulationGraph.Root;
				rootExpiry = PlanningStep.Complete;
			}

			Map(Procedure.Root, Root);

			// With fill set to false, only the root is cloned and mapped, and Structure stays
			// empty.
			if (!fill)
			{
				return;
			}

			// Reuse of a prior build is only supported for procedures with explicit execution.
			if (priorInstance != null && !priorInstance.HasExplicitExecution)
			{
				throw new NotImplementedException("Simulation graph pre-filling does not currently support conditionals and loops.");
			}

			Action precedingAction = Root;
			ActionSet parentVertex;
			PlanningStep precedingActionPlanningRequest = PlanningStep.Complete;
			Dictionary<Action, List<Action>> cloneMap;

			cloneMap = new Dictionary<Action, List<Action>>(procedure.VertexCount);

			parentVertex = (ActionSet)Procedure.Root;
			Structure[parentVertex] = new List<Action>();

			AddChildren(this.Procedure.Root, this.Procedure, ref precedingAction, ref parentVertex, ref precedingActionPlanningRequest, ref cloneMap, 1, priorInstance);

			// If any step lowered the planning request below Complete, the root's planning is
			// expired to rootExpiry.
			if (precedingActionPlanningRequest < PlanningStep.Complete)
			{
				Root.ExpirePlanning(rootExpiry);
			}

            // ChangedItems is cleared only after the whole graph is built, so the changes this
            // build relied on count as consumed.
            Procedure.ChangedItems.Clear();
		}

		private void AddChildren(Action from, Procedure procedure, ref Action precedingAction, ref ActionSet parentSet, ref PlanningStep precedingActionPlanningRequest, ref Dictionary<Action, List<Action>> cloneMap, uint useCount = 1, Procedure priorProcedure = null)
		{
			SyncSettings sync = (from as ISynchronizableAction)?.Sync;
			
			var outEdges = procedure.OrderedOutEdges(from).ToList();
			foreach (ProcedureEdge edge in outEdges)
			{
				bool includeOverride = false;
				ActionSet childVertex = null;
				Action useableAction = null;
				PlanningStep state = edge.Target.PlanningStatus;
				PlanningStep requestPlanning = PlanningStep.PrimitiveGeometry;
				ActionSet terminateWith = null;

				// targetUseCount multiplies the use counts along the path by the number of in-edges of
				// the target. For example, a set reached once that contains an action with two
				// in-edges gives 1 * 2 = 2, which blocks direct reuse.
				uint inEdgeCount = procedure.TryGetInEdges(edge.Target, out var inEdgesList) ? (uint)inEdgesList.Count() : 1;
				uint targetUseCount = useCount * inEdgeCount;

				if (edge.Target is ActionSet targetSet)
				{
					useableAction = targetSet.Clone();
					includeOverride = !(targetSet.SimulationOverride is null) && targetSet.SimulationOverride.Any();

					Structure[parentSet].Add(useableAction);

					terminateWith = (ActionSet)useableAction;
					if (!Structure.TryGetValue(terminateWith, out var children) || children is null)
					{
						Structure[terminateWith] = new List<Action>();
					}

					childVertex = targetSet;
				}
				else if (priorProcedure is null)
				{
					useableAction = CreateSimulatedAction(edge.Target, sync);

					// A fresh clone keeps no planning results, so its status is capped at
					// Unplanned.
					if (state > PlanningStep.Unplanned)
					{
						state = PlanningStep.Unplanned;
					}

					Structure[parentSet].Add(useableAction);
				}
				else
				{
					bool forceRegistration = true;

					if (priorProcedure.ContainsVertex(edge.Target))
					{
						var priorInstances = priorProcedure.SimulationGraph.ActionMap[edge.Target];

						// If this action has only a single instance in the prior graph and is used once, it can be reused directly.
						if (priorInstances.Count == 1 && targetUseCount == 1)
						{
							useableAction = priorInstances[0];
							// A reused action still needs registration when its single prior
							// predecessor differs from the current preceding action, because its
							// position in the flow has changed.
							forceRegistration = !priorProcedure.SimulationGraph.InEdge(useableAction, 0).Source.Equals(precedingAction);
						}
						else
						{
							// cloneMap records which prior instances of a target this build has
							// already taken, so each prior clone is handed out at most once.
							if (!cloneMap.TryGetValue(edge.Target, out var clones))
							{
								cloneMap[edge.Target] = clones = new List<Action>();
							}

							// Look for a prior instance that has not been used yet and follows the current preceding action.
							foreach (Action candidate in priorInstances.Where(c => !clones.Contains(c)))
							{
								if (!priorProcedure.SimulationGraph.TryGetInEdges(candidate, out var candidateInEdges))
								{
									continue;
								}

								var sources = candidateInEdges.Select(e => e.Source).ToList();
								// Only a candidate with exactly one predecessor, equal to the
								// current preceding action, can take this position. A candidate
								// without in-edges is skipped above.
								if (sources.Count != 1 || !sources[0].Equals(precedingAction))
								{
									continue;
								}

								useableAction = candidate;
								clones.Add(useableAction);
								forceRegistration = false;
								break;
							}
						}
					}

					if (useableAction is null)
					{
						useableAction = CreateSimulatedAction(edge.Target, sync);

						if (state > PlanningStep.Unplanned)
						{
							state = PlanningStep.Unplanned;
						}
					}
					else
					{
						state = useableAction.PlanningStatus;

						// A reused action cannot be further along in planning than its predecessor
						// requires. Its status is capped at precedingActionPlanningRequest, and
						// when no cap applies the request is reset to Complete.
						if (state > precedingActionPlanningRequest)
						{
							state = precedingActionPlanningRequest;
						}
						else
						{
							precedingActionPlanningRequest = PlanningStep.Complete;
						}
					}

					// A new or moved action drops to at most Unplanned. The preceding action is
					// expired back to PrimitiveGeometry, and that request is carried forward so
					// later reused actions are capped by it.
					if (forceRegistration)
					{
						if (state > PlanningStep.Unplanned)
						{
							state = PlanningStep.Unplanned;
						}

						precedingAction?.ExpirePlanning(requestPlanning);
						precedingActionPlanningRequest = requestPlanning;
					}

					Structure[parentSet].Add(useableAction);
				}

				if (useableAction != null)
				{
					useableAction.PlanningStatus = state;
					Map(edge.Target, useableAction);
					AddEdge(new ProcedureEdge(precedingAction, useableAction, edge.Identity));
					precedingAction = useableAction;
				}

				if (childVertex != null)
				{
					// An ActionSet with a non-empty SimulationOverride resets the planning request
					// and recurses with a null prior procedure, so its children are always cloned
					// fresh and never reused.
					if (includeOverride)
					{
						precedingActionPlanningRequest = PlanningStep.Complete;
					}

					// terminateWith, the clone of the set, becomes the parent for the children's
					// Structure entries. precedingAction is passed by ref, so the flow leaves the
					// recursion at the last child.
					AddChildren(childVertex, procedure, ref precedingAction, ref terminateWith, ref precedingActionPlanningRequest, ref cloneMap, targetUseCount, includeOverride ? null : priorProcedure);
				}
			}
		}

		private static Action CreateSimulatedAction(Action action, SyncSettings syncSettings)
		{
			Action clonedAction = action.Clone();
			if (syncSettings != null)
			{
				if (clonedAction is ISynchronizableAction sAction)
				{
					sAction.Sync = syncSettings;
				}
			}

			return clonedAction;
		}

		internal void Map(Action action, Action clone)
		{
			if (!ActionMap.TryGetValue(action, out var cloneList))
			{
				ActionMap[action] = cloneList = new List<Action>();
			}
			cloneList.Add(clone);
		}

		/// <summary>
		/// Removes sets that have single elements, to speed up the final execution.
		/// </summary>
		public void CleanActionSets()
		{
			foreach (Action node in Vertices.Where(v => v is ActionSet).ToList())
			{
				List<ProcedureEdge> inEdges;

				if (TryGetInEdges(node, out var foundInEdges))
				{
					inEdges = foundInEdges.ToList();
				}
				else
				{
					inEdges = new List<ProcedureEdge>(0);
				}

				var outEdges = OrderedOutEdges(node).ToList();

				// A set with no in-edges is the root. When it has a single successor, that
				// successor becomes the new Root and the set is removed.
				if (inEdges.Count == 0)
				{
					if (outEdges.Count == 1)
					{
						Root = outEdges[0].Target;
						RemoveVertex(node);
					}
					continue;
				}

				bool hasConditionalInEdges = inEdges.Any(e => e.EdgeType == ProcedureEdgeType.Conditional);
				bool hasConditionalOutEdges = outEdges.Any(e => e.EdgeType == ProcedureEdgeType.Conditional);

				// Only a set with one in-edge and one out-edge is bypassed. It is kept when both
				// sides carry conditional edges, because one bridging edge cannot preserve both
				// conditions.
				if (inEdges.Count != 1)
					continue;

				if (hasConditionalOutEdges && hasConditionalInEdges)
					continue;

				if (outEdges.Count != 1)
					continue;

				var prevNode = inEdges[0].Source;
				var nextNode = outEdges[0].Target;

				ProcedureEdge newEdge;

				// The bridging edge keeps the identity and evaluation settings of the conditional
				// side, or of the out-edge otherwise. It always takes the in-edge's ordinal, so
				// sibling ordering is unchanged.
				if (hasConditionalInEdges)
				{
					newEdge = new ProcedureEdge(prevNode, nextNode, inEdges[0].Identity, inEdges[0].EvaluationSettings);
				}
				else
				{
					newEdge = new ProcedureEdge(prevNode, nextNode, outEdges[0].Identity, outEdges[0].EvaluationSettings);
				}

				newEdge.Ordinal = inEdges[0].Ordinal;
				AddEdge(newEdge);
				RemoveVertex(node);
			}
		}

		public override bool AddVertex(Action vertex)
		{
			bool requestUpdate;
			if (vertex is MotionAction motion)
			{
				requestUpdate = false;
				// A motion whose identity is already registered is not appended again. If that
				// identity belongs to the last motion, the object being added replaces it at the end of
				// Motions instead.
				if (!MotionRegister.ContainsKey(motion.Identity))
				{
					requestUpdate = true;
				}
				else if (Motions[Motions.Count - 1].Identity.Equals(motion.Identity))
				{
					Motions.Remove(motion);
					requestUpdate = true;
				}

				if (requestUpdate)
				{
					MotionRegister[motion.Identity] = motion;
					Motions.Add(motion);
				}
				
			}

			return base.AddVertex(vertex);
		}

		public override bool RemoveVertex(Action vertex)
		{
			if (vertex is MotionAction motion)
			{
				Motions.Remove(motion);
				MotionRegister.Remove(motion.Identity);
			}
			
			return base.RemoveVertex(vertex);
		}

		private void OnCleared(object sender, System.EventArgs e)
		{
			throw new InvalidOperationException("Simulation graphs cannot be cleared manually.");
		}

		/// <summary>
		/// Gets the next child vertex in the graph, or null if it does not exist.
		/// </summary>
		public override TType GetNext<TType>(Action vertex, List<Action> exemptVertices = null, Func<ProcedureEdge, bool> edgeValidator = null)
        {
            IEnumerable<TType> next = GetAllNext<TType>(vertex);

			if (exemptVertices != null)
			{
				next = next.Except(exemptVertices.OfType<TType>());
			}

			// SingleOrDefault throws when more than one successor remains after exemptions, so
			// callers may rely on at most one next vertex. The edgeValidator argument is ignored
			// here.
			return next.SingleOrDefault();
        }

		/// <summary>
		/// Gets the preceding vertex in the graph, or null if it does not exist.
		/// </summary>
		public override TType GetPrevious<TType>(Action vertex, List<Action> exemptVertices = null, Func<ProcedureEdge, bool> edgeValidator = null)
        {
            IEnumerable<TType> previous = GetAllPrevious<TType>(vertex);

			if (exemptVertices != null)
			{
				previous = previous.Except(exemptVertices.OfType<TType>());
			}

			// Same as GetNext: more than one remaining predecessor throws, and edgeValidator is
			// not used.
			return previous.SingleOrDefault();
        }

		internal void UpdateSequences(IEnumerable<Sequence> sequences)
		{
			if (sequences is null)
			{
				return;
			}

			if (Sequences is null)
			{
				Sequences = sequences.ToList();
				return;
			}

			Sequences.Clear();
			Sequences.AddRange(sequences);
		}

		internal void InitializeSingleSequenceList()
		{
			Sequences = new List<Sequence>(1);
		}

		/// <summary>
		/// Resets the solving state of the current <see cref="SimulationGraph"/>, and depopulates the <see cref="Sequences"/> collection.
		/// </summary>
		public void ResetSolving()
		{
		    foreach (var vertex in Vertices)
		    {
				vertex.ResetPlanning();
			}

		    if (Sequences != null)
			{
				foreach (Sequence sequence in Sequences)
				{
					sequence?.Dispose();
				}

				Sequences.Clear();
			}
			
			SolvingState?.Reset();
		}

		internal s TimeToSequenceStart(Sequence sequence)
		{
			if (sequence is null)
			{
				return 0;
			}

			s requestedTime = 0;
			// The result is the end time (StartTime + Duration) of the last planning-complete
			// sequence before the given one. If no earlier sequence is complete, the result is 0.
			foreach (Sequence previous in Sequences)
			{
				if (previous == sequence)
				{
					break;
				}

				if (previous.IsPlanningComplete)
				{
					requestedTime = previous.StartTime + previous.Duration;
				}
			}

			return requestedTime;
		}

		/// <summary>
		/// Returns all nodes contained within the <see cref="SimulationGraph"/> that are leaf actions of the given ActionSet.<br/>
		/// Note that since this object is a simulation graph that abstracts Procedure, all nodes contained are cloned, so it is not safe to use this method for anything other than creating <see cref="Sequence"/>s.
		/// </summary>
		/// <typeparam name="TAction">The type of <see cref="Action"/> to find contained under the given <see cref="ActionSet"/>.</typeparam>
		/// <param name="root">The <see cref="ActionSet"/> to use as the root of enumeration.</param>
		/// <returns>A list of applicable <see cref="Action"/>s.</returns>
		public List<TAction> GetLeafActions<TAction>(ActionSet root) where TAction : Action
		{
			var collected = new List<TAction>();
			GetLeafActionRecursively(ref collected, root);
			return collected;
		}

		private void GetLeafActionRecursively<TAction>(ref List<TAction> subActions, ActionSet root) where TAction : Action
		{
            // Enumeration goes through Procedure.SimulationGraph, which the constructor sets to
            // this graph. Equality, not identity, selects the matching sets.
            foreach (ActionSet vertex in Procedure.SimulationGraph.Vertices.OfType<ActionSet>().Where(v => v.Equals(root)))
            {
                if (!Procedure.SimulationGraph.Structure.TryGetValue(vertex, out var v) || v is null)
                    continue;
                foreach (Action action in v)
                {
                    if (action is ActionSet start)
                        GetLeafActionRecursively(ref subActions, start);
                    if (action is TAction typedAction)
                        subActions.Add(typedAction);
                }
            }
        }

		protected override void Dispose(bool disposing)
		{
			Cleared -= OnCleared;
			base.Dispose(disposing);
		}
	}
}
