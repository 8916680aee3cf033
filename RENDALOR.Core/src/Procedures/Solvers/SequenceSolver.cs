using RENDALOR.Alerts;
using RENDALOR.Alerts.PathPlanning;
using RENDALOR.Diagnosis;
using RENDALOR.Kinematics;
using RENDALOR.Kinematics.Solvers.Forward;
using RENDALOR.Kinematics.Solvers.Inverse;
using RENDALOR.Motion;
using RENDALOR.Motion.Discretization;
using RENDALOR.Motion.Geometry;
using RENDALOR.Motion.Planning;
using RENDALOR.Motion.Planning.Settings;
using RENDALOR.Motion.Settings.Kinematics;
using RENDALOR.Objects;
using RENDALOR.Objects.Mechanisms;
using RENDALOR.Procedures.Actions;
using RENDALOR.Procedures.Executors;
using RENDALOR.Runtime;
using RENDALOR.Spatial;
using RENDALOR.Units.Time;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace RENDALOR.Procedures.Solvers;

/// <summary>
/// Solves a skill procedure represented as a sequence graph into a discretized 
/// set of <see cref="Sample"/>s, each of which contains joint positions 
/// and/or tool locations for a mechanism executing an operation at a point in 
/// time during a procedure.
/// </summary>
public class SequenceSolver
{
	private readonly List<Sequence> _sequences;

	/// <summary>
	/// The collections of synchronous sequences that must be handled by a path 
	/// planner in a group. Generally, these contain sequences preceded by a 
	/// <see cref="WaitSyncAction"/> or containing a 
	/// <see cref="WaitSyncAction"/> and <see cref="SignalAction"/>, but they 
	/// also must be linked via querying 
	/// <see cref="SimulationGraph.SolvingState"/>.<see cref="SolvingState.KinematicActor"/> 
	/// property.
	/// </summary>
	private readonly List<List<Sequence>> _coordinatedGroups;

	/// <summary>
	/// Kinematic graphs for <see cref="SimulationGraph.SolvingState"/>.
	/// <see cref="SolvingState.KinematicActor"/>s corresponding to each of the 
	/// <see cref="_coordinatedGroups"/>. Each actor in a group has been 
	/// combined into a single kinematic graph.
	/// </summary>
	private readonly Dictionary<List<Sequence>, KinematicGraph> _coordinatedGroupKinematicGraphs;
	private readonly Dictionary<List<Sequence>, List<CompositeFrame>> _coordinatedGroupInitialStates;

	/// <summary>
	/// Creates a solver of sequences that are solved together.
	/// </summary>
	/// <param name="sequences">The sequences, one per procedure, sharing their synchronization.</param>
	/// <param name="progress">The object progress is reported to.</param>
	/// <param name="isFirstMotionSolved">Whether the first motion of the sequences is already solved.</param>
	public SequenceSolver(List<Sequence> sequences, ProcedureSolvingProgress progress, bool isFirstMotionSolved = false)
	{
		_sequences = sequences;
		Progress = progress;
		IsFirstMotionSolved = isFirstMotionSolved;
		_coordinatedGroupKinematicGraphs = new Dictionary<List<Sequence>, KinematicGraph>();
		_coordinatedGroupInitialStates = new Dictionary<List<Sequence>, List<CompositeFrame>>();

		// Motions whose kinematic settings coordinate several mechanisms are planned as one
		// group; every other sequence is planned on its own.
		var coordinated = sequences.Where(s => s.IsMotion && s.Motions.Any(m => m.Settings?.KinematicSettings is CompositeKinematicSettings)).ToList();
		_coordinatedGroups = sequences.Where(s => coordinated.Count == 0 || !s.IsMotion).Select(s => new List<Sequence> { s }).ToList();

		if (coordinated.Count > 0)
			_coordinatedGroups.Add(sequences.Where(s => s.IsMotion).ToList());
	}

#nullable enable

	/// <summary>
	/// Indicates whether the first motion of the procedure has been solved.
	/// </summary>
	public bool IsFirstMotionSolved { get; set; }

	/// <summary>
	/// The object this solver uses to report progress performing major solving 
	/// steps. Not null.
	/// </summary>
	public ProcedureSolvingProgress Progress { get; }

	public bool VerifySequences()
	{
		if (_sequences.Count > 1)
		{
			// Every sequence must carry the same number of synchronizable actions as the first
			// one; zero or one sequence always passes.
			var syncCount = _sequences[0].Actions.OfType<ISynchronizableAction>().Count();

			for (var i = 1; i < _sequences.Count; i++)
			{
				if (_sequences[i].Actions.OfType<ISynchronizableAction>().Count() != syncCount)
					return false;
			}
		}

		return true;
	}

	/// <summary>
	/// Solves the sequence graph and sets the state of the sequences to 
	/// completed after all actions and motions are solved.
	/// </summary>
	/// <param name="settings">Configures the solving process.</param>
	public void Solve(SolvingSettings settings)
	{
		// All sequences share the latest start time, so sequences that could start earlier wait
		// for the slowest one, e.g. start times 2 s and 5 s both become 5 s.
		var toExecute = _sequences.Max(seq => seq.TimeToStart());

		foreach (var seq in _sequences)
		{
			seq.StartTime = toExecute;
		}

		// If there is only a single sequence containing only waiting actions, 
		// then the procedure needs to wait on those actions (e.g. for some time 
		// to elapse) without considering kinematic constraints.
		if (_sequences.Count == 1 && _sequences[0].IsWait)
		{
			foreach (var a in _sequences.SelectMany(s => s.Actions))
			{
				a.StartTime = toExecute;
			}

			_sequences[0].SetPlanningStatus(PlanningStep.Complete);

			return;
		}

		// If a single sequence contains a signal action block only, then the 
		// procedure must send that signal without considering kinematic 
		// constraints or picking sequences for coordinated path planning.
		if (_sequences.Count == 1 && _sequences[0].Actions.All(a => a is SignalAction))
		{
			foreach (var a in _sequences.SelectMany(s => s.Actions))
			{
				a.StartTime = toExecute;
			}

			_sequences[0].SetPlanningStatus(PlanningStep.Complete);

			return;
		}

		// Already planned sequences need no further solving.
		if (_sequences.All(seq => seq.IsPlanningComplete))
			return;

		// Waiting sequences are synchronized to the latest of their start times.
		if (_sequences.All(seq => seq.IsWait))
		{
			// Each waiting sequence must contain at least one WaitSyncAction, otherwise First
			// throws.
			var waitSyncActions = _sequences.Select(seq => seq.Actions.OfType<WaitSyncAction>().First()).ToList();
			var sequenceStartTimes = _sequences.Select(seq => seq.TimeToStart()).ToList();
			var groupStartTime = sequenceStartTimes.Max();

			for (var i = 0; i < waitSyncActions.Count; i++)
			{
				// The wait absorbs the gap to the group start, e.g. starts at 2 s and 5 s give
				// wait durations of 3 s and 0 s.
				waitSyncActions[i].SolvedDuration = groupStartTime - sequenceStartTimes[i];
				waitSyncActions[i].StartTime = sequenceStartTimes[i];
			}

			foreach (var seq in _sequences)
			{
				seq.StartTime = seq.TimeToStart();
			}

			foreach (var a in _sequences.SelectMany(s => s.Actions))
			{
				a.PlanningStatus = PlanningStep.Complete;
			}

			return;
		}
		
		// Solve object graph actions.
		if (_sequences.All(seq => seq.Actions.All(a => a is IObjectGraphModifyingAction)))
		{
			SolveObjectGraphAction(settings);
			
			foreach (var seq in _sequences)
			{
				foreach (var action in seq.Actions)
				{
					action.StartTime = toExecute;
				}
			}

			return;
		}
		
		// Solve mechanism modifications.
		if (_sequences.All(seq => seq.Actions.All(a => a is IMechanismModifyingAction)))
		{
			SolveAssemblyAction(settings);

			foreach (var seq in _sequences)
			{
				foreach (var action in seq.Actions)
				{
					action.StartTime = toExecute;
				}
			}
			
			return;
		}

		// Solve discretized path plans otherwise.
		var motionCount = _sequences.Sum(s => s.Motions.Count);
		// The lowest planning step over all sequences decides which steps are skipped below, so a
		// solve can resume where earlier solving left off.
		var status = GetCurrentPlanningStatus(settings);
		// Cached graphs and initial states are dropped so each solve rebuilds them from the
		// current kinematic actors.
		_coordinatedGroupKinematicGraphs.Clear();
		_coordinatedGroupInitialStates.Clear();

		var resolvePathDiscontinuity = false;

		// The loop runs at most twice: the second pass only happens when the first pass set
		// resolvePathDiscontinuity, and the re-check below is skipped once that flag is true, so
		// re-planning from the solved timeline is attempted once.
		while (true)
		{
			if (status < PlanningStep.PrimitiveGeometry)
			{
				SolveTarget(settings, resolvePathDiscontinuity);
			}
			else
			{
				Progress.ReportPreliminarySolvingCompletion(motionCount);
				Progress.ReportPrimitiveMotionGeometryCreation(motionCount);
			}

			if (settings.SkipTrajectorySolving)
				break;

			if (status < PlanningStep.BlendedGeometry)
				SolveBlendedGeometry(settings);

			Progress.ReportBlendedMotionGeometryCreation(motionCount);

			if (status < PlanningStep.ForwardKinematicsPath)
				SolveCartesianPath(settings);

			Progress.ReportForwardKinematicsSamplingCompletion(motionCount);

			if (status < PlanningStep.InverseKinematicsPath)
				SolveJointPath(settings);

			Progress.ReportInverseKinematicsSamplingCompletion(motionCount);

			// If the newly solved paths contain discontinuities, then solve the 
			// paths once more and resolve these from the solved timeline.
			if (!resolvePathDiscontinuity && status < PlanningStep.InverseKinematicsPath)
			{
				var hasPathDiscontinuity = false;

				foreach (var seq in _sequences.Where(seq => seq.IsMotion))
				{
					foreach (var m in seq.Motions)
					{
						if (m.Timeline.KeySamples.Any(s => s.Notifications != null && s.Notifications.Any(a => a is PathDiscontinuityAlert)))
							hasPathDiscontinuity = true;
					}
				}

				if (hasPathDiscontinuity)
				{
					resolvePathDiscontinuity = true;

					// Restarts from target solving with the flag set, so targets are re-planned
					// from the solved timeline before the later steps run again.
					continue;
				}
			}

			if (status < PlanningStep.Trajectory)
				SolveTrajectory(settings);

			Progress.ReportTrajectorySolvingCompletion(motionCount);

			if (status < PlanningStep.InterpolatedTrajectory)
				SolveInterpolatedTrajectory(settings);

			Progress.ReportTrajectoryInterpolationCompletion(motionCount);

			break;
		}

		// Action start times are laid out back to back from each sequence start; an action without
		// a known duration adds nothing, so the next action starts at the same time.
		foreach (var seq in _sequences)
		{
			var actionStartTime = seq.StartTime;

			foreach (var action in seq.Actions)
			{
				action.StartTime = actionStartTime;

				if (action is IKnownDurationAction da)
					actionStartTime += da.Duration;
			}
		}

		SetPlanningStatus(PlanningStep.Complete);

		// Run configured diagnoses on trajectory after solving the time line.
		var diagnoses = settings.Diagnoses?.Where(d => d.RunDuringSolving).ToList();
		Diagnostic? diagnosisAlert;
		var validationToken = settings.CancellationToken.Token;

		foreach (var seq in _sequences.Where(seq => seq.IsMotion))
		{
			validationToken.ThrowIfCancellationRequested();

			var parallelOptions = new ParallelOptions
			{
				MaxDegreeOfParallelism = DefaultSettings.Current.ParallelOptions.MaxDegreeOfParallelism,
				CancellationToken = settings.CancellationToken.Token
			};

			Parallel.ForEach(seq.Actions.OfType<IKnownDurationAction>(), parallelOptions, m => m.ExecutionProgress.ResizeWindow(m.Duration.Value));
			var sequenceMotionCount = seq.Motions.Count;
			// Assumes every motion sequence has at least one motion; an empty Motions list would
			// throw here.
			var lastMotion = seq.Motions[sequenceMotionCount - 1];
			JointPositions initializeJointPositions;

			// The actors are jogged to the same joint positions that GetInitialState uses for the
			// following sequence, so both must choose the same source under the same settings.
			if (settings.SkipTrajectorySolving || settings.SequenceSolvingSettings.UseTransitionalJointPositions)
			{
				initializeJointPositions = lastMotion.SolvedState.TransitionalKinematicState.JointPositions;
			}
			else
			{
				initializeJointPositions = lastMotion.GetFinalSample().JointPositions;
			}

			lastMotion.Actor.Jog(initializeJointPositions, lastMotion.KinematicActor, null, null);
			seq.SimulationGraph.SolvingState.KinematicActor.Jog(initializeJointPositions, lastMotion.KinematicActor,
				null, null);

			if (diagnoses is not null)
			{
				foreach (var d in diagnoses)
				{
					validationToken.ThrowIfCancellationRequested();
					diagnosisAlert = d.DiagnoseSequence(seq, validationToken);

					// A diagnosis only stops solving when it returned an alert, has a stop level
					// other than None and the alert severity reaches that level.
					if (diagnosisAlert is not null && d.StopLevel != AlertLevel.None && ((Alert)diagnosisAlert).Severity >= d.StopLevel)
						throw diagnosisAlert;
				}

				// Progress counts one unit per motion per diagnosis, e.g. 4 motions and 3
				// diagnoses report 12.
				Progress.ReportTrajectoryDiagnosisCompletion(sequenceMotionCount * diagnoses.Count);
			}
			
			foreach (var m in seq.Motions)
			{
				validationToken.ThrowIfCancellationRequested();
				m.ApplySolvedMotionSettings();
				m.SolvedState.UpdatePathSolvingNotificationsFromTimeline(m.Timeline);

				if (m.Timeline != null)
					m.Timeline.UpdateLastSampleNotificationsFromSolvedState(m.SolvedState);
			}
		}
	}

	private void SolveObjectGraphAction(SolvingSettings settings)
	{
		foreach (var seq in _sequences)
		{
			// If the solver was cancelled, then stop.
			settings.CancellationToken.Token.ThrowIfCancellationRequested();
			
			foreach (var a in seq.Actions.OfType<ObjectGraphAction>())
			{
				MatrixFrame? refLocation = null;

				// Without a preceding motion refLocation stays null and the action runs with its
				// own programmed locations.
				if (seq.PrecedingMotion is not null)
				{
					Objects.Reference? parentRef = a.Settings.Parent;

					if (a.Settings.Mechanism is not null)
						parentRef = a.Settings.Mechanism.ActiveEndPoint.Source as Objects.Reference;

					// Reads the first child before the multiple-children check, so an empty
					// Children array throws an index error rather than the not-implemented
					// exception.
					var child = a.Settings.Children[0];

					if (a.Settings.Children.Length > 1)
						throw new NotImplementedException("Object graph action with multiple children.");

					var solvedState = seq.PrecedingMotion.SolvedState;
					var graph = seq.SimulationGraph.SolvingState.KinematicActor;

					// A child connected to a movable parent is located relative to the parent as programmed.
					if (a.Settings.Operation == GraphOperation.Connect && graph.IsReferenceMovable(parentRef))
					{
						var childLocation = ((ILocatable)child).LocationInWorld(false);
						var parentLocation = GetProgrammedReferenceLocationFromSolvedState(parentRef, graph,
							solvedState.ValidatedKinematicState);

						refLocation = childLocation.RelativeTo(parentLocation);
					}
					// A child disconnected from a movable parent keeps its programmed location.
					else if (a.Settings.Operation == GraphOperation.Disconnect && graph.IsReferenceMovable(child as Objects.Reference))
					{
						refLocation = GetProgrammedReferenceLocationFromSolvedState(child, graph,
							solvedState.ValidatedKinematicState);
					}
				}

				a.Execute(null, refLocation);
				// The kinematic actor is expired after every change so later steps do not use a
				// graph built before the change.
				seq.SimulationGraph.SolvingState.ExpireKinematicActor();
			}

			seq.SetPlanningStatus(PlanningStep.Complete);
		}
	}

	private void SolveAssemblyAction(SolvingSettings settings)
	{
		foreach (var seq in _sequences)
		{
			// If the solver was cancelled, then stop.
			settings.CancellationToken.Token.ThrowIfCancellationRequested();

			foreach (var a in seq.Actions.OfType<AssemblyAction>())
			{
				MatrixFrame? hostLocation = null;

				if (seq.PrecedingMotion is not null)
				{
					var solvedState = seq.PrecedingMotion.SolvedState;
					var graph = seq.SimulationGraph.SolvingState.KinematicActor;

					if (a.Settings.LocationOnHost is not null)
					{
						if (a.Settings.Operation == AssemblyOperation.Connect)
						{
							// An explicit host socket wins; otherwise the host's active end point
							// is used only when the target is on the host.
							Connection? socket = a.Settings.SocketOnHost ?? (a.Settings.IsTargetOnHost ? a.Settings.Host.ActiveEndPoint : null);

							// A target connected to a socket is located relative to the socket as programmed.
							if (socket is not null)
							{
								var targetLocation = a.Settings.Target.Base.LocationInWorld(false);
								var locatable = GetProgrammedReferenceLocationFromSolvedState(socket.Target,
									graph, solvedState.ValidatedKinematicState);

								hostLocation = targetLocation.RelativeTo(locatable);
							}
						}
						else if (a.Settings.Operation == AssemblyOperation.Disconnect)
						{
							var target = a.Settings.Target ?? a.Settings.Host.EndEffector;

							// A target that is not a root of the host keeps its programmed location.
							if (!a.Settings.Host.Roots.Contains(target.Base))
							{
								hostLocation = GetProgrammedReferenceLocationFromSolvedState(target.Base,
									graph, solvedState.ValidatedKinematicState);
							}
						}
					}
				}

				a.Execute(null, hostLocation);
				// Expired after every assembly change so the next action and later planning see
				// the modified mechanism.
				seq.SimulationGraph.SolvingState.ExpireKinematicActor();
			}

			seq.SetPlanningStatus(PlanningStep.Complete);
		}
	}

	private void SolveTarget(SolvingSettings settings, bool resolvePathDiscontinuityFromSolvedTimeline = false)
	{
		foreach (var cg in _coordinatedGroups.Where(g => g.Any(s => s.IsMotion)))
		{
			// If the solver was cancelled, then stop.
			settings.CancellationToken.Token.ThrowIfCancellationRequested();

			EnsureInitialized(cg, settings, out var graph, out var initialStates);

			PathPlanner.PlanTargetCoordinatedSequences(initialStates, cg, graph,
				settings.TargetSolvingSettings, settings.CancellationToken.Token, Progress, resolvePathDiscontinuityFromSolvedTimeline);

			foreach (var s in cg)
			{
				// Both statuses are set in turn because target planning also produces the
				// primitive geometry.
				s.SetPlanningStatus(PlanningStep.Target);
			}

			foreach (var s in cg)
			{
				s.SetPlanningStatus(PlanningStep.PrimitiveGeometry);
			}
		}
	}

	private void SolveBlendedGeometry(SolvingSettings settings)
	{
		foreach (var cg in _coordinatedGroups.Where(g => g.Any(s => s.IsMotion)))
		{
			// If the solver was cancelled, then stop.
			settings.CancellationToken.Token.ThrowIfCancellationRequested();

			EnsureInitialized(cg, settings, out var graph, out _);

			PathPlanner.PlanBlendedCoordinatedSequences(cg, graph,
				settings.CancellationToken.Token, Progress);

			foreach (var s in cg)
			{
				s.SetPlanningStatus(PlanningStep.BlendedGeometry);
			}
		}
	}

	private void SolveCartesianPath(SolvingSettings settings)
	{
		// If no sequence has motions, then there is no path to sample.
		if (!_sequences.Any(s => s.IsMotion))
		{
			SetPlanningStatus(PlanningStep.Complete);

			return;
		}
		
		PathSampler.SampleSynchronousSequencesInCartesianSpace(_sequences, settings.KinematicInversionResolution,
			settings.CancellationToken.Token, Progress, IsFirstMotionSolved);
		
		SetPlanningStatus(PlanningStep.ForwardKinematicsPath);
	}

	private void SolveJointPath(SolvingSettings settings)
	{
		foreach (var cg in _coordinatedGroups.Where(g => g.Any(s => s.IsMotion)))
		{
			// If the solver was cancelled, then stop.
			var validationToken = settings.CancellationToken.Token;
			validationToken.ThrowIfCancellationRequested();
			EnsureInitialized(cg, settings, out var graph, out var initialStates);

			PathSampler.SampleCoordinatedSequencesInJointSpace(initialStates, cg, graph,
				settings.KinematicInversionResolution, settings.TargetSolvingSettings,
				validationToken, Progress, IsFirstMotionSolved);

			foreach (var s in cg)
				s.SetPlanningStatus(PlanningStep.InverseKinematicsPath);
		}
	}

	private void SolveTrajectory(SolvingSettings settings)
	{
		if (_sequences.Any(s => s.IsMotion))
		{
			TrajectoryPlanner.PlanCoordinatedSequences(_sequences, settings.CancellationToken.Token,
				Progress, false, IsFirstMotionSolved);
			SetPlanningStatus(PlanningStep.Trajectory);
		}
		else
		{
			SetPlanningStatus(PlanningStep.Complete);
		}
	}

	/// <summary>
	/// Interpolates trajectories between primitive points.
	/// </summary>
	private void SolveInterpolatedTrajectory(SolvingSettings settings)
	{
		foreach (var cg in _coordinatedGroups.Where(g => g.Any(s => s.IsMotion)))
		{
			// If the solver was cancelled, then stop.
			settings.CancellationToken.Token.ThrowIfCancellationRequested();
			EnsureInitialized(cg, settings, out var graph, out _);

			if (settings.TrajectoryInterpolationResolution is not null)
			{
				PathSampler.SampleCoordinatedSequencesInterpolatedTrajectory(cg, graph,
					settings.TrajectoryInterpolationResolution, settings.CancellationToken.Token, Progress, IsFirstMotionSolved);
			}
			else
			{
				PathSampler.SampleCoordinatedSequencesTrajectory(cg, settings.CancellationToken.Token,
					Progress);
			}

			foreach (var s in cg)
				s.SetPlanningStatus(PlanningStep.InterpolatedTrajectory);
		}
	}

	/// <summary>
	/// Sets the base locations of the sequences in the coordinated group. If 
	/// only one sequence is in the group, its kinematic graph is used. 
	/// Otherwise all kinematic graphs from the sequences are combined into a 
	/// representation of the coordinated group. Results are cached per group.
	/// </summary>
	/// <param name="coordinatedGroup">Sequences to initialize.</param>
	/// <param name="settings">Solving settings.</param>
	/// <param name="kinematicGraph">Outputs graph of coordinated group.</param>
	/// <param name="initialStates">Outputs initial state of each coordinated motion.</param>
	/// <returns>True once the group is initialized.</returns>
	private bool EnsureInitialized(List<Sequence> coordinatedGroup, SolvingSettings settings, out KinematicGraph kinematicGraph, out List<CompositeFrame> initialStates)
	{
		// The group list itself is the key, so the cache relies on reference identity of the same
		// list instance across steps.
		if (_coordinatedGroupKinematicGraphs.TryGetValue(coordinatedGroup, out kinematicGraph) &&
			_coordinatedGroupInitialStates.TryGetValue(coordinatedGroup, out initialStates))
		{
			return true;
		}

		foreach (var s in coordinatedGroup)
		{
			// We expose the initial AbsolutePosition of the mechanism so that we can convert 
			// locations in later steps.
			var pos = s.Motions[0].Actor.Base.LocationInWorld(false);
			// Non-motion sequences still get a base location and current action but are skipped
			// when setting motion actors.
			s.SimulationGraph.SolvingState.CurrentAction = s.IsMotion ? s.Motions[0] : s.Actions[0];
			s.SimulationGraph.SolvingState.KinematicActor.BaseLocation = pos;

			if (!s.IsMotion)
				continue;

			foreach (var m in s.Motions)
			{
				if (m.KinematicActor != null)
					m.KinematicActor.BaseLocation = pos;
			}
		}

		// The kinematic actors were coordinated by the sequencer into a group.
		if (coordinatedGroup.Count > 1)
		{
			var actors = coordinatedGroup.Select(s => s.SimulationGraph.SolvingState.KinematicActor).ToList();
			// Kinematic settings are taken from the first motion of the first sequence only and
			// must not be null.
			kinematicGraph = KinematicGraph.Combine(actors, coordinatedGroup[0].Motions[0].Settings.KinematicSettings!, out InverseSolverSettings _);
		}
		else
		{
			kinematicGraph = coordinatedGroup[0].SimulationGraph.SolvingState.KinematicActor;
		}

		// Set the kinematic graph for each motion of the group.
		foreach (var s in coordinatedGroup.Where(s => s.IsMotion))
			foreach (var m in s.Motions)
				m.KinematicGraph = kinematicGraph;
		
		// Create initial states of the group.
		if (coordinatedGroup.Count == 1)
		{
			initialStates = new List<CompositeFrame>(1)
			{
				GetInitialState(coordinatedGroup[0], settings)
			};
		}
		else
		{
			initialStates = coordinatedGroup.Select(cg => GetInitialState(cg, settings)).ToList();
		}

		// Cache for successive calls, e.g. from blending.
		_coordinatedGroupKinematicGraphs[coordinatedGroup] = kinematicGraph;
		_coordinatedGroupInitialStates[coordinatedGroup] = initialStates;

		return true;
	}

	private static CompositeFrame GetInitialState(Sequence sequence, SolvingSettings settings)
	{
		if (sequence.PrecedingMotion is not null)
		{
			JointPositions completesAt;

			// The condition order differs from Solve, but both pick transitional joint positions
			// when either flag is set.
			if (settings.SequenceSolvingSettings.UseTransitionalJointPositions || settings.SkipTrajectorySolving)
			{
				completesAt = sequence.PrecedingMotion.SolvedState.TransitionalKinematicState.JointPositions;
			}
			else
			{
				completesAt = sequence.PrecedingMotion.GetFinalSample().JointPositions;
			}

			var graph = sequence.SimulationGraph.SolvingState.KinematicActor;
			MatrixFrame result;

			if (settings.SequenceSolvingSettings.UseValidatedCartesianPosition)
			{
				Connection active;

				// With a stationary tool the end point comes from the first active mechanical
				// group rather than the whole graph; First throws if none is active.
				if (graph.HasStationaryTool)
				{
					active = graph.MechanicalGroups
						.First(m => m.IsActive).ActiveEndPoint;
				}
				else
				{
					active = graph.ActiveEndPoint;
				}

				result = GetProgrammedReferenceLocationFromSolvedState(active.Target, graph, sequence.PrecedingMotion.SolvedState.ValidatedKinematicState);
			}
			else
			{
				graph.ForwardSolver.Solve<MatrixFrame>(new ForwardSolverSettings(graph, completesAt, null, true), out ForwardSolverResults fk);

				if (graph.HasStationaryTool)
				{
					result = fk.GetEndPoint<MatrixFrame>(graph.MechanicalGroups
						.First(m => m.IsActive));
				}
				else
				{
					result = fk.GetEndPoint<MatrixFrame>(graph);
				}
			}

			return new CompositeFrame(new ReferencedFrame(result), completesAt);
		}

		// Without a preceding motion the actor's current position is used as the starting state.
		return sequence.Motions[0].Actor.GetCurrentPosition(true);
	}

	/// <summary>
	/// Provide a location of the given reference object as solved to 
	/// the current state of the kinematic graph after accounting for 
	/// any changes not involving inverse kinematic solving.
	/// </summary>
	private static MatrixFrame GetProgrammedReferenceLocationFromSolvedState(IObjectGraphVertex? reference, KinematicGraph currentKinematicActor, KinematicState lastKinematicState)
	{
		// Graph actions can occur after the last motion goal point, and because 
		// the kinematic actor is made during sequencing before triggering solving
		// they may have been applied to the KinematicActor object. We must account
		// for later changes to the kinematic actor via the flange position.
		var flanger = lastKinematicState.FlangePosition.Clone();
		var lastBase = lastKinematicState.ActorBasePosition;

		// Account for later change to kinematic actor ("flange frame").
		var base2flange = currentKinematicActor.BaseLocation.RelativeTo(lastBase);

		// An identity offset means the base did not move, so the flange is used unchanged.
		if (!base2flange.Equals(MatrixFrame.Identity))
			flanger = base2flange.Multiply(flanger);

		return currentKinematicActor.GetReferenceLocationFromFlangeLocation(reference, flanger);
	}

	private void SetPlanningStatus(PlanningStep planningStep)
	{
		foreach (var seq in _sequences)
			seq.SetPlanningStatus(planningStep);
	}

	private PlanningStep GetCurrentPlanningStatus(SolvingSettings? settings = null)
	{
		var result = PlanningStep.Complete;

		foreach (var seq in _sequences)
		{
			// The step is taken over all actions of each sequence; the minimum over sequences is
			// returned, and Complete is returned for no sequences.
			var step = ActionGraph.GetCurrentPlanningStatus(seq.Actions, seq.Actions.Count, 1);
			
			if (step < result)
				result = step;
		}

		return result;
	}
}
