/*
 * Base class for one wizard step. Subclasses supply Execute, Cancel and Reset, which are also
 * exposed as commands. They call NotifyCompletion when done, which sets IsComplete and raises
 * Completed so the owning VM_Wizard moves on. ToggleExecution is what the wizard calls to run or
 * cancel the step as the selection changes. Title and Description come from the constructor and
 * are marked for data-contract serialization.
 */
using RENDALOR.UI.ViewModels;
using Prism.Commands;
using System;
using System.Runtime.Serialization;
using System.Threading;

namespace RENDALOR.UI.WPF.ViewModels.Wizards
{
    [DataContract]
    public abstract class VM_WizardStep : VM_Base
    {
        private EventHandler _completed;
        public event EventHandler Completed
        {
            // Adds the handler without a lock: combine it with a snapshot, then swap only if the
            // field still holds that snapshot; if another thread changed the field meanwhile,
            // retry from the newer value.
            add
            {
                EventHandler handler = null, desired = null, previous = null;
                handler = _completed;
                while (true)
                {
                    previous = handler;
                    desired = (EventHandler)Delegate.Combine(previous, value);
                    handler = Interlocked.CompareExchange(ref _completed, desired, previous);
                    if (ReferenceEquals(handler, previous)) { break; }
                }
            }
            // Uses the same retry loop as add, with Delegate.Remove in place of Combine.
            remove
            {
                EventHandler handler = null, desired = null, previous = null;
                handler = _completed;
                while (true)
                {
                    previous = handler;
                    desired = (EventHandler)Delegate.Remove(previous, value);
                    handler = Interlocked.CompareExchange(ref _completed, desired, previous);
                    if (ReferenceEquals(handler, previous)) { break; }
                }
            }
        }

        protected VM_WizardStep(VM_Wizard wizard, string title, string description)
        {
            ExecuteCommand = new DelegateCommand(Execute);
            CancelCommand = new DelegateCommand(Cancel);
            ResetCommand = new DelegateCommand(Reset);
            Wizard = wizard;
            Title = title;
            Description = description;
        }

        private VM_Wizard _wizard;
        protected virtual VM_Wizard Wizard
        {
            get { return _wizard; }
            // Index is computed from Wizard, so its change is announced as well.
            set { if (!Equals(_wizard, value)) { _wizard = value; OnPropertyChanged(nameof(Index)); OnPropertyChanged(); } }
        }

        /// <summary>
        /// One-based position in the owning wizard's Steps; the third step gives 3, and a step
        /// missing from the list gives 0.
        /// </summary>
        public virtual int Index => Wizard.Steps.IndexOf(this) + 1;

        private string _title;
        [DataMember]
        public virtual string Title
        {
            get { return _title; }
            protected set { if (!string.Equals(_title, value)) { _title = value; OnPropertyChanged(); } }
        }

        private string _description;
        [DataMember]
        public virtual string Description
        {
            get { return _description; }
            protected set { if (!string.Equals(_description, value)) { _description = value; OnPropertyChanged(); } }
        }

        private bool _complete;
        public virtual bool IsComplete
        {
            get { return _complete; }
            protected internal set { if (_complete != value) { _complete = value; OnPropertyChanged(); } }
        }

        private bool _faulted;
        public virtual bool IsFaulted
        {
            get { return _faulted; }
            protected internal set { if (!Equals(_faulted, value)) { _faulted = value; OnPropertyChanged(); } }
        }

        public virtual DelegateCommand ExecuteCommand { get; }
        protected internal abstract void Execute();

        public virtual DelegateCommand CancelCommand { get; }
        protected internal abstract void Cancel();

        public virtual DelegateCommand ResetCommand { get; }
        protected internal abstract void Reset();

        /// <summary>
        /// VM_Wizard calls this with false on the step it leaves and true on the step it selects.
        /// </summary>
        public virtual void ToggleExecution(bool execute)
        {
            if (execute)
                Execute();
            else
                Cancel();
        }

        protected internal virtual void NotifyCompletion()
        {
            IsComplete = true;

            OnPropertyChanged(nameof(IsComplete));
            // Completed is raised with null event arguments after IsComplete is already true, so a
            // handler such as VM_Wizard.OnCompletedStep sees the finished state.
            _completed?.Invoke(this, null);
        }
    }
}
