/*
 * Combines a set of nested plot channels into one channel whose plotted, visibility and
 * selectability states come from its children. Children are created by the abstract
 * CreateNestedChannels during construction and can later be added or removed, either through
 * AddChannel and RemoveChannel or directly on NestedChannels. A collection handler keeps each
 * child's PropertyChanged subscription in step with the collection. Child property changes are
 * raised again as changes of the matching container properties, and setting or toggling state on
 * the container pushes it down to every child.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace RENDALOR.UI.WPF.ViewModels.Motion.Planning.Plotting.Channels
{
    public abstract class VM_PlotChannelContainerBase : VM_PlotChannelBase
    {
        private static readonly IEnumerable<VM_PlotChannelBase> _noChannels = Enumerable.Empty<VM_PlotChannelBase>();

        protected abstract IList<VM_PlotChannelBase> CreateNestedChannels();

        public ObservableCollection<VM_PlotChannelBase> NestedChannels { get; } = new ObservableCollection<VM_PlotChannelBase>();

        #region .ctors

        protected VM_PlotChannelContainerBase(VM_ProcedurePlot plot, string alias, string description)
            : base(plot, alias, description)
        {
            // CreateNestedChannels runs from the base constructor, before any derived constructor
            // body, and a null result is treated as no children. The collection handler is
            // attached only after this loop, so these initial adds do not trigger it.
            foreach (VM_PlotChannelBase channel in CreateNestedChannels() ?? Enumerable.Empty<VM_PlotChannelBase>())
            {
                AddChannel(channel);
            }

            NestedChannels.CollectionChanged -= OnChannelCollectionChanged;
            NestedChannels.CollectionChanged += OnChannelCollectionChanged;
        }
        #endregion
        
        public override bool? VisualizeSimulatedData => AreSubChannelsVisible(PlanningStage.Simulated);

        public override bool? VisualizeMonitoredData => AreSubChannelsVisible(PlanningStage.Monitored);

        /// <summary>
        /// With no nested channels All is true, so an empty container is never selectable.
        /// </summary>
        public override bool IsSelectable => IsVisibleFromFilter && !NestedChannels.All(nc => nc.IsPlotted);

        public override bool IsVisibleFromBrowser => NestedChannels.Any(x => x.IsVisibleFromBrowser);

        public override bool IsPlotted
        {
            get => NestedChannels.Any(x => x.IsPlotted);
            set
            {
                // Only children whose state differs are assigned, then the container's change is
                // raised once here.
                foreach (VM_PlotChannelBase channel in NestedChannels.Where(x => x.IsPlotted != value))
                {
                    channel.IsPlotted = value;
                }

                OnPropertyChanged(nameof(IsPlotted));
            }
        }

        public override void Cache()
        {
            // Nothing is cached until the procedure is solved; after that, only plotted children
            // are cached before the flag is set.
            if (!Plot.Procedure.IsSolved)
            {
                return;
            }

            foreach (VM_PlotChannelBase channel in NestedChannels.Where(c => c.IsPlotted))
            {
                channel.Cache();
            }

            IsCached = true;
        }

        #region Methods

        public void AddChannel(VM_PlotChannelBase channel)
        {
            if (channel == null)
            {
                return;
            }

            // The Contains check and the unsubscribe-then-subscribe pair make this idempotent.
            // That matters because the collection handler calls it again for channels already
            // added to NestedChannels.
            if (!NestedChannels.Contains(channel))
            {
                NestedChannels.Add(channel);
            }

            channel.PropertyChanged -= OnNestedChannelPropertyChanged;
            channel.PropertyChanged += OnNestedChannelPropertyChanged;
        }

        public void RemoveChannel(VM_PlotChannelBase channel)
        {
            if (channel == null)
            {
                return;
            }

            NestedChannels.Remove(channel);
            channel.PropertyChanged -= OnNestedChannelPropertyChanged;
        }

        private void OnChannelCollectionChanged(object sender,
            System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                foreach (VM_PlotChannelBase channel in e.NewItems.OfType<VM_PlotChannelBase>() ?? _noChannels)
                {
                    AddChannel(channel);
                }
            }
            else if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
            {
                foreach (VM_PlotChannelBase channel in e.OldItems.OfType<VM_PlotChannelBase>() ?? _noChannels)
                {
                    RemoveChannel(channel);
                }
            }

            RefreshSeriesVisibility();
        }

        /// <summary>
        /// Returns true when every child shows the stage, false when none does, and null when they
        /// are mixed; for example, children at true and false give null. An empty container returns
        /// true.
        /// </summary>
        protected bool? AreSubChannelsVisible(PlanningStage stage)
        {
            if (NestedChannels.All(c => c.GetSeriesVisibility(stage) == true))
            {
                return true;
            }

            if (NestedChannels.All(c => c.GetSeriesVisibility(stage) == false))
            {
                return false;
            }

            return null;
        }

        private void OnNestedChannelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("VisualizeSimulatedData"))
            {
                OnPropertyChanged(nameof(VisualizeSimulatedData));
                OnPropertyChanged(nameof(IsSelectable));
            }
            else if (e.PropertyName.Equals("VisualizeMonitoredData"))
            {
                OnPropertyChanged(nameof(VisualizeMonitoredData));
                OnPropertyChanged(nameof(IsSelectable));
            }
            else if (e.PropertyName.Equals("IsVisibleFromBrowser"))
            {
                OnPropertyChanged(nameof(IsVisibleFromBrowser));
            }
            else if (e.PropertyName.Equals("IsPlotted"))
            {
                OnPropertyChanged(nameof(IsPlotted));
            }
            else if (e.PropertyName.Equals("IsSelectable"))
            {
                OnPropertyChanged(nameof(IsSelectable));
            }
        }

        protected internal override void ToggleSeriesVisibility(PlanningStage stage, bool? value = null)
        {
            if (!value.HasValue)
            {
                // With no explicit value, the current combined state decides. All visible gives
                // false and none visible gives true. A mixed state, or any stage other than
                // Monitored or Simulated, gives false, which hides everything.
                bool? newVisibility = stage == PlanningStage.Monitored
                    ? VisualizeMonitoredData
                    : stage == PlanningStage.Simulated ? VisualizeSimulatedData : null;

                if (newVisibility == null)
                {
                    value = false;
                }
                else
                {
                    value = !newVisibility.Value;
                }
            }

            foreach (VM_PlotChannelBase channel in NestedChannels)
            {
                channel.ToggleSeriesVisibility(stage, value);
            }

            RefreshSeriesVisibility(stage);
        }

        public override void Dispose()
        {
            // The collection handler is detached first so these removals do not run through
            // RemoveChannel. The copy from ToList lets the loop remove from NestedChannels while
            // iterating.
            NestedChannels.CollectionChanged -= OnChannelCollectionChanged;
            foreach (VM_PlotChannelBase channel in NestedChannels.ToList())
            {
                NestedChannels.Remove(channel);
                channel.Dispose();
            }
        }
        #endregion
    }

    /// <summary>
    /// Marker base for top-level containers; the register builds its default tree from registered
    /// types deriving from it.
    /// </summary>
    public abstract class VM_RootPlotChannelContainerBase : VM_PlotChannelContainerBase
    {
        #region .ctors

        protected VM_RootPlotChannelContainerBase(VM_ProcedurePlot plot, string alias, string description)
            : base(plot, alias, description)
        {
        }
        #endregion
    }
}
