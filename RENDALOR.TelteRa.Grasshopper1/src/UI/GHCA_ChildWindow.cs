using Grasshopper.GUI;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel;
using RENDALOR.TelteRa.Grasshopper1.Runtime;
using RENDALOR.UI.Shells;
using RENDALOR.UI.ShellModels;
using RENDALOR.UI.ViewModels;
using RENDALOR.UI.WPF.Runtime;
using Prism.Regions;
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using RENDALOR.Helpers;
using RENDALOR.UI.WPF;

namespace RENDALOR.TelteRa.Grasshopper1.UI
{
    /// <summary>
    /// Base <see cref="GH_CustomAttributes"/> class with a built-in balonned window.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    [DataContract]
    public abstract class GHCA_ChildWindow<T> : GHCA_Base<T>, IDisposable, IGHA_ChildWindow where T : IGH_Component
    {
        /// <summary>
        /// Assigned only through the Shell setter, so the MinimizedOrRestored handler is moved from
        /// the old shell to the new one and never attached twice.
        /// </summary>
        private IShell _shell;
        /// <summary>
        /// Assigned only through the ViewModel setter, which moves the OnValueChanged subscription
        /// along with the value.
        /// </summary>
        private object _viewModel;
        private string _viewAlias;


        /// <summary>
        /// The ViewModel property changed event handler.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The event arguments.</param>
        public abstract void OnValueChanged(object sender, PropertyChangedEventArgs e);


        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="component">The parent component.</param>
        protected GHCA_ChildWindow(T component, string view, bool autoSize = true, bool initializeWindow = false, bool isOnMainThread = true) : base(component) { _viewAlias = view; AutoSize = autoSize; IsOnMainThread = isOnMainThread; if (initializeWindow) InitializeWindow(); }


        /// <summary>
        /// The ballon shell attached to this <see cref="GH_CustomAttributes"/> object.
        /// </summary>
        public IShell Shell { get { return _shell; } protected set { if (_shell != null) { _shell.MinimizedOrRestored -= OnShellStateChanged; } _shell = value; if (_shell != null) { _shell.MinimizedOrRestored += OnShellStateChanged; } } }

        /// <summary>
        /// The ViewModel attached to the view.
        /// </summary>
        public object ViewModel { get { return _viewModel; } protected set { if (!Equals(_viewModel, value)) { var oldVm = _viewModel as INotifyPropertyChanged; if (oldVm != null) { oldVm.PropertyChanged -= OnValueChanged; } var oldViewModel = _viewModel; _viewModel = value; OnViewModelSet(oldViewModel); var newVm = _viewModel as INotifyPropertyChanged; if (newVm != null) { newVm.PropertyChanged += OnValueChanged; } } } }
        /// <summary>
        /// Determines if the view should be resized to fit its content.
        /// </summary>
        public bool AutoSize { get; protected set; }
        /// <summary>
        /// The alias of the view associated with the UI of this instance.
        /// </summary>
        public string ViewAlias { get { return _viewAlias; } set { if (!Equals(_viewAlias, value)) { if (Shell != null) { Shell.Close(); Shell = null; }; _viewAlias = value; } } }
        /// <summary>
        /// Determines if the ViewModel of this instance should is a Singleton.
        /// </summary>
        public virtual bool IsViewModelPersistent { get { return true; } }
        /// <summary>
        /// Determines if the window should be raised on the main thread.
        /// </summary>
        public bool IsOnMainThread { get; }


        /// <summary>
        /// Initialize the view.
        /// </summary>
        public virtual void InitializeWindow()
        {
            // The shell is created hidden. Undo, redo and focus requests from the window are
            // routed back to this object through the callbacks passed here.
            this.Shell = UIClient.ShellService.Show(ViewAlias, false, false, title: Owner.Name.ApplyStringConvention(StringConvention.Unconcatenate).ToStartCase(), undo: Undo, redo: Redo, focus: FocusOnHost, staysOpen: true, onMainUIThread: IsOnMainThread, keepHidden: false);
            ((RENDALOR.UI.WPF.Shells.Shell)Shell).SetOwner(DisplayHelpers.GrasshopperWindow.Handle, IsOnMainThread);
            ((SM_Base)Shell.DataContext).CanStayOnTop = true;
            // Applied after creation, so the value chosen in the constructor wins over any shell
            // default.
            Shell.AutoSize = AutoSize;
            // Reading the "Content" region through the setter subscribes OnValueChanged to the
            // view model the shell built.
            ViewModel = Shell.GetRegionViewModel("Content");
        }


        /// <summary>
        /// Changes the ViewModel of the attached window.
        /// </summary>
        /// <param name="viewModel">The ViewModel to assign to the View.</param>
        /// <param name="merge">Should the new ViewModel instance be merged with the old one ?</param>
        /// <returns>True on success.</returns>
        public virtual bool TrySwapViewModel(object viewModel, bool merge)
        {
            // When merging, the current instance is kept and only filled from the new one. If
            // either side is not a VM_Base, nothing is merged, but the current view model is still
            // pushed back to the region.
            if (merge)
            {
                var current = ViewModel as VM_Base;
                var incoming = viewModel as VM_Base;
                if (current != null && incoming != null) { current.Merge(incoming); }
            }
            else { ViewModel = viewModel; }
            // Shell must already exist here. Call ShowWindow or InitializeWindow first, otherwise
            // this dereferences null.
            return Shell.TrySetRegionViewModel(ViewModel, "Content");
        }
        /// <summary>
        /// The ViewModel changed event handler.
        /// </summary>
        /// <param name="oldViewModel">The old ViewModel.</param>
        public virtual void OnViewModelSet(object oldViewModel) { }
        /// <summary>
        /// A callback used for handling events that require customization of shell state
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The event arguments.</param>
        protected virtual void OnShellStateChanged(object sender, EventArgs e) { }

        /// <summary>
        /// Set this delegate to handle undo requests from the attached shell while it is active.
        /// </summary>
        public void Undo()
        {
            // Failures are reported through a notification rather than thrown, so an error never
            // propagates into the window's command handling.
            try
            {
                var owner = (IGH_DocumentObject)Owner;
                var undoServer = owner.OnPingDocument().UndoServer;
                // One request undoes only the latest recorded step, if any.
                if (undoServer.UndoCount > 0) { undoServer.PerformUndo(); }
            }
            catch (Exception e) { GrasshopperClient.Notify($"undo operation failed: {e}"); }
        }
        /// <summary>
        /// Set this delegate to handle redo requests from the attached shell while it is active.
        /// </summary>
        public void Redo()
        {
            try
            {
                var owner = (IGH_DocumentObject)Owner;
                var undoServer = owner.OnPingDocument().UndoServer;
                // One request replays only the most recently undone step, if any.
                if (undoServer.RedoCount > 0) { undoServer.PerformRedo(); }
            }
            catch (Exception e) { GrasshopperClient.Notify($"redo operation failed: {e}"); }
        }
        /// <summary>
        /// Focuses the parent component on the Grasshopper canvas.
        /// </summary>
        public void FocusOnHost()
        { UIClient.RunOnMainThread(() => { DisplayHelpers.Focus(Pivot, Bounds); }); }
        /// <summary>
        /// Reacts to mouse double clics.
        /// </summary>
        /// <param name="sender">The ggraph canvas where the response occured.</param>
        /// <param name="e">The mouse event data.</param>
        /// <returns>Represents the response to a mouse event in a <see cref="GH_ObjectResponse"/> event.</returns>
        public override GH_ObjectResponse RespondToMouseDoubleClick(GH_Canvas sender, GH_CanvasMouseEvent e)
        {
            // A locked owner still reports the click as handled, so the canvas does no default
            // double-click processing, but no window opens.
            if (Owner.Locked) { return GH_ObjectResponse.Handled; }
            // Marshalled to the main thread because the window is created and shown on the UI
            // thread.
            UIClient.RunOnMainThread(() => ShowWindow());
            return GH_ObjectResponse.Handled;
        }
        /// <summary>
        /// Show the control balloon.
        /// </summary>
		public void ShowWindow()
        {
            // The window is created lazily on first show, and again after a ViewAlias change has
            // closed and cleared the previous shell.
            if (Shell == null) { InitializeWindow(); }
            Shell.Show();
            var navVm = ViewModel as INavigationAware;
            // Views that take part in navigation are told they were navigated to on every show,
            // with no navigation context (null).
            navVm?.OnNavigatedTo(null);
        }
        /// <summary>
        /// Closes the window.
        /// </summary>
        /// <param name="recompute">Determine if we triger a solution refresh once the window is closed.</param>
		public virtual void HideWindow(bool recompute)
        {
            // Nothing happens if the window was never created, and no recompute is triggered
            // either.
            if (Shell == null) { return; }
            UIClient.RunOnMainThread(() =>
            {
                Shell.Hide();
                if (recompute)
                {
                    // The recompute runs inside the same main-thread callback, after Hide, so the
                    // solution is expired only once the window is hidden.
                    var activeObject = (IGH_ActiveObject)ParentComponent;
                    activeObject.ExpireSolution(true);
                }
            });
        }
        /// <summary>
        /// Disposes of <see cref="GH_CustomAttributes"/> object.
        /// </summary>
        public virtual void Dispose()
        {
            // The view model is detached and disposed only when a shell exists. A view model set
            // without a shell is left subscribed.
            if (Shell != null)
            {
                var notifyingViewModel = ViewModel as INotifyPropertyChanged;
                if (notifyingViewModel != null) { notifyingViewModel.PropertyChanged -= OnValueChanged; }
                var disposableViewModel = ViewModel as IDisposable;
                disposableViewModel?.Dispose();
                Shell.MinimizedOrRestored -= OnShellStateChanged;
            }
        }
    }
}
