// Stand-in for Prism's Prism.Regions.Region, SingleActiveRegion and AllActiveRegion.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using CommonServiceLocator;

namespace Prism.Regions
{
    /// <summary>
    /// Holds views, their names and which of them are active; navigation goes through the region's
    /// navigation service, resolved from the service locator when first needed.
    /// </summary>
    public class Region : IRegion
    {
        private readonly ObservableCollection<object> _views = new ObservableCollection<object>();
        private readonly ObservableCollection<object> _activeViews = new ObservableCollection<object>();
        private readonly Dictionary<string, object> _namedViews = new Dictionary<string, object>();
        private string _name;
        private object _context;
        private IRegionManager _regionManager;
        private IRegionNavigationService _navigationService;

        public Region()
        {
            Views = new ViewsCollection(_views);
            ActiveViews = new ViewsCollection(_activeViews);
            Behaviors = new RegionBehaviorCollection(this);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string Name
        {
            get => _name;
            set
            {
                if (_name != null && _name != value)
                    throw new InvalidOperationException($"The region name cannot be changed once set (current name: {_name}).");
                _name = value;
                OnPropertyChanged(nameof(Name));
            }
        }

        public object Context
        {
            get => _context;
            set
            {
                if (Equals(_context, value)) return;
                _context = value;
                OnPropertyChanged(nameof(Context));
            }
        }

        public IRegionManager RegionManager
        {
            get => _regionManager;
            set
            {
                if (Equals(_regionManager, value)) return;
                _regionManager = value;
                OnPropertyChanged(nameof(RegionManager));
            }
        }

        public virtual IViewsCollection Views { get; }

        public virtual IViewsCollection ActiveViews { get; }

        public IRegionBehaviorCollection Behaviors { get; }

        public IRegionNavigationService NavigationService
        {
            get
            {
                if (_navigationService == null)
                {
                    _navigationService = ServiceLocator.Current.GetInstance<IRegionNavigationService>();
                    _navigationService.Region = this;
                }
                return _navigationService;
            }
            set => _navigationService = value;
        }

        public IRegionManager Add(object view)
        {
            return Add(view, null);
        }

        public virtual IRegionManager Add(object view, string viewName)
        {
            if (view == null)
                throw new ArgumentNullException(nameof(view));
            if (viewName != null && _namedViews.ContainsKey(viewName))
                throw new InvalidOperationException($"A view named {viewName} already exists in the region {Name}.");

            if (view is DependencyObject dependencyObject)
                Regions.RegionManager.SetRegionManager(dependencyObject, RegionManager);

            if (viewName != null)
                _namedViews[viewName] = view;
            _views.Add(view);

            return RegionManager;
        }

        public virtual void Remove(object view)
        {
            if (!_views.Contains(view))
                throw new ArgumentException("The region does not contain the specified view.", nameof(view));

            _activeViews.Remove(view);
            _views.Remove(view);
            foreach (var name in _namedViews.Where(p => Equals(p.Value, view)).Select(p => p.Key).ToList())
                _namedViews.Remove(name);

            if (view is DependencyObject dependencyObject)
                dependencyObject.ClearValue(Regions.RegionManager.RegionManagerProperty);
        }

        public void RemoveAll()
        {
            foreach (var view in _views.ToList())
                Remove(view);
        }

        public virtual void Activate(object view)
        {
            if (!_views.Contains(view))
                throw new ArgumentException("The region does not contain the specified view.", nameof(view));
            if (!_activeViews.Contains(view))
                _activeViews.Add(view);
        }

        public virtual void Deactivate(object view)
        {
            if (!_views.Contains(view))
                throw new ArgumentException("The region does not contain the specified view.", nameof(view));
            _activeViews.Remove(view);
        }

        public virtual object GetView(string viewName)
        {
            if (string.IsNullOrEmpty(viewName))
                throw new ArgumentException("The view name cannot be empty.", nameof(viewName));
            _namedViews.TryGetValue(viewName, out var view);
            return view;
        }

        public void RequestNavigate(Uri target, Action<NavigationResult> navigationCallback)
        {
            NavigationService.RequestNavigate(target, navigationCallback);
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// Region with at most one active view: activating a view deactivates the previous one.
    /// </summary>
    public class SingleActiveRegion : Region
    {
        public override void Activate(object view)
        {
            var current = ActiveViews.FirstOrDefault();
            if (current != null && !Equals(current, view))
                Deactivate(current);
            base.Activate(view);
        }
    }

    /// <summary>
    /// Region whose views are all active.
    /// </summary>
    public class AllActiveRegion : Region
    {
        public override IRegionManager Add(object view, string viewName)
        {
            var manager = base.Add(view, viewName);
            base.Activate(view);
            return manager;
        }

        public override void Deactivate(object view)
        {
            throw new InvalidOperationException("Views of an AllActiveRegion cannot be deactivated.");
        }
    }
}
