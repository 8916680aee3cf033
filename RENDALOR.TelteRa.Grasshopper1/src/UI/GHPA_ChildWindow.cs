using Grasshopper.GUI;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel;
using RENDALOR.Helpers;
using RENDALOR.TelteRa.Grasshopper1.Runtime;
using RENDALOR.UI.ShellModels;
using Prism.Regions;
using System;
using System.ComponentModel;

namespace RENDALOR.TelteRa.Grasshopper1.UI
{
    /// <seealso cref="Grasshopper.Kernel.GH_Attributes{T}" />
    public abstract class GHPA_ChildWindow<T> : GH_Attributes<T>, IDisposable, IGHA_ChildWindow
        where T : IGH_DocumentObject
    {
        /// <summary>
        /// The view model.
        /// </summary>
        private object _viewModel;

        /// <summary>
        /// Initializes a new instance of the <see cref="GHPA_ChildWindow{T}" /> class.
        /// </summary>
        /// <param name="owner">The owner component.</param>
        /// <param name="view">The view resource key.</param>
        /// <param name="autoSize">If true the window will autosize to its content.</param>
        /// <param name="initializeWindow">If true, automatically initialize the window.</param>
        /// <param name="isOnMainThread">If true the window will be executed on Rhino's main thread. Otherwise it won't.</param>
        protected GHPA_ChildWindow(T owner, string view,
            bool autoSize = true, bool initializeWindow = true, bool isOnMainThread = true) : base(owner)
        {
            AutoSize = autoSize;
            ViewAlias = view;
            IsOnMainThread = isOnMainThread;
            if (initializeWindow) InitializeWindow();
        }

        /// <inheritdoc />
        public RENDALOR.UI.Shells.IShell Shell { get; protected set; }

        #region IGHA_ChildWindow implementation
        /// <inheritdoc />
        public object ViewModel {
            get => _viewModel;
            protected set {
                // Assigning the same instance again does nothing, so OnViewModelSet only runs on a
                // real change and subscriptions are not doubled.
                if (!Equals(_viewModel, value))
                {
                    var oldVM = _viewModel;
                    if (_viewModel is INotifyPropertyChanged oldNotifier)
                        oldNotifier.PropertyChanged -= OnValueChanged;
                    _viewModel = value;
                    if (_viewModel != null)
                    {
                        if (_viewModel is INotifyPropertyChanged notifier)
                            notifier.PropertyChanged += OnValueChanged;
                    }
                    // The previous view model is handed over so subclasses can move their own
                    // event subscriptions from it.
                    OnViewModelSet(oldVM);
                }
            }
        }

        /// <inheritdoc />
        public bool AutoSize { get; protected set; }

        /// <inheritdoc />
        public string ViewAlias { get; }

        /// <inheritdoc />
        public bool IsViewModelPersistent => true;

        /// <inheritdoc />
        public bool IsOnMainThread { get; }

        /// <inheritdoc />
        public virtual void InitializeWindow()
        {
            // Undo, Redo and FocusOnHost are passed as callbacks, so the window's buttons act on
            // the owning document.
            Shell = RENDALOR.UI.WPF.Runtime.UIClient.ShellService.Show(ViewAlias,
                false, false,
                Owner.Name.ApplyStringConvention(StringConvention.Unconcatenate).ToStartCase(),
                Undo, Redo, FocusOnHost, true,
                null, IsOnMainThread, false);

            //By assigning grasshopper's main window handle as owner, it is possible
            //to block it while one of the opened windows is active.
            ((RENDALOR.UI.WPF.Shells.Shell)Shell).SetOwner(DisplayHelpers.GrasshopperWindow.Handle, IsOnMainThread);

            // Assumes the shell's data context is an SM_Base; any other type makes this cast
            // throw.
            var smbase = (SM_Base)Shell.DataContext;
            smbase.CanStayOnTop = true;

            Shell.AutoSize = AutoSize;

            // The content region's view model goes through the property setter so change
            // notifications are subscribed.
            ViewModel = (INotifyPropertyChanged)Shell.GetRegionViewModel("Content");
        }

        /// <inheritdoc />
        public virtual void ShowWindow()
        {
            if (Shell is null)
            {
                // Covers construction with initializeWindow set to false, creating the window on
                // first show.
                InitializeWindow();
            }

            Shell.Show();

            var navigationAware = ViewModel as INavigationAware;
            navigationAware?.OnNavigatedTo(null);
        }

        /// <inheritdoc />
        public virtual void HideWindow(bool recompute)
        {
            if (Shell is null) return;
            Shell.Hide();
            // The solution is expired on the main thread because hiding may be requested from the
            // window's own thread.
            if (recompute) RENDALOR.UI.WPF.Runtime.UIClient.RunOnMainThread(() => Owner.ExpireSolution(true));
        }

        /// <inheritdoc />
        public void Undo()
        {
            try
            {
                // This undoes a single step of the document's undo stack; failures
                // are only reported, never rethrown.
                var undoServer = Owner.OnPingDocument().UndoServer;
                if (undoServer.UndoCount > 0) undoServer.PerformUndo();
            }
            catch (Exception ex)
            {
                GrasshopperClient.Notify(string.Format("undo operation failed: {0}", ex));
            }
        }

        /// <inheritdoc />
        public void Redo()
        {
            try
            {
                var undoServer = Owner.OnPingDocument().UndoServer;
                // Redo takes just one step, like Undo.
                if (undoServer.RedoCount > 0)
                    undoServer.PerformRedo();
            }
            catch (Exception ex)
            {
                GrasshopperClient.Notify(string.Format("redo operation failed: {0}", ex));
            }
        }

        /// <inheritdoc />
        public void FocusOnHost()
        {
            // Canvas focusing runs on the main thread; 250 is passed through to
            // DisplayHelpers.Focus unchanged.
            RENDALOR.UI.WPF.Runtime.UIClient.RunOnMainThread(() =>
                DisplayHelpers.Focus(Pivot, Bounds, 250, null));
        }

        /// <inheritdoc />
        public bool TrySwapViewModel(object viewModel, bool merge)
        {
            ViewModel = viewModel;
            // The property is set first so subscriptions follow the new view model even if the
            // region swap fails.
            return Shell.TrySetRegionViewModel(ViewModel, "Content");
        }

        /// <inheritdoc />
        public virtual void OnViewModelSet(object oldViewModel) { }

        /// <inheritdoc />
        public abstract void OnValueChanged(object sender, PropertyChangedEventArgs e);
        #endregion

        /// <inheritdoc />
        public override GH_ObjectResponse RespondToMouseDoubleClick(GH_Canvas sender, GH_CanvasMouseEvent e)
        {
            // A window never initialized is created here on first double click, as in ShowWindow.
            if (Shell is null) InitializeWindow();
            Shell.Show();
            return GH_ObjectResponse.Handled;
        }

        /// <inheritdoc />
        public override void ExpireLayout()
        {
            base.ExpireLayout();
            try
            {
                if (Shell is not null)
                {
                    var owner = Owner;
                    // A blank nickname leaves the current title; any failure while syncing the
                    // title is swallowed so layout still completes.
                    if (!string.IsNullOrEmpty(owner?.NickName?.Trim()) &&
                        !Equals(owner.NickName, Shell.Title))
                        Shell.Title = owner.NickName;
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        public virtual void Dispose()
        {
            // The window is closed before unsubscribing, so its last property changes can still
            // reach OnValueChanged.
            Shell?.Close();
            var notifier = ViewModel as INotifyPropertyChanged;
            if (notifier != null) notifier.PropertyChanged -= OnValueChanged;
        }
    }
}
