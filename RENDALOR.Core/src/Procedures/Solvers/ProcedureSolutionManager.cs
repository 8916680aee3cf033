using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using RENDALOR.Control;
using RENDALOR.Control.Subsystems.Execution;
using RENDALOR.Motion.Planning.Settings;
using RENDALOR.Procedures.Executors;
using RENDALOR.Runtime;
using RENDALOR.Tasks;

namespace RENDALOR.Procedures.Solvers {
    public class ProcedureSolutionManager : IDisposable {
      #region events

      /// <summary>
      /// This event is fired when a procedure has started being solved.
      /// </summary>
      public event EventHandler SolvingStarted;

      /// <summary>
      /// This event is fired when a procedure solution progress has changed.
      /// </summary>
      public event EventHandler SolvingProgressed;

      /// <summary>
      /// This event is fired when the solver processor has stopped solving.
      /// </summary>
      public event EventHandler SolvingStopped;

      /// <summary>
      /// This event is fired when a procedure has been fully solved by the solver processor.
      /// </summary>
      public event EventHandler SolvingCompleted;

      /// <summary>
      /// This event is fired when the solver processor has reset.
      /// </summary>
      public event EventHandler SolvingReset;
      
      #endregion

      private int _procedureGroupHash = 0;
      private readonly Action _onSolvingTerminated = null;
      private readonly ControlGroup Group;
      private SolvingSettings _solvingSettings;
      [DataMember] public SolvingSettings SolvingSettings
      {
         get => _solvingSettings;
         set
         {
            // Assigning any value cancels the current token, even when the same settings object is
            // assigned again. Any solve running under the old settings is therefore stopped.
            if (_solvingSettings?.CancellationToken.IsCancellationRequested == false)
               _solvingSettings.CancellationToken.Cancel();
            if (object.Equals(_solvingSettings, value))
               return;
            
            _solvingSettings = value;
         }
      }

      public bool IsSolving => Solver?.IsSolving ?? false;
      public bool CanExecute => Solver?.CanExecute ?? false;

      public NormalizedProgress SolvingProgress => Solver?.Progress;
      public ProcedureSolverBase Solver { get; private set; } = null;

      public IReadOnlyList<Procedure> Procedures { get; private set; } = null;

      bool _isNotifyingProgress = false;
      protected bool IsBeingDisposed = false;

      public ProcedureSolutionManager(ControlGroup group, SolvingSettings solvingSettings = null, Action onSolvingTerminated = null)
      {
         Group = group;
         SolvingSettings = solvingSettings ?? new SolvingSettings();
         _onSolvingTerminated = onSolvingTerminated;
      }

      public bool SetProcedures() => SetProcedures(Group.Controllers.Select(c => c.Executor).
                                     OfType<IProcedureExecutingSubsystem>().
                                     SelectMany(e => ((IProcedureExecutionManager)e).Procedures).ToList());
      
      public bool SetProcedures(IReadOnlyList<Procedure> procedures)
      {
         // The procedures cannot be replaced while a solve is running. False tells the caller the
         // set was left untouched.
         if (IsSolving)
            return false;

         var hash = GetProcedureGroupHashSum(procedures);
         // When the procedure set is unchanged, the existing solver is kept so that CreateSolver
         // can reuse it.
         if (hash == _procedureGroupHash && Procedures != null)
            return true;

         _procedureGroupHash = hash;
         this.Procedures = procedures;
         // Clearing the solver makes the next CreateSolver call build a new one for the changed
         // procedures.
         Solver = null;

         return true;
      }

      /// <summary>
      /// The per-procedure hashes are added, so the result does not depend on the order of the
      /// procedures. The sum wraps silently on overflow, and an empty list gives 0. For example,
      /// hashes 5 and 7 in either order both give 12.
      /// </summary>
      private int GetProcedureGroupHashSum(IEnumerable<Procedure> procedures)
      {
         var sum = 0;
         foreach (var p in procedures)
            sum += p.GetHashCode();

         return sum;
      }

      #region methods

      /// <summary>
      /// This method starts solving the procedures.
      /// </summary>
      /// <param name="settings">The settings specifying how to solve the procedure.</param>
      public void StartSolution(SolvingSettings settings = null)
      {
         try
         {
            // cancel the previous operation if it is still running.
            if (IsSolving)
               Solver.CancelSolution();

            // The write lock is taken only after any running solve has been cancelled, so a
            // cancelled solver does not hold up the timeout while the procedures are collected and
            // solved.
            if (!Session.Current.ControlGroup.ControlLock.Lock.TryEnterWriteLock(Session.Current.ControlGroup.ControlLock.LockRequestTimeOut))
               throw new MemberAccessException("Procedure solving failed as the lock on the procedures could not be obtained.");

            // cancel previous solving if needed and recreate the solver as needed.
            if (settings != null && !object.Equals(SolvingSettings, settings))
               SolvingSettings = settings;
            if (SolvingSettings == null)
               SolvingSettings = new SolvingSettings();
            // A token cancelled by the setter or by an earlier cancel must be reset before
            // solving, or the new solve would see it as already cancelled.
            if (SolvingSettings.CancellationToken.IsCancellationRequested)
               SolvingSettings.ResetCancellationToken(true);

            SetProcedures();
            Solver = SolvingSettings.CreateSolver(Solver, Procedures.ToArray());

            SolvingStarted?.Invoke(this, null);

            Solver.Solve(OnProcedureSolvingProgressed);

            Session.Current.ControlGroup.ControlLock.Lock.ExitWriteLock();
         }
         catch (MemberAccessException)
         {
            throw;
         }
         catch (Exception)
         {
            Session.Current.ControlGroup.ControlLock.Lock.ExitWriteLock();
            throw;
         }
         finally
         {
            // This runs on success, on failure and on a lock timeout alike. SolvingCompleted is
            // raised only when the solver ends up executable, while SolvingStopped is always
            // raised.
            Session.Current.ControlGroup.Executor?.ResetExecution();

            _onSolvingTerminated?.Invoke();
            if (Solver?.CanExecute ?? false)
               SolvingCompleted?.Invoke(this, null);

            SolvingStopped?.Invoke(this, null);
         }
      }

      /// <summary>
      /// This method cancels an ongoing procedure solution.
      /// </summary>
      public void CancelSolution()
      {
         Solver?.CancelSolution();
      }

      /// <summary>
      /// This method cancels and resets a procedure solution.
      /// </summary>
      public void ResetSolution()
      {
         Solver?.Reset(true);
         SolvingReset?.Invoke(this, null);
      }
      
      /// <summary>
      /// This event is fired when the procedure solution progress has changed.
      /// </summary>
      /// <param name="sender">The event object sender.</param>
      /// <param name="normalizedProgress">The solution's normalized progress.</param>
      private void OnProcedureSolvingProgressed(object sender, double normalizedProgress)
      {
         NotifyProcedureSolvingProgress();
      }
      
      private void NotifyProcedureSolvingProgress()
      {
         // This guard blocks reentrant notifications when a SolvingProgressed handler triggers
         // further progress on the same thread. Any progress raised while a notification is
         // running is dropped, not queued.
         if (_isNotifyingProgress)
            return;

         try
         {
            _isNotifyingProgress = true;
            SolvingProgressed?.Invoke(this, null);
         }
         finally
         {
            _isNotifyingProgress = false;
         }
      }

      #endregion

      #region dispose

      /// <summary>
      /// Performs application-defined tasks associated with freeing, releasing, or
      /// resetting unmanaged resources.
      /// </summary>
      public void Dispose()
      {
         // A second Dispose call returns here, so the solution is cancelled only once.
         if (IsBeingDisposed)
            return;

         IsBeingDisposed = true;
         Dispose(true);
      }

      /// <summary>
      /// Catch-and-release method for disposing objects.
      /// </summary>
      /// <param name="disposeManagedResources">Are managed resources disposed?</param>
      protected virtual void Dispose(bool disposeManagedResources)
      {
         if (disposeManagedResources)
         {
            CancelSolution();

            SolvingStarted = null;
            SolvingProgressed = null;
            SolvingCompleted = null;
         }
      }

      #endregion
    }
}
