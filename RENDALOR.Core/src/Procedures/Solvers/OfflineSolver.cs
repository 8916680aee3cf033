/*
 * Splits each procedure's simulation graph into motion sequences, orders those sequences across
 * procedures by their synchronization settings, and runs a SequenceSolver for each. Solve prepares
 * the simulation graphs, progress reporting and silent executors, then rebuilds the solver groups
 * through SortProcedures only when some procedure's planning is not yet at the trajectory step;
 * otherwise it reuses the groups already held. SortProcedures calls GetMotionSequences for each
 * procedure and links the sequences into a dependency graph. Each group is one depth of that
 * graph. SolveSequences then solves the groups in list order, checking for cancellation before
 * each solver.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace RENDALOR.Procedures.Solvers {
    using Actions;
    using Alerts;
    using Graphs;
    using RENDALOR.Helpers;
    using RENDALOR.Resources;
    using Motion.Planning;
    using Motion.Planning.Settings;
    using Motion;
    using Motion.Settings;
    using QuikGraph.Algorithms;
    using QuikGraph.Algorithms.Search;
    using Runtime;
    using System.Collections.Concurrent;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Contains the logic to solve procedures in sequence.
    /// </summary>
    public class OfflineSolver : ProcedureSolverBase {

        /// <summary>
        /// Groups of solvers indexed by graph depth. A null value means no sorting has been done
        /// yet or the cache was cleared.
        /// </summary>
        IReadOnlyList<IReadOnlyList<SequenceSolver>> sequenceSolvers;

        /// <summary>
        /// Taking over the prior instance's groups keeps earlier sorting work, so a new solver can
        /// skip SortProcedures when planning has already reached the trajectory step.
        /// </summary>
        public OfflineSolver(OfflineSolver priorInstance, IReadOnlyList<Procedure> procedures, SolvingSettings settings) : base(priorInstance, procedures, settings) {
            //Copies the prior reference if a prior instance of this type was registered.
            sequenceSolvers = priorInstance?.SequenceSolvers;
        }

        /// <summary>
        /// Holds references to the <see cref="Motion.Planning.SequenceSolver"/>s for each <see cref="Motion.Planning.Sequence"/>.
        /// </summary>
        public IReadOnlyList<IReadOnlyList<SequenceSolver>> SequenceSolvers {
            get => sequenceSolvers;
            private set {
                // List types do not override Equals, so the change notification fires only when a
                // different list instance, or null, is assigned.
                if (!Equals(sequenceSolvers, value)) {
                    sequenceSolvers = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Resets all currently solved procedures.
        /// </summary>
        public override void Reset(bool clearSolvingCache) {
            base.Reset(clearSolvingCache);
            // Keeping the groups when the cache is not cleared lets the next Solve reuse them
            // without sorting again.
            SequenceSolvers = clearSolvingCache ? null : SequenceSolvers;
        }

        /// <summary>
        /// Calculates the solution.
        /// </summary>
        public override void Solve(EventHandler<double> onProgress = null) {
            // The finally block restores executor output and clears IsSolving even when solving
            // throws, for example on cancellation or a synchronization alert.
            try {
                IsSolving = true;
                //If all of the procedures were already solved, skip it.
                if (Procedures.All(p => p.IsSolved)) {
                    // Returning here still runs the finally block, so IsSolving is reset.
                    return;
                }

                //Generates the SimulationGraphs.
                foreach (Procedure procedure in Procedures)
                    if (procedure.SimulationGraph == null) procedure.UpdateSimulationGraph(false);
                // Thread safety on the shared object graph is only switched on when more than one
                // procedure is being solved.
                Session.Current.ObjectGraph.IsThreadSafe = Procedures.Count > 1;
                Progress.ResizeWindow(Procedures, Settings?.Diagnoses);
                // Unsubscribing first keeps the same handler from being attached twice when Solve
                // is called again with it.
                Progress.ProgressChanged -= onProgress;
                if (onProgress != null)
                    Progress.ProgressChanged += onProgress;
                foreach (Procedure procedure in Procedures) procedure.Executor.IsSilent = true;

                // Starting at Complete and keeping the lowest status gives the least advanced
                // planning step among all procedures.
                var prestate = PlanningStep.Complete;
                foreach (Procedure p in Procedures) {
                    var step = p.SimulationGraph.GetCurrentPlanningStatus(PlanningStep.PrimitiveGeometry);
                    if (step < prestate) prestate = step;
                }

                // If any procedure is below the trajectory step, its sequences may be stale, so
                // the groups are rebuilt; otherwise the cached groups are solved as they are.
                if (prestate < PlanningStep.Trajectory)
                    SequenceSolvers = SortProcedures(Procedures);

                SolveSequences(SequenceSolvers);
            } finally {
                foreach (Procedure procedure in Procedures) procedure.Executor.IsSilent = false;
                IsSolving = false;
            }
        }

        void SolveSequences(IReadOnlyList<IReadOnlyList<SequenceSolver>> solvers) {
            // Null and empty groups are skipped. This includes the empty group at depth 0 that
            // SortProcedures creates for the graph root.
            foreach (IReadOnlyList<SequenceSolver> solverGroup in solvers.Where(solverGroup => solverGroup?.Count >= 1)) {
                //Solves the single SequenceSolver of the current set directly.
                if (solverGroup.Count == 1) {
                    // Reading the token before each solver lets a cancellation stop the run
                    // between sequences, not only between groups.
                    CancellationToken token = Settings.CancellationToken.Token;
                    token.ThrowIfCancellationRequested();
                    solverGroup[0].Solve(Settings);
                }
                //Otherwise, the SequenceSolvers of the set are solved one after the other.
                else {
                    foreach (SequenceSolver s in solverGroup) {
                        CancellationToken token = Settings.CancellationToken.Token;
                        token.ThrowIfCancellationRequested();
                        s.Solve(Settings);
                    }
                }
            }
        }

        /// <summary>
        /// Builds a graph whose root has a dummy payload. Each procedure's sequences form a chain
        /// from that root. A sequence with no sync settings gets its own vertex, while every
        /// sequence that shares a SyncSettings value shares one vertex across procedures.
        /// </summary>
        IReadOnlyList<IReadOnlyList<SequenceSolver>> SortProcedures(IReadOnlyCollection<Procedure> procedures) {
            try {
                foreach (var p in procedures) {
                    Settings.CancellationToken.Token.ThrowIfCancellationRequested();
                    p.UpdateSimulationGraph(false);
                    if (p.SimulationGraph == null) continue;
                    p.SimulationGraph.UpdateSequences(GetMotionSequences(p.SimulationGraph, Settings.CancellationToken.Token));
                    p.Executor.IsSilent = true;
                }
                // Maps each sync setting to the procedures using it; one procedure cannot appear
                // twice under a setting because reuse within a procedure throws below.
                Dictionary<SyncSettings, List<Procedure>> settings = new Dictionary<SyncSettings, List<Procedure>>();

                GenericGraph graph = new GenericGraph(new GenericVertex(new object()));
                Dictionary<SyncSettings, GenericVertex> existingVertices = new Dictionary<SyncSettings, GenericVertex>();

                // each procedure in order of given arguments
                foreach (Procedure p in procedures) {
                    Settings.CancellationToken.Token.ThrowIfCancellationRequested();

                    // Every procedure's chain starts again at the shared root.
                    GenericVertex procRoot = graph.Root;

                    Dictionary<SyncSettings, Sequence> sequenceSyncSettings = new Dictionary<SyncSettings, Sequence>();
                    foreach (Sequence sequence in p.SimulationGraph.Sequences) {
                        Settings.CancellationToken.Token.ThrowIfCancellationRequested();
                        SyncSettings sync = sequence.SyncSettings;

                        if (sync == null) {
                            // unsynchronized sequences get a vertex of their own
                            GenericVertex sequenceVertex = new GenericVertex(new List<Sequence>() { sequence });
                            graph.AddEdge(new GenericEdge(procRoot, sequenceVertex));
                            procRoot = sequenceVertex;
                            continue;
                        }
                        // One setting used twice in the same procedure would put a self-dependency
                        // into its chain, so this is rejected.
                        if (sequenceSyncSettings.ContainsKey(sync)) {
                            throw new ArgumentConflictAlert(AlertTopics.Argument, AlertLevel.Error, "Synchronization settings reuse found.", "Synchronization settings have been found in two distinct sequences of the same procedure.");
                        }
                        sequenceSyncSettings[sync] = sequence;
                        // A vertex that already exists collects the sequences of all procedures
                        // that synchronize on this setting, and one solver later handles them
                        // together.
                        if (existingVertices.TryGetValue(sync, out GenericVertex existing)) {
                            ((List<Sequence>)existing.Payload).Add(sequence);
                        } else {
                            // if sync setting used first time
                            existing = new GenericVertex(new List<Sequence>() { sequence }) {
                                Identity = sync.Identity
                            };

                            // add vertex of sync settings
                            existingVertices[sync] = existing;
                        }

                        // edge from procRoot to current sync setting arc
                        if (!graph.OutEdges(procRoot).Any(e => e.Target == existing)) {
                            // The check avoids a duplicate edge when two procedures reach the same
                            // sync vertex from the same predecessor, such as the root.
                            graph.AddEdge(new GenericEdge(procRoot, existing));
                        }

                        procRoot = existing;

                        if (settings.TryGetValue(sync, out List<Procedure> syncedProcedures)) {
                            syncedProcedures.Add(p);
                        } else {
                            settings[sync] = new List<Procedure>() { p };
                        }
                    }
                }

                // A cycle means the order is contradictory; for example, A uses S1 then S2 while B
                // uses S2 then S1, which gives edges S1 to S2 and S2 to S1.
                if (!graph.IsDirectedAcyclicGraph()) {
                    throw new ArgumentConflictAlert(AlertTopics.Argument, AlertLevel.Error, "Ambiguous synchronization order defined.", "The order of synchronization cannot be defined. This may be due to settings being used in different orders in different procedures.");
                }

                // The warning is thrown, so a setting used by a single procedure stops the sort
                // just like the errors above.
                if (settings.Any(v => v.Value.Count <= 1)) {
                    throw new ArgumentConflictAlert(AlertTopics.Argument, AlertLevel.Warning, "Orphaned synchronization settings.", "One or more synchronization settings are exclusively used in a single procedure and therefore do not synchronize anything. " + String.Join(", ", settings.Where(p => p.Value.Count <= 1).Select(p => p.Key.Identity.Alias)));
                }

                Dictionary<GenericVertex, uint> depths = graph.CalculateVertexDepths();

                // One slot per depth, from 0 to the largest depth, all starting as null.
                List<List<SequenceSolver>> returnValue = CollectionHelpers.FillList<List<SequenceSolver>>(null, (int)depths.Values.Max() + 1);

                foreach (var entry in depths) {
                    Settings.CancellationToken.Token.ThrowIfCancellationRequested();
                    // The root's payload is a plain object, so the cast gives null and the root
                    // adds no solver, only an empty group at its depth.
                    List<Sequence> sequences = entry.Key.Payload as List<Sequence>;

                    if (returnValue[(int)entry.Value] == null) {
                        returnValue[(int)entry.Value] = new List<SequenceSolver>();
                    }

                    if (sequences == null) {
                        continue;
                    }
                    returnValue[unchecked((int)entry.Value)].Add(new SequenceSolver(sequences, Progress));
                }

                // Each setting is told which procedures it synchronizes, in the order those
                // procedures were visited.
                foreach (var pair in settings) {
                    Settings.CancellationToken.Token.ThrowIfCancellationRequested();
                    pair.Key.SetAffectedProcedures(pair.Value);
                }

                return returnValue;
            } finally {
                // Executors are unsilenced here even on success. Solve silences them again in its
                // own loop before this runs, and its finally block unsilences them at the end.
                foreach (Procedure p in procedures)
                    p.Executor.IsSilent = false;
            }
        }

        /// <summary>
        /// Walks the simulation graph depth first from its root without recursion and cuts the
        /// visited actions into sequences. An action that AddActionToSequence refuses closes the
        /// current buffer and starts the next one.
        /// </summary>
        internal List<Sequence> GetMotionSequences(SimulationGraph simulationGraph, CancellationToken token) {
            List<Action> actions = new List<Action>();
            List<Sequence> sequences = new List<Sequence>();
            MotionAction target = null, lastMotionAction = null;
            Action lastTarget = null;
            // The two stacks run in parallel: for each action on the path, actionCount holds the
            // index of the next out-edge to follow.
            Stack<Action> stack = new Stack<Action>(simulationGraph.VertexCount);
            Stack<int> actionCount = new Stack<int>(simulationGraph.VertexCount);
            Action earlierSource, source = simulationGraph.Root;

            source.InitializePlanning(this);
            stack.Push(source);
            actionCount.Push(0);

            while (stack.Count > 0) {
                token.ThrowIfCancellationRequested();
                // Example: the root has two edges and leaf children. The root's index 0 is popped,
                // 1 is pushed back, and child 0 is pushed. The child has no edges, so it is
                // popped. Next the root's index 1 is taken, then index 2 is out of range and the
                // root is popped.
                earlierSource = stack.Peek();
                int index = actionCount.Pop();

                IEnumerable<ProcedureEdge> outeges = simulationGraph?.OrderedOutEdges(earlierSource);
                List<ProcedureEdge> procedureEdges = outeges == null ? null : outeges.ToList();

                // no edges left for earlierSource
                if (procedureEdges == null || index >= procedureEdges.Count) {
                    // The action's index was already popped, so removing the action keeps both
                    // stacks the same height.
                    stack.Pop();
                    continue;
                }

                // The incremented index goes back on the stack before the child is pushed, so the
                // walk resumes at the next sibling edge after the child's subtree.
                ProcedureEdge procedureEdge = procedureEdges[index];

                // update values for indexing of edges
                actionCount.Push(index + 1);

                // update stack accordingly
                source = procedureEdge.Target;
                // Initializing planning before the buffer check lets AddActionToSequence see the
                // action's planning state.
                stack.Push(source);
                actionCount.Push(0);
                source.InitializePlanning(this);

                // try to add action to action buffer
                if (!ProcedureSolverBase.AddActionToSequence(actions, source, lastTarget, lastMotionAction, out MotionAction motionAction, out List<Alert> planningAlerts)) {
                    // the current sequence is closed and a new one is started with the action
                    Sequence sequence = new Sequence(simulationGraph, target, actions);
                    sequences.Add(sequence);
                    if (sequence.IsMotion) {
                        target = sequence.Motions[sequence.Motions.Count - 1];
                    }
                    // The refused action begins the new buffer, so no visited action is dropped.
                    actions = new List<Action>() { source };
                    lastMotionAction = source as MotionAction;
                }

                // lastTarget is the previously visited action in depth-first order. After
                // backtracking it is not the parent of the next action.
                lastTarget = source;
                if (motionAction != null) {
                    lastMotionAction = motionAction;
                }

                MotionAction motion = source as MotionAction;
                if (motion != null) {
                    // Alerts from the attempt to add this action are stored on the motion action,
                    // even when the attempt started a new sequence.
                    motion.PlanningAlerts = planningAlerts;
                }
            }

            token.ThrowIfCancellationRequested();

            // add the remaining actions as the last sequence
            if (actions.Count > 0) {
                // The open buffer is flushed; an empty buffer produces no trailing sequence.
                sequences.Add(new Sequence(simulationGraph, target, actions));
            }
            return sequences;
        }
    }
}
