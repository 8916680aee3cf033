/*
 * Turns a procedure's action graph into a tree of rendered elements whose type and output format a
 * subclass chooses. Populate drives the run: it can rebuild the per-vertex ordered edge cache,
 * copies extension properties and fills defaults, then renders each root through RenderVertex.
 * RenderVertex sends action sets on to their child edges, and sends every other action through
 * MergeSettings before the subclass renders it. After all roots are rendered, the subclass
 * declares and initializes variables, then finalizes, and cached states are assigned back.
 * Per-action counters map repeated visits of one action to successive solved counterparts, and
 * merging with configured child procedures keeps per-child positions across calls.
 */
using RENDALOR.Procedures;
using System.Linq;
using System.Collections.Generic;
using RENDALOR.Resources;
using System.Threading.Tasks;
using System.Threading;
using RENDALOR.Tasks;
using RENDALOR.Objects;
using RENDALOR.Collections;
using RENDALOR.Extensibility;
using RENDALOR.Runtime;
using RENDALOR.Kinematics;
using RENDALOR.Kinematics.Solvers.Inverse;
using RENDALOR.Motion;
using RENDALOR.Motion.Settings;
using RENDALOR.Motion.Planning;
using RENDALOR.Spatial;
using RENDALOR.Procedures.Actions;
using RENDALOR.Control.Subsystems.Procedures;
using XMLResource = RENDALOR.Resources.Linguistic;
using Action = RENDALOR.Procedures.Actions.Action;

namespace RENDALOR.Linguistics.Export
{
    public abstract class ProcedureExportVisitor<TElement> : Extensible, ILanguageExporter
    {
        protected const bool DisableParallelization = true;
        /// <summary>
        /// Read once from the current default settings when the exporter is built;
        /// InitializePopulation uses it to fill the edge cache in parallel.
        /// </summary>
        protected readonly ParallelOptions ParallelOptions = DefaultSettings.Current.ParallelOptions;

        private KinematicGraph[] _subGraphs;
        /// <summary>
        /// Counts how many solved counterparts MergeSettings has used for each original action, so
        /// the nth render of an action takes the nth entry of its ActionMap list.
        /// </summary>
        private readonly Dictionary<Action, int> _solvedActionSettingsCount = new Dictionary<Action, int>();
        /// <summary>
        /// Counter used only by UpdateState and kept apart from the one MergeSettings uses, so the
        /// two walks through ActionMap do not move each other forward.
        /// </summary>
        private readonly Dictionary<Action, int> _actionCount = new Dictionary<Action, int>();
        /// <summary>
        /// Holds one state per truth reference from Helpers.GetInputState; Populate assigns each
        /// one back to its key at the end.
        /// </summary>
        private readonly Dictionary<object, IState> _stateCache = new Dictionary<object, IState>();
        private bool _canMergeSynchronousChildMotions = true;

        /// <summary>
        /// Last joint positions per child procedure, in the same order as Settings.Children; they
        /// start at each child's initial actor positions.
        /// </summary>
        private JointPositions[] _lastKnownPositions;
        /// <summary>
        /// For each child, the sequence index where the last synchronous match was found; the next
        /// search starts there, so child sequences are matched in forward order.
        /// </summary>
        private int[] _sequenceIndices;

        /// <summary>
        /// Combined graph from the last merge, reused while neither the main actor nor any child
        /// actor has changed.
        /// </summary>
        private KinematicGraph _lastMergedKinematicGraph;

        public ProcedureExportVisitor(Procedure procedure, ProcedureExportSettingsBase settings)
        {
            Procedure = procedure;
            Settings = settings;
            // PrepareExporter runs inside the base constructor, so fields a derived constructor
            // body sets are not assigned yet when it runs; it is skipped when settings are null.
            Settings?.PrepareExporter(this);
        }

        public virtual Procedure Procedure { get; }
        public virtual ProcedureExportSettingsBase Settings { get; }

        protected bool CanMergeSynchronousChildMotions
        {
            get => _canMergeSynchronousChildMotions;
            set
            {
                // Assigning the current value again raises no change notification.
                if (_canMergeSynchronousChildMotions == value) return;

                _canMergeSynchronousChildMotions = value;
                OnPropertyChanged();
            }
        }

        private DeclarationMode _declarationMode;
        public DeclarationMode DeclarationMode
        {
            get
            {
                return _declarationMode;
            }
            protected set
            {
                if (_declarationMode == value)
                {
                    return;
                }

                _declarationMode = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Receives the action returned by MergeSettings, which can be a solved counterpart or a
        /// clone rather than the graph vertex itself.
        /// </summary>
        protected internal abstract TElement RenderSingleAction(Action action, Procedure procedure, uint depth = 0);

        protected abstract void HandleRenderedRoot(TElement root);

        public abstract void Write(CancellationToken cancel, BackgroundProgress progress, ProcedureExportResult result, string path = "");

        /// <summary>
        /// The sequence is built with Select and is lazy: children are rendered only as the
        /// implementation enumerates it, and enumerating it twice renders them twice and moves the
        /// per-action counters forward again.
        /// </summary>
        protected abstract TElement HandleRenderedChildEdges(IEnumerable<TElement> renderedEdges);

        protected internal abstract void DeclareAllVariables(CancellationToken cancel, BackgroundProgress progress, bool reportProgress);

        protected internal abstract void InitializeAllVariables(CancellationToken cancel, BackgroundProgress progress, bool reportProgress);

        public void Populate(
            CancellationToken cancel,
            BackgroundProgress progress,
            DeclarationMode mode = DeclarationMode.Inline,
            bool skipInitialization = false
        )
        {
            // With skipInitialization the edge cache and state cache from an earlier run are kept
            // as they are.
            if (!skipInitialization)
            {
                InitializePopulation();
            }

            // The mode is set before PopulateExtensionProperties because that method copies it
            // into the extension properties.
            DeclarationMode = mode;
            PopulateExtensionProperties();

            foreach (Action root in Procedure.Roots)
            {
                cancel.ThrowIfCancellationRequested();

                HandleRenderedRoot(RenderVertex(root, Procedure, cancel, progress, reportProgress: true));
            }

            // Runs only after every root is rendered, and declaration always comes before
            // initialization.
            DeclareAllVariables(cancel, progress, reportProgress: true);
            InitializeAllVariables(cancel, progress, reportProgress: true);

            FinalizePopulation();

            // Runs after FinalizePopulation; TryAssign's result is ignored.
            foreach (KeyValuePair<object, IState> kv in _stateCache)
            {
                kv.Value.TryAssign(kv.Key);
            }
        }

        protected virtual void InitializePopulation()
        {
            // The cache is emptied and then refilled for every vertex; RenderChildEdges reads it
            // first and falls back to the procedure's own out edges when a vertex has no entry.
            Procedure.OrderedOutEdgesCache.Clear();
            Parallel.ForEach(Procedure.Vertices, ParallelOptions, vertex =>
            {
                Procedure.OrderedOutEdgesCache[vertex] = Procedure.OrderedOutEdges(vertex).ToList();
            });
            Procedure.ComputeActionSetChildCounts();
            _stateCache.Clear();
        }

        protected virtual void PopulateExtensionProperties()
        {
            // The procedure's values overwrite entries with the same key in the exporter's own
            // properties.
            var import = ExtensionProperties;
            if (Procedure.IsExtended)
            {
                foreach (KeyValuePair<ExtensionProperty, object> property in Procedure.ExtensionProperties)
                {
                    import[property.Key] = property.Value;
                }
            }

            // Keys that are already set keep their values, so only missing ones get defaults: the
            // procedure alias, or the default name when the alias is blank. DeclarationMode is the
            // exception and is always overwritten.
            if (!import.TryGetValue(XMLResource.ProcedureName, out object value))
            {
                import[XMLResource.ProcedureName] = string.IsNullOrWhiteSpace(Procedure.Identity.Alias) ? XMLResource.DefaultProcedureName : Procedure.Identity.Alias;
            }

            import[XMLResource.DeclarationMode] = DeclarationMode;

            if (!import.TryGetValue(XMLResource.AsLibrary, out value))
            {
                import[XMLResource.AsLibrary] = false;
            }

            if (!import.TryGetValue(XMLResource.AsSolved, out value))
            {
                import[XMLResource.AsSolved] = false;
            }
        }

        protected virtual void FinalizePopulation()
        {
        }

        /// <summary>
        /// Only the first state seen for a truth reference is kept; later calls with the same
        /// reference do not replace it.
        /// </summary>
        internal void CacheState(Action action)
        {
            IState stateInstance = Helpers.GetInputState(action, out object truthRef);
            if (!_stateCache.TryGetValue(truthRef, out IState state))
            {
                _stateCache[truthRef] = stateInstance;
            }
        }

        /// <summary>
        /// The nth call for an action returns entry n of its ActionMap list and queues it for
        /// execution at the end. If no such entry exists, the result is null on the first call and
        /// the action itself on later calls. The counter goes up in every case, so two mapped
        /// actions give actions[0], then actions[1], then the original.
        /// </summary>
        internal Action UpdateState(Action action, Procedure procedure)
        {
            Action actual = null;
            if (_actionCount.TryGetValue(action, out int index))
            {
                actual = action;
            }
            else
            {
                index = 0;
                _actionCount[action] = index;
            }

            if (procedure.SimulationGraph.ActionMap.TryGetValue(action, out List<Action> actions) && actions.Count > index)
            {
                actual = actions[index];
                procedure.Executor.ExecuteAtEnd(actual);
            }

            _actionCount[action] = index + 1;
            return actual;
        }

        /// <summary>
        /// A limit that is not an int, or is negative, turns splitting off. The comparison is
        /// strict: with a limit of 100, a set with 150 atomic children splits and one with 100 does
        /// not.
        /// </summary>
        protected virtual bool RequiresFileSplit(ActionSet actionSet)
        {
            if (ExtensionProperties.TryGetValue(XMLResource.PerFileActionLimit, out object value))
            {
                var count = -1;
                if (value is int)
                {
                    count = (int)value;
                }
                if (count < 0)
                {
                    return false;
                }
                return actionSet.AtomicChildCount > count;
            }
            return false;
        }

        protected void UpdateMultiFileExecutionStatus(bool newStatus)
        {
            // The flag only ever moves toward true: once it is set, later calls with false keep it
            // true.
            if (ExtensionProperties.TryGetValue(XMLResource.IsMultiFileExecution, out var oldStatus))
            {
                newStatus |= (bool)oldStatus;
            }

            ExtensionProperties[XMLResource.IsMultiFileExecution] = newStatus;
        }

        internal TElement RenderChildEdges(
            Action action,
            Procedure actionGraph,
            CancellationToken cancel,
            BackgroundProgress progress,
            uint depth = 0
        )
        {
            // Cached ordered edges are used first; without a cache entry the procedure's out edges
            // are used in the order it returns them.
            if (!actionGraph.OrderedOutEdgesCache.TryGetValue(action, out List<ProcedureEdge> orderedEdges))
            {
                if (!actionGraph.TryGetOutEdges(action, out IEnumerable<ProcedureEdge> edges))
                {
                    return default(TElement);
                }

                orderedEdges = edges.ToList();
            }

            // A vertex with no outgoing edges renders as default(TElement).
            if (orderedEdges.Count == 0)
            {
                return default(TElement);
            }

            return HandleRenderedChildEdges(orderedEdges.Select(edge => RenderEdge(edge, actionGraph, cancel, progress, depth)));
        }

        protected internal virtual TElement RenderEdge(
            ProcedureEdge edge,
            Procedure procedure,
            CancellationToken cancel,
            BackgroundProgress progress,
            uint depth = 0
        )
        {
            // Depth is passed on unchanged, and progress is reported for every child vertex.
            return RenderVertex(edge.Target, procedure, cancel, progress, reportProgress: true, depth: depth);
        }

        public virtual TElement RenderVertex(
            Action action,
            Procedure procedure,
            CancellationToken cancel,
            BackgroundProgress progress,
            bool reportProgress,
            uint depth = 0,
            bool isProcedureRoot = false
        )
        {
            cancel.ThrowIfCancellationRequested();

            TElement result;
            // Action sets skip MergeSettings, so only single actions use solved counterparts.
            if (action is ActionSet actionSet)
            {
                result = RenderActionSet(actionSet, procedure, cancel, progress, depth, isProcedureRoot);
            }
            else
            {
                result = RenderSingleAction(MergeSettings(action, procedure), procedure, depth);
            }

            if (reportProgress)
            {
                // Counts one per rendered vertex, so a set and each of its descendants are all
                // counted.
                ProcedureExportProgressSettings.ReportVertexRendered(progress, 1);
            }

            return result;
        }

        protected internal virtual TElement RenderActionSet(ActionSet action, Procedure procedure, CancellationToken cancel, BackgroundProgress progress, uint depth = 0, bool isProcedureRoot = false)
        {
            return RenderChildEdges(action, procedure, cancel, progress, depth);
        }

        /// <summary>
        /// Only motions are changed. A motion gets its next solved counterpart, any missing joint
        /// frames are filled in place, and it is cloned only when children are merged or AsSolved
        /// is set; otherwise the same instance is returned.
        /// </summary>
        private Action MergeSettings(Action action, Procedure procedure)
        {
            if (action is MotionAction motion)
            {
                // Without a simulation graph or a mapping the motion is returned untouched, and
                // EnforceJointMapping is not set.
                if (procedure.SimulationGraph == null || !procedure.SimulationGraph.ActionMap.TryGetValue(action, out List<Action> solvedActions))
                {
                    return action;
                }

                if (!_solvedActionSettingsCount.TryGetValue(action, out int index))
                {
                    _solvedActionSettingsCount[action] = index = 0;
                }

                // Once the mapped list runs out, later renders keep using the action's own
                // settings.
                if (index < solvedActions.Count)
                {
                    Action solvedAction = solvedActions[index];
                    _solvedActionSettingsCount[action]++;
                    if (solvedAction is MotionAction solvedMotion)
                    {
                        action = motion = solvedMotion;
                    }
                }

                // Filled in place on the motion, which can be a shared solved instance, and before
                // any clone, so a copy inherits the filled frames.
                if (motion.SolvedSettings.Target.Frame.JointFrame == null)
                {
                    motion.SolvedSettings.Target.Frame.JointFrame = Helpers.GetJointPositions(motion);
                }

                CompositeFrame arcFrame = motion.SolvedSettings.Target.Waypoints?.SingleOrDefault();
                if (arcFrame != null && arcFrame.JointFrame == null)
                {
                    arcFrame.JointFrame = Helpers.GetArcFrame(motion, false, false, true).JointFrame;
                }

                bool mergeChildren = Settings?.Children != null;
                bool asSolved = ExtensionProperties.TryGetValue(XMLResource.AsSolved, out bool solved) && solved;

                if (mergeChildren || asSolved)
                {
                    // The clone keeps merging and solved overrides off the motion; settings are
                    // made unique, SolvedSettings is cloned separately, and the Timeline is shared
                    // with the source.
                    var copy = (MotionAction)motion.Clone();
                    copy.MakeSettingsUnique(false);
                    copy.SolvedSettings = (MotionSettings)copy.SolvedSettings.Clone();
                    copy.Timeline = motion.Timeline;

                    if (asSolved)
                    {
                        // AsSolved replaces the target with the transitional kinematic state's
                        // joint positions and, when a Cartesian frame exists, with its relative
                        // endpoint position.
                        copy.SolvedSettings.Target.Frame.JointFrame = copy.SolvedState.TransitionalKinematicState.JointPositions;
                        if (copy.SolvedSettings.Target.Frame.CartesianFrame != null)
                        {
                            copy.SolvedSettings.Target.Frame.CartesianFrame.Frame = copy.SolvedState.TransitionalKinematicState.RelativeActiveEndpointPosition;
                        }
                    }

                    if (CanMergeSynchronousChildMotions && mergeChildren)
                    {
                        MergeSynchronousMotions(copy);
                    }

                    action = copy;
                }

                // Set on the uncloned motion's actor after any copy has been made.
                motion.KinematicActor.EnforceJointMapping = true;
            }

            return action;
        }

        /// <summary>
        /// This method combines the maximum number of child procedures (considering synchronous motion requirements) into a single instance.
        /// </summary>
        private void MergeSynchronousMotions(MotionAction motion)
        {
            // Built lazily on the first merge; the number of children is fixed by
            // Settings.Children at that moment.
            if (_sequenceIndices == null)
            {
                _sequenceIndices = new int[Settings.Children.Count];
                _lastKnownPositions = Settings.Children
                    .Select(c => c.SimulationGraph.Motions[0].Actor.InitialJointPositions)
                    .ToArray();
                // Index 0 is always the main mechanism, so _subGraphs[i + 1] lines up with
                // Settings.Children[i]. Children already present as its sub-mechanisms are left
                // out when the graphs are combined.
                _subGraphs = new List<KinematicGraph> {motion.KinematicActor}
                    .Concat(
                        Settings.Children
                            .Select(c => c.SimulationGraph.Motions[0].KinematicActor)
                    )
                    .ToArray();
            }

            // Snapshot taken before this call updates anything; these values are the start points
            // for the waypoint midpoints below.
            JointPositions[] previousPositions = _lastKnownPositions.ToArray();
            // The combined graph must be rebuilt on the first merge or when the main actor differs
            // from the previous one.
            var isNotSameGraph = _lastMergedKinematicGraph == null || !_subGraphs[0].Equals(motion.KinematicActor);
            _subGraphs[0] = motion.KinematicActor;

            CompositeFrame arcFrame = motion.SolvedSettings.Target.Waypoints?.SingleOrDefault();
            var solveWaypoint = (arcFrame != null);

            if (solveWaypoint && arcFrame.JointFrame == null)
            {
                arcFrame.JointFrame = Helpers.GetArcFrame(motion, false, false, true).JointFrame;
            }

            // Only synchronous motions take new child positions; otherwise every child keeps its
            // last known positions.
            if (motion.IsSynchronous)
            {
                SyncSettings sync = motion.Sync;

                for (var i = 0; i < _sequenceIndices.Length; i++)
                {
                    IList<Sequence> sequences = Settings.Children[i].SimulationGraph.Sequences;

                    // Sequences are matched by reference to the same SyncSettings. Because the
                    // stored index is the match itself, the same sequence can match again on the
                    // next call.
                    for (int j = _sequenceIndices[i]; j < sequences.Count; j++)
                    {
                        Sequence seq = sequences[j];
                        if (!ReferenceEquals(seq.SyncSettings, sync))
                        {
                            continue;
                        }

                        MotionAction @event = seq.Motions[motion.SyncIndex];
                        _sequenceIndices[i] = j;
                        _lastKnownPositions[i] = Helpers.GetJointPositions(@event);
                        isNotSameGraph = isNotSameGraph || !_subGraphs[i + 1].Equals(@event.KinematicActor);
                        _subGraphs[i + 1] = @event.KinematicActor;
                        break;
                    }
                }

                // Example: a sync spanning the main procedure and two children, both merged here,
                // leaves one procedure, so the sync is removed. When more than one remain, a
                // cloned sync limited to them is kept.
                var procs = motion.Sync.SynchronizedProcedures.Except(Settings.AllChildProcedures).ToList();
                if (procs.Count > 1)
                {
                    motion.Sync = (SyncSettings)motion.Sync.Clone();
                    motion.Sync.SetAffectedProcedures(procs);
                }
                else
                {
                    motion.Sync = null;
                }
            }

            if (isNotSameGraph)
            {
                // Graphs that are already sub-mechanisms of the main graph are left out, and the
                // solver settings Combine returns are discarded.
                _lastMergedKinematicGraph = KinematicGraph.Combine(_subGraphs.Where(g => !_subGraphs[0].SubMechanisms.ContainsKey(g)).ToList(), null, out InverseSolverSettings _);
            }

            motion.Actor = _lastMergedKinematicGraph;
            motion.Actor.EnforceJointMapping = true;

            // Values are laid out with the main target first and then each child's last positions
            // in child order. For example, six main joints and two three-joint children give
            // twelve values; if the target has no joint frame, the transitional state's positions
            // are used.
            motion.SolvedSettings.Target.Frame.JointFrame = new JointPositions(
                _lastMergedKinematicGraph.ActiveJoints,
                (motion.SolvedSettings.Target?.Frame?.JointFrame ?? motion.SolvedState.TransitionalKinematicState.JointPositions).Values.Concat(_lastKnownPositions.SelectMany(p => p.Values)).ToArray(),
                false
            );

            if (solveWaypoint)
            {
                // Each previous child position is moved halfway toward its new one as an arc
                // waypoint estimate. For example, a joint at 10 that is moving to 30 becomes 20.
                // Each array entry is replaced by a new position object holding the midpoint.
                for (var q = 0; q < previousPositions.Length; q++)
                {
                    // Built over the child's own graph joints, so the midpoint is computed one
                    // child at a time.
                    JointPositions k = new JointPositions(_subGraphs[q + 1].ActiveJoints, previousPositions[q].Values.ToArray(), false);
                    k.InterpolateValues(0.5, k, _lastKnownPositions[q], false);
                    previousPositions[q] = k;
                }

                // The arc waypoint is widened the same way as the target: main waypoint values
                // first, then each child's midpoint.
                if (arcFrame.JointFrame != null)
                {
                    arcFrame.JointFrame = new JointPositions(
                        _lastMergedKinematicGraph.ActiveJoints,
                        arcFrame.JointFrame.Values.Concat(previousPositions.SelectMany(p => p.Values)).ToArray(),
                        false
                    );
                }
            }
        }
    }
}
