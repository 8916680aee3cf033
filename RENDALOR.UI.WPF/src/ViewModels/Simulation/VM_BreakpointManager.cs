/*
 * Tracks breakpoints on a procedure's executed actions, lists only the actions that carry one, and
 * halts a running simulation when it passes one. The commands set or clear each action's
 * Breakpoint and then refresh the list. BreakIfNeeded is called with the current time. On the UI
 * context it checks the interval since its previous call, and at the first active breakpoint in
 * that interval it stops the executor and notifies the dashboard.
 */
using RENDALOR.Alerts;
using RENDALOR.Helpers;
using RENDALOR.Procedures.Actions;
using RENDALOR.Units;
using Prism.Commands;
using System;
using System.Linq;
using System.Windows.Input;

namespace RENDALOR.UI.WPF.ViewModels.Simulation {
    public class VM_BreakpointManager : VM_ExecutedProcedureUtilityBase {
        public VM_BreakpointManager(VM_ExecutedProcedure procedure) : base(procedure) {
            ClearCommand = new DelegateCommand(Clear);
            // Delete and Toggle both run ToggleBreakpoint, so Delete removes the breakpoint when
            // one is set and adds one otherwise.
            DeleteCommand = new DelegateCommand<VM_ExecutedAction>(ToggleBreakpoint);
            ToggleCommand = new DelegateCommand<VM_ExecutedAction>(ToggleBreakpoint);
        }

        /// <summary>
        /// Clears all breakpoints for the actions contained in the <see cref="VM_ExecutedProcedureUtilityBase.Procedure"/>.
        /// </summary>
        public ICommand ClearCommand { get; }

        public ICommand DeleteCommand { get; }

        public ICommand ToggleCommand { get; }

        #region Breakpoint Discretization
        /// <summary>
        /// Upper end of the interval already checked; an action breaks only if its start lies after
        /// this value and at or before the current time.
        /// </summary>
        private RENDALOR.Units.Time.s _lastVisitTime;
        /// <summary>
        /// True while a break is being handled, so a call that arrives during the stop or step does
        /// nothing.
        /// </summary>
        private bool _isBreaking;
        internal void BreakIfNeeded(RENDALOR.Units.Time.s time)
        {
            if (!_isBreaking)
            {
                AsyncHelpers.Invoke(Procedure.SimulationDashboard.UISyncContext, () =>
                {
                    foreach (var action in ActionsView.OfType<VM_ExecutedAction>().ToList())
                    {
                        // Example: with last visit 2.0 and time 3.5, an action starting at 3.0
                        // with an active breakpoint breaks; the next call at 4.0 skips it because
                        // 3.0 is not after 3.0.
                        if (action.Action.StartTime <= time && action.Action.StartTime > _lastVisitTime && action.Breakpoint.IsActive)
                        {
                            try
                            {
                                _isBreaking = true;
                                Procedure.SimulationDashboard.Executor.StopExecution();
                                Procedure.OnControlGroupExecutionProgressed();
                                Procedure.SimulationDashboard.OnPropertyChanged(nameof(VM_SimulationDashboard.IsExecuting));

                                var discretizedTime = 0.001d;
                                // An action starting at 3.0 is stepped to 3.001; actions lasting
                                // 0.001 or less, or without a known duration, are left stopped at
                                // their start.
                                if (action.Action is IKnownDurationAction e && e.Duration > 0.001)
                                {
                                    // For actions of known duration, we need to break during the execution of the action, to prevent halting an action in an unrecoverable state.
                                    Procedure.SimulationDashboard.StepTo(action.Action.StartTime + discretizedTime, action.Action, Procedure.Procedure, true);
                                }
                                _lastVisitTime = action.Action.StartTime;
                                return;
                            }
                            finally
                            {
                                _isBreaking = false;
                            }
                        }
                    }

                    // Reached only when no breakpoint fired, so a break keeps the window at the
                    // breaking action's start.
                    _lastVisitTime = time;
                });
            }
        }
        #endregion

        #region Breakpoint Commands
        private void Clear()
        {
            foreach(var action in Procedure.Actions)
            {
                RemoveBreakpoint(action);
            }
            Refresh();
        }

        private void RemoveBreakpoint(VM_ExecutedAction action)
        {
            action.Breakpoint = null;
        }

        internal void ToggleBreakpoint(VM_ExecutedAction action)
        {
            if(action.HasBreakpoint)
            {
                RemoveBreakpoint(action);
                Refresh();
            }
            else
            {
                action.Breakpoint = new VM_Breakpoint();
                Refresh();
            }
        }
        #endregion

        #region Filter
        /// <summary>
        /// Only actions with a breakpoint pass, which is why each breakpoint change is followed by
        /// Refresh.
        /// </summary>
        protected override bool FilterAction(VM_ExecutedAction action)
        {
            return action.HasBreakpoint;
        }
        #endregion
    }
}
