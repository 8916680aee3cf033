// Stand-in for Prism's Prism.Regions.IRegionManager and RegionManager (regions by name, attached properties, region creation).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using CommonServiceLocator;

namespace Prism.Regions
{
    public interface IRegionManager
    {
        IRegionCollection Regions { get; }

        IRegionManager CreateRegionManager();

        IRegionManager AddToRegion(string regionName, object view);

        IRegionManager RegisterViewWithRegion(string regionName, Type viewType);

        void RequestNavigate(string regionName, string source);
    }

    /// <summary>
    /// Holds regions by name. The attached properties name a region on a control (it is created by the
    /// adapter mapped to the control's type) and give the region manager of an element's subtree.
    /// </summary>
    public class RegionManager : IRegionManager
    {
        public static readonly DependencyProperty RegionNameProperty =
            DependencyProperty.RegisterAttached("RegionName", typeof(string), typeof(RegionManager), new PropertyMetadata(OnSetRegionNameCallback));

        public static readonly DependencyProperty RegionManagerProperty =
            DependencyProperty.RegisterAttached("RegionManager", typeof(IRegionManager), typeof(RegionManager), new PropertyMetadata(null));

        public static readonly DependencyProperty RegionContextProperty =
            DependencyProperty.RegisterAttached("RegionContext", typeof(object), typeof(RegionManager), new PropertyMetadata(null));

        private static readonly DependencyProperty HostedRegionProperty =
            DependencyProperty.RegisterAttached("HostedRegion", typeof(IRegion), typeof(RegionManager), new PropertyMetadata(null));

        private static readonly List<WeakReference> _regionHosts = new List<WeakReference>();

        /// <summary>
        /// Raised by <see cref="UpdateRegions"/> so that regions not yet registered look for their manager again.
        /// </summary>
        public static event EventHandler UpdatingRegions;

        public RegionManager()
        {
            Regions = new RegionCollection(this);
        }

        public IRegionCollection Regions { get; }

        public static string GetRegionName(DependencyObject regionTarget)
        {
            return (string)regionTarget.GetValue(RegionNameProperty);
        }

        public static void SetRegionName(DependencyObject regionTarget, string regionName)
        {
            regionTarget.SetValue(RegionNameProperty, regionName);
        }

        public static IRegionManager GetRegionManager(DependencyObject target)
        {
            return (IRegionManager)target.GetValue(RegionManagerProperty);
        }

        public static void SetRegionManager(DependencyObject target, IRegionManager value)
        {
            target.SetValue(RegionManagerProperty, value);
        }

        public static object GetRegionContext(DependencyObject target)
        {
            return target.GetValue(RegionContextProperty);
        }

        public static void SetRegionContext(DependencyObject target, object value)
        {
            target.SetValue(RegionContextProperty, value);
        }

        /// <summary>
        /// Creates the regions of the named controls that have none yet, then lets every region look for its manager;
        /// controls of another thread are left to their own.
        /// </summary>
        public static void UpdateRegions()
        {
            List<DependencyObject> hosts;
            lock (_regionHosts)
            {
                _regionHosts.RemoveAll(r => !r.IsAlive);
                hosts = _regionHosts.Select(r => r.Target).OfType<DependencyObject>().ToList();
            }

            foreach (var host in hosts)
                TryCreateRegion(host);

            UpdatingRegions?.Invoke(null, EventArgs.Empty);
        }

        private static void OnSetRegionNameCallback(DependencyObject element, DependencyPropertyChangedEventArgs args)
        {
            if (DesignerProperties.GetIsInDesignMode(element))
                return;

            lock (_regionHosts)
                _regionHosts.Add(new WeakReference(element));

            if (element is FrameworkElement frameworkElement)
                frameworkElement.Loaded += (sender, e) => TryCreateRegion(element);

            TryCreateRegion(element);
        }

        private static void TryCreateRegion(DependencyObject host)
        {
            if (!host.CheckAccess() || host.GetValue(HostedRegionProperty) != null || !ServiceLocator.IsLocationProviderSet)
                return;

            var regionName = GetRegionName(host);
            if (string.IsNullOrEmpty(regionName))
                return;

            var adapter = ServiceLocator.Current.GetInstance<RegionAdapterMappings>().GetMapping(host.GetType());
            host.SetValue(HostedRegionProperty, adapter.Initialize(host, regionName));
        }

        public IRegionManager CreateRegionManager()
        {
            return new RegionManager();
        }

        public IRegionManager AddToRegion(string regionName, object view)
        {
            if (!Regions.ContainsRegionWithName(regionName))
                throw new ArgumentException($"The region manager does not contain the region {regionName}.", nameof(regionName));

            Regions[regionName].Add(view);
            return this;
        }

        /// <summary>
        /// Registers the view type in the region view registry; the region is filled with it when it exists.
        /// </summary>
        public IRegionManager RegisterViewWithRegion(string regionName, Type viewType)
        {
            ServiceLocator.Current.GetInstance<IRegionViewRegistry>().RegisterViewWithRegion(regionName, viewType);
            return this;
        }

        /// <summary>
        /// Navigates the named region to the view registered under the source name. Nothing happens when the
        /// region does not exist; a failed navigation reports through its result, as the navigation service does.
        /// </summary>
        public void RequestNavigate(string regionName, string source)
        {
            if (Regions.ContainsRegionWithName(regionName))
                Regions[regionName].RequestNavigate(source);
        }

        /// <summary>
        /// A lookup by name first updates the regions, so that a region declared in XAML has joined its manager.
        /// </summary>
        private class RegionCollection : IRegionCollection
        {
            private readonly IRegionManager _regionManager;
            private readonly List<IRegion> _regions = new List<IRegion>();

            public RegionCollection(IRegionManager regionManager)
            {
                _regionManager = regionManager;
            }

            public event NotifyCollectionChangedEventHandler CollectionChanged;

            public IRegion this[string regionName]
            {
                get
                {
                    UpdateRegions();
                    var region = _regions.FirstOrDefault(r => r.Name == regionName);
                    if (region == null)
                        throw new KeyNotFoundException($"The region manager does not contain the region {regionName}.");
                    return region;
                }
            }

            public void Add(IRegion region)
            {
                if (region == null)
                    throw new ArgumentNullException(nameof(region));
                if (region.Name == null)
                    throw new InvalidOperationException("A region without a name cannot be added to a region manager.");
                if (_regions.Any(r => r.Name == region.Name))
                    throw new ArgumentException($"The region {region.Name} is already registered in this region manager.");

                _regions.Add(region);
                region.RegionManager = _regionManager;
                CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, region, _regions.Count - 1));
            }

            public bool Remove(string regionName)
            {
                var index = _regions.FindIndex(r => r.Name == regionName);
                if (index < 0)
                    return false;

                var region = _regions[index];
                _regions.RemoveAt(index);
                region.RegionManager = null;
                CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, region, index));
                return true;
            }

            public bool ContainsRegionWithName(string regionName)
            {
                UpdateRegions();
                return _regions.Any(r => r.Name == regionName);
            }

            public IEnumerator<IRegion> GetEnumerator()
            {
                return _regions.GetEnumerator();
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }
        }
    }
}
