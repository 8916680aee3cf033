using RENDALOR.Helpers;
using RENDALOR.UI.WPF.Runtime;
using RENDALOR.UI.WPF.Shells;
using RENDALOR.UI.WPF.ViewModels.Motion.Planning.Plotting.Channels;
using RENDALOR.UI.Shells;
using Prism.Commands;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using RENDALOR.UI.ViewModels;
using System;
using RENDALOR.UI.ShellModels;

namespace RENDALOR.UI.WPF.ViewModels.Motion.Planning.Plotting
{
    /// <summary>
    /// View model behind a plot's channel browser; it owns one channel selector dialog, created on
    /// first use and reused after.
    /// </summary>
    public class VM_PlotChannelBrowser : VM_Base

    {
        VM_PlotChannelSelector _selector;
        IShell _selectorShell;
        bool _isVisible = true;

        public VM_PlotChannelBrowser(VM_ProcedurePlot plot)
        {
            Plot = plot;
            SelectChannelsCommand = new DelegateCommand<IShell>(OpenPlotChannelSelector);
        }

        /// <summary>
        /// Gets the current plot.
        /// </summary>
        public VM_ProcedurePlot Plot { get; }

        /// <summary>
        /// Gets the current channel selection.
        /// </summary>
        VM_PlotChannelSelector Selector
        {
            get => _selector;
            set
            {
                if (!object.Equals(_selector, value))
                {
                    _selector = value;
                    OnPropertyChanged(nameof(Selector));
                }
            }
        }

        /// <summary>
        /// Gets the plot selector shell.
        /// </summary>
        IShell SelectorShell
        {
            get => _selectorShell;
            set
            {
                if (!object.Equals(_selectorShell, value))
                {
                    _selectorShell = value;
                    OnPropertyChanged(nameof(SelectorShell));
                }
            }
        }
        
        /// <summary>
        /// Gets the command that starts channel selection.
        /// </summary>
        public ICommand SelectChannelsCommand { get; }

        /// <summary>
        /// Gets the value indicating whethere there are any items.
        /// </summary>
        public bool HasItems => Plot.Channels.Any(c => c.IsVisibleFromBrowser);

        /// <summary>
        /// Gets or sets a value indicating the plot panel is to be visible.
        /// </summary>
        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                if (_isVisible != value)
                {
                    _isVisible = value;
                    OnPropertyChanged(nameof(IsVisible));
                }
            }
        }

        void OpenPlotChannelSelector(IShell shell)
        {
            // Create a new shell and view-models only
            // if we do not already have one. Repeated
            // calls to this method reuse the existing shell.

            if (SelectorShell == null)
            {
                var config = "PlotChannelSelector";
                // The dialog is shown as modal and owned by the calling shell; the config name
                // doubles as the window title after case conversion.
                SelectorShell = (Shell)UIClient.ShellService.Show(config, true, false, config.ApplyStringConvention(StringConvention.Start).ToStartCase(), null, null, null, true, shell, true, false);
                // The cast yields null if the region holds another view model; then the plot is
                // never handed over and the dialog has no channels to work on.
                Selector = SelectorShell.GetRegionViewModel("Content") as VM_PlotChannelSelector;
                if (Selector != null)
                    Selector.Plot = Plot;
            }

            // Center the selector on its owner and
            // mirror the owner's keep-on-top state.

            try
            {
                // Owner, centering and keep-on-top only apply when both the selector and the
                // caller are real windows; otherwise the dialog still opens with default
                // placement.
                var currentWindow = SelectorShell as Window;

                if (currentWindow != null)
                {
                    var ownerWindow = shell as Window;
                    if (ownerWindow != null)
                    {
                        currentWindow.Owner = ownerWindow;
                        currentWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;

                        // The selector copies the owner's keep-on-top state, so a topmost owner
                        // can never hide its own modal dialog.
                        if (shell.KeepOnTop)
                        {
                            SelectorShell.ToggleKeepOnTop(true);
                            SelectorShell.KeepOnTop = true;
                        }
                        else
                        {
                            SelectorShell.ToggleKeepOnTop(false);
                            SelectorShell.KeepOnTop = false;
                        }

                        // The owner's shell model is locked while the dialog is open; the finally
                        // block below releases it.
                        var currentModel = shell.DataContext as SM_Base;
                        if (currentModel != null)
                            currentModel.IsLocked = true;
                    }
                }

                // Blocks until the dialog closes; everything after it runs once the user confirms
                // or cancels.
                SelectorShell.ShowDialog();
                shell.MimicParentState = false;
            }
            finally
            {
                // Unlocks through the same cast chain as the lock, so an exception from ShowDialog
                // still leaves the owner usable.
                var parentWindow = shell as Window;
                if (parentWindow != null)
                {
                    var parentModel = parentWindow.DataContext as SM_Base;

                    if (parentModel != null)
                        parentModel.IsLocked = false;
                }
                
                // Plotted channels may have changed while the dialog was open, so bindings on
                // HasItems are refreshed after every close.
                OnPropertyChanged(nameof(HasItems));
            }
        }
    }
}
