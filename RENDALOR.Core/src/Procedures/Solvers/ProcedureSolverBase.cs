/*
 * Base for solvers that evaluate a list of procedures: it tracks whether solving is running,
 * handles cancellation and progress, and raises StateChanged with a snapshot of the solver.
 * Subclasses implement Solve. The constructor takes over the progress object from a prior instance
 * and then calls Reset, which clears solving caches unless the prior instance had equal settings.
 * The static helpers decide whether an action may extend a continuous sequence: terminators such
 * as waits, blocking actions and mechanism or object-graph changes end it, and consecutive motions
 * must blend and share sync and kinematic configuration.
 */
using RENDALOR.Alerts;
using RENDALOR.Alerts.PathPlanning;
using RENDALOR.Tasks;
using RENDALOR.Diagnosis;
using RENDALOR.Procedures.Actions;
using RENDALOR.Motion.Planning;
using RENDALOR.Motion.Planning.Settings;
using RENDALOR.Motion.Settings;
using RENDALOR.Objects;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Action = RENDALOR.Procedures.Actions.Action;

namespace RENDALOR.Procedures.Solvers {
	public abstract class ProcedureSolverBase : Identified, INotifyStateChanged<IProcedureSolverState> {
		private EventHandler _stateChanged;
		public event EventHandler StateChanged {
			// Lock-free subscribe: the loop retries until no other thread has replaced the
			// delegate between the read and the CompareExchange.
			add { EventHandler handler; EventHandler newHandler;
				do {
					handler = _stateChanged;
					newHandler = (EventHandler)Delegate.Combine(handler, value);
				} while(handler != Interlocked.CompareExchange(ref _stateChanged, newHandler, handler));
			}
			remove { EventHandler handler; EventHandler newHandler;
				do {
					handler = _stateChanged;
					newHandler = (EventHandler)Delegate.Remove(handler, value);
				} while (handler != Interlocked.CompareExchange(ref _stateChanged, newHandler, handler));
			}
		}
		public void NotifyStateChanged() { NotifyStateChanged(null); }
		/// <summary>
		/// With a null state a fresh snapshot is built; because of the null-conditional call, no
		/// snapshot is built when nobody is subscribed.
		/// </summary>
		public void NotifyStateChanged(IProcedureSolverState state){ _stateChanged?.Invoke(this, new StateChangedEventArguments(state ?? GetCurrentState())); }
		/// <summary>Purges the collection of <see cref="StateChanged"/> subscribers.</summary>
		public void ClearStateChangeSubscriptions() => _stateChanged = null;

		IState INotifyStateChanged.GetCurrentState() => GetCurrentState();
		public IProcedureSolverState GetCurrentState() => new ProcedureSolverState(this);

		public abstract void Solve(EventHandler<double> onProgress = null);

		#region Properties

		private IReadOnlyList<Procedure> _procedures;
		private bool _isSolving;
		private ProcedureSolvingProgress _progress;
		private bool _isCancellingSolution;

		protected ProcedureSolverBase(ProcedureSolverBase priorInstance, IReadOnlyList<Procedure> procedures, SolvingSettings settings) {
			_procedures = procedures;
			// The prior progress object is reused here and then reset by the Reset call below,
			// rather than being replaced.
			_progress = priorInstance?.Progress;

			Settings = settings;
			// Settings must be assigned before Reset, which uses it. Solving caches are kept only
			// when a prior instance exists and its settings equal the new ones; execution state is
			// reset in every case.
			Reset(priorInstance == null || priorInstance.Settings == null || !(priorInstance.Settings).Equals(settings));
		}

		/// <summary>
		/// Gets or sets the list of procedures that need to be evaluated by the <see cref="ProcedureSolverBase"/>.
		/// </summary>
		public IReadOnlyList<Procedure> Procedures {
			get { return _procedures; }
			protected set {
				// Assigning the same list, or an equal one, raises no change notifications.
				if(Equals(_procedures, value))
					return;
				_procedures = value;

				OnPropertyChanged(nameof(CanExecute));
				OnPropertyChanged(nameof(Procedures));
				OnPropertyChanged(nameof(Progress));
			}
		}
		/// <summary>
		/// Gets the <see cref="SolvingSettings"/> used for the inverse kinematics solver.
		/// </summary>
		public SolvingSettings Settings { get; }


		/// <summary>
		/// Gets wheter the <see cref="ProcedureSolverBase"/> is actively solving.
		/// </summary>
		public bool IsSolving {
			get { return _isSolving; }
			protected set {
				if(_isSolving == value)
					return;
				_isSolving = value;

				OnPropertyChanged(nameof(IsSolving));
			}
		}

		/// <summary>
		/// Returns whether the <see cref="ProcedureSolverBase"/> is ready to execute based on available solutions.
		/// </summary>
		public virtual bool CanExecute => Procedures.All(procedure => procedure.IsSolved);

		/// <summary>
		/// Gets the <see cref="ProcedureSolvingProgress"/> of the <see cref="ProcedureSolverBase"/>.
		/// </summary>
		public ProcedureSolvingProgress Progress => _progress = _progress ?? new ProcedureSolvingProgress(Procedures, Settings?.Diagnoses, null);

		/// <summary>
		/// Returns whether actions can be directly executed before the <see cref="ProcedureSolverBase"/> is done solving.
		/// </summary>
		public virtual bool ExecuteDuringSolving { get; } = true;
		#endregion

		public virtual void NotifyActionExecution(Action action, bool skipSolving) {}

		public void CancelSolution() {
			// The flag blocks re-entrant calls while the token's cancel and the IsSolving change
			// notification run; an idle solver is left untouched.
			if(_isCancellingSolution || !IsSolving)
				return;
			try {
				_isCancellingSolution = true;
				Settings?.CancellationToken?.Cancel();
				IsSolving = false;
			}
			finally {
				_isCancellingSolution = false;
			}
		}

		public virtual void Reset(bool clearSolvingCache) {
			// Without procedures, nothing is reset, including the cancellation token and the
			// progress.
			if(Procedures == null) { return; }
			foreach(Procedure procedure in Procedures) {
				procedure.ResetExecution();
				if(clearSolvingCache) { procedure.ResetSolving(); }
			}
			Settings.ResetCancellationToken(true);
			Progress?.Reset();
		}

		/// <summary>
		/// Returns whether the action was appended. addedMotion is set only when a motion is
		/// appended, and notifications only when a motion is rejected for a discontinuity;
		/// rejections caused by terminators produce no alert.
		/// </summary>
		internal static bool AddActionToSequence(List<Action> sequence, Action action, Action previousAction, MotionAction precedingMotion, out MotionAction addedMotion, out List<Alert> notifications) {
			var result = true;
			addedMotion = null;
			notifications = null;
			// The first action of a sequence is always accepted, even when it is a terminator.
			if(previousAction == null) {
				sequence.Add(action);
				addedMotion = action as MotionAction;
			}
			else if(IsActionSequenceTerminator(previousAction, false)) {
				result = false;
			}
			else if(IsActionSequenceTerminator(action, true)) {
				result = false;
			}
			else {
				switch (action) {
					case MotionAction currentMotion: {
						// Continuity is checked against the previous action if it is a motion,
						// otherwise against the last motion added, so motions separated by other
						// actions must still match.
						var otherMotion = (previousAction as MotionAction ?? precedingMotion);
						if(otherMotion != null) {
							// Missing blend settings count as no blending.
							var hasBlending = otherMotion.Settings.BlendSettings?.IsZeroed == false;
							var hasSameSync = Equals(otherMotion.Sync, currentMotion.Sync);
							// Each hash code is null when kinematic settings are absent, and two
							// nulls compare equal.
							long? configurationA = otherMotion.Settings.KinematicSettings?.GetMechanismCombinationHashCode();
							long? configurationB = currentMotion.Settings.KinematicSettings?.GetMechanismCombinationHashCode();
							var hasSameConfiguration = configurationA == configurationB;
							result = hasBlending & hasSameSync & hasSameConfiguration;
							if(!result) {
								// For example, a motion whose blending and configuration match but
								// whose sync differs gets the message "Discontinuity has been
								// found for : Sync settings ." listing only the failed checks.
								string[] discontuities = new string[] {
									hasBlending ? null : "Blend settings",
									hasSameSync ? null : "Sync settings ",
									hasSameConfiguration ? null : "Kinematic settings"
								};
								notifications = new List<Alert> {
									new SequenceSchedulingAlert(AlertLevel.Warning, $"Motion {((Identified)currentMotion).Identity.Alias} has not been added to the sequence.", $"Discontinuity has been found for : {string.Join(", ", discontuities.Where(r => r != null))}.")
								};
							}
						}
						if(result) {
							addedMotion = currentMotion;
							sequence.Add(action);
						}
						break;
					}
					// Action sets and other non-motion actions are appended without any continuity
					// check.
					case ActionSet actionSet:
						sequence.Add(actionSet);
						break;
					default:
						sequence.Add(action);
						break;
				}
			}
			return result;
		}
		/// <summary>
		/// The order of checks matters: mechanism or object-graph changes and waits always
		/// terminate; a motion terminates when its blending is zeroed or missing; an action set
		/// never terminates even if it is also blocking; other blocking actions terminate; all
		/// remaining actions do not.
		/// </summary>
		public static bool IsActionSequenceTerminator(Action action, bool skipMotionCheck) {
			var result = false;
			if(action is IMechanismModifyingAction || action is IObjectGraphModifyingAction) {
				return true;
			}
			else if(action is IWaitAction) {
				result = true;
			}
			else if (action is MotionAction motionAction) {
				// For the incoming action, a motion's own blending does not matter; its continuity
				// is checked against the earlier motion in AddActionToSequence.
				if(skipMotionCheck){ return false; }
				result = motionAction.Settings.BlendSettings?.IsZeroed ?? true;
			}
			else if (action is ActionSet) {
				result = false;
			}
			else if(action is IBlockingAction) {
				result = true;
			}
			return result;
		}
	}
}
