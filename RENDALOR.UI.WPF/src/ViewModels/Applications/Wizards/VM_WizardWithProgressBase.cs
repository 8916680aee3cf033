using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using RENDALOR.Tasks;
using RENDALOR.UI.Interactivity;
using RENDALOR.UI.Shells;
using RENDALOR.UI.WPF.Interactivity.Confirmations;
using RENDALOR.UI.WPF.Runtime;
using RENDALOR.UI.WPF.ViewModels.Applications.Workers;
using Prism.Commands;

namespace RENDALOR.UI.WPF.ViewModels.Applications.Wizards
{
    /// <summary>
    /// Represents a sane base class for view model objects which guide a user through a series of steps
    /// ending with creation of some item.
    /// </summary>
    public abstract class VM_WizardWithProgressBase : VM_ScreenBase
    {
        /// <summary>
        /// Backing field for the <see cref="Title"/> property.
        /// </summary>
        private String _title;

        /// <summary>
        /// Backing field for the <see cref="Instructions"/> property.
        /// </summary>
        private String _instructions;

        /// <summary>
        /// Backing field for the <see cref="WorkScreen"/> property.
        /// </summary>
        private VM_MultiStepWorkerScreen _workScreen;

        /// <summary>
        /// Backing field for the <see cref="StartTitle"/> property.
        /// </summary>
        private String _startTitle;

        /// <summary>
        /// Backing field for the <see cref="StartTooltip"/> property.
        /// </summary>
        private String _startTooltip;

        /// <summary>
        /// Backing field for the <see cref="StartWorkCommand"/> property.
        /// </summary>
        private ICommand _startWorkCommand;

        /// <summary>
        /// Backing field for the <see cref="CancelTitle"/> property.
        /// </summary>
        private String _cancelTitle;

        /// <summary>
        /// Backing field for the <see cref="CancelTooltip"/> property.
        /// </summary>
        private String _cancelTooltip;

        /// <summary>
        /// Backing field for the <see cref="CancelCommand"/> property.
        /// </summary>
        private ICommand _cancelCommand;

        /// <summary>
        /// Backing field for the <see cref="ReturnTitle"/> property.
        /// </summary>
        private String _returnTitle;

        /// <summary>
        /// Backing field for the <see cref="ReturnTooltip"/> property.
        /// </summary>
        private String _returnTooltip;

        /// <summary>
        /// Backing field for the <see cref="ReturnCommand"/> property.
        /// </summary>
        private ICommand _returnCommand;

        /// <summary>
        /// Backing field for the <see cref="IsWorkInProgress"/> property.
        /// </summary>
        private Boolean _isWorkInProgress = false;

        /// <summary>
        /// Backing field for the internal <see cref="CancellationTokenSource"/> instance used to cancel
        /// running tasks.
        /// </summary>
        protected CancellationTokenSource _cts;

        /// <summary>
        /// Initializes a new instance of the <see cref="VM_WizardWithProgressBase"/> class.
        /// </summary>
        protected VM_WizardWithProgressBase()
        {
            // All labels are set in the constructor through the protected setters, so derived
            // wizards can replace them afterwards with their own wording.
            StartTitle = "create";
            StartTooltip = "Starts the item creation process.";
            // The async command awaits StartWorkAsync with the shell passed as command parameter;
            // derived classes supply the actual work.
            StartWorkCommand = new AsyncCommand<IShell>(StartWorkAsync);

            CancelTitle = "cancel";
            CancelTooltip = "Click to cancel.";
            // Cancellation is synchronous from the command's view; the real stop only happens
            // after the user confirms in the callback below.
            CancelCommand = new DelegateCommand<IShell>(Cancel);

            ReturnTitle = "back";
            // No ReturnCommand is created here; it stays null until a derived class assigns one,
            // so a bound back button has no command by default.
            ReturnTooltip = "Return to previous screen";
        }

        /// <summary>
        /// Gets or sets the title to display to the user, indicating what is being done.
        /// </summary>
        public virtual String Title
        {
            get => _title;
            protected set
            {
                if (!String.Equals(_title, value))
                {
                    _title = value;
                    OnPropertyChanged(nameof(Title));
                }
            }
        }

        /// <summary>
        /// Gets or sets the text to display, explaining the wizard to the user.
        /// </summary>
        public virtual String Instructions
        {
            get => _instructions;
            protected set
            {
                if (!String.Equals(_instructions, value))
                {
                    _instructions = value;
                    OnPropertyChanged(nameof(Instructions));
                }
            }
        }

        /// <summary>
        /// Gets the view model that supports a card in the wizard where background work can be performed
        /// and the user can follow up with progress and decide whether to cancel the work in progress.
        /// </summary>
        public VM_MultiStepWorkerScreen WorkScreen
        {
            get => _workScreen;
            protected set
            {
                if (!Equals(_workScreen, value))
                {
                    _workScreen = value;
                    OnPropertyChanged(nameof(WorkScreen));
                }
            }
        }

        /// <summary>
        /// Gets or sets the text to display on the button or tile that triggers the item creation.
        /// </summary>
        public String StartTitle
        {
            get => _startTitle;
            protected set
            {
                if (!String.Equals(_startTitle, value))
                {
                    _startTitle = value;
                    OnPropertyChanged(nameof(StartTitle));
                }
            }
        }

        /// <summary>
        /// Gets or sets the text to display when hovering over the item creation trigger button or tile.
        /// </summary>
        public String StartTooltip
        {
            get => _startTooltip;
            protected set
            {
                if (!String.Equals(_startTooltip, value))
                {
                    _startTooltip = value;
                    OnPropertyChanged(nameof(StartTooltip));
                }
            }
        }

        /// <summary>
        /// Gets the <see cref="ICommand"/> belonging to a button which triggers the item creation process.
        /// </summary>
        public ICommand StartWorkCommand
        {
            get => _startWorkCommand;
            protected set
            {
                if (!Equals(_startWorkCommand, value))
                {
                    _startWorkCommand = value;
                    OnPropertyChanged(nameof(StartWorkCommand));
                }
            }
        }

        /// <summary>
        /// Gets or sets the text to display on the button or tile that allows cancellation of the item
        /// creation process.
        /// </summary>
        public String CancelTitle
        {
            get => _cancelTitle;
            protected set
            {
                if (!String.Equals(_cancelTitle, value))
                {
                    _cancelTitle = value;
                    OnPropertyChanged(nameof(CancelTitle));
                }
            }
        }

        /// <summary>
        /// Gets or sets the text to display when hovering over the button or tile that allows cancellation
        /// of the item creation process.
        /// </summary>
        public String CancelTooltip
        {
            get => _cancelTooltip;
            protected set
            {
                if (!String.Equals(_cancelTooltip, value))
                {
                    _cancelTooltip = value;
                    OnPropertyChanged(nameof(CancelTooltip));
                }
            }
        }

        /// <summary>
        /// Gets the <see cref="ICommand"/> belonging to the button which allows cancellation of the item
        /// creation process.
        /// </summary>
        public ICommand CancelCommand
        {
            get => _cancelCommand;
            protected set
            {
                if (!Equals(_cancelCommand, value))
                {
                    _cancelCommand = value;
                    OnPropertyChanged(nameof(CancelCommand));
                }
            }
        }

        /// <summary>
        /// Gets or sets the text to display on the button or tile that allows returning to the previous
        /// screen, e.g., when something went wrong.
        /// </summary>
        public String ReturnTitle
        {
            get => _returnTitle;
            protected set
            {
                if (!String.Equals(_returnTitle, value))
                {
                    _returnTitle = value;
                    OnPropertyChanged(nameof(ReturnTitle));
                }
            }
        }

        /// <summary>
        /// Gets or sets the text to display when hovering over the button or tile that allows returning to
        /// the previous screen, e.g., when something went wrong.
        /// </summary>
        public String ReturnTooltip
        {
            get => _returnTooltip;
            protected set
            {
                if (!String.Equals(_returnTooltip, value))
                {
                    _returnTooltip = value;
                    OnPropertyChanged(nameof(ReturnTooltip));
                }
            }
        }

        /// <summary>
        /// Gets the <see cref="ICommand"/> belonging to the button which allows returning to the previous
        /// screen, e.g., when something went wrong.
        /// </summary>
        public ICommand ReturnCommand
        {
            get => _returnCommand;
            protected set
            {
                if (!Equals(_returnCommand, value))
                {
                    _returnCommand = value;
                    OnPropertyChanged(nameof(ReturnCommand));
                }
            }
        }

        /// <summary>
        /// Gets or sets whether background work is still in progress.
        /// </summary>
        public Boolean IsWorkInProgress
        {
            get => _isWorkInProgress;
            protected set
            {
                if (_isWorkInProgress != value)
                {
                    _isWorkInProgress = value;
                    OnPropertyChanged(nameof(IsWorkInProgress));
                }
            }
        }

        /// <summary>
        /// Gets called when the wizard has been cancelled.
        /// </summary>
        /// <param name="parentShell">
        /// The shell that owns this view model instance.
        /// </param>
        protected virtual void Cancel(IShell parentShell)
        {
            // Confirmation is asynchronous through the UI client; nothing is cancelled unless the
            // callback runs with a confirmed result.
            UIClient.Confirm(new UserConfirmation("Cancellation requested",
                                                  "Are you sure you want to cancel?"),
                             confirmation =>
                             {
                                 // Declining leaves the running work and the in-progress flag
                                 // untouched.
                                 if (confirmation.IsConfirmed)
                                 {
                                     // The flag is cleared before signalling cancellation so the
                                     // UI stops showing progress even if the worker takes time to
                                     // observe the token.
                                     IsWorkInProgress = false;
                                     // The token source may be null when no work has been started
                                     // yet, hence the null-conditional call.
                                     _cts?.Cancel();
                                     // Return happens immediately after signalling, without
                                     // waiting for the background work to actually finish.
                                     Return(parentShell);
                                 }
                             },
                             null,
                             true,
                             null);
        }

        /// <summary>
        /// Gets called when the wizard screen should be returned to.
        /// </summary>
        /// <param name="parentShell">
        /// The shell that owns this view model instance.
        /// </param>
        protected abstract void Return(IShell parentShell);

        /// <summary>
        /// Gets called when the work screen progress state gets updated.
        /// </summary>
        /// <param name="step">
        /// The current work step.
        /// </param>
        protected virtual Boolean UpdateState(VM_WorkerStep step)
        {
            // A critical step ends the run: the work screen is marked failed and progress stops;
            // non-critical steps let processing continue.
            if (step.IsCritical)
            {
                WorkScreen.State = WorkerState.Failed;

                IsWorkInProgress = false;

                // False tells the caller to stop processing further steps; true means continue.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gets called when the wizard completes the final step.
        /// </summary>
        /// <param name="parentShell">
        /// The shell that owns this view model instance.
        /// </param>
        protected abstract Task StartWorkAsync(IShell parentShell);

        /// <summary>
        /// Gets called when the work has completed and the view model instance can perform a follow up
        /// action, such as returning to the item management view model.
        /// </summary>
        /// <param name="parentShell">
        /// The shell that owns this view model instance.
        /// </param>
        protected abstract Task OnCompletionAsync(IShell parentShell);
    }
}
