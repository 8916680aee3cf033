// Stand-in for Prism's Prism.Regions region behaviors, behavior factory and region view registry.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using CommonServiceLocator;

namespace Prism.Regions
{
    public interface IRegionBehavior
    {
        IRegion Region { get; set; }

        void Attach();
    }

    /// <summary>
    /// A behavior that needs the control hosting its region.
    /// </summary>
    public interface IHostAwareRegionBehavior : IRegionBehavior
    {
        DependencyObject HostControl { get; set; }
    }

    public abstract class RegionBehavior : IRegionBehavior
    {
        private IRegion _region;

        public IRegion Region
        {
            get => _region;
            set
            {
                if (IsAttached)
                    throw new InvalidOperationException("The region of an attached behavior cannot be changed.");
                _region = value;
            }
        }

        public bool IsAttached { get; private set; }

        public void Attach()
        {
            if (_region == null)
                throw new InvalidOperationException("A behavior needs its region before it is attached.");
            IsAttached = true;
            OnAttach();
        }

        protected abstract void OnAttach();
    }

    public interface IRegionBehaviorCollection : IEnumerable<KeyValuePair<string, IRegionBehavior>>
    {
        void Add(string key, IRegionBehavior regionBehavior);

        bool ContainsKey(string key);

        IRegionBehavior this[string key] { get; }
    }

    /// <summary>
    /// The behaviors of a region; adding one attaches it to the region.
    /// </summary>
    public class RegionBehaviorCollection : IRegionBehaviorCollection
    {
        private readonly IRegion _region;
        private readonly Dictionary<string, IRegionBehavior> _behaviors = new Dictionary<string, IRegionBehavior>();

        public RegionBehaviorCollection(IRegion region)
        {
            _region = region;
        }

        public IRegionBehavior this[string key] => _behaviors[key];

        public void Add(string key, IRegionBehavior regionBehavior)
        {
            if (key == null)
                throw new ArgumentNullException(nameof(key));
            if (regionBehavior == null)
                throw new ArgumentNullException(nameof(regionBehavior));
            if (_behaviors.ContainsKey(key))
                throw new ArgumentException($"The region already has a behavior with the key {key}.", nameof(key));

            _behaviors.Add(key, regionBehavior);
            regionBehavior.Region = _region;
            regionBehavior.Attach();
        }

        public bool ContainsKey(string key)
        {
            return _behaviors.ContainsKey(key);
        }

        public IEnumerator<KeyValuePair<string, IRegionBehavior>> GetEnumerator()
        {
            return _behaviors.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// Behavior types by key, which every new region gets.
    /// </summary>
    public interface IRegionBehaviorFactory : IEnumerable<string>
    {
        void AddIfMissing(string behaviorKey, Type behaviorType);

        bool ContainsKey(string behaviorKey);

        IRegionBehavior CreateFromKey(string key);
    }

    public class RegionBehaviorFactory : IRegionBehaviorFactory
    {
        private readonly IServiceLocator _serviceLocator;
        private readonly Dictionary<string, Type> _registeredBehaviors = new Dictionary<string, Type>();

        public RegionBehaviorFactory(IServiceLocator serviceLocator)
        {
            _serviceLocator = serviceLocator;
        }

        public void AddIfMissing(string behaviorKey, Type behaviorType)
        {
            if (behaviorKey == null)
                throw new ArgumentNullException(nameof(behaviorKey));
            if (behaviorType == null)
                throw new ArgumentNullException(nameof(behaviorType));
            if (!typeof(IRegionBehavior).IsAssignableFrom(behaviorType))
                throw new ArgumentException($"The type {behaviorType.Name} is no region behavior.", nameof(behaviorType));

            if (!_registeredBehaviors.ContainsKey(behaviorKey))
                _registeredBehaviors.Add(behaviorKey, behaviorType);
        }

        public bool ContainsKey(string behaviorKey)
        {
            return _registeredBehaviors.ContainsKey(behaviorKey);
        }

        public IRegionBehavior CreateFromKey(string key)
        {
            if (!_registeredBehaviors.TryGetValue(key, out var behaviorType))
                throw new ArgumentException($"No region behavior is registered with the key {key}.", nameof(key));

            return (IRegionBehavior)_serviceLocator.GetInstance(behaviorType);
        }

        public IEnumerator<string> GetEnumerator()
        {
            return _registeredBehaviors.Keys.ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class ViewRegisteredEventArgs : EventArgs
    {
        public ViewRegisteredEventArgs(string regionName, Func<object> getViewDelegate)
        {
            RegionName = regionName;
            GetView = getViewDelegate;
        }

        public string RegionName { get; }

        public Func<object> GetView { get; }
    }

    /// <summary>
    /// View types registered by region name, created when a region of that name is filled.
    /// </summary>
    public interface IRegionViewRegistry
    {
        event EventHandler<ViewRegisteredEventArgs> ContentRegistered;

        IEnumerable<object> GetContents(string regionName);

        void RegisterViewWithRegion(string regionName, Type viewType);
    }

    public class RegionViewRegistry : IRegionViewRegistry
    {
        private readonly IServiceLocator _serviceLocator;
        private readonly List<KeyValuePair<string, Func<object>>> _registeredContent = new List<KeyValuePair<string, Func<object>>>();

        public RegionViewRegistry(IServiceLocator serviceLocator)
        {
            _serviceLocator = serviceLocator;
        }

        public event EventHandler<ViewRegisteredEventArgs> ContentRegistered;

        public IEnumerable<object> GetContents(string regionName)
        {
            return _registeredContent.Where(p => p.Key == regionName).Select(p => p.Value()).ToList();
        }

        public void RegisterViewWithRegion(string regionName, Type viewType)
        {
            Func<object> getView = () => _serviceLocator.GetInstance(viewType);
            _registeredContent.Add(new KeyValuePair<string, Func<object>>(regionName, getView));
            ContentRegistered?.Invoke(this, new ViewRegisteredEventArgs(regionName, getView));
        }
    }
}
