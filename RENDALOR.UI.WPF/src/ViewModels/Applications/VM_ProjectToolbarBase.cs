using System.Runtime.CompilerServices;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using RENDALOR.UI.Shells;
using RENDALOR.UI.ViewModels;
using RENDALOR.Tasks;
using RENDALOR.UI.Interactivity;
using RENDALOR.UI.WPF.Runtime;
using RENDALOR.UI.WPF.ViewModels.Applications.Startup;
using RENDALOR.UI.WPF.Interactivity.Confirmations;






namespace RENDALOR.UI.WPF.ViewModels.Applications
{
    /// <summary>
    /// Abstract class for viewmodels intended to control a project lifetime
    /// </summary>
    public abstract class VM_ProjectToolbarBase : VM_Base
    {
        #region Project

        private VM_ProjectBase _project;


        /// <summary>
        /// Model view of the actual project data.
        /// </summary>
        public VM_ProjectBase Project
        {
            get => _project;
            set
            {
                if (!Equals(_project, value))
                {
                    _project = value;
                    OnPropertyChanged();
                }
            }
        }

        private ICommand _closeProjectCommand;


        /// <summary>
        /// Closes the project after user confirmation
        /// </summary>
        public ICommand CloseProjectCommand
        {
            get => _closeProjectCommand;
            protected set
            {
                if (!Equals(_closeProjectCommand, value))
                {
                    _closeProjectCommand = value;
                    OnPropertyChanged();
                }
            }
        }

        private ICommand _saveProjectCommand;


        /// <summary>
        /// Command to save project
        /// </summary>
        public ICommand SaveProjectCommand
        {
            get => _saveProjectCommand;
            protected set
            {
                if (!Equals(_saveProjectCommand, value))
                {
                    _saveProjectCommand = value;
                    OnPropertyChanged();
                }
            }
        }

        private bool _isSaving;


        /// <summary>
        /// Indicates progress run of saving project
        /// </summary>
        public virtual bool IsSaving
        {
            get => _isSaving;
            protected set
            {
                if (_isSaving != value)
                {
                    _isSaving = value;
                    OnPropertyChanged();
                }
            }
        }
        #endregion

        /// <summary>
        /// Base ctor.
        /// </summary>
        protected VM_ProjectToolbarBase() : base()
        {
            // The backing fields are set directly so no change notification is raised while the
            // object is still being built.
            _closeProjectCommand = new AsyncCommand<IShell>(CloseProjectAsync);
            _saveProjectCommand = new AsyncCommand<IShell>(SaveProjectAsync);
        }

        /// <summary>
        /// Asks the user to confirm and closes the project on confirmation.
        /// </summary>
        /// <param name="parentShell"></param>
        protected virtual async Task CloseProjectAsync(IShell parentShell)
        {
            // Confirm gets a callback and is not awaited, so this task finishes before the user
            // answers and the command does not wait for the dialog.
            UIClient.Confirm(new UserConfirmation("Project Closing", "Unsaved changes will be discarded.")
            {
                ValidationButtonTitle = "close",
                CancellationButtonTitle = "cancel"
            },
            confirmation =>
            {
                // Cancelling or dismissing the dialog leaves the project open and calls nothing
                // further.
                if (confirmation.IsConfirmed)
                {
                    OnProjectClosingConfirmed(parentShell);

                }
            });
        }

        /// <summary>
        /// User confirmed the project closing
        /// </summary>
        protected abstract void OnProjectClosingConfirmed(IShell parentShell);

        /// <summary>
        /// Saves the project and flags progress while it runs.
        /// </summary>
        protected virtual async Task SaveProjectAsync(IShell parentShell)
        {
            try
            {
                // The flag is set inside the try so the finally block always clears it, even when
                // serialization throws.
                IsSaving = true;
                await SerializeProjectAsync();
                // Keeps the busy flag up for at least an extra half second after writing, so a
                // fast save is still visible.
                await Task.Delay(500);
            }
            finally
            {
                IsSaving = false;
            }
        }

        /// <summary>
        /// Implementation for async I/O tasks
        /// </summary>
        protected virtual Task SerializeProjectAsync()
        {
            // With no project loaded this writes nothing and the save still finishes normally; the
            // base version runs synchronously and returns a completed task.
            Project?.Write();
            return Task.CompletedTask;
        }

    }
}
