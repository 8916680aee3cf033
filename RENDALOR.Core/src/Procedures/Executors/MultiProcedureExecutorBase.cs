/*
 * Runs several procedures together under one clock and one state. Each clock tick advances a
 * scaled visit time and ticks only the procedures that are still running, then checks whether
 * every procedure has completed. The ExecutionState setter is the central point: it starts or
 * stops the clock, raises notifications unless silent, handles looping, and pushes the new state
 * to every procedure's executor. Manual stepping stops execution, sets the state to Jumping, moves
 * every procedure silently to a target time, then sets the state back and clears the stepping
 * targets.
 */
using RENDALOR.Control.Subsystems.Execution;
using RENDALOR.Events;
using RENDALOR.Procedures.Actions;
using RENDALOR.Timing;
using RENDALOR.Units.Time;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;

namespace RENDALOR.Procedures.Executors;

[DataContract()]
public abstract class MultiProcedureExecutorBase : ExecutionManagerBase, IProcedureExecutionManager
{
    [JsonConstructor]
    public MultiProcedureExecutorBase()
    {
    }

    protected MultiProcedureExecutorBase(IEnumerable<Procedure> procedures)
    {
        // A null sequence leaves Procedures empty instead of throwing.
        if (procedures == null) return;

        foreach (var procedure in procedures)
            Procedures.Add(procedure);
    }

    [DataMember()]
    public ObservableCollection<Procedure> Procedures { get; } = [];

    IReadOnlyCollection<Procedure> IProcedureExecutionManager.Procedures => Procedures;

    private bool _loop;
    [DataMember()]
    public bool Loop
    {
        get { return _loop; }
        set
        {
            _loop = value;
            // The value is always stored; only the notification is suppressed while silent.
            if (!IsSilent) NotifyLoopModeChanged();
        }
    }

    private double _timeRatio = 1.0;
    [DataMember()]
    public double TimeRatio
    {
        get { return _timeRatio; }
        set
        {
            _timeRatio = value;
            if (!IsSilent) NotifyTimeRatioChanged();
        }
    }

    /// <summary>
    /// When true, OnTick advances by the measured tick duration; otherwise it uses the theoretical
    /// duration.
    /// </summary>
    public bool UseRealTime { get; set; } = true;

    internal abstract Clock Clock { get; }

    public override bool IsExecuting => ExecutionState == ProcedureVisitState.Running || ExecutionState == ProcedureVisitState.Jumping;
    public override bool IsExecutionComplete => ExecutionState == ProcedureVisitState.Complete;


    public s CurrentVisitTime { get; private set; }

    public s ExecutionTime => CurrentVisitTime;

    private ProcedureVisitState _state = ProcedureVisitState.Stopped;
    public ProcedureVisitState ExecutionState
    {
        get { return _state; }
        private set
        {
            // Setting the current state again does nothing, so the clock is not restarted and the
            // state is not pushed to the procedures again.
            if (_state == value) return;

            if (_state == ProcedureVisitState.Running)
            {
                if (value == ProcedureVisitState.Complete && !IsSilent) NotifyCompleted();

                // Looping applies only when the current session has exactly one controller. That
                // session executor is reset, the procedures get the still-Running state back, and
                // the method returns before _state changes, so the clock keeps running.
                if (value == ProcedureVisitState.Complete && Loop && RENDALOR.Runtime.Session.Current.ControlGroup.Controllers.Count == 1)
                {
                    RENDALOR.Runtime.Session.Current.ControlGroup.Executor.ResetExecution();
                    foreach (var procedure in Procedures)
                        procedure.Executor.State = _state;
                    return;
                }

                // Any change away from Running stops the clock. Null is tolerated here, but Start
                // below requires a clock.
                Clock?.Stop();
                if (!IsSilent) NotifyStopped();
            }
            else if (value == ProcedureVisitState.Running)
            {
                Clock.Start();
            }
            
            _state = value;
            foreach (var procedure in Procedures)
                procedure.Executor.State = _state;
        }
    }


    /// <summary>
    /// Prevents a second completion transition if setting Complete leads back into this method, for
    /// example through a loop reset.
    /// </summary>
    private bool _isCompleting;
    protected virtual void OnAllProceduresStepped()
    {
        if (!_isCompleting)
        {
            // All is true for an empty collection, so an executor with no procedures is marked
            // Complete on the first check.
            if (Procedures.All(p => p.Executor.State == ProcedureVisitState.Complete))
            {
                try
                {
                    _isCompleting = true;
                    ExecutionState = ProcedureVisitState.Complete;
                }
                finally { _isCompleting = false; }
            }
        }

        // Progress is reported on every call, whether or not completion happened.
        if (!IsSilent) NotifyProgressed();
    }


    private bool _isStepping;
    protected internal bool OnTick(object sender, Events.Arguments args)
    {
        // A tick that arrives while another is still being handled is dropped, returns false and
        // adds no time.
        if (_isStepping) return false;
        
        try
        {
            _isStepping = true;

            // Throws InvalidCastException if the clock passes arguments of any other type.
            RENDALOR_ClockEventArguments clockArgs = (RENDALOR_ClockEventArguments)args;
            s nextVisitDuration;
            if (UseRealTime) nextVisitDuration = clockArgs.Duration;
            else nextVisitDuration = clockArgs.TheoreticalDuration;

            // Example: a 0.1 s tick with TimeRatio 2 adds 0.2 s, and a ratio of 0 freezes time.
            // Procedures receive this absolute time, not the increment.
            CurrentVisitTime += nextVisitDuration * TimeRatio;

            foreach (var procedure in Procedures.Where(p => p.Executor.State == ProcedureVisitState.Running))
                procedure.Executor.OnTick(CurrentVisitTime);

            OnAllProceduresStepped();
        }
        finally { _isStepping = false; }
        return true;
    }


    public override void StartExecution()
    {
        foreach (var procedure in Procedures)
            procedure.Executor.PrepareRun();

        // Procedures and tasks are prepared before the state becomes Running, because that
        // transition starts the clock.
        PrepareCompletedTask();

        if (!IsSilent) NotifyStarted();
        PrepareStoppedTask();
        ExecutionState = ProcedureVisitState.Running;
    }

    public override void StopExecution()
    {
        ExecutionState = ProcedureVisitState.Stopped;
    }

    public override void ResetExecution()
    {
        foreach (var procedure in Procedures)
            procedure.Executor.Reset(true);
        
        CurrentVisitTime = 0.0;
        
        PrepareCompletedTask();
        // Runs the completion check and sends a progress notification for the reset times.
        // ExecutionState itself is not changed here.
        OnAllProceduresStepped();

        if (!IsSilent) NotifyReset();
    }


    public bool CanExecutionStep()
    {
        return true;
    }
    public s? GetBackwardsStepDuration(out Actions.Action? adjacentAction, out Procedure? adjacentProcedure, bool toKnownDurationAction = true)
        => MultiProcedureExecutionHelpers.GetStepDuration(this, false, out adjacentAction, out adjacentProcedure, toKnownDurationAction);
    public s? GetForwardsStepDuration(out Actions.Action? adjacentAction, out Procedure? adjacentProcedure, bool toKnownDurationAction = true)
        => MultiProcedureExecutionHelpers.GetStepDuration(this, true, out adjacentAction, out adjacentProcedure, toKnownDurationAction);

    public bool StepNext()
        => Step(true);
    public bool StepPrevious()
        => Step(false);
    /// <summary>
    /// True steps forward. Returns true only if a step duration was found.
    /// </summary>
    private bool Step(bool direction)
    {
        if (!CanExecutionStep()) throw ProcedureVisitor.AsynchronousProcedureSteppingException;

        StopExecution();
        Clock.Reset();
        // Jumping is not Running, so the setter does not restart the clock, but IsExecuting
        // reports true during the jump.
        ExecutionState = ProcedureVisitState.Jumping;

        s? duration;
        Actions.Action? nextAction;
        if (direction)
            duration = GetForwardsStepDuration(out nextAction, out _);
        else
            duration = GetBackwardsStepDuration(out nextAction, out _);

        if (duration != null)
        {
            // Example: a backward duration of 2 s at time 10 s gives a target of 8 s.
            if (!direction) duration = -duration;
            s nextTime = CurrentVisitTime + duration.Value;
            StepTo(nextTime, nextAction);
        }
        else if (!direction || Loop)
        {
            ResetExecution();
        }

        // After a step the state always ends as Stopped. Going from Jumping to Stopped does not
        // touch the clock.
        ExecutionState = ProcedureVisitState.Stopped;
        return duration != null;
    }


    /// <inheritdoc cref="IProcedureExecutionManager.StepTo(Actions.Action, Procedure)"/>
    public bool StepTo(Actions.Action action, Procedure? procedure)
        => StepTo(action.StartTime, action, procedure);
    public bool StepTo(s time, Actions.Action? action = null, Procedure? targetProcedure = null, bool? direction = null)
    {
        if (!CanExecutionStep()) return false;

        // Only a Running state is set again afterward; any other state stays as the stepping left
        // it.
        var lastState = ExecutionState;
        bool stepping = true;

        Procedure? discardedProcedure = null;
        // The target procedure is stepped first and is then skipped in the loop so it is not
        // stepped twice. A target that is not in Procedures is ignored.
        if (targetProcedure != null)
        {
            if (this.Procedures.Contains(targetProcedure))
            {
                discardedProcedure = targetProcedure;
                stepping &= StepTo(targetProcedure, time, action, direction);
            }
        }
        
        foreach (var procedure in this.Procedures.Where(p => !Equals(p, discardedProcedure)))
        {
            stepping &= StepTo(procedure, time, action, direction);
        }

        // The time is set to the target even if a procedure did not reach it, which the returned
        // flag reports.
        CurrentVisitTime = time; // just in case
        
        if (lastState == ProcedureVisitState.Running)
            ExecutionState = lastState;

        foreach (var procedure in Procedures)
        {
            procedure.Executor.SteppingToProcedure = null;
            procedure.Executor.SteppingToAction = null;
        }
        
        // Checks for completion at the new position and reports progress.
        OnAllProceduresStepped();

        return stepping;
    }
    private bool StepTo(Procedure procedure, s time, Actions.Action? action = null, bool? direction = null)
    {
        bool stepping = true;
        // Each procedure is stepped silently and without forced synchronous execution. The finally
        // block restores the saved flag even if stepping throws, but IsSilent is always reset to
        // false, not to its earlier value.
        var safetyFlag = procedure.Executor.EnforceSynchronousExecution;
        try
        {
            procedure.Executor.IsSilent = true;
            procedure.Executor.EnforceSynchronousExecution = false;
            stepping &= procedure.Executor.StepTo(time, action, direction);
        }
        finally
        {
            procedure.Executor.IsSilent = false;
            procedure.Executor.EnforceSynchronousExecution = safetyFlag;
        }
        return stepping;
    }
    
    
    public override void Dispose()
    {
        Dispose(disposeProcedures: true, disposeManagedResources: true);
    }
    protected virtual void Dispose(bool disposeProcedures, bool disposeManagedResources)
    {
        // When managed resources are not disposed, nothing happens here and the base Dispose is
        // not called either.
        if (!disposeManagedResources) return;
        
        if (disposeProcedures)
        {
            // Iterates over a copy because removing items from the ObservableCollection while
            // enumerating it would throw.
            foreach (var procedure in this.Procedures.ToList())
            {
                this.Procedures.Remove(procedure);
                procedure.Dispose();
            }
        }
        base.Dispose(disposeManagedResources);
    }
}
