/*
 * Implements a WPF window used as an application shell, and lets other threads drive it by running
 * most property reads and writes, and every show, hide, minimise, restore and close request, on
 * the dispatcher that created it. A parent link is kept through the shared shell service and
 * updated on parenting, top-most changes, hide, minimise and close, so linked shells follow this
 * one. Maximising is done by hand: OnStateChanged routes state changes into Maximize, Minimize or
 * Restore, which save and reapply bounds in _restoreLocation and size the window to the screen's
 * working area. Size is capped to the current screen on load and on each move, and undo and redo
 * commands map to Ctrl+Z and Ctrl+Y.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;
using RENDALOR.UI.Composition;
using RENDALOR.UI.ShellModels;
using RENDALOR.UI.Shells;
using static RENDALOR.UI.WPF.Runtime.UIClient;
using Prism.Regions;

namespace RENDALOR.UI.WPF.Shells;

[TemplatePart(Name = "PART_ShellContent", Type = typeof(ContentPresenter))]
[TemplatePart(Name = "PART_ShellHeader", Type = typeof(DockPanel))]
public class Shell : Window, IShell, IDisposable, INotifyPropertyChanged
{
    /// <summary>
    /// Carries the state reported to MinimizedOrRestored handlers; the event is typed as a plain
    /// EventHandler, so handlers must cast the args to read State.
    /// </summary>
    public class ShellStateEventArgs(WindowState state) : EventArgs
    {
        public WindowState State { get; } = state;
    }

    /// <summary>
    /// Raised through NotifyStateChanged by the minimise, hide and maximise paths, and by
    /// MoveToTop, which reports Normal.
    /// </summary>
    public event EventHandler? MinimizedOrRestored;
    public event PropertyChangedEventHandler? PropertyChanged;

    public void ClearStepSubscriptions()
    {
        // Drops every handler at once, including handlers attached by other objects.
        MinimizedOrRestored = null;
    }

    internal void NotifyStateChanged(WindowState state)
    {
        MinimizedOrRestored?.Invoke(this, new ShellStateEventArgs(state));
    }

    public virtual void OnPropertyChanged([CallerMemberName] string? propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    /// <summary>
    /// Set to true by Show and Restore, and to false after ShowDialog returns; here it is only
    /// stored and announced.
    /// </summary>
    private bool mimicParentState = true;

    /// <summary>
    /// Captured in the constructor, so the shell is tied to the constructing thread; Invoke runs
    /// inline on that thread and blocks other callers until the UI thread has run the delegate.
    /// </summary>
    internal readonly Dispatcher _dispatcher;

    public Shell()
    {
        _dispatcher = Dispatcher.CurrentDispatcher;
        WindowStartupLocation = WindowStartupLocation.CenterScreen;

        //attemp to inject tooltip
        var key = "STL_DefaultToolTip";
        // The check looks for the string key, but the application tooltip style is stored under
        // the ToolTip type key, which makes it the implicit tooltip style for this window.
        if (!Resources.Contains(key))
            Resources.Add(typeof(ToolTip),
                Application.Current.Resources[key]);

        //attaching screen restriction
        Loaded -= OnLoaded;
        // Removing before adding keeps to one subscription; OnLoaded also unsubscribes itself
        // after its first run.
        Loaded += OnLoaded;
    }

    public bool AutoSize
    {
        get => _dispatcher.Invoke(() => SizeToContent != SizeToContent.Manual);
        set
        {
            // The comparison goes through the getter, which dispatches on its own, before the
            // write is dispatched.
            if (AutoSize == value) return;
            _dispatcher.Invoke(() =>
            {
                SizeToContent = value ? SizeToContent.WidthAndHeight : SizeToContent.Manual;
                // Capping MaxWidth and MaxHeight keeps content-driven sizing from growing past the
                // display.
                if (value) RestrictToScreen();
            });
            // Raised on the caller's thread after the synchronous dispatched update has finished.
            OnPropertyChanged();
        }
    }

    public bool IsMinimized
    {
        get => _dispatcher.Invoke(() => WindowState == WindowState.Minimized);
    }

    /// <summary>
    /// Tracks maximising done by Maximize, not WindowState, because Maximize leaves WindowState at
    /// Normal.
    /// </summary>
    private bool _isMaximized;

    public bool IsMaximized
    {
        get => _isMaximized;
        private set
        {
            if (_isMaximized == value) return;
            _isMaximized = value;
            OnPropertyChanged();
        }
    }

    private IShell? _parentShell;

    public IShell? ParentShell
    {
        get => _dispatcher.Invoke(() => _parentShell);
        set
        {
            if (Equals(_parentShell, value)) return;
            // The old parent is unlinked and ownership cleared before the new value is stored,
            // then the new owner is set and linked. A parent that is not a concrete Shell is
            // stored, but it is neither owned nor linked.
            _dispatcher.Invoke(setParentAction);
            OnPropertyChanged();

            void setParentAction()
            {
                if (_parentShell != null)
                {
                    Runtime.UIClient.ShellService.Unlink(_parentShell, this);
                    SetOwner(IntPtr.Zero, false);
                }
                _parentShell = value;
                if (_parentShell is Shell shell)
                {
                    // GetHandle creates the parent's handle if needed; ownership is written
                    // through SetWindowLong, not WindowInteropHelper.
                    SetOwner(shell.GetHandle(out _), false);
                    Runtime.UIClient.ShellService.Link(_parentShell, this);
                }
            }
        }
    }

    public bool MimicParentState
    {
        get => mimicParentState;
        set
        {
            if (mimicParentState == value) return;
            mimicParentState = value;
            OnPropertyChanged();
        }
    }

    private bool _keepOnTop;

    public bool KeepOnTop
    {
        get => _dispatcher.Invoke(() => _keepOnTop);
        set
        {
            if (_keepOnTop == value) return;
            // Each change also asks the shell service to close linked shells, with false as the
            // second argument.
            _dispatcher.Invoke(updateKeepOnTop);
            OnPropertyChanged();

            void updateKeepOnTop()
            {
                _keepOnTop = value;
                // MoveToTop sets Topmost and, because _keepOnTop is already true, leaves it set.
                if (_keepOnTop) MoveToTop();
                else Topmost = false;
                Runtime.UIClient.ShellService.CloseLinkedShells(this, false);
            }
        }
    }

    public string Title
    {
        get => _dispatcher.Invoke(() => base.Title);
        set
        {
            // Ordinal comparison means a change in letter case alone is still applied.
            if (string.Equals(Title, value, StringComparison.Ordinal)) return;
            _dispatcher.Invoke(() => base.Title = value);
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Hides the Window property so access goes through the dispatcher; code holding the shell as a
    /// Window or FrameworkElement reaches the base property directly.
    /// </summary>
    public new object DataContext
    {
        get => _dispatcher.Invoke(() => base.DataContext);
        set
        {
            if (Equals(DataContext, value)) return;
            _dispatcher.Invoke(() => base.DataContext = value);
            OnPropertyChanged();
        }
    }

    public IntPtr GetHandle(out WindowInteropHelper helper)
    {
        // Assigned inside the delegate; Invoke is synchronous, so the helper exists by the time it
        // is copied to the out parameter.
        WindowInteropHelper newHelper = null!;
        var result = _dispatcher.Invoke(() =>
        {
            newHelper = new WindowInteropHelper(this);
            //_handler could be initialized within Show() for instance.
            //However, invoking for it's creation will also initialize it.
            return newHelper.EnsureHandle();
        });

        helper = newHelper;
        return result;
    }

    public void SetOwner(IntPtr ownerHandle, bool onSameThread = true)
    {
        var windowHandleOwned = GetHandle(out var windowInterop);
        // A zero handle leaves ownership unchanged.
        if (windowHandleOwned == IntPtr.Zero) return;
        if (onSameThread)
        {
            windowInterop.Owner = ownerHandle;
            return;
        }

        // The cross-thread path writes the owner directly through Win32.
        SetOwnerMultithread(windowHandleOwned, ownerHandle);
    }

    [DllImport("user32.dll", EntryPoint = "SetWindowLong")]
    private static extern int SetWindowLong(IntPtr hwnd, int index, int newStyle);

    /// <summary>
    /// The Win32 index for a window's owner when used with SetWindowLong.
    /// </summary>
    private const int GWL_HWNDPARENT = -8;

    private static void SetOwnerMultithread(IntPtr windowHandleOwned, IntPtr intPtrOwner)
    {
        // A zero owner is passed as 0, which removes the owner.
        if (windowHandleOwned != IntPtr.Zero)
            SetWindowLong(windowHandleOwned, GWL_HWNDPARENT, intPtrOwner != IntPtr.Zero ? intPtrOwner.ToInt32() : 0);
    }

    /// <summary>
    /// Reads the first active view of the named region through the DataContext's region manager,
    /// then maps that view to a view model through the shell service register. DataContext must be
    /// IRegionManagerAware and the region a Prism Region, or the casts throw. Returns null when
    /// there is no active view or no register entry.
    /// </summary>
    public object? GetRegionViewModel(string regionName = "Content")
    {
        return _dispatcher.Invoke(getRegionViewModel);

        object? getRegionViewModel()
        {
            var activeView =
                ((Region)((IRegionManagerAware)DataContext).RegionManager
                    .GetRegion(regionName))
                .ActiveViews.FirstOrDefault();
            if (activeView == null) return null;
            Runtime.UIClient.ShellService.ViewModelRegister.TryGetValue(activeView, out var viewModel);
            return viewModel;
        }
    }

    /// <summary>
    /// Returns false when the first active view is missing or is not a FrameworkElement; otherwise
    /// it sets that view's DataContext and overwrites its register entry.
    /// </summary>
    public bool TrySetRegionViewModel(object viewModel, string regionName = "Content")
    {
        return _dispatcher.Invoke(() =>
        {
            if (((Region)((IRegionManagerAware)DataContext).RegionManager
                    .GetRegion(regionName))
                .ActiveViews.FirstOrDefault() is not FrameworkElement activeView) return false;
            activeView.DataContext = viewModel;
            Runtime.UIClient.ShellService.ViewModelRegister[activeView] = viewModel;
            return true;
        });
    }

    /// <summary>
    /// Runs once. After the max sizes are capped, a window larger than the display is made to fill
    /// the screen bounds. Example: a 3840x2160 screen at scale 1.5 gives 2560x1440; a window 1600
    /// high is resized to 2560 by 1440 at the screen origin divided by 1.5.
    /// </summary>
    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        Loaded -= OnLoaded;
        LocationChanged += OnLocationChanged;
        RestrictToScreen();
        var currentScreen = GetScreen(); // current display info
        var pixelScale = GetPixelScale(); // gets the display's rendering scale
        var displayHeight = currentScreen.Bounds.Height / pixelScale; // scale-dependent height
        var displayWidth = currentScreen.Bounds.Width / pixelScale; // scale-dependent width
        if (Height > displayHeight || Width > displayWidth) // only if it is too big
            MatchDisplayArea(currentScreen.Bounds, pixelScale); // matches the window to the display area
    }

    private void OnLocationChanged(object? sender, EventArgs e)
    {
        RestrictToScreen();
    }

    /// <summary>
    /// Gets the screen under the mouse cursor.
    /// </summary>
    public System.Windows.Forms.Screen GetScreen()
    {
        // Both branches look up the screen at the cursor position; the window handle is used only
        // if that lookup gives null while Left is NaN.
        return !double.IsNaN(Left)
            ? System.Windows.Forms.Screen.FromPoint(System.Windows.Forms.Cursor.Position)
            : System.Windows.Forms.Screen.FromPoint(System.Windows.Forms.Cursor.Position) ?? System.Windows.Forms.Screen.FromHandle(new WindowInteropHelper(this).Handle);
    }

    public double GetPixelScale()
    {
        // M11 is the horizontal device scale, for example 1.25 at 120 DPI. Before the window has a
        // presentation source, a temporary HwndSource is created and disposed to read the system
        // scale.
        var scale = PresentationSource.FromVisual(this)?.CompositionTarget?.TransformToDevice.M11;
        if (!scale.HasValue)
        {
            using var source = new HwndSource(default(HwndSourceParameters));
            scale = source.CompositionTarget.TransformToDevice.M11;
        }

        return scale ?? 1;
    }

    /// <summary>
    /// Sizes and places the window to cover the given display area.
    /// </summary>
    private void MatchDisplayArea(System.Drawing.Rectangle area, double scale = 1)
    {
        // Converts device pixels to device-independent units. Example: a working area of 1920x1040
        // at X 1920 with scale 1.25 gives 1536x832 with Left at 1536.
        var displayHeight = area.Height / scale;
        var displayWidth = area.Width / scale;
        Height = displayHeight;
        Width = displayWidth;
        Left = area.X / scale;
        Top = area.Y / scale;
    }

    #region BoundingSupport

    /// <summary>
    /// Keeps OnStateChanged from reacting while Maximize itself sets WindowState to Normal.
    /// </summary>
    private bool _isMaximizing;

    /// <summary>
    /// Lets IShell.Minimize set Minimized without OnStateChanged saving the bounds a second time.
    /// </summary>
    private bool _bypassMinimize;

    protected override void OnStateChanged(EventArgs e)
    {
        if (_isMaximizing) return;
        switch (WindowState)
        {
            case WindowState.Maximized:
                // A system maximise, such as the title-bar button, becomes a manual maximise:
                // Maximize puts the state back to Normal and fills the working area.
                Maximize();
                return;
            case WindowState.Minimized
                when _bypassMinimize:
                return;
            case WindowState.Minimized:
                Minimize();
                return;
            default:
                // Normal and any other state lead to Restore, which reapplies the saved bounds and
                // brings the window to the front.
                Restore();
                return;
        }
    }

    /// <summary>
    /// Bounds in device-independent units, written by both Minimize methods and by Maximize and
    /// read by Restore.
    /// </summary>
    private Rect _restoreLocation;

    /// <summary>
    /// Stores the current bounds of the window to restore it later.
    /// </summary>
    private void Minimize()
    {
        _restoreLocation = new Rect
        {
            Width = Width,
            Height = Height,
            X = Left,
            Y = Top
        };
    }

    /// <summary>
    /// Does nothing when the DataContext is an SM_Base with StaysOpen. Linked shells are closed,
    /// with true as the second argument unless the model is an SM_Base with KeepHidden. Bounds are
    /// saved before minimising, and the bypass flag is set around the state change.
    /// </summary>
    void IShell.Minimize()
    {
        _dispatcher.Invoke(() =>
        {
            var shellModel = DataContext as SM_Base;
            if (shellModel?.StaysOpen == true) return;
            Runtime.UIClient.ShellService.CloseLinkedShells(this, shellModel == null || !shellModel.KeepHidden);
            _bypassMinimize = true;
            _restoreLocation = new Rect
            {
                Width = Width,
                Height = Height,
                X = Left,
                Y = Top
            };
            WindowState = WindowState.Minimized;
            NotifyStateChanged(WindowState.Minimized);
            _bypassMinimize = false;
        });
    }

    /// <summary>
    /// Maximizes the window fully to display area.
    /// Restricted by the bounds of the display.
    /// </summary>
    public void Maximize()
    {
        try
        {
            _isMaximizing = true;
            // Going to Normal first means the saved bounds are those of a normal window;
            // _isMaximizing stops this change from reaching Restore.
            WindowState = WindowState.Normal;
            //save off restore info, so we can
            //restore the window from a max button click
            _restoreLocation = new Rect
            {
                Width = Width,
                Height = Height,
                X = Left,
                Y = Top
            };
            RestrictToScreen();

            //grab the display settings
            var screen = GetScreen();
            var pixelScale = GetPixelScale();
            // Uses the working area, unlike OnLoaded, which fills the full screen bounds.
            MatchDisplayArea(screen.WorkingArea, pixelScale);
            IsMaximized = true;
            NotifyStateChanged(WindowState.Maximized);
        }
        finally
        {
            _isMaximizing = false;
        }
    }

    /// <summary>
    /// A hint of true maximises and false restores. Without a hint, the choice follows
    /// IsMaximized.
    /// </summary>
    public void ToggleFullScreen(bool? hint = null)
    {
        var isMaximized = IsMaximized;
        if (hint != null)
            isMaximized = !hint.Value;

        // Only a window that Maximize has maximised is restored.
        if (!isMaximized) Maximize();
        else Restore();
    }

    /// <summary>
    /// Sets only MaxHeight and MaxWidth and leaves the position alone; it runs on load, on each
    /// move, when AutoSize turns on and in Maximize.
    /// </summary>
    public void RestrictToScreen()
    {
        //check window bounds
        var currentScreen = GetScreen();
        var pixelScale = GetPixelScale();
        var screenArea = currentScreen.Bounds;
        MaxHeight = screenArea.Height / pixelScale;
        MaxWidth = screenArea.Width / pixelScale;
    }

    public void ToggleKeepOnTop(bool? hint = null)
    {
        // With no hint, the toggle reads Topmost, not _keepOnTop.
        var value = Topmost;
        if (!hint.HasValue)
            hint = !value;

        KeepOnTop = hint.Value;
    }

    #endregion

    void IShell.Show()
    {
        _dispatcher.Invoke(showAction);
        return;
        void showAction()
        {
            // Shows the window, restores the saved bounds if it is minimised, then brings it to
            // the front.
            MimicParentState = true;
            Show();
            if (WindowState == WindowState.Minimized) Restore();
            MoveToTop();
        }
    }

    void IShell.ShowDialog()
    {
        _dispatcher.Invoke(showDialogAction);
        return;

        void showDialogAction()
        {
            if (WindowState == WindowState.Minimized) Restore();
            MoveToTop();
            // ShowDialog blocks inside the dispatched delegate until the dialog closes, so the
            // calling thread waits too; MimicParentState becomes false only afterwards.
            ShowDialog();
            MimicParentState = false;
        }
    }

    public Task<bool?> ShowDialogAsync()
    {
        // The result is set before Invoke returns, so the task is already complete when handed
        // back and the caller has been blocked for the dialog's whole lifetime.
        var completion = new TaskCompletionSource<bool?>();
        void showDialogAction()
        {
            completion.SetResult(ShowDialog());
        }
        _dispatcher.Invoke(showDialogAction);
        return completion.Task;
    }

    public void Restore(bool restorePosition = true, bool restoreLinkedShells = true)
    {
        void callMinimized()
        {
            MimicParentState = true;
            if (WindowState == WindowState.Minimized) WindowState = WindowState.Normal;
            if (restorePosition)
            {
                Left = _restoreLocation.X;
                Top = _restoreLocation.Y;
                Height = _restoreLocation.Height;
                Width = _restoreLocation.Width;
            }
            else
            {
                // Without position restore only Left changes, centring the window on the cursor.
                // Example: cursor X 2000 at scale 1.25 with Width 800 gives Left = 1600 - 400 =
                // 1200.
                var mouse = System.Windows.Forms.Cursor.Position;
                var scale = GetPixelScale();
                Left = (mouse.X / scale) - (Width / 2);
            }
            IsMaximized = false;
            MoveToTop(restoreLinkedShells);
        }
        _dispatcher.Invoke(callMinimized);
    }

    protected void MoveToTop(bool restoreLinkedShells = true)
    {
        void callMinimized()
        {
            // Setting Topmost true and then, when not kept on top, false raises the window without
            // pinning it. Every call reports Normal. The else pairs with the inner if, so when
            // restoreLinkedShells is false Topmost stays true.
            Topmost = true;
            NotifyStateChanged(WindowState.Normal);
            if (restoreLinkedShells)
                if (KeepOnTop) Topmost = true;
                else
                {
                    Topmost = false;
                    Runtime.UIClient.ShellService.RestoreLinkedShells(this);
                }
        }
        _dispatcher.Invoke(callMinimized);
    }

    void IShell.Hide()
    {
        _dispatcher.Invoke(hideAction);
        return;

        void hideAction()
        {
            var shellModel = DataContext as SM_Base;
            // Same StaysOpen guard and linked-shell closing as IShell.Minimize, but the window is
            // hidden; subscribers are told Minimized.
            if (shellModel?.StaysOpen == true) return;
            Runtime.UIClient.ShellService.CloseLinkedShells(this, shellModel == null || !shellModel.KeepHidden);
            Hide();
            NotifyStateChanged(WindowState.Minimized);
        }
    }

    /// <summary>
    /// Checked before and inside the dispatched action, so a repeated request does not call Close
    /// again; closing through Window.Close directly does not set it.
    /// </summary>
    private bool _isClosing;
    void IShell.Close()
    {
        if (_isClosing) return;
        _dispatcher.Invoke(closeAction);
        return;

        void closeAction()
        {
            if (_isClosing) return;
            _isClosing = true;
            Close();
        }
    }

    protected override void OnClosed(EventArgs e)
    {
        // Runs however the window was closed: it unlinks from the parent and closes linked shells
        // with true as the second argument.
        if (ParentShell != null)
            Runtime.UIClient.ShellService.Unlink(ParentShell, this);
        Runtime.UIClient.ShellService.CloseLinkedShells(this, true);
        base.OnClosed(e);
    }

    #region Defaults

    private static void OnRedoCommandChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
    {
        // Removes the binding for the old command and binds the new one to Ctrl+Y; a null new
        // value leaves no binding.
        var shell = (Shell)sender;
        var oldCommand = args.OldValue as ICommand;
        if (oldCommand != null)
            shell.RemoveInputBinding(oldCommand);
        if (args.NewValue is not ICommand newCommand) return;
        shell.AddKeyBinding(newCommand, Key.Y, ModifierKeys.Control);
    }

    private static void OnUndoCommandChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
    {
        var shell = (Shell)sender;
        var oldCommand = args.OldValue as ICommand;
        if (oldCommand != null)
            shell.RemoveInputBinding(oldCommand);
        if (args.NewValue is not ICommand newCommand) return;
        shell.AddKeyBinding(newCommand, Key.Z, ModifierKeys.Control);
    }

    private void AddKeyBinding(ICommand command, Key key, ModifierKeys modifier)
    {
        InputBindings.Add(new KeyBinding(command, key, modifier));
    }

    private void RemoveInputBinding(ICommand command)
    {
        if (command == null) return;
        // Removes only the first binding whose command is the same reference.
        var binding = InputBindings.Cast<InputBinding>().FirstOrDefault(binding => binding.Command == command);
        if (binding != null) InputBindings.Remove(binding);
    }

    public static readonly DependencyProperty RedoCommandProperty = DependencyProperty.Register(
        nameof(RedoCommand),
        typeof(ICommand),
        typeof(Shell),
        new PropertyMetadata(null,
            OnRedoCommandChanged));

    /// <summary>
    /// XAML bindings and styles set the value through the dependency property directly, so this
    /// wrapper's PropertyChanged is raised only when code assigns the property.
    /// </summary>
    public ICommand RedoCommand
    {
        get => (ICommand)GetValue(RedoCommandProperty);
        set
        {
            if (Equals(RedoCommand, value))
                return;

            SetValue(RedoCommandProperty, value);

            OnPropertyChanged();
        }
    }

    public static readonly DependencyProperty UndoCommandProperty = DependencyProperty.Register(
        nameof(UndoCommand),
        typeof(ICommand),
        typeof(Shell),
        new PropertyMetadata(null,
            OnUndoCommandChanged));

    public ICommand UndoCommand
    {
        // Key binding changes come from OnUndoCommandChanged with Ctrl+Z; the getter returns null
        // until a command is set.
        get => (ICommand)GetValue(UndoCommandProperty);
        set
        {
            if (Equals(UndoCommand, value))
                return;

            SetValue(UndoCommandProperty, value);

            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Only detaches the load and move handlers; it neither closes the window nor unlinks it from
    /// other shells.
    /// </summary>
    public void Dispose()
    {
        LocationChanged -= OnLocationChanged;
        Loaded -= OnLoaded;
    }

    #endregion
}
