// Stand-in for Prism's Prism.Regions region adapters and their mappings.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Prism.Regions
{
    /// <summary>
    /// Creates the region of a control and keeps the control showing the region's views.
    /// </summary>
    public interface IRegionAdapter
    {
        IRegion Initialize(object regionTarget, string regionName);
    }

    public abstract class RegionAdapterBase<T> : IRegionAdapter where T : class
    {
        protected RegionAdapterBase(IRegionBehaviorFactory regionBehaviorFactory)
        {
            RegionBehaviorFactory = regionBehaviorFactory;
        }

        protected IRegionBehaviorFactory RegionBehaviorFactory { get; }

        public IRegion Initialize(T regionTarget, string regionName)
        {
            if (regionName == null)
                throw new ArgumentNullException(nameof(regionName));

            var region = CreateRegion();
            region.Name = regionName;
            Adapt(region, regionTarget);
            AttachDefaultBehaviors(region, regionTarget);
            return region;
        }

        IRegion IRegionAdapter.Initialize(object regionTarget, string regionName)
        {
            if (!(regionTarget is T target))
                throw new InvalidOperationException($"The adapter for {typeof(T).Name} cannot host a region on a {regionTarget?.GetType().Name}.");
            return Initialize(target, regionName);
        }

        /// <summary>
        /// Attaches every behavior of the behavior factory; host-aware ones get the control first.
        /// </summary>
        protected virtual void AttachDefaultBehaviors(IRegion region, T regionTarget)
        {
            if (RegionBehaviorFactory == null)
                return;

            foreach (var behaviorKey in RegionBehaviorFactory)
            {
                if (region.Behaviors.ContainsKey(behaviorKey))
                    continue;

                var behavior = RegionBehaviorFactory.CreateFromKey(behaviorKey);
                if (behavior is IHostAwareRegionBehavior hostAware)
                    hostAware.HostControl = regionTarget as DependencyObject;
                region.Behaviors.Add(behaviorKey, behavior);
            }
        }

        protected abstract void Adapt(IRegion region, T regionTarget);

        protected abstract IRegion CreateRegion();
    }

    /// <summary>
    /// A content control shows the active view of a single-active region; an added view is activated
    /// when none is active.
    /// </summary>
    public class ContentControlRegionAdapter : RegionAdapterBase<ContentControl>
    {
        public ContentControlRegionAdapter(IRegionBehaviorFactory regionBehaviorFactory)
            : base(regionBehaviorFactory)
        {
        }

        protected override void Adapt(IRegion region, ContentControl regionTarget)
        {
            if (regionTarget == null)
                throw new ArgumentNullException(nameof(regionTarget));
            if (regionTarget.Content != null)
                throw new InvalidOperationException("The ContentControl hosting a region must have no content of its own.");

            region.ActiveViews.CollectionChanged += (sender, e) => regionTarget.Content = region.ActiveViews.FirstOrDefault();
            region.Views.CollectionChanged += (sender, e) =>
            {
                if (e.Action == NotifyCollectionChangedAction.Add && !region.ActiveViews.Any())
                    region.Activate(e.NewItems[0]);
            };
        }

        protected override IRegion CreateRegion()
        {
            return new SingleActiveRegion();
        }
    }

    /// <summary>
    /// An items control lists all the views of an all-active region.
    /// </summary>
    public class ItemsControlRegionAdapter : RegionAdapterBase<ItemsControl>
    {
        public ItemsControlRegionAdapter(IRegionBehaviorFactory regionBehaviorFactory)
            : base(regionBehaviorFactory)
        {
        }

        protected override void Adapt(IRegion region, ItemsControl regionTarget)
        {
            if (regionTarget == null)
                throw new ArgumentNullException(nameof(regionTarget));
            if (regionTarget.Items.Count > 0)
                throw new InvalidOperationException("The ItemsControl hosting a region must have no items of its own.");

            regionTarget.ItemsSource = region.Views;
        }

        protected override IRegion CreateRegion()
        {
            return new AllActiveRegion();
        }
    }

    /// <summary>
    /// A selector lists the views of a region and keeps its selection and the active views in step.
    /// </summary>
    public class SelectorRegionAdapter : RegionAdapterBase<Selector>
    {
        public SelectorRegionAdapter(IRegionBehaviorFactory regionBehaviorFactory)
            : base(regionBehaviorFactory)
        {
        }

        protected override void Adapt(IRegion region, Selector regionTarget)
        {
            if (regionTarget == null)
                throw new ArgumentNullException(nameof(regionTarget));

            var updating = false;
            regionTarget.ItemsSource = region.Views;

            regionTarget.SelectionChanged += (sender, e) =>
            {
                if (updating || !ReferenceEquals(e.OriginalSource, regionTarget)) return;
                updating = true;
                try
                {
                    foreach (var item in e.RemovedItems.Cast<object>().Where(region.Views.Contains))
                        region.Deactivate(item);
                    foreach (var item in e.AddedItems.Cast<object>().Where(region.Views.Contains))
                        region.Activate(item);
                }
                finally
                {
                    updating = false;
                }
            };

            region.ActiveViews.CollectionChanged += (sender, e) =>
            {
                if (updating) return;
                updating = true;
                try
                {
                    regionTarget.SelectedItem = region.ActiveViews.FirstOrDefault();
                }
                finally
                {
                    updating = false;
                }
            };
        }

        protected override IRegion CreateRegion()
        {
            return new Region();
        }
    }

    /// <summary>
    /// Adapters by control type; a control takes the adapter of its nearest mapped base type.
    /// </summary>
    public class RegionAdapterMappings
    {
        private readonly Dictionary<Type, IRegionAdapter> _mappings = new Dictionary<Type, IRegionAdapter>();

        public void RegisterMapping(Type controlType, IRegionAdapter adapter)
        {
            if (controlType == null)
                throw new ArgumentNullException(nameof(controlType));
            if (adapter == null)
                throw new ArgumentNullException(nameof(adapter));
            if (_mappings.ContainsKey(controlType))
                throw new InvalidOperationException($"An adapter is already registered for {controlType.Name}.");

            _mappings.Add(controlType, adapter);
        }

        public IRegionAdapter GetMapping(Type controlType)
        {
            for (var type = controlType; type != null; type = type.BaseType)
            {
                if (_mappings.TryGetValue(type, out var adapter))
                    return adapter;
            }
            throw new KeyNotFoundException($"No region adapter is registered for {controlType.Name}.");
        }
    }
}
