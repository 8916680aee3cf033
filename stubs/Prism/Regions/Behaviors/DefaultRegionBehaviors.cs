// Stand-in for Prism's Prism.Regions.Behaviors: the default region behaviors.
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace Prism.Regions.Behaviors
{
    /// <summary>
    /// Fills the region with the views registered for its name, now and when more are registered.
    /// </summary>
    public class AutoPopulateRegionBehavior : RegionBehavior
    {
        public static readonly string BehaviorKey = "AutoPopulate";

        private readonly IRegionViewRegistry _regionViewRegistry;

        public AutoPopulateRegionBehavior(IRegionViewRegistry regionViewRegistry)
        {
            _regionViewRegistry = regionViewRegistry;
        }

        protected override void OnAttach()
        {
            if (string.IsNullOrEmpty(Region.Name))
                Region.PropertyChanged += OnRegionPropertyChanged;
            else
                StartPopulatingContent();
        }

        private void OnRegionPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IRegion.Name) && !string.IsNullOrEmpty(Region.Name))
            {
                Region.PropertyChanged -= OnRegionPropertyChanged;
                StartPopulatingContent();
            }
        }

        private void StartPopulatingContent()
        {
            foreach (var view in _regionViewRegistry.GetContents(Region.Name))
                AddViewIntoRegion(view);

            _regionViewRegistry.ContentRegistered += OnViewRegistered;
        }

        private void OnViewRegistered(object sender, ViewRegisteredEventArgs e)
        {
            if (e.RegionName == Region.Name)
                AddViewIntoRegion(e.GetView());
        }

        protected virtual void AddViewIntoRegion(object viewToAdd)
        {
            Region.Add(viewToAdd);
        }
    }

    /// <summary>
    /// Sets IActiveAware.IsActive on views (and their data contexts) as they are activated and deactivated.
    /// </summary>
    public class RegionActiveAwareBehavior : RegionBehavior
    {
        public static readonly string BehaviorKey = "ActiveAware";

        protected override void OnAttach()
        {
            Region.ActiveViews.CollectionChanged += OnActiveViewsChanged;
        }

        private void OnActiveViewsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
                foreach (var item in e.NewItems)
                    SetActive(item, true);
            if (e.OldItems != null)
                foreach (var item in e.OldItems)
                    SetActive(item, false);
        }

        private static void SetActive(object view, bool isActive)
        {
            if (view is IActiveAware activeAware)
                activeAware.IsActive = isActive;
            if (view is FrameworkElement element && element.DataContext is IActiveAware dataContextAware && !ReferenceEquals(dataContextAware, view))
                dataContextAware.IsActive = isActive;
        }
    }

    /// <summary>
    /// Removes a deactivated view from the region when it (or its data context) does not keep alive.
    /// </summary>
    public class RegionMemberLifetimeBehavior : RegionBehavior
    {
        public static readonly string BehaviorKey = "RegionMemberLifetimeBehavior";

        protected override void OnAttach()
        {
            Region.ActiveViews.CollectionChanged += OnActiveViewsChanged;
        }

        private void OnActiveViewsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action != NotifyCollectionChangedAction.Remove)
                return;

            foreach (var view in e.OldItems.Cast<object>().ToList())
                if (!ShouldKeepAlive(view) && Region.Views.Contains(view))
                    Region.Remove(view);
        }

        private static bool ShouldKeepAlive(object view)
        {
            if (view is IRegionMemberLifetime lifetime)
                return lifetime.KeepAlive;
            if (view is FrameworkElement element && element.DataContext is IRegionMemberLifetime dataContextLifetime)
                return dataContextLifetime.KeepAlive;
            return true;
        }
    }

    /// <summary>
    /// Keeps the region's context and the RegionContext attached property of its host control in step.
    /// </summary>
    public class SyncRegionContextWithHostBehavior : RegionBehavior, IHostAwareRegionBehavior
    {
        public static readonly string BehaviorKey = "SyncRegionContextWithHost";

        private bool _updating;

        public DependencyObject HostControl { get; set; }

        protected override void OnAttach()
        {
            if (HostControl == null)
                return;

            Sync(() => Region.Context = RegionManager.GetRegionContext(HostControl));

            DependencyPropertyDescriptor.FromProperty(RegionManager.RegionContextProperty, HostControl.GetType())
                .AddValueChanged(HostControl, (sender, e) => Sync(() => Region.Context = RegionManager.GetRegionContext(HostControl)));

            Region.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(IRegion.Context))
                    Sync(() => RegionManager.SetRegionContext(HostControl, Region.Context));
            };
        }

        private void Sync(Action action)
        {
            if (_updating) return;
            _updating = true;
            try
            {
                action();
            }
            finally
            {
                _updating = false;
            }
        }
    }

    /// <summary>
    /// Gives every view of the region the region's context in its RegionContext attached property.
    /// </summary>
    public class BindRegionContextToDependencyObjectBehavior : RegionBehavior
    {
        public static readonly string BehaviorKey = "ContextToDependencyObject";

        protected override void OnAttach()
        {
            Region.Views.CollectionChanged += (sender, e) =>
            {
                if (e.NewItems != null)
                    foreach (var view in e.NewItems.OfType<DependencyObject>())
                        RegionManager.SetRegionContext(view, Region.Context);
                if (e.OldItems != null)
                    foreach (var view in e.OldItems.OfType<DependencyObject>())
                        view.ClearValue(RegionManager.RegionContextProperty);
            };

            Region.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(IRegion.Context))
                    foreach (var view in Region.Views.OfType<DependencyObject>())
                        RegionManager.SetRegionContext(view, Region.Context);
            };

            foreach (var view in Region.Views.OfType<DependencyObject>())
                RegionManager.SetRegionContext(view, Region.Context);
        }
    }

    /// <summary>
    /// Registers the region with the region manager found on its host control or the nearest ancestor,
    /// retrying when the host is loaded and when regions are updated.
    /// </summary>
    public class RegionManagerRegistrationBehavior : RegionBehavior, IHostAwareRegionBehavior
    {
        public static readonly string BehaviorKey = "RegionManagerRegistration";

        private IRegionManager _attachedRegionManager;

        public DependencyObject HostControl { get; set; }

        protected override void OnAttach()
        {
            if (HostControl == null)
                return;

            RegionManager.UpdatingRegions += (sender, e) => TryRegisterRegion();
            if (HostControl is FrameworkElement element)
                element.Loaded += (sender, e) => TryRegisterRegion();

            TryRegisterRegion();
        }

        private void TryRegisterRegion()
        {
            if (string.IsNullOrEmpty(Region.Name) || !HostControl.CheckAccess())
                return;

            var regionManager = FindRegionManager(HostControl);
            if (Equals(regionManager, _attachedRegionManager))
                return;

            _attachedRegionManager?.Regions.Remove(Region.Name);
            _attachedRegionManager = null;

            if (regionManager != null)
            {
                regionManager.Regions.Add(Region);
                _attachedRegionManager = regionManager;
            }
        }

        private static IRegionManager FindRegionManager(DependencyObject dependencyObject)
        {
            for (var current = dependencyObject; current != null; current = GetParent(current))
            {
                var regionManager = RegionManager.GetRegionManager(current);
                if (regionManager != null)
                    return regionManager;
            }
            return null;
        }

        private static DependencyObject GetParent(DependencyObject dependencyObject)
        {
            return LogicalTreeHelper.GetParent(dependencyObject)
                   ?? (dependencyObject is Visual || dependencyObject is Visual3D ? VisualTreeHelper.GetParent(dependencyObject) : null);
        }
    }

    /// <summary>
    /// Clears the region manager given to the views when the region leaves its region manager.
    /// </summary>
    public class ClearChildViewsRegionBehavior : RegionBehavior
    {
        public static readonly string BehaviorKey = "ClearChildViews";

        protected override void OnAttach()
        {
            Region.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(IRegion.RegionManager) && Region.RegionManager == null)
                    foreach (var view in Region.Views.OfType<DependencyObject>())
                        view.ClearValue(RegionManager.RegionManagerProperty);
            };
        }
    }
}
