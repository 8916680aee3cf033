/*
 * Solves a single procedure step by step while it grows and runs. Executable actions are cloned
 * one at a time onto a simulation graph. Starting from a moving start action, that graph is cut
 * into windows of up to WindowSize motions; each window is solved by a SequenceSolver and kept as
 * the graph's only sequence. Solving runs on a background task, started when a blocking action is
 * added or when the executor reports a step, and a lock on IsSolving keeps to one solve at a time.
 * Reset builds the simulation graph and the starting points, and Dispose unhooks the event
 * handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using RENDALOR.Alerts;
using RENDALOR.Communication;
using RENDALOR.Motion.Planning;
using RENDALOR.Motion.Planning.Settings;
using RENDALOR.Procedures.Actions;

using Action = RENDALOR.Procedures.Actions.Action;

namespace RENDALOR.Procedures.Solvers
{
    /// <summary>
    /// This solver maintains a window of executed actions, which is collapsable and expandable. It will solve windows
    /// lazily; that is, every time a new action is executed the solver will solve the window.
    /// </summary>
    public class SlidingWindowSolver : ProcedureSolverBase, IDisposable
    {
        private readonly Dictionary<Action, int> _executedActionCount = new Dictionary<Action, int>();
        /// <summary>
        /// The last procedure action copied into the simulation graph; Solve continues from the
        /// action after it.
        /// </summary>
        private Action _previousAction;
        /// <summary>
        /// The simulation-graph action after which the next window begins; ContinueSolving and
        /// NotifyActionExecution move it forward.
        /// </summary>
        private Action _sequenceStartingAction;
        /// <summary>
        /// The most recently solved window; once it is set, CanExecute is true.
        /// </summary>
        private Sequence _lastSolvedSequence;
        /// <summary>
        /// The motion just before the next window, passed to each new Sequence as its preceding
        /// motion.
        /// </summary>
        private MotionAction _precedingMotion;
        /// <summary>
        /// Lets repeated notifications for the same action be ignored.
        /// </summary>
        private Action _lastExecutedAction;
        private readonly object _solveLock = new object();

        protected bool IsBeingDisposed;

        public SlidingWindowSolver(SlidingWindowSolver priorInstance, IReadOnlyList<Procedure> procedures,
            SlidingWindowSolvingSettings settings) : base(priorInstance, procedures, settings)
        {
            if (procedures.Count != 1)
                throw new NotImplementedException(
                    "Online planning currently only works for single procedures.");
            Settings = settings;
            // Removing the handler before adding it keeps it from being subscribed twice.
            Procedure.VertexAdded -= OnNewAction;
            Procedure.VertexAdded += OnNewAction;
        }

        public Procedure Procedure => Procedures[0];
        public SlidingWindowSolvingSettings Settings { get; }
        public override bool CanExecute => _lastSolvedSequence != null;

        /// <summary>
        /// Determines whether a new window should be opened during solving.
        /// </summary>
        /// <returns>Returns whether a new window should be opened.</returns>
        public virtual bool ShouldContinueSolving()
        {
            return true;
        }

        public override void Reset(bool clearSolvingCache)
        {
            base.Reset(clearSolvingCache);
            if (Procedure != null)
            {
                // A fresh graph with a single sequence list; the window starts at its root, and
                // _previousAction returns to the procedure root so the next Solve starts over from
                // the beginning.
                Procedure.SimulationGraph =
                    new SimulationGraph(Procedure, null);
                Procedure.SimulationGraph.InitializeSingleSequenceList();
                _sequenceStartingAction = Procedure.SimulationGraph.Root;
            }

            _previousAction = Procedure.Root;
            _lastSolvedSequence = null;
            _precedingMotion = null;
        }

        /// <summary>
        /// Called when an action is added to the procedure; blocking actions start solving.
        /// </summary>
        /// <param name="action">The added action.</param>
        private void OnNewAction(Action action)
        {
            // Only blocking actions start solving, and none starts while a solve is running; the
            // solve runs on a pool task so the code raising the event is not held up.
            if (!(action is IBlockingAction) || IsSolving) return;
            Task.Run(() => Solve());
        }

        private void OnExecutorStep(object sender, EventArgs e)
        {
            if (!(sender is ProcedureVisitor executor)) return;
            // skipSolving is true whenever the executor is not Running, so only live steps start a
            // solve.
            NotifyActionExecution(executor.CurrentAction, executor.State != ProcedureVisitState.Running);
        }

        public override void NotifyActionExecution(Action action, bool skipSolving)
        {
            if (action == _lastExecutedAction)
                return;

            _lastExecutedAction = action;
            // Walks the last window in order: if the executed action comes up before the window
            // start, the start stays put; if the start comes up first, the start moves to the
            // executed action. Example: window A,B,C with start A, executing C: A is the start, so
            // the start becomes C. With start C, executing B: B matches first, so the start stays
            // C.
            if (_lastSolvedSequence != null)
            {
                foreach (var sequenceAction in _lastSolvedSequence.Actions)
                {
                    if (action == sequenceAction)
                        break;

                    if (_sequenceStartingAction == sequenceAction)
                    {
                        _sequenceStartingAction = action;
                        break;
                    }
                }
            }

            if (skipSolving)
                return;
            Task.Run(() => Solve());
        }

        public override void Solve(EventHandler<double> onProgress = null)
        {
            // The lock makes checking and setting IsSolving one step, so two tasks started by
            // events cannot both solve.
            lock (_solveLock)
            {
                if (IsSolving) return;
                IsSolving = true;
            }
            try
            {
                // On the first solve after Reset, the executor is reset, the simulation root is
                // marked fully planned, and OnExecutorStep is hooked to Progressed.
                if (_previousAction == Procedure.Root)
                {
                    Procedure.Executor.Reset(false);
                    Procedure.SimulationGraph.Root.PlanningStatus =
                        PlanningStep.Complete;
                    if (Procedure?.Executor != null)
                    {
                        Procedure.Executor.Progressed -= OnExecutorStep;
                        Procedure.Executor.Progressed += OnExecutorStep;
                    }
                }

                // Each pass copies the next executable action after _previousAction into the graph
                // and then tries to solve windows, for as long as the settings allow given the
                // last executed action.
                while (Settings.ShouldSolverContinueSolving(_lastExecutedAction, Procedure.SimulationGraph))
                {
                    var currentAction = Procedure.GetNext<Action>(_previousAction, null, e => e.IsExecutable);
                
                    // With no executable action left, the remaining windows are solved with
                    // procedureComplete set, so a short trailing window is solved too.
                    if (currentAction == null)
                    {
                        ContinueSolving(true);
                        return;
                    }
                
                    AppendToSimulationGraph(currentAction, _previousAction);
                    // ActionSets are added to the graph but do not start window solving.
                    if (!(currentAction is ActionSet))
                        ContinueSolving(false);

                    _previousAction = currentAction;
                }
            }
            catch (TaskCanceledException)
            {
                return;
            }
            finally
            {
                // Runs after cancellation or any return, so a later Solve can start.
                IsSolving = false;
            }
        }

        private void ContinueSolving(bool procedureComplete)
        {
            bool maxMotionsReached, endOfSimulationGraph = false, sequenceTerminated;
            // Solves windows one after another until one reaches the end of the graph; it stops
            // early on cancellation or a null or empty window.
            while (!endOfSimulationGraph)
            {
                if (Settings.CancellationToken.Token.IsCancellationRequested)
                    return;

                var sequence = GetNextSequence(_sequenceStartingAction, Settings.WindowSize, _precedingMotion,
                    out maxMotionsReached, out endOfSimulationGraph, out sequenceTerminated);
                if (sequence == null)
                    return;

                if (sequence.Actions.Count == 0)
                    return;

                // While the procedure can still grow, a window that hits the graph end without
                // filling up or meeting a terminator is left for later, when more actions have
                // arrived.
                if (!procedureComplete && endOfSimulationGraph && !maxMotionsReached && !sequenceTerminated)
                    return;

                if (Settings.CancellationToken.Token.IsCancellationRequested)
                    return;

                // A window whose last motion is already solved is not solved again.
                var planningComplete = sequence.IsMotion &&
                                       sequence.Motions[sequence.Motions.Count - 1].IsSolved;

                if (!planningComplete)
                {
                    if (sequence.IsMotion)
                    {
                        // Planning of every motion after the first is expired back to the
                        // blended-geometry step before solving; the first motion keeps its status.
                        for (var i = 1; i < sequence.Motions.Count; i++)
                            sequence.Motions[i].ExpirePlanning(PlanningStep.BlendedGeometry);
                    }

                    SolveSequence(sequence);
                }

                _lastSolvedSequence = sequence;
                // The graph holds only the latest window.
                this.Procedure.SimulationGraph.Sequences.Clear();
                this.Procedure.SimulationGraph.Sequences.Add(_lastSolvedSequence);

                if (Settings.CancellationToken.Token.IsCancellationRequested)
                    return;

                // Normally the next window starts after this window's last action, with its last
                // motion as the preceding motion. If a full motion window ends exactly at the
                // graph end, the start steps back to motion WindowSize-2 (motion 2 for a size of
                // 4), so the next window begins with the last motion again. Otherwise the start
                // stays, and the loop ends because the graph end was reached.
                if (!endOfSimulationGraph || !sequence.IsMotion || sequenceTerminated)
                {
                    _sequenceStartingAction = sequence.Actions[sequence.Actions.Count - 1];
                    if (sequence.IsMotion)
                        _precedingMotion =
                            sequence.Motions[sequence.Motions.Count - 1];
                }
                else if (maxMotionsReached)
                {
                    _sequenceStartingAction =
                        _precedingMotion =
                            sequence.Motions[Settings.WindowSize - 2];
                }
            }
        }

        private void SolveSequence(Sequence sequence)
        {
            // Collision detection is requested only when the window's first motion is already
            // fully planned.
            var requiresCollisionDetection =
                sequence.IsMotion && sequence.Motions[0].PlanningStatus == PlanningStep.Complete;

            var res = new SequenceSolver(new List<Sequence> {sequence}, Progress, requiresCollisionDetection);
            res.Solve(Settings);
        }

        private void AppendToSimulationGraph(Action currentAction,
            Action precedingAction)
        {
            // The new clone is attached after the latest clone mapped from the preceding action,
            // with an edge that has an empty identifier.
            var branchRoot = this.Procedure.SimulationGraph.ActionMap[precedingAction].Last();

            var evaluationClone = currentAction.Clone();
            this.Procedure.SimulationGraph.Map(currentAction,
                evaluationClone);
            this.Procedure.SimulationGraph.AddEdge(new ProcedureEdge(branchRoot,
                evaluationClone, new Identifier(string.Empty)));
        }

        private Sequence GetNextSequence(Action startingAction, int maxMotions,
            MotionAction precedingMotion, out bool maxMotionsReached, out bool endOfSimulationGraph,
            out bool sequenceTerminated)
        {
            maxMotionsReached = false;
            endOfSimulationGraph = false;
            sequenceTerminated = false;

            var sequenceActions = new List<Action>(maxMotions);
            var numMotions = 0;

            Action succeedingAction = null;
            MotionAction precedingMotionForNextSequence = null;

            while (true)
            {
                // Follows the first executable out-edge from the previous step, or from the start
                // action on the first pass, so the start action itself is never part of the
                // window.
                var edge =
                    this.Procedure.SimulationGraph.OutEdges(succeedingAction ?? startingAction)
                        ?.FirstOrDefault(e => e.IsExecutable);
                endOfSimulationGraph = edge is null;
                if (endOfSimulationGraph)
                    break;

                var currentAction = edge.Target;

                succeedingAction = currentAction;
                if (currentAction is MotionAction m) precedingMotionForNextSequence = m;

                // Each visited action is prepared for planning with this solver before it is
                // added.
                currentAction.InitializePlanning(this);

                // Only actions for which AddActionToSequence returns true count toward the motion
                // limit.
                if (ProcedureSolverBase.AddActionToSequence(sequenceActions, currentAction, succeedingAction,
                        precedingMotionForNextSequence, out _, out _))
                    numMotions++;

                maxMotionsReached = numMotions >= maxMotions;
                // Once a terminator has been met, the flag stays set.
                sequenceTerminated = sequenceTerminated ||
                                     ProcedureSolverBase.IsActionSequenceTerminator(currentAction, false);
                if (sequenceTerminated || endOfSimulationGraph || maxMotionsReached)
                    break;
            }

            // When the window filled up, this looks one edge ahead so ContinueSolving learns
            // whether the window ended at the graph end.
            if (maxMotionsReached && !endOfSimulationGraph)
                endOfSimulationGraph = this.Procedure.SimulationGraph.OutEdges(succeedingAction)
                    ?.FirstOrDefault(e => e.IsExecutable) is null;

            // The sequence gets the preceding motion passed in, not the motions found while
            // walking the window.
            var d = new Sequence(this.Procedure.SimulationGraph,
                precedingMotion, sequenceActions);
            return d;
        }

        public void Dispose()
        {
            // A second call does nothing.
            if (IsBeingDisposed) return;
            IsBeingDisposed = true;
            Dispose(true);
        }

        protected virtual void Dispose(bool disposeManagedResources)
        {
            // Only managed cleanup is done: the solver unsubscribes from the executor and the
            // procedure, so no further solves are started.
            if (!disposeManagedResources)
                return;
            if (Procedure?.Executor != null)
                Procedure.Executor.Progressed -= OnExecutorStep;
            Procedure.VertexAdded -= OnNewAction;
        }
    }
}
