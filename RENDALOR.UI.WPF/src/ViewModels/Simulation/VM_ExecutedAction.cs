/*
 * Wraps one procedure action for the simulation view, exposing its text, nesting, execution and
 * alert state plus an optional breakpoint. Setters raise change notifications only when the value
 * changes, and also notify the properties derived from them. Alerts are copied from the action
 * into a lock-guarded collection that WPF may read across threads, and equality and hashing both
 * defer to the wrapped action.
 */
using RENDALOR.Alerts;
using RENDALOR.Procedures.Actions;
using RENDALOR.Procedures.Solvers;
using RENDALOR.UI.ViewModels;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Data;
using Alert = RENDALOR.Alerts.Alert;

namespace RENDALOR.UI.WPF.ViewModels.Simulation
{
    public class VM_ExecutedAction : VM_Base, IEquatable<RENDALOR.Procedures.Actions.Action>, IEquatable<VM_ExecutedAction>
    {
        double _searchWeight;
        public double SearchWeight
        {
            get => _searchWeight;
            internal set
            {
                if (_searchWeight != value)
                {
                    _searchWeight = value;
                    OnPropertyChanged(nameof(SearchWeight));
                }
            }
        }

        public int Index { get; }

        int _nestingLevel;
        public int NestingLevel
        {
            get => _nestingLevel;
            protected set
            {
                if (_nestingLevel != value)
                {
                    _nestingLevel = value;
                    OnPropertyChanged(nameof(NestingLevel));
                }
            }
        }

        public virtual RENDALOR.Procedures.Actions.Action Action { get; }

        public string TypeAlias => Action?.TypeAlias;

        /// <summary>
        /// Empty rather than null when the action is not Identified or has no identity or alias.
        /// </summary>
        public virtual string Alias => (Action as Identified)?.Identity?.Alias ?? string.Empty;

        public string Description => Action.Description;

        public virtual bool CanExpand => false;

        bool _isExecuting;
        public virtual bool IsExecuting
        {
            get => _isExecuting;
            internal set
            {
                if (_isExecuting != value)
                {
                    _isExecuting = value;
                    // IsExecutionComplete reads the action directly and has no notifier of its
                    // own, so it is announced whenever IsExecuting changes.
                    OnPropertyChanged(nameof(IsExecutionComplete));
                    OnPropertyChanged(nameof(IsExecuting));
                }
            }
        }

        public virtual bool IsExecutionComplete => Action.IsExecutionComplete;

        public bool IsSequenceBoundary => ProcedureSolverBase.IsActionSequenceTerminator(Action, false);

        public virtual AlertLevel NotificationLevel => Action.NotificationLevel;

        ObservableCollection<VM_ExecutedActionAlert> _notifications;
        internal ObservableCollection<VM_ExecutedActionAlert> Notifications
        {
            get => _notifications;
            set
            {
                if(!object.Equals(_notifications, value))
                {
                    _notifications = value;
                    OnPropertyChanged(nameof(Notifications));
                }
            }
        }

        public ICollectionView NotificationsView { get; }

        VM_Breakpoint _breakpoint;
        public VM_Breakpoint Breakpoint
        {
            get => _breakpoint;
            set
            {
                // HasBreakpoint is derived from Breakpoint, so it is notified alongside; setting
                // null removes the breakpoint.
                if (!object.Equals(_breakpoint, value))
                {
                    _breakpoint = value;
                    OnPropertyChanged(nameof(HasBreakpoint));
                    OnPropertyChanged(nameof(Breakpoint));
                }
            }
        }

        public bool HasBreakpoint => Breakpoint is object;

        /// <summary>
        /// Shared by Rebuild and WPF's collection synchronization, so list edits and view reads do
        /// not overlap.
        /// </summary>
        readonly object _lock = new object();
        public VM_ExecutedAction(int index, int level, RENDALOR.Procedures.Actions.Action action)
        {
            Index = index;
            // Writes the field directly, so no notification is raised during construction.
            _nestingLevel = level;
            Action = action;

            _notifications = new ObservableCollection<VM_ExecutedActionAlert>();
            // Registers the lock so that WPF can read Notifications from threads other than the
            // one that created it.
            BindingOperations.EnableCollectionSynchronization(Notifications, _lock);
            NotificationsView = CollectionViewSource.GetDefaultView(Notifications);

            Rebuild();
        }

        public override string ToString() => $"{Action}";

        #region Alert Display
        /// <summary>
        /// Replaces the alert list with a fresh wrapper for each action notification; a null or
        /// empty notification list leaves it empty.
        /// </summary>
        internal void Rebuild()
        {
            lock (_lock)
            {
                Notifications.Clear();

                if (Action.Notifications?.Count > 0)
                {
                    foreach (var notification in Action.Notifications)
                    {
                        Notifications.Add(new VM_ExecutedActionAlert(this, notification));
                    }
                }
            }
            OnPropertyChanged(nameof(Rebuild));
        }
        #endregion

        #region IEquatable Implementation
        /// <summary>
        /// Another wrapper is compared by its action; anything else is cast to an action, so a
        /// non-action is passed on as null.
        /// </summary>
        public override bool Equals(object other)
        {
            var otherExecutedAction = other as VM_ExecutedAction;
            return otherExecutedAction is null ? Equals(other as RENDALOR.Procedures.Actions.Action) : Equals(otherExecutedAction);
        }
        public bool Equals(RENDALOR.Procedures.Actions.Action other) => Action.Equals(other);
        public bool Equals(VM_ExecutedAction other) => Action.Equals(other.Action);
        /// <summary>
        /// Hashing uses the GUID of the action's identity, so wrappers of the same action hash
        /// alike.
        /// </summary>
        public override int GetHashCode() => Action.Identity.GUID.GetHashCode();
        #endregion
    }
}
