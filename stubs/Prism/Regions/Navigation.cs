// Stand-in for Prism's Prism.Regions navigation: INavigationAware, NavigationContext, NavigationResult,
// the region navigation service, its content loader and journal.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using CommonServiceLocator;

namespace Prism.Regions
{
    /// <summary>
    /// A view or view model told when navigation reaches or leaves it.
    /// </summary>
    public interface INavigationAware
    {
        bool IsNavigationTarget(NavigationContext navigationContext);

        void OnNavigatedTo(NavigationContext navigationContext);

        void OnNavigatedFrom(NavigationContext navigationContext);
    }

    /// <summary>
    /// A view or view model that says whether it stays in its region once deactivated.
    /// </summary>
    public interface IRegionMemberLifetime
    {
        bool KeepAlive { get; }
    }

    public class NavigationContext
    {
        public NavigationContext(IRegionNavigationService navigationService, Uri uri)
        {
            NavigationService = navigationService;
            Uri = uri;
        }

        public IRegionNavigationService NavigationService { get; }

        public Uri Uri { get; }
    }

    public class NavigationResult
    {
        public NavigationResult(NavigationContext context, bool? result)
        {
            Context = context;
            Result = result;
        }

        public NavigationResult(NavigationContext context, Exception error)
        {
            Context = context;
            Error = error;
            Result = false;
        }

        public NavigationContext Context { get; }

        public bool? Result { get; }

        public Exception Error { get; }
    }

    public static class NavigationAsyncExtensions
    {
        public static void RequestNavigate(this INavigateAsync navigation, string target)
        {
            if (navigation == null)
                throw new ArgumentNullException(nameof(navigation));
            if (target == null)
                throw new ArgumentNullException(nameof(target));

            navigation.RequestNavigate(new Uri(target, UriKind.RelativeOrAbsolute), result => { });
        }
    }

    public interface IRegionNavigationService : INavigateAsync
    {
        IRegion Region { get; set; }

        IRegionNavigationJournal Journal { get; }
    }

    public interface IRegionNavigationContentLoader
    {
        object LoadContent(IRegion region, NavigationContext navigationContext);
    }

    public interface IRegionNavigationJournalEntry
    {
        Uri Uri { get; set; }
    }

    public interface IRegionNavigationJournal
    {
        INavigateAsync NavigationTarget { get; set; }

        IRegionNavigationJournalEntry CurrentEntry { get; }

        bool CanGoBack { get; }

        void GoBack();

        void RecordNavigation(IRegionNavigationJournalEntry entry, bool persistInHistory);
    }

    /// <summary>
    /// Navigates a region: tells the active views they are left, loads (or finds) the target view,
    /// activates it, records it in the journal and tells it it is reached. Errors are handed to the
    /// callback in the result.
    /// </summary>
    public class RegionNavigationService : IRegionNavigationService
    {
        private readonly IRegionNavigationContentLoader _contentLoader;

        public RegionNavigationService(IRegionNavigationContentLoader regionNavigationContentLoader, IRegionNavigationJournal journal)
        {
            _contentLoader = regionNavigationContentLoader ?? throw new ArgumentNullException(nameof(regionNavigationContentLoader));
            Journal = journal ?? throw new ArgumentNullException(nameof(journal));
            Journal.NavigationTarget = this;
        }

        public IRegion Region { get; set; }

        public IRegionNavigationJournal Journal { get; }

        public void RequestNavigate(Uri target, Action<NavigationResult> navigationCallback)
        {
            if (navigationCallback == null)
                throw new ArgumentNullException(nameof(navigationCallback));

            var navigationContext = new NavigationContext(this, target);
            try
            {
                foreach (var activeView in Region.ActiveViews.ToList())
                    Notify(activeView, aware => aware.OnNavigatedFrom(navigationContext));

                var view = _contentLoader.LoadContent(Region, navigationContext);
                Region.Activate(view);

                Journal.RecordNavigation(new RegionNavigationJournalEntry { Uri = target }, true);

                Notify(view, aware => aware.OnNavigatedTo(navigationContext));

                navigationCallback(new NavigationResult(navigationContext, true));
            }
            catch (Exception e)
            {
                navigationCallback(new NavigationResult(navigationContext, e));
            }
        }

        internal static void Notify(object view, Action<INavigationAware> action)
        {
            if (view is INavigationAware viewAware)
                action(viewAware);
            if (view is FrameworkElement element && element.DataContext is INavigationAware dataContextAware && !ReferenceEquals(dataContextAware, view))
                action(dataContextAware);
        }
    }

    /// <summary>
    /// Finds a view of the region matching the navigation target (by type name) that accepts it, else
    /// creates one from the service locator under the target name and adds it to the region.
    /// </summary>
    public class RegionNavigationContentLoader : IRegionNavigationContentLoader
    {
        private readonly IServiceLocator _serviceLocator;

        public RegionNavigationContentLoader(IServiceLocator serviceLocator)
        {
            _serviceLocator = serviceLocator;
        }

        public object LoadContent(IRegion region, NavigationContext navigationContext)
        {
            if (region == null)
                throw new ArgumentNullException(nameof(region));
            if (navigationContext == null)
                throw new ArgumentNullException(nameof(navigationContext));

            var candidateTargetContract = GetContractFromNavigationContext(navigationContext);

            var acceptingCandidates = GetCandidatesFromRegion(region, candidateTargetContract).Where(v =>
            {
                var accepts = true;
                RegionNavigationService.Notify(v, aware => accepts &= aware.IsNavigationTarget(navigationContext));
                return accepts;
            });

            var view = acceptingCandidates.FirstOrDefault();
            if (view != null)
                return view;

            view = CreateNewRegionItem(candidateTargetContract);
            region.Add(view);
            return view;
        }

        protected virtual object CreateNewRegionItem(string candidateTargetContract)
        {
            return _serviceLocator.GetInstance<object>(candidateTargetContract);
        }

        protected virtual string GetContractFromNavigationContext(NavigationContext navigationContext)
        {
            var uri = navigationContext.Uri;
            var path = uri.IsAbsoluteUri ? uri.AbsolutePath : uri.OriginalString;
            var queryStart = path.IndexOf('?');
            if (queryStart >= 0)
                path = path.Substring(0, queryStart);
            return Uri.UnescapeDataString(path.TrimStart('/'));
        }

        protected virtual IEnumerable<object> GetCandidatesFromRegion(IRegion region, string candidateNavigationContract)
        {
            return region.Views.Where(v => string.Equals(v.GetType().Name, candidateNavigationContract, StringComparison.Ordinal)
                                           || string.Equals(v.GetType().FullName, candidateNavigationContract, StringComparison.Ordinal));
        }
    }

    public class RegionNavigationJournalEntry : IRegionNavigationJournalEntry
    {
        public Uri Uri { get; set; }

        public override string ToString()
        {
            return Uri?.ToString() ?? base.ToString();
        }
    }

    /// <summary>
    /// Back history of a region's navigation.
    /// </summary>
    public class RegionNavigationJournal : IRegionNavigationJournal
    {
        private readonly Stack<IRegionNavigationJournalEntry> _backStack = new Stack<IRegionNavigationJournalEntry>();
        private bool _isNavigatingInternal;

        public INavigateAsync NavigationTarget { get; set; }

        public IRegionNavigationJournalEntry CurrentEntry { get; private set; }

        public bool CanGoBack => _backStack.Count > 0;

        public void GoBack()
        {
            if (!CanGoBack)
                return;

            var entry = _backStack.Peek();
            _isNavigatingInternal = true;
            NavigationTarget.RequestNavigate(entry.Uri, result =>
            {
                _isNavigatingInternal = false;
                if (result.Result == true)
                {
                    _backStack.Pop();
                    CurrentEntry = entry;
                }
            });
        }

        public void RecordNavigation(IRegionNavigationJournalEntry entry, bool persistInHistory)
        {
            if (_isNavigatingInternal)
                return;

            if (CurrentEntry != null)
                _backStack.Push(CurrentEntry);

            CurrentEntry = persistInHistory ? entry : null;
        }
    }
}
