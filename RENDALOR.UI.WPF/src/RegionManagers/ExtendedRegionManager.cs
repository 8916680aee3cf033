using System;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Media;
using Prism.Regions;
using RENDALOR.UI.Composition;

namespace RENDALOR.UI.WPF.RegionManagers
{
    /// <summary>
    /// Region manager behind <see cref="IExtendedRegionManager"/>: a shell or control gets its own scoped
    /// manager, found again from any element below it.
    /// </summary>
    public class ExtendedRegionManager : RegionManager, IExtendedRegionManager
    {
        public object GetRegion(string regionName)
        {
            return Regions.ContainsRegionWithName(regionName) ? Regions[regionName] : null;
        }

        public void RegisterViewWithRegion(Type viewType, string regionName)
        {
            RegisterViewWithRegion(regionName, viewType);
        }

        public void RegisterViewWithRegion<T>(string regionName)
        {
            RegisterViewWithRegion(regionName, typeof(T));
        }

        /// <summary>
        /// Gives the target a new manager of its own and returns it.
        /// </summary>
        public IExtendedRegionManager SetScopedRegionManager(object target)
        {
            var scoped = new ExtendedRegionManager();
            scoped.SetTo(target);
            return scoped;
        }

        /// <summary>
        /// Attaches this manager to the target, and to the target's data context when it is region manager aware.
        /// </summary>
        public void SetTo(object target)
        {
            if (target is DependencyObject element)
                SetRegionManager(element, this);

            var dataContext = (target as FrameworkElement)?.DataContext ?? target;
            if (dataContext is IRegionManagerAware aware)
                aware.RegionManager = this;
        }

        /// <summary>
        /// The manager attached to the target or to its closest ancestor that has one.
        /// </summary>
        public static IExtendedRegionManager GetRegionManager(object target)
        {
            var element = target as DependencyObject;
            while (element != null)
            {
                if (RegionManager.GetRegionManager(element) is IExtendedRegionManager manager)
                    return manager;
                element = LogicalTreeHelper.GetParent(element)
                          ?? (element is Visual ? VisualTreeHelper.GetParent(element) : null);
            }
            return null;
        }
    }

    /// <summary>
    /// Hands the region's manager to the views added to the region (or to their data context) that are
    /// region manager aware.
    /// </summary>
    public class RegionManagerAwareBehavior : RegionBehavior
    {
        protected override void OnAttach()
        {
            Region.Views.CollectionChanged += OnViewsChanged;
        }

        private void OnViewsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems == null)
                return;

            foreach (var view in e.NewItems)
            {
                var manager = Region.RegionManager as IExtendedRegionManager;
                if (view is IRegionManagerAware awareView && awareView.RegionManager == null)
                    awareView.RegionManager = manager;
                if ((view as FrameworkElement)?.DataContext is IRegionManagerAware awareContext && awareContext.RegionManager == null)
                    awareContext.RegionManager = manager;
            }
        }
    }
}
