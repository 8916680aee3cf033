/*
 * Abstract base for shell view models: it holds the window-level flags and actions a shell binds
 * to, and it builds commands that act on an IShell passed as the command parameter. The
 * constructor creates every command once. OpenShell and Navigate are left to subclasses and
 * receive the string parameter of OpenShellCommand and NavigateCommand. Undo, redo and focus each
 * come in two parts: a settable Action and a read-only command property that wraps it. Each action
 * setter raises change notifications for its matching command so that bindings fetch a fresh one.
 */
#region Using Directives

using System;

using Prism.Commands;

using RENDALOR.UI.Shells;
using RENDALOR.UI.ViewModels;


#endregion

namespace RENDALOR.UI.ShellModels {
    public abstract class SM_Base : VM_Base {

        /// <summary>
        /// These callbacks are supplied from outside; a null callback makes the matching command
        /// property return null.
        /// </summary>
        private Action undoAction;
        private Action redoAction;
        private Action focusAction;

        private bool isLocked;
        private bool keepHidden;
        /// <summary>
        /// Hiding and staying on top start off, and minimizing starts on.
        /// </summary>
        private bool canBeHidden = false;
        private bool canBeMinimized = true;
        private bool canStayOnTop = false;
        private bool staysOpen;

        private DelegateCommand<IShell> closeCommand;

        protected SM_Base() {
            OpenShellCommand = new DelegateCommand<string>(OpenShell);
            NavigateCommand = new DelegateCommand<string>(Navigate);
            HideCommand = new DelegateCommand<IShell>((shell) => { shell.Hide(); });
            // If StaysOpen is set, the command does nothing at all. Otherwise the shell stops
            // mimicking its parent's state and is then either hidden (KeepHidden) or really
            // closed, so a kept-hidden shell is reset the same way as a closed one.
            CloseCommand = new DelegateCommand<IShell>((shell) => { if (StaysOpen) { return; } shell.MimicParentState = false; if(KeepHidden) { shell.Hide();  return; } shell.Close(); });
            ShowCommand = new DelegateCommand<IShell>((shell) => { shell.Show(); });
            MinimizeCommand = new DelegateCommand<IShell>((shell) => { shell.Minimize(); });
            ToggleFullScreenCommand = new DelegateCommand<IShell>((shell) => { shell.ToggleFullScreen(); });
        }

        public virtual Action UndoAction {
            get {
                return undoAction;
            }
            set {
                if (object.Equals(undoAction, value)) {
                    return;
                }

                undoAction = value;

                // UndoCommand is computed from this field, so it must be announced too, or a bound
                // control keeps the old command.
                OnPropertyChanged("UndoCommand");
                OnPropertyChanged("UndoAction");
            }
        }

        public virtual Action RedoAction {
            get {
                return redoAction;
            }
            set {
                if (object.Equals(redoAction, value)) {
                    return;
                }

                redoAction = value;

                OnPropertyChanged("RedoCommand");
                OnPropertyChanged("RedoAction");
            }
        }

        /// <summary>
        /// This is derived from FocusAction, which is why the FocusAction setter raises
        /// IsFocusable.
        /// </summary>
        public virtual bool IsFocusable {
            get {
                return FocusAction != null;
            }
        }

        public virtual Action FocusAction {
            get {
                return focusAction;
            }
            set {
                if (object.Equals(focusAction, value)) {
                    return;
                }

                focusAction = value;

                OnPropertyChanged("IsFocusable");
                OnPropertyChanged("FocusCommand");
                OnPropertyChanged("FocusAction");
            }
        }

        public bool IsLocked {
            get {
                return isLocked;
            }
            set {
                if (isLocked == value) {
                    return;
                }

                isLocked = value;

                OnPropertyChanged("IsLocked");
            }
        }

        /// <summary>
        /// CloseCommand reads this; when it is true, closing hides the shell instead of closing it.
        /// </summary>
        public bool KeepHidden {
            get {
                return keepHidden;
            }
            set {
                if (keepHidden == value) {
                    return;
                }

                keepHidden = value;

                OnPropertyChanged("KeepHidden");
            }
        }

        public bool CanBeHidden {
            get {
                return canBeHidden;
            }
            set {
                if (canBeHidden == value) {
                    return;
                }

                canBeHidden = value;

                OnPropertyChanged("CanBeHidden");
            }
        }

        public bool CanBeMinimized {
            get {
                return canBeMinimized;
            }
            set {
                if (canBeMinimized == value) {
                    return;
                }

                canBeMinimized = value;

                OnPropertyChanged("CanBeMinimized");
            }
        }

        public bool CanStayOnTop {
            get {
                return canStayOnTop;
            }
            set {
                if (canStayOnTop == value) {
                    return;
                }

                canStayOnTop = value;

                OnPropertyChanged("CanStayOnTop");
            }
        }

        /// <summary>
        /// CloseCommand reads this; when it is true, close requests are ignored, and this wins over
        /// KeepHidden.
        /// </summary>
        public bool StaysOpen {
            get {
                return staysOpen;
            }
            set {
                if (staysOpen == value) {
                    return;
                }

                staysOpen = value;

                OnPropertyChanged("StaysOpen");
            }
        }

        public virtual DelegateCommand<string> OpenShellCommand { get; }

        public virtual DelegateCommand<IShell> CloseCommand {
            get {
                return closeCommand;
            }
            // The setter is protected so a subclass can swap in its own close behaviour. The
            // change is announced because, unlike the other commands, this one can be replaced
            // after construction.
            protected set {
                if (object.Equals(closeCommand, value)) { return; }
                closeCommand = value;
                OnPropertyChanged("CloseCommand");
            }
        }

        public virtual DelegateCommand<IShell> HideCommand { get; }

        public virtual DelegateCommand<IShell> MinimizeCommand { get; }
        public virtual DelegateCommand<IShell> ShowCommand { get; }
        public virtual DelegateCommand<IShell> ToggleFullScreenCommand { get; }

        public virtual DelegateCommand<string> NavigateCommand { get; }

        /// <summary>
        /// Every read builds a new command around the current UndoAction, so it never goes stale
        /// but is never the same instance twice; it returns null when no action is set.
        /// </summary>
        public virtual DelegateCommand UndoCommand {
            get {
                if (UndoAction == null) {
                    return null;
                }
                return new DelegateCommand(new Action(UndoAction));
            }
        }

        public virtual DelegateCommand RedoCommand {
            get {
                if (RedoAction == null) {
                    return null;
                }
                return new DelegateCommand(new Action(RedoAction));
            }
        }

        public virtual DelegateCommand FocusCommand {
            get {
                if (FocusAction == null) {
                    return null;
                }
                return new DelegateCommand(new Action(FocusAction));
            }
        }

        /// <summary>
        /// Runs when OpenShellCommand fires, with the command parameter as viewName.
        /// </summary>
        protected abstract void OpenShell(string viewName);

        /// <summary>
        /// Runs when NavigateCommand fires, with the command parameter as viewName.
        /// </summary>
        protected abstract void Navigate(string viewName);

    }
}
