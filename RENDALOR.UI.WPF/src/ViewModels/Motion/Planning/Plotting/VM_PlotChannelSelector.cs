using GongSolutions.Wpf.DragDrop;
using RENDALOR.UI.WPF.ViewModels.Filtering;
using RENDALOR.UI.WPF.ViewModels.Motion.Planning.Plotting.Channels;
using RENDALOR.UI.Shells;
using Prism.Commands;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using RENDALOR.UI.ViewModels;
using RENDALOR.UI.ShellModels;
using System;
using System.Collections.Generic;

namespace RENDALOR.UI.WPF.ViewModels.Motion.Planning.Plotting
{
    /// <summary>
    /// Dialog model that filters a plot's channels by search tokens, toggles them all at once and
    /// plots or unplots them by drag and drop.
    /// </summary>
    public class VM_PlotChannelSelector : VM_Base, IDisposable, IDropTarget
    {
        /// <summary>
        /// Origin in each visual's own coordinates; mapped to the screen it tells which list sits
        /// further right.
        /// </summary>
        static readonly Point _testPoint = new Point(0, 0);
        VM_ProcedurePlot _plot;
        /// <summary>
        /// Plotted flag of each leaf channel as last confirmed; cancelling restores these.
        /// </summary>
        readonly Dictionary<VM_PlotChannelBase, bool> _confirmedPlotted = new Dictionary<VM_PlotChannelBase, bool>();

        public VM_PlotChannelSelector()
        {
            Search = new VM_SearchBar();
            Search.InputChanged += OnSearchInputChanged;
            AddAllChannelsCommand = new DelegateCommand(() => ToggleAllChannels(true));
            RemoveAllChannelsCommand = new DelegateCommand(() => ToggleAllChannels(false));
            CancelCommand = new DelegateCommand<IShell>(Cancel);
            ValidateCommand = new DelegateCommand<IShell>(Validate);
        }

        /// <summary>
        /// Gets the current plot to be modified.
        /// </summary>
        public VM_ProcedurePlot Plot
        {
            get { return _plot; }
            internal set
            {
                if (!object.Equals(_plot, value))
                {
                    _plot = value;
                    ConfirmPlotted(_plot.Channels);
                    OnPropertyChanged(nameof(Plot));
                }
            }
        }

        /// <summary>
        /// Gets the search bar used to filter selectable channels.
        /// </summary>
        public VM_SearchBar Search { get; }

        /// <summary>
        /// Gets the command that adds all plot channels.
        /// </summary>
        public ICommand AddAllChannelsCommand { get; }

        /// <summary>
        /// Gets the command that removes all plot channels.
        /// </summary>
        public ICommand RemoveAllChannelsCommand { get; }

        /// <summary>
        /// Gets the command that cancels plot channel selection.
        /// </summary>
        public ICommand CancelCommand { get; }

        /// <summary>
        /// Gets the command that validates plot channel selection.
        /// </summary>
        public ICommand ValidateCommand { get; }

        void OnSearchInputChanged(object sender, EventArgs e)
        {
            FilterSelectableChannels();
        }
        
        void ToggleAllChannels(bool select)
        {
            // Acts only on top-level channels; nested channels keep their own plotted state.
            foreach (var channel in Plot.Channels)
                channel.IsPlotted = select;
        }
        
        void FilterSelectableChannels()
        {
            foreach (var channel in Plot.Channels)
                channel.IsVisibleFromFilter = FilterSelectableChannel(channel);
        }

        /// <summary>
        /// A container is visible when at least one nested channel passes the filter, and each
        /// nested flag is set along the way. An empty container is always hidden, even with no
        /// search active.
        /// </summary>
        bool FilterSelectableChannel(VM_PlotChannelBase channel)
        {
            bool result = false;
            var container = channel as VM_PlotChannelContainerBase;
            if (container != null)
            {
                foreach (var nested in container.NestedChannels)
                {
                    nested.IsVisibleFromFilter = FilterSelectableChannel(nested);
                    if (nested.IsVisibleFromFilter)
                        result = true;
                }

                return result;
            }


            // Make visible if there is no filter.

            if (Search.Tokens.Count == 0 && string.IsNullOrEmpty(Search.Input))
                return true;


            // Channels that are already plotted are not selectable.

            if (channel.IsPlotted)
                return false;

            double nameScore = 0;
            double descriptionScore = 0;
            var description = !string.IsNullOrEmpty(channel.Description) ? channel.Description.ToLowerInvariant() : null;
            var name = !string.IsNullOrEmpty(channel.Alias) ? channel.Alias.ToLowerInvariant() : null;

            // Test for tokens and aggregate a score.

            foreach (var token in Search.Tokens.Select(t => t.ToLowerInvariant()))
            {
                // Try locating the token in channel name.

                if (name != null)
                {
                    // A name hit weighs 10 and a description hit weighs 1. Only a sum above zero
                    // counts, so the weights matter only for ordering, not for visibility.
                    if (name.Contains(token))
                        nameScore += 10;
                }


                // Try locating the token in channel description.

                if (description != null)
                {
                    if (description.Contains(token))
                        descriptionScore++;
                }
            }

            // Any score at all renders the channel visible.

            return nameScore + descriptionScore > 0;
        }
        
        public void DragOver(IDropInfo dropInfo)
        {
            // Drops are accepted only onto an item or an empty list other than the plot's own
            // channel collection, and only as a copy.
            if (dropInfo.Data is VM_PlotChannelBase &&
               !object.Equals(dropInfo.TargetCollection, Plot.Channels) &&
               (dropInfo.TargetItem == null || dropInfo.TargetItem is VM_PlotChannelBase))
            {
                dropInfo.DropTargetAdorner = DropTargetAdorners.Highlight;
                dropInfo.Effects = DragDropEffects.Copy;
            }
        }

        public void Drop(IDropInfo dropInfo)
        {
            var channel = dropInfo.Data as VM_PlotChannelBase;
            bool targetChannelIsAboveSourceChannel;

            // A drop inside the same list is ignored, so reordering within one list changes
            // nothing.
            if (dropInfo.DragInfo.VisualSource != dropInfo.VisualTarget)
            {
                double x = dropInfo.VisualTarget.PointToScreen(_testPoint).X;
                var sourcePoint = dropInfo.DragInfo.VisualSource.PointToScreen(_testPoint);

                // A target list to the right of the source marks the channel as plotted, and one
                // to the left unplots it. With the lists side by side, this reads as dragging from
                // available to plotted or back.
                targetChannelIsAboveSourceChannel = x > sourcePoint.X;
            }
            else
            {
                return;
            }

            if (channel != null)
                channel.IsPlotted = targetChannelIsAboveSourceChannel;
        }

        void Validate(IShell shell)
        {
            // Only confirming rebuilds the plot and keeps the toggled flags. Cancel restores the
            // flags last confirmed and skips the rebuild.
            Plot.Rebuild();
            ConfirmPlotted(Plot.Channels);
            CloseShell(shell);
        }

        void Cancel(IShell shell)
        {
            foreach (var pair in _confirmedPlotted)
                pair.Key.IsPlotted = pair.Value;
            CloseShell(shell);
        }

        void ConfirmPlotted(IEnumerable<VM_PlotChannelBase> channels)
        {
            // Containers derive their flag from their nested channels, so only leaves are kept.
            foreach (var channel in channels)
                if (channel is VM_PlotChannelContainerBase container)
                    ConfirmPlotted(container.NestedChannels);
                else
                    _confirmedPlotted[channel] = channel.IsPlotted;
        }

        void CloseShell(IShell shell)
        {
            // If the shell has no shell model, neither close nor the state reset happens and the
            // dialog stays open.
            var model = shell.DataContext as SM_Base;
            if (model != null)
            {
                model.CloseCommand.Execute(shell);
                shell.MimicParentState = false;
            }
        }

        public void Dispose()
        {
            // Detaches from the search bar so the bar's event does not keep this selector alive.
            Search.InputChanged -= OnSearchInputChanged;
        }
    }
}
